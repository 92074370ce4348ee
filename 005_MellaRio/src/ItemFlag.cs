/// <summary>
/// A two-state marker: None is 0 and Set is 1.
/// </summary>
internal enum ItemFlag
{
	None,
	Set
}
