/*
 * Managed declaration of a COM stream interface: read, write, seek, resize, copy, commit, revert,
 * lock regions and stat. The declaration order fixes vtable slots, so members must keep this
 * order.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

[Guid("0000000c-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[CLSCompliant(false)]
internal interface IStreamNative
{
	/// <summary>
	/// The number of bytes actually read comes back through the ref argument, separately from the
	/// requested count.
	/// </summary>
	Int32 Read(
		[MarshalAs(UnmanagedType.LPArray)]
		byte[] buffer,
		UInt32 count,
		ref UInt32 read);

	Int32 Write(
		[MarshalAs(UnmanagedType.LPArray)]
		byte[] buffer,
		UInt32 count,
		ref UInt32 written);
        
	Int32 Seek(
		Int64 offset,
		SeekOrigin origin,
		out Int64 position);

	Int32 SetSize(UInt64 size);

	Int32 CopyTo(
		IStreamNative destination,
		UInt64 count,
		ref UInt64 read,
		ref UInt64 written);

	Int32 Commit(UInt32 flags);

	Int32 Revert();

	Int32 LockRegion(
		UInt64 offset,
		UInt64 count,
		UInt32 lockType);

	Int32 UnlockRegion(
		UInt64 offset,
		UInt64 count,
		UInt32 lockType);
		
	Int32 Stat(
		ref StatStg statistics, UInt32 flags);

	Int32 Clone(ref IStreamNative clone);
}
