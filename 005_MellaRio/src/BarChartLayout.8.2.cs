/*
 * Lays out and draws one stacked line series and returns label entries for it. Each point's pixel
 * position comes from summing its value with the same-signed values of the stacked series ahead of
 * it. That position is kept per series, and the given series' own line is stroked. A second pass
 * over categories uses those per-series positions to draw high-low lines and up/down bars. When
 * the category axis alignment is Value, the whole job goes to LayoutBars instead. The returned
 * list holds object arrays of series number, point index, location and category axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	internal static ArrayList BuildLayout(RenderContext context, DataSeries2 series, Rectangle bounds, float dropLineBottom, int pointCount)
	{
		ArrayList labels = new ArrayList();
		ChartModel chart = series.moy();
		ArgumentKind[] kinds = new ArgumentKind[]
		{
			ArgumentKind.StackedLine,
			ArgumentKind.StackedLineMarkers
		};
		AxisKind axisKind = series.mpr();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		if (axisKind != AxisKind.Secondary)
		{
			categoryAxis = chart.agdd();
			valueAxis = chart.agdk();
		}
		else
		{
			categoryAxis = chart.agdc();
			valueAxis = chart.agdj();
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AlignMode.Value)
		{
			return LayoutBars(context, series, bounds, dropLineBottom);
		}
		float baseline;
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			// The baseline sits at the fraction first/(first − second) of the height, taken from
			// the bottom when the axis flag is set and from the top otherwise. For example, axis
			// values 10 and −10 with a height of 200 place it 100 px in.
			baseline = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			baseline = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		DataSeries allSeries = chart.agdh();
		int seriesCount = allSeries.Count;
		float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
		bool hasDropLines = series.__n9400f1b21cb527d7fa3d3eab();
		LabelFormat dropLineFormat = series.mpj();
		LabelFormat highLowLineFormat = series.mpk();
		BandModel upBarFormat = series.mpm();
		BandModel downBarFormat = series.mpn();
		int slotCount;
		int categoryCount = pointCount;
		// When this flag is set, the category count comes from the axis value instead of
		// pointCount.
		if (categoryAxis.orp)
		{
			categoryCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		// Centred points use one slot per category; otherwise points sit on slot edges, giving one
		// fewer gap. A single category is kept at 1 to avoid dividing by zero. For example, width
		// 400 with 5 edge-placed categories gives slots of 100.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = categoryCount;
		}
		else
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList seriesPoints = new ArrayList();
		ArrayList ownPoints = new ArrayList();
		IList stackedSeries = allSeries.aqsr(axisKind, kinds);
		for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
		{
			DataSeries2 current = (DataSeries2)stackedSeries[seriesIndex];
			// Other series are needed only for high-low lines and up/down bars. So they are
			// skipped when the chart flag is set, or when neither of the two series flags gating
			// those features is on.
			if (chart.agdw() && !current.Equals(series))
			{
				continue;
			}
			if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series))
			{
				continue;
			}
			// Position of this series in the stacked list; every series before it contributes to
			// its running total.
			int stackIndex = allSeries.aqsr(current, axisKind, kinds);
			int seriesNumber = current.mpu();
			Pen pen = null;
			ArrayList points = new ArrayList();
			ItemCollection items = current.mpg();
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint3 point = items.opl(pointIndex);
				if (point == null)
				{
					// A null placeholder keeps list positions equal to point indexes, which the
					// second pass relies on.
					points.Add(null);
					if (current.Equals(series))
					{
						ownPoints.Add(null);
					}
					continue;
				}
				// Each point replaces the pen with one built from its own format, so the last
				// non-null point's pen strokes the line.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = GraphicsHelper.xir(point.xkj());
				// With slots of 100, point 2 lands at 201, counted from the left edge or mirrored
				// from the right edge when the axis flag is set.
				double x = (float)slotWidth * pointIndex + 1f;
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
				{
					x += (float)(slotWidth / 2d);
				}
				if (!categoryAxis.__n2c624232cdd221771294dfbb())
				{
					x = bounds.X + x;
				}
				else
				{
					x = bounds.X + bounds.Width - x;
				}
				double value = point.__n8527a891e224136950ff32ca();
				double total = value;
				// Positive values stack only on positive values below them, negative values only
				// on non-positive ones. For example, with 3, −2 and 5 below, a value of 4 totals
				// 12 and a value of −1 totals −3.
				if (value >= 0d)
				{
					for (int below = 0; below < stackIndex; below++)
					{
						DataPoint3 belowPoint = ((DataSeries2)stackedSeries[below]).mpg().opl(pointIndex);
						if (belowPoint != null)
						{
							double belowValue = belowPoint.__n8527a891e224136950ff32ca();
							if (belowValue > 0d)
							{
								total += belowValue;
							}
						}
					}
				}
				else
				{
					for (int below = 0; below < stackIndex; below++)
					{
						DataPoint3 belowPoint = ((DataSeries2)stackedSeries[below]).mpg().opl(pointIndex);
						if (belowPoint != null)
						{
							double belowValue = belowPoint.__n8527a891e224136950ff32ca();
							if (belowValue <= 0d)
							{
								total += belowValue;
							}
						}
					}
				}
				// Height uses the magnitude of the total over the axis span; the direction is
				// chosen later from the sign of the point's own value.
				float height = (float)Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				AxisScale2 errorBars = series.mpa();
				if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != ItemState.Hidden)
				{
					PointF anchor = new PointF((float)x, baseline);
					double plus = 0d;
					double minus = 0d;
					float plusHeight = 0f;
					float minusHeight = 0f;
					// Error bars are computed only when the point's flag is clear and drawn only
					// for the given series. Custom reads per-point lists, falling back to 0 when a
					// list is too short. Percentage scales the magnitude of the unstacked value,
					// so 10 on a value of 50 gives 5.
					if (!point.__n5feceb66ffc86f38d952786c())
					{
						switch (errorBars.__ne7f6c011776e8db7cd330b54())
						{
							case LabelMode.Custom:
								plus = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? errorBars.axdx(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
								minus = errorBars.__nef2d127de37b942baad06145().Count > pointIndex ? errorBars.axdx(errorBars.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
								break;
							case LabelMode.Fixed:
								plus = errorBars.__nd4735e3a265e16eee03f5971();
								minus = plus;
								break;
							case LabelMode.Percentage:
								plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
								minus = plus;
								break;
						}
						plusHeight = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						minusHeight = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						if (valueAxis.__n2c624232cdd221771294dfbb())
						{
							if (value < 0d)
							{
								anchor.Y -= height;
							}
							else
							{
								anchor.Y += height;
							}
						}
						else
						{
							if (value < 0d)
							{
								anchor.Y += height;
							}
							else
							{
								anchor.Y -= height;
							}
						}
						if (current.Equals(series))
						{
							errorBars.axdx(anchor, plusHeight, minusHeight);
						}
					}
				}
				// Negative values go the opposite way from the baseline; the axis flag reverses
				// both directions.
				float y;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					y = value < 0d ? baseline - height : baseline + height;
				}
				else
				{
					y = value < 0d ? baseline + height : baseline - height;
				}
				PointF location = new PointF((float)x, y);
				points.Add(location);
				if (current.Equals(series))
				{
					if (hasDropLines)
					{
						GraphicsHelper.xiq(context, (float)x, y, (float)x, dropLineBottom, dropLineFormat);
					}
					ownPoints.Add(location);
					if (!point.__n5feceb66ffc86f38d952786c())
					{
						// Labels are kept only for points whose flag is clear, though their
						// location is still used for the line.
						labels.Add(new object[] { seriesNumber, pointIndex, location, categoryAxis });
					}
				}
			}
			if (current.Equals(series))
			{
				// When every point was null, the series' own format supplies the pen.
				if (pen == null)
				{
					pen = GraphicsHelper.xir(current.mpc());
				}
				StrokeTrack(context, current, points, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			seriesPoints.Add(points);
		}
		for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
		{
			bool hasFirst = false;
			bool hasSecond = false;
			float maxY = 0f;
			float minY = 0f;
			float x = 0f;
			bool hasOpen = false;
			bool hasClose = false;
			float openY = 0f;
			float closeY = 0f;
			for (int listIndex = 0; listIndex < seriesPoints.Count; listIndex++)
			{
				ArrayList points = (ArrayList)seriesPoints[listIndex];
				if (points.Count <= pointIndex || points[pointIndex] == null)
				{
					continue;
				}
				PointF location = (PointF)points[pointIndex];
				x = location.X;
				// The first two points seed max and min, and later points widen the range. With
				// only one point, no high-low line is drawn.
				if (!hasFirst)
				{
					maxY = location.Y;
					hasFirst = true;
				}
				else if (!hasSecond)
				{
					if (maxY < location.Y)
					{
						minY = maxY;
						maxY = location.Y;
					}
					else
					{
						minY = location.Y;
					}
					hasSecond = true;
				}
				else
				{
					if (maxY < location.Y)
					{
						maxY = location.Y;
					}
					if (minY > location.Y)
					{
						minY = location.Y;
					}
				}
				// Open is the first stacked list and close the last one laid out.
				if (listIndex == 0)
				{
					openY = location.Y;
					hasOpen = true;
				}
				else if (listIndex == seriesPoints.Count - 1)
				{
					closeY = location.Y;
					hasClose = true;
				}
			}
			// IsWithinBounds receives the coordinates by reference before they are used for the
			// line.
			if (series.__nf5ca38f748a1d6eaf726b8a4() && hasFirst && hasSecond && IsWithinBounds(valueAxis.__nef2d127de37b942baad06145(), bounds, ref x, ref maxY, ref x, ref minY))
			{
				GraphicsHelper.xiq(context, x, maxY, x, minY, highLowLineFormat);
			}
			if (series.__n6f4b6612125fb3a0daecd279() && hasOpen && hasClose)
			{
				// Bar width is the slot divided by one plus the gap ratio; a slot of 100 with a
				// gap setting of 150 gives 40.
				int barWidth = (int)(slotWidth / (1f + gapRatio));
				RectangleF bar = default(RectangleF);
				// When open is at or above close in pixel terms, the down-bar format is used;
				// otherwise the up-bar format is used.
				if (openY <= closeY)
				{
					bar.Width = (float)barWidth;
					bar.Height = closeY - openY;
					bar.X = x - bar.Width / 2f;
					bar.Y = openY;
					DrawFilledRegion(context, downBarFormat, bar);
				}
				else
				{
					bar.Width = (float)barWidth;
					bar.Height = openY - closeY;
					bar.X = x - bar.Width / 2f;
					bar.Y = closeY;
					DrawFilledRegion(context, upBarFormat, bar);
				}
			}
		}
		// Runs after the lines, high-low lines and bars, and only on the given series' points,
		// nulls included.
		DrawVisiblePoints(context, series, ownPoints, bounds);
		return labels;
	}
}
