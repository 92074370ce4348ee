using System;

/// <summary>
/// Builds a 20-byte header plus the style name as UTF-16. Byte 12 has bit 1 for pivot and bit 2 for
/// table, offset 14 holds the element count, and offset 18 holds the name's char count.
/// </summary>
internal class StringTableRecord : RecordBase
{
	internal StringTableRecord(PivotTableStyle style)
	{
		SetCode(2191);
		SetLength(20);
		if (style.Name() != null)
		{
			SetLength((short)(GetLength() + (short)(style.Name().Length * 2)));
		}
		data = new byte[GetLength()];
		data[0] = 143;
		data[1] = 8;
		byte flags = 0;
		if (style.IsPivot())
		{
			flags |= 2;
		}
		if (style.IsTable())
		{
			flags |= 4;
		}
		data[12] = flags;
		Array.Copy(BitConverter.GetBytes(style.Elements().Count), 0, data, 14, 4);
		int offset = 20;
		if (style.Name() != null)
		{
			Array.Copy(BitConverter.GetBytes(style.Name().Length), 0, data, 18, 2);
			byte[] bytes = System.Text.Encoding.Unicode.GetBytes(style.Name());
			Array.Copy(bytes, 0, data, offset, bytes.Length);
		}
	}
}
