/*
 * Turns an image into a black-and-white mask by brightness while keeping each pixel's alpha, using
 * Opacity as the cutoff in percent of full brightness. The value is read from and written to an
 * element node, passed on to an OpacityEffectNode, and appended to the string data.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;
using static Spire.Presentation.Drawing.ColorFormat;

internal class AlphaTransform : ImageTransformBase, IEffectNodeFactory
{
	internal float Opacity;

	public AlphaTransform(float opacity)
	{
		Opacity = opacity;
	}

	internal AlphaTransform(ElementNode node)
	{
		// If the attribute is absent, the value defaults to 100.
		Opacity = node.bbj(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), "", 100f);
	}

	internal override void Save(ElementNode node)
	{
		node.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), "", Opacity);
	}

	internal override BitmapPixels Apply(BitmapPixels pixels, ActiveSlide slide, ColorTransform transform)
	{
		// Opacity 50 gives a cutoff of 127.5. The weights sum to 0.9999, so even a white pixel
		// scores only about 254.97, and at the default of 100 every pixel turns black.
		float threshold = 255f * Opacity / 100f;
		for (int i = 0; i < pixels.Pixels.Length; i++)
		{
			int pixel = pixels.Pixels[i];
			int alpha = (pixel >> 24) & 0xFF;
			int red = (pixel >> 16) & 0xFF;
			int green = (pixel >> 8) & 0xFF;
			int blue = pixel & 0xFF;
			// At a cutoff of 127.5, RGB (200, 100, 50) scores 42.52 + 71.51 + 3.61 = 117.64, so
			// the pixel becomes black. The array is changed in place, and the same object is
			// returned.
			pixels.Pixels[i] = (alpha << 24) + ((red * 0.2126 + green * 0.7151 + blue * 0.0722 > threshold) ? 16777215 : 0);
		}
		return pixels;
	}

	EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(ActiveSlide slide, ColorTransform transform)
	{
		return new OpacityEffectNode(Opacity);
	}

	internal override string GetStringData(ActiveSlide slide, ColorTransform transform)
	{
		// Because Opacity is appended, two instances that differ only in Opacity produce different
		// strings.
		return base.GetStringData(slide, transform) + Opacity;
	}
}
