/*
 * Turns each pixel's alpha into an on/off mask. The transform rewrites the ARGB integers of the
 * given BitmapPixels in place and returns that same object. The factory method hands back a single
 * shared effect node.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal class AlphaMaskTransform : ImageTransformBase, IEffectNodeFactory
{
    // Methods

    public AlphaMaskTransform()
    {
    }

    internal AlphaMaskTransform(ElementNode element)
    {
    }

    internal override void Save(ElementNode element)
    {
    }

    internal override BitmapPixels Apply(BitmapPixels pixels, ActiveSlide slide, ColorFormat.ColorTransform transform)
    {
        int alpha;
        for (int i = 0; i < pixels.Pixels.Length; i++)
        {
            int pixel = pixels.Pixels[i];
            // The right shift of a negative int sign-extends, so the 0xff mask is needed to get
            // the alpha byte as a value from 0 to 255.
            alpha = (pixel >> 24) & 0xff;
            // Any partial alpha becomes fully opaque with RGB kept, for example 0x80112233 becomes
            // 0xFF112233. A pixel whose alpha is already 0 keeps both its zero alpha and its RGB.
            if (alpha > 0)
            {
                pixels.Pixels[i] = pixels.Pixels[i] | unchecked((int)0xff000000);
            }
            else
            {
                pixels.Pixels[i] = pixels.Pixels[i] & 0xffffff;
            }
        }
        return pixels;
    }

    EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(ActiveSlide slide, ColorFormat.ColorTransform transform)
    {
        // Every call returns the same SharedEffectNode.Instance for any slide and transform.
        return SharedEffectNode.Instance;
    }
}
