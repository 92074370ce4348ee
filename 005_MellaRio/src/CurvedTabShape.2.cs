/*
 * Builds a closed outline for a box with one edge replaced by a cubic Bezier curve, and gum.appj
 * chooses the variant: 1 and 4 curve the bottom edge, 2 and 3 the top, and each pair mirror each
 * other left to right. Every point is bounds.X or bounds.Y plus a fraction of the width or height,
 * so the outline scales with the box.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CurvedTabShape : ShapeBase
{
    internal CurvedTabShape(RenderContext3 context, float left, float top, ShapeStyle style)
     : base(context, left, top, style)
    { }

    /// <summary>
    /// Returns a new path on each call; a gum.appj outside 1 to 4 adds no segments.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[4];
        PointF outerControl;
        PointF innerControl;
        int kind = gum.appj;

        switch (kind)
        {
            case 1:
                points[0] = new PointF(bounds.X, bounds.Y);
                points[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
                points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + 0.8f * bounds.Height);
                points[3] = new PointF(bounds.X, bounds.Y + 0.93f * bounds.Height);

                // The outer control lies below the box at 1.13 of the height, yet the curve stays
                // inside: for a height of 50 it runs from 40 to 46.5 and bottoms out near 49.7.
                outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
                innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                // The inner control comes first, so the curve leaves the right side flat and sags
                // toward the left.
                path.AddBezier(points[2], innerControl, outerControl, points[3]);
                path.AddLine(points[3], points[0]);
                break;
            case 2:
                points[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.07f);
                points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.2f);
                points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);

                // The outer control sits above the box at -0.13 of the height, but for a height of
                // 50 the curve from 3.5 to 10 comes no closer to the top than about 0.3.
                outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
                innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
                path.AddBezier(points[0], outerControl, innerControl, points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                path.AddLine(points[3], points[0]);
                break;
            case 3:
                points[0] = new PointF(bounds.X, bounds.Y + bounds.Height * 0.2f);
                points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.07f);
                points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);

                outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
                innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
                // Mirrors case 2: the inner control comes first, so the bulge lies beside the
                // higher right-hand end.
                path.AddBezier(points[0], innerControl, outerControl, points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                path.AddLine(points[3], points[0]);
                break;
            case 4:
                points[0] = new PointF(bounds.X, bounds.Y);
                points[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
                points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + 0.93f * bounds.Height);
                points[3] = new PointF(bounds.X, bounds.Y + 0.8f * bounds.Height);

                outerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
                innerControl = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddBezier(points[2], outerControl, innerControl, points[3]);
                path.AddLine(points[3], points[0]);
                break;
        }

        // The last AddLine already returns to the start; closing marks the figure as one closed
        // shape.
        path.CloseFigure();
        return path;
    }
}
