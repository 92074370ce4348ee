/// <summary>
/// Turns a string into an int checksum by scaling each ASCII byte through repeated doubling, then
/// XORing the results with the length and a constant.
/// </summary>
internal class StringChecksum
{
	internal StringChecksum()
	{
	}

	internal static int ComputeChecksum(string text)
	{
		if (text == null)
		{
			return 0;
		}
		if (text == "")
		{
			return 0;
		}
		byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
		int[] values = ExpandBytes(bytes);
		int checksum = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			checksum ^= values[i];
		}
		checksum ^= values.Length;
		checksum ^= 52811;
		return checksum;
	}

	private static int[] ExpandBytes(byte[] bytes)
	{
		int[] result = new int[bytes.Length];
		for (int index = 0; index < bytes.Length; index++)
		{
			int value = bytes[index];
			// The byte at index i is doubled i+1 times, wrapping past 32767, so 65 at index 0
			// gives 130.
			for (int shift = 1; shift < index + 2; shift++)
			{
				value <<= 1;
				if (value > 32767)
				{
					value -= 32767;
				}
			}
			result[index] = value;
		}
		return result;
	}
}
