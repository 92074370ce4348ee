/*
 * Builds a fixed 10-byte cell record body holding the row, the column, a format index and a 32-bit
 * string index.
 */
using System;

internal class LabelSstRecord : RecordBase
{
	internal LabelSstRecord(ushort row, ushort column, ushort formatIndex, uint stringIndex)
	{
		this.method_5(253);
		this.method_1(10);
		this.byte_0 = new byte[10];
		Array.Copy(BitConverter.GetBytes(row), 0, this.byte_0, 0, 2);
		// Only the low byte of the column is stored.
		this.byte_0[2] = (byte)column;
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, this.byte_0, 4, 2);
		Array.Copy(BitConverter.GetBytes(stringIndex), 0, this.byte_0, 6, 4);
	}
}
