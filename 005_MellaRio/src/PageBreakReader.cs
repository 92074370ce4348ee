internal partial class PageBreakReader : MellaRio.Core.Spreadsheet.XlsObject
{
    /// <summary>
    /// Applies one row element to the sheet and returns the last row index it covered, so the
    /// caller can pass it back as rowIndex for the next element. Indices here are 1-based: the row
    /// record is fetched at i - 1. If no index attribute is present, the row follows the previous
    /// one. Example: previous 4 with span 2 covers rows 5, 6 and 7 and returns 7, so the next row
    /// without an index becomes 8.
    /// </summary>
    private int ReadRows(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int rowIndex)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }

        bool autoFit = false;
        int span = 0;
        // These defaults stand when the matching attributes are absent; the auto-fit check at the
        // end compares against the same default height.
        double height = sheet.DefaultRowHeight;
        int xfIndex = sheet.ParentWorkbook.DefaultXFIndex;
        int columnIndex = 0;

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
            rowIndex = System.Xml.XmlConvert.ToInt32(reader.Value);
        else
            rowIndex++;

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
            height = System.Xml.XmlConvert.ToDouble(reader.Value);

        bool isVolatile = false;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
            isVolatile = System.Xml.XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
            xfIndex = acyr[reader.Value];

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
            autoFit = System.Xml.XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
            span = System.Xml.XmlConvert.ToInt32(reader.Value);

        // The loop is inclusive, so a span of 0 still writes one row and a span of n writes n + 1
        // rows with identical settings.
        for (int i = rowIndex; i <= rowIndex + span; i++)
        {
            BiffRecordTable row = WorksheetHelper.FindCellRecord(sheet, i - 1, true);
            // Height is in points and capped at 409.5 before it is scaled by 20 into a ushort.
            // Example: 20 gives 400, and 500 is capped to give 8190.
            height = System.Math.Min(height, 409.5);
            row.RecordSize((ushort)(height * 20.0));
            row.IsLocked(true);
            row.OutlineLevel((ushort)xfIndex);
            row.IsVolatile(isVolatile);

            // FirstRow below zero means no row has been recorded yet, so the first row seen sets
            // it; after that it only moves down.
            if (sheet.FirstRow < 0 || sheet.FirstRow > i)
            {
                sheet.FirstRow = i;
            }

            if (sheet.LastRow < i)
            {
                sheet.LastRow = i;
            }
        }

        // The attribute reads leave the reader on an attribute node, and IsEmptyElement is only
        // meaningful on the element itself.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            // An empty row element returns here, before the auto-fit check.
            return rowIndex + span;
        }

        // Each child element is handled and then skipped, so the loop walks siblings until the
        // row's end tag. Cells are read only into rowIndex, the first row of the span. columnIndex
        // is threaded through ReadCells so that cells without an index follow the previous cell.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
            {
                columnIndex = ReadCells(reader, sheet, rowIndex, columnIndex);
            }

            reader.Skip();
        }

        // Auto-fit applies only when the height still equals the sheet default, which includes an
        // explicit height that happens to match it. Only rowIndex is fitted, not the other rows of
        // the span.
        if (autoFit && height == sheet.DefaultRowHeight)
        {
            sheet.AutoFitRow(rowIndex);
        }

        return rowIndex + span;
    }

    /// <summary>
    /// Mirrors ReadRows for column elements and returns the last column covered. The record stores
    /// i - 1, while ColumnInformation is indexed by i.
    /// </summary>
    private int ReadColumns(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int columnIndex)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        // Widths are kept in 1/256 character units. Example: a default of 8.43 gives 2158.08, and
        // the ushort cast at the record truncates it to 2158.
        double width = sheet.DefaultColumnWidth * 256.0;
        bool columnFlag = false;
        bool autoFit = false;
        int span = 0;
        int xfIndex = sheet.ParentWorkbook.DefaultXFIndex;

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
            columnIndex = System.Xml.XmlConvert.ToInt32(reader.Value);
        else
            columnIndex++;

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
        {
            // An explicit width is converted from points to pixels and then to character width,
            // before it is scaled by 256 into the same unit as the default.
            width = System.Xml.XmlConvert.ToDouble(reader.Value);
            width = ReservedHandle.__n5feceb66ffc86f38d952786c((float)width, MellaRio.MeasureUnits.Point, MellaRio.MeasureUnits.Pixel);
            width = sheet.PixelsToColumnWidth((int)width) * 256.0;
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
            autoFit = System.Xml.XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
            columnFlag = System.Xml.XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
            xfIndex = acyr[reader.Value];

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
            span = System.Xml.XmlConvert.ToInt32(reader.Value);

        // Each column in the inclusive span gets its own new record carrying the same flag, style
        // and width, and it replaces any record already stored at that index.
        for (int i = columnIndex; i <= columnIndex + span; i++)
        {
            ColumnInfo column = (ColumnInfo)BiffRecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ColumnInfo);
            column.zng((ushort)(i - 1));
            column.zni((ushort)(i - 1));
            column.__n4e07408562bedb8b60ce05c1(columnFlag);
            column.__n6b86b273ff34fce19d6b804e((ushort)xfIndex);
            column.znk((ushort)width);
            sheet.ColumnInformation[i] = column;
        }

        // As with rows, auto-fit runs only when the width is still the default, and only on the
        // first column of the span.
        if (autoFit && width == sheet.DefaultColumnWidth * 256.0)
        {
            sheet.AutoFitColumn(columnIndex);
        }

        reader.MoveToElement();
        return columnIndex + span;
    }

    /// <summary>
    /// Reads one cell element of row rowIndex and returns the last column it occupies. Example: a
    /// cell at column 3 that merges 2 more columns returns 5, so the next cell without an index
    /// lands on column 6.
    /// </summary>
    private int ReadCells(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int rowIndex, int columnIndex)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }

        if (sheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
            columnIndex = System.Xml.XmlConvert.ToInt32(reader.Value);
        else
            columnIndex++;

        int xfIndex = sheet.ParentWorkbook.DefaultXFIndex;
        MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cells = sheet.CellRecords;

        // Without its own style attribute, the cell takes the row's default style when that style
        // differs from the workbook default, and otherwise takes the style of the column record if
        // one exists.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
        {
            xfIndex = GetOrAddXfIndex(sheet, reader.Value);
        }
        else
        {
            ColumnInfo column = sheet.ColumnInformation[columnIndex];
            int rowXfIndex = (sheet.GetDefaultRowStyle(rowIndex) as MellaRio.Core.Spreadsheet.AddtionalFormatWrapper).ExtendedFormatIndex;
            if (rowXfIndex != xfIndex)
            {
                xfIndex = rowXfIndex;
            }
            else if (column != null)
            {
                xfIndex = column.__n4e07408562bedb8b60ce05c1();
            }
        }

        // The merge span is read with 0-based coordinates and the cell's resolved style.
        int mergeSpan = ReadMergeSpan(reader, sheet, rowIndex - 1, columnIndex - 1, xfIndex);

        string formula = null;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
            formula = reader.Value;

        aczc(reader, sheet, rowIndex, columnIndex);
        // This returns to the element from the attribute reads, so that IsEmptyElement and Read
        // act on the cell.
        reader.MoveToElement();

        // When no value child is read, the type stays Number and the format stays null.
        MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType cellType = MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType.Number;
        CellFormat7 format = null;
        string value = null;

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)
                    && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                {
                    value = ReadCellValue(reader, cells, xfIndex, out cellType, out format);
                }

                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)
                    && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                {
                    // A comment child attaches a new comment at this cell's 1-based position.
                    MellaRio.Core.Spreadsheet.Shapes.XlsComment comment = (MellaRio.Core.Spreadsheet.Shapes.XlsComment)sheet.InnerComments.AddComment(rowIndex, columnIndex);
                    ReadCommentShape(reader, comment, xfIndex);
                }

                reader.Skip();
            }
        }

        // A formula takes precedence, and any read value and type are handed along with it.
        // Without a formula, a missing value still writes a blank cell so that the cell keeps its
        // style.
        if (formula != null)
        {
            QueueFormula(sheet, rowIndex, columnIndex, formula, xfIndex, value, cellType);
        }
        else if (value == null)
        {
            cells.SetBlank(rowIndex, columnIndex, xfIndex);
        }
        else
        {
            SetCellValue(cellType, value, cells, rowIndex, columnIndex, xfIndex, format);
        }

        return columnIndex + mergeSpan;
    }
}
