internal class ChecksumCalculator
{
	internal ChecksumCalculator()
	{
	}

	internal static int ComputeChecksum(string password)
	{
		if (password == null)
		{
			return 0;
		}
		if (password == "")
		{
			return 0;
		}
		byte[] bytes = System.Text.Encoding.ASCII.GetBytes(password);
		int[] array = ShiftCharacters(bytes);
		int num = array[0];
		for (int num2 = 1; num2 < array.Length; num2++)
		{
			num ^= array[num2];
		}
		num ^= array.Length;
		num ^= 52811;
		return num;
	}

	private static int[] ShiftCharacters(byte[] password)
	{
		int[] array = new int[password.Length];
		for (int num3 = 0; num3 < password.Length; num3++)
		{
			int num = password[num3];
			for (int num2 = 1; num2 < num3 + 2; num2++)
			{
				num <<= 1;
				if (num > 32767)
				{
					num -= 32767;
				}
			}
			array[num3] = num;
		}
		return array;
	}
}
