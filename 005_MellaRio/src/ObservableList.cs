/*
 * A list of objects that tells its owner about changes. SetItem and each AndNotify method run the
 * List operation and then call NotifyOwner, which passes this list to OnListChanged when the owner
 * is a ListOwner. Inherited members such as Add or Clear, called directly, report nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System;

[DefaultMember("Item")]
internal class ObservableList : List<object>
{
	private readonly object owner;

	public ObservableList(object owner)
	{
		this.owner = owner;
	}

	[SpecialName]
	public object GetItem(int index)
	{
		return base[index];
	}

	[SpecialName]
	public void SetItem(int index, object item)
	{
		base[index] = item;
		NotifyOwner();
	}

	[SpecialName]
	public int GetCount()
	{
		return base.Count;
	}

	public IEnumerator GetPlainEnumerator()
	{
		return base.GetEnumerator();
	}

	public int AddAndNotify(object item)
	{
		base.Add(item);
		NotifyOwner();
		// The new item sits at the end, so its index is Count - 1.
		return base.Count - 1;
	}

	public void ClearAndNotify()
	{
		base.Clear();
		NotifyOwner();
	}

	public bool ContainsItem(object item)
	{
		return base.Contains(item);
	}

	public int IndexOfItem(object item)
	{
		return base.IndexOf(item);
	}

	public void InsertAndNotify(int index, object item)
	{
		base.Insert(index, item);
		NotifyOwner();
	}

	public void RemoveAndNotify(object item)
	{
		// The owner is notified even when the item was not found and nothing was removed.
		base.Remove(item);
		NotifyOwner();
	}

	public void RemoveAtAndNotify(int index)
	{
		base.RemoveAt(index);
		NotifyOwner();
	}

	public void NotifyOwner()
	{
		if (owner != null && owner is ListOwner)
		{
			(owner as ListOwner).OnListChanged(this);
		}
	}
}
