/*
 * Keeps a sheet's cells as a list of CellInfo4 blocks sorted by each block's akce value, which
 * every search compares with a row number; code that scans a block's cells relies on them being in
 * ascending column order. Lookups binary-search that list and, when asked, insert a new block at
 * the gap that keeps it sorted, while CellCount tracks the cells across all blocks. A cursor made
 * of CursorIndex, CursorBlock and CursorOffset remembers the last flat position visited, so
 * LocateCell and AdvanceCursor can walk relative to it; methods that change positions either shift
 * or reset it. Row and column insertion, deletion, moves and copies first pass formula or merged
 * cells through ReplaceBytes, then give blocks new keys through akdd and call each cell's own move
 * method, and finally fill statuses for newly exposed rows or columns.
 */
using System;
using System.Collections;

#region CollBased
/// <summary>
/// Derives from CollectionBase and stores CellInfo4 blocks in InnerList; every search below assumes
/// the list is sorted by ascending akce with no two blocks sharing a value, and inserts keep that
/// order by placing new blocks at the computed gap.
/// </summary>
internal class CellBlockCollection : CollectionBase
{
    /// <summary>
    /// Owning grid; it supplies the values new blocks are built with (agpk and IsVisible), the
    /// column entries through Cells(), and the context objects passed to the cell move methods.
    /// </summary>
    internal CellGrid Sheet;
    /// <summary>
    /// Total cells across all blocks; SeekCell and HasCursor check against it, so any method that
    /// adds or removes cells directly must keep it in step.
    /// </summary>
    internal int CellCount;
    /// <summary>
    /// Flat position of the cursor cell across all blocks, or -1 when there is no cursor; HasCursor
    /// also treats a value at or past CellCount as no cursor.
    /// </summary>
    internal int CursorIndex = -1;
    /// <summary>
    /// Position in InnerList of the block holding the cursor cell; an insert at or before it must
    /// increment it so it keeps naming the same block.
    /// </summary>
    internal int CursorBlock = -1;
    /// <summary>
    /// Offset of the cursor cell inside the block at CursorBlock.
    /// </summary>
    internal int CursorOffset = -1;

    /// <summary>
    /// Only the sheet reference is stored; capacity presizes InnerList through CollectionBase.
    /// </summary>
    internal CellBlockCollection(CellGrid sheet, double version, int capacity)
        : base(capacity)
    {
        this.Sheet = sheet;
    }

    /// <summary>
    /// Pushes the same pair to every block in list order; value is cast to ushort before akcn, so a
    /// fractional part is truncated and 12.9 arrives as 12.
    /// </summary>
    internal void SetAllValues(double value, bool flag)
    {
        for (int index = 0; index < this.InnerList.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            block.akcn((ushort)value);
            block.akcv(flag);
        }
    }

    /// <summary>
    /// Positional access by list index, not by row; an index outside the list throws from ArrayList
    /// itself.
    /// </summary>
    public CellInfo4 GetBlock(int index)
    {
        return (CellInfo4)this.InnerList[index];
    }

    /// <summary>
    /// Unlike GetBlock, this indexer takes a row and creates the block on a miss, so reading it can
    /// grow the list.
    /// </summary>
    public CellInfo4 this[int row]
    {
        get
        {
            if (row < 0)
                throw new ArgumentException();
            int index = -1;
            // On a miss TryFindBlock leaves index at the gap that keeps the list sorted, so the
            // insert below needs no second search.
            if (this.TryFindBlock(row, out index))
                return (CellInfo4)this.InnerList[index];
            CellInfo4 block = new CellInfo4(row, this, (double)this.Sheet.agpk(), this.Sheet.IsVisible());
            this.InnerList.Insert(index, block);
            // The new block lands at or before the cursor's block and pushes it one slot right;
            // CursorIndex is left alone because this path adds nothing to CellCount.
            if (this.HasCursor && this.CursorBlock >= index)
                ++this.CursorBlock;
            return block;
        }
    }

    /// <summary>
    /// Appends without checking order, so callers must add rows in ascending order, as
    /// CopyBlocksFrom does by walking an already sorted source; capacity takes the place of
    /// IsVisible in the constructor call.
    /// </summary>
    internal CellInfo4 AddNewBlock(int row, int capacity)
    {
        CellInfo4 block = new CellInfo4(row, this, (double)this.Sheet.agpk(), capacity);
        this.InnerList.Add(block);
        return block;
    }

    /// <summary>
    /// Appends an existing block as it is; like AddNewBlock it neither checks order nor updates
    /// CellCount.
    /// </summary>
    internal CellInfo4 AppendBlock(CellInfo4 block)
    {
        this.InnerList.Add(block);
        return block;
    }

    /// <summary>
    /// Passes true for onlyExisting, so this returns null for a row with no block and never
    /// inserts.
    /// </summary>
    internal CellInfo4 EnsureBlock(int row)
    {
        return this.FindOrInsertBlock(row, true, false);
    }

    /// <summary>
    /// Returns the same block as GetBlock for the same list position.
    /// </summary>
    internal CellInfo4 FetchBlock(int index)
    {
        return this.GetBlock(index);
    }

    /// <summary>
    /// Finds the block for row or, unless onlyExisting is set, creates it at the sorted position;
    /// with onlyExisting a miss yields null. The last block is tested first, so appending rows in
    /// rising order costs one comparison, and adjustCursor decides whether an insert before the
    /// cursor block shifts CursorBlock.
    /// </summary>
    internal CellInfo4 FindOrInsertBlock(int row, bool onlyExisting, bool adjustCursor)
    {
        CellInfo4 block = null;
        // With an empty list the new block is the only entry, so no gap search or cursor work is
        // needed.
        if (this.Count == 0)
        {
            if (onlyExisting)
                return null;
            block = new CellInfo4(row, this, (double)this.Sheet.agpk(), this.Sheet.IsVisible());
            this.InnerList.Add(block);
            return block;
        }
        int low = 0;
        int high = this.Count - 1;
        int middle = 0;
        CellInfo4 current = (CellInfo4)this.InnerList[high];
        if (current.akce == row)
            return current;
        // A row past the last key is appended, which keeps the order and cannot move the cursor
        // block.
        if (current.akce < row)
        {
            if (onlyExisting)
                return null;
            block = new CellInfo4(row, this, (double)this.Sheet.agpk(), this.Sheet.IsVisible());
            this.InnerList.Add(block);
            return block;
        }
        // Binary search over the whole list; on exit current and middle describe the last block
        // probed.
        while (low <= high)
        {
            middle = (low + high) / 2;
            current = (CellInfo4)this.InnerList[middle];
            if (current.akce == row)
                return current;
            if (current.akce > row)
                high = middle - 1;
            else
                low = middle + 1;
        }
        if (onlyExisting)
            return null;
        // The gap is beside the last probe: with keys 2, 5, 9 and row 6 the probes are 5 then 9
        // and end with middle 2 on key 9, so the block goes to 2; with row 3 the probes end on key
        // 2 at middle 0, which is below 3, so middle becomes 1.
        block = new CellInfo4(row, this, (double)this.Sheet.agpk(), this.Sheet.IsVisible());
        if (current.akce < row)
            ++middle;
        this.InnerList.Insert(middle, block);
        // Only shifted when adjustCursor is set; CursorIndex stays because a new block adds no
        // cell to CellCount here.
        if (adjustCursor && this.HasCursor && this.CursorBlock >= middle)
            ++this.CursorBlock;
        return block;
    }

    /// <summary>
    /// Returns the list position of the block whose akce equals row, or -1 on a miss or an empty
    /// list.
    /// </summary>
    internal int FindBlockIndex(int row)
    {
        if (this.Count == 0)
            return -1;
        return this.SearchBlockIndex(row, 0, this.Count - 1);
    }

