/*
 * Decompresses deflate data, optionally wrapped in a zlib header and Adler-32 trailer, reading
 * from a stream whose Length and Position it relies on. The constructor checks the zlib header and
 * reads the first block header, so the first ReadDecompressed call starts at block data. Blocks
 * are decoded into a circular 65535-byte window tracked by absolute write and read positions, then
 * copied out to the caller, with each new run of output fed into the running checksum. Every bit
 * and byte reader shares one 32-bit buffer filled least significant bit first, so stored-block
 * bytes and the trailer are read only after byte alignment.
 */
using System;
using System.IO;

/// <summary>Reads zlib or raw deflate compressed data from a stream.</summary>
internal class InflateReader
{
    /// <summary>
    /// Masks apply to the two header bytes read big-endian as one 16-bit value; for header 0x789C
    /// the method nibble gives 0x0800, which is the value ReadZlibHeader requires.
    /// </summary>
    private const int CompressionMethodMask = 0x0F00;
    private const int WindowBitsMask = 0xF000;
    private const int HeaderCheckDivisor = 31;
    private const int PresetDictionaryFlag = 32;
    private const int CompressionLevelMask = 0xC0;
    /// <summary>
    /// The window and its modulus are 65535 bytes, not a power of two, so window indexes are always
    /// taken with the % operator.
    /// </summary>
    private const int WindowSize = 65535;
    /// <summary>
    /// The Huffman decoder keeps at least this much free window space before decoding a symbol, so
    /// a longest match cannot overwrite bytes the caller has not read yet.
    /// </summary>
    private const int MaxMatchLength = 258;
    private const int EndOfBlockCode = 256;
    private const int FirstLengthCode = 257;
    private const int LastLengthCode = 285;
    private const int LengthCodeCount = 29;

    // Separator placed in front of every group of eight bits
    private const string ByteSeparator = "";

    // Base repeat counts and extra bits for code length symbols 16, 17 and 18
    private static readonly int[] RepeatBase = new int[] { 3, 3, 11 };
    /// <summary>
    /// Together with RepeatBase, symbol 16 repeats the previous length 3 to 6 times, symbol 17
    /// writes 3 to 10 zeros and symbol 18 writes 11 to 138 zeros (11 plus a 7-bit value).
    /// </summary>
    private static readonly int[] RepeatBitCounts = new int[] { 2, 3, 7 };

