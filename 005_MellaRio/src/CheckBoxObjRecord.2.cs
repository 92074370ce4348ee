/*
 * Reads and writes a checkbox object sub-record that carries a state byte at payload offset 0 and
 * a checked flag at payload offset 6. Paired getter and setter methods expose both values.
 * ReadData fills them from a raw payload, and WriteData writes a 4-byte header (type, then size)
 * followed by an 8-byte payload.
 */
using System;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal partial class CheckBoxObjRecord : ObjSubRecord
{
	[SpecialName]
	public MellaRio.CheckState CheckState()
	{
		return (MellaRio.CheckState)ahtk;
	}

	[SpecialName]
	public void CheckState(MellaRio.CheckState value)
	{
		ahtk = (byte)value;
	}

	[SpecialName]
	public bool IsChecked()
	{
		return ahtl;
	}

	[SpecialName]
	public void IsChecked(bool value)
	{
		ahtl = value;
	}

	public CheckBoxObjRecord()
		: base(TObjSubRecordType.ftCblsData)
	{
	}

	public CheckBoxObjRecord(TObjSubRecordType type, ushort length, byte[] buffer)
		: base(type, length, buffer)
	{
	}

	protected override void ReadData(byte[] buffer)
	{
		int messageIndex = 17;
		if (buffer == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", messageIndex));
		}
		ahtk = buffer[0];
		// Any byte other than 3 counts as checked, so a flag read as true is written back as 2 by
		// WriteData.
		ahtl = ((buffer[6] != 3) ? true : false);
	}

	public override void WriteData(DataProvider provider, int offset)
	{
		// GetSize always returns 12, so the length field is 12 - 4 = 8, matching the payload bytes
		// below: 1 + 4 + 1 + 1 + 1.
		short dataSize = (short)(GetSize(ExcelVersion.Version97to2003) - 4);
		provider.WriteInt16(offset, (short)hiu());
		offset += 2;
		provider.WriteInt16(offset, dataSize);
		offset += 2;
		provider.WriteByte(offset, ahtk);
		offset++;
		provider.WriteInt32(offset, 0);
		offset += 4;
		provider.WriteByte(offset, (byte)0);
		offset++;
		provider.WriteByte(offset, (byte)(ahtl ? 2 : 3));
		offset++;
		provider.WriteByte(offset, (byte)0);
		offset++;
	}

	public override int GetSize(ExcelVersion version)
	{
		return 12;
	}
}
