internal partial class BlockTable : System.Collections.IEnumerable
{
    /// <summary>
    /// Unhides the run of rows (or columns) around index that belong to the same outline group. A
    /// member stays in the run while its position in the list and its stored index stay in step and
    /// its outline level is at least the anchor's. The anchor itself is unhidden by the forward
    /// loop.
    /// </summary>
    public void Reconcile(bool rows, int index)
    {
        int position = -1;
        if (rows)
        {
            // TryGetIndex gives the list position of the row. If there is none, nothing is
            // unhidden.
            if (!this.nodes.TryGetIndex(index, out position))
                return;
            Row2 anchorRow = this.nodes.ItemAt(position);
            // Rows at outline level 0 are in no group, so there is nothing to expand.
            if (anchorRow.GetOutlineLevel() == 0)
                return;
            for (int next = position; next < this.nodes.Count; ++next)
            {
                Row2 row = this.nodes.ItemAt(next);
                // The run ends at the first gap in row numbers or the first row shallower than the
                // anchor. Example: anchor at row 10 with level 2, and rows 11 and 12 with levels 3
                // and 1: rows 10 and 11 are unhidden and row 12 stops the loop.
                if (row.RowIndex != index + next - position || anchorRow.GetOutlineLevel() > row.GetOutlineLevel())
                    break;
                row.SetHidden(false);
            }
            // The backward walk uses the same two rules. Because this is the last step of the row
            // branch, it returns instead of breaking.
            for (int previous = position - 1; previous >= 0; --previous)
            {
                Row2 row = this.nodes.ItemAt(previous);
                if (row.RowIndex != index - (position - previous) || anchorRow.GetOutlineLevel() > row.GetOutlineLevel())
                    return;
                row.SetHidden(false);
            }
            return;
        }
        // For columns, FindIndex returns -1 when no column entry exists for index.
        position = this.blocks.FindIndex(index);
        if (position == -1)
            return;
        Cursor anchorColumn = this.blocks.ItemAt(position);
        if (anchorColumn.GetOutlineLevel() == 0)
            return;
        for (int next = position; next < this.blocks.Count; ++next)
        {
            Cursor column = this.blocks.ItemAt(next);
            // Contiguity is measured from the anchor's own GetIndex, not from the index argument.
            if (column.GetIndex() != anchorColumn.GetIndex() + next - position || anchorColumn.GetOutlineLevel() > column.GetOutlineLevel())
                break;
            column.SetHidden(false);
        }
        for (int previous = position - 1; previous >= 0; --previous)
        {
            Cursor column = this.blocks.ItemAt(previous);
            if (column.GetIndex() != anchorColumn.GetIndex() - (position - previous) || anchorColumn.GetOutlineLevel() > column.GetOutlineLevel())
                return;
            column.SetHidden(false);
        }
    }

    /// <summary>
    /// Hides the same group that Reconcile unhides. It first finds the bounds firstRow..lastRow,
    /// then hides everything between them, so the scans always read unchanged state.
    /// </summary>
    public void ReleaseSpan(bool rows, int index)
    {
        int position = -1;
        if (rows)
        {
            if (!this.nodes.TryGetIndex(index, out position))
                return;
            Row2 anchorRow = this.nodes.ItemAt(position);
            if (anchorRow.GetOutlineLevel() == 0)
                return;
            // Both bounds start at the anchor, so the anchor is hidden even if no neighbour
            // qualifies.
            int firstRow = position;
            int lastRow = position;
            for (int next = position + 1; next < this.nodes.Count; ++next)
            {
                Row2 row = this.nodes.ItemAt(next);
                if (row.RowIndex != anchorRow.RowIndex + next - position || anchorRow.GetOutlineLevel() > row.GetOutlineLevel())
                    break;
                lastRow = next;
            }
            for (int previous = position - 1; previous >= 0; --previous)
            {
                Row2 row = this.nodes.ItemAt(previous);
                // Example: anchor at row 10 with level 2, and rows 9 and 8 with levels 2 and 1.
                // Row 9 joins the run (firstRow becomes its position) and row 8 ends it.
                if (row.RowIndex != anchorRow.RowIndex + previous - position || anchorRow.GetOutlineLevel() > row.GetOutlineLevel())
                    break;
                firstRow = previous;
            }
            for (int current = firstRow; current <= lastRow; ++current)
                this.nodes.ItemAt(current).SetHidden(true);
            return;
        }
        position = this.blocks.FindIndex(index);
        if (position == -1)
            return;
        Cursor anchorColumn = this.blocks.ItemAt(position);
        if (anchorColumn.GetOutlineLevel() == 0)
            return;
        // Column counterpart of the row branch, using GetIndex in place of RowIndex.
        int firstColumn = position;
        int lastColumn = position;
        for (int next = position + 1; next < this.blocks.Count; ++next)
        {
            Cursor column = this.blocks.ItemAt(next);
            if (column.GetIndex() != anchorColumn.GetIndex() + next - position || anchorColumn.GetOutlineLevel() > column.GetOutlineLevel())
                break;
            lastColumn = next;
        }
        for (int previous = position - 1; previous >= 0; --previous)
        {
            Cursor column = this.blocks.ItemAt(previous);
            if (column.GetIndex() != anchorColumn.GetIndex() + previous - position || anchorColumn.GetOutlineLevel() > column.GetOutlineLevel())
                break;
            firstColumn = previous;
        }
        for (int current = firstColumn; current <= lastColumn; ++current)
            this.blocks.ItemAt(current).SetHidden(true);
    }

