[System.CLSCompliant(false)]
internal abstract partial class BiffRecordBase3 : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, System.IDisposable, MellaRio.Core.Parser.Biff_Records.IRecordStorage {
    /// <summary>
    /// Record payload bytes. After EnsureCapacity grows it, the array can be longer than m_iLength,
    /// so Serialize, IsEqual and the provider overload of InfillInternalData use only its first
    /// m_iLength bytes.
    /// </summary>
    protected internal byte[] m_buffer;
    /// <summary>
    /// Backing field for NeedInfill, false on construction. Serialize sets it to true after writing
    /// when it was false, and GetSize sets it to false after rebuilding the payload.
    /// </summary>
    private bool m_needInfill;
    /// <summary>
    /// Subclasses rebuild m_buffer and m_iLength from their own field values here. The Buffer
    /// getter, Serialize, GetSize, IsEqual, CopyTo and the provider overload below all call it
    /// before they read the payload.
    /// </summary>
    public abstract void InfillInternalData(MellaRio.ExcelVersion version);
    /// <summary>
    /// Runs right after ParseStructure or CopyTo has put raw bytes into m_buffer, so a subclass can
    /// decode its fields while the full payload is still present.
    /// </summary>
    public abstract void OnParsed();
    /// <summary>
    /// Only an empty array is created here, and only when NeedDataArray is true. Otherwise m_buffer
    /// stays null until EnsureCapacity, SetBuffer or ParseStructure assigns one.
    /// </summary>
    protected BiffRecordBase3() {
        if (NeedDataArray) {
            m_buffer = new byte[0];
        }
    }
    /// <summary>
    /// The base constructor produces itemSize from the stream; no payload array is allocated at
    /// this level.
    /// </summary>
    protected BiffRecordBase3(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize) {
    }
    protected BiffRecordBase3(System.IO.BinaryReader reader, out int itemSize) : base(reader, out itemSize) {
    }
    /// <summary>
    /// A negative length throws before any allocation, and a length of zero gives an empty,
    /// non-null buffer.
    /// </summary>
    protected BiffRecordBase3(int length) : base(length) {
        int key = 9;
        if (length < 0) {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毤毤毦毎毀毊履", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毤毤毦毎毀毊履", key));
        }
        m_buffer = new byte[length];
    }
    /// <summary>
    /// The finalizer goes through the same Dispose path, so ReleaseResources also runs when an
    /// undisposed record is collected.
    /// </summary>
    ~BiffRecordBase3() {
        Dispose();
    }
    /// <summary>
    /// The getter rebuilds the payload in the 97-2003 form first when NeedInfill is set, but it
    /// leaves the flag set, so every read repeats the rebuild. The setter ignores null, so
    /// ClearData is the way to empty the buffer.
    /// </summary>
    public override byte[] Buffer {
        get {
            if (NeedInfill) {
                InfillInternalData(MellaRio.ExcelVersion.Version97to2003);
            }
            return m_buffer;
        }
        set {
            if (value == null) {
                return;
            }
            m_buffer = value;
        }
    }
    public override bool NeedInfill {
        get {
            return m_needInfill;
        }
        set {
            m_needInfill = value;
        }
    }
    /// <summary>
    /// The data provider is not used. Output depends only on the writer, the encryptor and the
    /// stream position.
    /// </summary>
    public override int Serialize(System.IO.BinaryWriter writer, MellaRio.Core.Parser.Biff_Records.DataProvider provider, MellaRio.Core.Spreadsheet.Security.IEncryptor encryptor, int streamPosition) {
        return Serialize(writer, encryptor, streamPosition);
    }
    /// <summary>
    /// Writes a 4-byte header (record code, then payload length, each as 16 bits) followed by
    /// m_iLength payload bytes, and returns the total written. For example, m_iLength 10 writes 14
    /// bytes and returns 14.
    /// </summary>
    public virtual int Serialize(System.IO.BinaryWriter writer, MellaRio.Core.Spreadsheet.Security.IEncryptor encryptor, int streamPosition) {
        int key = 3;
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟", key));
        }
        // A rebuild leaves NeedInfill true, and a skipped rebuild sets it to true. Either way the
        // flag is true afterwards, so the next Serialize rebuilds unless GetSize clears the flag
        // again in between.
        if (NeedInfill) {
            InfillInternalData(MellaRio.ExcelVersion.Version97to2003);
        } else {
            NeedInfill = true;
        }
        if (m_iLength < 0) {
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key) + TypeCode.ToString());
        }
        // Both casts keep only the low 16 bits, so the header length field can hold at most 65535.
        writer.Write((ushort)m_iCode);
        writer.Write((ushort)m_iLength);
        // Moving past the 4 header bytes makes the position handed to Encrypt refer to payload
        // bytes in the output stream.
        streamPosition += 4;
        // A null buffer counts as length zero. With m_iLength also zero, the record is written as
        // a bare 4-byte header.
        int bufferLength = m_buffer == null ? 0 : m_buffer.Length;
        if (bufferLength < m_iLength) {
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毂毜毖毦毪毜毰履", key) + GetType().Name);
        }
        if (bufferLength > 0) {
            // Bytes before StartDecodingOffset are left as they are. The position passed is that
            // of the first encrypted byte; for example, entering with 100 and a start of 4 gives
            // 104 + 4 = 108. Because m_buffer itself goes to Encrypt and is then written, any
            // in-place change Encrypt makes both reaches the stream and stays in the buffer.
            if (encryptor != null) {
                int start = StartDecodingOffset;
                encryptor.Encrypt(m_buffer, start, m_iLength - start, (long)(streamPosition + start));
            }
            writer.Write(m_buffer, 0, m_iLength);
        }
        return m_iLength + 4;
    }
    /// <summary>
    /// Copies length bytes from the provider at offset into a new array, sets m_iLength to match,
    /// and lets OnParsed decode them. A record whose NeedDataArray is false then drops the bytes
    /// and turns on AutoGrowData, so later writes can rebuild the array from nothing.
    /// </summary>
    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int length, MellaRio.ExcelVersion version) {
        m_buffer = new byte[length];
        m_iLength = length;
        provider.CopyTo(offset, m_buffer, 0, length);
        OnParsed();
        if (!NeedDataArray) {
            m_buffer = new byte[0];
            AutoGrowData = true;
        }
    }
    /// <summary>
    /// The version argument is not passed on: the rebuild always uses the 97-2003 form. Then the
    /// first m_iLength bytes are written into the provider at offset, and nothing is written when
    /// the length is zero or negative.
    /// </summary>
    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version) {
        if (provider == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", 13));
        }
        InfillInternalData(MellaRio.ExcelVersion.Version97to2003);
        if (m_iLength <= 0) {
            return;
        }
        provider.WriteBytes(offset, m_buffer, 0, m_iLength);
    }
    /// <summary>
    /// Checks against the array length, not m_iLength. Offset and count must each lie in 0..Length
    /// and their sum must not exceed Length. With Length 10, offset 8 and count 2 pass, while
    /// offset 8 and count 3 fail only the last test. Offset equal to Length is accepted with a
    /// count of zero.
    /// </summary>
    protected void CheckRange(int offset, int count) {
        int key = 0;
        int bufferLength = m_buffer.Length;
        if (offset < 0 || offset > bufferLength) {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key), "");
        }
        if (count < 0 || count > bufferLength) {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key), "");
        }
        if (count + offset > bufferLength) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key));
        }
    }
    /// <summary>
    /// A count of zero returns an empty array before CheckRange runs, so the offset is not
    /// validated in that case.
    /// </summary>
    protected byte[] ReadBytes(int offset, int count) {
        if (count == 0) {
            return new byte[0];
        }
        CheckRange(offset, count);
        byte[] result = new byte[count];
        System.Buffer.BlockCopy(m_buffer, offset, result, 0, count);
        return result;
    }
    protected byte ReadByte(int offset) {
        CheckRange(offset, 1);
        return m_buffer[offset];
    }
    /// <summary>
    /// BitConverter uses the host byte order. On little-endian hosts this matches the
    /// low-byte-first layout that WriteUInt16 writes.
    /// </summary>
    protected ushort ReadUInt16(int offset) {
        CheckRange(offset, 2);
        return System.BitConverter.ToUInt16(m_buffer, offset);
    }
    protected short ReadInt16(int offset) {
        CheckRange(offset, 2);
        return System.BitConverter.ToInt16(m_buffer, offset);
    }
    protected int ReadInt32(int offset) {
        CheckRange(offset, 4);
        return System.BitConverter.ToInt32(m_buffer, offset);
    }
    protected uint ReadUInt32(int offset) {
        CheckRange(offset, 4);
        return System.BitConverter.ToUInt32(m_buffer, offset);
    }
    protected long ReadInt64(int offset) {
        CheckRange(offset, 8);
        return System.BitConverter.ToInt64(m_buffer, offset);
    }
    protected ulong ReadUInt64(int offset) {
        CheckRange(offset, 8);
        return System.BitConverter.ToUInt64(m_buffer, offset);
    }
    protected float ReadSingle(int offset) {
        CheckRange(offset, 4);
        return System.BitConverter.ToSingle(m_buffer, offset);
    }
    protected double ReadDouble(int offset) {
        CheckRange(offset, 8);
        return System.BitConverter.ToDouble(m_buffer, offset);
    }
    /// <summary>
    /// Bit 0 is the least significant bit. For a byte 0x05, bits 0 and 2 read true and the others
    /// false.
    /// </summary>
    protected bool ReadBit(int offset, int bit) {
        int key = 4;
        if (bit < 0 || bit > 7) {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key));
        }
        CheckRange(offset, 1);
        return (m_buffer[offset] & 1 << bit) != 0;
    }
    /// <summary>
    /// The layout is a 2-byte character count, then a flag byte, then the characters, and offset is
    /// moved past all three. For "AB" at offset o with flag 0, offset goes to o+2, then to o+2+2+1
    /// = o+5. With a nonzero flag the characters take 4 bytes and offset ends at o+7.
    /// </summary>
    protected string ReadString(ref int offset, out bool isComplete) {
        int textLength = ReadUInt16(offset);
        offset += 2;
        isComplete = false;
        if (textLength > 0) {
            int size;
            string result = ReadCompressedString(offset, textLength, out size);
            offset += size + 1;
            // The size from ReadCompressedString is a byte count. It equals textLength for the
            // one-byte (flag 0) form and is twice textLength for the two-byte form.
            isComplete = size == textLength;
            return result;
        }
        // An empty string still steps over one byte, taken as its flag byte, and isComplete stays
        // false.
        offset++;
        return string.Empty;
    }
    protected string ReadString(ref int offset) {
        bool isComplete;
        return ReadString(ref offset, out isComplete);
    }
    /// <summary>
    /// The caller supplies the character count, so no length prefix is read. A non-positive length
    /// returns an empty string and leaves offset where it was.
    /// </summary>
    protected string ReadString(ref int offset, int length) {
        if (length <= 0) {
            return string.Empty;
        }
        int size;
        string result = ReadCompressedString(offset, length, out size);
        offset += size + 1;
        return result;
    }
    /// <summary>
    /// The one-byte character count sits at offset, and the flag byte and characters follow at
    /// offset+1.
    /// </summary>
    protected string ReadShortString(int offset) {
        int nameLen = m_buffer[offset];
        return ReadCompressedString(offset + 1, nameLen);
    }
    protected string ReadShortString(int offset, out int size) {
        int nameLen = m_buffer[offset];
        return ReadCompressedString(offset + 1, nameLen, out size);
    }
    protected internal string ReadCompressedString(int offset, int length) {
        int size;
        return ReadCompressedString(offset, length, out size);
    }
    protected internal string ReadCompressedString(int offset, int length, out int size) {
        return ReadCompressedString(offset, length, out size, false);
    }
    /// <summary>
    /// Reads the flag byte at offset. Flag 0 means one byte per character, decoded with
    /// LatinEncoding; any other value means UTF-16LE at two bytes per character. isByteLength says
    /// that length already counts bytes. size returns the number of data bytes, not counting the
    /// flag.
    /// </summary>
    protected internal string ReadCompressedString(int offset, int length, out int size, bool isByteLength) {
        byte flags = m_buffer[offset];
        int byteCount = (flags == 0 || isByteLength) ? length : 2 * length;
        // The end is checked against m_iLength, the record's declared length, before CheckRange
        // checks against the array. For example, offset 4, length 3 and a nonzero flag need 6 data
        // bytes, so end is 11, and an m_iLength of 10 throws BiffFormatException.
        int end = byteCount + offset + 1;
        if (end > m_iLength) {
            throw new BiffFormatException(string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母艣履攪毯臣臺艣攦", 19), TypeCode));
        }
        if (flags == 0) {
            size = length;
            CheckRange(offset + 1, length);
            return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.LatinEncoding.GetString(m_buffer, offset + 1, length);
        }
        size = isByteLength ? length : length * 2;
        CheckRange(offset + 1, size);
        return System.Text.Encoding.Unicode.GetString(m_buffer, offset + 1, size);
    }
    /// <summary>
    /// Reads a string whose data may be split at continuation breaks listed in breaks. stringSize
    /// returns every byte consumed: header, optional run count and extension size, characters, any
    /// per-block flag bytes, rich runs and extension data. richText and extendedData stay null
    /// unless their flags are set.
    /// </summary>
    protected string ReadString(int offset, System.Collections.Generic.IList<int> breaks, int breaksCount, ref int breakIndex, out int stringSize, out byte[] richText, out byte[] extendedData) {
        string result = null;
        int size = 3;
        richText = null;
        extendedData = null;
        int position = offset;
        ushort cch = System.BitConverter.ToUInt16(m_buffer, position);
        byte flags = m_buffer[position + 2];
        // In the flag byte, bit 0 selects two-byte characters, bit 2 marks extension data and bit
        // 3 marks rich-text runs. The run count (2 bytes) comes before the extension size (4
        // bytes) in the header.
        bool fHighByte = (flags & 1) == 1;
        bool fExt = (flags & 4) != 0;
        bool fRich = (flags & 8) != 0;
        int headerSize = 3;
        short cRun = 0;
        int extSize = 0;
        if (fRich) {
            cRun = ReadInt16(position + headerSize);
            headerSize += 2;
            size += 2;
        }
        if (fExt) {
            extSize = ReadInt32(position + headerSize);
            headerSize += 4;
            size += 4;
        }
        int dataPosition = position + headerSize;
        int charsRead = 0;
        System.Text.Encoding encoding = fHighByte ? System.Text.Encoding.Unicode : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.LatinEncoding;
        // Each pass reads up to the position FindNextBreak returns, which the loop treats as the
        // end of the current block. When the remaining characters fit inside the block, they are
        // read and the loop ends. Otherwise the block is read, its characters are counted, and the
        // loop moves on past the break.
        while (charsRead < cch) {
            int bytesLeft = fHighByte ? (cch - charsRead) * 2 : cch - charsRead;
            int nextBreak = MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.FindNextBreak(breaks, breaksCount, dataPosition, ref breakIndex);
            int blockSize = nextBreak - dataPosition;
            if (bytesLeft <= blockSize) {
                string lastPart = encoding.GetString(m_buffer, dataPosition, bytesLeft);
                result = result == null ? lastPart : result + lastPart;
                size += bytesLeft;
                break;
            }
            string part = encoding.GetString(m_buffer, dataPosition, blockSize);
            result = result == null ? part : result + part;
            charsRead += fHighByte ? blockSize / 2 : blockSize;
            byte breakFlag = m_buffer[dataPosition + blockSize];
            // A byte of 0 or 1 right at a break is taken as a new flag byte. It switches the
            // encoding for the next block and is skipped. For example, compressed cch 5 at 10 with
            // a break at 13 reads 3 characters; a 1 at 13 moves dataPosition to 14, and the next
            // pass reads (5-3)*2 = 4 bytes from there. Any other byte keeps the encoding, and no
            // byte is skipped.
            if (breakFlag == 0 || breakFlag == 1) {
                fHighByte = breakFlag == 1;
                encoding = fHighByte ? System.Text.Encoding.Unicode : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.LatinEncoding;
                dataPosition++;
                size++;
            }
            dataPosition += blockSize;
            size += blockSize;
        }
        // Rich runs follow the characters at 4 bytes each, located through size so that skipped
        // flag bytes are counted. A header of 3+2 bytes with 4 one-byte characters gives size 9; a
        // cRun of 2 then reads 8 bytes at offset+9, giving size 17.
        if (fRich) {
            int runsSize = cRun * 4;
            richText = ReadBytes(offset + size, runsSize);
            size += runsSize;
        }
        if (fExt) {
            extendedData = ReadBytes(offset + size, extSize);
            size += extSize;
        }
        stringSize = size;
        if (result != null) {
            return result;
        }
        return string.Empty;
    }
    /// <summary>
    /// Four consecutive 16-bit values at offsets 0, 2, 4 and 6 give the first row, last row, first
    /// column and last column, which is the order WriteAddress uses.
    /// </summary>
    protected MellaRio.Core.Parser.Biff_Records.TAddr ReadAddress(int offset) {
        return new MellaRio.Core.Parser.Biff_Records.TAddr {
            FirstRow = ReadUInt16(offset),
            LastRow = ReadUInt16(offset + 2),
            FirstCol = ReadUInt16(offset + 4),
            LastCol = ReadUInt16(offset + 6)
        };
    }
    /// <summary>
    /// The stored order is top, bottom, left, right. FromLTRB turns these into a width of right
    /// minus left and a height of bottom minus top, and WriteRectangle writes the same order back.
    /// </summary>
    protected System.Drawing.Rectangle ReadRectangle(int offset) {
        int top = ReadUInt16(offset);
        int bottom = ReadUInt16(offset + 2);
        int left = ReadUInt16(offset + 4);
        int right = ReadUInt16(offset + 6);
        return System.Drawing.Rectangle.FromLTRB(left, top, right, bottom);
    }
    /// <summary>
    /// Does nothing when offset+count already fits. Otherwise it grows to offset*2 + count + 16,
    /// capped at MaximumMemorySize; for example, Length 10, offset 10 and count 4 grow the array to
    /// 40. If the capped size is not larger than the current array, the array is left as it is.
    /// m_iLength is never changed here.
    /// </summary>
    protected void EnsureCapacity(int offset, int count) {
        if (m_buffer != null && offset + count <= m_buffer.Length) {
            return;
        }
        int oldLength = m_buffer == null ? 0 : m_buffer.Length;
        int newSize = System.Math.Min(offset * 2 + count + 16, MaximumMemorySize);
        if (newSize <= oldLength) {
            return;
        }
        byte[] newData = new byte[newSize];
        if (oldLength > 0) {
            System.Buffer.BlockCopy(m_buffer, 0, newData, 0, oldLength);
        }
        m_buffer = newData;
    }
    /// <summary>
    /// Reallocates to exactly size bytes, keeping the existing bytes, unless the array is already
    /// longer than size.
    /// </summary>
    protected internal void ExtendBuffer(int size) {
        if (m_buffer.Length > size) {
            return;
        }
        byte[] tmp = new byte[size];
        System.Buffer.BlockCopy(m_buffer, 0, tmp, 0, m_buffer.Length);
        m_buffer = tmp;
    }
    /// <summary>
    /// Checks that start and count lie within data. With AutoGrowData on, the array grows as
    /// needed. With it off, a write past the end of the array throws, and m_iLength is left
    /// unchanged either way.
    /// </summary>
    protected internal void WriteBytes(int offset, byte[] data, int start, int count) {
        int key = 3;
        if (data == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key));
        }
        if (start < 0 || count < 0 || start + count > data.Length) {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key));
        }
        if (AutoGrowData) {
            EnsureCapacity(offset, count);
        } else if (offset + count > m_buffer.Length) {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key));
        }
        System.Buffer.BlockCopy(data, start, m_buffer, offset, count);
    }
    protected internal void WriteBytes(int offset, byte[] data) {
        WriteBytes(offset, data, 0, data.Length);
    }
    /// <summary>
    /// Without AutoGrowData there is no explicit check, so an out-of-range offset fails with the
    /// runtime's index exception.
    /// </summary>
    protected internal void WriteByte(int offset, byte value) {
        if (AutoGrowData) {
            EnsureCapacity(offset, 1);
        }
        m_buffer[offset] = value;
    }
    /// <summary>
    /// Builds a temporary array of count copies of value and sends it through WriteBytes, so the
    /// same growth and range rules apply.
    /// </summary>
    protected internal void FillBytes(int offset, byte value, int count) {
        byte[] tmp = new byte[count];
        for (int i = 0; i < count; i++) {
            tmp[i] = value;
        }
        WriteBytes(offset, tmp, 0, count);
    }
    /// <summary>
    /// Writes the low byte first, independent of host byte order. For example, 0x1234 is stored as
    /// 0x34 then 0x12.
    /// </summary>
    protected internal void WriteUInt16(int offset, ushort value) {
        if (AutoGrowData) {
            EnsureCapacity(offset, 2);
        }
        byte first = (byte)(value & 255);
        byte second = (byte)(value >> 8 & 255);
        m_buffer[offset] = first;
        m_buffer[offset + 1] = second;
    }
    protected internal void WriteInt16(int offset, short value) {
        WriteBytes(offset, System.BitConverter.GetBytes(value), 0, 2);
    }
    /// <summary>
    /// Copies straight into m_buffer rather than going through WriteBytes. With AutoGrowData off, a
    /// write past the end is left to Buffer.BlockCopy to reject.
    /// </summary>
    protected internal void WriteInt32(int offset, int value) {
        if (AutoGrowData) {
            EnsureCapacity(offset, 4);
        }
        System.Buffer.BlockCopy(System.BitConverter.GetBytes(value), 0, m_buffer, offset, 4);
    }
    protected internal void WriteUInt32(int offset, uint value) {
        WriteBytes(offset, System.BitConverter.GetBytes(value), 0, 4);
    }
    protected internal void WriteInt64(int offset, long value) {
        WriteBytes(offset, System.BitConverter.GetBytes(value), 0, 8);
    }
    protected internal void WriteUInt64(int offset, ulong value) {
        WriteBytes(offset, System.BitConverter.GetBytes(value), 0, 8);
    }
    protected internal void WriteSingle(int offset, float value) {
        WriteBytes(offset, System.BitConverter.GetBytes(value), 0, 4);
    }
    protected internal void WriteDouble(int offset, double value) {
        WriteBytes(offset, System.BitConverter.GetBytes(value), 0, 8);
    }
    /// <summary>
    /// Changes only the selected bit and leaves the others as they are. Setting bit 3 turns 0x01
    /// into 0x09, and clearing it applies the mask 0xF7.
    /// </summary>
    protected internal void WriteBit(int offset, bool value, int bit) {
        int key = 4;
        if (bit < 0 || bit > 7) {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key));
        }
        if (AutoGrowData) {
            EnsureCapacity(offset, 1);
        }
        if (value) {
            m_buffer[offset] |= (byte)(1 << bit);
            return;
        }
        m_buffer[offset] &= (byte)~(1 << bit);
    }
    /// <summary>
    /// Writes a flag byte (0 for ASCII, 1 for UTF-16) followed by the encoded bytes, and moves
    /// offset past both. Null or empty writes nothing and leaves offset unchanged. Encoding.ASCII
    /// turns characters above 0x7F into '?', so isAscii must be false for such text.
    /// </summary>
    protected internal void WriteStringBody(ref int offset, string value, bool isAscii) {
        if (value == null || value.Length == 0) {
            return;
        }
        System.Text.Encoding encoding = isAscii ? System.Text.Encoding.ASCII : System.Text.Encoding.Unicode;
        byte[] bytes = encoding.GetBytes(value);
        byte highByte = (byte)(isAscii ? 0 : 1);
        WriteByte(offset, highByte);
        WriteBytes(offset + 1, bytes, 0, bytes.Length);
        offset = offset + (bytes.Length + 1);
    }
    /// <summary>
    /// Uses the one-byte form when every character is at most 0x7F; otherwise it uses UTF-16. It
    /// returns the bytes written, with no length prefix: "Ab" gives 3, "Ä" gives 1+2 = 3. Null or
    /// empty counts as ASCII and writes a single zero flag byte, returning 1.
    /// </summary>
    protected internal int WriteString(int offset, string value) {
        if (IsAsciiString(value)) {
            return WriteStringCore(offset, value, true, true);
        }
        return WriteCompressedString(offset, value);
    }
    /// <summary>
    /// Null and empty strings count as ASCII because the loop never runs.
    /// </summary>
    internal static bool IsAsciiString(string value) {
        int length = value != null ? value.Length : 0;
        for (int i = 0; i < length; i++) {
            if (value[i] > 0x7f) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Always uses the UTF-16 form with flag 1. Null or empty writes nothing and returns 0.
    /// </summary>
    protected internal int WriteCompressedString(int offset, string value) {
        return WriteStringCore(offset, value, false, false);
    }
    /// <summary>
    /// Returns the flag byte plus the encoded bytes. When the value is empty, writeFlagForEmpty
    /// decides between writing a single 0 byte (returns 1) and writing nothing (returns 0).
    /// </summary>
    protected internal int WriteStringCore(int offset, string value, bool writeFlagForEmpty, bool isAscii) {
        if (value == null || value.Length == 0) {
            if (!writeFlagForEmpty) {
                return 0;
            }
            WriteByte(offset, (byte)0);
            return 1;
        }
        System.Text.Encoding encoding = isAscii ? System.Text.Encoding.ASCII : System.Text.Encoding.Unicode;
        byte[] bytes = encoding.GetBytes(value);
        byte highByte = (byte)(isAscii ? 0 : 1);
        WriteByte(offset, highByte);
        WriteBytes(offset + 1, bytes, 0, bytes.Length);
        return bytes.Length + 1;
    }
    /// <summary>
    /// The one-byte count keeps only the low 8 bits of the length and must not be null. "ab"
    /// returns 1 + 1 + 4 = 6, and an empty string returns 1, with no flag byte.
    /// </summary>
    protected internal int WriteShortString(int offset, string value) {
        WriteByte(offset, (byte)value.Length);
        return WriteCompressedString(offset + 1, value) + 1;
    }
    /// <summary>
    /// Null is written as a count of 0. "ab" returns 2 + 1 + 4 = 7, and an empty string returns 2.
    /// </summary>
    protected internal int WriteLongString(int offset, string value) {
        ushort count = (ushort)(value != null ? value.Length : 0);
        WriteUInt16(offset, count);
        return 2 + WriteCompressedString(offset + 2, value);
    }
    /// <summary>
    /// value must be non-null, since its Length is read before anything is written.
    /// </summary>
    protected internal int WriteLongString(int offset, string value, bool writeFlagForEmpty, bool isAscii) {
        WriteUInt16(offset, (ushort)value.Length);
        return 2 + WriteStringCore(offset + 2, value, writeFlagForEmpty, isAscii);
    }
    /// <summary>
    /// Moves offset past the 2-byte count and the UTF-16 body: "ab" written at offset 0 leaves
    /// offset at 7. An empty string moves it by only the 2 count bytes.
    /// </summary>
    protected internal void WriteLongStringAt(ref int offset, string value) {
        WriteUInt16(offset, (ushort)value.Length);
        offset = offset + 2;
        WriteStringBody(ref offset, value, false);
    }
    protected internal void WriteLongStringAt(ref int offset, string value, bool isAscii) {
        WriteUInt16(offset, (ushort)value.Length);
        offset = offset + 2;
        WriteStringBody(ref offset, value, isAscii);
    }
    /// <summary>
    /// Each value is cast to 16 bits, so only the low 16 bits of each row and column are stored.
    /// </summary>
    protected internal void WriteAddress(int offset, MellaRio.Core.Parser.Biff_Records.TAddr address) {
        WriteUInt16(offset, (ushort)address.FirstRow);
        WriteUInt16(offset + 2, (ushort)address.LastRow);
        WriteUInt16(offset + 4, (ushort)address.FirstCol);
        WriteUInt16(offset + 6, (ushort)address.LastCol);
    }
    protected internal void WriteRectangle(int offset, System.Drawing.Rectangle rectangle) {
        WriteUInt16(offset, (ushort)rectangle.Top);
        WriteUInt16(offset + 2, (ushort)rectangle.Bottom);
        WriteUInt16(offset + 4, (ushort)rectangle.Left);
        WriteUInt16(offset + 6, (ushort)rectangle.Right);
    }
    /// <summary>
    /// The cache is keyed by m_iCode, so every instance with the same record code reuses the first
    /// list built, whatever its runtime type. The list holds the non-public instance fields that
    /// carry RecordFieldAttribute, using only the first such attribute per field, in the order
    /// RecordFieldComparer defines. SortedList.Add throws when the comparer reports two attributes
    /// as equal.
    /// </summary>
    protected System.Collections.Generic.SortedList<RecordFieldAttribute, System.Reflection.FieldInfo> GetRecordFields() {
        System.Collections.Generic.SortedList<RecordFieldAttribute, System.Reflection.FieldInfo> fields;
        if (MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.FieldsCache.TryGetValue(m_iCode, out fields)) {
            return fields;
        }
        System.Type type = GetType();
        System.Reflection.FieldInfo[] lfields = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        fields = new System.Collections.Generic.SortedList<RecordFieldAttribute, System.Reflection.FieldInfo>(new RecordFieldComparer());
        for (int i = 0, count = lfields.Length; i < count; i++) {
            System.Reflection.FieldInfo field = lfields[i];
            object[] attributes = field.GetCustomAttributes(typeof(RecordFieldAttribute), true);
            if (attributes.Length > 0) {
                fields.Add((RecordFieldAttribute)attributes[0], field);
            }
        }
        MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.FieldsCache[m_iCode] = fields;
        return fields;
    }
    /// <summary>
    /// Decodes every attributed field from m_buffer in sorted order and stores it by reflection.
    /// Debug.IndentLevel is global: it is set to 1 for the loop and then to 0, not back to its
    /// earlier value, and an exception leaves it at 1.
    /// </summary>
    protected void InitializeFields() {
        System.Collections.Generic.SortedList<RecordFieldAttribute, System.Reflection.FieldInfo> fields = GetRecordFields();
        System.Diagnostics.Debug.IndentLevel = 1;
        System.Collections.Generic.IList<RecordFieldAttribute> keys = fields.Keys;
        System.Collections.Generic.IList<System.Reflection.FieldInfo> values = fields.Values;
        for (int i = 0, count = fields.Count; i < count; i++) {
            RecordFieldAttribute attr = keys[i];
            System.Reflection.FieldInfo field = values[i];
            field.SetValue(this, GetFieldValue(attr));
        }
        System.Diagnostics.Debug.IndentLevel = 0;
    }
    /// <summary>
    /// The flags are tested in a fixed order: bit, one-byte-count string, two-byte-count string,
    /// the two Latin string forms, then numbers by Size. For a bit field, Size is the bit index.
    /// The boxed result has the exact type read (byte, ushort, float and so on).
    /// </summary>
    protected object GetFieldValue(RecordFieldAttribute attribute) {
        int key = 0;
        int offset = attribute.Offset;
        if (attribute.IsBit) {
            return ReadBit(attribute.Offset, attribute.Size);
        }
        if (attribute.IsString) {
            byte rawLength = m_buffer[attribute.Offset];
            return ReadCompressedString(attribute.Offset + 1, rawLength);
        }
        if (attribute.IsString16Bit) {
            ushort textLength = ReadUInt16(attribute.Offset);
            if (textLength > 0) {
                return ReadCompressedString(attribute.Offset + 2, textLength);
            }
            return string.Empty;
        }
        // The one-byte length is followed by that many LatinEncoding bytes with no flag byte. An
        // empty string returns "" after the bounds test.
        if (attribute.IsOEMString) {
            byte textLength = m_buffer[attribute.Offset];
            int end = attribute.Offset + textLength;
            if (end > m_buffer.Length) {
                throw new BiffFormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key));
            }
            if (textLength == 0) {
                return "";
            }
            return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.LatinEncoding.GetString(ReadBytes(attribute.Offset + 1, textLength), 0, textLength);
        }
        if (attribute.IsOEMString16Bit) {
            ushort textLength = ReadUInt16(attribute.Offset);
            int end = attribute.Offset + textLength + 2;
            if (end > m_buffer.Length) {
                throw new BiffFormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key));
            }
            if (textLength == 0) {
                return "";
            }
            return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.LatinEncoding.GetString(ReadBytes(attribute.Offset + 2, textLength), 0, textLength);
        }
        // Numbers are chosen by Size (1, 2, 4 or 8), then by IsFloat, then by IsSigned. Any other
        // Size falls through to the ApplicationException below.
        switch (attribute.Size) {
        case 1:
            return ReadByte(offset);
        case 2:
            if (attribute.IsSigned) {
                return ReadInt16(offset);
            }
            return ReadUInt16(offset);
        case 4:
            if (attribute.IsFloat) {
                return ReadSingle(offset);
            }
            if (attribute.IsSigned) {
                return ReadInt32(offset);
            }
            return ReadUInt32(offset);
        case 8:
            if (attribute.IsFloat) {
                return ReadDouble(offset);
            }
            if (attribute.IsSigned) {
                return ReadInt64(offset);
            }
            return ReadUInt64(offset);
        }
        throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key) + TypeCode + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("毞毳毱毩母每毽侹臟至艣攦", key) + RecordCode);
    }
    /// <summary>
    /// Writes every attributed field's current value into m_buffer, with AutoGrowData forced on,
    /// and returns the furthest Offset plus written length. For example, a 2-byte field at 0 and a
    /// two-byte-count string "ab" at 2 (2 + 1 + 4 = 7 bytes) give max(2, 9) = 9. An exception skips
    /// restoring AutoGrowData.
    /// </summary>
    protected int GetDataSize() {
        System.Collections.Generic.SortedList<RecordFieldAttribute, System.Reflection.FieldInfo> fields = GetRecordFields();
        bool autoGrowData = AutoGrowData;
        AutoGrowData = true;
        int length = 0;
        int offset = 0;
        System.Collections.Generic.IList<RecordFieldAttribute> keys = fields.Keys;
        System.Collections.Generic.IList<System.Reflection.FieldInfo> values = fields.Values;
        for (int i = 0, count = fields.Count; i < count; i++) {
            RecordFieldAttribute attr = keys[i];
            System.Reflection.FieldInfo field = values[i];
            object currentValue = field.GetValue(this);
            length = SetFieldValue(attr, currentValue);
            offset = System.Math.Max(offset, attr.Offset + length);
        }
        AutoGrowData = autoGrowData;
        return offset;
    }
    /// <summary>
    /// Returns the number of bytes written for the field. The value is unboxed by exact type, so a
    /// boxed value of a different type than Size and the flags imply throws InvalidCastException.
    /// </summary>
    protected int SetFieldValue(RecordFieldAttribute attribute, object value) {
        int length = 0;
        int offset = attribute.Offset;
        if (attribute.IsOEMString) {
            byte[] data = MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.LatinEncoding.GetBytes((string)value);
            WriteByte(offset, (byte)data.Length);
            WriteBytes(offset + 1, data, 0, data.Length);
            length = 1 + data.Length;
        }
        if (attribute.IsOEMString16Bit) {
            byte[] data = MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.LatinEncoding.GetBytes((string)value);
            WriteUInt16(offset, (ushort)data.Length);
            WriteBytes(offset + 2, data, 0, data.Length);
            length = 2 + data.Length;
        } else if (attribute.IsString) {
            string sdata = (string)value;
            byte[] stringdata = System.Text.Encoding.Unicode.GetBytes(sdata);
            WriteByte(offset, (byte)sdata.Length);
            WriteByte(offset + 1, (byte)1);
            WriteBytes(offset + 2, stringdata, 0, stringdata.Length);
            length = 2 + stringdata.Length;
        } else if (attribute.IsString16Bit) {
            string sdata = (string)value;
            int textLength = sdata != null ? sdata.Length : 0;
            WriteUInt16(offset, (ushort)textLength);
            length = 2;
            if (textLength > 0) {
                byte[] stringdata = System.Text.Encoding.Unicode.GetBytes(sdata);
                WriteByte(offset + 2, (byte)1);
                WriteBytes(offset + 3, stringdata, 0, stringdata.Length);
                length = 3 + stringdata.Length;
            }
        } else if (attribute.IsBit) {
            WriteBit(offset, (bool)value, attribute.Size);
        } else {
            switch (attribute.Size) {
            case 1:
                WriteByte(offset, (byte)value);
                break;
            case 2:
                if (attribute.IsSigned) {
                    WriteInt16(offset, (short)value);
                } else {
                    WriteUInt16(offset, (ushort)value);
                }
                break;
            case 4:
                if (attribute.IsFloat) {
                    WriteSingle(offset, (float)value);
                } else if (attribute.IsSigned) {
                    WriteInt32(offset, (int)value);
                } else {
                    WriteUInt32(offset, (uint)value);
                }
                break;
            case 8:
                if (attribute.IsFloat) {
                    WriteDouble(offset, (double)value);
                } else if (attribute.IsSigned) {
                    WriteInt64(offset, (long)value);
                } else {
                    WriteUInt64(offset, (ulong)value);
                }
                break;
            }
            length = attribute.Size;
        }
        return length;
    }
    /// <summary>
    /// Only the array is replaced. m_iLength keeps its value.
    /// </summary>
    public override void ClearData() {
        m_buffer = new byte[0];
    }
    /// <summary>
    /// Rebuilds both records in the 2007 form, then compares their lengths and the first m_iLength
    /// bytes. Both records are therefore rebuilt as a side effect, and any object that is not a
    /// BiffRecordBase3 compares unequal.
    /// </summary>
    public override bool IsEqual(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record) {
        BiffRecordBase3 rec = record as BiffRecordBase3;
        if (rec == null) {
            return false;
        }
        InfillInternalData(MellaRio.ExcelVersion.Version2007);
        rec.InfillInternalData(MellaRio.ExcelVersion.Version2007);
        if (m_iLength != rec.m_iLength) {
            return false;
        }
        for (int i = 0; i < m_iLength; i++) {
            if (m_buffer[i] != rec.m_buffer[i]) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// The record codes must match. This record is rebuilt in the 2007 form, its payload is copied
    /// into a new array on the target, and the target's OnParsed then decodes its own fields from
    /// those bytes.
    /// </summary>
    public override void CopyTo(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record) {
        if (RecordCode != record.RecordCode) {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        BiffRecordBase3 target = record as BiffRecordBase3;
        InfillInternalData(MellaRio.ExcelVersion.Version2007);
        target.m_buffer = new byte[Length];
        System.Array.Copy(m_buffer, 0, target.m_buffer, 0, Length);
        target.m_iLength = m_iLength;
        target.OnParsed();
    }
    /// <summary>
    /// The array is stored without copying, m_iLength is left unchanged, and NeedInfill is set, so
    /// the next Buffer read or Serialize rebuilds the payload from the fields.
    /// </summary>
    protected internal void SetBuffer(byte[] data) {
        SetBuffer(data, true);
    }
    protected void SetBuffer(byte[] data, bool needInfill) {
        m_buffer = data;
        NeedInfill = needInfill;
    }
    /// <summary>
    /// A record whose minimum and maximum sizes are equal returns that size without rebuilding.
    /// Otherwise it rebuilds for the requested version and clears NeedInfill, so a Serialize that
    /// follows writes this same payload instead of rebuilding it.
    /// </summary>
    public override int GetSize(MellaRio.ExcelVersion version) {
        int size = MinimumRecordSize;
        if (size == MaximumRecordSize) {
            return size;
        }
        if (NeedInfill) {
            InfillInternalData(version);
            NeedInfill = false;
        }
        return m_iLength;
    }
    /// <summary>
    /// Runs the ReleaseResources hook, drops the payload, and stops the finalizer from running
    /// Dispose again. After this, any read or write that touches m_buffer fails.
    /// </summary>
    public virtual void Dispose() {
        ReleaseResources();
        m_buffer = null;
        System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Empty hook that subclasses override to free their own resources before the buffer is
    /// dropped.
    /// </summary>
    protected virtual void ReleaseResources() {
    }
}
