/*
 * Reads and writes a check-box object sub-record that holds a check-state byte and a tristate
 * flag. ParseRecordData takes the state from byte 0 and the flag from byte 6. WriteRecordData
 * writes a 4-byte header (type and size) and then an 8-byte body with that same layout, which
 * gives the fixed 12 bytes that GetRecordSize reports.
 */
using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
internal partial class CheckBoxSubRecord : ObjSubRecord
{
	public CheckState State
	{
		get
		{
			return (CheckState)m_state;
		}
		set
		{
			m_state = (byte)value;
		}
	}

	public bool IsTristate
	{
		get
		{
			return m_bIsTristate;
		}
		set
		{
			m_bIsTristate = value;
		}
	}

	public CheckBoxSubRecord()
		: base(TObjSubRecordType.ftCblsData)
	{
	}

	public CheckBoxSubRecord(TObjSubRecordType subType, ushort length, byte[] arrData)
		: base(subType, length, arrData)
	{
	}

	protected override void ParseRecordData(byte[] arrData)
	{
		if (arrData == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("3c22042a2a", 14));
		}
		m_state = arrData[0];
		// Any byte value other than 3 counts as tristate, so the 2 and 3 written below read back
		// as true and false. The array must hold at least 7 bytes.
		m_bIsTristate = arrData[6] != 3;
	}

	public override void WriteRecordData(DataProvider provider, int iOffset)
	{
		provider.WriteInt16(iOffset, (short)GetSubRecordType());
		iOffset += 2;
		// The size field leaves out the 4-byte header: 12 - 4 = 8.
		short size = (short)(GetRecordSize(ExcelVersion.Version97to2003) - 4);
		provider.WriteInt16(iOffset, size);
		iOffset += 2;
		provider.WriteByte(iOffset, m_state);
		iOffset++;
		// Body layout: state at body offset 0, zeros at offsets 1 to 5, the flag at 6 and a zero
		// at 7, which matches the offsets ParseRecordData reads.
		provider.WriteInt32(iOffset, 0);
		iOffset += 4;
		provider.WriteByte(iOffset, 0);
		iOffset++;
		byte flag = (byte)(m_bIsTristate ? 2 : 3);
		provider.WriteByte(iOffset, flag);
		iOffset++;
		provider.WriteByte(iOffset, 0);
		iOffset++;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		return 12;
	}
}
