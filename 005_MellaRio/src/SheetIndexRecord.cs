/*
 * Holds one 16-bit value for a BIFF record. ParseStructure reads it from the record payload, and
 * InfillInternalData writes it back and fixes the stored length at two bytes.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.RefMode)]
[CLSCompliant(false)]
internal class SheetIndexRecord : BiffRecordRaw
{
    /// <summary>
    /// Both the stored length and the two reported size properties use this fixed two-byte payload.
    /// </summary>
    const int DATASIZE = 2;

    /// <summary>
    /// Stays 1 unless ParseStructure or SetSheetIndex replaces it.
    /// </summary>
    [Field(0, 2)]
    private ushort m_fNoA1 = 1;
    
    public ushort GetSheetIndex()
    {
        return m_fNoA1;
    }

    public void SetSheetIndex(ushort value)
    {
        m_fNoA1 = value;
    }

    #region Constructors
    public SheetIndexRecord()
    { }

    public SheetIndexRecord(System.IO.Stream stream, out int iSize)
        : base(stream, out iSize)
    {
    }

    public SheetIndexRecord(int iLen):base(iLen)
    {
    }
    #endregion

    #region Methods

    #region BiffRecordRaw overrides

    public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
    {
        // Reads two bytes at iOffset and nothing else; iLength and version are not used.
        m_fNoA1 = provider.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        m_iLength = DATASIZE;
        provider.WriteUInt16(iOffset, m_fNoA1);
    }

    #endregion

    #endregion

    public override int RecordDataSize
    {
        get { return DATASIZE; }
    }

    public override int StructureSize
    {
        get { return DATASIZE; }
    }
}
