internal partial class RecordTable3
{
    /// <summary>
    /// Removes count columns starting at column: the column data, keyLookup and defaultFormat are
    /// updated first, then cell references on the other sheets, then every column-based structure
    /// on this sheet is shifted by -count.
    /// </summary>
    public void ApplyEdit(int column, int count, bool updateOtherSheets)
    {
        Book().State().Verify();
        NameValidator.ValidateColumn(column);
        keyLookup.RemoveColumns(column, count);
        // defaultFormat moves left by count only when it lies at or after the first removed
        // column. For example, with column 5 and count 3, a value of 10 becomes 7, while 6 would
        // drop to 3 and is then set to 4, the column just before the removed block.
        if (defaultFormat >= column)
        {
            defaultFormat -= (short)count;
            if (defaultFormat < column)
            {
                // When column is 0 this becomes 0 rather than -1, so the value stays non-negative.
                defaultFormat = (short)(column > 0 ? column - 1 : 0);
            }
        }
        agpr.RemoveColumns(column, count);
        if (updateOtherSheets)
        {
            // The reference tracker is prepared once, with the sheet names and this sheet's index,
            // before any cell on another sheet is visited.
            Book().ReferenceTracker().Prepare(Book().SheetNames(), agps.SheetIndex());
            for (int sheetIndex = 0; sheetIndex < Book().Count; sheetIndex++)
            {
                // The sheet that owns this table is skipped here; its own structures are shifted
                // by the calls after this loop.
                if (sheetIndex == agps.SheetIndex())
                {
                    continue;
                }
                Worksheet2 sheet = Book().GetSheet(sheetIndex);
                RecordTable3 records = sheet.Records();
                for (int rowIndex = 0; rowIndex < records.agpr.Count; rowIndex++)
                {
                    CellRow row = records.agpr.GetAt(rowIndex);
                    for (int cellIndex = 0; cellIndex < row.CellCount(); cellIndex++)
                    {
                        Cell4 cell = row.CellAt(cellIndex);
                        // Only cells with a cell value are passed to ShiftColumnReferences, with
                        // the removed width as a negative offset.
                        if (cell.HasCellValue())
                        {
                            cell.ShiftColumnReferences(column, -count, agps, false);
                        }
                    }
                }
                if (sheet.ConditionalFormats().Count > 0)
                {
                    sheet.ConditionalFormats().ShiftColumns(column, -count, agps, false);
                }
            }
        }
        // From here each sheet-level structure gets the same column and -count offset, and
        // optional structures are touched only when present or non-empty.
        cursor.ShiftColumns(column, -count);
        if (agps.ValidationsOrNull() != null)
        {
            agps.Validations().ShiftColumns(column, -count, agps, true);
        }
        changeListener.ShiftColumns(column, -count);
        foreach (CellRange3 range in observers)
        {
            range.Offset(column, -count);
        }
        Book().DefinedNames().ShiftColumns(agps.SheetIndex(), column, -count);
        agps.Hyperlinks().ShiftColumns(column, -count);
        if (agps.AutoFilterData != null)
        {
            agps.AutoFilterData.ShiftColumns(column, -count);
        }
        if (agps.HasPageBreaks())
        {
            agps.PageBreaks().ShiftColumns(column, -count);
        }
        agps.Comments().ShiftColumns(column, -count);
        if (agps.ShapeCount() != 0)
        {
            agps.Shapes().ShiftColumns(column, -count);
        }
        if (agps.Tables().Count != 0)
        {
            agps.Tables().ShiftColumns(this, column, -count, true);
        }
        if (agps.MergedCells().Count != 0)
        {
            agps.MergedCells().ShiftColumns(column, -count);
        }
    }

    public bool IsAreaClear(int left, int top, int width, int height)
    {
        // The bounds are inclusive, so left 2 and width 3 give Left 2 and Right 4.
        CellBounds area = default(CellBounds);
        area.Left = left;
        area.Right = left + width - 1;
        area.Top = top;
        area.Bottom = top + height - 1;
        // A refusal from the merged-cell collection ends the check before any cell is visited. The
        // collection is not asked when it is empty.
        if (agps.MergedCells().Count != 0 && !agps.MergedCells().CanPlace(left, top, width, height))
        {
            return false;
        }
        for (int rowIndex = 0; rowIndex < agpr.Count; rowIndex++)
        {
            CellRow row = agpr.GetAt(rowIndex);
            for (int cellIndex = 0; cellIndex < row.CellCount(); cellIndex++)
            {
                Cell4 cell = row.CellAt(cellIndex);
                // Only array-formula cells that carry the style flag are compared with the area.
                // Every other cell is skipped.
                if (cell.GetTypeTag() != CellKind5.ArrayFormula || !cell.HasStyleFlag())
                {
                    continue;
                }
                if (!CellRangeZalnenor.RangeOverlaps(area, cell.GetRange()))
                {
                    return false;
                }
            }
        }
        if (agps.AnchoredItems != null)
        {
            for (int i = 0; i < agps.AnchoredItems.Count; i++)
            {
                CellRecord14 item = agps.AnchoredItems.GetAt(i);
                if (!CellRangeZalnenor.RangeOverlaps(area, item.Anchor()))
                {
                    return false;
                }
            }
        }
        // Reached only when no merged-cell, array-formula or anchored-item check returned false.
        return true;
    }

