/*
 * Draws an elbowed connector from a label box to an anchor point, taking the first route that
 * crosses none of the given obstacle paths, and moves an exploded pie slice back inside the layout
 * area. DrawRoutedConnector uses GetPointRegionCode to find where the anchor lies around the
 * label, which decides the label sides it tries. It uses IsPathBlocked to test each widened route
 * against the obstacles. AdjustLabelPosition shrinks the slice's explosion offset, using
 * GetPointOnCircle and ContainsIntRectangle, until the slice outline fits the layout area, then
 * leaves that offset as the render context's transform. All members are static and share no state.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Tries one or two two-segment routes, each going from the midpoint of a label side straight
    /// out by legLength to an elbow and then to the anchor, and draws the first route that passes;
    /// if none passes, nothing is drawn.
    /// </summary>
    private static void DrawRoutedConnector(RenderContext context, RectangleF pieBounds, ArrayList obstacles, ValueList lineFormat, RectangleF labelBounds, PointF anchor, float legLength)
    {
        // The tested route ends one unit farther from the pie center than the anchor on each axis,
        // while the drawn route ends exactly at the anchor.
        PointF center = new PointF(pieBounds.X + pieBounds.Width / 2f, pieBounds.Y + pieBounds.Height / 2f);
        PointF endPoint = anchor;
        if (anchor.X < center.X)
        {
            endPoint.X -= 1f;
        }
        else
        {
            endPoint.X += 1f;
        }
        if (anchor.Y < center.Y)
        {
            endPoint.Y -= 1f;
        }
        else
        {
            endPoint.Y += 1f;
        }
        // Midpoints of the label's four sides, which are the possible start points of a connector.
        PointF leftMid = new PointF(labelBounds.Left, labelBounds.Top + labelBounds.Height / 2f);
        PointF topMid = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Top);
        PointF rightMid = new PointF(labelBounds.Right, labelBounds.Top + labelBounds.Height / 2f);
        PointF bottomMid = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Bottom);
        // The code says which side of the label the anchor lies on, so only sides facing the
        // anchor are tried.
        int regionCode = GetPointRegionCode(anchor, labelBounds);
        // One pen both widens the test paths, so the check covers the stroke's width, and draws
        // the connector; the using block disposes it after the switch.
        using (Pen pen = ShapeDrawer.CreatePen(lineFormat))
        {
            GraphicsPath testPath = new GraphicsPath();
            PointF elbow = PointF.Empty;
            GraphicsPath connector;
            // Corner codes (2, 4, 6, 8) try the horizontal leg first and fall back to the vertical
            // one; edge codes (1, 3, 5, 7) try a single leg.
            switch (regionCode)
            {
                case 1:
                    {
                        // Example: label (100,50,40,20), legLength 10, anchor (160,60) gives code
                        // 1, rightMid (140,60) and elbow (150,60); since 150 <= 160 and the route
                        // is clear, lines (140,60)-(150,60)-(160,60) are drawn.
                        elbow = new PointF(rightMid.X + legLength, rightMid.Y);
                        testPath.AddLine(rightMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        // IsPathBlocked is true only when the route touches no obstacle; the
                        // second test keeps the elbow from overshooting the anchor, which would
                        // bend the line back on itself.
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.X <= anchor.X)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(rightMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                        }
                        break;
                    }
                // Anchor is right of and below the label: the right side is tried first, and the
                // break inside the success branch skips the bottom-side attempt.
                case 2:
                    {
                        elbow = new PointF(rightMid.X + legLength, rightMid.Y);
                        testPath.AddLine(rightMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.X <= anchor.X)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(rightMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                            break;
                        }
                        // A fresh path is needed because the previous one is already widened and
                        // holds the first route's lines.
                        testPath = new GraphicsPath();
                        elbow = new PointF(bottomMid.X, bottomMid.Y + legLength);
                        testPath.AddLine(bottomMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.Y <= anchor.Y)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(bottomMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                        }
                        break;
                    }
                case 3:
                    {
                        elbow = new PointF(bottomMid.X, bottomMid.Y + legLength);
                        testPath.AddLine(bottomMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.Y <= anchor.Y)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(bottomMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                        }
                        break;
                    }
                // Anchor is left of and below the label: the left side is tried first, then the
                // bottom side, where the elbow must not pass below the anchor.
                case 4:
                    {
                        elbow = new PointF(leftMid.X - legLength, leftMid.Y);
                        testPath.AddLine(leftMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.X >= anchor.X)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(leftMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                            break;
                        }
                        testPath = new GraphicsPath();
                        elbow = new PointF(bottomMid.X, bottomMid.Y + legLength);
                        testPath.AddLine(bottomMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.Y <= anchor.Y)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(bottomMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                        }
                        break;
                    }
                // Anchor is level with the label and to its left; the leftward elbow must not pass
                // the anchor's X.
                case 5:
                    {
                        elbow = new PointF(leftMid.X - legLength, leftMid.Y);
                        testPath.AddLine(leftMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.X >= anchor.X)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(leftMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                        }
                        break;
                    }
                // Anchor is left of and above the label: the left side is tried first, then the
                // top side, whose elbow must stay at or below the anchor's Y.
                case 6:
                    {
                        elbow = new PointF(leftMid.X - legLength, leftMid.Y);
                        testPath.AddLine(leftMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.X >= anchor.X)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(leftMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                            break;
                        }
                        testPath = new GraphicsPath();
                        elbow = new PointF(topMid.X, topMid.Y - legLength);
                        testPath.AddLine(topMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.Y >= anchor.Y)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(topMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                        }
                        break;
                    }
                // Anchor is above the label and within its horizontal span; the connector leaves
                // the top midpoint upward.
                case 7:
                    {
                        elbow = new PointF(topMid.X, topMid.Y - legLength);
                        testPath.AddLine(topMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.Y >= anchor.Y)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(topMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                        }
                        break;
                    }
                // Anchor is right of and above the label: the right side is tried first, then the
                // top side.
                case 8:
                    {
                        elbow = new PointF(rightMid.X + legLength, rightMid.Y);
                        testPath.AddLine(rightMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.X <= anchor.X)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(rightMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                            break;
                        }
                        testPath = new GraphicsPath();
                        elbow = new PointF(topMid.X, topMid.Y - legLength);
                        testPath.AddLine(topMid, elbow);
                        testPath.AddLine(elbow, endPoint);
                        testPath.Widen(pen);
                        if (IsPathBlocked(context, testPath, obstacles) && elbow.Y >= anchor.Y)
                        {
                            connector = new GraphicsPath();
                            connector.AddLine(topMid, elbow);
                            connector.AddLine(elbow, anchor);
                            context.DrawPath(pen, connector);
                            connector.Dispose();
                        }
                        break;
                    }
                // Code 0 means the anchor is inside or on the edge of the label, so no connector
                // is drawn.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Returns true when the path overlaps none of the obstacles, and false at the first obstacle
    /// whose intersection with it is not empty; every element must be a GraphicsPath or the cast
    /// throws.
    /// </summary>
    private static bool IsPathBlocked(RenderContext context, GraphicsPath path, ArrayList obstacles)
    {
        for (int i = 0; i < obstacles.Count; i++)
        {
            GraphicsPath obstacle = (GraphicsPath)obstacles[i];
            // A new region is built for each obstacle because Intersect changes the region in
            // place.
            using (Region region = new Region(path))
            {
                region.Intersect(obstacle);
                if (!context.GetCanvas().IsRegionEmpty(region))
                {
                    return false;
                }
            }
        }
        // Also reached with an empty obstacle list, so a route is then always accepted.
        return true;
    }

    /// <summary>
    /// Classifies a point against a rectangle: 1 right, 2 right-below, 3 below, 4 left-below, 5
    /// left, 6 left-above, 7 above, 8 right-above, 0 inside; "below" means a larger Y, as on
    /// screen.
    /// </summary>
    private static int GetPointRegionCode(PointF point, RectangleF bounds)
    {
        // Comparisons are strict, so a point lying exactly on an edge counts as level with the
        // rectangle on that axis.
        if (bounds.Right < point.X)
        {
            if (bounds.Bottom < point.Y)
            {
                return 2;
            }
            if (bounds.Top > point.Y)
            {
                return 8;
            }
            return 1;
        }
        if (bounds.Left > point.X)
        {
            if (bounds.Bottom < point.Y)
            {
                return 4;
            }
            if (bounds.Top > point.Y)
            {
                return 6;
            }
            return 5;
        }
        // Example: bounds (0,0,10,10) and point (5,15) miss both horizontal tests; 10 < 15 gives
        // 3.
        if (bounds.Bottom < point.Y)
        {
            return 3;
        }
        if (bounds.Top > point.Y)
        {
            return 7;
        }
        // Inside or on the border on both axes.
        return 0;
    }

    /// <summary>
    /// Angle is in degrees, measured counterclockwise from the positive X axis as seen on screen.
    /// </summary>
    private static System.Drawing.PointF GetPointOnCircle(double centerX, double centerY, double angle, double radius)
    {
        // Converts degrees to radians and reduces modulo 2π; a negative angle stays negative,
        // which cosine and sine handle the same way.
        double radians = angle * 3.1415926535897931 / 180.0 % 6.2831853071795862;
        double x = radius * Math.Cos(radians);
        double y = radius * Math.Sin(radians);
        x = centerX + x;
        // Y is subtracted because screen Y grows downward; center (100,100), angle 90, radius 50
        // gives (100,50), straight above the center.
        y = centerY - y;
        return new PointF((float)x, (float)y);
    }

    /// <summary>
    /// Converts the integer rectangle to floats so both rectangles are compared in the same type.
    /// </summary>
    private static bool ContainsIntRectangle(System.Drawing.RectangleF inner, System.Drawing.Rectangle outer)
    {
        RectangleF outerF = new RectangleF((float)outer.X, (float)outer.Y, (float)outer.Width, (float)outer.Height);
        return PieChartRenderer.ContainsRectangle(inner, outerF);
    }

    /// <summary>
    /// True when inner lies wholly within outer; shared edges count as inside, so equal rectangles
    /// pass.
    /// </summary>
    private static bool ContainsRectangle(System.Drawing.RectangleF inner, System.Drawing.RectangleF outer)
    {
        return inner.Left >= outer.Left
            && inner.Right <= outer.Right
            && inner.Top >= outer.Top
            && inner.Bottom <= outer.Bottom;
    }

    /// <summary>
    /// Offsets the slice by its explosion toward angle referenceAngle minus half of sweepAngle,
    /// shrinks that offset until the slice outline fits the layout area, and sets the final offset
    /// as the render context's transform.
    /// </summary>
    private static void AdjustLabelPosition(DataPoint2 point, System.Drawing.RectangleF pieBounds, double startAngle, double sweepAngle, double referenceAngle)
    {
        LayoutContext layout = point.GetLayoutContext();
        RenderContext context = layout.GetRenderContext();
        // The allowed area starts at the layout origin and spans its width and height.
        Rectangle area = new Rectangle(0, 0, layout.GetWidth(), layout.GetHeight());
        float explosion = point.GetExplosion();
        double centerX = (double)pieBounds.X + (double)pieBounds.Width / 2.0;
        double centerY = (double)pieBounds.Y + (double)pieBounds.Height / 2.0;
        double radius = (double)pieBounds.Width / 2.0;
        // Explosion is a percentage of the radius: radius 100 with explosion 10 moves the slice 10
        // units.
        double distance = radius * (double)explosion / 100.0;
        PointF offsetPoint = PieChartRenderer.GetPointOnCircle(centerX, centerY, referenceAngle - sweepAngle / 2.0, distance);
        // The slice is placed as the pie's rectangle with its center at the offset point; radius,
        // taken from the width, is subtracted on both axes.
        RectangleF sliceBounds = new RectangleF((float)((double)offsetPoint.X - radius), (float)((double)offsetPoint.Y - radius), pieBounds.Width, pieBounds.Height);
        RectangleF outline = PieOutlineBounds(sliceBounds, startAngle, sweepAngle);
        // Positive and negative explosions are each shrunk toward zero; zero takes the else
        // branch, where the loop never runs.
        if (explosion > 0f)
        {
            // Each pass lowers the explosion by one and rebuilds the outline, stopping once the
            // outline fits or the explosion is no longer positive; e.g. 10 may step through 9, 8,
            // ... down to 0.
            while (!PieChartRenderer.ContainsIntRectangle(outline, area) && explosion > 0f)
            {
                explosion--;
                distance = radius * (double)explosion / 100.0;
                offsetPoint = PieChartRenderer.GetPointOnCircle(centerX, centerY, referenceAngle - sweepAngle / 2.0, distance);
                sliceBounds = new RectangleF((float)((double)offsetPoint.X - radius), (float)((double)offsetPoint.Y - radius), pieBounds.Width, pieBounds.Height);
                outline = PieOutlineBounds(sliceBounds, startAngle, sweepAngle);
            }
        }
        else
        {
            // Mirror of the loop above for a negative explosion, raising it by one per pass toward
            // zero.
            while (!PieChartRenderer.ContainsIntRectangle(outline, area) && explosion < 0f)
            {
                explosion++;
                distance = radius * (double)explosion / 100.0;
                offsetPoint = PieChartRenderer.GetPointOnCircle(centerX, centerY, referenceAngle - sweepAngle / 2.0, distance);
                sliceBounds = new RectangleF((float)((double)offsetPoint.X - radius), (float)((double)offsetPoint.Y - radius), pieBounds.Width, pieBounds.Height);
                outline = PieOutlineBounds(sliceBounds, startAngle, sweepAngle);
            }
        }
        // The translation is the final offset point minus the pie center, so zero explosion leaves
        // an identity translation.
        Matrix matrix = new Matrix();
        matrix.Translate((float)((double)offsetPoint.X - centerX), (float)((double)offsetPoint.Y - centerY));
        context.SetTransform(matrix);
    }
}
