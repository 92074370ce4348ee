/*
 * Holds a list record with a 4-byte header, made of two bytes and a 16-bit word, followed by a
 * variable number of typed values. ParseStructure reads the header and then calls ParseData
 * repeatedly until the bytes consumed reach the record size. Each ParseData call reads a type byte
 * and advances the offset past its value. InfillInternalData writes the header and hands each list
 * entry to WriteData, which picks the type byte from the entry's runtime type and returns the next
 * offset. ComputeStoreSize predicts the written length from the list, and Clone gives the copy its
 * own list.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents CRN record.
/// </summary>
[RecordType(TBIFFRecord.CRN)]
[CLSCompliant(false)]
internal class ValueListRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
    #region Constants
    /// <summary>
    /// Covers only the header, and MinimumRecordSize reports it as the smallest valid record.
    /// </summary>
    private const int DEF_MAIN_RECORD_SIZE = 4;
    private const string MSG_UNKNOWN_TYPE = "Unknown data type";
    /// <summary>
    /// Width of a non-text value after its type byte.
    /// </summary>
    private const int DEF_SINGLE_CELL_RECORD_SIZE = 8;
    /// <summary>
    /// Seven zero bytes that pad a one-byte boolean or error value out to 8 bytes.
    /// </summary>
    private static readonly Byte[] s_arrReserved = new Byte[7];
    #endregion

    #region Types

    /// <summary>
    /// Values of the type byte that precedes each entry. Any other byte makes ParseData throw.
    /// </summary>
    private enum ValueKind
    {
        Blank = 0,
        Number = 1,
        Text = 2,
        Boolean = 4,
        Error = 16
    }

    #endregion


    #region Fields

    [RecordField(0, 1)]
    private byte m_bVariables;
    [RecordField(1, 1)]
    private byte m_bFirstFont;
    [RecordField(2, 2)]
    private UInt16 m_iFirstFontFormatting;

    #region Tail data

    /// <summary>
    /// Entries are double, string, bool or byte, or null for a parsed blank. Values exposes this
    /// list itself, so callers edit it in place.
    /// </summary>
    private List<object> m_lstTail = new List<object>();

    #endregion

    #endregion

    #region Properties

    public override bool NeedDataArray
    {
        get { return true; }
    }

    public byte HeaderByte
    {
        get { return m_bVariables; }
        set { m_bVariables = value; }
    }

    public byte SecondaryByte
    {
        get { return m_bFirstFont; }
        set { m_bFirstFont = value; }
    }

    public ushort HeaderWord
    {
        get { return m_iFirstFontFormatting; }
        set { m_iFirstFontFormatting = value; }
    }

    public override int MinimumRecordSize
    {
        get { return DEF_MAIN_RECORD_SIZE; }
    }

    public List<object> Values
    {
        get { return m_lstTail; }
    }

    #endregion

    #region Ctor

    public ValueListRecord()
    { }

    public ValueListRecord(System.IO.Stream iStream, out int iReadedBytes):base(iStream, out iReadedBytes)
    {
    }

    public ValueListRecord(int iReadedBytes):base(iReadedBytes)
    {}
    #endregion

    #region Methods

    #region Parsing


    public override void ParseStructure(DataProvider iProvider, int iOffset, int iRecordSize, MellaRio.ExcelVersion iVer)
    {
        m_bVariables = iProvider.ReadByte(iOffset);
        m_bFirstFont = iProvider.ReadByte(iOffset + 1);
        m_iFirstFontFormatting = iProvider.ReadUInt16(iOffset + 2);
        // Kept so the loop measures bytes consumed from the record start, header included. For
        // example, with iRecordSize 13, one number entry of 1 + 8 bytes after the 4-byte header
        // brings the count to 13 and ends the loop.
        int iOffsetBefore = iOffset;
        iOffset += 4;

        // Clearing first keeps a reparse from appending to earlier values.
        m_lstTail.Clear();
        while (iOffset - iOffsetBefore < iRecordSize)
            m_lstTail.Add(ParseData(iProvider, ref iOffset));

    }
    #endregion

    #region Infilling

    public override void InfillInternalData(DataProvider iProvider, int iOffset, MellaRio.ExcelVersion iVer)
    {
        // The length is taken from ComputeStoreSize's prediction before any byte is written, not
        // from the final offset.
        m_iLength = GetStoreSize(iVer);

        iProvider.WriteByte(iOffset, m_bVariables);
        iProvider.WriteByte(iOffset + 1, m_bFirstFont);
        iProvider.WriteUInt16(iOffset + 2, m_iFirstFontFormatting);
        iOffset += 4;

        for (int i = 0, len = m_lstTail.Count; i < len; i++)
            iOffset = WriteData(iProvider, iOffset, m_lstTail[i]);
    }

    private object ParseData(DataProvider iProvider, ref int offset)
    {
        object value = null;
        // The post-increment moves offset past the type byte, so each case starts at the value.
        ValueKind type = (ValueKind)iProvider.ReadByte(offset++);

        switch (type)
        {
            case ValueKind.Blank:
                // A blank yields a null entry and skips 11 bytes.
                offset += 11;
                break;
            case ValueKind.Number:
                value = iProvider.ReadDouble(offset);
                offset += 8;
                break;
            case ValueKind.Text:
                // The string reader advances offset itself by however many bytes the text used.
                value = iProvider.ReadString16BitUpdateOffset(ref offset);
                break;
            case ValueKind.Boolean:
                value = iProvider.ReadBoolean(offset);
                offset += 8;
                break;
            case ValueKind.Error:
                value = iProvider.ReadByte(offset);
                offset += 8;
                break;
            default:
                throw new ApplicationException(MSG_UNKNOWN_TYPE);
        }

        return value;
    }
    private int WriteData(DataProvider iProvider, int offset, object value)
    {
        // Null entries are rejected, and no branch writes a blank.
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        else if (value is double)
        {
            //type
            iProvider.WriteByte(offset, (byte)ValueKind.Number);
            offset++;
            //value
            iProvider.WriteDouble(offset, (double)value);
            offset += 8;
        }
        else if (value is string)
        {
            //type
            iProvider.WriteByte(offset, (byte)ValueKind.Text);
            offset++;
            //value
            string valStr = value as string;
            iProvider.WriteString16BitUpdateOffset(ref offset, valStr);
            // An empty string gets one extra zero byte after whatever the string writer emitted.
            if (valStr.Length == 0)
                iProvider.WriteByte(offset++, 0);
        }
        else if (value is bool)
        {
            //type
            iProvider.WriteByte(offset, (byte)ValueKind.Boolean);
            offset++;
            //value
            iProvider.WriteByte(offset++, (byte)(((bool)value) ? 1 : 0));
            iProvider.WriteBytes(offset, s_arrReserved);
            offset += s_arrReserved.Length;            
        }
        else if (value is byte)
        {
            //type
            iProvider.WriteByte(offset++, (byte)ValueKind.Error);
            //value
            iProvider.WriteByte(offset++, (byte)value);
            iProvider.WriteBytes(offset, s_arrReserved);
            offset += s_arrReserved.Length;
        }
        else
            throw new ArgumentOutOfRangeException(MSG_UNKNOWN_TYPE);

        return offset;
    }

    /// <summary>
    /// For example, the values {1.5, "ab", true} give 4 + 9 + (4 + 2 × 2) + 9 = 30 bytes.
    /// </summary>
    public override int ComputeStoreSize(MellaRio.ExcelVersion iVer)
    {
        //operands data:
        int finalSize = DEF_MAIN_RECORD_SIZE;

        //array information
        int i = 0;
        int len = m_lstTail.Count;
        while (i < len)
        {
            object value = m_lstTail[i];
            string valStr = value as string;

            if (valStr != null)
                finalSize += 4 + valStr.Length * 2;
            else
                finalSize += 1 + DEF_SINGLE_CELL_RECORD_SIZE;
            i++;
        }

        return finalSize;
    }
    #endregion

    public override object Clone()
    {
        ValueListRecord cloned = (ValueListRecord)base.Clone();
        // A new list, so adding or removing values on the copy leaves this record's list
        // unchanged. The entries themselves are shared.
        cloned.m_lstTail = new List<object>(m_lstTail);
        return cloned;
    }
    #endregion
}
