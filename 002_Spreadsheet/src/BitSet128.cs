/// <summary>
/// Answers membership tests for bit positions 0 to 127, which are held in two 64-bit words.
/// Positions above 127 count as present, except 0xffff, which counts as absent.
/// </summary>
internal class BitSet128
{
    private long lowBits;
    private long highBits;

    public BitSet128(long low, long high)
    {
        this.lowBits = low;
        this.highBits = high;
    }

    public bool ContainsBit(int bit)
    {
        if (bit == 0xffff)
        {
            return false;
        }
        if (bit > 0x7f)
        {
            return true;
        }
        if (bit <= (0x41 - 2))
        {
            long mask = ((long)1L) << bit;
            return ((this.lowBits & mask) != 0);
        }
        {
            // Bits 64 to 127 map to high-word positions 0 to 63; for example, bit 70 tests
            // position 6.
            int shift = bit & 0x3f;
            long highMask = ((long)1L) << shift;
            return ((this.highBits & highMask) != 0);
        }
    }
}
