/*
 * Computes Adler-32 checksums: ComputeChecksum seeds the state with 1 and hands off to
 * UpdateChecksum. UpdateChecksum splits the state into its low and high 16-bit sums, so it can be
 * called again to extend one checksum across several buffers.
 */
using System;

internal class Adler32Checksum
{
    public static void UpdateChecksum(ref long checksum, byte[] buffer, int offset, int count)
    {
        uint value = (uint)checksum;
        uint low = value & 65535u;
        uint high = value >> Shift;
        while (count > 0)
        {
            // Reducing modulo 65521 after at most 3800 bytes keeps both sums within uint range.
            int chunk = Math.Min(count, MaxChunk);
            count -= chunk;
            while (--chunk >= 0)
            {
                low += buffer[offset++] & 255u;
                high += low;
            }
            low %= Modulus;
            high %= Modulus;
        }
        value = high << Shift | low;
        checksum = value;
    }
    
    public static long ComputeChecksum(byte[] buffer, int offset, int count)
    {
        long checksum = 1L;
        UpdateChecksum(ref checksum, buffer, offset, count);
        return checksum;
    }
    
    private const int Shift = 16;
    
    private const int Modulus = 65521;
    
    private const int MaxChunk = 3800;
}
