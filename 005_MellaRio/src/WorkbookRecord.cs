/*
 * Stores a workbook record's header size, data offset, record count, checksum and flags through
 * plain get/set pairs. It reports a fixed id and size, resets values on header load, and
 * recomputes its length on version change.
 */
using MellaRio;
using System.IO;

internal partial class WorkbookRecord : BiffRecord2
{
	public int GetHeaderSize()
	{
		return m_headerSize;
	}

	public void SetHeaderSize(int value)
	{
		m_headerSize = value;
	}

	public int GetDataOffset()
	{
		return m_dataOffset;
	}

	public void SetDataOffset(int value)
	{
		m_dataOffset = value;
	}

	public int GetRecordCount()
	{
		return m_recordCount;
	}

	public void SetRecordCount(int value)
	{
		m_recordCount = value;
	}

	public int GetChecksum()
	{
		return m_checksum;
	}

	public void SetChecksum(int value)
	{
		m_checksum = value;
	}

	public ushort GetFlags()
	{
		return m_flags;
	}

	public void SetFlags(ushort value)
	{
		m_flags = value;
	}

	public override int GetRecordId()
	{
		// The same id is returned for every instance, whichever constructor built it.
		return 18;
	}

	public override int GetRecordSize()
	{
		return 20;
	}

	public WorkbookRecord()
	{
	}

	public WorkbookRecord(Stream stream, out int iRecordCode) : base(stream, out iRecordCode)
	{
	}

	public WorkbookRecord(int iRecordCode) : base(iRecordCode)
	{
	}

	public override void LoadHeader()
	{
		// Nothing is read here; loading only resets fields to defaults.
		SetDefaultValues();
	}

	public override void ApplyVersion(ExcelVersion version)
	{
		// The version argument is unused; the length comes from ParseStructures.
		m_iLength = ParseStructures();
	}
}
