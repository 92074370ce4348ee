/*
 * Keeps a sheet's cells as an ordered list of CellBlock objects, one per ahmr value, with
 * CellCount tracking how many cells the blocks hold in total. Row lookups binary-search that list
 * (TryLocateBlock, FindOrCreateBlock, SearchBlockIndex, BinarySearchBlock), and TryLocateBlock
 * also uses the cached cursor to narrow its window. The three Cursor fields remember the last cell
 * reached by flat position, so PeekCell and AdvanceCursor can step from there instead of
 * rescanning with FindCellAt; any change to blocks or cells has to shift those fields or call
 * ResetCursor. The insert, delete, copy and shift operations renumber blocks, move or drop cells
 * and let each cell adjust itself through its own methods, while the trailing properties scan for
 * the outermost non-blank cells.
 */
using System;
using System.Collections;

/// <summary>
/// Every search here assumes InnerList holds only CellBlock objects in strictly ascending ahmr
/// order; AddNewBlock and AppendBlock append without checking, so their callers must add rows above
/// the current last one.
/// </summary>
internal class BlockCollection : CollectionBase
{
    /// <summary>
    /// Supplies the values new CellBlock objects are built with (aeck() and aedy()) and the column
    /// table aedz() consulted for cell formats.
    /// </summary>
    internal Measurer Sheet;
    /// <summary>
    /// Total cells over all blocks; the cursor methods treat 0 to CellCount - 1 as flat positions
    /// that number cells block by block in list order.
    /// </summary>
    internal int CellCount;
    /// <summary>
    /// Flat position of the cached cell, or -1 when no cursor is held; FindCellAt, AdvanceCursor
    /// and PeekCell set it to the position asked for.
    /// </summary>
    internal int CursorBlock = -1;
    /// <summary>
    /// Index in InnerList of the block holding the cached cell; only meaningful while
    /// IsCursorInRange is true.
    /// </summary>
    internal int CursorIndex = -1;
    /// <summary>
    /// Offset of the cached cell inside that block's cells.
    /// </summary>
    internal int CursorOffset = -1;

#region 内部构造

    /// <summary>
    /// Only the sheet is kept; capacity presizes the underlying list, and the collection starts
    /// with no cells and a cleared cursor.
    /// </summary>
    internal BlockCollection(Measurer sheet, double height, int capacity) : base(capacity)
    {
        Sheet = sheet;
    }

#endregion 内部构造

#region 内部实例方法

