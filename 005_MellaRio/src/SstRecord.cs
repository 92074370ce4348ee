/*
 * Converts an SST (shared string) record between its raw bytes and an array of entries, each entry
 * either a plain string or a CellFormat7 that carries formatting runs. Read takes the two 32-bit
 * counts from the header, then walks the strings in order; blockOffsets and blockIndex let a
 * string run on across continuation blocks. Write first sizes the buffer with ReserveCapacity,
 * then streams each entry through a RecordWriter, starting a new continuation record whenever
 * space runs short. Write also fills Offsets and Sizes with one entry per string.
 */
using System;
using System.Text;
using MellaRio;

[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.SST)]
[CLSCompliant(false)]
internal class SstRecord : EncryptedRecordBase
{
    /// <summary>
    /// Write overwrites this with uniqueCount before the header is written.
    /// </summary>
    private uint totalCount;

    private uint uniqueCount;

    /// <summary>
    /// Write and ReserveCapacity cast any entry that is not a CellFormat7 to string.
    /// </summary>
    private object[] records;

    private int[] offsets;

    private int[] sizes;

    private bool infillRequired;

    public uint TotalCount
    {
        get
        {
            return this.totalCount;
        }
        set
        {
            this.totalCount = value;
        }
    }

    public uint UniqueCount
    {
        get
        {
            return this.uniqueCount;
        }
    }

