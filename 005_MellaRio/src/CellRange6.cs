/// <summary>
/// A rectangular cell block given by first and last row and column integers.
/// </summary>
internal struct CellRange6
{
	internal int FirstRow;

	internal int FirstColumn;

	internal int LastRow;

	internal int LastColumn;
}
