/// <summary>
/// Holds one value per ElementKind: Store replaces any existing entry, and Fetch yields null for
/// kinds never stored.
/// </summary>
internal class ObjectMap
{
	internal System.Collections.Hashtable Table = new System.Collections.Hashtable();

	internal void Store(ElementKind kind, object value)
	{
		if (Table.ContainsKey(kind))
		{
			Table.Remove(kind);
		}
		Table.Add(kind, value);
	}

	internal object Fetch(ElementKind kind)
	{
		return Table[kind];
	}
}
