/*
 * Untyped list of cache entries; key lookup scans in order and returns the first match's Value, or
 * -1 if none matches.
 */
using System.Collections;

internal class CacheEntryList : ArrayList
{
	internal int IndexOfKey(int key)
	{
		for (int i = 0; i < Count; i++)
		{
			if (GetEntry(i).Key == key)
			{
				return GetEntry(i).Value;
			}
		}
		return -1;
	}

	public CacheEntry GetEntry(int index)
	{
		// Elements that are not CacheEntry come back as null.
		return base[index] as CacheEntry;
	}

	public void SetEntry(int index, CacheEntry entry)
	{
		base[index] = entry;
	}
}
