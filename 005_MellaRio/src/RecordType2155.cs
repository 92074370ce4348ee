/*
 * Reads and writes a fixed-layout binary record. The layout holds a flags byte at offset 12, with
 * bits 0 to 4 also kept as separate booleans, a 16-bit text length at 14, and text from 16.
 * ParseStructure fills the fields from a DataProvider, and InfillInternalData writes them back
 * after a 2155 identifier and zeroed bytes 2 to 11. GetStoreSize reports the byte size, and
 * AreEqual compares records by their five bit flags only.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.ChartDataLabels)]
internal class RecordType2155 : BiffRecordRaw, IRecordStorage
{
    public const int FlagsOffset = 12;

    /// <summary>
    /// The whole byte and the five bit fields are stored independently, so changing a BitFlag
    /// property does not update Flags.
    /// </summary>
    [BiffField(12, 1)]
    private byte m_flags;

    [BiffField(12, 0, TFieldType.Bit)]
    private bool m_bitFlagZero;

    [BiffField(12, 1, TFieldType.Bit)]
    private bool m_bitFlagOne;

    [BiffField(12, 2, TFieldType.Bit)]
    private bool m_bitFlagTwo;

    [BiffField(12, 3, TFieldType.Bit)]
    private bool m_bitFlagThree;

    [BiffField(12, 4, TFieldType.Bit)]
    private bool m_bitFlagFour;

    /// <summary>
    /// Holds the character count of m_text and is kept in step by the Text setter, which gives 0
    /// for null.
    /// </summary>
    [BiffField(14, 2)]
    private ushort m_textLength;

    private string m_text;

    public byte Flags
    {
        get
        {
            return m_flags;
        }
    }

    public bool BitFlagZero
    {
        get
        {
            return m_bitFlagZero;
        }
        set
        {
            m_bitFlagZero = value;
        }
    }

    public bool BitFlagOne
    {
        get
        {
            return m_bitFlagOne;
        }
        set
        {
            m_bitFlagOne = value;
        }
    }

    public bool BitFlagTwo
    {
        get
        {
            return m_bitFlagTwo;
        }
        set
        {
            m_bitFlagTwo = value;
        }
    }

    public bool BitFlagThree
    {
        get
        {
            return m_bitFlagThree;
        }
        set
        {
            m_bitFlagThree = value;
        }
    }

    public bool BitFlagFour
    {
        get
        {
            return m_bitFlagFour;
        }
        set
        {
            m_bitFlagFour = value;
        }
    }

    public int TextLength
    {
        get
        {
            return m_textLength;
        }
    }

    public string Text
    {
        get
        {
            return m_text;
        }
        set
        {
            m_text = value;
            m_textLength = (ushort)((value != null) ? value.Length : 0);
        }
    }

    public RecordType2155()
    {
    }

    public RecordType2155(global::System.IO.Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public RecordType2155(int reserve)
        : base(reserve)
    {
    }

    /// <summary>
    /// All positions are fixed offsets from the record start. When the stored length is zero, no
    /// text is read and m_text keeps its previous value.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_flags = provider.ReadByte(offset + 12);
        m_bitFlagZero = provider.ReadBit(offset + 12, 0);
        m_bitFlagOne = provider.ReadBit(offset + 12, 1);
        m_bitFlagTwo = provider.ReadBit(offset + 12, 2);
        m_bitFlagThree = provider.ReadBit(offset + 12, 3);
        m_bitFlagFour = provider.ReadBit(offset + 12, 4);
        m_textLength = provider.ReadUInt16(offset + 14);
        if (m_textLength > 0)
        {
            int bytesRead;
            m_text = provider.ReadString(offset + 16, m_textLength, out bytesRead, false);
        }
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        int start = offset;
        provider.WriteInt16(offset, 2155);
        int position = offset + 2;
        int end = offset + 12;
        // Zeroes bytes 2 through 11, the gap between the identifier and the flags byte.
        while (position < end)
        {
            provider.WriteByte(position, 0);
            position++;
        }
        // The flags byte is written first, and the bit writes then overwrite bits 0 to 4, so for
        // those bits the boolean fields take precedence over m_flags.
        provider.WriteByte(offset + 12, m_flags);
        provider.WriteBit(offset + 12, m_bitFlagZero, 0);
        provider.WriteBit(offset + 12, m_bitFlagOne, 1);
        provider.WriteBit(offset + 12, m_bitFlagTwo, 2);
        provider.WriteBit(offset + 12, m_bitFlagThree, 3);
        provider.WriteBit(offset + 12, m_bitFlagFour, 4);
        // Byte 13 sits between the flags byte and the length and is always written as zero.
        provider.WriteByte(offset + 13, 0);
        provider.WriteUInt16(offset + 14, m_textLength);
        if (m_textLength > 0)
        {
            provider.WriteStringNoLenUpdateOffset(ref offset, m_text);
        }
        m_iLength = offset - start;
    }

    /// <summary>
    /// The 16 fixed bytes, plus one byte and the UTF-16 byte count when text exists; e.g. "Ab"
    /// gives 16 + 1 + 4 = 21.
    /// </summary>
    public override int GetStoreSize(ExcelVersion version)
    {
        int size = 16;
        if (m_textLength > 0)
        {
            size += 1 + Encoding.Unicode.GetByteCount(m_text);
        }
        return size;
    }

    /// <summary>
    /// The explicit interface member forwards to the virtual method, so overrides also apply
    /// through IRecordStorage.
    /// </summary>
    int IRecordStorage.GetStoreSize(ExcelVersion version)
    {
        return GetStoreSize(version);
    }

    /// <summary>
    /// Two nulls are equal, and one null is unequal. Otherwise only the five bit flags are
    /// compared, while Flags, TextLength and Text play no part.
    /// </summary>
    public static bool AreEqual(RecordType2155 left, RecordType2155 right)
    {
        // object.Equals with null checks for a null reference without going through any equality
        // operator defined on the type.
        bool leftIsNull = object.Equals(left, null);
        bool rightIsNull = object.Equals(right, null);
        if (leftIsNull && rightIsNull)
        {
            return true;
        }
        if (leftIsNull || rightIsNull)
        {
            return false;
        }
        if (left.m_bitFlagZero != right.m_bitFlagZero)
        {
            return false;
        }
        if (left.m_bitFlagOne != right.m_bitFlagOne)
        {
            return false;
        }
        if (left.m_bitFlagTwo != right.m_bitFlagTwo)
        {
            return false;
        }
        if (left.m_bitFlagThree != right.m_bitFlagThree)
        {
            return false;
        }
        return left.m_bitFlagFour == right.m_bitFlagFour;
    }

    public static bool AreNotEqual(RecordType2155 left, RecordType2155 right)
    {
        return !AreEqual(left, right);
    }
}
