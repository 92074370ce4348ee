/*
 * Keeps named items in a SortedList keyed case-insensitively with the invariant culture. The list
 * is filled from a container's children, edited by name, and written back in name order through
 * ExportItems.
 */
using System;
using System.Collections;

internal sealed class NamedItemCollection : ICollection
{
	private SortedList itemsByName = new SortedList(CaseInsensitiveComparer.DefaultInvariant);

	internal NamedItemCollection(ItemContainer container)
	{
		// A null container gives an empty collection.
		if (container != null)
		{
			foreach (TypedElementList element in container.Children())
			{
				NamedItem2 value = new NamedItem2(element);
				// SortedList.Add throws on a duplicate key. Names that differ only in case count
				// as duplicates.
				itemsByName.Add(value.mdy(), value);
			}
		}
	}

	public NamedItem2 Add(string name)
	{
		NamedItem2 item = new NamedItem2(name);
		itemsByName.Add(name, item);
		return item;
	}

	public void Remove(string name)
	{
		// Removing a name that is not present does nothing.
		itemsByName.Remove(name);
	}

	/// <summary>
	/// Returns null for an unknown name.
	/// </summary>
	private NamedItem2 this[string name] => (NamedItem2)itemsByName[name];

	internal void ExportItems(ItemContainer container, PresentationDocument document)
	{
		ArrayList arrayList = new ArrayList();
		// Items are visited in sorted name order. Each item is refreshed against the document
		// before its mdw is collected.
		foreach (NamedItem2 value in itemsByName.Values)
		{
			value.mdy(document);
			arrayList.Add(value.mdw);
		}
		container.__n5feceb66ffc86f38d952786c(arrayList);
	}

	public void CopyTo(Array array, int index)
	{
		itemsByName.CopyTo(array, index);
	}

	int ICollection.Count => itemsByName.Count;

	bool ICollection.IsSynchronized => false;

	object ICollection.SyncRoot => this;

	public IEnumerator GetEnumerator()
	{
		// Yields DictionaryEntry pairs, not NamedItem2 values.
		return itemsByName.GetEnumerator();
	}
}
