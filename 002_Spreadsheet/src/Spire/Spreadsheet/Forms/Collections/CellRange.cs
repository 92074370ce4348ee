/*
 * Holds a worksheet's cells in a two-level sorted structure and exposes them as a collection with
 * its own cursor. The rows list holds one list per row, ordered by row number, and each of those
 * holds SheetCell objects ordered by column. Every lookup by coordinates goes through the
 * recursive binary searches FindRow and GetCell, and the add and remove helpers keep both orders
 * and drop rows that become empty. Separate bounds feed the geometry members and, when
 * partialRange is set, the cursor limits. The instance is its own enumerator, so each foreach over
 * it resets and moves that one shared cursor.
 */
using Spire.Spreadsheet.Forms.Utility;
using System;
using System.Collections;

namespace Spire.Spreadsheet.Forms.Collections
{
    public class CellRange : ICollection, IEnumerator
    {
        private float[] colwidths;
        /// <summary>
        /// Cursor used by Current and the Move methods. Current reads it as list positions
        /// (rows[currentRow][currentColumn]), not as sheet row and column numbers.
        /// </summary>
        private int currentRow;
        private int currentColumn;
        /// <summary>
        /// Inclusive bounds of the range, used by Width, Height, the union, intersection and offset
        /// methods, and by the cursor when partialRange is true.
        /// </summary>
        internal int TopRow;
        internal int LeftColumn;
        internal int BottomRow;
        internal int RightColumn;
        /// <summary>
        /// True only when a bounded constructor was used. It switches MoveNext, Reset, MoveToEnd
        /// and MovePrevious from the stored lists' sizes to the bounds above.
        /// </summary>
        private bool partialRange;
        /// <summary>
        /// Outer list of row lists, sorted by the RowNumber of each inner list's first cell. No
        /// inner list is left empty, because the searches read element 0 without a check.
        /// </summary>
        private ArrayList rows = new ArrayList();
        private Worksheet2 worksheet;

        /// <summary>
        /// Builds a range with no bounds set, so partialRange stays false and cursor movement spans
        /// all stored cells.
        /// </summary>
        internal CellRange(Worksheet2 workSheet)
        {
            worksheet = workSheet;
        }

        internal CellRange(Worksheet2 workSheet, int rowFrom, int columnFrom, int rowTo, int columnTo)
        {
            worksheet = workSheet;
            TopRow = rowFrom;
            LeftColumn = columnFrom;
            BottomRow = rowTo;
            RightColumn = columnTo;
            partialRange = true;
        }

        internal CellRange(Worksheet2 workSheet, string rangeName)
        {
            worksheet = workSheet;
            int colFrom;
            int rowFrom;
            int colTo;
            int rowTo;
            // The parser returns row before column for each corner. The assignments below map them
            // onto the four bounds in that order.
            CellReferenceConverter.ParseRangeBounds(rangeName, out rowFrom, out colFrom, out rowTo, out colTo);
            TopRow = rowFrom;
            LeftColumn = colFrom;
            BottomRow = rowTo;
            RightColumn = colTo;
            partialRange = true;
        }

        /// <summary>
        /// Returns the position in rows of the list for the given row number, or -1 if there is
        /// none or rows is empty. It checks both ends, then recurses on the half containing the
        /// midpoint. Example: row numbers [2,5,9], search 7: ends miss, the middle 5 &lt; 7
        /// recurses on (1,2), and mid equals low, so it returns -1.
        /// </summary>
        private int FindRow(int row, int low, int high)
        {
            if (rows.Count == 0)
                return -1;

            ArrayList aRow = (ArrayList)rows[low];
            SheetCell cell = (SheetCell)aRow[0];
            if (cell.RowNumber == row)
                return low;

            aRow = (ArrayList)rows[high];
            cell = (SheetCell)aRow[0];
            if (cell.RowNumber == row)
                return high;

            int idx = low + ((high - low) / 2);
            ArrayList row1 = (ArrayList)rows[idx];
            cell = (SheetCell)row1[0];
            int midRow = cell.RowNumber;

            if (midRow == row)
                return idx;
            // Once mid equals low, the window has at most two entries and both were just checked,
            // so the value is absent. Without this the recursion would never shrink.
            if (low == idx)
                return -1;

            if (midRow > row)
                return FindRow(row, low, idx);
            else
                return FindRow(row, idx, high);
        }

