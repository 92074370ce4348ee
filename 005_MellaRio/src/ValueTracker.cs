/*
 * Keeps a bounded, sorted list of distinct values, each with the indices where it was recorded.
 * Doubles, with null as 0.0, sort ascending ahead of ErrorKind values, which sort by
 * RangeHelper.babo rank; each insert past capacity drops one end entry. Snapshot gathers the
 * surviving indices into a Hashtable.
 */
using System;
using System.Collections;

internal class ValueTracker
{
	/// <summary>
	/// True drops the smallest entry on overflow; false drops the last, error entries first.
	/// </summary>
	internal bool TrimFromFront;

	private ArrayList entries;

	internal int capacity;

	internal ValueTracker(bool trimFromFront, int capacity)
	{
		TrimFromFront = trimFromFront;
		entries = new ArrayList();
		this.capacity = capacity;
	}

	internal void Record(object value, int index)
	{
		if (value is double)
		{
			Record((double)value, index);
		}
		else if (value == null)
		{
			Record(0.0, index);
		}
		else
		{
			Record((ErrorKind)value, index);
		}
	}

	private void Record(double value, int index)
	{
		bool found = false;
		int num = 0;
		while (num < entries.Count)
		{
			TrackedEntry entry = (TrackedEntry)entries[num];
			// Errors follow every double, so the new double goes just before the first one.
			if (entry.vko is ErrorKind)
			{
				TrackedEntry inserted = new TrackedEntry();
				inserted.vko = value;
				inserted.vkp.Add(index);
				entries.Insert(num, inserted);
				found = true;
				break;
			}
			double num2 = (double)entry.vko;
			if (num2 == value)
			{
				entry.vkp.Add(index);
				found = true;
				break;
			}
			if (value < num2)
			{
				TrackedEntry inserted = new TrackedEntry();
				inserted.vko = value;
				inserted.vkp.Add(index);
				entries.Insert(num, inserted);
				found = true;
				break;
			}
			num++;
		}
		if (!found)
		{
			TrackedEntry added = new TrackedEntry();
			added.vko = value;
			added.vkp.Add(index);
			entries.Add(added);
		}
		// Each call adds at most one entry, so one removal suffices: capacity 2 holding 1,3 plus 2
		// leaves 2,3 from the front, else 1,2.
		if (entries.Count > capacity)
		{
			if (TrimFromFront)
			{
				entries.RemoveAt(0);
			}
			else
			{
				entries.RemoveAt(entries.Count - 1);
			}
		}
	}

	private void Record(ErrorKind value, int index)
	{
		bool found = false;
		int num = RangeHelper.babo(value);
		int num2 = 0;
		while (num2 < entries.Count)
		{
			TrackedEntry entry = (TrackedEntry)entries[num2];
			// Doubles are skipped to reach the error section.
			if (!(entry.vko is ErrorKind))
			{
				num2++;
				continue;
			}
			int num3 = RangeHelper.babo((ErrorKind)entry.vko);
			if (num == num3)
			{
				entry.vkp.Add(index);
				found = true;
				break;
			}
			if (num < num3)
			{
				TrackedEntry inserted = new TrackedEntry();
				inserted.vko = value;
				inserted.vkp.Add(index);
				entries.Insert(num2, inserted);
				found = true;
				break;
			}
			num2++;
		}
		if (!found)
		{
			TrackedEntry added = new TrackedEntry();
			added.vko = value;
			added.vkp.Add(index);
			entries.Add(added);
		}
		if (entries.Count > capacity)
		{
			if (TrimFromFront)
			{
				entries.RemoveAt(0);
			}
			else
			{
				entries.RemoveAt(entries.Count - 1);
			}
		}
	}

	internal Hashtable Snapshot()
	{
		Hashtable hashtable = new Hashtable();
		for (int num = 0; num < entries.Count; num++)
		{
			TrackedEntry entry = (TrackedEntry)entries[num];
			for (int num2 = 0; num2 < entry.vkp.Count; num2++)
			{
				// Hashtable.Add throws on a duplicate key, so an index recorded under two values
				// fails here.
				hashtable.Add(entry.vkp[num2], true);
			}
		}
		return hashtable;
	}
}
