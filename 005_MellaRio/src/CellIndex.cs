/// <summary>
/// Holds a row and a column as plain integers, both zero in a default instance.
/// </summary>
internal struct CellIndex
{
	internal int Row;

	internal int Column;
}
