/*
 * Builds a payload of a 2-byte entry count followed by one 6-byte record per entry, with the
 * entries ordered by KeyComparer2 before writing.
 */
using System;
using System.Collections;

internal  partial class PageTableWriter : PacketBase
{
	internal  PageTableWriter(BlockKind3 A_0)
	{
		fyz((short)26);
		fyq = A_0;
	}

	internal void WritePageTable(AltEntryList A_0)
	{
		int num = A_0.Count;
		fyv((short)(2 + 6 * num));
		fyr = new byte[fyu()];
		Array.Copy(BitConverter.GetBytes(num), 0, fyr, 0, 2);
		SortedList sortedList = new SortedList(new KeyComparer2());
		int num2 = 0;
		for (num2 = 0; num2 < num; num2++)
		{
			ColumnSpec column = A_0.amfn(num2);
			// SortedList.Add throws ArgumentException when the comparer finds two entries equal.
			sortedList.Add(column, column);
		}
		num2 = 0;
		foreach (ColumnSpec item in sortedList.Values)
		{
			// Entry i fills bytes 2+6i through 7+6i, so two entries make a 14-byte payload.
			Array.Copy(BitConverter.GetBytes((ushort)item.amfv()), 0, fyr, 6 * num2 + 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)item.amft()), 0, fyr, 6 * num2 + 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)item.amfu()), 0, fyr, 6 * num2 + 6, 2);
			num2++;
		}
	}
}
