/*
 * Shifts the hue of each pixel in a bitmap toward a target hue by a percentage, carrying
 * saturation, lightness and alpha through unchanged. The two parameters come from the public
 * constructor or from an element node. Save writes them back, the factory interface passes them
 * into the effect node it builds, and GetStringData appends them to the base string data.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation;

internal class HueSaturationTransform : ImageTransformBase, IEffectNodeFactory
{
    private float targetHue;
    private float amount;
    public HueSaturationTransform(float targetHue, float amount)
    {
        this.targetHue = targetHue;
        this.amount = amount;
    }

    internal HueSaturationTransform(ElementNode node)
    {
        this.targetHue = node.bbk(AnimationEffectCollection.b("", 8), "", 0f);
        this.amount = node.bbj(AnimationEffectCollection.b("", 8), "", 0f);
    }

    internal override void Save(ElementNode node)
    {
        node.bbg(AnimationEffectCollection.b("", 12), "", this.targetHue, 0f);
        node.bbj(AnimationEffectCollection.b("", 12), "", this.amount, 0f);
    }

    internal override BitmapPixels Apply(BitmapPixels bitmap, ActiveSlide slide, ColorFormat.ColorTransform transform)
    {
        // The amount is a percentage: 100 moves each hue all the way to targetHue, 0 leaves it
        // where it is, and 50 moves it halfway.
        float factor = this.amount / 100f;
        for (int i = 0; i < bitmap.Pixels.Length; i++)
        {
            int pixel = bitmap.Pixels[i];
            // Pixels are packed 32-bit ARGB ints; each channel is unpacked to 0..255, then scaled
            // to 0..1 before the conversion.
            int alpha = (pixel >> 0x18) & 0xff;
            int red = (pixel >> 0x10) & 0xff;
            int green = (pixel >> 8) & 0xff;
            int blue = (pixel >> 0) & 0xff;
            float hue;
            float saturation;
            float lightness;
            ColorFormat.abog(((float)red) / 255f, ((float)green) / 255f, ((float)blue) / 255f, out hue, out saturation, out lightness);
            // The difference is wrapped into -180..180 so the hue moves the shorter way round the
            // circle. For example, with hue 350, target 30 and amount 50, delta -320 becomes 40,
            // the hue becomes 370 and then wraps to 10.
            float delta = this.targetHue - hue;
            delta %= 360f;
            if (delta < -180f)
            {
                delta += 360f;
            }
            else if (delta > 180f)
            {
                delta -= 360f;
            }
            hue += delta * factor;
            hue %= 360f;
            ColorFormat.ColorTransform color = ColorFormat.abok(hue, saturation, lightness);
            // Channels are truncated, not rounded, back to 0..255, and each pixel is overwritten
            // in place, so the returned bitmap is the input object.
            bitmap.Pixels[i] = (alpha << 0x18) + (((int)(color.abor * 255f)) << 0x10) + (((int)(color.abos * 255f)) << 8) + ((int)(color.abot * 255f));
        }

        return bitmap;
    }

    EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(ActiveSlide slide, ColorFormat.ColorTransform transform)
    {
        return new ScalePair(this.targetHue, this.amount);
    }

    internal override string GetStringData(ActiveSlide slide, ColorFormat.ColorTransform transform)
    {
        // Because the leading operand is a string, the char is appended as a separator; for
        // example, base X with 30 and 50 gives X30 50.
        return (base.GetStringData(slide, transform) + this.targetHue + ' ' + this.amount);
    }
}
