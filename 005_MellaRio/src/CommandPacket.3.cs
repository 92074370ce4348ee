/*
 * Packs row, the low byte of column, formatIndex and stringIndex into a 10-byte buffer at offsets
 * 0, 2, 4 and 6, leaving byte 3 zero.
 */
using System;

internal class CommandPacket : BaseRecord
{
	internal CommandPacket(ushort row, ushort column, ushort formatIndex, uint stringIndex)
	{
		fyn(253);
		fyj(10);
		fyf = new byte[10];
		Array.Copy(BitConverter.GetBytes(row), 0, fyf, 0, 2);
		fyf[2] = (byte)column;
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, fyf, 4, 2);
		Array.Copy(BitConverter.GetBytes(stringIndex), 0, fyf, 6, 4);
	}
}
