/// <summary>
/// Joins conditions: And 0, Or 1, None 2.
/// </summary>
internal enum OpCond
{
	And,
	Or,
	None
}
