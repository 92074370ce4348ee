/*
 * Holds start and end native pointers as a pair of IntPtr fields.
 */
using System;

[CLSCompliant(false)]
internal struct Range
{
	public IntPtr Start;

	public IntPtr End;
}
