internal partial struct PieChartRenderer
{
    /// <summary>
    /// Draws a doughnut with several series as concentric rings, with series 0 innermost and the
    /// last series outermost, then makes a second pass that places each slice's data label. Ring
    /// geometry comes only from the first series: the radius is half the bounds width, the hole is
    /// holeSize percent of it, and the rest is split evenly. For example, width 200, holeSize 50
    /// and two series give radius 100, hole 50, and rings spanning 50–75 and 75–100. Item 0 is read
    /// without a check, so at least one series is required.
    /// </summary>
    private static void DrawPieSeries(RenderContext context, LayoutContext layout, System.Drawing.Rectangle bounds, System.Collections.IList seriesList)
    {
        ChartData firstSeries = (ChartData)seriesList[0];
        int firstSliceAngle = firstSeries.GetFirstSliceAngle();
        int holeSize = firstSeries.GetHoleSize();
        double radius = bounds.Width / 2d;
        double holeRadius = radius * holeSize / 100d;
        double ringWidth = (radius - holeRadius) / seriesList.Count;
        // The radius uses only the width, so the circle has diameter Width and is centred in the
        // bounds whatever their height.
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        System.Drawing.RectangleF ringRect = new System.Drawing.RectangleF((float)(centerX - radius), (float)(centerY - radius), (float)(2d * radius), (float)(2d * radius));
        // Shrinking the outer square by radius minus holeRadius on each side leaves a square of
        // radius holeRadius, which is the inner edge of the first ring.
        ringRect.X += (float)(radius - holeRadius);
        ringRect.Y += (float)(radius - holeRadius);
        ringRect.Width -= 2f * (float)(radius - holeRadius);
        ringRect.Height -= 2f * (float)(radius - holeRadius);
        // innerRadius tracks the inner edge of the ring being drawn, and ringRect tracks that
        // edge's bounding square; both grow by ringWidth after each ring.
        double innerRadius = holeRadius;
        for (int ring = 0; ring < seriesList.Count; ring++)
        {
            ChartData series = (ChartData)seriesList[ring];
            series.GetSeriesIndex();
            // The total sums absolute values, so a negative point takes a share by its magnitude
            // instead of cancelling other points.
            double total = 0d;
            SliceCollection slices = series.GetSlices();
            for (int k = 0; k < slices.Count; k++)
            {
                total += System.Math.Abs(slices.GetItem(k).GetValue());
            }
            // GDI+ arc angles are degrees measured clockwise from the positive x-axis, so
            // subtracting 90 measures firstSliceAngle clockwise from twelve o'clock; a
            // firstSliceAngle of 0 gives -90, the top.
            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0d;
            for (int index = 0; index < slices.Count; index++)
            {
                DataPoint2 dataPoint = slices.GetDataPoint(index);
                // A zero value draws nothing and leaves startAngle unchanged, so the next slice
                // starts where the previous nonzero slice ended.
                if (slices.GetItem(index).GetValue() == 0d)
                {
                    continue;
                }
                sweepAngle = ComputeAngle(slices.GetItem(index).GetValue(), total);
                // A nonzero value whose computed angle is exactly zero still gets a 0.001 degree
                // sliver, so its segment is built with a nonzero sweep and is filled and outlined.
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }
                // Only the outermost ring explodes. Its centre shifts radius × explosion / 100
                // along the slice bisector, so radius 100 and explosion 10 move it 10 units
                // outward. ringRect is rebuilt around the shifted centre for every slice of this
                // ring.
                if (ring == seriesList.Count - 1)
                {
                    // 360 minus the clockwise GDI+ angle gives a counter-clockwise math angle, and
                    // the sine is subtracted from Y because screen Y grows downward. For
                    // startAngle -90 and sweep 90, the bisector is GDI+ -45, math 405, which
                    // points upper right.
                    double midAngle = (360d - startAngle - sweepAngle / 2d) * System.Math.PI / 180d;
                    double explosion = radius * dataPoint.GetExplosion() / 100d;
                    double offsetX = explosion * System.Math.Cos(midAngle);
                    double offsetY = explosion * System.Math.Sin(midAngle);
                    centerX = bounds.X + bounds.Width / 2d + offsetX;
                    centerY = bounds.Y + bounds.Height / 2d - offsetY;
                    ringRect.X = (float)(centerX - innerRadius);
                    ringRect.Y = (float)(centerY - innerRadius);
                    ringRect.Width = (float)(2d * innerRadius);
                    ringRect.Height = (float)(2d * innerRadius);
                }
                // The outline goes forward along the inner arc, out along the end radius, backward
                // along the outer arc, and in along the start radius, which closes one ring
                // segment.
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                System.Drawing.RectangleF innerArc = MathHelper.NormalizeRectangle(ringRect);
                path.AddArc(innerArc, (float)startAngle, (float)sweepAngle);
                // This is the end edge of the segment. The point on the inner circle meets the end
                // of the inner arc, and the point on the outer circle meets the start of the
                // reversed outer arc.
                double edgeAngle = (360d - startAngle - sweepAngle) * System.Math.PI / 180d;
                double x = innerRadius * System.Math.Cos(edgeAngle);
                double y = innerRadius * System.Math.Sin(edgeAngle);
                x = centerX + x;
                y = centerY - y;
                System.Drawing.PointF innerEnd = new System.Drawing.PointF((float)x, (float)y);
                x = (innerRadius + ringWidth) * System.Math.Cos(edgeAngle);
                y = (innerRadius + ringWidth) * System.Math.Sin(edgeAngle);
                x = centerX + x;
                y = centerY - y;
                System.Drawing.PointF outerEnd = new System.Drawing.PointF((float)x, (float)y);
                path.AddLine(innerEnd, outerEnd);
                // Growing the inner square by ringWidth on every side gives the square of the
                // circle with radius innerRadius + ringWidth around the same centre.
                System.Drawing.RectangleF outerArc = MathHelper.NormalizeRectangle(ringRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                // The negative sweep draws the outer arc from the end angle back to the start
                // angle, so the outline continues without jumping across the segment.
                path.AddArc(outerArc, (float)(startAngle + sweepAngle), -(float)sweepAngle);
                // This is the start edge, computed like the end edge; the closing line runs from
                // the outer point to the inner point to follow the outline's direction.
                edgeAngle = (360d - startAngle) * System.Math.PI / 180d;
                x = innerRadius * System.Math.Cos(edgeAngle);
                y = innerRadius * System.Math.Sin(edgeAngle);
                x = centerX + x;
                y = centerY - y;
                System.Drawing.PointF innerStart = new System.Drawing.PointF((float)x, (float)y);
                x = (innerRadius + ringWidth) * System.Math.Cos(edgeAngle);
                y = (innerRadius + ringWidth) * System.Math.Sin(edgeAngle);
                x = centerX + x;
                y = centerY - y;
                System.Drawing.PointF outerStart = new System.Drawing.PointF((float)x, (float)y);
                path.AddLine(outerStart, innerStart);
                // The fill brush is built for this segment's bounding box, so the fill is fitted
                // per segment and not to the whole chart.
                System.Drawing.RectangleF pathBounds = PathBounds.GetBounds(path);
                System.Drawing.Brush brush = BrushFactory.CreateBrush(dataPoint.GetFill(), pathBounds);
                // The brush and pen are disposed in finally blocks, so their GDI+ resources are
                // released even if filling or stroking throws.
                try
                {
                    context.FillPath(brush, path);
                }
                finally
                {
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                }
                System.Drawing.Pen pen = ShapeDrawer.CreatePen(dataPoint.GetBorder());
                try
                {
                    context.DrawPath(pen, path);
                }
                finally
                {
                    if (pen != null)
                    {
                        pen.Dispose();
                    }
                }
                startAngle += sweepAngle;
            }
            // Stepping outward grows innerRadius and the square by ringWidth on each side. After
            // the exploded last ring this growth is never used, because that ring rebuilt ringRect
            // per slice.
            innerRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }
        // The label pass starts from the unshifted centre and recomputes totals and angles on its
        // own, so labels fall on the same bisectors as the drawn slices.
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;
        float maxLabelWidth;
        // Without a manual plot-area layout, labels may be up to 20% of the layout width; with
        // one, they are limited to the pie diameter. Height is limited by the full layout height.
        if (!layout.GetPlotArea().HasManualLayout())
        {
            maxLabelWidth = layout.GetWidth() * 0.2f;
        }
        else
        {
            maxLabelWidth = (float)(2d * radius);
        }
        float maxLabelHeight = layout.GetHeight();
        for (int ring = 0; ring < seriesList.Count; ring++)
        {
            ChartData series = (ChartData)seriesList[ring];
            int seriesIndex = series.GetSeriesIndex();
            SliceCollection slices = series.GetSlices();
            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0d;
            double total = 0d;
            for (int k = 0; k < slices.Count; k++)
            {
                total += System.Math.Abs(slices.GetItem(k).GetValue());
            }
            // Labels sit on the ring's midline, for example 62.5 for ring 0 and 87.5 for ring 1 in
            // the 200-wide example.
            double labelRadius = holeRadius + ring * ringWidth + ringWidth / 2d;
            for (int index = 0; index < slices.Count; index++)
            {
                if (slices.GetItem(index).GetValue() == 0d)
                {
                    continue;
                }
                double ratio;
                // The fallback ratio keeps the percentage computation from dividing by a zero
                // total.
                if (total == 0d)
                {
                    ratio = 0.01;
                }
                else
                {
                    ratio = System.Math.Abs(slices.GetItem(index).GetValue()) / total;
                }
                // The label is measured before it is positioned, so its rectangle can be centred
                // on the bisector point.
                System.Drawing.SizeF labelSize = MeasureCellText(context, layout.GetDataLabels(), seriesIndex, index, ratio, maxLabelWidth, maxLabelHeight, 0d);
                // Unlike the drawing pass, this has no minimum sweep, so a zero angle puts the
                // label on the slice's start edge.
                sweepAngle = ComputeAngle(slices.GetItem(index).GetValue(), total);
                // Only the outer ring moves the centre, matching the drawing pass, so outer labels
                // follow their exploded slices. Inner rings run first and still see the unshifted
                // centre.
                if (ring == seriesList.Count - 1)
                {
                    double midAngle = (360d - startAngle - sweepAngle / 2d) * System.Math.PI / 180d;
                    double explosion = radius * slices.GetItem(index).GetExplosion() / 100d;
                    double offsetX = explosion * System.Math.Cos(midAngle);
                    double offsetY = explosion * System.Math.Sin(midAngle);
                    centerX = bounds.X + bounds.Width / 2d + offsetX;
                    centerY = bounds.Y + bounds.Height / 2d - offsetY;
                }
                // labelAngle is the same bisector conversion as in the drawing pass.
                double labelAngle = (360d - startAngle - sweepAngle / 2d) * System.Math.PI / 180d;
                double labelX = labelRadius * System.Math.Cos(labelAngle);
                double labelY = labelRadius * System.Math.Sin(labelAngle);
                labelX = centerX + labelX;
                labelY = centerY - labelY;
                // The text rectangle is shifted by half its size, so its centre lands on the
                // midline point.
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                DrawCellText(context, layout, seriesIndex, index, ratio, labelRect, 0d);
                startAngle += sweepAngle;
            }
        }
    }

