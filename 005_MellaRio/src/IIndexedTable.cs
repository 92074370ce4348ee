/// <summary>
/// A table of PropertyBag items, read by index and searched by kind or by kind and name.
/// </summary>
internal interface IIndexedTable
{
	CellReference2 Rows { get; }

	PropertyBag this[int index] { get; }

	int IndexOf(ItemKind kind);

	int IndexOf(ItemKind kind, string name);
}
