/*
 * Caches the cell values of one rectangular region and serves them as results shaped to a
 * requested range. The constructor wraps the region's binding in one CellEntry, or in one
 * CellEntry per sheet when a multi-sheet address comes with an ArrayExpression. On first Resolve
 * each empty entry fills itself. It uses Load to read the current workbook's sparse row store
 * within the binding's bounds, or Store to read another workbook cell by cell across the whole
 * region. Fetch then maps the cached block onto the requested range. The private readers also
 * write the entry's rowOffset and columnOffset fields as a side effect, which their callers read
 * right afterwards.
 */
using System;
using System.Text;

internal class RegionSlice
{
    internal CellAddress address;

    /// <summary>
    /// Despite the names, startX holds the region's first row and startY (next line) its last row;
    /// both columns are narrowed to short in the constructor.
    /// </summary>
    internal int startX;
    internal int startY;
    internal short firstColumn;
    internal short lastColumn;

    // Either a single CellEntry, or one CellEntry per sheet of a multi-sheet reference.
    private Object entries;

    /// <summary>
    /// Incremented once at the start of every Resolve call, before any loading.
    /// </summary>
    internal int version = 1;

    public RegionSlice(CellRange6 A_0, CellAddress A_1, Binding A_2)
    {
        this.address = A_1;
        this.startX = A_0.FirstRow();
        this.firstColumn = (short)A_0.FirstColumn();
        this.startY = A_0.LastRow();
        this.lastColumn = (short)A_0.LastColumn();
        // Resolve casts entries to CellEntry[] whenever FirstSheet != LastSheet, so a multi-sheet
        // address must come with an ArrayExpression whose items are in sheet order.
        if (A_1.FirstSheet != A_1.LastSheet && A_2 is ArrayExpression)
        {
            Binding[] items = ((ArrayExpression)A_2).GetItems();
            CellEntry[] cellEntries = new CellEntry[items.Length];
            this.entries = cellEntries;
            for (int l = 0; l < cellEntries.Length; l++)
                cellEntries[l] = new CellEntry(items[l]);
        }
        else
            this.entries = new CellEntry(A_2);
    }

    /// <summary>
    /// Compares the region with the rectangle of rows A_0..A_2 and columns A_1..A_3. It returns 0
    /// if they are disjoint, 1 for a partial overlap, 2 if the region lies inside the rectangle, 3
    /// if they are equal and 4 if the region contains the rectangle. For example, region rows 2..5,
    /// columns 1..3 against rows 3..4, columns 1..2: startX 2 &lt; 3, startY 5 &gt;= 4, firstColumn
    /// 1 &lt;= 1 and lastColumn 3 &gt;= 2, so the result is 4.
    /// </summary>
    internal int ClassifyRelation(int A_0, int A_1, int A_2, int A_3)
    {
        if (this.startY < A_0 || this.startX > A_2 || this.lastColumn < A_1 || this.firstColumn > A_3)
            return 0;
        // Once the first rows are compared, each later branch only has to check the bounds that
        // could still break the containment the first comparison implies.
        if (this.startX < A_0)
        {
            if (this.startY < A_2 || this.firstColumn > A_1 || this.lastColumn < A_3)
                return 1;
            return 4;
        }
        if (this.startX != A_0)
        {
            if (this.startY > A_2 || this.firstColumn < A_1 || this.lastColumn > A_3)
                return 1;
            return 2;
        }
        if (this.startY < A_2)
        {
            if (this.firstColumn < A_1 || this.lastColumn > A_3)
                return 1;
            return 2;
        }
        if (this.startY != A_2)
        {
            if (this.firstColumn > A_1 || this.lastColumn < A_3)
                return 1;
            return 4;
        }
        if (this.firstColumn < A_1)
        {
            if (this.lastColumn < A_3)
                return 1;
            return 4;
        }
        if (this.firstColumn != A_1)
        {
            if (this.lastColumn > A_3)
                return 1;
            return 2;
        }
        if (this.lastColumn < A_3)
            return 2;
        if (this.lastColumn != A_3)
            return 4;
        return 3;
    }

