/*
 * Holds only private fields; Name marshals as a pointer to a null-terminated UTF-16 string.
 */
using System.Runtime.InteropServices;

internal struct ShortcutInfo
{
	private ushort Kind;

	private ushort Modifiers;

	private uint Flags;

	[MarshalAs(UnmanagedType.LPWStr)]
	private string Name;
}
