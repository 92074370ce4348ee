using System.Drawing;

// TextMeasurer's steps under the overload-group names that the chart label layouts call (vcw, vcx, vcz, vde), told
// apart by their argument types as the callers pass them. Not given: vdc/vdd (their callers pass the Alignment enum)
// and vdh (its meaning, widest line with or without the typographic format, is not told by its one caller).
internal partial struct TextMeasurer
{
    internal static Size vcw(RenderContext context, string text, int angle, Font font, SizeF layoutSize, TextAlignment alignment, TextAlignment lineAlignment)
    {
        return MeasureRotatedText(context, text, angle, font, layoutSize, alignment, lineAlignment);
    }

    internal static Size vcx(RenderContext context, string text, int angle, Font font, SizeF layoutSize, TextAlignment alignment, TextAlignment lineAlignment)
    {
        return MeasureRotatedLayout(context, text, angle, font, layoutSize, alignment, lineAlignment);
    }

    internal static Size vcx(RenderContext context, string text, int angle, Font font, Size layoutSize, TextAlignment alignment, TextAlignment lineAlignment)
    {
        return MeasureRotatedFromSize(context, text, angle, font, layoutSize, alignment, lineAlignment);
    }

    internal static SizeF vcx(RenderContext context, string text, Font font, SizeF layoutSize)
    {
        return MeasureWrappedText(context, text, font, layoutSize);
    }

    internal static StringAlignment vcx(TextAlignment alignment)
    {
        return ToStringAlignment(alignment);
    }

    internal static SizeF vcz(RenderContext context, string text, Font font)
    {
        return MeasureUnboundedText(context, text, font);
    }

    internal static Size vde(RenderContext context, string text, Font font)
    {
        return MeasureTextSize(context, text, font);
    }
}
