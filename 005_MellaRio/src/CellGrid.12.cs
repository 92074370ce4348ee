/*
 * Applies a change over a run of row or column indices to this grid, then passes it on to
 * dependent structures. ApplyRange and RemoveRange first change this grid, through ResizeHeight or
 * Detach. When asked, they then walk the cells of every other sheet and shift each formula cell
 * with MoveColumn or MoveRow, and also shift the collection returned by loj(). NotifyChanged and
 * Propagate send one index range to many collaborators reached through agox and agqu(), and skip
 * any that are absent or empty. BuildIndex and RebuildMap copy per-cell values from the row just
 * above firstRow into each of count following rows.
 */
using System.Collections;

internal partial class CellGrid : IEnumerable
{
    public void ApplyRange(int firstIndex, int count, bool updateOtherSheets)
    {
        // afnt() runs before any grid change; Refresh calls ResizeHeight without this call and
        // without the cross-sheet pass.
        agqu().tcn().afnt();
        ResizeHeight(firstIndex, count);
        if (!updateOtherSheets)
        {
            return;
        }

        // mef is called once, before the loop, with the index from agox.lov(); the loop below
        // skips that same index.
        agqu().tcx().mef(agqu().tdb(), agox.lov());
        for (int sheetIndex = 0; sheetIndex < agqu().Count; sheetIndex++)
        {
            if (sheetIndex == agox.lov())
            {
                continue;
            }

            WorkbookContext context = agqu().tco(sheetIndex);
            CellGrid grid = context.lnm();
            for (int blockIndex = 0; blockIndex < grid.GetRow().Count; blockIndex++)
            {
                CellInfo4 block = grid.GetRow().GetBlock(blockIndex);
                for (int cellIndex = 0; cellIndex < block.akck(); cellIndex++)
                {
                    CellValue8 cell = block.akco(cellIndex);
                    if (!cell.HasFormula())
                    {
                        continue;
                    }
                    // Merged formula cells get ReplaceBytes before they are moved, so MoveColumn
                    // works on the result of that call; other formula cells are moved as they are.
                    if (cell.IsMerged())
                    {
                        cell.ReplaceBytes();
                    }
                    cell.MoveColumn(firstIndex, count, agox, false);
                }
            }

            // amnb is only called when loj() holds entries.
            if (context.loj().Count > 0)
            {
                context.loj().amnb(firstIndex, count, agox, false);
            }
        }
    }

    public void ApplyAll(int index, bool updateOtherSheets)
    {
        ApplyRange(index, 1, updateOtherSheets);
    }

    public void Refresh(int index)
    {
        ResizeHeight(index, 1);
    }

    public void RemoveRange(int firstIndex, int count, bool updateOtherSheets)
    {
        // Unlike ApplyRange, the local change goes through Detach, which forwards to NotifyChanged
        // with default options; the pass below then uses MoveRow and amnc in place of MoveColumn
        // and amnb.
        Detach(firstIndex, count);
        if (!updateOtherSheets)
        {
            return;
        }

        agqu().tcx().mef(agqu().tdb(), agox.lov());
        for (int sheetIndex = 0; sheetIndex < agqu().Count; sheetIndex++)
        {
            if (sheetIndex == agox.lov())
            {
                continue;
            }

            WorkbookContext context = agqu().tco(sheetIndex);
            CellGrid grid = context.lnm();
            for (int blockIndex = 0; blockIndex < grid.GetRow().Count; blockIndex++)
            {
                CellInfo4 block = grid.GetRow().GetBlock(blockIndex);
                for (int cellIndex = 0; cellIndex < block.akck(); cellIndex++)
                {
                    CellValue8 cell = block.akco(cellIndex);
                    if (!cell.HasFormula())
                    {
                        continue;
                    }
                    if (cell.IsMerged())
                    {
                        cell.ReplaceBytes();
                    }
                    cell.MoveRow(firstIndex, count, agox, false);
                }
            }

            if (context.loj().Count != 0)
            {
                context.loj().amnc(firstIndex, count, agox, false);
            }
        }
    }

