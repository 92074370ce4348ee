/*
 * Overlays several value fields at offset 8 of a fixed 16-byte, 1-packed layout, with a 16-bit Tag
 * at offset 0. Writing any one overlaid field changes what all the others read.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Pack = 1, Size = 16)]
internal struct Variant
{
	[FieldOffset(0)]
	public short Tag;

	[FieldOffset(8)]
	public IntPtr Pointer;

	[FieldOffset(8)]
	public byte ByteValue;

	[FieldOffset(8)]
	public int IntValue;

	[FieldOffset(8)]
	public bool Flag;

	[FieldOffset(8)]
	public long LongValue;

	[FieldOffset(8)]
	public double DoubleValue;

	[FieldOffset(8)]
	public short ShortValue;

	/// <summary>
	/// At offset 12 this field overlaps the upper four bytes of LongValue and DoubleValue, and of
	/// Pointer in a 64-bit process.
	/// </summary>
	[FieldOffset(12)]
	public IntPtr Extra;
}
