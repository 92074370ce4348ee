using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class BufferedMemoryStream : Stream
{
    private long positionOffset;
    private byte[] buffer;
    private int start;
    private int capacity;
    private int position;
    private int length;
    private bool expandable;
    private bool writable;
    private bool exposable;
    private bool isClosed;

    public BufferedMemoryStream() : 
            this(0)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BufferedMemoryStream"/> class with an expandable capacity initialized as
    /// the specified value.
    /// </summary>
    /// <param name="capacity">The initial size of the internal array in bytes.</param>
    /// <exception cref="System.ArgumentOutOfRangeException">capacity is negative.</exception>
    public BufferedMemoryStream(int capacity)
    {
        if (capacity < 0)
        {
            throw new ArgumentOutOfRangeException(
            RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }

        buffer = new byte[capacity];
        start = 0;
        this.capacity = capacity;
        position = 0;
        length = 0;
        expandable = true;
        writable = true;
        exposable = true;
        isClosed = false;
    }

    /// <summary>
    /// Marks the current stream as closed.
    /// </summary>
    public override void Close()
    {
        isClosed = true;
    }

    /// <summary>
    /// Does nothing; the data is held in memory.
    /// </summary>
    public override void Flush()
    {
    }

    /// <summary>
    /// Returns the internal array of unsigned bytes that holds the stream's data.
    /// </summary>
    /// <returns>
    /// The internal array of unsigned bytes.
    /// </returns>
    public virtual byte[] GetBuffer()
    {
        if (exposable)
        {
            return buffer;
        }

        throw new IOException(RecordTableEnumerator.b("", 4));
    }

    private void EnsureNotClosed()
    {
        if (isClosed)
        {
            throw new IOException(RecordTableEnumerator.b("", 11));
        }
    }

    private void EnsureWritable()
    {
        if (isClosed)
        {
            throw new IOException(RecordTableEnumerator.b("", 14));
        }

        if (!writable)
        {
            throw new IOException(RecordTableEnumerator.b("", 14));
        }
    }

    private void EnsureCapacity(int value)
    {
        if (!expandable)
        {
            throw new IOException(RecordTableEnumerator.b("", 6));
        }

        value -= start;
        if (value < 256)
        {
            value = 256;
        }

        if (value < (capacity - start) * 2)
        {
            value = (capacity - start) * 2;
        }

        byte[] newBuffer = new byte[value];
        if (length > start)
        {
            System.Array.Copy(buffer, start, newBuffer, 0, length - start);
        }

        buffer = newBuffer;
        capacity = value;
        position -= start;
        length -= start;
        start = 0;
    }

    /// <summary>
    /// Reads a block of bytes from the stream and advances the position by the number of bytes read.
    /// </summary>
    /// <returns>The number of bytes read, or 0 at the end of the stream.</returns>
    public override int Read(byte[] array, int offset, int count)
    {
        EnsureNotClosed();
        int available = length - position;
        if (available > count)
        {
            available = count;
        }

        if (available <= 0)
        {
            return 0;
        }

        System.Array.Copy(buffer, position, array, offset, available);
        position += available;
        return available;
    }

    /// <summary>
    /// Reads a byte from the stream and advances the position within the stream by one byte, or returns -1 if at
    /// the end of the stream.
    /// </summary>
    /// <returns>
    /// The unsigned byte cast to an Int32, or -1 if at the end of the stream.
    /// </returns>
    public override int ReadByte()
    {
        if (isClosed)
        {
            throw new IOException(RecordTableEnumerator.b("", 1));
        }

        if (position >= length)
        {
            return -1;
        }

        byte[] g = buffer;
        int current;
        position = (current = position) + 1;
        return g[current];
    }

    /// <summary>
    /// Sets the position within the current stream to the specified value.
    /// </summary>
    /// <param name="value">
    /// The new position within the stream. This is relative to the seekOrigin parameter, and can be positive or negative.
    /// </param>
    /// <param name="seekOrigin">
    /// A value of type System.IO.SeekOrigin, that acts as the seek reference point.
    /// </param>
    /// <returns>
    /// The new position within the stream.
    /// </returns>
    public override long Seek(long value, SeekOrigin seekOrigin)
    {
        EnsureNotClosed();
        if (value > int.MaxValue)
        {
            throw new IOException(RecordTableEnumerator.b("", 8));
        }

        if (seekOrigin == SeekOrigin.Begin)
        {
            if (value < 0L)
            {
                throw new IOException(RecordTableEnumerator.b("", 8));
            }

            try
            {
                position = start + (int)value;
            }
            catch (OverflowException)
            {
                throw new IOException(RecordTableEnumerator.b("", 8));
            }
        }
        else if (seekOrigin == SeekOrigin.Current)
        {
            if (value + position < start)
            {
                throw new IOException(RecordTableEnumerator.b("", 8));
            }

            try
            {
                position += (int)value;
            }
            catch (OverflowException)
            {
                throw new IOException(RecordTableEnumerator.b("", 8));
            }
        }
        else if (seekOrigin == SeekOrigin.End)
        {
            if (value + length < start)
            {
                throw new IOException(RecordTableEnumerator.b("", 8));
            }

            try
            {
                position = length + (int)value;
            }
            catch (OverflowException)
            {
                throw new IOException(RecordTableEnumerator.b("", 8));
            }
        }
        else
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 8));
        }

        return position;
    }

    /// <summary>
    /// Sets the length of the current stream to the specified value.
    /// </summary>
    /// <param name="value">The value at which to set the length.</param>
    /// <exception cref="System.IO.IOException">
    /// The stream is closed or not writable, or the value is out of range.
    /// </exception>
    public override void SetLength(long value)
    {
        if (isClosed)
        {
            throw new IOException(RecordTableEnumerator.b("", 16));
        }

        if (!writable)
        {
            throw new IOException(RecordTableEnumerator.b("", 16));
        }

        if (value < 0L || value > int.MaxValue - start)
        {
            throw new IOException(RecordTableEnumerator.b("", 16));
        }

        int next = start + (int)value;
        if (next > capacity)
        {
            EnsureCapacity(next);
        }
        else if (next > length)
        {
            System.Array.Clear(buffer, length, next - length);
        }

        length = next;
        if (position > next)
        {
            position = next;
        }
    }

    /// <summary>
    /// Returns a byte array containing the entire contents of the stream.
    /// </summary>
    public virtual byte[] ToArray()
    {
        byte[] abyte = new byte[length - start];
        if (length > start)
        {
            System.Array.Copy(buffer, start, abyte, 0, length - start);
        }

        return abyte;
    }

    /// <summary>
    /// Writes a sequence of bytes to the current stream and advances the current position within this stream by the
    /// number of bytes written.
    /// </summary>
    /// <param name="array">
    /// An array of bytes. This method copies count bytes from array to the current stream.
    /// </param>
    /// <param name="offset">
    /// The zero-based byte offset in array at which to begin copying bytes to the current stream.
    /// </param>
    /// <param name="count">The number of bytes to be written to the current stream.</param>
    /// <exception cref="System.IO.IOException">
    /// The stream is closed or not writable, or the resulting position is out of range.
    /// </exception>
    public override void Write(byte[] array, int offset, int count)
    {
        EnsureWritable();
        int value = position + count;
        if (value < 0)
        {
            throw new IOException(RecordTableEnumerator.b("", 19));
        }

        if (value > length)
        {
            if (value > capacity)
            {
                EnsureCapacity(value);
            }
            else if (position > length)
            {
                System.Array.Clear(buffer, length, position - length);
            }

            length = value;
        }

        System.Array.Copy(
            array,
            offset,
            buffer,
            position,
            count);
        position = value;
    }

    /// <summary>
    /// Writes a byte to the current position in the stream.
    /// </summary>
    /// <param name="value">A byte value written to the stream.</param>
    public override void WriteByte(byte value)
    {
        EnsureWritable();
        if (position == int.MaxValue)
        {
            throw new IOException(RecordTableEnumerator.b("", 14));
        }

        if (position >= length)
        {
            if (position >= capacity)
            {
                EnsureCapacity(position + 1);
            }
            else if (position > length)
            {
                System.Array.Clear(buffer, length, position - length);
            }

            length = position + 1;
        }

        byte[] g = buffer;
        int current;
        position = (current = position) + 1;
        g[current] = value;
    }

    /// <summary>
    /// Writes the entire contents of this stream to another stream.
    /// </summary>
    /// <param name="destination">The stream that the contents will be written to.</param>
    /// <exception cref="System.IO.IOException">destination is null.</exception>
    public virtual void WriteTo(Stream destination)
    {
        EnsureNotClosed();
        if (destination == null)
        {
            throw new IOException(RecordTableEnumerator.b("", 6));
        }

        destination.Write(buffer, start, length - start);
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports reading.
    /// </summary>
    /// <value>true if the stream supports reading; otherwise, false.</value>
    public override bool CanRead
    {
        get
        {
            return !isClosed;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports seeking.
    /// </summary>
    /// <value>true if the stream supports seeking; otherwise, false.</value>
    public override bool CanSeek
    {
        get
        {
            return !isClosed;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports writing.
    /// </summary>
    /// <value>true if the stream supports writing; otherwise, false.</value>
    public override bool CanWrite
    {
        get
        {
            if (writable)
            {
                return !isClosed;
            }

            return false;
        }
    }

    /// <summary>
    /// Gets the capacity.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetCapacity()
    {
        EnsureNotClosed();
        return capacity - start;
    }

    /// <summary>
    /// Sets the capacity.
    /// </summary>
    /// <param name="value">The new capacity in bytes.</param>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetCapacity(int value)
    {
        EnsureNotClosed();
        if (value == capacity)
        {
            return;
        }

        if (!expandable)
        {
            throw new IOException(RecordTableEnumerator.b("", 12));
        }

        if (value < length)
        {
            throw new IOException(RecordTableEnumerator.b("", 12));
        }

        if (value > 0)
        {
            byte[] newBuffer = new byte[value];
            if (buffer != null)
            {
                System.Array.Copy(buffer, start, newBuffer, 0, length - start);
            }

            buffer = newBuffer;
            position -= start;
            length -= start;
            start = 0;
        }
        else
        {
            buffer = null;
            position = 0;
            length = 0;
            start = 0;
        }

        capacity = value;
    }

    /// <summary>
    /// Empties the stream while adding its length to the reported position.
    /// </summary>
    public void ResetBuffer()
    {
        positionOffset += Length;
        start = 0;
        position = 0;
        length = 0;
    }

    /// <summary>
    /// Gets the length of the stream in bytes.
    /// </summary>
    public override long Length
    {
        get
        {
            EnsureNotClosed();
            return length - start;
        }
    }

    /// <summary>
    /// Gets or sets the position within the stream.
    /// </summary>
    public override long Position
    {
        get
        {
            EnsureNotClosed();
            return positionOffset + position - start;
        }
        set
        {
            EnsureNotClosed();
            if (value < 0L || value > int.MaxValue)
            {
                throw new IOException(RecordTableEnumerator.b("", 0));
            }

            try
            {
                position = start + (int)value;
            }
            catch (OverflowException)
            {
                throw new IOException(RecordTableEnumerator.b("", 0));
            }
        }
    }
}
