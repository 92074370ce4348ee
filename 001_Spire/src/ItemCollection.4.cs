/*
 * Exposes the shared entry list through the non-generic ICollection interface, reporting no
 * synchronization and using the collection itself as the lock object.
 */
using System;
using System.Collections;

internal class ItemCollection : ItemList, global::System.Collections.ICollection
{
	internal ItemCollection()
	{
	}

	public void CopyTo(global::System.Array array, int index)
	{
		this.entries.CopyTo(array, index);
	}

	bool global::System.Collections.ICollection.IsSynchronized
	{
		get
		{
			return false;
		}
	}

	object global::System.Collections.ICollection.SyncRoot
	{
		get
		{
			return this;
		}
	}
}
