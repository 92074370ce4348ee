internal partial class SpanNode
{
	/// <summary>
	/// Holds the cell content for one sheet of the enclosing span. It starts at kind 0 holding the
	/// evaluator it was built from. FillCells or StoreAt replaces that once with the cells read.
	/// Resolve then places those cells inside each range it is asked for.
	/// </summary>
	private class NodeSlot
	{
		/// <summary>
		/// Kind 0 holds the ArgumentEvaluator. Kind 1 holds a Cell[] along one row, or null when
		/// nothing was found. Kind 2 holds a Cell[] down one column. Kind 3 holds object[] {
		/// Cell[][] rows, int[] per-row column offsets or null }.
		/// </summary>
		private object data;

		/// <summary>
		/// Once filled, this is the row of the first stored cell, relative to the span's StartRow.
		/// </summary>
		private int rowOffset;

		/// <summary>
		/// Once filled, this is the column of the first stored cell, relative to StartColumn.
		/// ReadRow (absolute column) and ReadSheetRow (relative column) also write it as an extra
		/// output, so callers read it right after a non-null return.
		/// </summary>
		private int columnOffset;

		/// <summary>
		/// Stays 0 until a fill method runs, so BuildNode fills each slot at most once.
		/// </summary>
		private byte kind = 0;

		internal NodeSlot(ArgumentEvaluator evaluator)
		{
			data = evaluator;
		}

		internal bool IsLeaf()
		{
			return kind == 0;
		}

		/// <summary>
		/// The data's start index inside the range is node.StartColumn - range.FirstColumn() +
		/// columnOffset. For example, a span at column 5, a range at column 3 and columnOffset 2
		/// place the first cell at index 4. Kind 2 passes the same values with rows and columns
		/// swapped and the flag set to true.
		/// </summary>
		internal ArgumentEvaluator Resolve(SpanNode node, CellRange7 range, ParseContext context)
		{
			switch (kind)
			{
			case 1:
				return new CellBlock((Cell[])data, false, node.StartColumn - range.FirstColumn() + columnOffset, range.ColumnCount(), node.StartRow - range.FirstRow() + rowOffset, range.RowCount(), ExpressionKind.Area);
			case 2:
				return new CellBlock((Cell[])data, true, node.StartRow - range.FirstRow() + rowOffset, range.RowCount(), node.StartColumn - range.FirstColumn() + columnOffset, range.ColumnCount(), ExpressionKind.Area);
			case 3:
			{
				object[] array = (object[])data;
				Cell[][] cells = (Cell[][])array[0];
				int num = node.StartRow - range.FirstRow() + rowOffset;
				int num2 = node.StartColumn - range.FirstColumn() + columnOffset;
				int[] offsets = (int[])array[1];
				return new BlockNode(cells, num, num2, offsets, range.RowCount(), range.ColumnCount(), ExpressionKind.Area);
			}
			default:
				return null;
			}
		}

		/// <summary>
		/// MinStart and MaxStart bound the rows and MinWidth and MaxWidth bound the columns,
		/// relative to the span start. Only that sub-rectangle is read from the sheet's block
		/// table. A negative MaxStart leaves an empty kind 1.
		/// </summary>
		internal void FillCells(SpanNode node, BlockTable table, ParseContext context)
		{
			if (data == null)
			{
				kind = 1;
				return;
			}
			ArgumentEvaluator evaluator = (ArgumentEvaluator)data;
			data = null;
			int maxRow = evaluator.MaxStart();
			if (maxRow < 0)
			{
				kind = 1;
				return;
			}
			int minRow = evaluator.MinStart();
			int minColumn = evaluator.MinWidth();
			int maxColumn = evaluator.MaxWidth();
			context = new ParseContext(context);
			// A single row or a single cell stays kind 1, and the stored array runs along that
			// row.
			if (maxRow == minRow)
			{
				kind = 1;
				if (maxColumn == minColumn)
				{
					Cell2 source = table.GetCell(node.StartRow + minRow, node.StartColumn + minColumn);
					Cell cell = ArrayFactory.ToCell(source, context);
					if (cell != null)
					{
						data = new Cell[1] { cell };
						rowOffset = minRow;
						columnOffset = minColumn;
					}
					return;
				}
				RowList2 rows = table.GetRows();
				int index = rows.BinarySearch(node.StartRow + minRow, 0, rows.Count - 1);
				// If the row is absent, data stays null, which gives an empty kind 1.
				if (index < 0)
				{
					return;
				}
				data = ReadRow(rows.GetRow(index), node.StartColumn + minColumn, node.StartColumn + maxColumn, context);
				if (data != null)
				{
					rowOffset = minRow;
					// ReadRow left an absolute column in columnOffset, so subtracting StartColumn
					// makes it relative.
					columnOffset -= node.StartColumn;
				}
				return;
			}
			if (maxColumn == minColumn)
			{
				kind = 2;
				data = ReadColumn(table.GetRows(), node.StartColumn + minColumn, node.StartRow + minRow, node.StartRow + maxRow, context, maxRow - minRow + 1);
				if (data != null)
				{
					rowOffset = minRow;
					columnOffset = minColumn;
				}
				return;
			}
			RowList2 rowList = table.GetRows();
			// Judging by the arithmetic, a miss comes back as -(insertion point)-1. The -2 then
			// gives the nearest row before the target and the -1 (below) gives the first row after
			// it. For example, with rows 10, 12 and 15 stored and target rows 11..14, the search
			// for 14 inserts at 2, so last=1 (row 12); the search for 11 inserts at 1, so first=1.
			int last = rowList.BinarySearch(node.StartRow + maxRow, 0, rowList.Count - 1);
			if (last < 0)
			{
				last = -last - 2;
			}
			int first = rowList.BinarySearch(node.StartRow + minRow, 0, last);
			if (first < 0)
			{
				first = -first - 1;
			}
			Cell[][] rowCells = null;
			int[] offsets = null;
			int startColumn = node.StartColumn + minColumn;
			int endColumn = node.StartColumn + maxColumn;
			// The forward scan finds the first row with content; the inner loop then scans back
			// from the top for the last one. rowOffset is absolute until it is adjusted below.
			for (; first <= last; first++)
			{
				Row2 row = rowList.GetRow(first);
				Cell[] cells = ReadRow(row, startColumn, endColumn, context);
				if (cells == null)
				{
					continue;
				}
				rowOffset = row.RowIndex;
				if (first >= last)
				{
					kind = 1;
					data = cells;
					rowOffset -= node.StartRow;
					columnOffset -= node.StartColumn;
					return;
				}
				Cell[] firstCells = cells;
				int firstColumn = columnOffset;
				for (; last > first; last--)
				{
					row = rowList.GetRow(last);
					cells = ReadRow(row, startColumn, endColumn, context);
					if (cells == null)
					{
						continue;
					}
					if (rowCells == null)
					{
						// The array spans from the first to the last non-empty row, and rows in
						// between without content stay null. For example, rows 20 and 24 give
						// length 5, and row 22 would land at index 2.
						rowCells = new Cell[row.RowIndex - rowOffset + 1][];
						rowCells[0] = firstCells;
					}
					rowCells[row.RowIndex - rowOffset] = cells;
					// One columnOffset is enough while every row starts in the same column. The
					// first row that differs creates per-row offsets relative to StartColumn.
					// Index 0 and the rows already stored above are backfilled with firstColumn,
					// since those rows matched it.
					if (offsets != null)
					{
						offsets[row.RowIndex - rowOffset] = columnOffset - node.StartColumn;
					}
					else if (columnOffset != firstColumn)
					{
						offsets = new int[rowCells.Length];
						offsets[row.RowIndex - rowOffset] = columnOffset - node.StartColumn;
						// This value is only provisional: the next ReadRow overwrites it, and the
						// final value is set after the loop.
						columnOffset = firstColumn - node.StartColumn;
						offsets[0] = columnOffset;
						for (int i = row.RowIndex - rowOffset + 1; i < rowCells.Length; i++)
						{
							offsets[i] = columnOffset;
						}
					}
				}
				rowOffset -= node.StartRow;
				if (rowCells == null)
				{
					kind = 1;
					data = firstCells;
					columnOffset = firstColumn - node.StartColumn;
					return;
				}
				// When per-row offsets carry the column positions, columnOffset is set to 0.
				if (offsets != null)
				{
					columnOffset = 0;
				}
				else
				{
					columnOffset = firstColumn - node.StartColumn;
				}
				break;
			}
			if (rowCells != null)
			{
				kind = 3;
				data = new object[2] { rowCells, offsets };
				return;
			}
			// No row in range had content, so the slot becomes an empty kind 1 with null data.
			kind = 1;
		}

		/// <summary>
		/// Returns the cells from the first to the last non-null, convertible cell within the
		/// absolute columns startColumn..endColumn, with gaps left null. The first cell's absolute
		/// column goes to columnOffset. For example, cells at 3, 5 and 8 with range 2..9 give
		/// length 6, filled at indexes 0, 2 and 5, with columnOffset 3. On a null return,
		/// columnOffset is left unchanged.
		/// </summary>
		private Cell[] ReadRow(Row2 row, int startColumn, int endColumn, ParseContext context)
		{
			int count = row.CellCount();
			if (count < 1)
			{
				return null;
			}
			int last = row.BinarySearch(endColumn, 0, count - 1);
			// -1 means every cell lies after endColumn.
			if (last == -1)
			{
				return null;
			}
			if (last < 0)
			{
				last = -last - 2;
			}
			int first = row.BinarySearch(startColumn, 0, last);
			if (first < 0)
			{
				first = -first - 1;
			}
			if (first > last)
			{
				return null;
			}
			Cell[] result = null;
			for (; first <= last; first++)
			{
				Cell2 source = row.GetCell(first);
				if (source.Value == null)
				{
					continue;
				}
				Cell cell = ArrayFactory.ToCell(source, context);
				if (cell == null)
				{
					continue;
				}
				columnOffset = source.GetColumn();
				if (first >= last)
				{
					result = new Cell[1] { cell };
					break;
				}
				Cell firstCell = cell;
				for (; last > first; last--)
				{
					source = row.GetCell(last);
					if (source.Value == null)
					{
						continue;
					}
					cell = ArrayFactory.ToCell(source, context);
					if (cell == null)
					{
						continue;
					}
					if (result == null)
					{
						result = new Cell[source.GetColumn() - columnOffset + 1];
						result[0] = firstCell;
					}
					result[source.GetColumn() - columnOffset] = cell;
				}
				if (result == null)
				{
					result = new Cell[1] { firstCell };
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Each cell is indexed by row.RowIndex - startRow in an array of the given length, so
		/// missing rows stay null. Rows without that exact column are skipped. Returns null when no
		/// cell was found and leaves both offsets unchanged.
		/// </summary>
		private Cell[] ReadColumn(RowList2 rows, int column, int startRow, int endRow, ParseContext context, int length)
		{
			int count = rows.Count;
			if (count == 0)
			{
				return null;
			}
			int last = rows.BinarySearch(endRow, 0, count - 1);
			if (last == -1)
			{
				return null;
			}
			if (last < 0)
			{
				last = -last - 2;
			}
			int first = rows.BinarySearch(startRow, 0, last);
			if (first < 0)
			{
				first = -first - 1;
			}
			if (first > last)
			{
				return null;
			}
			Cell[] result = null;
			for (; first <= last; first++)
			{
				Row2 row = rows.GetRow(first);
				int index = row.BinarySearch(column, 0, row.CellCount() - 1);
				if (index <= -1)
				{
					continue;
				}
				Cell2 source = row.GetCell(index);
				if (source.Value == null)
				{
					continue;
				}
				Cell cell = ArrayFactory.ToCell(source, context);
				if (cell == null)
				{
					continue;
				}
				if (result == null)
				{
					result = new Cell[length];
				}
				result[row.RowIndex - startRow] = cell;
			}
			return result;
		}

		/// <summary>
		/// Fills the slot without a block table or the evaluator's bounds, reading each cell of the
		/// whole span with ArrayHelper.ReadCell. Offsets come out already relative. On the
		/// single-row path rowOffset keeps its initial 0, because a slot is filled only once.
		/// </summary>
		internal void StoreAt(SpanNode node, int sheetIndex, ParseContext context)
		{
			data = null;
			if (node.StartRow == node.EndRow)
			{
				kind = 1;
				if (node.StartColumn != node.EndColumn)
				{
					data = ReadSheetRow(node, sheetIndex, node.StartRow, context);
					return;
				}
				Cell cell = ArrayFactory.ToCell(ArrayHelper.ReadCell(context.GetWorkbook(), node.Location.SheetIndex, sheetIndex, node.StartRow, node.StartColumn), context);
				if (cell != null)
				{
					data = new Cell[1] { cell };
				}
				return;
			}
			if (node.StartColumn == node.EndColumn)
			{
				kind = 2;
				data = ReadSheetColumn(node, sheetIndex, context);
				return;
			}
			Cell[][] rowCells = null;
			int[] offsets = null;
			for (int row = node.StartRow; row <= node.EndRow; row++)
			{
				Cell[] cells = ReadSheetRow(node, sheetIndex, row, context);
				if (cells == null)
				{
					continue;
				}
				// Mirrors the multi-row branch of FillCells, except that row numbers are relative
				// from the start.
				rowOffset = row - node.StartRow;
				if (row >= node.EndRow)
				{
					kind = 1;
					data = cells;
					return;
				}
				int firstColumn = columnOffset;
				Cell[] firstCells = cells;
				for (int last = node.EndRow; last > row; last--)
				{
					cells = ReadSheetRow(node, sheetIndex, last, context);
					if (cells == null)
					{
						continue;
					}
					if (rowCells == null)
					{
						rowCells = new Cell[last - row + 1][];
						rowCells[0] = firstCells;
					}
					rowCells[last - row] = cells;
					if (offsets != null)
					{
						offsets[last - row] = columnOffset;
					}
					else if (columnOffset != firstColumn)
					{
						offsets = new int[rowCells.Length];
						offsets[0] = firstColumn;
						for (int i = last - row + 1; i < rowCells.Length; i++)
						{
							offsets[i] = firstColumn;
						}
						offsets[last - row] = columnOffset;
					}
				}
				if (rowCells == null)
				{
					kind = 1;
					data = firstCells;
					return;
				}
				break;
			}
			if (rowCells == null)
			{
				kind = 1;
				return;
			}
			kind = 3;
			data = new object[2] { rowCells, offsets };
			if (offsets != null)
			{
				columnOffset = 0;
			}
		}

		/// <summary>
		/// Like ReadRow, but it reads one cell at a time across the span width and writes the
		/// relative column of the first cell found to columnOffset.
		/// </summary>
		private Cell[] ReadSheetRow(SpanNode node, int sheetIndex, int row, ParseContext context)
		{
			Cell[] result = null;
			for (int column = node.StartColumn; column <= node.EndColumn; column++)
			{
				Cell cell = ArrayFactory.ToCell(ArrayHelper.ReadCell(context.GetWorkbook(), node.Location.SheetIndex, sheetIndex, row, column), context);
				if (cell == null)
				{
					continue;
				}
				columnOffset = column - node.StartColumn;
				if (column >= node.EndColumn)
				{
					result = new Cell[1] { cell };
					break;
				}
				Cell firstCell = cell;
				for (int last = node.EndColumn; last > column; last--)
				{
					cell = ArrayFactory.ToCell(ArrayHelper.ReadCell(context.GetWorkbook(), node.Location.SheetIndex, sheetIndex, row, last), context);
					if (cell == null)
					{
						continue;
					}
					if (result == null)
					{
						result = new Cell[last - column + 1];
						result[0] = firstCell;
					}
					result[last - column] = cell;
				}
				if (result == null)
				{
					result = new Cell[1] { firstCell };
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Works like ReadSheetRow but down StartColumn, and writes the relative row of the first
		/// cell found to rowOffset.
		/// </summary>
		private Cell[] ReadSheetColumn(SpanNode node, int sheetIndex, ParseContext context)
		{
			Cell[] result = null;
			for (int row = node.StartRow; row <= node.EndRow; row++)
			{
				Cell cell = ArrayFactory.ToCell(ArrayHelper.ReadCell(context.GetWorkbook(), node.Location.SheetIndex, sheetIndex, row, node.StartColumn), context);
				if (cell == null)
				{
					continue;
				}
				rowOffset = row - node.StartRow;
				if (row >= node.EndRow)
				{
					result = new Cell[1] { cell };
					break;
				}
				Cell firstCell = cell;
				for (int last = node.EndRow; last > row; last--)
				{
					cell = ArrayFactory.ToCell(ArrayHelper.ReadCell(context.GetWorkbook(), node.Location.SheetIndex, sheetIndex, last, node.StartColumn), context);
					if (cell == null)
					{
						continue;
					}
					if (result == null)
					{
						result = new Cell[last - row + 1];
						result[0] = firstCell;
					}
					result[last - row] = cell;
				}
				if (result == null)
				{
					result = new Cell[1] { firstCell };
				}
				break;
			}
			return result;
		}
	}
}
