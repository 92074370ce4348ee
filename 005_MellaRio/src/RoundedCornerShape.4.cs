/*
 * Builds the outline of a rectangle whose corners are rounded in diagonal pairs. CreatePath reads
 * up to two radii from the geometry adjust values and uses the orientation to choose which
 * diagonal each radius rounds. It then calls one of three helpers to append the arcs and lines,
 * and closes the figure itself. The helpers fill the six-point array the caller passes and move
 * their copies of the arc rectangles into each corner.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class RoundedCornerShape : ShapeBase
{
    internal RoundedCornerShape(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float radius = 0f;
        float secondRadius = 0f;
        PointF[] pts = new PointF[6];
        GraphicsPath path = new GraphicsPath();
        // Both radii are hundred-thousandths of the shorter side. For 200x100 bounds, adjust
        // values 20000 and 10000 give a radius of 20 and a secondRadius of 10. With no adjust
        // values the radius is 16 and secondRadius is 0.
        float size = Math.Min(bounds.Width, bounds.Height);
        if (DrawingState.Geometry == null || DrawingState.Geometry.AdjustValues.Count <= 0)
        {
            radius = size * 0.16f;
            secondRadius = 0f;
        }
        else
        {
            radius = size * Convert.ToSingle(DrawingState.Geometry.AdjustValues[0]) / 100000f;
            secondRadius = DrawingState.Geometry.AdjustValues.Count > 1
                ? size * Convert.ToSingle(DrawingState.Geometry.AdjustValues[1]) / 100000f
                : 0f;
        }
        if (radius <= 0f && secondRadius == 0f)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        // Both arc boxes start at the top-left corner with a side of twice their radius.
        RectangleF arc = new RectangleF(bounds.Location, new SizeF(radius * 2f, radius * 2f));
        RectangleF secondArc = new RectangleF(bounds.Location, new SizeF(secondRadius * 2f, secondRadius * 2f));
        if (radius != 0f && secondRadius != 0f)
        {
            // When both radii are set, orientations 2 and 4 swap the arcs, so the first radius
            // rounds the top-right and bottom-left corners instead.
            switch (DrawingState.Orientation)
            {
                case 1:
                case 3:
                    AddCornerArcs(path, bounds, arc, secondArc);
                    break;
                case 2:
                case 4:
                    AddCornerArcs(path, bounds, secondArc, arc);
                    break;
            }
        }
        else if (radius != 0f)
        {
            // With only the first radius, orientations 1 and 3 round the top-left and bottom-right
            // corners, and 2 and 4 round the other diagonal. With only secondRadius, the diagonals
            // are swapped.
            switch (DrawingState.Orientation)
            {
                case 1:
                case 3:
                    AddMainDiagonalCorners(path, bounds, pts, arc, radius);
                    break;
                case 2:
                case 4:
                    AddCrossDiagonalCorners(path, bounds, pts, arc, radius);
                    break;
            }
        }
        else if (secondRadius != 0f)
        {
            switch (DrawingState.Orientation)
            {
                case 1:
                case 3:
                    AddCrossDiagonalCorners(path, bounds, pts, secondArc, secondRadius);
                    break;
                case 2:
                case 4:
                    AddMainDiagonalCorners(path, bounds, pts, secondArc, secondRadius);
                    break;
            }
        }
        path.CloseFigure();
        return path;
    }

    // The first arc rounds the top-left and bottom-right corners, the second the top-right and bottom-left ones.
    private static void AddCornerArcs(GraphicsPath path, RectangleF bounds, RectangleF first, RectangleF second)
    {
        // GDI+ angles run clockwise from the positive x axis, so 180 to 270 degrees is the
        // top-left quarter. Each later AddArc is joined to the previous segment by a straight
        // edge. RectangleF is a struct, so moving first and second leaves the caller's rectangles
        // unchanged.
        path.AddArc(first, 180f, 90f);
        second.X = bounds.Right - second.Width;
        path.AddArc(second, 270f, 90f);
        first.X = bounds.Right - first.Width;
        first.Y = bounds.Bottom - first.Height;
        path.AddArc(first, 0f, 90f);
        second.X = bounds.Left;
        second.Y = bounds.Bottom - second.Height;
        path.AddArc(second, 90f, 90f);
    }

    // Rounds the top-left and bottom-right corners.
    private static void AddMainDiagonalCorners(GraphicsPath path, RectangleF bounds, PointF[] pts, RectangleF arc, float radius)
    {
        pts[0] = new PointF(radius + bounds.X, bounds.Y);
        pts[1] = new PointF(bounds.Right, bounds.Y);
        pts[2] = new PointF(bounds.Right, bounds.Bottom - radius);
        pts[3] = new PointF(bounds.Right - radius, bounds.Bottom);
        pts[4] = new PointF(bounds.X, bounds.Bottom);
        pts[5] = new PointF(bounds.X, radius + bounds.Y);
        // For bounds (0,0,100,50) and a radius of 10, the arc box is (0,0,20,20) here and moves to
        // (80,30) for the bottom-right corner. The last line ends at (0,10), where this first arc
        // begins, so the closing edge has no length.
        path.AddArc(arc, 180f, 90f);
        path.AddLine(pts[0], pts[1]);
        path.AddLine(pts[1], pts[2]);
        arc.X = bounds.Right - (radius * 2f);
        arc.Y = bounds.Bottom - (radius * 2f);
        path.AddArc(arc, 0f, 90f);
        path.AddLine(pts[3], pts[4]);
        path.AddLine(pts[4], pts[5]);
    }

    // Rounds the top-right and bottom-left corners.
    private static void AddCrossDiagonalCorners(GraphicsPath path, RectangleF bounds, PointF[] pts, RectangleF arc, float radius)
    {
        pts[0] = new PointF(bounds.X, bounds.Y);
        pts[1] = new PointF(bounds.Right - radius, bounds.Y);
        pts[2] = new PointF(bounds.Right, radius + bounds.Y);
        pts[3] = new PointF(bounds.Right, bounds.Bottom);
        pts[4] = new PointF(radius + bounds.X, bounds.Bottom);
        pts[5] = new PointF(bounds.X, bounds.Bottom - radius);
        // The top-right arc keeps the Y of bounds.Location set by the caller, and only its X moves
        // to the right edge.
        path.AddLine(pts[0], pts[1]);
        arc.X = bounds.Right - (radius * 2f);
        path.AddArc(arc, 270f, 90f);
        path.AddLine(pts[2], pts[3]);
        path.AddLine(pts[3], pts[4]);
        arc.X = bounds.Left;
        arc.Y = bounds.Bottom - (radius * 2f);
        path.AddArc(arc, 90f, 90f);
        // This line returns to the sharp top-left corner, so the figure is already closed when
        // CreatePath calls CloseFigure.
        path.AddLine(pts[5], pts[0]);
    }
}
