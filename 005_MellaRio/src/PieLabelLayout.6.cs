/*
 * Builds the ring-segment outlines and places the labels for multi-ring doughnut charts, and
 * shrinks a plot rectangle to leave room for labels. Each series in the list is one ring, with the
 * first series innermost, and the first series supplies the start angle, hole size and (for the
 * exploded variant) the radius reduction. Both doughnut methods make two passes over the same
 * list. The first pass stores a GraphicsPath on each nonzero point's fill and border areas; the
 * second measures and draws each label at the middle of its ring. Only slices of the outermost
 * ring are offset by their point's explosion.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
	/// <summary>
	/// Lays out a plain doughnut whose outer edge touches the sides of bounds. For example, width
	/// 200 and hole size 50 give radius 100 and inner radius 50, and two series give a ring width
	/// of 25, so ring 0 spans 50–75 and ring 1 spans 75–100.
	/// </summary>
	private static void DrawDoughnut(RenderContext2 context, ChartModel chart, Rectangle bounds, IList seriesList)
	{
		DataSeries firstSeries = (DataSeries)seriesList[0];
		int firstSliceAngle = firstSeries.GetFirstSliceAngle();
		int holeSize = firstSeries.GetHoleSize();
		double radius = bounds.Width / 2d;
		double innerRadius = radius * holeSize / 100d;
		double ringWidth = (radius - innerRadius) / seriesList.Count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// The full-radius square is shrunk by radius − innerRadius on every side, leaving the
		// square of the hole. Each arc call needs this square, and it grows by ringWidth after
		// every ring.
		RectangleF ringRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));
		ringRect.X += (float)(radius - innerRadius);
		ringRect.Y += (float)(radius - innerRadius);
		ringRect.Width -= 2f * (float)(radius - innerRadius);
		ringRect.Height -= 2f * (float)(radius - innerRadius);
		double ringRadius = innerRadius;

		for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
		{
			DataSeries series = (DataSeries)seriesList[ringIndex];
			series.GetIndex();
			// Absolute values are summed, so negative points take up a share of the ring by their
			// magnitude.
			double total = 0d;
			DataPointCollection points = series.GetPoints();
			for (int i = 0; i < points.Count; i++)
			{
				total += Math.Abs(points.GetItem(i).GetValue());
			}

			// GDI+ measures arc angles clockwise from the positive x axis, so a first slice angle
			// of 0 becomes −90, which is twelve o'clock.
			double startAngle = firstSliceAngle - 90f;
			double sweepAngle = 0d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				DataPoint2 point = points.GetPoint(pointIndex);
				// Zero-valued points get no path and no label. The second pass skips the same
				// points, so the start angles in both passes stay in step.
				if (points.GetItem(pointIndex).GetValue() == 0d)
				{
					continue;
				}
				sweepAngle = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);
				// A nonzero value whose computed sweep is still 0 gets a tiny sweep, so its arc is
				// not degenerate.
				if (sweepAngle == 0d)
				{
					sweepAngle = 0.001;
				}

				// On the outermost ring, the center is moved along the slice's mid-angle by
				// explosion percent of the radius (explosion 10 at radius 100 moves it 10 px). The
				// ring square is then rebuilt around the moved center. Inner rings run earlier, so
				// they keep the undisplaced center.
				if (ringIndex == seriesList.Count - 1)
				{
					double middleAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
					double offset = radius * point.GetExplosion() / 100d;
					double offsetX = offset * Math.Cos(middleAngle);
					double offsetY = offset * Math.Sin(middleAngle);
					centerX = bounds.X + bounds.Width / 2d + offsetX;
					centerY = bounds.Y + bounds.Height / 2d - offsetY;
					ringRect.X = (float)(centerX - ringRadius);
					ringRect.Y = (float)(centerY - ringRadius);
					ringRect.Width = (float)(2d * ringRadius);
					ringRect.Height = (float)(2d * ringRadius);
				}

				GraphicsPath path = new GraphicsPath();
				RectangleF innerRect = ShapeGeometry2.CloneRectangleF(ringRect);
				path.AddArc(innerRect, (float)startAngle, (float)sweepAngle);

				// 360 − angle turns the clockwise GDI+ angle into a counter-clockwise one, and y
				// is subtracted because screen y grows downward. With startAngle −90 this gives
				// 450°, so cos is 0 and sin is 1, which is the top point, matching where the arc
				// begins.
				double angle = (360d - startAngle - sweepAngle) * Math.PI / 180d;
				PointF innerEnd = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
				PointF outerEnd = new PointF((float)(centerX + (ringRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (ringRadius + ringWidth) * Math.Sin(angle)));
				path.AddLine(innerEnd, outerEnd);
				// The points gathered so far (inner arc, then end edge) are reversed, so the
				// figure ends at the inner start point. The next line then continues from there
				// out to the outer start point.
				path.Reverse();

				angle = (360d - startAngle) * Math.PI / 180d;
				PointF innerStart = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
				PointF outerStart = new PointF((float)(centerX + (ringRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (ringRadius + ringWidth) * Math.Sin(angle)));
				path.AddLine(innerStart, outerStart);

				// The outer arc uses the ring square widened by ringWidth on each side, so its
				// radius is ringRadius + ringWidth.
				RectangleF outerRect = ShapeGeometry2.CloneRectangleF(ringRect);
				outerRect.X -= (float)ringWidth;
				outerRect.Y -= (float)ringWidth;
				outerRect.Width += 2f * (float)ringWidth;
				outerRect.Height += 2f * (float)ringWidth;
				path.AddArc(outerRect, (float)startAngle, (float)sweepAngle);

				// The same GraphicsPath instance is handed to both the fill area and the border
				// area.
				point.GetFillArea().SetPath(path);
				point.GetBorderArea().SetPath(path);
				startAngle += sweepAngle;
			}

			// The next series gets the ring outside this one.
			ringRadius += ringWidth;
			ringRect.X -= (float)ringWidth;
			ringRect.Y -= (float)ringWidth;
			ringRect.Width += 2f * (float)ringWidth;
			ringRect.Height += 2f * (float)ringWidth;
		}

		// The first pass may have left the center displaced by the last slice's explosion, so it
		// is reset before the labels are placed.
		centerX = bounds.X + bounds.Width / 2d;
		centerY = bounds.Y + bounds.Height / 2d;
		float zoom = chart.GetZoom();
		for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
		{
			DataSeries series = (DataSeries)seriesList[ringIndex];
			int seriesIndex = series.GetIndex();
			DataPointCollection points = series.GetPoints();
			double startAngle = firstSliceAngle - 90f;
			double sweepAngle = 0d;
			double total = 0d;
			for (int i = 0; i < points.Count; i++)
			{
				total += Math.Abs(points.GetItem(i).GetValue());
			}

			// Labels sit on the ring's mid-radius. In the example above that is 62.5 for ring 0
			// and 87.5 for ring 1.
			double labelRadius = innerRadius + ringIndex * ringWidth + ringWidth / 2d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				if (points.GetItem(pointIndex).GetValue() == 0d)
				{
					continue;
				}
				SliceLabel label = points.GetPoint(pointIndex).GetLabel();
				float maxWidth;
				// Labels may be up to 20% of the chart width, or 17.5% when word wrap is on.
				if (!label.GetLayout().GetTextArea().IsWordWrap())
				{
					maxWidth = chart.GetChartWidth() * 0.2f;
				}
				else
				{
					maxWidth = chart.GetChartWidth() * 0.175f;
				}

				// percent is the point's share of the ring's absolute total. It is passed to both
				// measuring and drawing.
				double percent;
				if (total == 0d)
				{
					percent = 0.01;
				}
				else
				{
					percent = Math.Abs(points.GetItem(pointIndex).GetValue()) / total;
				}
				SizeF labelSize = MeasureText(context, chart.GetTextFormat(), seriesIndex, pointIndex, percent, maxWidth, zoom, 0d);
				sweepAngle = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);

				// This sweep has no 0.001 floor, so the label angles follow ComputeSweepAngle
				// exactly. On the outer ring the center gets the same explosion offset as the
				// slice, so the label moves with it.
				double middleAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
				if (ringIndex == seriesList.Count - 1)
				{
					double offset = radius * points.GetItem(pointIndex).GetExplosion() / 100d;
					double offsetX = offset * Math.Cos(middleAngle);
					double offsetY = offset * Math.Sin(middleAngle);
					centerX = bounds.X + bounds.Width / 2d + offsetX;
					centerY = bounds.Y + bounds.Height / 2d - offsetY;
				}

				// The label box is centered on the mid-angle point at labelRadius.
				double labelX = centerX + labelRadius * Math.Cos(middleAngle);
				double labelY = centerY - labelRadius * Math.Sin(middleAngle);
				labelX -= labelSize.Width / 2f;
				labelY -= labelSize.Height / 2f;
				// For BestFit, the centered box is rounded up to whole pixels and handed to the
				// layout. The layout's arranged location then replaces the computed one.
				if (label.GetPosition() == LabelPosition.BestFit)
				{
					label.GetLayout().TargetBounds = new Rectangle(ShapeGeometry2.CeilingToInt(labelX), ShapeGeometry2.CeilingToInt(labelY), ShapeGeometry2.CeilingToInt(labelSize.Width), ShapeGeometry2.CeilingToInt(labelSize.Height));
					label.GetLayout().Arrange();
					labelX = label.GetLayout().Location.X;
					labelY = label.GetLayout().Location.Y;
				}

				RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
				DrawCellText(context, chart, seriesIndex, pointIndex, percent, labelRect, 0d);
				startAngle += sweepAngle;
			}
		}
	}

	/// <summary>
	/// Same two passes as DrawDoughnut, but the rings are shrunk so that exploded slices still fit
	/// inside bounds, and each segment outline is traced in a single direction.
	/// </summary>
	private static void DrawExplodedDoughnut(RenderContext2 context, ChartModel chart, Rectangle bounds, IList seriesList)
	{
		DataSeries firstSeries = (DataSeries)seriesList[0];
		int firstSliceAngle = firstSeries.GetFirstSliceAngle();
		int holeSize = firstSeries.GetHoleSize();
		// The radius is divided by 1 + explosion/100. With width 200 and explosion 25 that gives
		// 80, and a 25% offset of 80 is 20, so a slice exploded by the series' amount reaches
		// exactly 100.
		double radius = bounds.Width / 2d / (1f + firstSeries.GetExplosion() / 100f);
		double innerRadius = radius * holeSize / 100d;
		double ringWidth = (radius - innerRadius) / seriesList.Count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		double ringRadius = innerRadius;
		// The ring square starts directly at the hole radius.
		RectangleF ringRect = RectangleF.Empty;
		ringRect.X = (float)(centerX - ringRadius);
		ringRect.Y = (float)(centerY - ringRadius);
		ringRect.Width = (float)(2d * ringRadius);
		ringRect.Height = (float)(2d * ringRadius);

		for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
		{
			DataSeries series = (DataSeries)seriesList[ringIndex];
			series.GetIndex();
			double total = 0d;
			DataPointCollection points = series.GetPoints();
			for (int i = 0; i < points.Count; i++)
			{
				total += Math.Abs(points.GetItem(i).GetValue());
			}

			double startAngle = firstSliceAngle - 90f;
			double sweepAngle = 0d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				DataPoint2 point = points.GetPoint(pointIndex);
				if (points.GetItem(pointIndex).GetValue() == 0d)
				{
					continue;
				}
				sweepAngle = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);
				if (sweepAngle == 0d)
				{
					sweepAngle = 0.001;
				}

				if (ringIndex == seriesList.Count - 1)
				{
					double middleAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
					double offset = radius * point.GetExplosion() / 100d;
					double offsetX = offset * Math.Cos(middleAngle);
					double offsetY = offset * Math.Sin(middleAngle);
					centerX = bounds.X + bounds.Width / 2d + offsetX;
					centerY = bounds.Y + bounds.Height / 2d - offsetY;
					ringRect.X = (float)(centerX - ringRadius);
					ringRect.Y = (float)(centerY - ringRadius);
					ringRect.Width = (float)(2d * ringRadius);
					ringRect.Height = (float)(2d * ringRadius);
				}

				GraphicsPath path = new GraphicsPath();
				RectangleF innerRect = ShapeGeometry2.CloneRectangleF(ringRect);
				path.AddArc(innerRect, (float)startAngle, (float)sweepAngle);

				// The outline runs from the inner arc's start to its end and out along the end
				// edge. Then it goes back along the outer arc, whose sweep is negated, and in
				// along the start edge to where it began.
				double angle = (360d - startAngle - sweepAngle) * Math.PI / 180d;
				PointF innerEnd = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
				PointF outerEnd = new PointF((float)(centerX + (ringRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (ringRadius + ringWidth) * Math.Sin(angle)));
				path.AddLine(innerEnd, outerEnd);

				RectangleF outerRect = ShapeGeometry2.CloneRectangleF(ringRect);
				outerRect.X -= (float)ringWidth;
				outerRect.Y -= (float)ringWidth;
				outerRect.Width += 2f * (float)ringWidth;
				outerRect.Height += 2f * (float)ringWidth;
				path.AddArc(outerRect, (float)(startAngle + sweepAngle), -(float)sweepAngle);

				angle = (360d - startAngle) * Math.PI / 180d;
				PointF innerStart = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
				PointF outerStart = new PointF((float)(centerX + (ringRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (ringRadius + ringWidth) * Math.Sin(angle)));
				path.AddLine(outerStart, innerStart);

				point.GetFillArea().SetPath(path);
				point.GetBorderArea().SetPath(path);
				startAngle += sweepAngle;
			}

			ringRadius += ringWidth;
			ringRect.X -= (float)ringWidth;
			ringRect.Y -= (float)ringWidth;
			ringRect.Width += 2f * (float)ringWidth;
			ringRect.Height += 2f * (float)ringWidth;
		}

		// The label pass matches DrawDoughnut's, using the reduced radius for the ring positions
		// and explosion offsets.
		centerX = bounds.X + bounds.Width / 2d;
		centerY = bounds.Y + bounds.Height / 2d;
		float zoom = chart.GetZoom();
		for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
		{
			DataSeries series = (DataSeries)seriesList[ringIndex];
			int seriesIndex = series.GetIndex();
			DataPointCollection points = series.GetPoints();
			double startAngle = firstSliceAngle - 90f;
			double sweepAngle = 0d;
			double total = 0d;
			for (int i = 0; i < points.Count; i++)
			{
				total += Math.Abs(points.GetItem(i).GetValue());
			}

			double labelRadius = innerRadius + ringIndex * ringWidth + ringWidth / 2d;
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				if (points.GetItem(pointIndex).GetValue() == 0d)
				{
					continue;
				}
				SliceLabel label = points.GetPoint(pointIndex).GetLabel();
				float maxWidth;
				if (!label.GetLayout().GetTextArea().IsWordWrap())
				{
					maxWidth = chart.GetChartWidth() * 0.2f;
				}
				else
				{
					maxWidth = chart.GetChartWidth() * 0.175f;
				}

				double percent;
				if (total == 0d)
				{
					percent = 0.01;
				}
				else
				{
					percent = Math.Abs(points.GetItem(pointIndex).GetValue()) / total;
				}
				SizeF labelSize = MeasureText(context, chart.GetTextFormat(), seriesIndex, pointIndex, percent, maxWidth, zoom, 0d);
				sweepAngle = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);

				double middleAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
				if (ringIndex == seriesList.Count - 1)
				{
					double offset = radius * points.GetItem(pointIndex).GetExplosion() / 100d;
					double offsetX = offset * Math.Cos(middleAngle);
					double offsetY = offset * Math.Sin(middleAngle);
					centerX = bounds.X + bounds.Width / 2d + offsetX;
					centerY = bounds.Y + bounds.Height / 2d - offsetY;
				}

				double labelX = centerX + labelRadius * Math.Cos(middleAngle);
				double labelY = centerY - labelRadius * Math.Sin(middleAngle);
				labelX -= labelSize.Width / 2f;
				labelY -= labelSize.Height / 2f;
				if (label.GetPosition() == LabelPosition.BestFit)
				{
					label.GetLayout().TargetBounds = new Rectangle(ShapeGeometry2.CeilingToInt(labelX), ShapeGeometry2.CeilingToInt(labelY), ShapeGeometry2.CeilingToInt(labelSize.Width), ShapeGeometry2.CeilingToInt(labelSize.Height));
					label.GetLayout().Arrange();
					labelX = label.GetLayout().Location.X;
					labelY = label.GetLayout().Location.Y;
				}

				RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
				DrawCellText(context, chart, seriesIndex, pointIndex, percent, labelRect, 0d);
				startAngle += sweepAngle;
			}
		}
	}

	/// <summary>
	/// Shrinks rect in place to leave a border and, when labels may sit outside the slices, a
	/// further margin. It does nothing for an empty rectangle, a hidden series, or a plot area
	/// without auto layout.
	/// </summary>
	internal static void FitLabelInRect(ChartModel chart, ref Rectangle rect, DataSeries series)
	{
		if (rect.Width <= 0)
		{
			return;
		}
		if (rect.Height <= 0)
		{
			return;
		}
		if (!series.IsVisible())
		{
			return;
		}
		if (!chart.GetPlotArea().IsAutoLayout())
		{
			return;
		}

		// A fixed 4 px inset on each side, so width and height each lose 8.
		int padding = 4;
		rect.X += padding;
		rect.Y += padding;
		rect.Width -= 2 * padding;
		rect.Height -= 2 * padding;

		// Doughnut types count any data labels. Other types count labels only at OutsideEnd or
		// Automatic.
		bool hasOutsideLabels = false;
		if (series.GetChartType() == TokenKind.Doughnut || series.GetChartType() == TokenKind.DoughnutExploded)
		{
			if (series.HasDataLabels())
			{
				hasOutsideLabels = true;
			}
		}
		else if (series.HasDataLabels())
		{
			if (series.GetDataLabels().GetPosition() == LabelPosition.OutsideEnd || series.GetDataLabels().GetPosition() == LabelPosition.Automatic)
			{
				hasOutsideLabels = true;
			}
		}

		if (hasOutsideLabels)
		{
			// The margin is 7% of the smaller side, rounded down. For 300×200: the padding gives
			// 292×192, the margin is floor(13.44) = 13, and the result is 266×166.
			int size = rect.Width;
			if (rect.Width > rect.Height)
			{
				size = rect.Height;
			}
			int margin = ShapeGeometry2.FloorToInt(size / 100f * 7f);
			rect.X += margin;
			rect.Y += margin;
			rect.Width -= 2 * margin;
			rect.Height -= 2 * margin;
		}

		// Width and height are raised to at least 10 without moving X or Y, so the rectangle can
		// extend past the area the insets left.
		int minSize = 10;
		if (rect.Width < minSize)
		{
			rect.Width = minSize;
		}
		if (rect.Height < minSize)
		{
			rect.Height = minSize;
		}
	}
}
