/*
 * Builds a 6-byte packet from a cell. Table kinds get fixed bytes; other cells get akvz, an
 * orientation code and flag bits.
 */
using System;

internal class HeaderPacket2 : PacketBase
{
	internal HeaderPacket2(BlockKind3 kind, CellData cell)
	{
		fyz((short)4123);
		fyq = kind;
		fyv(6);
		fyr = new byte[6];
		if (ShapeCollection2.IsTableKind(cell.akux()))
		{
			fyr[0] = 100;
			fyr[2] = 1;
			return;
		}
		Array.Copy(BitConverter.GetBytes((ushort)cell.akvz()), 0, fyr, 0, 2);
		switch (cell.akwa())
		{
		case OrientationKind.Col:
			fyr[2] = 2;
			break;
		case OrientationKind.Row:
			fyr[2] = 1;
			break;
		}
		// Bit 1 is always set; bits 2 and 4 are added from akvs and akwb.
		fyr[4] = 1;
		if (cell.akvs())
		{
			fyr[4] |= 2;
		}
		if (!cell.akwb())
		{
			return;
		}
		fyr[4] |= 4;
	}
}
