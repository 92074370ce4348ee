/*
 * Builds a 14-byte record whose buffer exists only after WriteValue, which puts row, column and
 * format index at offsets 0, 2, 4 and the double at 6.
 */
using System;

internal class ValueRecord3 : PacketBase
{
	internal ValueRecord3()
	{
		SetType((short)515);
		SetLength(14);
	}

	internal void WriteValue(ushort row, ushort column, ushort formatIndex, double value)
	{
		Data = new byte[14];
		Array.Copy(BitConverter.GetBytes(row), Data, 2);
		Array.Copy(BitConverter.GetBytes(column), 0, Data, 2, 2);
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, Data, 4, 2);
		Array.Copy(BitConverter.GetBytes(value), 0, Data, 6, 8);
	}
}
