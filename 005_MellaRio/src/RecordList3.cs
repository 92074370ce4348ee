/*
 * Keeps a sheet's cells as a list of CellRow runs sorted by row Index, each run holding its cells
 * in column order, with CellCount as the total number of cells across all runs. Row lookups use
 * binary searches (TryFindRun, FindOrInsertRun, BinarySearchRun) that check the last run first, so
 * appending in row order is cheap. Lookups by flat cell position walk from a cached cursor
 * (CursorIndex, CursorRun, CursorOffset), so sequential access need not rescan from the start.
 * Structural edits such as inserting or deleting rows and columns, shifting ranges and copying
 * runs typically call CopyContent on affected cells, then change run Indexes and pass the shift to
 * each cell's own method. Many of them reset the cursor first because positions change under it.
 */
using System;
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class RecordList3 : CollectionBase
{
    /// <summary>
    /// RecordTable3 that supplies the default row height, visibility, column styles, sheet and
    /// workbook used for new runs and cells.
    /// </summary>
    internal RecordTable3 Owner;
    /// <summary>
    /// Total number of cells across all runs, so flat cell positions run from 0 to CellCount - 1;
    /// GetOrCreateCell, PruneCells, RemoveRunAt, CollapseRuns, SpliceRuns and RemoveEmptyRuns
    /// adjust it directly.
    /// </summary>
    internal int CellCount;
    /// <summary>
    /// Flat position of the cached cursor cell, or -1 when there is no cursor; HasCursor also
    /// ignores it once it reaches CellCount.
    /// </summary>
    internal int CursorIndex = -1;
    /// <summary>
    /// Position in the run list of the run holding the cursor cell; it moves up by one when a run
    /// is inserted at or before it.
    /// </summary>
    internal int CursorRun = -1;
    /// <summary>
    /// Index of the cursor cell within that run's cell list.
    /// </summary>
    internal int CursorOffset = -1;

    /// <summary>
    /// Passes capacity to CollectionBase to size the run list; only owner is stored.
    /// </summary>
    internal RecordList3(RecordTable3 owner, double defaultHeight, int capacity)
        : base(capacity)
    {
        Owner = owner;
    }

    /// <summary>
    /// Sets every run's height, cast to ushort so any fraction is dropped (15.75 becomes 15), and
    /// sets its custom-height flag.
    /// </summary>
    internal void ApplyStyleIndex(double height, bool customHeight)
    {
        for(int i = 0; i < InnerList.Count; i++)
        {
            CellRow row = GetRunAt(i);
            row.SetHeight((ushort)height);
            row.SetCustomHeight(customHeight);
        }
    }

    /// <summary>
    /// Gets the row at the specified position.
    /// </summary>
    public CellRow GetRunAt(int index)
    {
        // An index outside the list makes the ArrayList indexer throw ArgumentOutOfRangeException.
        return (CellRow)InnerList[index];
    }

    /// <summary>
    /// Gets the row with the specified index, creating it if needed.
    /// </summary>
    public CellRow EnsureRunAt(int rowIndex)
    {
        // Negative row numbers are rejected before any search.
        if(rowIndex < 0)
            throw new ArgumentException();

        int index = -1;
        // When the row is not found, TryFindRun leaves index at the insertion point that keeps the
        // runs sorted by Index.
        if(TryFindRun(rowIndex, out index))
            return (CellRow)InnerList[index];

        CellRow row = new CellRow(rowIndex, this, Owner.GetDefaultRowHeight(), Owner.IsShown());
        InnerList.Insert(index, row);

        // A run placed at or before the cursor's run pushes that run one slot later; CursorIndex
        // is left as it is.
        if(HasCursor() && CursorRun >= index)
            CursorRun++;

        return row;
    }

    /// <summary>
    /// Appends without searching, so callers must add runs in ascending row order to keep the
    /// sorted order that the binary searches rely on; it uses the CellRow constructor that takes
    /// maxColumn.
    /// </summary>
    internal CellRow AddNewRun(int rowIndex, int maxColumn)
    {
        CellRow row = new CellRow(rowIndex, this, Owner.GetDefaultRowHeight(), maxColumn);
        InnerList.Add(row);
        return row;
    }

    /// <summary>
    /// Same ordering precondition as AddNewRun: the run is appended exactly as given.
    /// </summary>
    internal CellRow AppendRun(CellRow row)
    {
        InnerList.Add(row);
        return row;
    }

    internal CellRow FindOrCreateRun(int rowIndex)
    {
        // findOnly is passed as true, so this returns the existing run or null and never inserts
        // one.
        return FindOrInsertRun(rowIndex, true, false);
    }

    internal CellRow GetRunForIndex(int index)
    {
        return GetRunAt(index);
    }

    /// <summary>
    /// Returns the run whose Index equals rowIndex. If there is none, it returns null when findOnly
    /// is set and otherwise inserts a new run at its sorted position. adjustCursor decides whether
    /// an insertion before the cursor shifts CursorRun.
    /// </summary>
    internal CellRow FindOrInsertRun(int rowIndex, bool findOnly, bool adjustCursor)
    {
        CellRow created = null;

        if(Count == 0)
        {
            if(findOnly)
                return null;

            created = new CellRow(rowIndex, this, Owner.GetDefaultRowHeight(), Owner.IsShown());
            InnerList.Add(created);
            return created;
        }

        int low = 0;
        int high = Count - 1;
        int mid = 0;
        // Checking the last run first means appending in ascending row order costs one comparison
        // instead of a full search.
        CellRow row = (CellRow)InnerList[high];

        if(row.Index == rowIndex)
            return row;

        if(row.Index < rowIndex)
        {
            if(findOnly)
                return null;

            created = new CellRow(rowIndex, this, Owner.GetDefaultRowHeight(), Owner.IsShown());
            InnerList.Add(created);
            return created;
        }

        while(low <= high)
        {
            mid = (low + high) / 2;
            row = (CellRow)InnerList[mid];

            if(row.Index == rowIndex)
                return row;

            if(row.Index >= rowIndex)
                high = mid - 1;
            else
                low = mid + 1;
        }

        if(findOnly)
            return null;

        created = new CellRow(rowIndex, this, Owner.GetDefaultRowHeight(), Owner.IsShown());
        // After the loop, mid is the last slot probed, and if that run's Index is below rowIndex
        // the new run goes just after it. Example: with Indexes [2,5,9] and rowIndex 3, the search
        // probes slot 1 (5) and then slot 0 (2); since 2 < 3, mid becomes 1 and the list becomes
        // [2,3,5,9].
        if(row.Index < rowIndex)
            mid++;

        InnerList.Insert(mid, created);

        // The empty and append paths skip this step because no existing run lies after the new
        // one.
        if(adjustCursor && HasCursor() && CursorRun >= mid)
            CursorRun++;

        return created;
    }

    /// <summary>
    /// Returns the list position of the run whose Index is rowIndex, or -1.
    /// </summary>
    internal int IndexOfRun(int rowIndex)
    {
        if(Count == 0)
            return -1;

        return BinarySearchRun(rowIndex, 0, Count - 1);
    }

    /// <summary>
    /// Searches positions low through high inclusive, and both must be valid positions in a
    /// non-empty list. The runs at both ends are compared first, so a rowIndex outside their Index
    /// range returns -1 without looping.
    /// </summary>
    internal int BinarySearchRun(int rowIndex, int low, int high)
    {
        if(Count == 0)
            return -1;

        int mid = 0;
        CellRow row = (CellRow)InnerList[low];

        if(row.Index == rowIndex)
            return low;

        if(row.Index > rowIndex)
            return -1;

        row = (CellRow)InnerList[high];

        if(row.Index == rowIndex)
            return high;

        if(row.Index < rowIndex)
            return -1;

        while(low <= high)
        {
            mid = (low + high) / 2;
            row = (CellRow)InnerList[mid];

            if(row.Index == rowIndex)
                return mid;

            if(row.Index >= rowIndex)
                high = mid - 1;
            else
                low = mid + 1;
        }

        return -1;
    }

    /// <summary>
    /// Returns the position of rowIndex if it is present, otherwise -(insertionPoint) - 1, so a
    /// non-negative result means found. It relies on run Indexes being distinct, ascending and
    /// non-negative, which makes the run at position p have an Index of at least p. That is why low
    /// &gt; rowIndex proves the row is absent, and why high can be clamped to rowIndex.
    /// </summary>
    internal int FindInsertionPoint(int rowIndex, int low, int high)
    {
        if(low > rowIndex || Count == 0)
            return -low - 1;

        int current = ((CellRow)InnerList[low]).Index;

        if(current == rowIndex)
            return low;

        if(current > rowIndex)
            return -low - 1;

        if(high > rowIndex)
            high = rowIndex;

        // When low == high, that single run has already been shown to lie below rowIndex, so the
        // insertion point is high + 1, encoded as -(high + 1) - 1.
        if(low == high)
            return -high - 2;

        current = ((CellRow)InnerList[high]).Index;

        if(current == rowIndex)
            return high;

        if(current < rowIndex)
            return -high - 2;

        // Both ends have been ruled out, so the search narrows to the inner positions.
        low++;
        high--;

        if(high < low)
            return -low - 1;

        int mid = -1;
        while(low <= high)
        {
            mid = (low + high) / 2;
            current = ((CellRow)InnerList[mid]).Index;

            if(current == rowIndex)
                return mid;

            if(current > rowIndex)
                high = mid - 1;
            else
                low = mid + 1;
        }

        // mid below low means the last probed run was smaller than rowIndex, so the insertion
        // point is one past it. Example: with Indexes [0,2,4,6,8] and rowIndex 5, the search
        // probes 4 and then 6 and ends with mid 3 and low 3, so the result is -4, meaning insert
        // at 3.
        if(mid < low)
            mid++;

        return -mid - 1;
    }

    /// <summary>
    /// Invalidates the cursor.
    /// </summary>
    internal void ResetCursor()
    {
        if(CursorIndex == -1)
            return;

        // All three fields are cleared together; HasCursor looks only at CursorIndex.
        CursorIndex = CursorRun = CursorOffset = -1;
    }

    /// <summary>
    /// Finds the cell at a flat position by scanning runs from the start and subtracting each run's
    /// count, and leaves the cursor on that cell. Returns null when there are no cells or position
    /// is at or past CellCount. Callers pass a non-negative position; FindCellAt and TryRemoveCell
    /// check this first.
    /// </summary>
    internal Cell4 LocateCell(int position)
    {
        if(CellCount == 0)
            return null;

        if(position >= CellCount)
            return null;

        CursorIndex = position;

        // The last cell is found from the end instead, walking back past empty runs, so reading
        // the tail does not scan the whole list.
        if(position == CellCount - 1)
        {
            CursorRun = InnerList.Count - 1;
            while(CursorRun >= 0)
            {
                CellRow last = (CellRow)InnerList[CursorRun];
                int lastCount = last.GetCount();
                if(lastCount != 0)
                {
                    CursorOffset = lastCount - 1;
                    return last.GetCellAt(CursorOffset);
                }
                CursorRun--;
            }
        }

        // Example: with run counts [3,0,2] and position 4, the first run leaves 1, the empty run
        // is skipped, and the third run gives CursorRun 2 and CursorOffset 1.
        for(int i = 0; i < InnerList.Count; i++)
        {
            CellRow row = (CellRow)InnerList[i];
            int count = row.GetCount();

            if(count == 0)
                continue;

            if(position >= count)
            {
                position -= count;
                continue;
            }

            CursorRun = i;
            CursorOffset = position;
            return row.GetCellAt(CursorOffset);
        }

        return null;
    }

    /// <summary>
    /// The cursor counts only while CursorIndex is set and still below CellCount, so a cursor left
    /// behind after cells were removed is ignored.
    /// </summary>
    internal bool HasCursor()
    {
        if(CursorIndex != -1)
            return CursorIndex < CellCount;

        return false;
    }

    /// <summary>
    /// Deletes the cells inside the rectangle firstRow..lastRow by firstColumn..lastColumn,
    /// inclusive, after invalidating the sheet's calculator. It then deletes the attribute records
    /// that lie wholly inside that rectangle.
    /// </summary>
    internal void ApplyCellValues(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        Owner.GetSheet().GetCalculator().Invalidate();

        for(int i = 0; i < InnerList.Count; i++)
        {
            CellRow row = (CellRow)InnerList[i];

            // Runs are sorted by Index, so the first run past lastRow ends the scan.
            if(row.Index > lastRow)
                break;

            if(row.Index < firstRow)
                continue;

            // A cursor on this run or a later one would point at shifted cells, so it is dropped.
            if(CursorRun >= i)
                ResetCursor();

            int first = -1;
            int last = -1;
            // Cells are in column order, so the matching cells form one block from first to last,
            // which is removed with a single call.
            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);

                if(cell.GetColumn() > lastColumn)
                    break;

                if(cell.GetColumn() < firstColumn)
                    continue;

                if(first == -1)
                    first = j;

                last = j;
            }

            if(first != -1)
                row.RemoveCellsAt(first, last - first + 1);
        }

        RecordList attributes = Owner.GetSheet().GetAttributes();
        if(attributes.Count == 0)
            return;

        for(int j = 0; j < attributes.Count; j++)
        {
            AttributeRecord2 attribute = attributes.GetItem(j);

            // Attributes that extend outside the rectangle on any side are kept.
            if(attribute.GetFirstRow() < firstRow || attribute.GetLastRow() > lastRow
                || attribute.GetFirstColumn() < firstColumn || attribute.GetLastColumn() > lastColumn)
                continue;

            // j is stepped back so the item that slides into slot j is checked next.
            attributes.RemoveAt(j--);
        }
    }

    /// <summary>
    /// Unlike ApplyCellValues, this invalidates the workbook's calculator; it then drops every run
    /// and clears the count and the cursor.
    /// </summary>
    public void ClearAll()
    {
        Owner.Book().GetCalculator().Invalidate();
        InnerList.Clear();
        CellCount = 0;
        CursorIndex = CursorRun = CursorOffset = -1;
    }

    /// <summary>
    /// Gives a cell its initial style: the row's style index when the row has one, otherwise its
    /// column's. A column with no segment sets Ordinal from LookupValue, and a segment without a
    /// valid handle leaves the cell unchanged.
    /// </summary>
    internal void FillCell(Cell4 cell, CellRow row)
    {
        if(row.HasStyle())
        {
            cell.SetPosition(row.GetStyleIndex());
            return;
        }

        ColumnPlan columns = Owner.Styles();
        int column = cell.GetColumn();
        int index = columns.FindIndex(column);

        if(index == -1)
        {
            cell.Ordinal = columns.LookupValue(cell.GetColumn());
            return;
        }

        CellRecord5 record = columns.GetSegmentAt(index);
        if(record.HasValidHandle())
            cell.SetPosition(record.GetHandle());
    }

    /// <summary>
    /// Returns the cell at rowIndex and column, or, when findOnly is set, returns null instead of
    /// creating it. applyStyle runs FillCell on a newly created cell, and adjustCursor lets an
    /// insertion before the cursor move the cursor.
    /// </summary>
    internal Cell4 GetOrCreateCell(int rowIndex, int column, bool findOnly, bool applyStyle, bool adjustCursor)
    {
        RecordTable3 owner = Owner;
        Cell4 cell = null;

        // With no cells there is no valid cursor, so the run is found or inserted without cursor
        // bookkeeping and CellCount becomes 1.
        if(CellCount == 0)
        {
            if(findOnly)
                return null;

            CellRow first = FindOrInsertRun(rowIndex, false, false);
            cell = first.AddCell(column);

            if(applyStyle)
                FillCell(cell, first);

            CellCount = 1;
            return cell;
        }

        int index = -1;
        CellRow row = null;

        if(TryFindRun(rowIndex, out index))
        {
            row = (CellRow)InnerList[index];
            // An existing run finds or creates the cell itself and receives this list and the
            // run's position; cursor adjustment is requested only while a cursor is set.
            return row.ResolveCell(this, column, findOnly, applyStyle, adjustCursor && CursorIndex >= 0, index);
        }

        if(findOnly)
            return null;

        // The new run goes in at the insertion point TryFindRun returned, which keeps the runs
        // sorted.
        row = new CellRow(rowIndex, this, Owner.GetDefaultRowHeight(), owner.IsShown());
        InnerList.Insert(index, row);
        cell = row.AddCell(column);
        CellCount++;

        if(applyStyle)
            FillCell(cell, row);

        // When its run is inserted at or before CursorRun, the new cell comes before the cursor
        // cell in flat order, so both the flat index and the run slot move up by one.
        if(adjustCursor && HasCursor() && index <= CursorRun)
        {
            CursorIndex++;
            CursorRun++;
        }

        return cell;
    }

    /// <summary>
    /// Removes the single cell at rowIndex and column if it exists, then repairs the cursor to
    /// match the shortened flat order.
    /// </summary>
    internal void RemoveCellRange(int rowIndex, int column)
    {
        int runIndex = -1;
        if(!TryFindRun(rowIndex, out runIndex))
            return;

        CellRow row = GetRunAt(runIndex);
        int cellIndex = row.IndexOfCell(column);

        if(cellIndex == -1)
            return;

        row.RemoveCellAt(cellIndex);

        if(!HasCursor())
        {
            ResetCursor();
            return;
        }

        // A removal in an earlier run moves every later cell, including the cursor cell, back one
        // flat position.
        if(CursorRun > runIndex)
        {
            CursorIndex--;
            return;
        }

        if(CursorRun != runIndex)
            return;

        // A removal earlier in the cursor's own run moves the cursor cell back one slot and one
        // flat position.
        if(CursorOffset > cellIndex)
        {
            CursorOffset--;
            CursorIndex--;
            return;
        }

        // If the removed cell was the cursor cell and another cell slid into its offset, that cell
        // now holds the cursor's flat position and nothing changes.
        if(CursorOffset != cellIndex)
            return;

        if(row.GetCount() != cellIndex)
            return;

        // The removed cell was the last one in a run that still has cells, so the cursor moves
        // back to that run's new last cell.
        if(row.GetCount() != 0)
        {
            CursorOffset--;
            CursorIndex--;
            return;
        }

        // The run is now empty, so the cursor moves to the first cell of the next non-empty run,
        // which has taken over the cursor's flat position; it is reset when no such run follows.
        for(runIndex++; runIndex < Count; runIndex++)
        {
            row = GetRunAt(runIndex);
            if(row.GetCount() != 0)
            {
                CursorRun = runIndex;
                CursorOffset = 0;
                return;
            }
        }

        ResetCursor();
    }

    /// <summary>
    /// Removes the cell at a flat position, using FindCellAt to put the cursor on it, and then
    /// fixes the cursor so it stays valid.
    /// </summary>
    internal void PruneCells(int position)
    {
        Cell4 cell = FindCellAt(position);
        if(cell == null)
            return;

        CellRow row = (CellRow)InnerList[CursorRun];
        // The cell is taken straight out of the run's cell list, so CellCount is lowered here.
        row.GetCells().RemoveAt(CursorOffset);
        CellCount--;

        if(CellCount == 0)
        {
            CursorOffset = CursorRun = CursorIndex = -1;
            return;
        }

        // When a cell followed in the same run, it now sits at CursorOffset with the same flat
        // position.
        if(CursorOffset < row.GetCount())
            return;

        // Later cells exist, so the next one is the first cell of a following non-empty run;
        // CursorIndex stays where it is.
        if(CursorIndex != CellCount)
        {
            CursorRun++;
            while(CursorRun < Count)
            {
                row = (CellRow)InnerList[CursorRun];
                if(row.GetCount() != 0)
                {
                    CursorOffset = 0;
                    return;
                }
                CursorRun++;
            }
            return;
        }

        // The removed cell was the very last one, so the cursor steps back one position and lands
        // on the last cell of the nearest non-empty run at or before CursorRun.
        CursorIndex--;
        while(CursorRun >= 0)
        {
            row = (CellRow)InnerList[CursorRun];
            if(row.GetCells().Count != 0)
            {
                CursorOffset = row.GetCells().Count - 1;
                return;
            }
            CursorRun--;
        }
    }

    /// <summary>
    /// Removes the run and all its cells and takes its cell count off CellCount; the cursor is
    /// reset because the positions after the run shift.
    /// </summary>
    public void RemoveRunAt(int index)
    {
        CellRow row = (CellRow)InnerList[index];
        InnerList.RemoveAt(index);
        ResetCursor();
        CellCount -= row.GetCount();
    }

    /// <summary>
    /// Moves the cursor to a flat position by the same walk as FindCellAt, without fetching the
    /// cell; returns false only when position is outside 0..CellCount - 1.
    /// </summary>
    internal bool TryRemoveCell(int position)
    {
        if(position < 0)
            return false;

        if(position >= CellCount)
            return false;

        if(!HasCursor() || position == 0)
        {
            LocateCell(position);
            return true;
        }

        int offset = position - CursorIndex;
        if(offset == 0)
            return true;

        CursorIndex = position;

        if(offset >= 0)
        {
            CellRow row = (CellRow)InnerList[CursorRun];
            int rest = row.GetCount() - CursorOffset - 1;

            if(rest >= offset)
            {
                CursorOffset += offset;
                return true;
            }

            offset -= rest;
            CursorRun++;
            while(CursorRun < InnerList.Count)
            {
                row = (CellRow)InnerList[CursorRun];
                if(row.GetCount() != 0)
                {
                    if(offset <= row.GetCount())
                    {
                        CursorOffset = offset - 1;
                        return true;
                    }
                    offset -= row.GetCount();
                }
                CursorRun++;
            }
            return true;
        }

        if(CursorOffset + offset >= 0)
        {
            CursorOffset += offset;
            return true;
        }

        offset += CursorOffset + 1;
        CursorRun--;
        while(CursorRun >= 0)
        {
            CellRow previous = (CellRow)InnerList[CursorRun];
            offset += previous.GetCount();
            if(offset > 0)
            {
                CursorOffset = offset - 1;
                return true;
            }
            CursorRun--;
        }
        return true;
    }

    /// <summary>
    /// Returns the cell at a flat position by walking from the cached cursor instead of from the
    /// start, and leaves the cursor on the result. Position 0, or the lack of a cursor, goes
    /// through LocateCell instead. Returns null when position is out of range.
    /// </summary>
    internal Cell4 FindCellAt(int position)
    {
        if(position < 0)
            return null;

        if(position >= CellCount)
            return null;

        if(!HasCursor() || position == 0)
            return LocateCell(position);

        // offset is the signed number of cells to move from the cursor.
        int offset = position - CursorIndex;
        if(offset == 0)
            return ((CellRow)InnerList[CursorRun]).GetCellAt(CursorOffset);

        CursorIndex = position;

        if(offset >= 0)
        {
            CellRow row = (CellRow)InnerList[CursorRun];
            // rest is the number of cells after the cursor in its own run; if the move fits within
            // them, only CursorOffset changes.
            int rest = row.GetCount() - CursorOffset - 1;

            if(rest >= offset)
            {
                CursorOffset += offset;
                return row.GetCellAt(CursorOffset);
            }

            // Example: with the cursor at offset 1 in a run of 3 and offset 4, 3 steps remain
            // after this run; a next run of 2 uses 2 of them, and the run after it takes the last
            // step at offset 0.
            offset -= rest;
            CursorRun++;
            while(CursorRun < InnerList.Count)
            {
                row = (CellRow)InnerList[CursorRun];
                if(row.GetCount() != 0)
                {
                    if(offset <= row.GetCount())
                    {
                        CursorOffset = offset - 1;
                        return row.GetCellAt(CursorOffset);
                    }
                    offset -= row.GetCount();
                }
                CursorRun++;
            }
            return null;
        }

        CellRow current = (CellRow)InnerList[CursorRun];
        // A backward move that stays within the current run changes only CursorOffset.
        if(CursorOffset + offset >= 0)
        {
            CursorOffset += offset;
            return current.GetCellAt(CursorOffset);
        }

        // offset becomes the steps still needed once past the run's first cell, which is zero or
        // less. Adding earlier runs' counts until it turns positive gives the landing offset.
        // Example: with the cursor at offset 1 and offset -4, this leaves -2; a previous run of 3
        // makes it 1, so the cursor lands at offset 0 in that run.
        offset += CursorOffset + 1;
        CursorRun--;
        while(CursorRun >= 0)
        {
            current = (CellRow)InnerList[CursorRun];
            offset += current.GetCount();
            if(offset > 0)
            {
                CursorOffset = offset - 1;
                return current.GetCellAt(CursorOffset);
            }
            CursorRun--;
        }
        return null;
    }

    /// <summary>
    /// Finds the run and the cell's position in it, and returns true only when both exist. When the
    /// run is missing, runIndex ends up as TryFindRun's insertion point, not -1.
    /// </summary>
    internal bool TryGetRunRange(int rowIndex, int column, out int runIndex, out int cellIndex)
    {
        runIndex = cellIndex = -1;

        if(!TryFindRun(rowIndex, out runIndex))
            return false;

        int index = runIndex;
        cellIndex = ((CellRow)InnerList[index]).IndexOfCell(column);
        return cellIndex != -1;
    }

    /// <summary>
    /// Returns the Index of the last run, or 0 for an empty list, so an empty list and one whose
    /// last run is row 0 give the same result.
    /// </summary>
    internal int GetLastRunStart()
    {
        if(Count == 0)
            return 0;

        return ((CellRow)InnerList[InnerList.Count - 1]).Index;
    }

    /// <summary>
    /// Returns the position of the first run with an Index in firstRow..lastRow, or -1; the sorted
    /// order lets it stop at the first run past lastRow.
    /// </summary>
    internal int FindRunStart(int firstRow, int lastRow)
    {
        for(int i = 0; i < InnerList.Count; i++)
        {
            CellRow row = (CellRow)InnerList[i];

            if(row.Index > lastRow)
                return -1;

            if(row.Index >= firstRow)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Returns true with the run's position when rowIndex is present, otherwise false with the
    /// position where a run for rowIndex belongs. It checks the last run first, then uses the
    /// cursor's run to narrow the bounds before the binary search.
    /// </summary>
    internal bool TryFindRun(int rowIndex, out int index)
    {
        if(InnerList.Count == 0)
        {
            index = 0;
            return false;
        }

        int mid = 0;
        int low = 0;
        int high = InnerList.Count - 1;
        CellRow row = (CellRow)InnerList[high];

        if(row.Index == rowIndex)
        {
            index = high;
            return true;
        }

        if(row.Index < rowIndex)
        {
            index = high + 1;
            return false;
        }

        // The cursor's run splits the list: a rowIndex below that run's Index is searched only up
        // to CursorRun, otherwise only from CursorRun on.
        if(HasCursor())
        {
            row = (CellRow)InnerList[CursorRun];

            if(row.Index == rowIndex)
            {
                index = CursorRun;
                return true;
            }

            if(row.Index <= rowIndex)
                low = CursorRun;
            else
                high = CursorRun;
        }

        while(low <= high)
        {
            mid = (low + high) / 2;
            int difference = rowIndex - ((CellRow)InnerList[mid]).Index;

            if(difference == 0)
            {
                index = mid;
                return true;
            }

            if(difference >= 0)
                low = mid + 1;
            else
                high = mid - 1;
        }

        // The last probed slot gives the insertion point. Example: with Indexes [1,4,7] and
        // rowIndex 5, the search probes 4 and then 7 and ends on slot 2, and since 5 <= 7, index
        // is 2.
        if(rowIndex <= ((CellRow)InnerList[mid]).Index)
            index = mid;
        else
            index = mid + 1;

        return false;
    }

    /// <summary>
    /// Replaces runs first through last with all of source's runs. When first is -1, it inserts
    /// them at the sorted position of source's first run, which must then exist. source's runs must
    /// be sorted and must fit between the neighbours at that spot. removedCells is the caller's
    /// count of cells in the replaced runs, and CellCount then gains each inserted run's count.
    /// </summary>
    internal void SpliceRuns(int first, int last, int removedCells, RecordList3 source)
    {
        if(first != -1)
        {
            InnerList.RemoveRange(first, last - first + 1);
            InnerList.InsertRange(first, source.InnerList);
        }
        else
        {
            int rowIndex = source.GetRunAt(0).Index;
            TryFindRun(rowIndex, out first);
            InnerList.InsertRange(first, source.InnerList);
        }

        CellCount -= removedCells;

        for(int i = 0; i < source.Count; i++)
            CellCount += source.GetRunAt(i).GetCount();
    }

    /// <summary>
    /// Inserts count rows at rowIndex in three stages. It first checks and prepares every cell,
    /// then shifts run Indexes and cell contents, and finally, if the options ask for it, copies
    /// row and cell styles from row rowIndex - 1 into the new rows.
    /// </summary>
    internal void ApplyFormatting(int rowIndex, int count, CellFormatOptions options)
    {
        ResetCursor();
        Hashtable checkedAreas = new Hashtable();

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);

                // Cells with the extended flag get CopyContent; cells with the style flag point at
                // another cell, whose bound area is checked.
                if(cell.HasExtendedFlag())
                {
                    cell.CopyContent();
                }
                else if(cell.HasStyleFlag())
                {
                    int refRow, refColumn;
                    Owner.Book().GetReferenceTable().Decode(cell.GetRecordBytes(), out refRow, out refColumn);
                    // The key puts the referenced column in the upper 32 bits and the row in the
                    // lower 32, and the table ensures each referenced area is checked once.
                    long key = (long)refColumn << 32 | refRow;

                    if(checkedAreas[key] == null)
                    {
                        Cell4 areaCell = Owner.GetCell(refRow, refColumn);
                        CellBounds area = areaCell.Binding().Bounds();

                        // Inserting strictly inside an area's row span, after its first row and up
                        // to its last row, is refused with an exception.
                        if(rowIndex > area.Left && rowIndex <= area.Top)
                            throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 16));

                        checkedAreas.Add(key, true);
                    }
                }

                // A non-blank cell whose row would move past 1048575 stops the insert with an
                // exception.
                if(cell.GetTypeTag() != CellKind5.Blank && row.Index + count > 1048575)
                    throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 16));
            }

            // A run that would move past 1048575 can hold only blank cells at this point, so it is
            // dropped; i is stepped back to revisit the slot.
            if(row.Index + count > 1048575)
                RemoveRunAt(i--);
        }

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            // Adding the same count to every run at or after rowIndex keeps the list sorted, so no
            // run changes place in the list.
            if(row.Index >= rowIndex)
                row.SetIndex(row.Index + count);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);
                // Every cell, whether its run moved or not, gets Write with the insert row and
                // count.
                cell.Write(rowIndex, count, Owner.GetSheet(), true);
            }
        }

        // Copies the style of the run just above the insert to each new row, creating those runs;
        // nothing is copied when that run does not exist.
        if(options.CopyRowStyle && Count != 0 && rowIndex > 0)
        {
            CellRow source = FindOrInsertRun(rowIndex - 1, true, false);
            if(source != null)
            {
                for(int i = 0; i < count; i++)
                {
                    CellRow target = FindOrInsertRun(rowIndex + i, false, false);
                    target.CopyStyleFrom(source);
                }
            }
        }

        if(options.CopyCellStyles)
            CopyRowPositions(rowIndex, count);
    }

    /// <summary>
    /// Follows the same insert-rows sequence as ApplyFormatting but without the bound-area check.
    /// CopyContent runs only when UpdateContent is set, and row heights rather than row styles can
    /// be copied.
    /// </summary>
    internal void ApplyFillFormat(int rowIndex, int count, FillOptions options)
    {
        ResetCursor();

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);

                if(options.UpdateContent && cell.HasExtendedFlag())
                    cell.CopyContent();

                if(cell.GetTypeTag() != CellKind5.Blank && row.Index + count > 1048575)
                    throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 0));
            }

            if(row.Index + count > 1048575)
                RemoveRunAt(i--);
        }

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            if(row.Index >= rowIndex)
                row.SetIndex(row.Index + count);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);
                cell.Write(rowIndex, count, Owner.GetSheet(), true);
            }
        }

        if(Count != 0)
        {
            // RowHeight is scaled by 72 over the device DPI, so 20 at 96 DPI gives 15; the result
            // is used only for the comparison with the default row height.
            double height = options.RowHeight * 72d / Owner.GetSheet().GetDevice().GetDpi();

            // Heights are copied from the run above only when the scaled value differs from the
            // default, and the value copied is that run's own height.
            if(rowIndex > 0 && options.CopyRowHeight && height != Owner.GetSheet().GetRecords().GetDefaultRowHeight())
            {
                CellRow source = FindOrInsertRun(rowIndex - 1, true, false);
                if(source != null)
                {
                    for(int i = 0; i < count; i++)
                    {
                        CellRow target = FindOrInsertRun(rowIndex + i, false, false);
                        target.SetHeight(source.GetHeight());
                    }
                }
            }
        }

        if(options.CopyStyles)
            CopyRowPositions(rowIndex, count);
    }

    /// <summary>
    /// Sets the position of each new row's cells to the value computed from the cell in the same
    /// column of row rowIndex - 1; columns with no cell above are left alone.
    /// </summary>
    private void CopyRowPositions(int rowIndex, int count)
    {
        // Row 0 has no row above it to copy from.
        if(rowIndex <= 0)
            return;

        Hashtable positions = new Hashtable();
        CellRow source = FindOrInsertRun(rowIndex - 1, true, false);

        if(source != null)
        {
            for(int i = 0; i < source.GetCount(); i++)
            {
                Cell4 cell = source.GetCellAt(i);
                positions.Add(cell.GetColumn(), cell.ComputePosition());
            }
        }

        if(positions.Count == 0)
            return;

        for(int i = 0; i < count; i++)
        {
            CellRow target = FindOrInsertRun(rowIndex + i, false, false);

            foreach(int column in positions.Keys)
                target.GetCell(column).SetPosition((int)positions[column]);
        }
    }

    /// <summary>
    /// Deletes columns column through column + count - 1: cells in those columns are removed and
    /// every other cell is shifted by -count.
    /// </summary>
    internal void ResizeRuns(int column, int count)
    {
        ResetCursor();
        TrimCells();
        int lastColumn = column + count - 1;

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);

                // j is stepped back after a removal so the next cell is not skipped.
                if(cell.GetColumn() >= column && cell.GetColumn() <= lastColumn)
                    row.RemoveCellAt(j--);
                else
                    cell.ShiftColumns(column, -count, Owner.GetSheet(), true);
            }
        }
    }

    /// <summary>
    /// Deletes rows rowIndex through rowIndex + count - 1. Formula cells get CopyContent first.
    /// Runs in the deleted range are then noted and skipped, later runs move up by count, and the
    /// cells of every surviving run get Write with -count.
    /// </summary>
    internal void CollapseRuns(int rowIndex, int count)
    {
        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);

                if(cell.GetTypeTag() == CellKind5.Formula)
                    cell.CopyContent();
            }
        }

        int first = -1;
        int last = -1;
        int removed = 0;

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            if(row.Index >= rowIndex)
            {
                // Runs in the deleted range are contiguous in the sorted list, so first and last
                // bound them and removed adds up their cells.
                if(row.Index < rowIndex + count)
                {
                    if(first == -1)
                        first = i;

                    last = i;
                    removed += GetRunAt(i).GetCount();
                    continue;
                }

                row.SetIndex(row.Index - count);
            }

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);
                cell.Write(rowIndex, -count, Owner.GetSheet(), true);
            }
        }

        // The runs are taken out only after the loop so that positions stay valid while it runs;
        // the cursor is reset only when something was removed.
        if(first != -1)
        {
            ResetCursor();
            CellCount -= removed;
            InnerList.RemoveRange(first, last - first + 1);
        }
    }

    /// <summary>
    /// Calls CopyContent on every cell that has the extended flag.
    /// </summary>
    internal void TrimCells()
    {
        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);

                if(cell.HasExtendedFlag())
                    cell.CopyContent();
            }
        }
    }

    /// <summary>
    /// Appends a copy of each source run and its cells, resolving each cell against state.
    /// CellCount is then replaced by source's, so it is correct only when this list started empty.
    /// </summary>
    internal void AppendFrom(RecordList3 source, RenderState state)
    {
        for(int i = 0; i < source.Count; i++)
        {
            CellRow sourceRow = source.GetRunAt(i);
            CellRow row = AddNewRun(sourceRow.Index, sourceRow.GetCells().Count);
            row.CopyFrom(sourceRow, state);

            for(int j = 0; j < sourceRow.GetCount(); j++)
            {
                Cell4 sourceCell = sourceRow.GetCellAt(j);
                Cell4 cell = row.AddCell(sourceCell.GetColumn());
                cell.Resolve(sourceCell, state);
            }
        }

        CellCount = source.CellCount;
    }

    /// <summary>
    /// Copies rows sourceStart..sourceStart + count - 1 of source onto rows starting at
    /// targetStart; a missing source row clears the matching target row's style and cells.
    /// </summary>
    internal void InsertRunsFrom(RecordList3 source, int sourceStart, int targetStart, int count)
    {
        ResetCursor();
        RecordTable3 sourceOwner = source.Owner;

        // When source is another list, each of its column styles that has a handle and differs
        // from this list's column of the same index is written into the copied source rows through
        // EnsureCell, so those rows hold cells in that column before the copy.
        if(source != this)
        {
            for(int i = 0; i < sourceOwner.Styles().Count; i++)
            {
                CellRecord5 column = sourceOwner.Styles().GetSegmentAt(i);

                if(!column.HasValidHandle())
                    continue;

                CellRecord5 existing = Owner.Styles().FindSegment(column.GetIndex());

                if(column.HasSameTarget(existing))
                    continue;

                for(int j = 0; j < count; j++)
                    sourceOwner.EnsureCell(sourceStart + j, column.GetIndex(), false);
            }
        }

        bool backwards;
        // When copying within this list to a later, overlapping range, rows are copied last to
        // first so each source row is read before it is overwritten. Example: with sourceStart 10,
        // targetStart 12 and count 5, copying forward would write row 10 into row 12 before row 12
        // had been copied to row 14.
        if(source == this && sourceStart < targetStart)
            backwards = sourceStart + count > targetStart;
        else
            backwards = false;

        if(backwards)
        {
            for(int i = count - 1; i >= 0; i--)
            {
                // Positions are looked up for each row because inserting target runs can shift
                // source positions when source is this list.
                int sourceIndex = source.IndexOfRun(sourceStart + i);

                if(sourceIndex != -1)
                {
                    CellRow sourceRow = source.GetRunAt(sourceIndex);
                    int target = i + targetStart;
                    CellRow row = FindOrInsertRun(target, false, true);
                    row.CopyStyleFrom(sourceRow);

                    for(int j = 0; j < sourceRow.GetCount(); j++)
                    {
                        Cell4 sourceCell = sourceRow.GetCellAt(j);
                        Cell4 cell = row.GetCell(sourceCell.GetColumn(), false, true);
                        cell.AssignFrom(sourceCell);
                    }
                }
                else
                {
                    int targetIndex = IndexOfRun(targetStart + i);
                    if(targetIndex != -1)
                    {
                        CellRow row = GetRunAt(targetIndex);
                        row.SetStyled(false);
                        row.ClearCells();
                    }
                }
            }
        }
        else
        {
            for(int i = 0; i < count; i++)
            {
                int sourceIndex = source.IndexOfRun(sourceStart + i);

                if(sourceIndex != -1)
                {
                    CellRow sourceRow = source.GetRunAt(sourceIndex);
                    int target = i + targetStart;
                    CellRow row = FindOrInsertRun(target, false, true);
                    row.CopyStyleFrom(sourceRow);

                    for(int j = 0; j < sourceRow.GetCount(); j++)
                    {
                        Cell4 sourceCell = sourceRow.GetCellAt(j);
                        Cell4 cell = row.GetCell(sourceCell.GetColumn(), false, true);
                        cell.AssignFrom(sourceCell);
                    }
                }
                else
                {
                    int targetIndex = IndexOfRun(targetStart + i);
                    if(targetIndex != -1)
                    {
                        CellRow row = GetRunAt(targetIndex);
                        row.SetStyled(false);
                        row.ClearCells();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies columns sourceColumn..sourceColumn + count - 1 of source into the columns starting at
    /// targetColumn. Existing cells in the target columns are deleted first, then source cells are
    /// copied by value.
    /// </summary>
    internal void CopyRunsFrom(RecordList3 source, int sourceColumn, int targetColumn, int count)
    {
        CellRow row = null;
        ResetCursor();

        for(int i = 0; i < Count; i++)
        {
            row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = (Cell4)row.GetCells()[j];

                // Cells are in column order, so cells before the target block are skipped and the
                // first cell past it ends the row.
                if(cell.GetColumn() < targetColumn)
                    continue;

                if(cell.GetColumn() >= targetColumn + count)
                    break;

                row.RemoveCellAt(j--);
            }
        }

        for(int i = 0; i < source.Count; i++)
        {
            row = source.GetRunAt(i);

            // A styled source row gives every target column a cell: a copied value where a source
            // cell exists, otherwise the row's style.
            if(row.HasStyle())
            {
                for(int j = 0; j < count; j++)
                {
                    Cell4 sourceCell = row.FindCell(sourceColumn + j);

                    if(sourceCell != null)
                    {
                        Cell4 cell = GetOrCreateCell(sourceCell.GetRow(), targetColumn + j, false, false, true);
                        cell.CopyValueFrom(sourceCell);
                    }
                    else if(row.HasStyle())
                    {
                        Cell4 cell = GetOrCreateCell(row.Index, targetColumn + j, false, false, true);

                        // Within the same workbook the style index is set directly; across
                        // workbooks the style object itself is applied.
                        if(!ReferenceEquals(Owner.Book(), source.Owner.Book()))
                            cell.ApplyStyle(row.GetStyle());
                        else
                            cell.SetPosition(row.GetStyleIndex());
                    }
                }
            }
            else
            {
                for(int j = 0; j < row.GetCount(); j++)
                {
                    Cell4 sourceCell = (Cell4)row.GetCells()[j];

                    if(sourceCell.GetColumn() < sourceColumn)
                        continue;

                    if(sourceCell.GetColumn() >= sourceColumn + count)
                        break;

                    // The column offset is kept: with sourceColumn 2 and targetColumn 5, a cell in
                    // column 3 lands in column 6.
                    Cell4 cell = GetOrCreateCell(sourceCell.GetRow(), targetColumn + sourceCell.GetColumn() - sourceColumn, false, false, true);
                    cell.CopyValueFrom(sourceCell);
                }
            }
        }
    }

    /// <summary>
    /// Shifts cell columns by count starting from column. A first pass calls CopyContent on cells
    /// that have values and checks that no cell would pass column 16383: blank cells that would are
    /// removed, and any other such cell throws. The second pass applies ShiftColumns to every cell.
    /// </summary>
    internal void ShiftCellValues(int column, int count)
    {
        ResetCursor();

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);

                if(cell.HasCellValue())
                    cell.CopyContent();

                if(cell.GetColumn() + count <= 16383)
                    continue;

                if(cell.GetTypeTag() == CellKind5.Blank)
                {
                    row.RemoveCellAt(j--);
                    continue;
                }

                throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 7));
            }
        }

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);
                cell.ShiftColumns(column, count, Owner.GetSheet(), true);
            }
        }
    }

    /// <summary>
    /// Inserts cells into range, pushing existing cells down for ShiftDown or right for ShiftRight;
    /// any other kind throws. In CellBounds, Left and Top are the first and last row, and Right and
    /// Bottom are the first and last column.
    /// </summary>
    internal void WriteRange(CellBounds range, int count, ItemKind kind, Worksheet2 sheet, bool flag)
    {
        TrimCells();
        int index = -1;
        ResetCursor();
        ColumnPlan columns = Owner.Styles();

        if(kind == ItemKind.ShiftDown)
        {
            // Row numbers are visited one by one from the last run's Index down to 0, so when a
            // row moves to rowIndex + count, the row that was at that target has already been
            // moved on.
            for(int rowIndex = GetLastRunStart(); rowIndex >= 0; rowIndex--)
            {
                CellRow source = FindOrInsertRun(rowIndex, true, false);

                // Rows above the range do not move; their cells only get Shift.
                if(rowIndex < range.Left)
                {
                    if(source != null)
                    {
                        for(int i = 0; i < source.GetCount(); i++)
                        {
                            Cell4 cell = source.GetCellAt(i);
                            cell.Shift(range, count, sheet, true);
                        }
                    }
                    continue;
                }

                // The target run is created if it is missing, with cursor adjustment.
                CellRow target = FindOrInsertRun(rowIndex + count, false, true);

                // With no source row, a styled target gets cells with position 15 in the columns
                // from range.Right up to but not including range.Bottom.
                if(source == null)
                {
                    if(target != null && target.HasStyle())
                    {
                        for(int column = range.Right; column < range.Bottom; column++)
                        {
                            Cell4 cell = target.GetCell(column, false, true);
                            cell.SetPosition(15);
                            cell.UpdateFormat();
                        }
                    }
                    continue;
                }

                // When the row styles match, only cells in the range columns move to the target;
                // they form one block in column order, which is removed from the source
                // afterwards.
                if(source.HasSameStyle(target))
                {
                    int first = -1;
                    int last = -1;

                    for(int i = 0; i < source.GetCount(); i++)
                    {
                        Cell4 cell = source.GetCellAt(i);

                        if(cell.GetColumn() < range.Right || cell.GetColumn() > range.Bottom)
                        {
                            cell.Shift(range, count, sheet, true);
                            continue;
                        }

                        if(first == -1)
                            first = i;

                        last = i;
                        cell.Shift(range, count, sheet, true);
                        Cell4 moved = target.GetCell(cell.GetColumn());
                        moved.CopyFrom(cell);
                    }

                    if(first != -1)
                        source.RemoveCellsAt(first, last - first + 1);
                }
                else
                {
                    // When the styles differ, each range column is written in the target: the
                    // shifted source cell if one exists, else the source row's style index, or 15
                    // if the source row has no style.
                    for(int column = range.Right; column <= range.Bottom; column++)
                    {
                        Cell4 sourceCell = source.FindCell(column);
                        Cell4 cell = target.GetCell(column);

                        if(sourceCell != null)
                        {
                            sourceCell.Shift(range, count, sheet, true);
                            cell.CopyFrom(sourceCell);
                        }
                        else
                        {
                            cell.SetPosition(source.HasStyle() ? source.GetStyleIndex() : 15);
                        }
                    }

                    source.RemoveCells(range.Right, range.Bottom);

                    for(int i = 0; i < source.GetCount(); i++)
                    {
                        Cell4 cell = source.GetCellAt(i);
                        cell.Shift(range, count, sheet, true);
                    }
                }
            }
            return;
        }

        if(kind != ItemKind.ShiftRight)
            throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12));

        // ShiftRight first walks the column style segments at or after range.Right and writes
        // cells into the range rows where a column's style differs from the style of the column
        // count places away.
        for(int i = 0; i < columns.Count; i++)
        {
            CellRecord5 column = columns.GetSegmentAt(i);

            if(column.GetIndex() < range.Right)
                continue;

            if(column.HasValidHandle() && range.Right + count <= column.GetIndex())
            {
                int sourceColumn = column.GetIndex() - count;
                // Only the count positions before i are searched, which relies on segments being
                // ordered by distinct column index: a segment for a column count lower can be at
                // most count positions earlier. If none is found, the range rows in that column
                // get position 15.
                index = columns.SearchIndexInRange(sourceColumn, i - count < 0 ? 0 : i - count, i - 1);

                if(index == -1)
                    FillRowFromColumn(range, null, sourceColumn);
            }

            // Columns whose target would pass 255 are not compared with a target segment.
            if(column.GetIndex() + count > 255)
                continue;

            index = columns.SearchIndexInRange(column.GetIndex() + count, i + 1, i + count >= columns.Count ? columns.Count - 1 : i + count);
            CellRecord5 target = null;

            if(index != -1)
                target = columns.GetSegmentAt(index);

            // When the segment count columns to the right does not have the same target, the range
            // rows in this column get cells carrying this column's handle.
            if(!column.HasSameTarget(target))
                FillRowFromColumn(range, column, column.GetIndex());
        }

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);

                if(!cell.HasValue())
                    continue;

                CellBounds area = cell.Binding().Bounds();

                // Bound areas whose rows lie within the range rows and which start at or right of
                // range.Right are moved right by count.
                if(range.Left > area.Left || range.Top < area.Top || range.Right > area.Right)
                    continue;

                area.Right = area.Right + count;
                area.Bottom = area.Bottom + count;
                cell.Binding().SetBounds(area);
            }
        }

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);
                // Finally, every cell gets Advance with the range and count.
                cell.Advance(range, count, sheet, true);
            }
        }
    }

    /// <summary>
    /// Deletes the cells of a rectangle, closes the gap according to kind, and returns how far
    /// cells moved: the column width for ShiftLeft, the row height for ShiftUp, and 0 otherwise.
    /// Formula cells get CopyContent first. Remove passes the work to the owner, and ShiftRight
    /// returns 0 without further changes.
    /// </summary>
    internal int WriteRangeAndMeasure(int firstRow, int firstColumn, int lastRow, int lastColumn, ItemKind kind, Worksheet2 sheet, bool flag)
    {
        ResetCursor();

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                Cell4 cell = row.GetCellAt(j);

                if(cell.GetTypeTag() == CellKind5.Formula)
                    cell.CopyContent();
            }
        }

        int shift = 0;
        CellBounds range = default(CellBounds);
        range.Left = firstRow;
        range.Right = firstColumn;
        range.Top = lastRow;
        range.Bottom = lastColumn;

        switch(kind)
        {
            case ItemKind.ShiftLeft:
            {
                // Example: deleting columns 3 to 5 gives a shift of 3.
                shift = lastColumn - firstColumn + 1;
                ColumnPlan columns = Owner.Styles();

                if(columns.Count > 0)
                {
                    // Column segments are walked from the right end down to firstColumn.
                    for(int i = columns.Count - 1; i >= 0; i--)
                    {
                        CellRecord5 column = columns.GetSegmentAt(i);

                        if(column.GetIndex() < firstColumn)
                            break;

                        if(!column.HasValidHandle())
                            continue;

                        // For a styled column right of the range, if the column shift places to
                        // its left has no segment or a different target, the range rows in this
                        // column are filled with this column's handle.
                        if(column.GetIndex() > lastColumn)
                        {
                            int sourceColumn = column.GetIndex() - shift;
                            int sourceIndex = columns.SearchIndexInRange(sourceColumn, 0, i);

                            if(sourceIndex == -1 || !column.HasSameTarget(columns.GetSegmentAt(sourceIndex)))
                                FillRowFromColumn(range, column, column.GetIndex());
                        }

                        int high = i + shift < columns.Count ? i + shift : columns.Count - 1;
                        int targetColumn = column.GetIndex() + shift;

                        // Targets past column 16383 are skipped.
                        if(targetColumn > 16383)
                            continue;

                        int targetIndex = columns.SearchIndexInRange(targetColumn, i, high);

                        // If the column shift places to the right has no segment with a valid
                        // handle, the range rows in that column get position 15.
                        if(targetIndex == -1 || !columns.GetSegmentAt(targetIndex).HasValidHandle())
                            FillRowFromColumn(range, null, targetColumn);
                    }
                }

                for(int i = 0; i < Count; i++)
                {
                    CellRow row = GetRunAt(i);
                    int first = -1;
                    int last = -1;

                    for(int j = 0; j < row.GetCount(); j++)
                    {
                        Cell4 cell = row.GetCellAt(j);

                        // Retreat marks the cells to remove; everything from the first to the last
                        // marked cell in the run is removed as one block.
                        if(!cell.Retreat(range, shift, Owner.GetSheet(), true))
                            continue;

                        if(first == -1)
                            first = j;

                        last = j;
                    }

                    if(first != -1)
                        row.RemoveCellsAt(first, last - first + 1);
                }
                return shift;
            }
            case ItemKind.Remove:
                Owner.RemoveCells(firstRow, firstColumn, lastRow, lastColumn);
                return shift;
            case ItemKind.ShiftRight:
                return shift;
            case ItemKind.ShiftUp:
            {
                // Example: deleting rows 10 to 12 gives a shift of 3.
                shift = lastRow - firstRow + 1;

                // Styled runs with an Index above firstRow are walked from the end. Runs created
                // by FillColumnFromRow land at or after i, so the positions still to be visited
                // are not disturbed.
                for(int i = Count - 1; i >= 0; i--)
                {
                    CellRow row = GetRunAt(i);

                    if(row.Index <= firstRow)
                        break;

                    if(!row.HasStyle())
                        continue;

                    // For a run below the range, the run shift rows earlier is looked up; if it is
                    // missing or styled differently, this run's style is written into cells in the
                    // range columns.
                    if(row.Index > lastRow)
                    {
                        int sourceRow = row.Index - shift;
                        int sourceIndex = BinarySearchRun(sourceRow, 0, i);

                        if(sourceIndex == -1 || !row.HasSameStyle(GetRunAt(sourceIndex)))
                            FillColumnFromRow(range, row, row.Index);
                    }

                    int high = i + shift < Count ? i + shift : Count - 1;
                    int targetRow = row.Index + shift;
                    int targetIndex = BinarySearchRun(targetRow, i, high);

                    // The row shift rows later gets cells with position 15 in the range columns
                    // when it is missing or unstyled.
                    if(targetIndex == -1 || !GetRunAt(targetIndex).HasStyle())
                        FillColumnFromRow(range, null, targetRow);
                }

                for(int i = 0; i < Count; i++)
                {
                    CellRow row = GetRunAt(i);
                    int countBefore = Count;
                    CellRow target = null;
                    int first = -1;
                    int last = -1;

                    for(int j = 0; j < row.GetCount(); j++)
                    {
                        Cell4 cell = row.GetCellAt(j);
                        // A Seek result of 1 copies the cell's stored position and AttachedTag
                        // into row Index - shift and removes the cell here; 2 only removes it; any
                        // other result leaves it in place.
                        int result = cell.Seek(range, shift, Owner.GetSheet(), true);

                        if(result == 1)
                        {
                            if(first == -1)
                                first = j;

                            last = j;

                            if(target == null)
                            {
                                // The target run lies before this one, so inserting it pushes the
                                // current run one slot later, and i is advanced to follow it.
                                target = FindOrInsertRun(row.Index - shift, false, true);
                                if(countBefore != Count)
                                    i++;
                            }

                            Cell4 moved = target.GetCell(cell.GetColumn(), false, true);
                            moved.SetPosition(cell.GetStoredPosition());
                            moved.AttachedTag = cell.AttachedTag;
                        }
                        else if(result == 2)
                        {
                            if(first == -1)
                                first = j;

                            last = j;
                        }
                    }

                    if(first != -1)
                        row.RemoveCellsAt(first, last - first + 1);
                }
                return shift;
            }
        }

        return shift;
    }

    /// <summary>
    /// Ensures each cell in columns range.Right..range.Bottom of rowIndex exists, styled by
    /// FillCell. Cells that still have no stored position (-1) take row's style index, or 15 when
    /// row is null.
    /// </summary>
    private void FillColumnFromRow(CellBounds range, CellRow row, int rowIndex)
    {
        for(int column = range.Right; column <= range.Bottom; column++)
        {
            Cell4 cell = GetOrCreateCell(rowIndex, column, false, true, true);

            if(cell.GetStoredPosition() != -1)
                continue;

            if(row != null)
            {
                if(row.HasStyle())
                    cell.SetPosition(row.GetStyleIndex());
            }
            else
            {
                cell.SetPosition(15);
            }
        }
    }

    /// <summary>
    /// Ensures each cell in rows range.Left..range.Top of columnIndex exists, styled by FillCell.
    /// Cells that still have no stored position (-1) take the column's handle, or 15 when column is
    /// null.
    /// </summary>
    private void FillRowFromColumn(CellBounds range, CellRecord5 column, int columnIndex)
    {
        for(int rowIndex = range.Left; rowIndex <= range.Top; rowIndex++)
        {
            Cell4 cell = GetOrCreateCell(rowIndex, columnIndex, false, true, true);

            if(cell.GetStoredPosition() != -1)
                continue;

            if(column != null)
            {
                if(column.HasValidHandle())
                    cell.SetPosition(column.GetHandle());
            }
            else
            {
                cell.SetPosition(15);
            }
        }
    }

    /// <summary>
    /// Reapplies the stored position of cells whose record data passes
    /// BinaryCodecHelper.CheckMarker for the workbook, by calling SetPosition with the cell's own
    /// GetPosition.
    /// </summary>
    internal void ApplyRecords(ArrayList records)
    {
        Workbook2 book = Owner.Book();
        Cell4 cell = null;

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);

            for(int j = 0; j < row.GetCount(); j++)
            {
                cell = row.GetCellAt(j);

                if(!cell.HasCellValue())
                    continue;

                // A cell without a binding is checked against its own record bytes.
                if(cell.Binding() == null)
                {
                    byte[] data = cell.GetRecordBytes();
                    if(BinaryCodecHelper.CheckMarker(data, -1, -1, book))
                        cell.SetPosition(cell.GetPosition());
                    continue;
                }

                ShapeRecord shape = cell.Binding();
                byte[] shapeData = shape.Data();

                if(!BinaryCodecHelper.CheckMarker(shapeData, -1, -1, book))
                    continue;

                CellBounds area = shape.Bounds();

                // For a hidden shape, every existing cell in its area is reapplied; the findOnly
                // lookups create no cells.
                if(shape.IsHidden())
                {
                    for(int rowIndex = area.Left; rowIndex <= area.Top; rowIndex++)
                    {
                        for(int column = area.Right; column <= area.Bottom; column++)
                        {
                            cell = GetOrCreateCell(rowIndex, column, true, false, false);
                            if(cell != null)
                                cell.SetPosition(cell.GetPosition());
                        }
                    }
                }
                else
                {
                    // Otherwise, only cells in the area whose record bytes have reference kind 1
                    // and decode to this cell's row and column are reapplied.
                    int refRow = cell.GetRow();
                    int refColumn = cell.GetColumn();

                    for(int rowIndex = area.Left; rowIndex <= area.Top; rowIndex++)
                    {
                        CellRow target = FindOrInsertRun(rowIndex, true, false);
                        if(target == null)
                            continue;

                        for(int column = area.Right; column <= area.Bottom; column++)
                        {
                            cell = target.FindCell(column);

                            if(cell == null || !cell.HasCellValue())
                                continue;

                            byte[] data = cell.GetRecordBytes();

                            if(!book.GetReferenceTable().HasKind(1, data))
                                continue;

                            int foundRow, foundColumn;
                            book.GetReferenceTable().Decode(data, out foundRow, out foundColumn);

                            if(foundRow != refRow || foundColumn != refColumn)
                                continue;

                            cell.SetPosition(cell.GetPosition());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks from the last run, dropping runs with an Index above 65535 and cells with a column
    /// above 255 from the remaining runs, and clears any run left with no cells. If no run has an
    /// Index of 65535 or below, everything is cleared.
    /// </summary>
    internal void RemoveEmptyRuns()
    {
        CellRow row = null;
        Cell4 cell = null;
        bool found = false;
        bool keep = false;
        ResetCursor();
        int removed = 0;

        for(int i = Count - 1; i >= 0; i--)
        {
            row = GetRunAt(i);

            if(row.Index > 65535)
            {
                removed += row.GetCount();
                row.ClearCells();
                continue;
            }

            // At the first run with an Index within 65535, the runs after it, all already cleared,
            // are removed together and their cells come off CellCount.
            if(!found)
            {
                if(i != Count - 1)
                {
                    CellCount -= removed;
                    InnerList.RemoveRange(i + 1, Count - i - 1);
                }
                found = true;
            }

            keep = false;
            // Cells are in column order, so the last cell within column 255 marks the cut and
            // everything after it is removed.
            for(int j = row.GetCount() - 1; j >= 0; j--)
            {
                cell = row.GetCellAt(j);

                if(cell.GetColumn() > 255)
                    continue;

                keep = true;

                if(j != row.GetCount() - 1)
                {
                    removed += row.GetCount() - j - 1;
                    row.RemoveCellsAt(j + 1, row.GetCount() - j - 1);
                }
                break;
            }

            if(!keep)
            {
                removed += row.GetCount();
                row.ClearCells();
            }
        }

        if(!found)
            ClearAll();
    }

    /// <summary>
    /// Returns the Index of the last run that holds a non-blank cell, or -1.
    /// </summary>
    internal int GetLastUsedIndex()
    {
        for(int i = Count - 1; i >= 0; i--)
        {
            CellRow row = GetRunAt(i);
            ArrayList cells = row.GetCells();

            for(int j = cells.Count - 1; j >= 0; j--)
            {
                Cell4 cell = (Cell4)cells[j];

                if(cell.GetTypeTag() == CellKind5.Blank)
                    continue;

                return row.Index;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the Index of the first run that holds a non-blank cell, or -1; any non-blank cell
    /// qualifies, so the inner scan direction does not matter.
    /// </summary>
    internal int GetFirstUsedIndex()
    {
        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);
            ArrayList cells = row.GetCells();

            for(int j = cells.Count - 1; j >= 0; j--)
            {
                Cell4 cell = (Cell4)cells[j];

                if(cell.GetTypeTag() == CellKind5.Blank)
                    continue;

                return row.Index;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the Index of the last run for which IsUsed is true, or defaultIndex when there is
    /// none.
    /// </summary>
    internal int FindLastUsedIndex(int defaultIndex)
    {
        for(int i = Count - 1; i >= 0; i--)
        {
            CellRow row = GetRunAt(i);

            if(row.IsUsed())
                return row.Index;
        }

        return defaultIndex;
    }

    /// <summary>
    /// Returns the highest column of any non-blank cell, or -1; each run is scanned from its right
    /// end.
    /// </summary>
    internal int GetLastCellColumn()
    {
        int result = -1;

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);
            ArrayList cells = row.GetCells();

            for(int j = cells.Count - 1; j >= 0; j--)
            {
                Cell4 cell = (Cell4)cells[j];

                // Once cells fall below the best column so far, the rest of the run cannot beat
                // it. Example: with result 7, a run with non-blank cells at columns 2 and 5 stops
                // at 5.
                if(cell.GetColumn() < result)
                    break;

                if(cell.GetTypeTag() == CellKind5.Blank)
                    continue;

                result = cell.GetColumn();
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the lowest column of any non-blank cell, or -1 when there is none.
    /// </summary>
    internal int GetMinCellColumn()
    {
        int result = int.MaxValue;

        for(int i = 0; i < Count; i++)
        {
            CellRow row = GetRunAt(i);
            ArrayList cells = row.GetCells();

            for(int j = 0; j < cells.Count; j++)
            {
                Cell4 cell = (Cell4)cells[j];

                // Leading blank cells are skipped, but once they pass the best column so far the
                // run cannot improve on it; the first non-blank cell is the run's lowest.
                if(cell.GetTypeTag() == CellKind5.Blank)
                {
                    if(cell.GetColumn() > result)
                        break;

                    continue;
                }

                if(cell.GetColumn() < result)
                    result = cell.GetColumn();

                break;
            }
        }

        if(result != int.MaxValue)
            return result;

        return -1;
    }
}
