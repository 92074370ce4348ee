/*
 * Sorts ids into groups by the value they carry, in a list capped at MaxCount groups. Numbers sort
 * ascending and sit ahead of every error group. Errors sort by the code NameValidator.bbka gives
 * them. A value equal to an existing group's value joins that group. ToHashtable flattens the
 * groups that remain into a set of ids.
 */
using System.Collections;

internal class ValueBuckets
{
	/// <summary>
	/// When true, overflow removes the first group, which holds the smallest value, not the one
	/// added earliest.
	/// </summary>
	internal bool DropOldest;

	private ArrayList groups;

	internal int MaxCount;

	internal ValueBuckets(bool dropOldest, int maxCount)
	{
		DropOldest = dropOldest;
		groups = new ArrayList();
		MaxCount = maxCount;
	}

	internal void AddValue(object value, int id)
	{
		if (!(value is double))
		{
			// A null counts as the number 0. Any other non-double must be an ErrorValue or the
			// cast throws.
			if (value == null)
			{
				AddValue(0.0, id);
			}
			else
			{
				AddValue((ErrorValue)value, id);
			}
		}
		else
		{
			AddValue((double)value, id);
		}
	}

	private void AddValue(double value, int id)
	{
		bool flag = false;
		ValueGroup newGroup;
		for (int i = 0; i < groups.Count; i++)
		{
			ValueGroup group = (ValueGroup)groups[i];
			// The first error group marks the end of the numeric groups, so the number goes in
			// just before it.
			if (group.Value is ErrorValue)
			{
				newGroup = new ValueGroup();
				newGroup.Value = value;
				newGroup.Ids.Add(id);
				groups.Insert(i, newGroup);
				flag = true;
			}
			else
			{
				double num = (double)group.Value;
				if (num == value)
				{
					group.Ids.Add(id);
					flag = true;
				}
				else if (value < num)
				{
					newGroup = new ValueGroup();
					newGroup.Value = value;
					newGroup.Ids.Add(id);
					groups.Insert(i, newGroup);
					flag = true;
				}
				else
				{
					continue;
				}
			}
			// With MaxCount 2, groups [1,3] and value 2 give [1,2,3]. DropOldest then leaves
			// [2,3], otherwise [1,2].
			if (groups.Count > MaxCount)
			{
				if (DropOldest)
				{
					groups.RemoveAt(0);
				}
				else
				{
					groups.RemoveAt(groups.Count - 1);
				}
			}
			return;
		}
		if (flag)
		{
			return;
		}
		newGroup = new ValueGroup();
		newGroup.Value = value;
		newGroup.Ids.Add(id);
		groups.Add(newGroup);
		// When the list is past the cap and DropOldest is false, the trim removes the group just
		// appended.
		if (groups.Count > MaxCount)
		{
			if (DropOldest)
			{
				groups.RemoveAt(0);
			}
			else
			{
				groups.RemoveAt(groups.Count - 1);
			}
		}
	}

	private void AddValue(ErrorValue value, int id)
	{
		int num = NameValidator.bbka(value);
		bool flag = false;
		ValueGroup part;
		for (int i = 0; i < groups.Count; i++)
		{
			ValueGroup group = (ValueGroup)groups[i];
			// Numeric groups are skipped, so an error always lands after them.
			if (!(group.Value is ErrorValue))
			{
				continue;
			}
			int current = NameValidator.bbka((ErrorValue)group.Value);
			if (num == current)
			{
				group.Ids.Add(id);
				flag = true;
			}
			else if (num < current)
			{
				part = new ValueGroup();
				part.Value = value;
				part.Ids.Add(id);
				groups.Insert(i, part);
				flag = true;
			}
			else
			{
				continue;
			}
			if (groups.Count > MaxCount)
			{
				if (DropOldest)
				{
					groups.RemoveAt(0);
				}
				else
				{
					groups.RemoveAt(groups.Count - 1);
				}
			}
			return;
		}
		if (flag)
		{
			return;
		}
		part = new ValueGroup();
		part.Value = value;
		part.Ids.Add(id);
		groups.Add(part);
		if (groups.Count > MaxCount)
		{
			if (DropOldest)
			{
				groups.RemoveAt(0);
			}
			else
			{
				groups.RemoveAt(groups.Count - 1);
			}
		}
	}

	internal Hashtable ToHashtable()
	{
		Hashtable hashtable = new Hashtable();
		for (int i = 0; i < groups.Count; i++)
		{
			ValueGroup group = (ValueGroup)groups[i];
			for (int j = 0; j < group.Ids.Count; j++)
			{
				// Hashtable.Add throws if an id was added more than once.
				hashtable.Add(group.Ids[j], true);
			}
		}
		return hashtable;
	}
}
