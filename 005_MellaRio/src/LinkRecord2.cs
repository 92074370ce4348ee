using System;

/// <summary>
/// Builds a body from a sort entry and a cell area. Byte 12 takes 1 for descending and 6 for icon
/// sorting. Offsets 14–29 hold the area's start and end rows and columns as 32-bit values, and
/// offsets 30–37 hold the icon set code and icon id. A custom list, used only when sorting on
/// values, follows with its byte count at 38 and a 1 at 42.
/// </summary>
internal class LinkRecord2 : RecordBase
{
	internal LinkRecord2()
	{
		SetCode(2175);
	}

	internal void Write(BlockEntry entry, CellArea2 area)
	{
		int length = 42;
		byte[] listBytes = null;
		if (entry.SortOn() == SortComparison.Values)
		{
			string text = entry.CustomList();
			if (text != null && text != "")
			{
				listBytes = System.Text.Encoding.Unicode.GetBytes(text);
				// The extra byte is the flag at offset 42, so a 4-char list adds 8 + 1 bytes, for
				// a total of 51.
				length += listBytes.Length + 1;
			}
		}
		SetLength((short)length);
		data = new byte[length];
		data[0] = 127;
		data[1] = 8;
		if (entry.Kind() == BlockEntryKind.Descending)
		{
			data[12] |= 1;
		}
		switch (entry.SortOn())
		{
		case SortComparison.Icon:
			data[12] |= 6;
			Array.Copy(BitConverter.GetBytes(ErrorCodeConverter.ToCode(entry.IconSet())), 0, data, 30, 4);
			Array.Copy(BitConverter.GetBytes(entry.IconId()), 0, data, 34, 4);
			break;
		case SortComparison.Values:
			if (listBytes != null)
			{
				Array.Copy(BitConverter.GetBytes(listBytes.Length), 0, data, 38, 4);
				data[42] = 1;
				Array.Copy(listBytes, 0, data, 43, listBytes.Length);
			}
			break;
		}
		Array.Copy(BitConverter.GetBytes(area.StartRow), 0, data, 14, 4);
		Array.Copy(BitConverter.GetBytes(area.EndRow), 0, data, 18, 4);
		Array.Copy(BitConverter.GetBytes(area.StartColumn), 0, data, 22, 4);
		Array.Copy(BitConverter.GetBytes(area.EndColumn), 0, data, 26, 4);
	}
}
