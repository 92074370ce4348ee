/*
 * IUnknown-layout COM interface fixed to its Guid: read, seek, release and clone, with vtable
 * slots set by declaration order.
 */
using System;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
[Guid("00000139-0000-0000-c000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IStreamBlock
{
	void ReadBlock(int count, ref StreamInfo info, out int fetched);

	void SeekBlock(uint count);

	void Release();

	void CloneStream(out IStreamBlock clone);
}
