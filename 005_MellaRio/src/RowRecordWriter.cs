/*
 * Fills the inherited hjb buffer with a 21-byte row header or a 25-byte cell record, replacing the
 * buffer on each call; integers are written in the machine's byte order.
 */
using System;

internal class RowRecordWriter : MessageBase
{
	internal RowRecordWriter()
	{
		hjc = 0;
	}

	internal void WriteRowHeader(int rowIndex, int height, int lastValue, int styleValue)
	{
		hjb = new byte[21];
		Array.Copy(BitConverter.GetBytes(rowIndex), 0, hjb, 0, 4);
		Array.Copy(BitConverter.GetBytes(15), 0, hjb, 4, 4);
		Array.Copy(BitConverter.GetBytes(height), 0, hjb, 8, 2);
		Array.Copy(BitConverter.GetBytes(lastValue), 0, hjb, 13, 4);
		Array.Copy(BitConverter.GetBytes(styleValue), 0, hjb, 4, 4);
	}

	internal void WriteCellRecord(Cell3 cell, int firstValue, int secondValue, System.Collections.Hashtable styleIndexes)
	{
		hjb = new byte[25];
		Array.Copy(BitConverter.GetBytes(cell.aikx), 0, hjb, 0, 4);
		// A missing key returns null, and the unboxing cast then throws.
		int value = (int)styleIndexes[cell.ailo()];
		Array.Copy(BitConverter.GetBytes(value), 0, hjb, 4, 4);
		Array.Copy(BitConverter.GetBytes(cell.ailf()), 0, hjb, 8, 2);
		// Byte 11 packs ailv() into the low bits plus flags 0x08, 0x10, 0x20 (set when ailx() is
		// false) and 0x40; for example, ailv() of 2 with ailq() true gives 0x0A.
		byte b = 0;
		if (cell.ailv() > 0)
		{
			b |= cell.ailv();
		}
		if (cell.ailq())
		{
			b |= 8;
		}
		if (cell.ails())
		{
			b |= 0x10;
		}
		if (!cell.ailx())
		{
			b |= 0x20;
		}
		if (cell.ailn())
		{
			b |= 0x40;
		}
		hjb[11] = b;
		Array.Copy(BitConverter.GetBytes(1), 0, hjb, 13, 4);
		Array.Copy(BitConverter.GetBytes(firstValue), 0, hjb, 17, 4);
		Array.Copy(BitConverter.GetBytes(secondValue), 0, hjb, 21, 4);
	}
}
