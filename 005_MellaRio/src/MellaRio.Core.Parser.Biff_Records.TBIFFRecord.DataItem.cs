/*
 * Reads and writes a binary record made of a 14-byte header and optional text. The header holds a
 * row range, a column range, option flags, an XF index and a 16-bit text length. Parse decodes the
 * fields from fixed offsets in the record data. Serialize rebuilds the data buffer from the fields
 * and appends the text when there is any. A text length of ushort.MaxValue marks absent text, and
 * the Text setter keeps the stored length in step with the string.
 */
using System;
using MellaRio;

#region TBIFFRecord.DataItem
/// <inheritdoc/>
/// <summary>
/// Represents TBIFFRecord.DataItem record
/// </summary>
[BiffRecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.DataItem)]
[CLSCompliant(false)]
internal partial class PackedStringRecord : BiffRecordBase2
{
    #region Constructors
    /// <inheritdoc/>
    public PackedStringRecord()
        : base()
    {
        // Starts with the no-text marker, so a new record serializes with no text until Text is
        // set.
        m_textLength = ushort.MaxValue;
    }
    /// <inheritdoc/>
    public PackedStringRecord(int defValue)
        : base(defValue)
    {
        m_textLength = ushort.MaxValue;
    }
    #endregion


    #region Properties
    [CLSCompliant(false)]
    public UInt16 FirstRow
    {
        get { return m_firstRow; }
        set
        {
            m_firstRow = value;
        }
    }
    [CLSCompliant(false)]
    public UInt16 LastRow
    {
        get { return m_lastRow; }
        set
        {
            m_lastRow = value;
        }
    }
    [CLSCompliant(false)]
    public UInt16 FirstColumn
    {
        get { return m_firstColumn; }
        set
        {
            m_firstColumn = value;
        }
    }
    [CLSCompliant(false)]
    public UInt16 LastColumn
    {
        get { return m_lastColumn; }
        set
        {
            m_lastColumn = value;
        }
    }
    [CLSCompliant(false)]
    public UInt16 OptionFlags
    {
        get { return m_optionFlags; }
        set
        {
            m_optionFlags = value;
        }
    }
    [CLSCompliant(false)]
    public UInt16 XfIndex
    {
        get { return m_xfIndex; }
        set
        {
            m_xfIndex = value;
        }
    }
    [CLSCompliant(false)]
    public UInt16 TextLength
    {
        get { return m_textLength; }
    }
    [CLSCompliant(false)]
    public string Text
    {
        get { return m_text; }
        set
        {
            m_text = value;
            // Null restores the marker; otherwise the character count is stored and Serialize
            // writes it at offset 12.
            if (value == null)
                m_textLength = ushort.MaxValue;
            else
                m_textLength = (ushort)value.Length;
        }
    }
    #endregion
    #region Methods - Paublic
    /// <inheritdoc/>
    public override void Parse()
    {
        m_firstRow = ReadUInt16(0);
        m_lastRow = ReadUInt16(2);
        m_firstColumn = ReadUInt16(4);
        m_lastColumn = ReadUInt16(6);
        m_optionFlags = ReadUInt16(8);
        m_xfIndex = ReadUInt16(10);
        m_textLength = ReadUInt16(12);
        // On the marker no text is read; otherwise ReadString reads m_textLength characters
        // starting right after the header at offset 14.
        if (m_textLength == ushort.MaxValue)
            m_text = null;
        else
            m_text = ReadString(14, m_textLength);
    }
    /// <inheritdoc/>
    public override void Serialize(ExcelVersion version)
    {
        // The header is six UInt16 fields at offsets 0 to 10 plus the length at 12, so a null text
        // gives exactly 14 bytes.
        m_iLength = 14;
        m_data = new byte[m_iLength];
        WriteUInt16(0, m_firstRow);
        WriteUInt16(2, m_lastRow);
        WriteUInt16(4, m_firstColumn);
        WriteUInt16(6, m_lastColumn);
        WriteUInt16(8, m_optionFlags);
        WriteUInt16(10, m_xfIndex);
        WriteUInt16(12, m_textLength);
        if (m_text != null)
        {
            // Growth lets WriteString extend the 14-byte buffer, and its returned byte count is
            // added so m_iLength covers header plus text.
            AutoGrowData = true;
            m_iLength += WriteString(m_iLength, m_text, false, true);
        }
    }
    #endregion
}
#endregion
