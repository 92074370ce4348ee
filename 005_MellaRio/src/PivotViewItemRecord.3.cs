/*
 * Converts one pivot view item record between its binary form and typed fields. ParseRecord reads
 * an 8-byte header (item type, a flags word, item index, caption length) and then the caption, and
 * SerializeRecord writes the same layout back. Offset 2 holds a flags word whose bits 0 to 3 are
 * also exposed as four booleans. A caption length of 65535 marks a record with no caption, which
 * keeps Text null.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.PivotViewItem)]
[CLSCompliant(false)]
internal partial class PivotViewItemRecord : BiffRecordBase3
{
    public PivotViewItemRecord() { }
    public PivotViewItemRecord(System.IO.Stream stream, out int recordSize) : base(stream, out recordSize) { }
    public PivotViewItemRecord(int iLen) : base(iLen) { }

    public PivotViewItemRecord.ItemTypes ItemType
    {
        get { return (PivotViewItemRecord.ItemTypes)m_usItemType; }
        set { m_usItemType = (ushort)value; }
    }

    /// <summary>
    /// Returns the flags word as last parsed; the four boolean setters do not update it, so it can
    /// differ from them until the record is serialized.
    /// </summary>
    public ushort RecordFlags
    {
        get { return m_usRecordFlags; }
    }

    public bool OptionFlag0
    {
        get { return m_bHide; }
        set { m_bHide = value; }
    }

    public bool OptionFlag1
    {
        get { return m_bHideDetail; }
        set { m_bHideDetail = value; }
    }

    public bool OptionFlag2
    {
        get { return m_bShowAllItem; }
        set { m_bShowAllItem = value; }
    }

    public bool OptionFlag3
    {
        get { return m_bItemDropped; }
        set { m_bItemDropped = value; }
    }

    public ushort ItemIndex
    {
        get { return m_usItemIndex; }
        set { m_usItemIndex = value; }
    }

    public ushort TextLength
    {
        get { return m_usItemCaptionLength; }
    }

    public string Text
    {
        get { return m_strItemCaption; }

        set
        {
            // A null caption is stored as the 65535 length marker, the same value ParseRecord
            // treats as having no caption.
            if (value == null)
            {
                m_usItemCaptionLength = 65535;		//Empty
            }
            else
            {
                // The length has to fit the 16-bit field at offset 6.
                if (value.Length > 65535)
                    throw new ArgumentOutOfRangeException("value", "Text is too long.");

                m_usItemCaptionLength = (ushort)value.Length;
            }

            m_strItemCaption = value;
        }
    }

    public override void ParseRecord()
    {
        m_usItemType = GetUInt16(0);
        m_usRecordFlags = GetUInt16(2);
        // Bits 0 to 3 come from the same word read into m_usRecordFlags.
        m_bHide = GetBit(2, 0);
        m_bHideDetail = GetBit(2, 1);
        m_bShowAllItem = GetBit(2, 2);
        m_bItemDropped = GetBit(2, 3);
        m_usItemIndex = GetUInt16(4);
        m_usItemCaptionLength = GetUInt16(6);
        m_strItemCaption = null;

        if (m_usItemCaptionLength == 65535)
        {		//Empty
            return;
        }

        // The caption starts right after the 8-byte header, and its length comes from offset 6.
        m_strItemCaption = GetStringC(8, m_usItemCaptionLength);
    }

    public override void SerializeRecord(ExcelVersion version)
    {
        m_iLength = 8;
        m_arrBiffData = new byte[m_iLength];

        this.SetUInt16(0, m_usItemType);
        this.SetUInt16(2, m_usRecordFlags);
        // These run after the whole word is written at offset 2, so the booleans override bits 0
        // to 3 of the stored flags.
        this.SetBit(2, m_bHide, 0);
        this.SetBit(2, m_bHideDetail, 1);
        this.SetBit(2, m_bShowAllItem, 2);
        this.SetBit(2, m_bItemDropped, 3);
        this.SetUInt16(4, m_usItemIndex);
        this.SetUInt16(6, m_usItemCaptionLength);

        // With a caption, the length grows past the 8-byte header by the size GetStringSize
        // reports for offset 8.
        if (m_strItemCaption != null)
            m_iLength += GetStringSize(8, m_strItemCaption);
    }
}
