/*
 * Holds a fixed 8-byte record made of two little-endian Int32 fields at offsets 0 and 4.
 * ParseStructure reads both fields from a DataProvider. InfillInternalData writes constant values
 * rather than the current field values, so values set through the properties are not what it
 * emits. The RecordType property exposes m_flags, and BuildId exposes m_fIndents.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[BiffRecord(TBIFFRecord.UnkEnd)]
[CLSCompliant(false)]
internal class RecalcIdRecord : BiffRecordRaw
{
    #region Private Constants
    const int DEF_RECORD_CODE = 0x01C1;
    const int DEF_FIELDS_INDENT = 101716;
    const int DEF_RECORD_SIZE = 8;
    #endregion

    [BiffField(0, 4, true)]
    private Int32 m_flags;
    [BiffField(4, 4, true)]
    private Int32 m_fIndents;

    #region Properties
    public int RecordType
    {
        get { return m_flags; }
        set { m_flags = value; }
    }
    public int BuildId
    {
        get { return m_fIndents; }
        set { m_fIndents = value; }
    }

    /// <summary>
    /// Minimum and maximum are both 8, so a body of any other length falls outside the declared
    /// range.
    /// </summary>
    public override int MinimumRecordSize
    {
        get { return DEF_RECORD_SIZE; }
    }
    public override int MaximumRecordSize
    {
        get { return DEF_RECORD_SIZE; }
    }
    #endregion

    #region Constructors
    public RecalcIdRecord()
    {
    }

    public RecalcIdRecord(Stream stream, out int iLen)
        : base(stream, out iLen)
    {
    }

    public RecalcIdRecord(int iNumXFs)
        : base(iNumXFs)
    {
    }
    #endregion

    #region Methods

    /// <summary>
    /// Reads the fields in declared order, first at iOffset and then at iOffset + 4; count and
    /// version are ignored.
    /// </summary>
    public override void ParseStructure(DataProvider arrData, int iOffset, int count, ExcelVersion version)
    {
        m_flags = arrData.ReadInt32(iOffset);
        iOffset += 4;
        m_fIndents = arrData.ReadInt32(iOffset);
    }
    #endregion

    /// <summary>
    /// Assigns the constants to the fields and to m_iLength before writing them, so the fields
    /// match what was just written.
    /// </summary>
    public override void InfillInternalData(DataProvider arrData, int iOffset, ExcelVersion version)
    {
        m_flags = DEF_RECORD_CODE;
        m_fIndents= DEF_FIELDS_INDENT;
        m_iLength = DEF_RECORD_SIZE;
        arrData.WriteInt32(iOffset, m_flags);
        arrData.WriteInt32(iOffset + 4, m_fIndents);
    }
}
