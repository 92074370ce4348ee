/*
 * Packs row, column and format index as 16-bit values at offsets 0, 2 and 4, and the double in
 * bytes 6-13, filling the 14 bytes the constructor declares.
 */
using System;

internal partial class PositionPacket : RecordBase
{
	internal PositionPacket()
	{
		base.method_5(515);
		base.method_1(14);
	}

	internal void BuildPositionPacket(ushort row, ushort column, ushort formatIndex, double value)
	{
		this.byte_0 = new byte[14];
		Array.Copy(BitConverter.GetBytes(row), this.byte_0, 2);
		Array.Copy(BitConverter.GetBytes(column), 0, this.byte_0, 2, 2);
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, this.byte_0, 4, 2);
		Array.Copy(BitConverter.GetBytes(value), 0, this.byte_0, 6, 8);
	}
}
