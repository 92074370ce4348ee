/// <summary>
/// Pane positions and split modes, with None last at 7.
/// </summary>
internal enum PaneKind
{
	BottomRight,
	TopRight,
	BottomLeft,
	TopLeft,
	Frozen,
	Split,
	FrozenSplit,
	None
}
