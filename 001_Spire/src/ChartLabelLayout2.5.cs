/*
 * Places the points and labels of the Line and LineWithDataMarkers series on a chart whose
 * category axis is not at the bottom, then positions single data labels around their anchor
 * points. LayoutSeriesLabels maps each category index and value to a pixel position inside the
 * plot rectangle. It passes offsets to the series' label object, and draws lines and bars between
 * series for each category. Finally it writes each computed point back into its data point.
 * PositionLabel takes such an anchor, measures the label text and places the label box on the
 * chosen side. When the box no longer covers the anchor, it can draw a connecting line.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout2
{
	/// <summary>
	/// Returns an ArrayList of object arrays {series index, category index, point, category axis},
	/// one per non-empty point of A_1 only. Other series of the same grouping are laid out only to
	/// find per-category extremes. A_5 is the category count, A_3 the baseline Y, and A_4 the value
	/// mapped to that baseline.
	/// </summary>
	internal static System.Collections.ArrayList LayoutSeriesLabels(RenderContext2 A_0, 
		ChartSeries3 A_1, System.Drawing.Rectangle A_2, float A_3, 
		double A_4, int A_5)
	{
		ChartModel2 a = A_1.avkg();
		ChartType_Chart[] lineTypes = new ChartType_Chart[] 
			{
				ChartType_Chart.Line, ChartType_Chart.LineWithDataMarkers
			};
		ChartGrouping grouping = A_1.avkw();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		// Secondary grouping uses the other pair of axes, so values are scaled against the axes
		// that series belongs to.
		if (grouping == ChartGrouping.Secondary)
		{
			categoryAxis = a.__n6b51d431df5d7f141cbececc();
			valueAxis = a.aghg();
		}
		else
		{
			categoryAxis = a.aggz();
			valueAxis = a.aghh();
		}
		// A bottom category axis is handled wholly by LayoutSeries; everything below covers the
		// other axis positions.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Bottom)
		{
			return LayoutSeries(A_0, A_1, A_2, A_3, (float)A_4);
		}
		ChartBuilder serier = a.aghe();
		// Stored as a percentage, so 150 becomes 1.5; it later divides the category slot when
		// sizing bars.
		float gapWidth = A_1.__n4523540f1504cd17100c4835() / 100f;
		// When the axis flag is set, both bounds and A_4 pass through ahxv; the point values read
		// later do not.
		double maxValue = valueAxis.__ne7f6c011776e8db7cd330b54()
			? valueAxis.ahxv(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
			: valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		double minAxisValue = valueAxis.__ne7f6c011776e8db7cd330b54()
			? valueAxis.ahxv(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
			: valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double minValue = valueAxis.__ne7f6c011776e8db7cd330b54()
			? valueAxis.ahxv(A_4)
			: A_4;
		bool anotherAxis
			= A_1.__n9400f1b21cb527d7fa3d3eab();
		OutlineFormat axisLocation = A_1.avkr();
		OutlineFormat axisPoints = A_1.avks();
		AxisLabel axis2 = A_1.__n4e07408562bedb8b60ce05c1();
		AxisLabel axis1 = A_1.avku();
		System.Collections.ArrayList points = new System.Collections.ArrayList();
		int intervals;
		// Sets how many slots the width is split into. With 5 categories and a width of 400,
		// neither flag gives 4 intervals of 100 pixels, and either flag gives 5 intervals of 80.
		// The floor of 1 keeps a single category from dividing by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || a.__n624b60c58c9d8bfb6ff1886c())
		{
			intervals = A_5;
		}
		else
		{
			intervals = A_5 - 1;
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		double scale = (double)A_2.Width / (double)intervals;
		ArrayList lines = new ArrayList();
		IList itemList = serier.avlw(grouping, lineTypes);
		for (int i = 0; i < itemList.Count; i++)
		{
			ChartSeries3 shape_General = (ChartSeries3)itemList[i];
			serier.avlw(shape_General, grouping, lineTypes);
			int seriesIndex = shape_General.avky();
			ArrayList cmd = new System.Collections.ArrayList();
			PointCollection xAxisValues = shape_General.avko();
			double average = 0d;
			int averagedCount = 0;
			for (int m = 0; m < A_5; m++)
			{
				DataPoint3 item = xAxisValues.aeog(m);
				if (item != null && !item.__n5feceb66ffc86f38d952786c())
				{
					average += item.__n3fdba35f04dc8c462986c992();
					averagedCount++;
				}
			}
			// Empty or missing points are left out of the sum and the divisor. For example, values
			// 2, 4 and one empty point give 6 / 2 = 3.
			if (averagedCount > 0)
			{
				average /= averagedCount;
			}
			for (int j = 0; j < A_5; j++)
			{
				DataPoint3 item = xAxisValues.aeog(j);
				if (item == null || item.__n5feceb66ffc86f38d952786c())
				{
					cmd.Add(null);
					continue;
				}
				// Example with width 400 at X 0 and j = 2: without flags X is 2*100+1 = 201; with
				// either flag it is 2*80+1+40 = 201, centred in its slot. The mirrored branch
				// measures from the right edge instead.
				double X = (float)scale * j + 1f;
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || a.__n624b60c58c9d8bfb6ff1886c())
				{
					X += (float)(scale / 2d);
				}
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					X = A_2.X + A_2.Width - X;
				}
				else
				{
					X = A_2.X + X;
				}
				double Y = A_3;
				double value = item.__n3fdba35f04dc8c462986c992();
				// Pixel distance from the baseline. Value 30 with A_4 at 0, an axis from 0 to 100
				// and a height of 200 gives 60 pixels, subtracted from the baseline, or added when
				// the value axis flag is set.
				double height = (value - minValue) / (maxValue - minAxisValue) * A_2.Height;
				DataLabel4 row = A_1.avki();
				PointF p1 = new PointF((float)X, A_3);
				float xPoint = 0f;
				float yPoint = 0f;
				if (row != null)
				{
					double errorValue;
					double step;
					// Pixels between neighbouring entries of ahxh; 200 pixels with 5 entries gives
					// 50. With fewer than two entries it is 0, so every offset below is 0.
					double tickInterval = valueAxis.ahxh.Count > 1 ? (double)A_2.Height / (valueAxis.ahxh.Count - 1) : 0d;
					switch (row.__n7902699be42c8a8e46fbbb45())
					{
						case LabelPosition2.Custom:
							errorValue = 0d;
							// An index past the end of the list yields 0. A failed conversion is
							// logged and keeps the value held before the try, so layout continues.
							try
							{
								errorValue = row.__nef2d127de37b942baad06145().Count <= j
									? 0d
									: Convert.ToDouble(row.__nef2d127de37b942baad06145()[j]);
							}
							catch (Exception e)
							{
								ErrorLogger.aeqe(e);
							}
							step = tickInterval *
								(errorValue / valueAxis.__n8527a891e224136950ff32ca());
							// Narrows the double via its text; if parsing fails, TryParse sets the
							// out value to 0.
							float.TryParse(step.ToString(), out xPoint);
							try
							{
								errorValue = row.__ne7f6c011776e8db7cd330b54().Count <= j
									? 0d
									: Convert.ToDouble(row.__ne7f6c011776e8db7cd330b54()[j]);
							}
							catch (Exception e)
							{
								ErrorLogger.aeqe(e);
							}
							step = tickInterval *
								(errorValue / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(step.ToString(), out yPoint);
							break;
						case LabelPosition2.Fixed:
							// Both directions share one offset scaled from the row amount.
							// Percentage below instead scales the point's own value by that amount
							// divided by 100.
							step = tickInterval *
								(row.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(step.ToString(), out xPoint);
							yPoint = xPoint;
							break;
						case LabelPosition2.Percentage:
							step = tickInterval *
								(value / valueAxis.__n8527a891e224136950ff32ca() * (row.__n4e07408562bedb8b60ce05c1() / 100d));
							float.TryParse(step.ToString(), out xPoint);
							yPoint = xPoint;
							break;
						case LabelPosition2.StandardDeviation:
							// This case anchors the label call at the series average rather than
							// at the point, and it shifts p1 itself, so the shift after the switch
							// is skipped for it.
							step = tickInterval * row.__n4e07408562bedb8b60ce05c1();
							float.TryParse(step.ToString(), out xPoint);
							yPoint = xPoint;
							// Maps the average the same way as a point value; the sign flips with
							// the value axis flag.
							float averageY = A_3 - (valueAxis.__n2c624232cdd221771294dfbb() ? -1f : 1f) * (float)((average - minValue) / (maxValue - minAxisValue) * A_2.Height);
							if (valueAxis.__n2c624232cdd221771294dfbb())
							{
								p1.Y += (float)height;
							}
							else
							{
								p1.Y -= (float)height;
							}
							if (shape_General.Equals(A_1))
							{
								row.rcy(new PointF(p1.X, averageY), xPoint, yPoint);
							}
							break;
						case LabelPosition2.StandardError:
							// A plot at least as wide as it is tall uses 1.2 ticks, and a taller
							// one uses 0.8.
							if (A_2.Height <= A_2.Width)
							{
								xPoint = (float)(tickInterval * 1.2);
							}
							else
							{
								xPoint = (float)(tickInterval * 0.8);
							}
							yPoint = xPoint;
							break;
					}
					// Every other case moves p1 here from the baseline to the point's height.
					if (row.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
					{
						if (valueAxis.__n2c624232cdd221771294dfbb())
						{
							p1.Y += (float)height;
						}
						else
						{
							p1.Y -= (float)height;
						}
					}
				}
				// Only the series being laid out drives the label object; other series contribute
				// positions only.
				if (shape_General.Equals(A_1) && row != null &&
					row.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
				{
					row.rcy(p1, xPoint, yPoint);
				}
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					Y += height;
				}
				else
				{
					Y -= height;
				}
				PointF pf = new PointF((float)X, (float)Y);
				cmd.Add(pf);
				if (shape_General.Equals(A_1))
				{
					// When the series flag is set, a line joins the point to the baseline at the
					// same X.
					if (anotherAxis)
					{
						axisLocation.__n5feceb66ffc86f38d952786c((float)X, (float)Y, (float)X, A_3);
					}
					points.Add(new object[] { seriesIndex, j, pf, categoryAxis });
				}
			}
			if (shape_General.Equals(A_1) && cmd.Count > 1)
			{
				DrawRadarSeries(A_0, A_1, cmd, A_2);
			}
			lines.Add(cmd);
		}
		// For each category, scans all series for the smallest and largest Y and for the Y of the
		// first and last series, skipping null entries.
		for (int categories = 0; categories < A_5; categories++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float parX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int n = 0; n < lines.Count; n++)
			{
				ArrayList line = (ArrayList)lines[n];
				if (line.Count <= categories || line[categories] == null)
				{
					continue;
				}
				PointF pf = (PointF)line[categories];
				parX = pf.X;
				// The first two non-null points seed maxY and minY in order, so both are known
				// only when at least two series have a point at this category.
				if (!hasMax)
				{
					maxY = pf.Y;
					hasMax = true;
				}
				else if (!hasMin)
				{
					if (maxY < pf.Y)
					{
						minY = maxY;
						maxY = pf.Y;
					}
					else
					{
						minY = pf.Y;
					}
					hasMin = true;
				}
				else
				{
					if (maxY < pf.Y)
					{
						maxY = pf.Y;
					}
					if (minY > pf.Y)
					{
						minY = pf.Y;
					}
				}
				// firstY comes only from series index 0 and lastY only from the last index. With a
				// single series n is 0, so hasLast stays false and no bar is drawn.
				if (n == 0)
				{
					firstY = pf.Y;
					hasFirst = true;
				}
				else if (n == lines.Count - 1)
				{
					lastY = pf.Y;
					hasLast = true;
				}
			}
			if (A_1.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin)
			{
				axisPoints.__n5feceb66ffc86f38d952786c(parX, maxY, parX, minY);
			}
			if (A_1.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// A 100-pixel slot with gap 1.5 gives 100 / 2.5 = 40 pixels, truncated to int.
				int barWidth = (int)(scale / (1f + gapWidth));
				RectangleF barR = default(RectangleF);
				// The bar spans the two Y values and is centred on parX, the X of the last
				// non-null point. The label object passed depends on which of the two Y values is
				// smaller.
				if (firstY <= lastY)
				{
					barR.Width = (float)barWidth;
					barR.Height = lastY - firstY;
					barR.X = parX - barR.Width / 2f;
					barR.Y = firstY;
					ClampLabelBounds(A_0, axis1, barR);
				}
				else
				{
					barR.Width = (float)barWidth;
					barR.Height = firstY - lastY;
					barR.X = parX - barR.Width / 2f;
					barR.Y = lastY;
					ClampLabelBounds(A_0, axis2, barR);
				}
			}
		}
		// Writes each recorded position back into the matching data point, looked up by series
		// index and category index.
		for (int n = 0; n < points.Count; n++)
		{
			object[] values = (object[])points[n];
			int charyType = (int)values[0];
			int pos = (int)values[1];
			PointF pf = (PointF)values[2];
			serier.avlw(charyType)
				.avko().aeog(pos).amid()
				.atgz(pf.X, pf.Y);
		}
		return points;
	}

	/// <summary>
	/// A_2 and A_3 select the series and the point, A_4 is the anchor, and A_5 goes to the first
	/// text measurement.
	/// </summary>
	internal static void PositionLabel(RenderContext2 A_0, AxisScale A_1, int A_2, int A_3, 
		System.Drawing.PointF A_4, int A_5)
	{
		ChartBuilder a = A_1.ahxw().aghe();
		ChartSeries3 b = a.avlw(A_2);
		DataPoint3 c
			= b.avko().aeog(A_3);
		ChartElement e = c.amig();
		System.Drawing.SizeF z
			= TextFormatter.cud(A_0, A_1, a, A_2, A_3, A_5);
		float x = 0f;
		float y = 0f;
		// Gap between the anchor and the label is 4 pixels, plus half of
		// __nd4735e3a265e16eee03f5971 truncated to int when the flag is not None. A value of 7
		// gives 4+3 = 7.
		float k = 4f;
		if (c.amid().__n4e07408562bedb8b60ce05c1() != ChartFlag.None)
		{
			k += (int)(c.amid().__nd4735e3a265e16eee03f5971() / 2f);
		}
		LabelPosition d;
		d = e.__n2c624232cdd221771294dfbb();
		// Center centres the box on the anchor. Left, Bottom and Above put it on that side at gap
		// k; Bottom and Above always add TextFormatter.cuc, Left only under its flag. Any other
		// value places it to the right.
		switch (d)
		{
			case LabelPosition.Center:
				x = A_4.X - z.Width / 2;
				y = A_4.Y - z.Height / 2;
				break;
			case LabelPosition.Left:
				x = A_4.X - z.Width - k;
				y = A_4.Y - z.Height / 2;
				if (e.__nd4735e3a265e16eee03f5971())
				{
					x -= TextFormatter.cuc;
				}
				break;
			case LabelPosition.Bottom:
				x = A_4.X - z.Width / 2;
				y = A_4.Y + k;
				y += TextFormatter.cuc;
				break;
			case LabelPosition.Above:
				x = A_4.X - z.Width / 2;
				y = A_4.Y - z.Height - k;
				y -= TextFormatter.cuc;
				break;
			default:
				x = A_4.X + k;
				y = A_4.Y - z.Height / 2;
				if (e.__nd4735e3a265e16eee03f5971())
				{
					x += TextFormatter.cuc;
				}
				break;
		}
		// The box is rounded through MathHelper, then atij runs and the text is measured again
		// against athn.
		e.amgy().atho = new System.Drawing.Rectangle(MathHelper.rch(x),
			MathHelper.rch(y), MathHelper.rcf(z.Width), MathHelper.rcf(z.Height));
		e.amgy().atij();
		TextFormatter.cud(A_0, A_1,
			a, A_2, A_3, e.amgy().athn);
		// A connecting line is drawn only if the series flag is set, at least one of the two flags
		// is false, and the box no longer contains the anchor truncated to integers.
		if (b.__nc2356069e9d1e79ca9243781()
			&& (!e.amgy().__n19581e27de7ced00ff1ce50b() || !e.amgy().__n4a44dc15364204a80fe80e90())
			&& !e.amgy().athn.Contains(new System.Drawing.Point((int)A_4.X, (int)A_4.Y)))
		{
			ChartLayoutHelper2.fek(A_0, 
				(OutlineFormat)b.__nb7a56873cd771f2c446d369b(), 
				e.amgy().athn, A_4, 8f);
		}
	}
}
