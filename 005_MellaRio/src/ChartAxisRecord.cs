/*
 * Holds one chart axis record as a ushort kind followed by four signed 32-bit values, 18 bytes in
 * all. ParseStructure reads the fields in order from the given offset. InfillInternalData sets the
 * stored length from GetStoreSize and then writes the fields back in the same order.
 * ComputeStoreSize reports the fixed size that length is taken from. The four integers are exposed
 * read-only, and only the kind can be set.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents AXIS record of a chart
/// </summary>
[RecordType(TBIFFRecord.ChartAxis)]
[CLSCompliant(false)]
internal class ChartAxisRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants
    /// <summary>
    /// Sum of the field widths: 2 bytes for the kind plus 4 × 4 bytes for the four integers.
    /// </summary>
    private const int DEF_RECORD_SIZE = 18;
    #endregion

    public enum AxisKind
    {
        Category = 0,
        Value = 1,
        Series = 2,
    }

    #region Fields

    [RecordField(0, 2)]
    private ushort m_iType;

    [RecordField(2, 4, true)]
    private int m_iX;

    [RecordField(6, 4, true)]
    private int m_iY;

    [RecordField(10, 4, true)]
    private int m_iWidth;

    [RecordField(14, 4, true)]
    private int m_iHeight;

    #endregion

    #region Properties
    public AxisKind Kind
    {
        // A stored number that matches no named member, such as 7, is returned as an unnamed
        // AxisKind rather than rejected.
        get { return (AxisKind)m_iType; }
        set {  m_iType = (ushort)value; }
    }

    public int Minimum
    {
        get { return m_iX; }
    }

    public int Maximum
    {
        get { return m_iY; }
    }

    public int MajorUnit
    {
        get { return m_iWidth; }
    }

    public int MinorUnit
    {
        get { return m_iHeight; }
    }
    #endregion

    #region Ctor

    public ChartAxisRecord()
    { }

    public ChartAxisRecord(System.IO.Stream iStream, out int iReadedBytes):base(iStream, out iReadedBytes)
    {}

    public ChartAxisRecord(int iReadedBytes):base(iReadedBytes)
    {}
    #endregion

    #region IBiffStorage Members

    public override void ParseStructure(DataProvider iProvider, int iOffset, int iRecordSize, MellaRio.ExcelVersion iVer)
    {
        // Reads at the same offsets the RecordField attributes give, which are 0, 2, 6, 10 and 14.
        // iRecordSize is not consulted, so the record is taken to hold at least 18 bytes.
        m_iType = iProvider.ReadUInt16(iOffset);
        iOffset += 2;
        m_iX = iProvider.ReadInt32(iOffset);
        iOffset += 4;
        m_iY = iProvider.ReadInt32(iOffset);
        iOffset += 4;
        m_iWidth = iProvider.ReadInt32(iOffset);
        iOffset += 4;
        m_iHeight = iProvider.ReadInt32(iOffset);
    }


    public override void InfillInternalData(DataProvider iProvider, int iOffset, MellaRio.ExcelVersion iVer)
    {
        m_iX = m_iY = m_iWidth = m_iHeight = 0;
        // The length is set before any field is written, so it always equals the fixed 18 bytes.
        m_iLength = GetStoreSize(iVer);
        iProvider.WriteUInt16(iOffset, m_iType);
        iOffset += 2;
        iProvider.WriteInt32(iOffset, m_iX);
        iOffset += 4;
        iProvider.WriteInt32(iOffset, m_iY);
        iOffset += 4;
        iProvider.WriteInt32(iOffset, m_iWidth);
        iOffset += 4;
        iProvider.WriteInt32(iOffset, m_iHeight);
    }

    public override int ComputeStoreSize(MellaRio.ExcelVersion iVer)
    {
        return DEF_RECORD_SIZE;
    }

    #endregion
}
