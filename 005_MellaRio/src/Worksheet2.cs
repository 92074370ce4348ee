/// <summary>
/// The worksheet as the reference shifters of this version see it (InstructionPatcher, RecordPatcher and
/// RecordParser pieces): the workbook it belongs to and its own sheet index there, each under the names
/// the pieces call. Only the members that building callers use.
/// </summary>
internal partial class Worksheet2
{
	internal SheetContext3 workbook;

	internal int sheetIndex;

	internal SheetContext3 loe()
	{
		return workbook;
	}

	internal SheetContext3 GetWorkbook()
	{
		return workbook;
	}

	internal int lqs()
	{
		return sheetIndex;
	}

	internal int GetIndex()
	{
		return sheetIndex;
	}

	internal int GetSheetIndex()
	{
		return sheetIndex;
	}

	internal SheetContext3 ᜯ()
	{
		return workbook;
	}

	internal int gwu()
	{
		return sheetIndex;
	}
}
