/*
 * Keeps a list of AddressInfo entries, each holding a kdm key and two bounds kdn and kdo, with
 * lookups, appends and bulk edits over them. Lookups scan the list in order and match either all
 * three values or a key with a single-point range; several of them append a new entry when nothing
 * matches and return its index. Edit methods visit each entry whose kdm equals a given key and
 * shift or overwrite its bounds in place, so stored positions follow inserts, deletes and moves. A
 * bound of 65535 marks an entry with no position.
 */
using System.Collections;

internal class RangeCollection2 : CollectionBase
{
	/// <summary>
	/// Returns null for an index at or past Count instead of throwing; a negative index still
	/// throws from the ArrayList.
	/// </summary>
	public AddressInfo this[int index]
	{
		get
		{
			if (index >= this.InnerList.Count)
			{
				return null;
			}
			return (AddressInfo)this.InnerList[index];
		}
	}

	/// <summary>
	/// Moves every entry with this key to the front and keeps their relative order. For keys
	/// A,B,A,C,A and key A, the list ends as A,A,A,B,C.
	/// </summary>
	internal void MoveToFront(int key)
	{
		int front = 0;
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			if (item.kdm != key)
			{
				continue;
			}
			// An entry already sitting at the front slot stays put, so only entries after a
			// non-matching one are moved.
			if (index - front >= 1)
			{
				this.InnerList.RemoveAt(index);
				this.InnerList.Insert(front, item);
			}
			front++;
		}
	}

	/// <summary>
	/// Flattens the list into three consecutive values per entry, so values grows by 3 × Count.
	/// </summary>
	internal void CollectValues(ArrayList values)
	{
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			values.Add(item.kdm);
			values.Add(item.kdn);
			values.Add(item.kdo);
		}
	}

	internal void CopyFrom(RangeCollection2 source)
	{
		this.InnerList.Clear();
		for (int index = 0; index < source.Count; index++)
		{
			AddressInfo item = source[index];
			// Builds fresh entries, so later in-place edits to one collection do not reach the
			// other.
			AddressInfo copy = new AddressInfo(item.kdm, item.kdn, item.kdo);
			this.InnerList.Add(copy);
		}
	}

	internal int FindOrAdd(ushort key, ushort first, ushort last)
	{
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			if (item.kdm == key && item.kdn == first && item.kdo == last)
			{
				return index;
			}
		}
		AddressInfo value = new AddressInfo(key, first, last);
		this.InnerList.Add(value);
		return this.InnerList.Count - 1;
	}

	/// <summary>
	/// Appends without checking for an equal entry, unlike FindOrAdd.
	/// </summary>
	internal int AddItem(ushort key, ushort first, ushort last)
	{
		AddressInfo value = new AddressInfo(key, first, last);
		this.InnerList.Add(value);
		return base.Count - 1;
	}

	/// <summary>
	/// Adjusts this key's ranges after removing the given position. For position 2, (5,7) becomes
	/// (4,6); a range containing the position, such as (4,6) with position 5, becomes
	/// (65535,65535).
	/// </summary>
	internal void DeleteValue(ushort position, int key)
	{
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			if (item.kdm != key)
			{
				continue;
			}
			if (position < item.kdn)
			{
				// Bounds of 65534 or more are left alone, so the 65535 marker is never
				// decremented.
				if (position < item.kdo && item.kdn < 65534 && item.kdo < 65534)
				{
					item.kdn--;
					item.kdo--;
				}
			}
			else if (position <= item.kdo)
			{
				item.kdn = ushort.MaxValue;
				item.kdo = ushort.MaxValue;
			}
		}
	}

	/// <summary>
	/// Shifts every bound of this key in [start, end) up by one, then appends a single-point entry
	/// at start. With start 3 and end 10, (3,5) becomes (4,6).
	/// </summary>
	internal void ExtendRange(int key, int start, int end)
	{
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			if (item.kdm != key)
			{
				continue;
			}
			if (item.kdn < end && item.kdn >= start)
			{
				item.kdn++;
			}
			if (item.kdo < end && item.kdo >= start)
			{
				item.kdo++;
			}
		}
		AddressInfo value = new AddressInfo((ushort)key, (ushort)start, (ushort)start);
		this.InnerList.Add(value);
	}

	/// <summary>
	/// Updates this key's ranges after the item at from moves to to. For from 2 and to 5, the items
	/// at 3 to 5 shift down, so (3,4) becomes (2,3).
	/// </summary>
	internal void SetRangeBounds(int key, int from, int to)
	{
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			if (item.kdm != key)
			{
				continue;
			}
			// A single-point entry sitting at from follows the moved item to to.
			if (item.kdn == from)
			{
				if (item.kdo == from)
				{
					item.kdn = (ushort)to;
					item.kdo = (ushort)to;
				}
				else if (to < item.kdo)
				{
					item.kdn = (ushort)to;
				}
				else
				{
					item.kdo--;
				}
			}
			else if (from > item.kdn)
			{
				if (from > item.kdo)
				{
					if (to <= item.kdo)
					{
						item.kdo++;
						if (to <= item.kdn)
						{
							item.kdn++;
						}
					}
				}
				else if (from == item.kdo)
				{
					if (to > item.kdn)
					{
						item.kdo = (ushort)to;
					}
					else
					{
						item.kdn++;
					}
				}
				else if (to < item.kdo)
				{
					if (to <= item.kdn)
					{
						item.kdn++;
					}
				}
				else
				{
					item.kdo--;
				}
			}
			else if (to >= item.kdn)
			{
				item.kdn--;
				if (to >= item.kdo)
				{
					item.kdo--;
				}
			}
		}
	}

	internal int FindOrAddRange(int key, int first, int last)
	{
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			if (item.kdm == key && item.kdn == first && item.kdo == last)
			{
				return index;
			}
		}
		AddressInfo value = new AddressInfo((ushort)key, (ushort)first, (ushort)last);
		this.InnerList.Add(value);
		return base.Count - 1;
	}

	/// <summary>
	/// With addIfMissing false this is just FindKeyIndex; with it true a single-point entry at
	/// position is appended when none exists.
	/// </summary>
	internal int GetOrAddRange(bool addIfMissing, int key, int position)
	{
		int index = FindKeyIndex(key, position);
		if (!addIfMissing)
		{
			return index;
		}
		if (index != -1)
		{
			return index;
		}
		AddressInfo item = new AddressInfo((ushort)key, (ushort)position, (ushort)position);
		this.InnerList.Add(item);
		return base.Count - 1;
	}

	internal int FindKeyIndex(int key, int position)
	{
		// A position of -1 means no position and is looked up as 65535; only that case appends a
		// missing entry instead of returning -1.
		if (position == -1)
		{
			position = 65535;
		}
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			if (item.kdm == key && item.kdn == position && item.kdo == position)
			{
				return index;
			}
		}
		if (position != 65535)
		{
			return -1;
		}
		AddressInfo value = new AddressInfo((ushort)key, (ushort)position, (ushort)position);
		this.InnerList.Add(value);
		return base.Count - 1;
	}

	/// <summary>
	/// Returns all matching indexes in list order, {-1} when none match and position is set, or the
	/// index of a newly appended 65535 entry.
	/// </summary>
	internal int[] FindAllIndexes(int key, int position)
	{
		if (position == -1)
		{
			position = 65535;
		}
		ArrayList found = new ArrayList();
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			if (item.kdm == key && item.kdn == position && item.kdo == position)
			{
				found.Add(index);
			}
		}
		if (found.Count == 0)
		{
			if (position != 65535)
			{
				return new int[] { -1 };
			}
			AddressInfo value = new AddressInfo((ushort)key, (ushort)position, (ushort)position);
			return new int[] { this.InnerList.Add(value) };
		}
		int[] result = new int[found.Count];
		for (int index = 0; index < result.Length; index++)
		{
			result[index] = (int)found[index];
		}
		return result;
	}

	internal int FindExactIndex(int key, int first, int last)
	{
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			if (item.kdm == key && item.kdn == first && item.kdo == last)
			{
				return index;
			}
		}
		return -1;
	}

	internal int FindOrAppend(int key, int first, int last, bool addIfMissing)
	{
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			if (item.kdm == key && item.kdn == first && item.kdo == last)
			{
				return index;
			}
		}
		if (!addIfMissing)
		{
			return -1;
		}
		return AddItem((ushort)key, (ushort)first, (ushort)last);
	}

	internal int GetKeyAt(int index)
	{
		return this[index].kdm;
	}

	internal int GetStartAt(int index)
	{
		return this[index].kdn;
	}

	/// <summary>
	/// Rewrites this key's bounds through the mapping; a bound with no mapped value stays
	/// unchanged. Keys must be boxed int values to match, and mapped values must be int because of
	/// the unboxing cast.
	/// </summary>
	internal void ApplyMapping(int key, Hashtable mapping)
	{
		for (int index = 0; index < base.Count; index++)
		{
			AddressInfo item = (AddressInfo)this.InnerList[index];
			if (item.kdm != key)
			{
				continue;
			}
			int first = item.kdn;
			int last = item.kdo;
			if (mapping[first] != null)
			{
				item.kdn = (ushort)(int)mapping[first];
			}
			if (mapping[last] != null)
			{
				item.kdo = (ushort)(int)mapping[last];
			}
		}
	}

	/// <summary>
	/// Gives kdn only when kdm equals the value workbook.tdw() returns and the entry covers a
	/// single position; otherwise -1.
	/// </summary>
	internal int GetValueFor(Workbook2 workbook, int index)
	{
		AddressInfo item = this[index];
		if (workbook.tdw() != item.kdm)
		{
			return -1;
		}
		if (item.kdn != item.kdo)
		{
			return -1;
		}
		return item.kdn;
	}
}
