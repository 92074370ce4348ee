/*
 * Returns a five-sided polygon filling the bounds. The point sits at the bottom center for
 * AppState.appj 1 or 4, and at the top center for 2 or 3.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagonUpShape : ShapeBase {
    internal PentagonUpShape(RenderContext3 context, float left, float top, ShapeStyle style)
      : base(context, left, top, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        // Unlike ArrowShape, this shape takes its coordinates from bounds.X and bounds.Y directly.
        var x = bounds.X;
        var y = bounds.Y;
        var width = bounds.Width;
        var height = bounds.Height;
        var points = new PointF[5];
        switch (AppState.appj)
        {
            case 1:
            case 4:
                // For a 100 by 50 box at the origin this gives (0,0), (100,0), (100,40), (50,50)
                // and (0,40): the sides reach 80% of the height.
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width, y + 0.8f * height);
                points[3] = new PointF(x + 0.5f * width, y + height);
                points[4] = new PointF(x, y + 0.8f * height);
                break;
            case 2:
            case 3:
                // The mirror of the case above: the sides start at 20% of the height and rise to a
                // peak at the middle of the top edge.
                points[0] = new PointF(x, y + bounds.Height * 0.2f);
                points[1] = new PointF(x + width * 0.5f, y);
                points[2] = new PointF(x + width, y + 0.2f * height);
                points[3] = new PointF(x + width, y + height);
                points[4] = new PointF(x, y + height);
                break;
        }
        var path = new GraphicsPath();
        path.AddPolygon(points);
        return path;
    }
}
