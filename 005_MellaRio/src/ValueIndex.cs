/*
 * Keeps a sorted list of distinct values, each holding the indexes that carried it, capped at
 * MaxCount entries. Doubles sort ascending ahead of every error value, and error values sort by
 * the code from NameValidator2.bbjf. When an add pushes the count past the cap, the first entry is
 * dropped if KeepLargest is set and the last one otherwise. BuildLookup turns the indexes that
 * remain into a hashtable for membership checks.
 */
using System;
using System.Collections;

internal class ValueIndex
{
	internal bool KeepLargest;

	private ArrayList entries;

	internal int MaxCount;

	internal ValueIndex(bool keepLargest, int maxCount)
	{
		KeepLargest = keepLargest;
		entries = new ArrayList();
		MaxCount = maxCount;
	}

	internal void Add(object value, int index)
	{
		if (value == null)
		{
			// A null value is counted as 0.0.
			Add(0.0, index);
		}
		else if (value is double)
		{
			Add((double)value, index);
		}
		else
		{
			// Any value other than null or a double is cast to ErrorValue, and the cast throws for
			// other types.
			Add((ErrorValue)value, index);
		}
	}

	private void Add(double value, int index)
	{
		int num = 0;
		while (true)
		{
			if (num >= entries.Count)
			{
				ValueEntry added = new ValueEntry();
				added.wdz = value;
				added.wea.Add(index);
				entries.Add(added);
				break;
			}
			ValueEntry entry = (ValueEntry)entries[num];
			// A double goes before the first error entry.
			if (entry.wdz is ErrorValue)
			{
				ValueEntry inserted = new ValueEntry();
				inserted.wdz = value;
				inserted.wea.Add(index);
				entries.Insert(num, inserted);
				break;
			}
			double num2 = (double)entry.wdz;
			if (num2 == value)
			{
				entry.wea.Add(index);
				break;
			}
			if (value < num2)
			{
				ValueEntry inserted = new ValueEntry();
				inserted.wdz = value;
				inserted.wea.Add(index);
				entries.Insert(num, inserted);
				break;
			}
			num++;
		}
		// Each add grows the list by at most one, so a single removal keeps the cap. For example,
		// with MaxCount 2, adding 2 to [1,3] gives [1,2,3], and KeepLargest then leaves [2,3].
		if (entries.Count > MaxCount)
		{
			if (KeepLargest)
			{
				entries.RemoveAt(0);
			}
			else
			{
				entries.RemoveAt(entries.Count - 1);
			}
		}
	}

	private void Add(ErrorValue value, int index)
	{
		int num = NameValidator2.bbjf(value);
		int num2 = 0;
		while (true)
		{
			if (num2 >= entries.Count)
			{
				ValueEntry added = new ValueEntry();
				added.wdz = value;
				added.wea.Add(index);
				entries.Add(added);
				break;
			}
			ValueEntry entry = (ValueEntry)entries[num2];
			// Double entries are stepped over, so error values always come after them.
			if (entry.wdz is ErrorValue)
			{
				int num3 = NameValidator2.bbjf((ErrorValue)entry.wdz);
				if (num3 == num)
				{
					entry.wea.Add(index);
					break;
				}
				if (num < num3)
				{
					ValueEntry inserted = new ValueEntry();
					inserted.wdz = value;
					inserted.wea.Add(index);
					entries.Insert(num2, inserted);
					break;
				}
			}
			num2++;
		}
		if (entries.Count > MaxCount)
		{
			if (KeepLargest)
			{
				entries.RemoveAt(0);
			}
			else
			{
				entries.RemoveAt(entries.Count - 1);
			}
		}
	}

	internal Hashtable BuildLookup()
	{
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i < entries.Count; i++)
		{
			ValueEntry entry = (ValueEntry)entries[i];
			for (int j = 0; j < entry.wea.Count; j++)
			{
				// Hashtable.Add throws on a repeated key, so each index may appear under only one
				// value.
				hashtable.Add(entry.wea[j], true);
			}
		}
		return hashtable;
	}
}
