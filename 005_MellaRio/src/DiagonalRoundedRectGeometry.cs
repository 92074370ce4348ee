/*
 * Builds the outline of a rectangle whose corners are rounded in diagonal pairs, with radius1 on
 * one diagonal and radius2 on the other. Both radii are fractions of the shorter side of bounds,
 * taken from ShapeState.asvn.aksh or from defaults. ShapeState.asva chooses which diagonal gets
 * which radius. A zero radius leaves its diagonal's corners square, and when neither radius is
 * positive the path is the plain rectangle.
 */
using System;
using System.Linq;

internal class DiagonalRoundedRectGeometry : ShapeBase2
{
    internal DiagonalRoundedRectGeometry(RenderContext context, float x, float y, ShapeStyle style)
      : base(context, x, y, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(
      System.Drawing.RectangleF bounds)
    {
        float radius1 = 0.0f;
        float radius2 = 0.0f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[6];
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        // With no adjust values radius1 is 16% of the shorter side and radius2 is zero; otherwise
        // aksh[0] and, if present, aksh[1] are read in 1/100000 units.
        if (ShapeState.asvn == null || ShapeState.asvn.aksh.Count <= 0)
        {
            radius1 = Math.Min(bounds.Width, bounds.Height) * 0.16f;
            radius2 = 0.0f;
        }
        else
        {
            radius1 = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeState.asvn.aksh[0]) / 100000f;
            radius2 = ShapeState.asvn.aksh.Count > 1 ? Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeState.asvn.aksh[1]) / 100000f : 0.0f;
        }

