/*
 * Cursor over a jagged two-dimensional grid of cells in which each grid row may be shifted right
 * by its own column offset. The constructor scans the rows within the row count and records the
 * occupied bounding box: minRow and maxRow are grid indexes, while minColumn and maxColumn are
 * external columns. ClearRange or ContainsPosition positions the cursor, and IsEmpty then walks
 * the occupied cells row by row. During the walk, LoadRow, MoveToNextRow and MoveToNextCell share
 * currentRow, currentColumn, currentRowCells, currentRowLimit and currentColumnOffset. Offset and
 * Shift split out one row or column as another cursor.
 */
using System;

internal partial class GridCursor : IRangeSet
{
	private readonly CellKind3 kind;

	private readonly IGridRange[][] cells;

	private readonly int rowCount;

	private readonly int columnCount;

	private readonly int rowOrigin;

	private readonly int columnOrigin;

	private readonly int minRow;

	private readonly int maxRow;

	private readonly int minColumn;

	private readonly int maxColumn;

	private readonly int[] rowColumnOffsets;

	private int currentRow;

	private int currentColumn;

	private IGridRange[] currentRowCells;

	private int currentRowLimit;

	private int currentColumnOffset;

	public GridCursor(IGridRange[][] grid)
		: this(grid, 0, 0, null, grid.Length, grid[0].Length, CellKind3.Array)
	{
	}

	public GridCursor(IGridRange[][] grid, int rowStart, int columnStart, int[] columnOffsets, int rows, int columns, CellKind3 cellKind)
	{
		cells = grid;
		rowCount = rows;
		columnCount = columns;
		rowOrigin = rowStart;
		columnOrigin = columnStart;
		rowColumnOffsets = columnOffsets;
		kind = cellKind;
		// Exclusive end of the grid rows scanned: external rows 0..rows-1 map to grid rows
		// starting at -rowStart, clipped to the grid length.
		int num = Math.Min(rows - rowStart, grid.Length);
		bool flag = rowCount == 1 || columnCount == 1;
		int num2 = -1;
		int num3 = -1;
		int num4 = columns;
		int num5 = -1;
		currentColumnOffset = columnOrigin;
		currentRow = Math.Max(0, -rowOrigin);
		while (currentRow < num)
		{
			IGridRange[] array = cells[currentRow];
			if (columnOffsets != null && currentRow < columnOffsets.Length)
			{
				currentColumnOffset = columnOrigin + columnOffsets[currentRow];
			}
			else
			{
				currentColumnOffset = columnOrigin;
			}
			int num6 = Math.Max(0, -currentColumnOffset);
			if (array != null)
			{
				// Columns are scanned right to left over array indexes whose external column
				// (index + offset) lies in 0..columns-1.
				currentColumn = Math.Min(columnCount - currentColumnOffset, array.Length) - 1;
				while (currentColumn >= num6)
				{
					IGridRange gridRange = array[currentColumn];
					if (gridRange != null)
					{
						// Only for a single-row or single-column cursor, function cells without a
						// format get a new CacheEntry before any iteration.
						if (flag && gridRange.GetCellStyleKind() == CellKind3.Function)
						{
							IGridRange functionCall = (FunctionCall)gridRange;
							if (functionCall.GetFormat() == null)
							{
								functionCall.SetFormat(new CacheEntry());
							}
						}
						num3 = currentRow;
						if (num2 < 0)
						{
							num2 = currentRow;
						}
						int num7 = currentColumn + currentColumnOffset;
						if (num7 > num5)
						{
							num5 = num7;
						}
						if (num7 < num4)
						{
							num4 = num7;
						}
					}
					currentColumn--;
				}
			}
			currentRow++;
		}
		if (num3 < 0)
		{
			maxRow = -rowOrigin - 1;
			minRow = -rowOrigin;
			// Empty-grid values: the row bounds give external rows 0..-1 and the column bounds
			// -1..-2, so lookups and walks find nothing.
			maxColumn = -2;
			minColumn = -1;
		}
		else
		{
			minRow = num2;
			maxRow = num3;
			minColumn = num4;
			maxColumn = num5;
		}
		// No row is loaded yet, so iteration must start with ClearRange or ContainsPosition before
		// IsEmpty.
		currentRow = -rowOrigin - 1;
		currentColumn = int.MinValue;
	}

	int IRangeSet.GetFirstRow()
	{
		return rowCount;
	}

	int IRangeSet.GetFirstColumn()
	{
		return columnCount;
	}

	int IRangeSet.GetLastRow()
	{
		int num = ((IRangeSet)this).GetFirstRow();
		int num2 = ((IRangeSet)this).GetFirstColumn();
		return num * num2;
	}

	bool IRangeSet.GetIsMerged()
	{
		if (rowCount == 1)
		{
			return columnCount == 1;
		}
		return false;
	}

	CellKind3 IRangeSet.GetCellStyleKind()
	{
		return kind;
	}

