/// <summary>
/// Holds a tint color and an opacity value; IsSameAs treats two tints as matching only when opacity
/// is exactly equal and the alpha, red, green and blue channels all agree, and other must be
/// non-null.
/// </summary>
internal class ColorTint
{
	private System.Drawing.Color tint;

	private float opacity;

	public System.Drawing.Color Tint
	{
		get
		{
			return tint;
		}
		set
		{
			tint = value;
		}
	}

	public float Opacity
	{
		get
		{
			return opacity;
		}
		set
		{
			opacity = value;
		}
	}

	internal bool IsSameAs(ColorTint other)
	{
		if (Opacity != other.Opacity)
		{
			return false;
		}
		System.Drawing.Color own = Tint;
		System.Drawing.Color others = other.Tint;
		if (own.A != others.A)
		{
			return false;
		}
		if (own.R != other.Tint.R)
		{
			return false;
		}
		if (own.G != other.Tint.G)
		{
			return false;
		}
		return own.B == other.Tint.B;
	}
}
