/*
 * Builds a type-28 record holding a row, a column byte, a visibility byte, an object id, a
 * character count, a byte set to 1 and the UTF-16 text.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml.Schema;
internal class TextPacket : RecordBase
{
	internal TextPacket()
	{
		SetRecordType((short)28);
	}

	internal void SetText(ushort row, byte column, ushort objectId, bool visible, string text)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		SetRecordLength((short)(12 + bytes.Length));
		RecordData = new byte[GetRecordLength()];
		Array.Copy(System.BitConverter.GetBytes(row), 0, RecordData, 0, 2);
		RecordData[2] = column;
		if (visible)
		{
			RecordData[4] = 2;
		}
		Array.Copy(System.BitConverter.GetBytes(objectId), 0, RecordData, 6, 2);
		// This stores the character count, not the byte count. The 12-byte overhead gives 11
		// header bytes before the text and one zero byte after it.
		Array.Copy(System.BitConverter.GetBytes((ushort)text.Length), 0, RecordData, 8, 2);
		RecordData[10] = 1;
		Array.Copy(bytes, 0, RecordData, 11, bytes.Length);
	}
}
