/*
 * Keeps a sorted, size-limited list of groups, each pairing a key with the indices added under it.
 * Numeric keys (null counts as 0.0) sort ascending ahead of all token keys, which sort by their
 * text sort key, and equal keys share one group. After each add, Trim drops one group once the
 * count passes Capacity. ToHashtable then flattens the surviving indices into a set.
 */
using System;
using System.Collections;

internal class BoundedStore
{
	internal bool KeepOldest;

	private ArrayList groups;

	internal int Capacity;

	internal BoundedStore(bool keepOldest, int capacity)
	{
		this.KeepOldest = keepOldest;
		this.groups = new ArrayList();
		this.Capacity = capacity;
	}

	/// <summary>
	/// Any key that is neither null nor a double is cast to FormulaToken2, so other types throw
	/// InvalidCastException.
	/// </summary>
	internal void Add(object key, int index)
	{
		if (key == null)
		{
			this.Add(0.0, index);
			return;
		}
		if (key is double)
		{
			this.Add((double)key, index);
			return;
		}
		this.Add((FormulaToken2)key, index);
	}

	private void Add(double key, int index)
	{
		bool added = false;
		int i = 0;
		while (i < this.groups.Count)
		{
			ValueGroup group = (ValueGroup)this.groups[i];
			// Numbers sort before tokens, so reaching the first token group means the key goes
			// just before it.
			if (group.Key is FormulaToken2)
			{
				this.groups.Insert(i, this.CreateGroup(key, index));
				added = true;
				break;
			}
			double current = (double)group.Key;
			if (current == key)
			{
				group.Values.Add(index);
				added = true;
				break;
			}
			if (key < current)
			{
				this.groups.Insert(i, this.CreateGroup(key, index));
				added = true;
				break;
			}
			i++;
		}
		if (!added)
		{
			this.groups.Add(this.CreateGroup(key, index));
		}
		this.Trim();
	}

	private void Add(FormulaToken2 key, int index)
	{
		bool added = false;
		int order = TextHelper2.GetSortKey(key);
		int i = 0;
		while (i < this.groups.Count)
		{
			ValueGroup group = (ValueGroup)this.groups[i];
			// Numeric groups are stepped over until the token section begins.
			if (group.Key is FormulaToken2)
			{
				int current = TextHelper2.GetSortKey((FormulaToken2)group.Key);
				if (order == current)
				{
					group.Values.Add(index);
					added = true;
					break;
				}
				if (order < current)
				{
					this.groups.Insert(i, this.CreateGroup(key, index));
					added = true;
					break;
				}
			}
			i++;
		}
		if (!added)
		{
			this.groups.Add(this.CreateGroup(key, index));
		}
		this.Trim();
	}

	private ValueGroup CreateGroup(object key, int index)
	{
		ValueGroup group = new ValueGroup();
		group.Key = key;
		group.Values.Add(index);
		return group;
	}

	/// <summary>
	/// For example, with Capacity 3 and keys 1, 2, 3, adding 4 drops the group for 4, or the group
	/// for 1 when KeepOldest is set.
	/// </summary>
	private void Trim()
	{
		if (this.groups.Count <= this.Capacity)
		{
			return;
		}
		if (!this.KeepOldest)
		{
			this.groups.RemoveAt(this.groups.Count - 1);
			return;
		}
		this.groups.RemoveAt(0);
	}

	/// <summary>
	/// Hashtable.Add throws ArgumentException if one index was added under two keys.
	/// </summary>
	internal Hashtable ToHashtable()
	{
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i < this.groups.Count; i++)
		{
			ValueGroup group = (ValueGroup)this.groups[i];
			for (int j = 0; j < group.Values.Count; j++)
			{
				hashtable.Add(group.Values[j], true);
			}
		}
		return hashtable;
	}
}