	IGridRange IRangeSet.Slice(int row, int column)
	{
		if (rowCount == 1)
		{
			row = 0;
		}
		row -= rowOrigin;
		if (row >= minRow && row <= maxRow)
		{
			IGridRange[] array = cells[row];
			if (array != null)
			{
				if (columnCount == 1)
				{
					column = 0;
				}
				// For example, rowOrigin 2, columnOrigin 1 and a row offset of 3 for grid row 0
				// map Slice(2, 5) to cells[0][1].
				column -= columnOrigin;
				if (rowColumnOffsets != null && row < rowColumnOffsets.Length)
				{
					column -= rowColumnOffsets[row];
				}
				if (column >= 0 && column < array.Length)
				{
					return array[column];
				}
			}
		}
		return null;
	}

	void IRangeSet.ClearRange()
	{
		// MoveToNextRow leaves currentColumn on the first occupied cell; stepping back one lets
		// the next IsEmpty increment land on that cell.
		currentRow = minRow - 1;
		if (MoveToNextRow())
		{
			currentColumn--;
		}
	}

	bool IRangeSet.ContainsPosition(int row, int column)
	{
		row -= rowOrigin;
		if (row > maxRow)
		{
			return false;
		}
		if (row < minRow)
		{
			// A request above the first occupied row jumps to the first occupied cell and ignores
			// the column.
			currentRow = minRow - 1;
			return MoveToNextRow();
		}
		if (currentRow != row)
		{
			currentRow = row;
			// If the requested row cannot be loaded, the cursor moves to the first occupied cell
			// of a later row, again ignoring the column.
			if (!LoadRow())
			{
				return MoveToNextRow();
			}
		}
		column -= currentColumnOffset;
		if (column == currentColumn)
		{
			return true;
		}
		// Starts one before the largest of the requested column, the first occupied column and
		// array index 0, so IsEmpty checks that cell first.
		currentColumn = Math.Max(Math.Max(column, minColumn - currentColumnOffset), 0) - 1;
		return ((IRangeSet)this).IsEmpty();
	}

	bool IRangeSet.IsEmpty()
	{
		// Returns true once the cursor has advanced to a non-null cell, and false when the rows up
		// to maxRow are exhausted.
		if (currentRow <= maxRow)
		{
			currentColumn++;
			if (currentColumn < currentRowLimit)
			{
				if (currentRowCells[currentColumn] != null)
				{
					return true;
				}
				if (MoveToNextCell())
				{
					return true;
				}
			}
			if (MoveToNextRow())
			{
				return true;
			}
		}
		return false;
	}

	private bool LoadRow()
	{
		currentRowCells = cells[currentRow];
		if (rowColumnOffsets != null)
		{
			if (currentRow < rowColumnOffsets.Length)
			{
				currentColumnOffset = columnOrigin + rowColumnOffsets[currentRow];
			}
			else
			{
				currentColumnOffset = columnOrigin;
			}
		}
		if (currentRowCells == null)
		{
			return false;
		}
		// The limit is one past the array index of maxColumn in this row. For example, minColumn
		// 3, maxColumn 6, offset 2 and a 10-cell row give limit 5 and start index 1.
		currentRowLimit = Math.Min(currentRowCells.Length, maxColumn - currentColumnOffset + 1);
		if (currentRowLimit < 1)
		{
			return false;
		}
		currentColumn = Math.Max(0, minColumn - currentColumnOffset);
		return currentColumn < currentRowLimit;
	}

	private bool MoveToNextRow()
	{
		while (true)
		{
			currentRow++;
			if (currentRow > maxRow)
			{
				return false;
			}
			if (LoadRow())
			{
				if (currentRowCells[currentColumn] != null || MoveToNextCell())
				{
					return true;
				}
			}
		}
	}

	private bool MoveToNextCell()
	{
		while (true)
		{
			currentColumn++;
			if (currentColumn >= currentRowLimit)
			{
				return false;
			}
			if (currentRowCells[currentColumn] != null)
			{
				return true;
			}
		}
	}

	IGridRange IRangeSet.GetCells()
	{
		return cells[currentRow][currentColumn];
	}

	int IRangeSet.GetRowSpan()
	{
		return currentRow + rowOrigin;
	}

	int IRangeSet.GetColumnSpan()
	{
		return currentColumn + currentColumnOffset;
	}

	IRangeSet IRangeSet.Offset(int row)
	{
		if (rowCount == 1)
		{
			return this;
		}
		// The row is returned as a horizontal LineCursor whose start is that row's external first
		// column.
		return new LineCursor(cells[row], vertical: false, (rowColumnOffsets == null || row >= rowColumnOffsets.Length) ? columnOrigin : (columnOrigin + rowColumnOffsets[row]), columnCount, 0, 1, kind);
	}

	IRangeSet IRangeSet.Shift(int column)
	{
		if (columnCount == 1)
		{
			return this;
		}
		return new ColumnCursor(cells, column, rowOrigin, rowCount, kind);
	}

	int IRangeSet.GetSheetIndex()
	{
		// These four getters report the occupied bounding box, with rows shifted to external
		// numbering and columns already external.
		return minRow + rowOrigin;
	}

	int IRangeSet.GetRowOffset()
	{
		return maxRow + rowOrigin;
	}

	int IRangeSet.GetColumnOffset()
	{
		return minColumn;
	}

	int IRangeSet.GetOffsetCount()
	{
		return maxColumn;
	}
}
