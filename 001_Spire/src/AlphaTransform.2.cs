/*
 * Scales the alpha channel of an image or a colour by a stored percentage, which is read from and
 * written to an XML attribute. The same value also builds an effect node and is part of a string
 * key. Apply rewrites every packed ARGB pixel of the image in place and returns the same object.
 */
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using static Spire.Presentation.Drawing.ColorFormat;

internal class AlphaTransform : ImageTransformBase, IEffectSource
{
    /// <summary>
    /// Percentage of the original opacity: 100 leaves alpha unchanged and 50 halves it.
    /// </summary>
    private float alpha;

    /// <summary>
    /// Initializes a new instance of the AlphaTransform class.
    /// </summary>
    public AlphaTransform(float opacity)
    {
        alpha = ErrorLogger.ᜀ(opacity, 0f, float.PositiveInfinity);
    }

    internal AlphaTransform(XmlElementNode element)
    {
        alpha = element.ᜃ(TextLineFormatCollection.b("", 14), "", 100.0f);
    }

    internal override void Save(XmlElementNode node)
    {
        node.ᜃ(TextLineFormatCollection.b("", 5), "", alpha, 100.0f);
    }

    private System.Drawing.Color ApplyToColor(System.Drawing.Color color)
    {
        return System.Drawing.Color.FromArgb(ErrorLogger.ᜀ((int)(color.A * alpha / 100f), 0, 255), color);
    }

    internal override sprḫ Apply(sprḫ image, ActiveSlide slide, ColorContext context)
    {
        // For example, alpha 50 gives a factor of 0.5, so a pixel alpha of 200 becomes 100.
        float factor = alpha / 100.0f;
        image.ᜅ();
        for (int i = 0; i < image.wdg.Length; i++)
        {
            int pixel = image.wdg[i];
            // The mask is needed because >> on an int is an arithmetic shift, so a pixel whose
            // alpha is 128 or more is negative and would carry sign bits down.
            int pixelAlpha = (pixel >> 24) & 0xFF;
            pixelAlpha = ErrorLogger.ᜀ((int)(pixelAlpha * factor), 0, 255);
            // Only the top byte is replaced, and & 0xFFFFFF keeps the red, green and blue bytes.
            image.wdg[i] = (pixelAlpha << 24) | (image.wdg[i] & 0xFFFFFF);
        }
        return image;
    }

    EffectNode IEffectSource.ᜀ(ActiveSlide slide, ColorContext context)
    {
        return new AlphaEffectNode(alpha);
    }

    internal override string GetStringData(ActiveSlide slide, ColorContext context)
    {
        // Appending alpha means transforms with different percentages give different strings.
        return base.GetStringData(slide, context) + alpha;
    }

    public float AlphaPercent
    {
        get
        {
            return alpha;
        }
        set
        {
            alpha = value;
        }
    }
}
