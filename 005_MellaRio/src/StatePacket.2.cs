/*
 * Builds a 6-byte record of type 4121 from a BiffRecord: two 16-bit values followed by a flag
 * byte, with the last byte left zero.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml.Schema;
internal class StatePacket : RecordBase
{
	internal StatePacket(BiffRecord record)
	{
		SetRecordType((short)4121);
		SetRecordLength(6);
		RecordData = new byte[6];
		Array.Copy(System.BitConverter.GetBytes((ushort)record.GetPrimaryValue()), 0, RecordData, 0, 2);
		Array.Copy(System.BitConverter.GetBytes((ushort)record.GetSecondaryValue()), 0, RecordData, 2, 2);
		// Bit 1 starts set and is cleared when the second flag is absent, while bit 0 follows the
		// first flag. Both flags present give 3.
		RecordData[4] = 2;
		if (record.HasFirstFlag())
		{
			RecordData[4] |= 1;
		}
		if (!record.HasSecondFlag())
		{
			RecordData[4] &= 253;
		}
	}
}
