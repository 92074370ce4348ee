/*
 * Turns a ThemeTone and a base color into a derived color. Auto tones first become darken or
 * lighten tones based on brightness, and darken or lighten tones pass a signed amount to
 * ColorMath.rml.
 */
using System.Drawing;

internal struct ColorHelper
{
	/// <summary>
	/// GetBrightness gives HSL lightness from 0 to 1, and only values strictly above this count as
	/// light.
	/// </summary>
	private static readonly float BrightnessThreshold = 0.4f;

	public static Color AdjustForTone(ThemeTone tone, Color color)
	{
		if (tone == ThemeTone.AutoPrimary || tone == ThemeTone.AutoSecondary)
		{
			// Resolving before the switch lets Auto tones land in a darken or lighten case.
			tone = ResolveAutoTone(color, tone);
		}
		// Tones with no case keep zero and still reach rml.
		float amount = 0f;
		switch (tone)
		{
		case ThemeTone.None:
			return Color.Transparent;
		case ThemeTone.WindowText:
			return SystemColors.WindowText;
		case ThemeTone.Original:
			return color;
		case ThemeTone.DarkenPrimary:
			// The darken cases negate the same magnitudes that the lighten cases pass positive.
			amount = 0f - ColorMath.rmj;
			break;
		case ThemeTone.DarkenSecondary:
			amount = 0f - ColorMath.rmk;
			break;
		case ThemeTone.LightenPrimary:
			amount = ColorMath.rmj;
			break;
		case ThemeTone.LightenSecondary:
			amount = ColorMath.rmk;
			break;
		case ThemeTone.Contrast:
			return GetContrastColor(color);
		}
		return ColorMath.rml(color, amount);
	}

	private static ThemeTone ResolveAutoTone(Color color, ThemeTone tone)
	{
		// For example, white (1.0) resolves to darkening and black (0.0) resolves to lightening.
		if (color.GetBrightness() > BrightnessThreshold)
		{
			if (tone == ThemeTone.AutoPrimary)
			{
				return ThemeTone.DarkenPrimary;
			}
			return ThemeTone.DarkenSecondary;
		}
		if (tone == ThemeTone.AutoPrimary)
		{
			return ThemeTone.LightenPrimary;
		}
		return ThemeTone.LightenSecondary;
	}

	private static Color GetContrastColor(Color color)
	{
		if (color.GetBrightness() > BrightnessThreshold)
		{
			return Color.Black;
		}
		return Color.White;
	}
}
