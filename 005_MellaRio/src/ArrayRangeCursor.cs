/*
 * Walks the non-null cells of a jagged Cell array laid out as a range of rowCount by columnCount,
 * and also answers point lookups into it. The constructor scans every row once to find the
 * bounding box of occupied cells, and all later seeks are clipped to that box. Stored rows and
 * columns are offset by firstRow and firstColumn, plus an optional per-row column shift, so
 * internal indexes differ from the range positions callers pass in and read back. Iteration is
 * Reset followed by repeated TryAdvanceBlock, reading Current, RowIndex and ColumnIndex after each
 * true result; MoveTo jumps to the first occupied cell at or after a position.
 */
using System;

internal class ArrayRangeCursor : Binding
{
	private readonly ValueKind kind;

	private readonly Cell[][] cells;

	private readonly int rowCount;

	private readonly int columnCount;

	private readonly int firstRow;

	private readonly int firstColumn;

	/// <summary>
	/// Bounding box of occupied cells found by the constructor: rows are internal indexes into
	/// cells, columns are range columns (stored index plus row start).
	/// </summary>
	private readonly int minRow;

	private readonly int maxRow;

	private readonly int minColumn;

	private readonly int maxColumn;

	/// <summary>
	/// Optional per-row column offset added to firstColumn; rows past its end use firstColumn
	/// alone.
	/// </summary>
	private readonly int[] rowShifts;

	private int rowPos;

	private int columnPos;

	/// <summary>
	/// Row loaded by LoadRow; columnLimit is the exclusive stored-index bound of its part inside
	/// the bounding box.
	/// </summary>
	private Cell[] rowCells;

	private int columnLimit;

	private int rowStart;

	public ArrayRangeCursor(Cell[][] values)
		: this(values, 0, 0, null, values.Length, values[0].Length, ValueKind.Array)
	{
	}

	public ArrayRangeCursor(Cell[][] values, int rowOffset, int columnOffset, int[] shifts, int rows, int columns, ValueKind valueKind)
	{
		cells = values;
		rowCount = rows;
		columnCount = columns;
		firstRow = rowOffset;
		firstColumn = columnOffset;
		rowShifts = shifts;
		kind = valueKind;
		int num = Math.Min(rows - rowOffset, values.Length);
		// For a single row or column, formula cells lacking a context get a fresh EvalContext2
		// during the scan.
		bool flag = rowCount == 1 || columnCount == 1;
		int top = -1;
		int bottom = -1;
		int left = columns;
		int right = -1;
		rowStart = firstColumn;
		rowPos = Math.Max(0, -firstRow);
		while (rowPos < num)
		{
			Cell[] line = cells[rowPos];
			rowStart = firstColumn;
			if (shifts != null && rowPos < shifts.Length)
			{
				rowStart = firstColumn + shifts[rowPos];
			}
			int start = Math.Max(0, -rowStart);
			if (line != null)
			{
				// Scans right to left over stored indexes whose range column lies in
				// 0..columnCount-1; with firstColumn 0, no shift, columnCount 3 and a row of
				// length 5, it checks indexes 2, 1, 0.
				columnPos = Math.Min(columnCount - rowStart, line.Length) - 1;
				while (columnPos >= start)
				{
					Cell obj = line[columnPos];
					if (obj != null)
					{
						if (flag && obj.Kind() == ValueKind.Formula && ((FunctionCall)obj).Context() == null)
						{
							((BaseRecord)(object)obj).SetContext(new EvalContext2());
						}
						bottom = rowPos;
						if (top < 0)
						{
							top = rowPos;
						}
						int num3 = columnPos + rowStart;
						if (num3 > right)
						{
							right = num3;
						}
						if (num3 < left)
						{
							left = num3;
						}
					}
					columnPos--;
				}
			}
			rowPos++;
		}
		if (bottom >= 0)
		{
			minRow = top;
			maxRow = bottom;
			minColumn = left;
			maxColumn = right;
		}
		else
		{
			// With no occupied cell, maxRow is set below minRow, so StartRow is 0, EndRow is -1,
			// and Reset and MoveTo find nothing.
			maxRow = -firstRow - 1;
			minRow = -firstRow;
			maxColumn = -2;
			minColumn = -1;
		}
		// Parks the cursor before the first row with no row loaded; Reset or MoveTo must run
		// before TryAdvanceBlock.
		rowPos = -1 - firstRow;
		columnPos = int.MinValue;
	}

	public int Rows()
	{
		return rowCount;
	}

	public int Columns()
	{
		return columnCount;
	}

	public int CellCount()
	{
		return Rows() * Columns();
	}

	public bool IsSingleCell()
	{
		if (rowCount == 1)
		{
			return columnCount == 1;
		}
		return false;
	}

	public ValueKind Kind()
	{
		return kind;
	}

	public Cell GetItem(int rowIndex, int columnIndex)
	{
		// A single-row range answers every row index with its only row, and a single-column range
		// does the same for columns.
		if (rowCount == 1)
		{
			rowIndex = 0;
		}
		rowIndex -= firstRow;
		// Positions outside the occupied rows, on a null row or off the stored row give null
		// rather than throwing.
		if (rowIndex < minRow || rowIndex > maxRow)
		{
			return null;
		}
		Cell[] array = cells[rowIndex];
		if (array == null)
		{
			return null;
		}
		if (columnCount == 1)
		{
			columnIndex = 0;
		}
		columnIndex -= firstColumn;
		if (rowShifts != null && rowIndex < rowShifts.Length)
		{
			columnIndex -= rowShifts[rowIndex];
		}
		if (columnIndex < 0 || columnIndex >= array.Length)
		{
			return null;
		}
		return array[columnIndex];
	}

