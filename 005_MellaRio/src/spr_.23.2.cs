/*
 * Draws connector lines from callout boxes to their anchors, and shifts a slice along the middle
 * of its sweep until it fits the drawing area. DrawConnector places the anchor in one of eight
 * regions around the box and tries one or two legs, each leaving from a point on a side.
 * TryDrawLeg widens a test route with a pen made from lineFormat, checks it against every obstacle
 * through IsPathClear, and draws only when the route is clear and the corner faces the anchor. The
 * pen passes by ref between attempts, so DrawConnector disposes whichever pen was created last.
 * FitOffsetSlice uses GetPointAtAngle and IsInside to shrink the offset one percent at a time
 * before handing a translation to the renderer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct spr᪴
{
    // Draws the connector from a callout box to its anchor point, leaving
    // the box from the side that faces the anchor.
    static void DrawConnector(hk renderer,
        RectangleF shapeBounds, ArrayList obstacles,
        aum lineFormat, RectangleF calloutBounds, PointF anchor, float offset)
    {
        // The center only decides which way target is pushed.
        float centerX = shapeBounds.X + shapeBounds.Width / 2f; // x-coordinate of shape's center point.
        float centerY = shapeBounds.Y + shapeBounds.Height / 2f; // y-coordinate of shape's center point.

        PointF center = new PointF(centerX, centerY);
        // Target ends the route that is tested against obstacles, while the line actually drawn
        // ends at anchor.
        PointF target = anchor;

        // Move the target one unit further away from the shape's center.
        if (anchor.X < center.X) target.X -= 1f;
        else target.X += 1f;
        if (anchor.Y < center.Y) target.Y -= 1f;
        else target.Y += 1f;

        // Side points sit a third of the way along each side. For a box at (0,0) sized 90x60 they
        // are left (0,20), top (30,0), right (90,20) and bottom (30,60).
        PointF leftPoint =
            new PointF(calloutBounds.Left, calloutBounds.Top + calloutBounds.Height / 3f);
        PointF topPoint =
            new PointF(calloutBounds.Left + calloutBounds.Width / 3f, calloutBounds.Top);
        PointF rightPoint =
            new PointF(calloutBounds.Right, calloutBounds.Top + calloutBounds.Height / 3f);
        PointF bottomPoint =
            new PointF(calloutBounds.Left + calloutBounds.Width / 3f, calloutBounds.Bottom);

        // Each corner moves its side point outward by offset, at right angles to that side. With
        // offset 10, the right corner of the box above is (100,20).
        PointF leftCorner = new PointF(leftPoint.X - offset, leftPoint.Y);
        PointF topCorner = new PointF(topPoint.X, topPoint.Y - offset);
        PointF rightCorner = new PointF(rightPoint.X + offset, rightPoint.Y);
        PointF bottomCorner = new PointF(bottomPoint.X, bottomPoint.Y + offset);

        Pen pen = null;
        // Region 0, an anchor inside the box, matches no case, so nothing is drawn. Diagonal
        // regions try the left or right side first and fall back to the top or bottom. The facing
        // flag rejects a corner that already lies past the anchor.
        switch (GetAnchorRegion(anchor, calloutBounds)) {
        case 1:
            TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                rightPoint, rightCorner, target, anchor, rightCorner.X <= anchor.X);
            break;
        case 2:
            if (!TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                rightPoint, rightCorner, target, anchor, rightCorner.X <= anchor.X)) {
                TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                    bottomPoint, bottomCorner, target, anchor, bottomCorner.Y <= anchor.Y);
            }
            break;
        case 3:
            TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                bottomPoint, bottomCorner, target, anchor, bottomCorner.Y <= anchor.Y);
            break;
        case 4:
            if (!TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                leftPoint, leftCorner, target, anchor, leftCorner.X >= anchor.X)) {
                TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                    bottomPoint, bottomCorner, target, anchor, bottomCorner.Y <= anchor.Y);
            }
            break;
        case 5:
            TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                leftPoint, leftCorner, target, anchor, leftCorner.X >= anchor.X);
            break;
        case 6:
            if (!TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                leftPoint, leftCorner, target, anchor, leftCorner.X >= anchor.X)) {
                TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                    topPoint, topCorner, target, anchor, topCorner.Y >= anchor.Y);
            }
            break;
        case 7:
            TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                topPoint, topCorner, target, anchor, topCorner.Y >= anchor.Y);
            break;
        case 8:
            if (!TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                rightPoint, rightCorner, target, anchor, rightCorner.X <= anchor.X)) {
                TryDrawLeg(renderer, obstacles, lineFormat, ref pen,
                    topPoint, topCorner, target, anchor, topCorner.Y >= anchor.Y);
            }
            break;
        }
        // This is the pen from the last attempt, whether or not that attempt drew anything.
        if (pen != null) pen.Dispose();
    }

    // Builds the route start -> corner -> target with a fresh pen and, when the
    // route is clear and the corner faces the anchor, draws start -> corner -> anchor.
    static bool TryDrawLeg(hk renderer, ArrayList obstacles, aum lineFormat,
        ref Pen pen, PointF start, PointF corner, PointF target, PointF anchor,
        bool facesAnchor)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddLine(start, corner);
        path.AddLine(corner, target);
        // The pen from an earlier attempt is released here, because the caller only disposes the
        // final one.
        if (pen != null) pen.Dispose();
        pen = lineFormat.ᜁ(path);
        // Widening turns the route into the outline of its stroke, so the obstacle test covers the
        // full line width.
        path.Widen(pen);
        // A false result still leaves the new pen in place for the caller.
        if (!IsPathClear(renderer, path, obstacles) || !facesAnchor) {
            return false;
        }

        // The drawn leg ends at anchor, not at the nudged target that was tested.
        GraphicsPath leg = new GraphicsPath();
        leg.AddLine(start, corner);
        leg.AddLine(corner, anchor);
        renderer.ᜀ(pen, leg);
        leg.Dispose();
        return true;
    }

    // Checks the overlap of the path with each obstacle; false as soon as
    // one overlap fails the renderer's region test.
    static bool IsPathClear(hk renderer,
        GraphicsPath path, ArrayList obstacles)
    {
        // With no obstacles the loop is skipped and the path counts as clear.
        for (int i = 0; i < obstacles.Count; ++i) {
            GraphicsPath obstacle = (GraphicsPath)obstacles[i];

            // A new region is built for each obstacle because Intersect changes the region in
            // place.
            Region overlap = new Region(path);
            try {
                overlap.Intersect(obstacle);

                // The finally block still disposes the region when this early return is taken.
                if (!renderer.ᜀ().ᜁ(overlap)) {
                    return false;
                }
            }
            finally {
                if (overlap != null) overlap.Dispose();
            }
        }
        return true;
    }

    // Locates the point relative to the box: 0 inside, 1 right, 2 below right,
    // 3 below, 4 below left, 5 left, 6 above left, 7 above, 8 above right.
    static int GetAnchorRegion(PointF point, RectangleF bounds)
    {
        // The comparisons are strict, so a point on an edge falls in the middle band. A point on
        // the box outline returns 0.
        if (bounds.Right < point.X) {
            if (bounds.Bottom < point.Y) return 2;
            if (bounds.Top > point.Y) return 8;
            return 1;
        }
        if (bounds.Left > point.X) {
            if (bounds.Bottom < point.Y) return 4;
            if (bounds.Top > point.Y) return 6;
            return 5;
        }
        if (bounds.Bottom < point.Y) return 3;
        if (bounds.Top > point.Y) return 7;
        return 0;
    }

    // This method returns the co-ordinates of a point from a specified angle
    // and distance from the center of the shape.
    static PointF GetPointAtAngle(double centerX,
           double centerY, double angle, double distance)
    {
        // Degrees are converted to radians and reduced to one turn.
        double radians = angle * System.Math.PI / 180 % (2 * System.Math.PI);
        double x = distance * System.Math.Cos(radians);
        double y = distance * System.Math.Sin(radians);
        x = centerX + x;
        // Y is subtracted, so positive angles turn counterclockwise on screen. Center (50,50),
        // angle 90 and distance 10 give (50,40).
        y = centerY - y;
        return new PointF((float)x, (float)y);
    }

    // Integer version of IsInside.
    static bool IsInside(RectangleF inner, Rectangle outer)
    {
        // The integer rectangle is converted so the float comparison can be reused.
        RectangleF outerF = new RectangleF(outer.X, outer.Y, outer.Width,
            outer.Height);
        return IsInside(inner, outerF);
    }

    // Checks if one rectangle lies within another rectangle.
    static bool IsInside(RectangleF inner,
        RectangleF outer)
    {
        // Touching edges still count as inside.
        return inner.Left >= outer.Left
            && inner.Right <= outer.Right
            && inner.Top >= outer.Top
            && inner.Bottom <= outer.Bottom;
    }

    // Moves the offset slice towards the center until it fits the drawing
    // area, then applies the offset as a translation.
    static void FitOffsetSlice(bks shape,
        RectangleF bounds, double startAngle,
           double sweepAngle, double endAngle)
    {
        // The area is anchored at the origin and sized by two values read from owner.
        ayr owner = shape.ᜊ();
        hk renderer = owner.ᝅ();
        Rectangle area = new Rectangle(0, 0,
            owner.ᜢ(), owner.__n353581f5e56762bc03effb33());

        float percent = shape.__n8e460346e8391531988bbcb9();
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;

        // The distance is a percentage of half the width. Width 200 with percent 25 gives distance
        // 25.
        double radius = bounds.Width / 2d;
        double distance = radius * percent / 100d;
        // The slice moves along the middle of its sweep. An endAngle of 90 with a sweep of 60
        // moves it along 60 degrees.
        PointF center = GetPointAtAngle(centerX, centerY, endAngle - sweepAngle / 2d,
            distance);
        RectangleF sliceBounds = new RectangleF(
            (float)(center.X - radius), (float)(center.Y - radius), bounds.Width, bounds.Height);
        // Arc bounds taken from the shifted rectangle are what must fit inside the area.
        RectangleF arcBounds = ᜀ(sliceBounds, startAngle, sweepAngle);

        // Positive offsets count down and negative ones count up, one whole step at a time, until
        // the arc fits or the sign changes. A start of 2.5 can end at -0.5.
        if (percent > 0) {
            while (!IsInside(arcBounds, area) && percent > 0) {
                percent--;
                distance = radius * percent / 100d;
                center = GetPointAtAngle(centerX, centerY, endAngle - sweepAngle / 2d,
                    distance);
                sliceBounds = new RectangleF(
                    (float)(center.X - radius), (float)(center.Y - radius), bounds.Width,
                    bounds.Height);
                arcBounds = ᜀ(sliceBounds, startAngle, sweepAngle);
            }
        }
        else {
            while (!IsInside(arcBounds, area) && percent < 0) {
                percent++;
                distance = radius * percent / 100d;
                center = GetPointAtAngle(centerX, centerY, endAngle - sweepAngle / 2d,
                    distance);
                sliceBounds = new RectangleF(
                    (float)(center.X - radius), (float)(center.Y - radius), bounds.Width,
                    bounds.Height);
                arcBounds = ᜀ(sliceBounds, startAngle, sweepAngle);
            }
        }

        // Translate.
        Matrix matrix = new Matrix();
        // The translation is the shift from the original center to the last computed one, and it
        // is zero when the percent ends at 0.
        matrix.Translate((float)(center.X - centerX), (float)(center.Y - centerY));
        renderer.ᜁ(matrix);
    }
}