        /// <summary>
        /// Same search as FindRow, but on one row list by ColumnNumber. Returns the position or -1.
        /// The list must be non-empty, since aRow[low] is read first.
        /// </summary>
        private int GetCell(ArrayList aRow, int col, int low, int high)
        {
            int mid;
            SheetCell found;

            found = (SheetCell)aRow[low];
            if (found.ColumnNumber == col)
                return low;

            found = (SheetCell)aRow[high];
            if (found.ColumnNumber == col)
                return high;

            mid = low + ((high - low) / 2);
            found = (SheetCell)aRow[mid];
            int midColumn = found.ColumnNumber;

            if (midColumn == col)
                return mid;
            if (low == mid)
                return -1;

            if (midColumn > col)
                return GetCell(aRow, col, low, mid);
            else
                return GetCell(aRow, col, mid, high);
        }

        /// <summary>
        /// Looks up the row list first, then the column within it. Returns null if either is absent
        /// and never creates a cell.
        /// </summary>
        private SheetCell SearchForCell(int row, int col)
        {
            int rowIdx = FindRow(row, 0, rows.Count - 1);
            if (rowIdx < 0)
                return null;

            ArrayList aRow = (ArrayList)rows[rowIdx];
            int cellIdx = GetCell(aRow, col, 0, aRow.Count - 1);
            if (cellIdx < 0)
                return null;

            return (SheetCell)aRow[cellIdx];
        }

        /// <summary>
        /// Variant that returns an insertion point: the index of the matching row when rowExist is
        /// true, otherwise where a new row must go to keep rows sorted. Example with row numbers
        /// [2,5,9]: 1 gives 0, 12 gives 3, and 7 ends with mid equal to low at (1,2) and returns 2.
        /// </summary>
        private int FindRow(int row, int low, int high, out bool rowExist)
        {
            if (rows.Count == 0)
            {
                rowExist = false;
                return 0;
            }

            ArrayList aRow = (ArrayList)rows[low];
            SheetCell rec = (SheetCell)aRow[0];
            if (rec.RowNumber == row)
            {
                rowExist = true;
                return low;
            }
            if (rec.RowNumber > row)
            {
                rowExist = false;
                return low;
            }

            aRow = (ArrayList)rows[high];
            rec = (SheetCell)aRow[0];
            if (rec.RowNumber == row)
            {
                rowExist = true;
                return high;
            }
            if (rec.RowNumber < row)
            {
                rowExist = false;
                return high + 1;
            }

            int idx = low + ((high - low) / 2);
            aRow = (ArrayList)rows[idx];
            rec = (SheetCell)aRow[0];
            int midRow = rec.RowNumber;

            if (midRow == row)
            {
                rowExist = true;
                return idx;
            }
            if (low == idx)
            {
                rowExist = false;
                return low + 1;
            }

            if (midRow > row)
                return FindRow(row, low, idx, out rowExist);
            else
                return FindRow(row, idx, high, out rowExist);
        }

        /// <summary>
        /// Column counterpart of the insertion-point FindRow. When foundCell is false, it returns
        /// the position of the first cell with a larger column, or Count when all are smaller.
        /// Example with columns [1,4,8] and col 5: it returns 2.
        /// </summary>
        private int GetCell(ArrayList aRow, int col, int low, int high, out bool foundCell)
        {
            int mid;
            SheetCell found;

            found = (SheetCell)aRow[low];
            if (found.ColumnNumber == col)
            {
                foundCell = true;
                return low;
            }
            if (found.ColumnNumber > col)
            {
                foundCell = false;
                return low;
            }

            found = (SheetCell)aRow[high];
            if (found.ColumnNumber == col)
            {
                foundCell = true;
                return high;
            }
            if (found.ColumnNumber < col)
            {
                foundCell = false;
                return high + 1;
            }

            mid = low + ((high - low) / 2);
            found = (SheetCell)aRow[mid];
            int midColumn = found.ColumnNumber;

            if (midColumn == col)
            {
                foundCell = true;
                return mid;
            }
            if (low == mid)
            {
                foundCell = false;
                return low + 1;
            }

            if (midColumn > col)
                return GetCell(aRow, col, low, mid, out foundCell);
            else
                return GetCell(aRow, col, mid, high, out foundCell);
        }

