/*
 * Serializes workbook and worksheet parts to XML through an XmlWriter: a custom table style with
 * its per-element entries, a list of conditional formats, the indexed color palette, a sheet's
 * column definitions and its data-validation groups. Every element and attribute name comes from
 * RecordTableEnumerator.b with a per-method key. Most methods throw ArgumentNullException on a
 * null writer or required argument before writing anything. Columns take the longest path:
 * WriteColumns scans the sheet's ColumnInformation slots, WriteColumn writes one element for a run
 * of matching columns found by GetLastSimilarColumn, and the run's end is handed back so the scan
 * skips past it. The palette and validation writers emit nothing when the palette equals the
 * defaults or the validation data is empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Globalization;

using Spire.License;
using System.Windows.Forms;

using Microsoft.Win32.SafeHandles;
using MellaRio.Core.Spreadsheet.Collections;

using MellaRio.Base.Collections;
using MellaRio;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormats;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core;
using MellaRio.Core.Application;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetXmlWriter
{
    /// <summary>
    /// Writes one element holding the style name, a fixed second attribute value and the entry
    /// count, then one child per Styles entry with the element key's ToString text and the entry's
    /// DxfId, so the count attribute always equals the number of children written.
    /// </summary>
    private void WriteTableStyle(XmlWriter writer, string name, CustomTableStyle style)
    {
        int stringKey = 15;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (name == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (style == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), name);
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), style.Styles.Count.ToString());
        foreach (KeyValuePair<PivotTableElement, PivotStyle> pair in style.Styles)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), pair.Key.ToString());
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), pair.Value.DxfId.ToString());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a container element whose count attribute is formats.Count, then one conditional
    /// format per list item; an empty list still produces the container with a count of 0.
    /// </summary>
    private void WriteConditionalFormats(XmlWriter writer, List<CellStyleInfo> formats)
    {
        int stringKey = 6;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (formats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), formats.Count.ToString());
        for (int index = 0; index < formats.Count; index++)
        {
            // Each item is copied into a fresh XlsConditionalFormat built from aibg, and the
            // writer receives the copy, the source item and its position; the copy is disposed
            // right after it is written, so none outlives its iteration.
            XlsConditionalFormat format = new XlsConditionalFormat((AppContext)aibg.AppImplementation, aibg);
            formats[index].CopyTo(format);
            this.WriteConditionalFormat(writer, format, formats[index], index);
            format.Dispose();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Emits nothing when IsPaletteDefault finds every color unchanged, so a workbook with the
    /// stock palette gets no color element at all; otherwise the output of WriteColorPalette is
    /// wrapped in an outer element.
    /// </summary>
    private void WriteIndexedColors(XmlWriter writer)
    {
        int stringKey = 14;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (this.IsPaletteDefault())
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        this.WriteColorPalette(writer);
        writer.WriteEndElement();
    }

    private void WriteColorPalette(XmlWriter writer)
    {
        int stringKey = 14;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        // Each entry of aibg.Palette is converted to OColor and written by WriteRgbColor in array
        // order, so output position matches palette position.
        Color[] palette = aibg.Palette;
        for (int index = 0; index < palette.Length; index++)
        {
            Color color = palette[index];
            this.WriteRgbColor(writer, RecordTableEnumerator.b("", stringKey), (OColor)color);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Compares each InnerPalette color by ARGB value with the default at the same position and
    /// returns false at the first difference; an empty palette counts as default. This check reads
    /// InnerPalette, while WriteColorPalette writes Palette.
    /// </summary>
    private bool IsPaletteDefault()
    {
        List<System.Drawing.Color> palette = aibg.InnerPalette;
        System.Drawing.Color[] defaults = XlsWorkbook.DefaultPalette;
        for (int index = 0; index < palette.Count; index++)
        {
            if (palette[index].ToArgb() != defaults[index].ToArgb())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Scans slots 1 through aibg.MaxColumnCount and skips null slots; the enclosing element is
    /// opened at the first non-null slot and closed only if it was opened, so a sheet without
    /// column information writes nothing.
    /// </summary>
    private void WriteColumns(XmlWriter writer, XlsWorksheet sheet, Dictionary<int, int> styleIndexes)
    {
        int stringKey = 14;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (styleIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        ColumnInfo[] columns = sheet.ColumnInformation;
        bool isFirst = true;
        double defaultWidth = sheet.DefaultColumnWidth;
        int maxColumn = aibg.MaxColumnCount;
        for (int column = 1; column <= maxColumn; column++)
        {
            ColumnInfo info = columns[column];
            if (info == null)
            {
                continue;
            }
            if (isFirst)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
            }
            // WriteColumn returns the last column of the run it wrote, and assigning that to the
            // loop variable makes the increment resume just after the run; e.g. when slot 3 holds
            // info whose first column is 2 and slots 3 to 5 match, one element covers 3 to 5 and
            // the scan continues at 6.
            column = this.WriteColumn(writer, info, styleIndexes, defaultWidth, sheet);
            isFirst = false;
        }
        if (!isFirst)
        {
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Returns int.MaxValue for null info, which would end the caller's scan; the first two
    /// attributes are the zero-based first column plus one and the run end from
    /// GetLastSimilarColumn, which is also the return value.
    /// </summary>
    private int WriteColumn(XmlWriter writer, ColumnInfo info, Dictionary<int, int> styleIndexes, double defaultWidth, XlsWorksheet sheet)
    {
        int stringKey = 18;
        if (info == null)
        {
            return int.MaxValue;
        }
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (styleIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        int lastColumn = this.GetLastSimilarColumn(sheet, info.GetFirstColumn() + 1);
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), (info.GetFirstColumn() + 1).ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), lastColumn.ToString());
        // The stored width is converted by GetColumnWidthUnits and divided by 256, so 2560 units
        // becomes 10; invariant formatting keeps the decimal separator a period in every culture.
        double width = sheet.GetColumnWidthUnits((int)info.GetWidth()) / 256d;
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), width.ToString(NumberFormatInfo.InvariantInfo));

        // A style attribute appears only when the column's format index differs from the
        // workbook's DefaultXFIndex; the index is mapped through styleIndexes, and an index with
        // no mapping is written unchanged.
        if (info.GetExtendedFormatIndex() != sheet.ParentWorkbook.DefaultXFIndex)
        {
            int formatIndex = info.GetExtendedFormatIndex();
            int styleIndex;
            if (!styleIndexes.TryGetValue(formatIndex, out styleIndex))
            {
                styleIndex = formatIndex;
            }
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), styleIndex.ToString());
        }

        // Each flag goes to WriteBoolAttributeIfChanged with false as the comparison value.
        WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.b("", stringKey), info.IsHidden(), false);
        WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.b("", stringKey), info.IsBestFit(), false);
        WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.b("", stringKey), info.IsPhonetic(), false);

        string customWidthName = RecordTableEnumerator.b("", stringKey);
        // The width counts as custom when the column flags it or when the computed width differs
        // from the sheet default by exact double comparison; e.g. a width of 10 against a default
        // of 8 is custom even without the flag.
        bool customWidth = info.HasCustomWidth() ? true : defaultWidth != width;
        WriteBoolAttributeIfChanged(writer, customWidthName, customWidth, false);
        WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.b("", stringKey), info.IsCollapsed(), false);
        // The outline level is cast to int and compared against 0.
        WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("", stringKey), (int)info.GetOutlineLevel(), 0);
        writer.WriteEndElement();
        return lastColumn;
    }

    /// <summary>
    /// From the given slot, advances while the next slot is non-null and matches on format index,
    /// width, collapsed, hidden and outline level, never past aibg.MaxColumnCount, and returns the
    /// run's last slot. Best-fit and phonetic flags are not compared, so a written run carries
    /// those of its first column.
    /// </summary>
    private int GetLastSimilarColumn(XlsWorksheet sheet, int column)
    {
        ColumnInfo[] columns = sheet.ColumnInformation;
        ColumnInfo current = columns[column];
        while (column < aibg.MaxColumnCount)
        {
            ColumnInfo next = columns[column + 1];
            if (next == null
                || next.GetExtendedFormatIndex() != current.GetExtendedFormatIndex()
                || next.GetWidth() != current.GetWidth()
                || next.IsCollapsed() != current.IsCollapsed()
                || next.IsHidden() != current.IsHidden()
                || next.GetOutlineLevel() != current.GetOutlineLevel())
            {
                break;
            }
            column++;
        }
        return column;
    }

    /// <summary>
    /// Writes no wrapper of its own: each collection in the table goes to
    /// WriteDataValidationCollection in index order, and a null or empty table produces no output.
    /// </summary>
    private void WriteDataValidations(XmlWriter writer, XlsDataValidationTable table)
    {
        int stringKey = 9;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (table == null || table.Count == 0)
        {
            return;
        }
        int count = table.Count;
        for (int index = 0; index < count; index++)
        {
            XlsDataValidationCollection collection = table[index];
            this.WriteDataValidationCollection(writer, collection);
        }
    }

    /// <summary>
    /// Skips a null or empty collection; otherwise one element carries the validation count and the
    /// prompt-box visibility, then each validation in order.
    /// </summary>
    private void WriteDataValidationCollection(XmlWriter writer, XlsDataValidationCollection collection)
    {
        int stringKey = 13;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (collection == null || collection.Count == 0)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        int count = collection.Count;
        WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("", stringKey), count, 0);
        WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.b("", stringKey), collection.IsPromptBoxVisible, false);
        // The vertical then horizontal prompt-box positions are written only when the position is
        // fixed, so a floating prompt box records no coordinates.
        if (collection.IsPromptBoxPositionFixed)
        {
            WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("", stringKey), collection.PromptBoxVPosition, 0);
            WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("", stringKey), collection.PromptBoxHPosition, 0);
        }
        for (int index = 0; index < count; index++)
        {
            this.WriteDataValidation(writer, collection[index]);
        }
        writer.WriteEndElement();
    }
}
