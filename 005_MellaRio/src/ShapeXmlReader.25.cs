/*
 * Reads parts of spreadsheet XML with a forward-only XmlReader, in two groups. Auto-filter methods
 * copy top-10 and custom-condition attributes onto an XlsAutoFilter; ReadFilterColumn hands
 * matching children to ReadFilterCondition. ReadStyleSheet walks a style element and calls
 * ReadIndexedColors, which sends children to ReadColorPalette or ReadFontScheme. Those methods
 * fill the shared fields aslr, asls, aslt and aslu through out parameters and direct writes, and
 * ReadStyleSheet then copies aslt and aslu onto the workbook. Each reader method expects the
 * reader to be on its own element when called.
 */
using System;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Sets top-10 flags, count and threshold from the current element's attributes; IsTop10Items
    /// and ShowTopItem start at true, and only an attribute that is present overrides them.
    /// XmlConvert.ToBoolean accepts "true", "false", "1" or "0" and throws FormatException on other
    /// text.
    /// </summary>
    void ReadTop10Filter(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsAutoFilter filter)
    {
        MellaRio.Core.Spreadsheet.XlsAutoFilterCondition condition = null;
        if (reader == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        if (filter == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        filter.IsTop10Items = true;
        filter.ShowTopItem = true;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
            filter.ShowTopItem = System.Xml.XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
            filter.IsTop10Percent = System.Xml.XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
            filter.Top10Items = System.Xml.XmlConvert.ToInt32(reader.Value);
        // A threshold attribute turns the first condition into a numeric greater-or-equal test, so
        // "10.5" becomes Double 10.5 with DataType FloatingPoint.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
        {
            condition = (MellaRio.Core.Spreadsheet.XlsAutoFilterCondition)filter.FirstCondition;
            condition.ConditionOperator = MellaRio.FilterConditionType.GreaterOrEqual;
            condition.DataType = MellaRio.FilterDataType.FloatingPoint;
            condition.Double = System.Xml.XmlConvert.ToDouble(reader.Value);
        }
    }
    /// <summary>
    /// Reads the join flag, then scans the children and passes each one whose name matches to
    /// ReadFilterCondition. It stops with the reader on the column's end element and leaves that
    /// node for the caller.
    /// </summary>
    void ReadFilterColumn(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsAutoFilter filter)
    {
        if (reader == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        if (filter == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
            filter.IsAnd = System.Xml.XmlConvert.ToBoolean(reader.Value);
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
                this.ReadFilterCondition(reader, filter);
            // Skip runs after every child, including handled ones, because ReadFilterCondition
            // only moves among attributes and never leaves the element.
            reader.Skip();
        }
    }
    /// <summary>
    /// Fills one condition from the element's attributes. The operator defaults to Equal when its
    /// attribute is absent, and a value attribute makes the condition a string test.
    /// </summary>
    void ReadFilterCondition(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsAutoFilter filter)
    {
        MellaRio.Core.Spreadsheet.XlsAutoFilterCondition condition = null;
        if (reader == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        if (filter == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        // When HasFirstCondition is true the first condition is reused; otherwise the second one
        // is written.
        if (filter.HasFirstCondition)
            condition = (MellaRio.Core.Spreadsheet.XlsAutoFilterCondition)filter.FirstCondition;
        else
            condition = (MellaRio.Core.Spreadsheet.XlsAutoFilterCondition)filter.SecondCondition;
        condition.ConditionOperator = MellaRio.FilterConditionType.Equal;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
            condition.ConditionOperator = this.ParseFilterConditionType(reader.Value);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
        {
            condition.String = reader.Value;
            condition.DataType = MellaRio.FilterDataType.String;
        }
    }

    /// <summary>
    /// Expects the first element it reaches to have the required name and throws XmlException if it
    /// does not. An empty element returns null before the workbook fonts are touched.
    /// </summary>
    internal System.Collections.Generic.List<System.Drawing.Color> ReadStyleSheet(System.Xml.XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        // Steps over leading non-element nodes, such as an XML declaration or whitespace, to reach
        // the root element.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
            reader.Read();
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        if (reader.IsEmptyElement)
            return null;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                indexedColors = ReadIndexedColors(reader);
            reader.Skip();
        }
        // aslt and aslu are set only by ReadFontScheme, so they keep their earlier values when no
        // font scheme was read.
        workbook.MajorFonts = aslt;
        workbook.MinorFonts = aslu;
        // Returns the field rather than a local, so without a matching child it returns whatever
        // indexedColors already held.
        return indexedColors;
    }
    /// <summary>
    /// Returns the palette list when a palette child was read, an empty list when none was, and
    /// null for an empty element.
    /// </summary>
    internal System.Collections.Generic.List<System.Drawing.Color> ReadIndexedColors(System.Xml.XmlReader reader)
    {
        System.Collections.Generic.List<System.Drawing.Color> list = null;
        if (reader == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        if (reader.IsEmptyElement)
            return null;
        list = new System.Collections.Generic.List<System.Drawing.Color>();
        reader.Read();
        string s;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                s = reader.LocalName;
                if (s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                    list = ReadColorPalette(reader, out aslr);
                else if (s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                    ReadFontScheme(reader);
            }
            else
                reader.Skip();
        }
        return list;
    }
    /// <summary>
    /// Reads the major and minor font lists into aslt and aslu through out parameters, skipping
    /// other children. It stops on the scheme's end element without reading past it.
    /// </summary>
    void ReadFontScheme(System.Xml.XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        reader.Read();
        string s;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                s = reader.LocalName;
                if (s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    this.ReadMajorFonts(reader, out aslt);
                    // continue skips the Skip below because ReadMajorFonts already read past its
                    // own end element.
                    continue;
                }
                if (s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    this.ReadMinorFonts(reader, out aslu);
                    continue;
                }
            }
            reader.Skip();
        }
    }
    /// <summary>
    /// Collects up to three fonts under fixed keys, one per recognised child name. Dictionary.Add
    /// throws ArgumentException if a key repeats, and a child without a name attribute is stored as
    /// null.
    /// </summary>
    void ReadMinorFonts(System.Xml.XmlReader reader, out System.Collections.Generic.Dictionary<string, MellaRio.Core.Spreadsheet.XlsFont> fonts)
    {
        if (reader == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        reader.Read();
        MellaRio.Core.Spreadsheet.XlsFont font = null;
        fonts = new System.Collections.Generic.Dictionary<string, MellaRio.Core.Spreadsheet.XlsFont>();
        string s;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                s = reader.LocalName;
                if (s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    font = ReadFont2(reader);
                    fonts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), font);
                    // ReadFont2 leaves the reader on the child or its attribute; the next pass
                    // sees a non-element node or reaches Skip, and Skip from an attribute skips
                    // the whole owning element.
                    continue;
                }
                if (s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    font = ReadFont2(reader);
                    fonts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), font);
                    continue;
                }
                if (s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    font = ReadFont2(reader);
                    fonts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), font);
                    continue;
                }
            }
            reader.Skip();
        }
        // Moves past the list's end element so the caller's loop can continue without calling
        // Skip.
        reader.Read();
    }
    /// <summary>
    /// Follows the same steps as ReadMinorFonts but uses its own key and name set. The result
    /// reaches workbook.MajorFonts through aslt.
    /// </summary>
    void ReadMajorFonts(System.Xml.XmlReader reader, out System.Collections.Generic.Dictionary<string, MellaRio.Core.Spreadsheet.XlsFont> fonts)
    {
        if (reader == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        reader.Read();
        MellaRio.Core.Spreadsheet.XlsFont font = null;
        fonts = new System.Collections.Generic.Dictionary<string, MellaRio.Core.Spreadsheet.XlsFont>();
        string s;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                s = reader.LocalName;
                if (s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    font = ReadFont2(reader);
                    fonts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), font);
                    continue;
                }
                if (s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    font = ReadFont2(reader);
                    fonts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), font);
                    continue;
                }
                if (s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
                {
                    font = ReadFont2(reader);
                    fonts.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), font);
                    continue;
                }
            }
            reader.Skip();
        }
        reader.Read();
    }
    /// <summary>
    /// Creates a workbook font only when the name attribute exists and returns null otherwise. It
    /// does not move the reader past the element.
    /// </summary>
    internal MellaRio.Core.Spreadsheet.XlsFont ReadFont2(System.Xml.XmlReader reader)
    {
        MellaRio.Core.Spreadsheet.XlsFont font = null;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
        {
            font = (MellaRio.Core.Spreadsheet.XlsFont)workbook.CreateFont((MellaRio.Core.IFont)null, false);
            font.FontName = reader.Value;
        }
        return font;
    }

    /// <summary>
    /// Builds a list of colors in document order and a map from each child's local name to its
    /// color. An empty element returns null and sets colorMap, and therefore aslr, to null.
    /// </summary>
    internal System.Collections.Generic.List<System.Drawing.Color> ReadColorPalette(System.Xml.XmlReader reader, out System.Collections.Generic.Dictionary<string, System.Drawing.Color> colorMap)
    {
        System.Collections.Generic.List<System.Drawing.Color> colors = null;
        string key = null;
        System.Drawing.Color color = System.Drawing.Color.Empty;
        if (reader == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        colorMap = null;
        if (reader.IsEmptyElement)
            return null;
        reader.Read();
        colors = new System.Collections.Generic.List<System.Drawing.Color>();
        colorMap = new System.Collections.Generic.Dictionary<string, System.Drawing.Color>();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // The child's own name becomes the map key; the node reached after AdvanceToContent
            // decides how the color is read.
            key = reader.LocalName;
            AdvanceToContent(reader);
            // ColorConverter.eyy is used when neither form matches or the attribute is missing.
            color = ColorConverter.eyy;
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)))
                {
                    // The attribute is parsed as hexadecimal, so "FF0000" gives 16711680; text
                    // that is not hex throws FormatException.
                    color = ColorConverter.ezl(int.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber));
                }
                AdvanceToContent(reader);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)))
                {
                    color = ColorConverter.ezl(reader.Value);
                }
                AdvanceToContent(reader);
            }
            colors.Add(color);
            // A repeated child name makes Dictionary.Add throw ArgumentException.
            aslr.Add(key, color);
            reader.Skip();
        }
        // These two reversals swap entries 0 with 1 and 2 with 3, turning [a, b, c, d, ...] into
        // [b, a, d, c, ...]. A list with fewer than four colors throws ArgumentException.
        colors.Reverse(0, 2);
        colors.Reverse(2, 2);
        int nIndex = 0;
        // Stores the index of the first color equal to SystemColors.WindowText in asls. If no
        // color matches, asls keeps its earlier value.
        while (nIndex < colors.Count)
        {
            if (System.Drawing.SystemColors.WindowText == colors[nIndex])
            {
                asls = new System.Nullable<int>(nIndex);
                break;
            }
            nIndex++;
        }
        // After the swaps, colors[1] and colors[3] are the first and third colors as read, so
        // these two extra keys map to them.
        aslr.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), colors[1]);
        aslr.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), colors[3]);
        // Reads past the palette's end element so the caller's loop resumes at the next sibling.
        reader.Read();
        return colors;
    }
}
