/*
 * Writes the workbook's border list and cell format lists as XML through an XmlWriter, working
 * from workbook.InnerExtFormats. WriteBorderList puts a default border set first, then gives each
 * distinct border collection of the formats one output position. It writes one element per
 * distinct set through WriteBorders, WriteBorder and WriteColor, which picks the known, RGB or
 * theme color writer. It returns, for each format, the position of its border set.
 * WriteCellFormats and WriteCellStyleFormats take font and border index arrays of that form and
 * split the formats by the result of __n6b51d431df5d7f141cbececc. Each writes its formats through
 * WriteExtendedFormat and returns a map from kzs() to the position written.
 */
using System;

using System.Collections.Generic;

using System.Xml;

using MellaRio;

using MellaRio.Core;

using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;



internal partial class SheetXmlWriter4
{
    /// <summary>
    /// Returns an array parallel to InnerExtFormats where entry i is the output position of format
    /// i's border set; throws ArgumentNullException when writer is null.
    /// </summary>
    private int[] WriteBorderList(XmlWriter writer)
    {
        int stringKey = 2;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        // Maps each distinct border collection to its output position; the lookup relies on the
        // key equality that XlsBordersCollection provides.
        Dictionary<XlsBordersCollection, int> borderIndexes = new Dictionary<XlsBordersCollection, int>();
        CellFormatCollection formats = workbook.InnerExtFormats;
        int count = formats.Count;
        int[] formatBorderIndexes = new int[count];
        // One slot more than the format count, because the default border set takes a slot that no
        // format owns.
        XlsBordersCollection[] uniqueBorders = new XlsBordersCollection[count + 1];
        // Stays -1 until the default set is stored; after that it holds the highest position
        // assigned so far.
        int lastIndex = -1;
        for (int i = 0; i < count; i++)
        {
            XlsBordersCollection borders;
            if (lastIndex != -1)
            {
                borders = (XlsBordersCollection)formats.lge(i).__n02d20bbd7e394ad5999a4ceb();
            }
            else
            {
                // Only on the first pass: builds a default collection on a fresh 2007-version
                // workbook with all six line types and ExcelColors.None, instead of reading a
                // format.
                XlsWorkbook defaultBook = new XlsWorkbook((IWorkbookApplication)workbook.AppImplementation, workbook, ExcelVersion.Version2007);
                borders = new XlsBordersCollection((IWorkbookApplication)defaultBook.AppImplementation, defaultBook, true);
                AddtionalFormatWrapper format = new AddtionalFormatWrapper(defaultBook, 0);
                borders.InnerList.Clear();
                borders.InnerList.Add(new XlsBorder((IWorkbookApplication)defaultBook.AppImplementation, defaultBook, format, BordersLineType.DiagonalDown));
                borders.InnerList.Add(new XlsBorder((IWorkbookApplication)defaultBook.AppImplementation, defaultBook, format, BordersLineType.DiagonalUp));
                borders.InnerList.Add(new XlsBorder((IWorkbookApplication)defaultBook.AppImplementation, defaultBook, format, BordersLineType.EdgeBottom));
                borders.InnerList.Add(new XlsBorder((IWorkbookApplication)defaultBook.AppImplementation, defaultBook, format, BordersLineType.EdgeLeft));
                borders.InnerList.Add(new XlsBorder((IWorkbookApplication)defaultBook.AppImplementation, defaultBook, format, BordersLineType.EdgeRight));
                borders.InnerList.Add(new XlsBorder((IWorkbookApplication)defaultBook.AppImplementation, defaultBook, format, BordersLineType.EdgeTop));
                borders.KnownColor = ExcelColors.None;
            }

            // A collection whose own style and every line's style are None gets its color set to
            // None before the lookup, so the lookup compares the normalized color.
            if (borders.LineStyle == LineStyleType.None && borders.InnerList != null)
            {
                bool noLines = true;
                for (int t = 0; t < borders.InnerList.Count; t++)
                {
                    if (borders.InnerList[t].LineStyle != LineStyleType.None)
                    {
                        noLines = false;
                        break;
                    }
                }
                if (noLines)
                {
                    borders.KnownColor = ExcelColors.None;
                }
            }

            // A duplicate set reuses the position already given and adds nothing to the output.
            if (borderIndexes.ContainsKey(borders))
            {
                formatBorderIndexes[i] = borderIndexes[borders];
                continue;
            }

            // The new position equals the number of sets stored before this one, e.g. with three
            // sets already stored the next gets 3.
            lastIndex = borderIndexes.Count;
            borderIndexes.Add(borders, lastIndex);
            uniqueBorders[lastIndex] = borders;
            formatBorderIndexes[i] = lastIndex;
            // The default set is stored with i still 0, so after i-- and the loop's i++ format 0
            // is read on the next pass and overwrites formatBorderIndexes[0].
            if (lastIndex == 0)
            {
                // The default borders take the first slot; process the same format again.
                i--;
            }
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        // The count is lastIndex + 1, the number of distinct sets including the default; with no
        // formats the loop never runs and the count is 0 with no children.
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), (lastIndex + 1).ToString());
        for (int w = 0; w <= lastIndex; w++)
        {
            this.WriteBorders(writer, uniqueBorders[w]);
        }
        writer.WriteEndElement();
        return formatBorderIndexes;
    }

    private void WriteKnownColor(XmlWriter writer, string name, ExcelColors color)
    {
        this.WriteKnownColor(writer, name, color, false);
    }

    /// <summary>
    /// Writes an element named by name with one attribute chosen by the color value and the auto
    /// flag; throws on a null writer or an empty name.
    /// </summary>
    private void WriteKnownColor(XmlWriter writer, string name, ExcelColors color, bool isAuto)
    {
        int stringKey = 15;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", stringKey));
        }
        writer.WriteStartElement(name);
        // Values above 65 take the first branch and auto colors the second, and both write fixed
        // attribute text; any other value is written as its number, e.g. 10 gives "10".
        if ((int)color > 65)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        }
        else if (isAuto)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        }
        else
        {
            int colorIndex = (int)color;
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), colorIndex.ToString());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes color.Value with a format string and passes the tint to WriteDoubleAttribute with 0.0
    /// as its default argument.
    /// </summary>
    private void WriteRgbColor(XmlWriter writer, string name, OColor color)
    {
        int stringKey = 11;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", stringKey));
        }
        int value = color.Value;
        writer.WriteStartElement(name);
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), value.ToString(RecordTableEnumerator.b("", stringKey)));
        this.WriteDoubleAttribute(writer, RecordTableEnumerator.b("", stringKey), color.Tint, 0.0);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Like WriteRgbColor, but the value is written as a plain decimal number.
    /// </summary>
    private void WriteThemeColor(XmlWriter writer, string name, OColor color)
    {
        int stringKey = 7;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", stringKey));
        }
        writer.WriteStartElement(name);
        int value = color.Value;
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), value.ToString());
        this.WriteDoubleAttribute(writer, RecordTableEnumerator.b("", stringKey), color.Tint, 0.0);
        writer.WriteEndElement();
    }

    private void WriteColor(XmlWriter writer, string name, OColor color)
    {
        int stringKey = 19;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (name == null || name.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", stringKey));
        }
        // Picks the writer by ColorType; a known color is passed as an ExcelColors value together
        // with its IsAuto flag, and any other type throws ArgumentOutOfRangeException.
        switch (color.ColorType)
        {
            case ColorType.Known:
                this.WriteKnownColor(writer, name, (ExcelColors)color.Value, color.IsAuto);
                break;
            case ColorType.RGB:
                this.WriteRgbColor(writer, name, color);
                break;
            case ColorType.Theme:
                this.WriteThemeColor(writer, name, color);
                break;
            default:
                throw new ArgumentOutOfRangeException("color");
        }
    }

    private void WriteBorders(XmlWriter writer, XlsBordersCollection borders)
    {
        int stringKey = 1;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (borders == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        // The two diagonal flags come from the DiagonalUp and DiagonalDown entries, each with
        // false as the default argument.
        this.WriteBoolAttribute(writer, RecordTableEnumerator.b("", stringKey), borders[BordersLineType.DiagonalUp].ShowDiagonalLine, false);
        this.WriteBoolAttribute(writer, RecordTableEnumerator.b("", stringKey), borders[BordersLineType.DiagonalDown].ShowDiagonalLine, false);
        // The edges are written left, right, top, bottom, then one diagonal entry, which is the
        // order of the child elements.
        this.WriteBorder(writer, (XlsBorder)borders[BordersLineType.EdgeLeft]);
        this.WriteBorder(writer, (XlsBorder)borders[BordersLineType.EdgeRight]);
        this.WriteBorder(writer, (XlsBorder)borders[BordersLineType.EdgeTop]);
        this.WriteBorder(writer, (XlsBorder)borders[BordersLineType.EdgeBottom]);
        this.WriteBorder(writer, (XlsBorder)borders[BordersLineType.DiagonalUp]);
        writer.WriteEndElement();
    }

    private void WriteBorder(XmlWriter writer, XlsBorder border)
    {
        int stringKey = 7;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (border == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        // A border whose index has no element name is skipped with no output at all.
        string elementName = GetBorderElementName(border.BorderIndex);
        if (elementName == null)
        {
            return;
        }
        writer.WriteStartElement(elementName);
        // A border with line style None still gets an empty element, with no style attribute and
        // no color child.
        if (border.LineStyle != LineStyleType.None)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), this.GetLineStyleName(border));
            this.WriteColor(writer, RecordTableEnumerator.b("", stringKey), border.OColor);
        }
        writer.WriteEndElement();
    }

    /// <summary>

    /// Get border's enum name.

    /// </summary>

    /// <param name="borderIndex"></param>

    /// <returns>Enum name.</returns>
    private static string GetBorderElementName(BordersLineType borderIndex)
    {
        string result = null;
        // The BordersLineType is cast to XLSXBorderIndex by numeric value, so the enum member's
        // name becomes the element name.
        XLSXBorderIndex index = (XLSXBorderIndex)borderIndex;
        if (index != XLSXBorderIndex.none)
        {
            result = index.ToString();
        }
        return result;
    }

    private string GetLineStyleName(XlsBorder border)
    {
        // The line style is cast by numeric value to XLSXBorderLineStyle and its member name goes
        // through ToCamelCase.
        XLSXBorderLineStyle lineStyle = (XLSXBorderLineStyle)border.LineStyle;
        string styleName = lineStyle.ToString();
        return ToCamelCase(styleName);
    }

    /// <summary>
    /// Writes every format for which __n6b51d431df5d7f141cbececc is false, and returns a map from
    /// kzs() to the position written; throws on any null argument.
    /// </summary>
    private Dictionary<int, int> WriteCellFormats(XmlWriter writer, int[] fontIndexes, int[] borderIndexes)
    {
        int stringKey = 2;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (fontIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (borderIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        CellFormatCollection formats = workbook.InnerExtFormats;
        int styleCount = workbook.Styles.Count;
        // The count attribute is workbook.Styles.Count, not the number of formats this loop
        // writes.
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), styleCount.ToString());
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        int written = 0;
        int count = formats.Count;
        for (int i = 0; i < count; i++)
        {
            CellFormat3 format = formats.lge(i);
            if (format.__n6b51d431df5d7f141cbececc())
            {
                continue;
            }
            this.WriteExtendedFormat(writer, fontIndexes, borderIndexes, format, null, true);
            // A key above 4096 is stored under its low 12 bits when that key is still free, e.g.
            // 4100 & 4095 = 4; the same key, if 4 is taken, goes to the branch below.
            if (format.kzs() > 4096 && !indexMap.ContainsKey(format.kzs() & 4095))
            {
                indexMap.Add(format.kzs() & 4095, written);
            }
            else
            {
                // Dictionary.Add throws ArgumentException if this key is already present.
                indexMap.Add(format.kzs(), written);
            }
            written++;
        }
        writer.WriteEndElement();
        return indexMap;
    }

    /// <summary>
    /// Writes only the formats for which __n6b51d431df5d7f141cbececc is true, at most one per kzs()
    /// key, passing styleIndexes and false to WriteExtendedFormat; it checks no argument for null.
    /// </summary>
    private Dictionary<int, int> WriteCellStyleFormats(XmlWriter writer, int[] fontIndexes, int[] borderIndexes, Dictionary<int, int> styleIndexes)
    {
        int stringKey = 7;
        CellFormatCollection formats = workbook.InnerExtFormats;
        int count = formats.Count;
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        int written = 0;
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        for (int i = 0; i < count; i++)
        {
            CellFormat3 format = formats.lge(i);
            // A repeated kzs() key is skipped, so its first format keeps the position and later
            // ones write nothing.
            if (!format.__n6b51d431df5d7f141cbececc() || indexMap.ContainsKey(format.kzs()))
            {
                continue;
            }
            indexMap.Add(format.kzs(), written);
            this.WriteExtendedFormat(writer, fontIndexes, borderIndexes, format, styleIndexes, false);
            written++;
        }
        writer.WriteEndElement();
        return indexMap;
    }
}
