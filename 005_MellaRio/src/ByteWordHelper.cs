/// <summary>
/// Writes bytes into 32-bit words with the lowest byte first, and compares two byte arrays over a
/// given length.
/// </summary>
internal class ByteWordHelper
{
	private ByteWordHelper()
	{
	}

	public static void CopyBytesToWords(uint[] words, uint byteOffset, byte[] source, uint sourceOffset, uint count)
	{
		uint wordIndex = byteOffset / 4u;
		// A byte offset of 6 gives word 1, lane 2, shifted 16 bits.
		int byteIndex = (int)byteOffset % 4;
		for (uint i = 0u; i < count; i++)
		{
			// Clears the lane first so the OR leaves no stale bits behind.
			words[wordIndex] &= ~(255u << byteIndex * 8);
			words[wordIndex] |= (uint)source[sourceOffset + i] << byteIndex * 8;
			byteIndex++;
			if (byteIndex == 4)
			{
				wordIndex++;
				byteIndex = 0;
			}
		}
	}

	public static bool BytesEqual(byte[] first, byte[] second, uint length)
	{
		// A length of zero returns true.
		for (int i = 0; i < length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}
}
