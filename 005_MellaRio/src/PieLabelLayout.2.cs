/*
 * Lays out a pie chart for one data series. It sums the absolute point values, then builds one pie
 * path per point, sized by its share and pushed outward by its explosion. A second pass places
 * each label on the middle line of its slice and may draw a leader line. Both passes walk the
 * points in the same order and step the angle the same way, so each label matches its slice. The
 * first pass must run first, because the second needs its radius and the bounds of all slice
 * paths.
 */
using System;
using System.Linq;

internal partial struct PieLabelLayout
{
	private static void DrawPieChart(RenderContext2 context, ChartModel model, System.Drawing.Rectangle bounds, DataSeries series)
	{
		model.ResetLabelLayout();
		int seriesIndex = series.GetIndex();
		double total = 0;
		DataPointCollection points = series.GetPoints();

		//Find sum of values
		for (int val_num = 0; val_num < points.Count; val_num++)
		{
			total += Math.Abs(points.GetEntry(val_num).GetValue());
		}

		// A zero total (no points, or all values zero) draws nothing and avoids dividing by zero
		// when computing each share.
		if (total == 0)
			return;

		// Find the center
		double cells_center_x = bounds.X + bounds.Width / 2d;
		double cells_center_y = bounds.Y + bounds.Height / 2d;

		// base of pie
		System.Drawing.Drawing2D.GraphicsPath pies = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.Drawing2D.GraphicsPath b10;

		System.Collections.ArrayList my_path_list = new System.Collections.ArrayList();

		//Set the Angle for each cell
		double start_ang;
		// GDI+ measures angles clockwise from the positive x-axis, so subtracting 90 makes a
		// first-slice angle of 0 start at twelve o'clock.
		start_ang = series.GetFirstSliceAngle() - 90f;
		double sweepAngle = 0;

		// Counter-clockwise angle of the current slice's leading edge; it falls by each sweep,
		// e.g. a first-slice angle of 0 gives 90, straight up.
		double rotate_angle = 90f - series.GetFirstSliceAngle();

		// Shrinks the radius so the most exploded slice still fits: width 200 with max explosion
		// 25 gives 100 / 1.25 = 80.
		double radius = bounds.Width / 2d / (1f + series.GetMaxExplosion() / 100f);

		// add pies to the surfaces
		for (int val_num = 0; val_num < points.Count; val_num++)
		{
			points.GetPoint(val_num).GetLabel();

			// angle manipulations
			sweepAngle = ComputeSweepAngle(points.GetEntry(val_num).GetValue(), total);

			// Find the angle
			double inRadians = (rotate_angle - sweepAngle / 2d) * Math.PI / 180d % (2 * Math.PI);

			DataPoint2 v = points.GetPoint(val_num);

			double factor = v.GetExplosion() / 100f;
			double vect = radius * factor;

			//Find the center
			double x = vect * Math.Cos(inRadians);
			double y = vect * Math.Sin(inRadians);

			//Find the starting point
			double x1 = cells_center_x + x;
			// Screen y grows downward, so the sine offset is subtracted.
			double y1 = cells_center_y - y;

			//new radius
			System.Drawing.Rectangle rect1 = new System.Drawing.Rectangle((int)((x1 - radius)), (int)((y1 - radius)), (int)(2 * radius), (int)(2 * radius));

			// A zero-valued point gets a tiny sweep, so it still has its own pie path for its fill
			// and border.
			if (sweepAngle == 0)
				sweepAngle = 0.001;

			//Draw each pie
			b10 = new System.Drawing.Drawing2D.GraphicsPath();
			b10.AddPie(rect1, (float)(start_ang), (float)(sweepAngle));

			pies.AddPath(b10, false);

			my_path_list.Add(b10);

			v.GetFill().SetPath(b10);

			v.GetBorder().SetPath(b10);

			start_ang = start_ang + sweepAngle;
			rotate_angle -= sweepAngle;
		}

		double labelAngle = 90f - series.GetFirstSliceAngle();
		System.Drawing.RectangleF pieBounds = PathConverter.GetBounds(pies);

		int i = 0;
		while (i < points.Count)
		{
			DataPoint2 val = points.GetPoint(i);
			SliceLabel titl = val.GetLabel();

			double share = Math.Abs(val.GetValue()) / total;
			sweepAngle = ComputeSweepAngle(points.GetEntry(i).GetValue(), total);

			// angle calc
			double angle = (labelAngle - sweepAngle / 2d) % 360d;

			// Find the angle
			double inRadians = angle * Math.PI / 180d;
			titl.Angle = inRadians;

			// factor of explosion
			double factor = val.GetExplosion() / 100f;

			// coordinates of the center
			double centerX = (1d + factor) * radius * Math.Cos(inRadians);
			double centerY = (1d + factor) * radius * Math.Sin(inRadians);

			centerX = cells_center_x + centerX;
			centerY = cells_center_y - centerY;

			System.Drawing.RectangleF labelRect = titl.Bounds;

			model.AdjustLabelRect(ref labelRect);

			DrawCellText(context, model, seriesIndex, i, share, labelRect, 0d);

			titl.AnchorPoint = new System.Drawing.PointF((float)centerX, (float)centerY);

			float padding = (float)(radius * CellPaddingRatio);

			// Leader lines are drawn only for labels positioned as BestFit.
			if (series.ShowLeaderLines() && titl.GetPosition() == LabelPosition.BestFit)
			{
				DrawLeaderLine(context, pieBounds, my_path_list, series.GetLeaderLineFormat(), labelRect, titl.AnchorPoint, padding);
			}

			labelAngle -= sweepAngle;
			i += 1;
		}
	}
}
