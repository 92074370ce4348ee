/// <summary>
/// The worksheet as the RecordScanner pieces that take a RecordContext see it: its workbook (kuf) and
/// its own sheet index (kws). Only the members that building callers use.
/// </summary>
internal partial class RecordContext
{
	internal SheetContext3 workbook;

	internal int sheetIndex;

	internal SheetContext3 kuf()
	{
		return workbook;
	}

	internal int kws()
	{
		return sheetIndex;
	}
}
