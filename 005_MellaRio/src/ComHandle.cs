/*
 * Groups two unsigned 32-bit halves, Low and High, with a native handle pointer.
 */
using System;

[CLSCompliant(false)]
internal struct ComHandle
{
	public uint Low;

	public uint High;

	public IntPtr Handle;
}
