/*
 * Holds a view record made of a fixed 24-byte header and up to six trailing strings. Read decodes
 * the header words, along with single bits of the words at offsets 14 and 16, and then reads in
 * order from offset 24 each string whose length is positive. Write lays the same header back out,
 * lets the buffer grow, and appends the strings that have positive lengths, so m_iLength ends as
 * 24 plus the bytes written for them. The string setters keep each length field in step with its
 * string, and that length decides whether Write emits the string.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents a stream "ViewExtendedInfo".
/// </summary>
[RecordType(TBIFFRecord.ViewExtendedInfo)]
[CLSCompliant(false)]
internal partial class ViewExtendedInfoRecord : BiffRecordBase3
{
    /// <summary>
    /// Nul constructor
    /// </summary>
    public ViewExtendedInfoRecord()
    {

    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="iStream">input stream.</param>
    /// <param name="iLength">length of record.</param>
    public ViewExtendedInfoRecord(Stream iStream, out int iLength)
        : base(iStream, out iLength)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dataLength">length of data.</param>
    public ViewExtendedInfoRecord(int dataLength)
        : base(dataLength)
    {
    }

    #region Properties

    public ushort Flags
    {
        get { return m_flags; }
        set { m_flags = value; }
    }

    /// <summary>
    /// Read-only; this value and the other five string lengths change only through their string's
    /// setter or through Read.
    /// </summary>
    public short FirstStringLength
    {
        get { return m_firstStringLength; }
    }

    public short SecondStringLength
    {
        get { return m_secondStringLength; }
    }

    public short ThirdStringLength
    {
        get { return m_thirdStringLength; }
    }

    public ushort Value8
    {
        get { return m_value8; }
        set { m_value8 = value; }
    }

    public ushort Value10
    {
        get { return m_value10; }
        set { m_value10 = value; }
    }

    public ushort Value12
    {
        get { return m_value12; }
        set { m_value12 = value; }
    }

    /// <summary>
    /// There is no setter: the word changes through Read and ItemCount, and Write overlays bits 0,
    /// 5 and 6 from the three Flag14 properties onto it.
    /// </summary>
    public ushort Value14
    {
        get { return m_value14; }
    }

    /// <summary>
    /// Read copies bit 0 of the word at offset 14 into this field as well as into Value14; in
    /// Write, this field and not the word decides that bit.
    /// </summary>
    public bool Flag14Bit0
    {
        get { return m_flag14Bit0; }
        set { m_flag14Bit0 = value; }
    }

    public bool Flag14Bit5
    {
        get { return m_flag14Bit5; }
        set { m_flag14Bit5 = value; }
    }

    public bool Flag14Bit6
    {
        get { return m_flag14Bit6; }
        set { m_flag14Bit6 = value; }
    }

    /// <summary>
    /// Gets or sets the count kept in bits 1 to 4 of the value at offset 14.
    /// </summary>
    public ushort ItemCount
    {
        get
        {
            // Mask 30 selects bits 1 to 4; for example, a word of 21 (binary 10101) masks to 20
            // and shifts down to a count of 10.
            return (ushort)(BiffRecordRaw.GetUInt16BitsByMask(m_value14, (ushort)30) >> 1);
        }
        set
        {
            // Shifting left moves the count into bits 1 to 4; for example, a count of 5 becomes 10
            // (binary 1010) before masking.
            BiffRecordRaw.SetUInt16BitsByMask(ref m_value14, (ushort)30, (ushort)(value << 1));
        }
    }

    /// <summary>
    /// Write puts this whole word at offset 16 and then overwrites bits 0 to 7 from the eight
    /// Flag16 properties, so only the high byte of a value set here survives.
    /// </summary>
    public ushort Value16
    {
        get { return m_value16; }
        set { m_value16 = value; }
    }

    public bool Flag16Bit0
    {
        get { return m_flag16Bit0; }
        set { m_flag16Bit0 = value; }
    }

    public bool Flag16Bit1
    {
        get { return m_flag16Bit1; }
        set { m_flag16Bit1 = value; }
    }

    public bool Flag16Bit2
    {
        get { return m_flag16Bit2; }
        set { m_flag16Bit2 = value; }
    }

    public bool Flag16Bit3
    {
        get { return m_flag16Bit3; }
        set { m_flag16Bit3 = value; }
    }

    public bool Flag16Bit4
    {
        get { return m_flag16Bit4; }
        set { m_flag16Bit4 = value; }
    }

    public bool Flag16Bit5
    {
        get { return m_flag16Bit5; }
        set { m_flag16Bit5 = value; }
    }

    public bool Flag16Bit6
    {
        get { return m_flag16Bit6; }
        set { m_flag16Bit6 = value; }
    }

    public bool Flag16Bit7
    {
        get { return m_flag16Bit7; }
        set { m_flag16Bit7 = value; }
    }

    public short FourthStringLength
    {
        get { return m_fourthStringLength; }
    }

    public short FifthStringLength
    {
        get { return m_fifthStringLength; }
    }

    public short SixthStringLength
    {
        get { return m_sixthStringLength; }
    }

    public string FirstString
    {
        get { return m_firstString; }
        set
        {
            // A null string is refused; an empty string sets the length to 0, and Write then skips
            // that string.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_firstString = value;
            // The stored character count is the length that Read later passes to ReadString for
            // this string.
            m_firstStringLength = (short)value.Length;
        }
    }

    public string SecondString
    {
        get { return m_secondString; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_secondString = value;
            m_secondStringLength = (short)value.Length;
        }
    }

    public string ThirdString
    {
        get { return m_thirdString; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_thirdString = value;
            m_thirdStringLength = (short)value.Length;
        }
    }

    public string FourthString
    {
        get { return m_fourthString; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_fourthString = value;
            m_fourthStringLength = (short)value.Length;
        }
    }

    public string FifthString
    {
        get { return m_fifthString; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_fifthString = value;
            m_fifthStringLength = (short)value.Length;
        }
    }

    public string SixthString
    {
        get { return m_sixthString; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            m_sixthString = value;
            m_sixthStringLength = (short)value.Length;
        }
    }

    #endregion

    #region  Methods

    /// <summary>
    /// Reads the record's fields from its data.
    /// </summary>
    public override void Read()
    {
        // Header layout: flags at 0, the first three string lengths at 2, 4 and 6, four words at 8
        // to 14, a bit-field word at 16, and the last three lengths at 18, 20 and 22.
        m_flags = ReadUInt16(0);
        m_firstStringLength = ReadInt16(2);
        m_secondStringLength = ReadInt16(4);
        m_thirdStringLength = ReadInt16(6);
        m_value8 = ReadUInt16(8);
        m_value10 = ReadUInt16(10);
        m_value12 = ReadUInt16(12);
        m_value14 = ReadUInt16(14);
        // These bits are copied out of the word just read so that each can be set on its own;
        // Write puts them back after writing the word.
        m_flag14Bit0 = ReadBit(14, 0);
        m_flag14Bit5 = ReadBit(14, 5);
        m_flag14Bit6 = ReadBit(14, 6);
        m_value16 = ReadUInt16(16);
        m_flag16Bit0 = ReadBit(16, 0);
        m_flag16Bit1 = ReadBit(16, 1);
        m_flag16Bit2 = ReadBit(16, 2);
        m_flag16Bit3 = ReadBit(16, 3);
        m_flag16Bit4 = ReadBit(16, 4);
        m_flag16Bit5 = ReadBit(16, 5);
        m_flag16Bit6 = ReadBit(16, 6);
        m_flag16Bit7 = ReadBit(16, 7);
        m_fourthStringLength = ReadInt16(18);
        m_fifthStringLength = ReadInt16(20);
        m_sixthStringLength = ReadInt16(22);

        // Strings are read only when the record extends past the 24-byte header; otherwise they
        // keep their previous values, null on a new record, even if a length is positive.
        if (m_iLength > 24)
        {
            int offset = 24;
            // ReadString advances offset past each string, so the strings must be taken in this
            // fixed order, and a zero-length one is skipped without moving the offset.
            if (m_firstStringLength > 0)
            {
                m_firstString = ReadString(ref offset, (int)m_firstStringLength);
            }
            if (m_secondStringLength > 0)
            {
                m_secondString = ReadString(ref offset, (int)m_secondStringLength);
            }
            if (m_thirdStringLength > 0)
            {
                m_thirdString = ReadString(ref offset, (int)m_thirdStringLength);
            }
            if (m_fourthStringLength > 0)
            {
                m_fourthString = ReadString(ref offset, (int)m_fourthStringLength);
            }
            if (m_fifthStringLength > 0)
            {
                m_fifthString = ReadString(ref offset, (int)m_fifthStringLength);
            }
            if (m_sixthStringLength > 0)
            {
                m_sixthString = ReadString(ref offset, (int)m_sixthStringLength);
            }
        }
    }

    /// <summary>
    /// Writes the record's fields into its data.
    /// </summary>
    /// <param name="version">Excel version.</param>
    public override void Write(ExcelVersion version)
    {
        // A record with no buffer gets one just large enough for the header.
        if (m_data == null)
        {
            m_data = new byte[24];
        }

        SetValue(0, m_flags);
        SetValue(2, m_firstStringLength);
        SetValue(4, m_secondStringLength);
        SetValue(6, m_thirdStringLength);
        SetValue(8, m_value8);
        SetValue(10, m_value10);
        SetValue(12, m_value12);
        // The whole word is written first and the separate bits afterwards, so the bit fields
        // override the same bits of m_value14.
        SetValue(14, m_value14);
        SetValue(14, m_flag14Bit0, 0);
        SetValue(14, m_flag14Bit5, 5);
        SetValue(14, m_flag14Bit6, 6);
        SetValue(16, m_value16);
        SetValue(16, m_flag16Bit0, 0);
        SetValue(16, m_flag16Bit1, 1);
        SetValue(16, m_flag16Bit2, 2);
        SetValue(16, m_flag16Bit3, 3);
        SetValue(16, m_flag16Bit4, 4);
        SetValue(16, m_flag16Bit5, 5);
        SetValue(16, m_flag16Bit6, 6);
        SetValue(16, m_flag16Bit7, 7);
        SetValue(18, m_fourthStringLength);
        SetValue(20, m_fifthStringLength);
        SetValue(22, m_sixthStringLength);

        // The length restarts at the header size, and letting the data grow allows the strings to
        // be appended past byte 24.
        m_iLength = 24;
        AutoGrowData = true;

        if (m_firstStringLength > 0)
        {
            // Each WriteString returns the bytes it wrote, so m_iLength serves as both the running
            // write offset and the final length; for example, the 24-byte header plus a string
            // taking 10 bytes gives 34.
            m_iLength += WriteString(m_iLength, m_firstString);
        }
        if (m_secondStringLength > 0)
        {
            m_iLength += WriteString(m_iLength, m_secondString);
        }
        if (m_thirdStringLength > 0)
        {
            m_iLength += WriteString(m_iLength, m_thirdString);
        }
        if (m_fourthStringLength > 0)
        {
            m_iLength += WriteString(m_iLength, m_fourthString);
        }
        if (m_fifthStringLength > 0)
        {
            m_iLength += WriteString(m_iLength, m_fifthString);
        }
        if (m_sixthStringLength > 0)
        {
            m_iLength += WriteString(m_iLength, m_sixthString);
        }
    }
    #endregion
}
