/*
 * Builds a rectangle outline whose corners are rounded in diagonal pairs. Two values from
 * Layout2.Segments.Values2, each a part of 100000 of the shorter side, give the radius for each
 * pair; with no values the first is 16 percent and the second is 0. The main method picks a helper
 * by which radii are nonzero and by Layout2.CornerRadius, where 1 or 3 and 2 or 4 swap the pairs.
 * Each helper appends segments to the same open figure, which CloseFigure then closes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetCornerShape : ShapeBase
{
    internal PresetCornerShape(RenderContext context, float width, float height, ShapeStyle style)
        : base(context, width, height, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float size = Math.Min(bounds.Width, bounds.Height);
        float firstRadius;
        float secondRadius;

        if (Layout2.Segments == null || Layout2.Segments.Values2.Count <= 0)
        {
            firstRadius = size * 0.16f;
            secondRadius = 0f;
        }
        else
        {
            // Example: with 200 by 100 bounds and a value of 25000, size is 100 and the radius is
            // 25, so each arc is drawn in a 50 by 50 box.
            firstRadius = size * Convert.ToSingle(Layout2.Segments.Values2[0]) / 100000f;
            secondRadius = Layout2.Segments.Values2.Count > 1 ? size * Convert.ToSingle(Layout2.Segments.Values2[1]) / 100000f : 0f;
        }

        // With no rounding the shape is just the bounds rectangle.
        if (firstRadius <= 0f && secondRadius == 0f)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }

        int corners = Layout2.CornerRadius;
        // With both radii set, all four corners are rounded, and the corner value decides which
        // radius the top-left and bottom-right pair gets.
        if (firstRadius != 0f && secondRadius != 0f)
        {
            switch (corners)
            {
                case 1:
                case 3:
                    AddCornerArcs(path, bounds, firstRadius, secondRadius);
                    break;
                case 2:
                case 4:
                    AddCornerArcs(path, bounds, secondRadius, firstRadius);
                    break;
            }
        }
        else if (firstRadius != 0f)
        {
            // With only one radius set, just one diagonal pair is rounded; for the same corner
            // value, this case picks the opposite pair from the secondRadius-only case below.
            switch (corners)
            {
                case 1:
                case 3:
                    AddMainDiagonalCorners(path, bounds, firstRadius);
                    break;
                case 2:
                case 4:
                    AddCrossDiagonalCorners(path, bounds, firstRadius);
                    break;
            }
        }
        else if (secondRadius != 0f)
        {
            switch (corners)
            {
                case 1:
                case 3:
                    AddCrossDiagonalCorners(path, bounds, secondRadius);
                    break;
                case 2:
                case 4:
                    AddMainDiagonalCorners(path, bounds, secondRadius);
                    break;
            }
        }

        path.CloseFigure();
        return path;
    }

    // Rounds all four corners: top-left and bottom-right with mainRadius,
    // top-right and bottom-left with crossRadius.
    private static void AddCornerArcs(GraphicsPath path, RectangleF bounds, float mainRadius, float crossRadius)
    {
        RectangleF mainArc = new RectangleF(bounds.Location, new SizeF(mainRadius * 2f, mainRadius * 2f));
        RectangleF crossArc = new RectangleF(bounds.Location, new SizeF(crossRadius * 2f, crossRadius * 2f));

        // GDI+ measures angles clockwise from the positive x-axis with y pointing down, so 180 to
        // 270 traces the top-left corner. Each later arc in the same figure is joined to the
        // previous one by a straight edge, so no AddLine calls are needed.
        path.AddArc(mainArc, 180f, 90f);
        crossArc.X = bounds.Right - crossRadius * 2f;
        path.AddArc(crossArc, 270f, 90f);
        mainArc.X = bounds.Right - mainRadius * 2f;
        mainArc.Y = bounds.Bottom - mainRadius * 2f;
        path.AddArc(mainArc, 0f, 90f);
        crossArc.X = bounds.Left;
        crossArc.Y = bounds.Bottom - crossRadius * 2f;
        path.AddArc(crossArc, 90f, 90f);
    }

    // Rounds the top-left and bottom-right corners; the other two stay square.
    private static void AddMainDiagonalCorners(GraphicsPath path, RectangleF bounds, float radius)
    {
        RectangleF arc = new RectangleF(bounds.Location, new SizeF(radius * 2f, radius * 2f));
        PointF[] points = new PointF[6];
        points[0] = new PointF(radius + bounds.X, bounds.Y);
        points[1] = new PointF(bounds.Right, bounds.Y);
        points[2] = new PointF(bounds.Right, bounds.Bottom - radius);
        points[3] = new PointF(bounds.Right - radius, bounds.Bottom);
        points[4] = new PointF(bounds.X, bounds.Bottom);
        points[5] = new PointF(bounds.X, radius + bounds.Y);

        // The arc ends at points[0], so the top edge continues from where the rounded corner
        // stops. points[5] is where the arc began, which leaves the last left-edge gap for
        // CloseFigure.
        path.AddArc(arc, 180f, 90f);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        arc.X = bounds.Right - radius * 2f;
        arc.Y = bounds.Bottom - radius * 2f;
        path.AddArc(arc, 0f, 90f);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
    }

    // Rounds the top-right and bottom-left corners; the other two stay square.
    private static void AddCrossDiagonalCorners(GraphicsPath path, RectangleF bounds, float radius)
    {
        RectangleF arc = new RectangleF(bounds.Location, new SizeF(radius * 2f, radius * 2f));
        PointF[] points = new PointF[6];
        points[0] = new PointF(bounds.X, bounds.Y);
        points[1] = new PointF(bounds.Right - radius, bounds.Y);
        points[2] = new PointF(bounds.Right, radius + bounds.Y);
        points[3] = new PointF(bounds.Right, bounds.Bottom);
        points[4] = new PointF(radius + bounds.X, bounds.Bottom);
        points[5] = new PointF(bounds.X, bounds.Bottom - radius);

        path.AddLine(points[0], points[1]);
        arc.X = bounds.Right - radius * 2f;
        path.AddArc(arc, 270f, 90f);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        arc.X = bounds.Left;
        arc.Y = bounds.Bottom - radius * 2f;
        path.AddArc(arc, 90f, 90f);
        // The final line back to points[0] closes the outline explicitly, ending on the square
        // top-left corner.
        path.AddLine(points[5], points[0]);
    }
}