    /// <summary>
    /// Draws the same rings and labels as DrawPieSeries, but shrinks the radius by the series-level
    /// explosion so displaced slices stay inside the bounds. The ring square starts directly at the
    /// hole. With a manual layout, the label width limit comes from the radius reached after
    /// drawing.
    /// </summary>
    private static void DrawPieSeriesBounds(RenderContext context, LayoutContext layout, System.Drawing.Rectangle bounds, System.Collections.IList seriesList)
    {
        ChartData firstSeries = (ChartData)seriesList[0];
        int firstSliceAngle = firstSeries.GetFirstSliceAngle();
        int holeSize = firstSeries.GetHoleSize();
        // Dividing by 1 + pieExplosion / 100 leaves room for the shift. Width 200 with
        // pieExplosion 25 gives radius 80, and a 25 percent slice explosion moves the centre 20,
        // so the outer edge reaches 100.
        double radius = bounds.Width / 2d / (1f + firstSeries.GetPieExplosion() / 100f);
        double holeRadius = radius * holeSize / 100d;
        double ringWidth = (radius - holeRadius) / seriesList.Count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double innerRadius = holeRadius;
        // ringRect begins as the hole's bounding square around the unshifted centre, so no
        // shrinking from the outer square is needed here.
        System.Drawing.RectangleF ringRect = System.Drawing.RectangleF.Empty;
        ringRect.X = (float)(centerX - innerRadius);
        ringRect.Y = (float)(centerY - innerRadius);
        ringRect.Width = (float)(2d * innerRadius);
        ringRect.Height = (float)(2d * innerRadius);
        for (int ring = 0; ring < seriesList.Count; ring++)
        {
            ChartData series = (ChartData)seriesList[ring];
            series.GetSeriesIndex();
            double total = 0d;
            SliceCollection slices = series.GetSlices();
            for (int k = 0; k < slices.Count; k++)
            {
                total += System.Math.Abs(slices.GetItem(k).GetValue());
            }
            // Angles start clockwise from twelve o'clock, as in DrawPieSeries.
            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0d;
            for (int index = 0; index < slices.Count; index++)
            {
                DataPoint2 dataPoint = slices.GetDataPoint(index);
                if (slices.GetItem(index).GetValue() == 0d)
                {
                    continue;
                }
                sweepAngle = ComputeAngle(slices.GetItem(index).GetValue(), total);
                // This applies the same 0.001 degree minimum so a vanishing nonzero slice still
                // produces a segment.
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }
                // Explosion here uses the shrunk radius, so the offset scales with the smaller
                // pie.
                if (ring == seriesList.Count - 1)
                {
                    double midAngle = (360d - startAngle - sweepAngle / 2d) * System.Math.PI / 180d;
                    double explosion = radius * dataPoint.GetExplosion() / 100d;
                    double offsetX = explosion * System.Math.Cos(midAngle);
                    double offsetY = explosion * System.Math.Sin(midAngle);
                    centerX = bounds.X + bounds.Width / 2d + offsetX;
                    centerY = bounds.Y + bounds.Height / 2d - offsetY;
                    ringRect.X = (float)(centerX - innerRadius);
                    ringRect.Y = (float)(centerY - innerRadius);
                    ringRect.Width = (float)(2d * innerRadius);
                    ringRect.Height = (float)(2d * innerRadius);
                }
                // The segment outline is built in the same order as the other method: inner arc,
                // end radius, reversed outer arc, start radius.
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                System.Drawing.RectangleF innerArc = MathHelper.NormalizeRectangle(ringRect);
                path.AddArc(innerArc, (float)startAngle, (float)sweepAngle);
                double edgeAngle = (360d - startAngle - sweepAngle) * System.Math.PI / 180d;
                double x = innerRadius * System.Math.Cos(edgeAngle);
                double y = innerRadius * System.Math.Sin(edgeAngle);
                x = centerX + x;
                y = centerY - y;
                System.Drawing.PointF innerEnd = new System.Drawing.PointF((float)x, (float)y);
                x = (innerRadius + ringWidth) * System.Math.Cos(edgeAngle);
                y = (innerRadius + ringWidth) * System.Math.Sin(edgeAngle);
                x = centerX + x;
                y = centerY - y;
                System.Drawing.PointF outerEnd = new System.Drawing.PointF((float)x, (float)y);
                path.AddLine(innerEnd, outerEnd);
                // The outer arc uses the hole-side square grown by ringWidth on each side.
                System.Drawing.RectangleF outerArc = MathHelper.NormalizeRectangle(ringRect);
                outerArc.X -= (float)ringWidth;
                outerArc.Y -= (float)ringWidth;
                outerArc.Width += 2f * (float)ringWidth;
                outerArc.Height += 2f * (float)ringWidth;
                path.AddArc(outerArc, (float)(startAngle + sweepAngle), -(float)sweepAngle);
                edgeAngle = (360d - startAngle) * System.Math.PI / 180d;
                x = innerRadius * System.Math.Cos(edgeAngle);
                y = innerRadius * System.Math.Sin(edgeAngle);
                x = centerX + x;
                y = centerY - y;
                System.Drawing.PointF innerStart = new System.Drawing.PointF((float)x, (float)y);
                x = (innerRadius + ringWidth) * System.Math.Cos(edgeAngle);
                y = (innerRadius + ringWidth) * System.Math.Sin(edgeAngle);
                x = centerX + x;
                y = centerY - y;
                System.Drawing.PointF outerStart = new System.Drawing.PointF((float)x, (float)y);
                path.AddLine(outerStart, innerStart);
                // Each segment gets its own brush sized to its bounds, and the pen outlines the
                // same path.
                System.Drawing.RectangleF pathBounds = PathBounds.GetBounds(path);
                System.Drawing.Brush brush = BrushFactory.CreateBrush(dataPoint.GetFill(), pathBounds);
                try
                {
                    context.FillPath(brush, path);
                }
                finally
                {
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                }
                System.Drawing.Pen pen = ShapeDrawer.CreatePen(dataPoint.GetBorder());
                try
                {
                    context.DrawPath(pen, path);
                }
                finally
                {
                    if (pen != null)
                    {
                        pen.Dispose();
                    }
                }
                startAngle += sweepAngle;
            }
            // The ring square and inner radius move outward by one ring width for the next series.
            innerRadius += ringWidth;
            ringRect.X -= (float)ringWidth;
            ringRect.Y -= (float)ringWidth;
            ringRect.Width += 2f * (float)ringWidth;
            ringRect.Height += 2f * (float)ringWidth;
        }
        // Labels are placed starting again from the unshifted centre.
        centerX = bounds.X + bounds.Width / 2d;
        centerY = bounds.Y + bounds.Height / 2d;
        float maxLabelWidth;
        if (!layout.GetPlotArea().HasManualLayout())
        {
            maxLabelWidth = layout.GetWidth() * 0.2f;
        }
        else
        {
            // After drawing, innerRadius has advanced once per series to holeRadius + count ×
            // ringWidth. That equals radius up to rounding, so this limit is the shrunk pie's
            // diameter.
            maxLabelWidth = (float)(2d * innerRadius);
        }
        float maxLabelHeight = layout.GetHeight();
        for (int ring = 0; ring < seriesList.Count; ring++)
        {
            ChartData series = (ChartData)seriesList[ring];
            int seriesIndex = series.GetSeriesIndex();
            SliceCollection slices = series.GetSlices();
            double startAngle = firstSliceAngle - 90f;
            double sweepAngle = 0d;
            double total = 0d;
            for (int k = 0; k < slices.Count; k++)
            {
                total += System.Math.Abs(slices.GetItem(k).GetValue());
            }
            // The label midline is computed from holeRadius and the ring index, not from the grown
            // innerRadius.
            double labelRadius = holeRadius + ring * ringWidth + ringWidth / 2d;
            for (int index = 0; index < slices.Count; index++)
            {
                if (slices.GetItem(index).GetValue() == 0d)
                {
                    continue;
                }
                double ratio;
                if (total == 0d)
                {
                    ratio = 0.01;
                }
                else
                {
                    ratio = System.Math.Abs(slices.GetItem(index).GetValue()) / total;
                }
                System.Drawing.SizeF labelSize = MeasureCellText(context, layout.GetDataLabels(), seriesIndex, index, ratio, maxLabelWidth, maxLabelHeight, 0d);
                sweepAngle = ComputeAngle(slices.GetItem(index).GetValue(), total);
                // The centre shifts only for the outermost ring, as when drawing, so its labels
                // move with their slices.
                if (ring == seriesList.Count - 1)
                {
                    double midAngle = (360d - startAngle - sweepAngle / 2d) * System.Math.PI / 180d;
                    double explosion = radius * slices.GetItem(index).GetExplosion() / 100d;
                    double offsetX = explosion * System.Math.Cos(midAngle);
                    double offsetY = explosion * System.Math.Sin(midAngle);
                    centerX = bounds.X + bounds.Width / 2d + offsetX;
                    centerY = bounds.Y + bounds.Height / 2d - offsetY;
                }
                double labelAngle = (360d - startAngle - sweepAngle / 2d) * System.Math.PI / 180d;
                double labelX = labelRadius * System.Math.Cos(labelAngle);
                double labelY = labelRadius * System.Math.Sin(labelAngle);
                labelX = centerX + labelX;
                labelY = centerY - labelY;
                // The label rectangle is centred on the computed midline point before drawing.
                labelX -= labelSize.Width / 2f;
                labelY -= labelSize.Height / 2f;
                System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                DrawCellText(context, layout, seriesIndex, index, ratio, labelRect, 0d);
                startAngle += sweepAngle;
            }
        }
    }
}
