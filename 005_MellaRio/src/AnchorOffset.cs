/// <summary>
/// Holds a cell fragment anchor with X/Y offsets and a scale; the single-argument constructor
/// zeroes both offsets and leaves Scale at 0.
/// </summary>
internal class AnchorOffset
{
	internal CellFragment Anchor;

	internal float OffsetX;

	internal float OffsetY;

	internal float Scale;

	internal AnchorOffset(CellFragment anchor, float offsetX, float offsetY, float scale)
	{
		this.Anchor = anchor;
		this.OffsetX = offsetX;
		this.OffsetY = offsetY;
		this.Scale = scale;
	}

	internal AnchorOffset(CellFragment anchor)
	{
		this.Anchor = anchor;
		this.OffsetX = 0f;
		this.OffsetY = 0f;
	}
}
