/// <summary>
/// Exposes the inherited borders collection per line type: each lookup wraps the base indexer's
/// border in a CellBorder.
/// </summary>
internal class SheetBordersCollection : MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection
{

	#region Constructors

	internal SheetBordersCollection(ExceptionContext A_0, object A_1, MellaRio.Core.Interfaces.IInternalAddtionalFormat A_2) : base(A_0, A_1, A_2)
	{
	}

	#endregion

	#region Methods

	public MellaRio.CellBorder GetBorder(MellaRio.BordersLineType index)
	{
		// Each call constructs a new CellBorder, so repeated calls with the same index return
		// distinct wrapper objects.
		return new MellaRio.CellBorder(this[index]);
	}

	#endregion
}
