/// <summary>
/// The worksheet as the RecordScanner/BinaryRecordScanner pieces of this version see it: its workbook
/// (lho) and its own sheet index (ljz). Only the members that building callers use.
/// </summary>
internal partial class SheetModel
{
	internal SheetContext3 workbook;

	internal int sheetIndex;

	internal SheetContext3 lho()
	{
		return workbook;
	}

	internal int ljz()
	{
		return sheetIndex;
	}
}