        /// <summary>
        /// Inserts a cell at its sorted place, creating a new row list when the row is absent. If a
        /// cell already occupies that row and column, the new one is silently not stored.
        /// </summary>
        private void AddCell(SheetCell cell)
        {
            bool foundRow;
            int idx = FindRow(cell.RowNumber, 0, rows.Count - 1, out foundRow);
            if (foundRow)
            {
                ArrayList arow = (ArrayList)rows[idx];
                bool foundCell;
                int cellidx = GetCell(arow, cell.ColumnNumber, 0, arow.Count - 1, out foundCell);
                if (!foundCell)
                    arow.Insert(cellidx, cell);
            }
            else
            {
                ArrayList arow = new ArrayList();
                arow.Add(cell);
                rows.Insert(idx, arow);
            }
        }

        /// <summary>
        /// Removes the cell entry without calling ClearCell on it, so SwapCells can reinsert the
        /// same object. It also drops the row list once it is empty, keeping the no-empty-rows
        /// rule.
        /// </summary>
        private void RemoveCell(int row, int col)
        {
            int rowIdx = FindRow(row, 0, rows.Count - 1);
            if (rowIdx >= 0)
            {
                ArrayList aRow = (ArrayList)rows[rowIdx];
                int cellIdx = GetCell(aRow, col, 0, aRow.Count - 1);
                if (cellIdx >= 0)
                {
                    aRow.RemoveAt(cellIdx);
                    if (aRow.Count == 0)
                        rows.RemoveAt(rowIdx);
                }
            }
        }

        /// <summary>
        /// Reading this indexer has side effects. It first raises the worksheet's used-range maxima
        /// to include the coordinates, then creates and stores an empty cell if none exists.
        /// Example: row 10 with MaximumRowIndex 5 sets the row maximum to 11.
        /// </summary>
        internal SheetCell this[int row, int col]
        {
            get
            {
                SheetCell found;

                if (row >= worksheet.MaximumRowIndex)
                    worksheet.SetUsedRangeMaxRowIndex(row + 1);
                if (col >= worksheet.MaximumColumnIndex)
                    worksheet.SetUsedRangeMaxColumnIndex(col + 1);

                // Negative coordinates return null but are checked only after the used-range
                // update above.
                if (row < 0 || col < 0)
                    return null;

                found = SearchForCell(row, col);
                if (found == null)
                {
                    found = new SheetCell(worksheet, row, col);
                    AddCell(found);
                }
                return found;
            }
        }

        /// <summary>
        /// Parses an A1-style reference into row and column, then goes through the creating indexer
        /// above.
        /// </summary>
        internal SheetCell this[string cellName]
        {
            get
            {
                int row, col;
                CellReferenceConverter.ParseCellReference(cellName, out row, out col);
                return this[row, col];
            }
        }

        /// <summary>
        /// Unlike the indexer, this leaves the structure and the used range unchanged and returns
        /// null for an absent cell.
        /// </summary>
        internal SheetCell GetExistingCell(int row, int col)
        {
            SheetCell found;
            found = SearchForCell(row, col);
            if (found != null)
            {
                return found;
            }
            return null;
        }

        /// <summary>
        /// Calls ClearCell on the cell before removing it from the lists, and removes the row list
        /// if it becomes empty.
        /// </summary>
        internal void ClearCell(int row, int col)
        {
            int rowIdx = FindRow(row, 0, rows.Count - 1);
            if (rowIdx >= 0)
            {
                ArrayList aRow = (ArrayList)rows[rowIdx];
                int cellIdx = GetCell(aRow, col, 0, aRow.Count - 1);
                if (cellIdx > -1)
                {
                    SheetCell c = (SheetCell)aRow[cellIdx];
                    c.ClearCell();
                    aRow.RemoveAt(cellIdx);
                    if (aRow.Count == 0)
                        rows.RemoveAt(rowIdx);
                }
            }
        }

