/*
 * Holds one pivot view field entry as a fixed 10-byte header plus an optional caption. Deserialize
 * unpacks the header and caption from m_data into fields. Serialize rebuilds m_data from those
 * same fields, with the same offsets and bits. Callers change the record through the properties
 * between these two steps. Index and Layout have no setters, so they only change through
 * Deserialize.
 */
using System;
using System.Text;


[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotViewFieldsEx)]
[CLSCompliant(false)]
internal class PivotViewFieldsRecord : BiffRecord2
{

    #region Fields
    private UInt16 m_Index;
    private bool m_IsVisible;
    private bool m_IsCompact;
    private bool m_HideColumnField;
    private bool m_IsFiltered;
    private bool m_IsGrouped;
    private bool m_IsExpanded;
    private bool m_ShowTotals;
    private bool m_IsOutline;
    private bool m_IsSorted;
    private bool m_ShowHeaders;
    private bool m_IsDataField;
    private byte m_Layout;
    private byte m_Priority;
    private UInt16 m_RowCount;
    private UInt16 m_ColumnCount;
    private UInt16 m_Options;
    private String m_Caption;
    private bool m_ShowItems;
    #endregion

    #region ctor
    /// <summary>
    /// Both constructors start Priority at 10 and ShowItems at true. A record built in code, rather
    /// than parsed, gets those values.
    /// </summary>
    public PivotViewFieldsRecord()
        : base()
    {
        m_Priority = 10;
        m_ShowItems = true;
    }
    public PivotViewFieldsRecord(int iLength)
        : base(iLength)
    {
        m_Priority = 10;
        m_ShowItems = true;
    }

    #endregion

    #region Properties

    public UInt16 Index
    {
        get { return m_Index; }
    }


    public bool IsVisible
    {
        get { return m_IsVisible; }
        set { m_IsVisible = value; }
    }

    public bool IsCompact
    {
        get { return m_IsCompact; }
        set { m_IsCompact = value; }
    }

    public bool HideColumnField
    {
        get { return m_HideColumnField; }
        set { m_HideColumnField = value; }
    }
    public bool IsFiltered
    {
        get { return m_IsFiltered; }
        set { m_IsFiltered = value; }
    }

    public bool IsGrouped
    {
        get { return m_IsGrouped; }
        set { m_IsGrouped = value; }
    }
    public bool IsExpanded
    {
        get { return m_IsExpanded; }
        set { m_IsExpanded = value; }
    }
    public bool ShowTotals
    {
        get { return m_ShowTotals; }
        set { m_ShowTotals = value; }
    }
    public bool IsOutline
    {
        get { return m_IsOutline; }
        set { m_IsOutline = value; }
    }
    public bool IsSorted
    {
        get { return m_IsSorted; }
        set { m_IsSorted = value; }
    }
    public bool ShowHeaders
    {
        get { return m_ShowHeaders; }
        set { m_ShowHeaders = value; }
    }
    public bool IsDataField
    {
        get { return m_IsDataField; }
        set { m_IsDataField = value; }
    }
    public byte Layout
    {
        get { return m_Layout; }
    }
    public byte Priority
    {
        get { return m_Priority; }
        set { m_Priority = value; }
    }

    public UInt16 RowCount
    {
        get { return m_RowCount; }
        set { m_RowCount = value; }
    }
    public UInt16 ColumnCount
    {
        get { return m_ColumnCount; }
        set { m_ColumnCount = value; }
    }
    public UInt16 Options
    {
        get { return m_Options; }
        set { m_Options = value; }
    }
    public String Caption
    {
        get { return m_Caption; }
        set { m_Caption = value; }
    }
    public bool ShowItems
    {
        get { return m_ShowItems; }
        set { m_ShowItems = value; }
    }
    #endregion

    #region Deserialize

