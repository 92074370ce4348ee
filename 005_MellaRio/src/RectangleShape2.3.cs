using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleShape2 : ShapeBase
{
    internal RectangleShape2(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        PointF[] points = new PointF[4];
        // The vertex order is top-left, top-right, bottom-right, bottom-left. The edges
        // therefore trace the rectangle outline without crossing.
        // Keep the indices at [2] and [3] in this order to keep that shape.
        points[0] = new PointF(x, y);
        points[1] = new PointF(x + width, y);
        points[2] = new PointF(x + width, y + height);
        points[3] = new PointF(x, y + height);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
