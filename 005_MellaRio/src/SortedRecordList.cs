/*
 * Keeps records in a list ordered by ascending sort key with at most one record per key. Put
 * replaces a record with the same key, or inserts the new one in order, and RemoveByKey deletes by
 * key.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class SortedRecordList : RecordBase3
{
	private List<ShapePropertiesRecord.SortableRecord> entries;

	public SortedRecordList()
	{
		entries = new List<ShapePropertiesRecord.SortableRecord>();
	}

	[CLSCompliant(false)]
	public SortedRecordList(List<ShapePropertiesRecord.SortableRecord> records)
	{
		if (records == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 12));
		}
		// The caller's list is kept as the backing store; Put relies on it already being sorted by
		// key.
		entries = records;
	}

	public List<ShapePropertiesRecord.SortableRecord> Entries
	{
		get
		{
			return entries;
		}
	}

	[CLSCompliant(false)]
	public void Put(ShapePropertiesRecord.SortableRecord record)
	{
		int index = 0;
		int count = entries.Count;
		for (; index < count; index++)
		{
			if (entries[index].GetSortKey() == record.GetSortKey())
			{
				entries[index] = record;
				return;
			}
			// Stops at the first larger key. For example, with keys 1, 3, 5, Put with key 4 stops
			// at index 2 and gives 1, 3, 4, 5.
			if ((int)entries[index].GetSortKey() >= (int)record.GetSortKey())
			{
				break;
			}
		}

		if (index >= count)
		{
			entries.Add(record);
		}
		else
		{
			entries.Insert(index, record);
		}
	}

	/// <summary>
	/// Removes only the first entry with the key; an absent key leaves the list unchanged.
	/// </summary>
	public void RemoveByKey(int key)
	{
		int index = 0;
		int count = entries.Count;
		for (; index < count;)
		{
			if ((int)entries[index].GetSortKey() == key)
			{
				entries.RemoveAt(index);
				break;
			}
			index++;
		}
	}
}
