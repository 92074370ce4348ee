/*
 * Turns ShapeData into a single open line rather than a filled outline, and returns an empty path
 * when the border is hidden. A shape no wider than its border line becomes a vertical line, and
 * one no taller becomes a horizontal line. Otherwise a diagonal is drawn across the bounds.
 * Direction picks which diagonal is used and which end the line starts from. DrawDecoration draws
 * the outline as a separate step.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedShape : ShapePainter2
{
  internal NotchedShape(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3) :
    base(A_0, A_1, A_2, A_3)
  {
  }

  internal override GraphicsPath CreatePath(RectangleF bounds)
  {
    GraphicsPath path = new GraphicsPath();
    if (ShapeData.GetBorder().IsHidden())
    {
      return path;
    }

    int direction = ShapeData.Direction;

    if (ShapeData.GetWidth() <= ShapeData.GetBorder().GetLineWidth())
    {
      PointF start = new PointF(ShapeData.GetLeft() + bounds.Right / 2f, ShapeData.GetTop());
      PointF end = new PointF(ShapeData.GetLeft() + bounds.Right / 2f, ShapeData.GetTop() + ShapeData.GetHeight());
      // Directions 1 and 4 run top to bottom; all others run bottom to top.
      if (direction == 1 || direction == 4)
      {
        path.AddLine(start, end);
      }
      else
      {
        path.AddLine(end, start);
      }
      return path;
    }

    if (ShapeData.GetHeight() <= ShapeData.GetBorder().GetLineWidth())
    {
      PointF start = new PointF(ShapeData.GetLeft(), ShapeData.GetTop() + bounds.Bottom / 2f);
      PointF end = new PointF(ShapeData.GetLeft() + ShapeData.GetWidth(), ShapeData.GetTop() + bounds.Bottom / 2f);
      // Here 1 and 2 run left to right; all others run right to left.
      if (direction == 1 || direction == 2)
      {
        path.AddLine(start, end);
      }
      else
      {
        path.AddLine(end, start);
      }
      return path;
    }

    PointF topLeft = new PointF(bounds.X, bounds.Y);
    PointF bottomLeft = new PointF(bounds.X, bounds.Height);
    PointF bottomRight = new PointF(bounds.Width, bounds.Height);
    PointF topRight = new PointF(bounds.Width, bounds.Y);
    // Directions 1 and 3 trace the same diagonal in opposite orders, as do 2 and 4; any other
    // value leaves the path empty.
    switch (direction)
    {
      case 1:
        path.AddLine(topLeft, bottomRight);
        break;
      case 2:
        path.AddLine(bottomLeft, topRight);
        break;
      case 3:
        path.AddLine(bottomRight, topLeft);
        break;
      case 4:
        path.AddLine(topRight, bottomLeft);
        break;
    }
    return path;
  }

  internal override void DrawDecoration()
  {
    if (ShapeData.GetBorder().IsHidden())
    {
      return;
    }

    RectangleF widthBounds = ShapeData.GetBounds();
    RectangleF heightBounds = ShapeData.GetBounds();
    // Width comes from the first bounds call and height from the second, and the outline is drawn
    // 18 units below OffsetY.
    DrawOutline(Graphics, OffsetX, OffsetY + 18f, widthBounds.Width, heightBounds.Height);
  }
}
