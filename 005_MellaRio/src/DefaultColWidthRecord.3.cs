/*
 * Reads and writes a record whose body is one 16-bit default column width, which is 8 when the
 * record is built without data. ParseStructure loads the width from the provider, and
 * InfillInternalData writes it back and sets the stored length. Every size query returns two
 * bytes, whatever the version.
 */
#region Using Directives

using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

#endregion

/// <summary>
/// Class for parsing DEFCOLWIDTH record.
/// </summary>
[RecordTypeAttribute(TBIFFRecord.DefaultColWidth)]
internal partial class DefaultColWidthRecord : BiffRecordRaw, IRecordStorage
{
	private const int DATA_SIZE = 2;

	#region Private Members

	[FieldLayoutAttribute(0, 2)]
	private ushort m_iWidth = 8;

	#endregion

	#region Constructors
	public DefaultColWidthRecord()
	{ }

	public DefaultColWidthRecord(System.IO.Stream iStream, out int iRead)
		: base(iStream, out iRead)
	{
	}

	public DefaultColWidthRecord(int iLength)
		: base(iLength)
	{
	}

	#endregion

	#region Properties

	public ushort GetDefaultWidth()
	{
		return m_iWidth;
	}

	public void SetDefaultWidth(ushort value)
	{
		m_iWidth = value;
	}

	#endregion

	#region Methods

	#region IRecord Members

	public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iLength, ExcelVersion version)
	{
		// Reads two bytes at iOffset; iLength and version are not used.
		m_iWidth = iDataProvider.ReadUInt16(iOffset);
	}

	public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion version)
	{
		iDataProvider.WriteUInt16(iOffset, m_iWidth);
		// Keeps the stored length equal to the two bytes just written.
		m_iLength = DATA_SIZE;
	}

	public override int GetVersionedSize(ExcelVersion version)
	{
		return DATA_SIZE;
	}

	#endregion

	#endregion

	public override int GetDataSize()
	{
		return DATA_SIZE;
	}

	public override int GetRecordSize()
	{
		return DATA_SIZE;
	}
}
