/*
 * Structural edits for one sheet's cell grid: deleting and inserting columns, removing row ranges,
 * compacting and rebuilding row blocks, and testing whether a rectangle is free. The editing
 * methods call agqu().tcn().afnt() first, directly or through TryRelocate. They then move the
 * grid's own blocks and height, and pass the same position and a signed count to the dependent
 * collections reached through agox. Removals pass -count and ResizeHeight passes +count. Optional
 * passes rewrite formulas on every other sheet of agqu() so their references follow the shift.
 */
using System.Collections;

internal partial class CellGrid : IEnumerable
{
    /// <summary>
    /// Removes count columns at column: shifts the block pool and cells, lowers height, optionally
    /// fixes formulas on other sheets, then passes -count to each dependent collection.
    /// </summary>
    public void ShiftContents(int column, int count, bool updateOtherSheets)
    {
        agqu().tcn().afnt();
        NameValidator2.bbjf(column);
        blockPool.arct(column, count);
        // Height moves only when the cut starts at or before it. For height 10, column 8, count 5:
        // 10 - 5 = 5 is below 8, so height becomes 7. With column 0 it becomes 0.
        if (height >= column)
        {
            height -= (short)count;
            if (height < column)
            {
                height = (short)(column > 0 ? column - 1 : 0);
            }
        }
        agow.ShiftCells(column, count);
        if (updateOtherSheets)
        {
            agqu().tcx().mef(agqu().tdb(), agox.lov());
            for (int sheetIndex = 0; sheetIndex < agqu().Count; sheetIndex++)
            {
                // The edited sheet is skipped; only formulas and loj() entries on other sheets are
                // adjusted in this loop.
                if (sheetIndex == agox.lov())
                    continue;
                WorkbookContext otherSheet = agqu().tco(sheetIndex);
                CellGrid otherGrid = otherSheet.lnm();
                for (int blockIndex = 0; blockIndex < otherGrid.agow.Count; blockIndex++)
                {
                    CellInfo4 block = otherGrid.agow.GetBlock(blockIndex);
                    for (int cellIndex = 0; cellIndex < block.akck(); cellIndex++)
                    {
                        CellValue8 cell = block.akco(cellIndex);
                        if (cell.HasFormula())
                            cell.MoveColumn(column, -count, agox, false);
                    }
                }
                if (otherSheet.loj().Count > 0)
                    otherSheet.loj().amnb(column, -count, agox, false);
            }
        }
        // Every call from here receives -count; ResizeHeight makes the matching calls with +count.
        agou.ExcludeColumns(column, -count);
        if (agox.lpv() != null)
        {
            agox.lpu().vyn(column, -count, agox, true);
        }
        boundsTracker.attu(column, -count);
        foreach (CellRange3 range in entities)
        {
            range.Resize(column, -count);
        }
        agqu().tbx().qpo(agox.lov(), column, -count);
        agox.lpz().bbcz(column, -count);
        if (agox.lmz != null)
        {
            agox.lmz.apgu(column, -count);
        }
        if (agox.loa())
        {
            agox.lng().lvu(column, -count);
        }
        agox.lpe().wgf(column, -count);
        if (agox.lpf() != 0)
        {
            agox.lni().agrt(column, -count);
        }
        if (agox.lqt().Count != 0)
            agox.lqt().tfe(this, column, -count, true);
        if (agox.lop().Count != 0)
            agox.lop().tlh(column, -count);
    }

