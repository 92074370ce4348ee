using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Record that holds extended view information: position, option flags,
/// display settings and a set of text values.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ViewExtendedInfo)]
internal class ViewExtendedInfoRecord : BiffRecord3
{
    #region Fields
    private ushort m_usFlags;
    private short m_sNameLength;
    private short m_sCaptionLength;
    private short m_sValueLength;
    private ushort m_usFirstColumn;
    private ushort m_usFirstRow;
    private ushort m_usLastIndex;
    private ushort m_usOptions;
    private bool m_bIsHidden;
    private bool m_bIsLocked;
    private bool m_bIsReadOnly;
    private ushort m_usViewMode;
    private bool m_bShowGrid;
    private bool m_bShowHeaders;
    private bool m_bShowFormulas;
    private bool m_bShowZeros;
    private bool m_bShowOutline;
    private bool m_bShowRuler;
    private bool m_bShowFrozen;
    private bool m_bShowComments;
    private short m_sTitleLength;
    private short m_sDescriptionLength;
    private short m_sLabelLength;
    private string m_strName;
    private string m_strCaption;
    private string m_strValue;
    private string m_strTitle;
    private string m_strDescription;
    private string m_strLabel;
    #endregion

    #region .ctor
    /// <summary>
    /// Creates new instance of <see cref="ViewExtendedInfoRecord"/> class
    /// </summary>
    public ViewExtendedInfoRecord()
    { }

    /// <summary>
    /// Creates new instance of <see cref="ViewExtendedInfoRecord"/> class
    /// </summary>
    /// <param name="stream">Stream to read as record</param>
    /// <param name="readData">Number of bytes read from the stream</param>
    public ViewExtendedInfoRecord(System.IO.Stream stream, out int readData)
        : base(stream, out readData)
    {
    }

    /// <summary>
    /// Creates new instance of <see cref="ViewExtendedInfoRecord"/> class
    /// </summary>
    /// <param name="iLength">Length needed</param>
    public ViewExtendedInfoRecord(int iLength) :
        base(iLength)
    { }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets flags
    /// </summary>
    public ushort Flags
    {
        get
        {
            return m_usFlags;
        }
        set
        {
            m_usFlags = value;
        }
    }

    /// <summary>
    /// Gets length of the name
    /// </summary>
    public short NameLength
    {
        get
        {
            return m_sNameLength;
        }
    }

    /// <summary>
    /// Gets length of the caption
    /// </summary>
    public short CaptionLength
    {
        get
        {
            return m_sCaptionLength;
        }
    }

    /// <summary>
    /// Gets length of the value
    /// </summary>
    public short ValueLength
    {
        get
        {
            return m_sValueLength;
        }
    }

    /// <summary>
    /// Gets or sets first column
    /// </summary>
    public ushort FirstColumn
    {
        get
        {
            return m_usFirstColumn;
        }
        set
        {
            m_usFirstColumn = value;
        }
    }

    /// <summary>
    /// Gets or sets first row
    /// </summary>
    public ushort FirstRow
    {
        get
        {
            return m_usFirstRow;
        }
        set
        {
            m_usFirstRow = value;
        }
    }

    /// <summary>
    /// Gets or sets last index
    /// </summary>
    public ushort LastIndex
    {
        get
        {
            return m_usLastIndex;
        }
        set
        {
            m_usLastIndex = value;
        }
    }

    /// <summary>
    /// Gets options
    /// </summary>
    public ushort Options
    {
        get
        {
            return m_usOptions;
        }
    }

    /// <summary>
    /// Gets or sets IsHidden
    /// </summary>
    public bool IsHidden
    {
        get
        {
            return m_bIsHidden;
        }
        set
        {
            m_bIsHidden = value;
        }
    }

    /// <summary>
    /// Gets or sets IsLocked
    /// </summary>
    public bool IsLocked
    {
        get
        {
            return m_bIsLocked;
        }
        set
        {
            m_bIsLocked = value;
        }
    }

    /// <summary>
    /// Gets or sets IsReadOnly
    /// </summary>
    public bool IsReadOnly
    {
        get
        {
            return m_bIsReadOnly;
        }
        set
        {
            m_bIsReadOnly = value;
        }
    }

