/*
 * Managed view of a COM interface with the IID on the Guid attribute, called through
 * IUnknown-based vtable slots. Every method carries PreserveSig, so it returns the raw uint status
 * code instead of throwing, and callers must check that value themselves.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport]
[Guid("0000010e-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[CLSCompliant(false)]
internal interface IComDataTransfer
{
	/// <summary>
	/// Declaration order fixes the vtable slots, so reordering or inserting methods changes which
	/// native function each call reaches.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint GetData(ref SheetDescriptor format, ref Pair medium);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint SetData(ref SheetDescriptor format, ref Pair medium);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint QueryData(ref SheetDescriptor format);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint CopyFormat(ref SheetDescriptor formatIn, ref SheetDescriptor formatOut);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint EnumFormats(ref SheetDescriptor format, ref Pair medium, int release);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint Advise(uint direction, ref IComEnumerator enumerator);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint Unadvise(ref SheetDescriptor format, uint flags, nint sink, ref uint connection);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint DiscardAdvise(uint connection);

	[MethodImpl(MethodImplOptions.PreserveSig)]
	uint EnumAdvise(ref nint enumerator);
}
