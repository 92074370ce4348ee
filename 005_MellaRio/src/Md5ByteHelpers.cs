/// <summary>
/// Packs bytes little-endian into 32-bit words starting at any byte position, clearing each target
/// byte before OR-ing it in. For example, byteIndex 5 starts at word 1, bits 8–15. Also compares
/// the first length bytes of two arrays.
/// </summary>
internal class Md5ByteHelpers
{

	private Md5ByteHelpers()
	{
	}

	public static void CopyBytesToWords(uint[] words, uint byteIndex, byte[] source, uint offset, uint count)
	{
		uint wordIndex = byteIndex / 4u;
		int shift = (int)byteIndex % 4;
		for (long i = 0L; i < count; i++)
		{
			words[wordIndex] &= ~(255u << shift * 8);
			words[wordIndex] |= (uint)source[offset + i] << shift * 8;
			if (++shift == 4)
			{
				wordIndex++;
				shift = 0;
			}
		}
	}

	public static bool AreBytesEqual(byte[] first, byte[] second, uint length)
	{
		for (long i = 0L; i < length; i++)
		{
			if (first[i] != second[i])
			{
				return false;
			}
		}
		return true;
	}

}
