internal partial class CellGrid : GridBase
{
	/// <summary>
	/// Counts are inclusive: an area from row 3 to row 7 gives rowCount 5.
	/// </summary>
	public CellGrid(EvalContext context, AreaRef area)
	{
		this.context = context;
		firstRow = area.acrl();
		firstColumn = area.acro();
		rowCount = area.acrr() - firstRow + 1;
		gth = area.acrt() - firstColumn + 1;
		sheetRange = area.acrk();
		// Over several sheets, gtg stacks each sheet's rows end to end, so rowCount 5 across jub 1
		// to juc 3 gives 15.
		if (sheetRange.jub < sheetRange.juc)
		{
			gtg = rowCount * (sheetRange.juc - sheetRange.jub + 1);
		}
		else
		{
			gtg = rowCount;
		}
	}

	public override TokenKind Kind => TokenKind.xlCellRange;

	public override Expression GetCell(int row, int column)
	{
		// A grid one row or one column wide repeats that row or column for any requested index.
		if (gtg == 1)
		{
			row = 0;
		}
		if (gth == 1)
		{
			column = 0;
		}
		int sheet;
		// Row 12 with rowCount 5 reads sheet jub + 2, row 2.
		if (row >= rowCount)
		{
			sheet = sheetRange.jub + row / rowCount;
			row %= rowCount;
		}
		else
		{
			sheet = sheetRange.jub;
		}
		return ArrayHelper.astx(RangeHelper.jtp(context.gvl(), sheetRange.jua, sheet, firstRow + row, firstColumn + column), context);
	}

	public override CellReader GetRowSlice(int row)
	{
		if (gtg == 1)
		{
			return this;
		}
		CellAddress sheets;
		// On a single sheet gtg equals rowCount, so the slice keeps the sheet range; otherwise it
		// narrows to the one sheet holding the row.
		if (gtg <= rowCount)
		{
			sheets = sheetRange;
		}
		else
		{
			ushort sheet = (ushort)(sheetRange.jub + row / rowCount);
			sheets = new CellAddress(sheetRange.jua, sheet, sheet);
			row %= rowCount;
		}
		int rowIndex = firstRow + row;
		return new CellGrid(context, new AreaRef(sheets, rowIndex, firstColumn, rowIndex, firstColumn + gth - 1));
	}

	public override CellReader SliceRow(int column)
	{
		if (gth == 1)
		{
			return this;
		}
		// Builds a one-column grid at that column, spanning every row and the full sheet range.
		int columnIndex = firstColumn + column;
		return new CellGrid(context, new AreaRef(sheetRange, firstRow, columnIndex, firstRow + rowCount - 1, columnIndex));
	}
}
