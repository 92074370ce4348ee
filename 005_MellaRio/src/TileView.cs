internal partial class TileView: AreaRangeBase
{
	public TileView(ParseContext2 context, BoundsInfo bounds)
	{
		source = context;
		originX = bounds.GetFirstColumn();
		originY = bounds.GetFirstRow();
		// Bounds are inclusive, so columns 2 to 4 give a tileWidth of 3.
		tileWidth = bounds.GetLastColumn() - originX + 1;
		rowCount = bounds.GetLastRow() - originY + 1;
		origin = bounds.GetAddress();

		if (origin.FirstSheet < origin.LastSheet)
		{
			// Sheets of a 3-D reference are laid side by side, so 3 columns over sheets 1 to 2
			// give a totalWidth of 6.
			totalWidth = tileWidth * (origin.LastSheet - origin.FirstSheet + 1);
		}
		else
		{
			totalWidth = tileWidth;
		}
	}

	public override TokenKind3 Kind()
	{
		return TokenKind3.Rectangular;
	}

	public override IWorkbookNode GetItem(int column, int row)
	{
		int num = 0;

		// A single column or row is broadcast: any index maps to its only cell.
		if (totalWidth == 1)
		{
			column = 0;
		}
		if (rowCount == 1)
		{
			row = 0;
		}

		// Wide indexes select a later sheet; with tileWidth 3, column 4 reads sheet FirstSheet +
		// 1, column 1.
		if (column >= tileWidth)
		{
			num = origin.FirstSheet + column / tileWidth;
			column %= tileWidth;
		}
		else
		{
			num = origin.FirstSheet;
		}

		return FormulaEvaluator7.WrapObjectValue(RangeValueResolver.ResolveDataRange(source.GetWorkbook(), (int)origin.BookIndex, num, originX + column, originY + row), source);
	}

	public override RangeBase SkipColumns(int column)
	{
		if (totalWidth == 1)
		{
			return this;
		}

		AddressInfo item;

		if (totalWidth <= tileWidth)
		{
			item = origin;
		}
		else
		{
			// The returned one-column view covers only the sheet that column falls in.
			ushort num = (ushort)(origin.FirstSheet + column / tileWidth);
			item = new AddressInfo(origin.BookIndex, num, num);
			column %= tileWidth;
		}

		int num2 = originX + column;
		return new TileView(source, new BoundsInfo(item, num2, originY, num2, originY + rowCount - 1));
	}

	public override RangeBase GetRow(int row)
	{
		if (rowCount == 1)
		{
			return this;
		}

		int num = originY + row;
		return new TileView(source, new BoundsInfo(origin, originX, num, originX + tileWidth - 1, num));
	}
}
