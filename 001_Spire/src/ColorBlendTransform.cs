/*
 * Recolors a bitmap as a two-color blend. Apply resolves a start and an end color for the given
 * slide and color transform, then places each pixel on the line between them by its luminance,
 * keeping the pixel's alpha. The same resolved pair also feeds the effect node and the string
 * form. Save, the element-reading constructor and Clone carry the two ColorFormat values into XML
 * and into copies.
 */
using static Spire.Presentation.Drawing.ColorFormat;
using System.Drawing;
using Spire.Presentation.Drawing;

internal class ColorBlendTransform : ImageTransformBase,
	IEffectNodeFactory
{
    private ColorFormat startColor;

    private ColorFormat endColor;

    public ColorBlendTransform()
    {
        this.startColor = new ColorFormat((Spire.Presentation.IActiveSlide)null);
        this.endColor = new ColorFormat((Spire.Presentation.IActiveSlide)null);
    }

    /// <summary>
    /// Fills the start color from the element itself and the end color from the element's last
    /// child.
    /// </summary>
    internal ColorBlendTransform(ElementNode element)
    {
        this.startColor = new ColorFormat((Spire.Presentation.IActiveSlide)null);
        this.startColor.abog(element, true);
        this.endColor = new ColorFormat((Spire.Presentation.IActiveSlide)null);
        this.endColor.aboi((ElementNode)element.LastChild);
    }

    public ColorFormat StartColor()
    {
        return this.startColor;
    }

    public ColorFormat EndColor()
    {
        return this.endColor;
    }

    internal override void Save(ElementNode element)
    {
        // Clears the element first so only the two colors written next remain, and start is
        // written before end.
        element.RemoveAll();
        this.startColor.abog(element, (string)null, true);
        this.endColor.abog(element, (string)null, true);
    }

    internal override BitmapPixels Apply(BitmapPixels image, Spire.Presentation.ActiveSlide slide, ColorTransform transform)
    {
        Color start = this.startColor.aboi(slide, transform);
        Color end = this.endColor.aboi(slide, transform);
        int startRed = start.R;
        // Each range is signed, so an end channel darker than the start channel makes the blend
        // run downward.
        int redRange = end.R - startRed;
        int startGreen = start.G;
        int greenRange = end.G - startGreen;
        int startBlue = start.B;
        int blueRange = end.B - startBlue;
        for (int i = 0; i < image.Pixels.Length; i++)
        {
            int pixel = image.Pixels[i];
            int alpha = pixel >> 24 & 255;
            int red = pixel >> 16 & 255;
            int green = pixel >> 8 & 255;
            int blue = pixel & 255;
            // The weights add up to 0.9999, so luminance stays in 0..1 and each blended channel
            // stays between its start and end values. For example, pure green 255 gives 0.7151, so
            // with a black start and a white end every channel becomes (int)(255*0.7151)=182,
            // truncated.
            float luminance = ((float)red * 0.2126f + (float)green * 0.7151f + (float)blue * 0.0722f) / 255f;
            // Alpha is kept as it was. Shifting it left by 24 can give a negative int, but its
            // bits still land in the top byte, above the three color channels.
            image.Pixels[i] = (alpha << 24) + ((int)((float)startRed + (float)redRange * luminance) << 16) + ((int)((float)startGreen + (float)greenRange * luminance) << 8) + (int)((float)startBlue + (float)blueRange * luminance);
        }
        return image;
    }

    internal override ImageTransformBase Clone()
    {
        // The clone gets its own ColorFormat objects from the default constructor, filled from
        // this instance's colors.
        ColorBlendTransform clone = new ColorBlendTransform();
        clone.startColor.abog(this.startColor);
        clone.endColor.abog(this.endColor);
        return clone;
    }

    EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(Spire.Presentation.ActiveSlide slide, ColorTransform transform)
    {
        return new ColorPairEffectNode(this.startColor.aboi(slide, transform), this.endColor.aboi(slide, transform));
    }

    internal override string GetStringData(Spire.Presentation.ActiveSlide slide, ColorTransform transform)
    {
        string[] array = new string[4];
        array[0] = base.GetStringData(slide, transform);
        array[1] = this.startColor.aboi(slide, transform).ToString();
        array[2] = " ";
        array[3] = this.endColor.aboi(slide, transform).ToString();
        return string.Concat(array);
    }
}
