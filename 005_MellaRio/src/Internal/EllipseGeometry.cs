/*
 * Returns an ellipse path inscribed in the given rectangle, the outline used for this start shape.
 */
using System.Drawing.Drawing2D;

namespace Internal
{
  //动作形状：开始
  internal class EllipseGeometry : ShapeBase2
  {
    internal EllipseGeometry(RenderContext owner, float left, float top, ShapeStyle2 Hyper) :
      base(owner, left, top, Hyper)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF rect)
    {
      //转换动作形状的路径
      GraphicsPath path = new GraphicsPath();
      //圆形作为绘制动作形状的开始
      path.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
      // A new path is built on every call.
      return path;
    }
  }
}
