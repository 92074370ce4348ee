/*
 * Builds a closed four-sided path for a wave-style shape inside the given bounds. One edge is a
 * cubic Bezier curve and the other three are straight lines. The value of ᜅ.tmt picks which edge
 * curves and in which direction: cases 2 and 3 curve the top edge, and cases 1 and 4 curve the
 * bottom edge.
 */
using System.Drawing.Drawing2D;

internal class WaveShape : ShapeBase
{
  internal WaveShape(ShapeContext context, float width, float height, spr៌ format)
    : base(context, width, height, format)
  {
  }

  internal override GraphicsPath BuildPath(System.Drawing.RectangleF bounds)
  {
    GraphicsPath graphicsPath = new GraphicsPath();
    System.Drawing.PointF[] points = new System.Drawing.PointF[4];
    // A value other than 1 to 4 adds no segments, so CloseFigure runs on an empty path.
    switch (ᜅ.tmt)
    {
      // For bounds (0,0,100,50) the top edge runs from (0,10) to (100,3.5), with control points
      // (50,10) and then (50,-6.5). The second control point lies above the bounds.
      case 3:
        points[0] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height * 0.2f);
        points[1] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.07f);
        points[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
        points[3] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
        System.Drawing.PointF point1_1 = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
        System.Drawing.PointF point2_1 = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
        graphicsPath.AddBezier(points[0], point2_1, point1_1, points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[0]);
        break;
      // Mirror of case 3: the left end sits higher at (0,3.5), the right end is at (100,10), and
      // the control points are passed in the opposite order, with (50,-6.5) first.
      case 2:
        points[0] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height * 0.07f);
        points[1] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.2f);
        points[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
        points[3] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
        System.Drawing.PointF point_1_1 = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
        System.Drawing.PointF point_2_1 = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
        graphicsPath.AddBezier(points[0], point_1_1, point_2_1, points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[0]);
        break;
      // Here the top edge is straight and the bottom curves. For the same 100 by 50 bounds, it
      // runs from (100,46.5) through the controls (50,56.5) and (50,40) to (0,40).
      case 4:
        points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
        points[1] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
        points[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + 0.93f * bounds.Height);
        points[3] = new System.Drawing.PointF(bounds.X, bounds.Y + 0.8f * bounds.Height);
        System.Drawing.PointF point1_2 = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
        System.Drawing.PointF point2_2 = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddBezier(points[2], point1_2, point2_2, points[3]);
        graphicsPath.AddLine(points[3], points[0]);
        break;
      // Mirror of case 4: the curve runs from (100,40) through the controls (50,40) and (50,56.5)
      // to (0,46.5).
      case 1:
        points[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
        points[1] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
        points[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + 0.8f * bounds.Height);
        points[3] = new System.Drawing.PointF(bounds.X, bounds.Y + 0.93f * bounds.Height);
        System.Drawing.PointF point_1_2 = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
        System.Drawing.PointF point_2_2 = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddBezier(points[2], point_2_2, point_1_2, points[3]);
        graphicsPath.AddLine(points[3], points[0]);
        break;
    }
    // Each case already adds a closing line back to points[0]; CloseFigure then ends the figure.
    graphicsPath.CloseFigure();
    return graphicsPath;
  }
}
