using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.ExternCount)]
internal partial class ExternCountRecord : BiffRecordRaw, IRecordStorage
{
	#region Constants

	private const int DEF_RECORD_SIZE = 2;

	#endregion

	#region Fields

	[BiffField(0, 2)]
	private UInt16 m_ExternSheetsCount;

	#endregion

	#region Properties

	public UInt16 GetExternCount()
	{
		return m_ExternSheetsCount;
	}

	public void SetExternCount(UInt16 value)
	{
		m_ExternSheetsCount = value;
	}

	public override int GetFixedSize()
	{
		return DEF_RECORD_SIZE;
	}

	public override int GetRecordSize()
	{
		return DEF_RECORD_SIZE;
	}

	#endregion

	#region .ctor

	/// <summary>
	/// Create a brand new record
	/// </summary>
	public ExternCountRecord()
	{
	}

	/// <summary>
	/// Parse Excel97(-2003) stream
	/// </summary>
	/// <param name="iStream">Excel file stream</param>
	/// <param name="iLength">If success - length of parsed record, otherwise - set to 0 to launch auto-recover</param>
	public ExternCountRecord(Stream iStream, out int iLength)
		: base(iStream, out iLength)
	{
	}
	/// <summary>
	/// Create a brand new record
	/// </summary>
	/// <param name="iVersion">Excel version to use in storing</param>
	public ExternCountRecord(int iVersion)
		: base(iVersion)
	{
	}

	#endregion

	#region IRecord impl

	public override void ParseStructure(DataProvider iDataProvider,
		int iOffset, int iBodySize, ExcelVersion iVersion)
	{
		m_ExternSheetsCount
			= iDataProvider.ReadUInt16(iOffset);
	}

	public override void InfillInternalData(DataProvider iDataProvider,
		int iOffset, ExcelVersion iVersion)
	{
		iDataProvider.WriteUInt16(iOffset, m_ExternSheetsCount);

		m_iLength = DEF_RECORD_SIZE;
	}

	public override int GetStoreSize(ExcelVersion iVersion)
	{
		return DEF_RECORD_SIZE;
	}

	#endregion
}
