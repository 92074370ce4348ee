/*
 * A BIFF record of type InterfaceHdr whose body is a single two-byte code page field with a
 * default of 0x04B0. ParseStructure reads the field at the given offset, and InfillInternalData
 * writes it back. RecordSize, Length and GetRecordLength all report the fixed two bytes for every
 * version.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.InterfaceHdr)]
internal class InterfaceHeaderRecord : BiffRecordRaw, IRecordStorage
{
	private const int HEADER_LENGTH = 0x0002;
	[FieldLayout(0, 2)]
	private ushort codePage =

	0x04B0;

	public InterfaceHeaderRecord() { }

	public InterfaceHeaderRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
	{ }

	public InterfaceHeaderRecord(int reserve) : base(reserve)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		codePage = provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, codePage);
		// Setting the stored length here makes it match the two bytes just written.
		m_iLength = (int)HEADER_LENGTH;
	}

	public ushort CodePage
	{
		get { return codePage; }
		set { codePage = value; }
	}

	public override int RecordSize
	{
		get { return (int)HEADER_LENGTH; }
	}

	public override int GetRecordLength(ExcelVersion version)
	{
		return (int)HEADER_LENGTH;
	}

	public override int Length
	{
		get { return (int)HEADER_LENGTH; }
	}
}
