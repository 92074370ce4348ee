/*
 * Presents a jagged array of workbook nodes as a rectangular range whose logical coordinates are
 * array indices plus a row offset, a column offset and an optional per-row column shift. The
 * constructor scans the array once to find the bounding box of non-null cells. Both random access
 * through GetCell and cursor iteration are clipped to that box. Iteration uses a stateful cursor:
 * Reset or MoveTo positions it, AdvanceCell steps through non-null cells row by row, and Current,
 * Row and Column read the position. LoadRow, MoveToNextRow and MoveToNextCellInRow share the
 * cursor fields and depend on the state the previous step left.
 */
using System;
using System.Text;
using Math = System.Math;

internal class ArrayView : RangeBase
{
    private readonly TokenKind3 m_kind;
    private readonly IWorkbookNode[][] m_cells;
    private readonly int m_rowCount;
    private readonly int m_columnCount;
    private readonly int m_rowOffset;
    private readonly int m_columnOffset;
    /// <summary>
    /// m_firstRow and m_lastRow are array indices into m_cells, while m_firstColumn and
    /// m_lastColumn below are logical columns that already include the offsets.
    /// </summary>
    private readonly int m_firstRow;
    private readonly int m_lastRow;
    private readonly int m_firstColumn;
    private readonly int m_lastColumn;
    /// <summary>
    /// Extra column shift per array row, added to m_columnOffset; rows past the end of this array
    /// get no shift.
    /// </summary>
    private readonly int[] m_rowColumnOffsets;
    private int m_currentRow;
    private int m_currentColumn;
    private IWorkbookNode[] m_currentCells;
    /// <summary>
    /// Exclusive end index within m_currentCells, clipped so the cursor never passes m_lastColumn.
    /// </summary>
    private int m_currentEnd;
    /// <summary>
    /// Effective column offset of the row in m_currentCells, so Column() equals m_currentColumn
    /// plus this value.
    /// </summary>
    private int m_currentOffset;

    public ArrayView(IWorkbookNode[][] _cells) : this(_cells, 0, 0, null, _cells.Length, _cells[0].Length, TokenKind3.Array)
    {
            
    }

    public ArrayView(IWorkbookNode[][] cells, int rowOffset, int columnOffset, int[] rowColumnOffsets, int rowCount, int columnCount, TokenKind3 kind)
    {
        m_cells = cells;
        m_rowCount = rowCount;
        m_columnCount = columnCount;
        m_rowOffset = rowOffset;
        m_columnOffset = columnOffset;
        m_rowColumnOffsets = rowColumnOffsets;
        m_kind = kind;
        // Only array rows whose logical row falls below rowCount are scanned; with rowOffset 2 and
        // rowCount 5, array rows 0 to 2 are read.
        int rowLimit = Math.Min(rowCount - rowOffset, cells.Length);
        bool isSingleLine = (m_rowCount == 1) || (m_columnCount == 1);
        int firstRow = -1;
        int lastRow = -1;
        int firstColumn = columnCount;
        int lastColumn = -1;
        m_currentOffset = m_columnOffset;
        // A negative row offset skips array rows whose logical row would be negative.
        m_currentRow = Math.Max(0, -m_rowOffset);
        while (m_currentRow < rowLimit)
        {
            IWorkbookNode[] rowCells = m_cells[m_currentRow];
            m_currentOffset = m_columnOffset + ((rowColumnOffsets != null && m_currentRow < rowColumnOffsets.Length) ? rowColumnOffsets[m_currentRow] : 0);
            int minIndex = Math.Max(0, -m_currentOffset);
            if (rowCells != null)
            {
                // Columns are scanned right to left and limited to logical columns 0 to
                // columnCount - 1.
                m_currentColumn = Math.Min(m_columnCount - m_currentOffset, rowCells.Length) - 1;
                while (m_currentColumn >= minIndex)
                {
                    IWorkbookNode cell = rowCells[m_currentColumn];
                    if (cell != null)
                    {
                        // In a single row or single column view, formula nodes with no cached
                        // value are initialized here, during construction.
                        if (isSingleLine && (cell.NodeKind() == TokenKind3.Formula))
                        {
                            ArgumentList arguments = (ArgumentList)cell;
                            if (arguments.CachedValue() == null)
                            {
                                ((ElementSettings)arguments).Initialize(new ElementOptions());
                            }
                        }
                        lastRow = m_currentRow;
                        if (firstRow < 0)
                        {
                            firstRow = m_currentRow;
                        }
                        int column = m_currentColumn + m_currentOffset;
                        if (column > lastColumn)
                        {
                            lastColumn = column;
                        }
                        if (column < firstColumn)
                        {
                            firstColumn = column;
                        }
                    }
                    m_currentColumn--;
                }
            }
            m_currentRow++;
        }
        if (lastRow >= 0)
        {
            m_firstRow = firstRow;
            m_lastRow = lastRow;
            m_firstColumn = firstColumn;
            m_lastColumn = lastColumn;
        }
        else
        {
            // With no non-null cell the box is empty: FirstRow() returns 0, LastRow() returns -1,
            // and the row and column bounds are crossed so cursor loops run zero times.
            m_lastRow = -m_rowOffset - 1;
            m_firstRow = -m_rowOffset;
            m_lastColumn = -2;
            m_firstColumn = -1;
        }
        // Puts the cursor before the first row; Current is not valid until a move returns true.
        m_currentRow = -m_rowOffset - 1;
        m_currentColumn = int.MinValue;
    }

    public int RowCount() => m_rowCount;

    public int ColumnCount() => m_columnCount;

    public int CellCount() => RowCount() * ColumnCount();

    public bool IsSingleCell() => ((m_rowCount == 1) && (m_columnCount == 1));

