/*
 * Draws a pie-style chart for one series by switching on the series' current symbol kind and
 * calling the matching drawing routine. Only the series at index 0 among nodes of the same mode
 * and kind draws anything. For Bar and Scatter, DrawBands may change the bounds, those bounds
 * become the plot area, and the slices are drawn inside them. DrawPieSlices makes three passes
 * over the values, all with the same angle walk: it fills the slices while collecting one combined
 * path, strokes the outlines, then places labels and routes connectors against that path.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    #region Fields 
    /// <summary>
    /// Multiplied by the pie radius to give the gap passed to RouteConnector for leader lines.
    /// </summary>
    private static float LeaderLengthFactor;
    private static float LayoutGap;
    #endregion

    internal static void DrawChart(RenderContext context, Rectangle bounds, ChartSeries2 series)
    {
        ChartModel2 data = series.Presentation();
        IList nodes = data.GetNodeList().GetNodesByKindAndTemplates(series.Mode(), new SymbolSet[1] { series.CurrentKind() });
        int index = data.GetNodeList().IndexOfNodeByKindAndTemplates(series, series.Mode(), new SymbolSet[1] { series.CurrentKind() });
        // Any series not at index 0 among the matching nodes returns here and draws nothing.
        if (index != 0)
            return;

        switch (series.CurrentKind())
        {
            case SymbolSet.InfoTable:
                DrawChainedSlices(context, data, bounds, series);
                return;
            case SymbolSet.Bar:
                DrawBands(context, data, ref bounds, series);
                // Copies the bounds, which DrawBands may have changed, into the plot area before
                // it is drawn.
                data.GetPlotArea().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                GraphicsStateHelper.DrawPlotArea(context, data.GetPlotArea());
                DrawPieSlices2(context, data, bounds, series);
                return;
            case SymbolSet.Line:
                DrawSegments(context, data, bounds, nodes);
                return;
            case SymbolSet.Pie:
                DrawRings(context, data, bounds, nodes);
                return;
            case SymbolSet.Radar:
                DrawGroupedSlices(context, data, bounds, series);
                return;
            case SymbolSet.Scatter:
                DrawBands(context, data, ref bounds, series);
                data.GetPlotArea().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                GraphicsStateHelper.DrawPlotArea(context, data.GetPlotArea());
                DrawPieSlices(context, data, bounds, series);
                return;
        }

        return;
    }

    /// <summary>
    /// Shrinks the bounds only when they are non-empty, the series is a line kind and the plot area
    /// uses auto layout.
    /// </summary>
    internal static void InsetRectangle(ChartModel2 data, ref Rectangle bounds, ChartSeries2 series)
    {
        if (bounds.Width <= 0 || bounds.Height <= 0)
            return;
        if (!series.IsLineKind())
            return;
        if (!data.GetPlotArea().IsAutoLayout())
            return;

        // Removes a fixed 9-pixel margin on every side, so each dimension loses 18.
        int margin = 9;
        bounds.X += margin;
        bounds.Y += margin;
        bounds.Width -= 2 * margin;
        bounds.Height -= 2 * margin;

        int extra = 0;
        int size = bounds.Width;
        if (bounds.Width > bounds.Height)
            size = bounds.Height;

        // The extra inset grows with the smaller side. Example: a 300x200 rectangle gives size
        // 200, and floor(120/100*7) = 8, so it shrinks by 16 to 284x184. At size 100, ceil(1.4) =
        // 2.
        if (size >= 80)
        {
            if (size >= 200)
                extra = GeometryHelper.FloorToInt((size - 80) / 100f * 7f);
            else
                extra = GeometryHelper.CeilToInt((size - 80) / 100f * 7f);
        }
        else
        {
            // Below 80 the extra is negative, so the rectangle grows. Size 50 gives -floor(1.8) =
            // -1, which adds 2 pixels to each dimension.
            extra = -GeometryHelper.FloorToInt((80 - size) / 100f * 6f);
        }

        bounds.X += extra;
        bounds.Y += extra;
        bounds.Width -= 2 * extra;
        bounds.Height -= 2 * extra;

        // Width and height never go below 10. X and Y are not changed back when this clamp
        // applies.
        int minSize = 10;
        if (bounds.Width < minSize)
            bounds.Width = minSize;
        if (bounds.Height < minSize)
            bounds.Height = minSize;
    }

    private static void DrawPieSlices(RenderContext context, ChartModel2 data, 
        Rectangle bounds, ChartSeries2 series)
    {
        int seriesIndex = series.IndexInParent();
        // The total adds absolute values, so a negative value takes up its magnitude in the pie.
        double total = 0.0;
        DataSeries values = series.Values2();
        for (int i = 0; i < values.Count; ++i)
        {
            total += Math.Abs(values.ValueAt(i).ToDouble());
        }

        // startAngle is a GDI+ angle, clockwise from the positive x-axis, so a rotation of 0
        // starts at the top. polarAngle is the same ray as a counterclockwise math angle. As
        // slices are added, one goes up and the other goes down.
        double startAngle = series.Rotation2() - 90f;
        double sweep = 0.0;
        double polarAngle = 90 - series.Rotation2();
        GraphicsPath piePath = new GraphicsPath();
        for (int i = 0; i < values.Count; ++i)
        {
            DataPoint point = values.PointAt(i);
            sweep = ComputeSweepAngle(values.ValueAt(i).ToDouble(), total);
            GraphicsPath slicePath = new GraphicsPath();
            // A zero sweep is replaced by 0.01 so AddPie still gets a non-zero arc.
            slicePath.AddPie(bounds, (float)startAngle, (float)((sweep == 0.0) ? 0.01 : sweep));
            RectangleF sliceBounds = ToScaledRectangle(bounds, (float)startAngle, (float)((sweep == 0.0) ? 0.01 : sweep));
            Brush brush = BrushFactory.CreateBrush(point.Fill(), sliceBounds);
            if (point.Explosion() > 0)
            {
                PlaceLabel(point, bounds, startAngle, (float)((sweep == 0.0) ? 0.01 : sweep), polarAngle);
                context.FillPath(brush, slicePath);
                // piePath gathers every slice. The label pass later hands it to RouteConnector.
                piePath.AddPath(slicePath, false);
                context.RestoreState();
            }
            else
            {
                context.FillPath(brush, slicePath);
                piePath.AddPath(slicePath, false);
            }

            startAngle += sweep;
            polarAngle -= sweep;
        }

        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        // The radius comes from the width alone.
        double radius = bounds.Width / 2d;
        startAngle = series.Rotation2() - 90f;
        sweep = 0.0;
        PointF previous = PointF.Empty;
        PointF current = PointF.Empty;
        PointF center = new PointF((float)centerX, (float)centerY);
        polarAngle = 90 - series.Rotation2();
        bool centerDrawn = false;
        for (int i = 0; i < values.Count; ++i)
        {
            DataPoint point = values.PointAt(i);
            Pen pen = StrokeDrawing.CreatePen(point.Line());
            sweep = ComputeSweepAngle(values.ValueAt(i).ToDouble(), total);
            // The first boundary point is computed once. After that, previous holds the end point
            // of the slice before.
            if (i == 0)
            {
                previous = PolarToPoint(centerX, centerY, polarAngle, radius);
            }

            current = PolarToPoint(centerX, centerY, polarAngle - sweep, radius);
            if (point.Explosion() > 0)
            {
                PlaceLabel(point, bounds, startAngle, (float)((sweep == 0.0) ? 0.01 : sweep), polarAngle);
            }

            // A slice with zero sweep is stroked as a single radial line from the center.
            if (sweep == 0.0 && point.Line().IsVisible())
            {
                context.DrawLine(pen, center.X, center.Y, current.X, current.Y);
            }
            else if (point.Line().IsVisible())
            {
                GraphicsPath outline = new GraphicsPath();
                // A slice that fills the whole circle is stroked as an arc only, with no radii.
                if (sweep == 360.0)
                {
                    outline.AddArc(bounds, (float)startAngle, (float)sweep);
                }
                else
                {
                    outline.AddLine(center, previous);
                    outline.AddArc(bounds, (float)startAngle, (float)sweep);
                    outline.AddLine(current, center);
                }

                context.DrawPath(pen, outline);
            }

            // A 1x1 black dot is drawn at the center once, for the first point whose line is
            // visible and which is not exploded.
            if (!centerDrawn && point.Line().IsVisible() && point.Explosion() <= 0)
            {
                context.FillPie(new SolidBrush(Color.Black), center.X -
                    0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
                centerDrawn = true;
            }

            if (point.Explosion() > 0)
            {
                context.RestoreState();
            }

            startAngle += sweep;
            polarAngle -= sweep;
            previous = current;
        }

        // The label pass uses the counterclockwise math angle. Hidden labels still move it
        // forward, so later labels stay on their own slices.
        startAngle = 90f - series.Rotation2();
        sweep = 0.0;
        float leaderGap = (float)(radius * LeaderLengthFactor);
        for (int i = 0; i < values.Count; ++i)
        {
            SliceLabel label = values.PointAt(i).Label();
            if (!label.IsVisible())
            {
                startAngle -= ComputeSweepAngle(values.ValueAt(i).ToDouble(), total);
                continue;
            }

            // share is the slice's fraction of the total. For example, 25 of 100 gives 0.25. It
            // falls back to 0.01 when the total is zero.
            double share = (total == 0.0) ? 0.01 : Math.Abs(values.ValueAt(i).ToDouble()) / total;
            sweep = ComputeSweepAngle(values.ValueAt(i).ToDouble(), total);
            // The mid-angle is turned into radians. With rotation 0 and a first sweep of 90, it is
            // 45°, which puts the anchor upper right, because Y is subtracted on the downward
            // screen axis.
            double midAngle = (startAngle - sweep / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
            double offsetX = radius * Math.Cos(midAngle);
            double offsetY = radius * Math.Sin(midAngle);
            label.Anchor = new PointF((float)(centerX + offsetX), (float)(centerY - offsetY));
            RectangleF labelBounds = label.Bounds;
            DrawTextBlock(context, data, seriesIndex, i, share, labelBounds, 0.0);
            // A connector is drawn only when the series is enabled and both leader endpoints are
            // set.
            if (series.Enabled() && !label.LeaderStart.IsEmpty && !label.LeaderEnd.IsEmpty)
            {
                RouteConnector(context, series.LeaderLineFormat(), piePath, labelBounds, label.Anchor, leaderGap);
            }

            startAngle -= sweep;
        }
    }
}
