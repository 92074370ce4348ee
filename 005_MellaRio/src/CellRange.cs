/// <summary>
/// Iterates and indexes a rectangular cell range that may span several sheets, treating the sheets
/// as laid side by side so that flat column index = (sheet - firstSheet) * columnSpan + (column -
/// firstColumn). The constructor copies the bounds, narrows a multi-sheet address to the first
/// sheet, and calls Reset. MoveNext then walks each column top to bottom, column by column and
/// sheet by sheet, rewriting the address's sheet fields in place so Current reports the right
/// sheet. GetCell and Seek take flat indexes, and the SubRange methods cut out single columns or
/// rows as new CellRange objects.
/// </summary>
internal class CellRange : RangeBase
{
    private readonly int firstColumn;
    private readonly int lastColumn;
    private readonly int firstRow;
    private readonly int lastRow;
    private readonly int firstSheet;
    private readonly int lastSheet;
    private readonly int columnSpan;
    private AddressInfo address;
    private int cursorSheet;
    private int cursorColumn;
    private int cursorRow;

    public CellRange(BoundsInfo bounds)
    {
        // Without an address both sheet bounds are -1, which still counts as one sheet in
        // ColumnCount and makes the sheet checks below treat the range as single-sheet.
        address = bounds.adtt();
        if (address != null)
        {
            firstSheet = address.kdn;
            lastSheet = address.kdo;
            if (lastSheet > firstSheet)
            {
                address = new AddressInfo(address.kdm, (ushort)firstSheet, (ushort)firstSheet);
            }
        }
        else
        {
            firstSheet = -1;
            lastSheet = -1;
        }

        firstColumn = bounds.adtv();
        lastColumn = bounds.adub();
        firstRow = bounds.adty();
        lastRow = bounds.adue();
        columnSpan = lastColumn - firstColumn + 1;
        Reset();
    }

    public int ColumnCount()
    {
        // Example: columns 2 to 4 on sheets 5 to 6 give 3 * 2 = 6 flat columns.
        return columnSpan * (lastSheet - firstSheet + 1);
    }

    public int RowCount()
    {
        return lastRow - firstRow + 1;
    }

    public int CellCount()
    {
        return ColumnCount() * RowCount();
    }

    public bool IsSingleSegment()
    {
        return firstColumn == lastColumn && firstRow == lastRow && lastSheet == firstSheet;
    }

    public IWorkbookNode GetCell(int column, int row)
    {
        // A single column or row is broadcast: any index maps onto it, so a one-column range
        // returns that column for every column argument.
        if (columnSpan == 1 && lastSheet == firstSheet)
        {
            column = 0;
        }

        if (firstRow == lastRow)
        {
            row = 0;
        }

        AddressInfo cellAddress = address;
        if (firstSheet < lastSheet)
        {
            // Continuing the example, column 4 maps to sheet 5 + 4/3 = 6 and column 4 % 3 = 1,
            // which is cell column 3 on sheet 6.
            ushort sheet = (ushort)firstSheet;
            if (column >= columnSpan)
            {
                sheet = (ushort)(firstSheet + column / columnSpan);
                column %= columnSpan;
            }
            cellAddress = new AddressInfo(address.kdm, sheet, sheet);
        }

        return new AreaToken2(new BoundsInfo(cellAddress, firstColumn + column, firstRow + row, firstColumn + column, firstRow + row));
    }

    public TokenKind3 Kind()
    {
        return TokenKind3.Area3D;
    }

    public void Reset()
    {
        cursorSheet = firstSheet;
        cursorColumn = firstColumn;
        // The row starts one before the first so that the first MoveNext lands on the first cell.
        cursorRow = firstRow - 1;
        if (firstSheet < lastSheet)
        {
            address.kdn = address.kdo = (ushort)firstSheet;
        }
    }

    /// <summary>
    /// Maps a flat column and row onto the cursor. A row past the end moves to the top of the next
    /// column or sheet, and the call returns false only when no sheet remains.
    /// </summary>
    public bool Seek(int column, int row)
    {
        cursorSheet = firstSheet + column / columnSpan;
        cursorColumn = firstColumn + column % columnSpan;
        cursorRow = firstRow + row;
        if (cursorRow <= lastRow)
        {
            return true;
        }

        cursorColumn++;
        if (cursorColumn > lastColumn)
        {
            cursorSheet++;
            if (cursorSheet > lastSheet)
            {
                return false;
            }
            cursorColumn = firstColumn;
        }

        cursorRow = firstRow;
        return true;
    }

    public bool MoveNext()
    {
        if (cursorSheet > lastSheet)
        {
            return false;
        }

        if (cursorColumn <= lastColumn)
        {
            if (cursorRow < lastRow)
            {
                cursorRow++;
                return true;
            }

            cursorColumn++;
            if (cursorColumn <= lastColumn)
            {
                cursorRow = firstRow;
                return true;
            }
        }

        // Reached when the current sheet's columns are exhausted; once past lastSheet, every later
        // call returns false at the first check.
        cursorSheet++;
        if (cursorSheet > lastSheet)
        {
            return false;
        }

        if (firstSheet < lastSheet)
        {
            address.kdn = address.kdo = (ushort)cursorSheet;
        }

        cursorColumn = firstColumn;
        cursorRow = firstRow;
        return true;
    }

    public IWorkbookNode Current()
    {
        return new AreaToken2(new BoundsInfo(address, cursorColumn, cursorRow, cursorColumn, cursorRow));
    }

    public int CursorIndex()
    {
        // Inverse of the mapping in Seek, giving the cursor's flat column index.
        return cursorColumn - firstColumn + columnSpan * (cursorSheet - firstSheet);
    }

    public int CursorRowIndex()
    {
        return cursorRow - firstRow;
    }

    /// <summary>
    /// Returns the full-height column at flat index offset, or this range itself, ignoring offset,
    /// when it is already one column wide.
    /// </summary>
    public RangeBase SubRangeRows(int offset)
    {
        if (firstColumn == lastColumn)
        {
            return this;
        }

        AddressInfo rangeAddress;
        if (firstSheet >= lastSheet)
        {
            rangeAddress = address;
        }
        else
        {
            ushort sheet = (ushort)(firstSheet + offset / columnSpan);
            rangeAddress = new AddressInfo(address.kdm, sheet, sheet);
            offset %= columnSpan;
        }

        int column = firstColumn + offset;
        return new CellRange(new BoundsInfo(rangeAddress, column, firstRow, column, lastRow));
    }

    /// <summary>
    /// Returns the full-width row at row offset across all sheets, or this range itself when it has
    /// a single row.
    /// </summary>
    public RangeBase SubRangeColumns(int offset)
    {
        if (firstRow == lastRow)
        {
            return this;
        }

        AddressInfo rangeAddress;
        if (firstSheet >= lastSheet)
        {
            rangeAddress = address;
        }
        else
        {
            rangeAddress = new AddressInfo(address.kdm, (ushort)firstSheet, (ushort)lastSheet);
        }

        int row = firstRow + offset;
        return new CellRange(new BoundsInfo(rangeAddress, firstColumn, row, lastColumn, row));
    }

    /// <summary>
    /// The bounds are zero-based local indexes, so the last ones are the counts minus one.
    /// </summary>
    public virtual int FirstRowIndex()
    {
        return 0;
    }

    public virtual int FirstColumnIndex()
    {
        return 0;
    }

    public virtual int LastColumnIndex()
    {
        return ColumnCount() - 1;
    }

    public virtual int LastRowIndex()
    {
        return RowCount() - 1;
    }
}
