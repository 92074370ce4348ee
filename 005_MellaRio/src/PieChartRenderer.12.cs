/*
 * Lays out and draws one pie series in two passes that walk the same slice angles. The first pass
 * sums absolute point values, builds one GraphicsPath per slice (moved outward by the point's
 * explosion) and attaches it to the point's fill and border. The second pass places each label on
 * its slice's bisector and may draw a leader line.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
	private static void DrawPieSlices(RenderContext context, PlotArea2 plotArea, Rectangle bounds, Series2 series)
	{
		plotArea.ResetLayout();
		int seriesIndex = series.GetIndex();
		// Negative values count by magnitude, so every point takes a non-negative share.
		double total = 0;
		DataPointList points = series.GetDataPoints();
		for (int i = 0; i < points.Count; i++)
		{
			total += Math.Abs(points.GetPoint(i).GetValue());
		}

		// With nothing to share out, nothing is drawn and ComputeSweepAngle is never handed a zero
		// total.
		if (total == 0)
		{
			return;
		}

		double centerX = bounds.X + bounds.Width / 2.0;
		double centerY = bounds.Y + bounds.Height / 2.0;
		GraphicsPath allSlices = new GraphicsPath();
		ArrayList slicePaths = new ArrayList();
		// GDI+ measures angles clockwise from the x-axis, so subtracting 90 starts the first slice
		// at the top.
		double startAngle = series.GetFirstSliceAngle() - 90f;
		double sweepAngle = 0;
		double midAngle = 90f - series.GetFirstSliceAngle();
		// Shrinks the radius so the exploded series still fits: width 200 and explosion 25 give
		// 100 / 1.25 = 80.
		double radius = bounds.Width / 2.0 / (1f + series.GetExplosion() / 100f);
		for (int i = 0; i < points.Count; i++)
		{
			points.GetItem(i).GetLabel();
			sweepAngle = ComputeSweepAngle(points.GetPoint(i).GetValue(), total);
			double angle = (midAngle - sweepAngle / 2.0) * Math.PI / 180.0 % (2 * Math.PI);
			DataPoint2 point = points.GetItem(i);
			double explosion = point.GetExplosion() / 100f;
			double offset = radius * explosion;
			double offsetX = offset * Math.Cos(angle);
			double offsetY = offset * Math.Sin(angle);
			double sliceX = centerX + offsetX;
			// Screen Y grows downward, so the counterclockwise offset is subtracted.
			double sliceY = centerY - offsetY;
			Rectangle sliceBounds = new Rectangle((int)(sliceX - radius), (int)(sliceY - radius), (int)(2 * radius), (int)(2 * radius));
			// A zero-value point still gets a non-empty pie path.
			if (sweepAngle == 0)
			{
				sweepAngle = 0.001;
			}

			GraphicsPath slicePath = new GraphicsPath();
			slicePath.AddPie(sliceBounds, (float)startAngle, (float)sweepAngle);
			allSlices.AddPath(slicePath, false);
			slicePaths.Add(slicePath);
			point.GetFill().SetPath(slicePath);
			point.GetBorder().SetPath(slicePath);
			// The GDI+ start angle advances clockwise while the counterclockwise bisector angle
			// moves back by the same sweep.
			startAngle += sweepAngle;
			midAngle -= sweepAngle;
		}

		double labelAngle = 90f - series.GetFirstSliceAngle();
		RectangleF pieBounds = PathBounds.GetBounds(allSlices);
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint2 point = points.GetItem(i);
			DocumentRenderer label = point.GetLabel();
			double share = total == 0 ? 0.01 : Math.Abs(point.GetValue()) / total;
			sweepAngle = ComputeSweepAngle(points.GetPoint(i).GetValue(), total);
			double degrees = (labelAngle - sweepAngle / 2.0) % 360.0;
			double angle = degrees * Math.PI / 180.0;
			label.angle = angle;
			double explosion = point.GetExplosion() / 100f;
			// The anchor sits on the slice's outer arc, pushed out by that point's explosion.
			double anchorX = (1 + explosion) * radius * Math.Cos(angle);
			double anchorY = (1 + explosion) * radius * Math.Sin(angle);
			anchorX = centerX + anchorX;
			anchorY = centerY - anchorY;
			RectangleF labelBounds = label.bounds;
			plotArea.FitToPlotArea(ref labelBounds);
			DrawLabel(context, plotArea, seriesIndex, i, share, labelBounds, 0.0);
			label.anchor = new PointF((float)anchorX, (float)anchorY);
			float leaderRadius = (float)(radius * ayge);
			if (series.HasLeaderLines() && label.GetState() == LabelPosition2.BestFit)
			{
				DrawLeaderLine(context, pieBounds, slicePaths, series.GetLeaderLineFormat(), labelBounds, label.anchor, leaderRadius);
			}

			labelAngle -= sweepAngle;
		}
	}
}
