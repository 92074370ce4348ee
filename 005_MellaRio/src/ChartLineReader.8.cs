/*
 * Turns chart XML into bevel, material and shadow settings by matching attribute strings against
 * the lookup tables on ChartTextWriter and, for shadows, by reading effect values and child color
 * elements from an XmlReader. ReadShadowElement walks the children of a shadow element and sends
 * each recognised child to the outer, perspective or inner shadow reader, or reads a soft-edge
 * value directly. ReadOuterShadowType first tries an exact match against a table row and otherwise
 * falls back to ReadOuterShadowEffects. That fallback sets custom numeric values on the
 * ChartShadow and consumes the element's children, so the caller's reader position depends on
 * which path ran.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartLineReader
{
    /// <summary>
    /// Maps three attribute strings to a bevel type. A combined sentinel value gives Circle;
    /// otherwise the first BevelAttributeNames row that matches on all three columns gives the
    /// type; no match returns None.
    /// </summary>
    internal static XLSXChartBevelType ReadBevelType(string firstValue, string secondValue, string thirdValue, XmlReader reader)
    {
        XLSXChartBevelType bevelType = XLSXChartBevelType.None;
        if (firstValue.Equals(RecordTableEnumerator.b("", 17))
            && secondValue.Equals(RecordTableEnumerator.b("", 17))
            && thirdValue.Equals(RecordTableEnumerator.b("", 17)))
        {
            bevelType = XLSXChartBevelType.Circle;
            // Only this path advances the reader, skipping the element's subtree before returning.
            // The table path leaves the reader where the caller put it.
            reader.Skip();
            return bevelType;
        }
        for (int row = 0; row < ChartTextWriter.BevelAttributeNames.GetLength(0); row++)
        {
            if (firstValue.Equals(ChartTextWriter.BevelAttributeNames[row][0])
                && secondValue.Equals(ChartTextWriter.BevelAttributeNames[row][1])
                && thirdValue.Equals(ChartTextWriter.BevelAttributeNames[row][2]))
            {
                // The row index is cast directly, so row 0 maps to enum value 0 and row 3 to value
                // 3. The material and shadow lookups below cast row + 1 instead.
                bevelType = (XLSXChartBevelType)row;
                break;
            }
        }
        return bevelType;
    }

    /// <summary>
    /// Looks up materialName in column 0 of MaterialAttributeNames and returns None when no row
    /// matches; the reader parameter is not used.
    /// </summary>
    internal static XLSXChartMaterialType ReadMaterialType(string materialName, XmlReader reader)
    {
        XLSXChartMaterialType materialType = XLSXChartMaterialType.None;
        for (int row = 0; row < ChartTextWriter.MaterialAttributeNames.GetLength(0); row++)
        {
            if (materialName.Equals(ChartTextWriter.MaterialAttributeNames[row][0]))
            {
                // An offset of one, so a match on row 0 yields enum value 1 and row 4 yields value
                // 5.
                int index = row + 1;
                materialType = (XLSXChartMaterialType)index;
                break;
            }
        }
        return materialType;
    }

    /// <summary>
    /// Reads one shadow container element and fills the given ChartShadow from its child elements.
    /// It needs a non-null reader positioned on the expected element, otherwise it throws before
    /// reading anything.
    /// </summary>
    private static void ReadShadowElement(XmlReader reader, ChartShadow shadow, RelationsCollection relations, WorkbookSerializer serializer, ColorParser colorParser)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 2))
        {
            throw new XmlException(RecordTableEnumerator.b("", 2));
        }
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                // These defaults are reset for every child, so values read from one child never
                // carry over to the next. Each attribute left unread keeps this default, which the
                // later comparisons treat as "not present".
                string blur = RecordTableEnumerator.b("", 2);
                string sizeX = RecordTableEnumerator.b("", 2);
                string sizeY = RecordTableEnumerator.b("", 2);
                string distance = RecordTableEnumerator.b("", 2);
                string angle = RecordTableEnumerator.b("", 2);
                string alignment = RecordTableEnumerator.b("", 2);
                string rotation = RecordTableEnumerator.b("", 2);
                string skew = RecordTableEnumerator.b("", 2);
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("", 2))
                {
                    // Each MoveToAttribute that returns false leaves the reader where it was, so
                    // missing attributes just keep their defaults. A found one moves the reader
                    // onto that attribute, where reader.Value gives its text.
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                    {
                        blur = reader.Value;
                    }
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                    {
                        sizeX = reader.Value;
                    }
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                    {
                        sizeY = reader.Value;
                    }
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                    {
                        skew = reader.Value;
                    }
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                    {
                        distance = reader.Value;
                    }
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                    {
                        angle = reader.Value;
                    }
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                    {
                        alignment = reader.Value;
                    }
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                    {
                        rotation = reader.Value;
                    }
                    // The skew and blur values decide the reader. The first and last branches both
                    // read an outer shadow; only the middle test, on skew and sizeX, selects the
                    // perspective type.
                    if ((skew == RecordTableEnumerator.b("", 2) && blur.Equals(RecordTableEnumerator.b("", 2)))
                        || (skew == RecordTableEnumerator.b("", 2) && blur.Equals(RecordTableEnumerator.b("", 2)) && !sizeX.Equals(RecordTableEnumerator.b("", 2))))
                    {
                        shadow.ShadowOuterType = ReadOuterShadowType(blur, sizeX, sizeY, distance, angle, alignment, rotation, shadow, reader, colorParser);
                    }
                    else if (skew.Equals(RecordTableEnumerator.b("", 2))
                        || (sizeX.Equals(RecordTableEnumerator.b("", 2)) && skew.Equals(RecordTableEnumerator.b("", 2))))
                    {
                        // Unlike the outer and inner readers, this call is given no reader, so it
                        // only interprets the strings already collected.
                        shadow.ShadowPrespectiveType = ParsePrespectiveType(blur, sizeX, sizeY, skew, distance, angle, alignment, rotation);
                    }
                    else
                    {
                        shadow.ShadowOuterType = ReadOuterShadowType(blur, sizeX, sizeY, distance, angle, alignment, rotation, shadow, reader, colorParser);
                    }
                }
                else if (name == RecordTableEnumerator.b("", 2))
                {
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                    {
                        blur = reader.Value;
                    }
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                    {
                        distance = reader.Value;
                    }
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
                    {
                        angle = reader.Value;
                    }
                    shadow.ShadowInnerType = ReadInnerShadowType(blur, distance, angle, reader, shadow, colorParser);
                }
                else if (name == RecordTableEnumerator.b("", 2))
                {
                    reader.MoveToAttribute(RecordTableEnumerator.b("", 2));
                    // Integer division truncates. For example "63500" gives 5 and "20000" gives 1.
                    // int.Parse throws FormatException on a non-integer value.
                    shadow.SoftEdge = int.Parse(reader.Value) / 12700;
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // Moves past the container's end tag, or past the element itself when it was empty, so the
        // caller resumes on the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Returns None early when six of the values equal a common sentinel. Otherwise it scans
    /// ShadowAttributeNames for a row matching all seven columns, including rotation.
    /// </summary>
    internal static XLSXChartShadowOuterType ReadOuterShadowType(string blur, string sizeX, string sizeY, string distance, string angle, string alignment, string rotation, ChartShadow shadow, XmlReader reader, ColorParser colorParser)
    {
        int visitedRows = 0;
        XLSXChartShadowOuterType outerType = XLSXChartShadowOuterType.None;
        if (blur.Equals(RecordTableEnumerator.b("", 4))
            && sizeX.Equals(RecordTableEnumerator.b("", 4))
            && sizeY.Equals(RecordTableEnumerator.b("", 4))
            && distance.Equals(RecordTableEnumerator.b("", 4))
            && angle.Equals(RecordTableEnumerator.b("", 4))
            && alignment.Equals(RecordTableEnumerator.b("", 4)))
        {
            outerType = XLSXChartShadowOuterType.None;
            return outerType;
        }
        for (int row = 0; row < ChartTextWriter.ShadowAttributeNames.GetLength(0); row++)
        {
            // Counts the rows examined so the check after the loop can tell whether the scan ran
            // to the end of the table.
            visitedRows++;
            if (blur.Equals(ChartTextWriter.ShadowAttributeNames[row][0])
                && sizeX.Equals(ChartTextWriter.ShadowAttributeNames[row][1])
                && sizeY.Equals(ChartTextWriter.ShadowAttributeNames[row][2])
                && distance.Equals(ChartTextWriter.ShadowAttributeNames[row][3])
                && angle.Equals(ChartTextWriter.ShadowAttributeNames[row][4])
                && alignment.Equals(ChartTextWriter.ShadowAttributeNames[row][5])
                && rotation.Equals(ChartTextWriter.ShadowAttributeNames[row][6]))
            {
                int index = row + 1;
                outerType = (XLSXChartShadowOuterType)index;
                break;
            }
        }
        if (visitedRows == ChartTextWriter.ShadowAttributeNames.GetLength(0))
        {
            // The fallback takes sizeX as its single size value. sizeY is not passed on.
            outerType = ReadOuterShadowEffects(blur, sizeX, distance, angle, alignment, rotation, shadow, reader, colorParser);
        }
        return outerType;
    }

    /// <summary>
    /// Chooses the outer type by the alignment column alone, then stores blur, size, distance and
    /// angle on the shadow and reads the color children of the current element.
    /// </summary>
    internal static XLSXChartShadowOuterType ReadOuterShadowEffects(string blur, string size, string distance, string angle, string alignment, string rotation, ChartShadow shadow, XmlReader reader, ColorParser colorParser)
    {
        XLSXChartShadowOuterType outerType = XLSXChartShadowOuterType.None;
        for (int row = 0; row < ChartTextWriter.ShadowAttributeNames.GetLength(0); row++)
        {
            if (alignment.Equals(ChartTextWriter.ShadowAttributeNames[row][5]))
            {
                int index = row + 1;
                outerType = (XLSXChartShadowOuterType)index;
                break;
            }
        }
        shadow.HasCustomStyle = true;
        // Each field falls back to a default when its string equals the sentinel: 0 for blur,
        // distance and angle, and 100 for size. Otherwise the value is converted with integer
        // division, for example size "50000" gives 50 and angle "2700000" gives 45.
        // Convert.ToInt32 throws FormatException on non-numeric text.
        shadow.Blur = blur != RecordTableEnumerator.b("", 9) ? Convert.ToInt32(blur) / 12700 : 0;
        shadow.Size = size != RecordTableEnumerator.b("", 9) ? Convert.ToInt32(size) / 1000 : 100;
        shadow.Distance = distance != RecordTableEnumerator.b("", 9) ? Convert.ToInt32(distance) / 12700 : 0;
        shadow.Angle = angle != RecordTableEnumerator.b("", 9) ? Convert.ToInt32(angle) / 60000 : 0;
        // Steps from the effect element onto its first child so the loop can visit each child
        // until the effect's end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", 9))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
                {
                    string colorValue = reader.Value;
                    shadow.Color = colorParser.ParseColor(colorValue);
                }
                // Returns from the attribute to the element node so the transparency reader starts
                // from the color element itself.
                reader.MoveToElement();
                ReadShadowTransparency(reader, shadow);
            }
            else if (name == RecordTableEnumerator.b("", 9))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
                {
                    string colorValue = reader.Value;
                    shadow.Color = colorParser.ParseColor(colorValue);
                }
                reader.MoveToElement();
                ReadShadowTransparency(reader, shadow);
            }
            else if (name == RecordTableEnumerator.b("", 9))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
                {
                    string hexValue = reader.Value;
                    // Parses the attribute as hexadecimal into an int. For example "FF0000" gives
                    // 16711680, which leaves the top byte zero before the value goes to
                    // FromArgbValue.
                    int argb = int.Parse(hexValue, NumberStyles.HexNumber, null);
                    shadow.Color = ColorConstants.FromArgbValue(argb);
                }
                // Back on the element so IsEmptyElement describes the element and not the
                // attribute, which decides whether there are children to read.
                reader.MoveToElement();
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 9))
                        {
                            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9)))
                            {
                                // Converts the value read to a transparency by subtracting it from
                                // 100 after integer division, so "75000" gives 100 - 75 = 25.
                                shadow.Transparency = 100 - Convert.ToInt32(reader.Value) / 1000;
                            }
                            else
                            {
                                shadow.Transparency = 100000;
                            }
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                }
                // Moves past this color element's end tag, or past the element itself when it was
                // empty, before the next sibling is examined.
                reader.Read();
            }
            else
            {
                reader.Skip();
            }
        }
        // Moves past the effect element's end tag. ReadShadowElement relies on this, because it
        // does not skip the outer shadow child itself.
        reader.Read();
        return outerType;
    }
}
