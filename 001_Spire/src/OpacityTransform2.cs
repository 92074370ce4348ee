/*
 * Sets one fixed alpha on every pixel of a bitmap from an opacity percentage, leaving the colour
 * bytes untouched, and reads or writes that percentage as a float attribute of an element node.
 * The same value also goes into the string data and the alpha effect node.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal class OpacityTransform2 : ImageTransformBase, IEffectNodeFactory
{
    private float opacity;
    public OpacityTransform2(float opacity) : base()
    {
        this.opacity = opacity;
    }

    internal OpacityTransform2(ElementNode node) : base()
    {
        // Falls back to 0 when the attribute is absent.
        opacity = node.ReadFloatAttribute(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("hmdhg<Ufhrha4ihl8", 4), "\u0012\bH\u0013\u0001\b\u0019\n\u0018\u001b\u0001", 0F);
    }

    internal override void Save(ElementNode node)
    {
        node.WriteFloatAttribute(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("hmdhg<Ufhrha4ihl8", 0), "\u0012\bH\u0013\u0001\b\u0019\n\u0018\u001b\u0001", opacity);
    }

    internal override BitmapPixels Apply(BitmapPixels pixels, ActiveSlide slide, ColorFormat.ColorTransform colorTransform)
    {
        if (opacity < 100)
        {
            pixels.MarkSet();
        }
        else
        {
            pixels.MarkClear();
        }

        // Maps the 0–100 percentage to 0–255 and shifts it into the alpha byte; 50 gives 127.5,
        // which Math.Round's default round-to-even turns into 128, and results outside 0–255 are
        // clamped.
        int alpha = GraphicsUtils.ClampInt((int)System.Math.Round((double)(opacity * 255.0f / 100)), 0, 255) << 24;
        for (int t = 0; t < pixels.Pixels.Length; t++)
        {
            pixels.Pixels[t] = alpha | (pixels.Pixels[t] & 0xffffff);
        }

        return pixels;
    }

    internal override string GetStringData(ActiveSlide slide, ColorFormat.ColorTransform colorTransform)
    {
        // Appending the opacity gives different strings to transforms that differ only in opacity.
        return base.GetStringData(slide, colorTransform) + opacity;
    }

    EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(ActiveSlide slide, ColorFormat.ColorTransform colorTransform)
    {
        return new AlphaEffectNode(opacity);
    }
}
