/*
 * Holds a two-byte code page value, parsed from and written to the first two bytes of the record.
 * A new record starts with the value 1200 until ParseStructure or the CodePage setter replaces it.
 * GetRecordSize, GetFixedSize and GetStoreSize all return the same two bytes.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

[ CLSCompliant( false ), RecordType( TBIFFRecord.Codepage ) ]
internal class CodepageRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants
    private const int HEADER_SIZE = 2;
    #endregion

    [  RecordField( 0, 2 ) ]
    private UInt16 m_unCodepage = 1200;

    #region Properties

    public UInt16 CodePage
    {
        get { return m_unCodepage; }
        set { m_unCodepage = value; }
    }

    public override int GetRecordSize()
    {
        return HEADER_SIZE;
    }

    public override int GetFixedSize()
    {
        return HEADER_SIZE;
    }
    #endregion

    #region Constructors
    public CodepageRecord()
        : base()
    {
    }

    public CodepageRecord(System.IO.Stream iStream, out int iReadBytes)
        : base(iStream, out iReadBytes)
    {
    }

    public CodepageRecord(int iLen)
        : base(iLen)
    {
    }
    #endregion 

    #region Overrides
    public override void ParseStructure(DataProvider iData, int iOffset, int iLength, ExcelVersion iVersion)
    {
        // Reads from iOffset regardless of iLength and iVersion, so any bytes past the first two
        // are ignored.
        m_unCodepage = iData.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider iData, int iOffset, ExcelVersion iVersion)
    {
        iData.WriteUInt16(iOffset, m_unCodepage);
        // Resets the stored length to the two bytes just written, whatever length the record had
        // before.
        m_iLength = HEADER_SIZE;
    }

    public override int GetStoreSize(ExcelVersion iVersion)
    {
        return HEADER_SIZE;
    }
    #endregion
}
