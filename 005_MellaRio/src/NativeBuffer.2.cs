/*
 * Wraps a block of unmanaged heap memory that is allocated with Marshal.AllocHGlobal and grown
 * with Marshal.ReAllocHGlobal, with its size in bytes kept in length. The typed reads and writes
 * take an element index, multiply it by the element width, and check that the whole element ends
 * within length before touching memory. Resize must run before any access. Dispose frees the block
 * and resets both fields, so a second call does nothing.
 */
#region Using Directives
using System;
using System.Runtime.InteropServices;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
#endregion

internal partial class NativeBuffer : IDisposable
{ // Unmanaged memory buffer
  #region Fields
  /// <summary>
  /// Size in bytes of the current block. It is zero while nothing is allocated, so the accessors
  /// throw for any non-negative index.
  /// </summary>
  private int length;
private nint pointer = IntPtr.Zero;
  #endregion

  public NativeBuffer()
  {
  }
  public NativeBuffer(int size, bool clearNew)
  {
   Resize(size, clearNew);
  }
  ~NativeBuffer()
  {
   Dispose();
  }
  public void Dispose() 
  {
   if (pointer != IntPtr.Zero)
   {
   Marshal.FreeHGlobal(pointer);
   pointer = IntPtr.Zero;
   length = 0;
   GC.SuppressFinalize(this);
   }
   }
  public int ReadInt32(int index)
  {
   // Example: index 3 covers bytes 12 to 15, so length must be at least 16.
   if ((4 * index) + 4 > length)
     throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
   return Marshal.ReadInt32(pointer, 4 * index);
   }
  public int ReadInt16(int index)
  {
   if ((2 * index) + 2 > length)
     throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));
   return Marshal.ReadInt16(pointer, 2 * index);
   }
  public byte ReadByte(int index)
  {
   if (index >= length)
     throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));
   return Marshal.ReadByte(pointer, index);
   }
  public void WriteInt32(int index, int value)
  {
   if ((4*index)+4 > length)
     throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));
   Marshal.WriteInt32(pointer, 4 * index, value);
   }
  public void WriteInt16(int index, short value)
  {
   if ((2*index)+2 > length)
     throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1));
   Marshal.WriteInt16(pointer, 2 * index, value);
   }
  public void WriteByte(int index, byte value)
  {
   if (index >= length)
     throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6));
   Marshal.WriteByte(pointer, index, value);
   }
  public void Resize(int size, bool clearNew)
  {
   IntPtr intPtr;
   if (size <= 0)
     throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
   if (this.pointer == IntPtr.Zero)
   {
     this.pointer = intPtr = Marshal.AllocHGlobal(size);
   }
   else
   {
     this.pointer = Marshal.ReAllocHGlobal(this.pointer, (IntPtr) size);
   }
   // Only the bytes past the old length are cleared; shrinking, or passing clearNew as false,
   // leaves the contents as they were.
   if (clearNew && size > length)
   {
    intPtr = (IntPtr) (((IntPtr) pointer).ToInt64() + length);
    Memory.RtlZeroMemory(intPtr, size - length);
   }
   length = size;
   }
  public void CopyFrom(NativeBuffer source)
  {
   if (source == null)
     throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
   // The count is this buffer's length, not the source's.
   Memory.CopyMemory(pointer, source.pointer, length);
   }
  public void Clear()
  {
   Memory.RtlZeroMemory(pointer, length);
   }
}