    public bool TryRemoveRange(int row, int count)
    {
        // A zero or negative count returns false before anything is verified or changed.
        if (count <= 0)
        {
            return false;
        }
        Book().State().Verify();
        NameValidator.ValidateRow(row);
        // The count is clipped so the removed block ends at the 1048576 limit. For example, row
        // 1048570 with count 10 becomes count 6.
        if (row + count > 1048576)
        {
            count = 1048576 - row;
        }
        agpr.RemoveRows(row, count);
        Book().DefinedNames().ShiftRows(agps.SheetIndex(), row, -count);
        if (agps.ValidationsOrNull() != null)
        {
            agps.Validations().ShiftRows(row, -count, agps, true);
        }
        if (agps.Sparklines != null)
        {
            agps.Sparklines.ShiftRows(row, -count);
        }
        cursor.ShiftRows(row, -count);
        foreach (CellRange3 range in observers)
        {
            // Observed ranges are adjusted through ClampToLimits with the negative row offset.
            range.ClampToLimits(row, -count);
        }
        if (agps.ShapeCount() != 0)
        {
            agps.Shapes().ShiftRows(row, -count);
        }
        changeListener.ShiftRows(row, -count);
        agps.Hyperlinks().ShiftRows(row, -count);
        if (agps.AutoFilterData != null)
        {
            agps.AutoFilter().ShiftRows(row, -count);
        }
        if (agps.HasPageBreaks())
        {
            agps.PageBreaks().ShiftRows(row, -count);
        }
        agps.Comments().ShiftRows(row, -count);
        if (agps.Images().Count != 0)
        {
            agps.Images().ShiftRows(row, -count);
        }
        if (agps.MergedCells().Count != 0)
        {
            agps.MergedCells().ShiftRows(row, -count);
        }
        if (agps.Tables().Count != 0)
        {
            agps.Tables().ShiftRows(this, row, -count, true);
        }
        if (agps.AnchoredItems != null && agps.AnchoredItems.Count != 0)
        {
            agps.AnchoredItems.ShiftRows(row, -count);
        }
        if (Book().ExternalLinks() != null && Book().ExternalLinks().Count != 0)
        {
            Book().ExternalLinks().ShiftRows(row, -count, agps);
        }
        // Any positive count returns true once all row-based structures have been shifted.
        return true;
    }

    /// <summary>
    /// Validates the row and removes that single row through TryRemoveRange, ignoring its result.
    /// </summary>
    public void RemoveSpan(int row)
    {
        NameValidator.ValidateRow(row);
        TryRemoveRange(row, 1);
    }

    /// <summary>
    /// Removes the rows on this sheet, then optionally rewrites cells and conditional formats on
    /// every other sheet with the same row and -count offset.
    /// </summary>
    public void ApplyEditRange(int row, int count, bool updateOtherSheets)
    {
        TryRemoveRange(row, count);
        if (!updateOtherSheets)
        {
            return;
        }
        // Prepared once, with the sheet names and this sheet's index, before other sheets' cells
        // are visited, as in the column case.
        Book().ReferenceTracker().Prepare(Book().SheetNames(), agps.SheetIndex());
        for (int sheetIndex = 0; sheetIndex < Book().Count; sheetIndex++)
        {
            if (sheetIndex == agps.SheetIndex())
            {
                continue;
            }
            Worksheet2 sheet = Book().GetSheet(sheetIndex);
            RecordTable3 records = sheet.Records();
            for (int rowIndex = 0; rowIndex < records.agpr.Count; rowIndex++)
            {
                CellRow cellRow = records.agpr.GetAt(rowIndex);
                for (int cellIndex = 0; cellIndex < cellRow.CellCount(); cellIndex++)
                {
                    Cell4 cell = cellRow.CellAt(cellIndex);
                    if (cell.HasCellValue())
                    {
                        // Write receives the removal row and negative count; only cells with a
                        // cell value are passed.
                        cell.Write(row, -count, agps, false);
                    }
                }
            }
            if (sheet.ConditionalFormats().Count > 0)
            {
                sheet.ConditionalFormats().ShiftRows(row, -count, agps, false);
            }
        }
    }

