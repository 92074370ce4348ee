/*
 * Decompresses a zlib-wrapped or raw DEFLATE stream and hands out the inflated bytes through Read.
 * A little-endian bit buffer filled from the input stream feeds the header parsers, the Huffman
 * table reader and the block decoder. Decoded bytes go into a 65535-byte circular window, tracked
 * by two ever-growing positions: InflateBlock and stored-block copies write into it, and Read
 * drains it into the caller's buffer. Read also keeps a running checksum over each newly written
 * span and, once no blocks remain, compares it with the 4-byte big-endian trailer unless the
 * stream was opened without a header. The constructor must run first: it consumes the zlib header
 * and the first block header, so the stream is positioned for Read.
 */
using System;
using System.IO;

using MellaRio.Core.Spreadsheet.Collections;

internal class DeflateCompressor
{
    /// <summary>
    /// Masks and divisor apply to the two header bytes read big-endian as one 16-bit value: the
    /// method field must equal 8 (0x0800 after masking) and the whole value must divide by 31.
    /// </summary>
    private const int CompressionMethodMask = 3840;
    private const int CompressionInfoMask = 61440;
    private const int HeaderCheckDivisor = 31;
    private const int PresetDictionaryFlag = 32;
    private const int CompressionLevelMask = 192;
    private const int MaxWindowSize = 65535;
    private const int MaxMatchLength = 258;
    private const int EndOfBlockSymbol = 256;
    private const int FirstLengthSymbol = 257;
    private const int LastLengthSymbol = 285;
    private const int LengthSymbolCount = 29;

