/// <summary>
/// Holds a row and column range and writes it as a record of type 512 and length 14. SetPosition
/// stores each end as an exclusive limit (end + 1), so an endColumn of 65535 wraps to 0.
/// WriteFields writes fxo() and fxk(), then the four bounds and a zero ushort.
/// </summary>
internal class CellSpanRecord : RecordBase
{
	#region Variables
	private int firstRow;
	private int rowLimit;
	private ushort firstColumn;
	private ushort columnLimit;
	#endregion


	internal CellSpanRecord(CellPosition position)
	{
		fxg = position;
		fxp(512);
		fxl(14);
	}




	#region Methods

	internal void SetPosition(int startRow, int endRow, ushort startColumn, ushort endColumn)
	{
		firstRow = startRow;
		rowLimit = endRow + 1;
		firstColumn = startColumn;
		columnLimit = (ushort)(endColumn + 1);
	}

	internal override void WriteFields(RecordWriter5 writer)
	{
		writer.abps(fxo());
		writer.abps(fxk());

		writer.abps(firstRow);
		writer.abps(rowLimit);
		writer.abps(firstColumn);
		writer.abps(columnLimit);
		writer.abps((ushort)0);
	}
	#endregion

}
