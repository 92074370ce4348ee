/*
 * Static geometry helpers for a partial struct. One helper routes a two-segment connector from the
 * midpoint of a label rectangle's side to a target point. Another shifts a bounds rectangle along
 * an angle and then eases the shift back until an outline fits an area. DrawConnectorRoute
 * classifies the target with GetRegionCode, checks each candidate route against a list of obstacle
 * paths with IsPathClear, and passes the first clear route to the render context. PlaceItemLabel
 * moves the center with PointOnCircle, tests the fit with ContainsRectangle, and passes the
 * resulting translation to the context. No state is shared; every value comes from parameters or
 * from the chart and context objects.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Tries at most two candidate routes, chosen by where the target lies relative to labelBounds.
    /// Each route goes from a side midpoint straight out by margin to an elbow, then on to the
    /// target. A route is used only if its widened test path clears every obstacle and the elbow
    /// does not pass the target on the axis it moved along. If no candidate passes, or the target
    /// lies inside labelBounds or on its edges (region 0), nothing is passed to the context.
    /// </summary>
    private static void DrawConnectorRoute(RenderContext context, RectangleF sourceBounds, ArrayList obstacles, TextStyle style, RectangleF labelBounds, PointF target, float margin)
    {
        // center is the middle of sourceBounds and is used only to decide which way probe is
        // nudged.
        PointF probe, center = new PointF(sourceBounds.X + sourceBounds.Width / 2f, sourceBounds.Y + sourceBounds.Height / 2f);
        // probe is the target pushed one unit farther from the source center on each axis; test
        // paths end at probe, while routes that are passed on end at target. For example, center
        // (50,50) and target (80,30) give probe (81,29); a tie on an axis pushes toward the
        // positive side.
        probe = target;
        if(target.X < center.X)
        {
            probe.X -= 1f;
        }
        else
        {
            probe.X += 1f;
        }
        if(target.Y < center.Y)
        {
            probe.Y -= 1f;
        }
        else
        {
            probe.Y += 1f;
        }
        // Midpoints of the four sides of labelBounds; each candidate route starts from one of
        // them.
        PointF left = new PointF(labelBounds.Left, labelBounds.Top + labelBounds.Height / 2f), top = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Top), right = new PointF(labelBounds.Right, labelBounds.Top + labelBounds.Height / 2f), bottom = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Bottom);
        // Codes with Y growing downward: 1 right, 2 below-right, 3 below, 4 below-left, 5 left, 6
        // above-left, 7 above, 8 above-right, 0 inside.
        int region = GetRegionCode(target, labelBounds);
        // The same pen widens every test path and is passed along with the route, so the clearance
        // test includes stroke width; the finally block disposes the pen even if a call throws.
        Pen pen = StrokeDrawer.CreatePen(style);
        try
        {
            GraphicsPath testPath = new GraphicsPath();
            PointF elbow = PointF.Empty;
            switch(region)
            {
            // Target to the right at a height within the label: only the right-side route is
            // tried.
            case 1:
                elbow = new PointF(right.X + margin, right.Y);
                testPath.AddLine(right, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                // elbow.X <= target.X stops the second segment from doubling back when the target
                // is nearer than margin; right.X 100, margin 10 and target.X 105 put the elbow at
                // 110, so the route is rejected.
                if(IsPathClear(context, testPath, obstacles) && elbow.X <= target.X)
                {
                    GraphicsPath rightRoute = new GraphicsPath();
                    rightRoute.AddLine(right, elbow);
                    rightRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, rightRoute);
                    rightRoute.Dispose();
                }
                break;
            // Below-right: the right-side route is tried first, and the break inside its success
            // branch skips the bottom fallback.
            case 2:
                elbow = new PointF(right.X + margin, right.Y);
                testPath.AddLine(right, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                if(IsPathClear(context, testPath, obstacles) && elbow.X <= target.X)
                {
                    GraphicsPath rightRoute = new GraphicsPath();
                    rightRoute.AddLine(right, elbow);
                    rightRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, rightRoute);
                    rightRoute.Dispose();
                    break;
                }
                // A fresh path replaces the widened one so the bottom candidate is tested on its
                // own.
                testPath = new GraphicsPath();
                elbow = new PointF(bottom.X, bottom.Y + margin);
                testPath.AddLine(bottom, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                // The elbow sits margin below the label and must not lie below the target's
                // height.
                if(IsPathClear(context, testPath, obstacles) && elbow.Y <= target.Y)
                {
                    GraphicsPath bottomRoute = new GraphicsPath();
                    bottomRoute.AddLine(bottom, elbow);
                    bottomRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, bottomRoute);
                    bottomRoute.Dispose();
                }
                break;
            // Directly below: only the bottom route is tried.
            case 3:
                testPath = new GraphicsPath();
                elbow = new PointF(bottom.X, bottom.Y + margin);
                testPath.AddLine(bottom, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                if(IsPathClear(context, testPath, obstacles) && elbow.Y <= target.Y)
                {
                    GraphicsPath bottomRoute = new GraphicsPath();
                    bottomRoute.AddLine(bottom, elbow);
                    bottomRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, bottomRoute);
                    bottomRoute.Dispose();
                }
                break;
            // Below-left: the left route is tried first, with the bottom route as fallback.
            case 4:
                testPath = new GraphicsPath();
                elbow = new PointF(left.X - margin, left.Y);
                testPath.AddLine(left, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                // Mirror of the right-side test: the elbow sits margin left of the label and must
                // not lie left of the target.
                if(IsPathClear(context, testPath, obstacles) && elbow.X >= target.X)
                {
                    GraphicsPath leftRoute = new GraphicsPath();
                    leftRoute.AddLine(left, elbow);
                    leftRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, leftRoute);
                    leftRoute.Dispose();
                    break;
                }
                testPath = new GraphicsPath();
                elbow = new PointF(bottom.X, bottom.Y + margin);
                testPath.AddLine(bottom, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                if(IsPathClear(context, testPath, obstacles) && elbow.Y <= target.Y)
                {
                    GraphicsPath bottomRoute = new GraphicsPath();
                    bottomRoute.AddLine(bottom, elbow);
                    bottomRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, bottomRoute);
                    bottomRoute.Dispose();
                }
                break;
            // Directly left: only the left route is tried.
            case 5:
                testPath = new GraphicsPath();
                elbow = new PointF(left.X - margin, left.Y);
                testPath.AddLine(left, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                if(IsPathClear(context, testPath, obstacles) && elbow.X >= target.X)
                {
                    GraphicsPath leftRoute = new GraphicsPath();
                    leftRoute.AddLine(left, elbow);
                    leftRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, leftRoute);
                    leftRoute.Dispose();
                }
                break;
            // Above-left: the left route is tried first, then the top route.
            case 6:
                testPath = new GraphicsPath();
                elbow = new PointF(left.X - margin, left.Y);
                testPath.AddLine(left, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                if(IsPathClear(context, testPath, obstacles) && elbow.X >= target.X)
                {
                    GraphicsPath leftRoute = new GraphicsPath();
                    leftRoute.AddLine(left, elbow);
                    leftRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, leftRoute);
                    leftRoute.Dispose();
                    break;
                }
                testPath = new GraphicsPath();
                elbow = new PointF(top.X, top.Y - margin);
                testPath.AddLine(top, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                // The top elbow sits margin above the label and must not lie above the target.
                if(IsPathClear(context, testPath, obstacles) && elbow.Y >= target.Y)
                {
                    GraphicsPath topRoute = new GraphicsPath();
                    topRoute.AddLine(top, elbow);
                    topRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, topRoute);
                    topRoute.Dispose();
                }
                break;
            // Directly above: only the top route is tried.
            case 7:
                testPath = new GraphicsPath();
                elbow = new PointF(top.X, top.Y - margin);
                testPath.AddLine(top, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                if(IsPathClear(context, testPath, obstacles) && elbow.Y >= target.Y)
                {
                    GraphicsPath topRoute = new GraphicsPath();
                    topRoute.AddLine(top, elbow);
                    topRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, topRoute);
                    topRoute.Dispose();
                }
                break;
            // Above-right: the right route is tried first, then the top route.
            case 8:
                testPath = new GraphicsPath();
                elbow = new PointF(right.X + margin, right.Y);
                testPath.AddLine(right, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                if(IsPathClear(context, testPath, obstacles) && elbow.X <= target.X)
                {
                    GraphicsPath rightRoute = new GraphicsPath();
                    rightRoute.AddLine(right, elbow);
                    rightRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, rightRoute);
                    rightRoute.Dispose();
                    break;
                }
                testPath = new GraphicsPath();
                elbow = new PointF(top.X, top.Y - margin);
                testPath.AddLine(top, elbow);
                testPath.AddLine(elbow, probe);
                testPath.Widen(pen);
                if(IsPathClear(context, testPath, obstacles) && elbow.Y >= target.Y)
                {
                    GraphicsPath topRoute = new GraphicsPath();
                    topRoute.AddLine(top, elbow);
                    topRoute.AddLine(elbow, target);
                    context.__n5feceb66ffc86f38d952786c(pen, topRoute);
                    topRoute.Dispose();
                }
                break;
            }
        }
        finally
        {
            if(pen != null)
            {
                pen.Dispose();
            }
        }
    }
    /// <summary>
    /// Intersects the path with each obstacle in turn and passes each overlap to
    /// __n6b86b273ff34fce19d6b804e on the object the context returns; the first false result ends
    /// the scan with false. An empty obstacle list returns true, and every entry must be a
    /// GraphicsPath or the cast throws.
    /// </summary>
    private static bool IsPathClear(RenderContext context, GraphicsPath path, ArrayList obstacles)
    {
        for(int index = 0; index < obstacles.Count; index++)
        {
            GraphicsPath obstacle = (GraphicsPath)obstacles[index];
            // A new Region is built per obstacle because Intersect changes the region in place;
            // the finally block disposes it on both the early return and the normal exit.
            Region overlap = new Region(path);
            try
            {
                overlap.Intersect(obstacle);
                if(!context.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(overlap))
                {
                    return false;
                }
            }
            finally
            {
                if(overlap != null)
                {
                    overlap.Dispose();
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Places the point in a 3x3 grid around bounds using strict comparisons, so a point on an edge
    /// counts as inside that row or column. For bounds (0,0,10,10): (15,20) gives 2, (-5,5) gives
    /// 5, (5,-3) gives 7, and (10,10) gives 0.
    /// </summary>
    private static int GetRegionCode(PointF point, RectangleF bounds)
    {
        int code = 0;
        if(bounds.Right < point.X)
        {
            if(bounds.Bottom < point.Y)
            {
                code = 2;
            }
            else if(bounds.Top > point.Y)
            {
                code = 8;
            }
            else
            {
                code = 1;
            }
        }
        else if(bounds.Left > point.X)
        {
            if(bounds.Bottom < point.Y)
            {
                code = 4;
            }
            else if(bounds.Top > point.Y)
            {
                code = 6;
            }
            else
            {
                code = 5;
            }
        }
        else
        {
            if(bounds.Bottom < point.Y)
            {
                code = 3;
            }
            else if(bounds.Top > point.Y)
            {
                code = 7;
            }
            else
            {
                code = 0;
            }
        }
        return code;
    }
    /// <summary>
    /// angle is in degrees and is reduced modulo a full turn after conversion to radians. y is
    /// subtracted so positive angles turn counterclockwise on a Y-down surface; for example, center
    /// (100,100), angle 90 and radius 10 give about (100,90).
    /// </summary>
    private static PointF PointOnCircle(double centerX, double centerY, double angle, double radius)
    {
        double radians = ((angle * 3.141592653589793 / 180d) % 6.283185307179586);
        double x = radius * Math.Cos(radians);
        double y = radius * Math.Sin(radians);
        x = centerX + x;
        y = centerY - y;
        return new PointF((float)x, (float)y);
    }
    /// <summary>
    /// Converts the integer outer rectangle to floats and defers to ContainsRectangleF; the first
    /// argument is the one tested to lie within the second.
    /// </summary>
    private static bool ContainsRectangle(RectangleF inner, Rectangle outer)
    {
        RectangleF outerF = new RectangleF((float)outer.X, (float)outer.Y, (float)outer.Width, (float)outer.Height);
        return ContainsRectangleF(inner, outerF);
    }
    private static bool ContainsRectangleF(RectangleF inner, RectangleF outer)
    {
        // Edges may touch, so a rectangle equal to outer counts as contained.
        return inner.Left >= outer.Left && inner.Right <= outer.Right && inner.Top >= outer.Top && inner.Bottom <= outer.Bottom;
    }
    /// <summary>
    /// Moves a copy of pieBounds away from its center by explosion percent of the radius. It then
    /// steps explosion one unit toward zero until the outline from GetPieOutline lies within area
    /// or explosion reaches zero. The final shift is passed to the render context as a translation.
    /// </summary>
    private static void PlaceItemLabel(DataPoint3 point, RectangleF pieBounds, double startAngle, double sweepAngle, double midAngle)
    {
        ChartModel chart = point.xib();
        RenderContext context = chart.__n5feceb66ffc86f38d952786c();
        // area starts at the origin, with width and height from the two chart calls.
        Rectangle area = new Rectangle(0, 0, chart.__nd4735e3a265e16eee03f5971(), chart.__n4e07408562bedb8b60ce05c1());
        float explosion = point.__n785f3ec7eb32f30b90cd0fcf();
        double centerX = (pieBounds.X + pieBounds.Width / 2d);
        double centerY = (pieBounds.Y + pieBounds.Height / 2d);
        // The radius comes from the width alone.
        double radius = pieBounds.Width / 2d;
        // explosion is a percentage of the radius: radius 50 and explosion 20 give an offset of
        // 10.
        double offset = (radius * explosion / 100d);
        // The shift direction is midAngle minus half the sweep, and shiftedBounds keeps the
        // original size around the moved center.
        PointF shiftedCenter = PointOnCircle(centerX, centerY, midAngle - sweepAngle / 2d, offset);
        RectangleF shiftedBounds = new RectangleF((float)(shiftedCenter.X - radius), (float)(shiftedCenter.Y - radius), pieBounds.Width, pieBounds.Height);
        RectangleF outline = GetPieOutline(shiftedBounds, startAngle, sweepAngle);
        // A positive explosion shrinks by one per step and a negative one grows by one; zero skips
        // both loops and keeps the first placement.
        if(explosion > 0f)
        {
            // With explosion 3, if the first outline does not fit, the loop tries 2, then 1, then
            // 0, and stops at 0 even if the outline still does not fit.
            while(!ContainsRectangle(outline, area) && explosion > 0f)
            {
                explosion--;
                offset = (radius * explosion / 100d);
                shiftedCenter = PointOnCircle(centerX, centerY, midAngle - sweepAngle / 2d, offset);
                shiftedBounds = new RectangleF((float)(shiftedCenter.X - radius), (float)(shiftedCenter.Y - radius), pieBounds.Width, pieBounds.Height);
                outline = GetPieOutline(shiftedBounds, startAngle, sweepAngle);
            }
        }
        else
        {
            while(!ContainsRectangle(outline, area) && explosion < 0f)
            {
                explosion++;
                offset = (radius * explosion / 100d);
                shiftedCenter = PointOnCircle(centerX, centerY, midAngle - sweepAngle / 2d, offset);
                shiftedBounds = new RectangleF((float)(shiftedCenter.X - radius), (float)(shiftedCenter.Y - radius), pieBounds.Width, pieBounds.Height);
                outline = GetPieOutline(shiftedBounds, startAngle, sweepAngle);
            }
        }
        // Only the offset between the shifted and original centers is passed on, not the shifted
        // bounds themselves.
        Matrix transform = new Matrix();
        transform.Translate((float)(shiftedCenter.X - centerX), (float)(shiftedCenter.Y - centerY));
        context.__n6b86b273ff34fce19d6b804e(transform);
    }
}
