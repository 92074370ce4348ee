/*
 * Cursor over a rectangular worksheet range whose rows and cells are stored sparsely in sorted
 * order and located by binary-style position searches. The constructor narrows the stored rows to
 * the first and last ones holding a cell with a non-null cellValue in the column range. It also
 * records that bounding box relative to the range's top-left corner. Iteration is ClearRange or
 * ContainsPosition, then IsEmpty, which moves on through MoveToNextCell and MoveToNextRow. Along
 * the way, LoadRow sets the valued cell positions of the current row, and each cell is evaluated
 * so GetCells returns the evaluated value.
 */
using System;

internal class RangeCursor : IRangeSet
{
	private readonly int firstRow;

	private readonly int lastRow;

	private readonly int firstColumn;

	private readonly int lastColumn;

	private readonly int minRowOffset;

	private readonly int maxRowOffset;

	private readonly int minColumnOffset;

	private readonly int maxColumnOffset;

	private readonly EvaluationContext context;

	private readonly RowCollection rows;

	private readonly int firstRowPosition;

	private readonly int lastRowPosition;

	private int firstCellPosition;

	private int lastCellPosition;

	private int rowPosition;

	private int cellPosition;

	private Row2 currentRow;

	private Cell currentCell;

	private IGridRange currentValue;

	public RangeCursor(EvaluationContext evaluationContext, Worksheet3 worksheet, int startRow, int startColumn, int endRow, int endColumn)
	{
		context = evaluationContext;
		rows = worksheet.Rows();
		firstRow = startRow;
		firstColumn = startColumn;
		lastRow = endRow;
		lastColumn = endColumn;
		rowPosition = 0;
		int num = 0;
		int num2 = -1;
		int num3 = -1;
		int num4 = -1;
		int num5 = -1;
		int num6 = -1;
		int num7 = rows.Count;
		if (num7 > 0)
		{
			// Negative search results are decoded here as -(insertion point) - 1. A result of -1
			// means every stored row lies after lastRow, and -num2 - 2 gives the last stored row
			// before it.
			num2 = rows.FindRowInsertPosition(lastRow, 0, num7 - 1);
			if (num2 != -1)
			{
				if (num2 < 0)
				{
					num2 = -num2 - 2;
				}
				num = rows.FindRowInsertPosition(firstRow, 0, num2);
				if (num < 0)
				{
					num = -num - 1;
				}
				if (num <= num2)
				{
					bool flag = false;
					// Scans back from the last candidate row for one that LoadRow accepts. That
					// row gives the maximum row offset, and its first and last valued cells seed
					// the column bounds.
					while (num2 >= num)
					{
						currentRow = rows.GetRow(num2);
						if (LoadRow())
						{
							flag = true;
							break;
						}
						// If no row qualifies, the loop leaves num2 at num - 1, so the range is
						// treated as empty.
						num2--;
					}
					if (flag)
					{
						num4 = currentRow.Index - startRow;
						num5 = currentCell.GetColumn();
						num6 = ((firstCellPosition < lastCellPosition) ? currentRow.GetCellAt(lastCellPosition).GetColumn() : num5);
						if (num < num2)
						{
							// Forward scan for the first qualifying row, which becomes
							// firstRowPosition; the column bounds widen as rows are visited.
							rowPosition = num;
							while (rowPosition < num2)
							{
								currentRow = rows.GetRow(rowPosition);
								if (LoadRow())
								{
									if (num3 < 0)
									{
										num3 = currentRow.Index - startRow;
										num = rowPosition;
									}
									if (num5 > startColumn)
									{
										num5 = Math.Min(currentCell.GetColumn(), num5);
									}
									if (num6 < endColumn)
									{
										num6 = ((firstCellPosition < lastCellPosition) ? Math.Max(currentRow.GetCellAt(lastCellPosition).GetColumn(), num6) : Math.Max(currentCell.GetColumn(), num6));
									}
									// Once the bounds reach both edges of the range, no further
									// row can widen them, so the scan stops.
									if (num5 == startColumn && num6 == endColumn)
									{
										break;
									}
								}
								rowPosition++;
							}
							if (num3 < 0)
							{
								num3 = num4;
							}
						}
						else
						{
							num3 = num4;
						}
					}
				}
			}
		}
		firstRowPosition = num;
		lastRowPosition = num2;
		// With rowPosition past lastRowPosition, IsEmpty returns false until ClearRange or
		// ContainsPosition positions the cursor.
		rowPosition = num2 + 1;
		if (num <= num2)
		{
			minRowOffset = num3;
			maxRowOffset = num4;
			minColumnOffset = num5 - startColumn;
			maxColumnOffset = num6 - startColumn;
		}
		else
		{
			minRowOffset = -1;
			maxRowOffset = -1;
			minColumnOffset = -1;
			maxColumnOffset = -1;
		}
	}

