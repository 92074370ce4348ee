/*
 * Ten combinable bit flags, powers of two from 1 to 512.
 */
using System;

[Flags]
internal enum OptionFlags
{
	Flag1 = 1,
	Flag2 = 2,
	Flag4 = 4,
	Flag8 = 8,
	Flag16 = 0x10,
	Flag32 = 0x20,
	Flag64 = 0x40,
	Flag128 = 0x80,
	Flag256 = 0x100,
	Flag512 = 0x200
}
