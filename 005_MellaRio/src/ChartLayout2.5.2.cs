/*
 * Lays out line-type chart series inside a plot rectangle. BuildSeriesPoints maps each category
 * value to a pixel point. For the series passed as A_1 it draws the path, drop lines and error
 * bars. It then takes each category across all collected series and draws high-low lines and
 * up/down bars. Along the way it collects label records (series index, category index, point,
 * category axis), which RenderSegments later unpacks to place data labels. FitsWithinBounds
 * decides whether a vertical segment is worth drawing and pulls its ends toward the plot
 * rectangle.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	/// <summary>
	/// A_2 is the plot area, A_3 is the pixel Y the offsets start from, A_4 is the value that maps
	/// to A_3, and A_5 is the category count.
	/// </summary>
	internal static ArrayList BuildSeriesPoints(RenderContext2 A_0, ChartModel3 A_1, Rectangle A_2, float A_3, double A_4, int A_5)
	{
		ArrayList arrayList = new ArrayList();
		ChartModel4 chartModel = A_1.mvq();
		// The filter passed to aryl, so only Line and LineMarkers series are gathered.
		TokenKind[] kinds = new TokenKind[2];
		kinds[0] = TokenKind.Line;
		kinds[1] = TokenKind.LineMarkers;
		LegendPosition position = A_1.mwh();
		ChartSeries2 categoryAxis;
		ChartSeries2 valueAxis;
		if (position != LegendPosition.Secondary)
		{
			categoryAxis = chartModel.ahco();
			valueAxis = chartModel.ahcv();
		}
		else
		{
			categoryAxis = chartModel.__n4a44dc15364204a80fe80e90();
			valueAxis = chartModel.ahcu();
		}
		// A Date category axis skips all the layout below and returns what LayoutLabelGroups
		// returns.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Date)
		{
			return LayoutLabelGroups(A_0, A_1, A_2, A_3, (float)A_4);
		}
		SeriesCollection seriesCollection = chartModel.ahcs();
		// Turns a percent into a fraction, e.g. 150 becomes 1.5, which is used later for the bar
		// width.
		float gapWidth = A_1.__n4523540f1504cd17100c4835() / 100f;
		double maxValue;
		// When this flag is set, max, min and A_4 all pass through ayjq, so the offset formula
		// works in that transformed scale.
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			maxValue = MathHelper.ayjq(valueAxis.__nb17ef6d19c7a5b1ee83b907c());
		}
		else
		{
			maxValue = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		double minValue;
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			minValue = MathHelper.ayjq(valueAxis.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			minValue = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		}
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			A_4 = MathHelper.ayjq(A_4);
		}
		bool showDropLines = A_1.__n9400f1b21cb527d7fa3d3eab();
		AxisLabelOptions dropLineFormat = A_1.__nef2d127de37b942baad06145();
		AxisLabelOptions highLowLineFormat = A_1.mwb();
		CellLayout upBar = A_1.__n4b227777d4dd1fc61c6f884f();
		CellLayout downBar = A_1.mwd();
		int categoryCount;
		int maxCategories = A_5;
		if (categoryAxis.ozo)
		{
			maxCategories = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		// Centred placement puts points in the middle of maxCategories slots. Otherwise points run
		// edge to edge over maxCategories - 1 steps, and a single category is forced to 1 to avoid
		// dividing by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chartModel.__ne29c9c180c6279b0b02abd6a())
		{
			categoryCount = maxCategories;
		}
		else
		{
			categoryCount = maxCategories - 1;
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		// E.g. width 400 with 5 centred categories gives 80 per slot; uncentred, it gives 400 / 4
		// = 100 per step.
		double categoryWidth = (double)A_2.Width / (double)categoryCount;
		ArrayList seriesPoints = new ArrayList();
		ArrayList ownPoints = new ArrayList();
		IList seriesList = seriesCollection.aryl(position, kinds);
		for (int i = 0; i < seriesList.Count; i++)
		{
			ChartModel3 series = (ChartModel3)seriesList[i];
			// Other series are only kept when up/down bars or high-low lines need them to compare
			// values per category.
			if (chartModel.ahdk() && !series.Equals(A_1))
			{
				continue;
			}
			if (!A_1.__n6f4b6612125fb3a0daecd279() && !A_1.__nf5ca38f748a1d6eaf726b8a4() && !series.Equals(A_1))
			{
				continue;
			}
			int seriesIndex = series.mwj();
			Pen pen = null;
			ArrayList points = new ArrayList();
			DataPointCollection2 dataPoints = series.mvy();
			for (int j = 0; j < A_5; j++)
			{
				DataPoint3 dataPoint = dataPoints.GetAt(j);
				// A null placeholder keeps each list index equal to the category index j, which
				// the second pass relies on.
				if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.yes())
				{
					points.Add(null);
					if (series.Equals(A_1))
					{
						ownPoints.Add(null);
					}
					continue;
				}
				// The pen is replaced per visible point and the old one disposed, so the path is
				// drawn with the last visible point's format.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = LineRenderer.CreatePen(dataPoint.yep());
				// E.g. slot 80, j = 2, centred: 161 + 40 = 201 pixels from the left edge, or from
				// the right edge when the axis is reversed.
				double x = (float)categoryWidth * j + 1f;
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || chartModel.__ne29c9c180c6279b0b02abd6a())
				{
					x += (float)(categoryWidth / 2.0);
				}
				if (!categoryAxis.__n44cb730c420480a0477b505a())
				{
					x = A_2.X + x;
				}
				else
				{
					x = A_2.X + A_2.Width - x;
				}
				double y = A_3;
				double value = dataPoint.__n8527a891e224136950ff32ca();
				// E.g. value 30, A_4 0, range 0 to 100, height 200 gives a 60-pixel offset.
				double offset = (value - A_4) / (maxValue - minValue) * A_2.Height;
				BarSeries errorBars = A_1.mvs();
				if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != FlagKind.None)
				{
					PointF origin = new PointF((float)x, A_3);
					double plusValue = 0.0;
					double minusValue = 0.0;
					float plusLength = 0f;
					float minusLength = 0f;
					// Custom reads per-point values, using 0 when a list is shorter than j. Fixed
					// uses one amount both ways. Percentage takes a share of |value|, e.g. 10 on
					// -50 gives 5.
					switch (errorBars.__ne7f6c011776e8db7cd330b54())
					{
					case LabelMode.Custom:
						if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > j)
						{
							plusValue = errorBars.ayli(errorBars.__n4b227777d4dd1fc61c6f884f()[j]);
						}
						else
						{
							plusValue = 0.0;
						}
						if (errorBars.__nef2d127de37b942baad06145().Count > j)
						{
							minusValue = errorBars.ayli(errorBars.__nef2d127de37b942baad06145()[j]);
						}
						else
						{
							minusValue = 0.0;
						}
						break;
					case LabelMode.Fixed:
						plusValue = errorBars.__nd4735e3a265e16eee03f5971();
						minusValue = plusValue;
						break;
					case LabelMode.Percentage:
						plusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100.0;
						minusValue = plusValue;
						break;
					}
					plusLength = (float)plusValue / (float)(maxValue - minValue) * A_2.Height;
					minusLength = (float)minusValue / (float)(maxValue - minValue) * A_2.Height;
					if (valueAxis.__n44cb730c420480a0477b505a())
					{
						origin.Y += (float)offset;
					}
					else
					{
						origin.Y -= (float)offset;
					}
					// Error bars are drawn only for A_1's own points, though origin is computed
					// for every series.
					if (series.Equals(A_1))
					{
						errorBars.ayli(origin, plusLength, minusLength);
					}
				}
				// A reversed value axis moves points down as values grow; otherwise up.
				if (valueAxis.__n44cb730c420480a0477b505a())
				{
					y += offset;
				}
				else
				{
					y -= offset;
				}
				PointF point = new PointF((float)x, (float)y);
				points.Add(point);
				// Points of other series are recorded only for the per-category pass below.
				if (!series.Equals(A_1))
				{
					continue;
				}
				if (showDropLines)
				{
					LineRenderer.DrawLine(A_0, (float)x, (float)y, (float)x, A_3, dropLineFormat);
				}
				ownPoints.Add(point);
				// RenderSegments unpacks this layout by position, so the order of the four slots
				// must not change.
				object[] labelInfo = new object[4];
				labelInfo[0] = seriesIndex;
				labelInfo[1] = j;
				labelInfo[2] = point;
				labelInfo[3] = categoryAxis;
				arrayList.Add(labelInfo);
			}
			if (series.Equals(A_1))
			{
				// If no point was visible, the series-level format supplies the pen.
				if (pen == null)
				{
					pen = LineRenderer.CreatePen(series.mvu());
				}
				DrawPathSegments(A_0, A_1, points, pen, A_2);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			seriesPoints.Add(points);
		}
		// Second pass: for each category, go through the same index in every collected series
		// list.
		for (int k = 0; k < A_5; k++)
		{
			bool hasLow = false;
			bool hasRange = false;
			float lowY = 0f;
			float highY = 0f;
			float lineX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int m = 0; m < seriesPoints.Count; m++)
			{
				ArrayList list = (ArrayList)seriesPoints[m];
				if (list.Count <= k || list[k] == null)
				{
					continue;
				}
				PointF current = (PointF)list[k];
				lineX = current.X;
				// lowY keeps the largest Y (lowest on screen) and highY the smallest; the first
				// point seeds lowY and the second completes the range.
				if (!hasLow)
				{
					lowY = current.Y;
					hasLow = true;
				}
				else if (!hasRange)
				{
					if (lowY < current.Y)
					{
						highY = lowY;
						lowY = current.Y;
					}
					else
					{
						highY = current.Y;
					}
					hasRange = true;
				}
				else
				{
					if (lowY < current.Y)
					{
						lowY = current.Y;
					}
					if (highY > current.Y)
					{
						highY = current.Y;
					}
				}
				// firstY comes only from list 0 and lastY only from the final list. A single
				// series, or a null at k in either, produces no bar.
				if (m == 0)
				{
					firstY = current.Y;
					hasFirst = true;
				}
				else if (m == seriesPoints.Count - 1)
				{
					lastY = current.Y;
					hasLast = true;
				}
			}
			if (A_1.__nf5ca38f748a1d6eaf726b8a4() && hasLow && hasRange && FitsWithinBounds(valueAxis.pao(), A_2, ref lineX, ref lowY, ref lineX, ref highY))
			{
				LineRenderer.DrawLine(A_0, lineX, lowY, lineX, highY, highLowLineFormat);
			}
			if (A_1.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// E.g. categoryWidth 80 and gap fraction 1.5 give 80 / 2.5 = 32 pixels.
				int barWidth = (int)(categoryWidth / (1f + gapWidth));
				RectangleF rect = default(RectangleF);
				// The first series sits higher on screen or level, so the rectangle runs from
				// firstY down and uses downBar.
				if (firstY <= lastY)
				{
					rect.Width = barWidth;
					rect.Height = lastY - firstY;
					rect.X = lineX - rect.Width / 2f;
					rect.Y = firstY;
					DrawBarFill(A_0, downBar, rect);
				}
				else
				{
					rect.Width = barWidth;
					rect.Height = firstY - lastY;
					rect.X = lineX - rect.Width / 2f;
					rect.Y = lastY;
					DrawBarFill(A_0, upBar, rect);
				}
			}
		}
		DrawVisiblePoints(A_0, A_1, ownPoints, A_2);
		return arrayList;
	}

	/// <summary>
	/// Margin is 1.5 × A_0. It returns false when both ends lie beyond the same edge by the margin.
	/// Otherwise each coordinate is clamped to at most the margin outside the edge, e.g. margin 3
	/// and Y -10 against top 0 becomes -3.
	/// </summary>
	private static bool FitsWithinBounds(int A_0, Rectangle A_1, ref float A_2, ref float A_3, ref float A_4, ref float A_5)
	{
		float num = (float)A_0 * 1.5f;
		if (A_2 + num <= (float)A_1.X && A_4 + num <= (float)A_1.X)
		{
			return false;
		}
		if (A_2 - num >= (float)A_1.Right && A_4 - num >= (float)A_1.Right)
		{
			return false;
		}
		if (A_3 + num <= (float)A_1.Y && A_5 + num <= (float)A_1.Y)
		{
			return false;
		}
		if (A_3 - num >= (float)A_1.Bottom && A_5 - num >= (float)A_1.Bottom)
		{
			return false;
		}
		if (A_2 + num < (float)A_1.X)
		{
			A_2 = (float)A_1.X - num;
		}
		if (A_2 - num > (float)A_1.Right)
		{
			A_2 = (float)A_1.Right + num;
		}
		if (A_4 + num < (float)A_1.X)
		{
			A_4 = (float)A_1.X - num;
		}
		if (A_4 - num > (float)A_1.Right)
		{
			A_4 = (float)A_1.Right + num;
		}
		if (A_3 + num < (float)A_1.Y)
		{
			A_3 = (float)A_1.Y - num;
		}
		if (A_3 - num > (float)A_1.Bottom)
		{
			A_3 = (float)A_1.Bottom + num;
		}
		if (A_5 + num < (float)A_1.Y)
		{
			A_5 = (float)A_1.Y - num;
		}
		if (A_5 - num > (float)A_1.Bottom)
		{
			A_5 = (float)A_1.Bottom + num;
		}
		return true;
	}

	/// <summary>
	/// Label size is derived from A_1 times ayjk for every record; each record supplies the axis,
	/// indexes and anchor point.
	/// </summary>
	internal static void RenderSegments(RenderContext2 A_0, ChartModel4 A_1, ArrayList A_2)
	{
		for (int i = 0; i < A_2.Count; i++)
		{
			object[] obj = (object[])A_2[i];
			int num = (int)obj[0];
			int intMaxCategory = (int)obj[1];
			PointF pointF = (PointF)obj[2];
			ChartSeries2 format = (ChartSeries2)obj[3];
			int intDataLabelsSize = (int)(A_1.__nd4735e3a265e16eee03f5971() * MathHelper.ayjk);
			PlaceDataLabel(A_0, format, num, intMaxCategory, pointF, intDataLabelsSize);
		}
	}
}
