using Spire.Presentation;
using Spire.Presentation.Drawing;

/// <summary>
/// Pixel transform whose Apply rewrites the pixel array in place and returns the same object. It
/// saves and loads no settings, and its factory returns the shared EffectNodeSingleton.Instance.
/// </summary>
internal class OpaqueImageTransform : ImageTransformBase, IEffectNodeFactory
{
	public OpaqueImageTransform()
	{
	}

	internal OpaqueImageTransform(ElementNode node)
	{
	}

	internal override void Save(ElementNode node)
	{
	}

	internal override BitmapPixels Apply(BitmapPixels pixels, ActiveSlide slide, ColorFormat.ColorTransform transform)
	{
		for (int i = 0; i < pixels.Pixels.Length; i++)
		{
			int pixel = pixels.Pixels[i];
			int alpha = pixel >> 24 & 255;
			// A pixel that is not fully opaque has its alpha byte cleared, so 0x80FF0000 becomes
			// 0x00FF0000; pixels with alpha 255 keep their value.
			pixels.Pixels[i] = ((alpha < 255) ? (pixels.Pixels[i] & 16777215) : (pixels.Pixels[i] | -16777216));
		}
		return pixels;
	}

	EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(ActiveSlide slide, ColorFormat.ColorTransform transform)
	{
		return EffectNodeSingleton.Instance;
	}
}
