/*
 * Builds a record of type 2048 holding a cell range and a UTF-16 name. The payload is a 10-byte
 * range header, then the name bytes, then two zero bytes.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
internal class NamedRecordPacket : RecordBase
{
	internal NamedRecordPacket()
	{
		SetRecordType((short)2048);
	}

	internal void SetName(CellRange4 range, string text)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(text);
		SetRecordLength((short)(bytes.Length + 12));
		RecordData = new byte[GetRecordLength()];
		RecordData[1] = 8;
		Array.Copy(System.BitConverter.GetBytes((ushort)range.FirstColumn), 0, RecordData, 2, 2);
		Array.Copy(System.BitConverter.GetBytes((ushort)range.LastColumn), 0, RecordData, 4, 2);
		// Each row is cut to its low byte, and the byte after each row stays zero.
		RecordData[6] = (byte)range.FirstRow;
		RecordData[8] = (byte)range.LastRow;
		Array.Copy(bytes, 0, RecordData, 10, bytes.Length);
	}
}
