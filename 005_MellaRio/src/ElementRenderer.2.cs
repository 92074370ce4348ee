/*
 * Paints a layout node's background and text onto a ShapeContext, and measures element text for
 * layout. Both render methods refresh the node's bounds, fill them with the node's fill brush and
 * optional pattern, then hand the text to DrawRotatedText. The two measuring methods call
 * LayoutHelper.MeasureString with the same rotation, font and alignments used for drawing.
 * MeasureElement also stores the measured size in the node's ContentBounds.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

internal struct ElementRenderer
{
    public static void RenderElement(RenderContext2 A_0, LayoutInput A_1)
    {
        // Image content is dropped when the options ask for it, even before visibility is checked.
        if (A_1.GetNode().GetContent() is ImageElement && A_0.GetOptions().SkipImages())
        {
            return;
        }
        LayoutNode node = A_1.GetNode();
        if (!A_1.IsVisible())
        {
            return;
        }
        ShapeContext graphics = A_0.GetGraphics();
        // Bounds is read right after UpdateBounds, so the fill and the text use the refreshed
        // rectangle.
        A_1.GetNode().UpdateBounds();
        Rectangle bounds = A_1.GetNode().Bounds;
        using (Brush brush = BrushFactory2.CreateBrush(A_1.GetNode().GetFill(), BoundsCalculator.ToRectangleF(bounds)))
        {
            graphics.FillRectangle(brush, bounds);
        }
        if (A_1.GetNode().GetPattern().IsVisible())
        {
            graphics.FillRectangle(DrawHelper.CreatePatternBrush(A_1.GetNode().GetPattern()), bounds);
        }
        TextRenderingHint previousHint = A_0.GetGraphics().GetTextRenderingHint();
        // Anti-aliased text is used only when both the root fill and this node's fill are
        // transparent; the same test runs again after drawing to put the earlier hint back.
        if (A_0.GetRootNode().GetFill().IsTransparent() && A_1.GetNode().GetFill().IsTransparent())
        {
            A_0.GetGraphics().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }
        DrawRotatedText(A_0.GetGraphics(), node.Bounds, A_1.GetText(), A_1.GetRotation(), node.GetFont(), node.GetForeColor(), A_1.GetHorizontalAlignment(), A_1.GetVerticalAlignment());
        if (A_0.GetRootNode().GetFill().IsTransparent() && node.GetFill().IsTransparent())
        {
            A_0.GetGraphics().SetTextRenderingHint(previousHint);
        }
    }

    public static void RenderBox(RenderContext2 A_0, ElementInfo A_1)
    {
        if (A_1.GetVisibility() == ElementVisibility.None)
        {
            return;
        }
        if (!A_1.HasText())
        {
            return;
        }
        ShapeContext graphics = A_0.GetGraphics();
        LayoutNode node = A_1.GetNode();
        node.UpdateBounds();
        Rectangle bounds = node.Bounds;
        using (Brush brush = BrushFactory2.CreateBrush(node.GetFill(), BoundsCalculator.ToRectangleF(bounds)))
        {
            graphics.FillRectangle(brush, bounds);
        }
        if (node.GetPattern().IsVisible())
        {
            graphics.FillRectangle(DrawHelper.CreatePatternBrush(node.GetPattern()), bounds);
        }
        DrawRotatedText(A_0.GetGraphics(), node.Bounds, A_1.GetText(), A_1.GetRotation(), node.GetFont(), node.GetForeColor(), A_1.GetHorizontalAlignment(), A_1.GetVerticalAlignment());
    }

    public static Size MeasureElement(RenderContext2 A_0, ElementInfo A_1, SizeF A_2, Rectangle A_3)
    {
        LayoutNode node = A_1.GetNode();
        // Hidden or textless elements measure as 0x0 and leave the node's width and height
        // unchanged.
        Size size = new Size(0, 0);
        if (A_1.GetVisibility() != ElementVisibility.None && A_1.HasText())
        {
            size = LayoutHelper.MeasureString(A_0.GetGraphics(), A_1.GetText(), A_1.GetRotation(), node.GetFont(), A_2, A_1.GetHorizontalAlignment(), A_1.GetVerticalAlignment());
            // The node takes the size of the given rectangle, not the measured text size.
            node.SetWidth(A_3.Width);
            node.SetHeight(A_3.Height);
        }
        node.ContentBounds.Size = size;
        return size;
    }

    public static Size MeasureText(ShapeContext A_0, LayoutInput A_1, SizeF A_2)
    {
        return LayoutHelper.MeasureString(A_0, A_1.GetText(), A_1.GetRotation(), A_1.GetNode().GetFont(), A_2, A_1.GetHorizontalAlignment(), A_1.GetVerticalAlignment());
    }

    public static void DrawRotatedText(ShapeContext A_0, Rectangle A_1, string A_2, int A_3, Font A_4, System.Drawing.Color A_5, ItemAlignment A_6, ItemAlignment A_7)
    {
        StringFormat xstringFormat = new StringFormat();
        xstringFormat.Alignment = LayoutHelper.ToStringAlignment(A_6);
        xstringFormat.LineAlignment = LayoutHelper.ToStringAlignment(A_7);
        // Only the absolute value picks the drawing branch; the sign still sets the direction of
        // the rotation.
        int absTextRotation = Math.Abs(A_3);
        if (absTextRotation == 0)
        {
            A_0.DrawString(A_2, A_4, new SolidBrush(A_5), A_1, xstringFormat);
        }
        else if (absTextRotation == 90)
        {
            // The origin moves to the center of the bounds, so the rotation turns the text about
            // that center.
            A_0.TranslateTransform(A_1.Left + A_1.Width / 2, A_1.Top + A_1.Height / 2);
            A_0.RotateTransform(-A_3);
            // After a quarter turn, width and height swap around the origin: bounds of 100x40
            // become (-20, -50, 40, 100).
            A_1 = new Rectangle(-A_1.Height / 2, -A_1.Width / 2, A_1.Height, A_1.Width);
            A_0.DrawString(A_2, A_4, new SolidBrush(A_5), A_1, xstringFormat);
            A_0.ResetTransform();
        }
        else if (absTextRotation == 255)
        {
            // A value of 255 skips the transforms and passes the unrotated bounds to
            // DrawVerticalText.
            LayoutHelper.DrawVerticalText(A_0, A_2, A_4, A_5, A_1.X, A_1.Y, A_1.Width, A_1.Height);
        }
        else
        {
            // The diagonal of the bounds is the widest the text can be at any angle: bounds of
            // 30x40 allow 50.
            double num = Math.Sqrt(Math.Pow(A_1.Width, 2.0) + Math.Pow(A_1.Height, 2.0));
            // With NoWrap the text stays on one line, and the measured box is centered on the
            // rotated origin, so it can reach past the bounds.
            xstringFormat.FormatFlags = StringFormatFlags.NoWrap;
            SizeF sizeF = A_0.MeasureString(A_2, A_4, (int)num, xstringFormat);
            A_0.TranslateTransform(A_1.Left + A_1.Width / 2, A_1.Top + A_1.Height / 2);
            A_0.RotateTransform(-A_3);
            RectangleF layoutRectangle = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
            A_0.DrawString(A_2, A_4, new SolidBrush(A_5), layoutRectangle, xstringFormat);
            A_0.ResetTransform();
        }
    }
}
