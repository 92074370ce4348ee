/*
 * Reads spreadsheet style XML into color and fill objects, and converts colors between RGB and a
 * 0–255 hue/luminance/saturation scale so that tints can be applied. ReadColor checks a color
 * element's attributes in a fixed order and stops at the first branch that sets the color:
 * indexed, then RGB with an optional tint, then theme. An auto flag is checked last and only
 * updates IsAuto. ReadFills walks a list of fill elements and hands each one to ReadFill, which
 * picks a pattern or gradient reader by the child element's name. ApplyTint chains RgbToHsl and
 * HslToRgb, and HueToChannel produces each output channel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Globalization;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Throws ArgumentNullException for a null reader. The indexed branch returns before the tint
	/// is read, so only the RGB and theme branches receive a tint.
	/// </summary>
	private void ReadColor(XmlReader reader, OColor color)
	{
		Color rgb;
		double tint;
		int autoValue;
		ExcelColors indexedColor;
		if (reader != null)
		{
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
			{
				// Convert.ToInt32 throws FormatException on non-numeric text, and the integer is
				// cast straight to ExcelColors.
				indexedColor = (ExcelColors)Convert.ToInt32(reader.Value);
				color.apg(indexedColor, true, workbook);
				return;
			}
			rgb = ColorConverter.exq;
			// Tint stays 0 when its attribute is absent.
			tint = 0d;
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
			{
				tint = XmlConvert.ToDouble(reader.Value);
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
			{
				// Values longer than 8 hex digits fall back to exn, as does an empty value.
				// Otherwise the text is parsed as hexadecimal: "FF0000FF" gives 0xFF0000FF, which
				// is negative as an int because its top bit is set. Non-hex characters make
				// int.Parse throw.
				if (reader.Value.Length > 8)
				{
					rgb = ColorConverter.exn;
				}
				else if (!string.IsNullOrEmpty(reader.Value))
				{
					rgb = ColorConverter.eyb(int.Parse(reader.Value, NumberStyles.HexNumber));
				}
				else
				{
					rgb = ColorConverter.exn;
				}
				color.SetRGB(rgb, workbook, tint);
				return;
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
			{
				int themeIndex = Convert.ToInt32(reader.Value);
				color.SetTheme(themeIndex, workbook, tint);
				return;
			}
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
			{
				autoValue = Convert.ToInt32(reader.Value);
				// Only the exact value 1 turns IsAuto on and any other integer turns it off. If
				// the attribute is absent, IsAuto is left untouched.
				if (autoValue == 1)
				{
					color.IsAuto = true;
				}
				else
				{
					color.IsAuto = false;
				}
			}
		}
		else
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
	}
	/// <summary>
	/// Works on the 0–255 luminance scale. A negative tint darkens: L=200 with tint -0.25 gives
	/// 150. A positive tint blends toward 255: L=100 with tint 0.25 gives 25+191.25=216.25. A tint
	/// of 0 skips both branches.
	/// </summary>
	internal static Color ApplyTint(Color color, double tint)
	{
		double hue;
		double luminance;
		double saturation;
		RgbToHsl(color, out hue, out luminance, out saturation);
		if (tint < 0d)
		{
			luminance *= 1d + tint;
		}
		if (tint > 0d)
		{
			luminance = luminance * tint + 255d * (1d - tint);
		}
		return HslToRgb(hue, luminance, saturation);
	}
	/// <summary>
	/// All three outputs use a 0–255 scale, with hue sectors at 0, 85 and 170 and 42 as the
	/// sixth-turn step.
	/// </summary>
	internal static void RgbToHsl(Color color, out double hue, out double luminance, out double saturation)
	{
		hue = 0d;
		luminance = 0d;
		saturation = 0d;
		byte red = color.R;
		byte green = color.G;
		byte blue = color.B;
		byte min = Math.Min(red, Math.Min(green, blue));
		byte max = Math.Max(red, Math.Max(green, blue));
		double delta = max - min;
		double sum = max + min;
		double redDelta;
		double greenDelta;
		double blueDelta;
		// Equals (max+min)/2 + 0.5; for example, max 200 and min 100 give 150.5.
		luminance = (sum * 255d + 255d) / 510d;
		// Grey input has no hue, so saturation is 0 and hue is fixed at 170.
		if (max == min)
		{
			saturation = 0d;
			hue = 170d;
		}
		else
		{
			if (luminance <= 127d)
			{
				// The divisor depends on which half of the luminance range the color is in. With
				// max 200 and min 100 (L=150.5) the else branch runs: (25500+105)/210 ≈ 121.9.
				saturation = (delta * 255d + sum / 2d) / sum;
			}
			else
			{
				saturation = (delta * 255d + (510d - sum) / 2d) / (510d - sum);
			}
			// Each value is the channel's distance below max, scaled to 42, with delta/2 added
			// before dividing for rounding.
			redDelta = ((max - red) * 42 + delta / 2d) / delta;
			greenDelta = ((max - green) * 42 + delta / 2d) / delta;
			blueDelta = ((max - blue) * 42 + delta / 2d) / delta;
			// The strongest channel picks the sector: red near 0, green near 85, blue near 170.
			// The result is then wrapped once into 0–255.
			if (red == max)
			{
				hue = blueDelta - greenDelta;
			}
			else if (green == max)
			{
				hue = 85d + redDelta - blueDelta;
			}
			else
			{
				hue = 170d + greenDelta - redDelta;
			}
			if (hue < 0d)
			{
				hue += 255d;
			}
			if (hue > 255d)
			{
				hue -= 255d;
			}
		}
		if (saturation < 0d)
		{
			saturation = 0d;
		}
		if (saturation > 255d)
		{
			saturation = 255d;
		}
		if (luminance < 0d)
		{
			luminance = 0d;
		}
		if (luminance > 255d)
		{
			luminance = 255d;
		}
	}
	/// <summary>
	/// Grey (saturation 0) copies the truncated luminance into all three channels.
	/// </summary>
	internal static Color HslToRgb(double hue, double luminance, double saturation)
	{
		int red;
		int green;
		int blue;
		red = 0;
		green = 0;
		blue = 0;
		if (saturation == 0d)
		{
			blue = (int)(luminance * 255d / 255d);
			red = blue;
			green = blue;
		}
		else
		{
			double upper;
			if (luminance <= 127d)
			{
				// upper and lower bound the channel range around the luminance, and lower mirrors
				// upper about L.
				upper = (luminance * (255d + saturation) + 127d) / 255d;
			}
			else
			{
				upper = luminance + saturation - (luminance * saturation + 127d) / 255d;
			}
			double lower = 2d * luminance - upper;
			// Red samples the hue 85 ahead and blue 85 behind. Adding 127 before dividing by 255
			// rounds each channel.
			red = (int)((HueToChannel(lower, upper, hue + 85d) * 255d + 127d) / 255d);
			green = (int)((HueToChannel(lower, upper, hue) * 255d + 127d) / 255d);
			blue = (int)((HueToChannel(lower, upper, hue - 85d) * 255d + 127d) / 255d);
		}
		// Negative channels are raised to 0 before the byte casts.
		if (red < 0)
		{
			red = 0;
		}
		if (green < 0)
		{
			green = 0;
		}
		if (blue < 0)
		{
			blue = 0;
		}
		if (green > 255)
		{
			red = 255;
		}
		if (green > 255)
		{
			green = 255;
		}
		if (blue > 255)
		{
			blue = 255;
		}
		// The color is built with alpha 0.
		return Color.FromArgb(0, (byte)red, (byte)green, (byte)blue);
	}
	/// <summary>
	/// Hue is wrapped once, then a trapezoid shape applies: a ramp up below 42, a plateau at upper
	/// until 127, a ramp down until 170, and lower after that. With lower 0, upper 200 and hue 21,
	/// the result is (4200+21)/42 ≈ 100.5.
	/// </summary>
	internal static double HueToChannel(double lower, double upper, double hue)
	{
		double result;
		if (hue < 0d)
		{
			hue += 255d;
		}
		if (hue > 255d)
		{
			hue -= 255d;
		}
		if (hue < 42d)
		{
			result = lower + ((upper - lower) * hue + 21d) / 42d;
		}
		else if (hue < 127d)
		{
			result = upper;
		}
		else if (hue < 170d)
		{
			result = lower + ((upper - lower) * (170d - hue) + 21d) / 42d;
		}
		else
		{
			result = lower;
		}
		return result;
	}
	private bool ReadBoolAttribute(XmlReader reader, string name, bool defaultValue)
	{
		bool result;
		if (reader.MoveToAttribute(name))
		{
			// XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws FormatException
			// otherwise. The reader is left positioned on the attribute.
			result = XmlConvert.ToBoolean(reader.Value);
		}
		else
		{
			result = defaultValue;
		}
		return result;
	}
	private string ReadStringAttribute(XmlReader reader, string name)
	{
		string result;
		// Returns null when the attribute is absent, so callers can tell a missing attribute from
		// an empty one.
		if (reader.MoveToAttribute(name))
		{
			result = reader.Value;
		}
		else
		{
			result = null;
		}
		return result;
	}
	private List<XlsFill> ReadFills(XmlReader reader)
	{
		List<XlsFill> fills;
		XlsFill fill;
		if (reader != null)
		{
			fills = new List<XlsFill>();
			// If the reader is not on the expected list element, an empty list is returned and
			// nothing is consumed.
			if (reader.NodeType != XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
			{
				return fills;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Each child element is read as a fill with flag true.
					fill = ReadFill(reader, true);
					fills.Add(fill);
				}
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) && reader.NodeType == XmlNodeType.EndElement)
				{
					return fills;
				}
				reader.Skip();
			}
			return fills;
		}
		else
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
	}
	/// <summary>
	/// Throws XmlException when the current element has an unexpected name. An empty element yields
	/// a default XlsFill. Returns null if no child element is found before the end tag.
	/// </summary>
	private XlsFill ReadFill(XmlReader reader, bool flag)
	{
		XlsFill fill;
		string name;
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
		{
			throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return new XlsFill();
		}
		reader.Read();
		fill = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				name = reader.LocalName;
				if (name != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					fill = ReadPatternFill(reader, flag);
				}
				else if (name != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					fill = ReadFillContent(reader);
				}
				else
				{
					// An unknown child element name throws ArgumentException.
					throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + reader.LocalName);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		return fill;
	}
	private XlsFill ReadFillContent(XmlReader reader)
	{
		XlsFill fill;
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
		{
			throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + reader.LocalName);
		}
		// An attribute's value chooses between the two gradient readers. The Skip afterwards moves
		// the reader past the whole element.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) && reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
		{
			fill = ReadGradientFill(reader);
		}
		else
		{
			fill = ReadGradientFill2(reader);
		}
		reader.Skip();
		return fill;
	}
	private XlsFill ReadGradientFill(XmlReader reader)
	{
		XlsFill fill;
		double left;
		double right;
		double top;
		double bottom;
		List<OColor> colors;
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		fill = new XlsFill();
		fill.FillType = ShapeFillType.Gradient;
		left = ReadDoubleAttribute(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		right = ReadDoubleAttribute(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		top = ReadDoubleAttribute(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		bottom = ReadDoubleAttribute(reader, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		// The all-0.5 and all-1 checks must come before the pair checks. Otherwise four 1s would
		// match the left/right case and get variant 3 instead of 4. Any other combination leaves
		// the gradient style and variant at their XlsFill defaults.
		if (left == 0.5 && right == 0.5 && top == 0.5 && bottom == 0.5)
		{
			fill.GradientStyle = GradientStyleType.From_Center;
			fill.GradientVariant = GradientVariantsType.ShadingVariants1;
		}
		else if (left == 1d && right == 1d && top == 1d && bottom == 1d)
		{
			fill.GradientStyle = GradientStyleType.From_Corner;
			fill.GradientVariant = GradientVariantsType.ShadingVariants4;
		}
		else if (left == 1d && right == 1d)
		{
			fill.GradientStyle = GradientStyleType.From_Corner;
			fill.GradientVariant = GradientVariantsType.ShadingVariants3;
		}
		else if (top == 1d && bottom == 1d)
		{
			fill.GradientStyle = GradientStyleType.From_Corner;
			fill.GradientVariant = GradientVariantsType.ShadingVariants2;
		}
		else if (double.IsNaN(left) && double.IsNaN(right) && double.IsNaN(top) && double.IsNaN(bottom))
		{
			fill.GradientStyle = GradientStyleType.From_Corner;
			fill.GradientVariant = GradientVariantsType.ShadingVariants1;
		}
		// Read moves into the child content. ReadColors must return at least two colors, or
		// indexing throws ArgumentOutOfRangeException. The first color goes to PatternColorObject
		// and the second to OColor.
		reader.Read();
		colors = ReadColors(reader);
		fill.PatternColorObject.apg(colors[0], true);
		fill.OColor.apg(colors[1], true);
		return fill;
	}
}