    /// <summary>
    /// Header layout is: Index at offset 0, flags from bits of bytes 0 and 1, Layout at 2, Priority
    /// at 3, RowCount at 4, ColumnCount at 6 and Options at 8.
    /// </summary>
    public override void Deserialize()
    {

        byte bustr;
        Encoding encode;
        int counter;
        int reallength;


        m_Index = GetUInt16(0);

        m_IsVisible = GetBit(0, 0);
        m_IsCompact = GetBit(0, 1);
        m_HideColumnField = GetBit(0, 2);
        m_IsFiltered = GetBit(0, 3);
        m_IsGrouped = GetBit(0, 4);
        m_IsExpanded = GetBit(0, 7);
        m_ShowTotals = GetBit(1, 1);
        m_IsOutline = GetBit(1, 2);
        m_IsSorted = GetBit(1, 3);
        m_ShowHeaders = GetBit(1, 4);
        m_IsDataField = GetBit(1, 5);
        m_Layout = GetByte(2);
        m_Priority = GetByte(3);
        m_RowCount = GetUInt16(4);
        m_ColumnCount = GetUInt16(6);
        m_Options = GetUInt16(8);
        counter = 10;
        // The caption block is only read when the data runs past the 10-byte header. Otherwise
        // Caption keeps its current value.
        if (counter < m_iLength)
        {
            reallength = GetInt16(counter);
            counter += 2;
            // Skips the 8 reserved bytes that Serialize writes as two zero Int32 values, so the
            // encoding flag sits at offset 20.
            counter += 8;
            // A zero or negative count leaves Caption untouched. Serialize writes 0xFFFF for a
            // missing caption; read as a signed 16-bit value that is -1, so no caption is read
            // back.
            if (reallength > 0)
            {
                bustr = m_data[counter];
                counter++;
                if (bustr != 0)
                {
                    encode = Encoding.Unicode;
                }
                else
                {
                    encode = Encoding.Default;
                }
                // The stored count is in characters. A nonzero flag means UTF-16, so the byte
                // count doubles: 5 characters means 10 bytes read from offset 21.
                if (bustr != 0)
                {
                    reallength *= 2;
                }

                m_Caption = encode.GetString(m_data, counter, reallength);
            }
        }

    }

    #endregion

    #region Serialize
    public override void Serialize(MellaRio.ExcelVersion version)
    {
        int captionLength;
        AutoGrowData = true; // We don't know how much space we going to need

        m_iLength = 10;
        m_data = new byte[m_iLength];

        SetUInt16(0, m_Index);
        SetBit(0, m_IsVisible, 0);
        SetBit(0, m_IsCompact, 1);
        SetBit(0, m_HideColumnField, 2);
        SetBit(0, m_IsFiltered, 3);
        SetBit(0, m_IsGrouped, 4);
        SetBit(0, m_IsExpanded, 7);
        SetBit(1, m_ShowTotals, 1);
        SetBit(1, m_IsOutline, 2);
        SetBit(1, m_IsSorted, 3);
        SetBit(1, m_ShowHeaders, 4);
        SetBit(1, m_IsDataField, 5);
        SetByte(2, m_Layout);
        SetByte(3, m_Priority);
        SetUInt16(4, m_RowCount);
        SetUInt16(6, m_ColumnCount);
        SetUInt16(8, m_Options);

        // The count written is the caption's UTF-16 code unit count. It matches what Deserialize
        // doubles to get the byte length.
        captionLength = (m_Caption != null) ? m_Caption.Length : 0;
        if (captionLength != 0)
        {
            SetUInt16(m_iLength, (UInt16)captionLength);
        }
        else
        {
            SetUInt16(m_iLength, (UInt16)0xFFFF);
        }

        m_iLength += 2;
        // Offsets 12 and 16 get zeros. These are the 8 bytes Deserialize skips.
        SetInt32(m_iLength, 0);

        m_iLength += 4;
        SetInt32(m_iLength, 0);

        m_iLength += 4;

        // A caption is always written as UTF-16 with flag byte 1. For "Sum": count 3 at offset 10,
        // flag at 20, 6 bytes at 21 to 26, and the final length is 27. Without a caption the
        // record ends at 20 bytes.
        if (m_Caption != null && m_Caption.Length > 0)
        {
            SetByte(m_iLength, (byte)1);

            m_iLength++;

            byte[] captionBytes = Encoding.Unicode.GetBytes(m_Caption);
            SetBytes(m_iLength, captionBytes);

            m_iLength += captionBytes.Length;
        }
    }
    #endregion


}
