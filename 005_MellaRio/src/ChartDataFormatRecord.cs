using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Chart DataFormat record.
/// </summary>
[BiffRecord(TBIFFRecord.ChartDataFormat)]
[CLSCompliant(false)]
internal class ChartDataFormatRecord : BiffRecordRaw, IRecordStorage
{
    #region Fields
    public const int FixedSize = 8;
    #region DataNames
    [BiffField(0, 2)]
    private UInt16 xPoint;
    [BiffField(2, 2)]
    private UInt16 iSeriesIndex;
    [BiffField(4, 2)]
    private UInt16 iSeriesNumber;
    [BiffField(6, 2)]
    private UInt16 flags;
    [BiffField(6, 0, TFieldType.Bit)]
    private bool bInUseFormat;
    #endregion DataNames
    #endregion Fields
    #region Properties

    /// <summary>
    /// Gets or sets <see cref="xPoint"/> property value.
    /// </summary>
    public UInt16 SeriesIndex
    {
        get { return xPoint; }
        set
        {
            xPoint = value;
        }
    }

    /// <summary>
    /// Gets or sets <see cref="iSeriesIndex"/> property value.
    /// </summary>
    public UInt16 PointIndex
    {
        get { return iSeriesIndex; }
        set
        {
            iSeriesIndex = value;
        }
    }

    /// <summary>
    /// Gets or sets <see cref="iSeriesNumber"/> property value.
    /// </summary>
    public UInt16 FormatIndex
    {
        get { return iSeriesNumber; }
        set
        {
            iSeriesNumber = value;
        }
    }

    /// <summary>
    /// Gets <see cref="flags"/> property value.
    /// </summary>
    [CLSCompliant(false)]
    public UInt16 FlagBits
    {
        get { return flags; }
    }


    public bool IsAutoFormat
    {
        get { return bInUseFormat; }
        set { bInUseFormat = value; }
    }
    #endregion Properties

    #region Override Methods

    /// <summary>
    /// Gets the maximum record data size.
    /// </summary>
    public override int MaxLength
    {
        get { return ChartDataFormatRecord.FixedSize; }
    }

    /// <summary>
    /// Gets the minimum record data size.
    /// </summary>
    public override int MinLength
    {
        get { return ChartDataFormatRecord.FixedSize; }
    }

    public ChartDataFormatRecord()
    {
    }

    public ChartDataFormatRecord(int iSize)
        : base(iSize)
    {
    }

    public ChartDataFormatRecord(Stream iStream, out int iOffset)
        : base(iStream, out iOffset)
    {
    }

    /// <summary>
    /// Parses the structure.
    /// </summary>
    /// <param name="provider">Data provider.</param>
    /// <param name="offset">Record data offset.</param>
    /// <param name="wordLen">Length of the record data.</param>
    /// <param name="version">Excel file version.</param>
    public override void ParseStructure(DataProvider provider, int offset, int wordLen, ExcelVersion version)
    {
        SeriesIndex = provider.ReadUInt16(offset);
        offset += 2;
        PointIndex = provider.ReadUInt16(offset);
        offset += 2;
        FormatIndex = provider.ReadUInt16(offset);
        offset += 2;
        flags = provider.ReadUInt16(offset);
        IsAutoFormat = provider.ReadBit(offset, 0);
    }

    /// <summary>
    /// Infills the internal data.
    /// </summary>
    /// <param name="provider">Data provider.</param>
    /// <param name="offset">Offset, start position to write data.</param>
    /// <param name="version">Excel file version.</param>
    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        flags &= 0x0001;
        m_iLength = GetStoreSize(version);
        provider.WriteUInt16(offset, xPoint);
        offset += 2;
        provider.WriteUInt16(offset, iSeriesIndex);
        offset += 2;
        provider.WriteUInt16(offset, iSeriesNumber);
        offset += 2;
        provider.WriteUInt16(offset, this.flags);
        provider.WriteBit(offset, IsAutoFormat, 0);
    }

    /// <summary>
    /// Returns store size of the record.
    /// </summary>
    /// <param name="version">File version.</param>
    /// <returns>Record store size.</returns>
    public override int GetStoreSize(ExcelVersion version)
    {
        return ChartDataFormatRecord.FixedSize;
    }

    int IRecordStorage.GetStoreSize(ExcelVersion version)
    {
        return GetStoreSize(version);
    }
    #endregion
}
