using Spire.Presentation.Drawing;
using Xunit;

namespace Enterprise.Tests.Part1
{
	// A picture's hue effect (HueSaturationTransform, the first commit's own class) turns each pixel's hue toward
	// the target hue by its amount, through the picture effects' base and ColorFormat's HSL steps; alpha stays.
	// ImageFormatMapper picks the format to save a picture in from its file extension.
	public class PictureEffectTests
	{
		private static int ShiftHue(int pixel, float targetHue, float amount)
		{
			BitmapPixels pixels = new BitmapPixels(1, 1);
			pixels.Pixels[0] = pixel;
			ImageTransformBase effect = new HueSaturationTransform(targetHue, amount);
			return effect.Apply(pixels, null, null).Pixels[0];
		}

		[Fact]
		public void HueEffect_turns_red_toward_the_target_hue_by_its_amount()
		{
			int red = unchecked((int)0x80FF0000);
			Assert.Equal(unchecked((int)0x8000FF00), ShiftHue(red, 120f, 100f));
			Assert.Equal(unchecked((int)0x80FFFF00), ShiftHue(red, 120f, 50f));
		}

		[Fact]
		public void ImageFormatMapper_maps_lower_case_extensions()
		{
			Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, ImageFormatMapper.GetImageFormat("png", System.Drawing.Imaging.ImageFormat.Bmp));
			Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, ImageFormatMapper.GetImageFormat("jpeg", System.Drawing.Imaging.ImageFormat.Bmp));
		}
	}
}
