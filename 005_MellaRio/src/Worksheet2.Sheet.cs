/// <summary>
/// The sheet's name and the step that renumbers it when the workbook's tabs move (Workbook2 sets each
/// sheet's index to its place after a move or removal).
/// </summary>
partial class Worksheet2
{
	internal string name;

	internal string GetName()
	{
		return name;
	}

	internal void SetIndex(int index)
	{
		sheetIndex = index;
	}

	// Its workbook and index under the names the BinaryDecoder/InstructionPatcher shifter pieces call.
	internal SheetContext3 GetRows()
	{
		return workbook;
	}

	internal int GetItemCountValue()
	{
		return sheetIndex;
	}
}
