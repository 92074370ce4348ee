/*
 * A record with no body: parsing reads nothing, and writing writes no bytes and only sets the
 * stored length to zero.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.HasBasic)]
internal class EmptyRecord : BiffRecordRaw
{
	[SpecialName]
	public override int __n5feceb66ffc86f38d952786c()
	{
		return 0;
	}

	public EmptyRecord()
	{
	}

	public EmptyRecord(Stream stream, out int length)
		: base(stream, out length)
	{
	}

	public EmptyRecord(int bufferSize)
		: base(bufferSize)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int recordCode, ExcelVersion version)
	{
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		m_iLength = 0;
	}

}
