internal partial class RangeView : RangeViewBase
{
	public RangeView(ParseContext parseContext, CellAddress address)
	{
		context = parseContext;
		firstRow = address.GetFirstRow();
		firstColumn = address.GetFirstColumn();
		rowCount = address.GetLastRow() - firstRow + 1;
		width = address.GetLastColumn() - firstColumn + 1;
		locator = address.GetLocator();
		// Multi-sheet ranges are stacked vertically, with each sheet adding rowCount rows, so rows
		// 3–5 over sheets 2–4 give height 9.
		if (locator.FirstSheet < locator.LastSheet)
		{
			height = rowCount * (locator.LastSheet - locator.FirstSheet + 1);
		}
		else
		{
			height = rowCount;
		}
	}

	public override TokenKind GetKind()
	{
		return TokenKind.Area;
	}

	public override Token GetValue(int row, int column)
	{
		// A single-row or single-column range repeats its only row or column for any requested
		// index.
		if (height == 1)
		{
			row = 0;
		}
		if (width == 1)
		{
			column = 0;
		}
		int sheet;
		// Rows past the first sheet's block map to later sheets: with rowCount 3, row 7 reads
		// sheet FirstSheet+2, row 1.
		if (row >= rowCount)
		{
			sheet = locator.FirstSheet + row / rowCount;
			row %= rowCount;
		}
		else
		{
			sheet = locator.FirstSheet;
		}
		return CellFactory.CreateToken(GridHelper.GetCell(context.GetWorkbook(), (int)locator.BookIndex, sheet, firstRow + row, firstColumn + column), context);
	}

	public override Expression GetColumn(int index)
	{
		if (height == 1)
		{
			return this;
		}
		CellLocator target;
		// In a stacked range the index picks both the sheet and the row within it, and the new
		// view covers that one sheet only.
		if (height > rowCount)
		{
			ushort sheet = (ushort)(locator.FirstSheet + index / rowCount);
			target = new CellLocator(locator.BookIndex, sheet, sheet);
			index %= rowCount;
		}
		else
		{
			target = locator;
		}
		int row = firstRow + index;
		return new RangeView(context, new CellAddress(target, row, firstColumn, row, firstColumn + width - 1));
	}

	public override Expression GetRow(int index)
	{
		if (width == 1)
		{
			return this;
		}
		// The returned view is one column wide and keeps the full row span and sheet range of the
		// locator.
		int column = firstColumn + index;
		return new RangeView(context, new CellAddress(locator, firstRow, column, firstRow + rowCount - 1, column));
	}
}
