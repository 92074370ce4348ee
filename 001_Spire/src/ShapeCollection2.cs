using System;
using System.Collections;

/// <summary>
/// Adds ICollection to the inherited shape list: it is unsynchronized with itself as SyncRoot, and
/// CopyTo copies from the inherited hhm store.
/// </summary>
internal sealed class ShapeCollection2 : ShapeListBase, ICollection
{
	internal ShapeCollection2()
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
		this.hhm.CopyTo(array, index);
	}
}
