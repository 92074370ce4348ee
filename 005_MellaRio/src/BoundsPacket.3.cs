/*
 * Builds a message with code 396 whose 20-byte payload carries three 4-byte values taken from
 * either a cell entry or view bounds, plus a marker byte.
 */
using System;
using MellaRio;

internal class BoundsPacket : MessageBase
{
	internal BoundsPacket()
		: base()
	{
		base.hjc = 396;
	}

	internal void Encode(CellEntry A_0)
	{
		base.hjb = new byte[20];
		Array.Copy(BitConverter.GetBytes(A_0.yum()), 0, base.hjb, 0, 4);
		Array.Copy(BitConverter.GetBytes(A_0.yuk()), 0, base.hjb, 4, 4);
		Array.Copy(BitConverter.GetBytes(A_0.yul()), 0, base.hjb, 8, 4);
		// Only byte 12 is set, to 1; bytes 13–19 stay zero.
		base.hjb[12] = 1;
	}

	internal void Encode(ViewBounds A_0)
	{
		base.hjb = new byte[20];
		Array.Copy(BitConverter.GetBytes(A_0.akmv()), 0, base.hjb, 0, 4);
		Array.Copy(BitConverter.GetBytes(A_0.akmt()), 0, base.hjb, 4, 4);
		Array.Copy(BitConverter.GetBytes(A_0.akmu()), 0, base.hjb, 8, 4);
		base.hjb[12] = 1;
	}
}
