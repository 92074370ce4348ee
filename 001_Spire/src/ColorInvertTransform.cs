/*
 * Image transform that inverts the alpha channel of every pixel in place and keeps each pixel's
 * color bits. It also holds a ColorFormat, which it loads from or saves to an element node and
 * turns into a colored effect node when asked.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal class ColorInvertTransform : ImageTransformBase, IEffectNodeFactory
{
    private ColorFormat colorFormat;

    public
        ColorInvertTransform()
    {
        colorFormat = new ColorFormat((IActiveSlide) this);
    }

    internal
        ColorInvertTransform(ElementNode A_0)
    {
        colorFormat = ColorFormat.abog(A_0, (IActiveSlide) this);
    }

    internal override void Save(ElementNode A_0)
    {
        colorFormat.aboi(A_0, (string) null, true);
    }

    internal override BitmapPixels Apply(BitmapPixels A_0, ActiveSlide A_1, ColorFormat.ColorTransform A_2)
    {
        for (int index = 0; index < A_0.Pixels.Length; index++)
        {
            int pixel = A_0.Pixels[index];
            int alpha = (pixel >> 24 & 255);
            alpha = 255 - alpha;
            // The 0xFFFFFF mask keeps red, green and blue. For example, 0x80FF0000 has alpha 128,
            // which becomes 127, giving 0x7FFF0000.
            A_0.Pixels[index] = alpha << 24 | A_0.Pixels[index] & 16777215;
        }
        return A_0;
    }

    internal override ImageTransformBase Clone()
    {
        ColorInvertTransform clone = new ColorInvertTransform();
        // Loads this format into the fresh ColorFormat that the clone's own constructor created.
        clone.colorFormat.abog(colorFormat);
        return clone;
    }

    EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(ActiveSlide A_0, ColorFormat.ColorTransform A_1)
    {
        return new ColoredEffectNode(colorFormat.aboi(A_0, A_1));
    }
}