    /// <summary>
    /// Returns false as soon as the rectangle meets a blocking lop() entry, a spanning formula cell
    /// or an lls format range; otherwise returns true, including for an empty grid.
    /// </summary>
    public bool IsAreaFree(int row, int column, int rowCount, int columnCount)
    {
        // Bounds are inclusive: row 3 with rowCount 2 gives rows 3 to 4.
        CellRange4 area = new CellRange4();
        area.aedv = row;
        area.aedw = row + rowCount - 1;
        area.aedx = column;
        area.aedy = column + columnCount - 1;
        // The lop() test is skipped when that collection is empty.
        if (agox.lop().Count != 0 && !agox.lop().tle(row, column, rowCount, columnCount))
        {
            return false;
        }
        for (int blockIndex = 0; blockIndex < agow.Count; blockIndex++)
        {
            CellInfo4 block = agow.GetBlock(blockIndex);
            for (int cellIndex = 0; cellIndex < block.akck(); cellIndex++)
            {
                CellValue8 cell = block.akco(cellIndex);
                // Only formula cells with a span can block the area; plain values never do.
                if (cell.GetValueKind2() == CellKind4.Formula && cell.HasSpan())
                {
                    CellRange4 span = cell.GetFormat();
                    if (!SheetRangeHelper.IsDisjoint(area, span))
                        return false;
                }
            }
        }
        if (agox.lls != null)
        {
            for (int formatIndex = 0; formatIndex < agox.lls.Count; formatIndex++)
            {
                FormatOptions format = agox.lls.tkg(formatIndex);
                CellRange4 formatRange = format.gcf();
                if (!SheetRangeHelper.IsDisjoint(area, formatRange))
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Removes count rows starting at row and passes -count to the dependent collections. Returns
    /// false without changing anything when count is zero or negative, and true otherwise.
    /// </summary>
    public bool TryRelocate(int row, int count)
    {
        if (count <= 0)
        {
            return false;
        }
        agqu().tcn().afnt();
        NameValidator2.bbje(row);
        // Clamps to the 1048576-row limit: row 1048570 with count 10 becomes count 6.
        if (row + count > 1048576)
        {
            count = 1048576 - row;
        }
        agow.ShiftBlockRange(row, count);
        agqu().tbx().qpn(agox.lov(), row, -count);
        if (agox.lpv() != null)
        {
            agox.lpu().vyd(row, -count, agox, true);
        }
        if (agox.lmi != null)
        {
            agox.lmi.ayoz(row, -count);
        }
        agou.ExcludeRows(row, -count);
        foreach (CellRange3 range in entities)
        {
            range.ExtendTo(row, -count);
        }
        if (agox.lpf() != 0)
        {
            agox.lni().agrx(row, -count);
        }
        boundsTracker.attt(row, -count);
        agox.lpz().bbcy(row, -count);
        if (agox.lmz != null)
        {
            agox.lqq().apgv(row, -count);
        }
        if (agox.loa())
        {
            agox.lng().lvr(row, -count);
        }
        agox.lpe().wgc(row, -count);
        if (agox.lox().Count != 0)
            agox.lox().qpe(row, -count);
        if (agox.lop().Count != 0)
            agox.lop().tle(row, -count);
        if (agox.lqt().Count != 0)
            agox.lqt().tff(this, row, -count, true);
        if (agox.lls != null && agox.lls.Count != 0)
            agox.lls.tkf(row, -count);
        if (agqu().tex() != null && agqu().tex().Count != 0)
            agqu().tex().adli(row, -count, agox);
        return true;
    }

    /// <summary>
    /// Validates row, then delegates with count 1; TryRelocate runs bbje on it again.
    /// </summary>
    public void InsertRow(int row)
    {
        NameValidator2.bbje(row);
        TryRelocate(row, 1);
    }

    public void ShiftWithin(int row, int count, bool updateOtherSheets)
    {
        // The other-sheet pass below uses the caller's count, not the value TryRelocate may clamp.
        // It also runs when TryRelocate returns false.
        TryRelocate(row, count);
        if (updateOtherSheets)
        {
            agqu().tcx().mef(agqu().tdb(), agox.lov());
            for (int sheetIndex = 0; sheetIndex < agqu().Count; sheetIndex++)
            {
                if (sheetIndex == agox.lov())
                    continue;
                WorkbookContext otherSheet = agqu().tco(sheetIndex);
                CellGrid otherGrid = otherSheet.lnm();
                for (int blockIndex = 0; blockIndex < otherGrid.agow.Count; blockIndex++)
                {
                    CellInfo4 block = otherGrid.agow.GetBlock(blockIndex);
                    for (int cellIndex = 0; cellIndex < block.akck(); cellIndex++)
                    {
                        CellValue8 cell = block.akco(cellIndex);
                        if (cell.HasFormula())
                            cell.MoveRow(row, -count, agox, false);
                    }
                }
                if (otherSheet.loj().Count > 0)
                    otherSheet.loj().amnc(row, -count, agox, false);
            }
        }
    }

    /// <summary>
    /// Trims block-pool entries above height, then calls ReserveLevels for each level from height
    /// down to 0 that ValidateSegment accepts.
    /// </summary>
    public void CompactSections()
    {
        agqu().tcn().afnt();
        // When agph() is zero, all blocks and pool entries are dropped before the remaining steps.
        if (agph() == 0)
        {
            agow.ResetAll();
            blockPool.Clear();
        }
        if (blockPool.Count > 0 && height < blockPool.arcw(blockPool.Count - 1).xuz())
        {
            for (int index = blockPool.Count - 1; index >= 0; index--)
            {
                // Scans from the end and stops at the first entry whose xuz() is at most height,
                // so only a trailing run of entries is removed.
                if (blockPool.arcw(index).xuz() <= height)
                    break;
                blockPool.RemoveAt(index);
            }
        }
        for (int level = height; level >= 0; level--)
        {
            if (ValidateSegment(level))
            {
                ReserveLevels(level);
            }
        }
    }

    /// <summary>
    /// Returns false if any block holds a cell at column whose uag() is false. Returns true when
    /// every block has no cell there or only such cells, and also when there are no blocks.
    /// </summary>
    public bool ValidateSegment(int column)
    {
        agqu().tcn().afnt();
        CellValue8 cell = null;
        for (int blockIndex = 0; blockIndex < agow.Count; blockIndex++)
        {
            CellInfo4 block = agow.GetBlock(blockIndex);
            cell = block.akct(column);
            if (cell != null && !cell.uag())
                return false;
        }
        return true;
    }

    /// <summary>
    /// Walks blocks from last to first, tracking in nextRow the akce of the block above.
    /// TryRelocate deletes each gap between consecutive akce values, then the rows before the first
    /// one. For akce 2, 5, 6 it deletes rows 3 to 4, then rows 0 to 1.
    /// </summary>
    public void RebuildSections()
    {
        agqu().tcn().afnt();
        if (agph() == 0)
        {
            agow.ResetAll();
            blockPool.Clear();
        }
        int nextRow = -1;
        for (int blockIndex = agow.Count - 1; blockIndex >= 0; blockIndex--)
        {
            CellInfo4 block = agow.GetBlock(blockIndex);
            if (block.akcr())
            {
                // An akcr() block only seeds nextRow, one past its akce, when nothing has been
                // seen yet; later akcr() blocks are passed over.
                if (nextRow == -1)
                    nextRow = block.akce + 1;
            }
            else if (nextRow == -1)
            {
                nextRow = block.akce;
            }
            else if (nextRow != block.akce)
            {
                // Adjacent values such as 5 and 6 leave a gap of 1 and nothing is removed.
                if (nextRow - block.akce > 1)
                {
                    TryRelocate(block.akce + 1, nextRow - block.akce - 1);
                }
                nextRow = block.akce;
            }
        }
        // nextRow stays -1 only when there are no blocks, so the grid is emptied.
        if (nextRow < 0)
        {
            agow.ResetAll();
            blockPool.Clear();
            return;
        }
        // When nextRow is 0, TryRelocate gets count 0 and returns without changes.
        TryRelocate(0, nextRow);
    }

    /// <summary>
    /// Inserts count columns at column: shifts blocks right, raises height, builds the index for
    /// the new columns and passes +count to the dependent collections.
    /// </summary>
    public void ResizeHeight(int column, int count)
    {
        agqu().tcn().afnt();
        NameValidator2.bbjf(column);
        agow.ShiftBlockRight(column, count);
        // Height grows only when the insert point is at or before it, capped at 16383. Height
        // 16380 plus 10 gives 16383.
        if (column <= height)
        {
            height += (short)count;
            if (height > 16383)
            {
                height = 16383;
            }
        }
        blockPool.arcs(column, count);
        if (agox.lpv() != null)
        {
            agox.lpu().vyn(column, count, agox, true);
        }
        agox.lpz().bbcz(column, count);
        if (agox.lmz != null)
        {
            agox.lmz.apgu(column, count);
        }
        boundsTracker.attu(column, count);
        agou.ExcludeColumns(column, count);
        // BuildIndex runs only on this insert path; ShiftContents has no matching call.
        BuildIndex(column, count);
        foreach (CellRange3 range in entities)
        {
            range.Resize(column, count);
        }
        agqu().tbx().qpo(agox.lov(), column, count);
        if (agox.lmi != null)
        {
            agox.lmi.ayoy(column, count);
        }
        if (agox.loa())
        {
            agox.lng().lvu(column, count);
        }
        agox.lpe().wgf(column, count);
        if (agox.lpf() != 0)
        {
            agox.lni().agrt(column, count);
        }
        if (agox.lqt().Count != 0)
            agox.lqt().tfe(this, column, count, true);
        if (agox.lop().Count != 0)
            agox.lop().tlh(column, count);
    }
}
