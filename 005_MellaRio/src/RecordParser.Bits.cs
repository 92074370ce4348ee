// RecordParser's bit tests of a reference token's flags byte (bit 7 marks a relative row, bit 6 a relative column),
// moved here unchanged out of RecordParser.21.cs, which needs SheetContext3 and stays out of the build,
// so the pieces that call them build.

internal partial class RecordParser
{
    /// <summary>
    /// Tests flag bit 7. ScanCursorRuns uses it to decide whether a bound is shifted.
    /// </summary>
    internal static bool IsHighBitSet(byte value)
    {
        return (value & 0x80) != 0;
    }

    internal static bool IsSecondBitSet(byte value)
    {
        return (value & 0x40) != 0;
    }
}
