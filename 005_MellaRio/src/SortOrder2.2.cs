/// <summary>
/// Sort orders: Ascending 0, Descending 1, or a custom order.
/// </summary>
internal enum SortOrder2
{
	Ascending,
	Descending,
	Custom
}
