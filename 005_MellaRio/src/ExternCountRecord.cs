/*
 * Stores one unsigned 16-bit count, exposed as Count, at byte offset 0 of the record body.
 * ParseStructure and InfillInternalData read and write exactly those two bytes, and every size
 * method returns 2, so the record has no variable part.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

[ RecordType( TBIFFRecord.ExternCount ) ]
internal partial class ExternCountRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants
    private const int SIZE = 2;
    #endregion

    #region Members
    [RecordField( 0, 2 )]
    private ushort m_usRefCount;
    #endregion

    #region Properties

    public ushort Count
    {
        get { return m_usRefCount; }
        set { m_usRefCount = value; } 
    }


    public override int GetRecordSize()
    {
        return SIZE;
    }

    public override int GetFixedSize()
    {
        return SIZE;
    }

    #endregion

    #region Constructors
    public ExternCountRecord()
        : base()
    {
    }

    public ExternCountRecord(System.IO.Stream iStream, out int iReadBytes)
        : base(iStream, out iReadBytes)
    {
    }

    public ExternCountRecord(int iLen)
        : base(iLen)
    {
    }
    #endregion 

    #region Overrides
    // parsing the binary record structure
    public override void ParseStructure(DataProvider iData, int iOffset, int iLength, ExcelVersion iVersion)
    {
        // iLength and iVersion are not consulted; only the first two bytes at iOffset are read.
        m_usRefCount = iData.ReadUInt16(iOffset);
    }

    // infill the binary record structure
    public override void InfillInternalData(DataProvider iData, int iOffset, ExcelVersion iVersion)
    {
        iData.WriteUInt16(iOffset, m_usRefCount);
        // Fixes the record length at two bytes after writing, replacing any length set earlier.
        m_iLength = SIZE;
    }

    public override int GetStoreSize(ExcelVersion iVersion)
    {
        return SIZE;
    }

    #endregion
}
