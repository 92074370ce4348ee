/*
 * Cursor over a one-dimensional array of cells laid out either down a column (vertical) or across
 * a row, at the fixed cross coordinate fixedIndex. length is the extent along the line and width
 * the extent of the range across it. Array index i stands for external position i + origin, and
 * the constructor records the first and last non-null entries within external positions
 * 0..length-1. ClearRange or ContainsPosition positions the cursor, IsEmpty advances to the next
 * non-null entry, and GetCells and the span getters read that entry.
 */
using System;

internal class LineCursor : IRangeSet
{
	private static readonly IGridRange[] EmptyCells = new IGridRange[0];

	private readonly IGridRange[] cells;

	private readonly CellKind3 kind;

	private readonly bool isVertical;

	private readonly int origin;

	private readonly int fixedIndex;

	private readonly int width;

	private readonly int length;

	private readonly int firstIndex;

	private readonly int lastIndex;

	private int position = -1;

	public LineCursor(IGridRange[] source)
		: this(source, vertical: false, 0, source.Length, 0, 1, CellKind3.Array)
	{
	}

	public LineCursor(IGridRange[] source, bool vertical, int start, int count, int fixedPosition, int span, CellKind3 cellKind)
	{
		// A null array is replaced by a shared empty array, which Offset and Shift also use for
		// empty results.
		if (source == null)
		{
			source = EmptyCells;
		}
		cells = source;
		kind = cellKind;
		isVertical = vertical;
		origin = start;
		length = count;
		fixedIndex = fixedPosition;
		width = span;
		int num = Math.Min(count - start, source.Length);
		int num2 = -1;
		int num3 = -1;
		int num4 = Math.Max(0, -start);
		while (num4 < num && source[num4] == null)
		{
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
					if (source[num] != null)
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
		if (!isVertical)
		{
			return width;
		}
		return length;
	}

	public int GetFirstColumn()
	{
		if (!isVertical)
		{
			return length;
		}
		return width;
	}

	public int GetLastRow()
	{
		return length * width;
	}

	bool IRangeSet.GetIsMerged()
	{
		if (length < 2)
		{
			return width < 2;
		}
		return false;
	}

	CellKind3 IRangeSet.GetCellStyleKind()
	{
		return kind;
	}

	IGridRange IRangeSet.Slice(int row, int column)
	{
		if (isVertical)
		{
			if (length == 1)
			{
				row = 0;
			}
			row -= origin;
			// When the range is more than one line wide, only the fixed line matches; with width
			// 1, any cross coordinate does.
			if (row >= firstIndex && row <= lastIndex && (width == 1 || column == fixedIndex))
			{
				return cells[row];
			}
		}
		else
		{
			if (length == 1)
			{
				column = 0;
			}
			column -= origin;
			if (column >= firstIndex && column <= lastIndex && (width == 1 || row == fixedIndex))
			{
				return cells[column];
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
		if (isVertical)
		{
			position = Math.Max(row - origin, firstIndex);
			// In a vertical line, a request to the right of fixedIndex skips that row and starts
			// from the next one.
			if (column <= fixedIndex)
			{
				position--;
			}
		}
		else if (row < fixedIndex)
		{
			// Rows before a horizontal line start at its first entry. Rows after it set position
			// to lastIndex, so IsEmpty finds nothing.
			position = firstIndex - 1;
		}
		else if (row > fixedIndex)
		{
			position = lastIndex;
		}
		else
		{
			// For example, with origin 0 and firstIndex at most 4, ContainsPosition(fixedIndex, 4)
			// sets position 3, and IsEmpty first checks index 4.
			position = Math.Max(column - origin, firstIndex) - 1;
		}
		return ((IRangeSet)this).IsEmpty();
	}

	bool IRangeSet.IsEmpty()
	{
		// Returns true once position reaches a non-null entry, and false after lastIndex.
		position++;
		if (position <= lastIndex)
		{
			if (cells[position] != null)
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
				if (cells[position] != null)
				{
					return true;
				}
			}
		}
		return false;
	}

	IGridRange IRangeSet.GetCells()
	{
		return cells[position];
	}

	int IRangeSet.GetRowSpan()
	{
		if (!isVertical)
		{
			return fixedIndex;
		}
		return position + origin;
	}

	int IRangeSet.GetColumnSpan()
	{
		if (!isVertical)
		{
			return position + origin;
		}
		return fixedIndex;
	}

	IRangeSet IRangeSet.Offset(int index)
	{
		if (isVertical)
		{
			index -= origin;
			if (width > 1)
			{
				// A vertical line of a wider range becomes, for the requested row, a horizontal
				// line of width positions starting at fixedIndex. That line holds the row's cell,
				// if any, at its first position.
				IGridRange[] array = ((index >= firstIndex && index <= lastIndex && cells[index] != null) ? new IGridRange[1] { cells[index] } : EmptyCells);
				return new LineCursor(array, vertical: false, fixedIndex, width, 0, 1, kind);
			}
			IGridRange cell = ((index >= firstIndex && index <= lastIndex) ? cells[index] : null);
			// With width 1, the single cell, or null outside the occupied bounds, is wrapped in a
			// ResultWrapper.
			return new ResultWrapper(cell, kind);
		}
		if (index != fixedIndex)
		{
			if (width != 1)
			{
				// Any other row of a wider horizontal range is an empty line of the same length.
				// The line's own row, or any row when width is 1, returns this cursor.
				return new LineCursor(EmptyCells, vertical: false, 0, length, 0, 1, kind);
			}
		}
		return this;
	}

	IRangeSet IRangeSet.Shift(int index)
	{
		if (isVertical)
		{
			if (index != fixedIndex)
			{
				if (width != 1)
				{
					return new LineCursor(EmptyCells, vertical: true, 0, length, 0, 1, kind);
				}
			}
			return this;
		}
		// Shift mirrors Offset with the axes swapped.
		index -= origin;
		if (width > 1)
		{
			IGridRange[] array = ((index >= firstIndex && index <= lastIndex && cells[index] != null) ? new IGridRange[1] { cells[index] } : EmptyCells);
			return new LineCursor(array, vertical: true, fixedIndex, width, 0, 1, kind);
		}
		IGridRange cell = ((index >= firstIndex && index <= lastIndex) ? cells[index] : null);
		return new ResultWrapper(cell, kind);
	}

	/// <summary>
	/// Only the bounds along the line are reported; the cross-axis getters return 0.
	/// </summary>
	public int GetRowOffset()
	{
		if (!isVertical)
		{
			return 0;
		}
		return lastIndex + origin;
	}

	int IRangeSet.GetSheetIndex()
	{
		if (!isVertical)
		{
			return 0;
		}
		return firstIndex + origin;
	}

	public int GetOffsetCount()
	{
		if (!isVertical)
		{
			return lastIndex + origin;
		}
		return 0;
	}

	int IRangeSet.GetColumnOffset()
	{
		if (!isVertical)
		{
			return firstIndex + origin;
		}
		return 0;
	}
}
