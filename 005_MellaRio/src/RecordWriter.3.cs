/*
 * Builds an 18-byte payload with byte 0 set to 4 and bytes 10–13 preset to 0xFF, which
 * WriteRecords then overwrites with a value from the list.
 */
using System;

internal class RecordWriter : PacketBase
{
	internal RecordWriter()
	{
		foq(434);
		fom(18);
		foi = new byte[18];
		foi[0] = 4;
		for (int i = 10; i < 14; i++)
		{
			foi[i] = byte.MaxValue;
		}
	}

	internal bool WriteRecords(RecordList3 records)
	{
		int count = 0;
		for (int i = 0; i < records.Count; i++)
		{
			RecordItem item = records.azdm(i);
			if (item.jlf())
			{
				continue;
			}
			for (int j = 0; j < item.jlz().Count; j++)
			{
				object obj = item.jlz()[j];
				if (!(obj is CellRange3))
				{
					continue;
				}
				// Counts each qualifying item once, however many CellRange3 entries it holds.
				count++;
				break;
			}
		}
		Array.Copy(BitConverter.GetBytes(records.azdm()), 0, foi, 10, 4);
		if (count != 0)
		{
			Array.Copy(BitConverter.GetBytes(count), 0, foi, 14, 4);
			return true;
		}
		return false;
	}
}
