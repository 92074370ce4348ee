/// <summary>
/// Where an item goes relative to a target: before, after or replacing it.
/// </summary>
internal enum InsertMode
{
	Before,
	After,
	Replace
}
