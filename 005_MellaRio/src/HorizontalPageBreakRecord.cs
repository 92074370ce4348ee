/*
 * Serializes a list of entries into a record body: a two-byte count, then six bytes per entry,
 * written in the order ItemComparer sorts them.
 */
using System;
using System.Collections;

internal class HorizontalPageBreakRecord : RecordBase
{
	internal HorizontalPageBreakRecord(AccessMode2 mode)
	{
		this.method_5(27);
		this.enum560_0 = mode;
	}

	internal void WriteSortedEntries(EntrySet entries)
	{
		int count = entries.Count;
		this.method_1((short)(2 + 6 * count));
		this.byte_0 = new byte[(int)this.method_0()];
		Array.Copy(BitConverter.GetBytes(count), 0, this.byte_0, 0, 2);
		// Each entry is its own key, so two entries that ItemComparer ranks equal make
		// SortedList.Add throw.
		SortedList sortedList = new SortedList(new ItemComparer());
		for (int i = 0; i < count; i++)
		{
			Hyperlink2 value = entries.method_0(i);
			sortedList.Add(value, value);
		}
		int index = 0;
		foreach (object obj in sortedList.Values)
		{
			Hyperlink2 entry = (Hyperlink2)obj;
			// Entry i fills bytes 6i+2 through 6i+7; the third entry, for example, starts at byte
			// 14.
			Array.Copy(BitConverter.GetBytes((ushort)entry.method_4()), 0, this.byte_0, 6 * index + 2, 2);
			Array.Copy(BitConverter.GetBytes(entry.method_0()), 0, this.byte_0, 6 * index + 4, 2);
			Array.Copy(BitConverter.GetBytes(entry.method_1()), 0, this.byte_0, 6 * index + 6, 2);
			index++;
		}
	}
}
