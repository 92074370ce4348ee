// BinaryRecordParser's bit tests of a reference token's flags byte (bit 7 marks a relative row, bit 6 a relative
// column), moved here unchanged out of BinaryRecordParser.18.cs, which asks WorkbookContext for members it lacks and
// stays out of the build, so the pieces that call them build.

internal partial class BinaryRecordParser
{
    internal static bool IsHighBitSet(byte value)
    {
        return ((value & 0x80) != 0);
    }

    internal static bool IsBit6Set(byte value)
    {
        return ((value & 0x40) != 0);
    }
}
