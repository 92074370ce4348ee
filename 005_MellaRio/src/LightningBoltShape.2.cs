/*
 * Builds the closed outline of a lightning bolt as an eleven-point polygon scaled to the width and
 * height of the given bounds. The stored orientation code picks one of four vertex sets, which are
 * mirror images of one another. The finished path is returned to the caller.
 */
using System.Drawing;

internal partial class LightningBoltShape : ShapeBase2
{
  internal LightningBoltShape(RenderContext2 context, float x, float y, spr័ shape)
    : base(context, x, y, shape)
  {
  }

  internal override System.Drawing.Drawing2D.GraphicsPath CreateOutline(RectangleF bounds)
  {
    System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
    // The polygon is anchored at originalLeft and originalTop, not at bounds.X and bounds.Y; only
    // the size comes from bounds.
    float x = this.originalLeft;
    float y = this.originalTop;
    float width = bounds.Width;
    float height = bounds.Height;
    // Each of the eleven vertices is a fixed fraction of width and height, so the bolt scales with
    // the box but keeps its shape.
    PointF[] points = new PointF[11];
    // Codes 2 to 4 mirror code 1. Any other value leaves all eleven points at (0,0), and the
    // polygon collapses to the origin.
    switch (this.transform.tmy)
    {
      case 1:
        // Code 1 starts on the left edge, rises to the top, zigzags down to the bottom-right tip
        // at points[6] and returns up-left. For example, x=10, y=20, width 100 and height 200 put
        // points[0] at (10, 56) and points[6] at (110, 220).
        points[0] = new PointF(x, y + 0.18f * height);
        points[1] = new PointF(x + 0.4f * width, y);
        points[2] = new PointF(x + 0.6f * width, y + 0.28f * height);
        points[3] = new PointF(x + 0.51f * width, y + 0.32f * height);
        points[4] = new PointF(x + 0.77f * width, y + 0.56f * height);
        points[5] = new PointF(x + 0.7f * width, y + 0.6f * height);
        points[6] = new PointF(x + width, y + height);
        points[7] = new PointF(x + 0.47f * width, y + 0.7f * height);
        points[8] = new PointF(x + 0.59f * width, y + 0.65f * height);
        points[9] = new PointF(x + 0.24f * width, y + 0.46f * height);
        points[10] = new PointF(x + 0.35f * width, y + 0.4f * height);
        break;
      case 2:
        // This is code 1 flipped top to bottom, so the sharp tip moves to the top-right corner at
        // points[0].
        points[0] = new PointF(x + width, y);
        points[1] = new PointF(x + 0.7f * width, y + 0.4f * height);
        points[2] = new PointF(x + 0.77f * width, y + 0.44f * height);
        points[3] = new PointF(x + 0.51f * width, y + 0.68f * height);
        points[4] = new PointF(x + 0.6f * width, y + 0.72f * height);
        points[5] = new PointF(x + 0.4f * width, y + height);
        points[6] = new PointF(x, y + 0.82f * height);
        points[7] = new PointF(x + 0.35f * width, y + 0.6f * height);
        points[8] = new PointF(x + 0.24f * width, y + 0.54f * height);
        points[9] = new PointF(x + 0.59f * width, y + 0.35f * height);
        points[10] = new PointF(x + 0.47f * width, y + 0.3f * height);
        break;
      case 3:
        // This is code 2 flipped left to right, with the tip at the top-left corner.
        points[0] = new PointF(x, y);
        points[1] = new PointF(x + 0.3f * width, y + 0.4f * height);
        points[2] = new PointF(x + 0.23f * width, y + 0.44f * height);
        points[3] = new PointF(x + 0.49f * width, y + 0.68f * height);
        points[4] = new PointF(x + 0.4f * width, y + 0.72f * height);
        points[5] = new PointF(x + 0.6f * width, y + height);
        points[6] = new PointF(x + width, y + 0.82f * height);
        points[7] = new PointF(x + 0.65f * width, y + 0.6f * height);
        points[8] = new PointF(x + 0.76f * width, y + 0.54f * height);
        points[9] = new PointF(x + 0.41f * width, y + 0.35f * height);
        points[10] = new PointF(x + 0.53f * width, y + 0.3f * height);
        break;
      case 4:
        // This is code 1 flipped left to right, with the tip at the bottom-left corner at
        // points[6].
        points[0] = new PointF(x + width, y + 0.18f * height);
        points[1] = new PointF(x + 0.6f * width, y);
        points[2] = new PointF(x + 0.4f * width, y + 0.28f * height);
        points[3] = new PointF(x + 0.49f * width, y + 0.32f * height);
        points[4] = new PointF(x + 0.23f * width, y + 0.56f * height);
        points[5] = new PointF(x + 0.3f * width, y + 0.6f * height);
        points[6] = new PointF(x, y + height);
        points[7] = new PointF(x + 0.53f * width, y + 0.7f * height);
        points[8] = new PointF(x + 0.41f * width, y + 0.65f * height);
        points[9] = new PointF(x + 0.76f * width, y + 0.46f * height);
        points[10] = new PointF(x + 0.65f * width, y + 0.4f * height);
        break;
    }
    // AddPolygon links the last vertex back to the first, so the outline forms a closed ring.
    graphicsPath.AddPolygon(points);
    graphicsPath.CloseFigure();
    return graphicsPath;
  }
}
