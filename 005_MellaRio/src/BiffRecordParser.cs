/*
 * Models a BIFF record tied to the Begin record type that carries no data: constructors defer to
 * the base, parsing and clearing do nothing, and defaults only zero the length.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.Begin)]
[CLSCompliant(false)]
internal class BiffRecordParser : BiffRecordBase
{
    public BiffRecordParser()
        : base()
    {

    }
    /// <summary>
    /// The base constructor must assign iLength, and this class adds no stream handling of its own.
    /// </summary>
    public BiffRecordParser(Stream iStream, out int iLength)
        : base(iStream, out iLength)
    { }
    public BiffRecordParser(int iLength)
        : base(iLength)
    { }

    #region IBIFFRecord Members

    public override int RecordCode
    {
        get
        {
            return 0x00;
        }
    }

    #endregion

    #region IBIFFRecord Members

    /// <summary>
    /// Nothing is read, whatever the offset, length or version.
    /// </summary>
    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iLength, ExcelVersion iVersion)
    {

    }

    #endregion

    #region IBIFFRecord Members

    public override void ClearState()
    {

    }

    #endregion

    #region IBIFFRecord Members

    public override void SetDefaultValue(MellaRio.ExcelVersion iVersion)
    {
        // Zeroing m_iLength marks the default record as empty for every version.
        m_iLength = 0;
    }

    #endregion
}
