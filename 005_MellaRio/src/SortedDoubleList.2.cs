/*
 * Keeps a fixed-size array of doubles sorted, descending when IsSorted is true and ascending
 * otherwise, so it holds the best Capacity values seen. Add checks both ends first, then
 * binary-searches the interior, and passes the slot to Insert, which shifts later items right.
 */
using System;

internal partial class SortedDoubleList
{
	internal int Capacity;

	internal double[] Items;

	internal int Count;

	/// <summary>
	/// Set from the constructor's descending argument; true selects descending order.
	/// </summary>
	internal bool IsSorted;

	public SortedDoubleList(int capacity, bool descending)
	{
		Capacity = capacity;
		IsSorted = descending;
		Items = new double[capacity];
	}

	public double this[int index]
	{
		get
		{
			return Items[index];
		}
	}

	public void Add(double value)
	{
		if (Count == 0)
		{
			Items[Count++] = value;
			return;
		}
		if (IsSorted)
		{
			// A single slot just keeps the better of the stored and new value.
			if (Capacity == 1)
			{
				if (Items[0] < value)
				{
					Items[0] = value;
				}
				return;
			}
			if (Items[0] <= value)
			{
				Insert(0, value);
				return;
			}
			if (Items[Count - 1] >= value)
			{
				if (Count != Capacity)
				{
					Items[Count++] = value;
				}
				return;
			}
			if (Count == 2)
			{
				Insert(1, value);
				return;
			}
			// Both ends were already checked, so only indices 1 to Count-2 are searched. For
			// example, descending [9,7,5,3] with 6: middle 1 (7>6) moves low to 2, middle 2 (5<6)
			// moves high to 1; 5 is not above 6, so 6 goes in at 2.
			int low = 1;
			int high = Count - 2;
			int middle = 0;
			while (low <= high)
			{
				middle = (low + high) / 2;
				if (Items[middle] == value)
				{
					Insert(middle, value);
					return;
				}
				if (Items[middle] > value)
				{
					low = middle + 1;
				}
				else
				{
					high = middle - 1;
				}
			}
			if (Items[middle] > value)
			{
				middle++;
			}
			Insert(middle, value);
		}
		else
		{
			if (Capacity == 1)
			{
				if (Items[0] > value)
				{
					Items[0] = value;
				}
				return;
			}
			if (Items[0] >= value)
			{
				Insert(0, value);
				return;
			}
			if (Items[Count - 1] <= value)
			{
				if (Count != Capacity)
				{
					Items[Count++] = value;
				}
				return;
			}
			if (Count == 2)
			{
				Insert(1, value);
				return;
			}
			int low = 1;
			int high = Count - 2;
			int middle = 0;
			while (low <= high)
			{
				middle = (low + high) / 2;
				if (Items[middle] == value)
				{
					Insert(middle, value);
					return;
				}
				if (Items[middle] > value)
				{
					high = middle - 1;
				}
				else
				{
					low = middle + 1;
				}
			}
			if (Items[middle] < value)
			{
				middle++;
			}
			Insert(middle, value);
		}
	}

	private void Insert(int index, double value)
	{
		if (Count == Capacity)
		{
			// When full, the shift moves one item fewer, so the last value falls off and Count
			// stays unchanged.
			Array.Copy(Items, index, Items, index + 1, Count - index - 1);
		}
		else
		{
			Array.Copy(Items, index, Items, index + 1, Count - index);
			Count++;
		}
		Items[index] = value;
	}
}
