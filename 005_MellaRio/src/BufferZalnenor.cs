/// <summary>
/// Static helpers over raw buffers: one copies bytes into a uint array in little-endian lane order,
/// starting at any byte position, and the other compares the first length bytes of two arrays; the
/// copy clears each 8-bit lane before writing, so the word's other three bytes stay intact
/// (byteOffset 5 starts at word 1, bits 8 to 15).
/// </summary>
internal class BufferZalnenor
{
    private BufferZalnenor()
    {
    }

    public static void CopyBytesToWords(uint[] words, uint byteOffset, byte[] bytes, uint start, uint count)
    {
        uint wordIndex = byteOffset / 4u;
        int byteIndex = (int)byteOffset % 4;
        for (int i = 0; i < count; i++)
        {
            words[wordIndex] &= ~(255u << byteIndex * 8);
            words[wordIndex] |= (uint)bytes[start + i] << byteIndex * 8;
            byteIndex++;
            if (byteIndex == 4)
            {
                wordIndex++;
                byteIndex = 0;
            }
        }
    }

    public static bool ArrayPrefixEquals(byte[] first, byte[] second, uint length)
    {
        for (uint i = 0u; i < length; i++)
        {
            if (first[i] != second[i])
            {
                return false;
            }
        }
        return true;
    }
}
