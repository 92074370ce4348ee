using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary> 
/// Represents default row height<p/>
/// The DEF_ROW_HEIGHT record contains information about the default height of normal rows in the sheet.<p/>
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.DefaultRowHeight)]
internal class DefaultRowHeightRecord : BiffRecordRaw
{
    // record fix size
    private const int m_fixed_size = 4;

    /// <summary>
    /// Options takes bytes 0-1 and row height bytes 2-3. These FieldLayout offsets must match the
    /// order that ParseStructure reads and InfillInternalData writes.
    /// </summary>
    [FieldLayout(0, 2)]
    private UInt16 m_ui_options;

    #region Properties

    [CLSCompliant(false)]
    public UInt16 Options
    {
        get { return m_ui_options; }
        set { m_ui_options = value; }
    }

    [CLSCompliant(false)]
    public UInt16 RowHeight
    {
        get { return m_ui_rowHeight; }
        set	{ m_ui_rowHeight = value; }
    }

    /// <summary>
    /// Returns actual record size
    /// </summary>
    public override int RecordSize
    {
        // Always 4 bytes, whatever the values are, so this agrees with GetDataSize.
        get { return m_fixed_size; }
    }

    #endregion

    public override int GetDataSize()
    {
        return m_fixed_size;
    }

    /// <summary>
    /// This field is declared here but laid out at offset 2, after Options. A record built without
    /// parsing keeps 0xFF.
    /// </summary>
    [FieldLayout(2, 2)]
    private UInt16 m_ui_rowHeight = 0xFF;

    #region Constructor

    public DefaultRowHeightRecord()
    {
    }

    /// <summary>
    /// Creates and fills object from biff stream
    /// </summary>
    /// <param name="iStream">Input stream</param>
    /// <param name="iRest">Bytes, that has not been read</param>
    public DefaultRowHeightRecord(System.IO.Stream iStream, out int iRest) :
        base(iStream, out iRest)
    {
    }

    /// <summary>
    /// Creates record with specified length
    /// </summary>
    /// <param name="iLen">Length of expected record (with headers)</param>
    public DefaultRowHeightRecord(int iLen)
        : base(iLen)
    {
    }

    #endregion

    /// <summary>
    /// Reads exactly 4 bytes from iStartPos, options first, and ignores iLength.
    /// </summary>
    public override void ParseStructure(DataProvider iDataProvider, int iStartPos, int iLength,
		ExcelVersion iVersion)
    {
        m_ui_options = iDataProvider.ReadUInt16(iStartPos);
        iStartPos += 2;

        m_ui_rowHeight = iDataProvider.ReadUInt16(iStartPos);
    }

    /// <summary>
    /// Writes the same 4-byte layout that ParseStructure reads, with options before row height.
    /// </summary>
    public override void InfillInternalData(DataProvider iDataProvider, int iStartPos, 
		ExcelVersion iVersion)
    {
        // length
        m_iLength = 4;
        // Options	2	Unsigned Integer
        iDataProvider.WriteUInt16(iStartPos, m_ui_options);
        iStartPos += 2;

        // Row height	2	Unsigned Integer
        iDataProvider.WriteUInt16(iStartPos, m_ui_rowHeight);
    }
}
