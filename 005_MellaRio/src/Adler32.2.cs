/*
 * Computes Adler-32 checksums: Compute seeds a value of 1 and passes it to Update, which splits it
 * into two 16-bit sums, adds each byte, and repacks them.
 */
using System;

partial class Adler32
{
    private const int Shift = 16;
    private const int Base = 65521;
    /// <summary>
    /// Sums are reduced once per block of up to 3800 bytes, keeping them within uint range.
    /// </summary>
    private const int BlockSize = 3800;

    // record computed checksum in supplied 64 bit input
    public static void Update(ref Int64 checksum, byte[] buffer, int offset, int count)
    {
        uint value = (uint)checksum;
        uint low = value & 0xffff;
        uint high = value >> Shift;
        while (count > 0)
        {
            int block = Math.Min(count, BlockSize);
            count -= block;
            while (--block >= 0)
            {
                low += (uint)buffer[offset++] & 0xff;
                high += low;
            }
            low %= Base;
            high %= Base;
        }
        value = high << Shift | low;
        checksum = value;
    }

    // compute Adler-32 checksum of the supplied bytes
    public static Int64 Compute(byte[] buffer, int offset, int count)
    {
        // Seed 1 gives low 1, high 0, so empty input returns 1.
        Int64 result = 1L;
        Update(ref result, buffer, offset, count);
        return result;
    }
}
