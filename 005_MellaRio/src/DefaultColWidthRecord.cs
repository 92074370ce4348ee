/*
 * Record holding a single 16-bit default column width stored at byte 0, so it is always two bytes
 * long. A new record starts at 8 until ParseStructure overwrites it, and InfillInternalData writes
 * the value back.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.DefaultColWidth)]
internal partial class DefaultColWidthRecord : BiffRecordRaw, IRecordStorage
{
	private const int RecordSize = 2;
	/// <summary>
	/// Holds 8 until a parse replaces it.
	/// </summary>
	[RecordField(0, 2)]
	private ushort m_columnWidth = 8;

	public ushort ColumnWidth
	{
		get
		{
			return m_columnWidth;
		}
		set
		{
			m_columnWidth = value;
		}
	}

	public override int GetRecordSize()
	{
		return 2;
	}

	public override int GetStoreSize()
	{
		return 2;
	}

	public DefaultColWidthRecord()
	{
	}

	public DefaultColWidthRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}

	public DefaultColWidthRecord(int reserve) : base(reserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, MellaRio.ExcelVersion version)
	{
		m_columnWidth = provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_columnWidth);
		// The stored length is set to 2 so that it agrees with the fixed sizes reported above.
		m_iLength = 2;
	}

	public override int GetSize(MellaRio.ExcelVersion version)
	{
		return 2;
	}
}
