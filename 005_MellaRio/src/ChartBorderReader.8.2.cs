/*
 * Reads chart bevel, material and shadow settings from an XmlReader, turning attribute strings
 * into enum values and ChartShadow properties by matching them against rows of the ChartEnumTables
 * jagged arrays. ParseChartShadow walks the child elements of a shadow container and collects each
 * child's attribute strings. It then sends them to outer-shadow, perspective, inner-shadow or
 * soft-edge handling. Outer shadows go through ParseOuterShadowWithPerspective, which can fall
 * back to ParseOuterShadow. That method converts DrawingML units into the shadow's numeric fields
 * and reads the colour child elements.
 */
using System;
using System.Globalization;
using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartBorderReader
{
    /// <summary>
    /// Resolves a bevel type from three strings. The first check handles one fixed combination
    /// directly; otherwise the result is the index of the first ChartEnumTables.ayir row whose
    /// three columns equal prefix, bevelElement and name, cast straight to the enum. With no
    /// matching row the result stays None.
    /// </summary>
    internal static XLSXChartBevelType ParseBevelType(string prefix, string bevelElement, string name, XmlReader reader)
    {
        XLSXChartBevelType result = XLSXChartBevelType.None;
        // Only this early-return path calls reader.Skip(); the table path returns without moving
        // the reader, so a caller must advance it after a table match.
        if (prefix.Equals("") && bevelElement.Equals("") && name.Equals(RecordTableEnumerator.b("", 8)))
        {
            result = XLSXChartBevelType.Circle;
            reader.Skip();
            return result;
        }
        // GetLength(0) on this jagged array equals its row count. The row index is used without an
        // offset, so row 0 gives enum value 0.
        for (int i = 0; i < ChartEnumTables.ayir.GetLength(0); i++)
        {
            if (prefix.Equals(ChartEnumTables.ayir[i][0])
                && bevelElement.Equals(ChartEnumTables.ayir[i][1])
                && name.Equals(ChartEnumTables.ayir[i][2]))
            {
                result = (XLSXChartBevelType)i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Looks up name in column 0 of ChartEnumTables.ayis; the reader parameter is never read.
    /// </summary>
    internal static XLSXChartMaterialType ParseMaterialType(string name, XmlReader reader)
    {
        for (int i = 0; i < ChartEnumTables.ayis.GetLength(0); i++)
        {
            if (name.Equals(ChartEnumTables.ayis[i][0]))
            {
                // The index is shifted by one, so row 0 gives enum value 1 and a name with no
                // matching row gives None.
                int enumValue = i + 1;
                return (XLSXChartMaterialType)enumValue;
            }
        }
        return XLSXChartMaterialType.None;
    }

    /// <summary>
    /// Requires a non-null reader positioned on the expected element, and throws otherwise. It
    /// leaves the reader past that element's end tag, or past the element itself when it is empty.
    /// </summary>
    private static void ParseChartShadow(XmlReader xmlReader, ChartShadow shadow, RelationsCollection relations, ChartReadContext readContext, ChartParseContext chartStyles)
    {
        if (xmlReader == null)
        {
            throw new ArgumentNullException("xmlReader");
        }
        if (xmlReader.LocalName != RecordTableEnumerator.b("", 12))
        {
            throw new XmlException("Element is not handled in DeserializeSoftEdge method of XLSXChartStyleSerializator class.");
        }
        // An empty element has no children and no end tag, so a single Read consumes it entirely.
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Read();
            return;
        }
        xmlReader.Read();
        // Loops over the children until the container's end tag. Text, whitespace and comment
        // nodes are skipped so that only elements are dispatched.
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Skip();
                continue;
            }
            // These defaults are reset for every child, so attribute values from one sibling never
            // carry into the next.
            string blurValue = RecordTableEnumerator.b("", 12);
            string sizeValue = RecordTableEnumerator.b("", 12);
            string offsetValue = RecordTableEnumerator.b("", 12);
            string distanceValue = RecordTableEnumerator.b("", 12);
            string angleValue = RecordTableEnumerator.b("", 12);
            string matchValue = RecordTableEnumerator.b("", 12);
            string extraValue = RecordTableEnumerator.b("", 12);
            string perspectiveValue = RecordTableEnumerator.b("", 12);
            string localName = xmlReader.LocalName;
            if (localName == RecordTableEnumerator.b("", 12))
            {
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    blurValue = xmlReader.Value;
                }
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    sizeValue = xmlReader.Value;
                }
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    offsetValue = xmlReader.Value;
                }
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    perspectiveValue = xmlReader.Value;
                }
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    distanceValue = xmlReader.Value;
                }
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    angleValue = xmlReader.Value;
                }
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    matchValue = xmlReader.Value;
                }
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    extraValue = xmlReader.Value;
                }
                // Uses the perspective, blur and size strings to choose between resolving an outer
                // shadow type and resolving a perspective shadow type from the full set of
                // collected attributes.
                if ((perspectiveValue == RecordTableEnumerator.b("", 12) && blurValue.Equals(RecordTableEnumerator.b("", 12)))
                    || (perspectiveValue == RecordTableEnumerator.b("", 12) && blurValue.Equals(RecordTableEnumerator.b("", 12)) && !sizeValue.Equals(RecordTableEnumerator.b("", 12)))
                    || (perspectiveValue.Equals(RecordTableEnumerator.b("", 12)) && (!sizeValue.Equals(RecordTableEnumerator.b("", 12)) || !perspectiveValue.Equals(RecordTableEnumerator.b("", 12)))))
                {
                    shadow.ShadowOuterType = ParseOuterShadowWithPerspective(blurValue, sizeValue, offsetValue, distanceValue, angleValue, matchValue, extraValue, shadow, xmlReader, chartStyles);
                }
                else
                {
                    shadow.ShadowPrespectiveType = FindPerspectiveType(blurValue, sizeValue, offsetValue, perspectiveValue, distanceValue, angleValue, matchValue, extraValue);
                }
            }
            else if (localName == RecordTableEnumerator.b("", 12))
            {
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    blurValue = xmlReader.Value;
                }
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    distanceValue = xmlReader.Value;
                }
                if (xmlReader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    angleValue = xmlReader.Value;
                }
                // An inner shadow uses only blur, distance and angle; the reader and chartStyles
                // are passed along so its children can be read.
                shadow.ShadowInnerType = ReadShadowInnerType(blurValue, distanceValue, angleValue, xmlReader, shadow, chartStyles);
            }
            else if (localName == "round")
            {
                xmlReader.MoveToAttribute("rad");
                // DrawingML lengths are in EMUs, with 12700 per point. Integer division truncates,
                // so rad="63500" gives 5 and rad="70000" gives 5. int.Parse throws on a
                // non-integer value.
                shadow.SoftEdge = int.Parse(xmlReader.Value) / 12700;
            }
            else
            {
                xmlReader.Skip();
            }
        }
        // Consumes the container's end tag so the caller resumes at the next sibling.
        xmlReader.Read();
    }

    /// <summary>
    /// Returns None without touching the reader when all six compared strings equal the same fixed
    /// value. Otherwise the first ChartEnumTables.ayio row matching all seven strings gives its
    /// index plus one.
    /// </summary>
    internal static XLSXChartShadowOuterType ParseOuterShadowWithPerspective(string blurValue, string sizeValue, string offsetValue, string distanceValue, string angleValue, string matchValue, string extraValue, ChartShadow shadow, XmlReader xmlReader, ChartParseContext chartStyles)
    {
        XLSXChartShadowOuterType result = XLSXChartShadowOuterType.None;
        if (blurValue.Equals(RecordTableEnumerator.b("", 13))
            && sizeValue.Equals(RecordTableEnumerator.b("", 13))
            && offsetValue.Equals(RecordTableEnumerator.b("", 13))
            && distanceValue.Equals(RecordTableEnumerator.b("", 13))
            && angleValue.Equals(RecordTableEnumerator.b("", 13))
            && matchValue.Equals(RecordTableEnumerator.b("", 13)))
        {
            return result;
        }
        // Counts the rows examined before the loop ends. The fallback below runs whenever that
        // count reaches the table's full row count.
        int visited = 0;
        for (int i = 0; i < ChartEnumTables.ayio.GetLength(0); i++)
        {
            visited++;
            if (blurValue.Equals(ChartEnumTables.ayio[i][0])
                && sizeValue.Equals(ChartEnumTables.ayio[i][1])
                && offsetValue.Equals(ChartEnumTables.ayio[i][2])
                && distanceValue.Equals(ChartEnumTables.ayio[i][3])
                && angleValue.Equals(ChartEnumTables.ayio[i][4])
                && matchValue.Equals(ChartEnumTables.ayio[i][5])
                && extraValue.Equals(ChartEnumTables.ayio[i][6]))
            {
                result = (XLSXChartShadowOuterType)(i + 1);
                break;
            }
        }
        if (visited == ChartEnumTables.ayio.GetLength(0))
        {
            result = ParseOuterShadow(blurValue, sizeValue, distanceValue, angleValue, matchValue, extraValue, shadow, xmlReader, chartStyles);
        }
        return result;
    }

    /// <summary>
    /// Takes the type from the first ayio row whose column 5 equals matchValue, defaulting to None.
    /// It then flags the shadow as custom, fills its numeric fields and reads the colour children
    /// of the current element.
    /// </summary>
    internal static XLSXChartShadowOuterType ParseOuterShadow(string blurValue, string sizeValue, string distanceValue, string angleValue, string matchValue, string extraValue, ChartShadow shadow, XmlReader xmlReader, ChartParseContext chartStyles)
    {
        XLSXChartShadowOuterType result = XLSXChartShadowOuterType.None;
        for (int i = 0; i < ChartEnumTables.ayio.GetLength(0); i++)
        {
            if (matchValue.Equals(ChartEnumTables.ayio[i][5]))
            {
                result = (XLSXChartShadowOuterType)(i + 1);
                break;
            }
        }
        shadow.HasCustomStyle = true;
        // Each field keeps its default when its string equals the fixed value. Otherwise the
        // DrawingML units are converted with truncation: blur 38100 EMU becomes 3 points, size
        // 90000 becomes 90 percent, and dir 2700000 becomes 45 degrees. Convert.ToInt32 throws on
        // non-numeric text.
        shadow.Blur = ((blurValue != RecordTableEnumerator.b("", 7)) ? (Convert.ToInt32(blurValue) / 12700) : 0);
        shadow.Size = ((sizeValue != RecordTableEnumerator.b("", 7)) ? (Convert.ToInt32(sizeValue) / 1000) : 100);
        shadow.Distance = ((distanceValue != RecordTableEnumerator.b("", 7)) ? (Convert.ToInt32(distanceValue) / 12700) : 0);
        shadow.Angle = ((angleValue != RecordTableEnumerator.b("", 7)) ? (Convert.ToInt32(angleValue) / 60000) : 0);
        // Moves into the current element's children; the loop expects the reader to be on that
        // element's start tag.
        xmlReader.Read();
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            // Non-element nodes map to null and fall through to the default Skip.
            switch ((xmlReader.NodeType == XmlNodeType.Element) ? xmlReader.LocalName : null)
            {
                case "prstClr":
                    // The val attribute text is passed unchanged to chartStyles.arhs.
                    // MoveToElement returns from the attribute to the element before
                    // ReadShadowEffect reads it.
                    if (xmlReader.MoveToAttribute("val"))
                    {
                        shadow.Color = chartStyles.arhs(xmlReader.Value);
                    }
                    xmlReader.MoveToElement();
                    ReadShadowEffect(xmlReader, shadow);
                    break;

                case "srgbClr":
                    if (xmlReader.MoveToAttribute("val"))
                    {
                        shadow.Color = chartStyles.arhs(xmlReader.Value);
                    }
                    xmlReader.MoveToElement();
                    ReadShadowEffect(xmlReader, shadow);
                    break;

                case "schemeClr":
                    if (xmlReader.MoveToAttribute("val"))
                    {
                        string xValue = xmlReader.Value;
                        // The val text is parsed as a hexadecimal integer, so, for example,
                        // "FF0000" becomes 16711680 before it is passed to ColorConverter.fac.
                        // Text that is not hexadecimal throws FormatException.
                        int rgba = int.Parse(xValue, NumberStyles.HexNumber);
                        shadow.Color = ColorConverter.fac(rgba);
                    }
                    xmlReader.MoveToElement();
                    // An empty colour element is consumed with one Read; otherwise its own
                    // children are walked until its end tag.
                    if (xmlReader.IsEmptyElement)
                    {
                        xmlReader.Read();
                    }
                    else
                    {
                        xmlReader.Read();
                        while (xmlReader.NodeType != XmlNodeType.EndElement)
                        {
                            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "alpha")
                            {
                                if (xmlReader.MoveToAttribute("val"))
                                {
                                    // Alpha is in thousandths of a percent, so val="40000" gives
                                    // 40 and a transparency of 60.
                                    shadow.Transparency = 100 - (Convert.ToInt32(xmlReader.Value) / 1000);
                                }
                                else
                                {
                                    shadow.Transparency = 100000;
                                }
                                xmlReader.MoveToElement();
                                xmlReader.Skip();
                            }
                            else
                            {
                                xmlReader.Skip();
                            }
                        }
                        // Consumes the colour element's end tag so the outer loop continues with
                        // its next sibling.
                        xmlReader.Read();
                    }
                    break;

                default:
                    xmlReader.Skip();
                    break;
            }
        }
        // Consumes the end tag of the element whose children were just read.
        xmlReader.Read();
        return result;
    }
}