    public void Detach(int firstIndex, int count)
    {
        // NotifyChanged replaces the null options with a fresh RangeOptions.
        NotifyChanged(firstIndex, count, (RangeOptions)null);
    }

    internal void NotifyChanged(int firstIndex, int count, RangeOptions options)
    {
        if (options == null)
        {
            options = new RangeOptions();
        }

        agqu().tcn().afnt();
        NameValidator2.bbje(firstIndex);
        // Clamps the range so that it ends at index 1048575; for example, firstIndex 1048570 with
        // count 10 gives 1048580, so count becomes 6, covering 1048570 to 1048575.
        if (firstIndex + count > 1048575)
        {
            count = 1048575 - firstIndex + 1;
        }
        // A zero count, whether passed in or produced by clamping, returns here after afnt and
        // bbje have already run, so no collaborator below is called with an empty range.
        if (count == 0)
        {
            return;
        }

        // The grid write comes first; each later step is guarded by a null or Count check so that
        // absent or empty collections are not called.
        agow.WriteCellsWithOptions(firstIndex, count, options);
        agqu().tbx().qpn(agox.lov(), firstIndex, count);
        if (agox.lmi != null)
        {
            agox.lmi.ayoz(firstIndex, count);
        }
        if (agox.lpv() != null && agox.lpv().Count != 0)
        {
            agox.lpu().vyd(firstIndex, count, agox, true);
        }

        boundsTracker.attt(firstIndex, count);
        agou.ExcludeRows(firstIndex, count);
        foreach (CellRange3 range in entities)
        {
            range.ExtendTo(firstIndex, count);
        }

        if (agox.lpf() != 0)
        {
            agox.lni().agrx(firstIndex, count);
        }
        agox.lpz().bbcy(firstIndex, count);
        agox.lqq().apgv(firstIndex, count);
        if (agox.loa())
        {
            agox.lng().lvr(firstIndex, count);
        }
        agox.lpe().wgc(firstIndex, count);
        if (agox.lox().Count != 0)
        {
            agox.lox().qpe(firstIndex, count);
        }
        if (agox.lop().Count != 0)
        {
            agox.lop().tle(firstIndex, count);
        }
        if (agox.lqt().Count != 0)
        {
            agox.lqt().tff(this, firstIndex, count, true);
        }
        if (agox.lls != null && agox.lls.Count != 0)
        {
            agox.lls.tkf(firstIndex, count);
        }
        if (agqu().tex() != null && agqu().tex().Count != 0)
        {
            agqu().tex().adli(firstIndex, count, agox);
        }
    }

    /// <summary>
    /// Unlike NotifyChanged, options must be non-null because fkv is read directly; count is not
    /// clamped, bbje is not called, and lpu().vyd runs only when options.fkv is set.
    /// </summary>
    internal void Propagate(int firstIndex, int count, ColumnOptions options)
    {
        agqu().tcn().afnt();
        if (count == 0)
        {
            return;
        }

        agow.WriteColumnsWithOptions(firstIndex, count, options);
        if (options.fkv && agox.lpv() != null && agox.lpv().Count != 0)
        {
            agox.lpu().vyd(firstIndex, count, agox, true);
        }

        boundsTracker.attt(firstIndex, count);
        agou.ExcludeRows(firstIndex, count);
        foreach (CellRange3 range in entities)
        {
            range.ExtendTo(firstIndex, count);
        }

        agox.lpz().bbcy(firstIndex, count);
        // Here tbx().qpn runs after bbcy, which is later than in NotifyChanged.
        agqu().tbx().qpn(agox.lov(), firstIndex, count);
        agox.lqq().apgv(firstIndex, count);
    }

    public void DetachAll(int index)
    {
        Detach(index, 1);
    }

