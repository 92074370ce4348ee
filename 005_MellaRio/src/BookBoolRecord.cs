using System.IO;
using System;
using System.Xml.XPath;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Workbook boolean options record
/// </summary>
[RecordType(TBIFFRecord.BookBool)]
internal partial class BookBoolRecord : BiffRecordRaw
{
    #region Fields
    [RecordField(0, 2)]
    private UInt16 m_value;

    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets option flags
    /// </summary>
    public UInt16 Flags
    {
        get { return m_value; }
        set { m_value = value; }
    }
    #endregion


    #region Override Methods

    /// <summary>
    /// Get data size
    /// </summary>
    public override int GetDataSize { get { return 2; } }

    /// <summary>
    /// Get record length
    /// </summary>
    public override int GetRecordLength { get { return 2; } }
    #endregion

    #region Constructors
    public BookBoolRecord()
    {
    }

    public BookBoolRecord(Stream iStream, out int iSize)
        : base(iStream, out iSize)
    {
    }

    public BookBoolRecord(int iRecord)
        : base(iRecord)
    {
    }
    #endregion

    #region Methods
    /// <summary>
    /// Fill record
    /// </summary>
    /// <param name="iDataProvider"></param>
    /// <param name="iOffset"></param>
    /// <param name="iLength"></param>
    /// <param name="iVersion"></param>
    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iLength, 
		ExcelVersion iVersion)
    {
        m_value = iDataProvider.ReadUInt16(iOffset);
    }

    /// <summary>
    /// Save record data
    /// </summary>
    /// <param name="iDataProvider"></param>
    /// <param name="iOffset"></param>
    /// <param name="iVersion"></param>
    public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion)
    {
        iDataProvider.WriteUInt16(iOffset, m_value);
        m_iLength = 2;
    }
    #endregion
}
