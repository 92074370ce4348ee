/// <summary>
/// The workbook as the reference shifters and the external-sheet table see it: its external-sheet
/// (EXTERNSHEET) table, which maps a reference index to a supporting book and a sheet span, and the
/// index of its own supporting book in that table. Only the members that building callers use.
/// </summary>
internal partial class SheetContext3
{
	private RangeCollection externSheets = new RangeCollection();

	private int bookIndex;

	internal RangeCollection tcx()
	{
		return externSheets;
	}

	internal int GetBookIndex()
	{
		return bookIndex;
	}
}
