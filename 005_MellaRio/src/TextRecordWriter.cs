/*
 * Builds a kind 0x9c payload from a PackageWriter2. It has an 8-byte header, with a mode byte at 0
 * and SheetIndex at 4, followed by two length-prefixed strings: a name made from a fixed prefix
 * plus the sheet index, and the workbook's loo() string.
 */
using System;
using System.Text;

internal class TextRecordWriter : SerializableRecord
{
	internal TextRecordWriter()
	{
		Kind = 0x9c;
	}

	internal void WriteText(PackageWriter2 writer)
	{
		int size = 8;
		string name = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), writer.SheetIndex);
		size += 4 + name.Length * 2;
		size += 4 + writer.Workbook.loo().Length * 2;
		Payload = new byte[size];
		// Byte 0 stays 0 when lqk() is true. Otherwise it is 1, or 2 if lql() is also true.
		if (!writer.Workbook.lqk())
		{
			Payload[0] = 1;
			if (writer.Workbook.lql())
			{
				Payload[0] = 2;
			}
		}
		Array.Copy(BitConverter.GetBytes(writer.SheetIndex), 0, Payload, 4, 4);
		int offset = 8;
		BinarySerializer.WriteString(Payload, ref offset, name);
		BinarySerializer.WriteString(Payload, ref offset, writer.Workbook.loo());
	}
}
