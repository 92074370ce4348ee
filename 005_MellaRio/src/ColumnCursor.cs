/*
 * Walks one fixed column of a jagged grid of cells through IRangeSet. Grid row i stands for
 * external row i + origin. The constructor clips the scan to external rows 0..count-1 and records
 * the first and last grid rows that hold a cell, and Slice, the walk and the bound getters all
 * stay inside those rows. ClearRange or ContainsPosition places the cursor, IsEmpty advances to
 * the next occupied row and returns true when it finds one, and GetCells and GetRowSpan then read
 * that row.
 */
using System;

internal class ColumnCursor : IRangeSet
{
	private readonly IGridRange[][] grid;

	private readonly int columnIndex;

	private readonly int count;

	private readonly int origin;

	private readonly int firstIndex;

	private readonly int lastIndex;

	private CellKind3 kind;

	private int position = -1;

	public ColumnCursor(IGridRange[][] source, int column)
		: this(source, column, 0, source.Length, CellKind3.Array)
	{
	}

	public ColumnCursor(IGridRange[][] source, int column, int start, int rowCount, CellKind3 cellKind)
	{
		grid = source;
		origin = start;
		columnIndex = column;
		count = rowCount;
		kind = cellKind;
		// Exclusive end in grid rows. For example, start -2, rowCount 5 and 10 grid rows give 7,
		// and the forward scan begins at index 2, so grid rows 2..6 map to external rows 0..4.
		int num = Math.Min(rowCount - start, source.Length);
		int num2 = -1;
		int num3 = -1;
		int num4 = Math.Max(0, -start);
		while (num4 < num)
		{
			IGridRange[] array = source[num4];
			if (array != null && array.Length > column && array[column] != null)
			{
				break;
			}
			num4++;
		}
		if (num4 < num)
		{
			num2 = num4;
			num--;
			if (num4 < num)
			{
				while (num > num4)
				{
					IGridRange[] array2 = source[num];
					if (array2 != null && array2.Length > column && array2[column] != null)
					{
						num3 = num;
						break;
					}
					num--;
				}
				if (num3 < 0)
				{
					num3 = num2;
				}
			}
			else
			{
				num3 = num2;
			}
		}
		if (num3 < 0)
		{
			// With no occupied row, firstIndex + origin is 0 and lastIndex + origin is -1, an
			// empty range in which IsEmpty and Slice find nothing.
			lastIndex = -origin - 1;
			firstIndex = -origin;
		}
		else
		{
			lastIndex = num3;
			firstIndex = num2;
		}
	}

	public int GetFirstRow()
	{
		return count;
	}

	public int GetFirstColumn()
	{
		return 1;
	}

	public int GetLastRow()
	{
		return count;
	}

	bool IRangeSet.GetIsMerged()
	{
		return count < 2;
	}

	CellKind3 IRangeSet.GetCellStyleKind()
	{
		return kind;
	}

	IGridRange IRangeSet.Slice(int row, int column)
	{
		if (count == 1)
		{
			// A one-row cursor answers every requested row with its single row.
			row = 0;
		}
		row -= origin;
		if (row >= firstIndex && row <= lastIndex)
		{
			IGridRange[] array = grid[row];
			if (array != null && columnIndex < array.Length)
			{
				return array[columnIndex];
			}
		}
		return null;
	}

	void IRangeSet.ClearRange()
	{
		position = firstIndex - 1;
	}

	bool IRangeSet.ContainsPosition(int row, int column)
	{
		// Starts one before the later of the requested row and the first occupied row, so the
		// IsEmpty increment lands on the first occupied row at or after it.
		position = Math.Max(row - origin, firstIndex) - 1;
		return ((IRangeSet)this).IsEmpty();
	}

	bool IRangeSet.IsEmpty()
	{
		position++;
		if (position <= lastIndex)
		{
			IGridRange[] array = grid[position];
			if (array != null && columnIndex < array.Length && array[columnIndex] != null)
			{
				return true;
			}
			while (true)
			{
				position++;
				if (position > lastIndex)
				{
					return false;
				}
				array = grid[position];
				if (array != null && columnIndex < array.Length && array[columnIndex] != null)
				{
					return true;
				}
			}
		}
		return false;
	}

	IGridRange IRangeSet.GetCells()
	{
		// Meaningful only after IsEmpty returned true, which leaves position on a row whose cell
		// in this column is non-null.
		return grid[position][columnIndex];
	}

	int IRangeSet.GetRowSpan()
	{
		return position + origin;
	}

	int IRangeSet.GetColumnSpan()
	{
		return 0;
	}

	IRangeSet IRangeSet.Offset(int row)
	{
		if (GetFirstRow() == 1)
		{
			return this;
		}
		return new ResultWrapper(((IRangeSet)this).Slice(row, 0));
	}

	IRangeSet IRangeSet.Shift(int column)
	{
		return this;
	}

	public int GetRowOffset()
	{
		return lastIndex + origin;
	}

	int IRangeSet.GetSheetIndex()
	{
		return firstIndex + origin;
	}

	public int GetOffsetCount()
	{
		return 0;
	}

	int IRangeSet.GetColumnOffset()
	{
		return 0;
	}
}
