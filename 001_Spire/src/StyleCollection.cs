/*
 * Keeps named style entries in a SortedList keyed case-insensitively under the invariant culture,
 * so entries stay in name order and names that differ only in case collide. The collection is
 * filled from an owner's properties and edited by name, and Save hands every entry's refreshed
 * property back to an owner.
 */
using System;
using Spire.License;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using System.Collections;
internal sealed class StyleCollection : ICollection
{
	private SortedList entries = new SortedList(CaseInsensitiveComparer.DefaultInvariant);
	internal StyleCollection(StyleOwner owner)
	{
		if (owner == null)
		{
			return;
		}
		foreach (StyleProperty property in owner.GetProperties())
		{
			StyleEntry entry = new StyleEntry(property);
			// SortedList.Add throws on a duplicate key, so two properties whose names match
			// ignoring case make construction fail.
			entries.Add(entry.GetName(), entry);
		}
	}
	public StyleEntry Add(string name)
	{
		StyleEntry entry = new StyleEntry(name);
		entries.Add(name, entry);
		return entry;
	}
	public void Remove(string name)
	{
		entries.Remove(name);
	}

	private StyleEntry this[string name]
	{
		get
		{
			return (StyleEntry)entries[name];
		}
	}
	internal void Save(StyleOwner owner, IShapeHost host)
	{
		ArrayList properties = new ArrayList();
		foreach (StyleEntry entry in entries.Values)
		{
			// Update runs before Property is read, so the owner receives properties refreshed
			// against host, in name order.
			entry.Update(host);
			properties.Add(entry.Property);
		}
		owner.SetProperties(properties);
	}
	public void CopyTo(Array array, int index)
	{
		entries.CopyTo(array, index);
	}
	int ICollection.Count
	{
		get
		{
			return entries.Count;
		}
	}
	bool ICollection.IsSynchronized
	{
		get
		{
			return false;
		}
	}
	object ICollection.SyncRoot
	{
		get
		{
			return this;
		}
	}
	/// <summary>
	/// Enumeration and CopyTo yield DictionaryEntry pairs of name and entry, not bare StyleEntry
	/// objects.
	/// </summary>
	public System.Collections.IEnumerator GetEnumerator()
	{
		return entries.GetEnumerator();
	}
}