    /// <summary>
    /// Builds the result for the requested range A_0. It fills empty entries on first use, then
    /// lets each entry place its cached cells relative to A_0.
    /// </summary>
    public Binding Resolve(CellRange6 A_0, EvalContext3 A_1)
    {
        this.version++;
        // A region in another workbook cannot use the current book's row store, so it is read
        // through Store instead of Load.
        bool otherBook = this.address.BookIndex != A_1.CurrentBookIndex();
        if (this.address.FirstSheet != this.address.LastSheet)
        {
            CellEntry[] cellEntries = (CellEntry[])this.entries;
            Binding[] results = new Binding[cellEntries.Length];
            for (int i = 0; i < results.Length; i++)
            {
                // Load and Store set a non-zero state on every path, so an entry is filled at most
                // once and later calls reuse its cached cells.
                if (cellEntries[i].IsEmpty())
                {
                    if (otherBook)
                        cellEntries[i].Store(this, this.address.FirstSheet + i, A_1);
                    else
                        cellEntries[i].Load(this, A_1.GetWorkbook().GetSheet(this.address.FirstSheet + i).GetData(), A_1);
                }
                results[i] = cellEntries[i].Fetch(this, A_0, A_1);
            }
            // One result per sheet, each sized to the requested range.
            return new ArrayExpression(results, A_0.RowCount(), A_0.ColumnCount());
        }
        CellEntry entry = (CellEntry)this.entries;
        if (entry.IsEmpty())
        {
            if (otherBook)
                entry.Store(this, this.address.FirstSheet, A_1);
            else
                entry.Load(this, A_1.GetWorkbook().GetSheet((int)this.address.FirstSheet).GetData(), A_1);
        }
        return entry.Fetch(this, A_0, A_1);
    }

