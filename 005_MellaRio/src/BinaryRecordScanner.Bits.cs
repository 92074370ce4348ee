// BinaryRecordScanner's bit tests of a reference token's flags byte (bit 7 marks a relative row, bit 6 a relative column),
// moved here unchanged out of BinaryRecordScanner.22.cs, which needs SheetModel and stays out of the build,
// so the pieces that call them build.

internal partial class BinaryRecordScanner
{
	internal static bool TestBit7(byte value)
	{
		return (value & 0x80) != 0;
	}

	internal static bool TestBit6(byte value)
	{
		return (value & 0x40) != 0;
	}
}
