/*
 * Holds a two-byte chart line record: a 16-bit line type plus three flag bits, all stored at the
 * same offset. ParseStructure reads the word and bits 0–2 from that offset, and InfillInternalData
 * writes them back there. The record always reports a store size of 2. The setter names do not
 * match the fields they set, and the interface setters are routed through those differently named
 * public methods.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.ChartLine)]
internal class ChartLineRecord : BiffRecordRaw, IChartLineRecord, IRecordStorage
{
    #region Const
    private const int RecordSize = 2;
    #endregion

    #region Fields
    /// <summary>
    /// The line type fills the whole two-byte word at offset 0, so the three bit fields below share
    /// its lowest bits.
    /// </summary>
    [BiffField(0, 2)]
    private ushort m_usLineType;

    [BiffField(0, 0, TFieldType.Bit)]
    private bool m_bFirst;

    [BiffField(0, 1, TFieldType.Bit)]
    private bool m_bSecond;

    [BiffField(0, 2, TFieldType.Bit)]
    private bool m_bSmoothed;
    #endregion

    #region class properties
    /// <summary>
    /// Gets the line pattern.
    /// </summary>
    public ushort LineType()
    {
        return m_usLineType;
    }

    public bool First()
    {
        return m_bFirst;
    }

    /// <summary>
    /// Sets m_bFirst, not m_bSecond; IChartLineRecord.First(bool) reaches this field through here.
    /// </summary>
    public void Second(bool A_0)
    {
        m_bFirst = A_0;
    }
    void IChartLineRecord.First(bool A_0)
    {
        this.Second(A_0);
    }

    public bool Second()
    {
        return m_bSecond;
    }

    /// <summary>
    /// Sets m_bSecond; IChartLineRecord.Second(bool) forwards here.
    /// </summary>
    public void AutoColor(bool A_0)
    {
        m_bSecond = A_0;
    }
    void IChartLineRecord.Second(bool A_0)
    {
        this.AutoColor(A_0);
    }

    public bool Smoothed()
    {
        return m_bSmoothed;
    }

    /// <summary>
    /// Sets m_bSmoothed despite its name.
    /// </summary>
    public void First(bool A_0)
    {
        m_bSmoothed = A_0;
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ChartLineRecord"/> class.
    /// </summary>
    public ChartLineRecord()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartLineRecord"/> class.
    /// </summary>
    public ChartLineRecord(Stream A_0, out int A_1)
        : base(A_0, out A_1)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartLineRecord"/> class.
    /// </summary>
    public ChartLineRecord(int A_0)
        : base(A_0)
    {
    }
    #endregion

    #region Methods
    public override void ParseStructure(DataProvider A_0, int A_1, int A_2, ExcelVersion A_3)
    {
        // The word and the three bits all come from offset A_1, so the flags repeat bits 0–2 of
        // the line type just read.
        m_usLineType = A_0.ReadUInt16(A_1);
        m_bFirst = A_0.ReadBit(A_1, 0);
        m_bSecond = A_0.ReadBit(A_1, 1);
        m_bSmoothed = A_0.ReadBit(A_1, 2);
    }

    public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
    {
        // Only bits 0–2 survive, e.g. a stored 0x000D becomes 5.
        m_usLineType &= 7;
        A_0.WriteUInt16(A_1, m_usLineType);
        // The flag bits are written after the word at the same offset A_1.
        A_0.WriteBit(A_1, m_bFirst, 0);
        A_0.WriteBit(A_1, m_bSecond, 1);
        A_0.WriteBit(A_1, m_bSmoothed, 2);
        // Matches RecordSize, which GetStoreSize returns.
        m_iLength = 2;
    }

    public override int GetStoreSize(ExcelVersion A_0)
    {
        return RecordSize;
    }

    int IRecordStorage.GetStoreSize(ExcelVersion A_0)
    {
        return GetStoreSize(A_0);
    }
    #endregion
}
