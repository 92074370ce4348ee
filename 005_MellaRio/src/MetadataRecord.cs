/*
 * Builds a fixed 38-byte record body for a cell range and its sort options: flag bits go in byte
 * 12, then the range bounds and the condition count follow as 4-byte integers.
 */
using System;
internal class MetadataRecord : PacketBase
{
	internal MetadataRecord()
	{
		SetRecordType(2197);
	}

	internal void WriteAnchor(CellFormatting format, CellRange4 range)
	{
		byte sortOn = 0;
		SetSize(38);
		// The array is freshly allocated, so every byte not set below stays zero.
		Data = new byte[GetSize()];
		Data[0] = 149;
		Data[1] = 8;
		if (format.SortLeftToRight())
		{
			Data[12] |= 1;
		}
		if (format.IsCaseSensitive())
		{
			Data[12] |= 2;
		}
		if (format.AlternateMethod != null && format.AlternateMethod != "")
		{
			Data[12] |= 4;
		}
		if (format.GetSortOn() is RangeEditor)
		{
			sortOn = 2;
		}
		// sortOn is either 0 or 2, so shifting it left by 3 sets bit value 16 only when the
		// sort-on object is a RangeEditor.
		Data[12] |= (byte)(sortOn << 3);
		Array.Copy(BitConverter.GetBytes(range.FirstRow), 0, Data, 14, 4);
		Array.Copy(BitConverter.GetBytes(range.LastRow), 0, Data, 18, 4);
		Array.Copy(BitConverter.GetBytes(range.FirstColumn), 0, Data, 22, 4);
		Array.Copy(BitConverter.GetBytes(range.LastColumn), 0, Data, 26, 4);
		Array.Copy(BitConverter.GetBytes(format.GetConditions().Count), 0, Data, 30, 4);
	}
}
