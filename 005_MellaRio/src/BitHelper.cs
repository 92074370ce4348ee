/// <summary>
/// Static bit utilities over integers: byte-order reversal for 16- and 32-bit values, setting,
/// clearing and testing flag masks, and population counts. The private constructor keeps it from
/// being instantiated.
/// </summary>
internal class BitHelper
{
    private BitHelper()
    {
    }

    public static int ReverseBytes(int value)
    {
        return (int)ReverseBytes((uint)value);
    }

    public static uint ReverseBytes(uint value)
    {
        // Moves each byte to its mirrored position, so 0x11223344 becomes 0x44332211; the signed
        // overloads reuse these through unsigned casts so no sign bits are shifted in.
        return ((value & 0xFF) << 24) | ((value & 0xFF00) << 8) | ((value & 0xFF0000) >> 8) | ((value & 0xFF000000u) >> 24);
    }

    public static short ReverseBytes(short value)
    {
        return (short)ReverseBytes((ushort)value);
    }

    public static ushort ReverseBytes(ushort value)
    {
        return (ushort)(((value & 0xFF) << 8) | ((value & 0xFF00) >> 8));
    }

    public static int SetFlag(int value, int flag, bool set)
    {
        if (set)
        {
            return value | flag;
        }
        return value & ~flag;
    }

    public static bool HasFlag(int value, int flag)
    {
        return (value & flag) != 0;
    }

    public static int BitCount(int value)
    {
        // Counts set bits by adding neighbouring fields of doubling width (pairs, nibbles, bytes,
        // halves); e.g. 0b1011 gives pair sums 0b0110 (1 and 2), then the nibble sum 3.
        value = (value & 0x55555555) + ((value >> 1) & 0x55555555);
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value & 0xF0F0F0F) + ((value >> 4) & 0xF0F0F0F);
        value = (value & 0xFF00FF) + ((value >> 8) & 0xFF00FF);
        return (value & 0xFFFF) + ((value >> 16) & 0xFFFF);
    }

    public static int BitCount(long value)
    {
        value = (value & 0x5555555555555555L) + ((value >> 1) & 0x5555555555555555L);
        value = (value & 0x3333333333333333L) + ((value >> 2) & 0x3333333333333333L);
        value = (value & 0xF0F0F0F0F0F0F0FL) + ((value >> 4) & 0xF0F0F0F0F0F0F0FL);
        value = (value & 0xFF00FF00FF00FFL) + ((value >> 8) & 0xFF00FF00FF00FFL);
        value = (value & 0xFFFF0000FFFFL) + ((value >> 16) & 0xFFFF0000FFFFL);
        value = (value & 0xFFFFFFFFL) + ((value >> 32) & 0xFFFFFFFFL);
        return (int)value;
    }
}