    /// <summary>
    /// Clears the outline level of every existing column in first..last. Missing columns are
    /// skipped, not created.
    /// </summary>
    public void Compact(int first, int last)
    {
        for (int column = first; column <= last; ++column)
        {
            int position = this.blocks.FindIndex(column);
            if (position != -1)
                this.blocks.ItemAt(position).SetOutlineLevel((byte)0);
        }
        // The highest column level is recomputed over all columns, not only those in range,
        // because a cleared column may have been the only one at the old maximum.
        int maxLevel = 0;
        for (int index = 0; index < this.blocks.Count; ++index)
        {
            Cursor cursor = this.blocks.ItemAt(index);
            if (cursor.GetOutlineLevel() > maxLevel)
                maxLevel = cursor.GetOutlineLevel();
        }
        // horizontalAlignment holds the maximum column outline level. If no column has a level, it
        // becomes 0.
        this.horizontalAlignment = (byte)maxLevel;
    }

    /// <summary>
    /// Adds one outline level to each column in first..last. Columns with no entry are created at
    /// level 1 with style index 15.
    /// </summary>
    public void WriteLevels(int first, int last)
    {
        for (int column = first; column <= last; ++column)
        {
            int position = this.blocks.FindIndex(column);
            if (position == -1)
            {
                Cursor created = this.blocks.GetOrCreate(column);
                created.SetStyleIndex(15);
                created.SetOutlineLevel((byte)1);
                if (created.GetOutlineLevel() > this.horizontalAlignment)
                    this.horizontalAlignment = created.GetOutlineLevel();
            }
            else
            {
                Cursor existing = this.blocks.ItemAt(position);
                // Outline levels are capped at 7. A column already at 7 keeps that level.
                if (existing.GetOutlineLevel() < 7)
                    existing.SetOutlineLevel((byte)(existing.GetOutlineLevel() + 1));
                // horizontalAlignment only rises here. It never falls, so it stays the maximum
                // level across all columns.
                if (existing.GetOutlineLevel() > this.horizontalAlignment)
                    this.horizontalAlignment = existing.GetOutlineLevel();
            }
        }
    }

