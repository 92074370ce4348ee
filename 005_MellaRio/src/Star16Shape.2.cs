/*
 * Builds a sixteen-point star path fitted to the bounds. Its outer tips lie on the bounding
 * ellipse, and its inner points lie on a smaller ellipse whose size comes from the first
 * adjustment value or a default.
 */
using System.Drawing;

internal class Star16Shape : ShapeRenderer6
{
  internal Star16Shape(RenderContext2 context, float x, float y, ShapeStyle style)
    : base(context, x, y, style)
  {
  }

  internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
  {
    float x = bounds.X;
    float y = bounds.Y;
    float width1 = bounds.Width;
    float height = bounds.Height;
    float y1;
    // y1 is the inner vertical radius: half the height scaled by 1 − adjustment/10800, or by
    // 0.7708333 when there is no adjustment. For example, height 200 and value 2700 give y1 = 75.
    if (this.Shape.ᜮ.ᜀ.Count > 0)
      y1 = height / 2f * (1f - System.Convert.ToSingle(((PathCommand2) this.Shape.ᜮ.ᜀ[0]).ᜁ()) / 10800f);
    else
      y1 = height / 2f * 0.7708333f;
    float height2 = bounds.Height / 2f - y1;
    // height1 works out to 2·y1, and width2 scales it by width/height so the inner points keep the
    // box's aspect ratio. With width 100, width2 = 75.
    float height1 = height - 2f * height2;
    float width2 = height1 * width1 / height;
    System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
    PointF[] points = new PointF[3];
    // Each pass adds a line from one outer tip to the inner point offset by 11.25, then on to the
    // next tip, so sixteen passes visit all tips.
    for (int index = 0; index < 16; ++index)
    {
      // Each coordinate is cast to int, which truncates toward zero before it is stored as a
      // float.
      points[0] = new PointF(
        (float) (int) (x + width1 / 2f + System.Math.Cos(AngleMath2.ᜁ(index * 22.5)) * width1 / 2.0),
        (float) (int) (y + height / 2f + -System.Math.Sin(AngleMath2.ᜁ(index * 22.5)) * height / 2.0));
      points[2] = new PointF(
        (float) (int) (x + width1 / 2f + System.Math.Cos(AngleMath2.ᜁ((index + 1) * 22.5)) * width1 / 2.0),
        (float) (int) (y + height / 2f + -System.Math.Sin(AngleMath2.ᜁ((index + 1) * 22.5)) * height / 2.0));
      points[1] = new PointF(
        (float) (int) (x + width1 / 2f + System.Math.Cos(AngleMath2.ᜁ(11.25 + index * 22.5)) * width2 / 2.0),
        (float) (int) (y + height / 2f + -System.Math.Sin(AngleMath2.ᜁ(11.25 + index * 22.5)) * height1 / 2.0));
      graphicsPath.AddLine(points[0], points[1]);
      graphicsPath.AddLine(points[1], points[2]);
    }
    return graphicsPath;
  }
}
