using System;

/// <summary>
/// Stores binary contents in a growable buffer.
/// </summary>
internal class DataBuffer
{
    #region Constants

    /// <summary>
    /// Default size of the record contents.
    /// </summary>
    private const int DefaultSize = 512;

    /// <summary>
    /// Default size of the record extension.
    /// </summary>
    private const int DefaultExtension = 512;

    /// <summary>
    /// Minimal size of the record extension.
    /// </summary>
    private const int MinimalExtension = 20;

    #endregion // Constants

    // internal buffer
    private byte[] data;

    // count of bytes written
    private int length;

    /// <summary>
    /// Initializes new instance of <see cref="DataBuffer"/> class.
    /// </summary>
    public DataBuffer() : this(DefaultSize)
    {
    }

    // when set, the buffer grows to exactly the required size
    private bool exactGrowth = true;

    public DataBuffer(bool exactGrowth)
    {
        this.exactGrowth = exactGrowth;
    }

    /// <summary>
    /// Initializes new instance of <see cref="DataBuffer"/> class.
    /// </summary>
    /// <param name="size">Initial size of the record contents.</param>
    public DataBuffer(int size)
    {
        EnsureCapacity(size);
    }

    /// <summary>
    /// Initializes new instance of <see cref="DataBuffer"/> class.
    /// </summary>
    /// <param name="data">Initial data of the contents.</param>
    public DataBuffer(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }

        EnsureCapacity(data.Length);
        Write(data);
    }

    /// <summary>
    /// Writes a byte to the current position.
    /// </summary>
    /// <param name="value">A one-byte integer to write.</param>
    public void Write(byte value)
    {
        EnsureCapacity(1);
        data[length] = value;
        length++;
    }

    /// <summary>
    /// Writes an array of bytes to the current position.
    /// </summary>
    /// <param name="value">Bytes to write.</param>
    public void Write(byte[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("");
        }

        int count = value.Length;
        if (count <= 0)
        {
            return;
        }

        EnsureCapacity(count);
        Buffer.BlockCopy(value, 0, data, length, count);
        length += count;
    }

    /// <summary>
    /// Writes the contents of another buffer to the current position.
    /// </summary>
    /// <param name="stream">Buffer to copy data from.</param>
    public void Write(DataBuffer stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }

        int count = stream.Length;
        if (count <= 0)
        {
            return;
        }

        EnsureCapacity(count);
        Buffer.BlockCopy(stream.data, 0, data, length, count);
        length += count;
    }

    /// <summary>
    /// Copying a part of the internal buffer into the external buffer.
    /// </summary>
    /// <param name="iSrc">From where to start copying.</param>
    /// <param name="dest">Destination buffer.</param>
    /// <param name="iDst">To which position will copy data.</param>
    /// <param name="count">Count of bytes to copy.</param>
    public void CopyTo(int iSrc, byte[] dest, int iDst, int count)
    {
        if (dest == null)
        {
            throw new ArgumentNullException("");
        }

        int destLength = dest.Length;
        if (iSrc < 0 || iSrc + count > length)
        {
            throw new ArgumentOutOfRangeException("");
        }

        if (iDst < 0 || iDst + count > destLength)
        {
            throw new ArgumentOutOfRangeException("");
        }

        Buffer.BlockCopy(data, iSrc, dest, iDst, count);
    }

    /// <summary>
    /// Makes room for the specified count of bytes after the current position.
    /// </summary>
    /// <param name="size">Count of bytes to make room for.</param>
    public void EnsureCapacity(int size)
    {
        int currentSize = data != null ? data.Length : 0;
        int requiredSize = length + size;
        if (currentSize >= requiredSize)
        {
            return;
        }

        int newSize = requiredSize;
        if (!exactGrowth)
        {
            newSize = currentSize == 0 ? MinimalExtension : currentSize * 2;
            if (newSize < requiredSize)
            {
                newSize = requiredSize;
            }
        }

        byte[] newData = new byte[newSize];
        if (currentSize > 0)
        {
            Buffer.BlockCopy(data, 0, newData, 0, currentSize);
        }

        data = newData;
    }

    /// <summary>
    /// Internal buffer.
    /// </summary>
    internal byte[] Data
    {
        get
        {
            return data;
        }
    }

    /// <summary>
    /// Count of bytes written.
    /// </summary>
    public int Length
    {
        get
        {
            return length;
        }
    }
}
