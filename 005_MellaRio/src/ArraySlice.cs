internal partial class ArraySlice : ArrayBase
{
	/// <summary>
	/// Rows are counted into width and columns into height. count is the number of addressable
	/// rows, multiplied by the sheet count when the range spans several sheets: 3 rows over sheets
	/// 2..4 gives 9.
	/// </summary>
	public ArraySlice(ParseContext context, CellRange7 range)
	{
		this.owner = context;
		this.baseRow = range.GetFirstRow();
		this.baseColumn = range.GetFirstColumn();
		this.width = range.GetLastRow() - this.baseRow + 1;
		this.height = range.GetLastColumn() - this.baseColumn + 1;
		this.bounds = range.GetLocation();
		if (this.bounds.FirstSheet >= this.bounds.LastSheet)
		{
			this.count = this.width;
		}
		else
		{
			this.count = this.width * (this.bounds.LastSheet - this.bounds.FirstSheet + 1);
		}
	}

	public override ExpressionKind Kind
	{
		get
		{
			return ExpressionKind.RowRange;
		}
	}

	public override Cell GetCell(int row, int column)
	{
		// A single row or single column is broadcast by clamping its index to 0.
		if (this.count == 1)
		{
			row = 0;
		}
		if (this.height == 1)
		{
			column = 0;
		}
		int sheet;
		// Rows past width continue on the following sheets: with width 3 starting at sheet 2, row
		// 7 reads sheet 4, row 1.
		if (row >= this.width)
		{
			sheet = this.bounds.FirstSheet + row / this.width;
			row %= this.width;
		}
		else
		{
			sheet = this.bounds.FirstSheet;
		}
		return ArrayFactory.Create(ArrayHelper.GetCell(this.owner.GetWorkbook(), this.bounds.BookIndex, sheet, this.baseRow + row, this.baseColumn + column), this.owner);
	}

	/// <summary>
	/// Returns one row of the range as a new slice, picking its sheet the same way GetCell does.
	/// </summary>
	public override ArgumentEvaluator SliceColumns(int index)
	{
		if (this.count == 1)
		{
			return this;
		}
		CellLocation location;
		if (this.count > this.width)
		{
			ushort sheet = (ushort)(this.bounds.FirstSheet + index / this.width);
			location = new CellLocation(this.bounds.BookIndex, sheet, sheet);
			index %= this.width;
		}
		else
		{
			location = this.bounds;
		}
		int row = this.baseRow + index;
		return new ArraySlice(this.owner, new CellRange7(location, row, this.baseColumn, row, this.baseColumn + this.height - 1));
	}

	/// <summary>
	/// Returns one column spanning every row of the range.
	/// </summary>
	public override ArgumentEvaluator SliceRows(int index)
	{
		if (this.height == 1)
		{
			return this;
		}
		int column = this.baseColumn + index;
		return new ArraySlice(this.owner, new CellRange7(this.bounds, this.baseRow, column, this.baseRow + this.width - 1, column));
	}
}
