// BinaryDecoder's bit tests of a reference token's flags byte (bit 7 marks a relative row, bit 6 a relative column),
// moved here unchanged out of BinaryDecoder.19.cs, which needs WorksheetRecord's missing types and stays out of the build,
// so the pieces that call them build.

internal partial class BinaryDecoder
{
	internal static bool IsHighBitSet(byte value)
	{
		return (value & 0x80) != 0;
	}

	internal static bool IsBit6Set(byte value)
	{
		return (value & 0x40) != 0;
	}
}