	int IRangeSet.GetFirstRow()
	{
		return lastRow - firstRow + 1;
	}

	int IRangeSet.GetFirstColumn()
	{
		return lastColumn - firstColumn + 1;
	}

	int IRangeSet.GetLastRow()
	{
		int num = ((IRangeSet)this).GetFirstRow();
		int num2 = ((IRangeSet)this).GetFirstColumn();
		return num * num2;
	}

	bool IRangeSet.GetIsMerged()
	{
		if (firstRow == lastRow)
		{
			return firstColumn == lastColumn;
		}
		return false;
	}

	IGridRange IRangeSet.Slice(int row, int column)
	{
		if (firstRow == lastRow)
		{
			row = 0;
		}
		if (firstColumn == lastColumn)
		{
			column = 0;
		}
		// A missing row or cell yields null; a found cell is evaluated with the cursor's context.
		int num = rows.FindRowInsertPosition(firstRow + row, firstRowPosition, lastRowPosition);
		if (num < 0)
		{
			return null;
		}
		Row2 row2 = rows.GetRow(num);
		int num2 = row2.FindCellPosition(firstColumn + column, 0, row2.GetCellCount() - 1);
		if (num2 < 0)
		{
			return null;
		}
		return FormulaHelpers.EvaluateFormula(row2.GetCellAt(num2), context);
	}

	CellKind3 IRangeSet.GetCellStyleKind()
	{
		return CellKind3.Reference;
	}

	void IRangeSet.ClearRange()
	{
		if (firstRowPosition <= lastRowPosition)
		{
			// The first row is reloaded only when the cursor is elsewhere. cellPosition then sits
			// one before the first valued cell, so IsEmpty lands on it.
			if (rowPosition != firstRowPosition)
			{
				rowPosition = firstRowPosition;
				currentRow = rows.GetRow(rowPosition);
				LoadRow();
			}
			cellPosition = firstCellPosition - 1;
		}
	}

	bool IRangeSet.ContainsPosition(int row, int column)
	{
		if (row > maxRowOffset)
		{
			return false;
		}
		if (row < minRowOffset)
		{
			row = minRowOffset;
			column = 0;
		}
		else if (column > maxColumnOffset)
		{
			// A column beyond the last occupied one moves the search to the start of the next row.
			row++;
			if (row > maxRowOffset)
			{
				return false;
			}
			column = 0;
		}
		row += firstRow;
		if (currentRow.Index != row)
		{
			rowPosition = rows.FindRowInsertPosition(row, firstRowPosition, lastRowPosition);
			if (rowPosition < 0)
			{
				// A row that is not stored is replaced by the next stored row, searched from its
				// first column.
				rowPosition = -rowPosition - 1;
				column = 0;
			}
			currentRow = rows.GetRow(rowPosition);
			if (!LoadRow())
			{
				return MoveToNextRow();
			}
		}
		column += firstColumn;
		// When the request is on the current cell, or before it while that cell is the row's
		// first, stepping back one makes IsEmpty re-read and re-evaluate the current cell.
		if (currentCell != null && (column == currentCell.GetColumn() || (column < currentCell.GetColumn() && cellPosition == firstCellPosition)))
		{
			cellPosition--;
			return ((IRangeSet)this).IsEmpty();
		}
		cellPosition = currentRow.FindCellPosition(column, firstCellPosition, lastCellPosition);
		if (cellPosition < 0)
		{
			// For example, cells at columns 3 and 7 at positions 0 and 1, with a request for
			// column 5, decode to 0, so the IsEmpty increment lands on column 7.
			cellPosition = -cellPosition - 2;
		}
		else
		{
			cellPosition--;
		}
		return ((IRangeSet)this).IsEmpty();
	}

	bool IRangeSet.IsEmpty()
	{
		// Returns true when the cursor reaches a cell whose cellValue and evaluation are both
		// non-null, and leaves that value in currentValue.
		if (rowPosition > lastRowPosition)
		{
			return false;
		}
		cellPosition++;
		if (cellPosition <= lastCellPosition)
		{
			currentCell = currentRow.GetCellAt(cellPosition);
			if (EvaluateCurrentCell())
			{
				return true;
			}
			if (MoveToNextCell())
			{
				return true;
			}
		}
		return MoveToNextRow();
	}