    /// <summary>
    /// With no entries left, all rows and keyLookup are cleared. keyLookup entries whose last
    /// column goes past defaultFormat are then dropped, and ClearState is called for each column
    /// from defaultFormat down to 0 for which ContainsEntry returns true.
    /// </summary>
    public void RebuildSpans()
    {
        Book().State().Verify();
        if (EntryCount() == 0)
        {
            agpr.Clear();
            keyLookup.Clear();
        }
        if (keyLookup.Count > 0 && defaultFormat < keyLookup.GetAt(keyLookup.Count - 1).LastColumn())
        {
            // Walks from the end and stops at the first entry whose last column is within
            // defaultFormat, so only a trailing run of entries is removed.
            for (int index = keyLookup.Count - 1; index >= 0; index--)
            {
                if (keyLookup.GetAt(index).LastColumn() <= defaultFormat)
                {
                    break;
                }
                keyLookup.RemoveAt(index);
            }
        }
        for (int column = defaultFormat; column >= 0; column--)
        {
            if (ContainsEntry(column))
            {
                ClearState(column);
            }
        }
    }

    /// <summary>
    /// Returns false as soon as any row holds a non-null, non-blank cell in the column. It returns
    /// true when every row's cell is missing or blank, which includes a table with no rows.
    /// </summary>
    public bool ContainsEntry(int column)
    {
        Book().State().Verify();
        Cell4 cell = null;
        for (int rowIndex = 0; rowIndex < agpr.Count; rowIndex++)
        {
            CellRow row = agpr.GetAt(rowIndex);
            cell = row.GetCell(column);
            if (cell == null || cell.IsBlank())
            {
                continue;
            }
            return false;
        }
        return true;
    }

    public void ResetSpans()
    {
        Book().State().Verify();
        if (EntryCount() == 0)
        {
            agpr.Clear();
            keyLookup.Clear();
        }
        // keptRow holds the lowest row index kept so far while rows are walked from last to first;
        // -1 means no row has been seen yet.
        int keptRow = -1;
        for (int rowIndex = agpr.Count - 1; rowIndex >= 0; rowIndex--)
        {
            CellRow row = agpr.GetAt(rowIndex);
            // An empty row seen first sets keptRow one past itself. Once keptRow is set, later
            // empty rows change nothing.
            if (row.IsEmpty())
            {
                if (keptRow == -1)
                {
                    keptRow = row.RowIndex + 1;
                }
            }
            else if (keptRow == -1)
            {
                keptRow = row.RowIndex;
            }
            else if (keptRow != row.RowIndex)
            {
                // The gap between two non-empty rows is removed. For example, with non-empty rows
                // 7 and then 2, TryRemoveRange(3, 4) removes rows 3 to 6 and keptRow becomes 2.
                if (keptRow - row.RowIndex > 1)
                {
                    TryRemoveRange(row.RowIndex + 1, keptRow - row.RowIndex - 1);
                }
                keptRow = row.RowIndex;
            }
        }
        // Only an empty row list leaves keptRow at -1, and then everything is cleared.
        if (keptRow < 0)
        {
            agpr.Clear();
            keyLookup.Clear();
            return;
        }
        // Removes every row before keptRow; when keptRow is 0 the count is 0 and TryRemoveRange
        // does nothing.
        TryRemoveRange(0, keptRow);
    }

    /// <summary>
    /// Inserts count columns at column and shifts every column-based structure on this sheet by
    /// +count. Unlike removal, no other sheet is visited.
    /// </summary>
    public void ApplyResize(int column, int count)
    {
        Book().State().Verify();
        NameValidator.ValidateColumn(column);
        agpr.InsertColumns(column, count);
        // defaultFormat moves right only when the insertion is at or before it, and is capped at
        // 16383. For example, 16380 plus 10 gives 16383.
        if (column <= defaultFormat)
        {
            defaultFormat += (short)count;
            if (defaultFormat > 16383)
            {
                defaultFormat = 16383;
            }
        }
        keyLookup.InsertColumns(column, count);
        if (agps.ValidationsOrNull() != null)
        {
            agps.Validations().ShiftColumns(column, count, agps, true);
        }
        agps.Hyperlinks().ShiftColumns(column, count);
        if (agps.AutoFilterData != null)
        {
            agps.AutoFilterData.ShiftColumns(column, count);
        }
        changeListener.ShiftColumns(column, count);
        cursor.ShiftColumns(column, count);
        // Column widths are shifted here together with the other per-column data.
        ShiftColumnWidths(column, count);
        foreach (CellRange3 range in observers)
        {
            range.Offset(column, count);
        }
        Book().DefinedNames().ShiftColumns(agps.SheetIndex(), column, count);
        if (agps.Sparklines != null)
        {
            agps.Sparklines.ShiftColumns(column, count);
        }
        if (agps.HasPageBreaks())
        {
            agps.PageBreaks().ShiftColumns(column, count);
        }
        agps.Comments().ShiftColumns(column, count);
        if (agps.ShapeCount() != 0)
        {
            agps.Shapes().ShiftColumns(column, count);
        }
        if (agps.Tables().Count != 0)
        {
            agps.Tables().ShiftColumns(this, column, count, true);
        }
        if (agps.MergedCells().Count != 0)
        {
            agps.MergedCells().ShiftColumns(column, count);
        }
    }
}
