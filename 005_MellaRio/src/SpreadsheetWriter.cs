/*
 * Copies rows from an ITableSource into a CellGrid starting at a given row and column, with a
 * DataBuffer supplying the column map, row limit, header flag, defaults and formats. WriteRows
 * first calls TryWriteStringTable to settle the column count and map. It then builds a
 * CellBlockCollection of row blocks and splices it into the grid's block list in one
 * InsertBlockList call. Every cell is filled through WriteCell, which also picks a number or date
 * format. A single Hashtable per WriteRows call caches, by style index, whether a date cell's
 * current style already carries a format.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetWriter
{
    /// <summary>
    /// Settles how many source columns are written and which source column feeds each one, storing
    /// both on the buffer. Returns false when the source has no column names or the count comes out
    /// zero, so nothing is written. An existing map sets the count; with no map, a negative buffer
    /// count means all names. The count is clipped so the last target column is at most 16383: with
    /// firstColumn 16380 and count 10, count becomes 16383 - 16380 + 1 = 4.
    /// </summary>
    public static bool TryWriteStringTable(ITableSource source, int firstColumn, DataBuffer buffer)
    {
        string[] names = source.GetColumnNames();
        if (names == null)
        {
            throw new RecordException(ErrorCode.InvalidData, RecordTableEnumerator.GetText("", 12));
        }
        if (names.Length == 0)
        {
            return false;
        }
        int count = buffer.GetColumnCount();
        if (buffer.GetColumnMap() != null)
        {
            count = buffer.GetColumnMap().Length;
        }
        else if (count < 0)
        {
            count = names.Length;
        }
        if (count == 0)
        {
            return false;
        }
        if (firstColumn + count > 16383)
        {
            count = 16383 - firstColumn + 1;
        }
        buffer.SetColumnCount(count);
        // With no map, an identity map is built, so target column k reads source column k. An
        // existing map is only longer than count when the clip above shortened it, and it is then
        // cut to its first count entries.
        if (buffer.GetColumnMap() == null)
        {
            buffer.SetColumnMap(new int[count]);
            for (int i = 0; i < count; i++)
            {
                buffer.GetColumnMap()[i] = i;
            }
        }
        else if (count < buffer.GetColumnMap().Length)
        {
            int[] map = new int[count];
            for (int i = 0; i < count; i++)
            {
                map[i] = buffer.GetColumnMap()[i];
            }
            buffer.SetColumnMap(map);
        }
        return true;
    }

    /// <summary>
    /// Returns the number of grid rows produced, including the header row when there is one.
    /// </summary>
    internal static int WriteRows(ITableSource source, CellGrid grid, int firstRow, int firstColumn, DataBuffer buffer)
    {
        // Resets the grid's block cursor and calc engine before any block is looked up or
        // inserted.
        grid.GetBlocks().ResetCursor();
        grid.GetContext().GetCalcEngine().Reset();
        NameValidator2.CheckCellIndex(firstRow, firstColumn);
        if (buffer == null)
        {
            buffer = new DataBuffer();
        }
        // From here on, buffer holds a valid column count and a map with exactly that many
        // entries.
        if (!TryWriteStringTable(source, firstColumn, buffer))
        {
            return 0;
        }
        int[] columnMap = buffer.GetColumnMap();
        int rowCount = buffer.GetRowCount();
        if (rowCount < 0)
        {
            rowCount = source.GetRowCount();
        }
        bool preserveStyles = buffer.GetPreserveStyles();
        CellBlockCollection blocks;
        // An unknown row count (negative from both buffer and source) lets rows run to the row
        // limit, and the collection starts with room for 64 blocks.
        if (rowCount <= -1)
        {
            rowCount = 1048575 - firstRow + 1;
            blocks = new CellBlockCollection(grid, grid.DefaultRowHeight, 64);
        }
        else
        {
            // The header counts as one of the rows, so the cap and the loop test cover it. Rows
            // are clipped so the last one is at most row 1048575.
            if (buffer.HasHeaderRow())
            {
                rowCount++;
            }
            if (firstRow + rowCount > 1048575)
            {
                rowCount = 1048575 - firstRow + 1;
            }
            blocks = new CellBlockCollection(grid, grid.DefaultRowHeight, rowCount);
        }

        CellInfo4 row = null;
        int written = 0;
        object defaultValue = null;
        Hashtable dateStyles = new Hashtable();
        object value = null;
        bool isBlank = false;
        int columnCount = buffer.GetColumnCount();

        // In this branch the row at firstRow is used as a template. Its cells are split by column
        // into those left of, inside and right of the written range, each kept with its
        // CompareResult. Every new row copies the template's styles and gets those values back on
        // the matching columns.
        if (preserveStyles)
        {
            row = grid.GetBlocks().FindOrInsertBlock(firstRow, true, false);
            int[][] leading = null;
            int[][] trailing = null;
            // Counts template cells outside the written range, so each new block is sized for
            // columnCount + extra cells.
            int extra = 0;
            Hashtable inside = new Hashtable();
            int lastColumn = firstColumn + columnCount - 1;
            if (row != null)
            {
                ArrayList before = new ArrayList();
                ArrayList after = new ArrayList();
                for (int k = 0; k < row.GetCount(); k++)
                {
                    CellValue8 existing = row.GetCellAt(k);
                    if (existing.Column() < firstColumn)
                    {
                        before.Add(new int[] { existing.Column(), existing.CompareResult });
                    }
                    else if (existing.Column() <= lastColumn)
                    {
                        inside[existing.Column()] = existing.CompareResult;
                    }
                    else
                    {
                        after.Add(new int[] { existing.Column(), existing.CompareResult });
                    }
                }
                if (before.Count > 0)
                {
                    leading = new int[before.Count][];
                    for (int k = 0; k < before.Count; k++)
                    {
                        leading[k] = (int[])before[k];
                    }
                    extra += before.Count;
                }
                if (after.Count > 0)
                {
                    trailing = new int[after.Count][];
                    for (int k = 0; k < after.Count; k++)
                    {
                        trailing[k] = (int[])after[k];
                    }
                    extra += after.Count;
                }
            }

            CellInfo4 template = row;
            int rowIndex = firstRow;
            written = 0;
            if (buffer.HasHeaderRow())
            {
                // The header row is built as a new block and inserted with the others, not written
                // into the existing row.
                row = blocks.AddNewBlock(firstRow, columnCount + extra);
                if (template != null)
                {
                    row.CopyStylesFrom(template);
                }
                if (leading != null)
                {
                    for (int k = 0; k < leading.Length; k++)
                    {
                        CellValue8 cell = row.GetOrAddCell(leading[k][0]);
                        cell.CompareResult = leading[k][1];
                    }
                }
                string[] names = source.GetColumnNames();
                for (int k = 0; k < columnMap.Length; k++)
                {
                    CellValue8 cell = row.AddCell(firstColumn + k, false, false);
                    object style = inside[firstColumn + k];
                    if (style != null)
                    {
                        cell.CompareResult = (int)style;
                    }
                    cell.SetString(names[columnMap[k]]);
                }
                if (trailing != null)
                {
                    for (int k = 0; k < trailing.Length; k++)
                    {
                        CellValue8 cell = row.GetOrAddCell(trailing[k][0]);
                        cell.CompareResult = trailing[k][1];
                    }
                }
                written++;
                rowIndex++;
            }

            while (source.MoveNext())
            {
                // written includes the header, matching the rowCount++ above. Example: 5 data rows
                // plus a header give rowCount 6, and the loop stops once written reaches 6.
                if (rowCount == -1 ? rowIndex > 1048575 : written >= rowCount)
                {
                    break;
                }
                written++;
                row = blocks.AddNewBlock(rowIndex, columnCount + extra);
                if (template != null)
                {
                    row.CopyStylesFrom(template);
                }
                if (leading != null)
                {
                    for (int k = 0; k < leading.Length; k++)
                    {
                        CellValue8 cell = row.GetOrAddCell(leading[k][0]);
                        cell.CompareResult = leading[k][1];
                    }
                }
                for (int k = 0; k < columnCount; k++)
                {
                    value = source.GetValue(columnMap[k]);
                    isBlank = IsBlankValue(value);
                    object style = inside[firstColumn + k];
                    defaultValue = buffer.GetDefaultValue(k);
                    // A cell is created only when it has a value, a template CompareResult or a
                    // column default; a blank cell with none of these is skipped.
                    if (!isBlank || style != null || defaultValue != null)
                    {
                        CellValue8 cell = row.GetOrAddCell(firstColumn + k);
                        if (style != null)
                        {
                            cell.CompareResult = (int)style;
                        }
                        WriteCell(cell, value, isBlank, defaultValue, buffer, k, dateStyles);
                    }
                }
                if (trailing != null)
                {
                    for (int k = 0; k < trailing.Length; k++)
                    {
                        CellValue8 cell = row.GetOrAddCell(trailing[k][0]);
                        cell.CompareResult = trailing[k][1];
                    }
                }
                rowIndex++;
            }

            // Dependent grid data is told about blocks.Count rows at firstRow before the blocks go
            // in. Formulas and named ranges are not shifted.
            if (blocks.Count > 0)
            {
                RangeOptions options = new RangeOptions();
                options.ShiftFormulas = false;
                options.ShiftNamedRanges = false;
                grid.NotifyChanged(firstRow, blocks.Count, options);
                grid.GetBlocks().InsertBlockList(-1, -1, 0, blocks);
            }
        }
        else
        {
            // cellCount adds up the cells in existing blocks that are reused, and it is passed to
            // InsertBlockList with the replaced block range.
            int cellCount = 0;
            // Here the header is written straight into the grid's existing or new block at
            // firstRow. Data rows then start one row lower, with written already at 1.
            if (buffer.HasHeaderRow())
            {
                string[] names = source.GetColumnNames();
                row = grid.GetBlocks().FindOrInsertBlock(firstRow, false, false);
                for (int k = 0; k < columnMap.Length; k++)
                {
                    CellValue8 cell = row.AddCell(firstColumn + k, false, true);
                    cell.SetString(names[columnMap[k]]);
                }
                firstRow++;
                written = 1;
            }

            int rowIndex = firstRow;
            int blockIndex;
            // blockIndex tracks the grid block expected to hold rowIndex, and startBlock records
            // where the replaced range begins.
            grid.GetBlocks().TryFindBlock(rowIndex, out blockIndex);
            int startBlock = blockIndex;
            while (source.MoveNext())
            {
                if (rowCount == -1 ? rowIndex > 1048575 : written >= rowCount)
                {
                    break;
                }
                written++;
                bool isNewRow = false;
                // Past the end of the grid's blocks, or on a block for a different row, a fresh
                // block is made. A block already at rowIndex is reused: it is appended to the new
                // collection and blockIndex moves to the next existing block.
                if (blockIndex == -1 || blockIndex >= grid.GetBlocks().Count)
                {
                    row = blocks.AddNewBlock(rowIndex, columnCount);
                    isNewRow = true;
                }
                else
                {
                    row = grid.GetBlocks().GetBlock(blockIndex);
                    if (row.Row != rowIndex)
                    {
                        row = blocks.AddNewBlock(rowIndex, columnCount);
                        isNewRow = true;
                    }
                    else
                    {
                        cellCount += row.GetCount();
                        blockIndex++;
                        row = blocks.AppendBlock(row);
                    }
                }

                // Fresh rows get only non-blank or defaulted cells. Reused rows get AddCell on
                // every mapped column, with its second argument true only for a blank value
                // without a default.
                if (isNewRow)
                {
                    for (int k = 0; k < columnCount; k++)
                    {
                        value = source.GetValue(columnMap[k]);
                        isBlank = IsBlankValue(value);
                        defaultValue = buffer.GetDefaultValue(k);
                        if (!isBlank || defaultValue != null)
                        {
                            CellValue8 cell = row.GetOrAddCell(firstColumn + k);
                            WriteCell(cell, value, isBlank, defaultValue, buffer, k, dateStyles);
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < columnCount; k++)
                    {
                        value = source.GetValue(columnMap[k]);
                        isBlank = IsBlankValue(value);
                        defaultValue = buffer.GetDefaultValue(k);
                        CellValue8 cell = row.AddCell(firstColumn + k, isBlank && defaultValue == null, false);
                        WriteCell(cell, value, isBlank, defaultValue, buffer, k, dateStyles);
                    }
                }
                rowIndex++;
            }

            if (blocks.Count > 0)
            {
                // Existing blocks from startBlock through blockIndex - 1 (the reused ones) give
                // way to the collected blocks.
                grid.GetBlocks().InsertBlockList(startBlock, blockIndex - 1, cellCount, blocks);
            }
        }
        return written;
    }

    /// <summary>
    /// Null and DBNull count as blank; any other value, including an empty string, does not.
    /// </summary>
    internal static bool IsBlankValue(object value)
	{
		if (value == null)
		{
			return true;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Empty:
			return true;
		case TypeCode.DBNull:
			return true;
		default:
			return false;
		}
	}

    /// <summary>
    /// Sets the value first and then the format. A blank value takes the column default, which may
    /// be null. With string conversion on, a string goes through SetString with its second argument
    /// true.
    /// </summary>
    internal static void WriteCell(CellValue8 cell, object value, bool isBlank, object defaultValue, DataBuffer buffer, int column, Hashtable dateStyles)
    {
        if (cell == null)
        {
            return;
        }
        if (isBlank)
        {
            cell.SetValue(defaultValue);
        }
        else if (buffer.GetConvertStrings() && value is string)
        {
            cell.SetString((string)value, true);
        }
        else
        {
            cell.SetValue(value);
        }

        // A non-empty number format for this column is applied to every value, dates included, and
        // the date handling below is skipped.
        string[] formats = buffer.GetNumberFormats();
        if (formats != null && column < formats.Length && formats[column] != null && formats[column] != "")
        {
            CellStyle5 style = cell.CreateStyle();
            style.SetFormat(formats[column]);
            cell.Locate(style);
            return;
        }
        if (!ModeProvider.IsDateValue(value))
        {
            return;
        }
        // A non-empty buffer date format is applied as is, without checking the cell's current
        // style.
        if (buffer.GetDateFormat() != null && buffer.GetDateFormat() != "")
        {
            CellStyle5 style = cell.CreateStyle();
            style.SetFormat(buffer.GetDateFormat());
            cell.Locate(style);
            return;
        }

        // The check is cached per style index for the whole WriteRows call. Example: two date
        // cells sharing style index 3 give one style lookup; the second reads the cached bool.
        int styleIndex = cell.ComputeIndex();
        bool hasFormat = false;
        if (dateStyles[styleIndex] != null)
        {
            hasFormat = (bool)dateStyles[styleIndex];
        }
        else
        {
            CellStyle5 current = null;
            SheetContext3 context = cell.Sheet().GetContext();
            // A style index outside the tested range falls back to style 15.
            if (styleIndex >= 0 && styleIndex <= context.GetStyles().Count)
            {
                current = context.GetStyles().GetStyle(styleIndex);
            }
            else
            {
                current = context.GetStyles().GetStyle(15);
            }
            // A style counts as formatted when its format index is non-zero or its format string
            // is non-empty.
            if (current.GetFormatIndex() != 0)
            {
                hasFormat = true;
            }
            else if (current.GetFormat() == null)
            {
                hasFormat = false;
            }
            else
            {
                hasFormat = current.GetFormat() != "";
            }
            dateStyles[styleIndex] = hasFormat;
        }
        // Only a date whose style has no format gets format index 14.
        if (!hasFormat)
        {
            CellStyle5 style = cell.CreateStyle();
            style.SetFormatIndex(14);
            cell.Locate(style);
        }
    }

    public SpreadsheetWriter()
    {
    }
}
