/*
 * Turns the shape's bounding rectangle into a closed eight-point arrow with a notched tail. Head
 * width and shaft height come from the host's adjustment values in ShapeHost.atkf.afrr, or from
 * fixed fractions when none apply, and ShapeHost.atjt puts the tip on the right edge (1 or 2) or
 * the left (3 or 4).
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Internal
{
  //动作形状：箭头
  internal class BevelGeometry : ShapeBase2
  {
    internal BevelGeometry(RenderContext owner, float left, float top, ShapeStyle2 Hyper) :
      base(owner, left, top, Hyper)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF rect)
    {
      //转换动作形状的路径
      float arrowThickness, arrowHeadSize, arrowWidth, arrowHeight;

      //动作形状的矩形位置，位置是左上角
      float shapeLeft = rect.X;
      float shapeTop = rect.Y;

      //动作形状的矩形宽度
      float shapeWidth = rect.Width;
      float shapeHeight = rect.Height;

      //动作形状中的控制点（调整点）
      arrowWidth = 0;
      arrowHeight = 0;

      // Two values set both head width and shaft height; one value sets only the side chosen by
      // its xdo() result, leaving the other at its default fraction; any other count uses both
      // defaults.
      if ((ShapeHost.atkf.afrr.Count != 2))
      {
        if (ShapeHost.atkf.afrr.Count == 1)
        {
          //动作形状中只有一个控制点的形状，是以该控制点定义的直矩行形内中绘制出形状
          if (((AdjustValue2)ShapeHost.atkf.afrr[0]).xdo() == 327)
          {
            // For example, xdn() of 16200 gives (21600 - 16200) / 21600 = 0.25, so the head takes
            // a quarter of the width.
            arrowWidth = shapeWidth * (System.Convert.ToSingle((21600 - ((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn())) / 21600f);
            arrowHeight = shapeHeight * 0.46666667f;
          }
          else
          {
            arrowWidth = shapeWidth * 0.23333333f;
            // For example, xdn() of 5400 gives (10800 - 5400) / 10800 = 0.5, a shaft half the
            // shape's height.
            arrowHeight = shapeHeight * System.Convert.ToSingle((10800 - ((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn())) / 10800f;
          }
        }
        else
        {
          arrowWidth = shapeWidth * 0.23333333f;
          arrowHeight = shapeHeight * 0.46666667f;
        }
      }
      else
      {
        //动作形状中有两个控制点的形状，是以这两个控制点定义的直矩行形内中绘制出形状
        arrowWidth = shapeWidth * (System.Convert.ToSingle((21600 - ((AdjustValue2)ShapeHost.atkf.afrr[0]).xdn())) / 21600f);
        arrowHeight = shapeHeight * System.Convert.ToSingle((10800 - ((AdjustValue2)ShapeHost.atkf.afrr[1]).xdn())) / 10800f;
      }

      GraphicsPath a = new GraphicsPath();
      // A height of 30 with a shaft of 14 leaves 8 above and 8 below.
      arrowThickness = (shapeHeight - arrowHeight) / 2; // 上下矩型高度
      // The divisor equals half the shape height, so this is arrowWidth times shaft height over
      // shape height: 14 / 30 of a 21-wide head gives a notch 9.8 deep.
      arrowHeadSize = arrowHeight / 2.0f / (arrowThickness + arrowHeight / 2.0f) * arrowWidth; // 尾部凹口的深度

      PointF[] points = new PointF[8];
      //图元类型
      int _meta_EnumType = ShapeHost.atjt;
      switch (_meta_EnumType)
      {
        case 1:
        case 2:
          // Points run from the tail's top corner, along the shaft to the head, out to the tip at
          // mid-height, back along the lower side, and end at the notch on the vertical centre.
          points[0] = new PointF(shapeLeft, (shapeTop + arrowThickness));// 接点1
          points[1] = new PointF(shapeLeft + shapeWidth - arrowWidth, (shapeTop + arrowThickness));// 接点2
          points[2] = new PointF(shapeLeft + shapeWidth - arrowWidth, shapeTop); // 接点3
          points[3] = new PointF(shapeLeft + shapeWidth, shapeTop + shapeHeight / 2); // 接点4
          points[4] = new PointF(shapeLeft + shapeWidth - arrowWidth, shapeTop + shapeHeight);// 接点5
          points[5] = new PointF(shapeLeft + shapeWidth - arrowWidth, (shapeTop + shapeHeight - arrowThickness));// 接点6
          points[6] = new PointF(shapeLeft, (shapeTop + shapeHeight - arrowThickness));// 接点7
          points[7] = new PointF((shapeLeft + arrowHeadSize), (shapeTop + arrowThickness + arrowHeight / 2)); // 接点8
          break;
        case 3:
        case 4:
          // Mirrors the case above, measuring x from the opposite edge so the tip lands on the
          // left.
          points[0] = new PointF((shapeLeft + shapeWidth), (shapeTop + arrowThickness));
          points[1] = new PointF(shapeLeft + arrowWidth, (shapeTop + arrowThickness));
          points[2] = new PointF(shapeLeft + arrowWidth, shapeTop);
          points[3] = new PointF(shapeLeft, shapeTop + shapeHeight / 2);
          points[4] = new PointF(shapeLeft + arrowWidth, shapeTop + shapeHeight);
          points[5] = new PointF(shapeLeft + arrowWidth, (shapeTop + shapeHeight - arrowThickness));
          points[6] = new PointF(shapeLeft + shapeWidth, (shapeTop + shapeHeight - arrowThickness));
          points[7] = new PointF((shapeLeft + shapeWidth - arrowHeadSize), (shapeTop + arrowThickness + arrowHeight / 2));
          break;
      }

      a.AddPolygon(points);
      return a;

    }
  }
}
