/*
 * Paints a shape made of a rectangle plus a two-segment connector line (tip to bend to attach)
 * whose points are placed relative to the rectangle's size, and places the shape's text in the
 * rectangle. The constructor multiplies a mirror matrix into the shared Graphics once, according
 * to the style's flip mode. CreatePath and DrawContent each recompute the same three points and
 * the same shift, which moves the rectangle right or down so that points lying left of or above it
 * start at the bounds' origin. CreatePath returns the rectangle and connector as a path, while
 * DrawContent uses the shifted rectangle as the text box.
 */
using System;


internal class ArrowShape7 : ShapePainter2
{
    internal ArrowShape7(RenderContext2 context, float left, float top, ShapeStyle5 style) : base(context, left, top, style)
    {
      // Mode 4 mirrors x, mode 2 mirrors y and mode 3 mirrors both. Each matrix negates an axis
      // and translates by the bounds' size, so x maps to width − x (or y to height − y) and the
      // shape stays in the same box. Any other mode leaves the transform untouched. The matrix is
      // multiplied into the transform the Graphics already has, so it composes with it.
      switch (this.Style.FlipMode)
      {
        case 4:
          this.Graphics.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(-1f, 0.0f, 0.0f, 1f, this.Style.GetBounds().Width, 0.0f));
          break;
        case 2:
          System.Drawing.Drawing2D.Matrix verticalFlip = new System.Drawing.Drawing2D.Matrix(1f, 0.0f, 0.0f, -1f, 0.0f, this.Style.GetBounds().Height);
          this.Graphics.MultiplyTransform(verticalFlip);
          break;
        case 3:
          System.Drawing.Drawing2D.Matrix bothFlip = new System.Drawing.Drawing2D.Matrix(-1f, 0.0f, 0.0f, -1f, this.Style.GetBounds().Width, this.Style.GetBounds().Height);
          this.Graphics.MultiplyTransform(bothFlip);
          break;
      }
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
      System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
      float left = bounds.X;
      float top = bounds.Y;
      float width = bounds.Width;
      float height = bounds.Height;
      float tipX = 0.0f;
      float tipY = 0.0f;
      float attachX = 0.0f;
      float attachY = 0.0f;
      float bendX = 0.0f;
      float bendY = 0.0f;
      // With fewer than six adjustments the defaults apply; otherwise six values are read.
      if (this.Style.Adjustments == null || this.Style.Adjustments.Values.Count <= 5)
      {
        // For a 120 × 80 style the defaults give tip (-56, 90), attach (-10, 15) and bend (-20,
        // 15). That places the tip left of and below the rectangle.
        tipX = -0.46667f * this.Style.GetWidth();
        tipY = 1.125f * this.Style.GetHeight();
        attachX = -0.08333f * this.Style.GetWidth();
        attachY = 0.1875f * this.Style.GetHeight();
        bendX = -0.16667f * this.Style.GetWidth();
        bendY = 0.1875f * this.Style.GetHeight();
      }
      else
      {
        // Values are in units of 1/100000 of the style's width or height, so 50000 is half the
        // size and a negative value lies left of or above the rectangle. They are read in (y, x)
        // pairs: [0],[1] give the attach point, [2],[3] the bend and [4],[5] the tip.
        tipX = System.Convert.ToSingle(this.Style.Adjustments.Values[5]) / 100000f * this.Style.GetWidth();
        tipY = System.Convert.ToSingle(this.Style.Adjustments.Values[4]) / 100000f * this.Style.GetHeight();
        attachX = System.Convert.ToSingle(this.Style.Adjustments.Values[1]) / 100000f * this.Style.GetWidth();
        attachY = System.Convert.ToSingle(this.Style.Adjustments.Values[0]) / 100000f * this.Style.GetHeight();
        bendX = System.Convert.ToSingle(this.Style.Adjustments.Values[3]) / 100000f * this.Style.GetWidth();
        bendY = System.Convert.ToSingle(this.Style.Adjustments.Values[2]) / 100000f * this.Style.GetHeight();
      }
      // Extents of the three connector points only; the comparisons below test them against the
      // rectangle's span of 0..width and 0..height.
      float minX = tipX > attachX ? attachX : tipX;
      minX = bendX > minX ? minX : bendX;
      float maxX = tipX < attachX ? attachX : tipX;
      maxX = bendX < maxX ? maxX : bendX;
      float minY = tipY > attachY ? attachY : tipY;
      minY = bendY > minY ? minY : bendY;
      float maxY = tipY < attachY ? attachY : tipY;
      maxY = bendY < maxY ? maxY : bendY;
      float offsetX = 0.0f;
      float overflowX = 0.0f;
      float offsetY = 0.0f;
      float overflowY = 0.0f;
      // offsetX and offsetY shift everything right or down by how far a point lies before the left
      // or top edge; overflowX and overflowY record how far a point passes the right or bottom
      // edge. In the 120 × 80 example, minX is -56, so offsetX is 56 and the tip lands on
      // bounds.X. maxY of 90 against a height of 80 gives overflowY 10, and offsetY stays 0.
      if (minX < 0.0f)
        offsetX = -minX;
      if (maxX > width)
        overflowX = maxX - width;
      if (maxY > height)
        overflowY = maxY - height;
      if (minY < 0.0f)
        offsetY = -minY;
      // Mirroring maps each x to width − x, which turns a point past the right edge into one left
      // of the rectangle, so the shift switches to the right-side overflow. That is why the
      // extents are taken before mirroring. In the example the tip moves to x 176 and offsetX
      // becomes overflowX, which is 0.
      if (this.Style.IsFlippedHorizontally())
      {
        tipX = -tipX + width;
        attachX = -attachX + width;
        bendX = -bendX + width;
        offsetX = overflowX;
      }
      if (this.Style.IsFlippedVertically())
      {
        tipY = -tipY + height;
        attachY = -attachY + height;
        bendY = -bendY + height;
        offsetY = overflowY;
      }
      System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(left + offsetX, top + offsetY, width, height);
      // The rectangle forms its own closed figure, so the following line from tip to bend begins a
      // separate figure.
      graphicsPath.AddRectangle(rectangleF);
      graphicsPath.AddLine(left + tipX + offsetX, top + tipY + offsetY, left + bendX + offsetX, top + bendY + offsetY);
      // A new figure begins here, so the bend-to-attach segment does not join the tip-to-bend
      // segment in one figure.
      graphicsPath.StartFigure();
      graphicsPath.AddLine(left + bendX + offsetX, top + bendY + offsetY, left + attachX + offsetX, top + attachY + offsetY);
      return graphicsPath;
    }

    internal override void DrawContent()
    {
      // Repeats CreatePath's point and shift calculation using the style's own position and size.
      // This gives the same shifted rectangle when the path is built from those bounds, so a
      // change to the geometry has to be made in both methods.
      float left = this.Style.GetLeft();
      float top = this.Style.GetTop();
      float width = this.Style.GetWidth();
      float height = this.Style.GetHeight();
      float tipX = 0.0f;
      float tipY = 0.0f;
      float attachX = 0.0f;
      float attachY = 0.0f;
      float bendX = 0.0f;
      float bendY = 0.0f;
      if (this.Style.Adjustments == null || this.Style.Adjustments.Values.Count <= 5)
      {
        tipX = -0.46667f * this.Style.GetWidth();
        tipY = 1.125f * this.Style.GetHeight();
        attachX = -0.08333f * this.Style.GetWidth();
        attachY = 0.1875f * this.Style.GetHeight();
        bendX = -0.16667f * this.Style.GetWidth();
        bendY = 0.1875f * this.Style.GetHeight();
      }
      else
      {
        tipX = System.Convert.ToSingle(this.Style.Adjustments.Values[5]) / 100000f * this.Style.GetWidth();
        tipY = System.Convert.ToSingle(this.Style.Adjustments.Values[4]) / 100000f * this.Style.GetHeight();
        attachX = System.Convert.ToSingle(this.Style.Adjustments.Values[1]) / 100000f * this.Style.GetWidth();
        attachY = System.Convert.ToSingle(this.Style.Adjustments.Values[0]) / 100000f * this.Style.GetHeight();
        bendX = System.Convert.ToSingle(this.Style.Adjustments.Values[3]) / 100000f * this.Style.GetWidth();
        bendY = System.Convert.ToSingle(this.Style.Adjustments.Values[2]) / 100000f * this.Style.GetHeight();
      }
      float minX = tipX > attachX ? attachX : tipX;
      minX = bendX > minX ? minX : bendX;
      float maxX = tipX < attachX ? attachX : tipX;
      maxX = bendX < maxX ? maxX : bendX;
      float minY = tipY > attachY ? attachY : tipY;
      minY = bendY > minY ? minY : bendY;
      float maxY = tipY < attachY ? attachY : tipY;
      maxY = bendY < maxY ? maxY : bendY;
      float offsetX = 0.0f;
      float overflowX = 0.0f;
      float offsetY = 0.0f;
      float overflowY = 0.0f;
      if (minX < 0.0f)
        offsetX = -minX;
      if (maxX > width)
        overflowX = maxX - width;
      if (maxY > height)
        overflowY = maxY - height;
      if (minY < 0.0f)
        offsetY = -minY;
      if (this.Style.IsFlippedHorizontally())
      {
        tipX = -tipX + width;
        attachX = -attachX + width;
        bendX = -bendX + width;
        offsetX = overflowX;
      }
      if (this.Style.IsFlippedVertically())
      {
        tipY = -tipY + height;
        attachY = -attachY + height;
        bendY = -bendY + height;
        offsetY = overflowY;
      }
      System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left + offsetX, top + offsetY, width, height);
      // With a visible border the box is inset by half the border weight on each side. For
      // example, a weight of 2 removes 1 from each edge and 2 from the width.
      if (!this.Style.GetBorder().IsHidden())
        rect.Inflate(-(this.Style.GetBorder().GetWeight() / 2f), -(this.Style.GetBorder().GetWeight() / 2f));
      float lineSpacing = LabelLayout3.LineSpacing(this.Style.GetFont());
      // Left alignments move the box right by one line spacing without narrowing it, while right
      // alignments narrow it by the same amount; other alignments leave it unchanged.
      if (this.Style.GetHorizontalAlignment() == ShapeKind2.Left || this.Style.GetHorizontalAlignment() == ShapeKind2.LeftJustify)
        rect.X += lineSpacing;
      if (this.Style.GetHorizontalAlignment() == ShapeKind2.Right || this.Style.GetHorizontalAlignment() == ShapeKind2.RightJustify)
        rect.Width -= lineSpacing;
      float x1 = 0.0f;
      float y1 = 0.0f;
      // ComputeOffset is asked only when the parent is anchored right; otherwise x1 and y1 stay 0
      // and the two subtractions leave the box where it is.
      if (this.Style.Parent != null && this.Style.Parent.GetAnchor() == ShapeKind2.Right)
        ShapePainter2.ComputeOffset(this.Style, out x1, out y1);
      rect.X -= x1;
      rect.Y -= y1;
      // This is the same Graphics the constructor multiplied the flip matrix into, and every text
      // property passed here comes from the style.
      LabelLayout3.DrawRotatedText(this.Graphics, this.Style, rect, this.Style.GetText(), this.Style.GetTextFormat(), this.Style.GetFont(), this.Style.GetFontColor(), this.Style.GetHorizontalAlignment(), this.Style.GetVerticalAlignment());
    }
}
