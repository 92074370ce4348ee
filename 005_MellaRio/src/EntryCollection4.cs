/*
 * Holds IndexEntry items in an ArrayList; IndexOfKey scans them in order and returns the first
 * matching entry's bavq, or -1.
 */
using System.Collections;

class EntryCollection4 : ArrayList
	{
	internal int IndexOfKey(int key)
	{
		for(int index=0;index<Count;index++)
		{
			if(this[index].bavp==key)
			{
				return this[index].bavq;
			}
		}
		return -1;
	}

	public new IndexEntry this[int index]
	{
		get
		{
			return base[index] as IndexEntry;
		}
		set
		{
			base[index]=value;
		}
	}
	}
