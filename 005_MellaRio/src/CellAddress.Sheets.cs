/// <summary>
/// A reference's entry in the workbook's external-sheet (EXTERNSHEET) table, as the table
/// (RangeCollection.2.cs) and its users read it: the supporting book the reference points into and
/// the first and last sheet of the span in that book.
/// </summary>
internal partial class CellAddress
{
	internal ushort BookIndex;

	internal ushort FirstSheet;

	internal ushort LastSheet;

	internal CellAddress(ushort bookIndex, ushort firstSheet, ushort lastSheet)
	{
		this.BookIndex = bookIndex;
		this.FirstSheet = firstSheet;
		this.LastSheet = lastSheet;
	}
}
