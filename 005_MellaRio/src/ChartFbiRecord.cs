/*
 * Holds a chart font-index record made of five unsigned 16-bit values laid back to back, 10 bytes
 * in all. ParseStructure reads them at offsets 0, 2, 4, 6 and 8 from the start. InfillInternalData
 * sets the stored length and then writes the same fields at the same offsets. ComputeStoreSize
 * always answers 10. The properties FirstValue through FifthValue map one to one onto these five
 * fields in that order.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents font index record of a FBI chart record
/// </summary>
[RecordType(TBIFFRecord.ChartFbi)]
[CLSCompliant(false)]
internal class ChartFbiRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants
    /// <summary>
    /// Five 2-byte fields: 5 × 2 = 10.
    /// </summary>
    private const int DEF_RECORD_SIZE = 10;
    #endregion


    #region Fields

    [RecordField(0, 2)]
    private UInt16 m_iXS = 0;

    [RecordField(2, 2)]
    private UInt16 m_iYS = 0;

    [RecordField(4, 2)]
    private UInt16 m_iWScaleFactor = 0;

    [RecordField(6, 2)]
    private UInt16 m_iHScaleFactor = 0;

    [RecordField(8, 2)]
    private UInt16 m_iVertAlign = 0;

    #endregion

    #region Properties
    public UInt16 FirstValue
    {
        get { return m_iXS; }
        // Assigning only on a change leaves the same end state as a plain assignment, since the
        // field equals value afterwards either way.
        set
        {  if (m_iXS != value) m_iXS = value; }
    }

    public UInt16 SecondValue
    {
        get { return m_iYS; }
        set
        {  if (m_iYS != value) m_iYS = value; }
    }

    public UInt16 ThirdValue
    {
        get { return m_iWScaleFactor; }
        set
        {  if (m_iWScaleFactor != value) m_iWScaleFactor = value; }
    }

    public UInt16 FourthValue
    {
        get { return m_iHScaleFactor; }
        set
        {  if (m_iHScaleFactor != value) m_iHScaleFactor = value; }
    }

    public UInt16 FifthValue
    {
        get { return m_iVertAlign; }
        set
        {  if (m_iVertAlign != value) m_iVertAlign = value; }
    }
    #endregion

    #region Ctor

    public ChartFbiRecord()
    { }

    public ChartFbiRecord(System.IO.Stream iStream, out int iReadedBytes):base(iStream, out iReadedBytes)
    {}

    public ChartFbiRecord(int iReadedBytes):base(iReadedBytes)
    {}
    #endregion

    #region IBiffStorage Members

    public override void ParseStructure(DataProvider iProvider, int iOffset, int iRecordSize, MellaRio.ExcelVersion iVer)
    {
        // Offsets are relative to iOffset, which is not advanced. iRecordSize is not consulted, so
        // the record is taken to hold at least 10 bytes.
        m_iXS = iProvider.ReadUInt16(iOffset);
        m_iYS = iProvider.ReadUInt16(iOffset + 2);
        m_iWScaleFactor = iProvider.ReadUInt16(iOffset + 4);
        m_iHScaleFactor = iProvider.ReadUInt16(iOffset + 6);
        m_iVertAlign = iProvider.ReadUInt16(iOffset + 8);
    }


    public override void InfillInternalData(DataProvider iProvider, int iOffset, MellaRio.ExcelVersion iVer)
    {
        // The length comes from GetStoreSize before writing, so it does not depend on the field
        // values.
        m_iLength = GetStoreSize(iVer);
        iProvider.WriteUInt16(iOffset, m_iXS);
        iProvider.WriteUInt16(iOffset + 2, m_iYS);
        iProvider.WriteUInt16(iOffset + 4, m_iWScaleFactor);
        iProvider.WriteUInt16(iOffset + 6, m_iHScaleFactor);
        iProvider.WriteUInt16(iOffset + 8, m_iVertAlign);
    }

    public override int ComputeStoreSize(MellaRio.ExcelVersion iVer)
    {
        return DEF_RECORD_SIZE;
    }

    #endregion
}
