/*
 * Builds a closed triangle path with its top edge spanning the full width of the bounds and its
 * apex at the middle of the bottom edge.
 */
using System.Drawing;

internal class TriangleShape3 : ShapeRenderer3
{
  internal TriangleShape3(RenderContext2 context, float originLeft, float originTop, ShapeStyle shape) : 
    base(context, originLeft, originTop, shape)
  {
  }

  internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(
    RectangleF bounds)
  {
    float x = bounds.X;
    float y1 = bounds.Y;
    float width = bounds.Width;
    float y2 = bounds.Height;
    System.Drawing.PointF[] points = new System.Drawing.PointF[3];
    points[0] = new System.Drawing.PointF(x, y1);
    points[1] = new System.Drawing.PointF(x + width, y1);
    // For bounds at 0,0 that are 40 wide and 30 high, the points are (0,0), (40,0) and (20,30).
    points[2] = new System.Drawing.PointF(x + width / 2f, y1 + y2);
    System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
    graphicsPath.AddPolygon(points);
    return graphicsPath;
  }
}
