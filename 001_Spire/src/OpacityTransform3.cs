/*
 * Scales the alpha channel of every pixel by a percentage, where 100 leaves alpha unchanged. The
 * percentage comes either from a number, clamped below at zero, or from an XML node that defaults
 * it to 100. It is saved back to XML, passed to an OpacityEffectNode2 on request, and appended to
 * the string returned by GetStringData.
 */
using System.Drawing;

using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

using static Spire.Presentation.Drawing.ColorFormat;

/// <summary>
/// Represents an effect that scales the alpha channel of an image by a percentage.
/// </summary>
internal class OpacityTransform3 : ImageTransformBase, IEffectNodeFactory
{
    private float luminanceValue;

    
    public OpacityTransform3(float value)
    {
        // Negative input becomes 0, which makes every pixel fully transparent. There is no upper
        // clamp, so values above 100 can raise alpha up to 255.
        luminanceValue = GraphicsUtils.ClampFloat(value, (float)0, float.PositiveInfinity);
    }

    
    internal OpacityTransform3(ElementNode xml)
    {
        luminanceValue = xml.bbj(AnimationEffectCollection.b("", 11), "", 100f);
    }

    internal override void Save(ElementNode element)
    {
        element.bbj(AnimationEffectCollection.b("", 4), "", luminanceValue, 100f);
    }

    Color AdjustColor(Color color)
    {
        return Color.FromArgb(GraphicsUtils.ClampInt((int)(color.A * this.luminanceValue / 100f), 0, 255), color);
    }

    internal override BitmapPixels Apply(BitmapPixels image, ActiveSlide slide, ColorTransform context)
    {
        // For example, 50 gives a = 0.5, so a pixel with alpha 200 ends with alpha 100.
        float a = luminanceValue / 100.0f;
        image.MarkUnknown();

        for (int i = 0; i < image.Pixels.Length; i++)
        {
            int size = image.Pixels[i];
            uint alpha = (uint)(size & 0xff000000) >> 24;
            alpha = (uint)GraphicsUtils.ClampInt((int)(alpha * a), 0, 255);

            // Keeps the low 24 colour bits and replaces only the top byte with the scaled alpha.
            image.Pixels[i] = (int)((alpha << 24) | (uint)(image.Pixels[i] & 0x00ffffff));
        }

        return image;


    }

    EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(ActiveSlide slide, ColorTransform context)
    {
        return new OpacityEffectNode2(luminanceValue);
    }

    internal override string GetStringData(ActiveSlide slide, ColorTransform context)
    {
        // Appending the percentage makes the string differ whenever the percentage differs.
        return base.GetStringData(slide, context) + luminanceValue;
    }

    /// <summary>
    /// Gets or sets the alpha percentage of the effect.
    /// </summary>
    public float LuminanceValue
    {
        get
        {
            return this.luminanceValue;
        }

        set
        {
            this.luminanceValue = value;
        }
    }
}