    // Base lengths and extra bits for length codes 257..285
    private static readonly int[] LengthBase = new int[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };
    /// <summary>
    /// Indexed by symbol minus 257; symbol 266 gives index 9, base 13 and one extra bit, so lengths
    /// 13 or 14, while symbol 285 is a fixed 258.
    /// </summary>
    private static readonly int[] LengthExtraBits = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };

    // Base distances and extra bits for distance codes
    private static readonly int[] DistanceBase = new int[] { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };
    /// <summary>
    /// Distance code 10 gives base 33 with 4 extra bits, so distances 33 to 48.
    /// </summary>
    private static readonly int[] DistanceExtraBits = new int[] { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };

    // Source of compressed data
    private Stream mInput;

    // Running checksum of the decompressed data
    private long mChecksum = 1L;

    // Bit reader state
    private uint mBitBuffer;
    /// <summary>
    /// Bits are consumed from the low end of mBitBuffer; mBitCount is how many of its low bits are
    /// valid and stays at most 32.
    /// </summary>
    private int mBitCount;
    /// <summary>
    /// Scratch space for FillBitBuffer, which reads at most four bytes at a time.
    /// </summary>
    private byte[] mReadBuffer = new byte[4];

    // Sliding window of decompressed data
    private byte[] mWindow = new byte[WindowSize];

    // True when the data has no zlib header and trailer
    private bool mNoWrap;
    /// <summary>
    /// Set from the zlib header only to reject windows larger than the buffer.
    /// </summary>
    private int mWindowSize;
    /// <summary>
    /// Absolute byte counts since the start; write minus read is the amount decoded but not yet
    /// handed out, and each position modulo WindowSize is its index in mWindow.
    /// </summary>
    private long mReadPosition;
    private long mWritePosition;

    // Current block state
    private bool mIsStoredBlock;
    /// <summary>
    /// Bytes still to copy from the current stored block; set to -1 for Huffman blocks.
    /// </summary>
    private int mStoredBytesLeft;
    /// <summary>
    /// Cleared as soon as the final-block bit is read, so the call after the final block ends
    /// returns false without touching input.
    /// </summary>
    private bool mHasMoreBlocks = true;
    /// <summary>
    /// Becomes false once no further block header can be read, which ends decompression and lets
    /// the trailer be checked.
    /// </summary>
    private bool mHasMoreData = true;
    private HuffmanTable mLiteralTable;
    private HuffmanTable mDistanceTable;
    /// <summary>
    /// Ensures the trailer is read and compared only once, even if ReadDecompressed is called again
    /// after the end.
    /// </summary>
    private bool mChecksumVerified;

    /// <summary>Creates a reader for zlib compressed data.</summary>
    /// <param name="aInput">Stream to read compressed data from.</param>
    public InflateReader(Stream aInput) : this(aInput, false)
    {
    }

    /// <summary>Creates a reader for compressed data.</summary>
    /// <param name="aInput">Stream to read compressed data from.</param>
    /// <param name="aNoWrap">True when the data has no zlib header.</param>
    public InflateReader(Stream aInput, bool aNoWrap)
    {
        if (aInput == null)
        {
            throw new ArgumentNullException();
        }
        // Reading Length requires the stream to support it; empty input is rejected before any
        // header parsing.
        if (aInput.Length == 0L)
        {
            throw new ArgumentException();
        }
        mInput = aInput;
        mNoWrap = aNoWrap;
        if (!mNoWrap)
        {
            // The header must be consumed before the first block header, because both come through
            // the same bit buffer.
            ReadZlibHeader();
        }
        ReadBlockHeader();
    }

    /// <summary>Number of bits held in the bit buffer.</summary>
    protected internal int BufferedBitCount
    {
        get { return mBitCount; }
    }

    /// <summary>Number of bytes still available for reading.</summary>
    protected internal long AvailableBytes
    {
        get { return mInput.Length - mInput.Position + mBitCount >> 3; }
    }

    protected void ResetChecksum()
    {
        mChecksum = 1L;
    }

    protected void UpdateChecksum(byte[] aBuffer, int aOffset, int aCount)
    {
        Adler32Checksum.UpdateChecksum(ref mChecksum, aBuffer, aOffset, aCount);
    }

    /// <summary>Drops the bits up to the next byte boundary.</summary>
    protected internal void AlignToByte()
    {
        // Discards the partial byte: with 13 bits buffered, 5 bits are shifted out and mBitCount
        // becomes 8.
        mBitBuffer >>= mBitCount & 7;
        mBitCount &= -8;
    }

    /// <summary>Reads raw bytes, first from the bit buffer and then from the stream.</summary>
    protected internal int ReadBytes(byte[] aBuffer, int aOffset, int aCount)
    {
        if (aBuffer == null)
        {
            throw new ArgumentNullException();
        }
        // An empty buffer is rejected because no offset satisfies this check.
        if (aOffset < 0 || aOffset > aBuffer.Length - 1)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (aCount < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (aCount > aBuffer.Length - aOffset)
        {
            throw new ArgumentOutOfRangeException();
        }
        // Raw byte reads are only allowed on a byte boundary, so callers call AlignToByte first,
        // as the stored-block and trailer paths do.
        if ((mBitCount & 7) != 0)
        {
            throw new NotSupportedException();
        }
        if (aCount == 0)
        {
            return 0;
        }

        int read = 0;
        // Bytes already pulled into the bit buffer must be handed out first, lowest byte first, or
        // they would be skipped in the stream order.
        while (mBitCount > 0 && aCount > 0)
        {
            aBuffer[aOffset++] = (byte)mBitBuffer;
            mBitCount -= 8;
            mBitBuffer >>= 8;
            aCount--;
            read++;
        }
        if (aCount > 0)
        {
            // Stream.Read may return fewer bytes than asked, so the total can be short; the
            // stored-block caller treats a short count as a format error.
            read += mInput.Read(aBuffer, aOffset, aCount);
        }
        return read;
    }

    /// <summary>Fills the bit buffer with as many whole bytes as fit.</summary>
    protected void FillBitBuffer()
    {
        // Reads only whole bytes that fit in 32 bits: with 13 bits buffered, one full and one
        // partial byte are held, so 4 - 1 - 1 = 2 bytes are read, giving 29 bits.
        int bytesToRead = 4 - (mBitCount >> 3) - (((mBitCount & 7) != 0) ? 1 : 0);
        if (bytesToRead == 0)
        {
            return;
        }
        int read = mInput.Read(mReadBuffer, 0, bytesToRead);
        for (int I = 0; I < read; I++)
        {
            // New bytes go above the bits already held, keeping the bit order LSB first.
            mBitBuffer |= (uint)mReadBuffer[I] << mBitCount;
            mBitCount += 8;
        }
    }

    /// <summary>Returns the next bits without consuming them, or -1 when not enough data.</summary>
    protected internal int PeekBits(int aCount)
    {
        if (aCount < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (aCount > 32)
        {
            throw new ArgumentOutOfRangeException();
        }
        // A single fill may still leave fewer bits than asked at end of input, hence the second
        // check and the -1 result.
        if (mBitCount < aCount)
        {
            FillBitBuffer();
        }
        if (mBitCount < aCount)
        {
            return -1;
        }
        uint mask = ~(uint.MaxValue << aCount);
        return (int)(mBitBuffer & mask);
    }

    /// <summary>Skips the given number of bits.</summary>
    protected internal void SkipBits(int aCount)
    {
        if (aCount < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (aCount == 0)
        {
            return;
        }
        // Strictly fewer than buffered bits: only the buffer shifts and the stream is untouched.
        if (aCount < mBitCount)
        {
            mBitCount -= aCount;
            mBitBuffer >>= aCount;
            return;
        }

        aCount -= mBitCount;
        mBitCount = 0;
        mBitBuffer = 0u;
        if (aCount <= 0)
        {
            return;
        }
        // Whole bytes past the buffer are skipped by seeking; for 5 bits buffered and 21 to skip,
        // 16 remain, so 2 bytes are skipped and no bits are left over.
        mInput.Position += aCount >> 3;
        aCount &= 7;
        if (aCount <= 0)
        {
            return;
        }
        // Any remaining 1 to 7 bits come from the next fill and are dropped from its low end.
        FillBitBuffer();
        mBitCount -= aCount;
        mBitBuffer >>= aCount;
    }

    /// <summary>Reads and consumes the next bits, or returns -1 when not enough data.</summary>
    protected internal int ReadBits(int aCount)
    {
        int value = PeekBits(aCount);
        if (value == -1)
        {
            return -1;
        }
        // PeekBits guaranteed aCount bits are buffered, so consuming them here cannot go below
        // zero.
        mBitCount -= aCount;
        mBitBuffer >>= aCount;
        return value;
    }

    protected internal int ReadUInt16BigEndian()
    {
        // The first byte read is placed high, giving big-endian order as zlib uses for its header.
        int value = ReadBits(8) << 8;
        value |= ReadBits(8);
        return value;
    }

    protected internal int ReadUInt16LittleEndian()
    {
        int value = ReadBits(8);
        // Stored-block LEN and NLEN are little-endian, so the second byte is placed high here.
        value |= ReadBits(8) << 8;
        return value;
    }

    protected internal long ReadUInt32BigEndian()
    {
        // Each shifted part is cast to uint before widening, so a top byte of 0x80 or more does
        // not sign-extend into a negative long.
        long value = (uint)(ReadBits(8) << 24);
        value |= (uint)(ReadBits(8) << 16);
        value |= (uint)(ReadBits(8) << 8);
        value |= (uint)ReadBits(8);
        return value;
    }

    /// <summary>Reads and checks the zlib header.</summary>
    protected void ReadZlibHeader()
    {
        int header = ReadUInt16BigEndian();
        if (header == -1)
        {
            throw new Exception();
        }
        // The two header bytes read as one number must be a multiple of 31; 0x789C is 30876, which
        // is 31 × 996.
        if (header % HeaderCheckDivisor != 0)
        {
            throw new FormatException();
        }
        if ((header & CompressionMethodMask) != 2048)
        {
            throw new FormatException();
        }
        // The top nibble plus 8 is the window exponent; a nibble of 7 gives 2^15 = 32768, within
        // the 65535-byte window.
        mWindowSize = (int)Math.Pow(2d, (double)(((header & WindowBitsMask) >> 12) + 8));
        if (mWindowSize > WindowSize)
        {
            throw new FormatException();
        }
        // A preset dictionary would have to be supplied by the caller, which this reader has no
        // way to accept.
        if ((header & PresetDictionaryFlag) >> 5 == 1)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>Formats the lowest bits of a value as a binary string.</summary>
    protected string ToBinaryString(int aValue, int aBitCount)
    {
        string result = "";
        // Each bit is prepended, so the lowest bit ends up rightmost; value 5 with 4 bits gives
        // the digits 0101 followed by ByteSeparator.
        for (int I = 0; I < aBitCount; I++)
        {
            if ((I & 7) == 0)
            {
                result = ByteSeparator + result;
            }
            int bit = aValue & 1;
            result = bit.ToString() + result;
            aValue >>= 1;
        }
        return result;
    }

    /// <summary>Reads the dynamic Huffman tables of a block.</summary>
    protected void ReadHuffmanTables(out HuffmanTable aLiteralTable, out HuffmanTable aDistanceTable)
    {
        byte lastLength = 0;
        int literalCount = ReadBits(5);
        int distanceCount = ReadBits(5);
        int codeLengthCount = ReadBits(4);
        // ReadBits returns -1 on short input, so any negative count means the header was
        // truncated.
        if (literalCount < 0 || distanceCount < 0 || codeLengthCount < 0)
        {
            throw new FormatException();
        }

        // The counts are stored minus their minimum: literal/length codes are 257 plus 5 bits,
        // distance codes 1 plus 5 bits, code-length codes 4 plus 4 bits.
        literalCount += 257;
        distanceCount++;
        int totalCount = literalCount + distanceCount;
        byte[] lengths = new byte[totalCount];
        byte[] codeLengths = new byte[19];
        codeLengthCount += 4;

        // Read code length code lengths
        int index = 0;
        while (index < codeLengthCount)
        {
            int length = ReadBits(3);
            if (length < 0)
            {
                throw new FormatException();
            }
            // Code-length code lengths arrive in the order given by DeflateTables.zbb, so each
            // index is mapped through it before storing; entries never read stay zero.
            codeLengths[DeflateTables.zbb[index++]] = (byte)length;
        }

        // Decode literal and distance code lengths
        HuffmanTable codeLengthTable = new HuffmanTable(codeLengths);
        index = 0;
        while (true)
        {
            int symbol = codeLengthTable.nfm(this);
            // Symbols 0 to 15 are literal lengths; a negative decode result has high bits set and
            // so falls through to the error check below.
            if ((symbol & -16) == 0)
            {
                lengths[index++] = lastLength = (byte)symbol;
                if (index == totalCount)
                {
                    break;
                }
                continue;
            }
            if (symbol < 0)
            {
                throw new FormatException();
            }
            // Symbols 17 and 18 repeat zero, while 16 repeats the previous length, which does not
            // exist for the very first entry.
            if (symbol >= 17)
            {
                lastLength = 0;
            }
            else if (index == 0)
            {
                throw new FormatException();
            }

            int repeatIndex = symbol - 16;
            int repeatCount = ReadBits(RepeatBitCounts[repeatIndex]);
            if (repeatCount < 0)
            {
                throw new FormatException();
            }
            repeatCount += RepeatBase[repeatIndex];
            // A run may not spill past the combined literal and distance counts; for example,
            // symbol 18 with extra value 10 writes 21 zeros and must still fit.
            if (index + repeatCount > totalCount)
            {
                throw new FormatException();
            }
            while (repeatCount-- > 0)
            {
                lengths[index++] = lastLength;
            }
            if (index == totalCount)
            {
                break;
            }
        }

        // Literal and distance lengths are decoded as one sequence, so a run may cross from one
        // part into the other before the split here.
        byte[] tableLengths = new byte[literalCount];
        Array.Copy(lengths, 0, tableLengths, 0, literalCount);
        aLiteralTable = new HuffmanTable(tableLengths);
        tableLengths = new byte[distanceCount];
        Array.Copy(lengths, literalCount, tableLengths, 0, distanceCount);
        aDistanceTable = new HuffmanTable(tableLengths);
    }

    /// <summary>Reads the header of the next block.</summary>
    /// <returns>False when there are no more blocks.</returns>
    protected bool ReadBlockHeader()
    {
        if (!mHasMoreBlocks)
        {
            return false;
        }
        // The final-block bit comes before the two type bits, both read LSB first from the shared
        // buffer.
        int finalFlag = ReadBits(1);
        if (finalFlag == -1)
        {
            return false;
        }
        int blockType = ReadBits(2);
        if (blockType == -1)
        {
            return false;
        }
        mHasMoreBlocks = finalFlag == 0;

        switch (blockType)
        {
            case 0:
                // Stored block
                mIsStoredBlock = true;
                // After the three header bits, stored-block data starts at the next byte boundary,
                // so the rest of the current byte is discarded.
                AlignToByte();
                int length = ReadUInt16LittleEndian();
                int lengthComplement = ReadUInt16LittleEndian();
                // NLEN must be the bitwise complement of LEN, as in LEN 0x0005 with NLEN 0xFFFA.
                if (length != (lengthComplement ^ 0xFFFF))
                {
                    throw new FormatException();
                }
                if (length > WindowSize)
                {
                    throw new FormatException();
                }
                mStoredBytesLeft = length;
                mLiteralTable = null;
                mDistanceTable = null;
                break;
            case 1:
                // Fixed Huffman codes
                mIsStoredBlock = false;
                mStoredBytesLeft = -1;
                // Fixed blocks use the prebuilt tables from HuffmanTable.nfn and HuffmanTable.nfm
                // instead of reading any table data.
                mLiteralTable = HuffmanTable.nfn();
                mDistanceTable = HuffmanTable.nfm();
                break;
            case 2:
                // Dynamic Huffman codes
                mIsStoredBlock = false;
                mStoredBytesLeft = -1;
                ReadHuffmanTables(out mLiteralTable, out mDistanceTable);
                break;
            default:
                throw new FormatException();
        }
        return true;
    }

    /// <summary>Decodes Huffman coded data into the window while there is room.</summary>
    /// <returns>True when data was produced or more data follows.</returns>
    private bool DecodeHuffmanBlock()
    {
        // Free space is the window size minus the bytes decoded but not yet read; decoding stops
        // when fewer than 258 remain, so the caller must drain the window first.
        int free = WindowSize - (int)(mWritePosition - mReadPosition);
        bool produced = false;
        while (free >= MaxMatchLength)
        {
            int symbol = mLiteralTable.nfm(this);
            // Values 0 to 255 are literal bytes; a negative decode result has high bits set and is
            // not taken as a literal.
            if ((symbol & -256) == 0)
            {
                // Literal byte
                mWindow[mWritePosition % WindowSize] = (byte)symbol;
                mWritePosition++;
                produced = true;
                if (--free < MaxMatchLength)
                {
                    return true;
                }
                continue;
            }

            if (symbol < FirstLengthCode)
            {
                if (symbol < EndOfBlockCode)
                {
                    throw new FormatException();
                }
                // End of block
                bool more;
                // After end of block the next header is read at once; if it is a stored block,
                // ReadDecompressed sees mIsStoredBlock on its next pass and copies it directly.
                mHasMoreData = more = ReadBlockHeader();
                return produced | more;
            }
            if (symbol > LastLengthCode)
            {
                throw new FormatException();
            }

            int length = LengthBase[symbol - FirstLengthCode];
            int extraBits = LengthExtraBits[symbol - FirstLengthCode];
            if (extraBits > 0)
            {
                int extra = ReadBits(extraBits);
                if (extra < 0)
                {
                    throw new FormatException();
                }
                length += extra;
            }

            int distanceCode = mDistanceTable.nfm(this);
            if (distanceCode < 0)
            {
                throw new FormatException();
            }
            if (distanceCode >= DistanceBase.Length)
            {
                throw new FormatException();
            }
            int distance = DistanceBase[distanceCode];
            extraBits = DistanceExtraBits[distanceCode];
            if (extraBits > 0)
            {
                int extra = ReadBits(extraBits);
                if (extra < 0)
                {
                    throw new FormatException();
                }
                distance += extra;
            }

            // Copy the match from earlier output
            for (int I = 0; I < length; I++)
            {
                // Copying one byte at a time lets a match overlap its own output: distance 1 with
                // length 5 repeats the last byte five times.
                mWindow[mWritePosition % WindowSize] = mWindow[(mWritePosition - distance) % WindowSize];
                mWritePosition++;
                free--;
            }
            produced = true;
        }
        return produced;
    }

    /// <summary>Reads decompressed data.</summary>
    /// <param name="aBuffer">Buffer to fill.</param>
    /// <param name="aOffset">Offset in the buffer.</param>
    /// <param name="aCount">Number of bytes requested.</param>
    /// <returns>Number of bytes read.</returns>
    public int ReadDecompressed(byte[] aBuffer, int aOffset, int aCount)
    {
        if (aBuffer == null)
        {
            throw new ArgumentNullException();
        }
        if (aOffset < 0 || aOffset > aBuffer.Length - 1)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (aCount < 0 || aCount > aBuffer.Length - aOffset)
        {
            throw new ArgumentOutOfRangeException();
        }

        int requested = aCount;
        while (aCount > 0)
        {
            // Hand out data already in the window
            if (mReadPosition < mWritePosition)
            {
                // Only the contiguous run up to the window's end is copied per pass; a wrapped
                // remainder is copied on the next loop pass from index 0.
                int start = (int)(mReadPosition % WindowSize);
                int length = Math.Min(WindowSize - start, (int)(mWritePosition - mReadPosition));
                length = Math.Min(length, aCount);
                Array.Copy(mWindow, start, aBuffer, aOffset, length);
                mReadPosition += length;
                aOffset += length;
                aCount -= length;
                continue;
            }

            if (!mHasMoreData)
            {
                break;
            }

            // Decompress more data into the window
            long previous = mWritePosition;
            if (mIsStoredBlock)
            {
                if (mStoredBytesLeft != 0)
                {
                    int start = (int)(mWritePosition % WindowSize);
                    // Stored bytes are read straight into the window, stopping at its end so a
                    // wrap is handled on the next pass.
                    int length = Math.Min(mStoredBytesLeft, WindowSize - start);
                    int read = ReadBytes(mWindow, start, length);
                    // A short stream read here means the block ended early, which is reported as a
                    // format error.
                    if (length != read)
                    {
                        throw new FormatException();
                    }
                    mStoredBytesLeft -= read;
                    mWritePosition += read;
                }
                else
                {
                    bool more;
                    // A finished stored block moves on to the next block header; when none
                    // follows, the loop ends and the trailer check below runs.
                    mHasMoreData = more = ReadBlockHeader();
                    if (!more)
                    {
                        break;
                    }
                }
            }
            else if (!DecodeHuffmanBlock())
            {
                break;
            }

            // Update checksum with the new data
            if (previous < mWritePosition)
            {
                int start = (int)(previous % WindowSize);
                int end = (int)(mWritePosition % WindowSize);
                if (start < end)
                {
                    UpdateChecksum(mWindow, start, end - start);
                }
                else
                {
                    UpdateChecksum(mWindow, start, WindowSize - start);
                    if (end > 0)
                    {
                        UpdateChecksum(mWindow, 0, end);
                    }
                }
            }
        }

        // Verify trailing checksum once all data is read
        if (!mHasMoreData && !mChecksumVerified && !mNoWrap)
        {
            AlignToByte();
            long expected = ReadUInt32BigEndian();
            if (expected != mChecksum)
            {
                throw new Exception();
            }
            mChecksumVerified = true;
        }
        // May be less than requested once the data ends; a call after everything has been read
        // returns 0.
        return requested - aCount;
    }
}
