/*
 * Reads and writes a record holding a single unsigned 16-bit value, always 2 bytes long.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecord(TBIFFRecord.RefMode)]
internal partial class UInt16Record : BiffRecordRaw
{
	private const int DefaultRecordSize = 2;

	/// <summary>
	/// Stays 1 for a record built without parsing.
	/// </summary>
	[BiffField(0, 2)]
	private ushort m_value = 1;

	public ushort Value
	{
		get
		{
			return m_value;
		}
		set
		{
			m_value = value;
		}
	}

	public override int StoreSize
	{
		get
		{
			return DefaultRecordSize;
		}
	}

	public override int DataSize
	{
		get
		{
			return DefaultRecordSize;
		}
	}

	public UInt16Record()
	{
	}

	public UInt16Record(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public UInt16Record(int recordSize)
		: base(recordSize)
	{
	}

	/// <summary>
	/// Takes the two bytes at offset and ignores length.
	/// </summary>
	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_value = provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// Fixed at 2, matching StoreSize and DataSize.
		m_iLength = DefaultRecordSize;
		provider.WriteUInt16(offset, m_value);
	}
}
