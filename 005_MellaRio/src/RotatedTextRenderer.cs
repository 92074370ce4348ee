/*
 * Paints and measures chart text boxes: a node or label gets its box filled, an optional border,
 * and then its text drawn at the requested rotation through DrawRotatedText. The measuring helpers
 * pass the same text, font, angle and alignment to TextMeasurer so that layout sizes match what is
 * painted. PaintNode may switch the context's text hint to anti-aliasing while drawing and puts it
 * back afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal partial struct RotatedTextRenderer
{
    public static void PaintNode(ChartModel2 chart, PathLayer node)
    {
        // Nothing is painted for a node whose parent is a ValueRange while the plot area is
        // hidden.
        if (node.GetCore().GetParent() is ValueRange && chart.GetPlotArea().IsHidden())
        {
            return;
        }
        Extent extent = node.GetCore();
        if (!node.IsVisible())
        {
            return;
        }
        RenderContext gp = chart.GetContext();
        // Bounds are refreshed before being read, so the fill, border and text all use the current
        // geometry.
        node.GetCore().UpdateBounds();
        Rectangle bounds = node.GetCore().Bounds;
        Brush brush = BrushPainter.CreateBrush(node.GetCore().GetFill(), PathBounds.ToRectangleF(bounds));
        try
        {
            gp.FillRectangle(brush, bounds);
        }
        finally {
           // The brush is disposed even when the fill throws.
           if (brush != null) brush.Dispose();
        }
        if (node.GetCore().GetBorder().IsVisible())
        {
            gp.DrawRectangle(PenFactory.CreatePen(node.GetCore().GetBorder()), bounds);
        }
        // The current hint is saved so it can be restored after the text is drawn.
        TextRenderingHint hint = chart.GetContext().GetTextRenderingHint();
        if (chart.GetChartArea().GetFill().IsVisible() && node.GetCore().GetFill().IsVisible())
        {
            chart.GetContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }
        DrawRotatedText(
            chart.GetContext(),
            extent.Bounds,
            node.GetText(),
            node.GetRevision(),
            extent.GetFont(),
            extent.GetFontColor(),
            node.GetHorizontalAlignment(),
            node.GetRightStyle()
        );
        // This mirrors the earlier check, so the hint is restored only in the case where it was
        // switched.
        if (chart.GetChartArea().GetFill().IsVisible() && extent.GetFill().IsVisible())
        {
            chart.GetContext().SetTextRenderingHint(hint);
        }
    }

    public static void PaintItem(ChartModel2 chart, LabelBox label)
    {
        if (label.GetPlacement() == LabelPlacement.None)
        {
            return;
        }
        if (!label.IsVisible())
        {
            return;
        }
        RenderContext gp = chart.GetContext();
        Extent sprite = label.GetExtent();
        sprite.UpdateBounds();
        Rectangle bounds = sprite.Bounds;
        Brush brush = BrushPainter.CreateBrush(sprite.GetFill(), PathBounds.ToRectangleF(bounds));
        try
        {
            gp.FillRectangle(brush, bounds);
        }
        finally {
           if (brush != null) brush.Dispose();
        }
        if (sprite.GetBorder().IsVisible())
        {
            gp.DrawRectangle(PenFactory.CreatePen(sprite.GetBorder()), bounds);
        }
        DrawRotatedText(
            chart.GetContext(),
            sprite.Bounds,
            label.GetText(),
            label.GetRotation(),
            sprite.GetFont(),
            sprite.GetFontColor(),
            label.GetHorizontalAlignment(),
            label.GetVerticalAlignment()
        );
    }

    public static Size MeasureItem(ChartModel2 chart, LabelBox label, SizeF maxSize, Rectangle area)
    {
        Extent sprite = label.GetExtent();
        // The size stays zero when the label has no placement or is hidden, and that zero is still
        // stored below so layout sees an empty box.
        Size size = new Size(0, 0);
        if (label.GetPlacement() != LabelPlacement.None && label.IsVisible())
        {
            size = TextMeasurer.MeasureText(chart.GetContext(), label.GetText(), label.GetRotation(), sprite.GetFont(), maxSize, label.GetHorizontalAlignment(), label.GetVerticalAlignment());
            // The box's maximum width and height are limited to the available area.
            sprite.SetMaxWidth(area.Width);
            sprite.SetMaxHeight(area.Height);
        }
        sprite.ContentBounds.Size = size;
        return size;
    }

    public static Size MeasureText(RenderContext context, PathLayer node, SizeF maxSize)
    {
        return TextMeasurer.MeasureText(context, node.GetText(), node.GetRevision(), node.GetCore().GetFont(), maxSize, node.GetHorizontalAlignment(), node.GetRightStyle());
    }

    public static void DrawRotatedText(RenderContext context, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignment horizontal, TextAlignment vertical)
    {
        StringFormat stringFormat = new StringFormat();
        stringFormat.Alignment = TextMeasurer.ToStringAlignment(horizontal);
        stringFormat.LineAlignment = TextMeasurer.ToStringAlignment(vertical);
        // The branch is chosen by the absolute angle (0, 90, 255 or any other value), but the
        // signed angle sets the direction of the turn.
        int num = Math.Abs(angle);
        if (num != 0)
        {
            if (num != 90)
            {
                if (num != 255)
                {
                    // The box diagonal is the widest a rotated single line can be. For a 30x40 box
                    // it is 50, and it is the width limit for the no-wrap measurement.
                    double num2 = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
                    stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                    SizeF sizeF = context.MeasureString(text, font, (int)num2, stringFormat);
                    // The origin is moved to the box centre and turned by -angle, because GDI+
                    // rotates clockwise for positive degrees.
                    context.TranslateTransform(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
                    context.RotateTransform(-angle);
                    // The measured text rectangle is centred on the new origin so that it spins
                    // about its middle.
                    RectangleF rect = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
                    context.DrawString(text, font, new SolidBrush(color), rect, stringFormat);
                    // This clears the entire transform, not only the translation and rotation
                    // added here.
                    context.ResetTransform();
                    return;
                }
                TextMeasurer.DrawVerticalText(context, text, font, color, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                return;
            }
        }
        else
        {
            context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
            return;
        }
        context.TranslateTransform(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
        context.RotateTransform(-angle);
        // A quarter turn swaps width and height around the centre, so a 20x100 box becomes
        // (-50,-10,100,20).
        bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
        context.DrawString(text, font, new SolidBrush(color), bounds, stringFormat);
        context.ResetTransform();
    }
}
