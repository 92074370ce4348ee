internal enum DropMode
{
	/// <summary>
	/// Drag-and-drop action kinds: none, copy or move.
	/// </summary>
	None,
	Copy,
	Move
}
