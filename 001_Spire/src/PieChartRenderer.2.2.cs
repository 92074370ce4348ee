using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Draws a leader line from a label to its slice anchor as two segments: one from an edge of
    /// the label out to an elbow, and one from the elbow to the anchor. Candidate routes are tried
    /// in order, and the first route that avoids every slice in slices and whose elbow does not
    /// pass the anchor is drawn. If no route qualifies, nothing is drawn.
    /// </summary>
    private static void DrawCalloutLine(RenderContext2 context, OutlineFormat outline, GraphicsPath slices,
        RectangleF labelBounds, PointF anchor, float elbowLength)
    {
        const int RouteRight = 0;
        const int RouteBottom = 1;
        const int RouteLeft = 2;
        const int RouteTop = 3;

        RectangleF bounds = PathConverter.GetBounds(slices);
        PointF center = new PointF(
            bounds.X + bounds.Width / 2f,
            bounds.Y + bounds.Height / 2f);
        // target is the anchor moved one unit further from the centre of the pie bounds on each
        // axis. It is used only for the overlap test, while the drawn line ends at the exact
        // anchor.
        PointF target = anchor;
        if (anchor.X < center.X)
            target.X -= 1f;
        else
            target.X += 1f;
        if (anchor.Y < center.Y)
            target.Y -= 1f;
        else
            target.Y += 1f;
        // Left and right attachment points sit two thirds of the way down the label; top and
        // bottom points sit one third of the way across.
        PointF leftPoint = new PointF(
            labelBounds.Left,
            labelBounds.Top + labelBounds.Height / 3f * 2f);
        PointF topPoint = new PointF(
            labelBounds.Left + labelBounds.Width / 3f,
            labelBounds.Top);
        PointF rightPoint = new PointF(
            labelBounds.Right,
            labelBounds.Top + labelBounds.Height / 3f * 2f);
        PointF bottomPoint = new PointF(
            labelBounds.Left + labelBounds.Width / 3f,
            labelBounds.Bottom);
        // Codes come from GetRegionCode; 0 means the anchor lies inside or on the label, so no
        // line is drawn.
        int code = GetRegionCode(anchor, labelBounds);

        // Each code lists the label sides that face the anchor. For example, an anchor below and
        // to the right (code 2) tries the right side first, then the bottom.
        int[] routes;
        switch (code)
        {
            case 1:
                routes = new int[] { RouteRight };
                break;
            case 2:
                routes = new int[] { RouteRight, RouteBottom };
                break;
            case 3:
                routes = new int[] { RouteBottom };
                break;
            case 4:
                routes = new int[] { RouteLeft, RouteBottom };
                break;
            case 5:
                routes = new int[] { RouteLeft };
                break;
            case 6:
                routes = new int[] { RouteLeft, RouteTop };
                break;
            case 7:
                routes = new int[] { RouteTop };
                break;
            case 8:
                routes = new int[] { RouteRight, RouteTop };
                break;
            default:
                return;
        }

        foreach (int route in routes)
        {
            PointF start;
            PointF elbow;
            bool reaches;
            switch (route)
            {
                case RouteRight:
                    start = rightPoint;
                    elbow = new PointF(rightPoint.X + elbowLength, rightPoint.Y);
                    // reaches is false when the elbow would overshoot the anchor, so the second
                    // segment would have to turn back. Example: with rightPoint.X 100 and
                    // elbowLength 10, anchor.X 105 fails and anchor.X 120 passes.
                    reaches = elbow.X <= anchor.X;
                    break;
                case RouteBottom:
                    start = bottomPoint;
                    elbow = new PointF(bottomPoint.X, bottomPoint.Y + elbowLength);
                    reaches = elbow.Y <= anchor.Y;
                    break;
                case RouteLeft:
                    start = leftPoint;
                    elbow = new PointF(leftPoint.X - elbowLength, leftPoint.Y);
                    reaches = elbow.X >= anchor.X;
                    break;
                case RouteTop:
                default:
                    start = topPoint;
                    elbow = new PointF(topPoint.X, topPoint.Y - elbowLength);
                    reaches = elbow.Y >= anchor.Y;
                    break;
            }

            // The route is widened with the pen so the overlap test covers the full width of the
            // stroke, not just its centre line.
            GraphicsPath routePath = new GraphicsPath();
            routePath.AddLine(start, elbow);
            routePath.AddLine(elbow, target);
            Pen pen = outline.CreatePen(routePath);
            routePath.Widen(pen);
            Region overlap = new Region(routePath);
            overlap.Intersect(slices);
            // A route is skipped if its stroke touches any slice or if it fails the reach check;
            // the next route in the list is then tried.
            if (!context.GetGraphics().IsRegionEmpty(overlap) || !reaches)
                continue;

            GraphicsPath line = new GraphicsPath();
            line.AddLine(start, elbow);
            line.AddLine(elbow, anchor);
            pen = outline.CreatePen(routePath);
            context.DrawPath(pen, line);
            return;
        }
    }

    /// <summary>
    /// Classifies point against bounds into nine zones in screen coordinates, where y grows
    /// downward: 1 right, 2 below right, 3 below, 4 below left, 5 left, 6 above left, 7 above, 8
    /// above right, and 0 inside. Comparisons are strict, so a point exactly on an edge counts as
    /// within that axis range.
    /// </summary>
    private static int GetRegionCode(PointF point, RectangleF bounds)
    {
        if (bounds.Right < point.X)
        {
            if (bounds.Bottom < point.Y)
                return 2;
            if (bounds.Top > point.Y)
                return 8;
            return 1;
        }
        if (bounds.Left > point.X)
        {
            if (bounds.Bottom < point.Y)
                return 4;
            if (bounds.Top > point.Y)
                return 6;
            return 5;
        }
        if (bounds.Bottom < point.Y)
            return 3;
        if (bounds.Top > point.Y)
            return 7;
        return 0;
    }

    /// <summary>
    /// Converts an angle in degrees, measured counterclockwise from the positive x axis, into a
    /// screen point. y is subtracted because screen y grows downward. Example: centre (50, 50),
    /// angle 90 and radius 10 give (50, 40).
    /// </summary>
    private static PointF PolarToPoint(double centerX, double centerY, double angle, double radius)
    {
        double radians = angle * Math.PI / 180d % (Math.PI * 2);
        double x = radius * Math.Cos(radians);
        double y = radius * Math.Sin(radians);
        x = centerX + x;
        y = centerY - y;
        return new PointF(
            (float)x,
            (float)y);
    }

    private static bool IsWithinRectangle(RectangleF inner, Rectangle outer)
    {
        RectangleF outerF = new RectangleF(
            (float)outer.X,
            (float)outer.Y,
            (float)outer.Width,
            (float)outer.Height);
        return IsWithinBounds(inner, outerF);
    }

    /// <summary>
    /// Edges may touch, so a rectangle equal to outer counts as within it.
    /// </summary>
    private static bool IsWithinBounds(RectangleF inner, RectangleF outer)
    {
        return inner.Left >= outer.Left
            && inner.Right <= outer.Right
            && inner.Top >= outer.Top
            && inner.Bottom <= outer.Bottom;
    }

    /// <summary>
    /// Moves an exploded slice outward along its mid angle. It then pulls the slice back toward the
    /// centre one percent of explosion at a time, until the slice bounds fit the chart canvas or
    /// the explosion reaches zero. The final offset is applied as a translation on the chart's
    /// render context. Example: bounds width 200 gives radius 100, so explosion 25 shifts the
    /// centre by 25 units.
    /// </summary>
    private static void PlaceLabel(DataPoint3 point,
        Rectangle bounds, double startAngle, double sweepAngle, double polarAngle)
    {
        ChartModel2 chart = point.GetChart();
        RenderContext2 context = chart.GetContext();
        Rectangle canvas = new Rectangle(
            0,
            0,
            chart.GetWidth(),
            chart.GetHeight());
        int explosion = point.GetExplosion();
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double radius = bounds.Width / 2d;
        double distance = radius * explosion / 100d;
        PointF shiftedCenter = PolarToPoint(
            centerX,
            centerY,
            polarAngle - sweepAngle / 2d,
            distance);
        Rectangle shifted = new Rectangle(
            MathHelper.Round(shiftedCenter.X - radius),
            MathHelper.Round(shiftedCenter.Y - radius),
            bounds.Width,
            bounds.Height);
        RectangleF sliceBounds = ComputeSliceBounds(shifted, startAngle, sweepAngle);

        // A negative explosion is stepped up toward zero by the same rule, so the loop ends
        // whatever the sign.
        if (explosion > 0)
        {
            while (!IsWithinRectangle(sliceBounds, canvas) && explosion > 0)
            {
                explosion--;
                distance = radius * explosion / 100d;
                shiftedCenter = PolarToPoint(
                    centerX,
                    centerY,
                    polarAngle - sweepAngle / 2d,
                    distance);
                shifted = new Rectangle(
                    MathHelper.Round(shiftedCenter.X - radius),
                    MathHelper.Round(shiftedCenter.Y - radius),
                    bounds.Width,
                    bounds.Height);
                sliceBounds = ComputeSliceBounds(shifted, startAngle, sweepAngle);
            }
        }
        else
        {
            while (!IsWithinRectangle(sliceBounds, canvas) && explosion < 0)
            {
                explosion++;
                distance = radius * explosion / 100d;
                shiftedCenter = PolarToPoint(
                    centerX,
                    centerY,
                    polarAngle - sweepAngle / 2d,
                    distance);
                shifted = new Rectangle(
                    MathHelper.Round(shiftedCenter.X - radius),
                    MathHelper.Round(shiftedCenter.Y - radius),
                    bounds.Width,
                    bounds.Height);
                sliceBounds = ComputeSliceBounds(shifted, startAngle, sweepAngle);
            }
        }

        // The translation is the difference between the shifted centre and the original centre, so
        // later drawing through this context is offset by the same amount.
        Matrix transform = new Matrix();
        transform.Translate(
            (float)(shiftedCenter.X - centerX),
            (float)(shiftedCenter.Y - centerY));
        context.ApplyTransform(transform);
    }

    /// <summary>
    /// Builds fill and outline paths for each point of series as pie slices, then positions each
    /// label and its leader line. All slices are first collected into one combined path so that
    /// every leader line can be tested against all of them.
    /// </summary>
    private static void DrawPieSlices2(RenderContext2 context, ChartModel2 chart, Rectangle plotArea,
        ChartSeries3 series)
    {
        chart.Reset();
        int seriesIndex = series.GetSeriesIndex();
        // The total uses absolute values, so negative points still take a share of the circle.
        double total = 0d;
        PointCollection points = series.GetPoints();
        for (int index = 0; index < points.Count; index++)
        {
            total += Math.Abs(points.GetItem(index).GetValue());
        }

        double centerX = plotArea.X + plotArea.Width / 2d;
        double centerY = plotArea.Y + plotArea.Height / 2d;
        GraphicsPath slices = new GraphicsPath();
        // startAngle uses the drawing API's clockwise angles, where -90 points to the top.
        // polarAngle expresses the same direction counterclockwise. Both start from the first
        // slice angle and move apart by each sweep.
        double startAngle = series.GetFirstSliceAngle() - 90f;
        double polarAngle = 90f - series.GetFirstSliceAngle();
        for (int index = 0; index < points.Count; index++)
        {
            points.GetPoint(index).GetLabel();
            double sweepAngle = ComputeSweepAngle(points.GetItem(index).GetValue(), total);
            double midAngle = (polarAngle - sweepAngle / 2d) * Math.PI / 180d % (Math.PI * 2);
            DataPoint3 point = points.GetPoint(index);
            double explosion = point.GetExplosion() / 100f;
            // The radius is shrunk so an exploded slice still fits, because radius plus offset
            // equals half the plot width. Example: width 200 and explosion 25 give radius 80 and
            // offset 20, and 80 + 20 = 100.
            double radius = plotArea.Width / 2d / (1d + explosion);
            double offset = radius * explosion;
            double offsetX = offset * Math.Cos(midAngle);
            double offsetY = offset * Math.Sin(midAngle);
            double sliceX = centerX + offsetX;
            // Screen y grows downward, so the sine offset is subtracted.
            double sliceY = centerY - offsetY;
            Rectangle sliceBounds = new Rectangle(
                (int)(sliceX - radius),
                (int)(sliceY - radius),
                (int)(2d * radius),
                (int)(2d * radius));
            // A zero sweep becomes 0.001 degrees before the paths are built, and both angles then
            // advance by that amount too.
            if (sweepAngle == 0d)
                sweepAngle = 0.001;

            GraphicsPath slicePath = new GraphicsPath();
            slicePath.AddPie(sliceBounds, (float)startAngle, (float)sweepAngle);
            slices.AddPie(sliceBounds, (float)startAngle, (float)sweepAngle);
            point.GetFillPaths().Add(slicePath);
            // A full circle gets an outline made only of the arc, so no radial edge is stroked
            // from the centre.
            if (sweepAngle == 360d)
            {
                slicePath = new GraphicsPath();
                slicePath.AddArc(sliceBounds, (float)startAngle, (float)sweepAngle);
            }
            point.GetOutlinePaths().Add(slicePath);
            startAngle += sweepAngle;
            polarAngle -= sweepAngle;
        }

        // The label loop restarts from the first slice angle and repeats the same sweeps, so each
        // label lines up with its slice.
        double labelAngle = 90f - series.GetFirstSliceAngle();
        for (int index = 0; index < points.Count; index++)
        {
            DataPoint3 point = points.GetPoint(index);
            ChartElement label = point.GetLabel();
            // When the total is zero, every share is 0.01 instead of a division by zero.
            double share;
            if (total == 0d)
                share = 0.01;
            else
                share = Math.Abs(point.GetValue()) / total;

            double sweepAngle = ComputeSweepAngle(points.GetItem(index).GetValue(), total);
            // degrees is the slice's mid angle, and label.Angle stores it in radians.
            double degrees = (labelAngle - sweepAngle / 2d) % 360d;
            double radians = degrees * Math.PI / 180d;
            label.Angle = radians;
            double explosion = point.GetExplosion() / 100f;
            double radius = plotArea.Width / 2d / (1d + explosion);
            // (1 + explosion) * radius equals half the plot width, so the anchor lies on the outer
            // circle of the plot area along the mid angle, whatever the explosion.
            double anchorX = (1d + explosion) * radius * Math.Cos(radians);
            double anchorY = (1d + explosion) * radius * Math.Sin(radians);
            anchorX = centerX + anchorX;
            anchorY = centerY - anchorY;
            RectangleF labelBounds = label.Bounds;
            chart.AdjustRectangle(ref labelBounds);
            FormatParagraph(context, chart, seriesIndex, index, share, labelBounds, 0d);
            label.AnchorPoint = new PointF((float)anchorX, (float)anchorY);
            // The elbow length scales with the slice radius, so smaller pies get shorter elbows.
            float elbowLength = (float)(radius * MinStep);

            if (series.ShowLeaderLines()
                && (!label.GetLabelFormat().IsAutoPosition() || !label.GetLabelFormat().IsDeleted()))
            {
                DrawCalloutLine(context, series.GetLeaderLineFormat(), slices, labelBounds, label.AnchorPoint, elbowLength);
            }

            labelAngle -= sweepAngle;
        }
    }
}
