using System;
using System.Collections;

/// <summary>
/// Adds ICollection to the inherited collection: it is unsynchronized with itself as SyncRoot, and
/// CopyTo copies from the inherited fru store.
/// </summary>
internal sealed class PartCollection : InvalidChars, ICollection
{
	internal PartCollection()
	{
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

	public void CopyTo(Array array, int index)
	{
		this.fru.CopyTo(array, index);
	}
}
