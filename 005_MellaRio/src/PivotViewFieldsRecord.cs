using System;
using System.Text;

/// <summary>
/// Class PivotViewFieldsRecord.
/// </summary>
/// <seealso cref="BiffRecordBase3" />
[System.CLSCompliant(false)]
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotViewFieldsEx)]
internal class PivotViewFieldsRecord : BiffRecordBase3
{
    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="PivotViewFieldsRecord" /> class.
    /// </summary>
    public PivotViewFieldsRecord()
    {
        // New fields start at layout level 10 and visible. Visible is not read or written by the
        // record data.
        m_btLayoutLevel = 10;
        m_bVisible = true;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PivotViewFieldsRecord" /> class.
    /// </summary>
    /// <param name="iMaxRecordSize">Maximum size of the record.</param>
    public PivotViewFieldsRecord(int iMaxRecordSize)
        : base(iMaxRecordSize)
    {
        m_btLayoutLevel = 10;
        m_bVisible = true;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the item count.
    /// </summary>
    public ushort ItemCount
    {
        get { return m_usItemCount; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether all items are shown.
    /// </summary>
    public bool ShowAll
    {
        get { return m_bShowAll; }
        set { m_bShowAll = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether auto show is on.
    /// </summary>
    public bool AutoShow
    {
        get { return m_bAutoShow; }
        set { m_bAutoShow = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether items are sorted ascending.
    /// </summary>
    public bool SortAscending
    {
        get { return m_bSortAscending; }
        set { m_bSortAscending = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is compact.
    /// </summary>
    public bool Compact
    {
        get { return m_bCompact; }
        set { m_bCompact = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is in outline form.
    /// </summary>
    public bool Outline
    {
        get { return m_bOutline; }
        set { m_bOutline = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field can be dragged to rows.
    /// </summary>
    public bool DragToRow
    {
        get { return m_bDragToRow; }
        set { m_bDragToRow = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is hidden.
    /// </summary>
    public bool Hidden
    {
        get { return m_bHidden; }
        set { m_bHidden = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is collapsed.
    /// </summary>
    public bool Collapsed
    {
        get { return m_bCollapsed; }
        set { m_bCollapsed = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is subtotaled.
    /// </summary>
    public bool Subtotaled
    {
        get { return m_bSubtotaled; }
        set { m_bSubtotaled = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether details are shown.
    /// </summary>
    public bool ShowDetail
    {
        get { return m_bShowDetail; }
        set { m_bShowDetail = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether item labels are repeated.
    /// </summary>
    public bool Repeated
    {
        get { return m_bRepeated; }
        set { m_bRepeated = value; }
    }

    /// <summary>
    /// Gets the sort key.
    /// </summary>
    public byte SortKey
    {
        get { return m_btSortKey; }
    }

    /// <summary>
    /// Gets or sets the layout level.
    /// </summary>
    public byte LayoutLevel
    {
        get { return m_btLayoutLevel; }
        set { m_btLayoutLevel = value; }
    }

    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    public ushort Position
    {
        get { return m_usPosition; }
        set { m_usPosition = value; }
    }

    /// <summary>
    /// Gets or sets the capacity.
    /// </summary>
    public ushort Capacity
    {
        get { return m_usCapacity; }
        set { m_usCapacity = value; }
    }

    /// <summary>
    /// Gets or sets the start index.
    /// </summary>
    public ushort StartIndex
    {
        get { return m_usStartIndex; }
        set { m_usStartIndex = value; }
    }

    /// <summary>
    /// Gets or sets the caption.
    /// </summary>
    public string Caption
    {
        get { return m_strCaption; }
        set { m_strCaption = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the field is visible.
    /// </summary>
    public bool Visible
    {
        get { return m_bVisible; }
        set { m_bVisible = value; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Parses the field values from the record data.
    /// </summary>
    public override void ParseFieldValues()
    {
        m_usItemCount = GetUInt16(0);
        m_bShowAll = GetBit(0, 0);
        m_bAutoShow = GetBit(0, 1);
        m_bSortAscending = GetBit(0, 2);
        m_bCompact = GetBit(0, 3);
        m_bOutline = GetBit(0, 4);
        // Bits 5 and 6 of byte 0 and bit 0 of byte 1 are skipped.
        m_bDragToRow = GetBit(0, 7);
        m_bHidden = GetBit(1, 1);
        m_bCollapsed = GetBit(1, 2);
        m_bSubtotaled = GetBit(1, 3);
        m_bShowDetail = GetBit(1, 4);
        m_bRepeated = GetBit(1, 5);
        m_btSortKey = GetByte(2);
        m_btLayoutLevel = GetByte(3);
        m_usPosition = GetUInt16(4);
        m_usCapacity = GetUInt16(6);
        m_usStartIndex = GetUInt16(8);

        // Ten fixed bytes precede the optional caption block. Shorter records end here and keep
        // the caption as it was.
        int iOffset = 10;

        if (m_iLength <= iOffset)
            return;

        int iCaptionLength = GetInt16(iOffset);
        iOffset += 2;
        // The caption length is followed by 8 reserved bytes, matching the two zero Int32 values
        // on write.
        iOffset += 8;

        // A length of zero or below means there is no caption. The 0xFFFF written for an empty
        // caption reads back as -1.
        if (iCaptionLength <= 0)
            return;

        // Reads are bounded by both the declared length and the actual buffer, so a short buffer
        // cannot overrun.
        int iDataEnd = Math.Min(m_iLength, m_data.Length);

        if (iOffset >= iDataEnd)
            return;

        byte btUnicode = m_data[iOffset];
        iOffset++;

        // A nonzero flag byte means UTF-16 with two bytes per character. Otherwise each byte is
        // the low byte of a character (Latin-1).
        Encoding encoding = (btUnicode != 0) ? Encoding.Unicode : Encoding.GetEncoding("iso-8859-1");

        if (btUnicode != 0)
            iCaptionLength *= 2;

        int iAvailable = iDataEnd - iOffset;

        // A truncated caption is cut to the bytes available rather than failing. For example, 5
        // Unicode characters (10 bytes) with 7 bytes left yields the first 7 bytes.
        if (iCaptionLength > iAvailable)
            iCaptionLength = iAvailable;

        m_strCaption = encoding.GetString(m_data, iOffset, iCaptionLength);
    }

    /// <summary>
    /// Writes the field values into the record data.
    /// </summary>
    /// <param name="version">The version.</param>
    public override void WriteFields(MellaRio.ExcelVersion version)
    {
        m_iLength = 10;
        // The buffer starts at the fixed 10 bytes. AutoGrowData lets the caption block extend it.
        m_data = new byte[m_iLength];
        SetUInt16(0, m_usItemCount);
        SetBit(0, m_bShowAll, 0);
        SetBit(0, m_bAutoShow, 1);
        SetBit(0, m_bSortAscending, 2);
        SetBit(0, m_bCompact, 3);
        SetBit(0, m_bOutline, 4);
        SetBit(0, m_bDragToRow, 7);
        SetBit(1, m_bHidden, 1);
        SetBit(1, m_bCollapsed, 2);
        SetBit(1, m_bSubtotaled, 3);
        SetBit(1, m_bShowDetail, 4);
        SetBit(1, m_bRepeated, 5);
        SetByte(2, m_btSortKey);
        SetByte(3, m_btLayoutLevel);
        SetUInt16(4, m_usPosition);
        SetUInt16(6, m_usCapacity);
        SetUInt16(8, m_usStartIndex);

        int iCaptionLength = (m_strCaption != null) ? m_strCaption.Length : 0;
        AutoGrowData = true;

        // 0xFFFF marks a missing caption. A caption longer than 65535 characters would be
        // truncated by the cast.
        if (iCaptionLength != 0)
            SetUInt16(m_iLength, (ushort)iCaptionLength);
        else
            SetUInt16(m_iLength, (ushort)0xFFFF);

        m_iLength += 2;
        SetInt32(m_iLength, 0);
        m_iLength += 4;
        SetInt32(m_iLength, 0);
        m_iLength += 4;

        if (m_strCaption != null && m_strCaption.Length > 0)
        {
            // The caption is always written as UTF-16, so the flag is 1.
            SetByte(m_iLength, (byte)1);
            m_iLength++;
            byte[] arrCaption = Encoding.Unicode.GetBytes(m_strCaption);
            SetBytes(m_iLength, arrCaption);
            m_iLength += arrCaption.Length;
        }
    }
    #endregion

    #region Fields

    private ushort m_usItemCount;
    private bool m_bShowAll;
    private bool m_bAutoShow;
    private bool m_bSortAscending;
    private bool m_bCompact;
    private bool m_bOutline;
    private bool m_bDragToRow;
    private bool m_bHidden;
    private bool m_bCollapsed;
    private bool m_bSubtotaled;
    private bool m_bShowDetail;
    private bool m_bRepeated;
    private byte m_btSortKey;
    private byte m_btLayoutLevel;
    private ushort m_usPosition;
    private ushort m_usCapacity;
    private ushort m_usStartIndex;
    private string m_strCaption;
    private bool m_bVisible;

    #endregion
}
