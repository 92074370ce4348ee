/*
 * Returns the most common non-null value in an array, counting the items of directly nested arrays
 * alongside top-level ones. A null argument gives null, and a non-array argument is returned
 * unchanged.
 */
using System;
using System.Collections;

internal class FrequencyCounter
{
	internal static object FindMostFrequent(object values)
	{
		if (values == null)
		{
			return null;
		}
		Hashtable counts = new Hashtable();
		ArrayList order = new ArrayList();
		if (!(values is Array))
		{
			return values;
		}
		Array items = (Array)values;
		for (int d = 0; d < items.Length; d++)
		{
			object item = items.GetValue(d);
			if (item == null)
			{
				continue;
			}
			if (item is Array)
			{
				Array inner = (Array)item;
				for (int i = 0; i < inner.Length; i++)
				{
					object value = inner.GetValue(i);
					if (value != null)
					{
						Count(counts, order, value);
					}
				}
			}
			else
			{
				Count(counts, order, item);
			}
		}
		// Ties go to the earliest-seen value, because order keeps first appearances and only a
		// strictly higher count replaces result. For example, {a, b, b, a} yields a, and an array
		// with no countable values yields null.
		object result = null;
		int best = 0;
		IEnumerator enumerator = order.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				int count = (int)counts[current];
				if (count > best)
				{
					best = count;
					result = current;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	private static void Count(Hashtable counts, ArrayList order, object value)
	{
		object existing = counts[value];
		if (existing == null)
		{
			counts.Add(value, 1);
			order.Add(value);
		}
		else
		{
			counts[value] = (int)existing + 1;
		}
	}
}
