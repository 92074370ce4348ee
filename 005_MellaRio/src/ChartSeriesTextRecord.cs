/*
 * Holds a chart series text record made of a 16-bit index followed by a string read with
 * ReadString8Bit. ParseStructure reads both fields from a DataProvider, and InfillInternalData
 * writes them back and sets m_iLength.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[Record(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ChartSeriesText)]
internal class ChartSeriesTextRecord : BiffRecordRaw, IRecordStorage
{	
	#region Constants

	public const Int32 RecordId = 0x0003;

	#endregion

	#region Fields

	[Field(0, 2)]
	private UInt16 maf = 0;

	public UInt16 Index
	{
		get { return maf; }
		set { maf = value; }
	}

	public string Text
	{
		get { return mag; }
		set { mag = value; }
	}

	public override int GetRecordType()
	{
		return RecordId;
	}

	[Field(2, 1, TFieldType.String)]
	private string mag = String.Empty;

	#endregion

	#region .ctor
	public ChartSeriesTextRecord() : base()
	{}
	public ChartSeriesTextRecord(System.IO.Stream iStream, out int iLength) : base(iStream, out iLength)
	{}
	public ChartSeriesTextRecord(int iDummy) : base(iDummy)
	{}
	#endregion

	#region IRecord interface impl
	public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iLength, ExcelVersion iExcelVersion)
	{
		maf = iDataProvider.ReadUInt16(iOffset);
		int iLen;
		// The string starts right after the two-byte index. The length it consumed is discarded.
		mag = iDataProvider.ReadString8Bit(iOffset + 2, out iLen);
	}

	public override void InfillInternalData(DataProvider  iDataProvider, int iOffset, ExcelVersion iExcelVersion)
	{
		iDataProvider.WriteUInt16(iOffset, maf);

		int iPrev = iOffset;
		iOffset+= 2;
		iDataProvider.WriteString8BitUpdateOffset(ref iOffset, mag);

		// The write call advanced iOffset, so the difference covers the index plus the string as
		// written.
		m_iLength = iOffset - iPrev;
	}

	/// <summary>
	/// Returns a size of record in the internal buffer
	/// </summary>
	/// <returns>size of record in the internal buffer</returns>
	public override int GetStoreSize(ExcelVersion iExcelVersion)
	{
		// The size is 4 plus two per character, so "Sales" gives 4 + 5 * 2 = 14.
		return 4 + mag.Length * 2;
	}

	int IRecordStorage.GetStoreSize(ExcelVersion iExcelVersion)
	{
		// Forwards to the override, so both members report the same size.
		return GetStoreSize(iExcelVersion);
	}
	#endregion
}