        /// <summary>
        /// Clears and drops one row's cells. Row numbers of later rows are not changed here, as
        /// ShiftForDelete does that.
        /// </summary>
        internal void RemoveRow(int row)
        {
            int rowIdx = FindRow(row, 0, rows.Count - 1);
            if (rowIdx >= 0)
            {
                ArrayList aRow = (ArrayList)rows[rowIdx];
                foreach (SheetCell rec in aRow)
                {
                    rec.ClearCell();
                }
                aRow.Clear();
                rows.RemoveAt(rowIdx);
            }
        }

        /// <summary>
        /// Runs the column search once per stored row, collecting matches in row order.
        /// </summary>
        internal ArrayList GetCellsInColumn(int col)
        {
            ArrayList colArray = new ArrayList();
            foreach (ArrayList row in rows)
            {
                int cellIdx = GetCell(row, col, 0, row.Count - 1);
                if (cellIdx >= 0)
                {
                    colArray.Add(row[cellIdx]);
                }
            }
            return colArray;
        }

        /// <summary>
        /// Removes and clears the cell at col in every row. Row lists that become empty are removed
        /// afterwards, not inside the loop, so the indices being visited stay valid.
        /// </summary>
        internal void RemoveColumn(int col)
        {
            ArrayList emptyRows = new ArrayList();
            for (int rowIdx = 0; rowIdx < rows.Count; rowIdx++)
            {
                ArrayList row = (ArrayList)rows[rowIdx];
                int cellIdx = GetCell(row, col, 0, row.Count - 1);
                if (cellIdx >= 0)
                {
                    SheetCell cell = (SheetCell)row[cellIdx];
                    cell.ClearCell();
                    row.RemoveAt(cellIdx);
                    if (row.Count == 0)
                    {
                        emptyRows.Add(rowIdx);
                    }
                }
            }
            // The recorded indices are removed from highest to lowest, so each RemoveAt does not
            // shift the positions still waiting to be removed.
            emptyRows.Sort();
            emptyRows.Reverse();
            foreach (int i in emptyRows)
            {
                rows.RemoveAt(i);
            }
        }

        /// <summary>
        /// Calls ClearCell on every stored cell before emptying the lists. The bounds are left
        /// unchanged.
        /// </summary>
        internal void ClearAll()
        {
            foreach (ArrayList arow in rows)
            {
                foreach (SheetCell cell in arow)
                {
                    cell.ClearCell();
                }
                arow.Clear();
            }
            rows.Clear();
        }

        /// <summary>
        /// Returns a new list holding the row's cells, so callers can change it without touching
        /// the stored row. An absent row yields an empty list.
        /// </summary>
        internal ArrayList GetCellsInRow(int row)
        {
            ArrayList row2 = new ArrayList();
            int rowIdx = FindRow(row, 0, rows.Count - 1);
            if (rowIdx < 0)
            {
                return row2;
            }
            row2.AddRange((ArrayList)rows[rowIdx]);
            return row2;
        }

        /// <summary>
        /// A negative insertRow means a column insert at insertCol, and a negative insertCol means
        /// a row insert at insertRow. Each stored cell at or past that point is renumbered by one,
        /// and the merged-cell list is updated by one as well. It returns that update's list, or
        /// null when neither argument is negative.
        /// </summary>
        internal ArrayList ShiftForInsert(int insertRow, int insertCol)
        {
            ArrayList arows = null;
            bool found;

            if (insertRow < 0)
            {
                for (int rowIdx = 0; rowIdx < rows.Count; rowIdx++)
                {
                    ArrayList row = (ArrayList)rows[rowIdx];
                    // Whether or not a cell exists at insertCol, the returned position is the
                    // first cell whose column is at least insertCol, so all of those move right.
                    // Shifting them all by the same amount keeps the row sorted.
                    int colIdx = GetCell(row, insertCol, 0, row.Count - 1, out found);
                    for (int i = colIdx; i < row.Count; i++)
                    {
                        SheetCell cell = (SheetCell)row[i];
                        cell.SetColumn(cell.ColumnNumber + 1);
                    }
                }
                arows = worksheet.MergedCells.ModifyMergedCells(worksheet.SheetIndex,
                    SheetEdit.ActionType.Insert,
                    SheetEdit.DirectionType.Column,
                    insertCol,
                    1);
            }
            if (insertCol < 0)
            {
                // The insertion-point search gives the first row list at or after insertRow, so
                // that row and every later one move down.
                int startIdx = FindRow(insertRow, 0, rows.Count - 1, out found);
                for (int idx = startIdx; idx < rows.Count; idx++)
                {
                    ArrayList row = (ArrayList)rows[idx];
                    foreach (SheetCell cell in row)
                    {
                        cell.SetRow(cell.RowNumber + 1);
                    }
                }
                arows = worksheet.MergedCells.ModifyMergedCells(worksheet.SheetIndex,
                    SheetEdit.ActionType.Insert,
                    SheetEdit.DirectionType.Row,
                    insertRow,
                    1);
            }
            return arows;
        }

