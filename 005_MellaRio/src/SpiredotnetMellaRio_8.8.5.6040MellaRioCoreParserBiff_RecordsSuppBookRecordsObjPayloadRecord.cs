/*
 * Holds an object sub-record's payload as its own byte array and writes it back as a two-byte
 * type, a two-byte length and the payload bytes.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal class ObjPayloadRecord : ObjSubRecord, ICloneable
{
	private byte[] m_information;

	public byte[] GetPayload()
	{
		return m_information;
	}

	[CLSCompliant(false)]
	public ObjPayloadRecord(TObjSubRecordType recordType, ushort recordLen, byte[] parsedData)
		: base(recordType, recordLen, parsedData)
	{
	}

	protected override void SetPayload(byte[] parsedData)
	{
		// Cloning keeps later changes to the caller's array from reaching the stored payload.
		m_information = (byte[])parsedData.Clone();
	}

	public override void WriteRecord(DataProvider provider, int iOffset)
	{
		provider.WriteInt16(iOffset, (short)GetRecordType());
		iOffset += 2;
		// The written length is the payload size, matching GetRecordSize (4 header bytes plus
		// the payload).
		provider.WriteInt16(iOffset, (short)m_information.Length);
		iOffset += 2;
		provider.WriteBytes(iOffset, m_information, 0, m_information.Length);
	}

	public override object CreateDeepCopy()
	{
		ObjPayloadRecord val = (ObjPayloadRecord)base.Clone();
		// The payload array is copied so the clone and the original do not share it.
		val.m_information = CloneHelper.CloneByteArray(m_information);
		return val;
	}

	public override int GetRecordSize(ExcelVersion version)
	{
		return 4 + m_information.Length;
	}
}
