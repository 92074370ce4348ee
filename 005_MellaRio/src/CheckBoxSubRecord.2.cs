/// <summary>
/// Holds the state of a check box as one byte. CheckState casts that byte to and from the enum.
/// Parse takes the state from the first byte of the sub-record body. Write emits a fixed 16-byte
/// layout: a 4-byte header followed by the state and constant filler, matching what GetStoreSize
/// reports.
/// </summary>
[System.CLSCompliant(false)]
internal class CheckBoxSubRecord : ObjSubRecordBase
{
	private byte m_checkState;

	public MellaRio.CheckState CheckState
	{
		get
		{
			return (MellaRio.CheckState)m_checkState;
		}
		set
		{
			m_checkState = (byte)value;
		}
	}

	public CheckBoxSubRecord()
		: base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftCbls)
	{
	}

	public CheckBoxSubRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType type, ushort length, byte[] buffer)
		: base(type, length, buffer)
	{
	}

	protected override void Parse(byte[] buffer)
	{
		int key = 4;
		// A null buffer is rejected here. An empty buffer would instead fail on the index read
		// below.
		if (buffer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("^S_16____^_`^_466Iu56\u007fKtLvWC|DHDF~OP[\u007fZ_MBPdG\u007fhSRA{yHJUTTg\u007f\u0081c\u007f`{\u0081\u0007ca\u0005\u0006\u0080b\n\u0002\u0004e\u0005\n\f\u0002h\r\u0083h\u0011\u007f\r\u0087n\u000f\u0092", key));
		}
		m_checkState = buffer[0];
	}

	public override void Write(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
	{
		// The header is two 16-bit fields. The second holds the body length, which is the size
		// from the version call minus these 4 header bytes.
		provider.WriteInt16(offset, (short)fcz());
		offset += 2;
		short length = (short)(__n5feceb66ffc86f38d952786c(MellaRio.ExcelVersion.Version97to2003) - 4);
		provider.WriteInt16(offset, length);
		offset += 2;
		provider.WriteByte(offset, m_checkState);
		offset++;
		// The state is followed by fixed values: 4 + 4 + 1 + 1 + 1 bytes. With the 4-byte header
		// and 1-byte state, this makes the 16 bytes GetStoreSize reports.
		provider.WriteInt32(offset, 0);
		offset += 4;
		provider.WriteInt32(offset, 0);
		offset += 4;
		provider.WriteByte(offset, 0);
		offset++;
		provider.WriteByte(offset, 3);
		offset++;
		provider.WriteByte(offset, 0);
		offset++;
	}

	public override int GetStoreSize(MellaRio.ExcelVersion version)
	{
		return 16;
	}
}
