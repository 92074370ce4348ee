/*
 * Holds a four-byte record of two 16-bit values, crnCount at offset 0 and sheetIndex at offset 2.
 * ParseStructure reads them and InfillInternalData writes them in the same layout.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using TBIFFRecord = MellaRio.Core.Parser.Biff_Records.TBIFFRecord;

[CLSCompliant(false),RecordTypeAttribute2(TBIFFRecord.XCT)]
internal partial class XctRecord : BiffRecordRaw
{
	private const int RecordSize = 4;

	[FieldLayout(0, 2)]
	private ushort crnCount;

	[FieldLayout(2, 2)]
	private ushort sheetIndex;

	public ushort CrnCount
	{

		get
		{
			return crnCount;
		}

		set
		{
			crnCount = value;
		}
	}

	public ushort SheetIndex
	{

		get
		{
			return sheetIndex;
		}

		set
		{
			sheetIndex = value;
		}
	}

	/// <summary>
	/// Minimum and maximum are both 4, so a body of exactly four bytes is the only accepted size.
	/// </summary>
	public override int MinimumSize
	{

		get
		{
			return 4;
		}
	}

	public override int MaximumSize
	{

		get
		{
			return 4;
		}
	}

	public XctRecord()
	{
	}

	public XctRecord(System.IO.Stream A_0, out int A_1)
		: base(A_0, out A_1)
	{
	}

	public XctRecord(int A_0)
		: base(A_0)
	{
	}

	public override void ParseStructure(DataProvider A_0, int A_1, int A_2, ExcelVersion A_3)
	{
		crnCount = A_0.ReadUInt16(A_1);
		sheetIndex = A_0.ReadUInt16(A_1 + 2);
	}

	public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
	{
		// Length is fixed at 4 before writing, matching the two size bounds.
		m_iLength = 4;
		A_0.WriteUInt16(A_1, crnCount);
		A_0.WriteUInt16(A_1 + 2, sheetIndex);
	}
}
