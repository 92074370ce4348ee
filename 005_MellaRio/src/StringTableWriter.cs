/// <summary>
/// Serializes a table of strings into a chain of size-limited records on a ByteSink, followed by a
/// list of bucket positions. Configure takes the count, offset value and string array from a
/// FormulaCache, and Finish then does the writing. Each string is packed into an in-memory buffer
/// as a two-byte length, a flag byte and its character bytes, with run data added for rich strings.
/// The buffer is flushed as a record whenever the next piece will not fit, and text that crosses a
/// record resumes behind a fresh flag byte. Every writer keeps position, recordStart and
/// recordOffset in step so that bucket entries can point at where each group of strings starts.
/// </summary>
internal class StringTableWriter : PacketBase {
    private uint offset;

    private int totalSize;

    /// <summary>
    /// Number of strings per bucket entry, set by Configure; WriteStrings adds one BlockEntry at
    /// every index that is a multiple of it.
    /// </summary>
    private uint bucketSize;

    private System.Collections.ArrayList bucketEntries;

    /// <summary>
    /// Next free byte in buffer, and also the byte count handed to WriteRecord when the buffer is
    /// flushed.
    /// </summary>
    private int position;

    /// <summary>
    /// Stream position of the start of the current record's data. Every flush advances it by the
    /// data written plus 4 header bytes.
    /// </summary>
    private long recordStart;

    private CellReference3[] strings;

    private System.Text.RegularExpressions.Regex unicodePattern;

    /// <summary>
    /// Byte offset inside the current record, counting its 4 header bytes, at which the next string
    /// will start. Bucket entries store it and add it to recordStart.
    /// </summary>
    private int recordOffset;

    /// <summary>
    /// Pending record data. The first buffer holds 8216 bytes because the first record also carries
    /// 8 bytes of offset and count; later buffers hold 8224 or 8223 bytes. Every fit test uses the
    /// current Length.
    /// </summary>
    private byte[] buffer;

    private bool isFirstRecord = true;

    /// <summary>
    /// The base call sets the record id that WriteRecord uses for the first record. unicodePattern
    /// decides, in WriteString, which strings take the two-byte form.
    /// </summary>
    internal StringTableWriter() {
        base.fyz(((short)(252)));
        this.fyv(8);
        this.bucketEntries = new System.Collections.ArrayList();
        this.unicodePattern = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
    }

    /// <summary>
    /// Must run before Finish. bucketSize is at least 8 and grows by one for each 128 strings: for
    /// 1000 strings 1000/128+1 = 8, and for 5000 strings 39+1 = 40.
    /// </summary>
    internal void Configure(FormulaCache cache) {
        this.totalSize = cache.aszi();
        this.offset = cache.aszh();
        this.strings = cache.aszc;
        this.bucketSize = ((uint)(System.Math.Max((this.totalSize / 128) + 1, 8)));
    }

    internal uint Offset {
        get {
            return this.offset;
        }
        set {
            this.offset = value;
        }
    }

    internal uint TotalSize {
        get {
            return ((uint)(this.totalSize));
        }
        set {
            this.totalSize = ((int)(value));
        }
    }

    /// <summary>
    /// Writes every string record and then the bucket list, and leaves the writer emptied.
    /// bucketEntries is null afterwards.
    /// </summary>
    internal void Finish(ByteSink sink, Workbook2 workbook) {
        this.isFirstRecord = true;
        this.recordStart = sink.abrc();
        // Starts bucket offsets past the first record's header and its two leading fields, so the
        // first BlockEntry points at the first string's bytes.
        this.recordOffset = (this.recordOffset + 12);
        this.WriteStrings(sink);
        this.buffer = null;
        this.strings = null;
        EntryListWriter writer = new EntryListWriter();
        writer.yje(sink, this.bucketEntries);
        this.bucketEntries.Clear();
        this.bucketEntries = null;
        this.position = this.totalSize = this.recordOffset = 0;
        this.offset = 0;
    }

    /// <summary>
    /// Emits one record from the first length bytes of buffer. The first call writes the base id, a
    /// length grown by 8, then offset and totalSize ahead of the data, and moves recordStart past
    /// those 8 bytes. Every later call writes id 60 and the bare length. Callers advance
    /// recordStart themselves.
    /// </summary>
    private void WriteRecord(ByteSink sink, int length) {
        if (this.isFirstRecord) {
            sink.abrc(this.fyy());
            sink.abrc(((short)((length + 8))));
            sink.abrc(this.offset);
            sink.abrc(this.totalSize);
            sink.abrc(this.buffer, length);
            this.recordStart = (this.recordStart + 8);
            this.isFirstRecord = false;
            return;
        }
        sink.abrb(60);
        sink.abrc(((short)(length)));
        sink.abrc(this.buffer, length);
    }

