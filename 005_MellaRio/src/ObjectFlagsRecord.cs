using System;

/// <summary>
/// Builds a 38-byte body for a sort operation. Byte 12 packs bit 0 for by-columns, bit 1 for ignore
/// case, bit 2 when a title is set, and a source kind from bit 3. The area's bounds follow at
/// offset 14 and the level count at offset 30.
/// </summary>
internal class ObjectFlagsRecord : RecordBase
{
	internal ObjectFlagsRecord()
	{
		SetCode(2197);
	}

	internal void Write(SortOperation operation, CellArea2 area)
	{
		SetLength(38);
		data = new byte[GetLength()];
		data[0] = 149;
		data[1] = 8;
		if (operation.ByColumns())
		{
			data[12] |= 1;
		}
		if (operation.IgnoreCase())
		{
			data[12] |= 2;
		}
		if (operation.title != null && operation.title != "")
		{
			data[12] |= 4;
		}
		byte sourceKind = 0;
		if (operation.Source() is AutoFilter2)
		{
			sourceKind = 2;
		}
		// For an AutoFilter2 source, 2 << 3 sets 16; any other source adds nothing.
		data[12] |= (byte)(sourceKind << 3);
		Array.Copy(BitConverter.GetBytes(area.StartRow), 0, data, 14, 4);
		Array.Copy(BitConverter.GetBytes(area.EndRow), 0, data, 18, 4);
		Array.Copy(BitConverter.GetBytes(area.StartColumn), 0, data, 22, 4);
		Array.Copy(BitConverter.GetBytes(area.EndColumn), 0, data, 26, 4);
		Array.Copy(BitConverter.GetBytes(operation.Levels().Count), 0, data, 30, 4);
	}
}
