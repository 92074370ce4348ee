/*
 * Models a record mapped to TBIFFRecord.Begin that has no body. Its size is zero, parsing and
 * Reset do nothing, and writing only sets the stored length to zero.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

[BiffRecordAttribute(TBIFFRecord.Begin)]
[CLSCompliant(false)]
internal class BeginRecord : BiffRecord2
{
	public BeginRecord()
	{
	}

	public BeginRecord(Stream stream, out int id)
		: base(stream, out id)
	{
	}

	public BeginRecord(int id)
		: base(id)
	{
	}

	public override int RecordSize
	{
		get { return 0; }
	}

	public override void ParseStructure(DataProvider iStreamData, int iOffset, int iLength, ExcelVersion eVer)
	{
	}

	public override void Reset()
	{
	}

	public override void WriteBody(ExcelVersion excelVersion)
	{
		m_iLength = 0;
	}
}
