using System;
using System.Drawing;
using System.Xml;

/// <summary>
/// What the chart and shape XML readers pass along while they read a part: the moves over the XML
/// reader between elements, and the colour changes that the colour elements' children (lumMod,
/// lumOff, satMod, tint, shade) apply. Colours are changed in hue, lightness and saturation on the
/// 0..255 scale that the readers offset and scale. Only the members the readers call that the
/// existing types allow.
/// </summary>
internal class ReadContext
{
	private const int HueSixth = 42;

	// Moves to the next node that is not white space.
	internal static void ᜀ(XmlReader reader)
	{
		reader.Read();
		SkipWhiteSpaces(reader);
	}

	// The colour with the given tint applied.
	internal static Color ᜀ(Color color, double tint)
	{
		return ApplyTint(color, tint);
	}

	internal static void SkipWhiteSpaces(XmlReader reader)
	{
		while (!reader.EOF && (reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace))
			reader.Read();
	}

	// Moves past the current node to the next element or end tag.
	internal static void SkipToElement(XmlReader reader)
	{
		reader.Read();
		while (!reader.EOF && reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.EndElement)
			reader.Read();
	}

	// Moves past the whole current element, its children included.
	internal static void SkipElement(XmlReader reader)
	{
		reader.MoveToElement();
		reader.Skip();
		SkipWhiteSpaces(reader);
	}

	// Lightens the colour for a positive tint and darkens it for a negative one.
	internal static Color ApplyTint(Color color, double tint)
	{
		double hue, lightness, saturation;
		ColorToHls(color, out hue, out lightness, out saturation);
		if (tint < 0)
			lightness *= 1 + tint;
		else if (tint > 0)
			lightness = lightness * (1 - tint) + 255 * tint;
		return HlsToColor(hue, lightness, saturation);
	}

	// Darkens the colour to the given part (1 keeps it) of each of its components.
	internal Color ApplyShade(Color color, double shade)
	{
		return Color.FromArgb(color.A, Scale(color.R, shade), Scale(color.G, shade), Scale(color.B, shade));
	}

	private static int Scale(byte component, double factor)
	{
		return Clamp((int)Math.Round(component * factor));
	}

	internal static void ColorToHls(Color color, out double hue, out double lightness, out double saturation)
	{
		int red = color.R;
		int green = color.G;
		int blue = color.B;
		int max = Math.Max(red, Math.Max(green, blue));
		int min = Math.Min(red, Math.Min(green, blue));
		double delta = max - min;
		double sum = max + min;
		lightness = (sum * 255 + 255) / 510;
		if (max == min)
		{
			saturation = 0;
			hue = 170;
			return;
		}
		if (lightness <= 127)
			saturation = (delta * 255 + sum / 2) / sum;
		else
			saturation = (delta * 255 + (510 - sum) / 2) / (510 - sum);
		double redPart = ((max - red) * HueSixth + delta / 2) / delta;
		double greenPart = ((max - green) * HueSixth + delta / 2) / delta;
		double bluePart = ((max - blue) * HueSixth + delta / 2) / delta;
		if (red == max)
			hue = bluePart - greenPart;
		else if (green == max)
			hue = 85 + redPart - bluePart;
		else
			hue = 170 + greenPart - redPart;
		if (hue < 0)
			hue += 255;
		if (hue > 255)
			hue -= 255;
		saturation = Math.Max(0, Math.Min(255, saturation));
	}

	internal static Color HlsToColor(double hue, double lightness, double saturation)
	{
		lightness = Math.Max(0, Math.Min(255, lightness));
		saturation = Math.Max(0, Math.Min(255, saturation));
		if (saturation == 0)
		{
			int grey = Clamp((int)lightness);
			return Color.FromArgb(grey, grey, grey);
		}
		double high;
		if (lightness <= 127)
			high = (lightness * (255 + saturation) + 127) / 255;
		else
			high = lightness + saturation - (lightness * saturation + 127) / 255;
		double low = 2 * lightness - high;
		int red = Clamp((int)((HueToComponent(low, high, hue + 85) * 255 + 127) / 255));
		int green = Clamp((int)((HueToComponent(low, high, hue) * 255 + 127) / 255));
		int blue = Clamp((int)((HueToComponent(low, high, hue - 85) * 255 + 127) / 255));
		return Color.FromArgb(red, green, blue);
	}

	private static double HueToComponent(double low, double high, double hue)
	{
		if (hue < 0)
			hue += 255;
		if (hue > 255)
			hue -= 255;
		if (hue < HueSixth)
			return low + ((high - low) * hue + 21) / HueSixth;
		if (hue < 127)
			return high;
		if (hue < 170)
			return low + ((high - low) * (170 - hue) + 21) / HueSixth;
		return low;
	}

	private static int Clamp(int value)
	{
		return Math.Max(0, Math.Min(255, value));
	}
}