    public object[] Records
    {
        get
        {
            return this.records;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
            }
            this.records = value;
            // Keeps uniqueCount equal to the array length, because Write and ReserveCapacity loop
            // up to uniqueCount.
            this.uniqueCount = (uint)this.records.Length;
        }
    }

    public int[] Offsets
    {
        get
        {
            return this.offsets;
        }
    }

    public int[] Sizes
    {
        get
        {
            return this.sizes;
        }
    }

    public bool InfillRequired
    {
        get
        {
            return this.infillRequired;
        }
        set
        {
            this.infillRequired = value;
        }
    }

    public override bool CanContinue
    {
        get
        {
            return true;
        }
    }

    public SstRecord()
    {
        this.infillRequired = true;
    }

    public override void Read()
    {
        this.totalCount = this.fbw.ReadUInt32(0);
        this.uniqueCount = this.fbw.ReadUInt32(4);
        // Each string needs at least 3 bytes after the 8-byte header, so 10 strings need a length
        // of at least 38. The long arithmetic keeps a huge count from overflowing.
        if ((long)this.uniqueCount * 3 + 8 > this.m_iLength)
        {
            throw new RecordFormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        }
        this.records = new object[this.uniqueCount];
        int offset = 8;
        // blockIndex is passed by ref, so each string resumes from the block the previous one
        // reached.
        int blockCount = this.blockOffsets.Count;
        int blockIndex = 0;
        CellFormat7 template = new CellFormat7(0);
        for (int i = 0; i < this.uniqueCount; i++)
        {
            if (3 + offset > this.m_iLength)
            {
                throw new RecordFormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            }
            int size;
            byte[] runs;
            byte[] extension;
            // size comes back as the number of bytes this string took, and offset advances by it.
            string text = this.__n5feceb66ffc86f38d952786c(offset, this.blockOffsets, blockCount, ref blockIndex, out size, out runs, out extension);
            object item;
            // Only strings with a non-empty run array become CellFormat7 entries; the rest stay
            // plain strings.
            if (runs != null && runs.Length > 0)
            {
                CellFormat7 formatted = template.irt();
                formatted.iri(text);
                formatted.ire(runs);
                item = formatted;
            }
            else
            {
                item = text;
            }
            this.records[i] = item;
            offset += size;
        }
        this.fbw.Clear();
    }

    public override void Write(ExcelVersion version)
    {
        // The continuation layout is rebuilt from scratch on every write.
        this.blockOffsets.Clear();
        this.ReserveCapacity();
        this.totalCount = this.uniqueCount;
        this.fbw.WriteUInt32(0, this.totalCount);
        this.fbw.WriteUInt32(4, this.uniqueCount);
        // The length restarts at the 8-byte header; the writer's total size replaces it at the
        // end.
        this.m_iLength = 8;
        this.offsets = new int[this.uniqueCount];
        this.sizes = new int[this.uniqueCount];
        byte[] textBytes = null;
        byte[] runBytes = null;
        RecordWriter writer = new RecordWriter(this, 4);
        for (int i = 0; i < this.uniqueCount; i++)
        {
            object item = this.records[i];
            CellFormat7 formatted = item as CellFormat7;
            int runSize = 0;
            CellFormat7.StringFlags flags = CellFormat7.StringFlags.HighByte;
            Encoding encoding = Encoding.Unicode;
            string text;
            if (formatted != null)
            {
                text = formatted.irh();
                runSize = formatted.irs();
                flags = formatted.irg();
            }
            else
            {
                text = (string)item;
            }
            // When this check passes, the HighByte flag is cleared and UTF8 is used, so byteCount
            // is the UTF8 count instead of two bytes per character.
            if (RawDataRecord.__n5feceb66ffc86f38d952786c(text))
            {
                flags &= ~CellFormat7.StringFlags.HighByte;
                encoding = Encoding.UTF8;
            }
            ushort length = (ushort)text.Length;
            int byteCount = encoding.GetByteCount(text);
            int bufferSize = byteCount + 3;
            // The scratch buffers are shared across iterations and only reallocated when too
            // small.
            SstRecord.EnsureArray(ref textBytes, bufferSize);
            SstRecord.EnsureArray(ref runBytes, runSize);
            encoding.GetBytes(text, 0, (int)length, textBytes, 0);
            if (runSize > 0)
            {
                // runSize is nonzero only for CellFormat7 entries, so formatted is non-null here.
                formatted.iri(runBytes, 0, false);
            }
            // Offset and size are captured before any StartRecord, so they describe the writer
            // state just ahead of this string.
            this.offsets[i] = writer.Position() + 4;
            this.sizes[i] = writer.ContentEnd();
            // Starting a fresh record when fewer than 20 bytes remain keeps the length and flag
            // header from being split.
            if (writer.RecordRemaining() < 20)
            {
                writer.StartRecord();
            }
            writer.WriteUInt16(length);
            this.WriteStringData(writer, flags, runSize, byteCount, textBytes);
            this.WriteRuns(writer, runBytes, runSize);
        }
        this.m_iLength = writer.TotalSize();
        // The start of the last record is kept in encryptedFromIndex.
        this.encryptedFromIndex = writer.RecordStart();
        writer.Dispose();
        writer = null;
    }

    /// <summary>
    /// Writes a flag byte, plus the run count on the first chunk only, then as much text as fits.
    /// If text remains, it opens a continuation record and repeats the flag byte. For two-byte text
    /// each chunk is rounded down to even, so 7 free bytes with 10 left to write gives 6, and no
    /// character is split.
    /// </summary>
    private void WriteStringData(RecordWriter writer, CellFormat7.StringFlags flags, int runSize, int byteCount, byte[] data)
    {
        int written = 0;
        do
        {
            writer.WriteByte((byte)flags);
            if (written == 0 && runSize > 0)
            {
                writer.WriteUInt16((ushort)(runSize / 4));
            }
            int count;
            if ((flags & CellFormat7.StringFlags.HighByte) != 0)
            {
                count = Math.Min(writer.RecordRemaining(), byteCount - written) / 2 * 2;
            }
            else
            {
                count = Math.Min(writer.RecordRemaining(), byteCount - written);
            }
            writer.WriteBytes(data, written, count);
            written += count;
            if (written < byteCount)
            {
                writer.StartRecord();
            }
            // Continuation chunks repeat only the HighByte bit.
            flags = ((flags & CellFormat7.StringFlags.HighByte) == 0) ? CellFormat7.StringFlags.None : CellFormat7.StringFlags.HighByte;
        }
        while (written < byteCount);
    }

    /// <summary>
    /// Runs are 4 bytes each, so each chunk is rounded down to a multiple of 4: 10 free bytes with
    /// 12 left writes 8. FinishRecord closes every chunk.
    /// </summary>
    private void WriteRuns(RecordWriter writer, byte[] runs, int runSize)
    {
        if (runSize <= 0)
        {
            return;
        }
        int written = 0;
        do
        {
            int count = Math.Min(writer.RecordRemaining(), runSize - written) / 4 * 4;
            writer.WriteBytes(runs, written, count);
            writer.FinishRecord();
            written += count;
            if (written < runSize)
            {
                writer.StartRecord();
            }
        }
        while (written < runSize);
    }

    /// <summary>
    /// Estimates 2 bytes per character plus 3 per string, and 4 per run plus 2 for each formatted
    /// string that has runs, then adds 0.1%. Two plain 5-character strings give 26 + 0 = 26, so the
    /// capacity is 34.
    /// </summary>
    private void ReserveCapacity()
    {
        int num = 0;
        int i = 0;
        while (i < this.uniqueCount)
        {
            object obj = this.records[i];
            CellFormat7 formatted = obj as CellFormat7;
            string text;
            if (formatted == null)
            {
                text = (string)obj;
            }
            else
            {
                text = formatted.irh();
                int runCount = formatted.irm();
                if (runCount > 0)
                {
                    num += formatted.irm() * 4 + 2;
                }
            }
            num += text.Length * 2 + 3;
            i++;
        }
        num += num / 1000;
        this.fbw.EnsureCapacity(8 + num);
    }

    /// <summary>
    /// Grows the array only; when it does, the old contents are discarded.
    /// </summary>
    public static void EnsureArray(ref byte[] array, int size)
    {
        int length = array == null ? 0 : array.Length;
        if (length < size)
        {
            array = new byte[size];
        }
    }

    /// <summary>
    /// While NeedInfill is set, this runs the base routine once and clears the flag, so m_iLength
    /// reflects the written layout.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        if (this.NeedInfill)
        {
            this.__n5feceb66ffc86f38d952786c(version);
            this.NeedInfill = false;
        }
        return this.m_iLength;
    }
}
