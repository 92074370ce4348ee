using System;

internal class ConfigurationBlock : BiffRecord3
{
	internal ConfigurationBlock()
	{
		SetRecordType(4154);
		SetDataLength(14);
		buffer = new byte[14];
		buffer[0] = 20;
		buffer[2] = 15;
		buffer[4] = 30;
		buffer[6] = 100;
		buffer[8] = 100;
		buffer[10] = 150;
	}

	/// <summary>
	/// Each writer casts to 16 bits, so out-of-range values are truncated, not rejected.
	/// </summary>
	internal void WriteUShortAt0(int value)
	{
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, buffer, 0, 2);
	}

	internal void WriteShortAt2(int value)
	{
		Array.Copy(BitConverter.GetBytes((short)value), 0, buffer, 2, 2);
	}

	internal void WriteShortAt4(int value)
	{
		Array.Copy(BitConverter.GetBytes((short)value), 0, buffer, 4, 2);
	}

	internal void WriteShortAt6(int value)
	{
		Array.Copy(BitConverter.GetBytes((short)value), 0, buffer, 6, 2);
	}

	internal void WriteUShortAt8(int value)
	{
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, buffer, 8, 2);
	}

	internal void WriteUShortAt10(int value)
	{
		Array.Copy(BitConverter.GetBytes((ushort)value), 0, buffer, 10, 2);
	}

	/// <summary>
	/// Starts from 20 (bits 2 and 4 set). For example, not auto-fit and not right-aligned gives 20
	/// &amp; 251 = 16, then 16 | 1 = 17. Byte 13 is never written and stays 0.
	/// </summary>
	internal void ComposeStatusByte(SheetRenderer2 renderer)
	{
		WriteUShortAt0(renderer.RowHeight());
		WriteShortAt2(renderer.ColumnWidth());
		WriteShortAt4(renderer.Scale());
		WriteShortAt6(renderer.ZoomLevel());
		WriteUShortAt8(renderer.Margin());
		WriteUShortAt10(renderer.DefaultWidth());
		byte b = 20;
		if (!renderer.IsAutoFit())
		{
			// 251 clears only bit 2, the one set in the starting value.
			b &= 251;
		}
		if (!renderer.IsRightAligned())
		{
			b |= 1;
		}
		RecordKind2 kind = renderer.ColorModeValue();
		switch (kind)
		{
			case RecordKind2.Border:
			case RecordKind2.SlantedGreyIan:
			case RecordKind2.DarkTrellis:
			case RecordKind2.LtTrellis:
			case RecordKind2.Gray8:
			case RecordKind2.Gray125:
			case RecordKind2.Gray50:
			case RecordKind2.Tartan:
				b |= 2;
				break;
		}
		if (renderer.IsOutlined())
		{
			b |= 32;
		}
		buffer[12] = b;
	}
}
