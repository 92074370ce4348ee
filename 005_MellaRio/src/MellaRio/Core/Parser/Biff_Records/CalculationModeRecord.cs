/*
 * Keeps a workbook's calculation mode as one 16-bit code and moves it between the object and a
 * fixed 2-byte record body through a DataProvider.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.CalcMode)]
internal class CalculationModeRecord : BiffRecordRaw
{
	[RecordField(0, 2)]
	private ushort m_calculationMode = 1;

	public ExcelCalculationMode CalculationMode
	{
		get
		{
			return (ExcelCalculationMode)m_calculationMode;
		}
		set
		{
			m_calculationMode = (ushort)value;
		}
	}

	public override int GetStoreSize() => 2;

	public override int GetRecordLength() => 2;

	public CalculationModeRecord()
	{
	}

	public CalculationModeRecord(System.IO.Stream iStream, out int iLen)
		: base(iStream, out iLen)
	{
	}

	public CalculationModeRecord(int iReservedSize)
		: base(iReservedSize)
	{
	}

	public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iLength, ExcelVersion iVersion)
	{
		m_calculationMode = iDataProvider.ReadUInt16(iOffset);
	}

	public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion)
	{
		iDataProvider.WriteUInt16(iOffset, m_calculationMode);
		// The length is fixed at 2 because the body is always this single ushort.
		m_iLength = 2;
	}
}
