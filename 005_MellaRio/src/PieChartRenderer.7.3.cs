/*
 * Draws doughnut charts with GDI+. Each series in the list becomes one concentric ring, with the
 * first series innermost, and each nonzero point becomes an annular slice that the render context
 * fills and outlines. Both methods make two passes over the series. The first builds and paints
 * slice paths ring by ring, moving a shared rectangle and inner radius outward after each ring.
 * The second places data labels at the middle of each ring. Only the outermost ring honours
 * per-point explosion, which shifts a slice's center along its mid-angle. The exploded variant
 * also shrinks the radius by the first series' explosion percentage.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Start angle and hole size come from the first series only. The radius comes from the width
    /// alone, so height plays no part in it. Example: a 200-wide bounds with holeSize 50 and two
    /// series gives radius 100, holeRadius 50 and ringWidth 25, so ring 0 spans radii 50–75 and
    /// ring 1 spans 75–100.
    /// </summary>
    private static void DrawDoughnutChart(RenderContext context, ChartModel chart, Rectangle bounds, IList seriesList)
    {
        DataSeries firstSeries = (DataSeries)seriesList[0];
        int firstSliceAngle = firstSeries.GetFirstSliceAngle();
        int holeSize = firstSeries.GetHoleSize();
        double radius = bounds.Width / 2d;
        double holeRadius = radius * holeSize / 100d;
        double ringWidth = (radius - holeRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // Shrinking the outer square by (radius - holeRadius) on each side leaves the hole's
        // circle, which is the inner edge of ring 0.
        RectangleF ringRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));
        ringRect.X += (float)(radius - holeRadius);
        ringRect.Y += (float)(radius - holeRadius);
        ringRect.Width -= 2f * (float)(radius - holeRadius);
        ringRect.Height -= 2f * (float)(radius - holeRadius);
        // innerRadius is the inner edge of the ring being drawn. It and ringRect both grow by
        // ringWidth at the end of every ring.
        double innerRadius = holeRadius;

        for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
        {
            DataSeries series = (DataSeries)seriesList[ringIndex];
            series.GetIndex();
            // Values are summed by magnitude, so a negative point takes as much angle in the total
            // as a positive one of the same size.
            double total = 0d;
            NodeList points = series.GetPoints();
            for (int k = 0; k < points.Count; k++)
            {
                total += Math.Abs(points.GetItem(k).GetValue());
            }

            // GDI+ measures arc angles clockwise from the positive x-axis with y pointing down, so
            // subtracting 90 makes a firstSliceAngle of 0 start at 12 o'clock.
            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint3 point = points.GetDataPoint(pointIndex);
                // Zero-value points are skipped entirely and consume no angle, so the next slice
                // starts where the previous nonzero one ended.
                if (points.GetItem(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                sweepAngle = AngleFraction(points.GetItem(pointIndex).GetValue(), total);
                // If AngleFraction yields no sweep for a nonzero point, a sweep of 0.001 degrees
                // still gives the path a real arc. The label pass does not apply this minimum.
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }

                // Explosion applies only to the outermost ring. That ring is the last iteration,
                // so every inner ring is drawn about the unshifted center. The rectangle is
                // rebuilt around the shifted center from innerRadius instead of using the
                // incrementally grown one.
                if (ringIndex == seriesList.Count - 1)
                {
                    // Using 360 minus the angle turns GDI+'s clockwise degrees into the
                    // counterclockwise radians Math.Cos and Math.Sin use, and y is subtracted
                    // because screen y grows downward. Example: startAngle -90 with sweep 90 gives
                    // 360 + 90 - 45 = 405 degrees, pointing up-right, the middle of a slice from
                    // 12 to 3 o'clock.
                    double midAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
                    // The offset is the point's explosion as a percentage of the full radius, so
                    // explosion 10 with radius 100 moves the slice 10 units outward.
                    double offset = radius * point.GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + offset * Math.Cos(midAngle);
                    centerY = bounds.Y + bounds.Height / 2d - offset * Math.Sin(midAngle);
                    ringRect.X = (float)(centerX - innerRadius);
                    ringRect.Y = (float)(centerY - innerRadius);
                    ringRect.Width = (float)(2d * innerRadius);
                    ringRect.Height = (float)(2d * innerRadius);
                }

                // The path traces an annular sector in four parts. It runs clockwise along the
                // inner arc, then along a radial edge out at the end angle, then back along the
                // outer arc, then along a radial edge in at the start angle. The edge endpoints
                // use the same angle conversion as the arcs, so the lines meet the arc ends.
                GraphicsPath path = new GraphicsPath();
                RectangleF innerArc = MathUtil.Normalize(ringRect);
                path.AddArc(innerArc, (float)startAngle, (float)sweepAngle);
                double angle = (360d - startAngle - sweepAngle) * Math.PI / 180d;
                PointF innerEnd = new PointF((float)(centerX + innerRadius * Math.Cos(angle)), (float)(centerY - innerRadius * Math.Sin(angle)));
                PointF outerEnd = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(angle)));
                path.AddLine(innerEnd, outerEnd);
                // Widening the ring rectangle by ringWidth on every side gives the circle of
                // radius innerRadius + ringWidth, which is the ring's outer edge.
                RectangleF outerArc = MathUtil.Normalize(ringRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                // The negative sweep draws the outer arc from the end angle back to the start, so
                // the figure continues from where the radial edge stopped.
                path.AddArc(outerArc, (float)(startAngle + sweepAngle), -(float)sweepAngle);
                angle = (360d - startAngle) * Math.PI / 180d;
                PointF innerStart = new PointF((float)(centerX + innerRadius * Math.Cos(angle)), (float)(centerY - innerRadius * Math.Sin(angle)));
                PointF outerStart = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(angle)));
                path.AddLine(outerStart, innerStart);
                // The brush is built from this slice's own path bounds, so the fill is laid out
                // over the slice's extent rather than the whole chart.
                RectangleF pathBounds = PathConverter.GetBounds(path);

                using (Brush brush = BrushFactory.CreateBrush(point.GetFill(), pathBounds))
                {
                    context.FillPath(brush, path);
                }
                using (Pen pen = StrokeDrawer.CreatePen(point.GetBorder()))
                {
                    context.DrawPath(pen, path);
                }
                startAngle += sweepAngle;
            }

            // Step outward so the next series is drawn as the ring directly outside this one.
            innerRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        // The explosion shift of the outermost ring left the center moved by that ring's last
        // slice, so it is reset before the label pass.
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;

        float labelWidth;
        // The label box width is 20% of the chart width unless the layout uses manual width, in
        // which case it is the doughnut's diameter.
        if (!chart.GetDataLabelLayout().IsManualWidth())
        {
            labelWidth = chart.GetChartWidth() * 0.2f;
        }
        else
        {
            labelWidth = (float)(2d * radius);
        }
        float labelHeight = chart.GetChartHeight();

        for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
        {
            DataSeries series = (DataSeries)seriesList[ringIndex];
            int seriesIndex = series.GetIndex();
            NodeList points = series.GetPoints();
            double labelAngle = firstSliceAngle - 90f;
            double sliceAngle = 0d;
            double total = 0d;
            for (int k = 0; k < points.Count; k++)
            {
                total += Math.Abs(points.GetItem(k).GetValue());
            }

            // Labels sit at the radial middle of their ring. With hole 50 and ringWidth 25, ring 1
            // puts them at 50 + 25 + 12.5 = 87.5.
            double labelRadius = holeRadius + ringIndex * ringWidth + ringWidth / 2d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points.GetItem(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                // share is the point's fraction of the absolute total and is passed to both
                // measuring and drawing. A zero total falls back to 0.01.
                double share = total == 0d ? 0.01 : Math.Abs(points.GetItem(pointIndex).GetValue()) / total;
                SizeF labelSize = MeasureContent(context, chart.GetDataLabelFormat(), seriesIndex, pointIndex, share, labelWidth, labelHeight, 0d);
                sliceAngle = AngleFraction(points.GetItem(pointIndex).GetValue(), total);
                // The same angle conversion as in the painting pass keeps each label on its
                // slice's mid-angle.
                double midAngle = (360d - labelAngle - sliceAngle / 2d) * Math.PI / 180d;

                // Labels on the outermost ring follow their exploded slice. Inner rings run
                // earlier, so they use the reset center.
                if (ringIndex == seriesList.Count - 1)
                {
                    double offset = radius * points.GetItem(pointIndex).GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + offset * Math.Cos(midAngle);
                    centerY = bounds.Y + bounds.Height / 2d - offset * Math.Sin(midAngle);
                }

                // Subtracting half the measured size centers the label box on the point at
                // labelRadius.
                double labelX = centerX + labelRadius * Math.Cos(midAngle) - labelSize.Width / 2f;
                double labelY = centerY - labelRadius * Math.Sin(midAngle) - labelSize.Height / 2f;
                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                DrawContent(context, chart, seriesIndex, pointIndex, share, labelRect, 0d);
                // labelAngle advances by the sweep from AngleFraction without the 0.001 minimum.
                labelAngle += sliceAngle;
            }
        }
    }

    /// <summary>
    /// This uses the same two passes, but the half-width is divided by 1 plus the first series'
    /// explosion percentage. Example: width 200 with explosion 25 gives radius 80. A point exploded
    /// by 25 then moves 20, so its outer edge reaches 100, the half-width.
    /// </summary>
    private static void DrawExplodedDoughnutChart(RenderContext context, ChartModel chart, Rectangle bounds, IList seriesList)
    {
        DataSeries firstSeries = (DataSeries)seriesList[0];
        int firstSliceAngle = firstSeries.GetFirstSliceAngle();
        int holeSize = firstSeries.GetHoleSize();
        double radius = bounds.Width / 2d / (1f + firstSeries.GetExplosion() / 100f);
        double holeRadius = radius * holeSize / 100d;
        double ringWidth = (radius - holeRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double innerRadius = holeRadius;
        // The first ring's rectangle is seeded directly as the hole's circle around the center,
        // giving the same starting rectangle as shrinking the outer square.
        RectangleF ringRect = RectangleF.Empty;
        ringRect.X = (float)(centerX - innerRadius);
        ringRect.Y = (float)(centerY - innerRadius);
        ringRect.Width = (float)(2d * innerRadius);
        ringRect.Height = (float)(2d * innerRadius);

        for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
        {
            DataSeries series = (DataSeries)seriesList[ringIndex];
            series.GetIndex();
            double total = 0d;
            NodeList points = series.GetPoints();
            for (int k = 0; k < points.Count; k++)
            {
                total += Math.Abs(points.GetItem(k).GetValue());
            }

            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint3 point = points.GetDataPoint(pointIndex);
                if (points.GetItem(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                sweepAngle = AngleFraction(points.GetItem(pointIndex).GetValue(), total);
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }

                // As in the plain doughnut, only the last, outermost ring is exploded. The offset
                // here is taken from the reduced radius.
                if (ringIndex == seriesList.Count - 1)
                {
                    double midAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
                    double offset = radius * point.GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + offset * Math.Cos(midAngle);
                    centerY = bounds.Y + bounds.Height / 2d - offset * Math.Sin(midAngle);
                    ringRect.X = (float)(centerX - innerRadius);
                    ringRect.Y = (float)(centerY - innerRadius);
                    ringRect.Width = (float)(2d * innerRadius);
                    ringRect.Height = (float)(2d * innerRadius);
                }

                GraphicsPath path = new GraphicsPath();
                RectangleF innerArc = MathUtil.Normalize(ringRect);
                path.AddArc(innerArc, (float)startAngle, (float)sweepAngle);
                double angle = (360d - startAngle - sweepAngle) * Math.PI / 180d;
                PointF innerEnd = new PointF((float)(centerX + innerRadius * Math.Cos(angle)), (float)(centerY - innerRadius * Math.Sin(angle)));
                PointF outerEnd = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(angle)));
                path.AddLine(innerEnd, outerEnd);
                RectangleF outerArc = MathUtil.Normalize(ringRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                path.AddArc(outerArc, (float)(startAngle + sweepAngle), -(float)sweepAngle);
                angle = (360d - startAngle) * Math.PI / 180d;
                PointF innerStart = new PointF((float)(centerX + innerRadius * Math.Cos(angle)), (float)(centerY - innerRadius * Math.Sin(angle)));
                PointF outerStart = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(angle)));
                path.AddLine(outerStart, innerStart);
                RectangleF pathBounds = PathConverter.GetBounds(path);

                using (Brush brush = BrushFactory.CreateBrush(point.GetFill(), pathBounds))
                {
                    context.FillPath(brush, path);
                }
                using (Pen pen = StrokeDrawer.CreatePen(point.GetBorder()))
                {
                    context.DrawPath(pen, path);
                }
                startAngle += sweepAngle;
            }

            // Grow to the next ring's inner edge. After the loop, innerRadius equals holeRadius +
            // Count × ringWidth.
            innerRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;

        float labelWidth;
        if (!chart.GetDataLabelLayout().IsManualWidth())
        {
            labelWidth = chart.GetChartWidth() * 0.2f;
        }
        else
        {
            // After the ring loop innerRadius equals radius up to floating-point rounding, so this
            // is again the doughnut's diameter.
            labelWidth = (float)(2d * innerRadius);
        }
        float labelHeight = chart.GetChartHeight();

        for (int ringIndex = 0; ringIndex < seriesList.Count; ringIndex++)
        {
            DataSeries series = (DataSeries)seriesList[ringIndex];
            int seriesIndex = series.GetIndex();
            NodeList points = series.GetPoints();
            double labelAngle = firstSliceAngle - 90f;
            double sliceAngle = 0d;
            double total = 0d;
            for (int k = 0; k < points.Count; k++)
            {
                total += Math.Abs(points.GetItem(k).GetValue());
            }

            double labelRadius = holeRadius + ringIndex * ringWidth + ringWidth / 2d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points.GetItem(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                double share = total == 0d ? 0.01 : Math.Abs(points.GetItem(pointIndex).GetValue()) / total;
                SizeF labelSize = MeasureContent(context, chart.GetDataLabelFormat(), seriesIndex, pointIndex, share, labelWidth, labelHeight, 0d);
                sliceAngle = AngleFraction(points.GetItem(pointIndex).GetValue(), total);
                double midAngle = (360d - labelAngle - sliceAngle / 2d) * Math.PI / 180d;

                // Labels on the outermost ring follow their exploded slice, using the same offset
                // as the painting pass.
                if (ringIndex == seriesList.Count - 1)
                {
                    double offset = radius * points.GetItem(pointIndex).GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + offset * Math.Cos(midAngle);
                    centerY = bounds.Y + bounds.Height / 2d - offset * Math.Sin(midAngle);
                }

                double labelX = centerX + labelRadius * Math.Cos(midAngle) - labelSize.Width / 2f;
                double labelY = centerY - labelRadius * Math.Sin(midAngle) - labelSize.Height / 2f;
                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                DrawContent(context, chart, seriesIndex, pointIndex, share, labelRect, 0d);
                labelAngle += sliceAngle;
            }
        }
    }
}
