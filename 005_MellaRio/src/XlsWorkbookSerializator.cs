/*
 * Serializes workbook and worksheet parts to spreadsheet XML through an XmlWriter: rich-text runs,
 * custom table styles, conditional formats, the colour palette, column definitions and data
 * validations. Each writer method expects the caller to have positioned the XmlWriter inside the
 * right parent element, and opens and closes only its own elements. Workbook-level data comes from
 * the shared workbook field. Column output relies on WriteColumn and FindColumnRunEnd to merge
 * neighbouring columns with matching settings into one element and to tell WriteColumns where to
 * resume scanning.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml;
using System.Globalization;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.PivotTables;

internal partial class XlsWorkbookSerializator
{
    private void WriteFontProperty(XmlWriter writer, XlsFontsCollection fonts, string text, int fontIndex)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (fonts == null)
            throw new ArgumentNullException("fonts");

        if (text == null)
            throw new ArgumentNullException("text");

        // Line breaks are normalized to a bare LF, so "a\r\nb" is written as "a\nb".
        text = text.Replace("\r\n", "\n");
        writer.WriteStartElement("r");

        // A font index of -1 means the run carries no font properties, so only the text element is
        // written.
        if (fontIndex != -1)
        {
            IFont font = fonts[fontIndex];

            this.WriteFont(writer, font, "font");
        }

        writer.WriteStartElement("t");

        int length = text.Length;

        if (length > 0)
        {
            char lastChar = text[length - 1];

            // Whitespace at either end must be marked xml:space="preserve", or XML readers may
            // trim it; for example "  total" or "note\n" gets the attribute. Empty text gets no
            // attribute and an empty text element.
            if (text[0] == ' ' || lastChar == ' ' || text.StartsWith("\n") || text.EndsWith("\n") || text.EndsWith("\t") || text.StartsWith("\t"))
                writer.WriteAttributeString("xml", "space", null, "preserve");
        }

        writer.WriteValue(text);

        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    private void WriteTableStyles(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement("dxfs");

        // The count attribute equals the number of custom styles, and each of them becomes one
        // tableStyle child.
        writer.WriteAttributeString("count", workbook.CustomTableStyles.Count.ToString());
        writer.WriteAttributeString("defaultTableStyle", workbook.DefaultTableStyleName);
        writer.WriteAttributeString("defaultPivotStyle", workbook.DefaultPivotStyleName);

        foreach (KeyValuePair<string, CustomTableStyle> style in workbook.CustomTableStyles)
        {
            WritePivotTableStyle(writer, style.Key, style.Value);
        }

        writer.WriteEndElement();

    }

    private void WritePivotTableStyle(XmlWriter writer, string tableStyleName, CustomTableStyle style)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (tableStyleName == null)
            throw new ArgumentNullException("tagName");
        if (style == null)
            throw new ArgumentNullException("tagName");

        writer.WriteStartElement("tableStyle");

        writer.WriteAttributeString("name", tableStyleName);
        // The pivot flag is always written as "0", whatever the style holds.
        writer.WriteAttributeString("pivot", "0");
        writer.WriteAttributeString("count", style.Styles.Count.ToString());

        foreach (KeyValuePair<PivotTableElement, PivotStyle> elementStyle in style.Styles)
        {
            writer.WriteStartElement("tableStyleElement");

            // The element type is written as the enum member's name, paired with the differential
            // format index it points to.
            writer.WriteAttributeString("type", elementStyle.Key.ToString());
            writer.WriteAttributeString("dxfId", elementStyle.Value.DxfId.ToString());

            writer.WriteEndElement();
        }

        writer.WriteEndElement();

    }

    private void WriteConditionalFormats(XmlWriter writer, List<ConditionalFormat2> conditionalFormats)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (conditionalFormats == null)
            throw new ArgumentNullException("conditionalFormats");

        {
            writer.WriteStartElement("conditionalFormatting");

            writer.WriteAttributeString("count", conditionalFormats.Count.ToString());
            {
               // Each model entry is copied into a temporary XlsConditionalFormat via
               // InitDataFromModel, written from both the copy and the model, then disposed before
               // the next entry.
               for (int i = 0; i < conditionalFormats.Count; i++)
               {
                   XlsConditionalFormat format = new XlsConditionalFormat(workbook.AppImplementation, workbook);
                   conditionalFormats[i].InitDataFromModel(format);

                   this.WriteConditionalFormat(writer, format, conditionalFormats[i]);

                   format.Dispose();
               }
            }

            writer.WriteEndElement();

        }
    }

    private void WriteColors(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // When every inner palette entry matches the reference array, no colors element is written
        // at all.
        if (this.HasCustomPalette())
            return;

        writer.WriteStartElement("colors");

        this.WritePalette(writer);

        writer.WriteEndElement();
    }

    private void WritePalette(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement("indexedColors");

        Color[] matrix = workbook.Palette;

        // Entries are written in array order, because a colour's position in the list is its
        // index.
        for (int i = 0; i < matrix.Length; i++)
        {
            Color color = matrix[i];
            this.WriteRgbColor(writer, "rgbColor", color);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Compares the inner palette with the reference array entry by entry by ARGB value and stops
    /// at the first mismatch. An empty inner palette yields true. The reference array must be at
    /// least as long as the inner palette, or indexing throws.
    /// </summary>
    private bool HasCustomPalette()
    {
        List<Color> innerPalette = workbook.InnerPalette;
        Color[] palette = XlsWorkbook.yii;

        bool res = true;
        {
            int i = 0, cnt = innerPalette.Count;

           {
               while (res == true && i < cnt)
               {
                   Color cInner = innerPalette[i];

                   if (cInner.ToArgb() != palette[i].ToArgb())
                       res = false;

                   i++;
               }
           }
        }
        return res;
    }

    private void WriteColumns(XmlWriter writer, XlsWorksheet sheet, Dictionary<int, int> xfTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (xfTable == null)
            throw new ArgumentNullException("xfTable");

        ColumnInfo2[] columnInformation = sheet.ColumnInformation;
        bool isFirst = true;
        double defaultWidth = sheet.DefaultColumnWidth;

        // Column slots are scanned 1-based up to MaxColumnCount inclusive, so ColumnInformation
        // must hold MaxColumnCount + 1 entries.
        int columnIndex = 1;
        int maxColCount = workbook.MaxColumnCount;

        ColumnInfo2 columnInfo = null;

        while (columnIndex <= maxColCount)
        {
            columnInfo = columnInformation[columnIndex];
            if (columnInfo != null)
            {
                // The cols wrapper is opened lazily at the first defined column and closed only if
                // it was opened, so a sheet without column info writes nothing.
                if (isFirst)
                    writer.WriteStartElement("cols");

                // WriteColumn returns the last index of the run it wrote, and the increment below
                // resumes after it. For example, if slots 3 to 5 share settings, it returns 5 and
                // scanning continues at 6.
                columnIndex = this.WriteColumn(writer, columnInfo, xfTable, defaultWidth, sheet);
                isFirst = false;
            }

            columnIndex++;
        }

        if (!isFirst)
            writer.WriteEndElement();
    }

    private int WriteColumn(XmlWriter writer, ColumnInfo2 record, Dictionary<int, int> xfIndexes, double defaultWidth, XlsWorksheet sheet)
    {
        if (record == null)
            return int.MaxValue;

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (xfIndexes == null)
            throw new ArgumentNullException("xfIndexes");

        // The run starts at the record's own index plus one and extends over matching neighbours.
        int maxColCount = this.FindColumnRunEnd(sheet, (int)record.ᜈ() + 1);
        writer.WriteStartElement("col");
        writer.WriteAttributeString("min", ((int)record.ᜈ() + 1).ToString());
        writer.WriteAttributeString("max", maxColCount.ToString());
        // The stored width is divided by 256, so a stored value of 2560 is written as 10.
        double width = sheet.ColumnWidth((int)record.ᜉ()) / 256.0;

        writer.WriteAttributeString("width", width.ToString(NumberFormatInfo.InvariantInfo));

        // A style attribute is written only for non-default formats. The xfTable maps the original
        // format index to its written index, and an unmapped index is written unchanged.
        if (record.ᜌ() != sheet.ParentWorkbook.DefaultXFIndex)
        {
            int xfIndex = record.ᜌ();
            int xfInTable;

            if (!xfIndexes.TryGetValue(xfIndex, out xfInTable))
                xfInTable = xfIndex;

            writer.WriteAttributeString("style", xfInTable.ToString());
        }

        WriteBoolAttribute(writer, "hidden", record.ᜆ(), false);
        WriteBoolAttribute(writer, "bestFit", record.ᜅ(), false);
        WriteBoolAttribute(writer, "phonetic", record.ᜁ(), false);

        // A column is flagged as custom width when its record says so or its width differs from
        // the sheet default.
        WriteBoolAttribute(writer, "customWidth", record.ᜎ() || width != defaultWidth, false);

        WriteBoolAttribute(writer, "collapsed", record.ᜄ(), false);
        WriteIntAttribute(writer, "outlineLevel", (int)record.ᜊ(), 0);
        writer.WriteEndElement();
        return maxColCount;
    }

    /// <summary>
    /// Walks forward from colIndex while the next slot is defined and matches the first in all five
    /// compared values, then returns the last matching index. If the first differing neighbour is
    /// at colIndex + 1, colIndex itself is returned. The loop stops at MaxColumnCount, so the
    /// colIndex + 1 lookup never goes past that slot.
    /// </summary>
    private int FindColumnRunEnd(XlsWorksheet sheet, int colIndex)
    {
        ColumnInfo2[] columnInfo = sheet.ColumnInformation;
        ColumnInfo2 firstColinfo = columnInfo[colIndex];

        {
            while (colIndex < workbook.MaxColumnCount)
            {
                ColumnInfo2 nextColInfo = columnInfo[colIndex + 1];

                if (nextColInfo == null) break;
                if (firstColinfo.ᜌ() != nextColInfo.ᜌ())
                    break;

                if (firstColinfo.ᜉ() != nextColInfo.ᜉ())
                    break;

                if (firstColinfo.ᜄ() != nextColInfo.ᜄ())
                    break;

                if (firstColinfo.ᜆ() != nextColInfo.ᜆ())
                    break;

                if (firstColinfo.ᜊ() != nextColInfo.ᜊ())
                    break;

                colIndex++;
            }
        }

        return colIndex;
    }

    private void WriteDataValidations(XmlWriter writer, XlsDataValidationTable arlDV)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // A null or empty table writes nothing, not even a wrapping element.
        if (arlDV == null)
            return;

        if (arlDV.Count == 0) return;


        {
            int i = 0, j = arlDV.Count;
            {
                while (i < j)
                {
                    XlsDataValidationCollection current = arlDV[i];
                    // Each collection is passed to the overload that takes a single
                    // XlsDataValidationCollection, in table order.
                    this.WriteDataValidations(writer, current);
                    i++;

                }
            }
        }
    }

}
