/*
 * Represents a supporting-book record in one of two special four-byte forms, or in a full form
 * that carries a name and a list of string entries. ReadFields tells the forms apart by the record
 * length and the second 16-bit word. In the full form it reads the name and the entries and checks
 * that they end exactly at the record length. WriteTo first sizes the buffer through
 * EnsureBufferCapacity, then writes the entry count, the length word and the strings through a
 * RecordWriter. GetLength calls a version-specific step only while NeedInfill is set, then returns
 * m_iLength.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

#pragma warning disable 108,114,1591
[RecordType(TBIFFRecord.SupBook)]
[CLSCompliant(false)]
internal class SupBookRecord : BiffRecord3
{
    /// <summary>
    /// Stored in the length word of a 4-byte record to mark the compact form.
    /// </summary>
    private const ushort SelfReferenceMarker = 0x0401;

    /// <summary>
    /// Stored in the same word of a 4-byte record to mark the extended form.
    /// </summary>
    private const ushort AddInMarker = 0x3A01;

    private bool m_isCompactForm;

    private bool m_isExtended;

    private ushort m_entryCount;

    private ushort m_labelLength;

    private string m_label;

    private List<string> m_entries;

    private string m_caption;

    public bool IsCompactForm
    {
        get
        {
            return m_isCompactForm;
        }

        set
        {
            m_isCompactForm = value;
        }
    }

    public override int GetMinimumRecordSize
    {
        get
        {
            return 4;
        }
    }

    public override int MaximumRecordSize
    {
        get
        {
            // The compact form never grows past its 4-byte header, while the extended form falls
            // through to the base limit.
            if (m_isCompactForm)
            {
                return 4;
            }

            return base.MaximumRecordSize;
        }
    }

    public string Label
    {
        get
        {
            return m_label;
        }

        set
        {
            m_label = value;
            // Null gives 0, and the cast to ushort keeps only the low 16 bits of a longer length.
            m_labelLength = ((value != null) ? ((ushort)value.Length) : ((ushort)0));
        }
    }

    public string Caption
    {
        get
        {
            return m_caption;
        }

        set
        {
            m_caption = value;
        }
    }

    public List<string> Entries
    {
        get
        {
            return m_entries;
        }

        set
        {
            m_entries = value;
        }
    }

    public ushort EntryCount
    {
        get
        {
            // Outside the compact form the count is always recomputed from m_entries, so a stored
            // count matters only in the compact form.
            if (!IsCompactForm)
            {
                m_entryCount = ((m_entries != null) ? ((ushort)m_entries.Count) : ((ushort)0));
            }

            return m_entryCount;
        }

        set
        {
            m_entryCount = value;
            // The assigned value survives only in the compact form; otherwise it is replaced by
            // the list count, which is 0 when the list is null.
            if (!IsCompactForm)
            {
                m_entryCount = ((m_entries != null) ? ((ushort)m_entries.Count) : ((ushort)0));
            }
        }
    }

    public bool IsExtended
    {
        get
        {
            return m_isExtended;
        }

        set
        {
            m_isExtended = value;
        }
    }

    public SupBookRecord()
    {
    }

    public override void ReadFields()
    {
        m_entryCount = eyz.ReadUInt16(0);
        m_labelLength = eyz.ReadUInt16(2);
        // Both markers count only when the record is exactly 4 bytes; any other length is read as
        // the full form.
        m_isCompactForm = m_iLength == 4 && m_labelLength == SelfReferenceMarker;
        if (m_isCompactForm)
        {
            return;
        }

        m_isExtended = m_iLength == 4 && m_labelLength == AddInMarker;
        if (m_isExtended)
        {
            return;
        }

        // The name is read starting at offset 2, the same word that m_labelLength came from, and
        // both Label and Caption receive it.
        int offset = 2;
        int length;
        m_label = m_caption = eyz.ReadString16Bit(offset, out length);
        offset += length;
        m_entries = new List<string>(m_entryCount);
        for (int i = 0; i < m_entryCount; i++)
        {
            string entry = eyz.ReadString16BitUpdateOffset(ref offset);
            m_entries.Add(entry);
            // This is checked after every entry, so a count that is too large fails as soon as
            // reading runs past the record.
            if (offset > m_iLength)
            {
                throw new InvalidRecordStateException();
            }
        }

        // Bytes left over after the last entry are rejected as well.
        if (offset != m_iLength)
        {
            throw new InvalidRecordStateException();
        }
    }

    public override void WriteTo(ExcelVersion version)
    {
        EnsureBufferCapacity();
        ezb.Clear();
        // The length word is chosen before writing: a marker for either special form, otherwise
        // the caption length, and failing that the value already set through Label or read from
        // the record.
        if (m_isCompactForm)
        {
            m_labelLength = SelfReferenceMarker;
        }
        else if (m_isExtended)
        {
            m_labelLength = AddInMarker;
        }
        else if (m_caption != null)
        {
            m_labelLength = (ushort)m_caption.Length;
        }

        m_iLength = 0;
        RecordWriter writer = new RecordWriter(this, 4);
        writer.yog(EntryCount);
        writer.yog(m_labelLength);
        if (!m_isCompactForm && !m_isExtended)
        {
            byte[] buffer = null;
            // Allows two bytes per character plus three; for example, a 5-character name needs 13
            // bytes.
            int size = m_labelLength * 2 + 3;
            SharedStringTable.ResizeBuffer(ref buffer, size);
            int offset = 0;
            string name = (m_caption != null) ? m_caption : m_label;
            BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, name);
            // Only bytes from index 2 onward are written, because the length word was already
            // written just above.
            writer.yog(buffer, 2, size - 2);
            if (m_entries != null)
            {
                int count = m_entries.Count;
                for (int i = 0; i < count; i++)
                {
                    string entry = m_entries[i];
                    size = entry.Length * 2 + 3;
                    SharedStringTable.ResizeBuffer(ref buffer, size);
                    offset = 0;
                    BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, entry);
                    if (writer.yog() < size)
                    {
                        writer.yok();
                    }

                    writer.yog(buffer, 0, size);
                }
            }
        }

        // The length and ezc are taken from the writer before Dispose, which is the writer's last
        // use.
        m_iLength = writer.yoh();
        ezc = writer.yop();
        writer.Dispose();
        writer = null;
    }

    /// <summary>
    /// Estimates the bytes WriteTo needs, using m_labelLength as it stands when called: 4 for the
    /// two header words, then 3 plus two per character for the name and for each entry. When an
    /// entry would push the running record size past DEF_RECORD_MAX_SIZE, 4 more bytes are counted
    /// and the running size restarts from that entry. For example, a 5-character name and two
    /// 3-character entries give 4 + 13 + 9 + 9 = 35.
    /// </summary>
    private void EnsureBufferCapacity()
    {
        int capacity = 4;
        if (!m_isCompactForm && !m_isExtended)
        {
            capacity += 3 + m_labelLength * 2;
            int recordSize = capacity;
            if (m_entries != null)
            {
                int count = m_entries.Count;
                for (int i = 0; i < count; i++)
                {
                    int entrySize = m_entries[i].Length * 2 + 3;
                    if (recordSize + entrySize > DEF_RECORD_MAX_SIZE)
                    {
                        capacity += 4;
                        recordSize = 0;
                    }

                    capacity += entrySize;
                    recordSize += entrySize;
                }
            }
        }

        eyz.EnsureCapacity(capacity);
    }

    public override int GetLength(ExcelVersion version)
    {
        // The flag is cleared after the call, so later calls return m_iLength directly.
        if (NeedInfill)
        {
            __n5feceb66ffc86f38d952786c(version);
            NeedInfill = false;
        }

        return m_iLength;
    }
}
