/*
 * Builds a 4-byte record body with an entry index in bytes 0 and 1 and a flag in byte 2, which is
 * 1 when deleted and 2 otherwise.
 */
using System;

internal class LegendExceptionRecord : RecordBase
{
	internal LegendExceptionRecord(bool deleted, int entryIndex)
	{
		this.method_5(4163);
		this.method_1(4);
		this.byte_0 = new byte[4];
		if (deleted)
		{
			this.byte_0[2] |= 1;
		}
		else
		{
			this.byte_0[2] = 2;
		}
		Array.Copy(BitConverter.GetBytes((ushort)entryIndex), 0, this.byte_0, 0, 2);
	}
}
