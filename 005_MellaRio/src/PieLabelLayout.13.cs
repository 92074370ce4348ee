/*
 * Lays out one series as a pie chart, with its slices and their labels. The first pass sums the
 * absolute values. It then builds one GraphicsPath per data point, shifted outward by that point's
 * explosion, and gives each path to the point's fill and border. The second pass walks the same
 * angles again to set each label's angle and anchor and draw its text. It adds leader lines for
 * best-fit labels.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
	private static void DrawPieChart(RenderContext context, ChartArea area, Rectangle bounds, DataSeries2 series)
	{
		area.ResetLayout();
		int seriesIndex = series.GetIndex();
		// Absolute values are summed so a negative point still gets a slice sized by its
		// magnitude; an all-zero series draws nothing.
		double total = 0.0;
		ValueList values = series.GetValues();
		for (int d = 0; d < values.Count; d++)
		{
			total += Math.Abs(values.GetValueAt(d).GetValue());
		}
		if (total == 0.0)
		{
			return;
		}

		double centerX = (double)bounds.X + (double)bounds.Width / 2.0;
		double centerY = (double)bounds.Y + (double)bounds.Height / 2.0;
		GraphicsPath piePath = new GraphicsPath();
		ArrayList slicePaths = new ArrayList();
		// GDI+ angles run clockwise from the positive x axis, so subtracting 90 makes a start
		// angle of 0 begin at twelve o'clock; midBase tracks the same position counterclockwise
		// for Cos and Sin.
		double startAngle = series.GetStartAngle() - 90f;
		double sweep = 0.0;
		double midBase = 90f - series.GetStartAngle();
		// Shrinks the radius so the most exploded slice still fits: width 200 and max explosion 25
		// give 100 / 1.25 = 80, leaving 20 for the offset.
		double radius = (double)bounds.Width / 2.0 / (1f + series.GetMaxExplosion() / 100f);

		for (int i = 0; i < values.Count; i++)
		{
			values.GetDataPoint(i).GetLabelInfo();
			sweep = ArcSweepDegrees(values.GetValueAt(i).GetValue(), total);
			double midRadians = (midBase - sweep / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
			DataPoint2 point = values.GetDataPoint(i);
			double explosion = point.GetExplosion() / 100f;
			double offset = radius * explosion;
			double dx = offset * Math.Cos(midRadians);
			double dy = offset * Math.Sin(midRadians);
			double sliceX = centerX + dx;
			// Screen y grows downward, so the upward offset from the counterclockwise angle is
			// subtracted.
			double sliceY = centerY - dy;
			Rectangle sliceRect = new Rectangle((int)(sliceX - radius), (int)(sliceY - radius), (int)(2.0 * radius), (int)(2.0 * radius));
			if (sweep == 0.0)
			{
				// Keeps a tiny arc so a zero-value point still gets a path for its fill and
				// border.
				sweep = 0.001;
			}
			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(sliceRect, (float)startAngle, (float)sweep);
			piePath.AddPath(slicePath, false);
			slicePaths.Add(slicePath);
			point.GetFill().SetShape(slicePath);
			point.GetBorder().SetPath(slicePath);
			// Both trackers move by the same sweep in opposite directions, so they stay on the
			// same slice boundary.
			startAngle += sweep;
			midBase -= sweep;
		}

		// Restarts from the first slice so the label angles match the slices built above.
		double labelAngle = 90f - series.GetStartAngle();
		RectangleF plotBounds = PathConverter.GetBounds(piePath);
		for (int j = 0; j < values.Count; j++)
		{
			DataPoint2 dataPoint = values.GetDataPoint(j);
			LabelInfo label = dataPoint.GetLabelInfo();
			double share = total == 0.0 ? 0.01 : Math.Abs(dataPoint.GetValue()) / total;
			sweep = ArcSweepDegrees(values.GetValueAt(j).GetValue(), total);
			double midDegrees = (labelAngle - sweep / 2.0) % 360.0;
			double midRadians = midDegrees * Math.PI / 180.0;
			label.Angle = midRadians;
			double labelExplosion = dataPoint.GetExplosion() / 100f;
			// The anchor sits on the exploded slice's outer arc, at its middle angle.
			double anchorX = (1.0 + labelExplosion) * radius * Math.Cos(midRadians);
			double anchorY = (1.0 + labelExplosion) * radius * Math.Sin(midRadians);
			anchorX = centerX + anchorX;
			anchorY = centerY - anchorY;
			RectangleF labelBounds = label.Bounds;
			area.TransformRect(ref labelBounds);
			DrawCellText(context, area, seriesIndex, j, share, labelBounds, 0.0);
			label.Anchor = new PointF((float)anchorX, (float)anchorY);
			float leaderLength = (float)(radius * awxe);
			// Leader lines are drawn only when they are enabled and the label uses best-fit
			// placement.
			if (series.ShowLeaderLines() && label.GetPosition() == LabelPosition.BestFit)
			{
				DrawLeaderLine(context, plotBounds, slicePaths, series.GetLeaderLineFormat(), labelBounds, label.Anchor, leaderLength);
			}
			labelAngle -= sweep;
		}
	}
}