    /// <summary>
    /// Indexed by code-length symbol minus 16: symbol 16 repeats the previous length 3–6 times (2
    /// extra bits), 17 writes 3–10 zeros (3 bits), 18 writes 11–138 zeros (7 bits).
    /// </summary>
    private static readonly int[] RepeatBase = new int[] { 3, 3, 11 };
    private static readonly int[] RepeatExtraBits = new int[] { 2, 3, 7 };
    /// <summary>
    /// Indexed by length symbol minus 257; the final length is base plus the extra bits read, e.g.
    /// symbol 266 gives base 13 plus 1 bit, so 13 or 14.
    /// </summary>
    private static readonly int[] LengthBase = new int[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };
    private static readonly int[] LengthExtraBits = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };
    /// <summary>
    /// Indexed by distance symbol 0–29; e.g. symbol 4 has base 5 and 1 extra bit, giving distance 5
    /// or 6.
    /// </summary>
    private static readonly int[] DistanceBase = new int[] { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };
    private static readonly int[] DistanceExtraBits = new int[] { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };

    private Stream inputStream;
    /// <summary>
    /// Bits are consumed from the low end, so the oldest unread bit is bit 0; bitsInBuffer stays at
    /// most 32.
    /// </summary>
    private uint bitBuffer;
    private int bitsInBuffer;
    private bool noHeader;
    private int headerWindowSize;
    /// <summary>
    /// readPosition and writePosition count bytes ever consumed and produced; the window index is
    /// the position modulo 65535, and writePosition minus readPosition never exceeds the window
    /// size.
    /// </summary>
    private long readPosition;
    private long writePosition;
    private bool isStoredBlock;
    /// <summary>
    /// Holds the LEN still to copy for a stored block and -1 while a Huffman-coded block is active.
    /// </summary>
    private int storedBytesRemaining;
    private HuffmanTree literalTree;
    private HuffmanTree distanceTree;
    private bool checksumRead;
    /// <summary>
    /// Starts at 1, the Adler-32 initial value expected by the zlib trailer check in Read.
    /// </summary>
    private long checksum = 1L;
    private byte[] readBuffer = new byte[4];
    private byte[] outputWindow = new byte[65535];
    private bool hasMoreBlocks = true;
    private bool canReadMore = true;

    public DeflateCompressor(Stream inStream)
        : this(inStream, false)
    {
    }

    public DeflateCompressor(Stream inStream, bool noHeader)
    {
        if (inStream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        // Reading Length requires a stream that reports its length; an empty stream is rejected
        // before any header parsing.
        if (inStream.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 1));
        }
        this.inputStream = inStream;
        this.noHeader = noHeader;

        // Raw DEFLATE input skips the two zlib header bytes and, later, the trailer check; the
        // first block header is read either way.
        if (!this.noHeader)
        {
            ReadZlibHeader();
        }
        ReadBlockHeader();
    }

    protected internal int BitCount
    {
        get
        {
            return bitsInBuffer;
        }
    }

    protected internal long RemainingByteCount
    {
        get
        {
            return inputStream.Length - inputStream.Position + bitsInBuffer >> 3;
        }
    }

    protected void ResetChecksum()
    {
        checksum = 1L;
    }

    protected void UpdateChecksum(byte[] buffer, int offset, int count)
    {
        Adler32.UpdateChecksum(ref checksum, buffer, offset, count);
    }

    protected internal void AlignToByte()
    {
        // Drops the partial byte at the front of the buffer, e.g. 13 bits buffered become 8 after
        // 5 bits are shifted out.
        bitBuffer >>= (bitsInBuffer & 7);
        bitsInBuffer &= -8; //移除空余字节
    }

    protected internal int CopyBufferedBytes(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (offset < 0 || offset > buffer.Length - 1)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        if (count > buffer.Length - offset)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        // Whole bytes can only be handed out from the bit buffer when no partial byte is pending,
        // so callers must call AlignToByte first.
        if ((bitsInBuffer & 7) != 0)
        {
            throw new NotSupportedException(RecordTableEnumerator.b("", 12));
        }
        if (count == 0)
        {
            return 0;
        }

        int copied = 0;
        // Bytes already pulled into the bit buffer are returned first, lowest byte first, so none
        // are skipped before reading on from the stream.
        while (bitsInBuffer > 0 && count > 0)
        {
            buffer[offset++] = (byte)bitBuffer;
            bitsInBuffer -= 8;
            bitBuffer >>= 8;
            count--;
            copied++;
        }

        if (count > 0)
        {
            // The stream may return fewer bytes than asked; the caller compares the returned count
            // with the request.
            copied += inputStream.Read(buffer, offset, count);
        }
        return copied;
    }

    protected void FillBitBuffer()
    {
        // Reads only as many bytes as fit in 32 bits, counting a partial byte as occupied, e.g. 13
        // buffered bits give 4 - 1 - 1 = 2 bytes, reaching 29 bits.
        int bytesToRead = 4 - (bitsInBuffer >> 3) - (((bitsInBuffer & 7) != 0) ? 1 : 0);
        if (bytesToRead == 0)
        {
            return;
        }

        int bytesRead = inputStream.Read(readBuffer, 0, bytesToRead);
        for (int i = 0; i < bytesRead; i++)
        {
            bitBuffer |= (uint)readBuffer[i] << bitsInBuffer;
            bitsInBuffer += 8;
        }
    }

    protected internal int PeekBits(int count)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        }
        if (count > 32)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        }
        if (bitsInBuffer < count)
        {
            FillBitBuffer();
        }
        // At end of input the buffer may still be short, so -1 signals failure without consuming
        // anything.
        if (bitsInBuffer < count)
        {
            return -1;
        }
        // Keeps the lowest count bits, e.g. count 3 gives mask 7.
        uint mask = ~(uint.MaxValue << count);
        return (int)(bitBuffer & mask);
    }

    protected internal void SkipBits(int count)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        }
        if (count == 0)
        {
            return;
        }
        // Strictly less: when count equals the buffered bits the path below clears the buffer and
        // returns with nothing left to skip.
        if (count < bitsInBuffer)
        {
            bitsInBuffer -= count;
            bitBuffer >>= count;
            return;
        }

        count -= bitsInBuffer;
        bitsInBuffer = 0;
        bitBuffer = 0;
        if (count <= 0)
        {
            return;
        }

        // Whole bytes past the buffer are skipped by seeking, e.g. 5 buffered bits and count 21
        // leave 16, so the position moves 2 bytes and nothing remains; the stream must support
        // setting Position.
        inputStream.Position += count >> 3;
        count &= 7;
        if (count <= 0)
        {
            return;
        }

        // Leftover bits under a byte are taken from freshly buffered data.
        FillBitBuffer();
        bitsInBuffer -= count;
        bitBuffer >>= count;
    }

    protected internal int ReadBits(int count)
    {
        int value = PeekBits(count);
        if (value == -1)
        {
            return -1;
        }

        // The peek already guaranteed count bits are present, so they can be discarded directly.
        bitsInBuffer -= count;
        bitBuffer >>= count;
        return value;
    }

    protected internal int ReadUInt16BigEndian()
    {
        // If either byte is missing the -1 spreads through the shift and OR, e.g. -1 << 8 is -256
        // and -256 | -1 is -1, which ReadZlibHeader checks.
        int value = ReadBits(8) << 8;
        value |= ReadBits(8);
        return value;
    }

    protected internal int ReadUInt16LittleEndian()
    {
        int value = ReadBits(8);
        value |= ReadBits(8) << 8;
        return value;
    }

    protected internal long ReadUInt32BigEndian()
    {
        // The uint casts keep a high byte of 0x80 or more from turning the long negative when
        // shifted into bit 31.
        long value = (uint)(ReadBits(8) << 24);
        value |= (uint)(ReadBits(8) << 16);
        value |= (uint)(ReadBits(8) << 8);
        value |= (uint)ReadBits(8);
        return value;
    }

    protected void ReadZlibHeader()
    {
        int header = ReadUInt16BigEndian();
        if (header == -1)
        {
            throw new Exception(RecordTableEnumerator.b("", 7));
        }
        if (header % HeaderCheckDivisor != 0)
        {
            throw new FormatException(RecordTableEnumerator.b("", 7));
        }
        if ((header & CompressionMethodMask) != 2048)
        {
            throw new FormatException(RecordTableEnumerator.b("", 7));
        }

        // The window size is 2 to the power of the 4-bit info field plus 8, e.g. field 7 gives
        // 32768; any field above 7 exceeds 65535 and is rejected.
        headerWindowSize = (int)Math.Pow(2.0, (double)(((header & CompressionInfoMask) >> 12) + 8));
        if (headerWindowSize > MaxWindowSize)
        {
            throw new FormatException(RecordTableEnumerator.b("", 7));
        }
        // Streams that need a preset dictionary are refused.
        if ((header & PresetDictionaryFlag) >> 5 == 1)
        {
            throw new NotImplementedException(RecordTableEnumerator.b("", 7));
        }
    }

    protected string FormatBits(int value, int bitCount)
    {
        string result = "";
        // Bits are prepended, so the lowest bit ends up rightmost, and each group of eight,
        // counted from the lowest bit, is followed by the separator string.
        for (int i = 0; i < bitCount; i++)
        {
            if ((i & 7) == 0)
            {
                result = RecordTableEnumerator.b("", 9) + result;
            }
            int bit = value & 1;
            result = bit.ToString() + result;
            value >>= 1;
        }
        return result;
    }

    protected void ReadHuffmanTables(out HuffmanTree literalTree, out HuffmanTree distanceTree)
    {
        byte lastLength = 0;
        int literalCount = ReadBits(5);
        int distanceCount = ReadBits(5);
        int codeLengthCount = ReadBits(4);
        if (literalCount < 0 || distanceCount < 0 || codeLengthCount < 0)
        {
            throw new FormatException(RecordTableEnumerator.b("", 10));
        }

        // HLIT encodes literal/length count minus 257, e.g. 29 means 286 codes; distance count is
        // HDIST + 1 and code-length count is HCLEN + 4.
        literalCount += 257; //ZIP规定最低的字符个数
        distanceCount++;
        int totalCount = literalCount + distanceCount;
        byte[] lengths = new byte[totalCount];
        byte[] codeLengths = new byte[19];
        codeLengthCount += 4; //ZIP规定最低的行数
        for (int index = 0; index < codeLengthCount;)
        {
            int length = ReadBits(3);
            if (length < 0)
            {
                throw new FormatException(RecordTableEnumerator.b("", 10));
            }
            // Code-length code lengths arrive in the permuted order given by HuffmanConstants.zag;
            // slots never read stay 0.
            codeLengths[HuffmanConstants.zag[index++]] = (byte)length;
        }

        HuffmanTree codeLengthTree = new HuffmanTree(codeLengths);
        int position = 0;
        while (position < totalCount)
        {
            // Literal and distance lengths are decoded as one run, so a repeat may cross from the
            // literal part into the distance part.
            int symbol = codeLengthTree.neq(this);
            // Symbols 0–15 are literal code lengths and become the value symbol 16 repeats;
            // negative results fail this mask and reach the check below.
            if ((symbol & -16) == 0)
            {
                lengths[position++] = lastLength = (byte)symbol;
                continue;
            }

            if (symbol < 0)
            {
                throw new FormatException(RecordTableEnumerator.b("", 10));
            }

            if (symbol < 17)
            {
                // Symbol 16 repeats the previous length, so it is invalid as the first entry.
                if (position == 0)
                {
                    throw new FormatException(RecordTableEnumerator.b("", 10));
                }
            }
            else
            {
                // Symbols 17 and 18 write zeros, and a 16 after them repeats zero.
                lastLength = 0;
            }

            int repeatIndex = symbol - 16;
            int repeatCount = ReadBits(RepeatExtraBits[repeatIndex]);
            if (repeatCount < 0)
            {
                throw new FormatException(RecordTableEnumerator.b("", 10));
            }
            repeatCount += RepeatBase[repeatIndex];

            // A repeat that would run past HLIT + HDIST entries is rejected, e.g. symbol 18 with
            // extra value 127 writes 138 zeros and needs that much room.
            if (position + repeatCount > totalCount)
            {
                throw new FormatException(RecordTableEnumerator.b("", 10));
            }

            while (repeatCount-- > 0)
            {
                lengths[position++] = lastLength;
            }
        }

        byte[] literalLengths = new byte[literalCount];
        Array.Copy(lengths, 0, literalLengths, 0, literalCount);
        literalTree = new HuffmanTree(literalLengths);

        byte[] distanceLengths = new byte[distanceCount];
        Array.Copy(lengths, literalCount, distanceLengths, 0, distanceCount);
        distanceTree = new HuffmanTree(distanceLengths);
    }

    protected bool ReadBlockHeader()
    {
        if (!hasMoreBlocks)
        {
            return false;
        }

        // Returns false either when the previous header was final or when input runs out; the
        // caller stores this as canReadMore.
        int finalFlag = ReadBits(1);
        if (finalFlag == -1)
        {
            return false;
        }

        int blockType = ReadBits(2); //BTYPE
        if (blockType == -1)
        {
            return false;
        }

        // The final flag is recorded now but takes effect on the next call, after this block's
        // data has been decoded.
        hasMoreBlocks = finalFlag == 0;
        switch (blockType)
        {
            case 0: //No Compression
                isStoredBlock = true;
                this.AlignToByte();
                int len = ReadUInt16LittleEndian();
                int nLen = ReadUInt16LittleEndian();

                // NLEN must be the one's complement of LEN, e.g. LEN 5 requires NLEN 0xFFFA.
                if (len != (nLen ^ 0xFFFF))
                    throw new FormatException(RecordTableEnumerator.b("", 16));
                if (len > MaxWindowSize)
                    throw new FormatException(RecordTableEnumerator.b("", 16));

                storedBytesRemaining = len;
                // Stored blocks use no trees; Read copies their bytes with CopyBufferedBytes
                // instead of calling InflateBlock.
                literalTree = null;
                distanceTree = null;
                break;
            case 1: //静态 的 Compression
                isStoredBlock = false;
                storedBytesRemaining = -1;
                literalTree = HuffmanTree.ner();
                distanceTree = HuffmanTree.neq();
                break;
            case 2: //动态 Compression
                isStoredBlock = false;
                storedBytesRemaining = -1;
                ReadHuffmanTables(out literalTree, out distanceTree);
                break;
            default:
                throw new FormatException(RecordTableEnumerator.b("", 16));
        }
        return true;
    }

    private bool InflateBlock()
    {
        // Read calls this only after the window is drained, so freeSpace starts at 65535; stopping
        // below 258 ensures a maximum-length match cannot overwrite bytes Read has not yet
        // delivered.
        int freeSpace = MaxWindowSize - (int)(writePosition - readPosition);
        bool decoded = false;
        while (freeSpace >= MaxMatchLength)
        {
            int symbol = literalTree.neq(this);
            // Symbols 0–255 are literal bytes; negative decode results fail this mask too.
            if ((symbol & -256) == 0)
            {
                outputWindow[writePosition++ % MaxWindowSize] = (byte)symbol;
                decoded = true;
                freeSpace--;
                continue;
            }

            if (symbol < FirstLengthSymbol)
            {
                // Only a negative decode result can land here, so it is treated as corrupt data.
                if (symbol < EndOfBlockSymbol)
                {
                    throw new FormatException(RecordTableEnumerator.b("", 5));
                }
                // End of block: the next header is read at once, and the return reports progress
                // if anything was decoded or another block follows.
                bool moreData = ReadBlockHeader();
                canReadMore = moreData;
                return decoded | moreData;
            }

            if (symbol > LastLengthSymbol)
            {
                throw new FormatException(RecordTableEnumerator.b("", 5));
            }

            // Symbol 285 maps to length 258 with no extra bits, the largest value the loop's room
            // check allows for.
            int length = LengthBase[symbol - FirstLengthSymbol];
            int extraBits = LengthExtraBits[symbol - FirstLengthSymbol];
            if (extraBits > 0)
            {
                int extra = ReadBits(extraBits);
                if (extra < 0)
                {
                    throw new FormatException(RecordTableEnumerator.b("", 5));
                }
                length += extra;
            }

            int distanceSymbol = distanceTree.neq(this);
            if (distanceSymbol < 0 || distanceSymbol >= DistanceBase.Length)
            {
                throw new FormatException(RecordTableEnumerator.b("", 5));
            }

            int distance = DistanceBase[distanceSymbol];
            extraBits = DistanceExtraBits[distanceSymbol];
            if (extraBits > 0)
            {
                int extra = ReadBits(extraBits);
                if (extra < 0)
                {
                    throw new FormatException(RecordTableEnumerator.b("", 5));
                }
                distance += extra;
            }

            // Byte-by-byte copying lets a match overlap its own output, e.g. distance 1 with
            // length 5 repeats the last byte five times.
            for (int i = 0; i < length; i++)
            {
                outputWindow[writePosition % MaxWindowSize] = outputWindow[(writePosition - distance) % MaxWindowSize];
                writePosition++;
                freeSpace--;
            }
            decoded = true;
        }
        return decoded;
    }

    /// <summary>
    /// Returns the number of bytes delivered, which is 0 once all blocks and any trailer have been
    /// consumed.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        // Offset must point inside the buffer, so an empty buffer is rejected even with count 0.
        if (offset < 0 || offset > buffer.Length - 1)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        if (count < 0 || count > buffer.Length - offset)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }

        int requested = count;
        while (count > 0)
        {
            // Buffered output is drained first, in contiguous pieces that stop at the window's
            // end, e.g. readPosition 65530 and writePosition 65540 copy 5 bytes, then 5 from index
            // 0.
            if (readPosition < writePosition)
            {
                int start = (int)(readPosition % MaxWindowSize);
                int length = Math.Min(MaxWindowSize - start, (int)(writePosition - readPosition));
                length = Math.Min(length, count);
                Array.Copy(outputWindow, start, buffer, offset, length);
                readPosition += length;
                offset += length;
                count -= length;
                continue;
            }

            // New output is produced only once the window is empty, which InflateBlock and the
            // stored-block copy rely on for room.
            if (!canReadMore)
            {
                break;
            }

            long blockStart = writePosition;
            if (isStoredBlock)
            {
                if (storedBytesRemaining != 0)
                {
                    // A stored block's bytes are copied straight into the window, stopping at its
                    // end; a block crossing the wrap is finished on a later loop pass.
                    int start = (int)(writePosition % MaxWindowSize);
                    int length = Math.Min(storedBytesRemaining, MaxWindowSize - start);
                    int copied = CopyBufferedBytes(outputWindow, start, length);
                    // A short copy means the input ended inside a stored block.
                    if (length != copied)
                    {
                        throw new FormatException(RecordTableEnumerator.b("", 19));
                    }
                    storedBytesRemaining -= copied;
                    writePosition += copied;
                }
                else
                {
                    // A drained stored block moves on to the next header; if that block is
                    // Huffman-coded, the next pass goes to InflateBlock.
                    bool moreData = ReadBlockHeader();
                    canReadMore = moreData;
                    if (!moreData)
                    {
                        break;
                    }
                }
            }
            else if (!InflateBlock())
            {
                break;
            }

            // Only bytes written in this pass are added to the checksum, split at the wrap, e.g.
            // from 65530 to 5 covers 65530–65534 and then 0–4.
            if (blockStart < writePosition)
            {
                int from = (int)(blockStart % MaxWindowSize);
                int to = (int)(writePosition % MaxWindowSize);
                if (from < to)
                {
                    UpdateChecksum(outputWindow, from, to - from);
                }
                else
                {
                    UpdateChecksum(outputWindow, from, MaxWindowSize - from);
                    if (to > 0)
                    {
                        UpdateChecksum(outputWindow, 0, to);
                    }
                }
            }
        }

        // The trailer follows the last block on a byte boundary and is checked once, and only for
        // zlib-wrapped input.
        if (!canReadMore && !checksumRead && !noHeader)
        {
            AlignToByte();
            long expected = ReadUInt32BigEndian();
            if (expected != checksum)
            {
                throw new Exception(RecordTableEnumerator.b("", 19));
            }
            checksumRead = true;
        }

        // requested minus the unfilled count gives the bytes actually delivered, fewer than asked
        // when decoding ends early.
        return requested - count;
    }
}
