using System;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Summary description for ObjPayloadSubRecord.
/// </summary>
[CLSCompliant(false)]
internal class ObjPayloadSubRecord : ObjSubRecord, ICloneable
{
	private byte[] m_bytes = null;

	[SpecialName]
	public byte[] GetPayload()
	{
		return m_bytes;
	}

	[CLSCompliant(false)]
	public ObjPayloadSubRecord(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType rec, UInt16 size, byte[] data):base(rec, size, data)
	{
	}

	/// <summary>
	/// The incoming array is cloned so later changes by the caller do not reach this record.
	/// </summary>
	protected override void SetPayload(byte[] data)
	{
		m_bytes = (byte[])data.Clone();
	}

	/// <summary>
	/// Layout is a 2-byte sub-record id, a 2-byte size of the payload, then the payload bytes.
	/// </summary>
	public override void WriteContent(DataProvider provider, int iOffset)
	{
		provider.WriteInt16(iOffset, (Int16)GetId());
		iOffset += 2;
		provider.WriteInt16(iOffset, (Int16)m_bytes.Length);
		iOffset += 2;
		provider.WriteBytes(iOffset, m_bytes, 0, m_bytes.Length);
	}

	public override object CloneRecord()
	{
		ObjPayloadSubRecord clone = (ObjPayloadSubRecord)base.Clone();
		clone.m_bytes = ByteArrayUtil.CloneBytes(m_bytes);
		return clone;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		return 4 + m_bytes.Length;
	}

}
