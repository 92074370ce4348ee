/*
 * Stores adb items in an ArrayList and exposes them through ICollection and a public read-only
 * indexer, while adding and removing stay internal. Count, IsSynchronized and SyncRoot are
 * explicit interface members, so they are reachable only through an ICollection reference.
 */
using System;
using System.Collections;
using Spire.Presentation;

internal class SlideItemCollection : ICollection
{
	internal SlideItemCollection(IActivePresentation presentation)
	{
		this.presentation = presentation;
	}

	int ICollection.Count
	{
		get
		{
			return this.items.Count;
		}
	}

	internal int Add(adb item)
	{
		return this.items.Add(item);
	}

	internal void Insert(int index, adb item)
	{
		this.items.Insert(index, item);
	}

	internal void Remove(adb item)
	{
		this.items.Remove(item);
	}

	internal void RemoveAt(int index)
	{
		this.items.RemoveAt(index);
	}

	internal void Clear()
	{
		this.items.Clear();
	}

	public adb this[int index]
	{
		get
		{
			// Add and Insert accept only adb, so the cast can meet only adb values or null.
			return (adb)this.items[index];
		}
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	public void CopyTo(Array array, int index)
	{
		this.items.CopyTo(array, index);
	}

	bool ICollection.IsSynchronized
	{
		get
		{
			// The collection reports itself as unsynchronized. Code that shares it across threads
			// can lock SyncRoot, which is the collection itself.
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

	private IActivePresentation presentation;

	private ArrayList items = new ArrayList();
}
