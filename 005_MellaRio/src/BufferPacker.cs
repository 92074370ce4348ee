/// <summary>
/// Static helpers that pack bytes into 32-bit words and compare byte arrays over a given length.
/// </summary>
internal class BufferPacker {
    private BufferPacker() {
    }
    public static void CopyBytesToUints(uint[] target, uint byteOffset, byte[] source, uint sourceOffset, uint count) {
        // Byte position b lands in word b / 4 at lane b % 4, with the lowest lane least
        // significant: offset 6 writes bits 16 to 23 of target[1].
        var wordIndex = byteOffset / 4U;
        var byteShift = (int) byteOffset % 4;
        long sourceIndex = 0;
        for (var copied = 0U; (long) copied < (long) count; ++copied, ++sourceIndex)
        {
            // Only that lane is cleared before the byte is OR-ed in, so the other bytes of the
            // word survive.
            target[wordIndex] &= (uint) ~(byte.MaxValue << byteShift * 8);
            target[wordIndex] |= (uint) source[(long) sourceOffset + sourceIndex] << byteShift * 8;
            if (++byteShift == 4)
            {
                ++wordIndex;
                byteShift = 0;
            }
        }
    }

    /// <summary>
    /// Only the first length bytes of each array are checked; a length of zero returns true.
    /// </summary>
    public static bool BytesEqual(byte[] first, byte[] second, uint length)
    {
        for (var index = 0L; index < (long) length; ++index)
        {
            if ((int) first[index] != (int) second[index])
                return false;
        }
        return true;
    }
}