        // Nothing to round, so the plain bounds rectangle is returned as one closed figure.
        if (radius1 <= 0.0f && radius2 == 0.0f)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }

        // Both arc squares start at the top-left corner with side 2r; each branch moves them by
        // changing X and Y before every AddArc, so the order of these assignments decides which
        // corner each arc lands on.
        System.Drawing.RectangleF arc1 = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(radius1 * 2f, radius1 * 2f));
        System.Drawing.RectangleF arc2 = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(radius2 * 2f, radius2 * 2f));
        // GraphicsPath joins each new arc to the end of the previous segment with a straight line,
        // so four arcs alone give the whole outline.
        if (radius1 != 0.0f && radius2 != 0.0f)
        {
            switch (ShapeState.asva)
            {
                // radius1 rounds the top-left and bottom-right corners, and radius2 rounds the
                // top-right and bottom-left corners.
                case 1:
                case 3:
                    path.AddArc(arc1, 180f, 90f);
                    arc2.X = bounds.Right - radius2 * 2f;
                    path.AddArc(arc2, 270f, 90f);
                    arc1.X = bounds.Right - radius1 * 2f;
                    arc1.Y = bounds.Bottom - radius1 * 2f;
                    path.AddArc(arc1, 0.0f, 90f);
                    arc2.X = bounds.Left;
                    arc2.Y = bounds.Bottom - radius2 * 2f;
                    path.AddArc(arc2, 90f, 90f);
                    break;

                case 2:
                // Swapped diagonals: radius2 rounds top-left and bottom-right, and radius1 rounds
                // top-right and bottom-left.
                case 4:
                    path.AddArc(arc2, 180f, 90f);
                    arc1.X = bounds.Right - radius1 * 2f;
                    path.AddArc(arc1, 270f, 90f);
                    arc2.X = bounds.Right - radius2 * 2f;
                    arc2.Y = bounds.Bottom - radius2 * 2f;
                    path.AddArc(arc2, 0.0f, 90f);
                    arc1.X = bounds.Left;
                    arc1.Y = bounds.Bottom - radius1 * 2f;
                    path.AddArc(arc1, 90f, 90f);
                    break;
            }
        }
        else if (radius1 != 0.0f)
        {
            // Only radius1 is non-zero, so two diagonal corners are rounded and the other two stay
            // square corners reached by straight lines.
            switch (ShapeState.asva)
            {
                case 1:
                case 3:
                    // Example with bounds (0, 0, 200, 100) and the defaults, which give radius1 =
                    // 16. The arc starts in square (0, 0, 32, 32) and runs to (16, 0), then lines
                    // go to (200, 0) and (200, 84). The square moves to (168, 68) for the
                    // bottom-right arc ending at (184, 100), then lines go to (0, 100) and (0,
                    // 16).
                    points[0] = new System.Drawing.PointF(radius1 + bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - radius1);
                    points[3] = new System.Drawing.PointF(bounds.Right - radius1, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
                    points[5] = new System.Drawing.PointF(bounds.X, radius1 + bounds.Y);
                    path.AddArc(arc1, 180f, 90f);
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);
                    arc1.X = bounds.Right - radius1 * 2f;
                    arc1.Y = bounds.Bottom - radius1 * 2f;
                    path.AddArc(arc1, 0.0f, 90f);
                    path.AddLine(points[3], points[4]);
                    path.AddLine(points[4], points[5]);
                    break;

                case 2:
                case 4:
                    // Top-left and bottom-right stay square; the final line back to points[0]
                    // closes the outline explicitly.
                    points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right - radius1, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, radius1 + bounds.Y);
                    points[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(radius1 + bounds.X, bounds.Bottom);
                    points[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - radius1);
                    path.AddLine(points[0], points[1]);
                    arc1.X = bounds.Right - radius1 * 2f;
                    path.AddArc(arc1, 270f, 90f);
                    path.AddLine(points[2], points[3]);
                    path.AddLine(points[3], points[4]);
                    arc1.X = bounds.Left;
                    arc1.Y = bounds.Bottom - radius1 * 2f;
                    path.AddArc(arc1, 90f, 90f);
                    path.AddLine(points[5], points[0]);
                    break;
            }
        }
        else if (radius2 != 0.0f)
        {
            // Only radius2 is non-zero; its corners follow the same diagonal mapping as in the
            // two-radius case.
            switch (ShapeState.asva)
            {
                case 1:
                case 3:
                    points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right - radius2, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, radius2 + bounds.Y);
                    points[3] = new System.Drawing.PointF(bounds.Right, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(radius2 + bounds.X, bounds.Bottom);
                    points[5] = new System.Drawing.PointF(bounds.X, bounds.Bottom - radius2);
                    path.AddLine(points[0], points[1]);
                    arc2.X = bounds.Right - radius2 * 2f;
                    path.AddArc(arc2, 270f, 90f);
                    path.AddLine(points[2], points[3]);
                    path.AddLine(points[3], points[4]);
                    arc2.X = bounds.Left;
                    arc2.Y = bounds.Bottom - radius2 * 2f;
                    path.AddArc(arc2, 90f, 90f);
                    path.AddLine(points[5], points[0]);
                    break;

                case 2:
                case 4:
                    points[0] = new System.Drawing.PointF(radius2 + bounds.X, bounds.Y);
                    points[1] = new System.Drawing.PointF(bounds.Right, bounds.Y);
                    points[2] = new System.Drawing.PointF(bounds.Right, bounds.Bottom - radius2);
                    points[3] = new System.Drawing.PointF(bounds.Right - radius2, bounds.Bottom);
                    points[4] = new System.Drawing.PointF(bounds.X, bounds.Bottom);
                    points[5] = new System.Drawing.PointF(bounds.X, radius2 + bounds.Y);
                    path.AddArc(arc2, 180f, 90f);
                    path.AddLine(points[0], points[1]);
                    path.AddLine(points[1], points[2]);
                    arc2.X = bounds.Right - radius2 * 2f;
                    arc2.Y = bounds.Bottom - radius2 * 2f;
                    path.AddArc(arc2, 0.0f, 90f);
                    path.AddLine(points[3], points[4]);
                    path.AddLine(points[4], points[5]);
                    break;
            }
        }

        // For asva values outside 1 to 4, no segments are added in the branches above, so the
        // returned path is empty.
        path.CloseFigure();
        return path;
    }
}
