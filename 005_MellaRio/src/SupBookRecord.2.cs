/*
 * Reads and writes a record holding a name count and a 16-bit length or marker value, followed in
 * the ordinary form by a name string and a list of sheet-name strings. Two 4-byte forms carry no
 * strings and are recognized by the marker values 1025 and 14849, exposed as IsSelfReference and
 * IsAddIn. WriteRecordData first sizes RecordStream through EnsureDataCapacity, then streams the
 * fields through a RecordWriter. InfillAndGetLength runs its encoding step only while NeedInfill
 * is set.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

#endregion

[RecordType(TBIFFRecord.SupBook)]
[CLSCompliant(false)]
internal class SupBookRecord : BiffRecord3
{
    private bool m_isSelfReference;
    private bool m_isAddIn;
    private ushort m_nameCount;
    private ushort m_urlLength;
    private string m_url;
    private List<string> m_sheetNames;
    private string m_name;

    public bool IsSelfReference
    {
        get
        {
            return m_isSelfReference;
        }
        set
        {
            m_isSelfReference = value;
        }
    }

    public override int GetMinimumRecordSize()
    {
        return 4;
    }

    public override int MaximumRecordSize
    {
        get
        {
            // The self-reference form holds only the two 16-bit fields, so 4 bytes is its upper
            // bound.
            if (m_isSelfReference)
            {
                return 4;
            }
            return base.MaximumRecordSize;
        }
    }

    public string Url
    {
        get
        {
            return m_url;
        }
        set
        {
            m_url = value;
            // Null stores a length of 0; WriteRecordData replaces this length with Name's length
            // when Name is set.
            m_urlLength = (ushort)(m_url != null ? value.Length : 0);
        }
    }

    public string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }

    public List<string> SheetNames
    {
        get
        {
            return m_sheetNames;
        }
        set
        {
            m_sheetNames = value;
        }
    }

    public ushort NameCount
    {
        get
        {
            // Except for self references, the count is recomputed from SheetNames (0 when null),
            // so an assigned value is kept only for self references.
            if (!IsSelfReference)
            {
                m_nameCount = (ushort)(m_sheetNames != null ? m_sheetNames.Count : 0);
            }
            return m_nameCount;
        }
        set
        {
            m_nameCount = value;
            if (!IsSelfReference)
            {
                m_nameCount = (ushort)(m_sheetNames != null ? m_sheetNames.Count : 0);
            }
        }
    }

    public bool IsAddIn
    {
        get
        {
            return m_isAddIn;
        }
        set
        {
            m_isAddIn = value;
        }
    }

    public SupBookRecord()
    {
    }

    public override void ParseRecordData()
    {
        m_nameCount = RecordStream.ReadUInt16(0);
        m_urlLength = RecordStream.ReadUInt16(2);
        // Both marker forms require exactly 4 bytes; e.g. length 4 with 1025 at offset 2 is a self
        // reference and keeps the count read at offset 0.
        m_isSelfReference = m_iLength == 4 && m_urlLength == 1025;
        if (m_isSelfReference)
        {
            return;
        }
        m_isAddIn = m_iLength == 4 && m_urlLength == 14849;
        if (m_isAddIn)
        {
            return;
        }
        int offset = 2;
        int length;
        // The string is read from offset 2, where m_urlLength was read, and its text is stored as
        // both Url and Name.
        string text = RecordStream.ReadString16Bit(offset, out length);
        m_url = text;
        m_name = text;
        offset += length;
        m_sheetNames = new List<string>((int)m_nameCount);
        for (int i = 0; i < m_nameCount; i++)
        {
            string sheetName = RecordStream.ReadString16BitUpdateOffset(ref offset);
            m_sheetNames.Add(sheetName);
            // Checking after each name stops the loop once a name runs past the record; the final
            // check rejects leftover bytes.
            if (offset > m_iLength)
            {
                throw new InvalidRecordException();
            }
        }
        if (offset != m_iLength)
        {
            throw new InvalidRecordException();
        }
    }

    public override void WriteRecordData(ExcelVersion A_0)
    {
        EnsureDataCapacity();
        RecordCache.Clear();
        // For ordinary records the length comes from Name when set; otherwise it stays as the Url
        // setter left it.
        if (m_isSelfReference)
        {
            m_urlLength = 1025;
        }
        else if (m_isAddIn)
        {
            m_urlLength = 14849;
        }
        else if (m_name != null)
        {
            m_urlLength = (ushort)m_name.Length;
        }
        m_iLength = 0;
        RecordWriter writer = new RecordWriter(this, 4);
        writer.ypa(NameCount);
        writer.ypa(m_urlLength);
        if (!m_isSelfReference && !m_isAddIn)
        {
            byte[] buffer = null;
            // Each string buffer takes 2 bytes per character plus 3, e.g. 13 bytes for a
            // 5-character name; the first 2 bytes are skipped because m_urlLength was already
            // written. Name takes precedence over Url, matching the length chosen above.
            int size = m_urlLength * 2 + 3;
            SharedStringTableRecord.EnsureBufferSize(ref buffer, size);
            int offset = 0;
            string url = m_name != null ? m_name : m_url;
            BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, url);
            writer.ypa(buffer, 2, size - 2);
            if (m_sheetNames != null)
            {
                for (int i = 0, count = m_sheetNames.Count; i < count; i++)
                {
                    string sheetName = m_sheetNames[i];
                    size = sheetName.Length * 2 + 3;
                    SharedStringTableRecord.EnsureBufferSize(ref buffer, size);
                    offset = 0;
                    BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, sheetName);
                    // Sheet names are written with their own length prefix, and ype() runs first
                    // when ypa() reports less than the full size.
                    if (writer.ypa() < size)
                    {
                        writer.ype();
                    }
                    writer.ypa(buffer, 0, size);
                }
            }
        }
        m_iLength = writer.ypb();
        ezs = writer.ypj();
        writer.Dispose();
    }

    private void EnsureDataCapacity()
    {
        // The estimate starts with the two 16-bit fields and adds each string as 2 bytes per
        // character plus 3. It adds 4 more bytes each time a sheet name would push the running
        // size past DEF_RECORD_MAX_SIZE, and the running size then restarts at that name.
        int size = 4;
        if (!m_isSelfReference && !m_isAddIn)
        {
            size += 3 + m_urlLength * 2;
            int recordSize = size;
            if (m_sheetNames != null)
            {
                for (int i = 0, count = m_sheetNames.Count; i < count; i++)
                {
                    int stringSize = m_sheetNames[i].Length * 2 + 3;
                    if (recordSize + stringSize > DEF_RECORD_MAX_SIZE)
                    {
                        size += 4;
                        recordSize = 0;
                    }
                    size += stringSize;
                    recordSize += stringSize;
                }
            }
        }
        RecordStream.EnsureCapacity(size);
    }

    public override int InfillAndGetLength(ExcelVersion A_0)
    {
        // The flag is cleared after the call, so later calls only return the stored length.
        if (NeedInfill)
        {
            __n5feceb66ffc86f38d952786c(A_0);
            NeedInfill = false;
        }
        return m_iLength;
    }
}
