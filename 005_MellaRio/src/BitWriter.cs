/*
 * Collects bytes in a growable array at a moving cursor; Reserve skips space that WriteAt can fill
 * later, and CopyTo copies only the written prefix.
 */
using System;
internal class BitWriter
{
    private byte[] buffer;

    private int position;
    internal BitWriter(int capacity)
    {
        // Small capacities are doubled, so 5 becomes 10; zero stays zero and is grown later by
        // EnsureCapacity.
        if (capacity < 16)
        {
            capacity *= 2;
        }
        buffer = new byte[capacity];
        position = 0;
    }
    internal void WriteByte(byte value)
    {
        EnsureCapacity(1);
        buffer[position++] = value;
    }
    internal void WriteRange(byte[] source, int sourceIndex, int count)
    {
        EnsureCapacity(count);
        Array.Copy(source, sourceIndex, buffer, position, count);
        position += count;
    }

    /// <summary>
    /// Neither moves position nor grows the buffer, so bytes placed at or past Length are dropped
    /// by CopyTo and by growth.
    /// </summary>
    internal void WriteAt(int offset, byte[] source, int sourceIndex, int count)
    {
        Array.Copy(source, sourceIndex, buffer, offset, count);
    }
    internal void Reserve(int count)
    {
        EnsureCapacity(count);
        position += count;
    }
    internal void CopyTo(byte[] destination, int destinationIndex)
    {
        Array.Copy(buffer, 0, destination, destinationIndex, position);
    }
    private void EnsureCapacity(int count)
    {
        if (position + count > buffer.Length)
        {
            // Doubles at least, or jumps further if needed: length 16, position 14, count 40 gives
            // 54.
            byte[] array = new byte[Math.Max(buffer.Length * 2, position + count)];
            Array.Copy(buffer, 0, array, 0, position);
            buffer = array;
        }
    }

    internal int Length
    {
        get
        {
            return position;
        }
    }
}
