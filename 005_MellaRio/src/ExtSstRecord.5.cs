/*
 * Reads and writes the index of the shared string table: a 2-byte bucket size followed by 8-byte
 * entries, one per bucket. ParseBuckets splits the raw data into those entries, and BuildStore
 * writes them back after the bucket size. WriteTo first fills each entry from the string positions
 * of the attached BiffStream, so Stream must be set before writing. CalculateSize gives the same 2
 * + 8 × entries length that BuildStore produces.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Represents a EXTSST record.
/// </summary>
[CLSCompliant(false)]
[BiffRecord(TBIFFRecord.ExtSST)]
internal class ExtSstRecord : BiffRecord2
{
    #region Constructors

    /// <summary>
    /// Creates an instance of ExtSstRecord class.
    /// </summary>
    public ExtSstRecord()
        : base()
    {
    }

    /// <summary>
    /// Creates an instance of ExtSstRecord class.
    /// </summary>
    public ExtSstRecord(int itemDataLength)
        : base(itemDataLength)
    {
    }

    #endregion

    #region Public methods

    public override int WriteTo(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int offset)
    {
        WriteBucketOffsets();
        return base.WriteTo(writer, provider, encryptor, offset);
    }

    public override void ParseBuckets()
    {
        mItemsInBucket = ReadUInt16(0);

        // For m_iLength 30, 28 bytes follow the bucket size: 28 / 8 gives 3 entries, and the
        // 4-byte remainder is read as the extra-bucket flag.
        int iInfoRecordCount = (m_iLength - 2) / 8;
        int iTotalSize = m_iLength - 2;

        if (iTotalSize % 8 != 0)
        {
            m_bHasExtraBucket = ReadInt32(m_iLength - 4) == 10;

            // A remainder that is not a multiple of 4 only throws when the last four bytes also
            // read as 10.
            if (iTotalSize % 4 != 0 && m_bHasExtraBucket)
            {
                throw new RecordFormatException(RecordTableEnumerator.b("⣄", 8));
            }
        }

        m_arrInfoRecords = new ExtSstInfoEntry[iInfoRecordCount];
        int iPos = 2;
        using (ByteArrayDataProvider provider = new ByteArrayDataProvider(m_arrData))
        {
            for (int i = 0; i < iInfoRecordCount; i++)
            {
                ExtSstInfoEntry sstInfoRecord = (ExtSstInfoEntry)RecordFactory.CreateRecord(TBIFFRecord.ExtSSTInfoSub);
                // Entry positions are absolute: the record's stream position plus the entry's
                // offset inside the data.
                sstInfoRecord.StreamPos = StreamPos + iPos;
                sstInfoRecord.ParseStructure(provider, iPos, 8, ExcelVersion.Version97to2003);
                m_arrInfoRecords[i] = sstInfoRecord;

                iPos += 8;
            }
        }
    }

    public override void BuildStore(ExcelVersion version)
    {
        // The version argument is ignored. The buffer is always sized for the 97–2003 layout, and
        // m_iLength then grows from 2 by 8 per entry.
        m_arrData = new byte[GetStoreSize(ExcelVersion.Version97to2003)];
        WriteUInt16(0, mItemsInBucket);
        m_iLength = 2;

        if (m_arrInfoRecords == null)
        {
            return;
        }

        int length = m_arrInfoRecords.Length;

        for (int i = 0; i < length; ++i)
        {
            // Here StreamPos is the entry's offset inside this record's data, not an absolute
            // stream position.
            m_arrInfoRecords[i].StreamPos = m_iLength;

            WriteBytes(m_iLength, m_arrInfoRecords[i].Data, 0, 8);

            m_iLength += 8;
        }
    }

    /// <summary>
    /// Sets the stream position and the offset of the first string of every bucket
    /// from the positions of the strings in the stream.
    /// </summary>
    public void WriteBucketOffsets()
    {
        int streamPosition = (int)m_stream.StreamPos;
        int count = (int)m_stream.StringCount;

        if (count <= 0)
        {
            return;
        }

        int[] itemOffsets = m_stream.GetStringOffsets();
        int[] itemPositions = m_stream.GetStringPositions();

        int i = 0;
        // One entry is filled per BucketSize strings, e.g. 20 strings with BucketSize 8 use
        // entries 0, 1 and 2. Buckets must hold that many entries, and BucketSize must be above
        // zero or the loop never ends.
        for (int iItemPos = 0; iItemPos < count; iItemPos += BucketSize)
        {
            int wItem = itemOffsets[iItemPos];

            ExtSstInfoEntry info = m_arrInfoRecords[i];
            info.BucketStreamPos = streamPosition + itemPositions[iItemPos];
            // Offsets above 65535 are truncated by the cast.
            info.OffsetFromBucketStart = (ushort)wItem;

            ++i;
        }
    }

    public override int CalculateSize(ExcelVersion version)
    {
        int iResult;

        int iItemsCount = 0;
        if (m_arrInfoRecords != null)
        {
            iItemsCount = m_arrInfoRecords.Length;
        }

        // Three entries give 2 + 3 × 8 = 26 bytes; no entries give 2.
        iResult = 2 + iItemsCount * 8;

        return iResult;
    }

    #endregion

    #region Public properties

    public ushort BucketSize
    {
        get { return mItemsInBucket; }
        set { mItemsInBucket = value; }
    }

    public ExtSstInfoEntry[] Buckets
    {
        get { return m_arrInfoRecords; }
        set { m_arrInfoRecords = value; }
    }

    public override int HeaderSize
    {
        get { return 0; }
    }

    public bool HasExtraBucket
    {
        get { return m_bHasExtraBucket; }
    }

    public BiffStream Stream
    {
        get { return m_stream; }
        set { m_stream = value; }
    }

    #endregion

    #region Private class members

    /// <summary>
    /// Eight strings per bucket unless set otherwise.
    /// </summary>
    protected ushort mItemsInBucket = 8;
    protected ExtSstInfoEntry[] m_arrInfoRecords;
    protected bool m_bHasExtraBucket;
    protected BiffStream m_stream;

    #endregion
}
