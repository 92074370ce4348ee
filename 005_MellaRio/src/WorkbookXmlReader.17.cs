/*
 * Reads font, number-format and color definitions from workbook XML through an XmlReader, and
 * adjusts colors by a tint through an HSL model. ReadFont walks the child elements of a font node
 * and dispatches each one, by local name, through a lazily built static lookup to set a property
 * of an XlsFont. Color children go through ReadColor, which fills a new OColor from attributes.
 * ReadFormats walks format children and adds each id and value pair to the workbook's
 * InnerFormats. ApplyTint, ColorToHsl, HslToColor and HueToRgb keep hue, saturation and luminance
 * on a 0–255 scale, with hue sectors 85 units apart.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Globalization;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class WorkbookXmlReader
{
    /// <summary>
    /// Shared by all instances and filled on the first ReadFont call. Maps an element's local name
    /// to the switch case that handles it; names with no entry are skipped.
    /// </summary>
    private static Dictionary<string, int> fontElementIndexes;

    #region Font

    private void ReadFont(XmlReader reader, XlsFont font)
    {
        string underlineType = null;
        string verticalAlignment = null;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string elementName = reader.LocalName;
                if (elementName != null)
                {
                    if (fontElementIndexes == null)
                    {
                        // Twelve names map to cases 0–11, and the switch below relies on these
                        // numbers.
                        fontElementIndexes = new Dictionary<string, int>(12) {
                            { GetConstStr("nTgMK"), 0 }, { GetConstStr("utYkJ"), 1 }, { GetConstStr("jUpQj"), 2 },
                            { GetConstStr("YxUWY"), 3 }, { GetConstStr("VyWMn"), 4 }, { GetConstStr("bdikL"), 5 },
                            { GetConstStr("XaMeX"), 6 }, { GetConstStr("NEZQz"), 7 }, { GetConstStr("kasix"), 8 },
                            { GetConstStr("BFlPA"), 9 }, { GetConstStr("NTXYN"), 10}, { GetConstStr("AVVUy"), 11}
                        };
                    }
                    int index;
                    if (fontElementIndexes.TryGetValue(elementName, out index))
                    {
                        switch (index)
                        {
                            // ReadBoolAttribute returns true when the attribute is absent, so an
                            // element with no value turns its flag on.
                            case 0:
                                font.IsBold = ReadBoolAttribute(reader, ATTR_VAL, true);
                                break;
                            case 1:
                                font.IsItalic = ReadBoolAttribute(reader, ATTR_VAL, true);
                                break;
                            // Two distinct element names both set FontName.
                            case 2:
                            case 3:
                                font.FontName = ReadStringAttribute(reader, ATTR_VAL);
                                break;
                            case 4:
                                string size = ReadStringAttribute(reader, ATTR_VAL);
                                // Invariant culture makes a value such as "10.5" parse with a dot,
                                // whatever the thread culture is.
                                font.Size = double.Parse(size, CultureInfo.InvariantCulture);
                                break;
                            case 5:
                                font.IsStrikethrough = ReadBoolAttribute(reader, ATTR_VAL, true);
                                break;
                            case 6:
                                underlineType = ReadStringAttribute(reader, ATTR_VAL);
                                // With no value present the underline becomes Single. A present
                                // value is matched to an enum member name ignoring case, so
                                // "double" and "Double" give the same result.
                                if (underlineType != null)
                                    font.Underline = (FontUnderlineType)Enum.Parse(typeof(FontUnderlineType), underlineType, true);
                                else
                                    font.Underline = FontUnderlineType.Single;
                                break;
                            case 7:
                                verticalAlignment = ReadStringAttribute(reader, ATTR_VAL);
                                // Also matched ignoring case against the enum member names.
                                font.VerticalAlignment = (FontVertialAlignmentType)Enum.Parse(typeof(FontVertialAlignmentType), verticalAlignment, true);
                                break;
                            case 8:
                                font.MacOSShadow = ReadBoolAttribute(reader, ATTR_VAL, true);
                                break;
                            case 9:
                                // The new color is passed to CopyFrom on the font's existing
                                // OColor instead of replacing that object.
                                font.OColor.CopyFrom(ReadColor(reader), true);
                                break;
                            case 10:
                                font.CharSet = ReadFontCharSet(reader);
                                break;
                            case 11:
                                font.Family = ReadFontFamily(reader);
                                break;
                        }
                    }
                }
                // Advances to the next node in document order. After a MoveToAttribute call,
                // reading continues from the element that owns the attribute.
                reader.Read();
            }
        }
    }

    private byte ReadFontFamily(XmlReader iReader)
    {
        byte value = 0;
        // The default is 0 when the attribute is absent. Byte.Parse accepts only 0–255.
        if (iReader.MoveToAttribute(ATTR_VAL))
        {
            value = Byte.Parse(iReader.Value);
        }
        return value;
    }
    private byte ReadFontCharSet(XmlReader iReader)
    {
        // Reads the ATTR_ID attribute, not ATTR_VAL, and defaults to 1 when it is absent.
        byte value = iReader.MoveToAttribute(ATTR_ID) ? Byte.Parse(iReader.Value) : (byte)1;
        return value;
    }
    #endregion

    #region InnerFormat

    private void ReadFormats(XmlReader iReader)
    {
        if (iReader == null)
        {
            throw new ArgumentNullException(GetConstStr("IlbBX"));
        }
        // The reader must sit on the expected start element. The exception message appends the
        // actual local name.
        if (iReader.NodeType != XmlNodeType.Element || iReader.LocalName != GetConstStr("tTXBT"))
        {
            throw new XmlException(GetConstStr("HbmXm") + iReader.LocalName);
        }
        // An empty element has no end tag, so the loop below would find no EndElement to stop at.
        if (iReader.IsEmptyElement)
        {
            return;
        }
        // Steps from the start tag to the first child node.
        iReader.Read();
        while (iReader.NodeType != XmlNodeType.EndElement)
        {
            if (iReader.NodeType == XmlNodeType.Element)
            {
                // ReadFormat reads only attributes, and the Read that follows moves to the next
                // sibling. Non-element nodes are passed over by that Read.
                ReadFormat(iReader);
            }
            iReader.Read();
        }
    }

    private void ReadFormat(XmlReader iReader)
    {
        if (iReader == null)
        {
            throw new ArgumentNullException(GetConstStr("IlbBX"));
        }
        if (iReader.NodeType != XmlNodeType.Element || iReader.LocalName != GetConstStr("bvpsE"))
        {
            throw new XmlException(GetConstStr("HbmXm") + iReader.LocalName);
        }
        int id = -1;
        string value = null;
        // Both attributes are required, and either one missing raises the same XmlException.
        if (iReader.MoveToAttribute(GetConstStr("IgjjG")))
        {
            id = Convert.ToInt32(iReader.Value);
        }
        else
        {
            throw new XmlException(GetConstStr("CQzEa"));
        }
        if (iReader.MoveToAttribute(GetConstStr("MVWKB")))
        {
            value = iReader.Value;
        }
        else
        {
            throw new XmlException(GetConstStr("CQzEa"));
        }
        // Stores the numeric id with its value string in the workbook.
        workbook.InnerFormats.Add(id, value);
    }

    #endregion
    private OColor ReadColor(XmlReader iReader)
    {
        if (iReader == null)
        {
            throw new ArgumentNullException(GetConstStr("IlbBX"));
        }

        // Starts as BlackCustom, so the color keeps that value if none of the recognized
        // attributes is present.
        OColor color = new OColor(ExcelColors.BlackCustom);
        ReadColorAttributes(iReader, color);
        return color;
    }
    private void ReadColorAttributes(System.Xml.XmlReader iReader, OColor color)
    {
        int theme;
        Color rgbColor;
        double tint = 0;
        ExcelColors indexed;

        if (iReader == null)
        {
            throw new ArgumentNullException(GetConstStr("IlbBX"));
        }
        // This attribute is checked first and returns early, so any tint, RGB or theme attribute
        // on the same element is ignored.
        if (iReader.MoveToAttribute(GetConstStr("see")))
        {
            indexed = (ExcelColors)Convert.ToInt32(iReader.Value);
            color.SetIndexed(indexed, true, this.workbook);
            return;
        }
        // Tint defaults to 0, which leaves the color unchanged. XmlConvert parses
        // culture-independently, for example "-0.25".
        if (iReader.MoveToAttribute(GetConstStr("ColorTint")))
        {
            tint = XmlConvert.ToDouble(iReader.Value);
        }
        // An RGB value takes precedence over a theme. It is parsed as hex, so "FF0000FF" becomes
        // the int -16776961 before FromArgb. With neither attribute, only the starting color
        // remains.
        if (iReader.MoveToAttribute(GetConstStr("gQkMT")))
        {
            rgbColor = ApplicationConstants.FromArgb(int.Parse(iReader.Value, NumberStyles.HexNumber));
            color.SetRGB(rgbColor, this.workbook, tint);
        }
        else if (iReader.MoveToAttribute(GetConstStr("wRtOK")))
        {
            theme = Convert.ToInt32(iReader.Value);
            color.SetTheme(theme, this.workbook, tint);
        }
    }

    /// <summary>
    /// Luminance is on a 0–255 scale. A negative tint scales it toward 0: 200 with tint -0.25 gives
    /// 150. A positive tint blends it toward 255 as L·(1−t)+255·t: 100 with tint 0.5 gives 177.5.
    /// Hue and saturation pass through unchanged.
    /// </summary>
    internal static Color ApplyTint(Color color, double tint)
    {
        double hue, luminance, saturation;
        ColorToHsl(color, out hue, out luminance, out saturation);
        if (tint < 0)
        {
            luminance *= 1 + tint;
        }
        else if (tint > 0)
        {
            luminance = luminance * (1 - tint) + (255 - 255 * (1 - tint));
        }
        return HslToColor(hue, luminance, saturation);
    }

    /// <summary>
    /// Works in integer-like 0–255 units, where the divisions' half-divisor terms act as rounding.
    /// Pure red (255,0,0) gives luminance 128, saturation 255.5 clamped to 255, and hue 0.
    /// </summary>
    internal static void ColorToHsl(Color color, out double hue, out double luminance, out double saturation)
    {
        hue = 0;
        luminance = 0;
        saturation = 0;
        byte red = color.R;
        byte green = color.G;
        byte blue = color.B;
        byte min = Math.Min(red, Math.Min(green, blue));
        byte max = Math.Max(red, Math.Max(green, blue));
        double delta = max - min;
        double sum = max + min;
        // This is roughly (max+min)/2 rounded up. With max 255 and min 0 it gives 65280/510 = 128.
        luminance = (sum * 255 + 255) / 510;
        // Gray has no hue. Saturation 0 makes HslToColor ignore the hue, so the fixed 170 has no
        // effect there.
        if (max == min)
        {
            saturation = 0;
            hue = 170;
        }
        else
        {
            // Separate denominators for the dark and light halves keep saturation within 0–255.
            if (luminance <= 127)
                saturation = (delta * 255 + sum / 2) / sum;
            else
                saturation = (delta * 255 + (510 - sum) / 2) / (510 - sum);

            // Each value measures how far a channel is below the maximum, scaled to 42, which is
            // half of an 85-unit sector. For pure red, red gives 0.5 and green and blue give 42.5
            // each.
            double redDelta = ((max - red) * 42 + delta / 2) / delta;
            double greenDelta = ((max - green) * 42 + delta / 2) / delta;
            double blueDelta = ((max - blue) * 42 + delta / 2) / delta;

            // The hue is centred on the dominant channel: red at 0, green at 85, blue at 170.
            if (red == max)
                hue = blueDelta - greenDelta;
            else if (green == max)
                hue = 85 + redDelta - blueDelta;
            else
                hue = 170 + greenDelta - redDelta;

            // A single wrap brings the result back into 0–255.
            if (hue < 0)
                hue += 255;
            if (hue > 255)
                hue -= 255;
        }
        if (saturation < 0)
            saturation = 0;
        if (saturation > 255)
            saturation = 255;
        if (luminance < 0)
            luminance = 0;
        if (luminance > 255)
            luminance = 255;
    }

    /// <summary>
    /// Zero saturation yields gray from luminance alone. Otherwise magic2 is the upper bound and
    /// magic1 the lower bound of the channel range, and HueToRgb interpolates between them.
    /// </summary>
    internal static Color HslToColor(double hue, double luminance, double saturation)
    {
        int red = 0;
        int green = 0;
        int blue = 0;
        if (saturation == 0)
        {
            blue = (int)(luminance * 255 / 255);
            red = blue;
            green = blue;
        }
        else
        {
            double magic2;
            if (luminance <= 127)
                magic2 = (luminance * (255 + saturation) + 127) / 255;
            else
                magic2 = luminance + saturation - (luminance * saturation + 127) / 255;
            double magic1 = 2 * luminance - magic2;
            // Red, green and blue are sampled at hue+85, hue and hue−85. The +127 term rounds the
            // scaled result.
            red = (int)((HueToRgb(magic1, magic2, hue + 85) * 255 + 127) / 255);
            green = (int)((HueToRgb(magic1, magic2, hue) * 255 + 127) / 255);
            blue = (int)((HueToRgb(magic1, magic2, hue - 85) * 255 + 127) / 255);
        }
        if (red < 0)
            red = 0;
        if (green < 0)
            green = 0;
        if (blue < 0)
            blue = 0;
        if (red > 255)
            red = 255;
        if (green > 255)
            green = 255;
        if (blue > 255)
            blue = 255;
        // The alpha component is set to 0.
        return Color.FromArgb(0, (byte)red, (byte)green, (byte)blue);
    }

    /// <summary>
    /// Hue is wrapped once into 0–255; channel offsets of ±85 from a 0–255 hue stay within that
    /// reach. Below 42 the value ramps from magic1 up to magic2, and up to 127 it holds at magic2.
    /// Up to 170 it ramps back down, and above that it is magic1. For example, hue 21 lands about
    /// halfway between the two. The +21 terms round the division by 42.
    /// </summary>
    internal static double HueToRgb(double magic1, double magic2, double hue)
    {
        if (hue < 0)
            hue += 255;
        if (hue > 255)
            hue -= 255;
        if (hue < 42)
            return magic1 + ((magic2 - magic1) * hue + 21) / 42;
        if (hue < 127)
            return magic2;
        if (hue < 170)
            return magic1 + ((magic2 - magic1) * (170 - hue) + 21) / 42;
        return magic1;
    }

    /// <summary>
    /// Returns defaultValue when the attribute is absent. XmlConvert.ToBoolean accepts "true",
    /// "false", "1" and "0". A found attribute leaves the reader positioned on it.
    /// </summary>
    private bool ReadBoolAttribute(XmlReader reader, string attributeName, bool defaultValue)
    {
        bool value = defaultValue;
        if (reader.MoveToAttribute(attributeName))
        {
            value = XmlConvert.ToBoolean(reader.Value);
        }
        return value;
    }

    /// <summary>
    /// Returns null when the attribute is absent, which callers such as the underline case test
    /// for.
    /// </summary>
    private string ReadStringAttribute(XmlReader reader, string attributeName)
    {
        string value = null;
        if (reader.MoveToAttribute(attributeName))
        {
            value = reader.Value;
        }
        return value;
    }
}
