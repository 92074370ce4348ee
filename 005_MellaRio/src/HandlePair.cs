/*
 * Holds two native-sized integers together in one value type.
 */
using System;

[CLSCompliant(false)]
internal struct HandlePair
{
	public nint First;
	public nint Second;
}
