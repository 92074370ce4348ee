using System;

internal class IndexRangeCursor : RangeBase
{
    /// <summary>
    /// Scans the stored rows once to find which entries of the row list fall inside the rectangle
    /// and the bounding box of the cells that have a tag. The results are kept as offsets from
    /// firstRow and firstColumn, and the cursor starts out exhausted.
    /// </summary>
    public IndexRangeCursor(ParseContext2 context, RecordTable3 table, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        this.context = context;
        this.rows = table.GetCount();
        this.firstRow = firstRow;
        this.firstColumn = firstColumn;
        this.lastRow = lastRow;
        this.lastColumn = lastColumn;
        this.entryIndex = 0;
        int first = 0;
        int last = -1;
        int usedFirst = -1;
        int usedLast = -1;
        int minColumn = -1;
        int maxColumn = -1;
        int count = this.rows.Count;
        if (count > 0)
        {
            // The code reads a negative FindRow result as an encoded insertion point. -1 means
            // every stored row lies after lastRow, so the range holds no rows and last stays -1.
            last = this.rows.FindRow(lastRow, 0, count - 1);
            if (last != -1)
            {
                if (last < 0)
                {
                    // Turns the insertion point into the last entry before lastRow. Example:
                    // stored rows 2, 5, 9 and lastRow 8 give -3, so last is 1 (row 5).
                    last = -last - 2;
                }
                first = this.rows.FindRow(firstRow, 0, last);
                if (first < 0)
                {
                    // Turns the insertion point into the first entry at or after firstRow. With
                    // firstRow 4 in that example, -2 becomes 1, so first equals last.
                    first = -first - 1;
                }
                // Walks back from the bottom until a row has a tagged cell inside the column
                // window. That row fixes usedLast and the starting column bounds. If no row
                // qualifies, last drops below first and the range is treated as empty.
                while (last >= first)
                {
                    this.row = this.rows.GetRow(last);
                    if (!this.LocateColumns())
                    {
                        last--;
                        continue;
                    }
                    usedLast = this.row.RowIndex - firstRow;
                    // After LocateColumns succeeds, cell is the first tagged cell in the window
                    // and endCell is the last one.
                    minColumn = this.cell.GetColumn();
                    if (this.startCell >= this.endCell)
                    {
                        maxColumn = minColumn;
                    }
                    else
                    {
                        maxColumn = this.row.GetCell(this.endCell).GetColumn();
                    }
                    if (first < last)
                    {
                        // Scans forward over the remaining entries to find the first used row and
                        // widen the column bounds. It stops early once the bounds cover the whole
                        // declared column span, since they cannot grow further.
                        for (this.entryIndex = first; this.entryIndex < last; this.entryIndex++)
                        {
                            this.row = this.rows.GetRow(this.entryIndex);
                            if (!this.LocateColumns())
                            {
                                continue;
                            }
                            if (usedFirst < 0)
                            {
                                usedFirst = this.row.RowIndex - firstRow;
                                // Entries before the first row with a tagged cell are dropped from
                                // the entry window.
                                first = this.entryIndex;
                            }
                            if (minColumn > firstColumn)
                            {
                                minColumn = Math.Min(this.cell.GetColumn(), minColumn);
                            }
                            if (maxColumn < lastColumn)
                            {
                                if (this.startCell >= this.endCell)
                                {
                                    maxColumn = Math.Max(this.cell.GetColumn(), maxColumn);
                                }
                                else
                                {
                                    maxColumn = Math.Max(this.row.GetCell(this.endCell).GetColumn(), maxColumn);
                                }
                            }
                            if (minColumn == firstColumn && maxColumn == lastColumn)
                            {
                                break;
                            }
                        }
                    }
                    if (usedFirst < 0)
                    {
                        // Only the bottom row had tagged cells, so it is both the first and last
                        // used row.
                        usedFirst = usedLast;
                    }
                    break;
                }
            }
        }
        this.firstEntry = first;
        this.lastEntry = last;
        // Placing entryIndex past lastEntry makes AdvanceEntry return false until Reset or MoveTo
        // positions the cursor.
        this.entryIndex = this.lastEntry + 1;
        if (first > last)
        {
            // -1 in all four used bounds marks a range with no tagged cells in it.
            this.usedFirstRow = -1;
            this.usedLastRow = -1;
            this.usedFirstColumn = -1;
            this.usedLastColumn = -1;
            return;
        }
        this.usedFirstRow = usedFirst;
        this.usedLastRow = usedLast;
        this.usedFirstColumn = minColumn - firstColumn;
        this.usedLastColumn = maxColumn - firstColumn;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int RowCount()
    {
        // Counts over the declared rectangle, not the used part, so empty rows and columns are
        // included.
        return ((this.lastRow - this.firstRow) + 1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ColumnCount()
    {
        return ((this.lastColumn - this.firstColumn) + 1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int CellCount()
    {
        return (this.RowCount() * this.ColumnCount());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSingleCell()
    {
        return ((this.firstRow == this.lastRow) && (this.firstColumn == this.lastColumn));
    }

    public IWorkbookNode Slice(int rowOffset, int columnOffset)
    {
        // For a single row or single column, the offset on that axis is ignored. This lets any
        // offset map onto the one row or column.
        if (this.firstRow == this.lastRow)
        {
            rowOffset = 0;
        }
        if (this.firstColumn == this.lastColumn)
        {
            columnOffset = 0;
        }
        // The row search is limited to the entry window, but the cell search covers the whole row.
        // A missing row or cell gives null rather than an empty value.
        int index = this.rows.FindRow(this.firstRow + rowOffset, this.firstEntry, this.lastEntry);
        if (index < 0)
        {
            return null;
        }
        CellRow target = this.rows.GetRow(index);
        index = target.FindCell(this.firstColumn + columnOffset, 0, target.GetCellCount() - 1);
        if (index < 0)
        {
            return null;
        }
        return FormulaEvaluator7.ApplyVisitor(target.GetCell(index), this.context);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TokenKind3 Kind()
    {
        return TokenKind3.Range;
    }

    public void Reset()
    {
        // An empty range leaves the cursor exhausted.
        if (this.firstEntry > this.lastEntry)
        {
            return;
        }
        if (this.entryIndex != this.firstEntry)
        {
            // The row and its column window are reloaded only when the cursor is on another entry.
            // Otherwise startCell from the current row stays valid.
            this.entryIndex = this.firstEntry;
            this.row = this.rows.GetRow(this.entryIndex);
            this.LocateColumns();
        }
        // Set one before startCell because AdvanceEntry increments before reading.
        this.cellIndex = this.startCell - 1;
    }

    /// <summary>
    /// Positions the cursor on the first non-null value at or after the given offsets, reading row
    /// by row. It returns whether one was found and, if so, leaves it in current.
    /// </summary>
    public bool MoveTo(int rowOffset, int columnOffset)
    {
        if (rowOffset > this.usedLastRow)
        {
            return false;
        }
        // Targets above the used rows jump to the start of the first used row. Targets right of
        // the used columns wrap to the start of the next row.
        if (rowOffset < this.usedFirstRow)
        {
            rowOffset = this.usedFirstRow;
            columnOffset = 0;
        }
        else if (columnOffset > this.usedLastColumn)
        {
            rowOffset++;
            if (rowOffset > this.usedLastRow)
            {
                return false;
            }
            columnOffset = 0;
        }
        rowOffset += this.firstRow;
        if (this.row.RowIndex != rowOffset)
        {
            this.entryIndex = this.rows.FindRow(rowOffset, this.firstEntry, this.lastEntry);
            if (this.entryIndex < 0)
            {
                // The requested row is not stored, so the next stored row is used from its first
                // column.
                this.entryIndex = -this.entryIndex - 1;
                columnOffset = 0;
            }
            this.row = this.rows.GetRow(this.entryIndex);
            if (!this.LocateColumns())
            {
                // The row has no tagged cell in the window, so the search continues on later rows.
                return this.AdvanceRow();
            }
        }
        columnOffset += this.firstColumn;
        if (this.cell != null)
        {
            int column = this.cell.GetColumn();
            // The current cell is the target, or lies after it as the first cell of the window.
            // Stepping back one makes AdvanceEntry re-evaluate it instead of skipping it.
            if (columnOffset == column || (columnOffset < column && this.cellIndex == this.startCell))
            {
                this.cellIndex--;
                return this.AdvanceEntry();
            }
        }
        // columnOffset already includes firstColumn here, so it is used as is in this lookup.
        this.cellIndex = this.row.FindCell(columnOffset, this.startCell, this.endCell);
        if (this.cellIndex >= 0)
        {
            // A match is stepped back so the increment in AdvanceEntry lands on it.
            this.cellIndex--;
        }
        else
        {
            // A miss gives the cell before the insertion point, so the increment lands on the
            // first cell after the target column. Example: FindCell returns -4, so cellIndex
            // becomes 2 and the next read is cell 3.
            this.cellIndex = -this.cellIndex - 2;
        }
        return this.AdvanceEntry();
    }

    /// <summary>
    /// Moves to the next cell in the window that evaluates to a value, then on to later rows. It
    /// returns false once the entries are used up.
    /// </summary>
    public bool AdvanceEntry()
    {
        if (this.entryIndex > this.lastEntry)
        {
            return false;
        }
        this.cellIndex++;
        if (this.cellIndex <= this.endCell)
        {
            this.cell = this.row.GetCell(this.cellIndex);
            if (this.TryEvaluateCell() || this.AdvanceColumn())
            {
                return true;
            }
        }
        return this.AdvanceRow();
    }

    private bool AdvanceRow()
    {
        // Each row's column window is found again before its cells are read. A row counts only if
        // one of its tagged cells evaluates to non-null.
        for (this.entryIndex++; this.entryIndex <= this.lastEntry; this.entryIndex++)
        {
            this.row = this.rows.GetRow(this.entryIndex);
            if (this.LocateColumns() && (this.TryEvaluateCell() || this.AdvanceColumn()))
            {
                return true;
            }
        }
        return false;
    }

    private bool AdvanceColumn()
    {
        // Cells past endCell are outside the column window, so the scan stops there.
        for (this.cellIndex++; this.cellIndex <= this.endCell; this.cellIndex++)
        {
            this.cell = this.row.GetCell(this.cellIndex);
            if (this.TryEvaluateCell())
            {
                return true;
            }
        }
        return false;
    }

    private bool TryEvaluateCell()
    {
        // Untagged cells are skipped without evaluation, and a null evaluation also counts as no
        // value.
        if (this.cell.AttachedTag == null)
        {
            return false;
        }
        this.current = FormulaEvaluator7.ApplyVisitor(this.cell, this.context);
        return this.current != null;
    }

    /// <summary>
    /// Sets startCell and endCell to the cell indexes of the first and last tagged cells inside the
    /// column range of the current row. It leaves cell and cellIndex on the first of them and
    /// returns false if there is none.
    /// </summary>
    private bool LocateColumns()
    {
        int count = this.row.GetCellCount();
        if (count < 1)
        {
            return false;
        }
        this.endCell = this.row.FindCell(this.lastColumn, 0, count - 1);
        if (this.endCell == -1)
        {
            return false;
        }
        // In the single-column case only an exact match on that column counts.
        if (this.firstColumn >= this.lastColumn)
        {
            if (this.endCell < 0)
            {
                return false;
            }
            this.startCell = this.endCell;
        }
        else
        {
            if (this.endCell < 0)
            {
                // lastColumn is not stored, so the window ends at the last cell before it.
                this.endCell = -this.endCell - 2;
            }
            this.startCell = this.row.FindCell(this.firstColumn, 0, this.endCell);
            if (this.startCell < 0)
            {
                this.startCell = -this.startCell - 1;
            }
            // No stored cell falls between the two columns.
            if (this.startCell > this.endCell)
            {
                return false;
            }
        }
        if (this.startCell == this.endCell)
        {
            this.cell = this.row.GetCell(this.startCell);
            if (this.cell.AttachedTag == null)
            {
                return false;
            }
            this.cellIndex = this.startCell;
            return true;
        }
        // Trims untagged cells from the right end, then from the left. The left scan always stops
        // by endCell, because that cell has a tag.
        while (this.endCell >= this.startCell)
        {
            this.cell = this.row.GetCell(this.endCell);
            if (this.cell.AttachedTag != null)
            {
                if (this.startCell < this.endCell)
                {
                    while (this.startCell <= this.endCell)
                    {
                        this.cell = this.row.GetCell(this.startCell);
                        if (this.cell.AttachedTag != null)
                        {
                            break;
                        }
                        this.startCell++;
                    }
                }
                this.cellIndex = this.startCell;
                return true;
            }
            this.endCell--;
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IWorkbookNode Current()
    {
        return this.current;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int RowOffset()
    {
        // Meaningful only after a successful advance, since row and cell refer to the last value
        // found.
        return (this.row.RowIndex - this.firstRow);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int ColumnOffset()
    {
        return (this.cell.GetColumn() - this.firstColumn);
    }

    public RangeBase SliceRows(int rowOffset)
    {
        if (this.firstRow == this.lastRow)
        {
            return this;
        }
        rowOffset += this.firstRow;
        int index = this.rows.FindRow(rowOffset, this.firstEntry, this.lastEntry);
        if (index < 0)
        {
            // No stored row at that offset, so an ArrayRange with no node array and this range's
            // column count stands in for it.
            return new ArrayRange((IWorkbookNode[])null, false, 0, this.ColumnCount(), 0, 1, TokenKind3.Range);
        }
        return new SpanCursor(this.context, this.rows.GetRow(index), this.firstColumn, this.lastColumn);
    }

    public RangeBase SliceColumns(int columnOffset)
    {
        if (this.firstColumn == this.lastColumn)
        {
            return this;
        }
        columnOffset += this.firstColumn;
        // Builds a one-column cursor from the table that owns the row list. The constructor scans
        // the rows again to find the used bounds for that column.
        return new IndexRangeCursor(this.context, this.rows.Owner, this.firstRow, columnOffset, this.lastRow, columnOffset);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int StartIndex()
    {
        // Used bounds are offsets from firstRow and firstColumn, or -1 when the range has no
        // tagged cells.
        return this.usedFirstRow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int EndIndex()
    {
        return this.usedLastRow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int StartOffset()
    {
        return this.usedFirstColumn;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int EndOffset()
    {
        return this.usedLastColumn;
    }


    private readonly int firstRow;

    private readonly int lastRow;

    private readonly int firstColumn;

    private readonly int lastColumn;

    private readonly int usedFirstRow;

    private readonly int usedLastRow;

    private readonly int usedFirstColumn;

    private readonly int usedLastColumn;

    private readonly ParseContext2 context;

    private readonly RecordList3 rows;

    /// <summary>
    /// Entry indexes into rows that bound the scan. firstEntry greater than lastEntry means the
    /// range is empty.
    /// </summary>
    private readonly int firstEntry;

    private readonly int lastEntry;

    /// <summary>
    /// Cell indexes within the current row that bound the column window, as set by LocateColumns.
    /// </summary>
    private int startCell;

    private int endCell;

    /// <summary>
    /// Current entry in rows. lastEntry + 1 means the cursor is exhausted.
    /// </summary>
    private int entryIndex;

    private int cellIndex;

    private CellRow row;

    private Cell4 cell;

    /// <summary>
    /// Value of the last cell that AdvanceEntry or MoveTo reached.
    /// </summary>
    private IWorkbookNode current;
}
