/*
 * Reads number-format, color and fill definitions from spreadsheet XML through an XmlReader, and
 * converts colors between RGB and an HSL scale whose three components each run from 0 to 255.
 * ReadNumberFormat registers each format in the workbook's InnerFormats. ReadColor and
 * ReadColorAttributes build an OColor from whichever color attribute the element carries.
 * ReadFillList, ReadFill and ReadPatternFill walk nested fill elements, each checking the current
 * element's local name before it reads. ApplyTint chains ToHsl, a lightness change and HslToColor,
 * which calls HueToChannel once per channel.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using System.Drawing;
using System.Xml.Serialization;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;


internal partial class WorksheetXmlParser
{
    /// <summary>
    /// Needs the reader on an element with the expected local name and reads two attributes from
    /// it: an integer id and a string, which are then passed to AddFormat. The reader is left on
    /// the second attribute, not moved past the element. A missing attribute raises XmlException.
    /// </summary>
    private void ReadNumberFormat(System.Xml.XmlReader reader)
    {
        int int32;
        string topHalf;
        if (reader == null)
        {
            throw new System.ArgumentNullException(FilePassRecord.DecryptString("金䠒礔渖崘\x7f", 16));
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FilePassRecord.DecryptString("", 16))
        {
            throw new System.Xml.XmlException(FilePassRecord.DecryptString("", 16) + reader.LocalName);
        }
        if (!reader.MoveToAttribute(FilePassRecord.DecryptString("", 16)))
        {
            throw new System.Xml.XmlException(FilePassRecord.DecryptString("", 16));
        }
        // Convert.ToInt32 throws FormatException for non-numeric text and OverflowException for
        // values outside the int range.
        int32 = System.Convert.ToInt32(reader.Value);
        if (!reader.MoveToAttribute(FilePassRecord.DecryptString("", 16)))
        {
            throw new System.Xml.XmlException(FilePassRecord.DecryptString("", 16));
        }
        topHalf = reader.Value;
        this.workbook.InnerFormats.AddFormat(int32, topHalf);
    }

    /// <summary>
    /// The color starts as ExcelColors.BlackCustom and keeps that value if none of the recognised
    /// attributes is present.
    /// </summary>
    private OColor ReadColor(System.Xml.XmlReader reader)
    {
        OColor oColor;
        if (reader == null)
        {
            throw new System.ArgumentNullException(FilePassRecord.DecryptString("뤻ꈻ㐽縿鬼", 9));
        }
        oColor = new OColor(ExcelColors.BlackCustom);
        this.ReadColorAttributes(reader, oColor);
        return oColor;
    }

    /// <summary>
    /// Attributes are tried in a fixed order and the first match wins: known color index, then RGB,
    /// then theme, then the last fallback. The tint is read before RGB and theme because both
    /// setters take it; it stays 0 when absent.
    /// </summary>
    private void ReadColorAttributes(System.Xml.XmlReader reader, OColor color)
    {
        double num;
        ExcelColors excelColor;
        System.Drawing.Color empty;
        int num1;
        if (reader == null)
        {
            throw new System.ArgumentNullException(FilePassRecord.DecryptString("뤻ꈻ㐽縿鬼", 12));
        }
        if (reader.MoveToAttribute(FilePassRecord.DecryptString("", 12)))
        {
            // The integer is cast straight to ExcelColors and applied. This path returns before
            // any tint is read.
            excelColor = (ExcelColors)System.Convert.ToInt32(reader.Value);
            color.SetKnownColor(excelColor, true, this.workbook);
            return;
        }
        empty = ColorConverter2.DefaultColor;
        num = 0;
        if (reader.MoveToAttribute(FilePassRecord.DecryptString("", 12)))
        {
            num = System.Xml.XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(FilePassRecord.DecryptString("", 12)))
        {
            // The value is parsed as bare hex digits, so "FF0000" gives 16711680.
            // NumberStyles.HexNumber rejects a "0x" prefix with FormatException.
            empty = ColorConverter2.FromRgb(int.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber));
            color.SetRGB(empty, this.workbook, num);
            return;
        }
        if (reader.MoveToAttribute(FilePassRecord.DecryptString("밻쀽䨿縁㘃蠅े", 12)))
        {
            num1 = System.Convert.ToInt32(reader.Value);
            color.SetTheme(num1, this.workbook, num);
            return;
        }
        // The last fallback only replaces the color with Black when color.Value is not already 64.
        if (reader.MoveToAttribute(FilePassRecord.DecryptString("", 12)))
        {
            if (color.Value != 64)
            {
                color.SetKnownColor(ExcelColors.Black);
            }
        }
    }

	/// <summary>
	/// Returns the toned color, given a base color and a tint value between -1 and 1.
	/// </summary>
	/// <param name="theColor">Base color to tint.</param>
	/// <param name="tint">Value between -1 and 1 to tone the color.</param>
	/// <returns>Tinted Color</returns>
	internal static Color ApplyTint(Color theColor, double tint)
	{
		double hue, lum, saturation;
		// ToHsl puts lum on the 0 to 255 scale, so the tint only changes lightness; hue and
		// saturation pass through unchanged. A tint of exactly 0 falls through both branches.
		ToHsl(theColor, out hue, out lum, out saturation);
		if (tint < 0)
		{
			// Shade
			lum = lum * (1.0 + tint);
		}
		else if (tint > 0)
		{
			// Tone
			lum = lum * tint + 255 * (1 - tint);
		}
		return HslToColor(hue, lum, saturation);
	}

	/// <summary>
	/// Given a color in the RGB space returns the HSL equivalent.
	/// </summary>
	/// <param name="theColor">Original color in the RGB space.</param>
	/// <param name="hue">Transformed hue value from 0 to 255.</param>
	/// <param name="saturation">Transformed saturation value from 0 to 255.</param>
	/// <param name="lightness">Transformed lightness value from 0 to 255.</param>
	internal static void ToHsl(Color theColor, out double hue, out double lightness, out double saturation)
	{
		hue = 0;            // Range of 0 to 255
		lightness = 0;      // Range of 0 to 255
		saturation = 0;     // Range of 0 to 255
		int r, g, b;
		double min, max, delta;
		double l;
		double plus;
		double redDelta, greenDelta, blueDelta;

		r = theColor.R;      // Red
		g = theColor.G;      // Green
		b = theColor.B;      // Blue
		// Worked example: RGB (200,100,50) gives min 50, max 200, delta 150 and plus 250, so
		// lightness is (250*255+255)/510 = 125.5.
		min = Math.Min(r, Math.Min(g, b));
		max = Math.Max(r, Math.Max(g, b));
		delta = max - min;
		plus = max + min;

		// Calculate lightness
		l = plus * 255 + 255;
		l = l / 510;
		lightness = l;

		// For a gray, hue is unused because HslToColor's zero-saturation branch ignores it, so 170
		// is only a placeholder.
		if (max == min)
		{
			saturation = 0;
			hue = 170;
		}
		else
		{
			// Calculate saturation
			if (lightness <= 127)
			{
				// Each division adds half its divisor to the numerator. For the example,
				// (150*255+125)/250 = 153.5.
				saturation = (delta * 255 + plus / 2) / plus;
			}
			else
			{
				saturation = (delta * 255 + (510 - plus) / 2) / (510 - plus);
			}

			// Calculate hue
			redDelta = ((max - r) * 42 + delta / 2) / delta;
			greenDelta = ((max - g) * 42 + delta / 2) / delta;
			blueDelta = ((max - b) * 42 + delta / 2) / delta;
			if (r == max)
			{
				hue = blueDelta - greenDelta;
			}
			else
			{
				if (g == max)
				{
					hue = 85 + redDelta - blueDelta;
				}
				else
				{
					hue = 170 + greenDelta - redDelta;
				}
			}

			// A single add or subtract of 255 brings the hue back into 0 to 255.
			if (hue < 0)
			{
				hue = hue + 255;
			}
			if (hue > 255)
			{
				hue = hue - 255;
			}
		}

		// Clamping keeps all three outputs on the 0 to 255 scale even when the half offsets push a
		// result just past a limit, such as white's lightness of 255.5.
		if (saturation < 0)
		{
			saturation = 0;
		}
		if (saturation > 255)
		{
			saturation = 255;
		}
		if (lightness < 0)
		{
			lightness = 0;
		}
		if (lightness > 255)
		{
			lightness = 255;
		}
	}
	
	/// <summary>
	/// Given an HSL color space returns the RGB equivalent.
	/// </summary>
	/// <param name="hue">Original hue color in the HSL space.</param>
	/// <param name="lightness">Lightness range from 0 to 255.</param>
	/// <param name="saturation">Saturation range from 0 to 255.</param>
	/// <returns>Tint equivalent in the RGB space.</returns>
	internal static Color HslToColor(double hue, double lightness, double saturation)
	{
		double temp1;
		int r, g, b;
		double temp2;

		r = 0;
		g = 0;
		b = 0;

		if (saturation == 0)
		{
			// Multiplying by 255 and dividing by 255 leaves lightness unchanged; the int cast
			// truncates it, so 125.5 becomes 125.
			b = (int)(lightness * 255 / 255);
			g = b;
			r = b;
		}
		else
		{
			if (lightness <= 127)
			{
				// temp1 is the upper channel bound and temp2 the mirrored lower bound. For L 125.5
				// and S 153.5, temp1 is about 201.54 and temp2 about 49.46.
				temp1 = (lightness * (255 + saturation) + 127) / 255;
			}
			else
			{
				temp1 = lightness + saturation - ((lightness * saturation + 127) / 255);
			}
			temp2 = 2 * lightness - temp1;

			// Red, green and blue sample the hue shifted by +85, 0 and -85, and HueToChannel wraps
			// the shifted values. For the example, red samples hue 99, which is on the plateau,
			// giving (201.54*255+127)/255, about 202.
			r = (int)((HueToChannel(temp2, temp1, hue + 85) * 255 + 127) / 255);
			g = (int)((HueToChannel(temp2, temp1, hue) * 255 + 127) / 255);
			b = (int)((HueToChannel(temp2, temp1, hue - 85) * 255 + 127) / 255);
		}

		// Negative channel values are raised to 0 before the byte casts.
		if (r < 0)
		{
			r = 0;
		}
		if (g < 0)
		{
			g = 0;
		}
		if (b < 0)
		{
			b = 0;
		}
		if (g > 255)
		{
			r = 255;
		}
		if (g > 255)
		{
			g = 255;
		}
		if (b > 255)
		{
			b = 255;
		}

		return System.Drawing.Color.FromArgb(0, (byte)r, (byte)g, (byte)b);
	}

	/// <summary>
	/// Computes the value of one color channel for the given hue.
	/// </summary>
	internal static double HueToChannel(double low, double high, double hue)
	{
		double num;
		// Wrapping happens once, so only hues from -255 to 510 end up in 0 to 255.
		if (hue < 0)
		{
			hue = hue + 255;
		}
		else if (hue > 255)
		{
			hue = hue - 255;
		}

		// The channel ramps from low to high over 0 to 42, holds at high until 127, ramps back
		// down until 170, then stays low. For example, hue 21 with low 50 and high 200 gives 50 +
		// (150*21+21)/42 = 125.5.
		if (hue < 42)
		{
			num = low + ((high - low) * (hue) + 21) / 42;
		}
		else if (hue < 127)
		{
			num = high;
		}
		else if (hue < 170)
		{
			num = low + ((high - low) * (170 - hue) + 21) / 42;
		}
		else
		{
			num = low;
		}

		return num;
	}

    private bool ReadBoolAttribute(System.Xml.XmlReader reader, string attributeName, bool defaultValue)
    {
        bool boolean;
        if (reader.MoveToAttribute(attributeName))
        {
            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws
            // FormatException for any other text. When the attribute is found, the reader stays on
            // it.
            boolean = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        else
        {
            boolean = defaultValue;
        }
        return boolean;
    }

    private string ReadStringAttribute(System.Xml.XmlReader reader, string attributeName)
    {
        string value;
        // Returns null only when the attribute is absent, so callers can tell a missing attribute
        // from an empty one.
        if (reader.MoveToAttribute(attributeName))
        {
            value = reader.Value;
        }
        else
        {
            value = null;
        }
        return value;
    }

    private System.Collections.Generic.List<XlsFill> ReadFillList(System.Xml.XmlReader reader)
    {
        System.Collections.Generic.List<XlsFill> list;
        XlsFill xlsFill = null;
        if (reader == null)
        {
            throw new System.ArgumentNullException(FilePassRecord.DecryptString("쉷花爹㝛愽텻扝", 17));
        }
        list = new System.Collections.Generic.List<XlsFill>();
        // If the reader is not on the expected list element, an empty list comes back and the
        // reader is left where it was.
        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != FilePassRecord.DecryptString("", 17))
        {
            return list;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // Every child element is read as a differential fill (isDxf true) before Skip
                // moves on. The loop stops at the first EndElement, leaving the reader there.
                xlsFill = this.ReadFill(reader, true);
                list.Add(xlsFill);
            }
            reader.Skip();
        }
        return list;
    }

    private XlsFill ReadFill(System.Xml.XmlReader reader, bool isDxf)
    {
        XlsFill xlsFill;
        string str;
        if (reader == null)
        {
            throw new System.ArgumentNullException(FilePassRecord.DecryptString("暬熭愯崱渳", 8));
        }
        // Only the local name is checked here, not the node type.
        if (reader.LocalName != FilePassRecord.DecryptString("", 8))
        {
            throw new System.Xml.XmlException(FilePassRecord.DecryptString("", 8) + reader.LocalName);
        }
        reader.Read();
        xlsFill = null;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
            }
            else
            {
                str = reader.LocalName;
                // The method dispatches on each child's local name to one of two ReadPatternFill
                // overloads, and only the first one is given isDxf. Any other child name throws
                // ArgumentException. The last fill parsed is returned, or null if there were no
                // child elements.
                if (str == FilePassRecord.DecryptString("", 8))
                {
                    xlsFill = this.ReadPatternFill(reader, isDxf);
                }
                else if (str == FilePassRecord.DecryptString("", 8))
                {
                    xlsFill = this.ReadPatternFill(reader);
                }
                else
                {
                    throw new System.ArgumentException(FilePassRecord.DecryptString("미핑᠓", 8) + reader.LocalName);
                }
            }
        }
        return xlsFill;
    }

    private XlsFill ReadPatternFill(System.Xml.XmlReader reader)
    {
        XlsFill xlsFill;
        if (reader == null)
        {
            throw new System.ArgumentNullException(FilePassRecord.DecryptString("暬熭愯崱渳", 0));
        }
        if (reader.LocalName != FilePassRecord.DecryptString("", 0))
        {
            throw new System.Xml.XmlException(FilePassRecord.DecryptString("", 0) + reader.LocalName);
        }
        xlsFill = null;
        // When the attribute is present with the given value, ReadGradientFill gets the reader on
        // that attribute. Otherwise MoveToAttribute leaves the position unchanged and
        // ReadLinearGradient is used.
        if (reader.MoveToAttribute(FilePassRecord.DecryptString("", 0)) && reader.Value == FilePassRecord.DecryptString("", 0))
        {
            xlsFill = this.ReadGradientFill(reader);
        }
        else
        {
            xlsFill = this.ReadLinearGradient(reader);
        }
        reader.Skip();
        return xlsFill;
    }
}
