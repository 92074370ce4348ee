/*
 * Holds a filter's accepted values as a mixed list of plain strings and DateTimeCondition entries,
 * plus a flag saying whether empty values pass. ContainsMatch tests a cell and ContainsValue tests
 * a raw value against each entry in turn. CopyFrom duplicates another list, copying its date
 * conditions into new objects.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class FilterList : CollectionBase
{
	private bool allowNull;

	internal string description;

	public bool AllowNull
	{
		get
		{
			return allowNull;
		}
		set
		{
			allowNull = value;
		}
	}

	public object GetItemAt(int index)
	{
		return base.InnerList[index];
	}

	/// <summary>
	/// Removes only the first DateTimeCondition whose Precision equals mode and whose date parts
	/// agree down to that precision. Coarser modes ignore the finer arguments, so Month compares
	/// just year and month. String entries are skipped. Returning right after RemoveAt keeps the
	/// loop from running on with shifted indexes.
	/// </summary>
	internal void RemoveMatchingEntry(DateGroupingMode mode, int year, int month, int day, int hour, int minute, int second)
	{
		for (int i = 0; i < Count; i++)
		{
			object obj = GetItemAt(i);
			if (!(obj is DateTimeCondition))
			{
				continue;
			}
			DateTimeCondition condition = (DateTimeCondition)obj;
			if (condition.Precision != mode)
			{
				continue;
			}
			switch (mode)
			{
			case DateGroupingMode.Day:
				if (condition.Year == year && condition.Month == month && condition.Day == day)
				{
					base.InnerList.RemoveAt(i);
					return;
				}
				break;
			case DateGroupingMode.Hour:
				if (condition.Year == year && condition.Month == month && condition.Day == day && condition.Hour == hour)
				{
					base.InnerList.RemoveAt(i);
					return;
				}
				break;
			case DateGroupingMode.Minute:
				if (condition.Year == year && condition.Month == month && condition.Day == day && condition.Hour == hour && condition.Minute == minute)
				{
					base.InnerList.RemoveAt(i);
					return;
				}
				break;
			case DateGroupingMode.Month:
				if (condition.Year == year && condition.Month == month)
				{
					base.InnerList.RemoveAt(i);
					return;
				}
				break;
			case DateGroupingMode.Second:
				if (condition.Year == year && condition.Month == month && condition.Day == day && condition.Hour == hour && condition.Minute == minute && condition.Second == second)
				{
					base.InnerList.RemoveAt(i);
					return;
				}
				break;
			case DateGroupingMode.Year:
				if (condition.Year == year)
				{
					base.InnerList.RemoveAt(i);
					return;
				}
				break;
			}
		}
	}

	internal void AddString(string value)
	{
		base.InnerList.Add(value);
	}

	internal void AddEntry(DateTimeCondition condition)
	{
		base.InnerList.Add(condition);
	}

	/// <summary>
	/// Hour, minute and second are set to zero, while the mode passed in still decides how much of
	/// the date is compared.
	/// </summary>
	internal void AddShortEntry(DateGroupingMode mode, int year, int month, int day)
	{
		DateTimeCondition condition = new DateTimeCondition(mode, year, month, day, 0, 0, 0);
		base.InnerList.Add(condition);
	}

	internal void AddEntry(DateGroupingMode mode, int year, int month, int day, int hour, int minute, int second)
	{
		DateTimeCondition condition = new DateTimeCondition(mode, year, month, day, hour, minute, second);
		base.InnerList.Add(condition);
	}

	/// <summary>
	/// A null cell, or a cell of Null type, matches only when AllowNull is set. Date conditions use
	/// their own cell test. Other entries match when their ToString equals the cell's display text
	/// exactly, including case.
	/// </summary>
	internal bool ContainsMatch(Cell cell)
	{
		if (AllowNull)
		{
			if (cell == null || cell.GetValueType() == CellValueType.Null)
			{
				return true;
			}
		}
		if (cell != null)
		{
			if (cell.GetValueType() != CellValueType.Null)
			{
				for (int i = 0; i < Count; i++)
				{
					object obj = GetItemAt(i);
					if (obj is DateTimeCondition)
					{
						if (((DateTimeCondition)obj).MatchesCell(cell))
						{
							return true;
						}
					}
					else if (obj.ToString().Equals(cell.GetDisplayText()))
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Uses the same rules as ContainsMatch, but for non-date entries it compares the ToString
	/// results of the entry and the value.
	/// </summary>
	internal bool ContainsValue(object value)
	{
		if (AllowNull && value == null)
		{
			return true;
		}
		if (value == null)
		{
			return false;
		}
		for (int i = 0; i < Count; i++)
		{
			object obj = GetItemAt(i);
			if (obj is DateTimeCondition)
			{
				if (((DateTimeCondition)obj).MatchesDateTime(value))
				{
					return true;
				}
			}
			else if (obj.ToString().Equals(value.ToString()))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A null argument clears AllowNull instead of removing an entry. Otherwise only the first
	/// equal string is removed.
	/// </summary>
	internal void RemoveString(string value)
	{
		if (value == null)
		{
			allowNull = false;
			return;
		}
		for (int i = 0; i < Count; i++)
		{
			object obj = GetItemAt(i);
			if (obj is string && (string)obj == value)
			{
				base.InnerList.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Appends to the existing entries rather than replacing them, and overwrites only allowNull.
	/// </summary>
	internal void CopyFrom(FilterList source)
	{
		allowNull = source.allowNull;
		for (int i = 0; i < source.Count; i++)
		{
			object obj = source.GetItemAt(i);
			if (obj is DateTimeCondition)
			{
				DateTimeCondition condition = (DateTimeCondition)obj;
				DateTimeCondition copy = new DateTimeCondition();
				copy.CopyFrom(condition);
				base.InnerList.Add(copy);
			}
			else
			{
				base.InnerList.Add(obj);
			}
		}
	}
}
