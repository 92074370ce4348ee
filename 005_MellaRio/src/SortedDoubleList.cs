/*
 * Keeps up to Capacity doubles in a fixed array, in sorted order, inserting each new value at its
 * place by binary search. When AllowDuplicates is false the order is ascending and a full list
 * keeps the smallest values. When it is true the order is descending and a full list keeps the
 * largest. InsertAt shifts the tail, or drops the last element when the array is full.
 */
using System;

internal partial class SortedDoubleList
{
	internal int Capacity;

	internal double[] Values;

	internal int Count;

	internal bool AllowDuplicates;

	public SortedDoubleList(int capacity, bool allowDuplicates)
	{
		Capacity = capacity;
		AllowDuplicates = allowDuplicates;
		Values = new double[capacity];
	}

	public double this[int index]
	{
		get
		{
			return Values[index];
		}
	}

	public void Insert(double value)
	{
		// The first value goes straight into slot 0.
		if (Count == 0)
		{
			Values[Count++] = value;
			return;
		}
		if (!AllowDuplicates)
		{
			// With one slot, the smaller of the two values is kept.
			if (Capacity == 1)
			{
				if (Values[0] > value)
				{
					Values[0] = value;
				}
				return;
			}
			if (Values[0] >= value)
			{
				InsertAt(0, value);
				return;
			}
			// When the list is full, a value at or past the end is discarded.
			if (Values[Count - 1] <= value)
			{
				if (Count != Capacity)
				{
					Values[Count++] = value;
				}
				return;
			}
			if (Count == 2)
			{
				InsertAt(1, value);
				return;
			}
			// Both ends are already ruled out, so only indices 1..Count-2 are searched. For
			// example, inserting 4 into [1,3,5,7] probes 3, then 5, and ends with mid=2, so the
			// result is [1,3,4,5,7].
			int low = 1;
			int high = Count - 2;
			int mid = 0;
			while (low <= high)
			{
				mid = (low + high) / 2;
				if (Values[mid] == value)
				{
					InsertAt(mid, value);
					return;
				}
				if (Values[mid] > value)
				{
					high = mid - 1;
				}
				else
				{
					low = mid + 1;
				}
			}
			// After a miss, mid is the last probed slot. Step right when the value belongs after
			// it.
			if (Values[mid] < value)
			{
				mid++;
			}
			InsertAt(mid, value);
		}
		else
		{
			// Mirror of the branch above, but in descending order.
			if (Capacity == 1)
			{
				if (Values[0] < value)
				{
					Values[0] = value;
				}
				return;
			}
			if (Values[0] <= value)
			{
				InsertAt(0, value);
				return;
			}
			if (Values[Count - 1] >= value)
			{
				if (Count != Capacity)
				{
					Values[Count++] = value;
				}
				return;
			}
			if (Count == 2)
			{
				InsertAt(1, value);
				return;
			}
			int low = 1;
			int high = Count - 2;
			int mid = 0;
			while (low <= high)
			{
				mid = (low + high) / 2;
				if (Values[mid] == value)
				{
					InsertAt(mid, value);
					return;
				}
				if (Values[mid] > value)
				{
					low = mid + 1;
				}
				else
				{
					high = mid - 1;
				}
			}
			if (Values[mid] > value)
			{
				mid++;
			}
			InsertAt(mid, value);
		}
	}

	/// <summary>
	/// Expects index &lt; Count. When the array is full, the shift covers one fewer element, so the
	/// last value falls off and Count stays the same.
	/// </summary>
	private void InsertAt(int index, double value)
	{
		if (Count == Capacity)
		{
			Array.Copy(Values, index, Values, index + 1, Count - index - 1);
		}
		else
		{
			Array.Copy(Values, index, Values, index + 1, Count - index);
			Count++;
		}
		Values[index] = value;
	}
}
