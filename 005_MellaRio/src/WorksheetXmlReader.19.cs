/*
 * Turns positions of an XmlReader over spreadsheet style markup into color and fill objects, and
 * supplies 0 to 255 scaled HSL arithmetic for tinting colors. ReadThemeColor probes a fixed series
 * of attributes and hands the first match to the OColor instance together with the asmd field.
 * ReadFills walks a container element and calls ReadFill for each child element. ReadFill
 * dispatches to ReadFillColors or ReadFillContent, and ReadFillContent picks a path or linear
 * gradient reader by an attribute value. ApplyTint converts through ToHsl and FromHsl, which share
 * one 0 to 255 scale, with HueToComponent mapping hue sectors to channel values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;


internal partial class WorksheetXmlReader
    {
        /// <summary>
        /// Reads a color from the XmlReader attributes.
        /// </summary>
        private void ReadThemeColor(XmlReader reader, OColor color)
        {
            System.Drawing.Color colorRGB;
            double fTint = 0;
            int nType;
            ExcelColors themeKey;

            #region Start tag

            // Attributes are tried in a fixed priority and the first one found returns: indexed,
            // then rgb, then theme, then auto. An element with both rgb and theme is read as rgb.
            // Tint is read first because the rgb and theme branches pass it on; the indexed branch
            // ignores it.
            if (reader != null)
            {
                // indexed
                if (reader.MoveToAttribute(RecordTableEnumerator.b("l>l>", 10)))
                {
                    // The number is cast to ExcelColors with no range check; Convert.ToInt32
                    // throws FormatException on non-numeric text.
                    themeKey = (ExcelColors)Convert.ToInt32(reader.Value);
                    color.ajp(themeKey, true, asmd);
                    return;
                }

                //'tint'
                if (reader.MoveToAttribute(RecordTableEnumerator.b(@"(<M", 10)))
                    fTint = XmlConvert.ToDouble(reader.Value);

                // rgb
                if (reader.MoveToAttribute(RecordTableEnumerator.b(@"c", 10)))
                {
                    // Values that are empty or longer than eight characters fall back to
                    // DefaultColors.ezn. Eight hex digits still fit because int.Parse with
                    // HexNumber reads them as two's complement, so FF000000 becomes -16777216.
                    if (reader.Value.Length > 8 || string.IsNullOrEmpty(reader.Value))
                    {
                        colorRGB = DefaultColors.ezn;
                    }
                    else
                    {
                        colorRGB = DefaultColors.faa(int.Parse(reader.Value, NumberStyles.HexNumber));
                    }
                    color.SetRGB(colorRGB, asmd, fTint);
                    return;
                }

                //theme index
                if (reader.MoveToAttribute(RecordTableEnumerator.b(@"Oml>l>", 10)))
                {
                    int nTheme = Convert.ToInt32(reader.Value);
                    color.SetTheme(nTheme, (IWorkbook)asmd, fTint);
                    return;
                }

                //AUTO
                if (reader.MoveToAttribute(RecordTableEnumerator.b(@"d9%", 10)))
                {
                    nType = Convert.ToInt32(reader.Value);
                    // Only the value 1 sets IsAuto; any other integer clears it. With none of
                    // these attributes the color is left unchanged.
                    color.IsAuto = nType == 1;
                }
                return;
            }
            // Reached only when reader is null.
            throw new ArgumentNullException(RecordTableEnumerator.b("H9o<", 10));
            #endregion
        }
        
        /// <summary>
        /// A negative tint scales luminance toward 0 and a positive tint blends it toward 255. For
        /// example, luminance 100 with tint -0.25 gives 75, and with tint 0.25 gives
        /// 100*0.25+255*0.75 = 216.25. A zero tint still round-trips the color through the HSL
        /// rounding.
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
            else if (tint > 0.0)
            {
                luminance = luminance * tint + 255.0 * (1.0 - tint);
            }
            return FromHsl(hue, luminance, saturation);
        }

        /// <summary>
        /// Hue, saturation and luminance all come out on a 0 to 255 scale. Example, pure red
        /// (255,0,0): sum 255, luminance 128, saturation 255.5 clamped to 255; the green and blue
        /// deltas are both 42.5, so hue is 0.
        /// </summary>
        internal static void ToHsl(Color color, out double hue, out double luminance, out double saturation)
        {
            double redDelta = 0.0;
            double greenDelta = 0.0;
            double blueDelta = 0.0;
            hue = 0.0;
            luminance = 0.0;
            saturation = 0.0;
            byte r = color.R;
            byte g = color.G;
            byte b = color.B;
            int min = Math.Min(r, Math.Min(g, b));
            int max = Math.Max(r, Math.Max(g, b));
            int diff = max - min;
            int sum = max + min;
            // This is the mean of max and min, rounded up by half a unit: black gives 0.5 and
            // white 255.5, which is clamped below.
            luminance = ((sum * 255.0) + 255.0) / 510.0;
            if (diff == 0)
            {
                saturation = 0.0;
                // Greys have zero saturation, and FromHsl ignores hue in that case, so 170 here
                // only fills the output.
                hue = 170.0;
            }
            else
            {
                // The divisor is the distance from the nearer luminance extreme: sum for dark
                // colors and 510-sum for light ones. This keeps saturation near 255 for fully
                // saturated colors on both sides.
                if (luminance <= 127.0)
                {
                    saturation = (((diff * 255.0) + (sum / 2.0)) / ((double)sum));
                }
                else
                {
                    saturation = (((diff * 255.0) + ((510.0 - sum) / 2.0)) / (510.0 - sum));
                }
                // Each delta measures how far a channel sits below the max, scaled to 42 units,
                // about a sixth of the 255 hue circle; adding diff/2 rounds the result.
                redDelta = (((max - r) * 42.0) + (diff / 2.0)) / ((double)diff);
                greenDelta = (((max - g) * 42.0) + (diff / 2.0)) / ((double)diff);
                blueDelta = (((max - b) * 42.0) + (diff / 2.0)) / ((double)diff);
                // The dominant channel picks the sector: red is centred at 0, green at 85 and blue
                // at 170, a third of the circle apart.
                if (r == max)
                {
                    hue = blueDelta - greenDelta;
                }
                else if (g == max)
                {
                    hue = 85.0 + redDelta - blueDelta;
                }
                else
                {
                    hue = 170.0 + greenDelta - redDelta;
                }
                // Wraps the result once back into the 0 to 255 range.
                if (hue < 0.0)
                {
                    hue = hue + 255.0;
                }
                else if (hue > 255.0)
                {
                    hue = hue - 255.0;
                }
            }
            if (saturation < 0.0)
            {
                saturation = 0.0;
            }
            else if (saturation > 255.0)
            {
                saturation = 255.0;
            }
            if (luminance < 0.0)
            {
                luminance = 0.0;
            }
            else if (luminance > 255.0)
            {
                luminance = 255.0;
            }
        }

        /// <summary>
        /// Inverse of ToHsl on the same scale: high and low bound the channel range, and
        /// HueToComponent places each channel by shifting hue by a third of the circle, +85 for red
        /// and -85 for blue.
        /// </summary>
        internal static Color FromHsl(double hue, double luminance, double saturation)
        {
            int red = 0;
            int green = 0;
            int blue = 0;
            if (saturation == 0.0)
            {
                // With zero saturation every channel equals the luminance, truncated to an
                // integer.
                blue = (int)(luminance * 255.0 / 255.0);
                red = blue;
                green = blue;
            }
            else
            {
                double high;
                if (luminance <= 127.0)
                {
                    // The formula for high switches at the midpoint the same way ToHsl chose its
                    // saturation divisor; +127 rounds the division by 255.
                    high = ((luminance * (255.0 + saturation)) + 127.0) / 255.0;
                }
                else
                {
                    high = luminance + saturation - ((luminance * saturation) + 127.0) / 255.0;
                }
                // low mirrors high around the luminance, so their average stays at the luminance.
                double low = (2.0 * luminance) - high;
                red = (int)(((HueToComponent(low, high, hue + 85.0) * 255.0) + 127.0) / 255.0);
                green = (int)(((HueToComponent(low, high, hue) * 255.0) + 127.0) / 255.0);
                blue = (int)(((HueToComponent(low, high, hue - 85.0) * 255.0) + 127.0) / 255.0);
            }
            // Rounding in the formulas above can leave a channel slightly negative before the byte
            // casts.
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
            if (green > 0xff)
            {
                red = 0xff;
            }
            if (green > 0xff)
            {
                green = 0xff;
            }
            if (blue > 0xff)
            {
                blue = 0xff;
            }
            return Color.FromArgb(0, (byte)red, (byte)green, (byte)blue);
        }

        /// <summary>
        /// A piecewise ramp: the value rises from low to high over hue 0 to 42, stays at high up to
        /// 127, falls back to low from 127 to 170, then stays low. Hue is first wrapped once into
        /// range. For pure red, the red channel uses hue 85, which returns high.
        /// </summary>
        internal static double HueToComponent(double low, double high, double hue)
        {
            double result;
            if (hue < 0.0)
            {
                hue += 255.0;
            }
            else if (hue > 255.0)
            {
                hue -= 255.0;
            }
            if (hue < 42.0)
            {
                return (low + ((((high - low) * hue) + 21.0) / 42.0));
            }
            if (hue < 127.0)
            {
                return high;
            }
            if (hue < 170.0)
            {
                result = low + ((((high - low) * (170.0 - hue)) + 21.0) / 42.0);
            }
            else
            {
                result = low;
            }
            return result;
        }


        /// <summary>
        /// Reads a boolean value from the XmlReader attribute.
        /// </summary>
        private bool ReadBoolAttribute(XmlReader reader, string attributeName, bool defaultValue)
        {
            // Returns the caller's default when the attribute is absent. XmlConvert.ToBoolean
            // throws FormatException for text other than true, false, 1 or 0. A successful move
            // leaves the reader positioned on the attribute.
            if (reader.MoveToAttribute(attributeName))
                defaultValue = XmlConvert.ToBoolean(reader.Value);
            return defaultValue;
        }
        
        /// <summary>
        /// Reads a string value from the XmlReader attribute.
        /// </summary>
        private string ReadStringAttribute(XmlReader reader, string attributeName)
        {
            // Null means the attribute is absent; an attribute that is present but empty yields an
            // empty string.
            string value = null;
            if (reader.MoveToAttribute(attributeName))
                value = reader.Value;
            return value;
        }

        #region 解析Fill属性

        /// <summary>
        /// Reads a List of XlsFill instances from the XmlReader.
        /// </summary>
        private List<XlsFill> ReadFills(XmlReader reader)
        {
            List<XlsFill> lstFill = null;

            #region Start tag
            if (reader != null)
            {
                lstFill = new List<XlsFill>();

                // If the reader is not on the expected container element, the method returns an
                // empty list without moving the reader.
                if (reader.NodeType != XmlNodeType.Element ||
                    reader.LocalName != RecordTableEnumerator.b(@"E:sDJEP", 0))
                {
                    return lstFill;
                }

                // Steps into the container's first child.
                reader.Read();

                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        XlsFill fill = ReadFill(reader, true);
                        lstFill.Add(fill);
                    }

                    // The container's own closing tag ends the walk.
                    if (reader.LocalName == RecordTableEnumerator.b(@"E:sDJEP", 0) &&
                        reader.NodeType == XmlNodeType.EndElement)
                    {
                        return lstFill;
                    }

                    // Skip moves past the current node, including the subtree of an element.
                    reader.Skip();
                }
            }
            else
                throw new ArgumentNullException(RecordTableEnumerator.b("H9o<", 0));
            #endregion
            return lstFill;
        }

        /// <summary>
        /// Reads an XlsFill instance from the XmlReader.
        /// </summary>
        private XlsFill ReadFill(XmlReader reader, bool isCellStyle)
        {
            // Stays null if the fill element has no child elements.
            XlsFill returnValue = null;
            string localName;

            #region Start tag
            if (reader != null)
            {
                if (reader.LocalName != RecordTableEnumerator.b(@"E:sDJEP", 11))
                {
                    throw new XmlException(RecordTableEnumerator.b(@"S3|949<9}3t4WRFGC", 11) +
                                                reader.LocalName);
                }

                // A self-closing fill yields a default XlsFill rather than null.
                if (reader.IsEmptyElement)
                    return new XlsFill();

                reader.Read();

                // Each recognized child replaces returnValue, so the last one wins; any other
                // element name throws ArgumentException.
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    // Whitespace, comments and similar non-element nodes are passed over.
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                        continue;
                    }

                    localName = reader.LocalName;

                    if (localName == RecordTableEnumerator.b(@"[9|9^9p9}CGyn9}", 11))
                    {
                        returnValue = this.ReadFillColors(reader, isCellStyle);
                    }
                    else if (localName == RecordTableEnumerator.b(@",<9z9e:3:Q3:94:]", 11))
                    {
                        returnValue = this.ReadFillContent(reader);
                    }
                    else
                    {
                        throw new ArgumentException(RecordTableEnumerator.b(@"S3|949<9}3t4WRFGC", 11) + reader.LocalName);
                    }
                }

                return returnValue;
            }
            else
                throw new ArgumentNullException(RecordTableEnumerator.b("H9o<", 11));
            #endregion
        }
        
        /// <summary>
        /// Reads an XlsFill instance representing a GradientFill from the XmlReader.
        /// </summary>
        private XlsFill ReadFillContent(XmlReader reader)
        {
            #region Start tag

            if (reader != null)
	        {
                if (reader.LocalName != RecordTableEnumerator.b(@",<9z9e:3:Q3:94:]", 3))
                {
                    throw new XmlException(RecordTableEnumerator.b(@"S3|949<9}3t4WRFGC", 3) +
                                                reader.LocalName);
                }

                XlsFill fill = null;

                // Only the exact compared attribute value selects the path gradient reader; any
                // other value, or a missing attribute, falls to the linear reader.
                if (reader.MoveToAttribute(RecordTableEnumerator.b("l>l>", 3)) &&
                    reader.Value == RecordTableEnumerator.b(@"L9>:99MSE[n{CGO_", 3))
                {
                    fill = this.ReadPathGradientFill(reader);
                }
                else
                {
                    fill = ReadLinearGradientFill(reader);
                }

                // Moves past the current node after the gradient is read, so ReadFill's loop
                // resumes at what follows.
                reader.Skip();
                return fill;
            }
            // Reached only when reader is null.
            throw new ArgumentNullException(RecordTableEnumerator.b(@"HpsI", 3)); 
            #endregion

        }

        #endregion
       
    }