        /// <summary>
        /// Mirror of ShiftForInsert with else-if, so only one branch runs. Cells strictly past the
        /// start column or row move back by one, and the merged-cell list receives a one-line
        /// delete.
        /// </summary>
        internal ArrayList ShiftForDelete(int startRow, int startCol)
        {
            ArrayList arows = null;
            bool found;

            if (startRow < 0)
            {
                for (int rowIdx = 0; rowIdx < rows.Count; rowIdx++)
                {
                    ArrayList row = (ArrayList)rows[rowIdx];
                    int colIdx = GetCell(row, startCol, 0, row.Count - 1, out found);
                    // A cell exactly at startCol is skipped and keeps its number, so only cells to
                    // its right move left. Example with columns [2,3,5] and startCol 3: columns
                    // become 2,3,4.
                    if (found)
                        colIdx++;
                    for (int i = colIdx; i < row.Count; i++)
                    {
                        SheetCell cell = (SheetCell)row[i];
                        cell.SetColumn(cell.ColumnNumber - 1);
                    }
                }
                arows = worksheet.MergedCells.ModifyMergedCells(worksheet.SheetIndex,
                    SheetEdit.ActionType.Delete,
                    SheetEdit.DirectionType.Column,
                    startCol,
                    1);
            }
            else if (startCol < 0)
            {
                int startIdx = FindRow(startRow, 0, rows.Count - 1, out found);
                if (found)
                    startIdx++;
                for (int idx = startIdx; idx < rows.Count; idx++)
                {
                    ArrayList row = (ArrayList)rows[idx];
                    foreach (SheetCell cell in row)
                    {
                        cell.SetRow(cell.RowNumber - 1);
                    }
                }
                arows = worksheet.MergedCells.ModifyMergedCells(worksheet.SheetIndex,
                    SheetEdit.ActionType.Delete,
                    SheetEdit.DirectionType.Row,
                    startRow,
                    1);
            }

            return arows;
        }

        /// <summary>
        /// Swaps whatever is stored at two positions, moving a single existing cell if only one is
        /// present. Both entries are removed before either is re-added, because AddCell ignores a
        /// cell whose position is still occupied. Re-adding also places each cell at its new sorted
        /// position.
        /// </summary>
        internal void SwapCells(int oldRow, int oldCol, int newRow, int newCol)
        {
            SheetCell record = null;
            SheetCell record2 = null;
            record = GetExistingCell(oldRow, oldCol);
            record2 = GetExistingCell(newRow, newCol);
            RemoveCell(oldRow, oldCol);
            RemoveCell(newRow, newCol);
            if (record != null)
            {
                record.SetRow(newRow);
                record.SetColumn(newCol);
                AddCell(record);
            }
            if (record2 != null)
            {
                record2.SetRow(oldRow);
                record2.SetColumn(oldCol);
                AddCell(record2);
            }
        }

        /// <summary>
        /// Writes cells row by row, in column order, into array starting at index. The index
        /// advances by each row's count.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            foreach (ArrayList row in rows)
            {
                row.CopyTo(array, index);
                index += row.Count;
            }
        }

        public int Top
        {
            get { return TopRow; }
        }

        public int Left
        {
            get { return LeftColumn; }
        }

        public int Bottom
        {
            get { return BottomRow; }
        }

        public int Right
        {
            get { return RightColumn; }
        }

        /// <summary>
        /// Both bounds are inclusive: Left 2 and Right 4 give 3.
        /// </summary>
        public int Width
        {
            get { return RightColumn - LeftColumn + 1; }
        }

        public int Height
        {
            get { return BottomRow - TopRow + 1; }
        }

        /// <summary>
        /// Counts stored cells, not the Width times Height of the bounds. It walks every row list
        /// on each call.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;

