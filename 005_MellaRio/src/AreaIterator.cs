/// <summary>
/// Pairs an area with its inclusive cell count (rows 2 to 4 by columns 0 to 1 give 3 × 2 = 6) and a
/// Remaining count that starts at that total.
/// </summary>
internal class AreaIterator
{
	internal CellArea2 Area;

	internal int Remaining;

	internal readonly int TotalCount;

	internal AreaIterator(CellArea2 area)
	{
		Area = area;
		TotalCount = (area.EndRow - area.StartRow + 1) * (area.EndColumn - area.StartColumn + 1);
		Remaining = TotalCount;
	}
}
