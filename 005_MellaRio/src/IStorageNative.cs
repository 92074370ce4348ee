/*
 * Managed declaration of a COM storage interface with the given IID. It creates and opens child
 * streams and storages, and copies, moves, deletes and renames elements. It also sets times,
 * commits, enumerates and stats. With InterfaceIsIUnknown, the declaration order fixes each
 * method's vtable slot after the IUnknown ones, so members must not be reordered, inserted or
 * removed.
 */
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS.Native;

[Guid("0000000b-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[CLSCompliant(false)]
internal interface IStorageNative
{
	/// <summary>
	/// The stream comes back through a ref argument, where OpenStream uses out, and the name is
	/// marshalled as a wide-character string.
	/// </summary>
	Int32 CreateStream(
		[MarshalAs(UnmanagedType.LPWStr)] String name,
		STGM mode,
		UInt32 reserved1,
		UInt32 reserved2,
		ref IStreamNative stream
		);

	Int32 OpenStream(
		[MarshalAs(UnmanagedType.LPWStr)] String name,
		UInt32 reserved1,
		STGM mode,
		UInt32 reserved2,
		out IStreamNative stream
		);

	Int32 CreateStorage(
		[MarshalAs(UnmanagedType.LPWStr)] String name,
		STGM mode,
		UInt32 reserved1,
		UInt32 reserved2,
		out IStorageNative storage
		);

	Int32 OpenStorage(
		[MarshalAs(UnmanagedType.LPWStr)] String name,
		IntPtr priority,
		STGM mode,
		IntPtr exclude,
		UInt32 reserved,
		out IStorageNative storage
		);

	Int32 CopyTo(
		uint excludeCount,
		IntPtr excludeIds,
		IntPtr exclude,
		IStorageNative destination);

	Int32 MoveElementTo(
		String name,
		IStorageNative destination,
		String newName,
		UInt32 flags);

	Int32 Release(
		UInt32 flags);

	Int32 Commit();

	Int32 EnumElements(
		UInt32 reserved1,
		IntPtr reserved2,
		UInt32 reserved3,
		ref IEnumStatStg enumerator);

	Int32 Delete(
		String name);

	Int32 Rename(
		String oldName,
		String newName);

	/// <summary>
	/// Creation, access and modification times are passed by reference as COM FILETIME values, in
	/// that order.
	/// </summary>
	Int32 SetElementTimes(
		String name,
		ref System.Runtime.InteropServices.ComTypes.FILETIME created,
		ref System.Runtime.InteropServices.ComTypes.FILETIME accessed,
		ref System.Runtime.InteropServices.ComTypes.FILETIME modified);

	Int32 QueryInterface(
		ref Guid classId);

	Int32 SetTimes(
		UInt32 stateBits,
		UInt32 mask);

	Int32 Stat(
		ref StatStg statistics,
		UInt32 flags);
}
