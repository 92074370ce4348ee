/*
 * Thin static wrappers that read a System.Drawing.Color's name, empty and known-color flags, and
 * its alpha, red, green and blue bytes.
 */
using System.Drawing;

internal class ColorHelpers {
	internal static Color GetTransparentColor() {
		return Color.Transparent;
	}

	internal static string GetColorName(Color color) {
		return color.Name;
	}

	/// <summary>
	/// True only for an unset Color, such as default(Color); Color.Transparent is a known color and
	/// is not empty.
	/// </summary>
	internal static bool IsColorEmpty(Color color) {
		return color.IsEmpty;
	}

	internal static bool IsKnownColor(Color color) {
		return color.IsKnownColor;
	}

	internal static byte GetRed(Color color) {
		return color.R;
	}

	internal static byte GetGreen(Color color) {
		return color.G;
	}

	internal static byte GetBlue(Color color) {
		return color.B;
	}

	internal static byte GetAlpha(Color color) {
		return color.A;
	}
}
