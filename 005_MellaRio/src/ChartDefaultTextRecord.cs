/*
 * Holds a single 16-bit value that is exposed as a DefaultTextKind enum. ParseStructure reads it
 * from the record's data, and InfillInternalData writes it back and sets the stored length from
 * GetStoreSize, which is always two bytes for every version.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartDefaultText)]
internal class ChartDefaultTextRecord : BiffRecordRaw, IRecordStorage
{
	#region Private Members

	const int DataSize = 2;

	[RecordField(0, 2)]
	UInt16 m_usType;

	#endregion

	#region Public Properties

	public DefaultTextKind TextKind
	{
		// The cast does not check the range, so a stored value outside 0–2 comes back as an
		// unnamed enum value.
		get { return (DefaultTextKind)m_usType; }
		set { m_usType = (UInt16)value; }
	}

	#endregion

	#region Constructors

	public ChartDefaultTextRecord()
	{ }

    public ChartDefaultTextRecord(Stream arrBuffer, out int iOffset)
		: base(arrBuffer, out iOffset)
	{
	}

	public ChartDefaultTextRecord(int iRecordCode)
		: base(iRecordCode)
	{ }

	#endregion

	#region Public Methods

	public override void ParseStructure(DataProvider arrBuffer, int iOffset, int iLength, ExcelVersion version)
	{
		// iLength is not used here, and only the first two bytes are read.
		m_usType = arrBuffer.ReadUInt16(iOffset);
	}

	public override void InfillInternalData(DataProvider arrData, int iOffset, ExcelVersion version)
	{
		// The length is fixed at two bytes before the value is written.
		m_iLength = GetStoreSize(version);
		arrData.WriteUInt16(iOffset, m_usType);
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return DataSize;
	}

	#endregion

	public enum DefaultTextKind : int
	{
		Default = 0,
		Title = 1,
		Label = 2,
	}
}
