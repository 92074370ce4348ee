internal partial class CellAddress
{
	internal string SheetName;

	internal int RowIndex;

	internal int ColumnIndex;

	/// <summary>
	/// Leaves the sheet name null and puts -1 in both the row and the column.
	/// </summary>
	internal CellAddress()
	{
		this.SheetName = null;
		this.RowIndex = -1;
		this.ColumnIndex = -1;
	}
}
