/*
 * Draws the host's text with an optional drop shadow and a gradient fill, and sizes the gradient
 * to the measured text. DrawWatermark sets up a TextPainter's fill and shadow from the host's
 * settings. It then measures the text and builds the gradient brush over the measured box before
 * drawing.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class LabelRenderer : ShapeBase
{	 
    internal LabelRenderer(RenderContext renderContext, float left, float top, ShapeStyle style) : base(renderContext, left, top, style)
	{
    }

    internal override void DrawWatermark()
	{		
        RenderContext graphics = this.canvas;
        graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        ColorScheme scheme = this.host.GetColorScheme();
        FontSettings font = this.host.GetFontSettings();
        FontStyle regular = FontStyle.Regular;
        if (font.IsItalic())
        {
            regular = FontStyle.Italic;
        }
        // Shadow alpha is transparency times 255, truncated, so 0.5 gives 127. The shadow size is
        // the X offset minus the inset, also truncated to an int.
        int alpha = (int)(255.0 * scheme.GetShadowTransparency());
        int shadowSize = (int)(scheme.GetShadowOffsetX() - scheme.GetShadowInset());
        this.host.GetFormat().GetFontData().Prepare();
        TextPainter painter = new TextPainter();
        painter.SetFill(this.host.GetFormat().GetBrush(), this.host.GetEffects().GetTransparency(), (int)this.host.GetEffects().GetBlendMode());
        if (scheme.HasShadow())
        {
            painter.SetShadowEnabled(true);
            painter.ResetShadow();
            painter.SetShadow(Color.FromArgb(alpha, scheme.GetShadowColor().R, scheme.GetShadowColor().G, scheme.GetShadowColor().B), shadowSize, new Point((int)scheme.GetShadowOffsetX(), (int)scheme.GetShadowOffsetY()));
        }
        else
        {
            painter.SetShadowEnabled(false);
        }
        // The 10-point font is built only to get its family. Measuring and drawing both use the
        // settings size plus 12.
        Font typeface = new Font(font.GetTypeface(), 10f);
        FontFamily family = typeface.FontFamily;
        StringFormat format = new StringFormat();
        float width = 0f;
        float height = 0f;
        // Measuring must come first, because width and height define the rectangle the gradient
        // brush is built over. Drawing uses the same size, spacing, start point (-10, 0) and
        // format.
        painter.MeasureText(graphics, family, regular, font.GetSize() + 12, font.GetSpacing(), new Point(-10, 0), format, ref width, ref height);
        RectangleF bounds = new RectangleF(0f, 0f, width, height);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(bounds);
        Brush brush = BrushFactory.CreateGradientBrush(this.host.GetFormat(), path);
        painter.SetFill(brush, this.host.GetEffects().GetTransparency(), (int)this.host.GetEffects().GetBlendMode());
        painter.DrawText(graphics, family, regular, font.GetSize() + 12, font.GetSpacing(), new Point(-10, 0), format);
    }
}
