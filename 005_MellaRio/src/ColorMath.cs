/*
 * Lightens or darkens a color by a tint factor and keeps its alpha. A negative tint scales each
 * channel toward black, and a positive tint moves each channel toward 255 by that fraction.
 */
using System.Drawing;

internal struct ColorMath
{
	static ColorMath()
	{
		ColorMath.DefaultTintLow = 0.3f;
		ColorMath.DefaultTintHigh = 0.5f;
	}

	public static Color ShadeColor(Color color, float tint)
	{
		float red = color.R;
		float green = color.G;
		float blue = color.B;
		if (tint == 0f)
		{
			return color;
		}
		if (tint < 0f)
		{
			tint = 1f + tint;
			red *= tint;
			green *= tint;
			blue *= tint;
		}
		else
		{
			// For example, red 100 with tint 0.5 gives (155 × 0.5) + 100 = 177.5, and the int cast
			// truncates that to 177.
			red = (255f - red) * tint + red;
			green = (255f - green) * tint + green;
			blue = (255f - blue) * tint + blue;
		}
		return Color.FromArgb(color.A, (int)red, (int)green, (int)blue);
	}

	public static readonly float DefaultTintLow;

	public static readonly float DefaultTintHigh;
}
