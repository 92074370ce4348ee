/*
 * Writes the list of 16-bit entries as one record, or splits it into a first record plus pieces
 * that each start with 60 and their byte length.
 */
using System.Collections;

internal class EntryListSerializer : BaseRecord
{
	internal ArrayList Entries = new ArrayList();

	internal EntryListSerializer(BiffStream stream)
	{
		fye = stream;
		fyn(23);
		fyj(2);
	}

	internal override void __n5feceb66ffc86f38d952786c(PacketWriter writer)
	{
		// The length is 2 bytes for the count word plus 2 per entry, so an empty list gives 2.
		fyj((short)(2 + Entries.Count * 2));
		if (Entries.Count < 4107)
		{
			writer.aawh(fym());
			writer.aawh(fyi());
			writer.aawh((ushort)(Entries.Count / 3));
			for (int i = 0; i < Entries.Count; i++)
			{
				writer.aawh((ushort)Entries[i]);
			}
			return;
		}
		writer.aawh(fym());
		writer.aawh((short)8210);
		writer.aawh((ushort)(Entries.Count / 3));
		// For example, with 5000 entries, 4104 go here and 896 remain; 896 is not above 4110, so a
		// single final piece of 1792 bytes follows.
		for (int j = 0; j < 4104; j++)
		{
			writer.aawh((ushort)Entries[j]);
		}
		int num = 4104;
		int num2 = Entries.Count - num;
		writer.aawg(60);
		while (num2 > 4110)
		{
			writer.aawh((short)8220);
			for (int k = 0; k < 4110; k++)
			{
				writer.aawh((ushort)Entries[num + k]);
			}
			num += 4110;
			num2 = Entries.Count - num;
			writer.aawg(60);
		}
		writer.aawh((short)(num2 * 2));
		for (int l = 0; l < num2; l++)
		{
			writer.aawh((ushort)Entries[num + l]);
		}
	}
}
