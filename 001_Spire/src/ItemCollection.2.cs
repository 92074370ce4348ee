/*
 * Exposes the ItemList2 slide list as a non-generic ICollection that copies straight from that
 * list and locks on itself.
 */
using System;
using System.Collections;

internal sealed class ItemCollection : ItemList2, ICollection
{
	internal ItemCollection()
	{
	}

	public void CopyTo(Array array, int index)
	{
		Items.CopyTo(array, index);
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
}
