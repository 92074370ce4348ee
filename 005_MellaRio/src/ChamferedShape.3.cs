/*
 * Builds a closed four-point polygon from a bounding rectangle, with one corner chosen by
 * GaugeMetrics.atmb moved in by a fifth of the height, and returns it as a GraphicsPath.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChamferedShape : ShapeBase2
{
    internal ChamferedShape(RenderContext context, float x, float y, ShapeStyle2 style) : base(context, x, y, style)
    {
    }

    /// <summary>
    /// Points run top-left, top-right, bottom-right, bottom-left; an atmb value outside 1 to 4
    /// leaves all four at (0, 0).
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] points = new PointF[4];
        switch (this.GaugeMetrics.atmb)
        {
            // With bounds (10, 10, 100, 50), case 4 lowers the top-right corner to y 20, so the
            // top edge slopes down to the right.
            case 4:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y + 0.2f * bounds.Height);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x, y + height);
                break;

            case 1:
                points[0] = new PointF(x, y + 0.2f * height);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x, y + height);
                break;

            // Cases 3 and 2 raise a bottom corner to 80 percent of the height instead, the right
            // one and the left one respectively.
            case 3:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + 0.8f * height);
                points[3] = new PointF(x, y + height);
                break;

            case 2:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x, y + 0.8f * height);
                break;
        }
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(points);
        return path;
    }
}
