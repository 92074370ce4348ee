/*
 * Holds a cell tooltip: a 2-byte identifier that must be 0x0800, an 8-byte cell address, then
 * UTF-16 text ending in a null character. Read checks the identifier, the byte parity and the
 * terminator, then strips the terminator. The TipText setter leaves a value alone if it already
 * ends in '\0' and otherwise appends a suffix. GetSize and Write both take 10 header bytes plus
 * the encoded text.
 */
using System;
using System.Collections.Generic;
using System.Text;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[BiffRecordAttribute(TBIFFRecord.QuickTip)]
internal class QuickTipRecord : BiffRecord2
{
    #region const
    private const ushort DEF_RECORD_ID = 0x0800;
    # endregion Const

    #region data

    private TAddr m_location;
    private string m_tooltip = string.Empty;
    private ushort m_id = DEF_RECORD_ID;
    #endregion

    #region Properties

    /// <summary>
    /// Cell range the tip belongs to.
    /// </summary>
    public TAddr Location
    {
        get { return m_location; }
        set { m_location = value; }
    }

    public string TipText
    {
        get { return m_tooltip; }
        set
        {
            // A null or empty value produces just the appended suffix, because concatenating with
            // null yields the other operand.
            m_tooltip = (!string.IsNullOrEmpty(value) && value[value.Length - 1] == '\0') ? value : value + RecordTableEnumerator.b("", 15);
        }
    }

    public override int MinimumRecordSize
    {
        get { return 10; }
    }
    #endregion

    #region Methods

    #region Public

    public QuickTipRecord()
    {
    }

    public QuickTipRecord(int iRecordType)
        : base(iRecordType)
    {
    }

    public override void Read()
    {
        m_id = ReadUInt16(0);

        if (m_id != DEF_RECORD_ID)
            throw new RecordFormatException(RecordTableEnumerator.b("", 3));

        // The text is UTF-16 after an even 10-byte header, so an odd total length cannot hold
        // whole characters.
        if (m_iLength % 2 != 0)
            throw new RecordFormatException();

        m_location = ReadAddr(2);
        m_tooltip = Encoding.Unicode.GetString(m_arrData, 10, m_iLength - 10);

        // The first null must also be the last character: an embedded null or a missing terminator
        // makes this index differ from Length - 1 and throws.
        int iZero = m_tooltip.IndexOf('\0');

        if (iZero != m_tooltip.Length - 1)
            throw new RecordFormatException(RecordTableEnumerator.b("", 3));

        m_tooltip = m_tooltip.Remove(iZero, 1);
    }

    public override void Write(ExcelVersion version)
    {
        m_arrData = new byte[GetStoreSize(ExcelVersion.Version97to2003)];
        this.WriteUInt16(0, m_id);
        m_iLength = 2;
        this.WriteAddr(m_iLength, m_location);
        m_iLength += 8;
        byte[] temp = System.Text.Encoding.Unicode.GetBytes(m_tooltip);
        int length = temp.Length;
        this.WriteArray(m_iLength, temp);
        m_iLength += length;
    }

    public override int GetSize(ExcelVersion version)
    {
        // Two bytes per UTF-16 code unit; for example, "Hi\0" gives 10 + 6 = 16.
        return 10 + System.Text.Encoding.Unicode.GetByteCount(m_tooltip);
    }

    #endregion
    #endregion
}
