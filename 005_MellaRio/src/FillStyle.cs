/*
 * Holds a fill colour and opacity. Matches is true only when the opacity and all four ARGB
 * channels are equal.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class FillStyle
{

	private Color color;

	private float opacity;

	public Color GetColor()
	{
		return color;
	}

	public void SetColor(Color value)
	{
		color = value;
	}

	public float GetOpacity()
	{
		return opacity;
	}

	public void SetOpacity(float value)
	{
		opacity = value;
	}

	internal bool Matches(FillStyle other)
	{
		// The checks run in the order opacity, A, R, G, B, and the first difference returns false.
		// A null other throws on its first call.
		if (GetOpacity() != other.GetOpacity())
		{
			return false;
		}
		Color color = GetColor();
		if (color.A != other.GetColor().A)
		{
			return false;
		}
		Color color2 = GetColor();
		if (color2.R != other.GetColor().R)
		{
			return false;
		}
		Color color3 = GetColor();
		if (color3.G != other.GetColor().G)
		{
			return false;
		}
		Color color4 = GetColor();
		return color4.B == other.GetColor().B;
	}
}
