/*
 * Walks several child ranges together over one combined rectangular area and passes the values
 * found at each cell to an abstract Compute, while single cells, single rows and single columns
 * are repeated across the area. The constructor measures the children, records which of those
 * three shapes appear, and sizes a per-line result cache. Reset then puts every child on its first
 * entry and records the earliest pending position. MoveNext advances a row-major cursor, seeks
 * lagging children forward, gathers the values aligned with the cursor and reuses cached line
 * results, while GetAt answers one cell without moving the children. Cells beyond the smallest
 * child size yield NotAvailable, and cells no child covers share one computed result.
 */
using System;

/// <summary>
/// Enumerates several ranges in parallel and combines the aligned values of each cell,
/// stretching single cells, single rows and single columns over the whole area.
/// </summary>
internal abstract class CompositeNode : EnumeratorBase
{
    /// <summary>
    /// Bits combined into shapeFlags: one for single-cell children, one for single-row children
    /// wider than one cell, and one for single-column children taller than one cell; full
    /// two-dimensional children set no bit, and the switches below match exact combinations.
    /// </summary>
    private const byte ScalarFlag = 1;
    private const byte RowVectorFlag = 2;
    private const byte ColumnVectorFlag = 4;

    protected readonly ParseContext2 Owner;
    /// <summary>
    /// Child ranges by argument position; null entries are skipped everywhere, and each values
    /// array passed to Compute has one slot per entry, at the same index.
    /// </summary>
    protected readonly RangeBase[] Children;
    /// <summary>
    /// Row and column bounds of the part of the area the children populate, or all -1 when no row
    /// end was found; cells outside them take the shared scalar result or a vector line result.
    /// </summary>
    private readonly int firstRow;
    private readonly int lastRow;
    private readonly int firstColumn;
    private readonly int lastColumn;
    /// <summary>
    /// Smallest row and column counts among multi-row children, falling back to height and width;
    /// cells at or beyond them yield NotAvailable.
    /// </summary>
    private readonly int minHeight;
    private readonly int minWidth;
    private readonly byte shapeFlags;
    /// <summary>
    /// One result per column (row-shaped areas) or per row (column-shaped areas), indexed from
    /// firstColumn or firstRow; a slot stays null until that line is computed.
    /// </summary>
    private ElementOptions[] lineCache;
    /// <summary>
    /// Result computed once for cells that no child covers.
    /// </summary>
    private ElementOptions scalarCache;
    /// <summary>
    /// Set by Reset once every lineCache slot is filled, after which Reset leaves the children
    /// where they are.
    /// </summary>
    private bool cacheComplete;
    /// <summary>
    /// Earliest pending child position in row-major order; height and width stand for none pending,
    /// and -1 for not yet primed.
    /// </summary>
    private int nextRow;
    private int nextColumn;
    /// <summary>
    /// Per child, true when its enumerator ran out or a seek failed, so the child is left out until
    /// the next Reset.
    /// </summary>
    private bool[] exhausted;

    /// <summary>
    /// Result for one cell by its coordinates; GetAt calls it with a line-cache entry for
    /// one-dimensional areas and with null for two-dimensional ones.
    /// </summary>
    protected abstract IWorkbookNode Compute(int row, int column, ElementOptions options);

    /// <summary>
    /// Result from values aligned with Children (null where a child gives nothing at the cell, or a
    /// null array when nothing contributes and no single cells exist); options is a line or scalar
    /// cache entry, or null.
    /// </summary>
    protected abstract IWorkbookNode Compute(IWorkbookNode[] values, ElementOptions options);