	private bool MoveToNextRow()
	{
		while (true)
		{
			rowPosition++;
			if (rowPosition > lastRowPosition)
			{
				break;
			}
			currentRow = rows.GetRow(rowPosition);
			if (LoadRow() && (EvaluateCurrentCell() || MoveToNextCell()))
			{
				return true;
			}
		}
		return false;
	}

	private bool MoveToNextCell()
	{
		while (true)
		{
			cellPosition++;
			if (cellPosition <= lastCellPosition)
			{
				currentCell = currentRow.GetCellAt(cellPosition);
				if (!EvaluateCurrentCell())
				{
					continue;
				}
				break;
			}
			return false;
		}
		return true;
	}

	private bool EvaluateCurrentCell()
	{
		if (currentCell.cellValue == null)
		{
			return false;
		}
		currentValue = FormulaHelpers.EvaluateFormula(currentCell, context);
		return currentValue != null;
	}

	private bool LoadRow()
	{
		int num = currentRow.GetCellCount();
		if (num < 1)
		{
			return false;
		}
		lastCellPosition = currentRow.FindCellPosition(lastColumn, 0, num - 1);
		// A result of -1 means every cell of the row lies right of lastColumn.
		if (lastCellPosition == -1)
		{
			return false;
		}
		if (firstColumn < lastColumn)
		{
			if (lastCellPosition < 0)
			{
				// For example, cells at columns 2, 4, 6 and 9 with range 3..8 give last position 2
				// (column 6) here and first position 1 (column 4) below.
				lastCellPosition = -lastCellPosition - 2;
			}
			firstCellPosition = currentRow.FindCellPosition(firstColumn, 0, lastCellPosition);
			if (firstCellPosition < 0)
			{
				firstCellPosition = -firstCellPosition - 1;
			}
			if (firstCellPosition > lastCellPosition)
			{
				return false;
			}
		}
		else
		{
			if (lastCellPosition < 0)
			{
				return false;
			}
			firstCellPosition = lastCellPosition;
		}
		if (firstCellPosition == lastCellPosition)
		{
			currentCell = currentRow.GetCellAt(firstCellPosition);
			if (currentCell.cellValue != null)
			{
				cellPosition = firstCellPosition;
				return true;
			}
			return false;
		}
		// Trailing cells with a null cellValue are trimmed, then the first valued cell from the
		// left becomes currentCell and cellPosition. In the example, a null value at column 6
		// trims the last position to 1, and column 4 is chosen.
		while (lastCellPosition >= firstCellPosition)
		{
			currentCell = currentRow.GetCellAt(lastCellPosition);
			if (currentCell.cellValue == null)
			{
				lastCellPosition--;
				continue;
			}
			if (firstCellPosition < lastCellPosition)
			{
				while (firstCellPosition <= lastCellPosition)
				{
					currentCell = currentRow.GetCellAt(firstCellPosition);
					if (currentCell.cellValue != null)
					{
						cellPosition = firstCellPosition;
						return true;
					}
					firstCellPosition++;
				}
			}
			cellPosition = firstCellPosition;
			return true;
		}
		return false;
	}

	IGridRange IRangeSet.GetCells()
	{
		return currentValue;
	}

	int IRangeSet.GetRowSpan()
	{
		return currentRow.Index - firstRow;
	}

	int IRangeSet.GetColumnSpan()
	{
		return currentCell.GetColumn() - firstColumn;
	}

	IRangeSet IRangeSet.Offset(int row)
	{
		if (firstRow == lastRow)
		{
			return this;
		}
		row += firstRow;
		int num = rows.FindRowInsertPosition(row, firstRowPosition, lastRowPosition);
		if (num < 0)
		{
			// A row that is not stored becomes an empty horizontal line as wide as the range.
			return new LineCursor(null, vertical: false, 0, ((IRangeSet)this).GetFirstColumn(), 0, 1, CellKind3.Reference);
		}
		return new RowRangeCursor(context, rows.GetRow(num), firstColumn, lastColumn);
	}

	IRangeSet IRangeSet.Shift(int column)
	{
		if (firstColumn == lastColumn)
		{
			return this;
		}
		column += firstColumn;
		// A column becomes a new RangeCursor narrowed to that one column over the same rows.
		return new RangeCursor(context, rows.Worksheet, firstRow, column, lastRow, column);
	}

	int IRangeSet.GetSheetIndex()
	{
		// These four getters return the relative bounding box computed by the constructor, or -1
		// when the range is empty.
		return minRowOffset;
	}

	int IRangeSet.GetRowOffset()
	{
		return maxRowOffset;
	}

	int IRangeSet.GetColumnOffset()
	{
		return minColumnOffset;
	}

	int IRangeSet.GetOffsetCount()
	{
		return maxColumnOffset;
	}
}