    /// <summary>
    /// Searches only positions low..high and returns -1 on any miss, including a row outside the
    /// keys at the window's two ends, so it cannot report an insertion point; FillRange uses the
    /// window to look near a known position.
    /// </summary>
    internal int SearchBlockIndex(int row, int low, int high)
    {
        if (this.Count == 0)
            return -1;
        // The endpoint checks let a row outside the window's key range fail after at most two
        // reads.
        CellInfo4 block = (CellInfo4)this.InnerList[low];
        if (block.akce == row)
            return low;
        if (block.akce > row)
            return -1;
        block = (CellInfo4)this.InnerList[high];
        if (block.akce == row)
            return high;
        if (block.akce < row)
            return -1;
        while (low <= high)
        {
            int middle = (low + high) / 2;
            block = (CellInfo4)this.InnerList[middle];
            if (block.akce == row)
                return middle;
            if (block.akce > row)
                high = middle - 1;
            else
                low = middle + 1;
        }
        return -1;
    }

    /// <summary>
    /// A hit returns the list position; a miss returns a negative code of the form -gap-1, so
    /// -low-1 points at low and -high-2 points just after high, and a caller recovers the gap as
    /// -result-1.
    /// </summary>
    internal int BinarySearchBlock(int row, int low, int high)
    {
        if (low > row || this.Count == 0)
            return -low - 1;
        int value = ((CellInfo4)this.InnerList[low]).akce;
        if (value == row)
            return low;
        if (value > row)
            return -low - 1;
        if (high > row)
            high = row;
        if (low == high)
            return -high - 2;
        value = ((CellInfo4)this.InnerList[high]).akce;
        if (value == row)
            return high;
        if (value < row)
            return -high - 2;
        // Both endpoints have been ruled out, so the search continues strictly between them.
        ++low;
        --high;
        if (high < low)
            return -low - 1;
        int middle = -1;
        while (low <= high)
        {
            middle = (low + high) / 2;
            value = ((CellInfo4)this.InnerList[middle]).akce;
            if (value == row)
                return middle;
            if (value < row)
                low = middle + 1;
            else
                high = middle - 1;
        }
        // After the loop the gap is at middle or just after it, depending on which side the last
        // probe moved; middle is bumped only when the loop ended past it.
        if (middle < low)
            ++middle;
        return -middle - 1;
    }

    /// <summary>
    /// Clears all three cursor fields together; skipped when CursorIndex already marks no cursor.
    /// </summary>
    internal void ResetCursor()
    {
        if (this.CursorIndex == -1)
            return;
        this.CursorIndex = this.CursorBlock = this.CursorOffset = -1;
    }

    /// <summary>
    /// Places the cursor by a linear walk that subtracts each block's cell count from position
    /// until it falls inside a block. Example: counts 2, 0, 3 and position 3 leave 1 after the
    /// first block, skip the empty one, and land at block 2, offset 1.
    /// </summary>
    internal CellValue8 SeekCell(int position)
    {
        // An empty collection or a position at or past CellCount yields null without touching the
        // cursor.
        if (this.CellCount == 0 || position >= this.CellCount)
            return null;
        // CursorIndex takes the requested flat position before the walk below reduces the local
        // copy.
        this.CursorIndex = position;
        // The last position is found from the end, skipping trailing empty blocks, instead of
        // walking the whole list.
        if (position == this.CellCount - 1)
        {
            for (this.CursorBlock = this.InnerList.Count - 1; this.CursorBlock >= 0; --this.CursorBlock)
            {
                CellInfo4 last = (CellInfo4)this.InnerList[this.CursorBlock];
                int lastCount = last.akck();
                if (lastCount != 0)
                {
                    this.CursorOffset = lastCount - 1;
                    return last.akco(this.CursorOffset);
                }
            }
        }
        for (int index = 0; index < this.InnerList.Count; ++index)
        {
            CellInfo4 block = (CellInfo4)this.InnerList[index];
            int count = block.akck();
            if (count == 0)
                continue;
            if (position < count)
            {
                this.CursorBlock = index;
                this.CursorOffset = position;
                return block.akco(this.CursorOffset);
            }
            position -= count;
        }
        return null;
    }

    /// <summary>
    /// True only when CursorIndex is set and still below CellCount, so a cursor left over after
    /// cells were taken away counts as absent.
    /// </summary>
    internal bool HasCursor
    {
        get
        {
            if (this.CursorIndex == -1)
                return false;
            return this.CursorIndex < this.CellCount;
        }
    }