    public CompositeNode(ParseContext2 owner, RangeBase[] children)
    {
        nextRow = -1;
        nextColumn = -1;
        Owner = owner;
        Children = children;
        // Height and width start at 1 and grow only from children with more than one row, so
        // single-row children never widen the area.
        height = 1;
        width = 1;
        int rowStart = int.MaxValue;
        int rowEnd = -1;
        int columnStart = int.MaxValue;
        int columnEnd = -1;
        int minRows = int.MaxValue;
        int minColumns = int.MaxValue;
        byte flags = 0;
        for (int i = 0; i < children.Length; i++)
        {
            RangeBase range = children[i];
            if (range == null)
            {
                continue;
            }
            int rows = range.RowCount();
            // A single-row child is either a single cell or a row vector; neither changes height
            // or width.
            if (rows == 1)
            {
                int singleRowColumns = range.ColumnCount();
                if (singleRowColumns == 1)
                {
                    flags |= ScalarFlag;
                    continue;
                }
                flags |= RowVectorFlag;
                // A row vector whose LastRow is -1 or below still sets the flag but adds nothing
                // to the column bounds.
                if (range.LastRow() <= -1)
                {
                    continue;
                }
                // These conditions stop widening once the start has already reached 0 or the end
                // already covers the vector's column count.
                if (columnStart > 0)
                {
                    columnStart = Math.Min(range.FirstColumn(), columnStart);
                }
                if (columnEnd + 1 < singleRowColumns)
                {
                    columnEnd = Math.Max(range.LastColumn(), columnEnd);
                }
                continue;
            }
            // A row count becomes the minimum only when it does not raise the height: children of
            // 5 then 3 rows give height 5 and minRows 3, while 3 then 5 leave minRows unset, so it
            // later falls back to 5.
            if (rows > height)
            {
                height = rows;
            }
            else if (rows < minRows)
            {
                minRows = rows;
            }
            // Only children reporting a LastRow above -1 widen the row bounds.
            int rangeLastRow = range.LastRow();
            if (rowStart > 0 && rangeLastRow > -1)
            {
                rowEnd = Math.Max(rangeLastRow, rowEnd);
            }
            if (rows > rowEnd + 1 && rangeLastRow > -1)
            {
                rowStart = Math.Min(range.FirstRow(), rowStart);
            }
            int columns = range.ColumnCount();
            // A multi-row child one column wide is a column vector; it neither widens the area nor
            // moves the column bounds.
            if (columns == 1)
            {
                flags |= ColumnVectorFlag;
                continue;
            }
            if (columns > width)
            {
                width = columns;
            }
            else if (columns < minColumns)
            {
                minColumns = columns;
            }
            if (columnStart > 0 && rangeLastRow > -1)
            {
                columnStart = Math.Min(range.FirstColumn(), columnStart);
            }
            if (columns > columnEnd + 1 && rangeLastRow > -1)
            {
                columnEnd = Math.Max(range.LastColumn(), columnEnd);
            }
        }
        // Unset minimums fall back to the full size, so no cell inside the area is turned into
        // NotAvailable on their account.
        if (minRows > height)
        {
            minRows = height;
        }
        if (minColumns > width)
        {
            minColumns = width;
        }
        minHeight = minRows;
        minWidth = minColumns;
        shapeFlags = flags;
        // With no row end found, for instance when there are only single cells and row vectors,
        // every bound is -1 and no line cache is made.
        if (rowEnd < 0)
        {
            firstRow = -1;
            lastRow = -1;
            firstColumn = -1;
            lastColumn = -1;
            return;
        }
        firstRow = rowStart;
        lastRow = rowEnd;
        firstColumn = columnStart;
        lastColumn = columnEnd;
        // One-row area: one cache slot per column, from the lower of columnStart and minWidth - 1
        // up to columnEnd; columnStart 2, columnEnd 5 and minWidth 6 give 5 - 2 + 1 = 4 slots.
        if (height == 1)
        {
            if (width > 1)
            {
                lineCache = new ElementOptions[columnEnd - Math.Min(columnStart, minWidth - 1) + 1];
            }
            return;
        }
        // One-column area: the same sizing, per row.
        if (width == 1)
        {
            lineCache = new ElementOptions[rowEnd - Math.Min(rowStart, minHeight - 1) + 1];
            return;
        }
        // When the populated bounds already cover the whole area, no line cache is made.
        if (rowStart <= 0 && columnStart <= 0 && rowEnd >= height - 1 && columnEnd >= width - 1)
        {
            return;
        }
        // In a two-dimensional area, row vectors alone (optionally with single cells) cache per
        // column and column vectors alone cache per row; any other combination gets no line cache.
        switch (flags)
        {
            case RowVectorFlag:
            case RowVectorFlag | ScalarFlag:
                lineCache = new ElementOptions[columnEnd - Math.Min(columnStart, minWidth - 1) + 1];
                break;
            case ColumnVectorFlag:
            case ColumnVectorFlag | ScalarFlag:
                lineCache = new ElementOptions[rowEnd - Math.Min(rowStart, minHeight - 1) + 1];
                break;
        }
    }

