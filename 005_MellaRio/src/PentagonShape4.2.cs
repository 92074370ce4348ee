/*
 * Builds a closed five-point polygon path that fills the given rectangle. ShapeHost.aurq picks its
 * orientation: one layout has its point at top centre and the other has it at bottom centre.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagonShape4 : ShapeBase
{
    internal PentagonShape4(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        PointF[] points = new PointF[5];
        // Values 2 and 3 put the point at the top, with the shoulders 20% of the height down.
        // Values 1 and 4 flip it, with the point at the bottom and the shoulders 80% down.
        switch (ShapeHost.aurq)
        {
            case 2:
            case 3:
                {
                    // For a rectangle at (0,0) sized 100 by 50, this yields (0,10), (50,0),
                    // (100,10), (100,50) and (0,50).
                    points[0] = new PointF(x, y + A_0.Height * 0.2f);
                    points[1] = new PointF(x + width * 0.5f, y);
                    points[2] = new PointF(x + width, y + 0.2f * height);
                    points[3] = new PointF(x + width, y + height);
                    points[4] = new PointF(x, y + height);
                    break;
                }
            case 1:
            case 4:
                {
                    points[0] = new PointF(x, y);
                    points[1] = new PointF(x + width, y);
                    points[2] = new PointF(x + width, y + 0.8f * height);
                    points[3] = new PointF(x + 0.5f * width, y + height);
                    points[4] = new PointF(x, y + 0.8f * height);
                    break;
                }
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
