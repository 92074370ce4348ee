/// <summary>
/// Shape node of the number-format kind, whose copying defers wholly to the base class.
/// </summary>
internal class CopyableFormat : DrawingShape
{
	internal CopyableFormat(ItemList2 owner) : base(owner, NodeKind.NumberFormat, owner)
	{
	}

	internal void CopyFrom(CopyableFormat source, RenderState state)
	{
		base.CopyFrom(source, state);
	}
}
