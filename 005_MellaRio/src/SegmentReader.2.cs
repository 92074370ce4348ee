/*
 * Reads bytes from a caller-supplied buffer while tracking the matching absolute stream position.
 * SetSource must come before ReadInto or GetAbsolutePosition.
 */
using System;

internal partial class SegmentReader
{
    uint bufferOffset;      // 缓存起始处的绝对位置
    uint position;          // 缓存中当前读取的位置
    byte[] buffer;          // 输入的缓存

    // 构造
    public SegmentReader()
    {
        position = 0;
        buffer = null;
    }

    /// <summary>
    /// 设置初时状态
    /// </summary>
    public void SetSource(byte[] source, ushort start, uint absolutePosition)
    {
        buffer = source;
        position = start;
        // The offset is stored relative to buffer index 0. For example, start 10 and absolute 1000
        // give offset 990, and after reading 4 bytes the position is 1004.
        bufferOffset = absolutePosition - start;
    }

    /// <summary>
    /// 当前读取的绝对位置
    /// </summary>
    /// <returns></returns>
    public uint GetAbsolutePosition()
    {
        return bufferOffset + position;
    }

    /// <summary>
    /// 从缓存复制指定长度的数据
    /// </summary>
    /// <param name="target">目标数据缓存</param>
    /// <param name="offset">目标中的起始位置</param>
    /// <param name="count">长度</param>
    /// <returns></returns>
    public uint ReadInto(byte[] target, int offset, uint count)
    {
        // Array.Copy throws if count passes the buffer's end, and position then stays unchanged.
        Array.Copy(buffer, (int)position, target, offset, (int)count);
        position += count;
        return count;
    }

    public uint TryReadAhead(byte[] target, ushort offset, ushort count)
    {
        return 0;
    }
}
