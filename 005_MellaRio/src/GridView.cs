/// <summary>
/// Presents a rectangular cell range as an area value, stacking the range once per sheet when it
/// spans several sheets, so that rows past the first block fall into later sheets. Cells are
/// resolved from the workbook only when GetValue asks for them. ColumnSlice and RowSlice return new
/// views built on the same context and position.
/// </summary>
internal class GridView : GridViewBase
{
	public GridView(FormulaContext formulaContext, CellRange range)
	{
		context = formulaContext;
		firstRow = range.FirstRow();
		firstColumn = range.FirstColumn();
		rowCount = range.LastRow() - firstRow + 1;
		columnCount = range.LastColumn() - firstColumn + 1;
		position = range.Position();
		if (position.FirstSheet < position.LastSheet)
		{
			// Three rows on sheets 2 to 4 give a totalRows of 3 * 3 = 9.
			totalRows = rowCount * (position.LastSheet - position.FirstSheet + 1);
		}
		else
		{
			totalRows = rowCount;
		}
	}

	public override ValueKind3 Kind
	{
		get { return ValueKind3.Area; }
	}

	public override Operand GetValue(int row, int column)
	{
		// A single row or single column is broadcast: any index on that axis reads position 0.
		if (totalRows == 1)
		{
			row = 0;
		}
		if (columnCount == 1)
		{
			column = 0;
		}
		int sheet;
		if (row >= rowCount)
		{
			// With rowCount 3, row 7 reads sheet FirstSheet + 2 at row 7 % 3 = 1 of the range.
			sheet = position.FirstSheet + row / rowCount;
			row %= rowCount;
		}
		else
		{
			sheet = position.FirstSheet;
		}
		return ArrayComparer.ToResult(ElementMapper.Resolve(context.Workbook(), (int)position.BookIndex, sheet, firstRow + row, firstColumn + column), context);
	}

	public override Expression ColumnSlice(int index)
	{
		if (totalRows == 1)
		{
			return this;
		}
		CellPosition sheetPosition;
		if (totalRows <= rowCount)
		{
			sheetPosition = position;
		}
		else
		{
			// The stacked index is split the same way as in GetValue, so the slice covers one row
			// on a single sheet.
			ushort sheet = (ushort)(position.FirstSheet + index / rowCount);
			sheetPosition = new CellPosition(position.BookIndex, sheet, sheet);
			index %= rowCount;
		}
		int row = firstRow + index;
		return new GridView(context, new CellRange(sheetPosition, row, firstColumn, row, firstColumn + columnCount - 1));
	}

	public override Expression RowSlice(int index)
	{
		if (columnCount == 1)
		{
			return this;
		}
		int column = firstColumn + index;
		return new GridView(context, new CellRange(position, firstRow, column, firstRow + rowCount - 1, column));
	}
}
