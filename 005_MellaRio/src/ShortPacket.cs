/*
 * A record of type 22 with a fixed 2-byte payload that SetCode fills in BitConverter byte order.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml.Schema;
internal class ShortPacket : RecordBase
{
	internal ShortPacket()
	{
		SetRecordType((short)22);
		SetRecordLength(2);
		RecordData = new byte[2];
	}

	internal void SetCode(ushort code)
	{
		Array.Copy(System.BitConverter.GetBytes(code), 0, RecordData, 0, 2);
	}
}
