/*
 * Moves slot indexes in a sheet's block table and keeps dependents in step. ShiftSegments and
 * ApplyChange shift nodes, blocks and currentOffset by -count or +count, then pass the same signed
 * delta to listeners, observers and bucket-owned collections. TryApplyEdit does the same for a
 * clamped range, and InvalidateAt, RefreshRange and RecomputeExtent build on it. RebuildIndex
 * trims blocks past currentOffset and calls RefreshAll for each column that HasSegmentAt accepts.
 * The cross-sheet branches skip the current sheet (bucket.liw()) and call Settings().suf().lyi
 * before walking the other sheets.
 */
using System.Collections;

internal partial class BlockTable : IEnumerable
{
    /// <summary>
    /// Shrinks by count slots at start. Example: currentOffset 10, start 5, count 3 gives 7;
    /// currentOffset 6 gives 3, which is below start, so it becomes 4.
    /// </summary>
    public void ShiftSegments(int start, int count, bool updateOtherSheets)
    {
        Settings().stw().aepa();
        RangeHelper.babo(start);
        blocks.apyd(start, count);
        if (currentOffset >= start)
        {
            // The short cast means a count outside the short range wraps instead of failing.
            currentOffset -= (short)count;
            // An extent inside the removed slots is pulled back to the last slot before start.
            if (currentOffset < start)
            {
                currentOffset = (short)(start > 0 ? start - 1 : 0);
            }
        }
        nodes.vja(start, count);
        // For each other sheet, only cells whose tsb() returns true get the shift, followed by
        // that sheet's lix() collection when it is not empty.
        if (updateOtherSheets)
        {
            Settings().suf().lyi(Settings().suj(), bucket.liw());
            for (int sheetIndex = 0; sheetIndex < Settings().Count; sheetIndex++)
            {
                if (sheetIndex == bucket.liw())
                {
                    continue;
                }
                SheetModel sheet = Settings().stx(sheetIndex);
                BlockTable table = sheet.lhr();
                for (int rowIndex = 0; rowIndex < table.nodes.Count; rowIndex++)
                {
                    Row2 row = table.nodes.vix(rowIndex);
                    for (int cellIndex = 0; cellIndex < row.ajbj(); cellIndex++)
                    {
                        Cell2 cell = row.ajbq(cellIndex);
                        if (cell.tsb())
                        {
                            cell.tro(start, -count, bucket, false);
                        }
                    }
                }
                if (sheet.lix().Count > 0)
                {
                    sheet.lix().allp(start, -count, bucket, false);
                }
            }
        }
        // From here every dependent gets the negative delta. Several are called only when the
        // bucket reports a non-null object or a non-zero count.
        changeNotifier.lqj(start, -count);
        if (bucket.ljx() != null)
        {
            bucket.ljw().ver(start, -count, bucket, true);
        }
        changeListener.asoh(start, -count);
        foreach (Observer observer in observers)
        {
            observer.loq(start, -count);
        }
        Settings().sth().qhp(bucket.liw(), start, -count);
        bucket.lkb().azvg(start, -count);
        if (bucket.lhf != null)
        {
            bucket.lhf.aodb(start, -count);
        }
        if (bucket.lig())
        {
            bucket.lhm().lpv(start, -count);
        }
        bucket.lji().vmr(start, -count);
        if (bucket.ljk() != 0)
        {
            bucket.ljj().afsy(start, -count);
        }
        if (bucket.lky().Count != 0)
        {
            bucket.lky().sws(this, start, -count, true);
        }
        if (bucket.liq().Count != 0)
        {
            bucket.liq().tcu(start, -count);
        }
    }