    private void BuildIndex(int firstRow, int count)
    {
        // Row 0 has no row above it to copy from, so nothing is done.
        if (firstRow <= 0)
        {
            return;
        }

        // Collect the cells of the row above the inserted rows, keyed by column.
        Hashtable sourceCells = new Hashtable();
        for (int blockIndex = 0; blockIndex < GetRow().Count; blockIndex++)
        {
            CellInfo4 block = GetRow().GetBlock(blockIndex);
            // akct looks up each block's cell in the row just above; blocks with no cell there
            // return null and are left out.
            CellValue8 cell = block.akct(firstRow - 1);
            if (cell != null)
            {
                sourceCells.Add(cell.uac(), cell);
            }
        }
        if (sourceCells.Count == 0)
        {
            return;
        }

        for (int offset = 0; offset < count; offset++)
        {
            foreach (int column in sourceCells.Keys)
            {
                CellValue8 source = (CellValue8)sourceCells[column];
                // Each of the count rows starting at firstRow gets the status of the source cell
                // in its column; with firstRow 5 and count 2, rows 5 and 6 both copy from row 4.
                agqe(column, firstRow + offset, false).SetStatus(source.GetStatus());
            }
        }
    }

    private void RebuildMap(int firstRow, int count, int firstColumn, int lastColumn)
    {
        if (firstRow <= 0)
        {
            return;
        }

        Hashtable formats = new Hashtable();
        // arda returns -1 when row firstRow - 1 has no block; a block is used only when xvj() is
        // true, and its xva() becomes rowFormat, where -1 means none.
        int blockId = blockPool.arda(firstRow - 1);
        int rowFormat = -1;
        if (blockId != -1)
        {
            BlockInfo block = blockPool.arcw(blockId);
            if (block.xvj())
            {
                rowFormat = block.xva();
            }
        }

        for (int blockIndex = 0; blockIndex < GetRow().Count; blockIndex++)
        {
            CellInfo4 cells = GetRow().GetBlock(blockIndex);
            // Blocks are skipped until akce reaches firstColumn, and the loop stops at the first
            // block past lastColumn, which relies on GetRow() keeping blocks in ascending akce
            // order.
            if (cells.akce < firstColumn)
            {
                continue;
            }
            if (cells.akce > lastColumn)
            {
                break;
            }
            CellValue8 cell = cells.akct(firstRow - 1);
            if (cell != null)
            {
                // Hashtable.Add rejects a repeated key, so each block's cell must give a distinct
                // uac().
                formats.Add(cell.uac(), cell.ComputeIndex());
            }
        }

        // Columns in range with no cell above take rowFormat; for columns 2 to 4 with a cell only
        // in column 3, columns 2 and 4 get rowFormat and column 3 keeps its own ComputeIndex.
        if (rowFormat != -1)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                if (formats[column] == null)
                {
                    formats.Add(column, rowFormat);
                }
            }
        }
        else
        {
            // Without rowFormat, each target row whose block has xvj() true can fill the gaps. A
            // missing column gets the fixed value 15 when FindOrInsertBlock returns a block whose
            // akcx() is false. Once a column is filled, the null check skips it for later rows, so
            // Add never sees it twice.
            for (int offset = 0; offset < count; offset++)
            {
                blockId = blockPool.arda(firstRow + offset);
                if (blockId == -1)
                {
                    continue;
                }
                BlockInfo block = blockPool.arcw(blockId);
                if (!block.xvj())
                {
                    continue;
                }
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    if (formats[column] != null)
                    {
                        continue;
                    }
                    CellInfo4 cells = GetRow().FindOrInsertBlock(column, true, false);
                    if (cells != null && !cells.akcx())
                    {
                        formats.Add(column, 15);
                    }
                }
            }
        }

        // If nothing was found above and nothing was filled, no row is written.
        if (formats.Count == 0)
        {
            return;
        }

        for (int offset = 0; offset < count; offset++)
        {
            foreach (int column in formats.Keys)
            {
                // Hashtable stores the values boxed, so they are cast back to int before
                // SetStatus.
                agqe(column, firstRow + offset, false).SetStatus((int)formats[column]);
            }
        }
    }
}
