/*
 * Packs a table into a sixteen-byte payload: range fields fill offsets 0–5, table.ᜄ() fills offset
 * 6, and 16-bit values follow from offset 8.
 */
using System;

internal class TablePacket : PacketBase
{
	internal TablePacket(sprὼ table)
	{
		base.ᜁ(566);
		epv = new byte[16];
		base.ᜂ(16);
		apx range = table.hxj;
		Array.Copy(BitConverter.GetBytes((ushort)range.nwh), 0, epv, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)range.ᜁ), 0, epv, 2, 2);
		epv[4] = (byte)range.ᜂ;
		epv[5] = (byte)range.ᜃ;
		epv[6] = table.ᜄ();
		// ᜂ() is checked first and writes all four values to offsets 8–15. Otherwise ᜃ() writes
		// only hxk and hxl, and failing both, hxm and hxn take offsets 8 and 10. Offset 7 stays
		// zero.
		if (table.ᜂ())
		{
			Array.Copy(BitConverter.GetBytes((ushort)table.hxk), 0, epv, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.hxl), 0, epv, 10, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.hxm), 0, epv, 12, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.hxn), 0, epv, 14, 2);
			return;
		}
		if (table.ᜃ())
		{
			Array.Copy(BitConverter.GetBytes((ushort)table.hxk), 0, epv, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)table.hxl), 0, epv, 10, 2);
			return;
		}
		Array.Copy(BitConverter.GetBytes((ushort)table.hxm), 0, epv, 8, 2);
		Array.Copy(BitConverter.GetBytes((ushort)table.hxn), 0, epv, 10, 2);
	}
}
