/// <summary>
/// The sheet steps the reference shifters call on a sheet's context: the workbook it belongs to and
/// its own sheet index there.
/// </summary>
partial class WorkbookContext
{
	internal SheetContext3 workbook;

	internal int sheetIndex;

	internal SheetContext3 lnj()
	{
		return workbook;
	}

	internal int lpx()
	{
		return sheetIndex;
	}
}
