/*
 * Holds one two-byte calculation mode value as a BIFF record. It reads the value from a
 * DataProvider at the given offset and writes it back there. The enum property casts to and from
 * the raw ushort.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;

[RecordType(TBIFFRecord.CalcMode)]
internal partial class CalcModeRecord : BiffRecordRaw
{
	public ExcelCalculationMode CalculationMode
	{
		get
		{
			return (ExcelCalculationMode)this.m_calculationMode;
		}
		set
		{
			this.m_calculationMode = (ushort)value;
		}
	}

	public override int GetStoreSize()
	{
		return 2;
	}

	public override int GetRecordSize()
	{
		return 2;
	}

	/// <summary>
	/// Defaults to 1 until ParseStructure overwrites it with the stored value.
	/// </summary>
	[FieldLayout(0, 2)]
	private ushort m_calculationMode = (ushort)1;

	public CalcModeRecord()
	{
	}

	public CalcModeRecord(System.IO.Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public CalcModeRecord(int length)
		: base(length)
	{
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		this.m_calculationMode = provider.ReadUInt16(offset);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, this.m_calculationMode);
		// The record length is set to the two bytes just written.
		this.m_iLength = 2;
	}
}