    /// <summary>
    /// Bounds are inclusive: firstRow 2 with rowCount 3 gives rows 2..4. The region is rejected if
    /// liq().tcr refuses it, or if Geometry.rql fails for any formula cell whose ttl() is true, or
    /// for any lfy snapshot range. Otherwise the method returns true.
    /// </summary>
    public bool IsRegionFree(int firstRow, int firstColumn, int rowCount, int columnCount)
    {
        Bounds2 region = default(Bounds2);
        region.adff = firstRow;
        region.adfg = firstRow + rowCount - 1;
        region.adfh = firstColumn;
        region.adfi = firstColumn + columnCount - 1;
        if (bucket.liq().Count != 0)
        {
            if (!bucket.liq().tcr(firstRow, firstColumn, rowCount, columnCount))
            {
                return false;
            }
        }
        for (int rowIndex = 0; rowIndex < nodes.Count; rowIndex++)
        {
            Row2 row = nodes.vix(rowIndex);
            for (int cellIndex = 0; cellIndex < row.ajbj(); cellIndex++)
            {
                Cell2 cell = row.ajbq(cellIndex);
                // Cells that are not formulas, or whose ttl() is false, are never tested against
                // the region.
                if (cell.tsf() != AxisKind2.Formula || !cell.ttl())
                {
                    continue;
                }
                Bounds2 cellRange = cell.ttj();
                if (!Geometry.rql(region, cellRange))
                {
                    return false;
                }
            }
        }
        if (bucket.lfy != null)
        {
            for (int index = 0; index < bucket.lfy.Count; index++)
            {
                GridSnapshot snapshot = bucket.lfy.tbt(index);
                Bounds2 snapshotRange = snapshot.gco();
                if (!Geometry.rql(region, snapshotRange))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns false without touching any state when count is zero or negative. In every other case
    /// it returns true.
    /// </summary>
    public bool TryApplyEdit(int start, int count)
    {
        if (count <= 0)
        {
            return false;
        }
        Settings().stw().aepa();
        RangeHelper.babn(start);
        // Clamps the range so it ends at slot 1048576. Example: start 1048570 with count 10
        // becomes count 6.
        if (start + count > 1048576)
        {
            count = 1048576 - start;
        }
        // This is the two-argument vix overload, not the single-index lookup used in the row
        // loops.
        nodes.vix(start, count);
        // Each dependent below gets -count. The order differs from ShiftSegments, and sth() uses
        // qhr here rather than qhp.
        Settings().sth().qhr(bucket.liw(), start, -count);
        if (bucket.ljx() != null)
        {
            bucket.ljw().vew(start, -count, bucket, true);
        }
        if (bucket.lgo != null)
        {
            bucket.lgo.axii(start, -count);
        }
        changeNotifier.lqi(start, -count);
        foreach (Observer observer in observers)
        {
            observer.lop(start, -count);
        }
        if (bucket.ljk() != 0)
        {
            bucket.ljj().aftb(start, -count);
        }
        changeListener.asof(start, -count);
        bucket.lkb().azvj(start, -count);
        if (bucket.lhf != null)
        {
            bucket.lkt().aodc(start, -count);
        }
        if (bucket.lig())
        {
            bucket.lhm().lpu(start, -count);
        }
        bucket.lji().vmu(start, -count);
        if (bucket.liz().Count != 0)
        {
            bucket.liz().qhg(start, -count);
        }
        if (bucket.liq().Count != 0)
        {
            bucket.liq().tct(start, -count);
        }
        if (bucket.lky().Count != 0)
        {
            bucket.lky().swu(this, start, -count, true);
        }
        if (bucket.lfy != null && bucket.lfy.Count != 0)
        {
            bucket.lfy.tbv(start, -count);
        }
        if (Settings().swk() != null && Settings().swk().Count != 0)
        {
            Settings().swk().acmu(start, -count, bucket);
        }
        return true;
    }

    /// <summary>
    /// Applies a one-slot edit at index through TryApplyEdit, which runs its own RangeHelper.babn
    /// check on the same index.
    /// </summary>
    public void InvalidateAt(int index)
    {
        RangeHelper.babn(index);
        TryApplyEdit(index, 1);
    }

    /// <summary>
    /// The result of TryApplyEdit is ignored. When count is zero or less, the local edit is
    /// skipped, but other sheets still get trl with -count when updateOtherSheets is true.
    /// </summary>
    public void RefreshRange(int start, int count, bool updateOtherSheets)
    {
        TryApplyEdit(start, count);
        if (!updateOtherSheets)
        {
            return;
        }
        Settings().suf().lyi(Settings().suj(), bucket.liw());
        for (int sheetIndex = 0; sheetIndex < Settings().Count; sheetIndex++)
        {
            if (sheetIndex == bucket.liw())
            {
                continue;
            }
            SheetModel sheet = Settings().stx(sheetIndex);
            BlockTable table = sheet.lhr();
            for (int rowIndex = 0; rowIndex < table.nodes.Count; rowIndex++)
            {
                Row2 row = table.nodes.vix(rowIndex);
                for (int cellIndex = 0; cellIndex < row.ajbj(); cellIndex++)
                {
                    Cell2 cell = row.ajbq(cellIndex);
                    if (cell.tsb())
                    {
                        cell.trl(start, -count, bucket, false);
                    }
                }
            }
            if (sheet.lix().Count > 0)
            {
                sheet.lix().allq(start, -count, bucket, false);
            }
        }
    }

    public void RebuildIndex()
    {
        Settings().stw().aepa();
        // When afqm() is zero, nodes and blocks are emptied first, so the trimming below has
        // nothing to do.
        if (afqm() == 0)
        {
            nodes.viy();
            blocks.Clear();
        }
        // Removes blocks from the end until it reaches one whose xbo() is at or below
        // currentOffset. Only the last block is checked before entering the loop.
        if (blocks.Count > 0 && currentOffset < blocks.apxy(blocks.Count - 1).xbo())
        {
            for (int blockIndex = blocks.Count - 1; blockIndex >= 0; blockIndex--)
            {
                if (blocks.apxy(blockIndex).xbo() <= currentOffset)
                {
                    break;
                }
                blocks.RemoveAt(blockIndex);
            }
        }
        // Walks columns from currentOffset down to 0 and calls RefreshAll only where HasSegmentAt
        // returns true.
        for (int column = currentOffset; column >= 0; column--)
        {
            if (HasSegmentAt(column))
            {
                RefreshAll(column);
            }
        }
    }

    /// <summary>
    /// Returns false as soon as any row has a cell at column whose trt() is false. It returns true
    /// when no rows exist or no row has a cell there.
    /// </summary>
    public bool HasSegmentAt(int column)
    {
        Settings().stw().aepa();
        Cell2 cell = null;
        for (int rowIndex = 0; rowIndex < nodes.Count; rowIndex++)
        {
            Row2 row = nodes.vix(rowIndex);
            cell = row.ajbw(column);
            if (cell != null && !cell.trt())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Scans rows from last to first. last holds the ajbd of the row above the current one, and
    /// each gap wider than one slot is passed to TryApplyEdit. Example: rows with ajbd 7 then 2
    /// give TryApplyEdit(3, 4), which covers slots 3..6.
    /// </summary>
    public void RecomputeExtent()
    {
        Settings().stw().aepa();
        if (afqm() == 0)
        {
            nodes.viy();
            blocks.Clear();
        }
        int last = -1;
        for (int rowIndex = nodes.Count - 1; rowIndex >= 0; rowIndex--)
        {
            Row2 row = nodes.vix(rowIndex);
            // A row whose ajbs() is true only seeds last, as ajbd + 1, when nothing has been seen
            // yet. After that such rows are ignored.
            if (row.ajbs())
            {
                if (last == -1)
                {
                    last = row.ajbd + 1;
                }
            }
            else if (last == -1)
            {
                last = row.ajbd;
            }
            else if (last != row.ajbd)
            {
                if (last - row.ajbd > 1)
                {
                    TryApplyEdit(row.ajbd + 1, last - row.ajbd - 1);
                }
                last = row.ajbd;
            }
        }
        // With no usable row, nodes and blocks are cleared and no edit runs.
        if (last < 0)
        {
            nodes.viy();
            blocks.Clear();
            return;
        }
        // Covers slots before the lowest row. When last is 0 the count is 0, so TryApplyEdit does
        // nothing.
        TryApplyEdit(0, last);
    }

    /// <summary>
    /// Counterpart of ShiftSegments that grows by count at start and passes +count to the
    /// dependents.
    /// </summary>
    public void ApplyChange(int start, int count)
    {
        Settings().stw().aepa();
        RangeHelper.babo(start);
        nodes.vjf(start, count);
        if (start <= currentOffset)
        {
            currentOffset += (short)count;
            // The offset is capped at 16383. Example: 16380 + 10 is stored as 16383.
            if (currentOffset > 16383)
            {
                currentOffset = 16383;
            }
        }
        blocks.apxv(start, count);
        if (bucket.ljx() != null)
        {
            bucket.ljw().ver(start, count, bucket, true);
        }
        bucket.lkb().azvg(start, count);
        if (bucket.lhf != null)
        {
            bucket.lhf.aodb(start, count);
        }
        changeListener.asoh(start, count);
        changeNotifier.lqj(start, count);
        // CollectEntries runs after both notifiers and before the observers see the change.
        CollectEntries(start, count);
        foreach (Observer observer in observers)
        {
            observer.loq(start, count);
        }
        Settings().sth().qhp(bucket.liw(), start, count);
        if (bucket.lgo != null)
        {
            bucket.lgo.axih(start, count);
        }
        if (bucket.lig())
        {
            bucket.lhm().lpv(start, count);
        }
        bucket.lji().vmr(start, count);
        if (bucket.ljk() != 0)
        {
            bucket.ljj().afsy(start, count);
        }
        if (bucket.lky().Count != 0)
        {
            bucket.lky().sws(this, start, count, true);
        }
        if (bucket.liq().Count != 0)
        {
            bucket.liq().tcu(start, count);
        }
    }
}
