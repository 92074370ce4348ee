/// <summary>
/// Specialized color class
/// </summary>
internal class ColorHelper
{
	internal static System.Drawing.Color TransparentColor()
	{
		return System.Drawing.Color.Transparent;
	}

	internal static string GetColorName( System.Drawing.Color color )
	{
		return color.Name;
	}

	internal static bool IsColorEmpty( System.Drawing.Color color )
	{
		return color.IsEmpty;
	}

	/// <summary>IsColorEmpty under the name its callers use (an empty colour is read as white or as none).</summary>
	internal static bool afzt(System.Drawing.Color color)
	{
		return IsColorEmpty(color);
	}

	internal static bool IsNamedColor(System.Drawing.Color color)
	{
		return color.IsKnownColor;
	}

	internal static byte GetBlue(System.Drawing.Color color)
	{
		return color.B;
	}

	internal static byte GetGreen(System.Drawing.Color color)
	{
		return color.G;
	}

	internal static byte GetRed(System.Drawing.Color color)
	{
		return color.R;
	}

	internal static byte GetAlpha(System.Drawing.Color color)
	{
		return color.A;
	}

	internal static bool ColorsEqual(System.Drawing.Color c,System.Drawing.Color l)
	{
		return c == l;
	}
}
