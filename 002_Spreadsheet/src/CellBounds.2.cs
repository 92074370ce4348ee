/// <summary>
/// Holds five integers for left, top, right, bottom and layer, each starting at -1.
/// </summary>
class CellBounds
{
	public CellBounds()
	{
	}
	public int Left = -1;
	public int Top = -1;
	public int Right = -1;
	public int Bottom = -1;
	public int Layer = -1;
}
