/*
 * A COM interface declared by its IID that creates, opens, destroys and enumerates storages keyed
 * by a format Guid. With InterfaceIsIUnknown, the declaration order fixes vtable slots, so the
 * members must keep this order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS.Native;

[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("0000013a-0000-0000-c000-000000000046")]
[CLSCompliant(false)]
[ComConversionLoss]
internal interface IComStorage
{
	void CreateStorage(
		ref Guid formatId,
		ref Guid classId,
		UInt32 flags,
		STGM mode,
		out ICompoundStorage storage
		);
	/// <summary>
	/// PreserveSig hands back the HRESULT as Int32, so a failed open is tested rather than thrown.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig)]
	Int32 OpenStorage(
		ref Guid formatId,
		STGM mode,
		out ICompoundStorage storage
		);
	void DestroyElement(
		ref Guid formatId
		);
	void EnumElements(out IEnumPropertySets enumerator);
}