                foreach (ArrayList row in rows)
                {
                    count += row.Count;
                }
                return count;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public object SyncRoot
        {
            get
            {
                return null;
            }
        }

        public object Current
        {
            get
            {
                // Any cursor position outside the stored lists, including the -1 set by Reset,
                // yields null instead of throwing.
                if (currentRow >= 0)
                {
                    if (currentRow < rows.Count)
                    {
                        ArrayList row = (ArrayList)rows[currentRow];
                        if (currentColumn >= 0)
                        {
                            if (currentColumn < row.Count)
                            {
                                return row[currentColumn];
                            }
                            return null;
                        }
                        return null;
                    }
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Sets the cursor to the top-left bound values, which Current then reads as list
        /// positions.
        /// </summary>
        public void FirstCell()
        {
            currentColumn = LeftColumn;
            currentRow = TopRow;
        }

        /// <summary>
        /// When the cursor is before the start or past the last row, this moves to the first
        /// position, provided any row is stored. Otherwise it steps across the current row, then to
        /// the next row's first position. Example for full mode with rows of 2 and 1 cells,
        /// starting from Reset: (0,0), (0,1), (1,0), then false.
        /// </summary>
        public bool MoveNext()
        {
            ArrayList row;
            if (currentRow < 0 || currentRow >= (partialRange ? BottomRow + 1 : rows.Count))
            {
                if (rows.Count <= 0)
                    return false;

                currentRow = partialRange ? TopRow : 0;
                currentColumn = partialRange ? LeftColumn : 0;
                return true;
            }
            else
            {
                row = (ArrayList)rows[currentRow];
                if (currentColumn + 1 < (partialRange ? RightColumn : row.Count))
                {
                    currentColumn++;
                    return true;
                }

                // At the last row this returns false without moving the cursor, so further calls
                // keep returning false until Reset.
                if (currentRow + 1 >= (partialRange ? BottomRow : rows.Count))
                {
                    return false;
                }
                else
                {
                    currentRow++;
                    currentColumn = partialRange ? LeftColumn : 0;
                    return true;
                }
            }
        }

        /// <summary>
        /// Iterates this same instance, so the shared cursor is reset and then left at the end. A
        /// caller mid-enumeration of this range loses its position.
        /// </summary>
        public void PopulateValues(object Value)
        {
            SheetCell cell;
            foreach (object c in this)
            {
                cell = (SheetCell)c;
                cell.PopulateValue(Value);
            }
            return;
        }

        public void SetStyles(CellStyle style)
        {
            SheetCell cell;
            foreach (object c in this)
            {
                cell = (SheetCell)c;
                cell.ApplyStyle(style);
            }
            return;
        }

        /// <summary>
        /// Puts the cursor one step before the first position, so the first MoveNext lands on it.
        /// </summary>
        public void Reset()
        {
            currentRow = partialRange ? TopRow - 1 : -1;
            currentColumn = partialRange ? LeftColumn - 1 : -1;
            return;
        }

        public void Merge()
        {
            worksheet.Merge(TopRow, LeftColumn, BottomRow, RightColumn);
        }

        public void Unmerge()
        {
            worksheet.Unmerge(new CellRangeInfo(TopRow, LeftColumn, BottomRow, RightColumn));
        }

        /// <summary>
        /// Returns this object, not a new enumerator. Two enumerations of the same range therefore
        /// share and disturb one cursor.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            Reset();
            return this;
        }

        /// <summary>
        /// Places the cursor at the list positions of the requested cell, or at its insertion
        /// point, and returns whether the cell exists. If the row is absent, the column position is
        /// set to 0.
        /// </summary>
        internal bool MoveToCell(int row, int col)
        {
            bool foundCell;
            int rowIdx = FindRow(row, 0, rows.Count - 1, out foundCell);
            if (foundCell)
            {
                ArrayList aRow = (ArrayList)rows[rowIdx];
                int cellIdx = GetCell(aRow, col, 0, aRow.Count - 1, out foundCell);
                currentRow = rowIdx;
                currentColumn = cellIdx;
                return foundCell;
            }
            else
            {
                currentRow = rowIdx;
                currentColumn = 0;
                return false;
            }
        }

        /// <summary>
        /// In full mode, the row position is rows.Count, one past the last row list, so Current
        /// returns null there.
        /// </summary>
        internal void MoveToEnd()
        {
            currentRow = partialRange ? BottomRow : rows.Count;
            currentColumn = partialRange ? LeftColumn : 0;
            return;
        }

        /// <summary>
        /// Steps back one column, or to the last position of the previous row. When it cannot move,
        /// it resets the cursor to before the start and returns false.
        /// </summary>
        internal bool MovePrevious()
        {
            ArrayList row;
            if (currentRow >= 0 && currentColumn >= 0)
            {
                if (currentColumn - 1 >= 0)
                {
                    currentColumn--;
                    return true;
                }

                if (currentRow - 1 >= 0)
                {
                    currentRow--;
                    row = (ArrayList)rows[currentRow];
                    currentColumn = partialRange ? RightColumn : row.Count - 1;
                    return true;
                }
            }

            currentRow = partialRange ? TopRow - 1 : -1;
            currentColumn = partialRange ? LeftColumn - 1 : -1;
            return false;
        }

        public CellRange UnionRange(CellRange rangeInfo)
        {
            return UnionRange(this, rangeInfo);
        }

        /// <summary>
        /// Returns the smallest bounding box of both ranges as a new, unbounded range with no
        /// stored cells. Example: (1,1)-(3,3) with (5,2)-(6,4) gives (1,1)-(6,4).
        /// </summary>
        public CellRange UnionRange(CellRange r1, CellRange r2)
        {
            CellRange cellRange = new CellRange(worksheet);
            cellRange.LeftColumn = Math.Min(r1.LeftColumn, r2.LeftColumn);
            cellRange.RightColumn = Math.Max(r1.RightColumn, r2.RightColumn);
            cellRange.TopRow = Math.Min(r1.TopRow, r2.TopRow);
            cellRange.BottomRow = Math.Max(r1.BottomRow, r2.BottomRow);
            if (cellRange.LeftColumn > cellRange.RightColumn || cellRange.TopRow > cellRange.BottomRow)
            {
                cellRange = new CellRange(worksheet);
                return cellRange;
            }
            return cellRange;
        }

        public CellRange IntersectRange(CellRange rangeInfo)
        {
            return IntersectRange(this, rangeInfo);
        }

        /// <summary>
        /// Returns the overlap of the two bounds, or null when they do not overlap. Example:
        /// (1,1)-(3,3) with (2,2)-(6,4) gives (2,2)-(3,3). The result holds no cells.
        /// </summary>
        public CellRange IntersectRange(CellRange r1, CellRange r2)
        {
            CellRange cellRange;
            cellRange = new CellRange(worksheet);
            cellRange.LeftColumn = Math.Max(r1.LeftColumn, r2.LeftColumn);
            cellRange.RightColumn = Math.Min(r1.RightColumn, r2.RightColumn);
            cellRange.TopRow = Math.Max(r1.TopRow, r2.TopRow);
            cellRange.BottomRow = Math.Min(r1.BottomRow, r2.BottomRow);
            if (cellRange.LeftColumn > cellRange.RightColumn || cellRange.TopRow > cellRange.BottomRow)
            {
                cellRange = null;
                return cellRange;
            }
            return cellRange;
        }

        /// <summary>
        /// Shifts a clone's four bounds by the offsets. The original range and its cells are left
        /// as they are.
        /// </summary>
        public CellRange OffsetRange(int rowOffset, int colOffset)
        {
            CellRange range = (CellRange)Clone();
            range.TopRow += rowOffset;
            range.BottomRow += rowOffset;
            range.LeftColumn += colOffset;
            range.RightColumn += colOffset;
            return range;
        }

        /// <summary>
        /// The clone gets only the worksheet and the four bounds. Stored cells, the cursor and
        /// partialRange are not carried over, so partialRange is false in the copy.
        /// </summary>
        public virtual object Clone()
        {
            CellRange range = new CellRange(worksheet);
            CopyAllMembers(range);
            return range;
        }

        protected void CopyAllMembers(CellRange rg)
        {
            rg.worksheet = worksheet;
            rg.TopRow = TopRow;
            rg.LeftColumn = LeftColumn;
            rg.BottomRow = BottomRow;
            rg.RightColumn = RightColumn;
            return;
        }
    }
}
