/*
 * Stores a sheet's cells as sprᴠ row blocks in CollectionBase's InnerList, ordered by each block's
 * qpr value, and provides lookup, insertion and structural edits: inserting, deleting, moving,
 * copying and clearing rows, columns and ranges. The binary searches in TryFindBlock,
 * FindOrInsertBlock, SearchBlockIndex and SearchCellIndex, and the early breaks in many loops, are
 * correct only while qpr values rise strictly along the list. For that reason new blocks are
 * inserted at the index a search returns, or appended in rising order. A running cellCount and a
 * cursor (currentRow as a flat position across all cells in block order, blockIndex and
 * cellOffset) let GetCellAt and MoveCursor step between positions without rescanning from the
 * start. Any code that inserts or removes blocks or cells must either shift those cursor fields or
 * call ResetCursor, which is why most structural edits begin with ResetCursor.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MellaRio;
internal class RowBlockCollection : System.Collections.CollectionBase
{
    /// <summary>
    /// Supplies the constructor arguments for every block created here (ouy(), ᜢ()) and the column
    /// data read by CopyCellValue and the range methods; blocks are also given this collection.
    /// </summary>
    internal Workbook3 workbook;

    /// <summary>
    /// Running total the code keeps in step with the blocks' ᜂ() values: it is raised or lowered on
    /// insert, remove and splice. SeekCell, GetCellAt and MoveCursor treat 0..cellCount-1 as the
    /// valid flat positions.
    /// </summary>
    internal int cellCount;

    /// <summary>
    /// Flat position of the cursor cell counted across all blocks in list order, e.g. 3 for the
    /// second cell of a block that follows a block of two. -1 means there is no cursor.
    /// </summary>
    internal int currentRow = -1;

    /// <summary>
    /// InnerList index of the block that holds the cursor cell; it is trusted only while
    /// HasMoreCells returns true.
    /// </summary>
    internal int blockIndex = -1;

    /// <summary>
    /// Index of the cursor cell inside the block at blockIndex.
    /// </summary>
    internal int cellOffset = -1;

    /// <summary>
    /// Only the capacity reaches CollectionBase; the book is stored so that later block creation
    /// can read its values.
    /// </summary>
    internal RowBlockCollection(Workbook3 book, double defaultHeight, int capacity) : base(capacity)
    {
        this.workbook = book;
    }

    /// <summary>
    /// Visits blocks in list order and passes each one the height converted to ushort, which drops
    /// the fraction (15.75 becomes 15), and then the flag.
    /// </summary>
    internal void ApplyRowHeight(double height, bool flag)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            sprᴠ block = GetBlock(i);
            block.ᜀ((ushort)height);
            block.ᜂ(flag);
        }
    }

    /// <summary>
    /// The cast and ArrayList indexer mean an index outside 0..Count-1 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public sprᴠ GetBlock(int index)
    {
        return (sprᴠ)InnerList[index];
    }

    /// <summary>
    /// On a miss, TryFindBlock reports the insertion index that keeps qpr values ascending, so the
    /// new block is placed there. cellCount is left alone.
    /// </summary>
    public sprᴠ GetOrCreateBlock(int row)
    {
        if (row < 0)
        {
            throw new ArgumentException();
        }
        int index;
        if (TryFindBlock(row, out index))
        {
            return (sprᴠ)InnerList[index];
        }
        sprᴠ block = new sprᴠ(row, this, workbook.ouy(), workbook.ᜢ());
        InnerList.Insert(index, block);
        // An insert at or before the cursor block pushes that block one slot right. Example:
        // blocks 2,5,9 with the cursor on 5 (index 1); inserting 3 at index 1 moves 5 to index 2,
        // so blockIndex becomes 2.
        if (HasMoreCells() && blockIndex >= index)
        {
            blockIndex++;
        }
        return block;
    }

    /// <summary>
    /// Appends without searching, so callers must add rows in ascending order (CopyBlocksFrom walks
    /// an already sorted source). The capacity argument takes the place of workbook.ᜢ(). cellCount
    /// is not changed.
    /// </summary>
    internal sprᴠ AddBlock(int row, int capacity)
    {
        sprᴠ block = new sprᴠ(row, this, workbook.ouy(), capacity);
        InnerList.Add(block);

        return block;
    }

    /// <summary>
    /// Same ordering duty as AddBlock; neither cellCount nor the cursor is updated.
    /// </summary>
    internal sprᴠ AppendBlock(sprᴠ block)
    {
        InnerList.Add(block);
        return block;
    }

    /// <summary>
    /// Passes lookupOnly as true, so it returns only an existing block and returns null when the
    /// row has none; it never inserts.
    /// </summary>
    internal sprᴠ GetOrCreateRowBlock(int row)
    {
        return FindOrInsertBlock(row, true, false);
    }

    internal sprᴠ GetBlockAtIndex(int index)
    {
        return GetBlock(index);
    }

    /// <summary>
    /// Returns the block for row, creating it unless lookupOnly is set, in which case a miss yields
    /// null. New blocks never change cellCount, and the cursor is shifted only when adjustCursor is
    /// true.
    /// </summary>
    internal sprᴠ FindOrInsertBlock(int row, bool lookupOnly, bool adjustCursor)
    {
        // An empty list takes the new block as its only entry, so no search is needed.
        if (Count == 0)
        {
            if (lookupOnly)
            {
                return null;
            }
            sprᴠ first = new sprᴠ(row, this, workbook.ouy(), workbook.ᜢ());
            InnerList.Add(first);
            return first;
        }
        int low = 0;
        int high = Count - 1;
        int middle = 0;
        // Checking the last block first makes rows added in rising order cost O(1): an equal row
        // returns it and a larger row simply appends.
        sprᴠ block = (sprᴠ)InnerList[high];
        if (block.qpr == row)
        {
            return block;
        }
        if (block.qpr < row)
        {
            if (lookupOnly)
            {
                return null;
            }
            sprᴠ appended = new sprᴠ(row, this, workbook.ouy(), workbook.ᜢ());
            InnerList.Add(appended);
            return appended;
        }
        // Plain binary search. When it misses, the loop has narrowed to the neighbours of row, and
        // block holds the last probed entry.
        while (low <= high)
        {
            middle = (low + high) / 2;
            block = (sprᴠ)InnerList[middle];
            if (block.qpr == row)
            {
                return block;
            }
            if (block.qpr >= row)
            {
                high = middle - 1;
            }
            else
            {
                low = middle + 1;
            }
        }
        if (lookupOnly)
        {
            return null;
        }
        sprᴠ result = new sprᴠ(row, this, workbook.ouy(), workbook.ᜢ());
        // The last probe decides the slot. Example: rows 2,5,9 searching 6 probes 5 (low becomes
        // 2) and then 9 (high becomes 1); 9 is not below 6, so the new block goes in at index 2,
        // giving 2,5,6,9.
        if (block.qpr < row)
        {
            middle++;
        }
        InnerList.Insert(middle, result);
        // Inserting at or before the cursor block moves it one slot right, which keeps blockIndex
        // on the same block.
        if (adjustCursor && HasMoreCells() && blockIndex >= middle)
        {
            blockIndex++;
        }
        return result;
    }

    /// <summary>
    /// Unlike TryFindBlock, a miss gives -1 with no insertion point.
    /// </summary>
    internal int FindBlockIndex(int row)
    {
        if (0 == Count)
        {
            return -1;
        }
        return SearchBlockIndex(row, 0, Count - 1);
    }

    /// <summary>
    /// Searches only indices low..high, which the caller must keep inside 0..Count-1. If row is
    /// below the qpr at low or above the qpr at high it returns -1 at once, before the loop runs.
    /// </summary>
    internal int SearchBlockIndex(int row, int low, int high)
    {
        if (Count == 0)
        {
            return -1;
        }
        sprᴠ block = (sprᴠ)InnerList[low];
        if (block.qpr == row)
        {
            return low;
        }
        if (block.qpr > row)
        {
            return -1;
        }
        block = (sprᴠ)InnerList[high];
        if (block.qpr == row)
        {
            return high;
        }
        if (block.qpr < row)
        {
            return -1;
        }
        while (low <= high)
        {
            int middle = (low + high) / 2;
            block = (sprᴠ)InnerList[middle];
            if (block.qpr == row)
            {
                return middle;
            }
            if (block.qpr < row)
            {
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the index holding row, or -(insertion index)-1 on a miss. Because qpr values are
    /// distinct, non-negative and ascending, the block at index i has qpr at least i, so row can
    /// only sit at an index of row or less. That is why low and high are compared with row itself.
    /// </summary>
    internal int SearchCellIndex(int row, int low, int high)
    {
        // A start index above row cannot hold it, and an empty list has nothing to search; both
        // return the start as the insertion point.
        if (low > row || Count == 0)
        {
            return -low - 1;
        }
        int value = ((sprᴠ)InnerList[low]).qpr;
        if (value == row)
        {
            return low;
        }
        if (value > row)
        {
            return -low - 1;
        }
        // Indices past row cannot hold row, by the same rising-qpr rule, so the range is trimmed.
        if (high > row)
        {
            high = row;
        }
        if (low == high)
        {
            // Here the qpr at low is below row and no index above low is allowed, so the insertion
            // point is high+1, encoded as -(high+1)-1.
            return -high - 2;
        }
        value = ((sprᴠ)InnerList[high]).qpr;
        if (value == row)
        {
            return high;
        }
        if (value < row)
        {
            return -high - 2;
        }
        // Both ends are already known to differ from row, so the loop searches only the interior.
        low++;
        high--;
        if (high < low)
        {
            return -low - 1;
        }
        int middle = -1;
        while (low <= high)
        {
            middle = (low + high) / 2;
            value = ((sprᴠ)InnerList[middle]).qpr;
            if (value == row)
            {
                return middle;
            }
            if (value > row)
            {
                high = middle - 1;
            }
            else
            {
                low = middle + 1;
            }
        }
        // Example: rows 2,5,9 searching 6 from 0..2 checks 2 and 9, then the interior probe at 1
        // finds 5, which is below 6. Middle is raised to 2, and -3 is returned, meaning insert at
        // index 2.
        if (middle < low)
        {
            middle++;
        }
        return -middle - 1;
    }

    /// <summary>
    /// Only currentRow is tested. Any caller that moves currentRow must also keep blockIndex and
    /// cellOffset consistent, or this early return can leave them stale.
    /// </summary>
    internal void ResetCursor()
    {
        if (-1 == this.currentRow)
        {
            return;
        }
        this.currentRow = (this.blockIndex = (this.cellOffset = -1));
    }

    /// <summary>
    /// Places the cursor at flat position by scanning blocks from the front and subtracting each
    /// block's ᜂ() value until the position falls inside one block. Example: ᜂ() values 2,0,3 with
    /// position 3 skip the first block (position becomes 1), pass the zero block and stop at index
    /// 2, offset 1.
    /// </summary>
    internal EvaluationContext SeekCell(int position)
    {
        if (cellCount == 0)
        {
            return null;
        }
        if (position >= cellCount)
        {
            return null;
        }
        currentRow = position;
        // The last position is found faster from the end: the last block with a non-zero ᜂ() value
        // holds it, at its final offset.
        if (position == cellCount - 1)
        {
            for (blockIndex = InnerList.Count - 1; blockIndex >= 0; blockIndex--)
            {
                sprᴠ last = (sprᴠ)InnerList[blockIndex];
                int lastCount = last.ᜂ();
                if (lastCount != 0)
                {
                    cellOffset = lastCount - 1;
                    return last.ᜉ(cellOffset);
                }
            }
        }
        for (int i = 0; i < InnerList.Count; i++)
        {
            sprᴠ block = (sprᴠ)InnerList[i];
            int cellsInRow = block.ᜂ();
            if (cellsInRow == 0)
            {
                continue;
            }
            if (position < cellsInRow)
            {
                blockIndex = i;
                cellOffset = position;
                return block.ᜉ(cellOffset);
            }
            position -= cellsInRow;
        }
        return null;
    }

    /// <summary>
    /// The cursor counts as live only when currentRow is set and still below cellCount. Insert and
    /// delete code adjusts cursor fields only while this holds.
    /// </summary>
    internal bool HasMoreCells()
    {
        return this.currentRow != -1 && this.currentRow < this.cellCount;
    }

    /// <summary>
    /// For every block whose qpr lies in firstRow..lastRow, finds the run of cells whose ᜧ() lies
    /// in firstColumn..lastColumn and passes its start and length to ᜁ. Then, from the list
    /// returned by gwd(), it drops every entry that lies wholly inside the same bounds.
    /// </summary>
    internal void ClearCellRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        workbook.ouz().ᜧ().ᜥ();
        for (int i = 0; i < InnerList.Count; i++)
        {
            sprᴠ block = (sprᴠ)InnerList[i];
            // Blocks are sorted, so the first block past lastRow ends the scan.
            if (block.qpr > lastRow)
            {
                break;
            }
            if (block.qpr < firstRow)
            {
                continue;
            }
            // Changing a block at or before the cursor would leave blockIndex or cellOffset
            // pointing at the wrong cell, so the cursor is dropped.
            if (blockIndex >= i)
            {
                ResetCursor();
            }
            // The break on ᜧ() relies on cells in a block running in ascending column order, so
            // matches form one run. Example: columns 1,3,4,7 with a range of 3..5 give first=1 and
            // last=2, so ᜁ(1, 2) is called.
            int first = -1;
            int last = -1;
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                if (cell.ᜧ() > lastColumn)
                {
                    break;
                }
                if (cell.ᜧ() < firstColumn)
                {
                    continue;
                }
                if (first == -1)
                {
                    first = j;
                }
                last = j;
            }
            if (first != -1)
            {
                block.ᜁ(first, last - first + 1);
            }
        }
        // A range entry is removed only when its iui() and iuj() lie inside firstRow..lastRow and
        // its ᜭ() and ᜇ() lie inside firstColumn..lastColumn.
        RecordList regions = workbook.ouz().gwd();
        for (int k = 0; k < regions.Count; k++)
        {
            sprẇ region = regions.ᜀ(k);
            if (region.iui() >= firstRow && region.iuj() <= lastRow && region.ᜭ() >= firstColumn && region.ᜇ() <= lastColumn)
            {
                regions.RemoveAt(k);
            }
        }
    }

    /// <summary>
    /// This method hides CollectionBase.Clear instead of overriding it. A call made through a
    /// CollectionBase or IList reference reaches the base method, which empties InnerList but
    /// leaves cellCount and the cursor fields as they were.
    /// </summary>
    public new void Clear()
    {
        this.workbook.ᜬ().ᝄ().ᜥ();
        InnerList.Clear();
        this.cellCount = 0;
        this.currentRow = (this.blockIndex = (this.cellOffset = -1));
    }

    /// <summary>
    /// Gives a new cell its value from its row when the block's qqg() is true. Otherwise the value
    /// comes from the workbook's column entry for the cell's ᜧ(), so a row-level value takes
    /// precedence over a column-level one.
    /// </summary>
    internal void CopyCellValue(EvaluationContext cell, sprᴠ block)
    {
        if (block.qqg())
        {
            cell.ᜀ(block.ᜐ());
            return;
        }
        BlockList columns = workbook.ᜰ();
        int column = cell.ᜧ();
        int index = columns.ᜁ(column);
        // With no column entry (index -1), kck is set from columns.ᜂ instead, and no column value
        // is applied.
        if (index == -1)
        {
            cell.kck = columns.ᜂ(cell.ᜧ());
            return;
        }
        CellContext columnInfo = columns.ᜆ(index);
        if (columnInfo.ᜇ())
        {
            cell.ᜀ(columnInfo.ᜋ());
        }
    }

    /// <summary>
    /// Returns the cell at row and column, creating the block and cell unless lookupOnly is set.
    /// applyStyle runs CopyCellValue on cells made here. adjustCursor shifts the cursor when a new
    /// block lands before it.
    /// </summary>
    internal EvaluationContext GetOrCreateCell(int row, int column, bool lookupOnly, bool applyStyle, bool adjustCursor)
    {
        Workbook3 book = workbook;
        EvaluationContext cell = null;
        // cellCount is 0, but blocks may still exist, and FindOrInsertBlock reuses an existing
        // block for row. The count is then set straight to 1.
        if (cellCount == 0)
        {
            if (lookupOnly)
            {
                return null;
            }
            sprᴠ firstBlock = FindOrInsertBlock(row, false, false);
            cell = firstBlock.ᜇ(column);
            if (applyStyle)
            {
                CopyCellValue(cell, firstBlock);
            }
            cellCount = 1;
            return cell;
        }
        int index;
        // For an existing block, the block's ᜀ overload receives this collection and the block
        // index. This method does not change cellCount on that path.
        if (TryFindBlock(row, out index))
        {
            sprᴠ existing = (sprᴠ)InnerList[index];
            bool cursorActive = adjustCursor && currentRow >= 0;
            return existing.ᜀ(this, column, lookupOnly, applyStyle, cursorActive, index);
        }
        if (lookupOnly)
        {
            return null;
        }
        // A miss leaves index at the insertion point from TryFindBlock, which keeps the list
        // ascending.
        sprᴠ block = new sprᴠ(row, this, workbook.ouy(), book.ᜢ());
        InnerList.Insert(index, block);
        cell = block.ᜇ(column);
        cellCount++;
        if (applyStyle)
        {
            CopyCellValue(cell, block);
        }
        // A new cell in a block at or before the cursor block sits earlier in flat order. Both the
        // flat position and the block index therefore grow by one, so the cursor stays on the same
        // cell.
        if (adjustCursor && HasMoreCells() && index <= blockIndex)
        {
            currentRow++;
            blockIndex++;
        }
        return cell;
    }

    /// <summary>
    /// Removes one cell by row and column, then repairs the cursor so that it still names a valid
    /// cell or is reset. Nothing happens when the row or the column is absent.
    /// </summary>
    internal void DeleteCells(int row, int column)
    {
        int index;
        if (!TryFindBlock(row, out index))
        {
            return;
        }
        sprᴠ block = GetBlock(index);
        int cellIndex = block.ᜃ(column);
        if (cellIndex == -1)
        {
            return;
        }
        block.ᜅ(cellIndex);
        if (!HasMoreCells())
        {
            ResetCursor();
            return;
        }
        // A removal in an earlier block leaves the cursor cell in place but one step earlier in
        // flat order.
        if (blockIndex > index)
        {
            currentRow--;
            return;
        }
        if (blockIndex != index)
        {
            return;
        }
        // A removal before the cursor cell in the same block shifts both its offset and its flat
        // position back by one.
        if (cellOffset > cellIndex)
        {
            cellOffset--;
            currentRow--;
            return;
        }
        // Past this point the cursor pointed at the removed cell, and that cell was the last in
        // its block, so cellOffset now points past the end.
        if (cellOffset != cellIndex || block.ᜂ() != cellIndex)
        {
            return;
        }
        // Cells remain in the block, so the cursor steps back to the new last cell, one flat
        // position earlier.
        if (block.ᜂ() != 0)
        {
            cellOffset--;
            currentRow--;
            return;
        }
        // The block is now empty. The cell that followed in flat order is the first cell of the
        // next block whose ᜂ() is non-zero, and it keeps the same flat position, so currentRow
        // stays as it is.
        for (index++; index < Count; index++)
        {
            block = GetBlock(index);
            if (block.ᜂ() != 0)
            {
                blockIndex = index;
                cellOffset = 0;
                return;
            }
        }
        ResetCursor();
    }

    /// <summary>
    /// Uses GetCellAt to move the cursor onto the flat position, then removes that entry from the
    /// cursor block's qpw() list and lowers cellCount.
    /// </summary>
    internal void RemoveCell(int position)
    {
        EvaluationContext cell = this.GetCellAt(position);
        if (cell == null)
        {
            return;
        }
        cell.kcp();
        cell.ᜧ();
        // GetCellAt has just set blockIndex and cellOffset to the located cell, so these index it
        // directly.
        sprᴠ block = (sprᴠ)InnerList[blockIndex];
        block.qpw().RemoveAt(cellOffset);
        cellCount--;
        if (cellCount == 0)
        {
            cellOffset = -1;
            blockIndex = -1;
            currentRow = -1;
            return;
        }
        // If the offset still falls inside the block, the next cell has slid into the removed
        // cell's flat position, so the cursor needs no change.
        if (cellOffset < block.ᜂ())
        {
            return;
        }
        // The removed cell was the last of all cells, so the cursor moves back to the final cell
        // of the nearest block with a non-empty qpw() list, starting with the current block.
        if (currentRow == cellCount)
        {
            currentRow--;
            for (; blockIndex >= 0; blockIndex--)
            {
                block = (sprᴠ)InnerList[blockIndex];
                if (block.qpw().Count != 0)
                {
                    cellOffset = block.qpw().Count - 1;
                    return;
                }
            }
            return;
        }
        // Otherwise the next cell in flat order is the first cell of the next block whose ᜂ() is
        // non-zero, at the same flat position.
        for (blockIndex++; blockIndex < Count; blockIndex++)
        {
            block = (sprᴠ)InnerList[blockIndex];
            if (block.ᜂ() != 0)
            {
                cellOffset = 0;
                return;
            }
        }
    }

    /// <summary>
    /// Removing a block shifts the index of every later block, so the cursor is reset. cellCount
    /// drops by the removed block's ᜂ() value.
    /// </summary>
    public void RemoveBlockAt(int index)
    {
        sprᴠ block = (sprᴠ)InnerList[index];
        InnerList.RemoveAt(index);
        ResetCursor();
        this.cellCount -= block.ᜂ();
    }

    /// <summary>
    /// Moves the cursor to position and returns false only when position is outside 0..cellCount-1.
    /// It walks relative to the current cursor, like GetCellAt, but does not fetch the cell.
    /// </summary>
    internal bool MoveCursor(int position)
    {
        if (position < 0 || position >= cellCount)
        {
            return false;
        }
        // With no live cursor, or a target of 0, a fresh scan from the front is as cheap as a
        // relative walk.
        if (!HasMoreCells() || position == 0)
        {
            SeekCell(position);
            return true;
        }
        int delta = position - currentRow;
        if (delta == 0)
        {
            return true;
        }
        currentRow = position;
        if (delta < 0)
        {
            if (cellOffset + delta >= 0)
            {
                cellOffset += delta;
                return true;
            }
            // Example: the cursor is at offset 1 with flat position 5 and the target is 2, so
            // delta is -3. That overshoots the block, and delta becomes -1 after offsetting. A
            // previous block with a ᜂ() of 4 makes delta 3, giving offset 2, since that block
            // covers positions 0..3.
            delta += cellOffset + 1;
            for (blockIndex--; blockIndex >= 0; blockIndex--)
            {
                sprᴠ previous = (sprᴠ)InnerList[blockIndex];
                delta += previous.ᜂ();
                if (delta > 0)
                {
                    cellOffset = delta - 1;
                    return true;
                }
            }
            return true;
        }
        // Forward example: a block with ᜂ() 3 at offset 1 has 1 cell left. A delta of 4 becomes 3,
        // and a next block with ᜂ() 5 takes offset 2.
        sprᴠ current = (sprᴠ)InnerList[blockIndex];
        int remaining = current.ᜂ() - cellOffset - 1;
        if (remaining >= delta)
        {
            cellOffset += delta;
            return true;
        }
        delta -= remaining;
        for (blockIndex++; blockIndex < InnerList.Count; blockIndex++)
        {
            current = (sprᴠ)InnerList[blockIndex];
            if (current.ᜂ() == 0)
            {
                continue;
            }
            if (delta <= current.ᜂ())
            {
                cellOffset = delta - 1;
                return true;
            }
            delta -= current.ᜂ();
        }
        return true;
    }

    /// <summary>
    /// Returns the cell at flat position, or null when position is out of range. When a cursor
    /// exists, it walks forward or backward from it, crossing blocks and skipping those whose ᜂ()
    /// is zero, and it leaves the cursor on the returned cell.
    /// </summary>
    internal EvaluationContext GetCellAt(int position)
    {
        if (position < 0 || position >= cellCount)
        {
            return null;
        }
        if (!HasMoreCells() || position == 0)
        {
            return SeekCell(position);
        }
        int delta = position - currentRow;
        // The requested position is the cursor itself, so no fields change.
        if (delta == 0)
        {
            return ((sprᴠ)InnerList[blockIndex]).ᜉ(cellOffset);
        }
        currentRow = position;
        if (delta < 0)
        {
            sprᴠ block = (sprᴠ)InnerList[blockIndex];
            if (cellOffset + delta >= 0)
            {
                cellOffset += delta;
                return block.ᜉ(cellOffset);
            }
            delta += cellOffset + 1;
            for (blockIndex--; blockIndex >= 0; blockIndex--)
            {
                block = (sprᴠ)InnerList[blockIndex];
                delta += block.ᜂ();
                if (delta > 0)
                {
                    cellOffset = delta - 1;
                    return block.ᜉ(cellOffset);
                }
            }
            return null;
        }
        sprᴠ current = (sprᴠ)InnerList[blockIndex];
        int remaining = current.ᜂ() - cellOffset - 1;
        if (remaining >= delta)
        {
            cellOffset += delta;
            return current.ᜉ(cellOffset);
        }
        delta -= remaining;
        for (blockIndex++; blockIndex < InnerList.Count; blockIndex++)
        {
            current = (sprᴠ)InnerList[blockIndex];
            if (current.ᜂ() == 0)
            {
                continue;
            }
            if (delta <= current.ᜂ())
            {
                cellOffset = delta - 1;
                return current.ᜉ(cellOffset);
            }
            delta -= current.ᜂ();
        }
        return null;
    }

    /// <summary>
    /// Both outputs start at -1, but TryFindBlock then overwrites index, so on a row miss index
    /// holds the insertion point rather than -1.
    /// </summary>
    internal bool TryFindBlockRange(int row, int column, out int index, out int cellIndex)
    {
        index = (cellIndex = -1);
        if (!this.TryFindBlock(row, out index))
        {
            return false;
        }
        cellIndex = ((sprᴠ)InnerList[index]).ᜃ(column);
        return cellIndex != -1;
    }

    // 当前表中所有行索引中最大的那个，如果没有数据返回0
    internal int LastRowIndex()
    {
        // Because 0 is also the result when the last block's qpr is 0, callers cannot tell an
        // empty list apart from a sheet with only row 0.
        if (Count == 0)
        {
            return 0;
        }
        return ((sprᴠ)InnerList[InnerList.Count - 1]).qpr;
    }

    /// <summary>
    /// Linear scan for the first block whose qpr lies in firstRow..lastRow. Example: rows 2,5,9
    /// with a range of 6..8 reach 9, which is past lastRow, and return -1.
    /// </summary>
    internal int FindFirstBlockIndex(int firstRow, int lastRow)
    {
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            sprᴠ block = (sprᴠ)this.InnerList[i];
            if (block.qpr > lastRow)
            {
                return -1;
            }
            if (block.qpr >= firstRow)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns true with the block's index, or false with the insertion index that keeps qpr values
    /// ascending (0 when the list is empty). Example: rows 2,5,9 searching 6 end with middle at 2,
    /// and since 6 is at most 9, index is 2.
    /// </summary>
    internal bool TryFindBlock(int row, out int index)
    {
        if (this.InnerList.Count == 0)
        {
            index = 0;
            return false;
        }
        int middle = 0;
        int low = 0;
        int high = this.InnerList.Count - 1;
        sprᴠ block = (sprᴠ)this.InnerList[high];
        if (block.qpr == row)
        {
            index = high;
            return true;
        }
        // Any row above the last block is an append, so the insertion point is Count.
        if (block.qpr < row)
        {
            index = high + 1;
            return false;
        }
        // With a live cursor, the cursor block serves as a pivot that halves the range before the
        // loop, which helps callers that touch neighbouring rows in turn.
        if (HasMoreCells())
        {
            block = (sprᴠ)this.InnerList[blockIndex];
            if (block.qpr == row)
            {
                index = blockIndex;
                return true;
            }
            if (block.qpr > row)
            {
                high = blockIndex;
            }
            else
            {
                low = blockIndex;
            }
        }
        while (low <= high)
        {
            middle = (low + high) / 2;
            int difference = row - ((sprᴠ)this.InnerList[middle]).qpr;
            if (difference == 0)
            {
                index = middle;
                return true;
            }
            if (difference >= 0)
            {
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }
        // The last probed slot gives the insertion point: before it when row is not above its qpr,
        // after it otherwise.
        if (row <= ((sprᴠ)this.InnerList[middle]).qpr)
        {
            index = middle;
        }
        else
        {
            index = middle + 1;
        }
        return false;
    }

    /// <summary>
    /// Puts the blocks of rowCells into this list; the same sprᴠ objects then sit in both lists.
    /// The startRow and endRow arguments are used as list indices, not row numbers. cellCount loses
    /// removedCells and gains the ᜂ() value of each inserted block.
    /// </summary>
    internal void SpliceBlocks(int startRow, int endRow, int removedCells, RowBlockCollection rowCells)
    {
        int item;

        // With -1, nothing is replaced. The blocks go in where the first block of rowCells
        // belongs, so rowCells must not be empty and its rows must fit into that gap to keep the
        // list ascending.
        if (startRow == -1)
        {
            int firstRow = rowCells.GetBlock(0).qpr;
            TryFindBlock(firstRow, out startRow);
            InnerList.InsertRange(startRow, rowCells.InnerList);
        }
        else
        {
            InnerList.RemoveRange(startRow, endRow - startRow + 1);
            InnerList.InsertRange(startRow, rowCells.InnerList);
        }

        cellCount -= removedCells;
        for (item = 0; item < rowCells.Count; item++)
        {
            cellCount += rowCells.GetBlock(item).ᜂ();
        }
    }

    /// <summary>
    /// Opens a gap of count rows at row. Blocks at or after row move down by count, every cell is
    /// told of the shift through ᜁ, and options.ᜀ and options.ᜁ then decide what the new rows
    /// receive from the row above.
    /// </summary>
    internal void ApplyStyleRange(int row, int count, sprᬽ options)
    {
        this.ResetCursor();
        // Each formula owner found through kdi() and jvb() is checked once, keyed by its row and
        // column.
        Hashtable checkedFormulas = new Hashtable();
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                if (cell.ᜬ())
                {
                    cell.ᝈ();
                }
                else if (cell.kdi())
                {
                    int formulaRow;
                    int formulaColumn;
                    workbook.ᜬ().jvb().ᜀ(cell.ᜇ(), out formulaRow, out formulaColumn);
                    // The column goes in the high 32 bits and the row in the low 32. Example:
                    // column 3, row 10 gives 12884901898.
                    long key = (long)formulaColumn << 32 | formulaRow;
                    if (checkedFormulas[key] == null)
                    {
                        CellRange range = workbook.ᜌ(formulaRow, formulaColumn).ᜠ().ᜂ();
                        // Throws when the new rows would land strictly after the first row of the
                        // owner's range and at or before its last row.
                        if (row > range.nwh && row <= range.ᜁ)
                        {
                            throw new FormulaException(ErrorCode2.ᜇ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                        }
                        checkedFormulas.Add(key, true);
                    }
                }
                // Only cells whose kcs() is CellKind7.ᜇ may be pushed past the 1048575 limit; any
                // other kind aborts the whole operation.
                if (cell.kcs() != CellKind7.ᜇ && block.qpr + count > 1048575)
                {
                    throw new FormulaException(ErrorCode2.ᜇ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                }
            }
            // Blocks that would pass the limit are dropped. The i-- keeps the next block, which
            // has slid into slot i, from being skipped.
            if (block.qpr + count > 1048575)
            {
                RemoveBlockAt(i--);
            }
        }
        // Adding the same count to every block at or after row keeps the list ascending, so no
        // re-sorting is needed.
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            if (block.qpr >= row)
            {
                block.ᜀ(block.qpr + count);
            }
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                cell.ᜁ(row, count, workbook.ouz(), true);
            }
        }
        // Each new row is created through FindOrInsertBlock, which places it in order, and is
        // handed the block of row - 1 through ᜁ. Nothing happens when row - 1 has no block.
        if (options.ᜀ && Count != 0 && row > 0)
        {
            sprᴠ above = FindOrInsertBlock(row - 1, true, false);
            if (above != null)
            {
                for (int i = 0; i < count; i++)
                {
                    sprᴠ inserted = FindOrInsertBlock(row + i, false, false);
                    inserted.ᜁ(above);
                }
            }
        }
        if (options.ᜁ)
        {
            CopyRowStyles(row, count);
        }
    }

    /// <summary>
    /// Same gap-opening sequence as ApplyStyleRange, except that cells call ᝈ only when flags.ᜁ is
    /// set. Copying from the row above depends on flags.ᜄ and a computed height, and CopyRowStyles
    /// depends on flags.ᜀ.
    /// </summary>
    internal void ApplyColumnStyle(int row, int count, RangeFlags flags)
    {
        this.ResetCursor();
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                if (flags.ᜁ && cell.ᜬ())
                {
                    cell.ᝈ();
                }
                if (cell.kcs() != CellKind7.ᜇ && block.qpr + count > 1048575)
                {
                    throw new FormulaException(ErrorCode2.ᜇ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                }
            }
            if (block.qpr + count > 1048575)
            {
                RemoveBlockAt(i--);
            }
        }
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            if (block.qpr >= row)
            {
                block.ᜀ(block.qpr + count);
            }
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                cell.ᜁ(row, count, workbook.ouz(), true);
            }
        }
        if (Count != 0)
        {
            // Example: a flags.ᜃ of 20 with ᜏ() returning 144 gives 20 * 72 / 144 = 10. The new
            // rows take ᜋ() from the row above only when this differs from gvx().ouy().
            double height = flags.ᜃ * 72d / workbook.ouz().ᜯ().ᜏ();
            if (row > 0 && flags.ᜄ && height != workbook.ouz().gvx().ouy())
            {
                sprᴠ above = FindOrInsertBlock(row - 1, true, false);
                if (above != null)
                {
                    for (int i = 0; i < count; i++)
                    {
                        sprᴠ inserted = FindOrInsertBlock(row + i, false, false);
                        inserted.ᜀ(above.ᜋ());
                    }
                }
            }
        }
        if (flags.ᜀ)
        {
            CopyRowStyles(row, count);
        }
    }

    /// <summary>
    /// Gives each of count rows starting at row, for each column that has a cell in row - 1, the
    /// ᜢ() value of that cell, applied through ᜀ.
    /// </summary>
    private void CopyRowStyles(int row, int count)
    {
        if (row <= 0)
        {
            return;
        }
        // Hashtable.Add throws ArgumentException if two cells in the row above report the same
        // ᜧ(). Enumerating Keys visits the columns in no fixed order.
        Hashtable styles = new Hashtable();
        sprᴠ block = FindOrInsertBlock(row - 1, true, false);
        if (block != null)
        {
            for (int i = 0; i < block.ᜂ(); i++)
            {
                EvaluationContext cell = block.ᜉ(i);
                styles.Add(cell.ᜧ(), cell.ᜢ());
            }
        }
        if (styles.Count == 0)
        {
            return;
        }
        // Rows missing from the list are inserted in order by FindOrInsertBlock.
        for (int i = 0; i < count; i++)
        {
            block = FindOrInsertBlock(row + i, false, false);
            foreach (int column in styles.Keys)
            {
                block.ᜂ(column).ᜀ((int)styles[column]);
            }
        }
    }

    /// <summary>
    /// Deletes columns column..column+count-1. Cells in that span are removed from their blocks,
    /// and every other cell is told of the shift through ᜀ with a negative count.
    /// </summary>
    internal void DeleteColumns(int column, int count)
    {
        ResetCursor();
        CompactBlocks();
        int lastColumn = column + count - 1;
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                if (cell.ᜧ() < column || cell.ᜧ() > lastColumn)
                {
                    cell.ᜀ(column, -count, workbook.ouz(), true);
                }
                else
                {
                    // j-- keeps the cell that slides into slot j from being skipped. Example:
                    // column 4 with count 2 on cells 3,4,5,8 shifts 3 and 8 and removes 4 and 5.
                    block.ᜅ(j--);
                }
            }
        }
    }

    /// <summary>
    /// Deletes rows row..row+count-1. The matching blocks form one contiguous index run, because
    /// the list is sorted, and are removed in a single RemoveRange after the later blocks have
    /// moved up by count.
    /// </summary>
    internal void RemoveRowRange(int row, int count)
    {
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                if (cell.kcs() == CellKind7.ᜄ)
                {
                    cell.ᝈ();
                }
            }
        }
        int first = -1;
        int last = -1;
        int removedCells = 0;
        // Example: row 3 with count 2 over blocks 1,3,4,7 marks indices 1..2 for removal and moves
        // 7 to 5. Removed blocks skip the per-cell shift through continue.
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            if (block.qpr >= row && block.qpr < row + count)
            {
                if (first == -1)
                {
                    first = i;
                }
                last = i;
                removedCells += GetBlock(i).ᜂ();
                continue;
            }
            if (block.qpr >= row + count)
            {
                block.ᜀ(block.qpr - count);
            }
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                cell.ᜁ(row, -count, workbook.ouz(), true);
            }
        }
        // The cursor and cellCount are adjusted only when something was removed.
        if (first != -1)
        {
            ResetCursor();
            cellCount -= removedCells;
            InnerList.RemoveRange(first, last - first + 1);
        }
    }

    /// <summary>
    /// Calls ᝈ on every cell whose ᜬ() is true. Blocks are not removed or reordered, and cellCount
    /// and the cursor stay untouched.
    /// </summary>
    internal void CompactBlocks()
    {
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                if (cell.ᜬ())
                {
                    cell.ᝈ();
                }
            }
        }
    }

    /// <summary>
    /// Appends one block per source block in source order via AddBlock, so this collection should
    /// start empty. It then copies each block and each of its cells with the shared context.
    /// </summary>
    internal void CopyBlocksFrom(RowBlockCollection source, CopyContext context)
    {
        for (int i = 0; i < source.Count; i++)
        {
            sprᴠ sourceBlock = source.GetBlock(i);
            sprᴠ targetBlock = AddBlock(sourceBlock.qpr, sourceBlock.qpw().Count);
            targetBlock.ᜀ(sourceBlock, context);
            for (int j = 0; j < sourceBlock.ᜂ(); j++)
            {
                EvaluationContext sourceCell = sourceBlock.ᜉ(j);
                EvaluationContext targetCell = targetBlock.ᜇ(sourceCell.ᜧ());
                targetCell.ᜀ(sourceCell, context);
            }
        }
        // cellCount is overwritten rather than added to, which is only consistent when this
        // collection held nothing before.
        cellCount = source.cellCount;
    }

    /// <summary>
    /// Copies rows sourceRow..sourceRow+count-1 of source onto rows from targetRow. When a source
    /// row has no block, the existing target row, if any, gets ᜃ(false) and ᜊ().
    /// </summary>
    internal void ShiftBlocks(RowBlockCollection source, int sourceRow, int targetRow, int count)
    {
        ResetCursor();
        Workbook3 sourceBook = source.workbook;
        // For another collection, each source column entry whose ᜇ() is true is compared with the
        // target's entry by ᜀ. For columns where ᜀ returns false, sourceBook.ᜄ runs on every
        // copied row before any cells move.
        if (source != this)
        {
            for (int i = 0; i < sourceBook.ᜰ().Count; i++)
            {
                CellContext column = sourceBook.ᜰ().ᜆ(i);
                if (!column.ᜇ())
                {
                    continue;
                }
                CellContext targetColumn = workbook.ᜰ().ᜄ(column.ᜆ());
                if (column.ᜀ(targetColumn))
                {
                    continue;
                }
                for (int j = 0; j < count; j++)
                {
                    sourceBook.ᜄ(sourceRow + j, column.ᜆ(), false);
                }
            }
        }
        // Copying forward within one collection onto an overlapping later range would overwrite a
        // source row before it is read, so that case copies from the last row back. Example:
        // sourceRow 2, count 3, targetRow 3 copies 4 to 5, then 3 to 4, then 2 to 3.
        bool backwards = source == this && sourceRow < targetRow && sourceRow + count > targetRow;
        if (backwards)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                int index = source.FindBlockIndex(sourceRow + i);
                if (index != -1)
                {
                    sprᴠ sourceBlock = source.GetBlock(index);
                    sprᴠ targetBlock = FindOrInsertBlock(i + targetRow, false, true);
                    targetBlock.ᜁ(sourceBlock);
                    for (int j = 0; j < sourceBlock.ᜂ(); j++)
                    {
                        EvaluationContext sourceCell = sourceBlock.ᜉ(j);
                        EvaluationContext targetCell = targetBlock.ᜀ(sourceCell.ᜧ(), false, true);
                        targetCell.ᜂ(sourceCell);
                    }
                }
                else
                {
                    index = FindBlockIndex(targetRow + i);
                    if (index != -1)
                    {
                        sprᴠ emptied = GetBlock(index);
                        emptied.ᜃ(false);
                        emptied.ᜊ();
                    }
                }
            }
            return;
        }
        // Non-overlapping or backward moves are safe in forward order because each target row is
        // written after its source was read or lies outside the source range.
        for (int i = 0; i < count; i++)
        {
            int index = source.FindBlockIndex(sourceRow + i);
            if (index != -1)
            {
                sprᴠ sourceBlock = source.GetBlock(index);
                sprᴠ targetBlock = FindOrInsertBlock(i + targetRow, false, true);
                targetBlock.ᜁ(sourceBlock);
                for (int j = 0; j < sourceBlock.ᜂ(); j++)
                {
                    EvaluationContext sourceCell = sourceBlock.ᜉ(j);
                    EvaluationContext targetCell = targetBlock.ᜀ(sourceCell.ᜧ(), false, true);
                    targetCell.ᜂ(sourceCell);
                }
            }
            else
            {
                index = FindBlockIndex(targetRow + i);
                if (index != -1)
                {
                    sprᴠ emptied = GetBlock(index);
                    emptied.ᜃ(false);
                    emptied.ᜊ();
                }
            }
        }
    }

    /// <summary>
    /// Copies columns sourceColumn..sourceColumn+count-1 of source into targetColumn onward. The
    /// target span is cleared first, and each cell lands at targetColumn plus its offset from
    /// sourceColumn; for example, with source 2 and target 6, column 3 goes to 7.
    /// </summary>
    internal void MergeBlocksFrom(RowBlockCollection source, int sourceColumn, int targetColumn, int count)
    {
        sprᴠ block = null;
        ResetCursor();
        // The break relies on cells running in ascending column order, and j-- revisits the slot a
        // removed cell vacated.
        for (int i = 0; i < Count; i++)
        {
            block = GetBlock(i);
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = (EvaluationContext)block.qpw()[j];
                if (cell.ᜧ() < targetColumn)
                {
                    continue;
                }
                if (cell.ᜧ() >= targetColumn + count)
                {
                    break;
                }
                block.ᜅ(j--);
            }
        }
        for (int i = 0; i < source.Count; i++)
        {
            block = source.GetBlock(i);
            // When the source block's qqg() is true, every column in the span gets a target cell.
            // Missing source cells take the row's value, via qqf() when the two workbooks' ᜬ()
            // differ and via ᜐ() otherwise.
            if (block.qqg())
            {
                for (int k = 0; k < count; k++)
                {
                    EvaluationContext sourceCell = block.ᜄ(sourceColumn + k);
                    if (sourceCell != null)
                    {
                        EvaluationContext copied = GetOrCreateCell(sourceCell.kcp(), targetColumn + k, false, false, true);
                        copied.ᜈ(sourceCell);
                    }
                    else
                    {
                        EvaluationContext styled = GetOrCreateCell(block.qpr, targetColumn + k, false, false, true);
                        if (workbook.ᜬ() != source.workbook.ᜬ())
                        {
                            styled.ᜀ(block.qqf());
                        }
                        else
                        {
                            styled.ᜀ(block.ᜐ());
                        }
                    }
                }
            }
            else
            {
                // Otherwise only cells that exist inside the column span are copied, and missing
                // ones stay absent in the target.
                for (int j = 0; j < block.ᜂ(); j++)
                {
                    EvaluationContext cell = (EvaluationContext)block.qpw()[j];
                    if (cell.ᜧ() < sourceColumn)
                    {
                        continue;
                    }
                    if (cell.ᜧ() >= sourceColumn + count)
                    {
                        break;
                    }
                    EvaluationContext copied = GetOrCreateCell(cell.kcp(), targetColumn + cell.ᜧ() - sourceColumn, false, false, true);
                    copied.ᜈ(cell);
                }
            }
        }
    }

    /// <summary>
    /// Shifts cells by count columns at column. Cells whose ᜧ() would pass 16383 are removed when
    /// their kcs() is CellKind7.ᜇ; any other kind throws.
    /// </summary>
    internal void ShiftRows(int column, int count)
    {
        ResetCursor();
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                if (cell.kcq())
                {
                    cell.ᝈ();
                }
                if (cell.ᜧ() + count <= 16383)
                {
                    continue;
                }
                if (cell.kcs() != CellKind7.ᜇ)
                {
                    // The throw happens mid-scan, so cells already removed in earlier iterations
                    // stay removed.
                    throw new FormulaException(ErrorCode2.ᜇ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
                }
                block.ᜅ(j--);
            }
        }
        // A second pass applies the shift only after every out-of-limit cell has been handled.
        for (int i = 0; i < Count; i++)
        {
            sprᴠ oneRow = GetBlock(i);
            for (int j = 0; j < oneRow.ᜂ(); j++)
            {
                EvaluationContext oneCell = oneRow.ᜉ(j);
                oneCell.ᜀ(column, count, workbook.ouz(), true);
            }
        }
    }

    /// <summary>
    /// Moves range cells by offset. Direction.ᜀ moves them row by row, Direction.ᜃ moves them by
    /// column and also updates column entries and the areas returned by ᜠ(), and any other
    /// direction throws.
    /// </summary>
    internal void WriteRangeCells(CellRange range, int offset, Direction direction, SheetContext3 sheet, bool flag)
    {
        CompactBlocks();
        ResetCursor();
        BlockList columns = workbook.ᜰ();
        if (direction == Direction.ᜀ)
        {
            // Every row number from the highest down to 0 is probed, so the cost grows with the
            // highest row, not with the block count. With a positive offset, row r + offset has
            // already been handled as a source before row r writes into it.
            for (int row = LastRowIndex(); row >= 0; row--)
            {
                sprᴠ source = FindOrInsertBlock(row, true, false);
                // Rows above the range only have their cells told of the move through ᜂ; nothing
                // is copied.
                if (row < range.nwh)
                {
                    if (source != null)
                    {
                        for (int i = 0; i < source.ᜂ(); i++)
                        {
                            EvaluationContext cell = source.ᜉ(i);
                            cell.ᜂ(range, offset, sheet, true);
                        }
                    }
                    continue;
                }
                sprᴠ target = FindOrInsertBlock(row + offset, false, true);
                // When the source row has no block, a target whose qqg() is true gets ᜀ(15) and
                // ᜫ() for columns range.ᜂ up to but not including range.ᜃ.
                if (source == null)
                {
                    if (target != null && target.qqg())
                    {
                        for (int column = range.ᜂ; column < range.ᜃ; column++)
                        {
                            EvaluationContext blank = target.ᜀ(column, false, true);
                            blank.ᜀ(15);
                            blank.ᜫ();
                        }
                    }
                    continue;
                }
                // When source.ᜀ(target) is true, only existing cells in range.ᜂ..range.ᜃ are moved
                // into the target, and their contiguous run is then passed to source.ᜁ.
                if (source.ᜀ(target))
                {
                    int first = -1;
                    int last = -1;
                    for (int i = 0; i < source.ᜂ(); i++)
                    {
                        EvaluationContext cell = source.ᜉ(i);
                        if (cell.ᜧ() < range.ᜂ || cell.ᜧ() > range.ᜃ)
                        {
                            cell.ᜂ(range, offset, sheet, true);
                            continue;
                        }
                        if (first == -1)
                        {
                            first = i;
                        }
                        last = i;
                        cell.ᜂ(range, offset, sheet, true);
                        EvaluationContext moved = target.ᜂ(cell.ᜧ());
                        moved.ᜄ(cell);
                    }
                    if (first != -1)
                    {
                        source.ᜁ(first, last - first + 1);
                    }
                }
                else
                {
                    // Otherwise every column in the range gets a target cell. Missing source cells
                    // take the row's ᜐ() when qqg() is true, or 15 otherwise, and source.ᜀ then
                    // receives the column bounds.
                    for (int column = range.ᜂ; column <= range.ᜃ; column++)
                    {
                        EvaluationContext cell = source.ᜄ(column);
                        EvaluationContext moved = target.ᜂ(column);
                        if (cell != null)
                        {
                            cell.ᜂ(range, offset, sheet, true);
                            moved.ᜄ(cell);
                        }
                        else
                        {
                            moved.ᜀ(source.qqg() ? source.ᜐ() : 15);
                        }
                    }
                    source.ᜀ(range.ᜂ, range.ᜃ);
                    for (int i = 0; i < source.ᜂ(); i++)
                    {
                        EvaluationContext cell = source.ᜉ(i);
                        cell.ᜂ(range, offset, sheet, true);
                    }
                }
            }
            return;
        }
        if (direction != Direction.ᜃ)
        {
            throw new FormulaException(ErrorCode2.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        // Column entries at or after range.ᜂ may create cells through FillColumnStyles when a
        // bounded search with columns.ᜀ finds no matching entry or ᜀ reports a difference.
        for (int c = 0; c < columns.Count; c++)
        {
            CellContext column = columns.ᜆ(c);
            if (column.ᜆ() < range.ᜂ)
            {
                continue;
            }
            if (column.ᜇ() && range.ᜂ + offset <= column.ᜆ())
            {
                int sourceColumn = column.ᜆ() - offset;
                int found = columns.ᜀ(sourceColumn, c - offset < 0 ? 0 : c - offset, c - 1);
                if (found == -1)
                {
                    FillColumnStyles(range, null, sourceColumn);
                }
            }
            // Entries that would move past column 255 are skipped.
            if (column.ᜆ() + offset > 255)
            {
                continue;
            }
            int index = columns.ᜀ(column.ᜆ() + offset, c + 1, c + offset >= columns.Count ? columns.Count - 1 : c + offset);
            CellContext next = null;
            if (index != -1)
            {
                next = columns.ᜆ(index);
            }
            if (!column.ᜀ(next))
            {
                FillColumnStyles(range, column, column.ᜆ());
            }
        }
        // An area from ᜠ() is moved only when the range's rows cover the area's rows and the range
        // starts at or before the area's first column.
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                if (!cell.ᜡ())
                {
                    continue;
                }
                CellRange area = cell.ᜠ().ᜂ();
                if (range.nwh > area.nwh || range.ᜁ < area.ᜁ || range.ᜂ > area.ᜂ)
                {
                    continue;
                }
                // CellRange is a value type (WriteRangeCount builds one from default and sets its
                // fields), so area is a copy and must be written back through ᜀ.
                area.ᜂ = area.ᜂ + offset;
                area.ᜃ = area.ᜃ + offset;
                cell.ᜠ().ᜀ(area);
            }
        }
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                cell.ᜃ(range, offset, sheet, true);
            }
        }
    }

    /// <summary>
    /// Shifts range cells for the given direction and returns the shift size: the column width for
    /// ᜁ, the row height for ᜄ, and 0 for ᜂ and ᜃ. Example: columns 2..4 give 3.
    /// </summary>
    internal int WriteRangeCount(int firstRow, int firstColumn, int lastRow, int lastColumn, Direction direction, SheetContext3 sheet, bool flag)
    {
        ResetCursor();
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                if (cell.kcs() == CellKind7.ᜄ)
                {
                    cell.ᝈ();
                }
            }
        }
        int shift = 0;
        CellRange range = default(CellRange);
        range.nwh = firstRow;
        range.ᜂ = firstColumn;
        range.ᜁ = lastRow;
        range.ᜃ = lastColumn;
        switch (direction)
        {
            // Walks column entries from the highest down to firstColumn and fills cells for
            // entries that lose or gain a column value. It then passes each block's run of cells,
            // whose ᜀ returned true, to ᜁ.
            case Direction.ᜁ:
            {
                shift = lastColumn - firstColumn + 1;
                BlockList columns = workbook.ᜰ();
                for (int l = columns.Count - 1; l >= 0; l--)
                {
                    CellContext column = columns.ᜆ(l);
                    if (column.ᜆ() < firstColumn)
                    {
                        break;
                    }
                    if (!column.ᜇ())
                    {
                        continue;
                    }
                    if (column.ᜆ() > lastColumn)
                    {
                        int found = columns.ᜀ(column.ᜆ() - shift, 0, l);
                        if (found == -1 || !column.ᜀ(columns.ᜆ(found)))
                        {
                            FillColumnStyles(range, column, column.ᜆ());
                        }
                    }
                    int upper = l + shift < columns.Count ? l + shift : columns.Count - 1;
                    int targetColumn = column.ᜆ() + shift;
                    if (targetColumn > 16383)
                    {
                        continue;
                    }
                    int next = columns.ᜀ(targetColumn, l, upper);
                    if (next == -1 || !columns.ᜆ(next).ᜇ())
                    {
                        FillColumnStyles(range, null, targetColumn);
                    }
                }
                for (int i = 0; i < Count; i++)
                {
                    sprᴠ block = GetBlock(i);
                    int first = -1;
                    int last = -1;
                    for (int j = 0; j < block.ᜂ(); j++)
                    {
                        EvaluationContext cell = block.ᜉ(j);
                        if (!cell.ᜀ(range, shift, workbook.ouz(), true))
                        {
                            continue;
                        }
                        if (first == -1)
                        {
                            first = j;
                        }
                        last = j;
                    }
                    if (first != -1)
                    {
                        block.ᜁ(first, last - first + 1);
                    }
                }
                return shift;
            }
            // This direction is handled entirely by the workbook's ᜅ; the block list is untouched
            // and 0 is returned.
            case Direction.ᜂ:
                workbook.ᜅ(firstRow, firstColumn, lastRow, lastColumn);
                return shift;
            case Direction.ᜃ:
                return shift;
            case Direction.ᜄ:
            {
                shift = lastRow - firstRow + 1;
                // Walks blocks from the end, stopping at firstRow. Blocks whose qqg() is true fill
                // the rows they vacate or enter through FillRowStyles when a bounded
                // SearchBlockIndex finds no matching row.
                for (int i = Count - 1; i >= 0; i--)
                {
                    sprᴠ block = GetBlock(i);
                    if (block.qpr <= firstRow)
                    {
                        break;
                    }
                    if (!block.qqg())
                    {
                        continue;
                    }
                    if (block.qpr > lastRow)
                    {
                        int found = SearchBlockIndex(block.qpr - shift, 0, i);
                        if (found == -1 || !block.ᜀ(GetBlock(found)))
                        {
                            FillRowStyles(range, block, block.qpr);
                        }
                    }
                    int upper = i + shift < Count ? i + shift : Count - 1;
                    int targetRow = block.qpr + shift;
                    int next = SearchBlockIndex(targetRow, i, upper);
                    if (next == -1 || !GetBlock(next).qqg())
                    {
                        FillRowStyles(range, null, targetRow);
                    }
                }
                // Cells where ᜁ returns 1 are copied to row qpr - shift and also join the run
                // passed to ᜁ; a result of 2 only joins the run.
                for (int i = 0; i < Count; i++)
                {
                    sprᴠ block = GetBlock(i);
                    int originalCount = Count;
                    sprᴠ target = null;
                    int first = -1;
                    int last = -1;
                    for (int j = 0; j < block.ᜂ(); j++)
                    {
                        EvaluationContext cell = block.ᜉ(j);
                        int result = cell.ᜁ(range, shift, workbook.ouz(), true);
                        if (result == 1)
                        {
                            if (first == -1)
                            {
                                first = j;
                            }
                            last = j;
                            if (target == null)
                            {
                                target = FindOrInsertBlock(block.qpr - shift, false, true);
                                // Inserting the target block before this one pushes the current
                                // block to i+1, so i is raised to keep the loop from visiting it
                                // again. Example: blocks 5,9 at i=1 with shift 2 insert 7 at index
                                // 1, so i becomes 2.
                                if (originalCount != Count)
                                {
                                    i++;
                                }
                            }
                            EvaluationContext copy = target.ᜀ(cell.ᜧ(), false, true);
                            copy.ᜀ(cell.ᜟ());
                            copy.kcl = cell.kcl;
                        }
                        else if (result == 2)
                        {
                            if (first == -1)
                            {
                                first = j;
                            }
                            last = j;
                        }
                    }
                    if (first != -1)
                    {
                        block.ᜁ(first, last - first + 1);
                    }
                }
                return shift;
            }
        }
        return shift;
    }

    /// <summary>
    /// For each column in the range, gets or creates the cell at row with applyStyle set, so
    /// CopyCellValue runs on new cells. Cells whose ᜟ() is still -1 then get 15 when no source is
    /// given, or the source's ᜐ() when its qqg() is true.
    /// </summary>
    private void FillRowStyles(CellRange range, sprᴠ source, int row)
    {
        for (int column = range.ᜂ; column <= range.ᜃ; column++)
        {
            EvaluationContext cell = GetOrCreateCell(row, column, false, true, true);
            if (cell.ᜟ() != -1)
            {
                continue;
            }
            if (source == null)
            {
                cell.ᜀ(15);
            }
            else if (source.qqg())
            {
                cell.ᜀ(source.ᜐ());
            }
        }
    }

    /// <summary>
    /// Column counterpart of FillRowStyles. It walks range.nwh..range.ᜁ, and a source column
    /// applies ᜋ() only when its ᜇ() is true.
    /// </summary>
    private void FillColumnStyles(CellRange range, CellContext source, int column)
    {
        for (int row = range.nwh; row <= range.ᜁ; row++)
        {
            EvaluationContext cell = GetOrCreateCell(row, column, false, true, true);
            if (cell.ᜟ() != -1)
            {
                continue;
            }
            if (source == null)
            {
                cell.ᜀ(15);
            }
            else if (source.ᜇ())
            {
                cell.ᜀ(source.ᜋ());
            }
        }
    }

    /// <summary>
    /// For every cell whose kcq() is true, checks formula bytes with ArrayCalculationEngine.ᜁ and
    /// calls ᜃ(kdl()) on the cells that pass. This goes through lookup-only calls, so no blocks or
    /// cells are created.
    /// </summary>
    internal void LoadFromList(ArrayList list)
    {
        WorkbookContext4 context = workbook.ᜬ();
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            for (int j = 0; j < block.ᜂ(); j++)
            {
                EvaluationContext cell = block.ᜉ(j);
                if (!cell.kcq())
                {
                    continue;
                }
                // With no ᜠ() entry, the cell's own bytes from ᜇ() decide.
                if (cell.ᜠ() == null)
                {
                    byte[] formula = cell.ᜇ();
                    if (ArrayCalculationEngine.ᜁ(formula, -1, -1, context))
                    {
                        cell.ᜃ(cell.kdl());
                    }
                    continue;
                }
                CellStyleBlock shared = cell.ᜠ();
                byte[] data = shared.ᜁ();
                if (!ArrayCalculationEngine.ᜁ(data, -1, -1, context))
                {
                    continue;
                }
                CellRange area = shared.ᜂ();
                // When shared.ᜃ() is true, every existing cell in the area is updated, whatever
                // its own formula.
                if (shared.ᜃ())
                {
                    for (int row = area.nwh; row <= area.ᜁ; row++)
                    {
                        for (int column = area.ᜂ; column <= area.ᜃ; column++)
                        {
                            EvaluationContext member = GetOrCreateCell(row, column, true, false, false);
                            if (member != null)
                            {
                                member.ᜃ(member.kdl());
                            }
                        }
                    }
                    continue;
                }
                // Otherwise, an area member is updated only if its formula passes jvb().ᜀ with 1
                // and resolves to this owner's row and column.
                int ownerRow = cell.kcp();
                int ownerColumn = cell.ᜧ();
                for (int row = area.nwh; row <= area.ᜁ; row++)
                {
                    sprᴠ rowBlock = FindOrInsertBlock(row, true, false);
                    if (rowBlock == null)
                    {
                        continue;
                    }
                    for (int column = area.ᜂ; column <= area.ᜃ; column++)
                    {
                        EvaluationContext member = rowBlock.ᜄ(column);
                        if (member == null || !member.kcq())
                        {
                            continue;
                        }
                        byte[] memberFormula = member.ᜇ();
                        if (!context.jvb().ᜀ((byte)1, memberFormula))
                        {
                            continue;
                        }
                        int referencedRow;
                        int referencedColumn;
                        context.jvb().ᜀ(memberFormula, out referencedRow, out referencedColumn);
                        if (referencedRow == ownerRow && referencedColumn == ownerColumn)
                        {
                            member.ᜃ(member.kdl());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops blocks whose qpr is above 65535 and removes cells with ᜧ() above 255 from the ends of
    /// the remaining blocks. It walks from the end so the over-limit blocks form one tail run.
    /// </summary>
    internal void RemoveEmptyBlocks()
    {
        bool trimmed = false;
        ResetCursor();
        int removed = 0;
        for (int index = Count - 1; index >= 0; index--)
        {
            sprᴠ block = GetBlock(index);
            // ᜂ() is read before ᜊ() is called, so the tally counts the block as it was.
            if (block.qpr > 65535)
            {
                removed += block.ᜂ();
                block.ᜊ();
                continue;
            }
            // The first block at or below the limit ends the tail. Example: rows 10, 70000 and
            // 80000 reach row 10 at index 0 and remove the range (1, 2).
            if (!trimmed)
            {
                if (index != Count - 1)
                {
                    cellCount -= removed;
                    InnerList.RemoveRange(index + 1, Count - index - 1);
                }
                trimmed = true;
            }
            bool hasValidCell = false;
            // Scanning back, the first cell at or below column 255 marks where the kept cells end.
            // Example: columns 3,200,300,400 stop at 200 (i=1) and call ᜁ(2, 2).
            for (int i = block.ᜂ() - 1; i >= 0; i--)
            {
                EvaluationContext cell = block.ᜉ(i);
                if (cell.ᜧ() > 255)
                {
                    continue;
                }
                hasValidCell = true;
                if (i != block.ᜂ() - 1)
                {
                    block.ᜁ(i + 1, block.ᜂ() - i - 1);
                }
                break;
            }
            if (!hasValidCell)
            {
                block.ᜊ();
            }
        }
        // No block was at or below the limit, so every block is cleared.
        if (!trimmed)
        {
            Clear();
        }
    }

    /// <summary>
    /// Returns the qpr of the highest block holding any cell whose kcs() is not CellKind7.ᜇ, or -1
    /// if no block does.
    /// </summary>
    internal int CursorCellRow()
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            sprᴠ block = GetBlock(i);
            ArrayList cells = block.qpw();
            for (int j = cells.Count - 1; j >= 0; j--)
            {
                EvaluationContext cell = (EvaluationContext)cells[j];
                if (cell.kcs() != CellKind7.ᜇ)
                {
                    return block.qpr;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the qpr of the lowest block holding any cell whose kcs() is not CellKind7.ᜇ, or -1
    /// if no block does.
    /// </summary>
    internal int NextCellRow()
    {
        for (int i = 0; i < Count; i++)
        {
            sprᴠ block = GetBlock(i);
            ArrayList cells = block.qpw();
            for (int j = cells.Count - 1; j >= 0; j--)
            {
                EvaluationContext cell = (EvaluationContext)cells[j];
                if (cell.kcs() != CellKind7.ᜇ)
                {
                    return block.qpr;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns a row value, not an index: the qpr of the last block whose ᜌ() is true, or
    /// defaultRow when none is.
    /// </summary>
    internal int FindPreviousBlockIndex(int defaultRow)
    {
        for (int i = Count - 1; i >= 0; i--)
        {
            sprᴠ block = GetBlock(i);
            if (block.ᜌ())
            {
                return block.qpr;
            }
        }
        return defaultRow;
    }

    /// <summary>
    /// Returns a column, not a row: the largest ᜧ() among cells whose kcs() is not CellKind7.ᜇ, or
    /// -1 when there are none.
    /// </summary>
    internal int FirstRowAtCursor()
    {
        int maxColumn = -1;
        for (int i = 0; i < Count; i++)
        {
            ArrayList cells = GetBlock(i).qpw();
            for (int j = cells.Count - 1; j >= 0; j--)
            {
                EvaluationContext cell = (EvaluationContext)cells[j];
                // Scanning from each block's end, a column below the current maximum means no
                // later cell in that block can beat it, assuming ascending column order. Example:
                // maxima of 7, then a block with 9, give 9.
                if (cell.ᜧ() < maxColumn)
                {
                    break;
                }
                if (cell.kcs() != CellKind7.ᜇ)
                {
                    maxColumn = cell.ᜧ();
                    break;
                }
            }
        }
        return maxColumn;
    }

    /// <summary>
    /// Returns the smallest ᜧ() among cells whose kcs() is not CellKind7.ᜇ. int.MaxValue marks the
    /// case where no such cell exists, and that case returns -1.
    /// </summary>
    internal int MinRowAtCursor()
    {
        int minColumn = int.MaxValue;
        for (int i = 0; i < Count; i++)
        {
            ArrayList cells = GetBlock(i).qpw();
            for (int j = 0; j < cells.Count; j++)
            {
                EvaluationContext cell = (EvaluationContext)cells[j];
                // Skipped kinds past the current minimum end the block early, since later cells
                // have larger columns. The first qualifying cell in a block is that block's
                // smallest, so the loop breaks after it.
                if (cell.kcs() == CellKind7.ᜇ)
                {
                    if (cell.ᜧ() > minColumn)
                    {
                        break;
                    }
                    continue;
                }
                if (cell.ᜧ() < minColumn)
                {
                    minColumn = cell.ᜧ();
                }
                break;
            }
        }
        if (minColumn != int.MaxValue)
        {
            return minColumn;
        }
        return -1;
    }
}
