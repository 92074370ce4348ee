/*
 * Record of two 16-bit fields: options at byte 0 and height at byte 2, four bytes in all.
 * ParseStructure and InfillInternalData walk the fields in the same order, so the values come back
 * unchanged when a record is written and read again. A new record has options 0 and height 0xff.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.DefaultRowHeight)]
internal class DefaultRowHeightRecord : BiffRecordRaw
{
	private const int RecordSize = 4;
	[RecordField(0, 2)]
	private ushort m_options;
	/// <summary>
	/// Height is 0xff (255) unless a parse replaces it.
	/// </summary>
	[RecordField(2, 2)]
	private ushort m_height = 0xff;

	public ushort Options
	{
		get
		{
			return m_options;
		}
		set
		{
			m_options = value;
		}
	}

	public ushort Height
	{
		get
		{
			return m_height;
		}
		set
		{
			m_height = value;
		}
	}

	public override int GetRecordSize()
	{
		return 4;
	}

	public override int GetStoreSize()
	{
		return 4;
	}

	public DefaultRowHeightRecord()
	{
	}

	public DefaultRowHeightRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}

	public DefaultRowHeightRecord(int reserve) : base(reserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
	{
		m_options = provider.ReadUInt16(offset);
		// Advances past the options field to the height at byte 2.
		offset += 2;
		m_height = provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		// The length is fixed at 4 whatever the field values are.
		m_iLength = 4;
		provider.WriteUInt16(offset, m_options);
		offset += 2;
		provider.WriteUInt16(offset, m_height);
	}
}
