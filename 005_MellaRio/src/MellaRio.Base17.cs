/*
 * Managed view of a COM enumerator interface, called through IUnknown vtable slots in declaration
 * order. PreserveSig keeps each uint status code as the return value, and NextItems takes a count
 * and passes a descriptor and a fetched count by reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport]
[Guid("00000103-0000-0000-c000-000000000046")]
[CLSCompliant(false)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal partial interface IComEnumerator
{
	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint Clone(ref IComEnumerator enumerator);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint NextItems(uint count, ref SheetDescriptor descriptor, ref uint fetched);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint Reset();

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint SkipItems(uint count);
}
