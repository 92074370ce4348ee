/*
 * Builds a closed triangle path with its base along the top edge of the bounds and its apex at the
 * bottom centre; bounds (0,0,100,60) give the points (0,0), (100,0), (50,60).
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShape3 : ShapeBase
{
    internal TriangleShape3(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {}

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        PointF[] points = new PointF[3];
        points[0] = new PointF(x, y);
        points[1] = new PointF(x + width, y);
        points[2] = new PointF(x + width / 2f, y + height);
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(points);
        return path;
    }
}
