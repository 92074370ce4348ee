/*
 * Models a record that describes one referenced workbook. It is one of three kinds: an internal
 * marker, an external-entry marker, or a document name followed by sheet names. ReadData tells the
 * kinds apart from a 4-byte length and the second 16-bit field, and parses names only for the
 * third kind. WriteData sizes the buffer through EnsureDataSize, picks the second field from the
 * kind flags, and writes names through a RecordWriter that opens a new record when a sheet name
 * does not fit. GetSerializedSize refreshes the data when needed before reporting m_iLength.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.SupBook)]
internal class SupBookRecord : EncryptedRecordBase
{
    #region consts

    /// <summary>
    /// DEF_MIN is the size of a marker-only record: two 16-bit fields.
    /// </summary>
    private const UInt16 DEF_MIN = 0x04;
    private const UInt16 DEF_INTERNAL_FLAG = 0x0401;
    private const UInt16 DEF_EXTERNAL_DOCUMENT_FLAG = 0x3A01;

    #endregion

    #region Fields
    private UInt16 m_pictNum = 0;
    /// <summary>
    /// m_encoding holds the second 16-bit field. For the two marker kinds it is the marker value;
    /// otherwise it is the character count of the document name.
    /// </summary>
    private UInt16 m_encoding = 0;
    private string m_url;
    private string m_docName;
    private List<string> m_sheetNames;
    bool m_isInternal;
    bool m_isExternalEntry;
    #endregion

    #region Properties
    /// <summary>
    /// Indicates that record is internal reference
    /// </summary>
    public bool IsCompressed
    {
        get { return m_isInternal; }
        set { m_isInternal = value; }
    }

    public override int GetFixedDataSize
    {
        get { return DEF_MIN; }
    }

    public override int MaximumRecordSize
    {
        get
        {
            // An internal record is limited to the 4 bytes of its two fields.
            if (m_isInternal)
            {
                return DEF_MIN;
            }
            return base.MaximumRecordSize;
        }
    }

    /// <summary>
    /// Name of external document.
    /// </summary>
    public string SheetName
    {
        get { return m_url; }
        set 
        { 
            m_url = value;
            // Setting the name also sets the character count that is written later, or 0 for null.
            m_encoding = (UInt16)(value == null ? 0 : value.Length);
        }
    }

    /// <summary>
    /// Name of external document as read from file.
    /// </summary>
    public string Title
    {
        get { return m_docName; }
        set { m_docName = value; }
    }

    /// <summary>
    /// Names of the sheets of the external document.
    /// </summary>
    public List<string> Names
    {
        get { return m_sheetNames; }
        set { m_sheetNames = value; }
    }

    /// <summary>
    /// Number of sheets.
    /// </summary>
    public UInt16 NameCount
    {
        get
        {
            // Unless IsCompressed is set, the count follows m_sheetNames, so the setter's value is
            // replaced. Only with IsCompressed does a stored count stay in effect.
            if (!IsCompressed)
            {
                m_pictNum = m_sheetNames != null ? (UInt16)m_sheetNames.Count : (UInt16)0;
            }
            return m_pictNum;
        }
        set
        {
            m_pictNum = value;
            if (!IsCompressed)
            {
                m_pictNum = m_sheetNames != null ? (UInt16)m_sheetNames.Count : (UInt16)0;
            }
        }
    }

    /// <summary>
    /// Indicates that record is a reference without external information.
    /// </summary>
    public bool IsHidden
    {
        get { return m_isExternalEntry; }
        set { m_isExternalEntry = value; }
    }
    #endregion

    public SupBookRecord()
    {
    }

    #region BiffRecordRaw Members

    /// <summary>
    /// Parse record data
    /// </summary>
    public override void ReadData()
    {
        m_pictNum = dataBuffer.ReadUInt16(0);
        m_encoding = dataBuffer.ReadUInt16(2);
        // Both marker kinds need a record of exactly 4 bytes. A 4-byte record with any other
        // second field goes on to name parsing.
        m_isInternal = m_iLength == DEF_MIN && m_encoding == DEF_INTERNAL_FLAG;
        if (m_isInternal)
        {
            return;
        }
        m_isExternalEntry = m_iLength == DEF_MIN && m_encoding == DEF_EXTERNAL_DOCUMENT_FLAG;
        if (m_isExternalEntry)
        {
            return;
        }

        int length;
        int iPosition = 2;
        // The string read starts at offset 2, so its length field is the same 16-bit value just
        // read into m_encoding. Title and SheetName both receive this one string.
        m_url = m_docName = dataBuffer.ReadString16Bit(iPosition, out length);
        iPosition += length;
        m_sheetNames = new List<string>(m_pictNum);
        for (int i = 0; i < m_pictNum; i++)
        {
            m_sheetNames.Add(dataBuffer.ReadString16BitUpdateOffset(ref iPosition));
            // Each sheet name must end inside the record. After the loop, the position must equal
            // the length exactly, so trailing bytes also fail.
            if (iPosition > m_iLength)
            {
                throw new RecordFormatException();
            }
        }
        if (iPosition != m_iLength)
        {
            throw new RecordFormatException();
        }
    }

    public override void WriteData(ExcelVersion version)
    {
        EnsureDataSize();
        blockOffsets.Clear();

        if (m_isInternal)
        {
            // The marker kinds set the second field to their flags. Otherwise Title's length, when
            // present, takes the place of the count set through SheetName.
            m_encoding = DEF_INTERNAL_FLAG;
        }
        else if (m_isExternalEntry)
        {
            m_encoding = DEF_EXTERNAL_DOCUMENT_FLAG;
        }
        else if (m_docName != null)
        {
            m_encoding = (UInt16)m_docName.Length;
        }

        m_iLength = 0;
        RecordWriter writer = new RecordWriter(this, 4);
        writer.WriteUInt16(NameCount);
        writer.WriteUInt16(m_encoding);

        if (!m_isInternal && !m_isExternalEntry)
        {
            byte[] arrStr = null;
            // A 16-bit string here takes 2 length bytes, 1 flag byte and 2 bytes per character;
            // for example, 6 characters give 6*2 + 3 = 15 bytes.
            int len = m_encoding * 2 + 3;
            SstRecord.EnsureArray(ref arrStr, len);
            int offset = 0;
            string str = m_docName != null ? m_docName : m_url;
            BiffRecordRaw.SetString16BitUpdateOffset(arrStr, ref offset, str);
            // The first two bytes, the string's length, are skipped because m_encoding was written
            // above in their place.
            writer.WriteBytes(arrStr, 2, len - 2);

            //Write sheet names
            if (m_sheetNames != null)
            {
                for (int i = 0, count = m_sheetNames.Count; i < count; i++)
                {
                    str = m_sheetNames[i];
                    len = str.Length * 2 + 3;
                    SstRecord.EnsureArray(ref arrStr, len);
                    offset = 0;
                    BiffRecordRaw.SetString16BitUpdateOffset(arrStr, ref offset, str);
                    // A sheet name is not split: when it doesn't fit in what remains of the
                    // current record, the writer starts a new record first.
                    if (writer.RecordRemaining < len)
                    {
                        writer.StartRecord();
                    }
                    writer.WriteBytes(arrStr, 0, len);
                }
            }
        }

        m_iLength = writer.TotalSize;
        encryptedFromIndex = writer.RecordStart;
        writer.Dispose();
    }

    private void EnsureDataSize()
    {
        int size = 4;
        if (!m_isInternal && !m_isExternalEntry)
        {
            // Mirrors the layout WriteData produces. It adds 4 bytes of record header each time a
            // sheet name would push the current record past DEF_RECORD_MAX_SIZE, so the buffer has
            // room for the whole write.
            size += 3 + m_encoding * 2;
            int recordSize = size;
            if (m_sheetNames != null)
            {
                for (int i = 0, count = m_sheetNames.Count; i < count; i++)
                {
                    int len = m_sheetNames[i].Length * 2 + 3;
                    if (recordSize + len > DEF_RECORD_MAX_SIZE)
                    {
                        size += 4;
                        recordSize = 0;
                    }
                    size += len;
                    recordSize += len;
                }
            }
        }
        dataBuffer.EnsureCapacity(size);
    }

    public override int GetSerializedSize(ExcelVersion version)
    {
        // Data is regenerated only while NeedInfill is set. The flag is then cleared, so later
        // calls return the length already computed.
        if (NeedInfill)
        {
            InfillInternalData(version);
            NeedInfill = false;
        }
        return m_iLength;
    }

    #endregion
}
