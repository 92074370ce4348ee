/*
 * Writes the Entries list as 16-bit values into a ByteSink, splitting long lists into a first
 * record with up to 4104 values, then records each prefixed by byte 60 and holding up to 4110
 * values.
 */
using System.Collections;
internal class HyperlinkBlock : PacketBase
{
	internal ArrayList Entries;

	internal HyperlinkBlock(BlockKind3 A_0)
	{
		fyq = A_0;
		fyz(23);
		fyv(2);
		Entries = new ArrayList();
	}

	internal override void __n5feceb66ffc86f38d952786c(ByteSink A_0)
	{
		fyv((short)(2 + Entries.Count * 2));
		if (Entries.Count < 4107)
		{
			A_0.abrc(fyy());
			A_0.abrc(fyu());
			A_0.abrc((ushort)(Entries.Count / 3));
			for (int num = 0; num < Entries.Count; num++)
			{
				A_0.abrc((ushort)Entries[num]);
			}
			return;
		}
		A_0.abrc(fyy());
		// 8210 equals 2 + 4104 * 2, which covers the count field plus the first record's 4104
		// values.
		A_0.abrc((short)8210);
		A_0.abrc((ushort)(Entries.Count / 3));
		for (int num2 = 0; num2 < 4104; num2++)
		{
			A_0.abrc((ushort)Entries[num2]);
		}
		int num3 = 4104;
		int num4 = Entries.Count - num3;
		while (true)
		{
			A_0.abrb(60);
			// For example, 5000 entries leave 896 after the first record, so a single final record
			// with length 1792 is written.
			if (num4 <= 4110)
			{
				A_0.abrc((short)(num4 * 2));
				for (int num5 = 0; num5 < num4; num5++)
				{
					A_0.abrc((ushort)Entries[num3 + num5]);
				}
				return;
			}
			A_0.abrc((short)8220);
			for (int num6 = 0; num6 < 4110; num6++)
			{
				A_0.abrc((ushort)Entries[num3 + num6]);
			}
			num3 += 4110;
			num4 = Entries.Count - num3;
		}
	}
}
