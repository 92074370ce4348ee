/*
 * Builds the outline of a four-sided shape that fills its bounds, except that one corner is moved
 * along its vertical edge by a fifth of the height. The element's Direction chooses which corner,
 * and the result is returned as a closed GraphicsPath.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BevelPolygon : ShapeBase
{
    internal BevelPolygon(RenderContext context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {}

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] points = new PointF[4];

        // Direction 1 lowers the top-left corner, 2 raises the bottom-left, 3 raises the
        // bottom-right and 4 lowers the top-right. For bounds (0,0,100,50) and direction 1 the
        // points are (0,10), (100,0), (100,50), (0,50).
        int num = this.element.Direction;
        switch (num)
        {
            case 1:
                points[0] = new PointF(x, y + 0.2f * height);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x, y + height);
                break;
            case 2:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x, y + 0.8f * height);
                break;
            case 3:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + 0.8f * height);
                points[3] = new PointF(x, y + height);
                break;
            case 4:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y + 0.2f * bounds.Height);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x, y + height);
                break;
            // Any other direction leaves all four points at (0,0).
            default:
                break;
        }
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(points);
        return path;
    }
}
