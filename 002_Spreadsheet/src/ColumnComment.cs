/// <summary>
/// A note that a cell or a whole column (row -1) carries: whether it shows, its text, and an
/// optional filter that decides which cells it applies to.
/// </summary>
internal class ColumnComment : Spire.Spreadsheet.Forms.CellObjectBase
{
	private bool visible;
	private string text;
	private ICellFilter filter;

	internal ColumnComment(Worksheet2 worksheet, int row, int column, bool visible, string text) : base(worksheet, row, column)
	{
		this.visible = visible;
		this.text = text;
	}

	internal ColumnComment(Worksheet2 worksheet, int row, int column, ICellFilter filter) : base(worksheet, row, column)
	{
		this.filter = filter;
	}

	internal void SetOption(bool value)
	{
		visible = value;
	}

	internal void SetText(string value)
	{
		text = value;
	}

	internal void SetFilter(ICellFilter value)
	{
		filter = value;
	}
}
