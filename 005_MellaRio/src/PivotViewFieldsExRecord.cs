/*
 * Carries the settings of one pivot field view as a flat byte payload. ReadPayload decodes a fixed
 * 10-byte block of flag bits in bytes 0 and 1, single bytes at 2 and 3 and 16-bit values at 0, 4,
 * 6 and 8. When the record is longer, it also reads a caption preceded by a length, eight skipped
 * bytes and an encoding byte. WritePayload rebuilds that layout in a fresh buffer, always
 * appending the length field and eight zero bytes, plus the text when a caption is set.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using System.Text;

[BiffRecordTypeAttribute(TBIFFRecord.PivotViewFieldsEx)]
[CLSCompliant(false)]
internal class PivotViewFieldsExRecord : BiffRecordBase3
{
    #region Variables

    /// <summary>
    /// Shares bytes 0 and 1 with the flag bits; only ReadPayload assigns it.
    /// </summary>
    private ushort m_iFieldCount;
    private bool m_fOutline;
    private bool m_fCompact;
    private bool m_fDragToRow;
    private bool m_fDragToColumn;
    private bool m_fDragToPage;
    private bool m_fDragToData;
    private bool m_fHiddenItem;
    private bool m_fShowAll;
    private bool m_fAutoSort;
    private bool m_fAutoShow;
    private bool m_fInsertBlankRow;
    private byte m_iSubtotalType;
    private byte m_iPageCount;
    private ushort m_iDataField;
    private ushort m_iColumnField;
    private ushort m_iDataSlot;
    private string m_strCaption;
    private bool m_fVisible;

    #endregion

    public PivotViewFieldsExRecord()
        : base()
    {
        // Page count starts at 10 until ReadPayload overwrites it from byte 3; the visibility flag
        // is neither read nor written by the payload methods here.
        m_iPageCount = 10;
        this.m_fVisible = true;
    }

    public PivotViewFieldsExRecord(int recordLength)
        : base(recordLength)
    {
        m_iPageCount = 10;
        this.m_fVisible = true;
    }

    #region Public Properties

    [CLSCompliant(false)]
    public ushort FieldCount
    {
        get { return m_iFieldCount; }
    }

    [CLSCompliant(false)]
    public bool IsOutline
    {
        get { return m_fOutline; }
        set { m_fOutline = value; }
    }

    [CLSCompliant(false)]
    public bool IsCompact
    {
        get { return m_fCompact; }
        set { m_fCompact = value; }
    }

    [CLSCompliant(false)]
    public bool IsDragToRow
    {
        get { return m_fDragToRow; }
        set { m_fDragToRow = value; }
    }

    [CLSCompliant(false)]
    public bool IsDragToColumn
    {
        get { return m_fDragToColumn; }
        set { m_fDragToColumn = value; }
    }

    [CLSCompliant(false)]
    public bool IsDragToPage
    {
        get { return m_fDragToPage; }
        set { m_fDragToPage = value; }
    }

    [CLSCompliant(false)]
    public bool IsDragToData
    {
        get { return m_fDragToData; }
        set { m_fDragToData = value; }
    }

    [CLSCompliant(false)]
    public bool IsHiddenItem
    {
        get { return m_fHiddenItem; }
        set { m_fHiddenItem = value; }
    }

    [CLSCompliant(false)]
    public bool IsShowAll
    {
        get { return m_fShowAll; }
        set { m_fShowAll = value; }
    }

    [CLSCompliant(false)]
    public bool IsAutoSort
    {
        get { return m_fAutoSort; }
        set { m_fAutoSort = value; }
    }

    [CLSCompliant(false)]
    public bool IsAutoShow
    {
        get { return m_fAutoShow; }
        set { m_fAutoShow = value; }
    }

    [CLSCompliant(false)]
    public bool IsInsertBlankRow
    {
        get { return m_fInsertBlankRow; }
        set { m_fInsertBlankRow = value; }
    }

    /// <summary>
    /// Only ReadPayload assigns this, from byte 2, so a newly built record writes 0 here.
    /// </summary>
    [CLSCompliant(false)]
    public byte SubtotalType
    {
        get { return m_iSubtotalType; }
    }

    [CLSCompliant(false)]
    public byte PageCount
    {
        get { return m_iPageCount; }
        set { m_iPageCount = value; }
    }

    [CLSCompliant(false)]
    public ushort DataField
    {
        get { return m_iDataField; }
        set { m_iDataField = value; }
    }

    [CLSCompliant(false)]
    public ushort ColumnField
    {
        get { return m_iColumnField; }
        set { m_iColumnField = value; }
    }

    [CLSCompliant(false)]
    public ushort DataSlot
    {
        get { return m_iDataSlot; }
        set { m_iDataSlot = value; }
    }

    [CLSCompliant(false)]
    public string Caption
    {
        get { return m_strCaption; }
        set { m_strCaption = value; }
    }

    [CLSCompliant(false)]
    public bool IsVisible
    {
        get { return this.m_fVisible; }
        set { m_fVisible = value; }
    }

    #endregion

    #region Override

    public override void ReadPayload()
    {
        System.Text.Encoding charEncoding;

        // Each flag comes from byte 0 or 1 at the bit position given as the second argument: bits
        // 0-4 and 7 of byte 0, and bits 1-5 of byte 1.
        m_iFieldCount = __n6b51d431df5d7f141cbececc( 0 );
        m_fOutline = __n6b86b273ff34fce19d6b804e( 0, 0 );
        m_fCompact = __n6b86b273ff34fce19d6b804e( 0, 1 );
        m_fDragToRow = __n6b86b273ff34fce19d6b804e( 0, 2 );
        m_fDragToColumn = __n6b86b273ff34fce19d6b804e( 0, 3 );
        m_fDragToPage = __n6b86b273ff34fce19d6b804e( 0, 4 );
        m_fDragToData = __n6b86b273ff34fce19d6b804e( 0, 7 );
        m_fHiddenItem = __n6b86b273ff34fce19d6b804e( 1, 1 );
        m_fShowAll = __n6b86b273ff34fce19d6b804e( 1, 2 );
        m_fAutoSort = __n6b86b273ff34fce19d6b804e( 1, 3 );
        m_fAutoShow = __n6b86b273ff34fce19d6b804e( 1, 4 );
        m_fInsertBlankRow = __n6b86b273ff34fce19d6b804e( 1, 5 );
        m_iSubtotalType = fat( 2 );
        m_iPageCount = fat( 3 );
        m_iDataField = __n6b51d431df5d7f141cbececc( 4 );
        m_iColumnField = __n6b51d431df5d7f141cbececc( 6 );
        m_iDataSlot = __n6b51d431df5d7f141cbececc( 8 );

        int iOffset = 10;
        // The caption block exists only past the fixed 10 bytes: a length at offset 10, then 8
        // skipped bytes, so the encoding byte sits at offset 20.
        if( m_iLength > iOffset )
        {
            int val = fau( iOffset );
            iOffset += 2;
            iOffset += 8;

            if( val > 0 )
            {
                byte isUnicode = fap[iOffset];
                iOffset++;

                // An encoding byte of 0 selects Encoding.Default; any other value selects UTF-16,
                // where the length counts characters and is doubled to give bytes, so 5 characters
                // read 10 bytes from offset 21.
                if ( isUnicode == 0 )
                    charEncoding = Encoding.Default;
                else
                    charEncoding = Encoding.Unicode;

                if ( isUnicode != 0 )
                    val *= 2;

                m_strCaption = charEncoding.GetString( fap, iOffset, val );
            }
        }
    }

    public override void WritePayload(MellaRio.ExcelVersion version)
    {
        // m_iLength also serves as the write offset for everything appended after the fixed block.
        m_iLength = 10;
        fap = new byte[m_iLength];

        // The field count is written first because it occupies bytes 0 and 1; the flag writes that
        // follow then set their bits within those same bytes.
        this.__n5feceb66ffc86f38d952786c( 0, m_iFieldCount );
        this.__n5feceb66ffc86f38d952786c( 0, m_fOutline, 0 );
        this.__n5feceb66ffc86f38d952786c( 0, m_fCompact, 1 );
        this.__n5feceb66ffc86f38d952786c( 0, m_fDragToRow, 2 );
        this.__n5feceb66ffc86f38d952786c( 0, m_fDragToColumn, 3 );
        this.__n5feceb66ffc86f38d952786c( 0, m_fDragToPage, 4 );
        this.__n5feceb66ffc86f38d952786c( 0, m_fDragToData, 7 );
        this.__n5feceb66ffc86f38d952786c( 1, m_fHiddenItem, 1 );
        this.__n5feceb66ffc86f38d952786c( 1, m_fShowAll, 2 );
        this.__n5feceb66ffc86f38d952786c( 1, m_fAutoSort, 3 );
        this.__n5feceb66ffc86f38d952786c( 1, m_fAutoShow, 4 );
        this.__n5feceb66ffc86f38d952786c( 1, m_fInsertBlankRow, 5 );
        this.__n5feceb66ffc86f38d952786c( 2, m_iSubtotalType );
        this.__n5feceb66ffc86f38d952786c( 3, m_iPageCount );
        this.__n5feceb66ffc86f38d952786c( 4, m_iDataField );
        this.__n5feceb66ffc86f38d952786c( 6, m_iColumnField );
        this.__n5feceb66ffc86f38d952786c( 8, m_iDataSlot );

        int captionLength = ( m_strCaption != null ) ? m_strCaption.Length : 0;
        // Set before the first write at offset 10, which lies past the end of the 10-byte array
        // allocated above.
        this.AutoGrowData = true;

        if ( captionLength != 0 )
        {
            this.__n5feceb66ffc86f38d952786c( m_iLength, ( ushort )captionLength );
        }
        else
        {
            // A null or empty caption is marked with 65535 in the length field instead of 0.
            this.__n5feceb66ffc86f38d952786c( m_iLength, ( ushort )65535 );
        }

        m_iLength += 2;
        // Two 4-byte zero values fill offsets 12 to 19, matching the 8 bytes ReadPayload skips.
        fbh( m_iLength, 0 );
        m_iLength += 4;
        fbh( m_iLength, 0 );
        m_iLength += 4;

        // The caption is written only as UTF-16 with encoding byte 1: "Sum" puts 3 at offset 10, 1
        // at offset 20 and 6 text bytes from 21, leaving m_iLength at 27.
        if ( m_strCaption != null && m_strCaption.Length > 0 )
        {
            this.__n5feceb66ffc86f38d952786c( m_iLength, ( byte )1 );
            m_iLength++;

            byte[] data = Encoding.Unicode.GetBytes( this.m_strCaption );
            __n6b86b273ff34fce19d6b804e( m_iLength, data );
            m_iLength += data.Length;
        }
    }
    #endregion
}
