/*
 * Fills a record from a RangeSource: an 8-byte header with the area's rows, its columns and its
 * cell count, followed by the source's data bytes.
 */
using System;
using System.Text;

internal class DimensionRecord : RecordBase
{
	internal DimensionRecord()
	{
		method_5(1212);
	}

	internal void Populate(RangeSource source)
	{
		byte[] data = source.method_7();
		method_1((short)(data.Length + 8));
		byte_0 = new byte[method_0()];
		CellArea2 area = source.method_1();
		Array.Copy(BitConverter.GetBytes((ushort)area.StartRow), 0, byte_0, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)area.EndRow), 0, byte_0, 2, 2);
		byte_0[4] = (byte)area.StartColumn;
		byte_0[5] = (byte)area.EndColumn;
		// The cell count takes one byte; for example, 3 rows by 4 columns store 12.
		byte_0[7] = (byte)((area.EndRow - area.StartRow + 1) * (area.EndColumn - area.StartColumn + 1));
		Array.Copy(data, 0, byte_0, 8, data.Length);
	}
}
