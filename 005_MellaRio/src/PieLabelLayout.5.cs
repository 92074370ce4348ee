/*
 * Draws a pie whose trailing points are split off into a stacked bar beside it, then labels every
 * slice and bar segment. The leading points become pie slices and the rest are summed into one
 * extra slice that faces the bar. The pie is drawn in a fill pass and then an outline pass, which
 * walk the same angles. After the pie come the bar segments, the optional series lines joining the
 * combined slice to the bar's ends, and then the labels for the pie and for the bar.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
	private static void DrawPieLabel(RenderContext2 context, ChartModel chart, Rectangle area, DataSeries series)
	{
		int pieRadius = chart.GetPieRadius();
		int barWidth = chart.GetBarWidth();
		int gapWidth = chart.GetGapWidth();
		DataPoint2 otherPoint = series.GetOtherPoint();
		// Width left over after the pie diameter, gap and bar, split evenly as margins on both
		// sides. For example, width 400, radius 100, gap 50 and bar 30 give n = 120, centerX =
		// X+160 and barX = X+310.
		int n = area.Width - (2 * pieRadius + gapWidth + barWidth);
		int centerX = area.X + n / 2 + pieRadius;
		int centerY = area.Y + area.Height / 2;
		int barX = area.Right - n / 2 - barWidth;
		int barCenterY = centerY;
		chart.GetLabelFormat();
		int seriesIndex = series.GetIndex();
		DataPointCollection points = series.GetPoints();
		int count = points.Count;

		int pieCount;
		int barCount;
		// A single point becomes both the only bar segment and, through slot 0, the whole pie.
		if (count == 1)
		{
			pieCount = 1;
			barCount = 1;
		}
		else
		{
			// With no usable split value, a third of the points, rounded up, go to the bar: 7
			// points give 3 bar points. A split value above the count is clamped so every point
			// goes to the bar.
			if (series.GetSplitType() == 0 || series.GetSplitValue() <= 0d)
			{
				barCount = ShapeGeometry2.CeilingToInt(count / 3f);
			}
			else
			{
				barCount = (int)series.GetSplitValue();
				if (barCount > count)
				{
					barCount = count;
				}
			}
			// The +1 reserves pie slot 0 for the sum of the bar values.
			pieCount = count - barCount + 1;
		}

		double[] pieValues = new double[pieCount];
		double[] barValues = new double[barCount];
		double pieTotal = 0d;
		double barTotal = 0d;
		double total = 0d;
		// Point i fills pie slot i+1 while it stays below pieCount-1, and the bar otherwise. With
		// 7 points and pieCount 5, points 0–3 fill pieValues[1..4] and points 4–6 fill
		// barValues[0..2]. Values are taken as absolute, and total sums all of them.
		for (int index = 0; index < count; index++)
		{
			if (index + 1 >= pieCount)
			{
				barValues[index + 1 - pieCount] = Math.Abs(points.GetEntry(index).GetValue());
				barTotal += barValues[index + 1 - pieCount];
			}
			else
			{
				pieValues[index + 1] = Math.Abs(points.GetEntry(index).GetValue());
				pieTotal += pieValues[index + 1];
			}
			total += Math.Abs(points.GetEntry(index).GetValue());
		}
		pieValues[0] = barTotal;
		pieTotal += barTotal;

		// Centres slot 0 on the 0° axis that faces the bar: a slot worth 25% sweeps 90°, so it
		// starts at -45°.
		double startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
		if (pieCount == 1)
		{
			startAngle = 0d;
		}

		double sweepAngle;
		// Shrinks the drawn radius to leave room for the series explosion: radius 100 with
		// explosion 25 gives 80.
		double radius = (double)pieRadius / (double)(1f + series.GetExplosion() / 100f);
		RectangleF pieBounds = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));
		// remaining tracks the sweep still ahead of the current slice and is passed to
		// ExplodeSlice.
		double remaining = -startAngle;
		// Fill pass; slot index i draws point i-1, and slot 0 draws the series' other point if
		// there is one.
		for (int index = 0; index < pieValues.Length; index++)
		{
			if (pieValues[index] == 0d)
			{
				continue;
			}
			DataPoint2 point = null;
			if (index != 0)
			{
				point = points.GetPoint(index - 1);
			}
			else if (otherPoint != null)
			{
				// The other point takes the palette colour just after those used by the count
				// points.
				Color[] colors = chart.GetChart().GetPalette().GetColors(chart.GetColorStyle(), count + 1);
				Color color = colors[count];
				otherPoint.GetFill().Apply(color);
				point = otherPoint;
			}
			sweepAngle = GetSweepAngle(pieValues[index], pieTotal);
			// A zero sweep is widened slightly so the slice still has a path and still advances
			// the angle.
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			// Slot 0 without an other point keeps its angle span but draws nothing.
			if (point == null)
			{
				startAngle += sweepAngle;
				remaining -= sweepAngle;
				continue;
			}
			if (point.GetExplosion() > 0f)
			{
				ExplodeSlice(point, pieBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), remaining);
			}
			GraphicsPath fillPath = new GraphicsPath();
			fillPath.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)sweepAngle);
			point.GetFill().Apply(fillPath);
			if (point.GetExplosion() > 0f)
			{
				context.Invalidate();
			}
			startAngle += sweepAngle;
			remaining -= sweepAngle;
		}

		// Outline pass restarts from the same angle, so borders follow the slices filled above.
		startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
		if (pieCount == 1)
		{
			startAngle = 0d;
		}
		remaining = -startAngle;
		for (int index = 0; index < pieValues.Length; index++)
		{
			if (pieValues[index] == 0d)
			{
				continue;
			}
			DataPoint2 point = null;
			if (index != 0)
			{
				point = points.GetPoint(index - 1);
			}
			else if (otherPoint != null)
			{
				point = otherPoint;
			}
			sweepAngle = GetSweepAngle(pieValues[index], pieTotal);
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			if (point == null)
			{
				startAngle += sweepAngle;
				remaining -= sweepAngle;
				continue;
			}
			if (point.GetExplosion() > 0f)
			{
				ExplodeSlice(point, pieBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), remaining);
			}
			GraphicsPath outlinePath = new GraphicsPath();
			// A full circle is outlined as an arc alone, so no radial edge from the centre is
			// stroked.
			if (sweepAngle != 360d)
			{
				outlinePath.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				outlinePath.AddArc(pieBounds, (float)startAngle, (float)sweepAngle);
			}
			point.GetBorder().Apply(outlinePath);
			if (point.GetExplosion() > 0f)
			{
				context.Invalidate();
			}
			startAngle += sweepAngle;
			remaining -= sweepAngle;
		}

		// Bar segments stack downward from barCenterY - barWidth and fill a total height of
		// 2*barWidth. Values 1, 2 and 3 with barWidth 30 give heights 10, 20 and 30. A non-zero
		// segment implies barTotal > 0, so the division is safe.
		double barTop = barCenterY - barWidth;
		for (int index = 0; index < barValues.Length; index++)
		{
			if (barValues[index] == 0d)
			{
				continue;
			}
			// Bar segment j belongs to point pieValues.Length-1+j, the first point after the pie
			// points.
			DataPoint2 point = points.GetPoint(pieValues.Length - 1 + index);
			double height = Math.Abs(barValues[index]) / barTotal * 2d * barWidth;
			RectangleF bounds = new RectangleF((float)barX, (float)barTop, (float)barWidth, (float)height);
			point.GetFill().Apply(bounds);
			point.GetBorder().Apply(bounds);
			barTop += height;
		}

		// Series lines run from the pie edge to the top-left and bottom-left corners of the bar.
		if (series.HasSeriesLines() && pieTotal != 0d)
		{
			PointF barTopPoint = new PointF((float)barX, (float)(barCenterY - barWidth));
			PointF barBottomPoint = new PointF((float)barX, (float)(barCenterY + barWidth));
			// When the combined slice covers more than half the pie, its edges would face away
			// from the bar. In that case the endpoints come from a tangent construction using the
			// centre-to-bar distance instead.
			if (Math.Abs(pieValues[0]) / pieTotal * 2d * Math.PI > Math.PI)
			{
				double distance = Math.Sqrt(Math.Pow((double)(barCenterY - centerY), 2d) + Math.Pow((double)(barX - centerX), 2d));
				double angle = Math.Acos(radius / distance) + Math.Asin(barWidth / distance);
				PointF upper = new PointF((float)(centerX + radius * Math.Cos(angle)), (float)(centerY - radius * Math.Sin(angle)));
				PointF lower = new PointF((float)(centerX + radius * Math.Cos(-angle)), (float)(centerY - radius * Math.Sin(-angle)));
				// An exploded other point shifts the endpoints right by the same fraction of the
				// radius, following its slice along 0°.
				if (otherPoint != null && otherPoint.GetExplosion() > 0f)
				{
					float offset = (float)(radius * otherPoint.GetExplosion() / 100d);
					upper.X += offset;
					lower.X += offset;
				}
				series.GetSeriesLines().AddLine(upper, barTopPoint);
				series.GetSeriesLines().AddLine(lower, barBottomPoint);
			}
			else
			{
				// Otherwise the endpoints are the combined slice's own edges, at plus and minus
				// half its angle: 25% gives ±45°.
				double angle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
				PointF upper = new PointF((float)(centerX + radius * Math.Cos(angle)), (float)(centerY - radius * Math.Sin(angle)));
				PointF lower = new PointF((float)(centerX + radius * Math.Cos(-angle)), (float)(centerY - radius * Math.Sin(-angle)));
				if (otherPoint != null && otherPoint.GetExplosion() > 0f)
				{
					float offset = (float)(radius * otherPoint.GetExplosion() / 100d);
					upper.X += offset;
					lower.X += offset;
				}
				series.GetSeriesLines().AddLine(upper, barTopPoint);
				series.GetSeriesLines().AddLine(lower, barBottomPoint);
			}
		}

		// Label pass for the pie. Angles here run counterclockwise with y up, which is why they
		// start at +half of slot 0 and are flipped to screen space later.
		SliceLabel label = series.GetDataLabels();
		double labelValue = pieValues[0];
		SizeF labelSize = new SizeF(0f, 0f);
		double labelX = 0d;
		double labelY = 0d;
		startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * 180d;
		double endAngle = -startAngle;
		if (pieCount == 1)
		{
			startAngle = 0d;
		}
		float plotWidth = chart.GetPlotWidth();
		float fontScale;
		for (int index = 0; index < pieValues.Length; index++)
		{
			if (pieValues[index] == 0d)
			{
				continue;
			}
			DataPoint2 point = null;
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
				label = point.GetDataLabel();
				explosion = point.GetExplosion() / 100f;
			}
			// Labels with a visible frame are measured with a smaller font scale (0.175 instead of
			// 0.2 of the plot height).
			if (label.GetLayout().GetFrame().IsVisible())
			{
				fontScale = chart.GetPlotHeight() * 0.175f;
			}
			else
			{
				fontScale = chart.GetPlotHeight() * 0.2f;
			}
			// labelValue is updated for this slice before the size is measured.
			labelValue = total == 0d ? 0.01 : pieValues[index] / total;
			// Slot 0 is passed as point index -1.
			labelSize = MeasureText(context, chart.GetLabelFormat(), seriesIndex, index - 1, labelValue, fontScale, plotWidth, pieValues[0]);
			sweepAngle = pieTotal == 0d ? 0d : pieValues[index] / pieTotal * 360d;
			double offset = pieRadius * explosion;
			// Midpoint of the slice; for slot 0 this is 0°, matching the centring used when
			// drawing.
			double midAngle = (startAngle - sweepAngle / 2d) % 360d;
			double angle = midAngle * Math.PI / 180d;
			bool placed = false;
			LabelPosition position = label.GetPosition();
			labelX = 0d;
			labelY = 0d;
			double distance;
			// Runs at most twice: only the best-fit case can fail and retry as OutsideEnd.
			while (!placed)
			{
				switch (position)
				{
					// Centred halfway out; adding half the height lifts the top edge because y is
					// still upward.
					case LabelPosition.Center:
						distance = offset + radius * 0.5;
						labelX = distance * Math.Cos(angle);
						labelY = distance * Math.Sin(angle);
						labelX -= labelSize.Width / 2f;
						labelY += labelSize.Height / 2f;
						placed = true;
						break;
					case LabelPosition.InsideEnd:
						distance = offset + radius * 0.96;
						labelX = distance * Math.Cos(angle);
						labelY = distance * Math.Sin(angle);
						ClampLabelToEdge(ref labelX, ref labelY, midAngle, labelSize);
						placed = true;
						break;
					case LabelPosition.OutsideEnd:
					case LabelPosition.Manual:
						distance = offset + radius * 1.04;
						labelX = distance * Math.Cos(angle);
						labelY = distance * Math.Sin(angle);
						OffsetLabelByAngle(ref labelX, ref labelY, midAngle, labelSize);
						placed = true;
						break;
					// Best fit first tries the inside-end spot and keeps it when
					// SectorOverlapsBounds returns true. Otherwise it asks ComputeLabelLocation,
					// and an empty result falls back to OutsideEnd.
					default:
						distance = offset + radius * 0.96;
						labelX = distance * Math.Cos(angle);
						labelY = distance * Math.Sin(angle);
						ClampLabelToEdge(ref labelX, ref labelY, midAngle, labelSize);
						RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
						if (SectorOverlapsBounds(context, (float)endAngle, (float)startAngle, (float)sweepAngle, (float)pieRadius, (float)offset, labelBounds, label))
						{
							placed = true;
						}
						else
						{
							PointF location = ComputeLabelLocation(context, (float)endAngle, (float)startAngle, (float)sweepAngle, (float)pieRadius, (float)offset, labelSize, label);
							if (!location.IsEmpty)
							{
								labelX = location.X;
								labelY = location.Y;
								placed = true;
							}
							else
							{
								placed = false;
								position = LabelPosition.OutsideEnd;
							}
						}
						break;
				}
			}
			// Converts from centre-relative y-up offsets to screen coordinates.
			labelX = centerX + labelX;
			labelY = centerY - labelY;
			// Manual labels store the computed bounds, rounded up, in their layout and use the
			// location the layout reports.
			if (label.GetPosition() == LabelPosition.Manual)
			{
				label.GetLayout().Bounds = new Rectangle(ShapeGeometry2.CeilingToInt(labelX), ShapeGeometry2.CeilingToInt(labelY), ShapeGeometry2.CeilingToInt(labelSize.Width), ShapeGeometry2.CeilingToInt(labelSize.Height));
				label.GetLayout().UpdateLocation();
				labelX = label.GetLayout().Location.X;
				labelY = label.GetLayout().Location.Y;
			}
			RectangleF textBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			DrawCellText(context, chart, seriesIndex, index - 1, labelValue, textBounds, pieValues[0]);
			// startAngle moves clockwise to the next slice's leading edge, and endAngle moves the
			// opposite way by the same sweep.
			startAngle -= sweepAngle;
			endAngle += sweepAngle;
		}

		// Bar labels start from the series labels, and each point with a label of its own replaces
		// it.
		barTop = barCenterY - barWidth;
		plotWidth = chart.GetPlotWidth();
		label = series.GetDataLabels();
		for (int index = 0; index < barValues.Length; index++)
		{
			if (barValues[index] == 0d)
			{
				continue;
			}
			DataPoint2 point = null;
			int pointIndex = pieValues.Length + index - 1;
			// Guards the point index before looking the point up.
			if (pointIndex < points.Count)
			{
				point = points.GetPoint(pointIndex);
			}
			if (point != null)
			{
				label = point.GetDataLabel();
			}
			if (label.GetLayout().GetFrame().IsVisible())
			{
				fontScale = chart.GetPlotHeight() * 0.175f;
			}
			else
			{
				fontScale = chart.GetPlotHeight() * 0.2f;
			}
			double height = Math.Abs(barValues[index]) / barTotal * 2d * barWidth;
			labelX = barX;
			labelY = barTop;
			barTop += height;
			labelValue = total == 0d ? 0.01 : barValues[index] / total;
			labelSize = MeasureText(context, chart.GetLabelFormat(), seriesIndex, pointIndex, labelValue, fontScale, plotWidth, pieValues[0]);
			// Center puts the label in the middle of its segment; InsideEnd centres it
			// horizontally at the segment's top. Any other position sets it 1 pixel right of the
			// bar, centred vertically.
			switch (label.GetPosition())
			{
				case LabelPosition.Center:
					labelX += (barWidth - labelSize.Width) / 2f;
					labelY += (height - labelSize.Height) / 2d;
					break;
				case LabelPosition.InsideEnd:
					labelX += (barWidth - labelSize.Width) / 2f;
					break;
				default:
					labelX = labelX + barWidth + 1d;
					labelY += (height - labelSize.Height) / 2d;
					break;
			}
			if (label.GetPosition() == LabelPosition.Manual)
			{
				label.GetLayout().Bounds = new Rectangle(ShapeGeometry2.CeilingToInt(labelX), ShapeGeometry2.CeilingToInt(labelY), ShapeGeometry2.CeilingToInt(labelSize.Width), ShapeGeometry2.CeilingToInt(labelSize.Height));
				label.GetLayout().UpdateLocation();
				labelX = label.GetLayout().Location.X;
				labelY = label.GetLayout().Location.Y;
			}
			RectangleF textBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
			DrawCellText(context, chart, seriesIndex, pointIndex, labelValue, textBounds, pieValues[0]);
		}
	}
}
