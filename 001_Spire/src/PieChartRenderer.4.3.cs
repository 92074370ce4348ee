/*
 * Draws a pie chart with a stacked bar beside it: the bar breaks down the last third of the data
 * points, and one aggregate slice in the pie stands for their sum. renderPercent splits the points
 * into a pie array and a bar array. It fills all pie slices, then outlines them, then stacks bar
 * segments, then optionally draws connector lines, and finally measures and places labels for
 * slices and bar segments. In the pie array index 0 is the aggregate slice, which uses
 * defaultPoint's formatting when that exists, and index k maps to data point k - 1.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
	private static void renderPercent(RenderContext target, ChartModel2 info, Rectangle rectSrc, ChartSeries2 layout)
	{
		int pieRadius = info.GetPieRadius();
		int barWidth = info.GetBarWidth();
		info.UpdateLayout();
		DataPoint defaultPoint = layout.Sequence();
		// The pie's left edge touches rectSrc.X and the bar is flush with the right edge. Both are
		// centred vertically, so barCenterY always equals pieCenterY.
		int pieCenterX = rectSrc.X + pieRadius;
		int pieCenterY = rectSrc.Y + rectSrc.Height / 2;
		int barLeft = rectSrc.X + rectSrc.Width - barWidth;
		int barCenterY = rectSrc.Y + rectSrc.Height / 2;
		info.GetTextFormat();
		int seriesIndex = layout.IndexInParent();
		DataSeries points = layout.Values2();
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
			// Example: 7 points give barCount = ceil(7/3) = 3 and pieCount = 5. Points 0 to 3 go
			// to pieValues[1..4], points 4 to 6 go to barValues[0..2], and pieValues[0] is kept
			// for the aggregate. With 0 points, pieCount is 1 and barCount is 0.
			barCount = GeometryHelper.CeilToInt(pointCount / 3f);
			pieCount = pointCount - barCount + 1;
		}

		double[] pieValues = new double[pieCount];
		double[] barValues = new double[barCount];
		double pieTotal = 0d;
		double barTotal = 0d;
		double total = 0d;
		for (int k = 0; k < pointCount; k++)
		{
			// A lone point (pieCount 1) lands in the bar, so the aggregate slice equals it and
			// fills the whole pie.
			if (k + 1 >= pieCount)
			{
				barValues[k + 1 - pieCount] = Math.Abs(points.GetItem(k).Format());
				barTotal += barValues[k + 1 - pieCount];
			}
			else
			{
				pieValues[k + 1] = Math.Abs(points.GetItem(k).Format());
				pieTotal += pieValues[k + 1];
			}
			total += Math.Abs(points.GetItem(k).Format());
		}
		pieValues[0] = barTotal;
		pieTotal += barTotal;

		// GDI+ measures angles clockwise from the positive x axis. Starting at minus half the
		// aggregate sweep centres that slice on 0 degrees, facing the bar.
		double startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
		// A single slice is the full circle, so no centring is needed.
		if (pieCount == 1)
		{
			startAngle = 0d;
		}
		double sweepAngle = 0d;
		Rectangle pieRect = new Rectangle(pieCenterX - pieRadius, pieCenterY - pieRadius, 2 * pieRadius, 2 * pieRadius);
		Color color;
		for (int k = 0; k < pieValues.Length; k++)
		{
			DataPoint fillPoint = null;
			if (pieValues[k] == 0d)
			{
				continue;
			}
			if (k != 0)
			{
				fillPoint = points.GetPoint(k - 1);
				color = info.GetPalette(layout.Marked()).GetColor(k - 1);
			}
			else
			{
				// The aggregate slice takes the palette colour after the last point, index
				// pointCount.
				color = info.GetPalette(layout.Marked()).GetColor(pointCount);
				if (defaultPoint != null)
				{
					defaultPoint.GetFill().SetColor(color);
					fillPoint = defaultPoint;
				}
			}
			sweepAngle = ComputeSweepAngle(pieValues[k], pieTotal);
			// A zero sweep from ComputeSweepAngle is widened to 0.001 degrees so the slice is
			// still added to the path.
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			GraphicsPath fillPath = new GraphicsPath();
			fillPath.AddPie(pieRect, (float)startAngle, (float)sweepAngle);
			Brush brush;
			if (fillPoint == null)
			{
				brush = new SolidBrush(color);
			}
			else
			{
				ToScaledRectangle(pieRect, (double)(float)startAngle, (double)(float)sweepAngle);
				brush = BrushFactory.CreateBrush(fillPoint.GetFill(), GeometryConverter.GetPathBounds(fillPath));
			}
			target.FillPath(brush, fillPath);
			startAngle += sweepAngle;
		}

		// Outlines restart from the same angle as the fills so they line up. They are drawn after
		// every fill so that a neighbouring fill cannot cover them.
		startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
		if (pieCount == 1)
		{
			startAngle = 0d;
		}
		for (int k = 0; k < pieValues.Length; k++)
		{
			DataPoint linePoint = null;
			if (pieValues[k] == 0d)
			{
				continue;
			}
			if (k != 0)
			{
				linePoint = points.GetPoint(k - 1);
				color = linePoint.GetLine().GetColor();
			}
			else
			{
				color = Color.Black;
				if (defaultPoint != null)
				{
					defaultPoint.GetLine().SetColor(color);
					linePoint = defaultPoint;
				}
			}
			Pen pen;
			if (linePoint == null)
			{
				pen = new Pen(color);
			}
			else
			{
				pen = StrokeDrawing.CreatePen(linePoint.GetLine());
			}
			sweepAngle = ComputeSweepAngle(pieValues[k], pieTotal);
			if (sweepAngle == 0d)
			{
				sweepAngle = 0.001;
			}
			GraphicsPath linePath = new GraphicsPath();
			// A full-circle slice is outlined as an arc only, so no radius line is drawn from the
			// centre.
			if (sweepAngle != 360d)
			{
				linePath.AddPie(pieRect, (float)startAngle, (float)sweepAngle);
			}
			else
			{
				linePath.AddArc(pieRect, (float)startAngle, (float)sweepAngle);
			}
			target.DrawPath(pen, linePath);
			startAngle += sweepAngle;
		}

		// The bar spans 2 * barWidth, centred on barCenterY, and segments stack downward in
		// proportion to their values. Example: barWidth 40 and values 1 and 3 give heights 20 and
		// 60.
		double barTop = barCenterY - barWidth;
		for (int k = 0; k < barValues.Length; k++)
		{
			if (barValues[k] == 0d)
			{
				continue;
			}
			// Bar k maps back to data point pieCount - 1 + k.
			int pointIndex = pieValues.Length - 1 + k;
			color = info.GetPalette(layout.Marked()).GetColor(pointIndex);
			DataPoint barPoint = points.GetPoint(pointIndex);
			barPoint.GetFill().SetColor(color);
			double height = Math.Abs(barValues[k]) / barTotal * 2d * barWidth;
			RectangleF barRect = new RectangleF((float)barLeft, (float)barTop, (float)barWidth, (float)height);
			Brush barBrush = BrushFactory.CreateBrush(barPoint.GetFill(), barRect);
			target.FillRectangle(barBrush, barRect);
			Pen barPen = StrokeDrawing.CreatePen(barPoint.GetLine());
			target.DrawRectangle(barPen, (float)barLeft, (float)barTop, (float)barWidth, (float)height);
			barTop += height;
		}

		if (layout.AutoPlay())
		{
			PointF barTopLeft = new PointF((float)barLeft, (float)(barCenterY - barWidth));
			PointF barBottomLeft = new PointF((float)barLeft, (float)(barCenterY + barWidth));
			double connectAngle;
			// If the aggregate slice covers at most half the circle, the connectors start at its
			// edges; its half-angle in radians is value/total * pi. Otherwise the angle comes from
			// the distance between the pie and bar centres (purely horizontal here), combining
			// acos(r/d) and asin(barWidth/d).
			if (!(Math.Abs(pieValues[0]) / pieTotal * 2d * Math.PI > Math.PI))
			{
				connectAngle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
			}
			else
			{
				double distance = Math.Sqrt(Math.Pow((double)(barCenterY - pieCenterY), 2d) + Math.Pow((double)(barLeft - pieCenterX), 2d));
				connectAngle = Math.Acos(pieRadius / distance) + Math.Asin(barWidth / distance);
			}
			// Screen y grows downward, so sine is subtracted to put upper above the centre.
			PointF upper = new PointF((float)(pieCenterX + pieRadius * Math.Cos(connectAngle)), (float)(pieCenterY - pieRadius * Math.Sin(connectAngle)));
			PointF lower = new PointF((float)(pieCenterX + pieRadius * Math.Cos(-connectAngle)), (float)(pieCenterY - pieRadius * Math.Sin(-connectAngle)));
			StrokeDrawing.DrawLine(target, upper, barTopLeft, layout.StartState());
			StrokeDrawing.DrawLine(target, lower, barBottomLeft, layout.StartState());
		}

		SliceLabel label = layout.Timing();
		double percent = pieValues[0];
		SizeF textSize = new SizeF(0f, 0f);
		double textX = 0d;
		double textY = 0d;
		// The label pass works counterclockwise with y up (flipped back at the end). It starts at
		// plus half the aggregate sweep and subtracts each sweep, so for the aggregate slice
		// labelAngle = half - half = 0 degrees, to the right.
		startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * 180d;
		if (pieCount == 1)
		{
			startAngle = 0d;
		}
		sweepAngle = 0d;
		float maxTextWidth;
		float maxTextHeight = info.GetHeight();
		for (int k = 0; k < pieValues.Length; k++)
		{
			if (pieValues[k] == 0d)
			{
				continue;
			}
			DataPoint labelPoint = null;
			double explosion = 0d;
			if (k != 0)
			{
				labelPoint = points.GetPoint(k - 1);
			}
			else if (defaultPoint != null)
			{
				labelPoint = defaultPoint;
			}
			if (labelPoint != null)
			{
				label = labelPoint.GetLabel();
				// Explosion is a percentage of the radius, so 25 pushes the label out by a quarter
				// radius.
				explosion = labelPoint.GetExplosion() / 100f;
			}
			if (!label.GetFormat().GetTextBody().HasValue())
			{
				maxTextWidth = info.GetWidth() * 0.2f;
			}
			else
			{
				maxTextWidth = info.GetWidth() * 0.175f;
			}
			// Percentages are taken against the sum of all points, not pieTotal, and fall back to
			// 0.01 when every value is zero.
			percent = total == 0d ? 0.01 : pieValues[k] / total;
			// For the aggregate slice k - 1 is -1, which is passed as the point index.
			textSize = MeasureTextBlock(target, info.GetTextFormat(), seriesIndex, k - 1, percent, maxTextWidth, maxTextHeight, pieValues[0]);
			sweepAngle = pieTotal == 0d ? 0d : pieValues[k] / pieTotal * 2d * 180d;
			double offset = pieRadius * explosion;
			// labelAngle is the middle of the slice, in degrees.
			double labelAngle = (startAngle - sweepAngle / 2d) % 360d;
			double radians = labelAngle * Math.PI / 180d;
			textX = 0d;
			textY = 0d;
			double distance;
			switch (label.GetPlacement())
			{
				case LabelPlacement.Center:
					distance = offset + pieRadius * 0.5;
					textX = distance * Math.Cos(radians);
					textY = distance * Math.Sin(radians);
					textX -= textSize.Width / 2f;
					textY += textSize.Height / 2f;
					break;
				case LabelPlacement.InsideEnd:
					distance = offset + pieRadius * 0.97;
					textX = distance * Math.Cos(radians);
					textY = distance * Math.Sin(radians);
					AdjustLabelOnCircle(ref textX, ref textY, labelAngle, textSize);
					break;
				case LabelPlacement.OutsideEnd:
				default:
					distance = offset + pieRadius * 1.03;
					textX = distance * Math.Cos(radians);
					textY = distance * Math.Sin(radians);
					OffsetLabelOnCircle(ref textX, ref textY, labelAngle, textSize);
					// A custom angle or distance recomputes the position. The angle is subtracted
					// in radians, and the distance adds pieRadius * distance / 500.
					if (!(label.GetFormat().IsAngleDefault() && label.GetFormat().IsDistanceDefault()))
					{
						if (!label.GetFormat().IsAngleDefault())
						{
							radians -= label.GetFormat().GetAngle() * Math.PI / 180d;
							radians %= 2d * Math.PI;
						}
						if (!label.GetFormat().IsDistanceDefault())
						{
							distance += pieRadius * label.GetFormat().GetDistance() / 500;
						}
						textX = distance * Math.Cos(radians);
						textY = distance * Math.Sin(radians);
						OffsetLabelOnCircle(ref textX, ref textY, labelAngle, textSize);
					}
					break;
			}
			// The offsets are converted to screen coordinates around the pie centre, with y
			// flipped.
			textX = pieCenterX + textX;
			textY = pieCenterY - textY;
			RectangleF textRect = new RectangleF((float)textX, (float)textY, textSize.Width, textSize.Height);
			DrawTextBlock(target, info, seriesIndex, k - 1, percent, textRect, pieValues[0]);
			startAngle -= sweepAngle;
		}

		// Bar labels walk the segments top-down in the same way the fills were stacked, so each
		// label knows its segment's top.
		double labelTop = barCenterY - barWidth;
		label = layout.Timing();
		for (int k = 0; k < barValues.Length; k++)
		{
			if (barValues[k] == 0d)
			{
				continue;
			}
			DataPoint labelPoint = null;
			int pointIndex = pieValues.Length + k - 1;
			// Labels fall back to the series default when the mapped index is past the point
			// count.
			if (pointIndex < layout.Values2().Count)
			{
				labelPoint = points.GetPoint(pointIndex);
			}
			if (labelPoint != null)
			{
				label = labelPoint.GetLabel();
			}
			if (!label.GetFormat().GetTextBody().HasValue())
			{
				maxTextWidth = info.GetWidth() * 0.2f;
			}
			else
			{
				maxTextWidth = info.GetWidth() * 0.175f;
			}
			double height = Math.Abs(barValues[k]) / barTotal * 2d * barWidth;
			textX = barLeft;
			textY = labelTop;
			labelTop += height;
			percent = total == 0d ? 0.01 : barValues[k] / total;
			textSize = MeasureTextBlock(target, info.GetTextFormat(), seriesIndex, pointIndex, percent, maxTextWidth, maxTextHeight, pieValues[0]);
			switch (label.GetPlacement())
			{
				case LabelPlacement.Center:
					textX += (barWidth - textSize.Width) / 2f;
					textY += (height - textSize.Height) / 2d;
					break;
				case LabelPlacement.InsideEnd:
					textX += (barWidth - textSize.Width) / 2f;
					break;
				case LabelPlacement.OutsideEnd:
				default:
					// Outside labels sit one pixel right of the bar and are centred vertically on
					// their segment.
					textX = textX + barWidth + 1d;
					textY += (height - textSize.Height) / 2d;
					break;
			}
			RectangleF textRect = new RectangleF((float)textX, (float)textY, textSize.Width, textSize.Height);
			DrawTextBlock(target, info, seriesIndex, pointIndex, percent, textRect, pieValues[0]);
		}
	}
}