    /// <summary>
    /// Drops the cells inside the rectangle firstRow..lastRow by firstColumn..lastColumn block by
    /// block, then removes every span entry lying wholly inside that rectangle; no cell is moved.
    /// </summary>
    internal void ShiftCellRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.Sheet.agpp().lnk().afnt();
        for (int index = 0; index < this.InnerList.Count; ++index)
        {
            CellInfo4 block = (CellInfo4)this.InnerList[index];
            // Keys are sorted, so the first block past lastRow ends the scan.
            if (block.akce > lastRow)
                break;
            if (block.akce < firstRow)
                continue;
            // A change in a block at or before the cursor's block would alter the cursor's flat
            // position, so the cursor is dropped rather than adjusted.
            if (this.CursorBlock >= index)
                this.ResetCursor();
            int first = -1;
            int last = -1;
            // Columns ascend within a block, so the matching cells form one run from first to
            // last, which akco(first, count) receives; columns 1, 3, 4, 8 with range 2..5 give
            // first 1, last 2 and count 2.
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                if (cell.Column() > lastColumn)
                    break;
                if (cell.Column() < firstColumn)
                    continue;
                if (first == -1)
                    first = offset;
                last = offset;
            }
            if (first != -1)
                block.akco(first, last - first + 1);
        }
        CellSpanList spans = this.Sheet.agpp().lop();
        int spanIndex = 0;
        // The index advances only when nothing was removed, so the entry that slides into a freed
        // slot is still checked.
        while (spanIndex < spans.Count)
        {
            CellIterator span = spans.tlg(spanIndex);
            if (span.qrn() >= firstRow && span.qro() <= lastRow && span.qrp() >= firstColumn && span.qrr() <= lastColumn)
                spans.RemoveAt(spanIndex);
            else
                ++spanIndex;
        }
    }

    /// <summary>
    /// Empties the list and returns the count and all cursor fields to their empty values.
    /// </summary>
    public void ResetAll()
    {
        this.Sheet.agqu().tcn().afnt();
        this.InnerList.Clear();
        this.CellCount = 0;
        this.CursorIndex = this.CursorBlock = this.CursorOffset = -1;
    }

    /// <summary>
    /// Seeds a cell's status: a block for which akcx holds supplies akcw; otherwise the sheet's
    /// column entry is looked up, a missing column sets CompareResult from arcu instead, and a
    /// found one supplies xva only when xvj holds.
    /// </summary>
    internal void CopyCellValue(CellValue8 cell, CellInfo4 block)
    {
        if (block.akcx())
        {
            cell.SetStatus(block.akcw());
            return;
        }
        CellCollection5 cells = this.Sheet.Cells();
        int column = cell.Column();
        int index = cells.arda(column);
        if (index == -1)
        {
            cell.CompareResult = cells.arcu(cell.Column());
            return;
        }
        BlockInfo info = cells.arcw(index);
        if (info.xvj())
            cell.SetStatus(info.xva());
    }

    /// <summary>
    /// Returns the cell at row and column, creating block and cell as needed unless onlyExisting is
    /// set; copyStatus seeds new cells through CopyCellValue, and adjustCursor keeps the cursor on
    /// the same cell when the insert falls before it.
    /// </summary>
    internal CellValue8 FindOrCreateCell(int row, int column, bool onlyExisting, bool copyStatus, bool adjustCursor)
    {
        CellValue8 cell = null;
        // With no cells yet, the block is found or inserted without cursor work and the count
        // becomes exactly one.
        if (this.CellCount == 0)
        {
            if (onlyExisting)
                return null;
            CellInfo4 first = this.FindOrInsertBlock(row, false, false);
            cell = first.akcq(column);
            if (copyStatus)
                this.CopyCellValue(cell, first);
            this.CellCount = 1;
            return cell;
        }
        int index = -1;
        if (this.TryFindBlock(row, out index))
        {
            CellInfo4 existing = (CellInfo4)this.InnerList[index];
            // The existing block does its own lookup, creation and cursor bookkeeping; it receives
            // this collection, the block's position, and a flag that is true only when
            // adjustCursor is set and CursorIndex is not negative.
            bool hasCursor = adjustCursor && this.CursorIndex >= 0;
            return existing.akcn(this, column, onlyExisting, copyStatus, hasCursor, index);
        }
        if (onlyExisting)
            return null;
        // The row has no block, so index from TryFindBlock is the sorted gap for the new one.
        CellInfo4 block = new CellInfo4(row, this, (double)this.Sheet.agpk(), this.Sheet.IsVisible());
        this.InnerList.Insert(index, block);
        cell = block.akcq(column);
        ++this.CellCount;
        if (copyStatus)
            this.CopyCellValue(cell, block);
        // A new cell before the cursor's block raises every later flat position by one, so both
        // CursorIndex and CursorBlock advance.
        if (adjustCursor && this.HasCursor && index <= this.CursorBlock)
        {
            ++this.CursorIndex;
            ++this.CursorBlock;
        }
        return cell;
    }

    /// <summary>
    /// Removes the single cell at row and column if it exists, then keeps the cursor on the same
    /// cell, or on the nearest one when the cursor sat on the removed cell.
    /// </summary>
    internal void RemoveCells(int row, int column)
    {
        int index = -1;
        if (!this.TryFindBlock(row, out index))
            return;
        CellInfo4 block = this.GetBlock(index);
        int offset = block.akcl(column);
        if (offset == -1)
            return;
        block.akcp(offset);
        // Without a live cursor there is nothing to adjust; ResetCursor also clears fields left
        // from a stale cursor.
        if (!this.HasCursor)
        {
            this.ResetCursor();
            return;
        }
        // The removed cell was in an earlier block: the cursor cell stays where it is, but its
        // flat position drops by one.
        if (this.CursorBlock > index)
        {
            --this.CursorIndex;
            return;
        }
        if (this.CursorBlock != index)
            return;
        // The removed cell was earlier in the same block: offset and flat position both drop by
        // one.
        if (this.CursorOffset > offset)
        {
            --this.CursorOffset;
            --this.CursorIndex;
            return;
        }
        // Further work is needed only when the cursor sat on the removed cell and that cell was
        // the block's last; otherwise the next cell has slid into the cursor's offset and holds
        // the same flat position.
        if (this.CursorOffset != offset || block.akck() != offset)
            return;
        // Cells remain before it in this block, so the cursor steps back to the new last cell.
        if (block.akck() != 0)
        {
            --this.CursorOffset;
            --this.CursorIndex;
            return;
        }
        // The block is now empty: the cursor moves to offset 0 of the next non-empty block,
        // keeping CursorIndex, which that cell now holds; with none left the cursor is reset.
        for (++index; index < this.Count; ++index)
        {
            block = this.GetBlock(index);
            if (block.akck() != 0)
            {
                this.CursorBlock = index;
                this.CursorOffset = 0;
                return;
            }
        }
        this.ResetCursor();
    }

    /// <summary>
    /// Removes the cell at a flat position: LocateCell first puts the cursor on it, then the cell
    /// is taken out of its block's list and CellCount drops by one. Afterwards the cursor rests on
    /// the cell that took the removed one's position, or on the new last cell.
    /// </summary>
    internal void MoveCursor(int position)
    {
        CellValue8 cell = this.LocateCell(position);
        if (cell == null)
            return;
        cell.uac();
        cell.Column();
        CellInfo4 block = (CellInfo4)this.InnerList[this.CursorBlock];
        block.akcl().RemoveAt(this.CursorOffset);
        --this.CellCount;
        if (this.CellCount == 0)
        {
            this.CursorOffset = this.CursorBlock = this.CursorIndex = -1;
            return;
        }
        // Cells followed in this block, so the next one now sits at CursorOffset with the same
        // flat position.
        if (this.CursorOffset < block.akck())
            return;
        // The removed cell was the last overall, so the cursor steps back to the final cell of the
        // nearest non-empty block at or before this one.
        if (this.CursorIndex == this.CellCount)
        {
            --this.CursorIndex;
            for (; this.CursorBlock >= 0; --this.CursorBlock)
            {
                block = (CellInfo4)this.InnerList[this.CursorBlock];
                if (block.akcl().Count != 0)
                {
                    this.CursorOffset = block.akcl().Count - 1;
                    return;
                }
            }
            return;
        }
        // Otherwise the following cell lives in a later block, and the first non-empty one gets
        // offset 0.
        for (++this.CursorBlock; this.CursorBlock < this.Count; ++this.CursorBlock)
        {
            block = (CellInfo4)this.InnerList[this.CursorBlock];
            if (block.akck() != 0)
            {
                this.CursorOffset = 0;
                return;
            }
        }
    }

    /// <summary>
    /// Removes by list position and subtracts that block's cells from CellCount; the cursor is
    /// reset because flat positions after the block change.
    /// </summary>
    public void RemoveBlockAt(int index)
    {
        CellInfo4 block = (CellInfo4)this.InnerList[index];
        this.InnerList.RemoveAt(index);
        this.ResetCursor();
        this.CellCount -= block.akck();
    }

    /// <summary>
    /// Same cursor walk as LocateCell, but it only moves the cursor and reports success; false
    /// comes back only for a position outside 0..CellCount-1.
    /// </summary>
    internal bool AdvanceCursor(int position)
    {
        if (position < 0 || position >= this.CellCount)
            return false;
        // No usable cursor, or the first cell, falls back to the linear SeekCell.
        if (!this.HasCursor || position == 0)
        {
            this.SeekCell(position);
            return true;
        }
        int delta = position - this.CursorIndex;
        if (delta == 0)
            return true;
        CellInfo4 block;
        // A backward move stays in the current block when the offset can absorb delta; otherwise
        // the remainder is carried into earlier blocks.
        if (delta < 0)
        {
            this.CursorIndex = position;
            block = (CellInfo4)this.InnerList[this.CursorBlock];
            if (this.CursorOffset + delta >= 0)
            {
                this.CursorOffset += delta;
                return true;
            }
            // delta now counts, as a negative number, the cells still to go back past the current
            // block's start; adding each earlier block's count makes it positive once the target
            // lies in that block.
            delta += this.CursorOffset + 1;
            for (--this.CursorBlock; this.CursorBlock >= 0; --this.CursorBlock)
            {
                block = (CellInfo4)this.InnerList[this.CursorBlock];
                delta += block.akck();
                if (delta > 0)
                {
                    this.CursorOffset = delta - 1;
                    return true;
                }
            }
            return true;
        }
        this.CursorIndex = position;
        block = (CellInfo4)this.InnerList[this.CursorBlock];
        int remaining = block.akck() - this.CursorOffset - 1;
        if (remaining >= delta)
        {
            this.CursorOffset += delta;
            return true;
        }
        delta -= remaining;
        for (++this.CursorBlock; this.CursorBlock < this.InnerList.Count; ++this.CursorBlock)
        {
            block = (CellInfo4)this.InnerList[this.CursorBlock];
            if (block.akck() == 0)
                continue;
            if (delta > block.akck())
            {
                delta -= block.akck();
                continue;
            }
            this.CursorOffset = delta - 1;
            return true;
        }
        return true;
    }

    /// <summary>
    /// Finds the cell at a flat position by moving from the cursor when one exists, so nearby
    /// positions touch few blocks. Forward example: cursor at offset 1 of a 4-cell block and
    /// position 4 ahead leaves 2 cells in the block, so delta becomes 2 and lands at offset 1 of
    /// the next non-empty block holding at least 2 cells.
    /// </summary>
    internal CellValue8 LocateCell(int position)
    {
        if (position < 0 || position >= this.CellCount)
            return null;
        if (!this.HasCursor || position == 0)
            return this.SeekCell(position);
        int delta = position - this.CursorIndex;
        if (delta == 0)
            return ((CellInfo4)this.InnerList[this.CursorBlock]).akco(this.CursorOffset);
        CellInfo4 block;
        if (delta < 0)
        {
            this.CursorIndex = position;
            block = (CellInfo4)this.InnerList[this.CursorBlock];
            if (this.CursorOffset + delta >= 0)
            {
                this.CursorOffset += delta;
                return block.akco(this.CursorOffset);
            }
            // Example: offset 1 and delta -3 give -1 after this step; an earlier block of 5 cells
            // raises it to 4, so the target is offset 3 there, exactly three cells back.
            delta += this.CursorOffset + 1;
            for (--this.CursorBlock; this.CursorBlock >= 0; --this.CursorBlock)
            {
                block = (CellInfo4)this.InnerList[this.CursorBlock];
                delta += block.akck();
                if (delta > 0)
                {
                    this.CursorOffset = delta - 1;
                    return block.akco(this.CursorOffset);
                }
            }
            return null;
        }
        this.CursorIndex = position;
        block = (CellInfo4)this.InnerList[this.CursorBlock];
        // remaining is the number of cells after the cursor in its own block.
        int remaining = block.akck() - this.CursorOffset - 1;
        if (remaining >= delta)
        {
            this.CursorOffset += delta;
            return block.akco(this.CursorOffset);
        }
        delta -= remaining;
        // Empty blocks are skipped, and delta is reduced by every block it overshoots.
        for (++this.CursorBlock; this.CursorBlock < this.InnerList.Count; ++this.CursorBlock)
        {
            block = (CellInfo4)this.InnerList[this.CursorBlock];
            if (block.akck() == 0)
                continue;
            if (delta > block.akck())
            {
                delta -= block.akck();
                continue;
            }
            this.CursorOffset = delta - 1;
            return block.akco(this.CursorOffset);
        }
        return null;
    }

    /// <summary>
    /// Reports both the block's list position and the cell's offset in it; both stay -1 when the
    /// row has no block, and cellIndex is -1 when the column is absent.
    /// </summary>
    internal bool TryFindRange(int row, int column, out int blockIndex, out int cellIndex)
    {
        blockIndex = cellIndex = -1;
        if (!this.TryFindBlock(row, out blockIndex))
            return false;
        cellIndex = ((CellInfo4)this.InnerList[blockIndex]).akcl(column);
        return cellIndex != -1;
    }

    /// <summary>
    /// akce of the last block, or 0 when the list is empty.
    /// </summary>
    internal int LastIndex
    {
        get
        {
            if (this.Count == 0)
                return 0;
            return ((CellInfo4)this.InnerList[this.InnerList.Count - 1]).akce;
        }
    }

    /// <summary>
    /// Linear scan returning the position of the first block whose akce lies in firstRow..lastRow,
    /// or -1; sorted keys let it stop at the first key past lastRow.
    /// </summary>
    internal int FindFirstAtOrAfter(int firstRow, int lastRow)
    {
        for (int index = 0; index < this.InnerList.Count; ++index)
        {
            CellInfo4 block = (CellInfo4)this.InnerList[index];
            if (block.akce > lastRow)
                return -1;
            if (block.akce >= firstRow)
                return index;
        }
        return -1;
    }

    /// <summary>
    /// Binary search that, on a miss, sets index to the gap that keeps the list sorted, so callers
    /// insert there directly. It checks the last block first and then uses the cursor block to
    /// halve the range.
    /// </summary>
    internal bool TryFindBlock(int row, out int index)
    {
        if (this.InnerList.Count == 0)
        {
            // An empty list has its only gap at 0.
            index = 0;
            return false;
        }
        int middle = 0;
        int low = 0;
        int high = this.InnerList.Count - 1;
        CellInfo4 block = (CellInfo4)this.InnerList[high];
        if (block.akce == row)
        {
            index = high;
            return true;
        }
        // A row past the last key belongs at the end of the list.
        if (block.akce < row)
        {
            index = high + 1;
            return false;
        }
        // The cursor block splits the range: a smaller key there puts the row at or after it, a
        // larger key at or before it.
        if (this.HasCursor)
        {
            block = (CellInfo4)this.InnerList[this.CursorBlock];
            if (block.akce == row)
            {
                index = this.CursorBlock;
                return true;
            }
            if (block.akce < row)
                low = this.CursorBlock;
            else
                high = this.CursorBlock;
        }
        while (low <= high)
        {
            middle = (low + high) / 2;
            int difference = row - ((CellInfo4)this.InnerList[middle]).akce;
            if (difference == 0)
            {
                index = middle;
                return true;
            }
            if (difference > 0)
                low = middle + 1;
            else
                high = middle - 1;
        }
        // The last probe decides the gap: keys 2, 5, 9 and row 6 probe 5 then 9, ending at middle
        // 2 with key 9, and since 6 is not above 9 the index is 2.
        if (row <= ((CellInfo4)this.InnerList[middle]).akce)
            index = middle;
        else
            index = middle + 1;
        return false;
    }

    /// <summary>
    /// Replaces blocks first..last with the blocks of another collection or, when first is -1,
    /// inserts them at the gap for their first block's akce; the list stays sorted only if those
    /// blocks are sorted and fit between their new neighbours.
    /// </summary>
    internal void InsertBlockList(int first, int last, int removedCells, CellBlockCollection blocks)
    {
        if (first != -1)
        {
            this.InnerList.RemoveRange(first, last - first + 1);
            this.InnerList.InsertRange(first, blocks.InnerList);
        }
        else
        {
            int row = blocks.GetBlock(0).akce;
            this.TryFindBlock(row, out first);
            this.InnerList.InsertRange(first, blocks.InnerList);
        }
        // CellCount drops by the cells the caller reports as removed and grows by every inserted
        // block's count.
        this.CellCount -= removedCells;
        for (int index = 0; index < blocks.Count; ++index)
            this.CellCount += blocks.GetBlock(index).akck();
    }

    /// <summary>
    /// Inserts count rows at row in three passes: validate and trim, then move keys and cells, then
    /// copy from row-1 into the new rows when the options ask for it.
    /// </summary>
    internal void WriteCellsWithOptions(int row, int count, RangeOptions options)
    {
        this.ResetCursor();
        // Records owner cells already checked, so each spanned range is tested once per call.
        Hashtable checkedRanges = new Hashtable();
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                if (cell.IsMerged())
                {
                    cell.ReplaceBytes();
                }
                else if (cell.HasSpan())
                {
                    int ownerRow;
                    int ownerColumn;
                    this.Sheet.agqu().tds().mcq(cell.GetRawBytes(), out ownerRow, out ownerColumn);
                    // Packs the owner column into the high 32 bits and the row into the low ones;
                    // column 3, row 7 gives 12884901895.
                    long key = (long)ownerColumn << 32 | ownerRow;
                    if (checkedRanges[key] == null)
                    {
                        CellValue8 owner = this.Sheet.agqd(ownerRow, ownerColumn);
                        CellRange4 range = owner.ucb().aeeg();
                        // A row with aedv < row <= aedw for the owner's range makes the whole call
                        // throw.
                        if (row > range.aedv && row <= range.aedw)
                            throw new RecordException(ErrorCode.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                        checkedRanges.Add(key, true);
                    }
                }
                // A non-blank cell in a block whose akce plus count exceeds 1048575 makes the call
                // throw before any key has changed.
                if (cell.GetValueKind2() != CellKind4.Blank && block.akce + count > 1048575)
                    throw new RecordException(ErrorCode.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
            }
            // A block removed here therefore holds only blank cells; index-- revisits the slot the
            // next block slides into.
            if (block.akce + count > 1048575)
                this.RemoveBlockAt(index--);
        }
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            // Blocks at or after row take a key count higher; every cell, whether its block moved
            // or not, is passed to MoveRow with row and count.
            if (block.akce >= row)
                block.akdd(block.akce + count);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                cell.MoveRow(row, count, this.Sheet.agpp(), true);
            }
        }
        // With nds set and a row above, each new row's block, created here when missing, receives
        // the block at row-1 through akco.
        if (options.nds && this.Count != 0 && row > 0)
        {
            CellInfo4 previous = this.FindOrInsertBlock(row - 1, true, false);
            if (previous != null)
            {
                for (int offset = 0; offset < count; ++offset)
                {
                    CellInfo4 target = this.FindOrInsertBlock(row + offset, false, false);
                    target.akco(previous);
                }
            }
        }
        if (options.ndt)
            this.CopyPreviousRowStatus(row, count);
    }

    /// <summary>
    /// Follows the same validate, trim and shift passes as WriteCellsWithOptions, driven by
    /// ColumnOptions flags and without the span check.
    /// </summary>
    internal void WriteColumnsWithOptions(int row, int count, ColumnOptions options)
    {
        this.ResetCursor();
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                if (options.fku && cell.IsMerged())
                    cell.ReplaceBytes();
                if (cell.GetValueKind2() != CellKind4.Blank && block.akce + count > 1048575)
                    throw new RecordException(ErrorCode.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }
            if (block.akce + count > 1048575)
                this.RemoveBlockAt(index--);
        }
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            if (block.akce >= row)
                block.akdd(block.akce + count);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                cell.MoveRow(row, count, this.Sheet.agpp(), true);
            }
        }
        if (this.Count != 0)
        {
            // height scales fkw by 72 over tel(); fkw 20 with tel 96 gives 15, and the copy from
            // row-1 runs only when fkx is set and that height differs from agpk of lnm().
            double height = options.fkw * 72d / this.Sheet.agpp().lnj().tel();
            if (row > 0 && options.fkx && height != this.Sheet.agpp().lnm().agpk())
            {
                CellInfo4 previous = this.FindOrInsertBlock(row - 1, true, false);
                if (previous != null)
                {
                    for (int offset = 0; offset < count; ++offset)
                    {
                        CellInfo4 target = this.FindOrInsertBlock(row + offset, false, false);
                        target.akcn(previous.akda());
                    }
                }
            }
        }
        if (options.fkt)
            this.CopyPreviousRowStatus(row, count);
    }

    /// <summary>
    /// Copies each cell status from row-1 into the same columns of rows row..row+count-1, creating
    /// blocks and cells there; row 0 has no row above and returns at once.
    /// </summary>
    private void CopyPreviousRowStatus(int row, int count)
    {
        if (row <= 0)
            return;
        Hashtable statuses = new Hashtable();
        CellInfo4 previous = this.FindOrInsertBlock(row - 1, true, false);
        if (previous != null)
        {
            for (int offset = 0; offset < previous.akck(); ++offset)
            {
                CellValue8 cell = previous.akco(offset);
                // Hashtable.Add throws on a repeated key, so this relies on each column appearing
                // once per block.
                statuses.Add(cell.Column(), cell.ComputeIndex());
            }
        }
        // With nothing to copy, no blocks are created for the new rows.
        if (statuses.Count == 0)
            return;
        for (int offset = 0; offset < count; ++offset)
        {
            CellInfo4 block = this.FindOrInsertBlock(row + offset, false, false);
            foreach (int column in statuses.Keys)
                block.akcn(column).SetStatus((int)statuses[column]);
        }
    }

    /// <summary>
    /// Deletes columns column..column+count-1: cells inside are removed and all others get
    /// MoveColumn with -count, so column 3 and count 2 remove columns 3 and 4.
    /// </summary>
    internal void ShiftCells(int column, int count)
    {
        this.ResetCursor();
        // Merged cells go through ReplaceBytes before anything moves.
        this.CompactCells();
        int last = column + count - 1;
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                // After a removal, offset-- makes the loop read the cell that slid into this slot.
                if (cell.Column() < column || cell.Column() > last)
                    cell.MoveColumn(column, -count, this.Sheet.agpp(), true);
                else
                    block.akcp(offset--);
            }
        }
    }

    /// <summary>
    /// Deletes rows row..row+count-1: formula cells go through ReplaceBytes, blocks inside the
    /// window are collected, later blocks take a key count lower, and surviving cells get MoveRow
    /// with -count. Row 10 with count 3 drops keys 10 to 12 and turns 15 into 12.
    /// </summary>
    internal void ShiftBlockRange(int row, int count)
    {
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                if (cell.GetValueKind2() == CellKind4.Formula)
                    cell.ReplaceBytes();
            }
        }
        int first = -1;
        int last = -1;
        int removed = 0;
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            if (block.akce >= row)
            {
                // Sorted keys make the deleted blocks one contiguous run first..last, removed by a
                // single RemoveRange at the end after their cells leave CellCount.
                if (block.akce < row + count)
                {
                    if (first == -1)
                        first = index;
                    last = index;
                    removed += block.akck();
                    continue;
                }
                block.akdd(block.akce - count);
            }
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                cell.MoveRow(row, -count, this.Sheet.agpp(), true);
            }
        }
        // No block fell in the window, so CellCount and the cursor are left untouched.
        if (first == -1)
            return;
        this.ResetCursor();
        this.CellCount -= removed;
        this.InnerList.RemoveRange(first, last - first + 1);
    }

    /// <summary>
    /// Passes every merged cell through ReplaceBytes; several structural edits call this first.
    /// </summary>
    internal void CompactCells()
    {
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                if (cell.IsMerged())
                    cell.ReplaceBytes();
            }
        }
    }

    /// <summary>
    /// Appends copies of the source's blocks in source order, building each through AddNewBlock,
    /// akcn with options, and a per-cell uac copy.
    /// </summary>
    internal void CopyBlocksFrom(CellBlockCollection source, CopyOptions options)
    {
        for (int index = 0; index < source.Count; ++index)
        {
            CellInfo4 from = source.GetBlock(index);
            CellInfo4 to = this.AddNewBlock(from.akce, from.akcl().Count);
            to.akcn(from, options);
            for (int offset = 0; offset < from.akck(); ++offset)
            {
                CellValue8 cell = from.akco(offset);
                CellValue8 copy = to.akcq(cell.Column());
                copy.uac(cell, options);
            }
        }
        // CellCount is overwritten with the source's, not added to it, so the total is right only
        // when this collection started empty.
        this.CellCount = source.CellCount;
    }

    /// <summary>
    /// Copies count rows of source starting at sourceRow onto this collection at targetRow, cell by
    /// cell through CopyRowFrom.
    /// </summary>
    internal void MoveBlocks(CellBlockCollection source, int sourceRow, int targetRow, int count)
    {
        this.ResetCursor();
        CellGrid sourceSheet = source.Sheet;
        // Across sheets, each source column entry with xvj whose counterpart here fails xve gets
        // agqe called for every source row in the range before copying starts.
        if (source != this)
        {
            for (int index = 0; index < sourceSheet.Cells().Count; ++index)
            {
                BlockInfo info = sourceSheet.Cells().arcw(index);
                if (!info.xvj())
                    continue;
                BlockInfo current = this.Sheet.Cells().arct(info.xuz());
                if (info.xve(current))
                    continue;
                for (int offset = 0; offset < count; ++offset)
                    sourceSheet.agqe(sourceRow + offset, info.xuz(), false);
            }
        }
        // Within one collection, when the target starts inside the source rows, a forward copy
        // would overwrite rows not yet read, so rows are copied from the last down; sourceRow 5,
        // targetRow 7, count 4 copies row 8 to row 10 first.
        bool backwards = source == this && sourceRow < targetRow && sourceRow + count > targetRow;
        if (backwards)
        {
            for (int offset = count - 1; offset >= 0; --offset)
            {
                // Positions are looked up for each row because inserting target blocks shifts
                // them.
                int index = source.FindBlockIndex(sourceRow + offset);
                if (index == -1)
                {
                    // A source row with no block leaves the matching target block in place but
                    // calls akcl(false) and akco() on it.
                    index = this.FindBlockIndex(targetRow + offset);
                    if (index != -1)
                    {
                        CellInfo4 cleared = this.GetBlock(index);
                        cleared.akcl(false);
                        cleared.akco();
                    }
                    continue;
                }
                CellInfo4 from = source.GetBlock(index);
                CellInfo4 to = this.FindOrInsertBlock(offset + targetRow, false, true);
                to.akco(from);
                for (int cellIndex = 0; cellIndex < from.akck(); ++cellIndex)
                {
                    CellValue8 cell = from.akco(cellIndex);
                    CellValue8 copy = to.akcn(cell.Column(), false, true);
                    copy.CopyRowFrom(cell);
                }
            }
            return;
        }
        for (int offset = 0; offset < count; ++offset)
        {
            int index = source.FindBlockIndex(sourceRow + offset);
            if (index == -1)
            {
                index = this.FindBlockIndex(targetRow + offset);
                if (index != -1)
                {
                    CellInfo4 cleared = this.GetBlock(index);
                    cleared.akcl(false);
                    cleared.akco();
                }
                continue;
            }
            CellInfo4 from = source.GetBlock(index);
            CellInfo4 to = this.FindOrInsertBlock(offset + targetRow, false, true);
            to.akco(from);
            for (int cellIndex = 0; cellIndex < from.akck(); ++cellIndex)
            {
                CellValue8 cell = from.akco(cellIndex);
                CellValue8 copy = to.akcn(cell.Column(), false, true);
                copy.CopyRowFrom(cell);
            }
        }
    }

    /// <summary>
    /// Removes this collection's cells in columns targetColumn..targetColumn+count-1, then copies
    /// source cells starting at sourceColumn into the same offsets from targetColumn.
    /// </summary>
    internal void CopyShiftedBlocks(CellBlockCollection source, int sourceColumn, int targetColumn, int count)
    {
        CellInfo4 block = null;
        this.ResetCursor();
        for (int index = 0; index < this.Count; ++index)
        {
            block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = (CellValue8)block.akcl()[offset];
                // Columns ascend within a block, so the first cell at or past the window's end
                // stops the scan.
                if (cell.Column() < targetColumn)
                    continue;
                if (cell.Column() >= targetColumn + count)
                    break;
                block.akcp(offset--);
            }
        }
        for (int index = 0; index < source.Count; ++index)
        {
            block = source.GetBlock(index);
            // For a block where akcx holds, every column of the window is written: existing cells
            // are copied, and missing ones get a new cell carrying akdh when the two sheets' agqu
            // differ, or akcw as status when they match.
            if (block.akcx())
            {
                for (int offset = 0; offset < count; ++offset)
                {
                    CellValue8 cell = block.akct(sourceColumn + offset);
                    if (cell != null)
                    {
                        // cell.uac() is passed as the row argument.
                        CellValue8 copy = this.FindOrCreateCell(cell.uac(), targetColumn + offset, false, false, true);
                        copy.CopyFrom(cell);
                    }
                    else
                    {
                        CellValue8 copy = this.FindOrCreateCell(block.akce, targetColumn + offset, false, false, true);
                        if (this.Sheet.agqu() != source.Sheet.agqu())
                            copy.uac(block.akdh());
                        else
                            copy.SetStatus(block.akcw());
                    }
                }
                continue;
            }
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = (CellValue8)block.akcl()[offset];
                if (cell.Column() < sourceColumn)
                    continue;
                if (cell.Column() >= sourceColumn + count)
                    break;
                // The target column keeps the cell's distance from sourceColumn: sourceColumn 2,
                // targetColumn 5 and a cell at column 3 land at 6.
                CellValue8 copy = this.FindOrCreateCell(cell.uac(), targetColumn + cell.Column() - sourceColumn, false, false, true);
                copy.CopyFrom(cell);
            }
        }
    }

    /// <summary>
    /// Prepares inserting count columns at column: formula cells go through ReplaceBytes, cells
    /// whose column plus count would exceed 16383 are removed when blank and make the call throw
    /// otherwise, then every cell gets MoveColumn with count.
    /// </summary>
    internal void ShiftBlockRight(int column, int count)
    {
        this.ResetCursor();
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                if (cell.HasFormula())
                    cell.ReplaceBytes();
                if (cell.Column() + count > 16383)
                {
                    if (cell.GetValueKind2() != CellKind4.Blank)
                        throw new RecordException(ErrorCode.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    // After a removal, offset-- makes the loop read the cell that slid into this
                    // slot.
                    block.akcp(offset--);
                }
            }
        }
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                cell.MoveColumn(column, count, this.Sheet.agpp(), true);
            }
        }
    }

    /// <summary>
    /// Inserts count cells into range and pushes existing ones down or right; any align other than
    /// ShiftDown or ShiftRight throws NotSupported. Merged cells are compacted and the cursor reset
    /// first.
    /// </summary>
    internal void WriteRange(CellRange4 range, int count, Align align, WorkbookContext context, bool update)
    {
        this.CompactCells();
        this.ResetCursor();
        CellCollection5 cells = this.Sheet.Cells();
        if (align == Align.ShiftDown)
        {
            // Rows are visited from the last key down to 0 one integer at a time, so each target
            // row at row+count is written before that row's own cells are handled.
            for (int row = this.LastIndex; row >= 0; --row)
            {
                CellInfo4 block = this.FindOrInsertBlock(row, true, false);
                // Rows above the range only have their cells adjusted by MoveColumnWithin.
                if (row < range.aedv)
                {
                    if (block == null)
                        continue;
                    for (int offset = 0; offset < block.akck(); ++offset)
                    {
                        CellValue8 cell = block.akco(offset);
                        cell.MoveColumnWithin(range, count, context, true);
                    }
                    continue;
                }
                CellInfo4 target = this.FindOrInsertBlock(row + count, false, true);
                // With no source block, if the target exists and akcx holds, columns aedx up to
                // but not including aedy get status 15 and uah.
                if (block == null)
                {
                    if (target == null || !target.akcx())
                        continue;
                    for (int column = range.aedx; column < range.aedy; ++column)
                    {
                        CellValue8 cell = target.akcn(column, false, true);
                        cell.SetStatus(15);
                        cell.uah();
                    }
                    continue;
                }
                // When block.akcn(target) holds, cells within the range's columns are moved into
                // target through uaf and passed as one run to akco(first, count); cells outside
                // only get MoveColumnWithin.
                if (block.akcn(target))
                {
                    int first = -1;
                    int last = -1;
                    for (int offset = 0; offset < block.akck(); ++offset)
                    {
                        CellValue8 cell = block.akco(offset);
                        if (cell.Column() < range.aedx || cell.Column() > range.aedy)
                        {
                            cell.MoveColumnWithin(range, count, context, true);
                            continue;
                        }
                        if (first == -1)
                            first = offset;
                        last = offset;
                        cell.MoveColumnWithin(range, count, context, true);
                        CellValue8 moved = target.akcn(cell.Column());
                        moved.uaf(cell);
                    }
                    if (first != -1)
                        block.akco(first, last - first + 1);
                    continue;
                }
                // Otherwise every column of the range is written in target, copying an existing
                // cell or setting akcw or 15 as status, and then block.akcn(aedx, aedy) runs
                // before the remaining cells are adjusted.
                for (int column = range.aedx; column <= range.aedy; ++column)
                {
                    CellValue8 cell = block.akct(column);
                    CellValue8 moved = target.akcn(column);
                    if (cell != null)
                    {
                        cell.MoveColumnWithin(range, count, context, true);
                        moved.uaf(cell);
                    }
                    else
                    {
                        moved.SetStatus(block.akcx() ? block.akcw() : 15);
                    }
                }
                block.akcn(range.aedx, range.aedy);
                for (int offset = 0; offset < block.akck(); ++offset)
                {
                    CellValue8 cell = block.akco(offset);
                    cell.MoveColumnWithin(range, count, context, true);
                }
            }
            return;
        }
        if (align != Align.ShiftRight)
            throw new RecordException(ErrorCode.NotSupported, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        // ShiftRight: each column entry at or right of aedx is compared with the entries count
        // columns to its left and right so column statuses follow the shift.
        for (int position = 0; position < cells.Count; ++position)
        {
            BlockInfo info = cells.arcw(position);
            if (info.xuz() < range.aedx)
                continue;
            // Looks in positions position-count..position-1, floored at 0, for column xuz-count;
            // entries ascend by column, so a column count lower sits at most count positions
            // earlier, and a miss fills that column in range with status 15.
            if (info.xvj() && range.aedx + count <= info.xuz())
            {
                int column = info.xuz() - count;
                int found = cells.arcs(column, position - count < 0 ? 0 : position - count, position - 1);
                if (found == -1)
                    this.ApplyColumnStatus(range, (BlockInfo)null, column);
            }
            // Entries whose shifted column would pass 255 are not carried over.
            if (info.xuz() + count > 255)
                continue;
            int index = cells.arcs(info.xuz() + count, position + 1, position + count >= cells.Count ? cells.Count - 1 : position + count);
            BlockInfo next = null;
            if (index != -1)
                next = cells.arcw(index);
            // When the entry count columns to the right fails xve against this one, this entry's
            // status is applied over range in its own column.
            if (!info.xve(next))
                this.ApplyColumnStatus(range, info, info.xuz());
        }
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                // Cells with ubk whose ucb area starts at or after aedx and lies within range's
                // rows have that area moved right by count; columns 4..6 become 6..8 with count 2.
                if (!cell.ubk())
                    continue;
                CellRange4 area = cell.ucb().aeeg();
                if (range.aedv > area.aedv || range.aedw < area.aedw || range.aedx > area.aedx)
                    continue;
                area.aedx += count;
                area.aedy += count;
                cell.ucb().aeeg(area);
            }
        }
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                // Finally every cell gets ExtendColumn with range and count.
                cell.ExtendColumn(range, count, context, true);
            }
        }
    }

    /// <summary>
    /// Removes the rectangle and closes the gap leftward or upward, or clears it, returning the
    /// width or height shifted; Clear and any other align return 0. Formula cells go through
    /// ReplaceBytes first.
    /// </summary>
    internal int FillRange(int firstRow, int firstColumn, int lastRow, int lastColumn, Align align, WorkbookContext context, bool update)
    {
        this.ResetCursor();
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                CellValue8 cell = block.akco(offset);
                if (cell.GetValueKind2() == CellKind4.Formula)
                    cell.ReplaceBytes();
            }
        }
        int count = 0;
        CellRange4 range = default(CellRange4);
        range.aedv = firstRow;
        range.aedx = firstColumn;
        range.aedw = lastRow;
        range.aedy = lastColumn;
        switch (align)
        {
            case Align.ShiftLeft:
            {
                // count is the width, so columns 3..5 give 3.
                count = lastColumn - firstColumn + 1;
                CellCollection5 cells = this.Sheet.Cells();
                // Column entries are scanned from the end, and ascending order lets the scan stop
                // at the first one left of firstColumn.
                for (int position = cells.Count - 1; position >= 0; --position)
                {
                    BlockInfo info = cells.arcw(position);
                    if (info.xuz() < firstColumn)
                        break;
                    if (!info.xvj())
                        continue;
                    // A column right of the range moves left by count; when no entry exists for
                    // its landing column, or that entry fails xve against this one, this entry's
                    // status is applied in its own column.
                    if (info.xuz() > lastColumn)
                    {
                        int found = cells.arcs(info.xuz() - count, 0, position);
                        if (found == -1)
                        {
                            this.ApplyColumnStatus(range, info, info.xuz());
                        }
                        else
                        {
                            BlockInfo previous = cells.arcw(found);
                            if (!info.xve(previous))
                                this.ApplyColumnStatus(range, info, info.xuz());
                        }
                    }
                    // The column count to the right, capped at 16383, is then looked for in
                    // positions position..end; a miss, or an entry failing xvj, gets status 15
                    // there.
                    int end = position + count < cells.Count ? position + count : cells.Count - 1;
                    int column = info.xuz() + count;
                    if (column > 16383)
                        continue;
                    int index = cells.arcs(column, position, end);
                    if (index == -1)
                    {
                        this.ApplyColumnStatus(range, (BlockInfo)null, column);
                    }
                    else
                    {
                        BlockInfo next = cells.arcw(index);
                        if (!next.xvj())
                            this.ApplyColumnStatus(range, (BlockInfo)null, column);
                    }
                }
                for (int index = 0; index < this.Count; ++index)
                {
                    CellInfo4 block = this.GetBlock(index);
                    int first = -1;
                    int last = -1;
                    for (int offset = 0; offset < block.akck(); ++offset)
                    {
                        CellValue8 cell = block.akco(offset);
                        // Cells for which TryMoveLeft returns true bound the run passed to
                        // akco(first, count).
                        if (!cell.TryMoveLeft(range, count, this.Sheet.agpp(), true))
                            continue;
                        if (first == -1)
                            first = offset;
                        last = offset;
                    }
                    if (first != -1)
                        block.akco(first, last - first + 1);
                }
                return count;
            }
            // Delegates to the sheet; count is still 0 here, so Clear returns 0.
            case Align.Clear:
                this.Sheet.RemoveCells(firstRow, firstColumn, lastRow, lastColumn);
                return count;
            case Align.ShiftUp:
            {
                // count is the height, so rows 4..6 give 3.
                count = lastRow - firstRow + 1;
                // Blocks are scanned from the end down to the first key at or below firstRow, and
                // blocks for which akcx fails are skipped.
                for (int index = this.Count - 1; index >= 0; --index)
                {
                    CellInfo4 block = this.GetBlock(index);
                    if (block.akce <= firstRow)
                        break;
                    if (!block.akcx())
                        continue;
                    // A block below the range moves up by count; SearchBlockIndex over 0..index
                    // looks for the landing row, and a miss or a failed akcn comparison applies
                    // this block's status across the range's columns in its own row.
                    if (block.akce > lastRow)
                    {
                        int previousIndex = this.SearchBlockIndex(block.akce - count, 0, index);
                        if (previousIndex == -1)
                        {
                            this.ApplyRowStatus(range, block, block.akce);
                        }
                        else
                        {
                            CellInfo4 previous = this.GetBlock(previousIndex);
                            if (!block.akcn(previous))
                                this.ApplyRowStatus(range, block, block.akce);
                        }
                    }
                    // The row count below, looked for in positions index..index+count capped at
                    // the list end, gets status 15 when missing or when its block fails akcx.
                    int end = index + count < this.Count ? index + count : this.Count - 1;
                    int row = block.akce + count;
                    int nextIndex = this.SearchBlockIndex(row, index, end);
                    if (nextIndex == -1)
                    {
                        this.ApplyRowStatus(range, (CellInfo4)null, row);
                    }
                    else
                    {
                        CellInfo4 next = this.GetBlock(nextIndex);
                        if (!next.akcx())
                            this.ApplyRowStatus(range, (CellInfo4)null, row);
                    }
                }
                for (int index = 0; index < this.Count; ++index)
                {
                    CellInfo4 block = this.GetBlock(index);
                    // blockCount detects an insert by FindOrInsertBlock; the target row is lower,
                    // so the new block lands before this one and ++index keeps the loop on it.
                    // With keys 3 and 8, rows 4..6 and count 3, row 8 moves to 5, inserted at 1,
                    // pushing key 8 to 2.
                    int blockCount = this.Count;
                    CellInfo4 target = null;
                    int first = -1;
                    int last = -1;
                    for (int offset = 0; offset < block.akck(); ++offset)
                    {
                        CellValue8 cell = block.akco(offset);
                        // A result of 1 sends the cell to row akce-count, copying status and
                        // DataSource into the target cell; results 1 and 2 both extend the run
                        // passed to akco.
                        int result = cell.MoveWithinRange(range, count, this.Sheet.agpp(), true);
                        if (result == 1)
                        {
                            if (first == -1)
                                first = offset;
                            last = offset;
                            if (target == null)
                            {
                                target = this.FindOrInsertBlock(block.akce - count, false, true);
                                if (blockCount != this.Count)
                                    ++index;
                            }
                            CellValue8 moved = target.akcn(cell.Column(), false, true);
                            moved.SetStatus(cell.GetStatus());
                            moved.DataSource = cell.DataSource;
                        }
                        else if (result == 2)
                        {
                            if (first == -1)
                                first = offset;
                            last = offset;
                        }
                    }
                    if (first != -1)
                        block.akco(first, last - first + 1);
                }
                return count;
            }
            default:
                return count;
        }
    }

    /// <summary>
    /// For each column of range, finds or creates the cell at row with copyStatus on, and only if
    /// its status is still -1 fills it from block's akcw when akcx holds, or with 15 when no block
    /// was given.
    /// </summary>
    private void ApplyRowStatus(CellRange4 range, CellInfo4 block, int row)
    {
        for (int column = range.aedx; column <= range.aedy; ++column)
        {
            CellValue8 cell = this.FindOrCreateCell(row, column, false, true, true);
            if (cell.GetStatus() != -1)
                continue;
            if (block != null)
            {
                if (block.akcx())
                    cell.SetStatus(block.akcw());
            }
            else
            {
                cell.SetStatus(15);
            }
        }
    }

    /// <summary>
    /// Column counterpart of ApplyRowStatus: walks range's rows in one column, fills only statuses
    /// still at -1, and takes xva when the entry's xvj holds or 15 when no entry was given.
    /// </summary>
    private void ApplyColumnStatus(CellRange4 range, BlockInfo info, int column)
    {
        for (int row = range.aedv; row <= range.aedw; ++row)
        {
            CellValue8 cell = this.FindOrCreateCell(row, column, false, true, true);
            if (cell.GetStatus() != -1)
                continue;
            if (info != null)
            {
                if (info.xvj())
                    cell.SetStatus(info.xva());
            }
            else
            {
                cell.SetStatus(15);
            }
        }
    }

    /// <summary>
    /// Re-reads values for formula cells whose bytes pass HasTrailingMarker: a cell without ucb
    /// reads its own value, a ucb with aeeh updates every existing cell in its area, and otherwise
    /// only cells in the area whose formula resolves through mcq to this cell's row and column are
    /// updated.
    /// </summary>
    internal void LoadRecords(ArrayList records)
    {
        SheetContext3 context = this.Sheet.agqu();
        CellValue8 cell = null;
        for (int index = 0; index < this.Count; ++index)
        {
            CellInfo4 block = this.GetBlock(index);
            for (int offset = 0; offset < block.akck(); ++offset)
            {
                cell = block.akco(offset);
                if (!cell.HasFormula())
                    continue;
                if (cell.ucb() == null)
                {
                    byte[] data = cell.GetRawBytes();
                    if (MessageRouter.HasTrailingMarker(data, -1, -1, context))
                        cell.SetStatus(cell.ReadValue());
                    continue;
                }
                BlobBuffer buffer = cell.ucb();
                byte[] bytes = buffer.aeej();
                if (!MessageRouter.HasTrailingMarker(bytes, -1, -1, context))
                    continue;
                CellRange4 area = buffer.aeeg();
                if (buffer.aeeh())
                {
                    for (int row = area.aedv; row <= area.aedw; ++row)
                    {
                        for (int column = area.aedx; column <= area.aedy; ++column)
                        {
                            // onlyExisting is true, so walking the area creates no cells.
                            cell = this.FindOrCreateCell(row, column, true, false, false);
                            if (cell != null)
                                cell.SetStatus(cell.ReadValue());
                        }
                    }
                    continue;
                }
                // Captured before the loop below reuses cell for the area's members.
                int ownerRow = cell.uac();
                int ownerColumn = cell.Column();
                for (int row = area.aedv; row <= area.aedw; ++row)
                {
                    CellInfo4 target = this.FindOrInsertBlock(row, true, false);
                    if (target == null)
                        continue;
                    for (int column = area.aedx; column <= area.aedy; ++column)
                    {
                        cell = target.akct(column);
                        if (cell == null || !cell.HasFormula())
                            continue;
                        bytes = cell.GetRawBytes();
                        // mcq with (byte)1 filters cells before their referenced row and column
                        // are read.
                        if (!context.tds().mcq((byte)1, bytes))
                            continue;
                        int referenceRow;
                        int referenceColumn;
                        context.tds().mcq(bytes, out referenceRow, out referenceColumn);
                        if (referenceRow == ownerRow && referenceColumn == ownerColumn)
                            cell.SetStatus(cell.ReadValue());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Trims the collection: blocks with akce above 65535 are emptied and then dropped, and in the
    /// other blocks cells past column 255 are cut from the end; if no block is at or below 65535,
    /// everything is reset.
    /// </summary>
    internal void TruncateBlocks()
    {
        CellInfo4 block = null;
        CellValue8 cell = null;
        bool kept = false;
        bool found = false;
        this.ResetCursor();
        int removed = 0;
        for (int index = this.Count - 1; index >= 0; --index)
        {
            block = this.GetBlock(index);
            // A key above 65535 adds the block's cells to removed and empties it; the block itself
            // goes later through RemoveRange or ResetAll.
            if (block.akce > 65535)
            {
                removed += block.akck();
                block.akco();
                continue;
            }
            // The first block at or below 65535, scanning backward, drops every block after it at
            // once; keys 10, 70000, 80000 empty the last two and then remove positions 1 and 2.
            if (!kept)
            {
                if (index != this.Count - 1)
                {
                    this.CellCount -= removed;
                    this.InnerList.RemoveRange(index + 1, this.Count - index - 1);
                }
                kept = true;
            }
            found = false;
            // From the block's end, the first cell at or below column 255 marks the cut, and cells
            // after it go through akco(offset+1, n); columns 4, 200, 300, 400 cut at offset 2 with
            // n 2.
            for (int offset = block.akck() - 1; offset >= 0; --offset)
            {
                cell = block.akco(offset);
                if (cell.Column() > 255)
                    continue;
                found = true;
                if (offset != block.akck() - 1)
                {
                    removed += block.akck() - offset - 1;
                    block.akco(offset + 1, block.akck() - offset - 1);
                }
                break;
            }
            // No cell is in column range, so the block is emptied through akco().
            if (!found)
            {
                removed += block.akck();
                block.akco();
            }
        }
        if (!kept)
            this.ResetAll();
    }

    /// <summary>
    /// akce of the last block holding a non-blank cell, or -1 when there is none.
    /// </summary>
    internal int LastBlockStart
    {
        get
        {
            for (int index = this.Count - 1; index >= 0; --index)
            {
                CellInfo4 block = this.GetBlock(index);
                ArrayList cells = block.akcl();
                for (int offset = cells.Count - 1; offset >= 0; --offset)
                {
                    CellValue8 cell = (CellValue8)cells[offset];
                    if (cell.GetValueKind2() != CellKind4.Blank)
                        return block.akce;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// akce of the first block holding a non-blank cell, or -1; the order cells are checked in
    /// within a block does not change the result.
    /// </summary>
    internal int FirstBlockStart
    {
        get
        {
            for (int index = 0; index < this.Count; ++index)
            {
                CellInfo4 block = this.GetBlock(index);
                ArrayList cells = block.akcl();
                for (int offset = cells.Count - 1; offset >= 0; --offset)
                {
                    CellValue8 cell = (CellValue8)cells[offset];
                    if (cell.GetValueKind2() != CellKind4.Blank)
                        return block.akce;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// akce of the last block for which akcm holds, else defaultRow.
    /// </summary>
    internal int FindLastAtOrBefore(int defaultRow)
    {
        for (int index = this.Count - 1; index >= 0; --index)
        {
            CellInfo4 block = this.GetBlock(index);
            if (block.akcm())
                return block.akce;
        }
        return defaultRow;
    }

    /// <summary>
    /// Largest column of any non-blank cell, or -1. Each block is scanned from its end and stops at
    /// the first cell left of the current maximum, since columns ascend; with maximum 5 and columns
    /// 2, 4, 7 where 7 is blank, 7 is skipped and 4 ends the scan.
    /// </summary>
    internal int MaxColumn
    {
        get
        {
            int column = -1;
            for (int index = 0; index < this.Count; ++index)
            {
                CellInfo4 block = this.GetBlock(index);
                ArrayList cells = block.akcl();
                for (int offset = cells.Count - 1; offset >= 0; --offset)
                {
                    CellValue8 cell = (CellValue8)cells[offset];
                    if (cell.Column() < column)
                        break;
                    if (cell.GetValueKind2() == CellKind4.Blank)
                        continue;
                    column = cell.Column();
                    break;
                }
            }
            return column;
        }
    }

    /// <summary>
    /// Smallest column of any non-blank cell, or -1 when none exists; scanning from the start,
    /// blank cells are skipped until one passes the current minimum, and the first non-blank cell
    /// decides the block.
    /// </summary>
    internal int MinColumn
    {
        get
        {
            int column = int.MaxValue;
            for (int index = 0; index < this.Count; ++index)
            {
                CellInfo4 block = this.GetBlock(index);
                ArrayList cells = block.akcl();
                for (int offset = 0; offset < cells.Count; ++offset)
                {
                    CellValue8 cell = (CellValue8)cells[offset];
                    if (cell.GetValueKind2() == CellKind4.Blank)
                    {
                        if (cell.Column() > column)
                            break;
                        continue;
                    }
                    if (cell.Column() < column)
                        column = cell.Column();
                    break;
                }
            }
            if (column == int.MaxValue)
                return -1;
            return column;
        }
    }
}

#endregion