    public TokenKind3 Kind() => m_kind;

    public IWorkbookNode GetCell(int row, int column)
    {
        // A one-row view ignores the requested row, so every row index reads the same line; a
        // one-column view does the same for columns below.
        if (m_rowCount == 1)
        {
            row = 0;
        }
        row -= m_rowOffset;
        if ((row < m_firstRow) || (row > m_lastRow))
        {
            return null;
        }
        IWorkbookNode[] cellArray = m_cells[row];
        if (cellArray == null)
        {
            return null;
        }
        if (m_columnCount == 1)
        {
            column = 0;
        }
        // Example: a column offset of 1 and a row shift of 3 map logical column 5 to index 1 of
        // that row.
        column -= m_columnOffset;
        if ((m_rowColumnOffsets != null) && (row < m_rowColumnOffsets.Length))
        {
            column -= m_rowColumnOffsets[row];
        }
        if ((column < 0) || (column >= cellArray.Length))
        {
            return null;
        }
        return cellArray[column];
    }

    public void Reset()
    {
        // MoveToNextRow lands on the first non-null cell, and stepping the column back one lets
        // the next AdvanceCell return that same cell.
        m_currentRow = m_firstRow - 1;
        if (this.MoveToNextRow())
        {
            m_currentColumn--;
        }
    }

    public bool MoveTo(int row, int column)
    {
        row -= m_rowOffset;
        if (row > m_lastRow)
        {
            return false;
        }
        // A row above the box moves to the first non-null cell of the view instead and ignores the
        // column.
        if (row < m_firstRow)
        {
            m_currentRow = m_firstRow - 1;
            return this.MoveToNextRow();
        }
        if (m_currentRow != row)
        {
            m_currentRow = row;
            // If the row is null or fully clipped, the cursor continues at the next row that has a
            // non-null cell.
            if (!this.LoadRow())
            {
                return this.MoveToNextRow();
            }
        }
        column -= m_currentOffset;
        if (column != m_currentColumn)
        {
            // The column is clamped to the box and to the row start, then AdvanceCell finds the
            // first non-null cell at or after it, so a true result may leave the cursor on a later
            // cell or row than requested.
            m_currentColumn = Math.Max(Math.Max(column, m_firstColumn - m_currentOffset), 0) - 1;
            return this.AdvanceCell();
        }
        return true;
    }

    public bool AdvanceCell()
    {
        if (m_currentRow > m_lastRow)
        {
            return false;
        }
        m_currentColumn++;
        // The current slot is checked first because MoveToNextCellInRow starts looking only past
        // it.
        if ((m_currentColumn < m_currentEnd) && ((m_currentCells[m_currentColumn] != null) || this.MoveToNextCellInRow()))
        {
            return true;
        }
        return this.MoveToNextRow();
    }

    private bool LoadRow()
    {
        m_currentCells = m_cells[m_currentRow];
        if (m_rowColumnOffsets != null)
        {
            m_currentOffset = m_columnOffset + ((m_currentRow < m_rowColumnOffsets.Length) ? m_rowColumnOffsets[m_currentRow] : 0);
        }
        if (m_currentCells == null)
        {
            return false;
        }
        // Example: m_lastColumn 7 and an offset of 2 give an end of 6, unless the row array is
        // shorter.
        m_currentEnd = Math.Min(m_currentCells.Length, m_lastColumn - m_currentOffset + 1);
        if (m_currentEnd < 1)
        {
            return false;
        }
        // Starts the row at the leftmost box column rather than at index 0.
        m_currentColumn = Math.Max(0, m_firstColumn - m_currentOffset);
        return true;
    }

    private bool MoveToNextRow()
    {
        while (++m_currentRow <= m_lastRow)
        {
            // Stops at the first row that loads and holds a non-null cell at or after its start
            // column.
            if (this.LoadRow() && ((m_currentCells[m_currentColumn] != null) || this.MoveToNextCellInRow()))
            {
                return true;
            }
        }
        return false;
    }

    private bool MoveToNextCellInRow()
    {
        while (++m_currentColumn < m_currentEnd)
        {
            if (m_currentCells[m_currentColumn] != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the cell under the cursor without bounds checks, so it must follow a move that
    /// returned true.
    /// </summary>
    public IWorkbookNode Current() => m_cells[m_currentRow][m_currentColumn];

    public int Row() => (m_currentRow + m_rowOffset);

    public int Column() => (m_currentColumn + m_currentOffset);

    public RangeBase GetRow(int rowIndex)
    {
        if (m_rowCount == 1)
        {
            return this;
        }
        // rowIndex is used as an array index directly, without subtracting m_rowOffset, and the
        // new range gets this row's effective column offset.
        IWorkbookNode[] cellArray = m_cells[rowIndex];
        bool flag = false;
        int num2 = (m_rowColumnOffsets == null) ? m_columnOffset : ((rowIndex < m_rowColumnOffsets.Length) ? (m_columnOffset + m_rowColumnOffsets[rowIndex]) : m_columnOffset);
        return new ArrayRange(cellArray, flag, num2, m_columnCount, 0, 1, m_kind);
    }

    public RangeBase Reoffset(int offset)
    {
        if (m_columnCount == 1)
        {
            return this;
        }
        // A single-column view is returned unchanged; otherwise a new OffsetRange is built over
        // the same cells with the given offset.
        return new OffsetRange(m_cells, offset, m_rowOffset, m_rowCount, m_kind);
    }

    public int FirstRow() => (m_firstRow + m_rowOffset);

    public int LastRow() => (m_lastRow + m_rowOffset);

    /// <summary>
    /// Returns m_firstColumn, the leftmost occupied logical column.
    /// </summary>
    public int MaxColumn() => m_firstColumn;

    public int LastColumn() => m_lastColumn;
}