    /// <summary>
    /// Formats the start cell (first row, first column) and the end cell (last row, last column),
    /// separated by a colon.
    /// </summary>
    public override String ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(AddressParser.FormatCell(this.startX, (int)this.firstColumn));
        builder.Append(':');
        builder.Append(AddressParser.FormatCell(this.startY, (int)this.lastColumn));
        return builder.ToString();
    }

    /// <summary>
    /// state 0 means not yet loaded and data still holds the Binding. In state 1 data is a Cell[]
    /// laid along a row, in state 2 a Cell[] laid down a column, and in state 3 an Object[] holding
    /// a Cell[][] grid and an optional int[] of per-row column offsets.
    /// </summary>
    private class CellEntry
    {
        private Object data;
        /// <summary>
        /// Both offsets give the position of the cached block's first cell relative to the region's
        /// top-left corner, once Load or Store has finished.
        /// </summary>
        private int rowOffset;
        private int columnOffset;
        private byte state;

        internal CellEntry(Binding A_0)
        {
            this.state = 0;
            this.data = A_0;
        }

        internal bool IsEmpty()
        {
            return this.state == 0;
        }

        /// <summary>
        /// Turns region-relative offsets into positions within the requested range. For example,
        /// with region firstColumn 4, requested first column 2 and columnOffset 1, the column is 4
        /// - 2 + 1 = 3, because the first cached cell sits at absolute column 5.
        /// </summary>
        internal Binding Fetch(RegionSlice A_0, CellRange6 A_1, EvalContext3 A_2)
        {
            switch (this.state)
            {
                case 1:
                    {
                        Cell[] values = (Cell[])this.data;
                        return new ArrayResult(values, false,
                          A_0.firstColumn - A_1.FirstColumn() + this.columnOffset, A_1.ColumnCount(),
                          A_0.startX - A_1.FirstRow() + this.rowOffset, A_1.RowCount(), ValueKind.Reference);
                    }
                case 2:
                    {
                        Cell[] values = (Cell[])this.data;
                        // Same as state 1, but with the row position passed before the column
                        // position and the flag set to true.
                        return new ArrayResult(values, true,
                          A_0.startX - A_1.FirstRow() + this.rowOffset, A_1.RowCount(),
                          A_0.firstColumn - A_1.FirstColumn() + this.columnOffset, A_1.ColumnCount(), ValueKind.Reference);
                    }
                case 3:
                    {
                        Object[] parts = (Object[])this.data;
                        Cell[][] grid = (Cell[][])parts[0];
                        int row = A_0.startX - A_1.FirstRow() + this.rowOffset;
                        int column = A_0.firstColumn - A_1.FirstColumn() + this.columnOffset;
                        // offsets is null when every non-empty row starts at the same column.
                        int[] offsets = parts[1] == null ? null : (int[])parts[1];
                        return new ArrayRangeCursor(grid, row, column, offsets,
                          A_1.RowCount(), A_1.ColumnCount(), ValueKind.Reference);
                    }
                // An entry that has not been loaded yields null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads from the current workbook's sparse rows, limited to the binding's start and end
        /// row and column. These are relative to the region, so absolute positions add startX or
        /// firstColumn.
        /// </summary>
        internal void Load(RegionSlice A_0, Worksheet2 A_1, EvalContext3 A_2)
        {
            if (this.data == null)
            {
                this.state = 1;
                return;
            }
            Binding binding = (Binding)this.data;
            // The binding is consumed here, so data afterwards holds only cells or null.
            this.data = null;
            int endRow = binding.EndRow();
            // A negative end row leaves the entry loaded but empty.
            if (endRow < 0)
            {
                this.state = 1;
                return;
            }
            int startRow = binding.StartRow();
            int startColumn = binding.TailEnd();
            int endColumn = binding.EndColumn();
            // All reads below use a new EvalContext3 built from the caller's instance rather than
            // that instance itself.
            A_2 = new EvalContext3(A_2);
            if (endRow == startRow)
            {
                this.state = 1;
                if (endColumn == startColumn)
                {
                    Cell5 cell = A_1.GetCell(A_0.startX + startRow, A_0.firstColumn + startColumn);
                    Cell value = CellValueConverter.ResolveFromWriter(cell, A_2);
                    if (value == null)
                        return;
                    this.data = new Cell[] { value };
                    this.rowOffset = startRow;
                    this.columnOffset = startColumn;
                    return;
                }
                CellBlock2 rows = A_1.GetRows();
                // Only an exact row match is used here; a missing row leaves the entry empty in
                // state 1.
                int index = rows.FindRow(A_0.startX + startRow, 0, rows.Count - 1);
                if (index < 0)
                    return;
                // ReadRowSpan leaves the absolute column of the first value in columnOffset, so
                // the line after the null check subtracts firstColumn to make it region-relative.
                this.data = ReadRowSpan(rows.GetRow(index), A_0.firstColumn + startColumn, A_0.lastColumn + this.columnOffset, A_2);
                if (this.data == null)
                    return;
                this.rowOffset = startRow;
                this.columnOffset -= A_0.firstColumn;
                return;
            }
            if (endColumn == startColumn)
            {
                // The column array is padded to the full height, so rowOffset is the binding's
                // start row, not the first row that has a value.
                this.state = 2;
                this.data = ReadColumnSpan(A_1.GetRows(), A_0.firstColumn + startColumn,
                    A_0.startX + startRow, A_0.startX + endRow, A_2, endRow - startRow + 1);
                if (this.data == null)
                    return;
                this.rowOffset = startRow;
                this.columnOffset = startColumn;
                return;
            }
            CellBlock2 block = A_1.GetRows();
            // The arithmetic assumes a negative result r encodes insertion point p as -p-1. Then
            // -r-2 gives p-1, the last stored row before the end row, and -r-1 gives p, the first
            // stored row after the start row.
            int last = block.FindRow(A_0.startX + endRow, 0, block.Count - 1);
            if (last < 0)
                last = -last - 2;
            int first = block.FindRow(A_0.startX + startRow, 0, last);
            if (first < 0)
                first = -first - 1;
            Cell[][] grid = null;
            int[] offsets = null;
            int fromColumn = A_0.firstColumn + startColumn;
            int toColumn = A_0.firstColumn + endColumn;
            // Scans downward for the first stored row with values, then upward from the bottom for
            // the last one, so the grid spans only rows that have data.
            for (; first <= last; first++)
            {
                CellRange7 row = block.GetRow(first);
                Cell[] values = ReadRowSpan(row, fromColumn, toColumn, A_2);
                if (values == null)
                    continue;
                this.rowOffset = row.RowIndex;
                // Only one candidate row is left, so a single row array in state 1 is enough.
                if (first >= last)
                {
                    this.state = 1;
                    this.data = values;
                    this.rowOffset -= A_0.startX;
                    this.columnOffset -= A_0.firstColumn;
                    return;
                }
                Cell[] firstValues = values;
                int firstColumnOffset = this.columnOffset;
                for (; last > first; last--)
                {
                    row = block.GetRow(last);
                    values = ReadRowSpan(row, fromColumn, toColumn, A_2);
                    if (values == null)
                        continue;
                    if (grid == null)
                    {
                        // The grid is sized by the first row found from the bottom. For example,
                        // top value row 10 and bottom row 13 give 4 slots; rows without values
                        // stay null.
                        grid = new Cell[row.RowIndex - this.rowOffset + 1][];
                        grid[0] = firstValues;
                    }
                    grid[row.RowIndex - this.rowOffset] = values;
                    // Offsets are allocated only when a row starts at a different column than the
                    // top row. Rows already visited below it all matched the top row, so they are
                    // back-filled with its region-relative offset.
                    if (offsets != null)
                        offsets[row.RowIndex - this.rowOffset] = this.columnOffset - A_0.firstColumn;
                    else if (this.columnOffset != firstColumnOffset)
                    {
                        offsets = new int[grid.Length];
                        offsets[row.RowIndex - this.rowOffset] = this.columnOffset - A_0.firstColumn;
                        this.columnOffset = firstColumnOffset - A_0.firstColumn;
                        for (int k = row.RowIndex - this.rowOffset + 1; k < grid.Length; k++)
                            offsets[k] = this.columnOffset;
                    }
                }
                // rowOffset held an absolute row index until this point.
                this.rowOffset -= A_0.startX;
                if (grid == null)
                {
                    this.state = 1;
                    this.data = firstValues;
                    this.columnOffset = firstColumnOffset - A_0.firstColumn;
                    return;
                }
                // With per-row offsets, the shared columnOffset is zeroed and the array carries
                // the column positions.
                if (offsets != null)
                    this.columnOffset = 0;
                else
                    this.columnOffset = firstColumnOffset - A_0.firstColumn;
                break;
            }
            if (grid != null)
            {
                this.state = 3;
                this.data = new Object[] { grid, offsets };
                return;
            }
            // No stored row in range had values.
            this.state = 1;
        }

        /// <summary>
        /// Returns the values between columns A_1 and A_2 of one sparse row, trimmed to the first
        /// and last non-empty values, and sets columnOffset to the absolute column of the first
        /// one. For example, values at columns 3, 5 and 7 with bounds 2..8 give columnOffset 3 and
        /// a 5-slot array filled at 0, 2 and 4.
        /// </summary>
        private Cell[] ReadRowSpan(CellRange7 A_0, int A_1, int A_2, EvalContext3 A_3)
        {
            int count = A_0.CellCount();
            if (count < 1)
                return null;
            int last = A_0.FindColumn(A_2, 0, count - 1);
            // -1 means no cell lies at or before column A_2.
            if (last == -1)
                return null;
            if (last < 0)
                last = -last - 2;
            int first = A_0.FindColumn(A_1, 0, last);
            if (first < 0)
                first = -first - 1;
            for (; first <= last; first++)
            {
                Cell5 cell = A_0.GetCell(first);
                if (cell.Value == null)
                    continue;
                Cell value = CellValueConverter.ResolveFromWriter(cell, A_3);
                if (value == null)
                    continue;
                this.columnOffset = cell.ColumnIndex();
                if (first >= last)
                    return new Cell[] { value };
                Cell firstValue = value;
                Cell[] result = null;
                for (; last > first; last--)
                {
                    cell = A_0.GetCell(last);
                    if (cell.Value == null)
                        continue;
                    value = CellValueConverter.ResolveFromWriter(cell, A_3);
                    if (value == null)
                        continue;
                    if (result == null)
                    {
                        result = new Cell[cell.ColumnIndex() - this.columnOffset + 1];
                        result[0] = firstValue;
                    }
                    result[cell.ColumnIndex() - this.columnOffset] = value;
                }
                if (result == null)
                    result = new Cell[] { firstValue };
                return result;
            }
            return null;
        }

        /// <summary>
        /// Collects column A_1 between rows A_2 and A_3 into an array of length A_5, indexed by row
        /// minus A_2; it returns null if no value is found.
        /// </summary>
        private Cell[] ReadColumnSpan(CellBlock2 A_0, int A_1, int A_2, int A_3, EvalContext3 A_4, int A_5)
        {
            int count = A_0.Count;
            if (count == 0)
                return null;
            int last = A_0.FindRow(A_3, 0, count - 1);
            if (last == -1)
                return null;
            if (last < 0)
                last = -last - 2;
            int first = A_0.FindRow(A_2, 0, last);
            if (first < 0)
                first = -first - 1;
            Cell[] result = null;
            for (; first <= last; first++)
            {
                CellRange7 row = A_0.GetRow(first);
                // Only an exact column match counts; an absent cell is skipped.
                int index = row.FindColumn(A_1, 0, row.CellCount() - 1);
                if (index <= -1)
                    continue;
                Cell5 cell = row.GetCell(index);
                if (cell.Value == null)
                    continue;
                Cell value = CellValueConverter.ResolveFromWriter(cell, A_4);
                if (value == null)
                    continue;
                if (result == null)
                    result = new Cell[A_5];
                result[row.RowIndex - A_2] = value;
            }
            return result;
        }

        /// <summary>
        /// Reads sheet A_1 of the other workbook cell by cell over the region's full rectangle; the
        /// binding's narrower bounds are not used. The offsets come out region-relative straight
        /// away.
        /// </summary>
        internal void Store(RegionSlice A_0, int A_1, EvalContext3 A_2)
        {
            this.data = null;
            if (A_0.startX == A_0.startY)
            {
                this.state = 1;
                if (A_0.firstColumn != A_0.lastColumn)
                {
                    this.data = ReadRow(A_0, A_1, A_0.startX, A_2);
                    return;
                }
                // A single-cell region leaves data null when the cell has no value.
                Cell value = CellValueConverter.ResolveCore(
                    CellSelector.GetCell(A_2.GetWorkbook(), (int)A_0.address.BookIndex, A_1, A_0.startX, (int)A_0.firstColumn),
                    A_2);
                if (value != null)
                    this.data = new Cell[] { value };
            }
            else if (A_0.firstColumn == A_0.lastColumn)
            {
                this.state = 2;
                // Unlike the padded column from Load, ReadColumn trims to the first and last
                // values and sets rowOffset.
                this.data = ReadColumn(A_0, A_1, A_2);
            }
            else
            {
                Cell[][] grid = null;
                int[] offsets = null;
                // Same top-then-bottom scan as Load. ReadRow already returns region-relative
                // column offsets, so no subtraction is needed.
                for (int row = A_0.startX; row <= A_0.startY; row++)
                {
                    Cell[] values = ReadRow(A_0, A_1, row, A_2);
                    if (values == null)
                        continue;
                    this.rowOffset = row - A_0.startX;
                    if (row >= A_0.startY)
                    {
                        this.state = 1;
                        this.data = values;
                        return;
                    }
                    int firstOffset = this.columnOffset;
                    Cell[] firstValues = values;
                    for (int last = A_0.startY; last > row; last--)
                    {
                        values = ReadRow(A_0, A_1, last, A_2);
                        if (values == null)
                            continue;
                        if (grid == null)
                        {
                            grid = new Cell[last - row + 1][];
                            grid[0] = firstValues;
                        }
                        grid[last - row] = values;
                        if (offsets != null)
                            offsets[last - row] = this.columnOffset;
                        else if (this.columnOffset != firstOffset)
                        {
                            // Rows below the current one were all visited earlier with the top
                            // row's offset, so they are back-filled with it.
                            offsets = new int[grid.Length];
                            for (int k = last - row + 1; k < grid.Length; k++)
                                offsets[k] = firstOffset;
                            offsets[last - row] = this.columnOffset;
                        }
                    }
                    if (grid == null)
                    {
                        this.state = 1;
                        this.data = firstValues;
                        return;
                    }
                    break;
                }
                // A region with no values at all ends in state 1 with null data.
                if (grid == null)
                {
                    this.state = 1;
                    return;
                }
                this.state = 3;
                this.data = new Object[] { grid, offsets };
                if (offsets != null)
                    this.columnOffset = 0;
            }
        }

        /// <summary>
        /// Reads row A_2 across the region's columns, trimmed to the first and last values, and
        /// sets columnOffset to the first value's column minus firstColumn. It returns null if the
        /// row is empty.
        /// </summary>
        private Cell[] ReadRow(RegionSlice A_0, int A_1, int A_2, EvalContext3 A_3)
        {
            for (int column = A_0.firstColumn; column <= A_0.lastColumn; column++)
            {
                Cell value = CellValueConverter.ResolveCore(
                    CellSelector.GetCell(A_3.GetWorkbook(), (int)A_0.address.BookIndex, A_1, A_2, column), A_3);
                if (value == null)
                    continue;
                this.columnOffset = column - A_0.firstColumn;
                if (column >= A_0.lastColumn)
                    return new Cell[] { value };
                Cell firstValue = value;
                Cell[] result = null;
                for (int last = A_0.lastColumn; last > column; last--)
                {
                    value = CellValueConverter.ResolveCore(
                        CellSelector.GetCell(A_3.GetWorkbook(), (int)A_0.address.BookIndex, A_1, A_2, last), A_3);
                    if (value == null)
                        continue;
                    if (result == null)
                    {
                        result = new Cell[last - column + 1];
                        result[0] = firstValue;
                    }
                    result[last - column] = value;
                }
                if (result == null)
                    result = new Cell[] { firstValue };
                return result;
            }
            return null;
        }

        /// <summary>
        /// Reads firstColumn down the region's rows, trimmed to the first and last values, and sets
        /// rowOffset relative to startX. Empty rows inside the span stay null.
        /// </summary>
        private Cell[] ReadColumn(RegionSlice A_0, int A_1, EvalContext3 A_2)
        {
            for (int row = A_0.startX; row <= A_0.startY; row++)
            {
                Cell value = CellValueConverter.ResolveCore(
                    CellSelector.GetCell(A_2.GetWorkbook(), (int)A_0.address.BookIndex, A_1, row, (int)A_0.firstColumn), A_2);
                if (value == null)
                    continue;
                this.rowOffset = row - A_0.startX;
                if (row >= A_0.startY)
                    return new Cell[] { value };
                Cell firstValue = value;
                Cell[] result = null;
                for (int last = A_0.startY; last > row; last--)
                {
                    value = CellValueConverter.ResolveCore(
                        CellSelector.GetCell(A_2.GetWorkbook(), (int)A_0.address.BookIndex, A_1, last, (int)A_0.firstColumn), A_2);
                    if (value == null)
                        continue;
                    if (result == null)
                    {
                        result = new Cell[last - row + 1];
                        result[0] = firstValue;
                    }
                    result[last - row] = value;
                }
                if (result == null)
                    result = new Cell[] { firstValue };
                return result;
            }
            return null;
        }
    }
}
