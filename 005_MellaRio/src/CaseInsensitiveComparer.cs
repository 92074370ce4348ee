/*
 * Compares strings character by character, folding ASCII letter case directly and passing other
 * differing characters through CharFolding; the single instance is exposed as Default.
 */
using System.Collections;

internal class CaseInsensitiveComparer : IComparer
{
	public static readonly IComparer Default = new CaseInsensitiveComparer();

	private CaseInsensitiveComparer()
	{
	}

	public int Compare(object A_0, object A_1)
	{
		if (A_0 == A_1)
		{
			return 0;
		}
		if (A_0 == null)
		{
			return -1;
		}
		if (A_1 == null)
		{
			return 1;
		}
		string expr = (string)A_0;
		string text = (string)A_1;
		int length = expr.Length;
		int length2 = text.Length;
		int num = 0;
		int num2 = 0;
		while (num < length && num2 < length2)
		{
			int num3 = (int)expr[num];
			int num4 = (int)text[num2];
			// Both characters are ASCII here, and XOR 32 turns a–z into A–Z, so 'b' (98) becomes
			// 'B' (66) and matches 'B'.
			if ((num3 | num4) <= 127)
			{
				if (97 <= num3 && num3 <= 122)
				{
					num3 ^= 32;
				}
				if (97 <= num4 && num4 <= 122)
				{
					num4 ^= 32;
				}
				if (num3 != num4)
				{
					return num3 - num4;
				}
			}
			else if (num3 != num4)
			{
				num3 = CharFolding.akon((char)num3);
				num4 = CharFolding.akon((char)num4);
				if (num3 != num4)
				{
					num3 = CharFolding.akoo((char)num3);
					num4 = CharFolding.akoo((char)num4);
					if (num3 != num4)
					{
						return num3 - num4;
					}
				}
			}
			num++;
			num2++;
		}
		// If all shared positions match, the shorter string sorts first: "ab" against "abc"
		// returns 2 - 3 = -1.
		return length - length2;
	}
}
