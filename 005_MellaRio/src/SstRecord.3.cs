/*
 * Holds a shared string table: a total reference count, a string count, and items that are either
 * plain strings or RichTextBuilder objects with formatting runs. ParseData reads the two 32-bit
 * counts from the 8-byte header and walks the entries, using BlockOffsets to cross block
 * boundaries. It then clears RecordData. WriteData rebuilds the bytes through a RecordWriter3,
 * splitting text and runs across continue records, and notes each string's position in Offsets and
 * ByteCounts. GetSize fills the data lazily when NeedInfill is set.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.SST)]
[CLSCompliant(false)]
internal partial class SstRecord : EncryptableRecord
{
    public uint TotalReferences
    {
        get { return totalReferences; }
        set { totalReferences = value; }
    }
    public uint StringCount
    {
        get { return stringCount; }
    }
    public Object[] Strings
    {
        get { return strings; }
        set
        {
            // Setting Strings also resets StringCount, so the count that ParseData and WriteData
            // loop on always matches the array.
            if (value == null)
                throw new ArgumentNullException("ChartSeries");

            strings = value;
            stringCount = (uint)(strings.Length);
        }
    }
    public int[] Offsets
    {
        get { return offsets; }
    }
    public int[] ByteCounts
    {
        get { return byteCounts; }
    }

    public bool PendingInfill
    {
        get { return pendingInfill; }
        set { pendingInfill = value; }
    }
    
    
    public override bool IsValid
    {
        get { return true; }
    }
    
    
    public SstRecord()
    {
        pendingInfill = true;
    }
    
    
    public override void ParseData()
    {
        totalReferences = RecordData.ReadUInt32(0);
        stringCount = RecordData.ReadUInt32(4);
        // Each entry needs at least 3 bytes, so a count that cannot fit after the header is
        // rejected before allocation. For example, 100 bytes leave 92, which allows at most 30
        // strings. The long casts stop large counts from overflowing.
        if ((long)stringCount * 3 > (long)m_iLength - 8)
            throw new CorruptRecordException(FilePassRecord.b("张张本比", 8));
        strings = new object[stringCount];
        int offset = 8;
        int blockCount = BlockOffsets.Count;
        int blockIndex = 0;
        RichTextBuilder prototype = new RichTextBuilder(0);
        for (int index = 0; index < stringCount; index++)
        {
            if (3 + offset > m_iLength)
                throw new CorruptRecordException(FilePassRecord.b("张张本比", 8));

            int length;
            byte[] runs;
            byte[] extended;
            // ReadString reports in length the bytes it consumed, and that value moves offset to
            // the next entry. blockIndex carries the current block between calls.
            string text = ReadString(offset, BlockOffsets, blockCount, ref blockIndex, out length, out runs, out extended);
            object item;
            // Only strings that have formatting runs become copies of the empty prototype; all
            // others are stored as plain strings.
            if (runs != null && runs.Length > 0)
            {
                RichTextBuilder richText = prototype.CreateCopy();
                richText.SetText(text);
                richText.SetFormattingRuns(runs);
                item = richText;
            }
            else
                item = text;

            strings[index] = item;
            offset += length;
        }
        RecordData.Clear();
    }
    
    public override void WriteData(ExcelVersion version)
    {
        BlockOffsets.Clear();
        EstimateCapacity();
        // On write, the stored total is replaced by stringCount, so any value set through
        // TotalReferences beforehand is not written.
        totalReferences = stringCount;
        RecordData.WriteUInt32(0, totalReferences);
        RecordData.WriteUInt32(4, stringCount);
        m_iLength = 8;
        offsets = new int[stringCount];
        byteCounts = new int[stringCount];
        byte[] textBytes = null;
        byte[] runBytes = null;
        RecordWriter3 writer = new RecordWriter3(this, 4);
        for (int index = 0; index < stringCount; index++)
        {
            object item = strings[index];
            RichTextBuilder richText = item as RichTextBuilder;
            int runsLength = 0;
            RichTextBuilder.StringType stringType = RichTextBuilder.StringType.Unicode;
            Encoding encoding = Encoding.Unicode;
            string text;
            if (richText != null)
            {
                text = richText.GetText();
                runsLength = richText.GetRunsByteCount();
                stringType = richText.GetStringType();
            }
            else
                text = (string)item;

            // Clearing bit 0 marks the text as one byte per character. WriteStringData reads that
            // bit when it splits chunks.
            if (BiffRecord3.IsCompressible(text))
            {
                stringType = (RichTextBuilder.StringType)((byte)stringType & 0xFE);
                encoding = Encoding.UTF8;
            }

            ushort charCount = (ushort)text.Length;
            int byteCount = encoding.GetByteCount(text);
            // The buffers are reused across strings and only grow. The extra 3 bytes are spare
            // room.
            ResizeBuffer(ref textBytes, byteCount + 3);
            ResizeBuffer(ref runBytes, runsLength);
            encoding.GetBytes(text, 0, charCount, textBytes, 0);
            if (runsLength > 0)
                richText.CopyRuns(runBytes, 0, false);

            offsets[index] = writer.GetPosition() + 4;
            byteCounts[index] = writer.GetOffsetInBlock();
            // When fewer than 20 bytes remain in the block, a continue record starts before the
            // string's header is written.
            if (writer.GetFreeSpace() < 20)
                writer.StartContinueRecord();

            writer.Write(charCount);
            WriteStringData(writer, stringType, runsLength, byteCount, textBytes);
            WriteFormattingRuns(writer, runBytes, runsLength);
        }
        m_iLength = writer.GetLength();
        EncryptionStart = writer.GetEncryptionStarts();
        writer.Dispose();
    }

    private void WriteStringData(RecordWriter3 writer, RichTextBuilder.StringType stringType, int runsLength, int byteCount, byte[] bytes)
    {
        // Every chunk begins with the option byte. The run count, runsLength / 4, goes only into
        // the first chunk.
        int written = 0;
        do
        {
            writer.Write((byte)stringType);
            if (written == 0 && runsLength > 0)
                writer.Write((ushort)(runsLength / 4));

            int chunk;
            // For two-byte text the chunk is rounded down to even so no character is split. For
            // example, 7 free bytes with 10 left gives a chunk of 6.
            if (((byte)stringType & 1) != 0)
                chunk = Math.Min(writer.GetFreeSpace(), byteCount - written) / 2 * 2;
            else
                chunk = Math.Min(writer.GetFreeSpace(), byteCount - written);

            writer.Write(bytes, written, chunk);
            written += chunk;
            if (written < byteCount)
                writer.StartContinueRecord();

            // After the first chunk the flag is reset to the bare Unicode or NonUnicode value, so
            // later chunks carry only that width bit.
            if (((byte)stringType & 1) == 0)
                stringType = RichTextBuilder.StringType.NonUnicode;
            else
                stringType = RichTextBuilder.StringType.Unicode;
        }
        while (written < byteCount);
    }

    private void WriteFormattingRuns(RecordWriter3 writer, byte[] runs, int runsLength)
    {
        if (runsLength <= 0)
            return;

        int written = 0;
        do
        {
            // Runs are written in whole 4-byte units so no single run is split across records.
            int chunk = Math.Min(writer.GetFreeSpace(), runsLength - written) / 4 * 4;
            writer.Write(runs, written, chunk);
            writer.FlushBlock();
            written += chunk;
            if (written < runsLength)
                writer.StartContinueRecord();
        }
        while (written < runsLength);
    }

    /// <summary>
    /// Estimates 2 bytes per character plus 3 per string, and 4 per run plus 2 for rich strings,
    /// then adds 0.1% and the 8-byte header. For example, one plain 10-character string needs 23
    /// bytes, so capacity becomes 31.
    /// </summary>
    private void EstimateCapacity()
    {
        int size = 0;
        for (int index = 0; index < stringCount; index++)
        {
            object item = strings[index];
            RichTextBuilder richText = item as RichTextBuilder;
            string text;
            if (richText != null)
            {
                text = richText.GetText();
                if (richText.GetRunCount() > 0)
                    size += richText.GetRunCount() * 4 + 2;
            }
            else
                text = (string)item;

            size += text.Length * 2 + 3;
        }
        size += size / 1000;
        RecordData.EnsureCapacity(8 + size);
    }

    /// <summary>
    /// Grows the buffer only when it is too small, without keeping the old contents. A larger
    /// buffer is left as is, so callers pass explicit byte counts.
    /// </summary>
    public static void ResizeBuffer(ref byte[] buffer, int size)
    {
        int length = buffer == null ? 0 : buffer.Length;
        if (length < size)
            buffer = new byte[size];
    }

    public override int GetSize(ExcelVersion version)
    {
        // FillData runs once, and clearing the flag makes later calls return the cached m_iLength.
        if (NeedInfill)
        {
            FillData(version);
            NeedInfill = false;
        }
        return m_iLength;
    }
}
