/// <summary>
/// Mixes 16-bit row and column spans with 32-bit positions, counts, coordinates and extent.
/// </summary>
internal struct SheetLayout
{
	internal ushort RowSpan;

	internal ushort ColumnSpan;

	internal int Row;

	internal int Column;

	internal int RowCount;

	internal int ColumnCount;

	internal int X;

	internal int Y;

	internal int Extent;
}
