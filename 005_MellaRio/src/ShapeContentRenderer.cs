/*
 * Lays out a shape's text. It first draws the shape's rectangle, filling it and then outlining it
 * with the arrowheads temporarily cleared. It then narrows the shape bounds by half the line
 * weight, by a line-spacing indent that depends on alignment, and by the margins. Finally it draws
 * the text rotated into that box, expanding the box around its centre to one font height if it has
 * become shorter than that.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeContentRenderer : ShapePainter2
{
    internal ShapeContentRenderer(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
    {
    }

    /// <summary>
    /// The fill is drawn only when it is not none. A line of none then ends the method, so no
    /// outline is drawn.
    /// </summary>
    private static void DrawFrame(RenderContext2 context, ShapeStyle5 style)
    {
        if (!style.GetFill().IsNone())
        {
            GraphicsPath fillPath = new GraphicsPath();
            fillPath.AddRectangle(style.GetBounds());
            Brush brush = LabelLayout3.CreatePathBrush(style.GetFill(), fillPath);
            context.FillRectangle(brush, style.GetBounds());
        }

        if (style.GetLine().IsNone())
        {
            return;
        }

        // Both arrow settings are saved and set to None before CreatePen, so the pen is created
        // without them. They are then put back afterwards, leaving the style's line as it was
        // found.
        ProtectionFlag beginArrow = style.GetLine().GetBeginArrow();
        ProtectionFlag endArrow = style.GetLine().GetEndArrow();
        style.GetLine().SetBeginArrow(ProtectionFlag.None);
        style.GetLine().SetEndArrow(ProtectionFlag.None);
        Pen pen = LabelLayout3.CreatePen(style.GetLine());
        // A line weight of 1 or less positions the outline from the outline bounds, and a thicker
        // line positions it from the left and top values.
        if (style.GetLine().GetWeight() <= 1f)
        {
            RectangleF outlineBounds = style.GetOutlineBounds();
            context.DrawRectangle(pen, outlineBounds.X, style.GetOutlineBounds().Y, style.GetWidth(), style.GetHeight());
        }
        else
        {
            context.DrawRectangle(pen, style.GetLeft(), style.GetTop(), style.GetWidth(), style.GetHeight());
        }

        style.GetLine().SetBeginArrow(beginArrow);
        style.GetLine().SetEndArrow(endArrow);
    }

    internal override void LayoutContent()
    {
        DrawFrame(Graphics, ShapeData);
        // When the text direction is 1, the graphics transform is reset before the text box is
        // computed and drawn.
        if ((int)ShapeData.GetTextDirection() == 1)
        {
            Graphics.ResetTransform();
        }

        RectangleF textBounds = ShapeData.GetBounds();
        if (!ShapeData.GetLine().IsNone())
        {
            // Inflating by negative halves shrinks each side by half the line weight. For example,
            // a weight of 4 removes 2 from each side, which takes 4 off both the width and the
            // height.
            textBounds.Inflate(-(ShapeData.GetLine().GetWeight() / 2f), -(ShapeData.GetLine().GetWeight() / 2f));
        }

        float spacing = LabelLayout3.LineSpacing(ShapeData.GetFont());
        // Left alignment shifts X right by one line spacing without reducing the width. Right
        // alignment reduces the width instead, and other alignments are left unchanged.
        if (ShapeData.GetHorizontalAlignment() == ShapeKind2.Left || ShapeData.GetHorizontalAlignment() == ShapeKind2.JustifyLeft)
        {
            textBounds.X += spacing;
        }
        else if (ShapeData.GetHorizontalAlignment() == ShapeKind2.Right || ShapeData.GetHorizontalAlignment() == ShapeKind2.JustifyRight)
        {
            textBounds.Width -= spacing;
        }

        // The left and top margins only move the box's origin, while the right and bottom margins
        // reduce its size.
        textBounds.X += (float)ShapeData.GetMargins().GetLeft();
        textBounds.Y += (float)ShapeData.GetMargins().GetTop();
        textBounds.Width -= (float)ShapeData.GetMargins().GetRight();
        textBounds.Height -= (float)ShapeData.GetMargins().GetBottom();
        // For example, a height of 10 with a font height of 16 gives an overflow of 3. Y moves up
        // by 3 and the height becomes 16, so the centre stays where it was.
        if (textBounds.Height < ShapeData.GetFont().Height)
        {
            float overflow = (ShapeData.GetFont().Height - textBounds.Height) / 2f;
            textBounds = new RectangleF(textBounds.X, textBounds.Y - overflow, textBounds.Width, (float)ShapeData.GetFont().Height);
        }

        LabelLayout3.DrawRotatedText(Graphics, ShapeData, textBounds, ShapeData.GetText(), ShapeData.GetTextOptions(), ShapeData.GetFont(), ShapeData.GetTextColor(), ShapeData.GetHorizontalAlignment(), ShapeData.GetVerticalAlignment());
    }
}
