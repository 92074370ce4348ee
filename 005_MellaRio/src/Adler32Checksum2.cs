/// <summary>
/// Computes an Adler-32 checksum that continues from a prior value, so data can be fed in pieces. A
/// null buffer returns 1, which is the starting value. The value is split into low, the sum of the
/// bytes, and high, the sum of every running low. Both are reduced modulo 65521 and repacked as
/// high &lt;&lt; 16 | low. Bytes are taken in blocks of at most 5552, so the unreduced sums stay
/// inside a uint before each modulo. The inner loop adds 16 bytes per pass. Example: starting from
/// 1, the single byte 97 gives low 98 and high 98, so the result is 0x00620062.
/// </summary>
sealed class Adler32Checksum2 {
    //Largest prime smaller than 65536
    private static readonly uint Modulus;
    private static readonly int MaxBlockLength;
    public static uint Update(uint adler, byte[] buffer, int offset, int length) {
        if(buffer == null) {
            return 1;
        }
        uint low = adler & 65535u;
        uint high = adler >> 16 & 65535u;
        int blockLength;
        int left;
        while (length > 0) {
            blockLength = ((length < MaxBlockLength) ? length : MaxBlockLength);
            length -= blockLength;
            while (blockLength >= 16) {
                low += buffer[offset++];
                high += low;
                blockLength -= 16;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
                low += buffer[offset++];
                high += low;
            }
            while (blockLength > 0) {
                low += buffer[offset++];
                high += low;
                left = blockLength - 1;
                blockLength = left;
                if (left == 0) {
                    low %= Modulus;
                    high %= Modulus;
                }
            }
            low %= Modulus;
            high %= Modulus;
        }
        return (high << 16) | low;
    }
    static Adler32Checksum2() {
        Modulus = 65521u;
        MaxBlockLength = 5552;
    }
}
