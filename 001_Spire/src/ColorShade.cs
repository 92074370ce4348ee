/*
 * Shifts a colour's RGB channels toward black or toward white by a ratio and keeps its alpha. A
 * negative ratio scales each channel by 1 plus the ratio, and a positive ratio moves each channel
 * that fraction of the way to 255.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal struct ColorShade
{
	public static Color AdjustBrightness(Color color, float ratio)
	{
		int r = color.R;
		int g = color.G;
		int b = color.B;
		float red = (float)r;
		float green = (float)g;
		float blue = (float)b;
		if (ratio == 0f)
		{
			return color;
		}
		if (ratio < 0f)
		{
			// For example, a ratio of -0.3 becomes 0.7, so a channel of 200 drops to 140.
			ratio = 1f + ratio;
			red *= ratio;
			green *= ratio;
			blue *= ratio;
		}
		else
		{
			// For example, a channel of 100 with a ratio of 0.5 gives 177.5, which the int cast
			// truncates to 177.
			red = (255f - red) * ratio + red;
			green = (255f - green) * ratio + green;
			blue = (255f - blue) * ratio + blue;
		}
		return Color.FromArgb((int)color.A, (int)red, (int)green, (int)blue);
	}

	public static readonly float DefaultDarkenRatio = 0.3f;

	public static readonly float DefaultLightenRatio = 0.5f;
}
