internal partial struct PieChartRenderer2
{
    /// <summary>
    /// Draws a two-segment connector from a midpoint on one edge of labelRect out by gap to a bend,
    /// then on to anchor, choosing the edge by where anchor lies relative to the label; a leg is
    /// drawn only if it passes the obstacle test and its bend does not overshoot the anchor,
    /// otherwise nothing is drawn.
    /// </summary>
    private static void RouteConnector(RenderContext context, System.Drawing.RectangleF plotArea, System.Collections.ArrayList obstacles, LabelStyle2 style, System.Drawing.RectangleF labelRect, System.Drawing.PointF anchor, float gap)
    {
        System.Drawing.PointF center = new System.Drawing.PointF(plotArea.X + plotArea.Width / 2f, plotArea.Y + plotArea.Height / 2f);
        // The tested endpoint is the anchor pushed 1 unit further from the plot centre on each
        // axis, so the obstacle test checks a slightly longer leg than the one drawn; e.g. centre
        // (100,100) and anchor (80,120) give target (79,121).
        System.Drawing.PointF target = anchor;
        if (anchor.X < center.X)
        {
            target.X -= 1f;
        }
        else
        {
            target.X += 1f;
        }
        if (anchor.Y < center.Y)
        {
            target.Y -= 1f;
        }
        else
        {
            target.Y += 1f;
        }

        // Midpoints of the label's four edges are the possible start points of the connector.
        System.Drawing.PointF leftMid = new System.Drawing.PointF(labelRect.Left, labelRect.Top + labelRect.Height / 2f);
        System.Drawing.PointF topMid = new System.Drawing.PointF(labelRect.Left + labelRect.Width / 2f, labelRect.Top);
        System.Drawing.PointF rightMid = new System.Drawing.PointF(labelRect.Right, labelRect.Top + labelRect.Height / 2f);
        System.Drawing.PointF bottomMid = new System.Drawing.PointF(labelRect.Left + labelRect.Width / 2f, labelRect.Bottom);
        // Side codes run 1 to 8 clockwise from right (1 right, 2 right-below, 3 below, 4
        // left-below, 5 left, 6 left-above, 7 above, 8 right-above); 0 means the anchor is inside
        // or on the label, which no case handles, so no line is drawn.
        int side = ClassifyRectSide(anchor, labelRect);
        // The pen is used both to widen test paths and to draw, and is disposed in the finally
        // block whichever branch runs.
        System.Drawing.Pen pen = PenFactory.ycc(style);
        try
        {
            System.Drawing.PointF bend;
            switch (side)
            {
                case 1:
                    bend = new System.Drawing.PointF(rightMid.X + gap, rightMid.Y);
                    // The bend must not pass the anchor horizontally, or the second segment would
                    // turn back; e.g. label right edge 100, gap 10 and anchor X 105 give bend X
                    // 110, so no line is drawn.
                    if (IsLegClear(context, obstacles, pen, rightMid, bend, target) && bend.X <= anchor.X)
                    {
                        DrawLeg(context, pen, rightMid, bend, anchor);
                    }
                    break;
                // For diagonal positions the horizontal leg is tried first, and the vertical leg
                // from the facing top or bottom edge is tried only if the first is rejected; the
                // break inside the if stops the fallback once a line is drawn.
                case 2:
                    bend = new System.Drawing.PointF(rightMid.X + gap, rightMid.Y);
                    if (IsLegClear(context, obstacles, pen, rightMid, bend, target) && bend.X <= anchor.X)
                    {
                        DrawLeg(context, pen, rightMid, bend, anchor);
                        break;
                    }
                    bend = new System.Drawing.PointF(bottomMid.X, bottomMid.Y + gap);
                    if (IsLegClear(context, obstacles, pen, bottomMid, bend, target) && bend.Y <= anchor.Y)
                    {
                        DrawLeg(context, pen, bottomMid, bend, anchor);
                    }
                    break;
                case 3:
                    bend = new System.Drawing.PointF(bottomMid.X, bottomMid.Y + gap);
                    if (IsLegClear(context, obstacles, pen, bottomMid, bend, target) && bend.Y <= anchor.Y)
                    {
                        DrawLeg(context, pen, bottomMid, bend, anchor);
                    }
                    break;
                case 4:
                    bend = new System.Drawing.PointF(leftMid.X - gap, leftMid.Y);
                    if (IsLegClear(context, obstacles, pen, leftMid, bend, target) && bend.X >= anchor.X)
                    {
                        DrawLeg(context, pen, leftMid, bend, anchor);
                        break;
                    }
                    bend = new System.Drawing.PointF(bottomMid.X, bottomMid.Y + gap);
                    if (IsLegClear(context, obstacles, pen, bottomMid, bend, target) && bend.Y <= anchor.Y)
                    {
                        DrawLeg(context, pen, bottomMid, bend, anchor);
                    }
                    break;
                case 5:
                    bend = new System.Drawing.PointF(leftMid.X - gap, leftMid.Y);
                    if (IsLegClear(context, obstacles, pen, leftMid, bend, target) && bend.X >= anchor.X)
                    {
                        DrawLeg(context, pen, leftMid, bend, anchor);
                    }
                    break;
                case 6:
                    bend = new System.Drawing.PointF(leftMid.X - gap, leftMid.Y);
                    if (IsLegClear(context, obstacles, pen, leftMid, bend, target) && bend.X >= anchor.X)
                    {
                        DrawLeg(context, pen, leftMid, bend, anchor);
                        break;
                    }
                    bend = new System.Drawing.PointF(topMid.X, topMid.Y - gap);
                    if (IsLegClear(context, obstacles, pen, topMid, bend, target) && bend.Y >= anchor.Y)
                    {
                        DrawLeg(context, pen, topMid, bend, anchor);
                    }
                    break;
                case 7:
                    bend = new System.Drawing.PointF(topMid.X, topMid.Y - gap);
                    if (IsLegClear(context, obstacles, pen, topMid, bend, target) && bend.Y >= anchor.Y)
                    {
                        DrawLeg(context, pen, topMid, bend, anchor);
                    }
                    break;
                case 8:
                    bend = new System.Drawing.PointF(rightMid.X + gap, rightMid.Y);
                    if (IsLegClear(context, obstacles, pen, rightMid, bend, target) && bend.X <= anchor.X)
                    {
                        DrawLeg(context, pen, rightMid, bend, anchor);
                        break;
                    }
                    bend = new System.Drawing.PointF(topMid.X, topMid.Y - gap);
                    if (IsLegClear(context, obstacles, pen, topMid, bend, target) && bend.Y >= anchor.Y)
                    {
                        DrawLeg(context, pen, topMid, bend, anchor);
                    }
                    break;
            }
        }
        finally
        {
            if (pen != null)
            {
                pen.Dispose();
            }
        }
    }

