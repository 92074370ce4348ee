/// <summary>
/// Picks the writer for embedded object data: NativeObjectWriter when the rows' options enable
/// native mode, otherwise FallbackObjectWriter, passing the string along when given.
/// </summary>
internal class WriterFactory
{
	internal static RangeDataSource Create(RowCollection rows, WorksheetRecord sheet)
	{
		if (rows.GetOptions().IsNativeEnabled())
		{
			return new NativeObjectWriter(rows, sheet);
		}
		return new FallbackObjectWriter(rows, sheet);
	}

	internal static RangeDataSource Create(RowCollection rows, WorksheetRecord sheet, string data)
	{
		if (rows.GetOptions().IsNativeEnabled())
		{
			return new NativeObjectWriter(rows, sheet, data);
		}
		return new FallbackObjectWriter(rows, sheet, data);
	}
}
