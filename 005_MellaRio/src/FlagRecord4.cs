/*
 * Writes a record whose type depends on the header flag. Its payload holds the total character
 * count, a byte of 1, then up to three UTF-16 strings, each given the fixed prefix if it lacks it.
 * Without data, WriteTo emits only the type and a zero length.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class FlagRecord4 : PacketBase
{
internal FlagRecord4(bool isHeader)
{
	if (isHeader)
	{
		SetRecordType(20);
	}
	else
	{
		SetRecordType(21);
	}
}
internal void WriteStrings(string[] parts)
{
	byte[][] partBytes = new byte[3][];
	SetDataLength(3);
	int totalLength = 0;
	if (parts == null)
	{
		return;
	}
	for (int i = 0; i < 3; i++)
	{
		string part = parts[i];
		if (part == null || part == "")
		{
			continue;
		}
		// Parts that already start with the prefix are left as they are, so it is never doubled.
		if (!part.StartsWith(RecordTableEnumerator.b("", 14)))
		{
			part = RecordTableEnumerator.b("", 14) + part;
		}
		partBytes[i] = Encoding.Unicode.GetBytes(part);
		// Length starts at 3 (two-byte count plus one byte) and grows by each part's UTF-16 byte
		// size.
		SetDataLength((short)(GetDataLength() + (short)partBytes[i].Length));
		// The count is in characters, prefix included, not in bytes.
		totalLength += part.Length;
	}
	Data = new byte[(int)GetDataLength()];
	Array.Copy(BitConverter.GetBytes((short)totalLength), 0, Data, 0, 2);
	Data[2] = 1;
	int offset = 3;
	for (int i = 0; i < 3; i++)
	{
		if (partBytes[i] != null)
		{
			Array.Copy(partBytes[i], 0, Data, offset, partBytes[i].Length);
			offset += partBytes[i].Length;
		}
	}
}
internal override void WriteTo(ByteSink sink)
{
	// Reached when WriteStrings was never called or got null parts.
	if (Data == null)
	{
		sink.WriteRecordType(GetRecordType());
		sink.WriteRecordLength(0);
		return;
	}
	base.WriteTo(sink);
}
}
