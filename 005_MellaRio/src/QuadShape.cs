/*
 * Builds the outline path of a four-sided shape that fills the given bounds. One corner is moved
 * 20% of the height along its vertical edge, so that side ends up shorter. Points are listed
 * top-left, top-right, bottom-right, bottom-left and then closed as a polygon.
 */
using System.Drawing;

internal class QuadShape : ShapeRenderer3
{
  internal QuadShape(RenderContext2 context, float originLeft, float originTop, ShapeStyle shape) : 
    base(context, originLeft, originTop, shape)
  {
  }

  internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
  {
    float x = bounds.X;
    float y1 = bounds.Y;
    float width = bounds.Width;
    float y2 = bounds.Height;
    System.Drawing.PointF[] points = new System.Drawing.PointF[4];
    // ausl chooses the moved corner: 1 lowers top-left, 2 raises bottom-left, 3 raises
    // bottom-right and 4 lowers top-right. With bounds at Y 0 and height 50, the moved corner
    // lands at Y 10 or Y 40.
    switch (this.Shape.ausl)
    {
      case 1:
        points[0] = new System.Drawing.PointF(x, y1 + 0.2f * y2);
        points[1] = new System.Drawing.PointF(x + width, y1);
        points[2] = new System.Drawing.PointF(x + width, y1 + y2);
        points[3] = new System.Drawing.PointF(x, y1 + y2);
        break;
      case 2:
        points[0] = new System.Drawing.PointF(x, y1);
        points[1] = new System.Drawing.PointF(x + width, y1);
        points[2] = new System.Drawing.PointF(x + width, y1 + y2);
        points[3] = new System.Drawing.PointF(x, y1 + 0.8f * y2);
        break;
      case 3:
        points[0] = new System.Drawing.PointF(x, y1);
        points[1] = new System.Drawing.PointF(x + width, y1);
        points[2] = new System.Drawing.PointF(x + width, y1 + 0.8f * y2);
        points[3] = new System.Drawing.PointF(x, y1 + y2);
        break;
      case 4:
        points[0] = new System.Drawing.PointF(x, y1);
        points[1] = new System.Drawing.PointF(x + width, y1 + 0.2f * bounds.Height);
        points[2] = new System.Drawing.PointF(x + width, y1 + y2);
        points[3] = new System.Drawing.PointF(x, y1 + y2);
        break;
    }
    System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
    graphicsPath.AddPolygon(points);
    return graphicsPath;
  }
}
