/*
 * Keeps an ordered list of per-cell entries (CellRange9), each found by its row and column and
 * each carrying a record that is registered in the workbook's shape collection. Lookups are linear
 * scans over the list, and an optional integer-key map filled by Append gives direct access by
 * position. FindOrAdd and AddRange create, initialize, append and register new entries, while the
 * removal paths ask the shape collection to remove an entry's record. The move, copy, resize and
 * shift methods rewrite entry positions, and for records in MoveAndSize mode they also adjust the
 * layout index by a measured span.
 */
using System.Collections;

internal class RecordList : CollectionBase
{
    /// <summary>
    /// Workbook context whose shape collection receives the records of added entries and handles
    /// their removal.
    /// </summary>
    private WorkbookContext book;
    /// <summary>
    /// Created on first Append; maps a caller key to the list position at the time of that Append,
    /// and nothing in this class renumbers it when entries are removed or the list is cleared.
    /// </summary>
    private Hashtable keyIndex;

    internal RecordList(WorkbookContext book)
    {
        this.book = book;
    }

    internal WorkbookContext Worksheet
    {
        get
        {
            return this.book;
        }
    }

    #region internal methods

    /// <summary>
    /// A repeated key overwrites its mapping with the newest position; unlike FindOrAdd, this does
    /// not register the record with the shape collection.
    /// </summary>
    internal void Append(CellRange9 range, int key)
    {
        if (this.keyIndex == null)
        {
            this.keyIndex = new Hashtable();
        }

        this.InnerList.Add(range);
        this.keyIndex[key] = this.InnerList.Count - 1;
    }

    /// <summary>
    /// GetByKey requires at least one Append after the last call to this.
    /// </summary>
    internal void ClearIndex()
    {
        this.keyIndex = null;
    }

    /// <summary>
    /// A key that was never appended yields null from the Hashtable, and the unboxing cast then
    /// throws.
    /// </summary>
    internal CellRange9 GetByKey(int key)
    {
        int index = (int)this.keyIndex[key];
        return (CellRange9)this.InnerList[index];
    }

    /// <summary>
    /// Appends without checking for a duplicate cell, updating the key map or registering with
    /// shapes.
    /// </summary>
    internal void AddCell(CellRange9 range)
    {
        this.InnerList.Add(range);
    }

    internal void Remove(CellRange9 range)
    {
        this.InnerList.Remove(range);
    }

    #endregion internal methods

    #region public methods

    #region Add Methods

    /// <summary>
    /// Returns the position of the first entry at (row, column), otherwise creates one; e.g. with
    /// (2,3) at position 0, FindOrAdd(2,3) returns 0 and FindOrAdd(4,1) appends and returns 1.
    /// </summary>
    public int FindOrAdd(int row, int column)
    {
        NameValidator2.CheckIndex(row, column);
        CellRange9 range;

        for (int i = 0; i < this.InnerList.Count; i++)
        {
            range = (CellRange9)this.InnerList[i];
            if (row == range.GetRow() && column == range.GetColumn())
            {
                return i;
            }
        }
        range = new CellRange9(this, row, column);
        range.Initialize();
        this.InnerList.Add(range);
        this.book.GetShapes().AddShape(range.GetRecord());
        return this.InnerList.Count - 1;
    }

    /// <summary>
    /// Parses a cell name into row and column and delegates, so index validation and duplicate
    /// checking come from FindOrAdd.
    /// </summary>
    public int FindOrAddRange(string range)
    {
        int row, column;
        DateConverter.ParseCellName(range, out row, out column);
        return this.FindOrAdd(row, column);
    }

    /// <summary>
    /// Unlike FindOrAdd, this neither validates the indices nor checks for an existing entry, so it
    /// can add a second entry for the same cell.
    /// </summary>
    internal int AddRange(string stringRange)
    {
        int row, column;
        DateConverter.ParseCellName(stringRange, out row, out column);
        CellRange9 range = new CellRange9(this, row, column);
        range.Initialize();
        this.InnerList.Add(range);
        this.book.GetShapes().AddShape(range.GetRecord());
        return InnerList.Count - 1;
    }

    #endregion Add Methods

    #region get Methods

    public CellRange9 this[int index]
    {
        get
        {
            return (CellRange9)this.InnerList[index];
        }
    }

