/*
 * Writes arrays, lists and two-dimensional grids of values into this table's cells, starting at a
 * zero-based row and column and running down a column or across a row. Every method first
 * invalidates the book's cache, and most then reject a start position outside row index 0 to
 * 1048575 or column index 0 to 16383. Each method caps how many items it writes so that nothing
 * lands past those limits, and items beyond the edge are dropped silently. Each item is stored by
 * fetching its cell with GetCell and calling the setter that matches the value type.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordTable3 : IEnumerable
{
    /// <summary>
    /// Writes values in order into consecutive cells, going downward from (row, column) when
    /// vertical is true and to the right otherwise; an empty array writes nothing.
    /// </summary>
    public void WriteObjects(object[] values, int row, int column, bool vertical)
    {
        // Invalidation runs before the argument checks, so a call that throws has still
        // invalidated the cache.
        this.Book().GetCache().Invalidate();
        if (row < 0 || row > 1048575)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0005!=:\u000f\u000b", 0));
        }
        if (column < 0 || column > 16383)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0004!0\u001e", 0));
        }
        int length = values.Length;
        if (vertical)
        {
            if (row + length > 1048575)
            {
                // Caps the count at the number of rows from row through 1048575 inclusive, where
                // the +1 counts the starting row itself; for example, row 1048570 with 10 values
                // gives 6, filling rows 1048570 to 1048575 and dropping the last four.
                length = 1048575 - row + 1;
            }
            for (int i = 0; i < length; i++)
            {
                this.GetCell(row + i, column, false).SetValue(values[i]);
            }
            return;
        }
        if (column + length > 16383)
        {
            // Same cap across columns; for example, column 16380 with 8 values gives 4, filling
            // columns 16380 to 16383.
            length = 16383 - column + 1;
        }
        int num = 0;
        while (num < length)
        {
            this.GetCell(row, column + num, false).SetValue(values[num]);
            num++;
        }
    }

    /// <summary>
    /// ArrayList counterpart of WriteObjects: the start position goes through
    /// NameValidator.ValidateCell before the cache is invalidated, and the clamping and write order
    /// are the same.
    /// </summary>
    public void WriteArrayList(ArrayList values, int row, int column, bool vertical)
    {
        NameValidator.ValidateCell(row, column);
        this.Book().GetCache().Invalidate();
        int count = values.Count;
        if (vertical)
        {
            if (row + count > 1048575)
            {
                count = 1048575 - row + 1;
            }
            for (int i = 0; i < count; i++)
            {
                this.GetCell(row + i, column, false).SetValue(values[i]);
            }
            return;
        }
        if (column + count > 16383)
        {
            count = 16383 - column + 1;
        }
        for (int i = 0; i < count; i++)
        {
            this.GetCell(row, column + i, false).SetValue(values[i]);
        }
    }

    /// <summary>
    /// Leaves gap empty cells between neighbouring values, so a gap of 0 writes contiguously; value
    /// i goes to offset i*(gap+1), so row 10 with gap 2 uses rows 10, 13, 16 and so on.
    /// </summary>
    public void WriteObjectsStrided(object[] values, int row, int column, bool vertical, int gap)
    {
        this.Book().GetCache().Invalidate();
        if (row < 0)
        {
            throw new ArgumentException();
        }
        if (gap < 0)
        {
            throw new ArgumentException();
        }
        int length = values.Length;
        if (vertical)
        {
            for (int i = 0; i < length; i++)
            {
                int currentRow = row + i * (gap + 1);
                // Positions only grow with i, so the first one past the last row ends the whole
                // write and the remaining values are dropped.
                if (currentRow > 1048575)
                {
                    return;
                }
                this.GetCell(currentRow, column, false).SetValue(values[i]);
            }
            return;
        }
        int num = 0;
        while (num < length)
        {
            int currentColumn = column + num * (gap + 1);
            // Same early stop for the horizontal direction, using the last column index 16383.
            if (currentColumn > 16383)
            {
                return;
            }
            this.GetCell(row, currentColumn, false).SetValue(values[num]);
            num++;
        }
    }

    /// <summary>
    /// Copies a rectangular grid so that the first index selects the row offset and the second
    /// selects the column offset, with values[0,0] landing at (row, column).
    /// </summary>
    public void WriteStringGrid(string[,] values, int row, int column)
    {
        this.Book().GetCache().Invalidate();
        if (row < 0 || row > 1048575)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0005!=:\u000f\u000b", 18));
        }
        if (column < 0 || column > 16383)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0004!0\u001e", 18));
        }

        // GetUpperBound gives the last index rather than the length, which is why the loops below
        // use <=; an empty dimension yields -1, and then nothing is written.
        int lastRow = values.GetUpperBound(0);
        int lastColumn = values.GetUpperBound(1);
        if (lastRow + row > 1048575)
        {
            // Because lastRow is already an index, no +1 is needed here; for example, row 1048570
            // with upper bound 9 becomes 5, writing six rows that end at 1048575.
            lastRow = 1048575 - row;
        }
        if (lastColumn + column > 16383)
        {
            // Likewise limits the last column written to 16383.
            lastColumn = 16383 - column;
        }

        for (int i = 0; i <= lastRow; i++)
        {
            for (int j = 0; j <= lastColumn; j++)
            {
                this.GetCell(row + i, column + j, false).SetStringValue(values[i, j]);
            }
        }
    }

    /// <summary>
    /// Stores each string through SetText, whereas WriteStringRange uses SetStringValue; here only
    /// the count is clamped, and row and column are not range-checked first.
    /// </summary>
    public void WriteStrings(string[] values, int row, int column, bool vertical)
    {
        this.Book().GetCache().Invalidate();
        int length = values.Length;
        if (vertical)
        {
            if (row + length > 1048575)
            {
                length = 1048575 - row + 1;
            }
            for (int i = 0; i < length; i++)
            {
                this.GetCell(row + i, column, false).SetText(values[i]);
            }
            return;
        }

        if (column + length > 16383)
        {
            length = 16383 - column + 1;
        }
        for (int i = 0; i < length; i++)
        {
            this.GetCell(row, column + i, false).SetText(values[i]);
        }
    }

    /// <summary>
    /// String version of WriteObjects that stores each item through SetStringValue, with the same
    /// bounds checks and the same clamping of the count.
    /// </summary>
    public void WriteStringRange(string[] values, int row, int column, bool vertical)
    {
        this.Book().GetCache().Invalidate();
        if (row < 0 || row > 1048575)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0005!=:\u000f\u000b", 8));
        }
        else if (column < 0 || column > 16383)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0004!0\u001e", 8));
        }
        int length = values.Length;
        if (vertical)
        {
            if (row + length > 1048575)
            {
                length = 1048575 - row + 1;
            }

            for (int i = 0; i < length; i++)
            {
                this.GetCell(row + i, column, false).SetStringValue(values[i]);
            }
            return;
        }

        if (column + length > 16383)
        {
            length = 16383 - column + 1;
        }
        int num = 0;
        while (num < length)
        {
            this.GetCell(row, column + num, false).SetStringValue(values[num]);
            num++;
        }
    }

    /// <summary>
    /// Integer version of WriteStringGrid: the grid is clamped the same way, and each element goes
    /// through SetNumber.
    /// </summary>
    public void WriteIntGrid(int[,] values, int row, int column)
    {
        this.Book().GetCache().Invalidate();
        if (row < 0 || row > 1048575)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0005!=:\u000f\u000b", 11));
        }
        if (column < 0 || column > 16383)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0004!0\u001e", 11));
        }
        int lastRow = values.GetUpperBound(0);
        int lastColumn = values.GetUpperBound(1);
        if (lastRow + row > 1048575)
        {
            lastRow = 1048575 - row;
        }
        if (lastColumn + column > 16383)
        {
            lastColumn = 16383 - column;
        }
        for (int i = 0; i <= lastRow; i++)
        {
            for (int j = 0; j <= lastColumn; j++)
            {
                this.GetCell(row + i, column + j, false).SetNumber(values[i, j]);
            }
        }
    }

    /// <summary>
    /// Integer version of WriteObjects that stores each item through SetNumber; the start position
    /// is range-checked and the count is clamped as there.
    /// </summary>
    public void WriteInts(int[] values, int row, int column, bool vertical)
    {
        this.Book().GetCache().Invalidate();
        if (row < 0 || row > 1048575)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0005!=:\u000f\u000b", 14));
        }
        if (column < 0 || column > 16383)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0004!0\u001e", 14));
        }
        int length = values.Length;
        if (vertical)
        {
            if (row + length > 1048575)
            {
                length = 1048575 - row + 1;
            }
            int i = 0;
            while (i < length)
            {
                this.GetCell(row + i, column, false).SetNumber(values[i]);
                i++;
            }
            return;
        }

        if (column + length > 16383)
        {
            length = 16383 - column + 1;
        }
        int num = 0;
        while (num < length)
        {
            this.GetCell(row, column + num, false).SetNumber(values[num]);
            num++;
        }
    }

    /// <summary>
    /// Double-precision version of WriteIntGrid, with the same upper-bound clamping and row-major
    /// write order.
    /// </summary>
    public void WriteDoubleGrid(double[,] values, int row, int column)
    {
        this.Book().GetCache().Invalidate();
        if (row < 0 || row > 1048575)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0005!=:\u000f\u000b", 14));
        }
        else if (column < 0 || column > 16383)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0004!0\u001e", 14));
        }

        int lastRow = values.GetUpperBound(0);
        int lastColumn = values.GetUpperBound(1);
        if (lastRow + row > 1048575)
        {
            lastRow = 1048575 - row;
        }
        if (lastColumn + column > 16383)
        {
            lastColumn = 16383 - column;
        }
        for (int i = 0; i <= lastRow; i++)
        {
            for (int j = 0; j <= lastColumn; j++)
            {
                this.GetCell(row + i, column + j, false).SetNumber(values[i, j]);
            }
        }
    }

    /// <summary>
    /// Double-precision version of WriteInts: it checks the start position, caps the count at the
    /// sheet edge and writes each value with SetNumber.
    /// </summary>
    public void WriteDoubles(double[] values, int row, int column, bool vertical)
    {
        this.Book().GetCache().Invalidate();
        if (row < 0 || row > 1048575)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0005!=:\u000f\u000b", 13));
        }
        if (column < 0 || column > 16383)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("\u0015\u000b\u0006,>\u001a\x0004!0\u001e", 13));
        }

        int num = values.Length;
        if (vertical)
        {
            // For example, row 1048575 with 3 values caps num at 1, so only the last row is
            // written.
            if (row + num > 1048575)
            {
                num = 1048575 - row + 1;
            }
            int i = 0;
            while (i < num)
            {
                this.GetCell(row + i, column, false).SetNumber(values[i]);
                i++;
            }
            return;
        }
        if (column + num > 16383)
        {
            num = 16383 - column + 1;
        }
        int j = 0;
        while (j < num)
        {
            this.GetCell(row, column + j, false).SetNumber(values[j]);
            j++;
        }
    }
}
