/*
 * Lays out a pie-of-bar chart: the series points are split between a pie and a stacked bar, and
 * the bar's total becomes one extra pie slice that the bar expands. PlaceOutsideLabels makes
 * passes over shared value arrays in this order: slice fill paths, slice outline paths, bar
 * segment rectangles, optional series lines joining pie and bar, pie labels, then bar labels.
 * Results are stored on each data point's fill, outline and label layout rather than drawn here.
 * Label text is sized with MeasureMergedText and laid out with LayoutTextLines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
	private static void PlaceOutsideLabels(RenderContext3 context, ChartModel chart, Rectangle bounds, ChartSeries2 series)
	{
		int pieRadius = chart.GetPieRadius();
		int barWidth = chart.GetBarWidth();
		int gap = chart.GetGapWidth();
		DataPoint otherPoint = series.GetOtherPoint();
		// Leftover width is split evenly on both sides of the pie-gap-bar group. Example: width
		// 500, radius 100, gap 40, bar 60 give margin 200, pieCenterX = X+200 and barX =
		// Right-160.
		int margin = bounds.Width - (2 * pieRadius + gap + barWidth);
		int pieCenterX = bounds.X + margin / 2 + pieRadius;
		int pieCenterY = bounds.Y + bounds.Height / 2;
		int barX = bounds.Right - margin / 2 - barWidth;
		int barCenterY = pieCenterY;
		chart.GetTextFormat();
		int seriesIndex = series.GetIndex();
		DataPointCollection2 points = series.GetPoints();
		int pointCount = points.Count;
		int pieCount;
		int barCount;
		if (pointCount == 1)
		{
			pieCount = 1;
			barCount = 1;
		}
		else
		{
			// The last third of the points goes to the bar, and the pie keeps the rest plus one
			// aggregate slot. Example: 7 points give barCount 2 and pieCount 6. A single point
			// goes to the bar, and the pie shows only its aggregate.
			barCount = MathHelper3.RoundToInt(pointCount / 3f);
			pieCount = pointCount - barCount + 1;
		}

		double[] pieValues = new double[pieCount];
		double[] barValues = new double[barCount];
		double pieTotal = 0d;
		double barTotal = 0d;
		double total = 0d;
		for (int index = 0; index < pointCount; index++)
		{
			// Point i goes to pieValues[i+1] while i+1 < pieCount, otherwise to
			// barValues[i+1-pieCount]. With 7 points, points 0-4 fill pie slots 1-5 and points 5-6
			// fill bar rows 0-1.
			if (index + 1 >= pieCount)
			{
				barValues[index + 1 - pieCount] = Math.Abs(points.GetValueCell(index).GetValue());
				barTotal += barValues[index + 1 - pieCount];
			}
			else
			{
				pieValues[index + 1] = Math.Abs(points.GetValueCell(index).GetValue());
				pieTotal += pieValues[index + 1];
			}
			total += Math.Abs(points.GetValueCell(index).GetValue());
		}
		// Slot 0 holds the bar's total, so that slice represents every bar point together. It is
		// added to pieTotal only after the loop.
		pieValues[0] = barTotal;
		pieTotal += barTotal;

		// Slice shapes
		double startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
		if (pieCount == 1)
		{
			startAngle = 0d;
		}
		double sweepAngle = 0d;
		Rectangle pieBounds = new Rectangle(pieCenterX - pieRadius, pieCenterY - pieRadius, 2 * pieRadius, 2 * pieRadius);
		for (int index = 0; index < pieValues.Length; index++)
		{
			DataPoint slicePoint = null;
			if (pieValues[index] == 0d)
			{
				continue;
			}
			if (index != 0)
			{
				slicePoint = points.GetPoint(index - 1);
			}
			else if (otherPoint != null)
			{
				// Requests one more theme color than there are points and gives the last one to
				// the aggregate slice's point, so it differs from the real points' colors.
				Color[] colors = chart.GetDocument().GetTheme().GetChartColors(chart.GetStyle(), pointCount + 1);
				Color otherColor = colors[pointCount];
				otherPoint.GetFill().SetColor(otherColor);
				slicePoint = otherPoint;
			}
			sweepAngle = ToSweepAngle(pieValues[index], pieTotal);
			if (sweepAngle == 0d)
			{
				// A zero sweep is raised to a tiny positive angle before the path is built.
				sweepAngle = 0.001;
			}
			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(pieBounds, (float)startAngle, (float)sweepAngle);
			if (slicePoint != null)
			{
				slicePoint.GetFill().SetPath(slicePath);
			}
			startAngle += sweepAngle;
		}

		// Slice outlines
		startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
		if (pieCount == 1)
		{
			startAngle = 0d;
		}
		for (int index = 0; index < pieValues.Length; index++)
		{
			DataPoint slicePoint = null;
			if (pieValues[index] == 0d)
			{
				continue;
			}
			if (index != 0)
			{
				slicePoint = points.GetPoint(index - 1);
			}
			else if (otherPoint != null)
			{
				slicePoint = otherPoint;
			}
			sweepAngle = ToSweepAngle(pieValues[index], pieTotal);
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			GraphicsPath outlinePath = new GraphicsPath();
			// A slice covering the whole circle is outlined as a plain arc, so no radius line is
			// drawn from the center.
			if (sweepAngle != 360d)
			{
				outlinePath.AddPie(pieBounds, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				outlinePath.AddArc(pieBounds, (float)startAngle, (float)sweepAngle);
			}
			if (slicePoint != null)
			{
				slicePoint.GetOutline().SetPath(outlinePath);
			}
			startAngle += sweepAngle;
		}

		// Bar segments
		double barTop = barCenterY - barWidth;
		double barHeight;
		for (int row = 0; row < barValues.Length; row++)
		{
			if (barValues[row] == 0d)
			{
				continue;
			}
			// Bar row r maps back to point pieCount-1+r, the inverse of the split above.
			int pointIndex = pieValues.Length - 1 + row;
			DataPoint barPoint = points.GetPoint(pointIndex);
			// Each segment's share of the bar height. Example: values 10 and 20 with barWidth 50
			// give heights 33.3 and 66.7.
			barHeight = Math.Abs(barValues[row]) / barTotal * 2d * barWidth;
			RectangleF barRect = new RectangleF((float)barX, (float)barTop, (float)barWidth, (float)barHeight);
			barPoint.GetFill().SetRectangle(barRect);
			barPoint.GetOutline().SetRectangle(barRect);
			barTop += barHeight;
		}

		// Series lines between the pie and the bar
		if (series.HasSeriesLines())
		{
			PointF barTopPoint = new PointF((float)barX, (float)(barCenterY - barWidth));
			PointF barBottomPoint = new PointF((float)barX, (float)(barCenterY + barWidth));
			// When the aggregate slice covers more than half the pie, its edges would face away
			// from the bar, so the lines start at tangent points instead.
			if (Math.Abs(pieValues[0]) / pieTotal * 2d * Math.PI > Math.PI)
			{
				startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * Math.PI;
				if (pieCount == 1)
				{
					startAngle = 0d;
				}
				double distance = Math.Sqrt(Math.Pow((double)(barCenterY - pieCenterY), 2d) + Math.Pow((double)(barX - pieCenterX), 2d));
				// d is the horizontal distance between the pie center and the bar's left edge,
				// because both share the same center y. The angle combines the tangent angle
				// acos(r/d) with asin(barWidth/d) for the bar's half height.
				double tangentAngle = Math.Acos(pieRadius / distance) + Math.Asin(barWidth / distance);
				PointF upperPoint = new PointF((float)(pieCenterX + pieRadius * Math.Cos(tangentAngle)), (float)(pieCenterY - pieRadius * Math.Sin(tangentAngle)));
				PointF lowerPoint = new PointF((float)(pieCenterX + pieRadius * Math.Cos(-tangentAngle)), (float)(pieCenterY - pieRadius * Math.Sin(-tangentAngle)));
				series.GetSeriesLines().AddLine(upperPoint, barTopPoint);
				series.GetSeriesLines().AddLine(lowerPoint, barBottomPoint);
			}
			else
			{
				// Otherwise the lines start where the aggregate slice's two edges meet the rim, at
				// plus and minus half its angle. Y is subtracted because screen y grows downward.
				double halfAngle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
				PointF upperPoint = new PointF((float)(pieCenterX + pieRadius * Math.Cos(halfAngle)), (float)(pieCenterY - pieRadius * Math.Sin(halfAngle)));
				PointF lowerPoint = new PointF((float)(pieCenterX + pieRadius * Math.Cos(-halfAngle)), (float)(pieCenterY - pieRadius * Math.Sin(-halfAngle)));
				series.GetSeriesLines().AddLine(upperPoint, barTopPoint);
				series.GetSeriesLines().AddLine(lowerPoint, barBottomPoint);
			}
		}

		// Pie labels
		DataLabel label = series.GetDataLabel();
		double percent = pieValues[0];
		SizeF labelSize = new SizeF(0f, 0f);
		double labelX = 0d;
		double labelY = 0d;
		// Labels use counterclockwise angles with y pointing up. startAngle begins at +half of the
		// aggregate slice and decreases. drawnAngle is the matching clockwise screen angle used by
		// the slice paths, for FitsInsideSlice and FindLabelPosition.
		startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * 180d;
		double drawnAngle = -startAngle;
		if (pieCount == 1)
		{
			startAngle = 0d;
		}
		sweepAngle = 0d;
		float maxHeight = chart.GetHeight();
		for (int index = 0; index < pieValues.Length; index++)
		{
			if (pieValues[index] == 0d)
			{
				continue;
			}
			DataPoint labelPoint = null;
			double explosion = 0d;
			if (index != 0)
			{
				labelPoint = points.GetPoint(index - 1);
			}
			else if (otherPoint != null)
			{
				labelPoint = otherPoint;
			}
			if (labelPoint != null)
			{
				label = labelPoint.GetDataLabel();
				// Explosion is a percentage of the radius and pushes the label outward with its
				// slice.
				explosion = labelPoint.GetExplosion() / 100f;
			}
			float maxWidth;
			// Labels may take 20% of the chart width, or 17.5% when the text frame is vertical.
			if (!label.GetLayout().GetTextFrame().IsVertical())
			{
				maxWidth = chart.GetWidth() * 0.2f;
			}
			else
			{
				maxWidth = chart.GetWidth() * 0.175f;
			}
			// The share is taken against the sum of all points, so the aggregate slice shows the
			// bar's share. A zero total yields 0.01.
			percent = total == 0d ? 0.01 : pieValues[index] / total;
			// index-1 is -1 for the aggregate slice, which has no point of its own in the series.
			labelSize = MeasureMergedText(context, chart.GetTextFormat(), seriesIndex, index - 1, percent, maxWidth, maxHeight, pieValues[0]);
			sweepAngle = pieTotal == 0d ? 0d : pieValues[index] / pieTotal * 360d;
			double offset = pieRadius * explosion;
			// Example: for the aggregate slice of 90°, startAngle is 45, sweep 90, and midAngle 0.
			double midAngle = (startAngle - sweepAngle / 2d) % 360d;
			double angle = midAngle * Math.PI / 180d;
			bool placed = false;
			LabelPosition2 position = label.GetPosition();
			labelX = 0d;
			labelY = 0d;
			while (!placed)
			{
				double distance;
				switch (position)
				{
					case LabelPosition2.Default:
						distance = offset + pieRadius * 1.04;
						labelX = distance * Math.Cos(angle);
						labelY = distance * Math.Sin(angle);
						// Default and OutsideEnd both sit just beyond the rim at 1.04 radii.
						AdjustOutsidePosition(ref labelX, ref labelY, midAngle, labelSize);
						placed = true;
						break;
					case LabelPosition2.Center:
						distance = offset + pieRadius * 0.5;
						labelX = distance * Math.Cos(angle);
						labelY = distance * Math.Sin(angle);
						labelX -= labelSize.Width / 2f;
						// Converts the slice's midpoint into a top-left corner, adding half the
						// height because y still points up here.
						labelY += labelSize.Height / 2f;
						placed = true;
						break;
					case LabelPosition2.InsideEnd:
						distance = offset + pieRadius * 0.96;
						labelX = distance * Math.Cos(angle);
						labelY = distance * Math.Sin(angle);
						AdjustInsidePosition(ref labelX, ref labelY, midAngle, labelSize);
						placed = true;
						break;
					case LabelPosition2.OutsideEnd:
						distance = offset + pieRadius * 1.04;
						labelX = distance * Math.Cos(angle);
						labelY = distance * Math.Sin(angle);
						AdjustOutsidePosition(ref labelX, ref labelY, midAngle, labelSize);
						placed = true;
						break;
					// BestFit first tries just inside the rim. If the label does not fit, it
					// searches for another spot. If that returns an empty point, the loop reruns
					// as OutsideEnd, which always places the label.
					case LabelPosition2.BestFit:
					default:
						distance = offset + pieRadius * 0.96;
						labelX = distance * Math.Cos(angle);
						labelY = distance * Math.Sin(angle);
						AdjustInsidePosition(ref labelX, ref labelY, midAngle, labelSize);
						RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
						bool fits = FitsInsideSlice(context, (float)drawnAngle, (float)startAngle, (float)sweepAngle, (float)pieRadius, (float)offset, labelRect, label);
						if (fits)
						{
							placed = true;
						}
						else
						{
							PointF foundPosition = FindLabelPosition(context, (float)drawnAngle, (float)startAngle, (float)sweepAngle, (float)pieRadius, (float)offset, labelSize, label);
							if (!foundPosition.IsEmpty)
							{
								labelX = foundPosition.X;
								labelY = foundPosition.Y;
								placed = true;
							}
							else
							{
								placed = false;
								position = LabelPosition2.OutsideEnd;
							}
						}
						break;
				}
			}
			// Converts from center-relative, y-up offsets to chart coordinates.
			labelX = pieCenterX + labelX;
			labelY = pieCenterY - labelY;
			// Unless the layout is both manual and fixed, the computed rectangle becomes its
			// default bounds and the resolved bounds replace the coordinates.
			if (!label.GetLayout().HasManualPosition() || !label.GetLayout().IsFixed())
			{
				label.GetLayout().DefaultBounds = new Rectangle(MathHelper3.RoundToInt(labelX), MathHelper3.RoundToInt(labelY), MathHelper3.RoundToInt(labelSize.Width), MathHelper3.RoundToInt(labelSize.Height));
				label.GetLayout().Resolve();
				labelX = label.GetLayout().Bounds.X;
				labelY = label.GetLayout().Bounds.Y;
			}
			RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			LayoutTextLines(context, chart, seriesIndex, index - 1, percent, labelBounds, pieValues[0]);
			// Advances to the next slice clockwise on screen.
			startAngle -= sweepAngle;
			drawnAngle += sweepAngle;
		}

		// Bar labels
		barTop = barCenterY - barWidth;
		maxHeight = chart.GetHeight();
		label = series.GetDataLabel();
		for (int row = 0; row < barValues.Length; row++)
		{
			if (barValues[row] == 0d)
			{
				continue;
			}
			DataPoint barPoint = null;
			// Same row-to-point mapping as for the bar segments, guarded against running past the
			// series.
			int pointIndex = pieValues.Length + row - 1;
			if (pointIndex < series.GetPoints().Count)
			{
				barPoint = points.GetPoint(pointIndex);
			}
			if (barPoint != null)
			{
				label = barPoint.GetDataLabel();
			}
			float maxWidth;
			if (!label.GetLayout().GetTextFrame().IsVertical())
			{
				maxWidth = chart.GetWidth() * 0.2f;
			}
			else
			{
				maxWidth = chart.GetWidth() * 0.175f;
			}
			barHeight = Math.Abs(barValues[row]) / barTotal * 2d * barWidth;
			labelX = barX;
			labelY = barTop;
			barTop += barHeight;
			percent = total == 0d ? 0.01 : barValues[row] / total;
			labelSize = MeasureMergedText(context, chart.GetTextFormat(), seriesIndex, pointIndex, percent, maxWidth, maxHeight, pieValues[0]);
			// Center places the label in the middle of its segment. InsideEnd centers it
			// horizontally at the segment's top. Any other position places it one unit to the
			// right of the bar, vertically centered. These coordinates are already y-down.
			switch (label.GetPosition())
			{
				case LabelPosition2.Center:
					labelX += (barWidth - labelSize.Width) / 2f;
					labelY += (barHeight - labelSize.Height) / 2d;
					break;
				case LabelPosition2.InsideEnd:
					labelX += (barWidth - labelSize.Width) / 2f;
					break;
				default:
					labelX = labelX + barWidth + 1d;
					labelY += (barHeight - labelSize.Height) / 2d;
					break;
			}
			if (!label.GetLayout().HasManualPosition() || !label.GetLayout().IsFixed())
			{
				label.GetLayout().DefaultBounds = new Rectangle(MathHelper3.RoundToInt(labelX), MathHelper3.RoundToInt(labelY), MathHelper3.RoundToInt(labelSize.Width), MathHelper3.RoundToInt(labelSize.Height));
				label.GetLayout().Resolve();
				labelX = label.GetLayout().Bounds.X;
				labelY = label.GetLayout().Bounds.Y;
			}
			RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			LayoutTextLines(context, chart, seriesIndex, pointIndex, percent, labelBounds, pieValues[0]);
		}
	}
}
