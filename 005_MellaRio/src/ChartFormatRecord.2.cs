/*
 * Holds a BIFF chart record whose body is a single 16-bit value. ParseStructure reads that value
 * from the record's offset, and InfillInternalData writes it back at the same offset.
 * GetSizeForVersion reports two bytes for every Excel version, matching RecordSize.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.ChartIfmt)]
internal partial class ChartFormatRecord : BiffRecordRaw, IRecordStorage
{
	private const int RecordSize = 2;

	[FieldLayout(0, 2)]
	private ushort m_value;

	[System.Runtime.CompilerServices.SpecialName]
	public ushort GetRawValue()
	{
		return m_value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRawValue(ushort value)
	{
		if (value != m_value)
		{
			m_value = value;
		}
	}

	public ChartFormatRecord()
	{
	}

	public ChartFormatRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public ChartFormatRecord(int reserve)
		: base(reserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_value = provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_value);
		// The length is fixed at two because the body has no other field.
		m_iLength = 2;
	}

	public override int GetSizeForVersion(ExcelVersion version)
	{
		return 2;
	}
}
