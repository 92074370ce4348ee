/*
 * Exposes the base item collection as a non-generic ICollection that reports itself as
 * unsynchronized, uses itself as the sync root and copies items by delegating to avtz.
 */
using System;
using System.Collections;

internal sealed class SyncItemCollection : ItemCollectionBase, System.Collections.ICollection
{
	internal SyncItemCollection()
	{
	}

	bool System.Collections.ICollection.IsSynchronized
	{
		get
		{
			return false;
		}
	}

	object System.Collections.ICollection.SyncRoot
	{
		get
		{
			return this;
		}
	}

	public void CopyTo(Array array, int index)
	{
		avtz.CopyTo(array, index);
	}
}
