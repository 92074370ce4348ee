/// <summary>
/// Static helpers for integer bit work: reversing byte order, setting or clearing masked bits,
/// testing a mask and counting set bits. The private constructor means the class is never
/// instantiated. The signed ReverseByteOrder and ReverseBytes(short) cast to the unsigned type of
/// the same width and call the unsigned overload, so the sign bit is moved like any other bit. Both
/// CountSetBits overloads add neighbouring bit fields in parallel rather than looping over single
/// bits.
/// </summary>
internal class BitOperations
{
    private BitOperations()
    {
    }

    /// <summary>Swaps the bytes in an int.</summary>
    /// <param name="value">The int to be byte-swapped.</param>
    /// <returns>The input value with its bytes reversed.</returns>
    public static int ReverseByteOrder(int value)
    {
        return (int)(ReverseBytes((uint)value));
    }

    public static uint ReverseBytes(uint value)
    {
        // Each byte is masked out and shifted to its mirrored position, so 0x11223344 becomes
        // 0x44332211.
        return ((value & 0xffu) << 24) | ((value & 0xff00u) << 8) | ((value & 0xff0000u) >> 8) | ((value & 0xff000000u) >> 24);
    }

    public static short ReverseBytes(short value)
    {
        return (short)(ReverseBytes((ushort)value));
    }

    public static ushort ReverseBytes(ushort value)
    {
        return (ushort)(((value & 0xff) << 8) | ((value & 0xff00) >> 8));
    }

    public static int SetOrClearBits(int value, int mask, bool set)
    {
        if (set)
            return (value | mask);
        return value & ~mask;
    }

    public static bool HasAnyBits(int value, int mask)
    {
        return !((value & mask) == 0);
    }

    public static int CountSetBits(int value)
    {
        // Each step sums adjacent fields into fields twice as wide until one field holds the
        // total, e.g. 0xF0 gives 4; masking after every shift drops the ones that an arithmetic >>
        // brings in on negative values.
        value = (value & 0x55555555) + ((value >> 1) & 0x55555555);
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value & 0x0f0f0f0f) + ((value >> 4) & 0x0f0f0f0f);
        value = (value & 0x00ff00ff) + ((value >> 8) & 0x00ff00ff);
        value = (value & 0x0000ffff) + ((value >> 16) & 0x0000ffff);

        return value;
    }

    public static int CountSetBits(long value)
    {
        value = (value & 0x5555555555555555L) + ((value >> 1) & 0x5555555555555555L);
        value = (value & 0x3333333333333333L) + ((value >> 2) & 0x3333333333333333L);
        value = (value & 0x0f0f0f0f0f0f0f0fL) + ((value >> 4) & 0x0f0f0f0f0f0f0f0fL);
        value = (value & 0x00ff00ff00ff00ffL) + ((value >> 8) & 0x00ff00ff00ff00ffL);
        value = (value & 0x0000ffff0000ffffL) + ((value >> 16) & 0x0000ffff0000ffffL);
        value = (value & 0x00000000ffffffffL) + ((value >> 32) & 0x00000000ffffffffL);

        return (int)value;
    }
}
