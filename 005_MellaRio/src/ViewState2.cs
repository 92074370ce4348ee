/// <summary>
/// Holds an X and Y position together with Worksheet4 bounds and a CellArea2 area.
/// </summary>
internal struct ViewState2
{
	public int X;

	public int Y;

	public Worksheet4 Bounds;

	public CellArea2 Area;
}