    /// <summary>
    /// Passes value, truncated toward zero to a ushort (12.9 becomes 12), and flag to every block
    /// through its ahmz and ahmw overloads; the cursor and CellCount are left as they are.
    /// </summary>
    internal void ApplyFormatToBlocks(double value, bool flag)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            CellBlock block = GetBlock(i);
            block.ahmz((ushort)value);
            block.ahmw(flag);
        }
    }

    /// <summary>
    /// Plain cast of the stored item; an index outside the list raises ArrayList's
    /// ArgumentOutOfRangeException.
    /// </summary>
    public CellBlock GetBlock(int index)
    {
        return (CellBlock)InnerList[index];
    }

    /// <summary>
    /// Returns the block for row, inserting a new one at the sorted position when none exists;
    /// negative rows throw ArgumentException. CellCount is not changed here.
    /// </summary>
    public CellBlock GetOrInsertBlock(int row)
    {
        if (row < 0)
            throw new ArgumentException();
        int index = -1;
        if (TryLocateBlock(row, out index))
            return (CellBlock)InnerList[index];
        CellBlock block = new CellBlock(row, this, (double)Sheet.aeck(), Sheet.aedy());
        InnerList.Insert(index, block);
        // A block inserted at or before the cursor's block pushes that block one slot right, so
        // CursorIndex follows it; the flat position CursorBlock stays as it is.
        if (IsCursorInRange && CursorIndex >= index)
            CursorIndex++;
        return block;
    }

    /// <summary>
    /// Appends without searching and passes capacity where other creators pass Sheet.aedy();
    /// CopyFrom relies on this to rebuild a list that is already in order.
    /// </summary>
    internal CellBlock AddNewBlock(int row, int capacity)
    {
        CellBlock block = new CellBlock(row, this, (double)Sheet.aeck(), capacity);
        InnerList.Add(block);
        return block;
    }

    /// <summary>
    /// Adds an existing block as is, leaving CellCount and the cursor untouched.
    /// </summary>
    internal CellBlock AppendBlock(CellBlock block)
    {
        InnerList.Add(block);
        return block;
    }

    /// <summary>
    /// Passes onlyExisting as true, so this never adds a block: it returns the block already stored
    /// for row, or null.
    /// </summary>
    internal CellBlock AddBlockAt(int row)
    {
        return FindOrCreateBlock(row, true, false);
    }

    internal CellBlock GetBlockAt(int index)
    {
        return GetBlock(index);
    }

    /// <summary>
    /// Returns the block for row, or null when onlyExisting is true and none exists; otherwise
    /// creates one and inserts it where ascending order is kept. The last block is checked first,
    /// so rows handed in ascending order are appended after a single comparison.
    /// </summary>
    internal CellBlock FindOrCreateBlock(int row, bool onlyExisting, bool adjustCursor)
    {
        CellBlock created = null;
        if (Count == 0)
        {
            if (onlyExisting)
                return null;
            created = new CellBlock(row, this, (double)Sheet.aeck(), Sheet.aedy());
            InnerList.Add(created);
            return created;
        }
        int low = 0;
        int high = Count - 1;
        int middle = 0;
        CellBlock block = (CellBlock)InnerList[high];
        if (block.ahmr == row)
            return block;
        if (block.ahmr < row)
        {
            if (onlyExisting)
                return null;
            created = new CellBlock(row, this, (double)Sheet.aeck(), Sheet.aedy());
            InnerList.Add(created);
            return created;
        }
        // Binary search; when it ends without a match, block and middle still refer to the last
        // probed entry.
        while (low <= high)
        {
            middle = (low + high) / 2;
            block = (CellBlock)InnerList[middle];
            if (block.ahmr == row)
                return block;
            if (block.ahmr >= row)
                high = middle - 1;
            else
                low = middle + 1;
        }
        if (onlyExisting)
            return null;
        created = new CellBlock(row, this, (double)Sheet.aeck(), Sheet.aedy());
        // The new block goes after the last probed block if that block's row is smaller, else in
        // its place. With rows 2, 5, 9 and row 3, the last probe is row 2 at index 0, so the new
        // block lands at index 1; with row 6 the last probe is row 9 at index 2 and the block
        // lands at index 2.
        if (block.ahmr < row)
            middle++;
        InnerList.Insert(middle, created);
        // Cursor shifts happen only when requested and only on this insert path; the empty-list
        // and append paths cannot land at or before the cursor's block.
        if (adjustCursor && IsCursorInRange && CursorIndex >= middle)
            CursorIndex++;
        return created;
    }

    /// <summary>
    /// Exact-match lookup over the whole list; returns -1 both when the list is empty and when no
    /// block has that row, never an insertion point.
    /// </summary>
    internal int FindBlockIndex(int row)
    {
        if (Count == 0)
            return -1;
        return SearchBlockIndex(row, 0, Count - 1);
    }

    /// <summary>
    /// Exact-match lookup limited to indexes low through high inclusive, both of which must be
    /// valid; rows below the block at low or above the block at high give -1 before any halving.
    /// </summary>
    internal int SearchBlockIndex(int row, int low, int high)
    {
        if (Count == 0)
            return -1;
        CellBlock block = (CellBlock)InnerList[low];
        if (block.ahmr == row)
            return low;
        if (block.ahmr > row)
            return -1;
        block = (CellBlock)InnerList[high];
        if (block.ahmr == row)
            return high;
        if (block.ahmr < row)
            return -1;
        while (low <= high)
        {
            int middle = (low + high) / 2;
            block = (CellBlock)InnerList[middle];
            if (block.ahmr == row)
                return middle;
            if (block.ahmr >= row)
                high = middle - 1;
            else
                low = middle + 1;
        }
        return -1;
    }

    /// <summary>
    /// Returns the index of the block for row, or -(insertion point) - 1 when absent, so ~result
    /// gives where it belongs. Because rows are distinct non-negative integers in ascending order,
    /// the block at index i has a row of at least i, which lets low &gt; row exit at once and
    /// clamps high to row. Example with rows 0, 3, 7, 10 and row 5: both ends miss, the inner
    /// search probes index 1 (3) then index 2 (7), and the result is -3, insertion point 2.
    /// </summary>
    internal int BinarySearchBlock(int row, int low, int high)
    {
        if (low > row || Count == 0)
            return -low - 1;
        int value = ((CellBlock)InnerList[low]).ahmr;
        if (value == row)
            return low;
        if (value > row)
            return -low - 1;
        if (high > row)
            high = row;
        if (low == high)
            return -high - 2;
        value = ((CellBlock)InnerList[high]).ahmr;
        if (value == row)
            return high;
        if (value < row)
            return -high - 2;
        // Both ends have been ruled out, so only the entries between them remain.
        low++;
        high--;
        if (high < low)
            return -low - 1;
        int middle = -1;
        while (low <= high)
        {
            middle = (low + high) / 2;
            value = ((CellBlock)InnerList[middle]).ahmr;
            if (value == row)
                return middle;
            if (value <= row)
                low = middle + 1;
            else
                high = middle - 1;
        }
        // Moves middle to the first entry greater than row when the last probe was smaller.
        if (middle < low)
            middle++;
        return -middle - 1;
    }

    /// <summary>
    /// The three fields are set or cleared together, so testing CursorBlock alone is enough.
    /// </summary>
    internal void ResetCursor()
    {
        if (CursorBlock == -1)
            return;
        CursorBlock = CursorIndex = CursorOffset = -1;
    }

    /// <summary>
    /// Finds the cell at a flat position by a linear pass from the first block and leaves the
    /// cursor on it; returns null when there are no cells or position is CellCount or more, and
    /// callers check for negative positions. Example: blocks holding 3, 0 and 2 cells with position
    /// 4 subtract 3 at the first block, skip the empty one and stop at the third with offset 1.
    /// </summary>
    internal CellRecord2 FindCellAt(int position)
    {
        if (CellCount == 0 || position >= CellCount)
            return null;
        CursorBlock = position;
        // The last position is found by walking back from the last block to the first non-empty
        // one instead of counting from the front.
        if (position == CellCount - 1)
        {
            for (CursorIndex = InnerList.Count - 1; CursorIndex >= 0; CursorIndex--)
            {
                CellBlock last = (CellBlock)InnerList[CursorIndex];
                int size = last.ahmw();
                if (size != 0)
                {
                    CursorOffset = size - 1;
                    return last.ahne(CursorOffset);
                }
            }
        }
        for (int i = 0; i < InnerList.Count; i++)
        {
            CellBlock block = (CellBlock)InnerList[i];
            int count = block.ahmw();
            if (count == 0)
                continue;
            if (position < count)
            {
                CursorIndex = i;
                CursorOffset = position;
                return block.ahne(CursorOffset);
            }
            position -= count;
        }
        return null;
    }

    /// <summary>
    /// A cursor left at or beyond CellCount after removals counts as absent, which sends lookups
    /// back to FindCellAt.
    /// </summary>
    internal bool IsCursorInRange
    {
        get
        {
            if (CursorBlock != -1)
                return CursorBlock < CellCount;
            return false;
        }
    }

    /// <summary>
    /// Removes the cells whose sed() lies in firstColumn through lastColumn from every block whose
    /// row lies in firstRow through lastRow, then drops the matching entries from
    /// Sheet.aecp().jwb().
    /// </summary>
    internal void ShiftBlocks(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        Sheet.aecp().jva().adau();
        for (int i = 0; i < InnerList.Count; i++)
        {
            CellBlock block = (CellBlock)InnerList[i];
            // Blocks are in row order, so the first block past lastRow ends the pass.
            if (block.ahmr > lastRow)
                break;
            if (block.ahmr < firstRow)
                continue;
            // Removing cells at or before the cursor's block would leave the cached offsets
            // pointing at other cells.
            if (CursorIndex >= i)
                ResetCursor();
            int start = -1;
            int end = -1;
            // Cells inside a block are in ascending sed() order, so the matching cells form one
            // run from start to end that a single ahna call removes.
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                if (cell.sed() > lastColumn)
                    break;
                if (cell.sed() < firstColumn)
                    continue;
                if (start == -1)
                    start = j;
                end = j;
            }
            if (start != -1)
                block.ahna(start, end - start + 1);
        }
        RowList entries = Sheet.aecp().jwb();
        if (entries.Count == 0)
            return;
        // Removes each entry whose owm() and owp() fall within the row bounds and whose own() and
        // owr() fall within the column bounds; k advances only when an entry stays, because
        // RemoveAt shifts the later entries down.
        int k = 0;
        while (k < entries.Count)
        {
            CellEntry2 entry = entries.rov(k);
            if (entry.owm() >= firstRow && entry.owp() <= lastRow && entry.own() >= firstColumn && entry.owr() <= lastColumn)
                entries.RemoveAt(k);
            else
                k++;
        }
    }

    /// <summary>
    /// Hides CollectionBase.Clear rather than overriding it, so only calls through a
    /// BlockCollection reference also reset CellCount and the cursor.
    /// </summary>
    public new void Clear()
    {
        Sheet.aedu().rgc().adau();
        InnerList.Clear();
        CellCount = 0;
        CursorBlock = CursorIndex = CursorOffset = -1;
    }

    /// <summary>
    /// Gives a new cell its starting format: when the block's ahnv() is true the block's ahnl() is
    /// used; otherwise the column table aedz() is searched for the cell's sed(). A column with no
    /// entry has sdl assigned from aoin(), and a found entry is applied only when its vol() is
    /// true.
    /// </summary>
    internal void WriteCellRecord(CellRecord2 cell, CellBlock block)
    {
        if (block.ahnv())
        {
            cell.sdt(block.ahnl());
            return;
        }
        IndexTable columns = Sheet.aedz();
        int column = cell.sed();
        int index = columns.aoiu(column);
        if (index == -1)
        {
            cell.sdl = columns.aoin(cell.sed());
            return;
        }
        CellValue value = columns.aoip(index);
        if (value.vol())
            cell.sdt(value.voi());
    }

    /// <summary>
    /// Returns the cell at row and column, creating block and cell unless existingOnly is true, in
    /// which case a missing cell gives null. applyFormat runs WriteCellRecord on created cells, and
    /// adjustCursor keeps the cursor on the same cell after an insertion.
    /// </summary>
    internal CellRecord2 GetCell(int row, int column, bool existingOnly, bool applyFormat, bool adjustCursor)
    {
        Measurer sheet = Sheet;
        CellRecord2 cell = null;
        // With no cells there is no valid cursor to keep, so the block is found or added without
        // cursor shifting and CellCount becomes 1.
        if (CellCount == 0)
        {
            if (existingOnly)
                return null;
            CellBlock first = FindOrCreateBlock(row, false, false);
            cell = first.ahnf(column);
            if (applyFormat)
                WriteCellRecord(cell, first);
            CellCount = 1;
            return cell;
        }
        int index = -1;
        CellBlock block = null;
        // An existing block does its own lookup or creation in its ahmz overload, which is handed
        // this collection and the block index; the cursor flag is passed only while a cursor is
        // set.
        if (TryLocateBlock(row, out index))
        {
            block = (CellBlock)InnerList[index];
            cell = block.ahmz(this, column, existingOnly, applyFormat, adjustCursor && CursorBlock >= 0, index);
            return cell;
        }
        if (existingOnly)
            return null;
        block = new CellBlock(row, this, (double)Sheet.aeck(), sheet.aedy());
        InnerList.Insert(index, block);
        cell = block.ahnf(column);
        CellCount++;
        if (applyFormat)
            WriteCellRecord(cell, block);
        // The new cell sits before the cursor's cell in flat order, so both the position and the
        // block index move up by one. Example: a cursor at position 5 in block 3 becomes position
        // 6 in block 4 when a one-cell block is inserted at index 2.
        if (adjustCursor && IsCursorInRange && index <= CursorIndex)
        {
            CursorBlock++;
            CursorIndex++;
        }
        return cell;
    }

    /// <summary>
    /// Removes the single cell at row and column, if present, and then moves the cursor so that it
    /// still names a cell at the matching place in flat order.
    /// </summary>
    internal void DeleteRange(int row, int column)
    {
        int index = -1;
        if (!TryLocateBlock(row, out index))
            return;
        CellBlock block = GetBlock(index);
        int offset = block.ahnd(column);
        if (offset == -1)
            return;
        block.ahnb(offset);
        if (!IsCursorInRange)
        {
            ResetCursor();
            return;
        }
        // The removed cell was in an earlier block, so the cached cell keeps its block and offset
        // and only its flat position drops by one.
        if (CursorIndex > index)
        {
            CursorBlock--;
            return;
        }
        // A removal in a later block leaves the cursor unchanged.
        if (CursorIndex != index)
            return;
        // A cell before the cursor in the same block was removed, so offset and position both drop
        // by one.
        if (CursorOffset > offset)
        {
            CursorOffset--;
            CursorBlock--;
            return;
        }
        // Returns when the cursor was before the removed cell, or on it with later cells
        // remaining, which now fill its offset and position; only the case where the removed cell
        // was the block's last goes on.
        if (CursorOffset != offset || block.ahmw() != offset)
            return;
        // The block still has cells, so the cursor steps back to its new last cell.
        if (block.ahmw() != 0)
        {
            CursorOffset--;
            CursorBlock--;
            return;
        }
        // The block is now empty; the next non-empty block's first cell takes over the same flat
        // position, so CursorBlock is left alone.
        for (index++; index < Count; index++)
        {
            block = GetBlock(index);
            if (block.ahmw() != 0)
            {
                CursorIndex = index;
                CursorOffset = 0;
                return;
            }
        }
        ResetCursor();
    }

    /// <summary>
    /// Removes the cell at a flat position: PeekCell places the cursor on it, the cell is taken out
    /// of its block's ahmx() list and CellCount drops by one. Afterwards the cursor names the cell
    /// that now holds that position, or the new last cell when the removed one was last. Positions
    /// outside 0 to CellCount - 1 do nothing.
    /// </summary>
    internal void MoveCursor(int position)
    {
        CellRecord2 cell = PeekCell(position);
        if (cell == null)
            return;
        cell.sec();
        cell.sed();
        CellBlock block = (CellBlock)InnerList[CursorIndex];
        block.ahmx().RemoveAt(CursorOffset);
        CellCount--;
        if (CellCount == 0)
        {
            CursorOffset = -1;
            CursorIndex = -1;
            CursorBlock = -1;
            return;
        }
        // Cells after the removed one shifted down, so the cursor already names the next cell.
        if (CursorOffset < block.ahmw())
            return;
        // The removed cell was the last one overall; the walk back starts at the current block,
        // whose list may still hold earlier cells.
        if (CursorBlock == CellCount)
        {
            CursorBlock--;
            for (; CursorIndex >= 0; CursorIndex--)
            {
                block = (CellBlock)InnerList[CursorIndex];
                if (block.ahmx().Count != 0)
                {
                    CursorOffset = block.ahmx().Count - 1;
                    return;
                }
            }
            return;
        }
        // Otherwise the next cell is the first one of a following non-empty block.
        for (CursorIndex++; CursorIndex < Count; CursorIndex++)
        {
            block = (CellBlock)InnerList[CursorIndex];
            if (block.ahmw() != 0)
            {
                CursorOffset = 0;
                return;
            }
        }
    }

    /// <summary>
    /// Subtracts the block's cells from CellCount; loops that call this while counting up pass i--
    /// so the next block, now at i, is not skipped.
    /// </summary>
    public void RemoveBlockAt(int index)
    {
        CellBlock block = (CellBlock)InnerList[index];
        InnerList.RemoveAt(index);
        ResetCursor();
        CellCount -= block.ahmw();
    }

    /// <summary>
    /// Moves the cursor to a flat position using the same walk as PeekCell without reading the
    /// cell; returns false only for positions outside 0 to CellCount - 1. Without a valid cursor,
    /// or for position 0, it falls back to FindCellAt.
    /// </summary>
    internal bool AdvanceCursor(int position)
    {
        if (position < 0 || position >= CellCount)
            return false;
        if (!IsCursorInRange || position == 0)
        {
            FindCellAt(position);
            return true;
        }
        int delta = position - CursorBlock;
        if (delta == 0)
            return true;
        if (delta >= 0)
        {
            CursorBlock = position;
            CellBlock block = (CellBlock)InnerList[CursorIndex];
            // remaining is how many cells follow the cursor inside its block.
            int remaining = block.ahmw() - CursorOffset - 1;
            if (remaining >= delta)
            {
                CursorOffset += delta;
                return true;
            }
            // delta now counts cells needed beyond the current block, one-based, hence offset
            // delta - 1 in the block where it runs out. Example: cursor at position 10 on offset 1
            // of a 4-cell block, target 14: remaining is 2, delta becomes 2, and the next 5-cell
            // block gives offset 1.
            delta -= remaining;
            CursorIndex++;
            while (CursorIndex < InnerList.Count)
            {
                block = (CellBlock)InnerList[CursorIndex];
                if (block.ahmw() != 0)
                {
                    if (delta <= block.ahmw())
                    {
                        CursorOffset = delta - 1;
                        return true;
                    }
                    delta -= block.ahmw();
                }
                CursorIndex++;
            }
            return true;
        }
        CursorBlock = position;
        CellBlock current = (CellBlock)InnerList[CursorIndex];
        if (CursorOffset + delta >= 0)
        {
            CursorOffset += delta;
            return true;
        }
        // delta becomes minus the number of cells still to go before the current block's first
        // cell; adding each earlier block's size until it turns positive locates the cell.
        // Example: position 10 at offset 1, target 6: delta -4 becomes -2, and a preceding 3-cell
        // block brings it to 1, so offset 0.
        delta += CursorOffset + 1;
        CursorIndex--;
        while (CursorIndex >= 0)
        {
            current = (CellBlock)InnerList[CursorIndex];
            delta += current.ahmw();
            if (delta > 0)
            {
                CursorOffset = delta - 1;
                return true;
            }
            CursorIndex--;
        }
        return true;
    }

    /// <summary>
    /// Returns the cell at a flat position and leaves the cursor on it, stepping forward or
    /// backward from the cursor when one is valid; null for positions outside 0 to CellCount - 1 or
    /// if the walk runs off the list.
    /// </summary>
    internal CellRecord2 PeekCell(int position)
    {
        if (position < 0 || position >= CellCount)
            return null;
        if (!IsCursorInRange || position == 0)
            return FindCellAt(position);
        int delta = position - CursorBlock;
        // Repeated reads of the same position cost one list access.
        if (delta == 0)
            return ((CellBlock)InnerList[CursorIndex]).ahne(CursorOffset);
        if (delta >= 0)
        {
            CursorBlock = position;
            CellBlock block = (CellBlock)InnerList[CursorIndex];
            int remaining = block.ahmw() - CursorOffset - 1;
            if (remaining >= delta)
            {
                CursorOffset += delta;
                return block.ahne(CursorOffset);
            }
            delta -= remaining;
            CursorIndex++;
            while (CursorIndex < InnerList.Count)
            {
                block = (CellBlock)InnerList[CursorIndex];
                if (block.ahmw() != 0)
                {
                    if (delta <= block.ahmw())
                    {
                        CursorOffset = delta - 1;
                        return block.ahne(CursorOffset);
                    }
                    delta -= block.ahmw();
                }
                CursorIndex++;
            }
            return null;
        }
        CursorBlock = position;
        CellBlock current = (CellBlock)InnerList[CursorIndex];
        if (CursorOffset + delta >= 0)
        {
            CursorOffset += delta;
            return current.ahne(CursorOffset);
        }
        delta += CursorOffset + 1;
        CursorIndex--;
        while (CursorIndex >= 0)
        {
            current = (CellBlock)InnerList[CursorIndex];
            delta += current.ahmw();
            if (delta > 0)
            {
                CursorOffset = delta - 1;
                return current.ahne(CursorOffset);
            }
            CursorIndex--;
        }
        return null;
    }

    /// <summary>
    /// On success blockIndex is the block and cellIndex the cell's offset in it; when the row has
    /// no block, blockIndex holds the insertion point from TryLocateBlock and cellIndex stays -1.
    /// </summary>
    internal bool TryFindRange(int row, int column, out int blockIndex, out int cellIndex)
    {
        blockIndex = cellIndex = -1;
        if (!TryLocateBlock(row, out blockIndex))
            return false;
        int index = blockIndex;
        cellIndex = ((CellBlock)InnerList[index]).ahnd(column);
        return cellIndex != -1;
    }

    /// <summary>
    /// Row of the last block, or 0 when empty, so an empty collection reads the same as one whose
    /// last block is row 0.
    /// </summary>
    internal int LastBlockStart
    {
        get
        {
            if (Count == 0)
                return 0;
            return ((CellBlock)InnerList[InnerList.Count - 1]).ahmr;
        }
    }

    /// <summary>
    /// Returns the index of the lowest block whose row is in firstRow through lastRow, or -1; the
    /// pass stops at the first block past lastRow.
    /// </summary>
    internal int FindLastIndexInRange(int firstRow, int lastRow)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            CellBlock block = (CellBlock)InnerList[i];
            if (block.ahmr > lastRow)
                return -1;
            if (block.ahmr >= firstRow)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Returns true with the block's index, or false with the index where a block for row would be
    /// inserted to keep the order (0 for an empty list, Count past the last row).
    /// </summary>
    internal bool TryLocateBlock(int row, out int index)
    {
        if (InnerList.Count == 0)
        {
            index = 0;
            return false;
        }
        int middle = 0;
        int low = 0;
        int high = InnerList.Count - 1;
        CellBlock block = (CellBlock)InnerList[high];
        if (block.ahmr == row)
        {
            index = high;
            return true;
        }
        if (block.ahmr < row)
        {
            index = high + 1;
            return false;
        }
        // A valid cursor narrows the search to one side of its block; CursorIndex must therefore
        // match the current list, which is why inserts shift it and larger edits reset it.
        if (IsCursorInRange)
        {
            block = (CellBlock)InnerList[CursorIndex];
            if (block.ahmr == row)
            {
                index = CursorIndex;
                return true;
            }
            if (block.ahmr <= row)
                low = CursorIndex;
            else
                high = CursorIndex;
        }
        while (low <= high)
        {
            middle = (low + high) / 2;
            int difference = row - ((CellBlock)InnerList[middle]).ahmr;
            if (difference == 0)
            {
                index = middle;
                return true;
            }
            if (difference >= 0)
                low = middle + 1;
            else
                high = middle - 1;
        }
        // After a miss, middle is the last probe: the row belongs there if it is not above that
        // block's row, else just after. Example: rows 2, 5, 9 and row 7 end with middle 2 and row
        // 9, so the index is 2.
        if (row <= ((CellBlock)InnerList[middle]).ahmr)
            index = middle;
        else
            index = middle + 1;
        return false;
    }

    /// <summary>
    /// Replaces blocks start through end with the blocks of the other collection, or, when start is
    /// -1, inserts them where the first one's row belongs, which needs a non-empty collection whose
    /// rows fit in that gap. CellCount drops by removedCells, which the caller must match to the
    /// replaced blocks, and grows by the cells in the added blocks.
    /// </summary>
    internal void ReplaceBlocks(int start, int end, int removedCells, BlockCollection blocks)
    {
        if (start != -1)
        {
            InnerList.RemoveRange(start, end - start + 1);
            InnerList.InsertRange(start, blocks.InnerList);
        }
        else
        {
            int row = blocks.GetBlock(0).ahmr;
            TryLocateBlock(row, out start);
            InnerList.InsertRange(start, blocks.InnerList);
        }
        CellCount -= removedCells;
        for (int i = 0; i < blocks.Count; i++)
            CellCount += blocks.GetBlock(i).ahmw();
    }

    /// <summary>
    /// Inserts count rows at row in passes: checks, then renumbering, then copying from the row
    /// above as source asks. The checks run before any block is renumbered and throw
    /// SpreadsheetException with ErrorCode.OutOfRange.
    /// </summary>
    internal void FillRangeSource(int row, int count, RangeSource source)
    {
        ResetCursor();
        Hashtable checkedRanges = new Hashtable();
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                // A cell with sfp() true goes through sgl; one with sfq() true has kke read a row
                // and column from its sdp() bytes, and the cell there is checked once, keyed by
                // column in the high 32 bits and row in the low bits, so column 3, row 7 gives
                // 0x0000000300000007.
                if (cell.sfp())
                {
                    cell.sgl();
                }
                else if (cell.sfq())
                {
                    int formulaRow;
                    int formulaColumn;
                    Sheet.aedu().rhh().kke(cell.sdp(), out formulaRow, out formulaColumn);
                    long key = (long)formulaColumn << 32 | formulaRow;
                    if (checkedRanges[key] == null)
                    {
                        CellRecord2 owner = Sheet.aedd(formulaRow, formulaColumn);
                        CellRange2 area = owner.sft().abqr();
                        // The area's FirstColumn and LastColumn are compared with row here; the
                        // insertion is refused when row falls after the area's FirstColumn but not
                        // past its LastColumn.
                        if (row > area.FirstColumn && row <= area.LastColumn)
                            throw new SpreadsheetException(ErrorCode.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
                        checkedRanges.Add(key, true);
                    }
                }
                if (cell.sej() == CellKind3.Blank)
                    continue;
                // A block whose row would pass 1048575 throws when it holds a non-blank cell; a
                // block with only blank cells is dropped instead.
                if (block.ahmr + count > 1048575)
                    throw new SpreadsheetException(ErrorCode.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            }
            if (block.ahmr + count > 1048575)
                RemoveBlockAt(i--);
        }
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            // Only blocks at or after the insertion row are given a new row, while every cell is
            // handed the insertion through sdq.
            if (block.ahmr >= row)
                block.ahmz(block.ahmr + count);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                cell.sdq(row, count, Sheet.aecp(), true);
            }
        }
        // With source.llf set and a block at row - 1, each inserted row gets a block that takes
        // ahna from that block.
        if (source.llf && Count != 0 && row > 0)
        {
            CellBlock previous = FindOrCreateBlock(row - 1, true, false);
            if (previous != null)
            {
                for (int k = 0; k < count; k++)
                {
                    CellBlock inserted = FindOrCreateBlock(row + k, false, false);
                    inserted.ahna(previous);
                }
            }
        }
        if (source.llg)
            CopyRowStyles(row, count);
    }

    /// <summary>
    /// Same insertion as FillRangeSource, with flags choosing the extras: IsHidden sends sfp()
    /// cells through sgl, IsBold copies the row above's ahno() into new blocks when the computed
    /// value differs from jvc().aeck(), and IsLocked copies cell styles. Rows passing 1048575 throw
    /// if they hold non-blank cells and are dropped otherwise.
    /// </summary>
    internal void InsertRows(int row, int count, CellFlags flags)
    {
        ResetCursor();
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                if (flags.IsHidden && cell.sfp())
                    cell.sgl();
                if (cell.sej() == CellKind3.Blank)
                    continue;
                if (block.ahmr + count > 1048575)
                    throw new SpreadsheetException(ErrorCode.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            }
            if (block.ahmr + count > 1048575)
                RemoveBlockAt(i--);
        }
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            if (block.ahmr >= row)
                block.ahmz(block.ahmr + count);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                cell.sdq(row, count, Sheet.aecp(), true);
            }
        }
        if (Count != 0)
        {
            // Example: Indent 20 with rid() returning 96 gives 20 * 72 / 96 = 15.
            double height = flags.Indent * 72d / Sheet.aecp().juz().rid();
            if (row > 0 && flags.IsBold && height != Sheet.aecp().jvc().aeck())
            {
                CellBlock previous = FindOrCreateBlock(row - 1, true, false);
                if (previous != null)
                {
                    for (int k = 0; k < count; k++)
                    {
                        CellBlock inserted = FindOrCreateBlock(row + k, false, false);
                        inserted.ahmz(previous.ahno());
                    }
                }
            }
        }
        if (flags.IsLocked)
            CopyRowStyles(row, count);
    }

    /// <summary>
    /// Passes each sfd() value of the cells at row - 1 to sdt on the same column, got through
    /// ahmw(column), in each of the count new rows, creating missing blocks; nothing happens for
    /// row 0 or when row - 1 has no cells. Hashtable.Add throws on a repeated key, so that row must
    /// have one cell per column. The cursor is not shifted, since both callers reset it first.
    /// </summary>
    private void CopyRowStyles(int row, int count)
    {
        if (row <= 0)
            return;
        Hashtable styles = new Hashtable();
        CellBlock source = FindOrCreateBlock(row - 1, true, false);
        if (source != null)
        {
            for (int i = 0; i < source.ahmw(); i++)
            {
                CellRecord2 cell = source.ahne(i);
                styles.Add(cell.sed(), cell.sfd());
            }
        }
        if (styles.Count == 0)
            return;
        for (int i = 0; i < count; i++)
        {
            CellBlock target = FindOrCreateBlock(row + i, false, false);
            foreach (int column in styles.Keys)
                target.ahmw(column).sdt((int)styles[column]);
        }
    }

    /// <summary>
    /// Drops cells in column through column + count - 1 and passes the deletion to every other cell
    /// through sdt; j-- re-reads the slot that the next cell moved into.
    /// </summary>
    internal void DeleteColumns(int column, int count)
    {
        ResetCursor();
        UpdateFlaggedCells();
        int lastColumn = column + count - 1;
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                if (cell.sed() >= column && cell.sed() <= lastColumn)
                    block.ahnb(j--);
                else
                    cell.sdt(column, -count, Sheet.aecp(), true);
            }
        }
    }

    /// <summary>
    /// Deletes rows row through row + count - 1: every formula cell first goes through sgl, blocks
    /// inside the range are collected, later blocks get ahmr - count, and surviving cells are told
    /// of the deletion through sdq.
    /// </summary>
    internal void DeleteRows(int row, int count)
    {
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                if (cell.sej() == CellKind3.Formula)
                    cell.sgl();
            }
        }
        int first = -1;
        int last = -1;
        int removed = 0;
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            // Rows are in ascending order, so the blocks inside the range are contiguous and one
            // RemoveRange after the loop removes them all.
            if (block.ahmr >= row)
            {
                if (block.ahmr < row + count)
                {
                    if (first == -1)
                        first = i;
                    last = i;
                    removed += GetBlock(i).ahmw();
                    continue;
                }
                block.ahmz(block.ahmr - count);
            }
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                cell.sdq(row, -count, Sheet.aecp(), true);
            }
        }
        // The cursor is only reset when blocks were actually removed, and CellCount loses their
        // cells.
        if (first != -1)
        {
            ResetCursor();
            CellCount -= removed;
            InnerList.RemoveRange(first, last - first + 1);
        }
    }

    /// <summary>
    /// Runs sgl on every cell whose sfp() is true, in block and cell order.
    /// </summary>
    internal void UpdateFlaggedCells()
    {
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                if (cell.sfp())
                    cell.sgl();
            }
        }
    }

    /// <summary>
    /// Rebuilds this collection as a copy of source: each block is appended with its cell capacity,
    /// takes block-level state from ahmz with mapping, and gets a new cell per source cell filled
    /// through sdt. CellCount is then set to source's total, so this collection should be empty
    /// beforehand.
    /// </summary>
    internal void CopyFrom(BlockCollection source, CellMapping mapping)
    {
        for (int i = 0; i < source.Count; i++)
        {
            CellBlock original = source.GetBlock(i);
            CellBlock copy = AddNewBlock(original.ahmr, original.ahmx().Count);
            copy.ahmz(original, mapping);
            for (int j = 0; j < original.ahmw(); j++)
            {
                CellRecord2 cell = original.ahne(j);
                CellRecord2 target = copy.ahnf(cell.sed());
                target.sdt(cell, mapping);
            }
        }
        CellCount = source.CellCount;
    }

    /// <summary>
    /// Copies count rows from sourceRow to targetRow block by block; a source row without a block
    /// sends the target row's block, if any, through ahnd(false) and ahnc().
    /// </summary>
    internal void CopyRows(BlockCollection source, int sourceRow, int targetRow, int count)
    {
        ResetCursor();
        Measurer sourceSheet = source.Sheet;
        // Between different collections, each source column entry whose vol() is true and which
        // vod() reports as different from the target sheet's entry for that column leads to aecj
        // on the source sheet for every copied row.
        if (source != this)
        {
            for (int i = 0; i < sourceSheet.aedz().Count; i++)
            {
                CellValue column = sourceSheet.aedz().aoip(i);
                if (!column.vol())
                    continue;
                CellValue existing = Sheet.aedz().aoiq(column.vob());
                if (column.vod(existing))
                    continue;
                for (int j = 0; j < count; j++)
                    sourceSheet.aecj(sourceRow + j, column.vob(), false);
            }
        }
        // When the target starts after sourceRow but inside the source rows, copying from the
        // first row would overwrite rows before they are read, so rows are copied from last to
        // first. Example: sourceRow 5, count 3, targetRow 6 copies 7 to 8, 6 to 7, then 5 to 6.
        bool backwards = source == this && sourceRow < targetRow && sourceRow + count > targetRow;
        if (backwards)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                int index = source.FindBlockIndex(sourceRow + i);
                if (index == -1)
                {
                    index = FindBlockIndex(targetRow + i);
                    if (index != -1)
                    {
                        CellBlock stale = GetBlock(index);
                        stale.ahnd(false);
                        stale.ahnc();
                    }
                    continue;
                }
                CellBlock from = source.GetBlock(index);
                CellBlock to = FindOrCreateBlock(i + targetRow, false, true);
                to.ahna(from);
                for (int j = 0; j < from.ahmw(); j++)
                {
                    CellRecord2 cell = from.ahne(j);
                    CellRecord2 copy = to.ahmz(cell.sed(), false, true);
                    copy.sdu(cell);
                }
            }
            return;
        }
        for (int i = 0; i < count; i++)
        {
            int index = source.FindBlockIndex(sourceRow + i);
            if (index == -1)
            {
                index = FindBlockIndex(targetRow + i);
                if (index != -1)
                {
                    CellBlock stale = GetBlock(index);
                    stale.ahnd(false);
                    stale.ahnc();
                }
                continue;
            }
            CellBlock from = source.GetBlock(index);
            CellBlock to = FindOrCreateBlock(i + targetRow, false, true);
            to.ahna(from);
            for (int j = 0; j < from.ahmw(); j++)
            {
                CellRecord2 cell = from.ahne(j);
                CellRecord2 copy = to.ahmz(cell.sed(), false, true);
                copy.sdu(cell);
            }
        }
    }

    /// <summary>
    /// First removes every cell in targetColumn through targetColumn + count - 1, then copies
    /// source columns from sourceColumn into those columns, creating target cells through GetCell
    /// with the cell's sec() as row. Cells within a block are in column order, so each scan stops
    /// past the column range.
    /// </summary>
    internal void CopyColumns(BlockCollection source, int sourceColumn, int targetColumn, int count)
    {
        CellBlock block = null;
        ResetCursor();
        for (int i = 0; i < Count; i++)
        {
            block = GetBlock(i);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = (CellRecord2)block.ahmx()[j];
                if (cell.sed() < targetColumn)
                    continue;
                if (cell.sed() >= targetColumn + count)
                    break;
                block.ahnb(j--);
            }
        }
        for (int i = 0; i < source.Count; i++)
        {
            block = source.GetBlock(i);
            // A source block whose ahnv() is true fills every target column: a present cell is
            // copied with see, and a missing one gets ahnu() when the two sheets' aedu() objects
            // differ, else ahnl().
            if (block.ahnv())
            {
                for (int k = 0; k < count; k++)
                {
                    CellRecord2 original = block.ahnj(sourceColumn + k);
                    if (original != null)
                    {
                        CellRecord2 copy = GetCell(original.sec(), targetColumn + k, false, false, true);
                        copy.see(original);
                    }
                    else if (block.ahnv())
                    {
                        CellRecord2 copy = GetCell(block.ahmr, targetColumn + k, false, false, true);
                        if ((object)Sheet.aedu() != (object)source.Sheet.aedu())
                            copy.sdt(block.ahnu());
                        else
                            copy.sdt(block.ahnl());
                    }
                }
                continue;
            }
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = (CellRecord2)block.ahmx()[j];
                if (cell.sed() < sourceColumn)
                    continue;
                if (cell.sed() >= sourceColumn + count)
                    break;
                CellRecord2 copy = GetCell(cell.sec(), targetColumn + cell.sed() - sourceColumn, false, false, true);
                copy.see(cell);
            }
        }
    }

    /// <summary>
    /// Inserts count columns at column: the first pass sends sef() cells through sgl and handles
    /// cells pushed past 16383, throwing ErrorCode.OutOfRange for non-blank ones and dropping blank
    /// ones; the second pass hands the insertion to every remaining cell through sdt.
    /// </summary>
    internal void InsertColumns(int column, int count)
    {
        ResetCursor();
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                if (cell.sef())
                    cell.sgl();
                if (cell.sed() + count <= 16383)
                    continue;
                if (cell.sej() != CellKind3.Blank)
                    throw new SpreadsheetException(ErrorCode.OutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                block.ahnb(j--);
            }
        }
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                cell.sdt(column, count, Sheet.aecp(), true);
            }
        }
    }

    /// <summary>
    /// Inserts space in range by shifting cells down or right by shift; any other mode throws
    /// ErrorCode.NotSupported. As in DeleteCellsInRange, FirstRow and LastRow bound the columns and
    /// FirstColumn and LastColumn bound the rows.
    /// </summary>
    internal void InsertCellsInRange(CellRange2 range, int shift, FillMode5 mode, Worksheet2 worksheet, bool updateAll)
    {
        UpdateFlaggedCells();
        int index = -1;
        ResetCursor();
        IndexTable columns = Sheet.aedz();
        FillMode5 fillMode = mode;
        if (fillMode == FillMode5.ShiftDown)
        {
            CellValue[] rangeColumns = new CellValue[range.LastRow - range.FirstRow + 1];
            for (int column = range.FirstRow; column <= range.LastRow; column++)
            {
                index = columns.aoiu(column);
                if (index != -1)
                    rangeColumns[column - range.FirstRow] = columns.aoip(index);
            }
            // Walks every row number from the last block's row down to 0, so each row's cells move
            // out before the row above moves into it.
            for (int row = LastBlockStart; row >= 0; row--)
            {
                CellBlock current = FindOrCreateBlock(row, true, false);
                // Row numbers from the range's first row onward move their in-range cells to row +
                // shift; earlier rows only receive sdu.
                if (row >= range.FirstColumn)
                {
                    int targetRow = row + shift;
                    CellBlock target = FindOrCreateBlock(targetRow, false, true);
                    if (current != null)
                    {
                        int start = -1;
                        int end = -1;
                        // When current.ahmz(target) is true, only present cells move, and since
                        // they are in column order the moved ones form one run removed by ahna;
                        // otherwise every range column is filled in target, from the cell or from
                        // current's ahnl() or 15, and current then gets ahmz with the range's
                        // column bounds.
                        if (current.ahmz(target))
                        {
                            for (int i = 0; i < current.ahmw(); i++)
                            {
                                CellRecord2 cell = current.ahne(i);
                                if (cell.sed() < range.FirstRow || cell.sed() > range.LastRow)
                                {
                                    cell.sdu(range, shift, worksheet, true);
                                    continue;
                                }
                                if (start == -1)
                                    start = i;
                                end = i;
                                cell.sdu(range, shift, worksheet, true);
                                CellRecord2 moved = target.ahmw(cell.sed());
                                moved.sdx(cell);
                            }
                            if (start != -1)
                                current.ahna(start, end - start + 1);
                        }
                        else
                        {
                            for (int column = range.FirstRow; column <= range.LastRow; column++)
                            {
                                CellRecord2 cell = current.ahnj(column);
                                CellRecord2 moved = target.ahmw(column);
                                if (cell != null)
                                {
                                    cell.sdu(range, shift, worksheet, true);
                                    moved.sdx(cell);
                                }
                                else
                                {
                                    moved.sdt(current.ahnv() ? current.ahnl() : 15);
                                }
                            }
                            current.ahmz(range.FirstRow, range.LastRow);
                            for (int i = 0; i < current.ahmw(); i++)
                            {
                                CellRecord2 cell = current.ahne(i);
                                cell.sdu(range, shift, worksheet, true);
                            }
                        }
                    }
                    else if (target != null && target.ahnv())
                    {
                        for (int column = range.FirstRow; column < range.LastRow; column++)
                        {
                            CellRecord2 filler = target.ahmz(column, false, true);
                            filler.sdt(15);
                            filler.sdz();
                        }
                    }
                }
                else if (current != null)
                {
                    for (int i = 0; i < current.ahmw(); i++)
                    {
                        CellRecord2 cell = current.ahne(i);
                        cell.sdu(range, shift, worksheet, true);
                    }
                }
            }
            return;
        }
        // ShiftRight first updates column formats, then moves shared areas, then lets every cell
        // move itself through seb.
        if (fillMode != FillMode5.ShiftRight)
            throw new SpreadsheetException(ErrorCode.NotSupported, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        // Column entries are assumed to be in ascending vob() order with distinct values, so the
        // entry for a column shift places away lies within shift entries; aoim searches only that
        // window. Example: entry i for column 10 with shift 3 can find column 13 only in entries i
        // + 1 through i + 3.
        for (int i = 0; i < columns.Count; i++)
        {
            CellValue column = columns.aoip(i);
            if (column.vob() < range.FirstRow)
                continue;
            if (column.vol() && range.FirstRow + shift <= column.vob())
            {
                int vacated = column.vob() - shift;
                index = columns.aoim(vacated, i - shift < 0 ? 0 : i - shift, i - 1);
                if (index == -1)
                    ApplyColumnStyle(range, null, vacated);
            }
            // Entries that would move past 255 are left out of this formatting pass.
            if (column.vob() + shift > 255)
                continue;
            index = columns.aoim(column.vob() + shift, i + 1, i + shift >= columns.Count ? columns.Count - 1 : i + shift);
            CellValue target = null;
            if (index != -1)
                target = columns.aoip(index);
            if (!column.vod(target))
                ApplyColumnStyle(range, column, column.vob());
        }
        for (index = 0; index < Count; index++)
        {
            CellBlock block = GetBlock(index);
            for (int i = 0; i < block.ahmw(); i++)
            {
                CellRecord2 cell = block.ahne(i);
                if (!cell.sfn())
                    continue;
                // CellRange2 is a value type (DeleteCellsInRange sets fields on
                // default(CellRange2)), so the edited area must be written back with abqq; only
                // areas within the range's row bounds and starting at or after its first column
                // move.
                CellRange2 area = cell.sft().abqr();
                if (range.FirstColumn > area.FirstColumn || range.LastColumn < area.LastColumn || range.FirstRow > area.FirstRow)
                    continue;
                area.FirstRow = area.FirstRow + shift;
                area.LastRow = area.LastRow + shift;
                cell.sft().abqq(area);
            }
        }
        for (index = 0; index < Count; index++)
        {
            CellBlock block = GetBlock(index);
            for (int i = 0; i < block.ahmw(); i++)
            {
                CellRecord2 cell = block.ahne(i);
                cell.seb(range, shift, worksheet, true);
            }
        }
    }

    /// <summary>
    /// Deletes the cells bounded by the four arguments and returns how far cells moved: 0 for
    /// Remove, which hands the work to Sheet.aedp, the column count for ShiftLeft and the row count
    /// for ShiftUp. Any other mode only sends formula cells through sgl and returns 0.
    /// </summary>
    internal int DeleteCellsInRange(int firstRow, int firstColumn, int lastRow, int lastColumn, FillMode5 mode, Worksheet2 worksheet, bool updateAll)
    {
        ResetCursor();
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                if (cell.sej() == CellKind3.Formula)
                    cell.sgl();
            }
        }
        int shift = 0;
        CellRange2 range = default(CellRange2);
        // The row bounds go into FirstColumn and LastColumn and the column bounds into FirstRow
        // and LastRow; ApplyRowStyle and ApplyColumnStyle read the range that way.
        range.FirstColumn = firstRow;
        range.FirstRow = firstColumn;
        range.LastColumn = lastRow;
        range.LastRow = lastColumn;
        FillMode5 fillMode = mode;
        if (fillMode == FillMode5.Remove)
        {
            Sheet.aedp(firstRow, firstColumn, lastRow, lastColumn);
            return shift;
        }
        if (fillMode == FillMode5.ShiftLeft)
        {
            shift = lastColumn - firstColumn + 1;
            IndexTable columns = Sheet.aedz();
            if (columns.Count > 0)
            {
                // Walks column entries from the right, stopping at the first whose vob() is less
                // than firstColumn, so that columns moving left and the columns they vacate get
                // formats through ApplyColumnStyle.
                for (int i = columns.Count - 1; i >= 0; i--)
                {
                    CellValue column = columns.aoip(i);
                    if (column.vob() < firstColumn)
                        break;
                    if (!column.vol())
                        continue;
                    if (column.vob() > lastColumn)
                    {
                        int target = column.vob() - shift;
                        int found = columns.aoim(target, 0, i);
                        if (found == -1)
                        {
                            ApplyColumnStyle(range, column, column.vob());
                        }
                        else
                        {
                            CellValue existing = columns.aoip(found);
                            if (!column.vod(existing))
                                ApplyColumnStyle(range, column, column.vob());
                        }
                    }
                    int last = i + shift < columns.Count ? i + shift : columns.Count - 1;
                    int vacated = column.vob() + shift;
                    // Vacated columns past 16383 are skipped.
                    if (vacated > 16383)
                        continue;
                    int next = columns.aoim(vacated, i, last);
                    if (next != -1)
                    {
                        CellValue following = columns.aoip(next);
                        if (following.vol())
                            continue;
                    }
                    ApplyColumnStyle(range, null, vacated);
                }
            }
            for (int i = 0; i < Count; i++)
            {
                CellBlock block = GetBlock(i);
                int start = -1;
                int end = -1;
                for (int j = 0; j < block.ahmw(); j++)
                {
                    CellRecord2 cell = block.ahne(j);
                    // Cells for which sdt returns true are deleted; everything from the first such
                    // cell to the last in the block goes in one ahna call.
                    if (!cell.sdt(range, shift, Sheet.aecp(), true))
                        continue;
                    if (start == -1)
                        start = j;
                    end = j;
                }
                if (start != -1)
                    block.ahna(start, end - start + 1);
            }
        }
        else if (fillMode == FillMode5.ShiftUp)
        {
            shift = lastRow - firstRow + 1;
            // Walks blocks from the end, stopping at the first with a row of firstRow or less;
            // only blocks whose ahnv() is true take part, and the searches use windows of shift
            // entries because rows are distinct and ascending.
            for (int i = Count - 1; i >= 0; i--)
            {
                CellBlock block = GetBlock(i);
                if (block.ahmr <= firstRow)
                    break;
                if (!block.ahnv())
                    continue;
                if (block.ahmr > lastRow)
                {
                    int sourceIndex = SearchBlockIndex(block.ahmr - shift, 0, i);
                    if (sourceIndex == -1)
                    {
                        ApplyRowStyle(range, block, block.ahmr);
                    }
                    else
                    {
                        CellBlock other = GetBlock(sourceIndex);
                        if (!block.ahmz(other))
                            ApplyRowStyle(range, block, block.ahmr);
                    }
                }
                int last = i + shift < Count ? i + shift : Count - 1;
                int vacated = block.ahmr + shift;
                int targetIndex = SearchBlockIndex(vacated, i, last);
                if (targetIndex != -1)
                {
                    CellBlock target = GetBlock(targetIndex);
                    if (target.ahnv())
                        continue;
                }
                ApplyRowStyle(range, null, vacated);
            }
            for (int i = 0; i < Count; i++)
            {
                CellBlock block = GetBlock(i);
                int countBefore = Count;
                CellBlock target = null;
                int start = -1;
                int end = -1;
                for (int j = 0; j < block.ahmw(); j++)
                {
                    CellRecord2 cell = block.ahne(j);
                    // sdq returning 1 means the cell moves to the row shift places up, 2 that it
                    // is only deleted; either way it joins the run removed from this block.
                    int result = cell.sdq(range, shift, Sheet.aecp(), true);
                    if (result == 1)
                    {
                        if (start == -1)
                            start = j;
                        end = j;
                        if (target == null)
                        {
                            // The target row is lower than this block's row, so a newly created
                            // target block is inserted before it; i++ keeps i on the block being
                            // scanned.
                            target = FindOrCreateBlock(block.ahmr - shift, false, true);
                            if (countBefore != Count)
                                i++;
                        }
                        CellRecord2 moved = target.ahmz(cell.sed(), false, true);
                        moved.sdt(cell.sfe());
                        moved.sdm = cell.sdm;
                    }
                    else if (result == 2)
                    {
                        if (start == -1)
                            start = j;
                        end = j;
                    }
                }
                if (start != -1)
                    block.ahna(start, end - start + 1);
            }
        }
        return shift;
    }

    /// <summary>
    /// Gives each cell of row within the range's columns a format unless its sfe() is other than
    /// -1: the source block's ahnl() when its ahnv() is true, nothing when it is false, and 15 when
    /// there is no source block. Cells are created through GetCell with formatting and cursor
    /// shifting.
    /// </summary>
    private void ApplyRowStyle(CellRange2 range, CellBlock source, int row)
    {
        for (int column = range.FirstRow; column <= range.LastRow; column++)
        {
            CellRecord2 cell = GetCell(row, column, false, true, true);
            if (cell.sfe() != -1)
                continue;
            if (source != null)
            {
                if (source.ahnv())
                    cell.sdt(source.ahnl());
            }
            else
            {
                cell.sdt(15);
            }
        }
    }

    /// <summary>
    /// Column counterpart of ApplyRowStyle: walks the range's rows at one column, using the entry's
    /// voi() when its vol() is true and 15 when there is no entry.
    /// </summary>
    private void ApplyColumnStyle(CellRange2 range, CellValue source, int column)
    {
        for (int row = range.FirstColumn; row <= range.LastColumn; row++)
        {
            CellRecord2 cell = GetCell(row, column, false, true, true);
            if (cell.sfe() != -1)
                continue;
            if (source != null)
            {
                if (source.vol())
                    cell.sdt(source.voi());
            }
            else
            {
                cell.sdt(15);
            }
        }
    }

    /// <summary>
    /// For each cell with sef() true whose formula bytes ByteSearch.amfl accepts for the sheet
    /// collection, calls seb with the cell's sga(). A cell with an sft() area also reaches the
    /// other cells of that area: when abqs() is true every existing cell in the area, otherwise
    /// only those whose formula refers back to this cell's sec() and sed() through kke.
    /// </summary>
    internal void ProcessSharedFormulas(ArrayList list)
    {
        SheetCollection2 sheets = Sheet.aedu();
        for (int i = 0; i < Count; i++)
        {
            CellBlock block = GetBlock(i);
            for (int j = 0; j < block.ahmw(); j++)
            {
                CellRecord2 cell = block.ahne(j);
                if (!cell.sef())
                    continue;
                if (cell.sft() == null)
                {
                    byte[] formula = cell.sdp();
                    if (ByteSearch.amfl(formula, -1, -1, sheets))
                        cell.seb(cell.sga());
                    continue;
                }
                RangeInfo3 info = cell.sft();
                byte[] data = info.abqt();
                if (!ByteSearch.amfl(data, -1, -1, sheets))
                    continue;
                CellRange2 area = info.abqr();
                if (info.abqs())
                {
                    for (int row = area.FirstColumn; row <= area.LastColumn; row++)
                    {
                        for (int column = area.FirstRow; column <= area.LastRow; column++)
                        {
                            // existingOnly is true, so the scan never creates cells in empty parts
                            // of the area.
                            CellRecord2 member = GetCell(row, column, true, false, false);
                            if (member != null)
                                member.seb(member.sga());
                        }
                    }
                    continue;
                }
                int ownerRow = cell.sec();
                int ownerColumn = cell.sed();
                for (int row = area.FirstColumn; row <= area.LastColumn; row++)
                {
                    CellBlock rowBlock = FindOrCreateBlock(row, true, false);
                    if (rowBlock == null)
                        continue;
                    for (int column = area.FirstRow; column <= area.LastRow; column++)
                    {
                        CellRecord2 member = rowBlock.ahnj(column);
                        if (member == null || !member.sef())
                            continue;
                        byte[] memberFormula = member.sdp();
                        if (!sheets.rhh().kke((byte)1, memberFormula))
                            continue;
                        int referencedRow;
                        int referencedColumn;
                        sheets.rhh().kke(memberFormula, out referencedRow, out referencedColumn);
                        if (referencedRow == ownerRow && referencedColumn == ownerColumn)
                            member.seb(member.sga());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cuts the collection down to rows up to 65535 and columns up to 255: blocks above the row
    /// limit go through ahnc and are then removed in one RemoveRange with CellCount reduced, and
    /// each remaining block loses the cells after its last one at or below column 255, or goes
    /// through ahnc when it has none.
    /// </summary>
    internal void TrimToLegacyLimits()
    {
        bool trimmed = false;
        ResetCursor();
        int removed = 0;
        for (int i = Count - 1; i >= 0; i--)
        {
            CellBlock block = GetBlock(i);
            if (block.ahmr > 65535)
            {
                removed += block.ahmw();
                block.ahnc();
                continue;
            }
            // The first block within the row limit met from the end marks where the removable tail
            // starts.
            if (!trimmed)
            {
                if (i != Count - 1)
                {
                    CellCount -= removed;
                    InnerList.RemoveRange(i + 1, Count - i - 1);
                }
                trimmed = true;
            }
            bool hasCells = false;
            for (int j = block.ahmw() - 1; j >= 0; j--)
            {
                CellRecord2 cell = block.ahne(j);
                if (cell.sed() > 255)
                    continue;
                hasCells = true;
                if (j != block.ahmw() - 1)
                {
                    removed += block.ahmw() - j - 1;
                    block.ahna(j + 1, block.ahmw() - j - 1);
                }
                break;
            }
            if (!hasCells)
            {
                removed += block.ahmw();
                block.ahnc();
            }
        }
        // No block was within the row limit, so everything is cleared.
        if (!trimmed)
            Clear();
    }

    /// <summary>
    /// Row of the last block holding a non-blank cell, or -1 when there is none.
    /// </summary>
    internal int CurrentIndex
    {
        get
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                CellBlock block = GetBlock(i);
                ArrayList cells = block.ahmx();
                for (int j = cells.Count - 1; j >= 0; j--)
                {
                    CellRecord2 cell = (CellRecord2)cells[j];
                    if (cell.sej() != CellKind3.Blank)
                        return block.ahmr;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Row of the first block holding a non-blank cell, or -1.
    /// </summary>
    internal int PreviousIndex
    {
        get
        {
            for (int i = 0; i < Count; i++)
            {
                CellBlock block = GetBlock(i);
                ArrayList cells = block.ahmx();
                for (int j = cells.Count - 1; j >= 0; j--)
                {
                    CellRecord2 cell = (CellRecord2)cells[j];
                    if (cell.sej() != CellKind3.Blank)
                        return block.ahmr;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Row of the last block whose ahmy() is true, else defaultRow.
    /// </summary>
    internal int GetLastUsedRow(int defaultRow)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            CellBlock block = GetBlock(i);
            if (block.ahmy())
                return block.ahmr;
        }
        return defaultRow;
    }

    /// <summary>
    /// Largest sed() among non-blank cells, or -1. Each block is read from its last cell back and
    /// stops as soon as a column falls below the best so far, because earlier cells have smaller
    /// columns. Example: with 12 found, a block with columns 2, 5, 10 stops at 10.
    /// </summary>
    internal int ScanIndex
    {
        get
        {
            int maximum = -1;
            for (int i = 0; i < Count; i++)
            {
                CellBlock block = GetBlock(i);
                ArrayList cells = block.ahmx();
                for (int j = cells.Count - 1; j >= 0; j--)
                {
                    CellRecord2 cell = (CellRecord2)cells[j];
                    if (cell.sed() < maximum)
                        break;
                    if (cell.sej() == CellKind3.Blank)
                        continue;
                    maximum = cell.sed();
                    break;
                }
            }
            return maximum;
        }
    }

    /// <summary>
    /// Smallest sed() among non-blank cells, or -1. Each block is read from its first cell and
    /// stops at its first non-blank cell, or at a blank cell already past the best so far.
    /// </summary>
    internal int FirstRowIndex
    {
        get
        {
            int minimum = int.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                CellBlock block = GetBlock(i);
                ArrayList cells = block.ahmx();
                for (int j = 0; j < cells.Count; j++)
                {
                    CellRecord2 cell = (CellRecord2)cells[j];
                    if (cell.sej() == CellKind3.Blank)
                    {
                        if (cell.sed() > minimum)
                            break;
                        continue;
                    }
                    if (cell.sed() < minimum)
                        minimum = cell.sed();
                    break;
                }
            }
            if (minimum != int.MaxValue)
                return minimum;
            return -1;
        }
    }

#endregion 内部实例方法
}
