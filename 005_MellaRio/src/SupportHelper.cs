/*
 * Conversion helpers: a logical right shift through uint, a TextReader read that narrows each char
 * to a byte and returns -1 at end of input, and UTF-8 conversions.
 */
using System.IO;
using System.Text;

internal class SupportHelper
{
	/// <summary>
	/// -8 shifted by 1 gives 2147483644.
	/// </summary>
	public static int ShiftRightUnsigned(int A_0, int A_1)
	{
		return (int)((uint)A_0 >> A_1);
	}

	public static int ReadInput(TextReader A_0, byte[] A_1, int A_2, int A_3)
	{
		if (A_1.Length == 0)
		{
			return 0;
		}
		char[] array = new char[A_1.Length];
		int read = A_0.Read(array, A_2, A_3);
		if (read == 0)
		{
			return -1;
		}
		for (int i = A_2; i < A_2 + read; i++)
		{
			A_1[i] = (byte)array[i];
		}
		return read;
	}

	internal static byte[] ToByteArray(string A_0)
	{
		return Encoding.UTF8.GetBytes(A_0);
	}

	internal static char[] ToCharArray(byte[] A_0)
	{
		return Encoding.UTF8.GetChars(A_0);
	}
}