    /// <summary>
    /// Gets or sets option level
    /// </summary>
    public ushort OptionLevel
    {
        get
        {
            return (ushort)(BiffRecordRaw.GetUInt16BitsByMask(m_usOptions, 30) >> 1);
        }
        set
        {
            BiffRecordRaw.SetUInt16BitsByMask(ref m_usOptions, 30, (ushort)(value << 1));
        }
    }

    /// <summary>
    /// Gets or sets view mode
    /// </summary>
    public ushort ViewMode
    {
        get
        {
            return m_usViewMode;
        }
        set
        {
            m_usViewMode = value;
        }
    }

    /// <summary>
    /// Gets or sets ShowGrid
    /// </summary>
    public bool ShowGrid
    {
        get
        {
            return m_bShowGrid;
        }
        set
        {
            m_bShowGrid = value;
        }
    }

    /// <summary>
    /// Gets or sets ShowHeaders
    /// </summary>
    public bool ShowHeaders
    {
        get
        {
            return m_bShowHeaders;
        }
        set
        {
            m_bShowHeaders = value;
        }
    }

    /// <summary>
    /// Gets or sets ShowFormulas
    /// </summary>
    public bool ShowFormulas
    {
        get
        {
            return m_bShowFormulas;
        }
        set
        {
            m_bShowFormulas = value;
        }
    }

    /// <summary>
    /// Gets or sets ShowZeros
    /// </summary>
    public bool ShowZeros
    {
        get
        {
            return m_bShowZeros;
        }
        set
        {
            m_bShowZeros = value;
        }
    }

    /// <summary>
    /// Gets or sets ShowOutline
    /// </summary>
    public bool ShowOutline
    {
        get
        {
            return m_bShowOutline;
        }
        set
        {
            m_bShowOutline = value;
        }
    }

    /// <summary>
    /// Gets or sets ShowRuler
    /// </summary>
    public bool ShowRuler
    {
        get
        {
            return m_bShowRuler;
        }
        set
        {
            m_bShowRuler = value;
        }
    }

    /// <summary>
    /// Gets or sets ShowFrozen
    /// </summary>
    public bool ShowFrozen
    {
        get
        {
            return m_bShowFrozen;
        }
        set
        {
            m_bShowFrozen = value;
        }
    }

    /// <summary>
    /// Gets or sets ShowComments
    /// </summary>
    public bool ShowComments
    {
        get
        {
            return m_bShowComments;
        }
        set
        {
            m_bShowComments = value;
        }
    }

    /// <summary>
    /// Gets length of the title
    /// </summary>
    public short TitleLength
    {
        get
        {
            return m_sTitleLength;
        }
    }

    /// <summary>
    /// Gets length of the description
    /// </summary>
    public short DescriptionLength
    {
        get
        {
            return m_sDescriptionLength;
        }
    }

    /// <summary>
    /// Gets length of the label
    /// </summary>
    public short LabelLength
    {
        get
        {
            return m_sLabelLength;
        }
    }

