/*
 * Image and colour effect that shifts hue by an angle and scales saturation and lightness by
 * percentages, where 100 leaves a component unchanged. Its parameters come from the constructor or
 * from angle and percent attributes of an XML element, and Save writes them back the same way.
 * Apply runs the HSL round trip in place over every packed ARGB pixel of a buffer, and Transform
 * does the same for one Color. CreateEffectNode passes the raw parameters to an HslEffectNode, and
 * GetStringData appends them to the base string.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using System.Drawing;

internal class HslTransform : ImageTransformBase, IEffectSource
{
    private float hue;

    private float saturation;

    private float luminance;

    public HslTransform(float hue, float saturation, float luminance)
    {
        this.hue = hue;
        this.saturation = saturation;
        this.luminance = luminance;
    }

    internal HslTransform(XmlElementNode element)
    {
        int key = 17;
        // With the 0 fallbacks, a missing value means no hue shift, but saturation and lightness
        // scaled to 0.
        this.hue = element.GetAngleAttribute(TextLineFormatCollection.DecodeString("", key), "", 0f);
        this.saturation = element.GetPercentAttribute(TextLineFormatCollection.DecodeString("", key), "", 0f);
        this.luminance = element.GetPercentAttribute(TextLineFormatCollection.DecodeString("", key), "", 0f);
    }

    internal override void Save(XmlElementNode element)
    {
        int key = 10;
        element.SetAngleAttribute(TextLineFormatCollection.DecodeString("", key), "", this.hue, 0f);
        element.SetPercentAttribute(TextLineFormatCollection.DecodeString("", key), "", this.saturation, 0f);
        element.SetPercentAttribute(TextLineFormatCollection.DecodeString("", key), "", this.luminance, 0f);
    }

    private Color Transform(Color color)
    {
        float h;
        float s;
        float l;
        ColorFormat.RgbToHsl(color.R / 255f, color.G / 255f, color.B / 255f, out h, out s, out l);
        // Only the shift is reduced modulo 360 before it is added; a negative sum is brought back
        // with +360.
        h += this.hue % 360f;
        if (h < 0f)
        {
            h += 360f;
        }
        // Saturation and lightness are scaled by percent/100 and clamped to 0..1, so saturation
        // 150 turns s = 0.4 into 0.6. The original alpha is kept.
        ColorFormat.ColorContext result = ColorFormat.HslToRgb(h, ErrorLogger.Clamp(s * this.saturation / 100f, 0f, 1f), ErrorLogger.Clamp(l * this.luminance / 100f, 0f, 1f));
        return Color.FromArgb(color.A, result.ToColor());
    }

    internal override PixelBuffer Apply(PixelBuffer buffer, ActiveSlide slide, ColorFormat.ColorContext context)
    {
        // Factors are computed once, outside the per-pixel loop.
        float saturationFactor = this.saturation / 100f;
        float luminanceFactor = this.luminance / 100f;
        for (int i = 0; i < buffer.Pixels.Length; i++)
        {
            int pixel = buffer.Pixels[i];
            // Unpack ARGB from the int: alpha in the top byte, then red, green and blue.
            int alpha = pixel >> 24 & 255;
            int red = pixel >> 16 & 255;
            int green = pixel >> 8 & 255;
            int blue = pixel & 255;
            float h;
            float s;
            float l;
            ColorFormat.RgbToHsl(red / 255f, green / 255f, blue / 255f, out h, out s, out l);
            h += this.hue % 360f;
            if (h < 0f)
            {
                h += 360f;
            }
            ColorFormat.ColorContext rgb = ColorFormat.HslToRgb(h, ErrorLogger.Clamp(s * saturationFactor, 0f, 1f), ErrorLogger.Clamp(l * luminanceFactor, 0f, 1f));
            // Repack with the original alpha. Channel × 255 is truncated, so 0.999 gives 254. For
            // example, 0x80FF0000 with hue 120 and both percents 100 becomes 0x8000FF00.
            buffer.Pixels[i] = (alpha << 24) + ((int)(rgb.Red * 255f) << 16) + ((int)(rgb.Green * 255f) << 8) + (int)(rgb.Blue * 255f);
        }
        return buffer;
    }

    EffectNode IEffectSource.CreateEffectNode(ActiveSlide slide, ColorFormat.ColorContext context)
    {
        return new HslEffectNode(this.hue, this.saturation, this.luminance);
    }

    internal override string GetStringData(ActiveSlide slide, ColorFormat.ColorContext context)
    {
        // Base string followed by the three values separated by spaces, for example "…120 100
        // 100".
        return base.GetStringData(slide, context) + this.hue + ' ' + this.saturation + ' ' + this.luminance;
    }
}
