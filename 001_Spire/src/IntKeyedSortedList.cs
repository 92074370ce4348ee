/*
 * Maps int keys to object values in two parallel arrays kept sorted by key. Lookup uses binary
 * search, and insertion and removal shift the array tails. Entries occupy indices 0 to count-1,
 * and slots past count are spare capacity. Add rejects an existing key while the indexer setter
 * overwrites it. Storage grows by doubling through EnsureCapacity and SetCapacity, and SetStorage
 * and SetCount replace the arrays or the count directly without these checks.
 */
using System;
using System.Collections;
internal class IntKeyedSortedList
{
	private const int DefaultCapacity = 16;
	/// <summary>
	/// Values[i] belongs to Keys[i], and only the first Count entries are meaningful. Keys must
	/// stay ascending for the binary searches to work.
	/// </summary>
	public int[] Keys;
	public object[] Values;
	private int count;
	public IntKeyedSortedList()
	{
		this.Keys = new int[16];
		this.Values = new object[16];
	}
	public IntKeyedSortedList(int capacity)
	{
		if (capacity < 0)
		{
			throw new global::System.ArgumentOutOfRangeException(Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 15));
		}
		this.Keys = new int[capacity];
		this.Values = new object[capacity];
	}
	/// <summary>
	/// Adopts the arrays as given, without copying or checking them, and leaves count unchanged.
	/// The caller must supply keys that are already sorted and set a matching count with SetCount.
	/// </summary>
	public void SetStorage(int[] keys, object[] values)
	{
		this.Keys = keys;
		this.Values = values;
	}
	public void Add(int key, object value)
	{
		// A non-negative result means the key already exists. Otherwise its bitwise complement is
		// the insertion point: with Keys [2,5,9], adding 7 yields ~2, so Insert puts 7 at index 2
		// and shifts 9 to index 3.
		int index = SortedArrayHelper.BinarySearch(this.Keys, 0, this.count, key);
		if (index >= 0)
		{
			throw new global::System.ArgumentException(Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 18));
		}
		this.Insert(~index, key, value);
	}
	public int Capacity
	{
		get
		{
			return this.Keys.Length;
		}
	}
	public void SetCapacity(int value)
	{
		if (value == this.Keys.Length)
		{
			return;
		}
		if (value < this.count)
		{
			throw new global::System.ArgumentOutOfRangeException(Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 16));
		}
		// A requested capacity of zero is only reachable when count is zero, as with TrimToSize on
		// an empty list. It falls back to fresh 16-slot arrays rather than empty ones.
		if (value > 0)
		{
			int[] newKeys = new int[value];
			object[] newValues = new object[value];
			// Only the live entries are copied. The slots past count in the new arrays keep their
			// default values.
			if (this.count > 0)
			{
				global::System.Array.Copy(this.Keys, 0, newKeys, 0, this.count);
				global::System.Array.Copy(this.Values, 0, newValues, 0, this.count);
			}
			this.Keys = newKeys;
			this.Values = newValues;
		}
		else
		{
			this.Keys = new int[16];
			this.Values = new object[16];
		}
	}
	public int Count
	{
		get
		{
			return this.count;
		}
	}
	/// <summary>
	/// There is no range check. A count larger than the array length makes later searches and
	/// copies throw.
	/// </summary>
	public void SetCount(int value)
	{
		this.count = value;
	}
	public void Clear()
	{
		this.count = 0;
		// New arrays are allocated instead of being cleared, which drops every stored reference
		// and resets the capacity to 16.
		this.Keys = new int[16];
		this.Values = new object[16];
	}
	public IntKeyedSortedList Clone()
	{
		// The result has the same capacity but no entries. After MemberwiseClone, count is reset
		// and the arrays are replaced, so the copy shares no storage with this list.
		IntKeyedSortedList copy = (IntKeyedSortedList)this.MemberwiseClone();
		copy.count = 0;
		copy.Keys = new int[this.Keys.Length];
		copy.Values = new object[this.Values.Length];
		return copy;
	}
	public bool ContainsKey(int key)
	{
		return this.IndexOfKey(key) >= 0;
	}
	public bool HasKey(int key)
	{
		return this.IndexOfKey(key) >= 0;
	}
	public bool ContainsValue(object value)
	{
		return this.IndexOfValue(value) >= 0;
	}
	public void CopyTo(global::System.Array array, int index)
	{
		for (int i = 0; i < this.Count; i++)
		{
			// Each entry is boxed into a DictionaryEntry at array[index + i], so the target needs
			// Count free slots starting at index.
			global::System.Collections.DictionaryEntry entry = new global::System.Collections.DictionaryEntry(this.Keys[i], this.Values[i]);
			array.SetValue(entry, i + index);
		}
	}
	private void EnsureCapacity(int min)
	{
		// For a full 16-slot list this gives 32. Zero-length arrays, from the capacity constructor
		// called with 0, give 16. When min is larger than the doubled size, min is used instead.
		int newCapacity = this.Keys.Length == 0 ? 16 : this.Keys.Length * 2;
		if (newCapacity < min)
		{
			newCapacity = min;
		}
		this.SetCapacity(newCapacity);
	}
	public object GetValueAt(int index)
	{
		if (index < 0 || index >= this.count)
		{
			throw new global::System.ArgumentOutOfRangeException(Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 19));
		}
		return this.Values[index];
	}
	public int GetKeyAt(int index)
	{
		if (index < 0 || index >= this.count)
		{
			throw new global::System.ArgumentOutOfRangeException(Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 6));
		}
		return this.Keys[index];
	}
	public object this[int key]
	{
		get
		{
			int index = this.IndexOfKey(key);
			if (index >= 0)
			{
				return this.Values[index];
			}
			// A missing key returns null, the same result as a key stored with a null value.
			// ContainsKey tells the two cases apart.
			return null;
		}
		set
		{
			// Unlike Add, the setter overwrites an existing key and inserts a missing one, and it
			// never throws for duplicates.
			int index = SortedArrayHelper.BinarySearch(this.Keys, 0, this.count, key);
			if (index >= 0)
			{
				this.Values[index] = value;
				return;
			}
			this.Insert(~index, key, value);
		}
	}
	public int IndexOfKey(int key)
	{
		int index = SortedArrayHelper.BinarySearch(this.Keys, 0, this.count, key);
		if (index < 0)
		{
			return -1;
		}
		return index;
	}
	public int IndexOfValue(object value)
	{
		// Scans only the live entries, linearly, using the default equality comparison of
		// Array.IndexOf.
		return global::System.Array.IndexOf<object>(this.Values, value, 0, this.count);
	}
	private void Insert(int index, int key, object value)
	{
		// Grows only when the list is full, which guarantees room for the one-slot shift below.
		if (this.count == this.Keys.Length)
		{
			this.EnsureCapacity(this.count + 1);
		}
		if (index < this.count)
		{
			global::System.Array.Copy(this.Keys, index, this.Keys, index + 1, this.count - index);
			global::System.Array.Copy(this.Values, index, this.Values, index + 1, this.count - index);
		}
		this.Keys[index] = key;
		this.Values[index] = value;
		this.count++;
	}
	public void RemoveAt(int index)
	{
		if (index < 0 || index >= this.count)
		{
			throw new global::System.ArgumentOutOfRangeException(Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 10));
		}
		this.count--;
		if (index < this.count)
		{
			global::System.Array.Copy(this.Keys, index + 1, this.Keys, index, this.count - index);
			global::System.Array.Copy(this.Values, index + 1, this.Values, index, this.count - index);
		}
		// The vacated last slot is reset so the removed object is no longer referenced by the
		// list.
		this.Keys[this.count] = 0;
		this.Values[this.count] = null;
	}
	public void Remove(int key)
	{
		int index = this.IndexOfKey(key);
		if (index >= 0)
		{
			this.RemoveAt(index);
		}
	}
	public void SetValueAt(int index, object value)
	{
		if (index < 0 || index >= this.count)
		{
			throw new global::System.ArgumentOutOfRangeException(Spire.Presentation.Collections.GradientStopDataCollection.DecodeText("", 8));
		}
		this.Values[index] = value;
	}
	public void TrimToSize()
	{
		// On an empty list this leaves 16 slots, because SetCapacity treats zero as a reset.
		this.SetCapacity(this.count);
	}
}
