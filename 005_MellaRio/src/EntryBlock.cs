/*
 * Serializes column-break entries into a type-26 record. The record holds a 2-byte count, then one
 * 6-byte slot per entry with column, start row and end row, written in SortEntryComparer order.
 */
#region Using Directives

using System;
using System.Collections;

#endregion

internal class EntryBlock : RecordBase
{
	#region Constructors

	internal EntryBlock(AccessMode2 mode)
	{
		SetRecordType(26);
		accessMode = mode;
	}

	#endregion

	#region Methods

	internal void WriteEntries(EntryCollection2 entries)
	{
		int count = entries.Count;
		SetLength((short)(2 + 6 * count));
		data = new byte[GetLength()];
		Array.Copy(BitConverter.GetBytes(count), 0, data, 0, 2);
		SortedList sortedList = new SortedList(new SortEntryComparer());
		int i = 0;
		for (i = 0; i < count; i++)
		{
			ColumnBreak entry = entries.GetEntry(i);
			// SortedList.Add throws when the comparer rates two entries equal, so duplicate breaks
			// fail here.
			sortedList.Add(entry, entry);
		}
		i = 0;
		foreach (ColumnBreak entry in sortedList.Values)
		{
			Array.Copy(BitConverter.GetBytes((ushort)entry.Column()), 0, data, 6 * i + 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)entry.StartRow()), 0, data, 6 * i + 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)entry.EndRow()), 0, data, 6 * i + 6, 2);
			i++;
		}
	}

	#endregion
}
