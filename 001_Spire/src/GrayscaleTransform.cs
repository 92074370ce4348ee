/*
 * Converts every pixel of a bitmap to gray in place, keeping each pixel's alpha and writing one
 * weighted luminance value into its red, green and blue bytes. It stores no settings, and the
 * effect factory gets a null effect node.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal class GrayscaleTransform : ImageTransformBase, IEffectNodeFactory
{
    public GrayscaleTransform() : base()
    {
    }

    internal GrayscaleTransform(ElementNode node) : base()
    {
    }

    internal override void Save(ElementNode node)
    {
    }

    internal override BitmapPixels Apply(BitmapPixels pixels, ActiveSlide slide, ColorFormat.ColorTransform colorTransform)
    {
        // Each int is packed as ARGB with alpha in the top byte; for r=100, g=200, b=50 the
        // weighted sum is 167.89, which the cast truncates to 167.
        for (int t = 0; t < pixels.Pixels.Length; t++)
        {
            int argb = pixels.Pixels[t];
            int a = (int)((argb >> 24) & 0xff);
            int r = (int)((argb >> 16) & 0xff);
            int g = (int)((argb >> 8) & 0xff);
            int b = (int)(argb & 0xff);
            int luminance = (int)(r * 0.2126 + g * 0.7151 + b * 0.0722);
            pixels.Pixels[t] = (a << 24) + (luminance << 16) + (luminance << 8) + (luminance << 0);
        }

        return pixels;
    }

    EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(ActiveSlide slide, ColorFormat.ColorTransform colorTransform)
    {
        return NullEffectNode.Instance;
    }
}