    /// <summary>
    /// Returns the first entry at the parsed cell, or null when none exists.
    /// </summary>
    public CellRange9 FindAt(string rangeName)
    {
        CellRange9 temp;

        int row, column;
        DateConverter.ParseCellName(rangeName, out row, out column);

        for (int i = 0; i < this.InnerList.Count; i++)
        {
            temp = (CellRange9)this.InnerList[i];
            if (row == temp.GetRow() && column == temp.GetColumn())
            {
                return temp;
            }
        }
        return null;
    }

    /// <summary>
    /// Same scan as FindAt, but the indices are validated first.
    /// </summary>
    public CellRange9 FindByPosition(int row, int column)
    {
        NameValidator2.CheckIndex(row, column);
        CellRange9 temp;
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            temp = (CellRange9)this.InnerList[i];
            if (row == temp.GetRow() && column == temp.GetColumn())
            {
                return temp;
            }
        }
        return null;
    }

    #endregion get Methods

    #region Remove methods

    /// <summary>
    /// Asks the shape collection to remove the record of every entry at the parsed cell; this
    /// method does not touch InnerList itself.
    /// </summary>
    public void RemoveByRange(string rangeName)
    {
        CellRange9 temp;

        int row, column;
        DateConverter.ParseCellName(rangeName, out row, out column);

        for (int i = 0; i < this.Count; i++)
        {
            temp = this[i];
            if (temp.GetRow() == row && temp.GetColumn() == column)
            {
                this.book.GetShapes().RemoveShape(temp.GetRecord());
            }
        }
    }

    /// <summary>
    /// Same as RemoveByRange but takes numeric indices and does not validate them.
    /// </summary>
    public void RemoveByPosition(int row, int column)
    {
        CellRange9 temp;
        for (int i = 0; i < this.Count; i++)
        {
            temp = this[i];
            if (temp.GetRow() == row && temp.GetColumn() == column)
            {
                this.book.GetShapes().RemoveShape(temp.GetRecord());
            }
        }
    }

    /// <summary>
    /// Empties the list, then removes every shape whose Dock is Comment, including shapes that were
    /// never entries here.
    /// </summary>
    public void ClearAll()
    {
        this.InnerList.Clear();
        ShapeCollection shapes = this.book.GetShapes();
        // Walks backwards so each RemoveAt2 only shifts shapes that have already been checked.
        for (int i = shapes.Count - 1; i >= 0; i--)
        {
            if (shapes.ShapeAt(i).Dock() == ElementKind4.Comment)
            {
                shapes.RemoveAt2(i);
            }
        }
    }

    #endregion Remove methods

    #endregion public methods

    #region other methods

    /// <summary>
    /// First clears entries inside the destination bounds, then copies each source entry to the
    /// same offset from the destination corner; e.g. source corner (1,1) and entry (2,4) give
    /// offsets (1,3), transpose makes them (3,1), and destination corner (10,10) yields (13,11).
    /// </summary>
    internal void MoveCells(CellRange3 source, CellRange3 destination, bool transpose)
    {
        CellRange9 temp;
        for (int i = 0; i < this.Count; i++)
        {
            temp = this[i];
            // Bounds are inclusive on all four sides; only entries inside the destination are
            // removed.
            if (temp.GetRow() < destination.Bounds.FirstRow || temp.GetRow() > destination.Bounds.LastRow
                || temp.GetColumn() < destination.Bounds.FirstColumn || temp.GetColumn() > destination.Bounds.LastColumn)
            {
                continue;
            }
            this.Worksheet.GetShapes().RemoveShape(temp.GetRecord());
            // Stepping i back makes the loop read the same position again after the removal
            // request.
            i--;
        }

        for (int i = 0; i < source.Sheet.GetRecords().Count; i++)
        {
            temp = source.Sheet.GetRecords()[i];
            if (temp.GetRow() < source.Bounds.FirstRow || temp.GetRow() > source.Bounds.LastRow
                || temp.GetColumn() < source.Bounds.FirstColumn || temp.GetColumn() > source.Bounds.LastColumn)
            {
                continue;
            }
            // Offsets are relative to the source's top-left corner, so the block keeps its shape,
            // or is mirrored across the diagonal when transposing.
            int rowOffset = temp.GetRow() - source.Bounds.FirstRow;
            int columnOffset = temp.GetColumn() - source.Bounds.FirstColumn;
            if (transpose)
            {
                int swap = rowOffset;
                rowOffset = columnOffset;
                columnOffset = swap;
            }
            int index = this.FindOrAdd(destination.Bounds.FirstRow + rowOffset, destination.Bounds.FirstColumn + columnOffset);
            CellRange9 newRange = this[index];
            newRange.CopyFrom(temp);
        }
    }

    /// <summary>
    /// Copies column blocks across all rows; e.g. sourceColumn 2, count 3 covers columns 2 to 4,
    /// and with destinationColumn 7 an entry in column 3 lands in column 8 on the same row. Only
    /// content is copied, not the whole entry.
    /// </summary>
    internal void CopyRange(RecordList source, int sourceColumn, int destinationColumn, int count)
    {
        int sourceLastColumn = sourceColumn + count - 1;
        int destinationLastColumn = destinationColumn + count - 1;
        CellRange9 temp;

        for (int i = 0; i < this.Count; i++)
        {
            temp = (CellRange9)this.InnerList[i];
            if (temp.GetColumn() < destinationColumn || temp.GetColumn() > destinationLastColumn)
            {
                continue;
            }
            this.book.GetShapes().RemoveShape(temp.GetRecord());
            i--;
        }

        // The count is read once before the loop.
        int size = source.Count;
        for (int i = 0; i < size; i++)
        {
            temp = (CellRange9)source.InnerList[i];
            if (temp.GetColumn() < sourceColumn || temp.GetColumn() > sourceLastColumn)
            {
                continue;
            }
            int offset = temp.GetColumn() - sourceColumn;
            int index = this.FindOrAdd(temp.GetRow(), destinationColumn + offset);
            CellRange9 newRange = this[index];
            newRange.GetContent().CopyFrom(temp.GetContent());
        }
    }

    /// <summary>
    /// A positive count inserts rows at row and pushes entries at or below it down; a negative
    /// count deletes -count rows, e.g. row 5, count -2 removes entries on rows 5 and 6 and moves
    /// row 9 to 7.
    /// </summary>
    internal void ResizeRows(int row, int count)
    {
        if (count == 0)
        {
            return;
        }

        CellRange9 temp;
        for (int i = 0; i < this.Count; i++)
        {
            temp = this[i];
            if (row > temp.GetRow())
            {
                continue;
            }
            // Entries inside the deleted band are taken out of the list and their records removed
            // from the shapes.
            if (count < 0 && temp.GetRow() < row - count)
            {
                this.RemoveAt(i);
                this.book.GetShapes().RemoveShape(temp.GetRecord());
                i--;
                continue;
            }
            // The row limit is 1048575; entries earlier in the list have already been moved when
            // this throws.
            if (temp.GetRow() + count > 1048575)
            {
                throw new RecordException(ErrorCode.ArgumentOutOfRange, "");
            }
            temp.SetRow(temp.GetRow() + count);
            if (temp.GetRecord().Mode() != PlacementType.MoveAndSize)
            {
                continue;
            }

            CellRecord6 record = temp.GetRecord();
            // end is row plus the size of the change, so the measured span covers the inserted or
            // deleted band for either sign.
            int end = count < 0 ? row - count : row + count;
            int span = record.MeasureSpan(row, 0, end, 0);
            CellLayout layout = record.GetProperties().GetLayout();
            if (count >= 0)
            {
                layout.SetColumnIndex(layout.GetColumnIndex() + span);
            }
            else
            {
                layout.SetColumnIndex(layout.GetColumnIndex() - span);
            }
        }
    }

    /// <summary>
    /// Mirrors ResizeRows for columns, with a column limit of 16383; for MoveAndSize records the
    /// span measured across the changed columns adjusts the layout row index.
    /// </summary>
    internal void ResizeColumns(int column, int count)
    {
        if (count == 0)
        {
            return;
        }

        CellRange9 temp;
        for (int i = 0; i < this.Count; i++)
        {
            temp = this[i];
            if (column > temp.GetColumn())
            {
                continue;
            }
            if (count < 0 && column - count > temp.GetColumn())
            {
                this.RemoveAt(i);
                this.book.GetShapes().RemoveShape(temp.GetRecord());
                i--;
            }
            if (temp.GetColumn() + count > 16383)
            {
                throw new RecordException(ErrorCode.ArgumentOutOfRange, "");
            }
            temp.SetColumn(temp.GetColumn() + count);
            if (temp.GetRecord().Mode() != PlacementType.MoveAndSize)
            {
                continue;
            }

            CellRecord6 record = temp.GetRecord();
            // As in ResizeRows, end is column plus the size of the change.
            int end = count < 0 ? column - count : column + count;
            int span = record.MeasureColumnSpan(column, 0, end, 0);
            CellLayout layout = record.GetProperties().GetLayout();
            if (count >= 0)
            {
                layout.SetRowIndex(layout.GetRowIndex() + span);
            }
            else
            {
                layout.SetRowIndex(layout.GetRowIndex() - span);
            }
        }
    }

    /// <summary>
    /// Directions other than the four handled here do nothing.
    /// </summary>
    internal void ShiftCells(CellRange4 range, int count, Align direction)
    {
        switch (direction)
        {
            case Align.Down:
                this.ShiftDown(range, count);
                break;
            case Align.Left:
                this.ShiftLeft(range, count);
                break;
            case Align.Right:
                this.ShiftRight(range, count);
                break;
            case Align.Up:
                this.ShiftUp(range, count);
                break;
        }
    }

    /// <summary>
    /// Entries in the range's rows at or right of FirstColumn are handled: those inside the range
    /// are removed, and those right of it move left by count, with the record's left set to
    /// ResolveTop() minus count, clamped at 0.
    /// </summary>
    private void ShiftLeft(CellRange4 range, int count)
    {
        CellRange9 temp;
        int row, column, left;
        for (int i = 0; i < this.Count; i++)
        {
            temp = this[i];
            row = temp.GetRow();
            column = temp.GetColumn();
            if (row < range.FirstRow || row > range.LastRow || column < range.FirstColumn)
            {
                continue;
            }
            if (column > range.LastColumn)
            {
                temp.SetColumn(temp.GetColumn() - count);
                left = temp.GetRecord().ResolveTop() - count;
                if (left < 0)
                {
                    left = 0;
                }
                temp.GetRecord().SetLeft(left);
            }
            else
            {
                this.book.GetShapes().RemoveShape(temp.GetRecord());
                i--;
            }
        }
    }

    /// <summary>
    /// Column-wise counterpart of ShiftLeft: entries inside the range are removed, and entries
    /// below it move up by count, with the record's top set to ResolveLeft() minus count, clamped
    /// at 0.
    /// </summary>
    private void ShiftUp(CellRange4 range, int count)
    {
        CellRange9 temp;
        int row, column, top;
        for (int i = 0; i < this.Count; i++)
        {
            temp = this[i];
            row = temp.GetRow();
            column = temp.GetColumn();
            if (column < range.FirstColumn || column > range.LastColumn || row < range.FirstRow)
            {
                continue;
            }
            if (row > range.LastRow)
            {
                temp.SetRow(row - count);
                top = temp.GetRecord().ResolveLeft() - count;
                if (top < 0)
                {
                    top = 0;
                }
                temp.GetRecord().SetTop(top);
            }
            else
            {
                this.book.GetShapes().RemoveShape(temp.GetRecord());
                i--;
            }
        }
    }

    /// <summary>
    /// Entries in the range's rows at or right of FirstColumn move right by count and none are
    /// removed; MoveAndSize records add the span of the inserted columns to the layout row index.
    /// </summary>
    private void ShiftRight(CellRange4 range, int count)
    {
        CellRange9 temp;
        for (int i = 0; i < this.Count; i++)
        {
            temp = this[i];
            if (temp.GetRow() < range.FirstRow || temp.GetRow() > range.LastRow || temp.GetColumn() < range.FirstColumn)
            {
                continue;
            }
            temp.SetColumn(temp.GetColumn() + count);
            if (temp.GetRecord().Mode() != PlacementType.MoveAndSize)
            {
                continue;
            }
            int span = temp.GetRecord().MeasureColumnSpan(range.FirstColumn, 0, range.FirstColumn + count, 0);
            CellLayout layout = temp.GetRecord().GetProperties().GetLayout();
            layout.SetRowIndex(layout.GetRowIndex() + span);
        }
    }

    /// <summary>
    /// Entries in the range's columns at or below FirstRow move down by count; MoveAndSize records
    /// add the span of the inserted rows to the layout column index.
    /// </summary>
    private void ShiftDown(CellRange4 range, int count)
    {
        CellRange9 temp;
        for (int i = 0; i < this.Count; i++)
        {
            temp = this[i];
            if (temp.GetRow() < range.FirstRow || temp.GetColumn() < range.FirstColumn || temp.GetColumn() > range.LastColumn)
            {
                continue;
            }
            temp.SetRow(temp.GetRow() + count);
            if (temp.GetRecord().Mode() != PlacementType.MoveAndSize)
            {
                continue;
            }
            int span = temp.GetRecord().MeasureSpan(range.FirstRow, 0, range.FirstRow + count, 0);
            CellLayout layout = temp.GetRecord().GetProperties().GetLayout();
            layout.SetColumnIndex(layout.GetColumnIndex() + span);
        }
    }

    #endregion other methods
}
