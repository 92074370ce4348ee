/*
 * Reads parts of a workbook's styling XML with a forward-only XmlReader and turns them into
 * workbook objects: format entries registered in workbook.InnerFormats, colors set on OColor
 * instances, and lists of XlsFill values. Each element reader first checks that the reader sits on
 * the element it expects, then walks that element's children, so callers must position the reader
 * on that element before calling. Attribute helpers move the reader onto a named attribute and
 * read its value. Color tints are applied by converting RGB into hue, luminance and saturation on
 * a 0–255 scale, changing luminance, and converting back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// Returns 1 when the attribute is absent; a present value must parse as a byte (0–255) or
	/// byte.Parse throws.
	/// </summary>
	private byte ReadByteAttribute(XmlReader reader)
	{
		byte result = 1;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			result = byte.Parse(reader.Value);
		}
		return result;
	}

	/// <summary>
	/// Each child element is read as an index/value pair and registered in workbook.InnerFormats;
	/// Skip then moves past the child, so the loop only visits siblings until the closing tag.
	/// </summary>
	private void ReadInnerFormats(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", 10) + reader.LocalName);
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 10))
		{
			throw new XmlException(RecordTableEnumerator.b("", 10) + reader.LocalName);
		}
		// An empty element has no end tag, so reading into it would consume the following content.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				int index = -1;
				string formatString = null;
				ReadIndexedValue(reader, out index, out formatString);
				workbook.InnerFormats.avre(index, formatString, true);
			}
			// Skip also steps over whitespace and other non-element nodes, so every pass of the
			// loop advances the reader.
			reader.Skip();
		}
	}

	/// <summary>
	/// Both attributes are required and a missing one throws XmlException: the first is converted
	/// to an int index and the second is returned as text. The reader is left on the last
	/// attribute, and the caller's Skip moves on from there.
	/// </summary>
	private void ReadIndexedValue(XmlReader reader, out int index, out string value)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", 6) + reader.LocalName);
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 6))
		{
			throw new XmlException(RecordTableEnumerator.b("", 6) + reader.LocalName);
		}
		if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
		{
			throw new XmlException(RecordTableEnumerator.b("", 6));
		}
		index = Convert.ToInt32(reader.Value);
		if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
		{
			throw new XmlException(RecordTableEnumerator.b("", 6));
		}
		value = reader.Value;
	}

	/// <summary>
	/// Starts from black custom so that an element with none of the recognised attributes still
	/// yields a usable color.
	/// </summary>
	private OColor ReadColor(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		OColor color = new OColor(ExcelColors.BlackCustom);
		ReadColorInto(reader, color);
		return color;
	}

	/// <summary>
	/// Attributes are tried in a fixed order and the first match wins: an indexed color returns at
	/// once, then an RGB value, then a theme index, and only if none of these is present is the
	/// auto flag read. Tint is read before the RGB and theme branches because both pass it on.
	/// </summary>
	private void ReadColorInto(XmlReader reader, OColor color)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			ExcelColors indexedColor = (ExcelColors)Convert.ToInt32(reader.Value);
			color.akd(indexedColor, true, workbook);
			return;
		}
		Color rgb = ColorConverter.EmptyColor;
		double tint = 0.0;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			tint = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			// Empty values, or values longer than eight hex digits, get a fixed fallback color
			// instead of being parsed.
			if (reader.Value.Length > 8 || string.IsNullOrEmpty(reader.Value))
			{
				rgb = ColorConverter.eyy;
			}
			else
			{
				rgb = ColorConverter.ezl(int.Parse(reader.Value, NumberStyles.HexNumber));
			}
			color.SetRGB(rgb, workbook, tint);
			return;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			int themeIndex = Convert.ToInt32(reader.Value);
			color.SetTheme(themeIndex, (IWorkbook)workbook, tint);
			return;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
		{
			int autoValue = Convert.ToInt32(reader.Value);
			// Only the value 1 sets IsAuto; any other integer clears it.
			color.IsAuto = autoValue == 1;
		}
	}

	/// <summary>
	/// A negative tint darkens and a positive one lightens. For example, luminance 100 with tint
	/// -0.25 gives 75, and with tint 0.5 gives 100*0.5+255*0.5 = 177.5. A tint of zero changes the
	/// color only by rounding in the round trip.
	/// </summary>
	internal static Color ApplyTint(Color color, double tint)
	{
		double hue;
		double luminance;
		double saturation;
		ToHsl(color, out hue, out luminance, out saturation);
		if (tint < 0.0)
		{
			luminance *= 1.0 + tint;
		}
		if (tint > 0.0)
		{
			luminance = luminance * tint + 255.0 * (1.0 - tint);
		}
		return HslToRgb(hue, luminance, saturation);
	}

	internal static void ToHsl(Color color, out double hue, out double luminance, out double saturation)
	{
		hue = 0.0;
		luminance = 0.0;
		saturation = 0.0;
		byte red = color.R;
		byte green = color.G;
		byte blue = color.B;
		byte min = Math.Min(red, Math.Min(green, blue));
		byte max = Math.Max(red, Math.Max(green, blue));
		double delta = max - min;
		double sum = max + min;
		// For pure red (255,0,0), sum is 255, so luminance is (65025+255)/510 = 128.
		luminance = (sum * 255.0 + 255.0) / 510.0;
		// For a grey, saturation is 0 and hue is fixed at 170; HslToRgb ignores hue when
		// saturation is 0.
		if (max == min)
		{
			saturation = 0.0;
			hue = 170.0;
		}
		else
		{
			// The denominator depends on which half luminance falls in. Pure red has luminance 128
			// and uses 510-sum = 255, so saturation is (65025+127.5)/255 = 255.5, which is clamped
			// to 255 below.
			if (luminance <= 127.0)
			{
				saturation = (delta * 255.0 + sum / 2.0) / sum;
			}
			else
			{
				saturation = (delta * 255.0 + (510.0 - sum) / 2.0) / (510.0 - sum);
			}
			// These are channel gaps from max, scaled to 0–42 per sector. For pure red they are
			// 0.5, 42.5 and 42.5, which gives hue 42.5-42.5 = 0.
			double redDistance = ((max - red) * 42 + delta / 2.0) / delta;
			double greenDistance = ((max - green) * 42 + delta / 2.0) / delta;
			double blueDistance = ((max - blue) * 42 + delta / 2.0) / delta;
			if (red == max)
			{
				hue = blueDistance - greenDistance;
			}
			else if (green == max)
			{
				hue = 85.0 + redDistance - blueDistance;
			}
			else
			{
				hue = 170.0 + greenDistance - redDistance;
			}
			// Wraps hue back into 0–255 after the sector offsets of 85 and 170.
			if (hue < 0.0)
			{
				hue += 255.0;
			}
			if (hue > 255.0)
			{
				hue -= 255.0;
			}
		}
		if (saturation < 0.0)
		{
			saturation = 0.0;
		}
		if (saturation > 255.0)
		{
			saturation = 255.0;
		}
		if (luminance < 0.0)
		{
			luminance = 0.0;
		}
		if (luminance > 255.0)
		{
			luminance = 255.0;
		}
	}

	/// <summary>
	/// Reverses ToHsl on the same 0–255 scales. Channels are sampled from HueToChannel at hue+85,
	/// hue and hue-85, and the returned color has alpha 0.
	/// </summary>
	internal static Color HslToRgb(double hue, double luminance, double saturation)
	{
		int red = 0;
		int green = 0;
		int blue = 0;
		if (saturation == 0.0)
		{
			// With no saturation, all three channels equal the truncated luminance.
			blue = (int)(luminance * 255.0 / 255.0);
			red = blue;
			green = blue;
		}
		else
		{
			double upper;
			if (luminance <= 127.0)
			{
				upper = (luminance * (255.0 + saturation) + 127.0) / 255.0;
			}
			else
			{
				upper = luminance + saturation - (luminance * saturation + 127.0) / 255.0;
			}
			// lower mirrors upper around luminance, so their average is always the luminance.
			double lower = 2.0 * luminance - upper;
			red = (int)((HueToChannel(lower, upper, hue + 85.0) * 255.0 + 127.0) / 255.0);
			green = (int)((HueToChannel(lower, upper, hue) * 255.0 + 127.0) / 255.0);
			blue = (int)((HueToChannel(lower, upper, hue - 85.0) * 255.0 + 127.0) / 255.0);
		}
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
		return Color.FromArgb(0, (byte)red, (byte)green, (byte)blue);
	}

	/// <summary>
	/// A piecewise ramp over wrapped hue: it rises from lower to upper across 0–42, holds upper
	/// until 127, falls back over 127–170, and is lower from there. For example, hue 21 gives lower
	/// + (upper-lower)/2 + 0.5.
	/// </summary>
	internal static double HueToChannel(double lower, double upper, double hue)
	{
		if (hue < 0.0)
		{
			hue += 255.0;
		}
		if (hue > 255.0)
		{
			hue -= 255.0;
		}
		if (hue < 42.0)
		{
			return lower + ((upper - lower) * hue + 21.0) / 42.0;
		}
		if (hue < 127.0)
		{
			return upper;
		}
		if (hue < 170.0)
		{
			return lower + ((upper - lower) * (170.0 - hue) + 21.0) / 42.0;
		}
		return lower;
	}

	/// <summary>
	/// XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; other text throws
	/// FormatException.
	/// </summary>
	private bool ReadBoolAttribute(XmlReader reader, string attributeName, bool defaultValue)
	{
		bool result = defaultValue;
		if (reader.MoveToAttribute(attributeName))
		{
			result = XmlConvert.ToBoolean(reader.Value);
		}
		return result;
	}

	/// <summary>
	/// Returns null when the attribute is absent, and the reader then stays where it was.
	/// </summary>
	private string ReadStringAttribute(XmlReader reader, string attributeName)
	{
		string result = null;
		if (reader.MoveToAttribute(attributeName))
		{
			result = reader.Value;
		}
		return result;
	}

	/// <summary>
	/// Unlike ReadFill, this returns an empty list instead of throwing when the reader is not on
	/// the expected element. Each child element becomes one XlsFill from ReadFill.
	/// </summary>
	private List<XlsFill> ReadFills(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		List<XlsFill> list = new List<XlsFill>();
		if (reader.NodeType != XmlNodeType.Element)
		{
			return list;
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 2))
		{
			return list;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				XlsFill item = ReadFill(reader, true);
				list.Add(item);
			}
			// Returns without calling Skip once the reader stands on the container's end tag,
			// which leaves the reader positioned on that tag.
			if (reader.LocalName == RecordTableEnumerator.b("", 2) && reader.NodeType == XmlNodeType.EndElement)
			{
				return list;
			}
			reader.Skip();
		}
		return list;
	}

	/// <summary>
	/// An empty element yields a default XlsFill. Otherwise the child's name chooses between
	/// ReadPatternFill, which is passed isCellFill, and the one-argument ReadFill. Any other child
	/// name throws ArgumentException, and null is returned when no child element is met.
	/// </summary>
	private XlsFill ReadFill(XmlReader reader, bool isCellFill)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 7))
		{
			throw new XmlException(RecordTableEnumerator.b("", 7) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return new XlsFill();
		}
		reader.Read();
		XlsFill result = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("", 7))
				{
					result = ReadPatternFill(reader, isCellFill);
				}
				else if (localName == RecordTableEnumerator.b("", 7))
				{
					result = ReadFill(reader);
				}
				else
				{
					throw new ArgumentException(RecordTableEnumerator.b("", 7) + reader.LocalName);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		return result;
	}
}
