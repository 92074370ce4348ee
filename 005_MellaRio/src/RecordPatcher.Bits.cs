// RecordPatcher's bit tests of a reference token's flags byte (bit 7 marks a relative row, bit 6 a relative column),
// moved here unchanged out of RecordPatcher.19.cs, which needs Worksheet2 and stays out of the build,
// so the pieces that call them build.

internal partial class RecordPatcher
{
    internal static bool IsHighBitSet(byte value)
    {
        return (value & 128) != 0;
    }

    internal static bool IsBit6Set(byte value)
    {
        return (value & 64) != 0;
    }
}
