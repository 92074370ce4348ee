/*
 * Wraps another stream with a single lazily allocated byte buffer that holds either read-ahead
 * data or pending writes, but never both at once. Reads fill the buffer from the base stream, and
 * writes collect in it until it is full. Switching direction, seeking, or asking for the length
 * first flushes or discards the buffer so the base stream's position matches the logical position.
 * The rest declares a pair of native handles and small interfaces used for chart axis settings,
 * COM-style enumeration and formula tokens.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

internal class BufferedStreamWrapper : Stream
{
    private const int DefaultBufferSize = 4096;

    /// <summary>
    /// Set to null by Close, after which most members throw ArgumentNullException.
    /// </summary>
    private Stream baseStream;
    /// <summary>
    /// Allocated on the first buffered read or write and shared by both modes.
    /// </summary>
    private byte[] buffer;
    /// <summary>
    /// Next unread index; the bytes from readPos to readLength are read-ahead data the caller has
    /// not consumed.
    /// </summary>
    private int readPos;
    private int readLength;
    /// <summary>
    /// Count of pending bytes at the buffer front; nonzero only while readPos and readLength are
    /// both zero.
    /// </summary>
    private int writePos;
    private int bufferSize;
    /// <summary>
    /// Base-stream offset of buffer index 0, so bufferStart plus readPos or writePos gives the
    /// logical position.
    /// </summary>
    private long bufferStart;

    public override bool CanRead
    {
        get
        {
            if (baseStream == null)
            {
                throw new ArgumentNullException();
            }
            return baseStream.CanRead;
        }
    }

    public override bool CanWrite
    {
        get
        {
            if (baseStream == null)
            {
                throw new ArgumentNullException();
            }
            return baseStream.CanWrite;
        }
    }

    public override bool CanSeek
    {
        get
        {
            if (baseStream == null)
            {
                throw new ArgumentNullException();
            }
            return baseStream.CanSeek;
        }
    }

    public override long Length
    {
        get
        {
            if (baseStream == null)
            {
                throw new ArgumentNullException();
            }
            // Pending writes must reach the base stream before its length reflects them.
            if (writePos > 0)
            {
                FlushWrite();
            }
            return baseStream.Length;
        }
    }

    public override long Position
    {
        get
        {
            // Only one of readPos and writePos is nonzero, so the sum is correct in either mode,
            // for example 100 + 5 + 0 = 105. Unlike the setter, this does not check for a closed
            // stream.
            return bufferStart + readPos + writePos;
        }
        set
        {
            if (value < 0L)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (baseStream == null)
            {
                throw new ArgumentNullException();
            }
            if (!baseStream.CanSeek)
            {
                throw new ArgumentException();
            }
            if (writePos > 0)
            {
                FlushWrite();
            }
            // A target inside the read-ahead window only moves readPos; for example, bufferStart
            // 100, readLength 50 and value 120 gives readPos 20 without touching the base stream.
            if (value >= bufferStart && value < bufferStart + readLength)
            {
                readPos = (int)(value - bufferStart);
                return;
            }
            readPos = 0;
            readLength = 0;
            bufferStart = baseStream.Seek(value, SeekOrigin.Begin);
        }
    }

    public Stream GetBaseStream()
    {
        return baseStream;
    }

    private BufferedStreamWrapper()
    {
    }

    public BufferedStreamWrapper(Stream stream) : this(stream, DefaultBufferSize)
    {
    }

    public BufferedStreamWrapper(Stream stream, int bufferSize)
    {
        if (stream == null)
        {
            throw new ArgumentNullException();
        }
        if (bufferSize <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        baseStream = stream;
        this.bufferSize = bufferSize;
        // This check runs after the fields are assigned, but the exception still rejects the
        // instance.
        if (!baseStream.CanRead && !baseStream.CanWrite)
        {
            throw new ArgumentException();
        }
    }

    public override int Read(byte[] array, int offset, int count)
    {
        int available = readLength - readPos;
        if (available == 0)
        {
            if (!baseStream.CanRead)
            {
                throw new ArgumentException();
            }
            if (writePos > 0)
            {
                FlushWrite();
            }
            // Requests at least one buffer long skip the buffer and read straight into the
            // caller's array.
            if (count >= bufferSize)
            {
                available = baseStream.Read(array, offset, count);
                bufferStart = baseStream.Position;
                readPos = 0;
                readLength = 0;
                return available;
            }
            if (buffer == null)
            {
                buffer = new byte[bufferSize];
            }
            // If the refill hits end of stream, bufferStart is restored so Position does not jump.
            long previousStart = bufferStart;
            bufferStart = baseStream.Position;
            available = baseStream.Read(buffer, 0, bufferSize);
            if (available == 0)
            {
                bufferStart = previousStart;
                return 0;
            }
            readPos = 0;
            readLength = available;
        }
        if (available > count)
        {
            available = count;
        }
        Buffer.BlockCopy(buffer, readPos, array, offset, available);
        readPos += available;
        // The remainder is read directly from the base stream without a refill, and the buffer is
        // emptied. For example, with 10 bytes left and count 100, 10 are copied and up to 90 are
        // read directly.
        if (available < count)
        {
            int read = baseStream.Read(array, offset + available, count - available);
            available += read;
            bufferStart = baseStream.Position;
            readPos = 0;
            readLength = 0;
        }
        return available;
    }

    public override int ReadByte()
    {
        if (baseStream == null)
        {
            throw new ArgumentNullException();
        }
        // The base stream is only checked when nothing is buffered, so buffered bytes stay
        // readable.
        if (readLength == 0 && !baseStream.CanRead)
        {
            throw new ArgumentException();
        }
        if (readPos == readLength)
        {
            if (writePos > 0)
            {
                FlushWrite();
            }
            if (buffer == null)
            {
                buffer = new byte[bufferSize];
            }
            bufferStart = baseStream.Position;
            readLength = baseStream.Read(buffer, 0, bufferSize);
            readPos = 0;
        }
        // Still empty after the refill means end of stream.
        if (readPos == readLength)
        {
            return -1;
        }
        return buffer[readPos++];
    }

    public override void Write(byte[] array, int offset, int count)
    {
        if (array == null)
        {
            throw new ArgumentNullException();
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (array.Length - offset < count)
        {
            throw new ArgumentException();
        }
        if (baseStream == null)
        {
            throw new ArgumentNullException();
        }
        if (writePos == 0)
        {
            if (!baseStream.CanWrite)
            {
                throw new ArgumentException();
            }
            // Moves the base stream back over unread bytes so the write lands at the logical
            // position.
            if (readPos < readLength)
            {
                FlushRead();
            }
        }
        // The pending buffer is topped up first. For example, with bufferSize 4096, writePos 4000
        // and count 200, 96 bytes fill the buffer, 4096 are written, and the remaining 104 are
        // buffered below.
        if (writePos > 0)
        {
            int free = bufferSize - writePos;
            if (free > 0)
            {
                if (free > count)
                {
                    free = count;
                }
                Buffer.BlockCopy(array, offset, buffer, writePos, free);
                writePos += free;
                if (count == free)
                {
                    return;
                }
                offset += free;
                count -= free;
            }
            // Unlike FlushWrite, this path does not call Flush on the base stream.
            baseStream.Write(buffer, 0, writePos);
            bufferStart = baseStream.Position;
            writePos = 0;
        }
        if (count >= bufferSize)
        {
            baseStream.Write(array, offset, count);
            bufferStart = baseStream.Position;
            return;
        }
        if (count == 0)
        {
            return;
        }
        if (buffer == null)
        {
            buffer = new byte[bufferSize];
        }
        // writePos is always zero here, so the data goes at the buffer front.
        Buffer.BlockCopy(array, offset, buffer, 0, count);
        writePos += count;
    }

    public override void WriteByte(byte value)
    {
        if (baseStream == null)
        {
            throw new ArgumentNullException();
        }
        if (writePos == 0)
        {
            if (!baseStream.CanWrite)
            {
                throw new ArgumentException();
            }
            if (readPos < readLength)
            {
                FlushRead();
            }
            if (buffer == null)
            {
                buffer = new byte[bufferSize];
            }
        }
        // A full buffer is written out before the new byte is stored.
        if (writePos == bufferSize)
        {
            FlushWrite();
        }
        buffer[writePos++] = value;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        if (baseStream == null)
        {
            throw new ArgumentNullException();
        }
        if (!baseStream.CanSeek)
        {
            throw new ArgumentException();
        }
        if (writePos > 0)
        {
            FlushWrite();
        }
        else if (origin == SeekOrigin.Current)
        {
            // The base stream is ahead by the unread bytes, so a relative offset is corrected. For
            // example, with readLength 100 and readPos 30, Seek(10, Current) becomes a base seek
            // of -60.
            offset -= readLength - readPos;
        }
        // Logical position before the seek: the base position minus the unread bytes.
        long oldPosition = baseStream.Position + (readPos - readLength);
        long newPosition = baseStream.Seek(offset, origin);
        if (readLength > 0)
        {
            // The same position keeps the unread bytes. They are moved to the front, and the base
            // stream is advanced past them so it again sits at bufferStart + readLength.
            if (oldPosition == newPosition)
            {
                if (readPos > 0)
                {
                    Buffer.BlockCopy(buffer, readPos, buffer, 0, readLength - readPos);
                    readLength -= readPos;
                    readPos = 0;
                }
                if (readLength > 0)
                {
                    baseStream.Seek((long)readLength, SeekOrigin.Current);
                }
            }
            else if (oldPosition - readPos < newPosition && newPosition < oldPosition + readLength - readPos)
            {
                // The shift can be negative when moving back into bytes already consumed, and
                // those bytes are kept too.
                int shift = (int)(newPosition - oldPosition);
                Buffer.BlockCopy(buffer, readPos + shift, buffer, 0, readLength - (readPos + shift));
                readLength -= readPos + shift;
                readPos = 0;
                if (readLength > 0)
                {
                    baseStream.Seek((long)readLength, SeekOrigin.Current);
                }
            }
            else
            {
                readPos = 0;
                readLength = 0;
            }
        }
        // After any of the three branches, buffer index 0 corresponds to newPosition.
        bufferStart = newPosition;
        return newPosition;
    }

    public override void Close()
    {
        // Pending writes are flushed before closing. A second Close call finds baseStream null and
        // does nothing.
        if (baseStream != null)
        {
            Flush();
            baseStream.Close();
        }
        baseStream = null;
        buffer = null;
    }

    public override void Flush()
    {
        if (baseStream == null)
        {
            throw new ArgumentNullException();
        }
        if (writePos > 0)
        {
            FlushWrite();
            return;
        }
        // Unread bytes are dropped only when the base stream can seek back over them.
        if (readPos < readLength && baseStream.CanSeek)
        {
            FlushRead();
        }
    }

    private void FlushRead()
    {
        // readPos - readLength is zero or negative, so this seeks backward by the unread count.
        if (readPos - readLength != 0)
        {
            baseStream.Seek((long)(readPos - readLength), SeekOrigin.Current);
        }
        readPos = 0;
        readLength = 0;
    }

    private void FlushWrite()
    {
        // Requires writePos > 0, which every caller checks, so the buffer is already allocated.
        baseStream.Write(buffer, 0, writePos);
        writePos = 0;
        bufferStart = baseStream.Position;
        baseStream.Flush();
    }

    public override void SetLength(long value)
    {
        if (value < 0L)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (baseStream == null)
        {
            throw new ArgumentNullException();
        }
        if (!baseStream.CanSeek)
        {
            throw new ArgumentException();
        }
        if (!baseStream.CanWrite)
        {
            throw new ArgumentException();
        }
        // Buffering is cleared so the base stream's position and contents are current before its
        // length changes.
        if (writePos > 0)
        {
            FlushWrite();
        }
        else if (readPos < readLength)
        {
            FlushRead();
        }
        baseStream.SetLength(value);
    }
}

[CLSCompliant(false)]
internal struct NativeHandlePair
{
    /// <summary>
    /// Two raw pointer fields with no behaviour of their own.
    /// </summary>
    public IntPtr Lower;
    public IntPtr Upper;
}

internal partial interface IAxisOptions
{
    double Scale { get; set; }

    MellaRio.SpartlineVerticalAxisType AxisType { get; set; }
}

[Guid("0000013b-0000-0000-c000-000000000046")]
[CLSCompliant(false)]
internal partial interface IComEnumerator
{
    /// <summary>
    /// Returns through out parameters: one item and the number fetched.
    /// </summary>
    void Next(uint count, out IComItem item, out uint fetched);

    void Skip(uint count);

    void Reset();

    void Clone(out IComEnumerator enumerator);
}

internal interface IFormulaTokenProvider
{
    /// <summary>
    /// Supplies a formula as an array of parsed tokens.
    /// </summary>
    MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] GetTokens();
}
