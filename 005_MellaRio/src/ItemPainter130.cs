/*
 * Draws a box with a leader line of three segments through four adjustable points, then lays out
 * the box's text. The constructor multiplies a mirror into the shared graphics transform according
 * to the flip type. Render works out the four points, shifts the box so that points lying left of
 * it or above it still fit, fills the box, draws the leader and then calls LayoutContent.
 * LayoutContent works out the same points and shift again on its own, so the text lands on the box
 * Render filled, and the two calculations must stay in step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ItemPainter130 : ShapeElement
{
    /// <summary>
    /// The mirror goes into this.graphics here, so it applies to everything Render and
    /// LayoutContent draw afterwards; a flip type other than the three cases leaves the transform
    /// unchanged.
    /// </summary>
    internal ItemPainter130(RenderContext context, float left, float top, ShapeStyle3 style) : base(context, left, top, style)
    {
        switch (this.element.FlipType)
        {
            case FlipKind.Both:
            {
                // Negating both axes and translating by width and height maps (x, y) to (width -
                // x, height - y), a half turn inside a box at the origin; for a 120 by 80 box, (0,
                // 0) goes to (120, 80).
                Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, (float) this.element.GetBounds().Width, (float) this.element.GetBounds().Height);
                this.graphics.MultiplyTransform(matrix);
                break;
            }
            case FlipKind.Vertical:
            {
                float m11 = 1f;
                float m12 = 0f;
                float m21 = 0f;
                float m22 = -1f;
                float offsetX = 0f;
                RectangleF nnp = this.element.GetBounds();
                // Only y is negated, then shifted by the box height, so (x, y) maps to (x, height
                // - y).
                Matrix matrix = new Matrix(m11, m12, m21, m22, offsetX, (float) nnp.Height);
                this.graphics.MultiplyTransform(matrix);
                break;
            }
            case FlipKind.Horizontal:
            {
                // Only x is negated, then shifted by the box width, so (x, y) maps to (width - x,
                // y).
                Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, (float) this.element.GetBounds().Width, 0f);
                this.graphics.MultiplyTransform(matrix);
                break;
            }
        }
    }

    /// <summary>
    /// Points are held as offsets from the box's top-left corner until drawing: num2, num4, num6
    /// and num8 are the x values and num, num3, num5 and num7 the y values of points one to four.
    /// </summary>
    internal override void Render()
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float xArm = this.element.GetLeft();
        float yArm = this.element.GetTop();
        float width = this.element.GetWidth();
        float height = this.element.GetHeight();
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        if (this.element.Adjustments != null)
        {
            if (this.element.Adjustments.Values.Count > 7)
            {
                // Adjustment values are in 1/100000 of the box size, stored in y,x pairs: even
                // indices scale the height, odd indices scale the width. A list of fewer than
                // eight entries takes the defaults.
                num2 = Convert.ToSingle(this.element.Adjustments.Values[1]) / 100000f * this.element.GetWidth();
                num = Convert.ToSingle(this.element.Adjustments.Values[0]) / 100000f * this.element.GetHeight();
                num4 = Convert.ToSingle(this.element.Adjustments.Values[3]) / 100000f * this.element.GetWidth();
                num3 = Convert.ToSingle(this.element.Adjustments.Values[2]) / 100000f * this.element.GetHeight();
                num6 = Convert.ToSingle(this.element.Adjustments.Values[5]) / 100000f * this.element.GetWidth();
                num5 = Convert.ToSingle(this.element.Adjustments.Values[4]) / 100000f * this.element.GetHeight();
                num8 = Convert.ToSingle(this.element.Adjustments.Values[7]) / 100000f * this.element.GetWidth();
                num7 = Convert.ToSingle(this.element.Adjustments.Values[6]) / 100000f * this.element.GetHeight();
            }
            else
            {
                // The defaults put points one and two left of the box at 18.75% of its height and
                // drop the leader past the bottom edge; for a 120 by 80 box they give (-10, 15),
                // (-20, 15), (-20, 80) and (-10, 90.37).
                num2 = -0.08333f * this.element.GetWidth();
                num = 0.1875f * this.element.GetHeight();
                num4 = -0.16667f * this.element.GetWidth();
                num3 = 0.1875f * this.element.GetHeight();
                num6 = -0.16667f * this.element.GetWidth();
                num5 = 1f * this.element.GetHeight();
                num8 = -0.08333f * this.element.GetWidth();
                num7 = 1.12963f * this.element.GetHeight();
            }
        }
        else
        {
            num2 = -0.08333f * this.element.GetWidth();
            num = 0.1875f * this.element.GetHeight();
            num4 = -0.16667f * this.element.GetWidth();
            num3 = 0.1875f * this.element.GetHeight();
            num6 = -0.16667f * this.element.GetWidth();
            num5 = 1f * this.element.GetHeight();
            num8 = -0.08333f * this.element.GetWidth();
            num7 = 1.12963f * this.element.GetHeight();
        }
        // The nested conditionals take the smallest of points one, two and three, and the next
        // line folds in point four; the maximum and the y bounds follow the same pattern.
        float minX = (num6 > ((num2 > num4) ? num4 : num2)) ? ((num2 > num4) ? num4 : num2) : num6;
        minX = (num8 > minX) ? minX : num8;
        float maxX = (num6 < ((num2 < num4) ? num4 : num2)) ? ((num2 < num4) ? num4 : num2) : num6;
        maxX = (num8 < maxX) ? maxX : num8;
        float minY = (num5 > ((num > num3) ? num3 : num)) ? ((num > num3) ? num3 : num) : num5;
        minY = (num7 > minY) ? minY : num7;
        float maxY = (num5 < ((num < num3) ? num3 : num)) ? ((num < num3) ? num3 : num) : num5;
        maxY = (num7 < maxY) ? maxY : num7;
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        // A negative minimum means a point lies left of the box, so the box and every point move
        // right by that amount and the leader's far end sits on the element's left edge; with the
        // defaults above, minX is -20 and offsetX becomes 20.
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        // Overflow past the right or bottom edge is only recorded here; it replaces the shift when
        // the shape is flipped. With the defaults, maxX is -10, so overflowX stays 0, while maxY
        // of 90.37 against a height of 80 gives overflowY of about 10.37.
        if (maxX > width)
        {
            overflowX = maxX - width;
        }
        if (maxY > height)
        {
            overflowY = maxY - height;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        // When flipped, the points are mirrored inside the box and the far-side overflow replaces
        // the shift, because the leader now hangs off the opposite edge. x mirrors under the
        // horizontal flip and y under the vertical flip.
        if (this.element.IsFlippedHorizontally())
        {
            num2 = -num2 + width;
            num4 = -num4 + width;
            num6 = -num6 + width;
            num8 = -num8 + width;
            offsetX = overflowX;
        }
        if (this.element.IsFlippedVertically())
        {
            num = -num + height;
            num3 = -num3 + height;
            num5 = -num5 + height;
            num7 = -num7 + height;
            offsetY = overflowY;
        }
        // The filled box keeps its own size and moves only by the shift.
        RectangleF rect = new RectangleF(xArm + offsetX, yArm + offsetY, width, height);
        GraphicsPath brushPath = new GraphicsPath();
        brushPath.AddRectangle(rect);
        // The brush is built on the box path, so a gradient or texture fill maps onto the shifted
        // box.
        Brush fillBrush = ShapeGeometry2.CreatePathBrush(this.element.GetFill(), brushPath);
        Pen pen = ShapeGeometry2.CreatePen(this.element.GetLine());
        // With no fill, only the leader and the text are drawn, because the box gets no outline of
        // its own.
        if (!this.element.GetFill().IsNone())
        {
            graphicsPath.AddRectangle(rect);
            this.graphics.FillPath(fillBrush, graphicsPath);
        }
        // The three segments join point one to two, two to three and three to four, each offset by
        // the element's position plus the shift.
        this.graphics.DrawLine(pen, xArm + num2 + offsetX, yArm + num + offsetY, xArm + num4 + offsetX, yArm + num3 + offsetY);
        this.graphics.DrawLine(pen, xArm + num4 + offsetX, yArm + num3 + offsetY, xArm + num6 + offsetX, yArm + num5 + offsetY);
        this.graphics.DrawLine(pen, xArm + num6 + offsetX, yArm + num5 + offsetY, xArm + num8 + offsetX, yArm + num7 + offsetY);
        // The text is laid out last so that it paints over the fill.
        this.LayoutContent();
    }

    /// <summary>
    /// Repeats Render's point, bound and shift calculation but does not mirror the points, because
    /// placing the text rectangle needs only the shift. No adjustments, or fewer than eight values,
    /// give the same defaults Render uses.
    /// </summary>
    internal override void LayoutContent()
    {
        float num = this.element.GetLeft();
        float num2 = this.element.GetTop();
        float num3 = this.element.GetWidth();
        float num4 = this.element.GetHeight();
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        float num10 = 0f;
        float num11 = 0f;
        float num12 = 0f;
        if (this.element.Adjustments != null && this.element.Adjustments.Values.Count > 7)
        {
            num6 = Convert.ToSingle(this.element.Adjustments.Values[1]) / 100000f * this.element.GetWidth();
            num5 = Convert.ToSingle(this.element.Adjustments.Values[0]) / 100000f * this.element.GetHeight();
            num8 = Convert.ToSingle(this.element.Adjustments.Values[3]) / 100000f * this.element.GetWidth();
            num7 = Convert.ToSingle(this.element.Adjustments.Values[2]) / 100000f * this.element.GetHeight();
            num10 = Convert.ToSingle(this.element.Adjustments.Values[5]) / 100000f * this.element.GetWidth();
            num9 = Convert.ToSingle(this.element.Adjustments.Values[4]) / 100000f * this.element.GetHeight();
            num12 = Convert.ToSingle(this.element.Adjustments.Values[7]) / 100000f * this.element.GetWidth();
            num11 = Convert.ToSingle(this.element.Adjustments.Values[6]) / 100000f * this.element.GetHeight();
        }
        else
        {
            num6 = -0.08333f * this.element.GetWidth();
            num5 = 0.1875f * this.element.GetHeight();
            num8 = -0.16667f * this.element.GetWidth();
            num7 = 0.1875f * this.element.GetHeight();
            num10 = -0.16667f * this.element.GetWidth();
            num9 = 1f * this.element.GetHeight();
            num12 = -0.08333f * this.element.GetWidth();
            num11 = 1.12963f * this.element.GetHeight();
        }
        float minX = (num10 > ((num6 > num8) ? num8 : num6)) ? ((num6 > num8) ? num8 : num6) : num10;
        minX = (num12 > minX) ? minX : num12;
        float maxX = (num10 < ((num6 < num8) ? num8 : num6)) ? ((num6 < num8) ? num8 : num6) : num10;
        maxX = (num12 < maxX) ? maxX : num12;
        float minY = (num9 > ((num5 > num7) ? num7 : num5)) ? ((num5 > num7) ? num7 : num5) : num9;
        minY = (num11 > minY) ? minY : num11;
        float maxY = (num9 < ((num5 < num7) ? num7 : num5)) ? ((num5 < num7) ? num7 : num5) : num9;
        maxY = (num11 < maxY) ? maxY : num11;
        float offsetX = 0f;
        float overflowX = 0f;
        float offsetY = 0f;
        float overflowY = 0f;
        if (minX < 0f)
        {
            offsetX = -minX;
        }
        if (maxX > num3)
        {
            overflowX = maxX - num3;
        }
        if (maxY > num4)
        {
            overflowY = maxY - num4;
        }
        if (minY < 0f)
        {
            offsetY = -minY;
        }
        // When flipped, the far-side overflow replaces the shift, matching what Render does.
        if (this.element.IsFlippedHorizontally())
        {
            offsetX = overflowX;
        }
        if (this.element.IsFlippedVertically())
        {
            offsetY = overflowY;
        }
        RectangleF rect = new RectangleF(num + offsetX, num2 + offsetY, num3, num4);
        if (!this.element.GetLine().IsNone())
        {
            // Shrinking the rectangle by half the line weight on each side keeps text off the
            // stroke; a 2-unit line moves each edge in by 1.
            rect.Inflate(-(this.element.GetLine().GetWeight() / 2f), -(this.element.GetLine().GetWeight() / 2f));
        }
        float padding = ShapeGeometry2.GetFontPadding(this.element.GetFont());
        // Left alignment moves the rectangle right by the font padding without narrowing it, and
        // right alignment narrows it from the right; other alignments use it unchanged.
        if (this.element.GetHorizontalAlignment() == ShapeKind2.Left || this.element.GetHorizontalAlignment() == ShapeKind2.JustifyLeft)
        {
            rect.X += padding;
        }
        else if (this.element.GetHorizontalAlignment() == ShapeKind2.Right || this.element.GetHorizontalAlignment() == ShapeKind2.JustifyRight)
        {
            rect.Width -= padding;
        }
        float num17 = 0f;
        float num18 = 0f;
        // Only an absolute anchor adds an offset, which is subtracted from the position; with no
        // anchor, or any other kind, both offsets stay zero.
        if (this.element.Anchor != null)
        {
            if (this.element.Anchor.GetKind() == AnchorKind.Absolute)
            {
                ShapeElement.ComputeOffset(this.element, out num17, out num18);
            }
        }
        rect.X -= num17;
        rect.Y -= num18;
        // Draws the text into the final rectangle using the element's format, font, colour and
        // both alignments.
        ShapeGeometry2.DrawRotatedText(this.graphics, this.element, rect, this.element.GetText(), this.element.GetTextFormat(), this.element.GetFont(), this.element.GetTextColor(), this.element.GetHorizontalAlignment(), this.element.GetVerticalAlignment());
    }
}