    /// <summary>
    /// Groups columns like WriteLevels and also sets their hidden state. When hiding, it marks the
    /// summary side of the group as collapsed.
    /// </summary>
    public void ScanRun(int first, int last, bool hidden)
    {
        for (int column = first; column <= last; ++column)
        {
            Cursor cursor;
            int position = this.blocks.FindIndex(column);
            if (position == -1)
            {
                cursor = this.blocks.GetOrCreate(column);
                cursor.SetStyleIndex(15);
                cursor.SetOutlineLevel((byte)1);
                cursor.SetHidden(hidden);
            }
            else
            {
                cursor = this.blocks.ItemAt(position);
                if (cursor.GetOutlineLevel() < 7)
                    cursor.SetOutlineLevel((byte)(cursor.GetOutlineLevel() + 1));
                cursor.SetHidden(hidden);
            }
            if (cursor.GetOutlineLevel() > this.horizontalAlignment)
                this.horizontalAlignment = cursor.GetOutlineLevel();
            if (!hidden)
                continue;
            // With SummaryColumnRight, the last column and the column after it are flagged
            // collapsed. Otherwise the first column and the column before it are. When first
            // equals last, only the branch that matches the setting applies.
            if (column == last && this.bucket.GetOutlineSettings().SummaryColumnRight)
            {
                cursor.SetCollapsed(true);
                // 16383 is the highest column index this code accepts for a neighbour, so no
                // column past it is created.
                if (column < 16383)
                {
                    Cursor neighbour;
                    int nextPosition = this.blocks.FindIndex(column + 1);
                    if (nextPosition == -1)
                    {
                        // A missing neighbour gets only style index 15. Its outline level and
                        // hidden state are left as created.
                        neighbour = this.blocks.GetOrCreate(column + 1);
                        neighbour.SetStyleIndex(15);
                    }
                    else
                    {
                        neighbour = this.blocks.ItemAt(nextPosition);
                    }
                    neighbour.SetCollapsed(true);
                }
            }
            else if (column == first && !this.bucket.GetOutlineSettings().SummaryColumnRight)
            {
                cursor.SetCollapsed(true);
                // Column 0 has no column before it, so only the column itself is marked.
                if (column > 0)
                {
                    Cursor neighbour;
                    int previousPosition = this.blocks.FindIndex(column - 1);
                    if (previousPosition == -1)
                    {
                        neighbour = this.blocks.GetOrCreate(column - 1);
                        neighbour.SetStyleIndex(15);
                    }
                    else
                    {
                        neighbour = this.blocks.ItemAt(previousPosition);
                    }
                    neighbour.SetCollapsed(true);
                }
            }
        }
    }

    /// <summary>
    /// Removes outline grouping from rows first..last. With clearAll, the level is cleared
    /// entirely. Without it, the level drops by one. A row is uncollapsed once its level reaches 0.
    /// Rows that do not exist are skipped.
    /// </summary>
    public void ReplaceRange2(int first, int last, bool clearAll)
    {
        RangeHelper.CheckRange(first, last);
        if (clearAll)
        {
            for (int rowIndex = first; rowIndex <= last; ++rowIndex)
            {
                int position = this.nodes.FindIndex(rowIndex);
                if (position == -1)
                    continue;
                Row2 row = this.nodes.ItemAt(position);
                row.SetOutlineLevel((byte)0);
                row.SetCollapsed(false);
            }
        }
        else
        {
            for (int rowIndex = first; rowIndex <= last; ++rowIndex)
            {
                int position = this.nodes.FindIndex(rowIndex);
                if (position == -1)
                    continue;
                Row2 row = this.nodes.ItemAt(position);
                if (row.GetOutlineLevel() > 0)
                    row.SetOutlineLevel((byte)(row.GetOutlineLevel() - 1));
                if (row.GetOutlineLevel() == 0)
                    row.SetCollapsed(false);
            }
        }
        // Recomputes pending, the row maximum outline level, by finding the smallest gap between
        // pending and any row's level.
        int minimum = this.pending;
        for (int index = 0; index < this.nodes.Count; ++index)
        {
            Row2 row = this.nodes.ItemAt(index);
            int difference = this.pending - row.GetOutlineLevel();
            // If any row still sits at pending, the maximum is unchanged and the method stops
            // early.
            if (difference == 0)
                return;
            if (difference < minimum)
                minimum = difference;
        }
        // Example: pending 3 and row levels 1 and 2 give differences 2 and 1, so minimum is 1 and
        // pending becomes 2. With no rows, minimum stays equal to pending and the result is 0.
        this.pending = (byte)(this.pending - minimum);
    }

    /// <summary>
    /// Ungroups rows by a single level, never a full clear.
    /// </summary>
    public void RefreshRange(int first, int last)
    {
        this.ReplaceRange2(first, last, false);
    }

