/*
 * Couples a ZoomLevel with two native pointers, both IntPtr.Zero by default.
 */
using System;

internal struct Pair
{
	public ZoomLevel Zoom;

	public IntPtr First;

	public IntPtr Second;
}
