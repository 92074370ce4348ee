/*
 * Writes one worksheet as XML through an XmlWriter. WriteWorksheet2 opens the sheet element and
 * adds its attributes. It then writes child parts in a fixed order: names, sheet format (columns
 * then row data), auto-filters, conditional formats, views and page breaks. WriteCell adds shared
 * format attributes to column and row elements, and WriteComment with WriteTextRuns splits comment
 * rich text into font runs. Each method writes attributes before any child element, since
 * XmlWriter accepts attributes only while the start tag is still open.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Shapes.Geomery;
using MellaRio.Base;

using System.Drawing;

internal partial class WorksheetXmlWriter3 : BaseRecordWriter
{
    private void WriteWorksheet2(XmlWriter writer, XlsWorksheet sheet)
    {
        IAutoFilters filters = null;
        XlsWorksheetConditionalFormats conditionalFormats = null;
        INameRanges names = null;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }

        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }

        // The name and optional right-to-left attributes must be written here, before WriteNames
        // or any other call adds child content to this element.
        writer.WriteStartElement(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), (string)null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), (string)null, sheet.Name);
        if (sheet.IsRightToLeft)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), (string)null, RecordTableEnumerator.b("", 15));
        }

        filters = sheet.AutoFilters;
        conditionalFormats = sheet.ConditionalFormats;
        names = sheet.Names;
        // Names, auto-filters and conditional formats are written only when their collections are
        // non-empty, so a plain sheet gets no empty wrapper elements.
        if (names.Count > 0)
        {
            this.WriteNames(writer, names, true);
        }

        this.WriteSheetFormat(writer, sheet);
        if (filters.Count > 0)
        {
            this.WriteAutoFilters(writer, filters);
        }

        if (conditionalFormats.Count > 0)
        {
            this.WriteWorksheetConditionalFormats(writer, conditionalFormats);
        }

        this.WriteSheetViews(writer, sheet);
        this.WritePageBreaks(writer, sheet);
        writer.WriteEndElement();
    }

    private void WriteSheetFormat(XmlWriter writer, XlsWorksheet sheet)
    {
        float columnWidth = 0f;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }

        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), (string)null);
        // Attributes equal to the fixed values 12.75 and 48 are left out, so only non-default row
        // heights and column widths appear in the output.
        if (sheet.DefaultRowHeight != 12.75)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), (string)null, XmlConvert.ToString(sheet.DefaultRowHeight));
        }

        // The default column width is first turned into pixels by the sheet and then into points
        // through the unit converter, so the 48 comparison is made in points.
        columnWidth = (float)sheet.ReservedHandle.ConvertUnits((double)sheet.ColumnWidthToPixels(sheet.DefaultColumnWidth), MeasureUnits.Pixel, MeasureUnits.Point);
        if (columnWidth != 48f)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), (string)null, XmlConvert.ToString(columnWidth));
        }

        // Columns go before row data inside this format element, and both follow the attributes
        // above.
        this.WriteColumns(writer, sheet);
        this.WriteSheetData(writer, sheet);
        writer.WriteEndElement();
    }

    private void WriteColumns(XmlWriter writer, XlsWorksheet sheet)
    {
        ColumnInfo[] columns = null;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }

        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }

        // Entries are read from index 1 up to the last one. Null slots are skipped, so only
        // columns that carry their own information produce an element.
        columns = sheet.ColumnInformation;
        int index = 1;
        while (index <= columns.Length - 1)
        {
            ColumnInfo column = columns[index];
            if (column != null)
            {
                // The written column number is one-based. A column whose one-based number is above
                // 256 gets no element at all.
                int columnIndex = column.GetFirstColumn() + 1;
                if (columnIndex <= 256)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null);
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, columnIndex.ToString());
                    // The stored width is divided by 256 before conversion, so a stored value of
                    // 2560 is passed to ColumnWidthToPixels as 10.
                    float width = sheet.ColumnWidthToPixels((double)column.GetWidth() / 256.0);
                    // The span is last minus first column, so a column record for columns 3 to 5
                    // writes a span of 2, and a single column writes no span attribute.
                    int span = column.GetLastColumn() - column.GetFirstColumn();
                    // WriteCell adds the style and flag attributes here, while the column start
                    // tag is still open, so it must stay ahead of WriteEndElement.
                    this.WriteCell(writer, (CellBase)column, (int)column.GetLastColumn(), sheet.ParentWorkbook);
                    if (span > 0)
                    {
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, span.ToString());
                    }

                    writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, RecordTableEnumerator.b("", 2));
                    if (width != sheet.DefaultColumnWidth)
                    {
                        // The width is written in points, converted from the pixel value computed
                        // above, and only when it differs from the sheet default.
                        width = (float)sheet.ReservedHandle.ConvertUnits((double)width, MeasureUnits.Pixel, MeasureUnits.Point);
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, XmlConvert.ToString(width));
                    }

                    writer.WriteEndElement();
                }
            }

            index++;
        }
    }

    private void WriteSheetData(XmlWriter writer, XlsWorksheet sheet)
    {
        XlsCellRecordCollection cellRecords = null;
        int previousRow = 0;
        int firstRow = 0;
        int lastRow = 0;
        BiffRecordTable rowRecord = null;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }

        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }

        cellRecords = sheet.CellRecords;
        previousRow = 0;
        firstRow = sheet.FirstRow;
        lastRow = sheet.LastRow;

        // Rows are walked one-based from FirstRow to LastRow, while the cell collection and row
        // storage are indexed zero-based, hence the minus one in each lookup.
        while (firstRow <= lastRow)
        {
            if (cellRecords.ContainsRow(firstRow - 1))
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 0));
                // The row index attribute is written only when this row does not directly follow
                // the last row written. previousRow starts at 0, so a first row of 1 needs no
                // index. For rows 1, 2 and 5, only row 5 gets one.
                if (previousRow + 1 != firstRow)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), (string)null, firstRow.ToString());
                }

                previousRow = firstRow;
                rowRecord = cellRecords.Table.GetRowStorage().GetRow(firstRow - 1);
                if (rowRecord != null)
                {
                    // The row record's size is divided by 20 for the height value, so 300 is
                    // written as 15.
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), (string)null, XmlConvert.ToString(rowRecord.RecordSize() / 20.0));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), (string)null, RecordTableEnumerator.b("", 0));
                    this.WriteCell(writer, (CellBase)rowRecord, rowRecord.GetRowIndex(), sheet.ParentWorkbook);
                }

                // Cells are written after the row's attributes, so WriteRowCells must come after
                // the row record is handled.
                this.WriteRowCells(writer, sheet, firstRow);
                writer.WriteEndElement();
            }

            firstRow++;
        }
    }

    private void WriteCell(XmlWriter writer, CellBase cell, int index, XlsWorkbook workbook)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        if (cell == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        // A format attribute is written only when the index is neither the workbook default nor 0.
        // Its value is a fixed prefix followed by the index number.
        int formatIndex = cell.GetExtendedFormatIndex();
        if (formatIndex != workbook.DefaultXFIndex && formatIndex != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), (string)null, RecordTableEnumerator.b("", 13) + cell.GetExtendedFormatIndex().ToString());
        }

        // A single flag attribute covers both the volatile and the shared case.
        if (cell.IsVolatile() || cell.IsShared())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), (string)null, RecordTableEnumerator.b("", 13));
        }
    }

    private void WriteSize(XmlWriter writer, CellRange2 range)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        if (range == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        // Both spans are last minus first, so a one-cell range writes 0 for rows and 0 for
        // columns.
        int rowSpan = range.GetLastRow() - range.GetFirstRow();
        int columnSpan = range.GetLastCol() - range.GetFirstCol();
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), (string)null, rowSpan.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), (string)null, columnSpan.ToString());
    }

    private void WriteComment(XmlWriter writer, IComment comment, XlsFontsCollection fonts, IFont defaultFont)
    {
        string author = null;
        string text = null;
        CellFormat7 textObject;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }

        if (comment == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }

        if (fonts == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), (string)null);
        author = comment.Author;
        text = comment.Text;
        // An empty author writes no author attribute. A visible comment adds a visibility
        // attribute.
        if (author.Length != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), (string)null, author);
        }

        if (comment.IsVisible)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), (string)null, RecordTableEnumerator.b("", 16));
        }

        // The inner element holds the rich text. It is closed by the first WriteEndElement below,
        // and the comment element by the second.
        writer.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16), (string)null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), (string)null, (string)null, RecordTableEnumerator.b("", 16));
        // Runs are written only for non-empty text, because WriteTextRuns rejects empty text with
        // ArgumentNullException.
        if (text.Length != 0)
        {
            textObject = ((RichTextString)(object)comment.RichText).TextObject;
            this.WriteTextRuns(writer, textObject, text, fonts, defaultFont);
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteTextRuns(XmlWriter writer, CellFormat7 textObject, string text, XlsFontsCollection fonts, IFont defaultFont)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        if (textObject == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        if (fonts == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        if (text.Length == 0)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        // Keys of the formatting runs are character start positions, and values are indexes into
        // the fonts collection.
        SortedList<int, int> sortedList = textObject.GetFormattingRuns();
        IList<int> values = sortedList.Values;
        IList<int> keys = sortedList.Keys;
        int start = keys[0];
        bool hasRuns = sortedList.Count > 0;
        if (!hasRuns)
        {
            return;
        }

        int textLength = text.Length;
        // Text before the first run start is written in the default font. If the first run starts
        // at 3, the first three characters use defaultFont.
        if (start != 0)
        {
            this.WriteRichTextRun(writer, defaultFont, text.Substring(0, start));
        }

        int runIndex = 0;
        int runCount = sortedList.Count;
        while (runIndex < runCount)
        {
            int fontIndex = values[runIndex];
            IFont font = fonts[fontIndex];
            int end;
            // Each run ends where the next one starts, and the last run reaches the end of the
            // text. For "Hello world" with runs at 0 and 6, it writes "Hello " in the first run's
            // font and "world" in the second.
            if (runCount - runIndex == 1)
            {
                end = textLength;
            }
            else
            {
                end = keys[runIndex + 1];
            }

            this.WriteRichTextRun(writer, font, text.Substring(start, end - start));
            start = end;
            runIndex++;
        }
    }
}
