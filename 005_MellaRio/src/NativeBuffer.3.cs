/*
 * Owns one block of unmanaged global-heap memory whose byte length is tracked in size, and reads
 * and writes bytes and 16-bit and 32-bit values by element index, checked against that length.
 * Resize allocates or reallocates the block and can zero just the newly added tail. Dispose frees
 * the block once and suppresses the finalizer, which otherwise calls Dispose itself.
 */
#nullable disable

using System;

using System.Runtime.InteropServices;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class NativeBuffer : IDisposable
{
	private int size;
	private IntPtr handle = IntPtr.Zero;

	public NativeBuffer()
	{
	}

	public NativeBuffer(int size, bool zeroFill)
	{
		Resize(size, zeroFill);
	}

	~NativeBuffer()
	{
		Dispose();
	}

	public void Dispose()
	{
		if (handle != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(handle);
			handle = IntPtr.Zero;
			size = 0;
			GC.SuppressFinalize(this);
		}
	}

	public int ReadInt32(int index)
	{
		// Index counts elements, not bytes: index 3 gives byte offset 12, which is accepted only
		// if size is at least 16.
		int num = 4 * index;

		if (num + 4 > size)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));
		}

		return Marshal.ReadInt32(handle, num);
	}

	public int ReadInt16(int index)
	{
		int num = 2 * index;

		if (num + 2 > size)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6));
		}

		return Marshal.ReadInt16(handle, num);
	}

	public byte ReadByte(int index)
	{
		if (index >= size)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
		}

		return Marshal.ReadByte(handle, index);
	}

	public void WriteInt32(int index, int value)
	{
		int num = 4 * index;

		if (num + 4 > size)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
		}

		Marshal.WriteInt32(handle, num, value);
	}

	public void WriteInt16(int index, short value)
	{
		int num = 2 * index;

		if (num + 2 > size)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
		}

		Marshal.WriteInt16(handle, num, value);
	}

	public void WriteByte(int index, byte value)
	{
		if (index >= size)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7));
		}

		Marshal.WriteByte(handle, index, value);
	}

	public void Resize(int newSize, bool zeroFill)
	{
		if (newSize <= 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13));
		}

		// The first call allocates and later calls reallocate, which can return a different
		// address, so handle is always reassigned.
		handle = (handle == IntPtr.Zero) ? Marshal.AllocHGlobal(newSize) : Marshal.ReAllocHGlobal(handle, (IntPtr)newSize);

		// Only the bytes between the old and new length are cleared: growing from 8 to 20 zeros
		// bytes 8 through 19, and shrinking clears nothing.
		if (zeroFill && newSize > size)
		{
			IntPtr start = new IntPtr(handle.ToInt64() + size);
			MellaRio.Core.Spreadsheet.Memory.RtlZeroMemory(start, newSize - size);
		}

		size = newSize;
	}

	public void CopyFrom(NativeBuffer source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}

		// Copies this buffer's size bytes, so source must hold at least that many.
		MellaRio.Core.Spreadsheet.Memory.CopyMemory(handle, source.handle, size);
	}

	public void ZeroFill()
	{
		MellaRio.Core.Spreadsheet.Memory.RtlZeroMemory(handle, size);
	}
}
