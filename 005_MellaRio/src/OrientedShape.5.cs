/*
 * Draws a rectangle plus a line attached to it, whose two endpoints come from four adjustment
 * values scaled by the shape's width and height, and a vertical line through the start point's x.
 * The constructor mirrors the canvas for the flip mode. CreateOutline and DrawText then work out
 * the same endpoints and the same shift, which moves the rectangle so a line reaching past its
 * left or top edge stays in positive space. That shared math keeps outline and text aligned, so it
 * must change in both methods together.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OrientedShape : ShapeBase2
{
  internal OrientedShape(RenderContext2 context, float x, float y, ShapeProperties properties) : base(context, x, y, properties)
  {
    // Modes 2, 3 and 4 flip vertically, on both axes and horizontally. Each matrix negates an axis
    // and then translates by the bounds height or width, so the mirrored drawing lands back in the
    // same box. Any other mode leaves the canvas unchanged.
    switch (this.transform.FlipMode)
    {
      case 2:
        Matrix verticalFlip = new Matrix(1f, 0.0f, 0.0f, -1f, 0.0f, this.transform.GetBounds().Height);
        this.canvas.MultiplyTransform(verticalFlip);
        break;
      case 3:
        Matrix bothFlip = new Matrix(-1f, 0.0f, 0.0f, -1f, this.transform.GetBounds().Width, this.transform.GetBounds().Height);
        this.canvas.MultiplyTransform(bothFlip);
        break;
      case 4:
        Matrix horizontalFlip = new Matrix(-1f, 0.0f, 0.0f, 1f, this.transform.GetBounds().Width, 0.0f);
        this.canvas.MultiplyTransform(horizontalFlip);
        break;
    }
  }

  internal override GraphicsPath CreateOutline(RectangleF bounds)
  {
    GraphicsPath graphicsPath = new GraphicsPath();
    float x1 = bounds.X;
    float y1 = bounds.Y;
    float width = bounds.Width;
    float height = bounds.Height;
    float num1 = 0.0f;
    float num2 = 0.0f;
    float num3 = 0.0f;
    float num4 = 0.0f;
    // When there are no adjustments, or fewer than four values, the defaults apply. For example,
    // with width 120 and height 80 the line runs from (-10, 15) to (-46, 90).
    if (this.transform.Adjustments == null)
    {
      num1 = -0.08333f * this.transform.GetWidth();
      num2 = -0.38333f * this.transform.GetWidth();
      num3 = 0.1875f * this.transform.GetHeight();
      num4 = 1.125f * this.transform.GetHeight();
    }
    else
    {
      if (this.transform.Adjustments.Values.Count > 3)
      {
        // Values are in 1/100000 of the size, so 50000 means half. Indexes 1 and 3 give the x of
        // the start and end points, and 0 and 2 give their y.
        num1 = Convert.ToSingle(this.transform.Adjustments.Values[1]) / 100000f * this.transform.GetWidth();
        num2 = Convert.ToSingle(this.transform.Adjustments.Values[3]) / 100000f * this.transform.GetWidth();
        num3 = Convert.ToSingle(this.transform.Adjustments.Values[0]) / 100000f * this.transform.GetHeight();
        num4 = Convert.ToSingle(this.transform.Adjustments.Values[2]) / 100000f * this.transform.GetHeight();
      }
      else
      {
        num1 = -0.08333f * this.transform.GetWidth();
        num2 = -0.38333f * this.transform.GetWidth();
        num3 = 0.1875f * this.transform.GetHeight();
        num4 = 1.125f * this.transform.GetHeight();
      }
    }
    float minX = num1 > num2 ? num2 : num1;
    float maxX = num1 < num2 ? num2 : num1;
    float minY = num3 > num4 ? num4 : num3;
    float maxY = num3 < num4 ? num4 : num3;
    float x2 = 0.0f;
    float y2 = 0.0f;
    float x3 = 0.0f;
    float y3 = 0.0f;
    // x3 and y3 push the drawing right or down when the line reaches past the left or top edge. x2
    // and y2 hold how far it passes the right or bottom edge. In the example, minX -46 gives x3
    // 46, maxY 90 gives y2 10, and y3 stays 0.
    if (minX < 0.0f)
      x3 = -minX;
    if (maxX > width)
      x2 = maxX - width;
    if (maxY > height)
      y2 = maxY - height;
    if (minY < 0.0f)
      y3 = -minY;
    // A horizontal flip mirrors both x values across the width. The overflow past the right edge
    // then becomes the shift in place of x3.
    if (this.transform.IsFlippedHorizontally())
    {
      num1 = -num1 + width;
      num2 = -num2 + width;
      x3 = x2;
    }
    if (this.transform.IsFlippedVertically())
    {
      num3 = -num3 + height;
      num4 = -num4 + height;
      y3 = y2;
    }
    RectangleF r1 = new RectangleF(x1 + x3, y1 + y3, width, height);
    graphicsPath.AddRectangle(r1);
    graphicsPath.AddLine(x1 + num1 + x3, y1 + num3 + y3, x1 + num2 + x3, y1 + num4 + y3);
    // StartFigure keeps the vertical line from joining the slanted one.
    graphicsPath.StartFigure();
    graphicsPath.AddLine(x1 + num1 + x3, y1 + y3, x1 + num1 + x3, y1 + height + y3);
    return graphicsPath;
  }

  internal override void DrawText()
  {
    float left = this.transform.GetLeft();
    float top = this.transform.GetTop();
    float num1 = this.transform.GetWidth();
    float num2 = this.transform.GetHeight();
    float num3 = 0.0f;
    float num4 = 0.0f;
    float num5 = 0.0f;
    float num6 = 0.0f;
    if (this.transform.Adjustments == null)
    {
      num3 = -0.08333f * this.transform.GetWidth();
      num4 = -0.38333f * this.transform.GetWidth();
      num5 = 0.1875f * this.transform.GetHeight();
      num6 = 1.125f * this.transform.GetHeight();
    }
    else
    {
      if (this.transform.Adjustments.Values.Count > 3)
      {
        num3 = Convert.ToSingle(this.transform.Adjustments.Values[1]) / 100000f * this.transform.GetWidth();
        num4 = Convert.ToSingle(this.transform.Adjustments.Values[3]) / 100000f * this.transform.GetWidth();
        num5 = Convert.ToSingle(this.transform.Adjustments.Values[0]) / 100000f * this.transform.GetHeight();
        num6 = Convert.ToSingle(this.transform.Adjustments.Values[2]) / 100000f * this.transform.GetHeight();
      }
      else
      {
        num3 = -0.08333f * this.transform.GetWidth();
        num4 = -0.38333f * this.transform.GetWidth();
        num5 = 0.1875f * this.transform.GetHeight();
        num6 = 1.125f * this.transform.GetHeight();
      }
    }
    float minX = num3 > num4 ? num4 : num3;
    float maxX = num3 < num4 ? num4 : num3;
    float minY = num5 > num6 ? num6 : num5;
    float maxY = num5 < num6 ? num6 : num5;
    float offsetX = 0.0f;
    float overflowX = 0.0f;
    float offsetY = 0.0f;
    float overflowY = 0.0f;
    if (minX < 0.0f)
      offsetX = -minX;
    if (maxX > num1)
      overflowX = maxX - num1;
    if (maxY > num2)
      overflowY = maxY - num2;
    if (minY < 0.0f)
      offsetY = -minY;
    // Only the shifts affect the text box, so the endpoints are not mirrored here as they are in
    // CreateOutline.
    if (this.transform.IsFlippedHorizontally())
      offsetX = overflowX;
    if (this.transform.IsFlippedVertically())
      offsetY = overflowY;
    RectangleF rect = new RectangleF(left + offsetX, top + offsetY, num1, num2);
    // Taking half the line weight off each side keeps the text inside the stroke.
    if (!this.transform.GetLine().IsNone())
      rect.Inflate(-(this.transform.GetLine().GetWeight() / 2f), -(this.transform.GetLine().GetWeight() / 2f));
    float indent = BrushFactory3.GetIndent(this.transform.GetTextBody());
    // Right and Center alignment move the box right by the indent, while Left and Distributed
    // narrow it instead. Any other alignment leaves the box unchanged.
    if (this.transform.GetAlignment() == TokenKind7.Right || this.transform.GetAlignment() == TokenKind7.Center)
      rect.X += indent;
    else if (this.transform.GetAlignment() == TokenKind7.Left || this.transform.GetAlignment() == TokenKind7.Distributed)
      rect.Width -= indent;
    BrushFactory3.DrawText(this.canvas, this.transform, rect, this.transform.GetText(), this.transform.GetFont(), this.transform.GetTextBody(), this.transform.GetTextOptions(), this.transform.GetAlignment(), this.transform.GetTextRotation());
  }
}
