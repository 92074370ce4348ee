/*
 * Computes Adler-32 checksums: UpdateAdler32 splits the running value into its low and high 16-bit
 * sums, adds bytes block by block, reduces both sums modulo 65521 after each block, and packs them
 * back; ComputeAdler32 starts from 1.
 */
using System;

internal partial class Adler32
{
    private const int Shift = 16;

    private const int Modulus = 65521;

    /// <summary>
    /// With at most 3800 bytes per block, the high sum stays below the uint limit before each
    /// modulo (about 2.09e9 worst case).
    /// </summary>
    private const int MaxBlockSize = 3800;

    public static void UpdateAdler32(ref long adler, byte[] buffer, int offset, int count)
    {
        uint value = (uint)adler;
        uint low = value & 0xFFFFu;
        uint high = value >> Shift;

        while (count > 0)
        {
            int blockSize = Math.Min(count, MaxBlockSize);
            count -= blockSize;
            while (--blockSize >= 0)
            {
                low += buffer[offset++] & 0xFFu;
                high += low;
            }
            low %= Modulus;
            high %= Modulus;
        }

        value = high << Shift | low;
        adler = value;
    }

    public static long ComputeAdler32(byte[] buffer, int offset, int count)
    {
        long adler = 1L;
        UpdateAdler32(ref adler, buffer, offset, count);
        return adler;
    }
}
