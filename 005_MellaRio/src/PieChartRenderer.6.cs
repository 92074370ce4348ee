/*
 * Two routines draw a multi-ring doughnut chart. Each entry of rings is one ring, innermost first,
 * and the space between the hole and the outer radius is split into equal-width bands. Both make
 * two passes: the first walks each ring's points clockwise from the first ring's starting angle
 * and builds every nonzero slice as a closed path, then fills and outlines it. The second pass
 * repeats the same angle walk to centre a label on each slice. Only the outermost ring's slices
 * are pushed out by their explosion, and the label pass repeats that offset. The routines differ
 * in outer radius and automatic label width.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// The outer radius is half of bounds.Width, so exploded outer slices can reach past bounds.
    /// rings must hold at least one ChartModel3, because rings[0] is cast unchecked.
    /// </summary>
    private static void DrawSunburstRings(RenderContext2 context, ChartModel4 chart, Rectangle bounds, IList rings)
    {
        ChartModel3 firstRing = (ChartModel3)rings[0];
        int firstSliceAngle = firstRing.GetFirstSliceAngle();
        // The first ring's starting angle and hole size apply to every ring.
        int holeSize = firstRing.GetHoleSize();
        double radius = bounds.Width / 2d;
        double holeRadius = radius * holeSize / 100d;
        // Example: width 200, hole 50 and two rings give radius 100, holeRadius 50 and ringWidth
        // 25, so the bands are 50–75 and 75–100.
        double ringWidth = (radius - holeRadius) / rings.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;

        // The full outer square is built and then inset by radius minus holeRadius on each side,
        // leaving the bounding square of the hole circle. With the numbers above, it is inset by
        // 50.
        RectangleF ringRect = new RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));
        ringRect.X += (float)(radius - holeRadius);
        ringRect.Y += (float)(radius - holeRadius);
        ringRect.Width -= 2f * (float)(radius - holeRadius);
        ringRect.Height -= 2f * (float)(radius - holeRadius);
        // innerRadius is the inner edge of the ring being drawn, and ringRect is that edge's
        // bounding square; both grow by ringWidth after each ring.
        double innerRadius = holeRadius;

        for (int ringIndex = 0; ringIndex < rings.Count; ringIndex++)
        {
            ChartModel3 ring = (ChartModel3)rings[ringIndex];
            ring.GetSeriesIndex();
            // The total sums magnitudes, so a negative value counts toward the total by its
            // absolute size.
            double total = 0d;
            DataPointCollection2 points = ring.GetPoints();
            for (int k = 0; k < points.Count; k++)
            {
                total += Math.Abs(points.GetPoint(k).GetValue());
            }

            // GDI+ arc angles run clockwise from the positive x axis, so subtracting 90 makes a
            // first slice angle of 0 start at twelve o'clock.
            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint3 point = points.GetAt(pointIndex);
                // A zero value draws nothing and does not advance startAngle, so the next slice
                // starts where the previous one ended.
                if (points.GetPoint(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                sweepAngle = ComputeSweepAngle(points.GetPoint(pointIndex).GetValue(), total);
                // A tiny floor keeps AddArc from receiving a zero sweep for very small shares.
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }

                // Only the outermost ring explodes. Each of its slices moves the centre by radius
                // × explosion / 100 along the slice's middle angle. For example, explosion 10 with
                // radius 100 moves it 10 pixels. ringRect is then rebuilt around that centre.
                if (ringIndex == rings.Count - 1)
                {
                    // Taking 360 minus the clockwise screen angle gives a counterclockwise math
                    // angle. Adding cos and subtracting sin then lands on the same screen point
                    // that GDI+ uses for that arc angle.
                    double explodeAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
                    double explodeDistance = radius * point.GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + explodeDistance * Math.Cos(explodeAngle);
                    centerY = bounds.Y + bounds.Height / 2d - explodeDistance * Math.Sin(explodeAngle);
                    ringRect.X = (float)(centerX - innerRadius);
                    ringRect.Y = (float)(centerY - innerRadius);
                    ringRect.Width = (float)(2d * innerRadius);
                    ringRect.Height = (float)(2d * innerRadius);
                }

                // The slice outline runs along the inner arc forward, out along the end edge, back
                // along the outer arc, and in along the start edge. This makes one closed band
                // segment.
                GraphicsPath path = new GraphicsPath();
                RectangleF innerArc = MathHelper.NormalizeRectangle(ringRect);
                path.AddArc(innerArc, (float)startAngle, (float)sweepAngle);

                // The inner and outer points at the slice's end angle form the radial edge joining
                // the two arcs.
                double angle = (360d - startAngle - sweepAngle) * Math.PI / 180d;
                PointF innerEnd = new PointF((float)(centerX + innerRadius * Math.Cos(angle)), (float)(centerY - innerRadius * Math.Sin(angle)));
                PointF outerEnd = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(angle)));
                path.AddLine(innerEnd, outerEnd);

                // The outer arc's square is the inner square grown by ringWidth on every side. It
                // is traced backwards from the end angle so the path runs continuously.
                RectangleF outerArc = MathHelper.NormalizeRectangle(ringRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                path.AddArc(outerArc, (float)(startAngle + sweepAngle), -(float)sweepAngle);

                angle = (360d - startAngle) * Math.PI / 180d;
                // The points at the start angle close the outline back to where the inner arc
                // began.
                PointF innerStart = new PointF((float)(centerX + innerRadius * Math.Cos(angle)), (float)(centerY - innerRadius * Math.Sin(angle)));
                PointF outerStart = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(angle)));
                path.AddLine(outerStart, innerStart);

                // The brush is sized to this slice's own bounds, so a gradient or texture fill
                // spans the slice.
                RectangleF pathBounds = PathConverter.GetBounds(path);
                using (Brush brush = BrushFactory.CreateBrush(point.GetFill(), pathBounds))
                {
                    context.FillPath(brush, path);
                }
                using (Pen pen = LineRenderer.CreatePen(point.GetLineFormat()))
                {
                    context.DrawPath(pen, path);
                }

                // The next slice begins where this one ends.
                startAngle += sweepAngle;
            }

            // Growing the radius and square by one band moves drawing outward to the next ring.
            innerRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        // The exploded outer ring left the centre at its last slice's offset, so the centre is
        // reset before labels are placed.
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;

        float labelWidth;
        // A fixed label width is 20% of the chart width; the automatic width is the full outer
        // diameter.
        if (!chart.GetDataLabelOptions().IsAutoWidth())
        {
            labelWidth = chart.GetWidth() * 0.2f;
        }
        else
        {
            labelWidth = (float)(2d * radius);
        }
        // The whole chart height is the limit given to label measurement.
        float labelHeight = chart.GetHeight();

        for (int ringIndex = 0; ringIndex < rings.Count; ringIndex++)
        {
            ChartModel3 ring = (ChartModel3)rings[ringIndex];
            int seriesIndex = ring.GetSeriesIndex();
            DataPointCollection2 points = ring.GetPoints();
            double angle = firstSliceAngle - 90f;
            double sweep = 0d;
            double total = 0d;
            for (int k = 0; k < points.Count; k++)
            {
                total += Math.Abs(points.GetPoint(k).GetValue());
            }

            // Labels sit halfway across their band. In the example, that is 62.5 for ring 0 and
            // 87.5 for ring 1.
            double labelRadius = holeRadius + ringIndex * ringWidth + ringWidth / 2d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points.GetPoint(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                double share;
                // A zero total falls back to a 1% share instead of dividing by zero.
                if (total == 0d)
                {
                    share = 0.01;
                }
                else
                {
                    share = Math.Abs(points.GetPoint(pointIndex).GetValue()) / total;
                }

                // The label is measured first so its box can be centred on the anchor point.
                SizeF labelSize = MeasureCellContent(context, chart.GetLabelFormat(), seriesIndex, pointIndex, share, labelWidth, labelHeight, 0d);
                // This pass has no minimum sweep, so its angles follow ComputeSweepAngle exactly.
                sweep = ComputeSweepAngle(points.GetPoint(pointIndex).GetValue(), total);

                // The explosion offset is repeated here so labels on the outermost ring move with
                // their slices.
                if (ringIndex == rings.Count - 1)
                {
                    double explodeAngle = (360d - angle - sweep / 2d) * Math.PI / 180d;
                    double explodeDistance = radius * points.GetPoint(pointIndex).GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + explodeDistance * Math.Cos(explodeAngle);
                    centerY = bounds.Y + bounds.Height / 2d - explodeDistance * Math.Sin(explodeAngle);
                }

                double midAngle = (360d - angle - sweep / 2d) * Math.PI / 180d;
                double labelX = centerX + labelRadius * Math.Cos(midAngle);
                double labelY = centerY - labelRadius * Math.Sin(midAngle);
                // Subtracting half the measured size centres the label box on the point at
                // labelRadius along the slice's middle angle.
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                // Each label gets the same series index, point index and share that were used to
                // measure it.
                DrawCellContent(context, chart, seriesIndex, pointIndex, share, labelRect, 0d);
                angle += sweep;
            }
        }
    }

    /// <summary>
    /// The drawing matches the routine above, except the outer radius is shrunk so exploded slices
    /// stay within bounds.Width. Width 220 with a first-ring explosion of 10 gives radius 220 / 2 /
    /// 1.1 = 100. That leaves a 10-pixel margin, equal to a 10% explosion of that radius.
    /// </summary>
    private static void DrawSunburstLevel(RenderContext2 context, ChartModel4 chart, Rectangle bounds, IList rings)
    {
        ChartModel3 firstRing = (ChartModel3)rings[0];
        int firstSliceAngle = firstRing.GetFirstSliceAngle();
        int holeSize = firstRing.GetHoleSize();
        // The margin comes from the first ring's own explosion, while each outer slice is offset
        // by its point's explosion. A point exploding further than the ring can still cross the
        // edge.
        double radius = bounds.Width / 2d / (1f + firstRing.GetExplosion() / 100f);
        double holeRadius = radius * holeSize / 100d;
        double ringWidth = (radius - holeRadius) / rings.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double innerRadius = holeRadius;

        // ringRect starts directly as the hole's bounding square, with no inset step.
        RectangleF ringRect = RectangleF.Empty;
        ringRect.X = (float)(centerX - innerRadius);
        ringRect.Y = (float)(centerY - innerRadius);
        ringRect.Width = (float)(2d * innerRadius);
        ringRect.Height = (float)(2d * innerRadius);

        for (int ringIndex = 0; ringIndex < rings.Count; ringIndex++)
        {
            ChartModel3 ring = (ChartModel3)rings[ringIndex];
            ring.GetSeriesIndex();
            double total = 0d;
            DataPointCollection2 points = ring.GetPoints();
            for (int k = 0; k < points.Count; k++)
            {
                total += Math.Abs(points.GetPoint(k).GetValue());
            }

            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                DataPoint3 point = points.GetAt(pointIndex);
                if (points.GetPoint(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                sweepAngle = ComputeSweepAngle(points.GetPoint(pointIndex).GetValue(), total);
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }

                // The outermost ring again recentres each slice and its inner square on the
                // exploded centre.
                if (ringIndex == rings.Count - 1)
                {
                    double explodeAngle = (360d - startAngle - sweepAngle / 2d) * Math.PI / 180d;
                    double explodeDistance = radius * point.GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + explodeDistance * Math.Cos(explodeAngle);
                    centerY = bounds.Y + bounds.Height / 2d - explodeDistance * Math.Sin(explodeAngle);
                    ringRect.X = (float)(centerX - innerRadius);
                    ringRect.Y = (float)(centerY - innerRadius);
                    ringRect.Width = (float)(2d * innerRadius);
                    ringRect.Height = (float)(2d * innerRadius);
                }

                GraphicsPath path = new GraphicsPath();
                RectangleF innerArc = MathHelper.NormalizeRectangle(ringRect);
                path.AddArc(innerArc, (float)startAngle, (float)sweepAngle);

                double angle = (360d - startAngle - sweepAngle) * Math.PI / 180d;
                PointF innerEnd = new PointF((float)(centerX + innerRadius * Math.Cos(angle)), (float)(centerY - innerRadius * Math.Sin(angle)));
                PointF outerEnd = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(angle)));
                path.AddLine(innerEnd, outerEnd);

                RectangleF outerArc = MathHelper.NormalizeRectangle(ringRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                // The outer arc is traced in reverse so the edge lines connect its ends to the
                // inner arc.
                path.AddArc(outerArc, (float)(startAngle + sweepAngle), -(float)sweepAngle);

                angle = (360d - startAngle) * Math.PI / 180d;
                PointF innerStart = new PointF((float)(centerX + innerRadius * Math.Cos(angle)), (float)(centerY - innerRadius * Math.Sin(angle)));
                PointF outerStart = new PointF((float)(centerX + (innerRadius + ringWidth) * Math.Cos(angle)), (float)(centerY - (innerRadius + ringWidth) * Math.Sin(angle)));
                path.AddLine(outerStart, innerStart);

                RectangleF pathBounds = PathConverter.GetBounds(path);
                // Fill and outline use the point's own formats, and each brush and pen is disposed
                // after its single use.
                using (Brush brush = BrushFactory.CreateBrush(point.GetFill(), pathBounds))
                {
                    context.FillPath(brush, path);
                }
                using (Pen pen = LineRenderer.CreatePen(point.GetLineFormat()))
                {
                    context.DrawPath(pen, path);
                }

                // Zero-value points were skipped before this step, so only drawn slices consume
                // angle.
                startAngle += sweepAngle;
            }

            // The next ring's inner edge is this ring's outer edge.
            innerRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }

        // The centre is reset so label placement starts from the undisplaced middle of bounds.
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;

        float labelWidth;
        if (!chart.GetDataLabelOptions().IsAutoWidth())
        {
            labelWidth = chart.GetWidth() * 0.2f;
        }
        else
        {
            // After the ring loop, innerRadius equals holeRadius plus every band, which is the
            // reduced outer radius. The automatic label width is therefore the shrunk diameter
            // rather than the full bounds width.
            labelWidth = (float)(2d * innerRadius);
        }
        float labelHeight = chart.GetHeight();

        for (int ringIndex = 0; ringIndex < rings.Count; ringIndex++)
        {
            ChartModel3 ring = (ChartModel3)rings[ringIndex];
            int seriesIndex = ring.GetSeriesIndex();
            DataPointCollection2 points = ring.GetPoints();
            double angle = firstSliceAngle - 90f;
            double sweep = 0d;
            double total = 0d;
            for (int k = 0; k < points.Count; k++)
            {
                total += Math.Abs(points.GetPoint(k).GetValue());
            }

            // Each label's anchor is the middle of its band, matching the drawing pass's band
            // layout.
            double labelRadius = holeRadius + ringIndex * ringWidth + ringWidth / 2d;
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points.GetPoint(pointIndex).GetValue() == 0d)
                {
                    continue;
                }

                double share;
                if (total == 0d)
                {
                    share = 0.01;
                }
                else
                {
                    share = Math.Abs(points.GetPoint(pointIndex).GetValue()) / total;
                }

                SizeF labelSize = MeasureCellContent(context, chart.GetLabelFormat(), seriesIndex, pointIndex, share, labelWidth, labelHeight, 0d);
                sweep = ComputeSweepAngle(points.GetPoint(pointIndex).GetValue(), total);

                // The outer ring's labels follow their exploded slices using each point's
                // explosion.
                if (ringIndex == rings.Count - 1)
                {
                    double explodeAngle = (360d - angle - sweep / 2d) * Math.PI / 180d;
                    double explodeDistance = radius * points.GetPoint(pointIndex).GetExplosion() / 100d;
                    centerX = bounds.X + bounds.Width / 2d + explodeDistance * Math.Cos(explodeAngle);
                    centerY = bounds.Y + bounds.Height / 2d - explodeDistance * Math.Sin(explodeAngle);
                }

                double midAngle = (360d - angle - sweep / 2d) * Math.PI / 180d;
                double labelX = centerX + labelRadius * Math.Cos(midAngle);
                double labelY = centerY - labelRadius * Math.Sin(midAngle);
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                // The label box is drawn where it was measured, centred on the slice's middle
                // point.
                DrawCellContent(context, chart, seriesIndex, pointIndex, share, labelRect, 0d);
                angle += sweep;
            }
        }
    }
}