    /// <summary>
    /// Builds the same two-segment path that DrawLeg would draw, but ending at the nudged target,
    /// and returns the result of CrossesAnyObstacle for it.
    /// </summary>
    private static bool IsLegClear(RenderContext context, System.Collections.ArrayList obstacles, System.Drawing.Pen pen, System.Drawing.PointF start, System.Drawing.PointF bend, System.Drawing.PointF end)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddLine(start, bend);
        graphicsPath.AddLine(bend, end);
        // Widening turns the thin line into the outline the pen would paint, so the region test
        // accounts for stroke thickness.
        graphicsPath.Widen(pen);
        return CrossesAnyObstacle(context, graphicsPath, obstacles);
    }

    /// <summary>
    /// Draws the connector with the given pen through the render context and disposes the path
    /// afterwards.
    /// </summary>
    private static void DrawLeg(RenderContext context, System.Drawing.Pen pen, System.Drawing.PointF start, System.Drawing.PointF bend, System.Drawing.PointF end)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        graphicsPath.AddLine(start, bend);
        graphicsPath.AddLine(bend, end);
        context.__n5feceb66ffc86f38d952786c(pen, graphicsPath);
        graphicsPath.Dispose();
    }

    /// <summary>
    /// Returns false as soon as the context's check rejects the intersection of the path with any
    /// one obstacle, and true if every obstacle passes or the list is empty.
    /// </summary>
    private static bool CrossesAnyObstacle(RenderContext context, System.Drawing.Drawing2D.GraphicsPath path, System.Collections.ArrayList obstacles)
    {
        for (int i = 0; i < obstacles.Count; i++)
        {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = (System.Drawing.Drawing2D.GraphicsPath)obstacles[i];
            // A fresh region is built for each obstacle because Intersect changes the region in
            // place, and reusing it would compound earlier intersections.
            using (System.Drawing.Region region = new System.Drawing.Region(path))
            {
                region.Intersect(graphicsPath);
                if (!context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Comparisons are strict, so a point exactly on an edge counts as inside that column or row;
    /// e.g. point X equal to rect.Right falls through to codes 3, 7 or 0.
    /// </summary>
    private static int ClassifyRectSide(System.Drawing.PointF point, System.Drawing.RectangleF rect)
    {
        int result;
        if (rect.Right < point.X)
        {
            if (rect.Bottom < point.Y)
            {
                result = 2;
            }
            else if (rect.Top > point.Y)
            {
                result = 8;
            }
            else
            {
                result = 1;
            }
        }
        else if (rect.Left > point.X)
        {
            if (rect.Bottom < point.Y)
            {
                result = 4;
            }
            else if (rect.Top > point.Y)
            {
                result = 6;
            }
            else
            {
                result = 5;
            }
        }
        else if (rect.Bottom < point.Y)
        {
            result = 3;
        }
        else if (rect.Top > point.Y)
        {
            result = 7;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Converts a polar position in degrees to screen coordinates; y is subtracted because screen y
    /// grows downward, so angles turn counter-clockwise on screen; e.g. centre (50,50), angle 90
    /// and radius 10 give (50,40).
    /// </summary>
    private static System.Drawing.PointF PolarToPoint(double centerX, double centerY, double angle, double radius)
    {
        // The modulo applies after conversion to radians; negative angles stay negative, which cos
        // and sin handle unchanged.
        double radians = angle * 3.1415926535897931 / 180.0 % 6.2831853071795862;
        double x = radius * System.Math.Cos(radians);
        double y = radius * System.Math.Sin(radians);
        x = centerX + x;
        y = centerY - y;
        return new System.Drawing.PointF((float)x, (float)y);
    }

    /// <summary>
    /// Integer bounds are converted to floats so the comparison shares one type.
    /// </summary>
    private static bool IsInsideBounds(System.Drawing.RectangleF rect, System.Drawing.Rectangle bounds)
    {
        System.Drawing.RectangleF boundsF = new System.Drawing.RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        return IsContainedIn(rect, boundsF);
    }

    /// <summary>
    /// Edges are inclusive, so a rectangle equal to outer counts as contained.
    /// </summary>
    private static bool IsContainedIn(System.Drawing.RectangleF inner, System.Drawing.RectangleF outer)
    {
        return inner.Left >= outer.Left
            && inner.Right <= outer.Right
            && inner.Top >= outer.Top
            && inner.Bottom <= outer.Bottom;
    }

    /// <summary>
    /// Offsets a pie slice outward along its mid-angle by a percentage of the radius, shrinks that
    /// offset one step at a time until the slice outline fits the chart area, and then hands the
    /// resulting translation to the render context.
    /// </summary>
    private static void PlaceRotated(DataPoint3 dataPoint, System.Drawing.RectangleF pieRect, double startAngle, double sweepAngle, double baseAngle)
    {
        ChartModel2 chart = dataPoint.ydt();
        RenderContext graphic = chart.__n5feceb66ffc86f38d952786c();
        // The clip is the chart's full area anchored at the origin, with the chart's two values as
        // width and height.
        System.Drawing.Rectangle clip = new System.Drawing.Rectangle(0, 0, chart.__nd4735e3a265e16eee03f5971(), chart.__nc6f3ac57944a531490cd3990());
        float num = dataPoint.__n785f3ec7eb32f30b90cd0fcf();
        double num2 = (double)pieRect.X + (double)pieRect.Width / 2.0;
        double num3 = (double)pieRect.Y + (double)pieRect.Height / 2.0;
        double num4 = (double)pieRect.Width / 2.0;
        // Offset distance is the radius scaled by the percentage; e.g. width 200 and 10 give
        // radius 100 and offset 10.
        double num5 = num4 * (double)num / 100.0;
        // The mid-angle of the slice is baseAngle minus half the sweep; e.g. base 90 and sweep 60
        // give 60 degrees.
        System.Drawing.PointF pointF = PolarToPoint(num2, num3, baseAngle - sweepAngle / 2.0, num5);
        // The moved pie rectangle keeps pieRect's size and puts its top-left one radius up and
        // left of the offset point, using half the width for both axes.
        System.Drawing.RectangleF r = new System.Drawing.RectangleF((float)((double)pointF.X - num4), (float)((double)pointF.Y - num4), pieRect.Width, pieRect.Height);
        System.Drawing.RectangleF bounds = PieOutlineBounds(r, startAngle, sweepAngle);
        // Each pass moves the percentage by 1 toward zero; a zero percentage skips both loops, and
        // a fractional one such as 2.5 can stop at -0.5 after passing 1.5 and 0.5.
        if (num > 0f)
        {
            while (!IsInsideBounds(bounds, clip) && num > 0f)
            {
                num--;
                num5 = num4 * (double)num / 100.0;
                pointF = PolarToPoint(num2, num3, baseAngle - sweepAngle / 2.0, num5);
                r = new System.Drawing.RectangleF((float)((double)pointF.X - num4), (float)((double)pointF.Y - num4), pieRect.Width, pieRect.Height);
                bounds = PieOutlineBounds(r, startAngle, sweepAngle);
            }
        }
        else
        {
            while (!IsInsideBounds(bounds, clip) && num < 0f)
            {
                num++;
                num5 = num4 * (double)num / 100.0;
                pointF = PolarToPoint(num2, num3, baseAngle - sweepAngle / 2.0, num5);
                r = new System.Drawing.RectangleF((float)((double)pointF.X - num4), (float)((double)pointF.Y - num4), pieRect.Width, pieRect.Height);
                bounds = PieOutlineBounds(r, startAngle, sweepAngle);
            }
        }
        // The translation is the final offset point minus the pie centre, so a percentage that
        // reached 0 yields an identity shift.
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
        matrix.Translate((float)((double)pointF.X - num2), (float)((double)pointF.Y - num3));
        graphic.__n6b86b273ff34fce19d6b804e(matrix);
    }
}
