/*
 * An ArrayList of RecordEntry2 items with key lookup.
 */
using System.Collections;

internal class RecordEntryCollection : ArrayList
{
	internal int GetValueByKey(int key)
	{
		// Linear scan, so with duplicate keys the first entry wins.
		for (int i = 0; i < this.Count; i++)
		{
			if (this[i].Key == key)
			{
				return this[i].Value;
			}
		}
		// -1 signals that no entry has the key.
		return -1;
	}

	public new RecordEntry2 this[int index]
	{
		get
		{
			return base[index] as RecordEntry2;
		}
		set
		{
			base[index] = value;
		}
	}
}
