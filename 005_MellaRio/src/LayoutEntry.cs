/// <summary>
/// A layout slot pairing Start and End integers with a sheet context and a cell range.
/// </summary>
internal struct LayoutEntry
{
	public int Start;

	public int End;

	public SheetContext3 Context;

	public CellRange Range;
}