    /// <summary>
    /// Adds one outline level to each row in first..last and sets its hidden state. Rows are
    /// fetched with GetRow, with no -1 check, unlike the lookups above. When hiding, the summary
    /// side of the group is flagged collapsed.
    /// </summary>
    public void ExtendRange(int first, int last, bool hidden)
    {
        RangeHelper.CheckRange(first, last);
        for (int rowIndex = first; rowIndex <= last; ++rowIndex)
        {
            Row2 row = this.nodes.GetRow(rowIndex, false, true);
            if (row.GetOutlineLevel() < 7)
                row.SetOutlineLevel((byte)(row.GetOutlineLevel() + 1));
            row.SetHidden(hidden);
            // pending only rises here. ReplaceRange2 is the path that lowers it.
            if (row.GetOutlineLevel() > this.pending)
                this.pending = row.GetOutlineLevel();
            if (!hidden)
                continue;
            // SummaryRowBelow selects the row after the last one as the summary. Without it, the
            // row before the first one is used.
            if (rowIndex == last && this.bucket.GetOutlineSettings().SummaryRowBelow)
            {
                row.SetCollapsed(true);
                // 1048575 is the highest row index this code accepts, so no row after it is
                // fetched.
                if (rowIndex < 1048575)
                {
                    // The row variable is reused for the neighbour, so nothing later in this
                    // iteration may refer to the grouped row.
                    row = this.nodes.GetRow(rowIndex + 1, false, true);
                    row.SetCollapsed(true);
                }
            }
            else if (rowIndex == first && !this.bucket.GetOutlineSettings().SummaryRowBelow)
            {
                row.SetCollapsed(true);
                if (rowIndex > 0)
                {
                    row = this.nodes.GetRow(rowIndex - 1, false, true);
                    row.SetCollapsed(true);
                }
            }
        }
    }

    /// <summary>
    /// Same level increment as ExtendRange, but the hidden and collapsed states are left untouched.
    /// </summary>
    public void MeasureBlock(int first, int last)
    {
        RangeHelper.CheckRange(first, last);
        for (int rowIndex = first; rowIndex <= last; ++rowIndex)
        {
            Row2 row = this.nodes.GetRow(rowIndex, false, true);
            if (row.GetOutlineLevel() < 7)
                row.SetOutlineLevel((byte)(row.GetOutlineLevel() + 1));
            if (row.GetOutlineLevel() > this.pending)
                this.pending = row.GetOutlineLevel();
        }
    }

    /// <summary>
    /// Clears the formula cache, then shifts this table's segments through RefreshAll. With
    /// updateOtherSheets, it also adjusts formulas on the other sheets.
    /// </summary>
    public void Synchronize(int rowIndex, bool updateOtherSheets)
    {
        // The cache is cleared first, so cached formula results are discarded before anything is
        // shifted.
        this.Settings().GetFormulaCache().Clear();
        this.RefreshAll(rowIndex);
        if (!updateOtherSheets)
            return;
        // The reference map is updated with this sheet's index before the per-sheet loop.
        this.Settings().GetReferenceMap().Update(this.Settings().GetContext(), this.bucket.GetIndex());
        for (int sheetIndex = 0; sheetIndex < this.Settings().Count; ++sheetIndex)
        {
            // This sheet is skipped. Its own changes come from RefreshAll above.
            if (sheetIndex == this.bucket.GetIndex())
                continue;
            SheetModel sheet = this.Settings().GetSheet(sheetIndex);
            BlockTable table = sheet.GetRowTable();
            for (int rowPosition = 0; rowPosition < table.nodes.Count; ++rowPosition)
            {
                Row2 row = table.nodes.ItemAt(rowPosition);
                for (int cellPosition = 0; cellPosition < row.CellCount(); ++cellPosition)
                {
                    Cell2 cell = row.GetCell(cellPosition);
                    // Only cells with formulas are passed to ShiftReferences, each with rowIndex,
                    // a delta of -1 and this sheet's bucket.
                    if (cell.HasFormula())
                        cell.ShiftReferences(rowIndex, -1, this.bucket, false);
                }
            }
            // The sheet's reference list is shifted the same way, but only when it is non-empty.
            if (sheet.GetReferenceList().Count > 0)
                sheet.GetReferenceList().ShiftReferences(rowIndex, -1, this.bucket, false);
        }
    }

    /// <summary>
    /// Calls ShiftSegments at rowIndex with 1 and false.
    /// </summary>
    public void RefreshAll(int rowIndex)
    {
        this.ShiftSegments(rowIndex, 1, false);
    }
}
