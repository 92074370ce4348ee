/*
 * Holds a byte array with a start position and a length, and copies bytes out from the current
 * position forward; SetBuffer must run before Read, because the constructor leaves the array null.
 */
using System;

internal class ByteSegment
{   

    #region 构造函数和属性
    public ByteSegment()
    {
        this.length = 0;
        this.position = 0;
        this.buffer = null;
    }

    private uint length;
    private uint position;
    private byte[] buffer;

    public void SetBuffer(byte[] data, UInt16 start, UInt32 end)
    {
        this.buffer = data;
        this.position = start;
        // For start 4 and end 10 the length is 6; unsigned subtraction wraps if end is below
        // start.
        this.length = end - start;
    }

    public UInt32 GetEndOffset()
    {
        return this.length + this.position;
    }

    public UInt32 Read(byte[] destination, int destinationIndex, UInt32 count)
    {
        Array.Copy(this.buffer, this.position, destination, destinationIndex, count);
        this.position += count;
        return count;
    }

    public UInt32 Fill(byte[] destination, UInt16 offset, UInt16 count)
    {
        return 0;
    }
    #endregion  
}
