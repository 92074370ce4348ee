/*
 * Lays out a pie-of-pie chart for one series: positions a main pie and a smaller secondary pie
 * side by side, splits the points so the last third go to the secondary pie and are summed into
 * one aggregate slice at index 0 of the main pie, then builds fill and outline paths for every
 * slice. It then adds the two connector lines between the pies and places each data label. The
 * main and secondary passes share the arrays mainValues and secondValues and a running startAngle,
 * which every pass resets before it starts.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
	private static void DrawPieLabels(RenderContext3 context, ChartModel chart, Rectangle bounds, ChartSeries2 series)
	{
		int mainRadius = chart.GetPrimaryRadius();
		int secondRadius = chart.GetSecondaryRadius();
		int gap = chart.GetGapWidth();
		DataPoint otherPoint = series.GetOtherPoint();
		// Horizontal space left after both diameters and the gap; half of it goes on each side, so
		// the pair is centered across bounds.
		int margin = bounds.Width - (2 * mainRadius + gap + 2 * secondRadius);
		int mainX = bounds.X + margin / 2 + mainRadius;
		int mainY = bounds.Y + bounds.Height / 2;
		int secondX = bounds.Right - margin / 2 - secondRadius;
		int secondY = mainY;
		chart.GetTextProperties();
		int seriesIndex = series.GetIndex();
		DataPointCollection2 points = series.GetDataPoints();
		int count = points.Count;
		int mainCount;
		int secondCount;
		// A single point goes to the secondary pie, and the main pie holds only the aggregate
		// slot.
		if (count == 1)
		{
			mainCount = 1;
			secondCount = 1;
		}
		else
		{
			// The +1 reserves mainValues[0] for the aggregate. For example, with count 7 you get
			// secondCount 2 and mainCount 6: points 0..4 fill mainValues[1..5] and points 5..6
			// fill secondValues[0..1].
			secondCount = MathHelper3.Round(count / 3f);
			mainCount = count - secondCount + 1;
		}

		double[] mainValues = new double[mainCount];
		double[] secondValues = new double[secondCount];
		double mainTotal = 0d;
		double secondTotal = 0d;
		double total = 0d;
		for (int index = 0; index < count; index++)
		{
			if (index + 1 < mainCount)
			{
				mainValues[index + 1] = Math.Abs(points.Get(index).GetValue());
				mainTotal += mainValues[index + 1];
			}
			else
			{
				secondValues[index + 1 - mainCount] = Math.Abs(points.Get(index).GetValue());
				secondTotal += secondValues[index + 1 - mainCount];
			}
			// The grand total counts each point once and leaves out the aggregate; label
			// percentages are taken against it.
			total += Math.Abs(points.Get(index).GetValue());
		}
		// The aggregate slot holds the secondary pie's sum and is included in the main pie's
		// total.
		mainValues[0] = secondTotal;
		mainTotal += secondTotal;

		// GDI+ angles run clockwise from the positive x axis. Starting at minus half the aggregate
		// sweep centers the aggregate slice on 0°, facing the secondary pie. If the aggregate is
		// 25% of mainTotal, it spans -45°..45°.
		double startAngle = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
		if (mainCount == 1)
		{
			startAngle = 0d;
		}
		double sweepAngle = 0d;
		Rectangle mainRect = new Rectangle(mainX - mainRadius, mainY - mainRadius, 2 * mainRadius, 2 * mainRadius);
		for (int index = 0; index < mainValues.Length; index++)
		{
			DataPoint point = null;
			// Zero-valued slots get no path and do not advance startAngle.
			if (mainValues[index] == 0d)
			{
				continue;
			}
			if (index != 0)
			{
				point = points.GetPoint(index - 1);
			}
			else if (otherPoint != null)
			{
				// The aggregate takes the palette color just past the last real point, so it never
				// shares a point's color.
				Color[] colors = chart.GetTheme().GetPalette().GetColors(chart.GetStyle(), count + 1);
				Color otherColor = colors[count];
				otherPoint.GetFill().Set(otherColor);
				point = otherPoint;
			}
			sweepAngle = GetSweepAngle(mainValues[index], mainTotal);
			if (sweepAngle == 0d)
			{
				// A zero sweep is replaced by a tiny positive sweep so the pie path is not
				// degenerate.
				sweepAngle = 0.001;
			}
			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(mainRect, (float)startAngle, (float)sweepAngle);
			if (point != null)
			{
				point.GetFill().Set(slicePath);
			}
			startAngle += sweepAngle;
		}

		// The outline pass repeats the same angle walk as the fill pass, so each outline matches
		// its fill.
		startAngle = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
		if (mainCount == 1)
		{
			startAngle = 0d;
		}
		for (int index = 0; index < mainValues.Length; index++)
		{
			DataPoint point = null;
			if (mainValues[index] == 0d)
			{
				continue;
			}
			if (index != 0)
			{
				point = points.GetPoint(index - 1);
			}
			else if (otherPoint != null)
			{
				point = otherPoint;
			}
			sweepAngle = GetSweepAngle(mainValues[index], mainTotal);
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			GraphicsPath outlinePath = new GraphicsPath();
			// A full-circle slice uses an arc so its outline has no radial edges running to the
			// center.
			if (sweepAngle != 360d)
			{
				outlinePath.AddPie(mainRect, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				outlinePath.AddArc(mainRect, (float)startAngle, (float)sweepAngle);
			}
			if (point != null)
			{
				point.GetLine().Set(outlinePath);
			}
			startAngle += sweepAngle;
		}

		// The secondary pie starts at plus half the aggregate sweep, which is below the axis in
		// clockwise GDI+ angles.
		startAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
		if (mainCount == 1)
		{
			startAngle = 0d;
		}
		Rectangle secondRect = new Rectangle(secondX - secondRadius, secondY - secondRadius, 2 * secondRadius, 2 * secondRadius);
		for (int index = 0; index < secondValues.Length; index++)
		{
			if (secondValues[index] == 0d)
			{
				continue;
			}
			// mainValues.Length - 1 is the number of real points in the main pie, so this gives
			// back the original point index (5 for secondary index 0 when count is 7).
			int pointIndex = mainValues.Length - 1 + index;
			DataPoint point = points.GetPoint(pointIndex);
			sweepAngle = GetSweepAngle(secondValues[index], secondTotal);
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(secondRect, (float)startAngle, (float)sweepAngle);
			point.GetFill().Set(slicePath);
			startAngle += sweepAngle;
		}

		startAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
		if (mainCount == 1)
		{
			startAngle = 0d;
		}
		for (int index = 0; index < secondValues.Length; index++)
		{
			if (secondValues[index] == 0d)
			{
				continue;
			}
			int pointIndex = mainValues.Length - 1 + index;
			DataPoint point = points.GetPoint(pointIndex);
			sweepAngle = GetSweepAngle(secondValues[index], secondTotal);
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			GraphicsPath outlinePath = new GraphicsPath();
			if (sweepAngle != 360d)
			{
				outlinePath.AddPie(secondRect, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				outlinePath.AddArc(secondRect, (float)startAngle, (float)sweepAngle);
			}
			point.GetLine().Set(outlinePath);
			startAngle += sweepAngle;
		}

		if (series.HasSeriesLines())
		{
			// When the aggregate covers more than half the main pie, its edges face away from the
			// secondary pie. The lines are then the outer common tangents of the two circles, at
			// angle acos((R - r)/d) above and below the axis between centers.
			if (Math.Abs(mainValues[0]) / mainTotal * 2d * Math.PI > Math.PI)
			{
				double tangentAngle = Math.Acos((double)(mainRadius - secondRadius) / (secondX - mainX));
				PointF topStart = new PointF((float)(mainX + mainRadius * Math.Cos(tangentAngle)), (float)(mainY - mainRadius * Math.Sin(tangentAngle)));
				PointF topEnd = new PointF((float)(secondX + secondRadius * Math.Cos(tangentAngle)), (float)(secondY - secondRadius * Math.Sin(tangentAngle)));
				PointF bottomStart = new PointF((float)(mainX + mainRadius * Math.Cos(-tangentAngle)), (float)(mainY - mainRadius * Math.Sin(-tangentAngle)));
				PointF bottomEnd = new PointF((float)(secondX + secondRadius * Math.Cos(-tangentAngle)), (float)(secondY - secondRadius * Math.Sin(-tangentAngle)));
				series.GetSeriesLines().Add(topStart, topEnd);
				series.GetSeriesLines().Add(bottomStart, bottomEnd);
			}
			else
			{
				// Otherwise each line starts at an edge of the aggregate slice, half its sweep in
				// radians above or below the axis, and runs to a tangent point on the secondary
				// circle. acos(r/distance) is the angle between the line to the center and the
				// radius at the tangent point.
				double edgeAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * Math.PI;
				if (mainCount == 1)
				{
					edgeAngle = 0d;
				}
				double edgeX = mainX + mainRadius * Math.Cos(edgeAngle);
				double edgeY = mainY - mainRadius * Math.Sin(edgeAngle);
				double edgeDistance = Math.Sqrt(Math.Pow(edgeY - secondY, 2d) + Math.Pow(edgeX - secondX, 2d));
				double tangentAngle = Math.Acos((secondX - edgeX) / edgeDistance) + Math.Acos(secondRadius / edgeDistance);
				PointF topStart = new PointF((float)edgeX, (float)edgeY);
				PointF topEnd = new PointF((float)(secondX + secondRadius * Math.Cos(Math.PI - tangentAngle)), (float)(secondY - secondRadius * Math.Sin(Math.PI - tangentAngle)));
				PointF bottomStart = new PointF((float)(mainX + mainRadius * Math.Cos(-edgeAngle)), (float)(mainY - mainRadius * Math.Sin(-edgeAngle)));
				PointF bottomEnd = new PointF((float)(secondX + secondRadius * Math.Cos(tangentAngle + Math.PI)), (float)(secondY - secondRadius * Math.Sin(tangentAngle + Math.PI)));
				series.GetSeriesLines().Add(topStart, topEnd);
				series.GetSeriesLines().Add(bottomStart, bottomEnd);
			}
		}

		DataLabel label = series.GetDataLabel();
		// Label angles use math orientation (counterclockwise, y up). They start at plus half the
		// aggregate and subtract each sweep, which walks the same on-screen order as the GDI+
		// paths. Screen y is flipped only at the end.
		startAngle = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 180d;
		double labelAngle = -startAngle;
		if (mainCount == 1)
		{
			startAngle = 0d;
		}
		sweepAngle = 0d;
		float labelWidth = chart.GetLabelWidth();
		// Indices below mainCount are main slots. The rest map to secondary points through the
		// same index - 1 lookup, because index mainCount is point mainCount - 1.
		for (int index = 0; index < mainValues.Length + secondValues.Length; index++)
		{
			DataPoint point = null;
			double explosion = 0d;
			if (index != 0)
			{
				point = points.GetPoint(index - 1);
			}
			else if (otherPoint != null)
			{
				point = otherPoint;
			}
			if (point != null)
			{
				// A point's own label overrides the series label. When there is no point, the
				// label from the previous iteration is kept.
				label = point.GetDataLabel();
				explosion = point.GetExplosion() / 100f;
			}
			float maxWidth;
			// Bold labels get a narrower wrap width: 17.5% of the chart width instead of 20%.
			if (label.GetFrame().GetFormat().IsBold())
			{
				maxWidth = chart.GetChartWidth() * 0.175f;
			}
			else
			{
				maxWidth = chart.GetChartWidth() * 0.2f;
			}
			double percent = mainValues[0];
			SizeF size = new SizeF(0f, 0f);
			double labelX = 0d;
			double labelY = 0d;
			double offset = 0d;
			double radius;
			if (index < mainCount)
			{
				// Percent is the share of the grand total, and 0.01 stands in when the total is
				// zero. Sweep is the share of the main total in degrees.
				percent = total == 0d ? 0.01 : mainValues[index] / total;
				sweepAngle = mainTotal == 0d ? 0d : mainValues[index] / mainTotal * 360d;
				radius = mainRadius;
				offset = mainRadius * explosion;
			}
			else
			{
				percent = total == 0d ? 0.01 : secondValues[index - mainCount] / total;
				if (index == mainCount)
				{
					// The first secondary slot restarts the walk for the secondary pie at minus
					// half the aggregate, which mirrors its GDI+ start.
					startAngle = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 180d;
					labelAngle = -startAngle;
					if (mainCount == 1)
					{
						startAngle = 0d;
					}
				}
				sweepAngle = secondTotal == 0d ? 0d : secondValues[index - mainCount] / secondTotal * 360d;
				radius = secondRadius;
				offset = secondRadius * explosion;
			}
			// Text is measured before the zero-sweep skip, so every slot is measured.
			size = MeasureMergedText(context, chart.GetTextProperties(), seriesIndex, index - 1, percent, maxWidth, labelWidth, mainValues[0]);
			if (sweepAngle == 0d)
			{
				continue;
			}

			// For a 25% aggregate, the start is 45° and the sweep is 90°, so the label sits at 0°,
			// pointing right.
			double midAngle = (startAngle - sweepAngle / 2d) % 360d;
			double radians = midAngle * Math.PI / 180d;
			bool placed = false;
			LabelPosition2 position = label.GetPosition();
			// Every position except BestFit places the label in one pass. When BestFit finds no
			// inside spot, the loop falls back to OutsideEnd, so at most two passes run.
			while (!placed)
			{
				double labelRadius;
				switch (position)
				{
				case LabelPosition2.Outside:
				case LabelPosition2.OutsideEnd:
					// The explosion offset, from the point's explosion divided by 100 and times
					// the radius, moves every placement outward along with the slice.
					labelRadius = offset + radius * 1.04;
					labelX = labelRadius * Math.Cos(radians);
					labelY = labelRadius * Math.Sin(radians);
					AdjustOutsideEnd(ref labelX, ref labelY, midAngle, size);
					placed = true;
					break;
				case LabelPosition2.Center:
					labelRadius = offset + radius * 0.5;
					labelX = labelRadius * Math.Cos(radians);
					labelY = labelRadius * Math.Sin(radians);
					// The shift is in y-up coordinates, so adding half the height centers the box
					// on the point once y is flipped.
					labelX -= size.Width / 2f;
					labelY += size.Height / 2f;
					placed = true;
					break;
				case LabelPosition2.InsideEnd:
					labelRadius = offset + radius * 0.96;
					labelX = labelRadius * Math.Cos(radians);
					labelY = labelRadius * Math.Sin(radians);
					AdjustInsideEnd(ref labelX, ref labelY, midAngle, size);
					placed = true;
					break;
				case LabelPosition2.BestFit:
				default:
					labelRadius = offset + radius * 0.96;
					labelX = labelRadius * Math.Cos(radians);
					labelY = labelRadius * Math.Sin(radians);
					AdjustInsideEnd(ref labelX, ref labelY, midAngle, size);
					RectangleF insideBounds = new RectangleF((float)labelX, (float)labelY, size.Width, size.Height);
					if (FitsInSlice(context, (float)labelAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, insideBounds, label))
					{
						placed = true;
					}
					else
					{
						PointF found = FindLabelPosition(context, (float)labelAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offset, size, label);
						if (!found.IsEmpty)
						{
							labelX = found.X;
							labelY = found.Y;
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

			// The offsets are relative to the owning pie's center with y up. Here they become
			// screen coordinates.
			if (index >= mainCount)
			{
				labelX = secondX + labelX;
				labelY = secondY - labelY;
			}
			else
			{
				labelX = mainX + labelX;
				labelY = mainY - labelY;
			}
			// Unless the frame has a fixed manual layout, the computed box becomes its default
			// bounds. The position is then read back after ApplyLayout.
			if (!label.GetFrame().HasLayout() || !label.GetFrame().IsFixed())
			{
				label.GetFrame().DefaultBounds = new Rectangle(MathHelper3.Round(labelX), MathHelper3.Round(labelY), MathHelper3.Round(size.Width), MathHelper3.Round(size.Height));
				label.GetFrame().ApplyLayout();
				labelX = label.GetFrame().Bounds.X;
				labelY = label.GetFrame().Bounds.Y;
			}
			RectangleF textBounds = new RectangleF((float)labelX, (float)labelY, size.Width, size.Height);
			LayoutTextLines(context, chart, seriesIndex, index - 1, percent, textBounds, mainValues[0]);
			// The label walk moves clockwise on screen, while labelAngle tracks the same progress
			// as a positive running sum.
			startAngle -= sweepAngle;
			labelAngle += sweepAngle;
		}
	}
}
