/*
 * Stores ushort entries and writes them with a group count of Entries.Count / 3. Below 4107
 * entries they go out in one block; otherwise 4104 entries go first and the rest follow in blocks
 * tagged 60 of at most 4110 each.
 */
using System;
using System.Collections;

internal class EntryList : PacketBase
{
	internal ArrayList Entries;

	internal EntryList(SheetContext2 A_0)
	{
		eoj = A_0;
		eos((short)23);
		eoo(2);
		Entries = new ArrayList();
	}

	internal override void WriteTo(PacketWriter A_0)
	{
		eoo((short)(2 + Entries.Count * 2));
		if (Entries.Count < 4107)
		{
			A_0.zif(eor());
			A_0.zif(eon());
			A_0.zif((ushort)(Entries.Count / 3));
			for (int index = 0; index < Entries.Count; index++)
			{
				A_0.zif((ushort)Entries[index]);
			}
			return;
		}
		A_0.zif(eor());
		A_0.zif((short)8210);
		A_0.zif((ushort)(Entries.Count / 3));
		for (int index = 0; index < 4104; index++)
		{
			A_0.zif((ushort)Entries[index]);
		}
		int offset = 4104;
		int remaining = Entries.Count - offset;
		// For example, 10000 entries give 4104 first, then 4110 (length 8220), then 1786 (length
		// 3572).
		while (true)
		{
			A_0.zie(60);
			if (remaining <= 4110)
			{
				A_0.zif((short)(remaining * 2));
				for (int index = 0; index < remaining; index++)
				{
					A_0.zif((ushort)Entries[offset + index]);
				}
				return;
			}
			A_0.zif((short)8220);
			for (int index = 0; index < 4110; index++)
			{
				A_0.zif((ushort)Entries[offset + index]);
			}
			offset += 4110;
			remaining = Entries.Count - offset;
		}
	}
}
