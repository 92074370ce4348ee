/*
 * Fills a 14-byte record body: the constructor puts default values in six two-byte slots, and
 * BuildStatusFlags overwrites those slots from a SheetContext2 and writes a computed flag byte.
 * Slot bytes follow BitConverter's machine byte order.
 */
using System;

internal class StatsPacket : RecordBase
{
	internal StatsPacket()
	{
		fxp(4154);
		fxl(14);
		// Layout is six two-byte slots at offsets 0 to 10, a flag byte at 12, and byte 13 left
		// zero.
		fxh = new byte[14];
		fxh[0] = 20;
		fxh[2] = 15;
		fxh[4] = 30;
		fxh[6] = 100;
		fxh[8] = 100;
		fxh[10] = 150;
	}

	internal void WriteUShortSlot0(int value)
	{
		// The cast keeps only the low 16 bits, so 70000 is stored as 4464.
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, fxh, 0, 2);
	}

	internal void WriteShortSlot2(int value)
	{
		Array.Copy(BitConverter.GetBytes((short)value), 0, fxh, 2, 2);
	}

	internal void WriteShortSlot4(int value)
	{
		Array.Copy(BitConverter.GetBytes((short)value), 0, fxh, 4, 2);
	}

	internal void WriteShortSlot6(int value)
	{
		Array.Copy(BitConverter.GetBytes((short)value), 0, fxh, 6, 2);
	}

	internal void WriteUShortSlot8(int value)
	{
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, fxh, 8, 2);
	}

	internal void WriteUShortSlot10(int value)
	{
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, fxh, 10, 2);
	}

	internal void BuildStatusFlags(SheetContext2 context)
	{
		WriteUShortSlot0(context.rqa());
		WriteShortSlot2(context.rqc());
		WriteShortSlot4((int)context.rqf());
		WriteShortSlot6(context.rqe());
		WriteUShortSlot8(context.rqh());
		WriteUShortSlot10(context.rpk());
		// 20 sets bit values 16 and 4; for example, if rqd and rph are both false, flags become 20
		// & 251 = 16, then 16 | 1 = 17.
		byte flags = 20;
		if (!context.rqd())
		{
			flags &= 251;
		}
		if (!context.rph())
		{
			flags |= 1;
		}
		TokenKind2 kind = context.rom();
		// Only these eight kinds set bit value 2.
		if (kind == (TokenKind2)9 || kind == (TokenKind2)18 || kind == (TokenKind2)21 || kind == (TokenKind2)24
			|| kind == (TokenKind2)28 || kind == (TokenKind2)31 || kind == (TokenKind2)50 || kind == (TokenKind2)53)
		{
			flags |= 2;
		}
		if (context.rpz())
		{
			flags |= 32;
		}
		fxh[12] = flags;
	}
}
