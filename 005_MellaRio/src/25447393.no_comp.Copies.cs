// TriangleShape, moved unchanged out of 25447393.no_comp.cs: another version of the TriangleShape built from its own file (listed in Copies.props).
using System;
using System.Drawing;

internal class TriangleShape : ShapeBase
{
internal TriangleShape(RenderContext context, float width, float height, ShapeStyle2 style) : base(context, width, height, style)
{
}
internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
{
  float num0 = bounds.X;
  float num1 = bounds.Y;
  float width = bounds.Width;
  float height = bounds.Height;
  float num = 0f;
  if (ShapeModel.Adjustments != null)
{    if (ShapeModel.Adjustments.Values.Count > 0)
    {      if (width > height)
      {        num = Math.Min(width, height) * System.Convert.ToSingle(ShapeModel.Adjustments.Values[0]) / 100000f;
      }
      else
      {        num = Math.Max(width, height) * System.Convert.ToSingle(ShapeModel.Adjustments.Values[0]) / 100000f;
      }
    }
    else
    {      if (width > height)
      {        num = Math.Min(width, height) * 28868f / 100000f;
      }
      else
      {        num = Math.Max(width, height) * 28868f / 100000f;
      }
    }
}
  else
{    if (width > height)
    {      num = Math.Min(width, height) * 28868f / 100000f;
    }
    else
    {      num = Math.Max(width, height) * 28868f / 100000f;
    }
}

  width = (float)(width / Math.Cos(AngleHelper.ToRadians(30d)));
  float inset = height / 2f - num;
  float innerHeight = height - 2f * inset;
  float innerWidth = innerHeight * width / height;
  num0 = (float)(num0 - width * (1d - Math.Cos(AngleHelper.ToRadians(30d))) / 2d);
  System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
  System.Drawing.PointF[] points = new System.Drawing.PointF[3];
  for (int i = 0; i < 6; i++)
  {
    double startAngle = AngleHelper.ToRadians(-30 + i * 60);
    double endAngle = AngleHelper.ToRadians(-30 + (i + 1) * 60);
    double middleAngle = AngleHelper.ToRadians(i * 60);
    points[0] = new System.Drawing.PointF((float)(int)(num0 + width / 2f + Math.Cos(startAngle) * width / 2d), (float)(int)(num1 + height / 2f + -Math.Sin(startAngle) * height / 2d));
    points[2] = new System.Drawing.PointF((float)(int)(num0 + width / 2f + Math.Cos(endAngle) * width / 2d), (float)(int)(num1 + height / 2f + -Math.Sin(endAngle) * height / 2d));
    points[1] = new System.Drawing.PointF((float)(int)(num0 + width / 2f + Math.Cos(middleAngle) * innerWidth / 2d), (float)(int)(num1 + height / 2f + -Math.Sin(middleAngle) * innerHeight / 2d));
    path.AddLine(points[0], points[1]);
    path.AddLine(points[1], points[2]);
  }
  return path;
}
}
