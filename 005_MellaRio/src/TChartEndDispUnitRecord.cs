using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

/// <summary>
/// ChartEndDispUnit
/// </summary>
[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.ChartEndDispUnit)]
internal class TChartEndDispUnitRecord : BiffRecordRaw, IRecordStorage
{
	#region Constants

	public const int HeaderSize = 6;
	public const int TotalSize = 12;

	#endregion

	#region Fields

	[BiffField(4, 4, TFieldType.Bit)]
	private bool f1904;

	#endregion

	#region .ctor

	/// <summary>
	/// Create a brand new record
	/// </summary>
	public TChartEndDispUnitRecord()
		: base()
	{
	}

	/// <summary>
	/// Parse Excel97(-2003) stream
	/// </summary>
	/// <param name="iStream">Excel file stream</param>
	/// <param name="iLength">If success - length of parsed record, otherwise - set to 0 to launch auto-recover</param>
	public TChartEndDispUnitRecord(Stream iStream, out int iLength)
		: base(iStream, out iLength)
	{
	}

	/// <summary>
	/// Create a brand new record
	/// </summary>
	/// <param name="iVersion">Excel version to use in storing</param>
	public TChartEndDispUnitRecord(int iVersion)
		: base(iVersion)
	{
	}

	#endregion

	#region Properties

	public bool GetDisplayUnitLabel()
	{
		return f1904;
	}

	public void SetDisplayUnitLabel(bool value)
	{
		f1904 = value;
	}

	public override int GetFixedSize()
	{
		return HeaderSize;
	}

	public override int GetRecordSize()
	{
		return TotalSize;
	}
	#endregion

	#region IRecord impl

	public override void ParseStructure(DataProvider iDataProvider,
		int iOffset, int iBodySize, ExcelVersion iVersion)
	{
		iOffset += 4;

		f1904 = iDataProvider.ReadBit(iOffset, 4);
	}

	public override void InfillInternalData(DataProvider iDataProvider,
		int iOffset, ExcelVersion iVersion)
	{
		iDataProvider.WriteUInt16(iOffset, (UInt16)TypeCode);
		iOffset += 2;

		iDataProvider.WriteUInt16(iOffset, 0);
		iOffset += 2;

		int rk0_Pos = iOffset;

		iDataProvider.WriteUInt32(iOffset, 0);
		iOffset += 4;

		iDataProvider.WriteUInt32(iOffset, 0);
		iOffset += 4;
		
		iDataProvider.WriteBit(rk0_Pos, f1904, 4);
	}

	public override int GetStoreSize(ExcelVersion iVersion)
	{
		return TotalSize;
	}

	#endregion
}
