/// <summary>
/// Exposes a rectangular block of cells in one book as an area value, possibly spanning several
/// sheets. Multi-sheet ranges stack each sheet's columnCount slots one after another along the
/// first index, so cellCount counts the slots over all sheets.
/// </summary>
internal class GridRangeView : RangeViewBase
{
	private int startColumn;

	private int startRow;

	private int columnCount;

	private CellContext2 owner;

	private CellAddress format;

	public GridRangeView(CellContext2 P_0, CellRange12 P_1)
	{
		owner = P_0;
		startColumn = P_1.StartRow;
		startRow = P_1.StartColumn2;
		columnCount = P_1.EndRow - startColumn + 1;
		rowCount = P_1.EndColumn - startRow + 1;
		format = P_1.Key;
		// Extra sheets count only when LastSheet exceeds FirstSheet; for example, 4 columns over
		// sheets 1 to 3 gives cellCount 12.
		if (format.FirstSheet < format.LastSheet)
		{
			cellCount = columnCount * (format.LastSheet - format.FirstSheet + 1);
		}
		else
		{
			cellCount = columnCount;
		}
	}

	public override ValueKind Kind
	{
		get
		{
			return ValueKind.Area;
		}
	}

	public override Expression Get(int P_0, int P_1)
	{
		int sheet;
		// A single slot or a single row is broadcast, so any index reads the first one.
		if (cellCount == 1)
		{
			P_0 = 0;
		}
		if (rowCount == 1)
		{
			P_1 = 0;
		}
		// For example, with columnCount 3, FirstSheet 2 and P_0 7, the cell is read from sheet 4
		// at offset 1.
		if (P_0 >= columnCount)
		{
			sheet = format.FirstSheet + P_0 / columnCount;
			P_0 %= columnCount;
		}
		else
		{
			sheet = format.FirstSheet;
		}
		return CellFactory.Create(RangeEvaluator.ExtractBlock(owner.GetBook(), (int)format.BookIndex, sheet, startColumn + P_0, startRow + P_1), owner);
	}

	public override BindResult GetColumn(int P_0)
	{
		if (cellCount == 1)
		{
			return this;
		}
		CellAddress address;
		if (cellCount > columnCount)
		{
			// Picks the sheet that holds this index and narrows the address to that one sheet.
			ushort sheet = (ushort)(format.FirstSheet + P_0 / columnCount);
			address = new CellAddress(format.BookIndex, sheet, sheet);
			P_0 %= columnCount;
		}
		else
		{
			address = format;
		}
		int num = startColumn + P_0;
		return new GridRangeView(owner, new CellRange12(address, num, startRow, num, startRow + rowCount - 1));
	}

	public override BindResult GetRow(int P_0)
	{
		if (rowCount == 1)
		{
			return this;
		}
		int num = startRow + P_0;
		return new GridRangeView(owner, new CellRange12(format, startColumn, num, startColumn + columnCount - 1, num));
	}
}
