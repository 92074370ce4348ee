/*
 * Outlines a jagged splash as a fixed polygon of 24 points, each placed as a fraction of the
 * bounds' width and height, so the shape stretches with the box.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SplashShape : ShapeRenderer3
{
  internal SplashShape(RenderContext2 context, float x, float y, ShapeStyle style)
    : base(context, x, y, style)
  {
  }

  internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
  {
    float x = bounds.X;
    float y = bounds.Y;
    float width = bounds.Width;
    float height = bounds.Height;
    // The points reach 0 and 1 on both axes (indexes 22 and 10 horizontally, 4 and 16 vertically),
    // so the outline touches all four edges; for a 100 by 50 box at the origin, index 4 lies at
    // (67.17, 0). Points near the edges alternate with points further inside, which forms the
    // spikes.
    PointF[] points = new PointF[24]
    {
      new PointF(x + 0.015f * width, y + 0.105f * height),
      new PointF(x + 0.3369f * width, y + 0.2916f * height),
      new PointF(x + 0.3841f * width, y + 0.105f * height),
      new PointF(x + 0.5f * width, y + 0.2682f * height),
      new PointF(x + 0.6717f * width, y + 0.0f * height),
      new PointF(x + 0.6545f * width, y + 0.2478f * height),
      new PointF(x + 0.8519f * width, y + 0.207f * height),
      new PointF(x + 0.7725f * width, y + 0.3382f * height),
      new PointF(x + 0.9742f * width, y + 0.3761f * height),
      new PointF(x + 0.8155f * width, y + 0.484f * height),
      new PointF(x + 1f * width, y + 0.6152f * height),
      new PointF(x + 0.779f * width, y + 0.6006f * height),
      new PointF(x + 0.8412f * width, y + 0.8367f * height),
      new PointF(x + 0.6502f * width, y + 0.6706f * height),
      new PointF(x + 0.6137f * width, y + 0.9155f * height),
      new PointF(x + 0.4871f * width, y + 0.691f * height),
      new PointF(x + 0.3927f * width, y + 1f * height),
      new PointF(x + 0.3562f * width, y + 0.7201f * height),
      new PointF(x + 0.221f * width, y + 0.8192f * height),
      new PointF(x + 0.2618f * width, y + 0.6443f * height),
      new PointF(x + 0.0064f * width, y + 0.6764f * height),
      new PointF(x + 0.1695f * width, y + 0.5481f * height),
      new PointF(x + 0f * width, y + 0.3994f * height),
      new PointF(x + 0.2124f * width, y + 0.3557f * height)
    };
    GraphicsPath graphicsPath = new GraphicsPath();
    // AddPolygon closes the figure, joining the last point back to the first.
    graphicsPath.AddPolygon(points);
    return graphicsPath;
  }
}
