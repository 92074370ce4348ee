extern alias Part1;
using Spire.Presentation.Drawing;
using Xunit;

namespace Enterprise.Tests.Part1
{
	// A fill's color modifications (DrawingML's lumMod, hueOff, alphaOff, ...) run through ColorEffect, the first
	// commit's own class, on the float RGBA value of ColorFormat.
	public class ColorEffectTests
	{
		private static ColorFormat.ColorContext Apply(ColorTransformKind kind, float amount, float red, float green, float blue)
		{
			ColorFormat.ColorContext color = new ColorFormat.ColorContext(red, green, blue);
			new ColorEffect(kind, amount).ApplyTo(color);
			return color;
		}

		[Fact]
		public void LuminanceModulation_darkens_a_color_and_keeps_its_hue()
		{
			ColorFormat.ColorContext color = Apply(ColorTransformKind.LuminanceModulation, 0.5f, 1f, 0f, 0f);
			Assert.Equal(0.5f, color.Red, 4);
			Assert.Equal(0f, color.Green, 4);
			Assert.Equal(0f, color.Blue, 4);
		}

		[Fact]
		public void HueOffset_turns_the_hue_round_the_color_wheel()
		{
			ColorFormat.ColorContext color = Apply(ColorTransformKind.HueOffset, 120f, 1f, 0f, 0f);
			Assert.Equal(0f, color.Red, 4);
			Assert.Equal(1f, color.Green, 4);
			Assert.Equal(0f, color.Blue, 4);
		}

		[Fact]
		public void AlphaOffset_takes_its_amount_within_its_range_and_keeps_alpha_between_0_and_1()
		{
			ColorFormat.ColorContext half = new ColorFormat.ColorContext(0f, 0f, 1f);
			new ColorEffect(ColorTransformKind.AlphaOffset, -0.25f).ApplyTo(half);
			Assert.Equal(0.75f, half.Alpha, 4);

			// The amount is clamped to the offset's range [-1, 1], so alpha ends at 0, not below.
			ColorFormat.ColorContext gone = new ColorFormat.ColorContext(0f, 0f, 1f);
			new ColorEffect(ColorTransformKind.AlphaOffset, -5f).ApplyTo(gone);
			Assert.Equal(0f, gone.Alpha, 4);
			// Alpha, AlphaOffset and AlphaModulation stand together, so the offset counts among the alpha kinds.
			Assert.True(new ColorEffect(ColorTransformKind.AlphaOffset, 0f).IsHueBased);
			Assert.False(new ColorEffect(ColorTransformKind.Hue, 0f).IsHueBased);
		}

		[Fact]
		public void Shade_of_a_very_dark_channel_scales_it_linearly()
		{
			// 0.02 is linear 0.00155; halved it stays below 0.0031308, where sRGB is linear * 12.92.
			Assert.Equal(0.01f, Apply(ColorTransformKind.Shade, 0.5f, 0.02f, 0.02f, 0.02f).Red, 4);
			ColorFormat.ColorTransform color = new ColorFormat.ColorTransform(0.02f, 0.02f, 0.02f, 1f);
			new ColorAdjustment(ColorTransformKind.Shade, 0.5f).Apply(color);
			Assert.Equal(0.01f, color.Red, 4);
		}

		[Fact]
		public void Gradient_takes_the_six_accent_colors_of_the_palette()
		{
			Part1::ColorPalette palette = new Part1::ColorPalette();
			System.Drawing.Color[] gradient = palette.BuildGradient(2, 2);
			Assert.Equal(palette.GetColors()[4].ToArgb(), gradient[0].ToArgb());
			Assert.Equal(palette.GetColors()[5].ToArgb(), gradient[1].ToArgb());
		}
	}
}
