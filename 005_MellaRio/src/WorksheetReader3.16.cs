/*
 * Reads row, column-definition and cell elements from an XML stream into an XlsWorksheet as row
 * records, column-info records, cell values, comments and queued formulas. ReadRows calls ReadCell
 * for each cell child, passing along a running column index. Every reader keeps a running 1-based
 * index: an index attribute sets it, otherwise it is the previous value plus one. Each method
 * returns the last index it covered, so the caller can pass it to the next sibling.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetReader3 : XlsObject
{
    /// <summary>
    /// Expects the reader on a row element. rowIndex is the last row already read, and the return
    /// value is the last row this element covers, including its span.
    /// </summary>
    private int ReadRows(XmlReader reader, XlsWorksheet worksheet, int rowIndex)
    {
        // Attributes and children count only when they are in this namespace URI.
        const string namespace_urn = "__sheetRow";
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        bool autoFit = false;
        int rowSpan = 0;
        double height = worksheet.DefaultRowHeight;
        int xfIndex = worksheet.ParentWorkbook.DefaultXFIndex;
        int columnIndex = 0;
        bool isHidden;

        // With no index, the row follows the previous one. For example, a row with index 5 and
        // span 2 returns 7, so the next row without an index is 8.
        if (reader.MoveToAttribute("index", namespace_urn))
            rowIndex = XmlConvert.ToInt32(reader.Value);
        else
            rowIndex++;
        if (reader.MoveToAttribute("rowHeight", namespace_urn))
            height = XmlConvert.ToDouble(reader.Value);
        if (reader.MoveToAttribute("hidden", namespace_urn))
            isHidden = XmlConvert.ToBoolean(reader.Value);
        else
            isHidden = false;
        if (reader.MoveToAttribute("style", namespace_urn))
            xfIndex = styleIndexByName[reader.Value];
        if (reader.MoveToAttribute("autoFit", namespace_urn))
            autoFit = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("span", namespace_urn))
            rowSpan = XmlConvert.ToInt32(reader.Value);
        CheckRange(rowIndex, rowSpan, worksheet.ParentWorkbook.MaxRowCount, "rowIndex");

        // The loop is inclusive, so span 0 writes one row and span 2 writes three.
        for (int row = rowIndex; row <= rowIndex + rowSpan; row++)
        {
            // Rows here are 1-based, but the record is created with the zero-based row.
            BiffRecordReader record = RowFactory.njv((IInternalWorksheet)worksheet, row - 1, true);
            // Height is capped at 409.5 before being multiplied by 20. A 15-point row passes 300,
            // and the largest value passed, 8190, fits in a ushort.
            height = Math.Min(height, 409.5);
            record.RecordSize((ushort)(height * 20d));
            record.IsLocked(true);
            record.RecordKind((ushort)xfIndex);
            record.IsMerged(isHidden);
            // A FirstRow below zero means no row has been recorded yet.
            if (worksheet.FirstRow < 0 || worksheet.FirstRow > row)
                worksheet.FirstRow = row;
            if (worksheet.LastRow < row)
                worksheet.LastRow = row;
        }

        // MoveToAttribute leaves the reader on an attribute, so it must return to the element
        // before IsEmptyElement is checked.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
            return rowIndex + rowSpan;

        reader.Read();
        // Skip consumes every child, whether or not it is a cell.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "cell" && reader.NamespaceURI == namespace_urn)
                columnIndex = ReadCell(reader, worksheet, rowIndex, columnIndex);
            reader.Skip();
        }

        // Auto-fit runs only when the height still equals the default, and only for the span's
        // first row.
        if (autoFit && height == worksheet.DefaultRowHeight)
            worksheet.AutoFitRow(rowIndex);
        return rowIndex + rowSpan;
    }

    /// <summary>
    /// Returns the last column covered, like ReadRows. It reads no child elements and leaves the
    /// reader on the element.
    /// </summary>
    private int ReadColumns(XmlReader reader, XlsWorksheet worksheet, int colIndex)
    {
        const string namespace_urn = "__sheetColDefn";
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        double colWidth = worksheet.DefaultColumnWidth * 256d;
        bool isHidden = false;
        bool autoFit = false;
        int colSpan = 0;
        int xfIndex = worksheet.ParentWorkbook.DefaultXFIndex;

        if (reader.MoveToAttribute("index", namespace_urn))
            colIndex = XmlConvert.ToInt32(reader.Value);
        else
            colIndex++;
        if (reader.MoveToAttribute("colWidth", namespace_urn))
        {
            colWidth = XmlConvert.ToDouble(reader.Value);
            // A width given in points is converted to pixels, truncated to an int, turned into a
            // column width by the worksheet and multiplied by 256.
            colWidth = ReservedHandle.__n5feceb66ffc86f38d952786c((float)colWidth, MeasureUnits.Point, MeasureUnits.Pixel);
            colWidth = worksheet.PixelsToColumnWidth((int)colWidth) * 256d;
        }
        if (reader.MoveToAttribute("autoFit", namespace_urn))
            autoFit = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("hidden", namespace_urn))
            isHidden = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute("style", namespace_urn))
            xfIndex = styleIndexByName[reader.Value];
        if (reader.MoveToAttribute("span", namespace_urn))
            colSpan = XmlConvert.ToInt32(reader.Value);
        CheckRange(colIndex, colSpan, worksheet.ParentWorkbook.MaxColumnCount, "colIndex");

        for (int column = colIndex; column <= colIndex + colSpan; column++)
        {
            ColumnInfoRecord col = (ColumnInfoRecord)RecordFactory2.npt(TBIFFRecord.ColumnInfo);
            // ColumnInformation is indexed by the 1-based column, but the record receives the
            // zero-based column.
            col.zml((ushort)(column - 1));
            col.zmn((ushort)(column - 1));
            col.__n4e07408562bedb8b60ce05c1(isHidden);
            col.__n6b86b273ff34fce19d6b804e((ushort)xfIndex);
            col.zmp((ushort)colWidth);
            worksheet.ColumnInformation[column] = col;
        }

        // Comparing against the scaled default limits auto-fit to columns whose width was not set,
        // and only the span's first column is fitted.
        if (autoFit && colWidth == worksheet.DefaultColumnWidth * 256d)
            worksheet.AutoFitColumn(colIndex);

        reader.MoveToElement();
        return colIndex + colSpan;
    }

    /// <summary>
    /// Adds any merge span to the return value, so a following cell without an index lands after
    /// the merged area.
    /// </summary>
    private int ReadCell(XmlReader reader, XlsWorksheet worksheet, int rowIndex, int columnIndex)
    {
        const string namespace_urn = "__sheetCell";
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (reader.MoveToAttribute("index", namespace_urn))
            columnIndex = XmlConvert.ToInt32(reader.Value);
        else
            columnIndex++;
        CheckRange(columnIndex, 0, worksheet.ParentWorkbook.MaxColumnCount, "columnIndex");

        int xfIndex = worksheet.ParentWorkbook.DefaultXFIndex;
        XlsCellRecordCollection cells = worksheet.CellRecords;

        // An explicit style wins. Otherwise the row's default style is used when it differs from
        // the workbook default, and the column is consulted only when it does not.
        if (reader.MoveToAttribute("style", namespace_urn))
        {
            xfIndex = ResolveFormatIndex(worksheet, reader.Value);
        }
        else
        {
            ColumnInfoRecord column = worksheet.ColumnInformation[columnIndex];
            int rowXfIndex = (worksheet.GetDefaultRowStyle(rowIndex) as AddtionalFormatWrapper).ExtendedFormatIndex;
            if (rowXfIndex != xfIndex)
                xfIndex = rowXfIndex;
            else if (column != null)
                xfIndex = column.__n4e07408562bedb8b60ce05c1();
        }

        int mergeSpan = ReadMergedRange(reader, worksheet, rowIndex - 1, columnIndex - 1, xfIndex);

        // The formula is captured before ReadCellAttributes repositions the reader among the
        // attributes.
        string formula = reader.MoveToAttribute("formula", namespace_urn) ? reader.Value : null;
        ReadCellAttributes(reader, worksheet, rowIndex, columnIndex);
        reader.MoveToElement();

        XmlSerializationCellType type = XmlSerializationCellType.Number;
        CellAttributes attributes = null;
        string text = null;

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == "String" && reader.NamespaceURI == namespace_urn)
                    text = ReadCellValue(reader, cells, xfIndex, out type, out attributes);
                if (reader.LocalName == "comment" && reader.NamespaceURI == namespace_urn)
                {
                    XlsComment comment = (XlsComment)worksheet.InnerComments.AddComment(rowIndex, columnIndex);
                    ReadComment(reader, comment, xfIndex);
                }
                reader.Skip();
            }
        }

        // A formula is queued together with the parsed text and type. A cell with neither a
        // formula nor a String child becomes a blank that keeps only its style.
        if (formula != null)
            QueuePendingFormula(worksheet, rowIndex, columnIndex, formula, xfIndex, text, type);
        else if (text == null)
            cells.SetBlank(rowIndex, columnIndex, xfIndex);
        else
            SetCellValue(type, text, cells, rowIndex, columnIndex, xfIndex, attributes);

        return columnIndex + mergeSpan;
    }

    /// <summary>
    /// Requires first to lie in 1..max and first plus span to stay within max. With max 256 and
    /// first 250, span 6 passes and span 7 throws. Testing against max minus first avoids overflow
    /// when adding first and span.
    /// </summary>
    private static void CheckRange(int first, int span, int max, string name)
    {
        if (first < 1 || first > max || span < 0 || span > max - first)
            throw new ArgumentOutOfRangeException(name);
    }
}
