using System;
using System.Linq;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ByteBuffer
{
    private const int DEFAULT_CAPACITY = 512;

    private const int DEFAULT_GROW_SIZE = 512;

    private const int LENGTH_FIELD_SIZE = 20;

    private byte[] m_internalArray;

    private int m_iSize;
    #region Constructors
    public ByteBuffer()
        : this(DEFAULT_CAPACITY)
    {
    }

    private bool m_fGrow = true;
    public ByteBuffer(bool grow)
    {
        m_fGrow = grow;
    }

    public ByteBuffer(int capacity)
    {
        EnsureCapacity(capacity);
    }

    public ByteBuffer(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        EnsureCapacity(buffer.Length);
        WriteBytes(buffer);
    }
    #endregion

    public void WriteByte(byte b)
    {
        EnsureCapacity(1);
        m_internalArray[m_iSize] = b;
        m_iSize++;
    }

    #region Methods

    /// <summary>
    /// Write array of bytes to internal stream.
    /// </summary>
    /// <param name="buffer">Array, that should be written to stream.</param>
    public void WriteBytes(byte[] buffer)
    {
        int iBufferLen = 0;
        if (buffer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        else if (buffer.Length > 0)
        {
            iBufferLen = buffer.Length;
            EnsureCapacity(iBufferLen);
            System.Buffer.BlockCopy(buffer, 0, m_internalArray, m_iSize, iBufferLen);
            m_iSize += iBufferLen;
        }
    }

    /// <summary>
    /// Write the content of another buffer to this one.
    /// </summary>
    /// <param name="memoryStream">Source buffer.</param>
    public void WriteBuffer(ByteBuffer memoryStream)
    {
        int iBufferLen = 0;
        if (memoryStream != null)
        {
            iBufferLen = memoryStream.Position;
            if (iBufferLen > 0)
            {
                EnsureCapacity(iBufferLen);
                System.Buffer.BlockCopy(memoryStream.m_internalArray, 0, m_internalArray, m_iSize, iBufferLen);
                m_iSize += iBufferLen;
            }
        }
        else
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
    }

    /// <summary>
    /// Writes internal bytes to specified offset to the current array.
    /// </summary>
    /// <param name="index">Offset from which elements will be copied.</param>
    /// <param name="buffer">Buffer to copy to.</param>
    /// <param name="offset">Offset in the buffer to start copying to.</param>
    /// <param name="count">Number of elements to copy.</param>
    public void CopyOut(int index, byte[] buffer, int offset, int count)
    {
        if (buffer != null)
        {
            if (index >= 0)
            {
                if (index + count > m_iSize)
                    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));
            }
            else
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));

            if (offset >= 0)
            {
                if (offset + count > buffer.Length)
                    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));
            }
            else
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));
        }
        else
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        System.Buffer.BlockCopy(m_internalArray, index, buffer, offset, count);
    }

    /// <summary>
    /// Grows the internal array.
    /// </summary>
    /// <param name="iGrowBy">Number of bytes that must fit after the current data.</param>
    public void EnsureCapacity(int iGrowBy)
    {
        int iCurrentLength = (m_internalArray == null) ? 0 : m_internalArray.Length;
        int iNewLength = m_iSize + iGrowBy;
        if (iCurrentLength >= iNewLength)
            return;

        int iAllocLength = iNewLength;
        if (!m_fGrow)
        {
            iAllocLength = (iCurrentLength == 0) ? LENGTH_FIELD_SIZE : iCurrentLength * 2;
            if (iAllocLength < iNewLength)
                iAllocLength = iNewLength;
        }

        byte[] newBuffer = new byte[iAllocLength];
        if (iCurrentLength > 0)
            System.Buffer.BlockCopy(m_internalArray, 0, newBuffer, 0, iCurrentLength);

        m_internalArray = newBuffer;
    }

    #endregion

    #region Properties
    internal byte[] Data
    {
        get { return m_internalArray; }
    }

    /// <summary>
    /// Gets bytes count in the buffer.
    /// </summary>
    public int Position
    {
        get { return m_iSize; }
    }
    #endregion
}
