/*
 * Keeps CacheItem objects in a non-generic list and checks their IsModified flags; CopyBlock hands
 * its arguments on to the owning ItemList2.
 */
using System.Collections;

internal class CacheItemCollection : CollectionBase
{
	private ItemList2 owner;

	internal CacheItemCollection(ItemList2 owner)
		: base()
	{
		this.owner = owner;
	}

	internal bool AnyMatches()
	{
		foreach (CacheItem item in this)
		{
			if (item.IsModified)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// On an empty collection this returns true, while AnyMatches returns false.
	/// </summary>
	internal bool AllMatch()
	{
		foreach (CacheItem item in this)
		{
			if (!item.IsModified)
			{
				return false;
			}
		}
		return true;
	}

	public int CopyBlock(int source, int target, int width, int height, byte[] data)
	{
		owner.vyy(source, 0, target, 0, width, height, data);
		// This is the index of the last item, or -1 when empty, and does not depend on the copy.
		return base.Count - 1;
	}

	public CacheItem this[int index]
	{
		get
		{
			return (CacheItem)base.InnerList[index];
		}
	}

	internal void Add(CacheItem item)
	{
		base.InnerList.Add(item);
	}

	internal void Remove(CacheItem item)
	{
		base.InnerList.Remove(item);
	}
}
