/// <summary>
/// Writes bytes into an array of 32-bit words, little-endian within each word, starting at any byte
/// offset, and compares two byte arrays over a given length.
/// </summary>
internal class ByteArrayHelper
{
    private ByteArrayHelper()
    {
    }

    public static void CopyBytesToWords(uint[] words, uint byteOffset, byte[] source, uint sourceIndex, uint count)
    {
        uint wordIndex = byteOffset / 4u;
        int byteInWord = (int)byteOffset % 4;
        for (int i = 0; i < count; i++)
        {
            // Clearing the target byte lane before the OR makes the new byte replace the old one;
            // for example, byteOffset 6 gives word 1, lane 2, shift 16.
            words[wordIndex] &= ~(255u << byteInWord * 8);
            words[wordIndex] |= (uint)source[sourceIndex + i] << byteInWord * 8;
            byteInWord++;
            if (byteInWord == 4)
            {
                wordIndex++;
                byteInWord = 0;
            }
        }
    }

    public static bool BytesEqual(byte[] first, byte[] second, uint count)
    {
        for (int i = 0; i < count; i++)
        {
            if (first[i] != second[i])
            {
                return false;
            }
        }
        return true;
    }
}
