using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// DEFCOLWIDTH (0x0055) record.
/// </summary>
[RecordType(TBIFFRecord.DefaultColWidth)]
[CLSCompliant(false)]
internal partial class DefaultColWidthRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// The record body is a single two-byte width field, so every size query returns this constant
	/// regardless of the file version.
	/// </summary>
	private const int MAX_SIZE = 2;

	public ushort GetColumnWidth()
	{
		return m_defaultWidth;
	}

	public void SetColumnWidth(ushort value)
	{
		m_defaultWidth = value;
	}

	public override int DataSize()
	{
		return MAX_SIZE;
	}

	public override int RecordDataSize()
	{
		return MAX_SIZE;
	}

	/// <summary>
	/// Offset 0, length 2 matches the ushort written by InfillInternalData and read by
	/// ParseStructure.
	/// </summary>
	[FieldLayout(0, 2)]
	private ushort m_defaultWidth = 8;

	public DefaultColWidthRecord()
	{}

	/// <summary>
	/// Creates Defcolwidth record from stream
	/// </summary>
	/// <param name="stream">Biff records data stream</param>
	/// <param name="iLen">Record data length</param>
	public DefaultColWidthRecord(System.IO.Stream stream, out int iLen) : base(stream, out iLen)    {}

	public DefaultColWidthRecord(int biffRecordSize) : base(biffRecordSize) 
	{}

	/// <summary>
	/// Parses Defcolwidth record from raw data
	/// </summary>
	/// <param name="data">Storages raw data</param>
	/// <param name="offset">Records offset in raw data</param>
	/// <param name="iLen">Record length</param>
	public override void ParseStructure(DataProvider data, int offset, int iLen, ExcelVersion version)
	{
		// Only the first two bytes are read; iLen is not checked, so shorter data depends on the
		// DataProvider's bounds.
		m_defaultWidth = data.ReadUInt16(offset);
	}

	/// <summary>
	/// places defcolwidth record's data into array
	/// </summary>
	/// <param name="data">Array, that represents data of defcolwidth record</param>
	/// <param name="offset">Records offset in global array</param>
	public override void InfillInternalData(DataProvider data, int offset, ExcelVersion version)
	{
		data.WriteUInt16(offset, m_defaultWidth);
		// The length is set after writing so it matches what DataSize reports.
		m_iLength = MAX_SIZE;
	}

	public override int GetDataSize(ExcelVersion version)
	{
		return MAX_SIZE;
	}
}
