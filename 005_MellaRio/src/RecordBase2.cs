/*
 * Holds a spreadsheet record whose data continues in further records and tracks where each piece
 * ends. FillRecord creates the RecordReader and a new RecordEnds list; OnDataChanged then appends
 * every continuation record's data to Data and records cumulative end offsets. WriteData calls
 * PrepareData, which builds a RecordSource whose change handler can supply a header length to use
 * instead of m_iLength, then writes the 4-byte header and encrypts each piece separately so the
 * headers between pieces are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

[CLSCompliant(false)]
internal abstract partial class RecordBase2 : SpreadsheetRecordBase, ICloneable
{
    /// <summary>
    /// Created by FillRecord; TryReadRecords throws while it is null.
    /// </summary>
    protected RecordReader RecordReader;

    private RecordSource m_source;

    protected RecordSource Source
    {
        get
        {
            if (m_source == null)
            {
                throw new ArgumentNullException();
            }

            return m_source;
        }
    }

    /// <summary>
    /// Offsets in Data where each piece ends, starting with the data length before continuations
    /// were appended.
    /// </summary>
    protected internal List<int> RecordEnds = new List<int>();
    /// <summary>
    /// Negative means the header carries m_iLength; OnSourceChanged assigns it from the source.
    /// </summary>
    private int m_overrideLength = -1;

    protected RecordBase2() : base()
    {
    }

    protected RecordBase2(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    protected RecordBase2(int size) : base(size)
    {
    }

    public override void OnDataChanged()
    {
        TryReadRecords();
    }

    public override void PrepareData(ExcelVersion version)
    {
        this.AutoGrowData = true;
        this.m_source = CreateSource();
    }

    protected virtual RecordSource CreateSource()
    {
        RecordSource result = new RecordSource(this);
        result.qbe(new EventHandler(this.OnSourceChanged));
        return result;
    }

    public override int FillRecord(BinaryReader reader, DataProvider provider, IDecryptor decryptor,
        byte[] buffer)
    {
        RecordEnds = new List<int>();
        RecordReader = new RecordReader(reader, decryptor, provider);
        return base.FillRecord(reader, provider, decryptor, buffer);
    }

    public override int WriteData(BinaryWriter writer, IEncryptor encryptor, int streamPosition)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        // Runs on every write, creating a new source and subscribing OnSourceChanged again.
        PrepareData(ExcelVersion.Version97to2003);

        if (m_iLength < 0)
        {
            throw new ApplicationException("Invalid record content length.");
        }

        writer.Write((ushort)m_iCode);

        if (m_overrideLength >= 0)
        {
            writer.Write((ushort)m_overrideLength);
        }
        else
        {
            writer.Write((ushort)m_iLength);
        }

        streamPosition += 4;

        if (Data.Length < m_iLength)
        {
            throw new ApplicationException("Record data is shorter than its length: " + GetType().Name);
        }

        if (encryptor != null)
        {
            int startOffset = StartDecodingOffset;
            int count = RecordEnds.Count;
            DataProvider provider = new ByteArrayDataProvider(Data);

            if (count > 0)
            {
                // The last piece ends at m_iLength. With StartDecodingOffset 0, RecordEnds [100]
                // and m_iLength 150, bytes 0 to 100 are encrypted at position P, then 104 to 150
                // at P + 104, stepping over the 4 header bytes between pieces.
                RecordEnds.Add(m_iLength);
                count++;
                int offset = StartDecodingOffset;
                for (int i = 0; i < count; i++)
                {
                    int end = RecordEnds[i];
                    int length = end - offset;
                    encryptor.Encrypt(provider, offset, length, streamPosition);
                    streamPosition += length + 4;
                    offset = end + 4;
                }
            }
            else
            {
                // Without piece ends the body after startOffset is one block, encrypted at the
                // matching stream position.
                encryptor.Encrypt(provider, startOffset, m_iLength - startOffset, streamPosition + startOffset);
            }
        }

        writer.Write(Data, 0, m_iLength);
        return m_iLength + 4;
    }

    protected virtual bool TryReadRecords()
    {
        if (RecordReader == null)
        {
            throw new ArgumentNullException("reader");
        }

        RecordReader.anzy();
        // Ends start at the current data length: with Data and m_iLength both 100 and
        // continuations of 50 and 30 bytes, RecordEnds becomes [100, 150, 180] and Data grows to
        // 180 bytes.
        int position = Data.Length;
        RecordEnds.Clear();
        RecordEnds.Add(position);
        ((IEnumerator)RecordReader).Reset();
        int totalLength;
        List<byte[]> records = ReadRecords(out totalLength, ref position);
        int count = records.Count;

        if (count > 0)
        {
            // Only the first m_iLength bytes of the old Data are kept ahead of the appended
            // records.
            byte[] combined = new byte[totalLength + m_iLength];
            Buffer.BlockCopy(Data, 0, combined, 0, m_iLength);
            int offset = m_iLength;
            for (int i = 0; i < count; i++)
            {
                byte[] record = records[i];
                int length = record.Length;
                Buffer.BlockCopy(record, 0, combined, offset, length);
                offset += length;
            }

            Data = combined;
        }

        return count > 0;
    }

    protected List<byte[]> ReadRecords(out int totalLength, ref int position)
    {
        ((IEnumerator)RecordReader).Reset();
        List<byte[]> records = new List<byte[]>();
        totalLength = 0;
        while (((IEnumerator)RecordReader).MoveNext())
        {
            // Each end is the running position plus the length AddRecordData reports, so an
            // override that collects different bytes must return their length.
            int length = AddRecordData(records, RecordReader.anzx());
            position = position + length;
            totalLength = totalLength + length;
            RecordEnds.Add(position);
        }

        return records;
    }

    protected virtual int AddRecordData(List<byte[]> recordCollection, BiffRecordRaw record)
    {
        if (recordCollection == null)
        {
            throw new ArgumentNullException("recordCollection");
        }

        if (record == null)
        {
            throw new ArgumentNullException("record");
        }

        byte[] data = record.Data;
        // The record's own array is stored, not a copy.
        recordCollection.Add(data);
        return data.Length;
    }

    protected virtual void OnSourceChanged(object sender, EventArgs e)
    {
        RecordSource source = (RecordSource)sender;
        // The handler removes itself through qbg before reading qbb into m_overrideLength.
        source.qbg(new EventHandler(this.OnSourceChanged));
        m_overrideLength = source.qbb();
    }

    protected void AppendRecord(TBIFFRecord record)
    {
        RecordReader.anzz(record);
    }

    public override object Clone()
    {
        RecordBase2 result = (RecordBase2)base.Clone();
        // RecordEnds is reassigned from DeepCopyHelper.CloneBiffRecordList instead of being left
        // as base.Clone set it.
        result.RecordEnds = DeepCopyHelper.CloneBiffRecordList(RecordEnds);
        return result;
    }
}
