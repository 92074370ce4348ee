/*
 * Keeps a window zoom as a 16-bit numerator and denominator, 100/100 by default. ParseStructure
 * reads them from offsets 0 and 2 of the body, and InfillInternalData writes them back in that
 * order, so the stored size is always four bytes.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using TBIFFRecord = MellaRio.Core.Parser.Biff_Records.TBIFFRecord;

[RecordTypeAttribute2(TBIFFRecord.WindowZoom),CLSCompliant(false)]
internal class WindowZoomRecord : BiffRecordRaw, IRecordStorage
{
	private const int RecordSize = 4;

	[FieldLayout(0, 2)]
	private ushort numerator = 100;

	[FieldLayout(2, 2)]
	private ushort denominator = 100;

	public int GetZoomPercent()
	{
		// The ratio is scaled to a percent and truncated: 3/2 gives 150, and 1/3 gives 33.
		return (int)(numerator * 100.0 / denominator);
	}

	public void SetZoomPercent(int value)
	{
		if (value < 10 || value > 400)
		{
			throw new ArgumentOutOfRangeException("The special zoom iZoomScale is invalid", "The special zoom iZoomScale is invalid");
		}
		// Only 10 to 400 is accepted and is stored over 100, so 150 becomes 150/100; the raw
		// setters below skip this check.
		numerator = (ushort)(value);
		denominator = (ushort)(100);
	}

	public ushort GetZoomNumerator()
	{
		return numerator;
	}

	public void SetZoomNumerator(ushort value)
	{
		numerator = value;
	}

	public ushort GetZoomDenominator()
	{
		return denominator;
	}

	public void SetZoomDenominator(ushort value)
	{
		denominator = value;
	}

	public WindowZoomRecord()
	{
	}

	public WindowZoomRecord(System.IO.Stream A_0, out int A_1)
		: base(A_0, out A_1)
	{
	}

	public WindowZoomRecord(int A_0)
		: base(A_0)
	{
	}

	public override void ParseStructure(DataProvider A_0, int A_1, int A_2, ExcelVersion A_3)
	{
		numerator = A_0.ReadUInt16(A_1);
		denominator = A_0.ReadUInt16(A_1 + 2);
	}

	public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
	{
		// Set to 4 to match GetStoreSize.
		m_iLength = 4;
		A_0.WriteUInt16(A_1, numerator);
		A_0.WriteUInt16(A_1 + 2, denominator);
	}

	public override int GetStoreSize(ExcelVersion A_0)
	{
		return 4;
	}

	int IRecordStorage.GetStoreSize(ExcelVersion A_0)
	{
		return GetStoreSize(A_0);
	}
}
