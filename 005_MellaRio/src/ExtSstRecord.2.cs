/*
 * Reads and writes the record that indexes the shared string table: a 2-byte bucket size followed
 * by 8-byte entries, one for each bucket of strings. OnDataChanged parses raw data into entries
 * and BuildData writes them back. WriteTo first calls FixupOffsets, which takes positions and
 * sizes from the linked SharedStringTableRecord, so SetSourceSst must be called before writing.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

/// <summary>
/// Index into the shared string table, one entry per bucket of strings.
/// </summary>
[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.ExtSST)]
internal partial class ExtSstRecord : SpreadsheetRecordBase
{
    public ushort GetBucketSize()
    {
        return bucketSize;
    }

    public void SetBucketSize(ushort value)
    {
        bucketSize = value;
    }

    public ExtSstInfo[] GetEntries()
    {
        return entries;
    }

    public void SetEntries(ExtSstInfo[] value)
    {
        entries = value;
    }

    public override int GetReservedCount()
    {
        return 0;
    }

    public bool IsCompact()
    {
        return isCompact;
    }

    public SharedStringTableRecord GetSourceSst()
    {
        return sourceSst;
    }

    public void SetSourceSst(SharedStringTableRecord value)
    {
        sourceSst = value;
    }

    /// <summary>
    /// Bucket size defaults to 8 strings per entry.
    /// </summary>
    public ExtSstRecord()
    {
        bucketSize = 8;
    }

    public ExtSstRecord(int itemsInBucketSize)
        : base(itemsInBucketSize)
    {
        bucketSize = 8;
    }

    public override int WriteTo(BinaryWriter writer, DataProvider dataProvider, IEncryptor encryptor, int nAccumulatedOffset)
    {
        FixupOffsets();
        return base.WriteTo(writer, dataProvider, encryptor, nAccumulatedOffset);
    }

    public override void OnDataChanged()
    {
        bucketSize = ReadUInt16(0);

        // After the 2-byte bucket size the rest is whole entries; a length of 42 gives 40 bytes
        // and 5 entries, with any remainder ignored here.
        int count = (m_iLength - 2) / 8;
        int entriesSize = m_iLength - 2;

        // When trailing bytes are not a multiple of 8, the last 4 bytes are read as a marker, and
        // a value of 10 marks the record as compact.
        if (entriesSize % 8 != 0)
        {
            if (entriesSize % 4 == 0)
            {
                int marker = ReadInt32(m_iLength - 4);
                isCompact = marker == 10;
            }
            else
            {
                int marker = ReadInt32(m_iLength - 4);
                isCompact = marker == 10;
                // A compact marker with trailing bytes that are also not a multiple of 4 is
                // treated as an invalid record.
                if (isCompact)
                {
                    throw new InvalidRecordException(RecordTableEnumerator.b("", 3));
                }
            }
        }

        entries = new ExtSstInfo[count];
        int offset = 2;

        using (ByteArrayDataProvider provider = new ByteArrayDataProvider(Data))
        {
            for (int i = 0; i < count; i++)
            {
                ExtSstInfo info = (ExtSstInfo)RecordFactory2.CreateRecord(TBIFFRecord.ExtSSTInfoSub);
                // Each entry's stream position is the record's own position plus its byte offset,
                // so entry 2 sits 18 bytes in.
                info.StreamPos = StreamPos + offset;
                info.ParseStructure(provider, offset, 8, ExcelVersion.Version97to2003);
                entries[i] = info;

                offset += 8;
            }
        }
    }

    public override void BuildData(ExcelVersion version)
    {
        // The buffer is sized from GetStoreSize, and m_iLength serves as the write cursor.
        Data = new byte[GetStoreSize(ExcelVersion.Version97to2003)];

        WriteUInt16(0, bucketSize);

        m_iLength = 2;

        if (entries != null)
        {
            int count = entries.Length;
            for (int i = 0; i < count; i++)
            {
                // On build, an entry's position is its offset within this record, not within the
                // stream.
                entries[i].StreamPos = m_iLength;
                WriteBytes(m_iLength, entries[i].Data, 0, 8);
                m_iLength += 8;
            }
        }
    }

    public void FixupOffsets()
    {
        // Entry k describes string k times the bucket size: with 20 unique strings and a bucket
        // size of 8, strings 0, 8 and 16 fill entries 0, 1 and 2, so entries must hold at least
        // that many items.
        int sstPosition = (int)sourceSst.StreamPos;
        int uniqueCount = (int)sourceSst.GetUniqueCount();

        // An empty table leaves the entries untouched.
        if (uniqueCount <= 0)
        {
            return;
        }

        int[] sizes = sourceSst.GetEntrySizes();
        int[] offsets = sourceSst.GetEntryOffsets();

        int stringIndex = 0;
        int entryIndex = 0;

        while (stringIndex < uniqueCount)
        {
            int size = sizes[stringIndex];
            ExtSstInfo info = entries[entryIndex];

            info.SetStreamPosition(sstPosition + offsets[stringIndex]);
            info.SetOffsetInRecord((ushort)size);

            stringIndex += GetBucketSize();
            entryIndex++;
        }
    }

    public override int GetDataSize(ExcelVersion version)
    {
        int count = 0;

        if (entries != null)
        {
            count = entries.Length;
        }

        // Three entries give 2 + 24 = 26 bytes.
        return 2 + count * 8;
    }
}
