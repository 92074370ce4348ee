/// <summary>
/// Base for records whose body carries on into following records read from the stream, which
/// encryption must then treat part by part. FillRecord sets up a segment reader and a fresh offset
/// list before the base fill. TryBuildEncryptedData, run from OnDataChanged, appends the bytes of
/// each following record to Data and notes in recordOffsets where each part ends. Serialize writes
/// a 4-byte header and the body, and when it gets an encryptor it uses those offsets to encrypt
/// each part separately, stepping over 4 bytes between parts. A length reported by the notifier
/// replaces m_iLength in the header.
/// </summary>
[System.CLSCompliant(false)]
internal abstract class EncryptableRecordBase : RawDataRecord, System.ICloneable
{
    /// <summary>
    /// Created on each FillRecord call; ReadSegments and TryBuildEncryptedData enumerate the
    /// following records through it.
    /// </summary>
    protected RecordSegmentReader segmentReader;
    /// <summary>
    /// Set by InitializeData and null until then.
    /// </summary>
    private RecordChangeNotifier notifier;
    /// <summary>
    /// Throws instead of returning null, so InitializeData must have run first.
    /// </summary>
    protected RecordChangeNotifier GetNotifier()
    {
        if (notifier == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ǖǗǥǟ", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ǢǦǔǗǖǕǵǭǪǰǭǙǔǥǟǴǨǩǥǔ", 14));
        }
        return notifier;
    }
    /// <summary>
    /// Data offsets where each part ends; Serialize treats every entry as a boundary that is
    /// followed by 4 header bytes.
    /// </summary>
    protected internal System.Collections.Generic.List<int> recordOffsets = new System.Collections.Generic.List<int>();
    /// <summary>
    /// -1 means the notifier has reported no length; any value of 0 or more replaces m_iLength when
    /// the header is written.
    /// </summary>
    private int changedLength = -1;
    protected EncryptableRecordBase()
    {

    }
    protected EncryptableRecordBase(System.IO.Stream stream, out int itemSize)
    : base(stream, out itemSize)
    {

    }
    protected EncryptableRecordBase(int length)
    : base(length)
    {

    }
    public override void OnDataChanged()
    {
        TryBuildEncryptedData();
    }
    public override void InitializeData(MellaRio.ExcelVersion version)
    {
        AutoGrowData = true;
        // Replaces any earlier notifier with a new one that is subscribed to OnNotifierChanged.
        notifier = CreateNotifier();
    }
    protected virtual RecordChangeNotifier CreateNotifier()
    {
        RecordChangeNotifier result = new RecordChangeNotifier(this);
        result.AddChangedHandler(new System.EventHandler(this.OnNotifierChanged));
        return result;
    }
    public override int FillRecord(System.IO.BinaryReader reader, MellaRio.Core.Parser.Biff_Records.DataProvider provider, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor, byte[] buffer)
    {
        // A new list and a new reader on each fill keep the boundaries and segments of an earlier
        // read out of this one; both are set before the base fill runs.
        recordOffsets = new System.Collections.Generic.List<int>();
        segmentReader = new RecordSegmentReader(reader, decryptor, provider);
        return base.FillRecord(reader, provider, decryptor, buffer);
    }
    public override int Serialize(System.IO.BinaryWriter writer, MellaRio.Core.Spreadsheet.Security.IEncryptor encryptor, int streamPosition)
    {
        int startOffset;
        int segmentCount;
        ByteArrayDataProvider dataProvider;
        int segmentStart;
        int segmentEnd;
        int segmentLength;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ǖǗǥǟ", 6));
        }
        InitializeData(MellaRio.ExcelVersion.Version97to2003);
        if (m_iLength < 0)
        {
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ǼǷǪǳǫǸǥǯmnǢǦǥǟǥǣǷǤǙǤǙǸǥǝǮǣǢǹǳǹǦǲǥǷǕǭǵǢǪǥǴǮǨ", 6));
        }
        // The header is the record code and the length as two 16-bit values, which is why
        // streamPosition then advances by 4 and the return value adds 4 to m_iLength.
        writer.Write((ushort)m_iCode);
        if (changedLength >= 0)
        {
            writer.Write((ushort)changedLength);
        }
        else
        {
            writer.Write((ushort)m_iLength);
        }
        streamPosition += 4;
        // Data must hold at least m_iLength bytes, because exactly that many are written below.
        if (Data.Length < m_iLength)
        {
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ǖǗǥǟ", 6) + GetType().Name);
        }
        if (encryptor != null)
        {
            startOffset = StartDecodingOffset;
            segmentCount = recordOffsets.Count;
            dataProvider = new ByteArrayDataProvider(Data);
            // With no boundaries, the body from StartDecodingOffset to m_iLength is encrypted as
            // one block, and its stream position is shifted by the same start.
            if (segmentCount <= 0)
            {
                encryptor.Encrypt(dataProvider, startOffset, m_iLength - startOffset, streamPosition + startOffset);
            }
            else
            {
                // The body end becomes the last boundary. For boundaries [100], m_iLength 150 and
                // a start of 8, bytes 8 to 100 are encrypted at streamPosition. Bytes 104 to 150
                // are then encrypted at streamPosition + 96, which steps over the 4 header bytes
                // of the next record.
                recordOffsets.Add(m_iLength);
                segmentCount++;
                segmentStart = StartDecodingOffset;
                for (int index = 0; index < segmentCount; index++)
                {
                    segmentEnd = recordOffsets[index];
                    segmentLength = segmentEnd - segmentStart;
                    encryptor.Encrypt(dataProvider, segmentStart, segmentLength, streamPosition);
                    streamPosition = streamPosition + segmentLength + 4;
                    segmentStart = segmentEnd + 4;
                }
            }
        }
        writer.Write(Data, 0, m_iLength);
        return m_iLength + 4;
    }
    protected virtual bool TryBuildEncryptedData()
    {
        int offset;
        int totalSize;
        byte[] merged;
        System.Collections.Generic.List<byte[]> segments;
        int segmentCount;
        byte[] segment;
        int position;
        int segmentLength;
        if (segmentReader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 15));
        }
        segmentReader.Prepare();
        // Data.Length is recorded as the first boundary, where the original body ends and the
        // first appended record begins.
        offset = Data.Length;
        recordOffsets.Clear();
        recordOffsets.Add(offset);
        ((System.Collections.IEnumerator)segmentReader).Reset();
        // ReadSegments moves offset past each segment and adds every new end to recordOffsets.
        segments = ReadSegments(out totalSize, ref offset);
        segmentCount = segments.Count;
        if (segmentCount > 0)
        {
            // The merged buffer keeps the first m_iLength bytes of Data and appends each segment
            // in the order read. Data is left as it was when no segment was read, and the return
            // value reports whether any was.
            merged = new byte[totalSize + m_iLength];
            System.Buffer.BlockCopy(Data, 0, merged, 0, m_iLength);
            position = m_iLength;
            for (int index = 0; index < segmentCount; index++)
            {
                segment = segments[index];
                segmentLength = segment.Length;
                System.Buffer.BlockCopy(segment, 0, merged, position, segmentLength);
                position = position + segmentLength;
            }
            Data = merged;
        }
        return segmentCount > 0;
    }
    /// <summary>
    /// Resets the reader and then collects the data of each following record. For example, with
    /// offset 20 and segments of 8 and 10 bytes, recordOffsets gains 28 and 38, offset ends at 38
    /// and totalSize is 18.
    /// </summary>
    protected System.Collections.Generic.List<byte[]> ReadSegments(out int totalSize, ref int offset)
    {
        System.Collections.Generic.List<byte[]> segments;
        int size;
        ((System.Collections.IEnumerator)segmentReader).Reset();
        segments = new System.Collections.Generic.List<byte[]>();
        totalSize = 0;
        while (((System.Collections.IEnumerator)segmentReader).MoveNext())
        {
            size = AddSegment(segments, segmentReader.GetCurrentRecord());
            offset = offset + size;
            totalSize = totalSize + size;
            recordOffsets.Add(offset);
        }
        return segments;
    }
    /// <summary>
    /// Adds the record's own Data array without copying it and returns its length, which
    /// ReadSegments adds to the running offset and total; a null list or record throws.
    /// </summary>
    protected virtual int AddSegment(System.Collections.Generic.List<byte[]> segments, MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record)
    {
        byte[] data;
        if (segments == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ǕǥǮǭǰǥǺ", 5));
        }
        if (record == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ƥǦǬǹǨǹ", 5));
        }
        data = record.Data;
        segments.Add(data);
        return data.Length;
    }
    protected virtual void OnNotifierChanged(object sender, System.EventArgs args)
    {
        RecordChangeNotifier changed = (RecordChangeNotifier)sender;
        // The handler removes itself, so only the first change that a notifier reports sets
        // changedLength.
        changed.RemoveChangedHandler(new System.EventHandler(this.OnNotifierChanged));
        changedLength = changed.GetLength();
    }
    protected void AddSegmentCode(MellaRio.Core.Parser.Biff_Records.TBIFFRecord code)
    {
        // Registers one more record code with the segment reader, which FillRecord must already
        // have created.
        segmentReader.AddRecordCode(code);
    }
    public override object Clone()
    {
        EncryptableRecordBase result = (EncryptableRecordBase)base.Clone();
        // The offset list is copied so that the clone and the original don't share the boundaries
        // that Serialize appends to.
        result.recordOffsets = CloneHelper.CloneList<int>(recordOffsets);
        return result;
    }
}
