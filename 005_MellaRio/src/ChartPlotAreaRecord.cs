using System.IO;
using System;
using System.Xml.XPath;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

///<summary>
///Chart plot area record
///</summary>
[RecordType(TBIFFRecord.ChartPlotArea)]
internal partial class ChartPlotAreaRecord : BiffRecordRaw, IRecordStorage
{
	#region Constants
	public const int DefaultFlags = 0;
	#endregion


	/// <summary>
	/// Get data size of this record
	/// </summary>
	public override int GetDataSize { get { return 0; } }
	/// <summary>
	/// Get data length of this record
	/// </summary>
	public override int GetDataLength { get { return 0; } }

    public ChartPlotAreaRecord()
        : base()
    {
    }

    public ChartPlotAreaRecord(Stream iStream, out int iSize)
        : base(iStream, out iSize)
    {
    }

    public ChartPlotAreaRecord(int iRecord)
        : base(iRecord)
    {
    }

	/// <summary>
	/// Fill record
	/// </summary>
	/// <param name="iDataProvider"></param>
    /// <param name="iOffset"></param>
	/// <param name="iLength"></param>
	/// <param name="iVersion"></param>
	public override void ParseStructure( DataProvider iDataProvider, int iOffset, int iLength, ExcelVersion iVersion )
	{
	}

	/// <summary>
	/// Save record data
	/// </summary>
	/// <param name="iDataProvider"></param>
	/// <param name="iOffset"></param>
	/// <param name="iVersion"></param>
    public override void InfillInternalData( DataProvider iDataProvider, int iOffset, ExcelVersion iVersion )
	{
		m_iLength = 0;
	}

	public override int GetRecordSize( ExcelVersion iVersion )
	{
		return 0;
	}
}
