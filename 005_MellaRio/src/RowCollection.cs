/*
 * Keeps a worksheet's rows in a list sorted by row number (each Row2's int_1) and puts a cell
 * cursor on top of it. CellCount is the total number of cells across all rows. CurrentIndex,
 * CurrentRow and CurrentCell remember where the last flat-index lookup landed, so a nearby lookup
 * can walk from there instead of from the first row. Lookups by row number are binary searches
 * that first try the last row, the cursor's row, and the list slot equal to the row number. That
 * slot hits at once when rows run densely from zero. Editing methods renumber rows, let each cell
 * rewrite its own references, and move or drop cells; many of them call ResetCursor or adjust the
 * cursor fields, because a stale cursor would make GetCellAt return the wrong cell.
 */
using System;
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal partial class RowCollection : CollectionBase
{
	/// <summary>
	/// Owning sheet; supplies default heights, column formats, the workbook and the entry object
	/// passed to cell shift calls.
	/// </summary>
	internal Worksheet3 Worksheet;

	/// <summary>
	/// Total number of cells held across all rows. The cursor accepts flat indexes 0 to CellCount -
	/// 1, so every method that adds or drops cells outside a Row2 call must keep this figure in
	/// step.
	/// </summary>
	internal int CellCount;

	/// <summary>
	/// Flat index of the cell the cursor last landed on, or -1 when there is no cursor.
	/// </summary>
	internal int CurrentIndex;

	/// <summary>
	/// Position in InnerList (not the row number) of the cursor's row, or -1.
	/// </summary>
	internal int CurrentRow;

	/// <summary>
	/// Position of the cursor's cell within its row's cell list, or -1.
	/// </summary>
	internal int CurrentCell;

	internal RowCollection(Worksheet3 worksheet, double rowHeight, int capacity)
		: base(capacity)
	{
		Worksheet = worksheet;
		// All three cursor fields start at -1, so HasCursor is false until the first seek.
		CurrentIndex = -1;
		CurrentRow = -1;
		CurrentCell = -1;
	}

	/// <summary>
	/// Sets every row to the same height and custom flag; the cast to ushort drops any fraction, so
	/// 15.75 becomes 15.
	/// </summary>
	internal void ApplyRowHeight(double height, bool customHeight)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			Row2 row = GetRow(i);
			row.method_29((ushort)height);
			row.method_50(customHeight);
		}
	}

	public Row2 GetRow(int index)
	{
		return (Row2)InnerList[index];
	}

	/// <summary>
	/// Rejects negative row numbers with an ArgumentException, then returns the existing row or
	/// inserts a new one at the slot FindRowSlot reports, which keeps the list sorted.
	/// </summary>
	public Row2 GetOrCreateRow(int rowIndex)
	{
		if (rowIndex < 0)
		{
			throw new ArgumentException();
		}
		int position = -1;
		if (!FindRowSlot(rowIndex, out position))
		{
			Row2 row = CreateRow(rowIndex);
			InnerList.Insert(position, row);
			// A row inserted at or before the cursor's list position pushes the cursor's row one
			// slot down, so CurrentRow follows it. CurrentIndex is left as is.
			if (HasCursor() && CurrentRow >= position)
			{
				CurrentRow++;
			}
			return row;
		}
		return (Row2)InnerList[position];
	}

	/// <summary>
	/// Height comes from the sheet's raw default, or from the workbook's method_139() times 20.0
	/// when the sheet's IsVisible() is true. The same flag is passed to the Row2 constructor.
	/// </summary>
	internal Row2 CreateRow(int rowIndex)
	{
		double height = Worksheet.GetDefaultRowHeightRaw();
		if (Worksheet.IsVisible())
		{
			height = Worksheet.Workbook().method_139() * 20.0;
		}
		return new Row2(rowIndex, this, height, Worksheet.IsVisible());
	}

	/// <summary>
	/// Same height rule as CreateRow, but the row gets a cell capacity and is appended with no
	/// ordering check, so callers must add rows in ascending row number.
	/// </summary>
	internal Row2 AddRow(int rowIndex, int capacity)
	{
		double height = Worksheet.GetDefaultRowHeightRaw();
		if (Worksheet.IsVisible())
		{
			height = Worksheet.Workbook().method_139() * 20.0;
		}
		Row2 row = new Row2(rowIndex, this, height, capacity);
		InnerList.Add(row);
		return row;
	}

	/// <summary>
	/// Appends without any ordering check; the caller must keep row numbers ascending.
	/// </summary>
	internal Row2 AppendRow(Row2 row)
	{
		InnerList.Add(row);
		return row;
	}

	/// <summary>
	/// Find-only lookup: returns null rather than creating a row when none has this number.
	/// </summary>
	internal Row2 FindRow(int rowIndex)
	{
		return FindOrInsertRow(rowIndex, true, false);
	}

	internal Row2 GetRowAt(int index)
	{
		return GetRow(index);
	}

	/// <summary>
	/// Finds the row with number rowIndex; when there is none, findOnly returns null, otherwise a
	/// new row is created at its sorted position. adjustCursor moves CurrentRow when the insert
	/// lands at or before it. Example: rows [1, 3, 7], asking for 5: the last row 7 is larger, so
	/// no append. Slot 5 is out of range, so the binary search probes 3 and then 7. The search ends
	/// on 7, which is not below 5, so the new row goes in at position 2, giving [1, 3, 5, 7].
	/// </summary>
	internal Row2 FindOrInsertRow(int rowIndex, bool findOnly, bool adjustCursor)
	{
		Row2 result = null;
		if (Count == 0)
		{
			if (findOnly)
			{
				return null;
			}
			result = CreateRow(rowIndex);
			InnerList.Add(result);
			return result;
		}
		int low = 0;
		int high = Count - 1;
		int middle = 0;
		// Fast path for the last row: an exact hit returns it, and a larger number means the new
		// row simply appends.
		Row2 row = (Row2)InnerList[high];
		if (row.int_1 == rowIndex)
		{
			return row;
		}
		if (row.int_1 < rowIndex)
		{
			if (findOnly)
			{
				return null;
			}
			result = CreateRow(rowIndex);
			InnerList.Add(result);
			return result;
		}
		// Because numbers are unique and ascending, the row at list slot k has number at least k.
		// If rows are dense, slot rowIndex holds row rowIndex, and otherwise the probe still
		// narrows one bound.
		if ((rowIndex >= 0) && (rowIndex < high))
		{
			row = (Row2)InnerList[rowIndex];
			if (row.int_1 == rowIndex)
			{
				return row;
			}
			if (row.int_1 > rowIndex)
			{
				high = rowIndex;
			}
			else
			{
				low = rowIndex;
			}
		}
		while (low <= high)
		{
			middle = (low + high) / 2;
			row = (Row2)InnerList[middle];
			if (row.int_1 == rowIndex)
			{
				return row;
			}
			if (row.int_1 < rowIndex)
			{
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
			}
		}
		if (findOnly)
		{
			return null;
		}
		result = CreateRow(rowIndex);
		// middle is where the search stopped; if that row is below the target, the new row belongs
		// one slot after it.
		if (row.int_1 < rowIndex)
		{
			middle++;
		}
		InnerList.Insert(middle, result);
		if (adjustCursor && HasCursor() && CurrentRow >= middle)
		{
			CurrentRow++;
		}
		return result;
	}

	/// <summary>
	/// List position of the row with this number, or -1 when there is none or the list is empty.
	/// </summary>
	internal int FindRowIndex(int rowIndex)
	{
		if (Count == 0)
		{
			return -1;
		}
		return BinarySearchRow(rowIndex, 0, Count - 1);
	}

	/// <summary>
	/// Searches between low and high for the row numbered rowIndex and returns its list position or
	/// -1. First it tries slot rowIndex, then the rows at both bounds. The binary loop runs only
	/// when the target lies strictly between them. Example: rows [0, 2, 5, 9], target 5, bounds 0
	/// and 3: slot 3 holds 9, so high becomes 3. Row 0 at low is smaller and row 9 at high is
	/// larger, so the loop runs, probes 2 and then 5, and returns 2.
	/// </summary>
	internal int BinarySearchRow(int rowIndex, int low, int high)
	{
		if (Count == 0)
		{
			return -1;
		}
		int middle = 0;
		Row2 row = null;
		if ((rowIndex < InnerList.Count) && (rowIndex >= 0))
		{
			row = (Row2)InnerList[rowIndex];
			if (row.int_1 == rowIndex)
			{
				return rowIndex;
			}
			if (row.int_1 < rowIndex)
			{
				low = rowIndex;
			}
			else
			{
				high = rowIndex;
			}
		}
		row = (Row2)InnerList[low];
		if (row.int_1 == rowIndex)
		{
			return low;
		}
		// The lowest row in range is already past the target, so it cannot be inside the range.
		if (row.int_1 > rowIndex)
		{
			return -1;
		}
		row = (Row2)InnerList[high];
		if (row.int_1 == rowIndex)
		{
			return high;
		}
		if (row.int_1 > rowIndex)
		{
			while (low <= high)
			{
				middle = (low + high) / 2;
				row = (Row2)InnerList[middle];
				if (row.int_1 == rowIndex)
				{
					return middle;
				}
				if (row.int_1 < rowIndex)
				{
					low = middle + 1;
				}
				else
				{
					high = middle - 1;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the position of the row when found. Otherwise it returns a negative value
	/// -(insertPosition) - 1, the bitwise complement of the insertion position. Example: a result
	/// of -3 means insert at position 2. The bounds are checked first, and high is clamped to
	/// rowIndex using the same dense-numbering rule.
	/// </summary>
	internal int FindRowInsertPosition(int rowIndex, int low, int high)
	{
		if ((low > rowIndex) || (Count == 0))
		{
			return -low - 1;
		}
		int current = ((Row2)InnerList[low]).int_1;
		if (current == rowIndex)
		{
			return low;
		}
		if (current > rowIndex)
		{
			return -low - 1;
		}
		if (high > rowIndex)
		{
			high = rowIndex;
		}
		if (low == high)
		{
			// With low == high and the row there below the target, the target belongs just after
			// high, encoded as -(high + 1) - 1.
			return -high - 2;
		}
		current = ((Row2)InnerList[high]).int_1;
		if (current == rowIndex)
		{
			return high;
		}
		if (current < rowIndex)
		{
			return -high - 2;
		}
		low++;
		high--;
		if (high < low)
		{
			return -low - 1;
		}
		int middle = -1;
		while (low <= high)
		{
			middle = (low + high) / 2;
			current = ((Row2)InnerList[middle]).int_1;
			if (current == rowIndex)
			{
				return middle;
			}
			if (current > rowIndex)
			{
				high = middle - 1;
			}
			else
			{
				low = middle + 1;
			}
		}
		// When the loop ends with middle below low, the last probe was smaller than the target, so
		// the insertion point is one past it.
		if (middle < low)
		{
			middle++;
		}
		return -middle - 1;
	}

	/// <summary>
	/// Drops the cursor entirely; the next flat-index lookup will seek from the start.
	/// </summary>
	internal void ResetCursor()
	{
		if (CurrentIndex != -1)
		{
			CurrentIndex = (CurrentRow = (CurrentCell = -1));
		}
	}

	/// <summary>
	/// Finds flat cell index by counting cells row by row from the first row, skipping empty rows,
	/// and leaves the cursor on the result. The last index is found by walking back from the final
	/// non-empty row instead. Example: rows with 2, 0 and 3 cells and index 3: the first row takes
	/// 2, leaving 1, the empty row is skipped, and the cursor lands on row 2, cell 1. Returns null
	/// when the index is not below CellCount.
	/// </summary>
	internal Cell SeekCell(int index)
	{
		if ((CellCount != 0) && (index < CellCount))
		{
			CurrentIndex = index;
			if (index == CellCount - 1)
			{
				CurrentRow = InnerList.Count - 1;
				while (CurrentRow >= 0)
				{
					Row2 lastRow = (Row2)InnerList[CurrentRow];
					int lastRowCells = lastRow.method_0();
					if (lastRowCells != 0)
					{
						CurrentCell = lastRowCells - 1;
						return lastRow.method_8(CurrentCell);
					}
					CurrentRow--;
				}
			}
			int i = 0;
			while (i < InnerList.Count)
			{
				Row2 row = (Row2)InnerList[i];
				int rowCells = row.method_0();
				if (rowCells != 0)
				{
					if (index < rowCells)
					{
						CurrentRow = i;
						CurrentCell = index;
						return row.method_8(CurrentCell);
					}
					index -= rowCells;
				}
				i++;
			}
		}
		return null;
	}

	/// <summary>
	/// The cursor is usable only when CurrentIndex is set and still below CellCount; shrinking
	/// CellCount can make it invalid without a reset.
	/// </summary>
	internal bool HasCursor()
	{
		return (CurrentIndex != -1) && (CurrentIndex < CellCount);
	}

	/// <summary>
	/// Removes the cells inside the rectangle, row by row. Cells are assumed to be sorted by
	/// column, so each row loses one contiguous span, from the first cell in range to the last. The
	/// scan stops at the first row past lastRow. List objects that lie wholly inside the rectangle
	/// are then removed.
	/// </summary>
	internal void ClearArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Worksheet.GetEntry().method_8().method_11();
		int i = 0;
		while (i < InnerList.Count)
		{
			Row2 row = (Row2)InnerList[i];
			if (row.int_1 > lastRow)
			{
				break;
			}
			if (row.int_1 >= firstRow)
			{
				// Any cursor on or after a row being changed would point at shifted cells, so it
				// is dropped.
				if (CurrentRow >= i)
				{
					ResetCursor();
				}
				int first = -1;
				int last = -1;
				for (int j = 0; j < row.method_0(); j++)
				{
					Cell cell = row.method_8(j);
					if (cell.GetColumn() > lastColumn)
					{
						break;
					}
					if (cell.GetColumn() >= firstColumn)
					{
						if (first == -1)
						{
							first = j;
						}
						last = j;
					}
				}
				if (first != -1)
				{
					row.method_4(first, last - first + 1);
				}
			}
			i++;
		}
		ElementList listObjects = Worksheet.GetEntry().method_50();
		if (listObjects.Count != 0)
		{
			for (int k = 0; k < listObjects.Count; k++)
			{
				ListObject2 listObject = listObjects.method_3(k);
				if ((listObject.GetTop() >= firstRow) && (listObject.GetBottom() <= lastRow) && (listObject.GetLeft() >= firstColumn) && (listObject.GetRight() <= lastColumn))
				{
					// k-- keeps the loop on the element that slid into the removed slot.
					listObjects.RemoveAt(k--);
				}
			}
		}
	}

	/// <summary>
	/// Calls method_34().method_11() on the workbook, then empties the list and clears CellCount
	/// and the cursor.
	/// </summary>
	public void ResetAll()
	{
		Worksheet.Workbook().method_34().method_11();
		InnerList.Clear();
		CellCount = 0;
		CurrentIndex = (CurrentRow = (CurrentCell = -1));
	}

	/// <summary>
	/// Gives a new cell an inherited format. A row with method_54() set wins and supplies its
	/// method_25() value. Otherwise a column entry whose method_18() is set supplies method_9().
	/// When no column entry exists but method_10 accepts the column, only recordIndex is set.
	/// </summary>
	internal void ApplyInheritedFormat(Cell cell, Row2 row)
	{
		if (row.method_54())
		{
			cell.SetCalcIndex(row.method_25());
			return;
		}
		ColumnCollection columns = Worksheet.ColumnCollection();
		int column = cell.GetColumn();
		int columnIndex = columns.method_13(column);
		if (columnIndex != -1)
		{
			ColumnInfo columnInfo = columns.method_8(columnIndex);
			if (columnInfo.method_18())
			{
				cell.SetCalcIndex(columnInfo.method_9());
				return;
			}
		}
		else if (columns.method_10(column))
		{
			cell.recordIndex = columns.method_3(cell.GetColumn());
		}
	}

	/// <summary>
	/// Finds or creates the cell at (rowIndex, column). An empty collection creates the row and its
	/// first cell, setting CellCount to 1. A missing row is inserted in sorted order together with
	/// its cell. An existing row hands the work to the row's method_17 with this collection and the
	/// row's list position. Negative row numbers give null when the row is missing.
	/// </summary>
	internal Cell GetOrCreateCell(int rowIndex, int column, bool findOnly, bool applyFormat, bool adjustCursor)
	{
		Cell cell = null;
		if (CellCount == 0)
		{
			if (findOnly)
			{
				return null;
			}
			Row2 firstRow = FindOrInsertRow(rowIndex, false, false);
			cell = firstRow.method_9(column);
			if (applyFormat)
			{
				ApplyInheritedFormat(cell, firstRow);
			}
			CellCount = 1;
			return cell;
		}
		int position = -1;
		Row2 row = null;
		if (!FindRowSlot(rowIndex, out position))
		{
			if (findOnly)
			{
				return null;
			}
			if (rowIndex < 0)
			{
				return null;
			}
			row = CreateRow(rowIndex);
			InnerList.Insert(position, row);
			cell = row.method_9(column);
			CellCount++;
			if (applyFormat)
			{
				ApplyInheritedFormat(cell, row);
			}
			// The new row lies at or before the cursor, and its single cell comes earlier in flat
			// order, so both the flat index and the row position move up by one.
			if (adjustCursor && HasCursor() && position <= CurrentRow)
			{
				CurrentIndex++;
				CurrentRow++;
			}
			return cell;
		}
		row = (Row2)InnerList[position];
		// Cursor adjustment is passed through only when a cursor position is actually set.
		cell = row.method_17(this, column, findOnly, applyFormat, adjustCursor && CurrentIndex >= 0, position);
		return cell;
	}

	/// <summary>
	/// Removes one cell and keeps the cursor consistent. With no valid cursor the cursor is reset.
	/// If the cursor is in a later row, only its flat index drops by one. If the cursor is in this
	/// row after the removed cell, it moves back one slot in the row. The remaining branch handles
	/// a cursor sitting on the removed slot once that slot is now past the row's end.
	/// </summary>
	internal void RemoveCell(int rowIndex, int column)
	{
		int position = -1;
		if (!FindRowSlot(rowIndex, out position))
		{
			return;
		}
		Row2 row = GetRow(position);
		int cellIndex = row.method_7(column);
		if (cellIndex != -1)
		{
			row.method_5(cellIndex);
			if (!HasCursor())
			{
				ResetCursor();
				return;
			}
			if (CurrentRow > position)
			{
				CurrentIndex--;
				return;
			}
			if (CurrentRow == position)
			{
				if (CurrentCell > cellIndex)
				{
					CurrentCell--;
					CurrentIndex--;
					return;
				}
				if ((CurrentCell == cellIndex) && (row.method_0() == cellIndex))
				{
					if (row.method_0() != 0)
					{
						CurrentCell--;
						CurrentIndex--;
						return;
					}
					// The row is now empty, so the cursor moves to the first cell of the next
					// non-empty row, or is reset if there is none.
					position++;
					for (; position < Count; position++)
					{
						row = GetRow(position);
						if (row.method_0() != 0)
						{
							CurrentRow = position;
							CurrentCell = 0;
							return;
						}
					}
					ResetCursor();
				}
			}
		}
	}

	/// <summary>
	/// Positions the cursor on flat index with GetCellAt and removes that cell through the cursor's
	/// row and cell fields. Afterward CurrentCell may point past the row's end. Then, if the
	/// removed cell was the last one overall, the cursor steps back to the last cell of the nearest
	/// non-empty row. Otherwise it moves forward to the first cell of the next non-empty row.
	/// </summary>
	internal void RemoveCellAt(int index)
	{
		Cell cell = GetCellAt(index);
		if (cell == null)
		{
			return;
		}
		cell.GetRow();
		cell.GetColumn();
		Row2 row = (Row2)InnerList[CurrentRow];
		row.method_1().RemoveAt(CurrentCell);
		CellCount--;
		if (CellCount == 0)
		{
			CurrentIndex = (CurrentRow = (CurrentCell = -1));
			return;
		}
		if (CurrentCell >= row.method_0())
		{
			if (CurrentIndex == CellCount)
			{
				CurrentIndex--;
				while (CurrentRow >= 0)
				{
					row = (Row2)InnerList[CurrentRow];
					if (row.method_1().Count != 0)
					{
						CurrentCell = row.method_1().Count - 1;
						return;
					}
					CurrentRow--;
				}
			}
			else
			{
				CurrentRow++;
				while (CurrentRow < Count)
				{
					row = (Row2)InnerList[CurrentRow];
					if (row.method_0() != 0)
					{
						CurrentCell = 0;
						return;
					}
					CurrentRow++;
				}
			}
		}
	}

	/// <summary>
	/// Removes a whole row and subtracts its cell count from CellCount; the cursor is reset because
	/// flat indexes after this row all change.
	/// </summary>
	public void RemoveRowAt(int index)
	{
		Row2 row = (Row2)InnerList[index];
		InnerList.RemoveAt(index);
		ResetCursor();
		CellCount -= row.method_0();
	}

	internal bool MoveCursorTo(int index)
	{
		if ((index >= 0) && (index < CellCount))
		{
			if (HasCursor() && index != 0)
			{
				// Relative moves start from the current cursor. Index 0 always takes the full
				// seek, presumably because it is as cheap from the start. Example: CurrentCell 2
				// with offset -4 crosses into earlier rows. The remaining offset becomes -1 after
				// counting cells 0..2, then each earlier row's size is added until it is positive,
				// and the cursor lands on cell offset - 1 of that row.
				int offset = index - CurrentIndex;
				if (offset == 0)
				{
					return true;
				}
				if (offset < 0)
				{
					CurrentIndex = index;
					Row2 row = (Row2)InnerList[CurrentRow];
					if (CurrentCell + offset >= 0)
					{
						CurrentCell += offset;
						return true;
					}
					offset += CurrentCell + 1;
					CurrentRow--;
					while (CurrentRow >= 0)
					{
						row = (Row2)InnerList[CurrentRow];
						offset += row.method_0();
						if (offset > 0)
						{
							CurrentCell = offset - 1;
							return true;
						}
						CurrentRow--;
					}
				}
				else
				{
					CurrentIndex = index;
					Row2 row = (Row2)InnerList[CurrentRow];
					// Cells to the right of the cursor in its row. Example: CurrentCell 1 in a
					// 4-cell row with offset 5 leaves 2, so 3 steps remain. A following 2-cell row
					// uses 2 more, and the next row's cell 0 is the target.
					int remaining = row.method_0() - CurrentCell - 1;
					if (remaining >= offset)
					{
						CurrentCell += offset;
						return true;
					}
					offset -= remaining;
					CurrentRow++;
					while (CurrentRow < InnerList.Count)
					{
						row = (Row2)InnerList[CurrentRow];
						if (row.method_0() != 0)
						{
							if (offset <= row.method_0())
							{
								CurrentCell = offset - 1;
								return true;
							}
							offset -= row.method_0();
						}
						CurrentRow++;
					}
				}
				// If the walk runs off either end, true is still returned with the cursor fields
				// left wherever the walk stopped.
				return true;
			}
			SeekCell(index);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Uses the same cursor walk as MoveCursorTo but returns the cell it lands on, so the two
	/// methods must change together. Index 0, or no valid cursor, falls back to SeekCell. Indexes
	/// outside 0 to CellCount - 1 give null.
	/// </summary>
	internal Cell GetCellAt(int index)
	{
		if ((index >= 0) && (index < CellCount))
		{
			if (HasCursor() && index != 0)
			{
				int offset = index - CurrentIndex;
				if (offset == 0)
				{
					return ((Row2)InnerList[CurrentRow]).method_8(CurrentCell);
				}
				if (offset < 0)
				{
					CurrentIndex = index;
					Row2 row = (Row2)InnerList[CurrentRow];
					if (CurrentCell + offset >= 0)
					{
						CurrentCell += offset;
						return row.method_8(CurrentCell);
					}
					offset += CurrentCell + 1;
					CurrentRow--;
					while (CurrentRow >= 0)
					{
						row = (Row2)InnerList[CurrentRow];
						offset += row.method_0();
						if (offset > 0)
						{
							CurrentCell = offset - 1;
							return row.method_8(CurrentCell);
						}
						CurrentRow--;
					}
				}
				else
				{
					CurrentIndex = index;
					Row2 row = (Row2)InnerList[CurrentRow];
					int remaining = row.method_0() - CurrentCell - 1;
					if (remaining >= offset)
					{
						CurrentCell += offset;
						return row.method_8(CurrentCell);
					}
					offset -= remaining;
					CurrentRow++;
					while (CurrentRow < InnerList.Count)
					{
						row = (Row2)InnerList[CurrentRow];
						if (row.method_0() != 0)
						{
							if (offset <= row.method_0())
							{
								CurrentCell = offset - 1;
								return row.method_8(CurrentCell);
							}
							offset -= row.method_0();
						}
						CurrentRow++;
					}
				}
				return null;
			}
			return SeekCell(index);
		}
		return null;
	}

	/// <summary>
	/// On success rowPosition is the row's list position and cellPosition is the row's method_7
	/// result for the column. A missing row leaves cellPosition at -1.
	/// </summary>
	internal bool TryFindCell(int rowIndex, int column, out int rowPosition, out int cellPosition)
	{
		cellPosition = -1;
		rowPosition = -1;
		if (!FindRowSlot(rowIndex, out rowPosition))
		{
			return false;
		}
		int position = rowPosition;
		cellPosition = ((Row2)InnerList[position]).method_7(column);
		return cellPosition != -1;
	}

	/// <summary>
	/// Returns the highest row number, or 0 for an empty list, which callers cannot tell apart from
	/// a list whose only row is row 0.
	/// </summary>
	internal int GetLastRowIndex()
	{
		if (Count == 0)
		{
			return 0;
		}
		return ((Row2)InnerList[InnerList.Count - 1]).int_1;
	}

	/// <summary>
	/// Scans in order and returns the list position of the first row numbered from firstRow to
	/// lastRow; it stops early once rows pass lastRow.
	/// </summary>
	internal int FindRowInRange(int firstRow, int lastRow)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			Row2 row = (Row2)InnerList[i];
			if (row.int_1 > lastRow)
			{
				break;
			}
			if (row.int_1 >= firstRow)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns true with the row's list position, or false with the position where a row with that
	/// number would be inserted to keep the order. Example: rows [2, 4, 9], no cursor, row 5: the
	/// last row 9 is larger, and slot 5 is out of range. The binary search probes 4 and then 9, and
	/// because 5 is not above 9, position is 2. The cursor row and slot rowIndex are tried first to
	/// narrow the range cheaply.
	/// </summary>
	internal bool FindRowSlot(int rowIndex, out int position)
	{
		if (InnerList.Count == 0)
		{
			position = 0;
			return false;
		}
		int middle = 0;
		int low = 0;
		int high = InnerList.Count - 1;
		Row2 row = (Row2)InnerList[high];
		if (row.int_1 == rowIndex)
		{
			position = high;
			return true;
		}
		if (row.int_1 < rowIndex)
		{
			position = high + 1;
			return false;
		}
		if (HasCursor())
		{
			row = (Row2)InnerList[CurrentRow];
			if (row.int_1 == rowIndex)
			{
				position = CurrentRow;
				return true;
			}
			if (row.int_1 > rowIndex)
			{
				high = CurrentRow;
			}
			else
			{
				low = CurrentRow;
			}
		}
		if ((rowIndex >= 0) && (rowIndex < high))
		{
			row = (Row2)InnerList[rowIndex];
			if (row.int_1 == rowIndex)
			{
				position = rowIndex;
				return true;
			}
			if (row.int_1 > rowIndex)
			{
				high = rowIndex;
			}
			else
			{
				low = rowIndex;
			}
		}
		while (low <= high)
		{
			middle = (low + high) / 2;
			int difference = rowIndex - ((Row2)InnerList[middle]).int_1;
			if (difference == 0)
			{
				position = middle;
				return true;
			}
			if (difference < 0)
			{
				high = middle - 1;
			}
			else
			{
				low = middle + 1;
			}
		}
		if (rowIndex > ((Row2)InnerList[middle]).int_1)
		{
			position = middle + 1;
		}
		else
		{
			position = middle;
		}
		return false;
	}

	/// <summary>
	/// Splices the source's rows into this list. When start is -1 they go in at the slot for the
	/// source's first row number. Otherwise they replace positions start to end. CellCount loses
	/// the caller-supplied removedCells and gains the source's cells: with removedCells 5 and
	/// source rows of 2 and 4 cells, the net change is +1. The source rows must fit the surrounding
	/// order.
	/// </summary>
	internal void InsertRows(int start, int end, int removedCells, RowCollection source)
	{
		if (start == -1)
		{
			int firstRow = source.GetRow(0).int_1;
			FindRowSlot(firstRow, out start);
			InnerList.InsertRange(start, source.InnerList);
		}
		else
		{
			InnerList.RemoveRange(start, end - start + 1);
			InnerList.InsertRange(start, source.InnerList);
		}
		CellCount -= removedCells;
		for (int i = 0; i < source.Count; i++)
		{
			CellCount += source.GetRow(i).method_0();
		}
	}

	/// <summary>
	/// Inserts count blank rows at rowIndex in stages. A validation pass throws before any row is
	/// renumbered, and drops rows that would pass 1048575. Then rows at or after rowIndex are
	/// renumbered and every cell updates its references. Then the new rows optionally copy formulas
	/// and formats from a template row.
	/// </summary>
	internal void InsertCells(int rowIndex, int count, DisplayDefaults options)
	{
		ResetCursor();
		Hashtable checkedArrays = new Hashtable();
		for (int i = 0; i < Count; i++)
		{
			Row2 row = GetRow(i);
			int j = 0;
			while (j < row.method_0())
			{
				Cell cell = row.method_8(j);
				if (cell.IsArrayFormula())
				{
					cell.RefreshSharedFormula();
				}
				else if (cell.IsSharedFormulaMaster())
				{
					int masterRow;
					int masterColumn;
					if (cell.GetFormulaObject() != null)
					{
						CellArea2 sharedRange = cell.GetSharedFormulaRange();
						masterRow = sharedRange.StartRow;
						masterColumn = sharedRange.StartColumn;
					}
					else
					{
						Worksheet.Workbook().method_92().method_14(cell.GetFormulaBytes(), out masterRow, out masterColumn);
					}
					// Packs the master column into the high 32 bits and the row into the low 32,
					// so each shared master is checked once. Example: row 5, column 2 gives
					// 8589934597.
					long key = (long)((ulong)(uint)masterColumn << 32 | (uint)masterRow);
					if (checkedArrays[key] == null)
					{
						CellArea2 arrayRange = Worksheet.GetCellForWrite(masterRow, masterColumn).GetFormulaObject().method_1();
						// Inserting strictly inside an array range would split it, so this throws.
						// Example: for rows 4 to 6, inserting at 5 throws, while inserting at 4
						// moves the whole range down.
						if ((rowIndex > arrayRange.StartRow) && (rowIndex <= arrayRange.EndRow))
						{
							throw new FormulaException(ErrorCode2.const_7, "You can not change part of an array.");
						}
						checkedArrays.Add(key, true);
					}
				}
				if (cell.GetValueKindInternal() != CellKind.const_7 && row.int_1 + count > 1048575)
				{
					throw new FormulaException(ErrorCode2.const_7, "MellaRio.Core.Converter cannot shift cell the worksheet.");
				}
				j++;
			}
			if (row.int_1 + count > 1048575)
			{
				// i-- keeps the loop on the row that moved into the removed slot.
				RemoveRowAt(i--);
			}
		}
		for (int k = 0; k < Count; k++)
		{
			Row2 row = GetRow(k);
			if (row.int_1 >= rowIndex)
			{
				row.method_45(row.int_1 + count);
			}
			for (int l = 0; l < row.method_0(); l++)
			{
				row.method_8(l).InsertRowShift(rowIndex, count, Worksheet.GetEntry(), true);
			}
		}
		if (options.Enabled && Count != 0 && rowIndex > 0)
		{
			// The template row is the one above options.Index when that is set, or else the row
			// above the insertion point. After the renumbering, that row still sits just above the
			// new block.
			int sourceIndex = ((options.Index > -1) ? options.Index : rowIndex);
			Row2 sourceRow = FindOrInsertRow(sourceIndex - 1, true, false);
			if (sourceRow != null)
			{
				for (int m = 0; m < count; m++)
				{
					Row2 newRow = FindOrInsertRow(rowIndex + m, false, false);
					newRow.method_55(sourceRow);
					if (sourceRow.method_1().Count <= 0)
					{
						continue;
					}
					for (int n = 0; n < sourceRow.method_1().Count; n++)
					{
						Cell sourceCell = (Cell)sourceRow.method_1()[n];
						if (sourceCell.HasFormula())
						{
							Worksheet.GetCellForWrite(newRow.method_44(), sourceCell.GetColumn()).CopyFrom(sourceCell);
						}
					}
				}
			}
		}
		if (options.Visible)
		{
			int sourceIndex = ((options.Index > -1) ? options.Index : rowIndex);
			CopyRowFormats(rowIndex, count, sourceIndex);
		}
	}

	/// <summary>
	/// Same staged insert of count rows as InsertCells, without the array checks. When
	/// options.bool_3 is set and the computed height differs from the entry's default, each new row
	/// takes the previous row's method_34 value. options.bool_0 then copies cell formats from the
	/// row above.
	/// </summary>
	internal void InsertRowsWithFormat(int rowIndex, int count, ScaleOptions options)
	{
		ResetCursor();
		for (int i = 0; i < Count; i++)
		{
			Row2 row = GetRow(i);
			for (int j = 0; j < row.method_0(); j++)
			{
				Cell cell = row.method_8(j);
				if (options.bool_1 && cell.IsArrayFormula())
				{
					cell.RefreshSharedFormula();
				}
				if (cell.GetValueKindInternal() != CellKind.const_7 && row.int_1 + count > 1048575)
				{
					throw new FormulaException(ErrorCode2.const_7, "MellaRio.Core.Converter cannot shift cell the worksheet.");
				}
			}
			if (row.int_1 + count > 1048575)
			{
				RemoveRowAt(i--);
			}
		}
		for (int k = 0; k < Count; k++)
		{
			Row2 row = GetRow(k);
			if (row.int_1 >= rowIndex)
			{
				row.method_45(row.int_1 + count);
			}
			for (int l = 0; l < row.method_0(); l++)
			{
				row.method_8(l).InsertRowShift(rowIndex, count, Worksheet.GetEntry(), true);
			}
		}
		if (Count != 0)
		{
			double height = options.double_0 * 72.0 / Worksheet.GetEntry().method_7().method_142();
			if (rowIndex > 0 && options.bool_3 && height != Worksheet.GetEntry().method_10().method_3())
			{
				Row2 previousRow = FindOrInsertRow(rowIndex - 1, true, false);
				if (previousRow != null)
				{
					for (int m = 0; m < count; m++)
					{
						FindOrInsertRow(rowIndex + m, false, false).method_35(previousRow.method_34());
					}
				}
			}
		}
		if (options.bool_0)
		{
			InsertRowsAt(rowIndex, count);
		}
	}

	internal void InsertRowsAt(int rowIndex, int count)
	{
		CopyRowFormats(rowIndex, count, rowIndex);
	}

	/// <summary>
	/// Copies each cell's calc index from the row numbered sourceIndex - 1 into the same columns of
	/// the count rows starting at rowIndex, creating rows and cells as needed. Nothing happens for
	/// rowIndex 0 or below, or when the template row is missing or empty.
	/// </summary>
	internal void CopyRowFormats(int rowIndex, int count, int sourceIndex)
	{
		if (rowIndex <= 0)
		{
			return;
		}
		Hashtable formats = new Hashtable();
		Row2 row = FindOrInsertRow(sourceIndex - 1, true, false);
		if (row != null)
		{
			for (int i = 0; i < row.method_0(); i++)
			{
				Cell cell = row.method_8(i);
				formats.Add(cell.GetColumn(), cell.GetCalcIndex());
			}
		}
		if (formats.Count == 0)
		{
			return;
		}
		for (int j = 0; j < count; j++)
		{
			row = FindOrInsertRow(rowIndex + j, false, false);
			foreach (int column in formats.Keys)
			{
				row.method_16(column).SetCalcIndex((int)formats[column]);
			}
		}
	}

	/// <summary>
	/// Removes whole columns from firstColumn to firstColumn + count - 1 in every row and lets
	/// every other cell shift its references by -count. Example: firstColumn 3 and count 2 remove
	/// columns 3 and 4. Array formulas are refreshed first through ResetFlaggedCells.
	/// </summary>
	internal void DeleteRows(int firstColumn, int count)
	{
		ResetCursor();
		ResetFlaggedCells();
		int lastColumn = firstColumn + count - 1;
		for (int i = 0; i < Count; i++)
		{
			Row2 row = GetRow(i);
			for (int j = 0; j < row.method_0(); j++)
			{
				Cell cell = row.method_8(j);
				if (cell.GetColumn() >= firstColumn && cell.GetColumn() <= lastColumn)
				{
					// j-- keeps the loop on the cell that slid into this slot.
					row.method_5(j--);
				}
				else
				{
					cell.InsertColumnShift(firstColumn, -count, Worksheet.GetEntry(), true);
				}
			}
		}
	}

	/// <summary>
	/// Deletes rows rowIndex to rowIndex + count - 1. Example: rowIndex 10 and count 3 remove rows
	/// 10 to 12, and row 15 becomes 12. Deleted rows form one contiguous block because the list is
	/// sorted. They are skipped while the remaining cells update references, then removed in a
	/// single RemoveRange after CellCount is reduced.
	/// </summary>
	internal void DeleteRowsShift(int rowIndex, int count)
	{
		for (int i = 0; i < Count; i++)
		{
			Row2 row = GetRow(i);
			for (int j = 0; j < row.method_0(); j++)
			{
				Cell cell = row.method_8(j);
				if (cell.GetValueKindInternal() == CellKind.const_4)
				{
					cell.RefreshSharedFormula();
				}
			}
		}
		int first = -1;
		int last = -1;
		int removedCells = 0;
		for (int k = 0; k < Count; k++)
		{
			Row2 row = GetRow(k);
			if (row.int_1 >= rowIndex)
			{
				if (row.int_1 < rowIndex + count)
				{
					if (first == -1)
					{
						first = k;
					}
					last = k;
					removedCells += GetRow(k).method_0();
					continue;
				}
				row.method_45(row.int_1 - count);
			}
			for (int l = 0; l < row.method_0(); l++)
			{
				row.method_8(l).InsertRowShift(rowIndex, -count, Worksheet.GetEntry(), true);
			}
		}
		if (first != -1)
		{
			ResetCursor();
			CellCount -= removedCells;
			InnerList.RemoveRange(first, last - first + 1);
		}
	}

	/// <summary>
	/// Refreshes every array-formula cell; run before structural edits so those cells are current
	/// before references shift.
	/// </summary>
	internal void ResetFlaggedCells()
	{
		for (int i = 0; i < Count; i++)
		{
			Row2 row = GetRow(i);
			for (int j = 0; j < row.method_0(); j++)
			{
				Cell cell = row.method_8(j);
				if (cell.IsArrayFormula())
				{
					cell.RefreshSharedFormula();
				}
			}
		}
	}

	/// <summary>
	/// Appends copies of all source rows and cells through AddRow. The order stays correct only if
	/// this collection starts empty. CellCount is then overwritten with the source's count.
	/// </summary>
	internal void CopyFrom(RowCollection source, CopyContext context)
	{
		for (int i = 0; i < source.Count; i++)
		{
			Row2 sourceRow = source.GetRow(i);
			Row2 row = AddRow(sourceRow.int_1, sourceRow.method_1().Count);
			row.method_57(sourceRow, context);
			for (int j = 0; j < sourceRow.method_0(); j++)
			{
				Cell sourceCell = sourceRow.method_8(j);
				row.method_9(sourceCell.GetColumn()).CopyFromWithContext(sourceCell, context);
			}
		}
		CellCount = source.CellCount;
	}

	internal void CopyRange(RowCollection source, int sourceRow, int destinationRow, int rowCount)
	{
		CopyRangeWithOptions(source, sourceRow, destinationRow, rowCount, true);
	}

	/// <summary>
	/// Copies rowCount rows from source into this collection at destinationRow. A destination row
	/// whose source row is missing is cleared instead. For a different collection, formatted source
	/// columns whose format differs from the destination's first have FetchCellOrNull called for
	/// each copied row.
	/// </summary>
	internal void CopyRangeWithOptions(RowCollection source, int sourceRow, int destinationRow, int rowCount, bool copyFormulas)
	{
		ResetCursor();
		Worksheet3 sourceSheet = source.Worksheet;
		if ((object)source != this)
		{
			for (int i = 0; i < sourceSheet.ColumnCollection().Count; i++)
			{
				ColumnInfo columnInfo = sourceSheet.ColumnCollection().method_8(i);
				if (columnInfo.method_18())
				{
					ColumnInfo targetInfo = Worksheet.ColumnCollection().method_9(columnInfo.method_0());
					if (!columnInfo.method_19(targetInfo))
					{
						for (int j = 0; j < rowCount; j++)
						{
							sourceSheet.FetchCellOrNull(sourceRow + j, columnInfo.method_0(), false);
						}
					}
				}
			}
		}
		// The copy runs forward unless source and destination are the same list and the
		// destination starts inside the source block. Example: source 5 and destination 7 with 4
		// rows: a forward copy would overwrite row 7 before reading it, so the loop below copies
		// backward, starting with 8 to 10.
		if ((object)source != this || sourceRow >= destinationRow || sourceRow + rowCount <= destinationRow)
		{
			for (int k = 0; k < rowCount; k++)
			{
				int index = source.FindRowIndex(sourceRow + k);
				if (index != -1)
				{
					Row2 fromRow = source.GetRow(index);
					int targetIndex = k + destinationRow;
					Row2 toRow = FindOrInsertRow(targetIndex, false, true);
					toRow.method_6();
					toRow.method_55(fromRow);
					for (int l = 0; l < fromRow.method_0(); l++)
					{
						Cell cell = fromRow.method_8(l);
						toRow.method_14(cell.GetColumn(), false, true).CopyColumnContent(cell, copyFormulas);
					}
					continue;
				}
				index = FindRowIndex(destinationRow + k);
				if (index != -1)
				{
					Row2 emptyRow = GetRow(index);
					emptyRow.method_42(false);
					emptyRow.method_6();
				}
			}
			return;
		}
		for (int m = rowCount - 1; m >= 0; m--)
		{
			int index = source.FindRowIndex(sourceRow + m);
			if (index != -1)
			{
				Row2 fromRow = source.GetRow(index);
				int targetIndex = m + destinationRow;
				Row2 toRow = FindOrInsertRow(targetIndex, false, true);
				toRow.method_6();
				toRow.method_55(fromRow);
				for (int n = 0; n < fromRow.method_0(); n++)
				{
					Cell cell = fromRow.method_8(n);
					toRow.method_14(cell.GetColumn(), false, true).CopyColumnContent(cell, copyFormulas);
				}
				continue;
			}
			index = FindRowIndex(destinationRow + m);
			if (index != -1)
			{
				Row2 emptyRow = GetRow(index);
				emptyRow.method_42(false);
				emptyRow.method_6();
			}
		}
	}

	/// <summary>
	/// Moves columnCount columns of cells from source into this collection at destinationColumn.
	/// Cells already in the destination columns are deleted first, using the column order of each
	/// row to stop early. Example: sourceColumn 2 and destinationColumn 5 move a cell at column 3
	/// to column 6.
	/// </summary>
	internal void PasteRange(RowCollection source, int sourceColumn, int destinationColumn, int columnCount)
	{
		ResetCursor();
		for (int i = 0; i < Count; i++)
		{
			Row2 row = GetRow(i);
			for (int j = 0; j < row.method_0(); j++)
			{
				Cell cell = (Cell)row.method_1()[j];
				if (cell.GetColumn() >= destinationColumn)
				{
					if (cell.GetColumn() >= destinationColumn + columnCount)
					{
						break;
					}
					row.method_5(j--);
				}
			}
		}
		for (int k = 0; k < source.Count; k++)
		{
			Row2 sourceRow = source.GetRow(k);
			// A row with method_54() set is filled across every column in the range. Missing cells
			// take the row's format: its calc index within the same workbook, or its style context
			// across workbooks.
			if (sourceRow.method_54())
			{
				for (int l = 0; l < columnCount; l++)
				{
					Cell sourceCell = sourceRow.method_18(sourceColumn + l);
					if (sourceCell != null)
					{
						GetOrCreateCell(sourceCell.GetRow(), destinationColumn + l, false, false, true).MoveContentFrom(sourceCell);
					}
					else if (sourceRow.method_54())
					{
						Cell cell = GetOrCreateCell(sourceRow.int_1, destinationColumn + l, false, false, true);
						if ((object)Worksheet.Workbook() == source.Worksheet.Workbook())
						{
							cell.SetCalcIndex(sourceRow.method_25());
						}
						else
						{
							cell.SetStyleContext(sourceRow.method_51());
						}
					}
				}
				continue;
			}
			for (int m = 0; m < sourceRow.method_0(); m++)
			{
				Cell sourceCell = (Cell)sourceRow.method_1()[m];
				if (sourceCell.GetColumn() >= sourceColumn)
				{
					if (sourceCell.GetColumn() >= sourceColumn + columnCount)
					{
						break;
					}
					GetOrCreateCell(sourceCell.GetRow(), destinationColumn + sourceCell.GetColumn() - sourceColumn, false, false, true).MoveContentFrom(sourceCell);
				}
			}
		}
	}

	/// <summary>
	/// Shifts cells right by count columns. The first pass only checks and prunes: a nonblank cell
	/// pushed past 16383 throws before any reference is shifted, and blank cells that would go past
	/// it are removed. The second pass lets every cell update its column references.
	/// </summary>
	internal void ShiftCellsRight(int column, int count)
	{
		ResetCursor();
		for (int i = 0; i < Count; i++)
		{
			Row2 row = GetRow(i);
			for (int j = 0; j < row.method_0(); j++)
			{
				Cell cell = row.method_8(j);
				if (cell.HasFormula())
				{
					cell.RefreshSharedFormula();
				}
				if (cell.GetColumn() + count > 16383)
				{
					if (cell.GetValueKindInternal() != CellKind.const_7)
					{
						throw new FormulaException(ErrorCode2.const_7, "MellaRio.Core.Converter cannot shift nonblank cell off the worksheet.");
					}
					row.method_5(j--);
				}
			}
		}
		for (int k = 0; k < Count; k++)
		{
			Row2 row = GetRow(k);
			for (int l = 0; l < row.method_0(); l++)
			{
				row.method_8(l).InsertColumnShift(column, count, Worksheet.GetEntry(), true);
			}
		}
	}

	/// <summary>
	/// Shifts a rectangle. ShiftDirection.const_0 moves rows down by offset, const_3 moves columns
	/// right, and any other value throws. Before cells move, formats are filled into vacated and
	/// target columns. For the column case, shared-formula ranges lying wholly inside the area rows
	/// and at or after its first column are widened by offset.
	/// </summary>
	internal void ShiftRange(CellArea2 area, int offset, ShiftDirection direction, Worksheet4 sheet, bool updateReferences)
	{
		ResetFlaggedCells();
		int index = -1;
		ResetCursor();
		ColumnCollection columns = Worksheet.ColumnCollection();
		if (direction != ShiftDirection.const_0)
		{
			if (direction == ShiftDirection.const_3)
			{
				for (int i = 0; i < columns.Count; i++)
				{
					ColumnInfo columnInfo = columns.method_8(i);
					if (columnInfo.method_0() >= area.StartColumn)
					{
						if (columnInfo.method_18() && area.StartColumn + offset <= columnInfo.method_0())
						{
							int targetColumn = columnInfo.method_0() - offset;
							index = columns.method_15(targetColumn, (i - offset < 0) ? 0 : (i - offset), i - 1);
							if (index == -1)
							{
								FillColumnFormats(area, null, targetColumn);
							}
						}
						if (columnInfo.method_0() + offset <= 255)
						{
							index = columns.method_15(columnInfo.method_0() + offset, i + 1, (i + offset >= columns.Count) ? (columns.Count - 1) : (i + offset));
							ColumnInfo nextInfo = null;
							if (index != -1)
							{
								nextInfo = columns.method_8(index);
							}
							if (!columnInfo.method_19(nextInfo))
							{
								FillColumnFormats(area, columnInfo, columnInfo.method_0());
							}
						}
					}
				}
				for (int j = 0; j < Count; j++)
				{
					Row2 row = GetRow(j);
					for (int k = 0; k < row.method_0(); k++)
					{
						Cell cell = row.method_8(k);
						if (cell.HasSharedFormula())
						{
							CellArea2 range = cell.GetFormulaObject().method_1();
							if (area.StartRow <= range.StartRow && area.EndRow >= range.EndRow && area.StartColumn <= range.StartColumn)
							{
								range.StartColumn += offset;
								range.EndColumn += offset;
								cell.GetFormulaObject().method_2(range);
							}
						}
					}
				}
				for (int l = 0; l < Count; l++)
				{
					Row2 row = GetRow(l);
					for (int m = 0; m < row.method_0(); m++)
					{
						row.method_8(m).ShiftRight(area, offset, sheet, true);
					}
				}
				return;
			}
			throw new FormulaException(ErrorCode2.const_6, "Invalid shift setting.");
		}
		// Walks row numbers from the last down to 0, so each row moves down into space that is
		// already processed. Rows above the area only rewrite references. Every row from
		// area.StartRow downward moves its area columns to rowIndex + offset.
		for (int rowIndex = GetLastRowIndex(); rowIndex >= 0; rowIndex--)
		{
			Row2 row = FindOrInsertRow(rowIndex, true, false);
			if (rowIndex < area.StartRow)
			{
				if (row != null)
				{
					for (int n = 0; n < row.method_0(); n++)
					{
						row.method_8(n).ShiftOnInsert(area, offset, sheet, true);
					}
				}
				continue;
			}
			Row2 targetRow = FindOrInsertRow(rowIndex + offset, false, true);
			if (row == null)
			{
				// No source row: the target's area cells get calc index 15 and lose their content,
				// but only when the target row has method_54() set.
				if (targetRow != null && targetRow.method_54())
				{
					for (int columnIndex = area.StartColumn; columnIndex <= area.EndColumn; columnIndex++)
					{
						Cell cell = targetRow.method_14(columnIndex, false, true);
						cell.SetCalcIndex(15);
						cell.ClearContent();
					}
				}
				continue;
			}
			int first = -1;
			int last = -1;
			// When method_63 accepts the target row, only the cells inside the area columns are
			// copied across. They are removed from the source as one span, and the remaining cells
			// just rewrite their references.
			if (row.method_63(targetRow))
			{
				for (int n = 0; n < row.method_0(); n++)
				{
					Cell cell = row.method_8(n);
					if (cell.GetColumn() >= area.StartColumn && cell.GetColumn() <= area.EndColumn)
					{
						if (first == -1)
						{
							first = n;
						}
						last = n;
						cell.ShiftOnInsert(area, offset, sheet, true);
						targetRow.method_16(cell.GetColumn()).CopyFromCellInternal(cell);
					}
					else
					{
						cell.ShiftOnInsert(area, offset, sheet, true);
					}
				}
				if (first != -1)
				{
					row.method_4(first, last - first + 1);
				}
				continue;
			}
			for (int columnIndex = area.StartColumn; columnIndex <= area.EndColumn; columnIndex++)
			{
				Cell sourceCell = row.method_18(columnIndex);
				Cell targetCell = targetRow.method_16(columnIndex);
				if (sourceCell == null)
				{
					targetCell.SetCalcIndex(row.method_54() ? row.method_25() : 15);
					continue;
				}
				sourceCell.ShiftOnInsert(area, offset, sheet, true);
				targetCell.CopyFromCellInternal(sourceCell);
			}
			row.method_3(area.StartColumn, area.EndColumn);
			for (int n = 0; n < row.method_0(); n++)
			{
				row.method_8(n).ShiftOnInsert(area, offset, sheet, true);
			}
		}
	}

	/// <summary>
	/// Removes the rectangle and returns how far cells were shifted. const_1 closes the gap
	/// leftward by its width, const_4 upward by its height, and const_2 only clears contents and
	/// returns 0. Any other direction also returns 0. Cells of kind const_4 are refreshed first so
	/// their formulas are current before references move.
	/// </summary>
	internal int ShiftCells(int firstRow, int firstColumn, int lastRow, int lastColumn, ShiftDirection direction, Worksheet4 sheet, bool updateReferences)
	{
		ResetCursor();
		for (int i = 0; i < Count; i++)
		{
			Row2 row = GetRow(i);
			for (int j = 0; j < row.method_0(); j++)
			{
				Cell cell = row.method_8(j);
				if (cell.GetValueKindInternal() == CellKind.const_4)
				{
					cell.RefreshSharedFormula();
				}
			}
		}
		int count = 0;
		CellArea2 area = default(CellArea2);
		area.StartRow = firstRow;
		area.StartColumn = firstColumn;
		area.EndRow = lastRow;
		area.EndColumn = lastColumn;
		switch (direction)
		{
		case ShiftDirection.const_1:
		{
			count = lastColumn - firstColumn + 1;
			ColumnCollection columns = Worksheet.ColumnCollection();
			if (columns.Count > 0)
			{
				// Columns are checked from the rightmost down to firstColumn, so that vacated and
				// shifted columns keep the format of their formatted column entries.
				for (int k = columns.Count - 1; k >= 0; k--)
				{
					ColumnInfo columnInfo = columns.method_8(k);
					if (columnInfo.method_0() < firstColumn)
					{
						break;
					}
					if (columnInfo.method_18())
					{
						if (columnInfo.method_0() > lastColumn)
						{
							int targetColumn = columnInfo.method_0() - count;
							int targetIndex = columns.method_15(targetColumn, 0, k);
							if (targetIndex != -1)
							{
								ColumnInfo targetInfo = columns.method_8(targetIndex);
								if (!columnInfo.method_19(targetInfo))
								{
									FillColumnFormats(area, columnInfo, columnInfo.method_0());
								}
							}
							else
							{
								FillColumnFormats(area, columnInfo, columnInfo.method_0());
							}
						}
						int searchEnd = ((k + count >= columns.Count) ? (columns.Count - 1) : (k + count));
						int shiftedColumn = columnInfo.method_0() + count;
						if (shiftedColumn <= 16383)
						{
							int shiftedIndex = columns.method_15(shiftedColumn, k, searchEnd);
							if (shiftedIndex == -1)
							{
								FillColumnFormats(area, null, shiftedColumn);
							}
							else if (!columns.method_8(shiftedIndex).method_18())
							{
								FillColumnFormats(area, null, shiftedColumn);
							}
						}
					}
				}
			}
			for (int l = 0; l < Count; l++)
			{
				Row2 row = GetRow(l);
				int first = -1;
				int last = -1;
				for (int m = 0; m < row.method_0(); m++)
				{
					Cell cell = row.method_8(m);
					// ShiftLeft returning true marks the cell for removal. The row then loses the
					// span from the first to the last marked cell.
					if (cell.ShiftLeft(area, count, Worksheet.GetEntry(), true))
					{
						if (first == -1)
						{
							first = m;
						}
						last = m;
					}
				}
				if (first != -1)
				{
					row.method_4(first, last - first + 1);
				}
			}
			break;
		}
		case ShiftDirection.const_2:
			Worksheet.ClearCellContents(firstRow, firstColumn, lastRow, lastColumn);
			break;
		case ShiftDirection.const_4:
		{
			count = lastRow - firstRow + 1;
			// Rows are checked from the last down to just after firstRow; only rows with
			// method_54() set need formats filled at their shifted or vacated positions.
			for (int n = Count - 1; n >= 0; n--)
			{
				Row2 row = GetRow(n);
				if (row.int_1 <= firstRow)
				{
					break;
				}
				if (!row.method_54())
				{
					continue;
				}
				if (row.int_1 > lastRow)
				{
					int targetRowIndex = row.int_1 - count;
					int targetIndex = BinarySearchRow(targetRowIndex, 0, n);
					if (targetIndex != -1)
					{
						Row2 targetRow = GetRow(targetIndex);
						if (!row.method_63(targetRow))
						{
							FillRowFormats(area, row, row.int_1);
						}
					}
					else
					{
						FillRowFormats(area, row, row.int_1);
					}
				}
				int searchEnd = ((n + count >= Count) ? (Count - 1) : (n + count));
				int shiftedRow = row.int_1 + count;
				int shiftedIndex = BinarySearchRow(shiftedRow, n, searchEnd);
				if (shiftedIndex == -1)
				{
					FillRowFormats(area, null, shiftedRow);
				}
				else if (!GetRow(shiftedIndex).method_54())
				{
					FillRowFormats(area, null, shiftedRow);
				}
			}
			for (int p = 0; p < Count; p++)
			{
				Row2 row = GetRow(p);
				int rowCountBefore = Count;
				Row2 targetRow = null;
				int first = -1;
				int last = -1;
				int shiftResult = 0;
				for (int q = 0; q < row.method_0(); q++)
				{
					Cell cell = row.method_8(q);
					// A result of 1 copies the cell's raw calc index and value into row int_1 -
					// count and then drops the cell; 2 only drops it.
					shiftResult = cell.ShiftOnDelete(area, count, Worksheet.GetEntry(), true);
					if (shiftResult == 1)
					{
						if (first == -1)
						{
							first = q;
						}
						last = q;
						if (targetRow == null)
						{
							targetRow = FindOrInsertRow(row.int_1 - count, false, true);
							// Creating the target row before the current one pushed this row one
							// slot down, so p++ keeps the loop on it. Example: rows [3, 8] with
							// count 2: row 6 goes in at position 1, and row 8 moves from 1 to 2.
							if (rowCountBefore != Count)
							{
								p++;
							}
						}
						Cell targetCell = targetRow.method_14(cell.GetColumn(), false, true);
						targetCell.SetCalcIndex(cell.GetCalcIndexRaw());
						targetCell.cellValue = cell.cellValue;
					}
					else if (shiftResult == 2)
					{
						if (first == -1)
						{
							first = q;
						}
						last = q;
					}
				}
				if (first != -1)
				{
					row.method_4(first, last - first + 1);
				}
			}
			break;
		}
		}
		return count;
	}

	/// <summary>
	/// Creates each cell of the area columns in one row with the inherited format applied. Cells
	/// still without a calc index (-1) take the source row's method_25() value, or 15 when no
	/// source row is given.
	/// </summary>
	private void FillRowFormats(CellArea2 area, Row2 sourceRow, int rowIndex)
	{
		for (int column = area.StartColumn; column <= area.EndColumn; column++)
		{
			Cell cell = GetOrCreateCell(rowIndex, column, false, true, true);
			if (cell.GetCalcIndexRaw() == -1)
			{
				if (sourceRow == null)
				{
					cell.SetCalcIndex(15);
				}
				else if (sourceRow.method_54())
				{
					cell.SetCalcIndex(sourceRow.method_25());
				}
			}
		}
	}

	/// <summary>
	/// Column version of FillRowFormats: every area row at the given column gets a cell.
	/// Unformatted cells take the source column's method_9() value, or 15 when no column is given.
	/// </summary>
	private void FillColumnFormats(CellArea2 area, ColumnInfo sourceColumn, int column)
	{
		for (int rowIndex = area.StartRow; rowIndex <= area.EndRow; rowIndex++)
		{
			Cell cell = GetOrCreateCell(rowIndex, column, false, true, true);
			if (cell.GetCalcIndexRaw() == -1)
			{
				if (sourceColumn == null)
				{
					cell.SetCalcIndex(15);
				}
				else if (sourceColumn.method_18())
				{
					cell.SetCalcIndex(sourceColumn.method_9());
				}
			}
		}
	}

	/// <summary>
	/// Re-evaluates formulas that CellUtil.smethod_19 accepts and stores each result as the cell's
	/// value. A formula object whose method_3() is true refreshes every existing cell in its range.
	/// For other formula objects, a cell in the range is refreshed only when method_14 reports its
	/// own row and column as this cell's position.
	/// </summary>
	internal void RefreshFormulas(ArrayList names)
	{
		Workbook3 workbook = Worksheet.Workbook();
		Cell cell = null;
		for (int i = 0; i < Count; i++)
		{
			Row2 row = GetRow(i);
			for (int j = 0; j < row.method_0(); j++)
			{
				cell = row.method_8(j);
				if (!cell.HasFormula())
				{
					continue;
				}
				if (cell.GetFormulaObject() != null)
				{
					RangeSource formula = cell.GetFormulaObject();
					byte[] data = formula.method_7();
					if (!CellUtil.smethod_19(data, -1, -1, workbook))
					{
						continue;
					}
					CellArea2 range = formula.method_1();
					if (formula.method_3())
					{
						for (int k = range.StartRow; k <= range.EndRow; k++)
						{
							for (int l = range.StartColumn; l <= range.EndColumn; l++)
							{
								// findOnly is true here, so no cells are created while refreshing.
								cell = GetOrCreateCell(k, l, true, false, false);
								if (cell != null)
								{
									cell.SetObjectValue(cell.GetEvaluatedValue());
								}
							}
						}
						continue;
					}
					int masterRow = cell.GetRow();
					int masterColumn = cell.GetColumn();
					for (int m = range.StartRow; m <= range.EndRow; m++)
					{
						Row2 rangeRow = FindOrInsertRow(m, true, false);
						if (rangeRow == null)
						{
							continue;
						}
						for (int n = range.StartColumn; n <= range.EndColumn; n++)
						{
							cell = rangeRow.method_18(n);
							if (cell != null && cell.HasFormula())
							{
								data = cell.GetFormulaBytes();
								if (!workbook.method_92().method_13(1, data))
								{
									continue;
								}
								workbook.method_92().method_14(data, out int referencedRow, out int referencedColumn);
								if (referencedRow == masterRow && referencedColumn == masterColumn)
								{
									cell.SetObjectValue(cell.GetEvaluatedValue());
								}
							}
						}
					}
				}
				else if (CellUtil.smethod_19(cell.GetFormulaBytes(), -1, -1, workbook))
				{
					cell.SetObjectValue(cell.GetEvaluatedValue());
				}
			}
		}
	}

	/// <summary>
	/// Working from the last row back, rows numbered above 65535 are emptied. At the first row
	/// within that bound, the trailing rows after it are removed from the list and CellCount loses
	/// the cells counted so far. Rows within the bound then lose trailing cells in columns above
	/// 255. If no row is within the bound, everything is reset.
	/// </summary>
	internal void TrimTrailingCells()
	{
		Row2 row = null;
		bool found = false;
		bool hasCells = false;
		ResetCursor();
		int removedCells = 0;
		for (int i = Count - 1; i >= 0; i--)
		{
			row = GetRow(i);
			if (row.int_1 <= 65535)
			{
				if (!found)
				{
					if (i != Count - 1)
					{
						CellCount -= removedCells;
						InnerList.RemoveRange(i + 1, Count - i - 1);
					}
					found = true;
				}
				hasCells = false;
				int lastIndex = row.method_0() - 1;
				while (lastIndex >= 0 && row.method_8(lastIndex).GetColumn() > 255)
				{
					lastIndex--;
				}
				hasCells = lastIndex >= 0;
				if (hasCells && lastIndex != row.method_0() - 1)
				{
					removedCells += row.method_0() - lastIndex - 1;
					row.method_4(lastIndex + 1, row.method_0() - lastIndex - 1);
				}
				if (!hasCells)
				{
					removedCells += row.method_0();
					row.method_6();
				}
			}
			else
			{
				removedCells += row.method_0();
				row.method_6();
			}
		}
		if (!found)
		{
			ResetAll();
		}
	}

	/// <summary>
	/// Highest row number holding a cell whose kind is not const_7, or -1 when there is none.
	/// </summary>
	internal int GetLastNonEmptyRow()
	{
		for (int i = Count - 1; i >= 0; i--)
		{
			Row2 row = GetRow(i);
			ArrayList cells = row.method_1();
			for (int j = cells.Count - 1; j >= 0; j--)
			{
				if (((Cell)cells[j]).GetValueKindInternal() != CellKind.const_7)
				{
					return row.int_1;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Lowest row number holding a cell whose kind is not const_7, or -1 when there is none.
	/// </summary>
	internal int GetFirstNonEmptyRow()
	{
		for (int i = 0; i < Count; i++)
		{
			Row2 row = GetRow(i);
			ArrayList cells = row.method_1();
			for (int j = cells.Count - 1; j >= 0; j--)
			{
				if (((Cell)cells[j]).GetValueKindInternal() != CellKind.const_7)
				{
					return row.int_1;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Highest row number whose method_2() is true, or the caller's default when none is.
	/// </summary>
	internal int GetLastRowOrDefault(int defaultRow)
	{
		for (int i = Count - 1; i >= 0; i--)
		{
			Row2 row = GetRow(i);
			if (row.method_2())
			{
				return row.int_1;
			}
		}
		return defaultRow;
	}

	/// <summary>
	/// Scans each row from its rightmost cell and takes the first non-const_7 cell at or beyond the
	/// best column so far. Example: one row's last value in column 5 and another's in column 8 give
	/// 8. Returns -1 when no such cell exists.
	/// </summary>
	internal int GetLastUsedColumn()
	{
		int result = -1;
		for (int i = 0; i < Count; i++)
		{
			ArrayList cells = GetRow(i).method_1();
			for (int j = cells.Count - 1; j >= 0; j--)
			{
				Cell cell = (Cell)cells[j];
				if (cell.GetColumn() >= result)
				{
					if (cell.GetValueKindInternal() != CellKind.const_7)
					{
						result = cell.GetColumn();
						break;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Finds each row's first non-const_7 cell and keeps the smallest column. A row stops early
	/// once it passes the current best. int.MaxValue marks none found and becomes -1.
	/// </summary>
	internal int GetFirstUsedColumn()
	{
		int result = int.MaxValue;
		for (int i = 0; i < Count; i++)
		{
			ArrayList cells = GetRow(i).method_1();
			for (int j = 0; j < cells.Count; j++)
			{
				Cell cell = (Cell)cells[j];
				if (cell.GetValueKindInternal() == CellKind.const_7)
				{
					continue;
				}
				if (cell.GetColumn() > result)
				{
					break;
				}
				if (cell.GetColumn() < result)
				{
					result = cell.GetColumn();
					break;
				}
			}
		}
		if (result == int.MaxValue)
		{
			return -1;
		}
		return result;
	}
}