    private void WriteStrings(ByteSink sink) {
        // 8216 leaves room for the 8 extra bytes the first record carries, so it stays within the
        // same size as later 8224-byte records.
        this.buffer = new byte[8216];
        int count = this.totalSize;
        for (int index = 0; index < count; index++) {
            CellReference3 item = this.strings[index];
            // Records the stream position and the in-record offset of every bucketSize-th string,
            // read before that string is written.
            if ((index % this.bucketSize) == 0) {
                BlockEntry entry = new BlockEntry();
                entry.rzq = ((uint)((this.recordStart + this.recordOffset)));
                entry.rzr = ((ushort)(this.recordOffset));
                this.bucketEntries.Add(entry);
            }
            if (item == null) {
                // A null slot is still written, with a fixed text, so string indexes stay aligned
                // with the table's count.
                this.WriteString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), null, sink);
            }
            else if (item.aken()) {
                this.WriteString(item.akej, ((Formula2)((object)(item))).aook(), sink);
            }
            else {
                this.WriteString(item.akej, null, sink);
            }
        }
        // Flushes whatever remains, including the last string's tail, as the final record.
        this.WriteRecord(sink, this.position);
    }

    /// <summary>
    /// Text that does not match unicodePattern takes the one-byte form via ASCII.GetBytes.
    /// Otherwise each character takes two bytes. A null or empty runs array selects the plain form.
    /// </summary>
    private void WriteString(string text, byte[] runs, ByteSink sink) {
        System.Text.RegularExpressions.Match match = this.unicodePattern.Match(text);
        if (!match.Success) {
            if ((runs == null) || (runs.Length == 0)) {
                this.WriteCompressedString(text, System.Text.Encoding.ASCII.GetBytes(text), sink);
                return;
            }
            this.WriteCompressedRichString(text, System.Text.Encoding.ASCII.GetBytes(text), runs, sink);
            return;
        }
        if ((runs == null) || (runs.Length == 0)) {
            this.WriteUnicodeString(text, sink);
            return;
        }
        this.WriteUnicodeRichString(text, runs, sink);
    }

    /// <summary>
    /// Writes the remaining one-byte characters from index written onward into new records. Byte 0
    /// of each buffer stays 0 as the resumed flag, leaving 8223 data bytes. For 10000 chars resumed
    /// at 8221, the 1779 left fit, so position becomes 1780 and recordOffset 1784, which adds the 4
    /// header bytes.
    /// </summary>
    private void WriteCompressedContinuation(byte[] chars, int written, ByteSink sink) {
        while (true) {
            this.buffer = new byte[8224];
            if ((chars.Length - written) <= 8223) {
                System.Array.Copy(chars, written, this.buffer, 1, (chars.Length - written));
                this.position = ((chars.Length - written) + 1);
                this.recordOffset = ((chars.Length - written) + 5);
                return;
            }
            System.Array.Copy(chars, written, this.buffer, 1, 8223);
            written = (written + 8223);
            this.WriteRecord(sink, this.buffer.Length);
            // A full record always takes 8224 data bytes plus 4 header bytes.
            this.recordStart = (this.recordStart + (this.buffer.Length + 4));
        }
    }

    /// <summary>
    /// Resumes a split string in a new record. If the rest survives an ASCII round trip it
    /// continues one byte per character. Otherwise it continues in UTF-16 behind flag 1, in
    /// 8223-byte buffers holding 8222 data bytes, an even count, so no character is cut.
    /// </summary>
    private void WriteContinuation(string rest, ByteSink sink) {
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(rest);
        if (System.Text.Encoding.ASCII.GetString(bytes) == rest) {
            this.WriteCompressedContinuation(bytes, 0, sink);
            return;
        }
        bytes = System.Text.Encoding.Unicode.GetBytes(rest);
        int written = 0;
        while (true) {
            this.buffer = new byte[8223];
            this.buffer[0] = 1;
            if ((bytes.Length - written) <= 8222) {
                System.Array.Copy(bytes, written, this.buffer, 1, (bytes.Length - written));
                this.position = ((bytes.Length - written) + 1);
                this.recordOffset = ((bytes.Length - written) + 5);
                return;
            }
            System.Array.Copy(bytes, written, this.buffer, 1, 8222);
            written = (written + 8222);
            this.WriteRecord(sink, this.buffer.Length);
            this.recordStart = (this.recordStart + (this.buffer.Length + 4));
        }
    }

    /// <summary>
    /// Appends a rich string's 4-byte run entries after its characters. textLength lets a caller
    /// add its character bytes to recordOffset here. When the runs don't fit, only whole entries
    /// stay: with 14 bytes free, fit = 12, the record is flushed, and the rest starts at byte 0 of
    /// a new buffer, with no flag byte.
    /// </summary>
    private void WriteRuns(byte[] runs, int textLength, ByteSink sink) {
        if ((this.position + runs.Length) <= this.buffer.Length) {
            System.Array.Copy(runs, 0, this.buffer, this.position, runs.Length);
            this.position = (this.position + runs.Length);
            this.recordOffset = (this.recordOffset + (textLength + runs.Length));
            return;
        }
        int fit = (((this.buffer.Length - this.position) / 4) * 4);
        System.Array.Copy(runs, 0, this.buffer, this.position, fit);
        this.WriteRecord(sink, (this.position + fit));
        this.recordStart = (this.recordStart + (this.position + fit + 4));
        this.buffer = new byte[8224];
        System.Array.Copy(runs, fit, this.buffer, 0, (runs.Length - fit));
        this.position = (runs.Length - fit);
        this.recordOffset = ((runs.Length - fit) + 4);
    }

    /// <summary>
    /// Flag 0 marks the one-byte plain form. The length field takes the low two bytes of
    /// text.Length.
    /// </summary>
    private void WriteCompressedString(string text, byte[] chars, ByteSink sink) {
        if ((((this.position + 3) + chars.Length) <= this.buffer.Length)) {
            System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, this.position, 2);
            this.buffer[(this.position + 2)] = 0;
            System.Array.Copy(chars, 0, this.buffer, (this.position + 3), chars.Length);
            this.position = (this.position + (3 + chars.Length));
            this.recordOffset = (this.recordOffset + (3 + chars.Length));
            return;
        }
        int written;
        // When the 3-byte header would leave no room for any character, the current record is
        // closed first so a header never ends a record.
        if ((this.position + 3) >= this.buffer.Length) {
            this.WriteRecord(sink, this.position);
            this.recordStart = (this.recordStart + (this.position + 4));
            this.position = 0;
            this.buffer = new byte[8224];
            System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, 0, 2);
            this.buffer[2] = 0;
            // A fresh buffer takes at most 8221 characters after the header. Anything longer goes
            // to WriteCompressedContinuation from index 8221.
            if ((chars.Length + 3) <= 8224) {
                System.Array.Copy(chars, 0, this.buffer, 3, chars.Length);
                this.position = (this.position + (3 + chars.Length));
                this.recordOffset = (this.position + 4);
                return;
            }
            System.Array.Copy(chars, 0, this.buffer, 3, 8221);
            written = 8221;
            this.WriteRecord(sink, this.buffer.Length);
            this.recordStart = (this.recordStart + (this.buffer.Length + 4));
        }
        else {
            System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, this.position, 2);
            this.buffer[(this.position + 2)] = 0;
            // The header fits but the characters don't: the buffer is filled to the end, and
            // written counts the characters placed before the rest continues in new records.
            System.Array.Copy(chars, 0, this.buffer, (this.position + 3), (this.buffer.Length - this.position - 3));
            this.WriteRecord(sink, this.buffer.Length);
            this.recordStart = (this.recordStart + (this.buffer.Length + 4));
            written = (this.buffer.Length - this.position - 3);
        }
        this.WriteCompressedContinuation(chars, written, sink);
    }

    /// <summary>
    /// Rich one-byte form: a 5-byte header of length, flag 8 and run-entry count (runs.Length/4),
    /// then the characters, then the runs. Its three branches mirror WriteCompressedString.
    /// </summary>
    private void WriteCompressedRichString(string text, byte[] chars, byte[] runs, ByteSink sink) {
        if (((((this.position + 5) + chars.Length) + runs.Length) <= this.buffer.Length)) {
            System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, this.position, 2);
            this.buffer[(this.position + 2)] = 8;
            System.Array.Copy(System.BitConverter.GetBytes(((ushort)((runs.Length / 4)))), 0, this.buffer, (this.position + 3), 2);
            System.Array.Copy(chars, 0, this.buffer, (this.position + 5), chars.Length);
            this.position = (this.position + (5 + chars.Length));
            System.Array.Copy(runs, 0, this.buffer, this.position, runs.Length);
            this.position = (this.position + runs.Length);
            this.recordOffset = (this.recordOffset + (5 + chars.Length + runs.Length));
            return;
        }
        if ((this.position + 5) >= this.buffer.Length) {
            this.WriteRecord(sink, this.position);
            this.recordStart = (this.recordStart + (this.position + 4));
            this.position = 0;
            this.buffer = new byte[8224];
            System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, 0, 2);
            this.buffer[2] = 8;
            System.Array.Copy(System.BitConverter.GetBytes(((ushort)((runs.Length / 4)))), 0, this.buffer, 3, 2);
            if ((chars.Length + 5) <= 8224) {
                System.Array.Copy(chars, 0, this.buffer, 5, chars.Length);
                this.position = (this.position + (5 + chars.Length));
                this.recordOffset = (this.position + 4);
                this.WriteRuns(runs, 0, sink);
                return;
            }
            // With 5 header bytes, a fresh buffer takes 8219 characters, and the rest resume at
            // that index before the runs are appended.
            System.Array.Copy(chars, 0, this.buffer, 5, 8219);
            this.WriteRecord(sink, this.buffer.Length);
            this.recordStart = (this.recordStart + (this.buffer.Length + 4));
            this.WriteCompressedContinuation(chars, 8219, sink);
            this.WriteRuns(runs, 0, sink);
            return;
        }
        System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, this.position, 2);
        this.buffer[(this.position + 2)] = 8;
        System.Array.Copy(System.BitConverter.GetBytes(((ushort)((runs.Length / 4)))), 0, this.buffer, (this.position + 3), 2);
        // position first moves past the 2-byte length only, so the fit test and the count of
        // characters placed both measure from the flag byte.
        this.position = (this.position + 2);
        if (((this.position + 3) + chars.Length) <= this.buffer.Length) {
            this.position = (this.position + 3);
            System.Array.Copy(chars, 0, this.buffer, this.position, chars.Length);
            this.position = (this.position + chars.Length);
            this.WriteRuns(runs, chars.Length, sink);
            return;
        }
        System.Array.Copy(chars, 0, this.buffer, (this.position + 3), (this.buffer.Length - this.position - 3));
        this.WriteRecord(sink, this.buffer.Length);
        this.recordStart = (this.recordStart + (this.buffer.Length + 4));
        int written = (this.buffer.Length - this.position - 3);
        this.WriteCompressedContinuation(chars, written, sink);
        this.WriteRuns(runs, 0, sink);
    }

    /// <summary>
    /// Rich two-byte form with flag 9. It follows the same header, run-count and run placement as
    /// WriteCompressedRichString, but uses UTF-16 bytes and splits only at character boundaries.
    /// </summary>
    private void WriteUnicodeRichString(string text, byte[] runs, ByteSink sink) {
        byte[] chars = System.Text.Encoding.Unicode.GetBytes(text);
        if (((((this.position + 5) + chars.Length) + runs.Length) <= this.buffer.Length)) {
            System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, this.position, 2);
            this.buffer[(this.position + 2)] = 9;
            System.Array.Copy(System.BitConverter.GetBytes(((ushort)(runs.Length / 4))), 0, this.buffer, (this.position + 3), 2);
            System.Array.Copy(chars, 0, this.buffer, (this.position + 5), chars.Length);
            this.position = (this.position + (5 + chars.Length));
            System.Array.Copy(runs, 0, this.buffer, this.position, runs.Length);
            this.position = (this.position + runs.Length);
            this.recordOffset = (this.recordOffset + (5 + chars.Length + runs.Length));
            return;
        }
        if ((this.position + 5) >= this.buffer.Length) {
            this.WriteRecord(sink, this.position);
            this.recordStart = (this.recordStart + (this.position + 4));
            this.position = 0;
            this.buffer = new byte[8224];
            System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, 0, 2);
            this.buffer[2] = 9;
            System.Array.Copy(System.BitConverter.GetBytes(((ushort)((runs.Length / 4)))), 0, this.buffer, (this.position + 3), 2);
            this.position = (this.position + 2);
            if ((chars.Length + 5) <= 8224) {
                System.Array.Copy(chars, 0, this.buffer, (this.position + 3), chars.Length);
                this.position = (this.position + (3 + chars.Length));
                this.recordOffset = (this.position + 4);
                this.WriteRuns(runs, 0, sink);
                return;
            }
            // 8218 bytes are 4109 characters, so the record is 5+8218 = 8223 bytes long, and 8227
            // with its header. Continuation resumes at character 4109.
            System.Array.Copy(chars, 0, this.buffer, (this.position + 3), 8218);
            this.WriteRecord(sink, 8223);
            this.recordStart = (this.recordStart + 8227);
            this.WriteContinuation(text.Substring(4109), sink);
            this.WriteRuns(runs, 0, sink);
            return;
        }
        System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, this.position, 2);
        this.buffer[(this.position + 2)] = 9;
        System.Array.Copy(System.BitConverter.GetBytes(((ushort)((runs.Length / 4)))), 0, this.buffer, (this.position + 3), 2);
        this.position = (this.position + 2);
        if (((this.position + 3) + chars.Length) <= this.buffer.Length) {
            this.position = (this.position + 3);
            System.Array.Copy(chars, 0, this.buffer, this.position, chars.Length);
            this.position = (this.position + chars.Length);
            this.WriteRuns(runs, chars.Length, sink);
            return;
        }
        // Free bytes after the header are rounded down to even: at position 8202 (after the
        // length), 19 free becomes 18, which is 9 characters, and the record is 8223 bytes.
        int count = (this.buffer.Length - this.position - 3);
        if ((count % 2) != 0) {
            count--;
        }
        System.Array.Copy(chars, 0, this.buffer, (this.position + 3), count);
        this.WriteRecord(sink, (this.position + count + 3));
        this.recordStart = (this.recordStart + (this.position + count + 7));
        this.WriteContinuation(text.Substring(count / 2), sink);
        this.WriteRuns(runs, 0, sink);
    }

    /// <summary>
    /// Plain two-byte form with flag 1. Length counts characters while chars holds twice as many
    /// bytes.
    /// </summary>
    private void WriteUnicodeString(string text, ByteSink sink) {
        byte[] chars = System.Text.Encoding.Unicode.GetBytes(text);
        if ((((this.position + 3) + chars.Length) <= this.buffer.Length)) {
            System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, this.position, 2);
            this.buffer[(this.position + 2)] = 1;
            System.Array.Copy(chars, 0, this.buffer, (this.position + 3), chars.Length);
            this.position = (this.position + (3 + chars.Length));
            this.recordOffset = (this.recordOffset + (3 + chars.Length));
            return;
        }
        // Needs at least 5 free bytes, a 3-byte header plus one whole 2-byte character; otherwise
        // the record is closed first.
        if ((this.position + 4) >= this.buffer.Length) {
            this.WriteRecord(sink, this.position);
            this.recordStart = (this.recordStart + (this.position + 4));
            this.position = 0;
            this.buffer = new byte[8224];
            System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, 0, 2);
            this.buffer[2] = 1;
            if ((chars.Length + 3) <= 8224) {
                System.Array.Copy(chars, 0, this.buffer, 3, chars.Length);
                this.position = (this.position + (3 + chars.Length));
                this.recordOffset = (this.position + 4);
                return;
            }
            // 8220 bytes are 4110 characters, and (8224-3)/2 = 4110 is where WriteContinuation
            // resumes. The record is 8223 bytes and recordStart moves by 8227.
            System.Array.Copy(chars, 0, this.buffer, 3, 8220);
            this.WriteRecord(sink, (this.buffer.Length - 1));
            this.recordStart = (this.recordStart + (this.buffer.Length + 3));
            this.WriteContinuation(text.Substring((this.buffer.Length - 3) / 2), sink);
            return;
        }
        System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, this.buffer, this.position, 2);
        this.buffer[(this.position + 2)] = 1;
        // Rounded down to even so no character is split: at position 8000, 221 free bytes become
        // 220, that is 110 characters, and the rest resumes at character 110.
        int count = (this.buffer.Length - this.position - 3);
        if ((count % 2) != 0) {
            count--;
        }
        System.Array.Copy(chars, 0, this.buffer, (this.position + 3), count);
        this.WriteRecord(sink, (this.position + count + 3));
        this.recordStart = (this.recordStart + (this.position + count + 7));
        this.WriteContinuation(text.Substring(count / 2), sink);
    }
}
