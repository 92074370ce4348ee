/*
 * Collects a sheet's kind, native handle, converter options, index and zoom into one value.
 */
using System;

internal struct SheetDescriptor
{
	public SheetKind Kind;

	public IntPtr Handle;

	public ConverterOptions Options;

	public int Index;

	public ZoomLevel Zoom;
}
