/*
 * Turns a ColorState into a concrete color: fixed states return a set color, step states shift
 * brightness through ColorAdjuster, and auto and contrast states first test the color's brightness
 * against a 0.4 threshold.
 */
using System.Drawing;

internal struct ColorContrastHelper
{
	private static readonly float BrightnessThreshold;

	public static Color ResolveStateColor(ColorState state, Color color)
	{
		if (state == ColorState.AutoPrimary || state == ColorState.AutoSecondary)
		{
			// Auto states become a darken step for bright colors and a lighten step for dark ones,
			// e.g. white (brightness 1.0) with AutoPrimary darkens by PrimaryStep.
			state = ResolveAutoState(color, state);
		}
		float amount = 0f;
		switch (state)
		{
		case ColorState.Transparent:
			return Color.Transparent;
		case ColorState.WindowText:
			return SystemColors.WindowText;
		case ColorState.Unchanged:
			return color;
		case ColorState.DarkenPrimary:
			amount = -ColorAdjuster.PrimaryStep;
			break;
		case ColorState.DarkenSecondary:
			amount = -ColorAdjuster.SecondaryStep;
			break;
		case ColorState.LightenPrimary:
			amount = ColorAdjuster.PrimaryStep;
			break;
		case ColorState.LightenSecondary:
			amount = ColorAdjuster.SecondaryStep;
			break;
		case ColorState.Contrast:
			return GetContrastColor(color);
		}
		// Any state not handled above reaches here with amount 0.
		return ColorAdjuster.AdjustBrightness(color, amount);
	}

	private static ColorState ResolveAutoState(Color color, ColorState state)
	{
		if (color.GetBrightness() > BrightnessThreshold)
		{
			if (state == ColorState.AutoPrimary)
			{
				return ColorState.DarkenPrimary;
			}
			return ColorState.DarkenSecondary;
		}
		if (state == ColorState.AutoPrimary)
		{
			return ColorState.LightenPrimary;
		}
		return ColorState.LightenSecondary;
	}

	private static Color GetContrastColor(Color color)
	{
		if (color.GetBrightness() > BrightnessThreshold)
		{
			return Color.Black;
		}
		return Color.White;
	}

	static ColorContrastHelper()
	{
		BrightnessThreshold = 0.4f;
	}
}