    /// <summary>
    /// Gets or sets the name
    /// </summary>
    public String Name
    {
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            m_strName = value;
            m_sNameLength = (short)value.Length;
        }
        get
        {
            return m_strName;
        }
    }

    /// <summary>
    /// Gets or sets the caption
    /// </summary>
    public String Caption
    {
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            m_strCaption = value;
            m_sCaptionLength = (short)value.Length;
        }
        get
        {
            return m_strCaption;
        }
    }

    /// <summary>
    /// Gets or sets the value
    /// </summary>
    public String Value
    {
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            m_strValue = value;
            m_sValueLength = (short)value.Length;
        }
        get
        {
            return m_strValue;
        }
    }

    /// <summary>
    /// Gets or sets the title
    /// </summary>
    public String Title
    {
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            m_strTitle = value;
            m_sTitleLength = (short)value.Length;
        }
        get
        {
            return m_strTitle;
        }
    }

    /// <summary>
    /// Gets or sets the description
    /// </summary>
    public String Description
    {
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            m_strDescription = value;
            m_sDescriptionLength = (short)value.Length;
        }
        get
        {
            return m_strDescription;
        }
    }

    /// <summary>
    /// Gets or sets the label
    /// </summary>
    public String Label
    {
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            m_strLabel = value;
            m_sLabelLength = (short)value.Length;
        }
        get
        {
            return m_strLabel;
        }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Parses the record data
    /// </summary>
    public override void Parse()
    {
        m_usFlags = GetUInt16(0);
        m_sNameLength = GetInt16(2);
        m_sCaptionLength = GetInt16(4);
        m_sValueLength = GetInt16(6);
        m_usFirstColumn = GetUInt16(8);
        m_usFirstRow = GetUInt16(10);
        m_usLastIndex = GetUInt16(12);
        m_usOptions = GetUInt16(14);
        m_bIsHidden = GetBoolean(14, 0);
        m_bIsLocked = GetBoolean(14, 5);
        m_bIsReadOnly = GetBoolean(14, 6);
        m_usViewMode = GetUInt16(16);
        m_bShowGrid = GetBoolean(16, 0);
        m_bShowHeaders = GetBoolean(16, 1);
        m_bShowFormulas = GetBoolean(16, 2);
        m_bShowZeros = GetBoolean(16, 3);
        m_bShowOutline = GetBoolean(16, 4);
        m_bShowRuler = GetBoolean(16, 5);
        m_bShowFrozen = GetBoolean(16, 6);
        m_bShowComments = GetBoolean(16, 7);
        m_sTitleLength = GetInt16(18);
        m_sDescriptionLength = GetInt16(20);
        m_sLabelLength = GetInt16(22);

        if (m_iLength > 24)
        {
            int startIndex = 24;

            if (m_sNameLength > 0)
                m_strName = GetStringNoHeader(ref startIndex, m_sNameLength);

            if (m_sCaptionLength > 0)
                m_strCaption = GetStringNoHeader(ref startIndex, m_sCaptionLength);

            if (m_sValueLength > 0)
                m_strValue = GetStringNoHeader(ref startIndex, m_sValueLength);

            if (m_sTitleLength > 0)
                m_strTitle = GetStringNoHeader(ref startIndex, m_sTitleLength);

            if (m_sDescriptionLength > 0)
                m_strDescription = GetStringNoHeader(ref startIndex, m_sDescriptionLength);

            if (m_sLabelLength > 0)
                m_strLabel = GetStringNoHeader(ref startIndex, m_sLabelLength);
        }
    }

    /// <summary>
    /// Updates raw structure
    /// </summary>
    /// <param name="version">Excel version to update to</param>
    public override void Serialize(ExcelVersion version)
    {
        // Grow
        if (Data == null)
            Data = new byte[24];

        // Update
        SetUInt16(0, m_usFlags);
        SetInt16(2, m_sNameLength);
        SetInt16(4, m_sCaptionLength);
        SetInt16(6, m_sValueLength);
        SetUInt16(8, m_usFirstColumn);
        SetUInt16(10, m_usFirstRow);
        SetUInt16(12, m_usLastIndex);
        SetUInt16(14, m_usOptions);
        SetBoolean(14, m_bIsHidden, 0);
        SetBoolean(14, m_bIsLocked, 5);
        SetBoolean(14, m_bIsReadOnly, 6);
        SetUInt16(16, m_usViewMode);
        SetBoolean(16, m_bShowGrid, 0);
        SetBoolean(16, m_bShowHeaders, 1);
        SetBoolean(16, m_bShowFormulas, 2);
        SetBoolean(16, m_bShowZeros, 3);
        SetBoolean(16, m_bShowOutline, 4);
        SetBoolean(16, m_bShowRuler, 5);
        SetBoolean(16, m_bShowFrozen, 6);
        SetBoolean(16, m_bShowComments, 7);
        SetInt16(18, m_sTitleLength);
        SetInt16(20, m_sDescriptionLength);
        SetInt16(22, m_sLabelLength);
        m_iLength = 24;
        this.AutoGrowData = true;

        if (m_sNameLength > 0)
            m_iLength += SetStringNoHeader(m_iLength, m_strName);

        if (m_sCaptionLength > 0)
            m_iLength += SetStringNoHeader(m_iLength, m_strCaption);

        if (m_sValueLength > 0)
            m_iLength += SetStringNoHeader(m_iLength, m_strValue);

        if (m_sTitleLength > 0)
            m_iLength += SetStringNoHeader(m_iLength, m_strTitle);

        if (m_sDescriptionLength > 0)
            m_iLength += SetStringNoHeader(m_iLength, m_strDescription);

        if (m_sLabelLength > 0)
            m_iLength += SetStringNoHeader(m_iLength, m_strLabel);
    }
    #endregion
}
