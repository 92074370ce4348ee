/*
 * Holds a block of unmanaged memory from the process heap together with its byte length, and
 * offers bounds-checked reads and writes of bytes, 16-bit and 32-bit values. Resize both allocates
 * and grows or shrinks the block, so a buffer made with the parameterless constructor has length 0
 * and rejects every access until Resize is called. Dispose frees the block, and the finalizer
 * calls it for buffers that were never disposed.
 */
using System;
using System.Runtime.InteropServices;

internal class UnmanagedBuffer : IDisposable
{
    private int length;
    private IntPtr pointer = IntPtr.Zero;

    public UnmanagedBuffer()
    {
    }

    public UnmanagedBuffer(int size, bool zeroFill)
    {
        Resize(size, zeroFill);
    }

    ~UnmanagedBuffer()
    {
        // Dispose frees only a nonzero pointer, so running it again after an explicit Dispose does
        // nothing.
        Dispose();
    }

    public void Dispose()
    {
        if (pointer != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(pointer);
            pointer = IntPtr.Zero;
            length = 0;
            // Finalization is suppressed only when memory was actually freed.
            GC.SuppressFinalize(this);
        }
    }

    public int ReadInt32At(int index)
    {
        // The index counts 4-byte elements, not bytes: index 3 reads bytes 12 to 15 and needs a
        // length of at least 16.
        int offset = 4 * index;
        if (offset + 4 > length)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        return Marshal.ReadInt32(pointer, offset);
    }

    public int ReadInt16At(int index)
    {
        int offset = 2 * index;
        if (offset + 2 > length)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        // The 16-bit value is sign-extended into the returned int.
        return Marshal.ReadInt16(pointer, offset);
    }

    public byte ReadByteAt(int index)
    {
        if (index >= length)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }
        return Marshal.ReadByte(pointer, index);
    }

    public void WriteInt32At(int index, int value)
    {
        int offset = 4 * index;
        if (offset + 4 > length)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        Marshal.WriteInt32(pointer, offset, value);
    }

    public void WriteInt16At(int index, short value)
    {
        int offset = 2 * index;
        if (offset + 2 > length)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        Marshal.WriteInt16(pointer, offset, value);
    }

    public void WriteByteAt(int index, byte value)
    {
        if (index >= length)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        Marshal.WriteByte(pointer, index, value);
    }

    public void Resize(int size, bool zeroFill)
    {
        // Zero or negative sizes throw before the existing block is touched.
        if (size <= 0)
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        if (pointer == IntPtr.Zero)
        {
            pointer = Marshal.AllocHGlobal(size);
        }
        else
        {
            // ReAllocHGlobal may move the block, so the pointer is replaced with the returned
            // address.
            pointer = Marshal.ReAllocHGlobal(pointer, (IntPtr)size);
        }

        // Only the newly added tail is zeroed, e.g. growing from 8 to 20 bytes clears bytes 8 to
        // 19; shrinking zeroes nothing.
        if (zeroFill && size > length)
        {
            IntPtr start = (IntPtr)(pointer.ToInt64() + length);
            MellaRio.Core.Spreadsheet.Memory.RtlZeroMemory(start, size - length);
        }
        length = size;
    }

    public void CopyFrom(UnmanagedBuffer source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
        // This buffer's length, not the source's, sets the byte count, so the source must hold at
        // least that many bytes.
        MellaRio.Core.Spreadsheet.Memory.CopyMemory(pointer, source.pointer, length);
    }

    public void Clear()
    {
        MellaRio.Core.Spreadsheet.Memory.RtlZeroMemory(pointer, length);
    }
}
