/*
 * Lays out and draws one series whose point heights are percentage-stacked: each point's height is
 * its stacked total as a percent of the category's absolute sum, scaled by the value axis range to
 * the plot height. RenderSeries walks the series that allSeries.aqqj(axisKind, kinds) returns and
 * builds one point list per series, with nulls keeping category slots aligned. Drop lines, labels
 * and segments are drawn only for the given series. A second pass over those lists draws high-low
 * lines and up/down bars per category, and then the series' markers. When the category axis
 * orientation is 2, the whole job goes to LayoutSeries.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
	/// <summary>
	/// Draws as a side effect and returns one object[4] {series order, point index, point, category
	/// axis} for each own point whose __n5feceb66ffc86f38d952786c check is false; baseY is used
	/// only as the far end of drop lines.
	/// </summary>
	internal static ArrayList RenderSeries(RenderContext context, DataSeries series, Rectangle bounds, float baseY, int pointCount)
	{
		ChartModel chart = series.mmt();
		ElementKind2[] kinds = new ElementKind2[2]
		{
			(ElementKind2)39,
			(ElementKind2)42
		};
		AxisKind axisKind = series.mnm();
		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		if (axisKind != (AxisKind)1)
		{
			categoryAxis = chart.agax();
			valueAxis = chart.agbe();
		}
		else
		{
			categoryAxis = chart.agaw();
			valueAxis = chart.agbd();
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == (Orientation3)2)
		{
			return LayoutSeries(context, series, bounds, baseY);
		}

		float originY;
		// Example: with __nb17ef6d19c7a5b1ee83b907c at 100 and __nf5ca38f748a1d6eaf726b8a4 at -100
		// the ratio is 0.5, so the origin sits at mid-height; the flag picks whether it is
		// measured up from Bottom or down from Y.
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			originY = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			originY = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}

		SeriesCollection allSeries = chart.agbb();
		int seriesTotal = allSeries.Count;
		float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
		valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool drawDropLines = series.__n9400f1b21cb527d7fa3d3eab();
		TextStyle dropLineStyle = series.mne();
		TextStyle highLowStyle = series.mnf();
		TextShape upBar = series.mnh();
		TextShape downBar = series.mni();
		ArrayList result = new ArrayList();
		int divisions;
		int categoryCount = pointCount;
		if (categoryAxis.opj)
		{
			categoryCount = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		// Centered points use one division per category, edge points one fewer; for 5 categories
		// over 400 px that gives 80 px (x = 1 + 40, 121, ...) or 100 px (x = 1, 101, ...), and one
		// category still divides by 1.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			divisions = categoryCount;
		}
		else
		{
			divisions = categoryCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}

		double categoryWidth = (double)bounds.Width / (double)divisions;
		ArrayList seriesPoints = new ArrayList();
		ArrayList ownPoints = new ArrayList();
		IList stackedSeries = allSeries.aqqj(axisKind, kinds);
		for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
		{
			DataSeries current = (DataSeries)stackedSeries[seriesIndex];
			// With chart.agbq() set, only the given series is walked, so no high-low line or bar
			// can form.
			if (chart.agbq() && !current.Equals(series))
			{
				continue;
			}
			// Other series are walked only when one of the two flags that later gate the bars and
			// the high-low line is set; their points feed only the second pass.
			if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series))
			{
				continue;
			}

			int stackCount = allSeries.aqqj(current, axisKind, kinds);
			int seriesOrder = current.mnp();
			Pen pen = null;
			ArrayList points = new ArrayList();
			NodeList pointList = current.mnb();
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint3 dataPoint = pointList.ong(pointIndex);
				if (dataPoint == null)
				{
					// A null still takes a slot so index pointIndex matches the category in every
					// list.
					points.Add(null);
					if (current.Equals(series))
					{
						ownPoints.Add(null);
					}
					continue;
				}

				// A pen is made per point from that point's style and the previous one disposed;
				// only the last one survives to draw the segments.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = StrokeDrawer.CreatePen(dataPoint.xid());
				double pointX = (float)categoryWidth * pointIndex + 1f;
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
				{
					pointX += (float)(categoryWidth / 2d);
				}
				if (categoryAxis.__n2c624232cdd221771294dfbb())
				{
					// A set category-axis flag mirrors x inside the bounds.
					pointX = bounds.X + bounds.Width - pointX;
				}
				else
				{
					pointX = bounds.X + pointX;
				}

				double value = dataPoint.__n8527a891e224136950ff32ca();
				double total = value;
				double absoluteSum = 0d;
				// Positive values add the positive values of the first stackCount stacked series,
				// negatives the non-positive ones; e.g. value 30 with earlier positives 20 and 10
				// gives total 60.
				if (value >= 0d)
				{
					for (int otherIndex = 0; otherIndex < stackCount; otherIndex++)
					{
						DataPoint3 other = ((DataSeries)stackedSeries[otherIndex]).mnb().ong(pointIndex);
						if (other != null)
						{
							double otherValue = other.__n8527a891e224136950ff32ca();
							if (otherValue > 0d)
							{
								total += otherValue;
							}
						}
					}
				}
				else
				{
					for (int otherIndex = 0; otherIndex < stackCount; otherIndex++)
					{
						DataPoint3 other = ((DataSeries)stackedSeries[otherIndex]).mnb().ong(pointIndex);
						if (other != null)
						{
							double otherValue = other.__n8527a891e224136950ff32ca();
							if (otherValue <= 0d)
							{
								total += otherValue;
							}
						}
					}
				}
				// The absolute sum spans every stacked series, not just the first stackCount; e.g.
				// 30, 20, 10 and -40 give 100, so total 60 maps to 60 percent.
				for (int otherIndex = 0; otherIndex < stackedSeries.Count; otherIndex++)
				{
					DataPoint3 other = ((DataSeries)stackedSeries[otherIndex]).mnb().ong(pointIndex);
					if (other != null)
					{
						absoluteSum += Math.Abs(other.__n8527a891e224136950ff32ca());
					}
				}

				float pointY = 0f;
				// A zero sum leaves pointY at 0, putting the point on the origin line.
				if (absoluteSum != 0d)
				{
					pointY = (float)Math.Abs(total) * 100f / (float)absoluteSum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				}

				LabelPainter labels = series.mmv();
				if (labels != null && labels.__n4e07408562bedb8b60ce05c1() != (ValueKind4)2)
				{
					PointF labelAnchor = new PointF((float)pointX, originY);
					double upperValue = 0d;
					double lowerValue = 0d;
					float upperOffset = 0f;
					float lowerOffset = 0f;
					if (!dataPoint.__n5feceb66ffc86f38d952786c())
					{
						switch (labels.__ne7f6c011776e8db7cd330b54())
						{
						case (LabelPosition2)0:
							// Per-point upper and lower amounts come from the two lists, falling
							// back to 0 when a list is shorter than pointIndex + 1.
							upperValue = labels.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? labels.axbm(labels.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
							lowerValue = labels.__nef2d127de37b942baad06145().Count > pointIndex ? labels.axbm(labels.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
							break;
						case (LabelPosition2)1:
							upperValue = labels.__nd4735e3a265e16eee03f5971();
							lowerValue = upperValue;
							break;
						case (LabelPosition2)2:
							upperValue = labels.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							lowerValue = upperValue;
							break;
						}
						// The label amounts are converted to percent of the same absolute sum and
						// then to pixels, so they scale like the point heights.
						lowerValue = lowerValue * 100d / absoluteSum;
						upperValue = upperValue * 100d / absoluteSum;
						upperOffset = (float)upperValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						lowerOffset = (float)lowerValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						// The anchor moves from the origin the same way the point does below:
						// value sign and axis flag together pick up or down.
						if (valueAxis.__n2c624232cdd221771294dfbb())
						{
							if (value < 0d)
							{
								labelAnchor.Y -= pointY;
							}
							else
							{
								labelAnchor.Y += pointY;
							}
						}
						else
						{
							if (value < 0d)
							{
								labelAnchor.Y += pointY;
							}
							else
							{
								labelAnchor.Y -= pointY;
							}
						}
					}
					// Labels are positioned only for the given series, though the offsets are
					// computed for every walked series.
					if (current.Equals(series) && !dataPoint.__n5feceb66ffc86f38d952786c())
					{
						labels.axbm(labelAnchor, upperOffset, lowerOffset);
					}
				}

				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					pointY = value < 0d ? originY - pointY : originY + pointY;
				}
				else
				{
					pointY = value < 0d ? originY + pointY : originY - pointY;
				}

				PointF point = new PointF((float)pointX, pointY);
				points.Add(point);
				// Points of other series are kept only for the high-low and bar pass.
				if (!current.Equals(series))
				{
					continue;
				}
				if (drawDropLines)
				{
					StrokeDrawer.DrawLineSegment(context, (float)pointX, pointY, (float)pointX, baseY, dropLineStyle);
				}
				ownPoints.Add(point);
				if (!dataPoint.__n5feceb66ffc86f38d952786c())
				{
					result.Add(new object[4] { seriesOrder, pointIndex, point, categoryAxis });
				}
			}

			// If every point was null no pen exists yet, so the series' own style supplies one.
			if (current.Equals(series))
			{
				if (pen == null)
				{
					pen = StrokeDrawer.CreatePen(current.mmx());
				}
				DrawSegments(context, current, points, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			seriesPoints.Add(points);
		}

		// For each category, find the highest and lowest point across the series for the high-low
		// line. Also record the first series and the last walked series for the up/down
		// bar.
		for (int column = 0; column < pointCount; column++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float lineX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int rowIndex = 0; rowIndex < seriesPoints.Count; rowIndex++)
			{
				ArrayList row = (ArrayList)seriesPoints[rowIndex];
				// Short or null slots are skipped, so a missing value never counts toward max,
				// min, first or last.
				if (row.Count <= column || row[column] == null)
				{
					continue;
				}
				PointF rowPoint = (PointF)row[column];
				lineX = rowPoint.X;
				// The first point seeds maxY and the second orders the pair, so a high-low line
				// needs at least two points.
				if (!hasMax)
				{
					maxY = rowPoint.Y;
					hasMax = true;
				}
				else if (!hasMin)
				{
					if (maxY < rowPoint.Y)
					{
						minY = maxY;
						maxY = rowPoint.Y;
					}
					else
					{
						minY = rowPoint.Y;
					}
					hasMin = true;
				}
				else
				{
					if (maxY < rowPoint.Y)
					{
						maxY = rowPoint.Y;
					}
					if (minY > rowPoint.Y)
					{
						minY = rowPoint.Y;
					}
				}
				// lastY is set only from a later row; with a single walked series, row 0 is both
				// first and last but only hasFirst becomes true, so no bar is drawn.
				if (rowIndex == 0)
				{
					firstY = rowPoint.Y;
					hasFirst = true;
				}
				else if (rowIndex == seriesPoints.Count - 1)
				{
					lastY = rowPoint.Y;
					hasLast = true;
				}
			}

			// The line is drawn only when FitWithinBounds returns true.
			if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin && FitWithinBounds(valueAxis.__nef2d127de37b942baad06145(), bounds, ref lineX, ref maxY, ref lineX, ref minY))
			{
				StrokeDrawer.DrawLineSegment(context, lineX, maxY, lineX, minY, highLowStyle);
			}
			if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// Bar width is the category width shrunk by the gap; 100 px with a gap of 150
				// gives 100 / 2.5 = 40 px.
				int barWidth = (int)(categoryWidth / (1f + gapRatio));
				RectangleF barRect = default(RectangleF);
				// With firstY at or above lastY on screen the rectangle runs from firstY down and
				// uses downBar; otherwise it runs from lastY down and uses upBar.
				if (firstY <= lastY)
				{
					barRect.Width = (float)barWidth;
					barRect.Height = lastY - firstY;
					barRect.X = lineX - barRect.Width / 2f;
					barRect.Y = firstY;
					DrawCellFrame(context, downBar, barRect);
				}
				else
				{
					barRect.Width = (float)barWidth;
					barRect.Height = firstY - lastY;
					barRect.X = lineX - barRect.Width / 2f;
					barRect.Y = lastY;
					DrawCellFrame(context, upBar, barRect);
				}
			}
		}

		// Markers for the given series are drawn last, after its segments, the high-low lines and
		// bars.
		DrawVisiblePoints(context, series, ownPoints, bounds);
		return result;
	}
}