	public void Reset()
	{
		// AdvanceRow leaves columnPos on the first occupied cell; stepping back one lets the first
		// TryAdvanceBlock land on it.
		rowPos = minRow - 1;
		if (AdvanceRow())
		{
			columnPos--;
		}
	}

	/// <summary>
	/// Seeks the first occupied cell at or after the given range row and column, moving to later
	/// rows when that row has none; returns false when none remains. If the cursor already sits on
	/// that exact column it returns true without rechecking the cell.
	/// </summary>
	public bool MoveTo(int rowIndex, int columnIndex)
	{
		rowIndex -= firstRow;
		if (rowIndex > maxRow)
		{
			return false;
		}
		if (rowIndex < minRow)
		{
			rowPos = minRow - 1;
			return AdvanceRow();
		}
		if (rowPos != rowIndex)
		{
			rowPos = rowIndex;
			if (!LoadRow())
			{
				return AdvanceRow();
			}
		}
		columnIndex -= rowStart;
		if (columnIndex != columnPos)
		{
			// Clamps to the box's left edge and to stored index 0, then steps back one so
			// TryAdvanceBlock checks the target itself.
			columnPos = Math.Max(Math.Max(columnIndex, minColumn - rowStart), 0) - 1;
			return TryAdvanceBlock();
		}
		return true;
	}

	public bool TryAdvanceBlock()
	{
		if (rowPos > maxRow)
		{
			return false;
		}
		columnPos++;
		if (columnPos >= columnLimit)
		{
			return AdvanceRow();
		}
		if (rowCells[columnPos] != null)
		{
			return true;
		}
		if (!AdvanceColumn())
		{
			return AdvanceRow();
		}
		return true;
	}

	/// <summary>
	/// Loads row rowPos, sets rowStart and clips the row to the box, leaving columnPos on the first
	/// index to check; returns false when the row is null or has no index inside the box. Example:
	/// firstColumn 2 and shift 1 give rowStart 3; with minColumn 4, maxColumn 6 and a row of length
	/// 10, columnLimit is 4 and columnPos starts at 1, covering range columns 4 to 6.
	/// </summary>
	private bool LoadRow()
	{
		rowCells = cells[rowPos];
		if (rowShifts != null)
		{
			if (rowPos >= rowShifts.Length)
			{
				rowStart = firstColumn;
			}
			else
			{
				rowStart = firstColumn + rowShifts[rowPos];
			}
		}
		if (rowCells == null)
		{
			return false;
		}
		columnLimit = Math.Min(rowCells.Length, maxColumn - rowStart + 1);
		if (columnLimit <= Math.Max(0, minColumn - rowStart))
		{
			return false;
		}
		columnPos = Math.Max(0, minColumn - rowStart);
		return true;
	}

	/// <summary>
	/// Moves to later rows until one has an occupied cell in the box, leaving columnPos on it.
	/// </summary>
	private bool AdvanceRow()
	{
		while (true)
		{
			rowPos++;
			if (rowPos > maxRow)
			{
				return false;
			}
			if (!LoadRow())
			{
				continue;
			}
			if (rowCells[columnPos] != null)
			{
				return true;
			}
			if (AdvanceColumn())
			{
				return true;
			}
		}
	}

	private bool AdvanceColumn()
	{
		do
		{
			columnPos++;
			if (columnPos >= columnLimit)
			{
				return false;
			}
		}
		while (rowCells[columnPos] == null);
		return true;
	}

	/// <summary>
	/// Meaningful only after a true result from Reset, MoveTo or TryAdvanceBlock.
	/// </summary>
	public Cell Current()
	{
		return cells[rowPos][columnPos];
	}

	public int RowIndex()
	{
		return rowPos + firstRow;
	}

	public int ColumnIndex()
	{
		return columnPos + rowStart;
	}

	/// <summary>
	/// A single-row range returns itself; otherwise the stored row is wrapped with its range start
	/// column.
	/// </summary>
	public Binding SliceRows(int index)
	{
		if (rowCount == 1)
		{
			return this;
		}
		Cell[] values = cells[index];
		int start;
		if (rowShifts != null && index < rowShifts.Length)
		{
			start = firstColumn + rowShifts[index];
		}
		else
		{
			start = firstColumn;
		}
		return new ArrayResult(values, false, start, columnCount, 0, 1, kind);
	}

	public Binding SliceColumns(int index)
	{
		if (columnCount == 1)
		{
			return this;
		}
		return new ArrayColumnSlice(cells, index, firstRow, rowCount, kind);
	}

	public int StartRow()
	{
		return minRow + firstRow;
	}

	public int EndRow()
	{
		return maxRow + firstRow;
	}

	/// <summary>
	/// Both column bounds are range columns, whereas StartRow and EndRow add firstRow back to
	/// internal rows.
	/// </summary>
	public int TailEnd()
	{
		return minColumn;
	}

	public int MaxColumn()
	{
		return maxColumn;
	}
}
