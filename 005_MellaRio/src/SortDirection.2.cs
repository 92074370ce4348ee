/// <summary>
/// Sort directions as signs: Ascending is 1 and Descending is -1.
/// </summary>
internal enum SortDirection
{
	Ascending = 1,
	Descending = -1
}
