internal enum ChangeType
{
	/// <summary>
	/// Structural change kinds: Insert is 0 and Delete is 1.
	/// </summary>
	Insert,
	Delete
}