    /// <summary>
    /// Restarts enumeration by repositioning all children, unless every line result is already
    /// cached.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        if (cacheComplete)
        {
            return;
        }
        // A one-dimensional area whose cache has no empty slot is marked complete, so this and
        // later Resets skip repositioning the children.
        if ((height == 1 || width == 1) && lineCache != null)
        {
            cacheComplete = true;
            for (int i = 0; i < lineCache.Length; i++)
            {
                if (lineCache[i] == null)
                {
                    cacheComplete = false;
                    break;
                }
            }
            if (cacheComplete)
            {
                return;
            }
        }
        ResetState();
        // height serves as the no-position-yet start for the minimum search below.
        nextRow = height;
        for (int i = 0; i < Children.Length; i++)
        {
            RangeBase range = Children[i];
            if (range == null)
            {
                continue;
            }
            range.Reset();
            // A child with no first entry is marked exhausted and ignored until the next Reset.
            if (!range.MoveNext())
            {
                exhausted[i] = true;
                continue;
            }
            exhausted[i] = false;
            int row = range.CurrentRow();
            int column = range.CurrentColumn();
            // Keeps the earliest child position in row-major order: row first, then column.
            if (row < nextRow)
            {
                nextRow = row;
                nextColumn = column;
            }
            else if (row == nextRow && column < nextColumn)
            {
                nextColumn = column;
            }
        }
    }

    /// <summary>
    /// Allocates the exhausted flags on first use, one per child, and clears them along with the
    /// pending position.
    /// </summary>
    private void ResetState()
    {
        if (exhausted == null)
        {
            exhausted = new bool[Children.Length];
        }
        for (int i = 0; i < exhausted.Length; i++)
        {
            exhausted[i] = false;
        }
        nextRow = -1;
        nextColumn = -1;
    }

    /// <summary>
    /// Advances the row-major cursor held in rowIndex and columnIndex and sets current; returns
    /// false once the row passes height.
    /// </summary>
    public override bool MoveNext()
    {
        if (rowIndex >= height)
        {
            return false;
        }
        // At the end of a row the cursor wraps to column 0 of the next row.
        columnIndex++;
        if (columnIndex >= width)
        {
            rowIndex++;
            columnIndex = 0;
            if (rowIndex >= height)
            {
                return false;
            }
        }
        // Beyond the smallest child size a cell has no aligned input and yields NotAvailable.
        if (rowIndex >= minHeight || columnIndex >= minWidth)
        {
            current = ErrorToken.NotAvailable;
            return true;
        }
        // One-dimensional and single-cell areas step through the line cache. Those helpers end
        // enumeration by pushing rowIndex to height or beyond, so the result is rowIndex < height,
        // and they return false when the cell still has to be computed.
        if (MoveNextInLine())
        {
            return rowIndex < height;
        }
        // A non-null result ends the step; a null Compute result means the cell is skipped.
        if (EvaluateCurrent())
        {
            return true;
        }
        // Looks for the next non-null cell. Setting columnIndex to -1 makes MoveToNextColumn scan
        // row rowIndex from column 0; when that yields nothing, the cursor moves down one row and
        // the vector children are primed again.
        while (true)
        {
            columnIndex = -1;
            if (MoveToNextColumn())
            {
                return true;
            }
            rowIndex++;
            if (rowIndex >= height)
            {
                return false;
            }
            // Row vectors repeat on every row, so each is reset to its first entry, and nextColumn
            // takes the lowest of their columns.
            switch (shapeFlags)
            {
                case RowVectorFlag:
                case RowVectorFlag | ScalarFlag:
                {
                    // With single cells present, children one column wide are not stepped here;
                    // FillScalars reads them instead.
                    bool skipScalars = shapeFlags == (RowVectorFlag | ScalarFlag);
                    for (int i = 0; i < Children.Length; i++)
                    {
                        RangeBase range = Children[i];
                        if (range == null || range.RowCount() != 1)
                        {
                            continue;
                        }
                        if (skipScalars && range.ColumnCount() <= 1)
                        {
                            continue;
                        }
                        range.Reset();
                        if (!range.MoveNext())
                        {
                            exhausted[i] = true;
                            continue;
                        }
                        exhausted[i] = false;
                        nextColumn = Math.Min(range.CurrentColumn(), nextColumn);
                    }
                    break;
                }
                // Column vectors still behind the new row advance by one entry, and nextRow takes
                // the lowest resulting row.
                case ColumnVectorFlag:
                case ColumnVectorFlag | ScalarFlag:
                {
                    bool skipScalars = shapeFlags == (ColumnVectorFlag | ScalarFlag);
                    for (int i = 0; i < Children.Length; i++)
                    {
                        RangeBase range = Children[i];
                        if (range == null || range.ColumnCount() != 1)
                        {
                            continue;
                        }
                        if (range.CurrentRow() >= rowIndex)
                        {
                            continue;
                        }
                        if (skipScalars && range.RowCount() <= 1)
                        {
                            continue;
                        }
                        if (!range.MoveNext())
                        {
                            exhausted[i] = true;
                            continue;
                        }
                        exhausted[i] = false;
                        nextRow = Math.Min(range.CurrentRow(), nextRow);
                    }
                    break;
                }
                // With both vector kinds present, row vectors are reset and column vectors behind
                // the row are advanced, as in the two cases above.
                case RowVectorFlag | ColumnVectorFlag:
                case RowVectorFlag | ColumnVectorFlag | ScalarFlag:
                {
                    bool skipScalars = shapeFlags == (RowVectorFlag | ColumnVectorFlag | ScalarFlag);
                    for (int i = 0; i < Children.Length; i++)
                    {
                        RangeBase range = Children[i];
                        if (range == null)
                        {
                            continue;
                        }
                        if (range.RowCount() == 1)
                        {
                            if (skipScalars && range.ColumnCount() <= 1)
                            {
                                continue;
                            }
                            range.Reset();
                            if (!range.MoveNext())
                            {
                                exhausted[i] = true;
                                continue;
                            }
                            exhausted[i] = false;
                            nextColumn = Math.Min(range.CurrentColumn(), nextColumn);
                        }
                        else if (range.ColumnCount() == 1 && range.CurrentRow() < rowIndex)
                        {
                            if (!range.MoveNext())
                            {
                                exhausted[i] = true;
                                continue;
                            }
                            exhausted[i] = false;
                            nextRow = Math.Min(range.CurrentRow(), nextRow);
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Tries each remaining column of the current row in order and stops at the first one whose
    /// result is non-null.
    /// </summary>
    private bool MoveToNextColumn()
    {
        columnIndex++;
        while (columnIndex < width)
        {
            if (EvaluateCurrent())
            {
                return true;
            }
            columnIndex++;
        }
        return false;
    }

    /// <summary>
    /// Builds the result for the cell at rowIndex, columnIndex, either from children positioned
    /// exactly there or from vectors and the line cache.
    /// </summary>
    private bool EvaluateCurrent()
    {
        // When the cursor has passed the earliest pending position, the children are behind and
        // are sought forward with the seek that fits the area's shape.
        if (rowIndex > nextRow || (rowIndex == nextRow && columnIndex > nextColumn))
        {
            if (height == 1)
            {
                SeekColumn(columnIndex);
            }
            else if (width == 1)
            {
                SeekRow(rowIndex);
            }
            else
            {
                Seek(rowIndex, columnIndex);
            }
        }
        IWorkbookNode[] values = null;
        ElementOptions options = null;
        // The cursor sits on a pending position: every child at this cell is gathered, and the
        // earliest pending position is worked out again from the children that advance.
        if (rowIndex == nextRow && columnIndex == nextColumn)
        {
            values = new IWorkbookNode[Children.Length];
            // height and width mean none pending until an advanced child lowers them.
            nextRow = height;
            nextColumn = width;
            for (int i = 0; i < Children.Length; i++)
            {
                if (exhausted[i])
                {
                    continue;
                }
                RangeBase range = Children[i];
                if (range == null)
                {
                    continue;
                }
                int row = range.CurrentRow();
                int column = range.CurrentColumn();
                bool matched = false;
                // A child at or before the cursor row counts as on this row. A child behind in
                // column counts as at the cursor column and gives its current value without
                // advancing.
                if (row <= rowIndex)
                {
                    row = rowIndex;
                    if (column < columnIndex)
                    {
                        column = columnIndex;
                    }
                    else if (column == columnIndex && (column > 0 || range.ColumnCount() > 1))
                    {
                        matched = true;
                    }
                }
                // A matched child gives its value and steps to its next entry, which becomes a
                // candidate for the next pending position.
                if (matched)
                {
                    values[i] = range.CurrentValue();
                    if (!range.MoveNext())
                    {
                        exhausted[i] = true;
                        continue;
                    }
                    row = range.CurrentRow();
                    column = range.CurrentColumn();
                    // A single-row child back at row 0 repeats on every row, so it competes only
                    // for nextColumn.
                    if (row <= 0 && range.RowCount() <= 1)
                    {
                        if (column < nextColumn)
                        {
                            nextColumn = column;
                        }
                    }
                    else if (row < nextRow)
                    {
                        nextRow = row;
                        nextColumn = column;
                    }
                    else if (row == nextRow && column < nextColumn)
                    {
                        nextColumn = column;
                    }
                }
                else if (row == rowIndex && column == columnIndex)
                {
                    values[i] = range.CurrentValue();
                }
            }
            // One-dimensional areas store a new options object in the line cache so that this line
            // can be reused; for a row area the slot is columnIndex - firstColumn.
            if (height == 1)
            {
                options = new ElementOptions();
                lineCache[columnIndex - firstColumn] = options;
            }
            else if (width == 1)
            {
                options = new ElementOptions();
                lineCache[rowIndex - firstRow] = options;
            }
            current = Compute(values, options);
            return current != null;
        }
        // No child sits exactly on this cell, so the vectors supply the values.
        switch (shapeFlags)
        {
            case RowVectorFlag:
            case RowVectorFlag | ScalarFlag:
            {
                // A cached column result is returned directly; otherwise row vectors whose current
                // column equals the cursor column supply the values.
                ElementOptions cached = lineCache[columnIndex - firstColumn];
                if (cached != null)
                {
                    current = cached.GetValue();
                    return current != null;
                }
                for (int i = 0; i < Children.Length; i++)
                {
                    if (exhausted[i])
                    {
                        continue;
                    }
                    RangeBase range = Children[i];
                    if (range == null || range.RowCount() != 1 || range.CurrentColumn() != columnIndex)
                    {
                        continue;
                    }
                    if (values == null)
                    {
                        values = new IWorkbookNode[Children.Length];
                    }
                    values[i] = range.CurrentValue();
                }
                // Single cells are copied in only when at least one vector contributed.
                if (values != null && shapeFlags == (RowVectorFlag | ScalarFlag))
                {
                    FillScalars(values);
                }
                options = new ElementOptions();
                lineCache[columnIndex - firstColumn] = options;
                break;
            }
            case ColumnVectorFlag:
            case ColumnVectorFlag | ScalarFlag:
            {
                // Column counterpart of the case above, keyed by row.
                ElementOptions cached = lineCache[rowIndex - firstRow];
                if (cached != null)
                {
                    current = cached.GetValue();
                    return current != null;
                }
                for (int i = 0; i < Children.Length; i++)
                {
                    if (exhausted[i])
                    {
                        continue;
                    }
                    RangeBase range = Children[i];
                    if (range == null || range.ColumnCount() != 1 || range.CurrentRow() != rowIndex)
                    {
                        continue;
                    }
                    if (values == null)
                    {
                        values = new IWorkbookNode[Children.Length];
                    }
                    values[i] = range.CurrentValue();
                }
                if (values != null && shapeFlags == (ColumnVectorFlag | ScalarFlag))
                {
                    FillScalars(values);
                }
                options = new ElementOptions();
                lineCache[rowIndex - firstRow] = options;
                break;
            }
            case RowVectorFlag | ColumnVectorFlag:
            case RowVectorFlag | ColumnVectorFlag | ScalarFlag:
            {
                // Both vector kinds: row vectors at this column and column vectors at this row
                // contribute, and nothing here is cached.
                for (int i = 0; i < Children.Length; i++)
                {
                    if (exhausted[i])
                    {
                        continue;
                    }
                    RangeBase range = Children[i];
                    if (range == null)
                    {
                        continue;
                    }
                    if (range.RowCount() == 1)
                    {
                        if (range.CurrentColumn() != columnIndex)
                        {
                            continue;
                        }
                        // A single cell positioned at column 0 is left to FillScalars and not read
                        // here.
                        if (columnIndex <= 0 && range.ColumnCount() <= 1)
                        {
                            continue;
                        }
                        if (values == null)
                        {
                            values = new IWorkbookNode[Children.Length];
                        }
                        values[i] = range.CurrentValue();
                    }
                    else if (range.ColumnCount() == 1 && range.CurrentRow() == rowIndex)
                    {
                        if (values == null)
                        {
                            values = new IWorkbookNode[Children.Length];
                        }
                        values[i] = range.CurrentValue();
                    }
                }
                if (values != null && shapeFlags == (RowVectorFlag | ColumnVectorFlag | ScalarFlag))
                {
                    FillScalars(values);
                }
                break;
            }
        }
        // No child covers this cell, so it takes the shared scalar result.
        if (values == null)
        {
            current = EvaluateScalar();
            return current != null;
        }
        current = Compute(values, options);
        return current != null;
    }

    /// <summary>
    /// One-row areas: moves each non-exhausted multi-column child with Seek(0, column) and sets
    /// nextColumn to the lowest column reached; a failed seek marks the child exhausted.
    /// </summary>
    private void SeekColumn(int column)
    {
        nextColumn = width;
        for (int i = 0; i < Children.Length; i++)
        {
            if (exhausted[i])
            {
                continue;
            }
            RangeBase range = Children[i];
            if (range == null || range.ColumnCount() <= 1)
            {
                continue;
            }
            if (!range.Seek(0, column))
            {
                exhausted[i] = true;
                continue;
            }
            int found = range.CurrentColumn();
            if (found < nextColumn)
            {
                nextColumn = found;
            }
        }
    }

    /// <summary>
    /// One-column areas: the row-wise counterpart, which also clears the exhausted flag when the
    /// seek succeeds.
    /// </summary>
    private void SeekRow(int row)
    {
        nextRow = height;
        for (int i = 0; i < Children.Length; i++)
        {
            if (exhausted[i])
            {
                continue;
            }
            RangeBase range = Children[i];
            if (range == null || range.RowCount() <= 1)
            {
                continue;
            }
            if (!range.Seek(row, 0))
            {
                exhausted[i] = true;
                continue;
            }
            exhausted[i] = false;
            int found = range.CurrentRow();
            if (found < nextRow)
            {
                nextRow = found;
            }
        }
    }

    /// <summary>
    /// Two-dimensional areas: row vectors seek by column only, column vectors by row only, and full
    /// children by both, with nextRow and nextColumn tracking the lowest positions reached.
    /// </summary>
    private void Seek(int row, int column)
    {
        nextRow = height;
        nextColumn = width;
        int foundRow = 0;
        int foundColumn = 0;
        for (int i = 0; i < Children.Length; i++)
        {
            if (exhausted[i])
            {
                continue;
            }
            RangeBase range = Children[i];
            if (range == null)
            {
                continue;
            }
            if (range.RowCount() == 1)
            {
                if (range.ColumnCount() <= 1)
                {
                    continue;
                }
                if (!range.Seek(0, column))
                {
                    exhausted[i] = true;
                    continue;
                }
                nextColumn = Math.Min(nextColumn, range.CurrentColumn());
            }
            else if (range.ColumnCount() == 1)
            {
                if (!range.Seek(row, 0))
                {
                    exhausted[i] = true;
                    continue;
                }
                nextRow = Math.Min(nextRow, range.CurrentRow());
                continue;
            }
            else
            {
                if (!range.Seek(row, column))
                {
                    exhausted[i] = true;
                    continue;
                }
                foundRow = range.CurrentRow();
                foundColumn = range.CurrentColumn();
                // A full child on an earlier row replaces both pending coordinates.
                if (foundRow < nextRow)
                {
                    nextRow = foundRow;
                    nextColumn = foundColumn;
                    continue;
                }
            }
            // On a tie with nextRow, the column of the most recent full child is kept if it is
            // smaller.
            if (foundRow == nextRow && foundColumn < nextColumn)
            {
                nextColumn = foundColumn;
            }
        }
    }

    /// <summary>
    /// Steps along a one-row area using the line cache: returns true with current set, or false
    /// when the cell's slot is empty and EvaluateCurrent must compute it.
    /// </summary>
    private bool MoveNextInRow()
    {
        // Columns before the populated start take the scalar result.
        if (columnIndex < firstColumn)
        {
            current = EvaluateScalar();
            if (current != null)
            {
                return true;
            }
        }
        // columnIndex is turned into a cache index for the loop and turned back before every
        // return.
        columnIndex -= firstColumn;
        // Cached null results are skipped by moving on to the next slot.
        while (columnIndex < lineCache.Length)
        {
            ElementOptions options = lineCache[columnIndex];
            if (options == null)
            {
                columnIndex += firstColumn;
                return false;
            }
            current = options.GetValue();
            if (current != null)
            {
                columnIndex += firstColumn;
                return true;
            }
            columnIndex++;
        }
        columnIndex += firstColumn;
        // Past the cache: at the end of the row, rowIndex 1 equals height, so MoveNext returns
        // false.
        if (columnIndex >= width)
        {
            rowIndex = 1;
            return true;
        }
        if (columnIndex >= minWidth)
        {
            current = ErrorToken.NotAvailable;
            return true;
        }
        // Columns after the populated end take the scalar result, and a null one ends enumeration.
        current = EvaluateScalar();
        if (current == null)
        {
            rowIndex = 1;
        }
        return true;
    }

    /// <summary>
    /// Column counterpart of MoveNextInRow; it ends enumeration by leaving rowIndex at or past
    /// height.
    /// </summary>
    private bool MoveNextInColumn()
    {
        if (rowIndex < firstRow)
        {
            current = EvaluateScalar();
            if (current != null)
            {
                return true;
            }
        }
        rowIndex -= firstRow;
        while (rowIndex < lineCache.Length)
        {
            ElementOptions options = lineCache[rowIndex];
            if (options == null)
            {
                rowIndex += firstRow;
                return false;
            }
            current = options.GetValue();
            if (current != null)
            {
                rowIndex += firstRow;
                return true;
            }
            rowIndex++;
        }
        rowIndex += firstRow;
        if (rowIndex >= height)
        {
            return true;
        }
        if (rowIndex >= minHeight)
        {
            current = ErrorToken.NotAvailable;
            return true;
        }
        current = EvaluateScalar();
        if (current == null)
        {
            rowIndex = height;
        }
        return true;
    }

    /// <summary>
    /// Picks the stepping that fits the area's shape, returning false for two-dimensional areas so
    /// that the general path runs.
    /// </summary>
    private bool MoveNextInLine()
    {
        if (height >= 2)
        {
            if (width >= 2)
            {
                return false;
            }
            return MoveNextInColumn();
        }
        if (width >= 2)
        {
            return MoveNextInRow();
        }
        // A 1×1 area has one cell: the scalar result is produced only when the incremented index
        // is 0, and later steps set current to null and end.
        columnIndex++;
        if (columnIndex > 0)
        {
            current = null;
            rowIndex = 1;
            return true;
        }
        current = EvaluateScalar();
        if (current == null)
        {
            rowIndex = 1;
        }
        return true;
    }

    /// <summary>
    /// Puts each single-cell child's only value into its slot, so the value repeats at every cell.
    /// </summary>
    private void FillScalars(IWorkbookNode[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            RangeBase range = Children[i];
            if (range == null || !range.IsSingleCell())
            {
                continue;
            }
            values[i] = range.GetValue(0, 0);
        }
    }

    /// <summary>
    /// Computes the shared result only once: scalarCache is set before Compute and reused on later
    /// calls, and values stays null when there are no single cells.
    /// </summary>
    private IWorkbookNode EvaluateScalar()
    {
        if (scalarCache != null)
        {
            return scalarCache.GetValue();
        }
        IWorkbookNode[] values = null;
        scalarCache = new ElementOptions();
        if (HasScalars)
        {
            values = new IWorkbookNode[Children.Length];
            FillScalars(values);
        }
        return Compute(values, scalarCache);
    }

    /// <summary>
    /// Result for one column of a row-vector area outside enumeration. It is cached per column when
    /// a line cache exists; single cells give GetValue(0, 0), and row vectors give their value at
    /// this column.
    /// </summary>
    private IWorkbookNode EvaluateColumn(int column)
    {
        ElementOptions options = null;
        if (lineCache != null)
        {
            options = lineCache[column - firstColumn];
            if (options != null)
            {
                return options.GetValue();
            }
            options = new ElementOptions();
            lineCache[column - firstColumn] = options;
        }
        IWorkbookNode[] values = new IWorkbookNode[Children.Length];
        bool hasScalars = HasScalars;
        for (int i = 0; i < Children.Length; i++)
        {
            RangeBase range = Children[i];
            if (range == null || range.RowCount() != 1)
            {
                continue;
            }
            if (hasScalars && range.ColumnCount() == 1)
            {
                values[i] = range.GetValue(0, 0);
            }
            else
            {
                values[i] = range.GetValue(0, column);
            }
        }
        return Compute(values, options);
    }

    /// <summary>
    /// Row counterpart of EvaluateColumn, used for column-vector areas.
    /// </summary>
    private IWorkbookNode EvaluateRow(int row)
    {
        ElementOptions options = null;
        if (lineCache != null)
        {
            options = lineCache[row - firstRow];
            if (options != null)
            {
                return options.GetValue();
            }
            options = new ElementOptions();
            lineCache[row - firstRow] = options;
        }
        IWorkbookNode[] values = new IWorkbookNode[Children.Length];
        bool hasScalars = HasScalars;
        for (int i = 0; i < Children.Length; i++)
        {
            RangeBase range = Children[i];
            if (range == null || range.ColumnCount() != 1)
            {
                continue;
            }
            if (hasScalars && range.RowCount() == 1)
            {
                values[i] = range.GetValue(0, 0);
            }
            else
            {
                values[i] = range.GetValue(row, 0);
            }
        }
        return Compute(values, options);
    }

    /// <summary>
    /// Random access to one cell without moving the children.
    /// </summary>
    public override IWorkbookNode GetAt(int row, int column)
    {
        // A one-row or one-column area repeats along its single line, so the fixed coordinate
        // becomes 0.
        if (height == 1)
        {
            row = 0;
        }
        if (width == 1)
        {
            column = 0;
        }
        if (row >= minHeight || column >= minWidth)
        {
            return ErrorToken.NotAvailable;
        }
        // Outside the populated rows, row-vector areas still vary by column; every other case
        // takes the scalar result.
        if (row < firstRow || row > lastRow)
        {
            if (column < firstColumn || column > lastColumn)
            {
                return EvaluateScalar();
            }
            switch (shapeFlags)
            {
                case RowVectorFlag:
                case RowVectorFlag | ScalarFlag:
                    return EvaluateColumn(column);
            }
            return EvaluateScalar();
        }
        // Inside the rows but outside the columns, column-vector areas vary by row.
        if (column < firstColumn || column > lastColumn)
        {
            switch (shapeFlags)
            {
                case ColumnVectorFlag:
                case ColumnVectorFlag | ScalarFlag:
                    return EvaluateRow(row);
            }
            return EvaluateScalar();
        }
        // One-dimensional areas cache each line's result and store it with SetValue, while
        // two-dimensional cells are computed directly with no cache.
        if (height == 1)
        {
            ElementOptions columnOptions = lineCache[column - firstColumn];
            if (columnOptions != null)
            {
                return columnOptions.GetValue();
            }
            columnOptions = new ElementOptions();
            lineCache[column - firstColumn] = columnOptions;
            IWorkbookNode columnValue = Compute(row, column, columnOptions);
            columnOptions.SetValue(columnValue);
            return columnValue;
        }
        if (width != 1)
        {
            return Compute(row, column, null);
        }
        ElementOptions rowOptions = lineCache[row - firstRow];
        if (rowOptions != null)
        {
            return rowOptions.GetValue();
        }
        rowOptions = new ElementOptions();
        lineCache[row - firstRow] = rowOptions;
        IWorkbookNode rowValue = Compute(row, column, rowOptions);
        rowOptions.SetValue(rowValue);
        return rowValue;
    }

    private bool HasScalars
    {
        get { return (shapeFlags & ScalarFlag) != 0; }
    }

    /// <summary>
    /// The area's extent: MaxOffset is the last row and MaxIndex the last column, both counted from
    /// 0.
    /// </summary>
    public override int Offset
    {
        get { return 0; }
    }

    public override int MaxOffset
    {
        get { return height - 1; }
    }

    public override int FirstIndex
    {
        get { return 0; }
    }

    public override int MaxIndex
    {
        get { return width - 1; }
    }
}
