/*
 * Owns a block of unmanaged memory from the global heap and gives bounds-checked reads and writes
 * of bytes, 16-bit and 32-bit values, where the index counts elements of that width, so Int32
 * index 3 is byte offset 12. Resize allocates or grows the block and records its byte length,
 * which every check compares against. Dispose frees the block and resets the state, and the
 * finalizer calls Dispose.
 */
using System;
using System.Runtime.InteropServices;
using MellaRio.Core.Spreadsheet;

internal partial class NativeBuffer : IDisposable
{
    public NativeBuffer()
    {
    }

    public NativeBuffer(int size, bool zeroFill)
    {
        this.Resize(size, zeroFill);
    }

    ~NativeBuffer()
    {
        this.Dispose();
    }

    public void Dispose()
    {
        if (this.handle != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(this.handle);
            this.handle = IntPtr.Zero;
            this.length = 0;
            // Finalization is suppressed only after a real free.
            GC.SuppressFinalize(this);
        }
    }

    public int ReadInt32(int index)
    {
        int offset = 4 * index;
        // With length 10, index 2 gives offset 8, and 8 + 4 = 12 exceeds 10, so it throws.
        if (offset + 4 > this.length)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        return Marshal.ReadInt32(this.handle, offset);
    }

    public int ReadInt16(int index)
    {
        int offset = 2 * index;
        if (offset + 2 > this.length)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        return (int)Marshal.ReadInt16(this.handle, offset);
    }

    public byte ReadByte(int index)
    {
        if (index >= this.length)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        return Marshal.ReadByte(this.handle, index);
    }

    public void WriteInt32(int index, int value)
    {
        int offset = 4 * index;
        if (offset + 4 > this.length)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        Marshal.WriteInt32(this.handle, offset, value);
    }

    public void WriteInt16(int index, short value)
    {
        int offset = 2 * index;
        if (offset + 2 > this.length)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        Marshal.WriteInt16(this.handle, offset, value);
    }

    public void WriteByte(int index, byte value)
    {
        if (index >= this.length)
        {
            throw new ArgumentOutOfRangeException("index");
        }
        Marshal.WriteByte(this.handle, index, value);
    }

    public void Resize(int size, bool zeroFill)
    {
        if (size <= 0)
        {
            throw new ArgumentOutOfRangeException("size");
        }
        if (this.handle != IntPtr.Zero)
        {
            // ReAllocHGlobal keeps the old contents up to the smaller of the two sizes.
            this.handle = Marshal.ReAllocHGlobal(this.handle, (IntPtr)size);
        }
        else
        {
            this.handle = Marshal.AllocHGlobal(size);
        }
        // Only bytes past the old length are zeroed: growing from 8 to 20 bytes clears offsets 8
        // to 19, and shrinking clears nothing.
        if (zeroFill && size > this.length)
        {
            IntPtr tail = new IntPtr(this.handle.ToInt64() + this.length);
            Memory.RtlZeroMemory(tail, size - this.length);
        }
        // Set after zeroing, because the tail offset above needs the old length.
        this.length = size;
    }

    public void CopyFrom(NativeBuffer source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("source");
        }
        // The byte count is this buffer's length, not the source's.
        Memory.CopyMemory(this.handle, source.handle, this.length);
    }

    public void Clear()
    {
        Memory.RtlZeroMemory(this.handle, this.length);
    }

    /// <summary>
    /// Byte size of the allocation, zero while nothing is allocated.
    /// </summary>
    private int length;

    private IntPtr handle = IntPtr.Zero;
}
