/*
 * Darkens a color toward black for negative factors or lightens it toward white for positive ones,
 * keeping alpha.
 */
using System.Drawing;

internal struct ColorShader
{
	static ColorShader()
	{
		DarkFactor = 0.3f;
		LightFactor = 0.5f;
	}

	public static readonly float DarkFactor;

	public static readonly float LightFactor;

	public static Color AdjustBrightness(Color color, float factor)
	{
		if (factor == 0f)
		{
			return color;
		}
		float red = color.R;
		float green = color.G;
		float blue = color.B;
		if (factor < 0f)
		{
			factor = 1f + factor;
			red *= factor;
			green *= factor;
			blue *= factor;
		}
		else
		{
			// Moves each channel that fraction toward 255: factor 0.5 turns 100 into 177.5,
			// truncated to 177.
			red = (255f - red) * factor + red;
			green = (255f - green) * factor + green;
			blue = (255f - blue) * factor + blue;
		}
		return Color.FromArgb((int)color.A, (int)red, (int)green, (int)blue);
	}
}
