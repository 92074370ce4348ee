/// <summary>
/// Z-order moves: to front, to back, or one step either way.
/// </summary>
internal enum ZOrder
{
	BringToFront,
	SendToBack,
	BringForward,
	SendBackward
}
