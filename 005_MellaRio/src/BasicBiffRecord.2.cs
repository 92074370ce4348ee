/*
 * The record has an empty body: DataLength reports 0, ParseStructure reads nothing, and
 * InfillInternalData zeroes m_iLength so that the stored length agrees with the reported one.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordAttribute(TBIFFRecord.HasBasic), CLSCompliant(false)]
internal partial class BasicBiffRecord : BiffRecordRaw
{

	public override int DataLength
	{
		get
		{
			return 0;
		}
	}

	public BasicBiffRecord()
	{
	}

	public BasicBiffRecord(Stream stream, out int length) : base(stream, out length)
	{
	}

	public BasicBiffRecord(int length) : base(length)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		this.m_iLength = 0;
	}
}
