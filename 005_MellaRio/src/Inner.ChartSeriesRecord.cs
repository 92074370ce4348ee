/// <summary>
/// Chart Series
/// </summary>
[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ChartSeries)]
internal partial class ChartSeriesRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, MellaRio.Core.Parser.Biff_Records.IRecordStorage {
    /// <summary>
    /// Fixed fields length
    /// </summary>
    public const int FixedRecordSize = 12;

    /// <summary>
    /// Series kind
    /// </summary>
    public enum ChartSeriesKind
    {
        Primary = 0,
        Secondary = 1,
        Tertiary = 2,
        Quaternary = 3
    }

    [FieldLayout(0, 2)]
    private ushort m_wXSbehavior;
    [FieldLayout(2, 2)]
    private ushort m_wYSbehavior;
    [FieldLayout(4, 2)]
    private ushort m_wCatCount;
    [FieldLayout(6, 2)]
    private ushort m_wValCount;
    [FieldLayout(8, 2)]
    private ushort m_wBSSbehavior;
    [FieldLayout(10, 2)]
    private ushort m_wBubbleSize;

    /// <summary>
    /// Gets or sets series kind
    /// </summary>
    public ChartSeriesKind Kind
    {
        get
        {
            return (ChartSeriesKind)m_wXSbehavior;
        }
        set
        {
            m_wXSbehavior = (ushort)value;
        }
    }

    /// <summary>
    /// Gets or sets series layout
    /// </summary>
    public ChartSeriesKind Layout
    {
        get
        {
            return (ChartSeriesKind)m_wYSbehavior;
        }
        set
        {
            m_wYSbehavior = (ushort)value;
        }
    }

    /// <summary>
    /// Gets or sets width
    /// </summary>
    public ushort Width
    {
        get
        {
            return m_wCatCount;
        }
        set
        {
            m_wCatCount = value;
        }
    }

    /// <summary>
    /// Gets or sets height
    /// </summary>
    public ushort Height
    {
        get
        {
            return m_wValCount;
        }
        set
        {
            m_wValCount = value;
        }
    }

    /// <summary>
    /// Gets or sets series style
    /// </summary>
    public ChartSeriesKind Style
    {
        get
        {
            return (ChartSeriesKind)m_wBSSbehavior;
        }
        set
        {
            m_wBSSbehavior = (ushort)value;
        }
    }

    /// <summary>
    /// Gets or sets flags
    /// </summary>
    public ushort Flags
    {
        get
        {
            return m_wBubbleSize;
        }
        set
        {
            m_wBubbleSize = value;
        }
    }

    /// <summary>
    /// Return size of record
    /// </summary>
    public override int FixedLength
    {
        get
        {
            return FixedRecordSize; 
        }
    }

    /// <summary>
    /// Get actual length
    /// </summary>
    public override int DefaultLength
    {
        get
        {
            return FixedRecordSize; 
        }
    }

    #region Constructors
    /// <summary>
    /// Create new instance of ChartSeriesRecord
    /// </summary>
    public ChartSeriesRecord()
    {
    }

    /// <summary>
    /// Create new instance from stream
    /// </summary>
    /// <param name="stream">Stream</param>
    public ChartSeriesRecord(System.IO.Stream stream, out int iSize)
        : base(stream, out iSize)
    {
    }

    /// <summary>
    /// Create new instance of ChartSeriesRecord
    /// </summary>
    /// <param name="iCapacity">Initial record capacity</param>
    public ChartSeriesRecord(int iCapacity)
        : base(iCapacity)
    {
    }

    #endregion

    /// <summary>
    /// Parse object form data array
    /// </summary>
    /// <param name="data">Source data</param>
    /// <param name="iOffset">Position in "data" to begin read from</param>
    /// <remarks>Address of allocated memory should be passed by "value" to avoid data corruption</remarks>
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider data, int iOffset, int iArraySize, MellaRio.ExcelVersion version)
    {
        m_wXSbehavior = data.ReadUInt16(iOffset);
        iOffset += 2;
        m_wYSbehavior = data.ReadUInt16(iOffset);
        iOffset += 2;
        m_wCatCount = data.ReadUInt16(iOffset);
        iOffset += 2;
        m_wValCount = data.ReadUInt16(iOffset);
        iOffset += 2;
        m_wBSSbehavior = data.ReadUInt16(iOffset);
        iOffset += 2;
        m_wBubbleSize = data.ReadUInt16(iOffset);
    }

    /// <summary>
    /// Converts object to byte array
    /// </summary>
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider data, int iOffset, MellaRio.ExcelVersion version)
    {
        m_iLength = GetStoreSize(version);

        data.WriteUInt16(iOffset, m_wXSbehavior);
        iOffset += 2;
        data.WriteUInt16(iOffset, m_wYSbehavior);
        iOffset += 2;
        data.WriteUInt16(iOffset, m_wCatCount);
        iOffset += 2;
        data.WriteUInt16(iOffset, m_wValCount);
        iOffset += 2;
        data.WriteUInt16(iOffset, m_wBSSbehavior);
        iOffset += 2;
        data.WriteUInt16(iOffset, m_wBubbleSize);
    }

    /// <summary>
    /// Gets store array size
    /// </summary>
    /// <param name="version">Excel version to handle</param>
    /// <returns></returns>
    public override int GetStoreSize2(MellaRio.ExcelVersion version)
    {
        return FixedRecordSize;
    }
    
} // class ChartSeriesRecord
