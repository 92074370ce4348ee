/// <summary>
/// The external-sheet entry's book, first sheet and last sheet under the names the reference-range
/// code (DocumentRange, Argument, EntryCollection2) reads and sets them by.
/// </summary>
internal partial class CellAddress
{
	internal ushort jup
	{
		get { return this.BookIndex; }
		set { this.BookIndex = value; }
	}

	internal ushort juq
	{
		get { return this.FirstSheet; }
		set { this.FirstSheet = value; }
	}

	internal ushort jur
	{
		get { return this.LastSheet; }
		set { this.LastSheet = value; }
	}
}
