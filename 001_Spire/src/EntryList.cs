/*
 * Keeps ChangeHandler values keyed by integer position in a SortedList, so enumeration runs in
 * ascending key order. The setter can pick the first free slot, and for handlers owned by a Slide2
 * it enforces the 0 to 7 range and links each handler to the owner's matching bsz item.
 */
using System;
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class EntryList
{
	internal SortedList Entries;

	internal EntryList()
	{
		this.Entries = new SortedList(8);
	}

	public int Count
	{
		get
		{
			return this.Entries.Count;
		}
	}

	public ChangeHandler Item(int pos)
	{
		return (ChangeHandler)this.Entries[pos];
	}

	internal void Item(int pos, ChangeHandler value)
	{
		// A pos of -1 means the first free key from 0 to 7; with keys 0, 1 and 3 taken it yields
		// 2, and with all eight taken it yields 8, which throws for Slide2 owners and is stored as
		// key 8 otherwise.
		if (pos == -1)
		{
			pos = 0;
			while (pos < 8 && this.Entries[pos] != null)
			{
				pos++;
			}
		}
		ItemContainer3 owner = value.GetOwner();
		if (owner is Slide2 && (pos < 0 || pos > 7))
		{
			throw new IndexOutOfRangeException("指定的索引无效。");
		}
		this.Entries[pos] = value;
		if (owner is Slide2)
		{
			value.atn = ((Slide2)owner).bsz.GetItem(pos);
		}
	}

	internal void Clear()
	{
		this.Entries.Clear();
	}

	/// <summary>
	/// SortedList.RemoveAt takes an index into key order, while Item uses pos as a key; the two
	/// match only when the keys run 0, 1, 2 and so on without gaps.
	/// </summary>
	internal void RemoveAt(int pos)
	{
		this.Entries.RemoveAt(pos);
	}

	public IDictionaryEnumerator GetEnumerator2()
	{
		return this.Entries.GetEnumerator();
	}
}
