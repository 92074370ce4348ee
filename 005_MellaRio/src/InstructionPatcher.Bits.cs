// InstructionPatcher's bit tests of a reference token's flags byte (bit 7 marks a relative row, bit 6 a relative column),
// moved here unchanged out of InstructionPatcher.19.cs, which needs Worksheet2 and stays out of the build,
// and out of InstructionPatcher.21.cs, which needs WorksheetRecord's missing types, so the pieces that call them build.

internal partial class InstructionPatcher
{
    internal static bool IsHighBitSet(byte value)
    {
        return (value & 128) != 0;
    }

    internal static bool IsBit6Set(byte value)
    {
        return (value & 64) != 0;
    }

    internal static bool IsHighFlagSet(byte value)
    {
        return ((int)value & 128) != 0;
    }

    internal static bool IsSecondFlagSet(byte value)
    {
        return ((int)value & 64) != 0;
    }
}
