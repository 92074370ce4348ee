/*
 * Applies a brightness and a contrast adjustment, both held as percentages, to packed 32-bit ARGB
 * pixels, changing the buffer in place and returning it. The two percentages are set directly or
 * read from an element node. Save writes them back, and they are also handed out as a coordinate
 * pair and appended to the base string data.
 */
using System;
using System.Drawing.Imaging;

#pragma warning disable 1591

internal class BrightnessContrastTransform : Spire.Presentation.Drawing.ImageTransformBase, IEffectNodeFactory
	{
		private float brightnessPercent;

		private float contrastPercent;

		/// <summary>Initializes a new instance of the BrightnessContrastTransform class.</summary>
		public BrightnessContrastTransform(float A_0, float A_1)
		{
			brightnessPercent = A_0;
			contrastPercent = A_1;
		}

		internal BrightnessContrastTransform(ElementNode node)
		{
			brightnessPercent = node.bbj(Spire.Presentation.Collections.AnimationEffectCollection.b("\x0003000A\x00150001", 17), "", 0.0f);
			contrastPercent = node.bbj(Spire.Presentation.Collections.AnimationEffectCollection.b("\x001F0002\x0005\x0016", 17), "", 0.0f);
		}

		internal override void Save(ElementNode node)
		{
			node.bbj(Spire.Presentation.Collections.AnimationEffectCollection.b("\x00070012\x0006\x000B", 5), "", brightnessPercent, 0.0f);
			node.bbj(Spire.Presentation.Collections.AnimationEffectCollection.b("\x0001000B\x00120014\x00090009", 5), "", contrastPercent, 0.0f);
		}

		internal override BitmapPixels Apply(BitmapPixels pixels, Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorTransform colorTransform)
		{
			// With brightness 0 and contrast 0 this gives brightness -127.5, offset 127.5 and a
			// factor of tan(45°) = 1, so each channel maps to itself. At contrast 0 each channel
			// rises by 2.55 per brightness percent, so 100 gives +255. Contrast -100 gives a
			// factor of 0, which flattens every channel to offset.
			float brightness = (brightnessPercent / 100f / 2f - 0.5f) * 255f;
			float offset = brightness + 255f;
			float contrast = (float) System.Math.Tan((contrastPercent / 100f + 1f) * Math.PI / 4.0);
			for (int i = 0; i < pixels.Pixels.Length; i++)
			{
				int pixel = pixels.Pixels[i];
				int a = (pixel >> 24) & 0xFF;
				int r = (pixel >> 16) & 0xFF;
				int g = (pixel >> 8) & 0xFF;
				int b = pixel & 0xFF;

				r = (int) System.Math.Round((r + brightness) * contrast + offset);
				g = (int) System.Math.Round((g + brightness) * contrast + offset);
				b = (int) System.Math.Round((b + brightness) * contrast + offset);

				// Alpha is kept as read, while each colour channel is clamped to 0–255 before it
				// is shifted back into place.
				pixels.Pixels[i] =
					(a << 24) +
					(GraphicsUtils.ClampInt(r, 0, 255) << 16) +
					(GraphicsUtils.ClampInt(g, 0, 255) << 8) +
					GraphicsUtils.ClampInt(b, 0, 255);
			}
			return pixels;
		}

		Spire.Presentation.Drawing.EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(Spire.Presentation.ActiveSlide A_0, Spire.Presentation.Drawing.ColorFormat.ColorTransform A_1)
		{
			return new CoordinatePair(brightnessPercent, contrastPercent);
		}

		internal override string GetStringData(Spire.Presentation.ActiveSlide A_0, Spire.Presentation.Drawing.ColorFormat.ColorTransform A_1)
		{
			// For brightness 20 and contrast -10 this appends "20 -10" to the base text.
			return base.GetStringData(A_0, A_1) + brightnessPercent + ' ' + contrastPercent;
		}
	}
