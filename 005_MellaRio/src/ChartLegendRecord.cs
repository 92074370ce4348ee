/*
 * Holds a chart legend record: a 16-bit index at offset 0 and a 16-bit flag word at offset 2,
 * whose bits 0 and 1 are also kept as two separate booleans. Parsing fills both the raw word and
 * the booleans from the same bytes. Writing keeps only the low two bits of the word and then
 * overwrites those bits from the booleans, so the booleans decide what is written.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents LEGEND record of a chart
/// </summary>
[RecordType(TBIFFRecord.ChartLegendxn)]
[CLSCompliant(false)]
internal class ChartLegendRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants
    private const int DEF_RECORD_SIZE = 4;
    #endregion

    #region Fields

    [RecordField(0, 2)]
    private ushort m_iIndex = 0xFFFF;

    [RecordField(2, 2)]
    private ushort m_iBitField;

    [RecordField(2, 0, TFieldType.Bit)]
    private bool autoPosition;

    [RecordField(2, 1, TFieldType.Bit)]
    private bool hasFormat;

    #endregion

    #region Properties
    public ushort Index
    {
        get { return m_iIndex; }
        set
        {  if (m_iIndex != value) m_iIndex = value; }
    }

    /// <summary>
    /// Holds the raw word as last parsed or masked by InfillInternalData. Setting IsVisible or
    /// IsOverlay does not update it.
    /// </summary>
    public ushort Flags
    {
        get { return m_iBitField; }
    }

    public bool IsVisible
    {
        get { return autoPosition; }
        set { autoPosition = value; }
    }

    public bool IsOverlay
    {
        get { return hasFormat; }
        set { hasFormat = value; }
    }

    #endregion
      
    #region Ctor

    public ChartLegendRecord()
    { }

    public ChartLegendRecord(System.IO.Stream iStream, out int iReadedBytes):base(iStream, out iReadedBytes)
    {}

    public ChartLegendRecord(int iReadedBytes):base(iReadedBytes)
    {}
    #endregion

    #region IBiffStorage Members

    public override void ParseStructure(DataProvider iProvider, int iOffset, int iRecordSize, MellaRio.ExcelVersion iVer)
    {
        m_iIndex = iProvider.ReadUInt16(iOffset);
        m_iBitField = iProvider.ReadUInt16(iOffset + 2);
        autoPosition = iProvider.ReadBit(iOffset + 2, 0);
        hasFormat = iProvider.ReadBit(iOffset + 2, 1);
    }


    public override void InfillInternalData(DataProvider iProvider, int iOffset, MellaRio.ExcelVersion iVer)
    {
        // Clears bits 2 to 15, so 0x00F7 becomes 0x0003 and only bits 0 and 1 can reach the
        // output. The two WriteBit calls then replace those bits with the booleans.
        m_iBitField &= unchecked((ushort)3);
        iProvider.WriteUInt16(iOffset, m_iIndex);
        iProvider.WriteUInt16(iOffset + 2, m_iBitField);
        iProvider.WriteBit(iOffset + 2, autoPosition, 0);
        iProvider.WriteBit(iOffset + 2, hasFormat, 1);
        // Set directly to the fixed 4 bytes of index plus flag word.
        m_iLength = 4;
    }

    public override int ComputeStoreSize(MellaRio.ExcelVersion iVer)
    {
        return DEF_RECORD_SIZE;
    }

    #endregion
}
