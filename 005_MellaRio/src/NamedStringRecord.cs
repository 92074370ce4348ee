/*
 * Builds a record whose data is a 16-bit id followed by a string.
 */
using System;

internal class NamedStringRecord : BiffRecordBase
{
	internal NamedStringRecord()
	{
		this.RecordType = 44;
	}

	internal void WriteString(int id, string text)
	{
		// Two id bytes plus room for the string, so five characters give 16 bytes.
		int length = 6 + 2 * text.Length;
		this.Data = new byte[length];
		Array.Copy(BitConverter.GetBytes((ushort)id), 0, this.Data, 0, 2);
		int offset = 2;
		BinaryHelper2.WriteUnicodeString(this.Data, ref offset, text);
	}
}
