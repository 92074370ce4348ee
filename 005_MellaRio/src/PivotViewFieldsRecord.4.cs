/*
 * Maps a pivot view field record between typed properties and a byte buffer: four 16-bit header
 * values, a text length and an optional text. ReadData fills the fields from offsets 0 to 8 and
 * then the text from offset 10, and WriteData lays out the same 10-byte header and appends the
 * text. The Text setter keeps the stored text length in step, so Text should be assigned before
 * WriteData runs.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable 108,114,1591
[RecordType(TBIFFRecord.PivotViewFields)]
[CLSCompliant(false)]
internal class PivotViewFieldsRecord : BiffRecordBase2
{
    private ushort m_axisType;

    private ushort m_fieldIndex;

    private ushort m_subtotal;

    private ushort m_itemCount;

    private ushort m_textLength;

    /// <summary>
    /// Null when the record carries no text; the length is kept separately in m_textLength.
    /// </summary>
    private string m_text;

    public PivotViewFieldsRecord()
    {
    }

    public PivotViewFieldsRecord(Stream stream, out int size)
        : base(stream, out size)
    {
    }

    public PivotViewFieldsRecord(int reserve)
        : base(reserve)
    {
    }

    public AxisTypes AxisType
    {
        get
        {
            return (AxisTypes)m_axisType;
        }

        set
        {
            // The cast goes through int to ushort, so only the low 16 bits of the enum value are
            // stored.
            m_axisType = (ushort)(int)value;
        }
    }

    public ushort FieldIndex
    {
        get
        {
            return m_fieldIndex;
        }

        set
        {
            m_fieldIndex = value;
        }
    }

    public SubtotalTypes Subtotal
    {
        get
        {
            return (SubtotalTypes)m_subtotal;
        }

        set
        {
            m_subtotal = (ushort)(int)value;
        }
    }

    public ushort ItemCount
    {
        get
        {
            return m_itemCount;
        }

        set
        {
            m_itemCount = value;
        }
    }

    /// <summary>
    /// Read-only; it changes only through the Text setter or through ReadData.
    /// </summary>
    public ushort TextLength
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
            // Null is stored as 0xFFFF, the same value ReadData treats as no text.
            if (value == null)
            {
                m_textLength = ushort.MaxValue;
            }
            else if (value.Length <= 65535)
            {
                m_textLength = (ushort)value.Length;
            }
            else
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            }
        }
    }

    public override void ReadData()
    {
        m_axisType = __n6b51d431df5d7f141cbececc(0);
        m_fieldIndex = __n6b51d431df5d7f141cbececc(2);
        m_subtotal = __n6b51d431df5d7f141cbececc(4);
        m_itemCount = __n6b51d431df5d7f141cbececc(6);
        m_textLength = __n6b51d431df5d7f141cbececc(8);
        m_text = null;
        // A length of 65535 means no text, so m_text stays null and nothing is read past offset
        // 10.
        if (m_textLength != 65535)
        {
            int length;
            m_text = this.__n5feceb66ffc86f38d952786c(10, (int)m_textLength, out length, false);
        }
    }

    public override void WriteData(ExcelVersion version)
    {
        // The header is always 10 bytes; when text is present it is appended at offset 10 and its
        // size is added to m_iLength.
        m_iLength = 10;
        fba = new byte[m_iLength];
        this.__n5feceb66ffc86f38d952786c(0, m_axisType);
        this.__n5feceb66ffc86f38d952786c(2, m_fieldIndex);
        this.__n5feceb66ffc86f38d952786c(4, m_subtotal);
        this.__n5feceb66ffc86f38d952786c(6, m_itemCount);
        this.__n5feceb66ffc86f38d952786c(8, m_textLength);
        if (m_text != null)
        {
            m_iLength += fbc(10, m_text);
        }
    }
}
