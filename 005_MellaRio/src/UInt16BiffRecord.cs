/*
 * Holds one unsigned 16-bit value as a BIFF record registered for the Iteration record type.
 * ParseStructure reads the value from a DataProvider at the given offset, and InfillInternalData
 * writes it back at an offset. Both record and data length are fixed at two bytes.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecordTypeAttribute(TBIFFRecord.Iteration)]
internal class UInt16BiffRecord : BiffRecordRaw
{
	private const int DataSize = 2;
	[spr5843(0, 2)]
	private ushort m_value;
	public ushort GetValue()
	{
		return m_value;
	}
	public void SetValue(ushort value)
	{
		m_value = value;
	}
	public override int GetRecordLength()
	{
		return 2;
	}
	public override int GetDataLength()
	{
		return 2;
	}

	public UInt16BiffRecord()
	{
	}


	public UInt16BiffRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}
	public UInt16BiffRecord(int iReserve)
		: base(iReserve)
	{
	}
	public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
	{
		m_value = provider.ReadUInt16(iOffset);
	}
	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		// The stored length is reset to the fixed two bytes before writing, so it matches the
		// payload regardless of how the record was constructed.
		m_iLength = 2;
		provider.WriteUInt16(iOffset, m_value);
	}
}
