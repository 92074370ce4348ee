/*
 * Rounds doubles to a set number of significant digits and handles the exponent part of scientific
 * number formats. The rounding override scales the value so its first digit sits before the
 * decimal point, rounds it to aluw digits with NumericHelper.ydy, then scales it back. The pattern
 * override walks a format string, writes the exponent section to the PatternWriter, and sets aluw
 * and alux. The char-array override scans formatted text for the separator and the exponent
 * marker, and it relies on alux as left by the pattern override.
 */
using System;

internal class DoubleRounder : RoundingBase
{
	internal DoubleRounder(ColorParser A_0, string A_1)
		: base(A_0, A_1)
	{
	}

	protected override double __n5feceb66ffc86f38d952786c(double A_0)
	{
		if (A_0 == 0.0)
		{
			return 0.0;
		}
		bool flag = false;
		if (A_0 < 0.0)
		{
			flag = true;
			A_0 = -A_0;
		}
		// For 1234.5, Log10 is about 3.09, so num is 3, num2 is 1000 and the value becomes 1.2345
		// before rounding.
		int num = (int)Math.Floor(Math.Log10(A_0));
		double num2 = Math.Pow(10.0, num);
		A_0 /= num2;
		// A tiny bias is added so that a mantissa stored just below a half-way value still rounds
		// up.
		A_0 += 5E-15;
		A_0 = NumericHelper.ydy(A_0, aluw);
		A_0 *= num2;
		if (flag)
		{
			return 0.0 - A_0;
		}
		return A_0;
	}

	protected override char[] __n5feceb66ffc86f38d952786c(char[] A_0, int[] A_1, int[] A_2)
	{
		// A_1[1] = -1 means no separator has been seen yet. The loop fills A_1[1..3] with
		// positions and A_2[1..2] with kinds.
		A_1[1] = -1;
		for (int num = 0; num < A_0.Length; num++)
		{
			if (A_0[num] == adeq())
			{
				A_1[1] = num;
				A_2[1] = 1;
				continue;
			}
			if (A_0[num] != 'e' && A_0[num] != 'E')
			{
				continue;
			}
			// When there is no separator before the exponent, the integer part ends at the E,
			// recorded with kind 0.
			if (A_1[1] < 0)
			{
				A_1[1] = num;
				A_2[1] = 0;
			}
			A_1[2] = num;
			if (num + 1 >= A_0.Length)
			{
				return A_0;
			}
			if (A_0[num + 1] == '+' || A_0[num + 1] == '-')
			{
				A_2[2] = 2;
				return A_0;
			}
			// An unsigned exponent is marked with kind 1 when alux is false; otherwise a '+' is
			// inserted, so "1.5E3" becomes "1.5E+3" and A_1[3] is 6.
			if (!alux)
			{
				A_2[2] = 1;
				return A_0;
			}
			char[] array = new char[A_0.Length + 1];
			Array.Copy(A_0, 0, array, 0, num + 1);
			array[num + 1] = '+';
			Array.Copy(A_0, num + 1, array, num + 2, A_0.Length - num - 1);
			A_0 = array;
			A_2[2] = 2;
			A_1[3] = A_0.Length;
			return A_0;
		}
		// When there is no exponent, both the separator position and the exponent position default
		// to the end of the text.
		if (A_1[1] < 0)
		{
			A_1[1] = A_0.Length;
			A_2[1] = 0;
		}
		A_1[2] = A_0.Length;
		A_2[2] = 0;
		return A_0;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2, PatternWriter A_3)
	{
		alux = true;
		aluw = ido.aavq();
		ido.aavo(-1);
		ido.aavt(-1);
		while (A_1 < A_2)
		{
			char c = A_0[A_1];
			if (c != 'E' && c != 'e')
			{
				A_1 = adeq(A_0, A_1, A_2, A_3);
				continue;
			}
			// Once aavu is non-negative, a further E is copied as literal text.
			if (ido.aavu() >= 0)
			{
				A_3.axrz().Append(A_0[A_1]);
				A_1++;
				continue;
			}
			if (ido.aavr() >= 0)
			{
				aluv = ido.aavr();
				A_3.axry(false, ido.aavr() + 1);
			}
			else
			{
				aluv = A_3.axsa().Length;
				A_3.axry(true, aluv);
				A_3.axry(true, aluv);
			}
			ido.aavt(A_3.axsa().Length);
			A_3.axsa().Append('E');
			// After the first '0' in the exponent, each later '#' or '?' is written as '0'. Only
			// the first sign is consumed, and a '-' clears alux so no '+' gets inserted.
			bool flag = false;
			bool flag2 = true;
			A_1++;
			while (A_1 < A_2)
			{
				char c2 = A_0[A_1];
				switch (c2)
				{
				case '#':
					A_3.axrx();
					A_3.axsa().Append(flag ? '0' : '#');
					A_1++;
					break;
				case '?':
					A_3.axry(false);
					A_3.axrx();
					A_3.axsa().Append(flag ? '0' : '#');
					A_1++;
					break;
				case '0':
					A_3.axrx();
					flag = true;
					A_3.axsa().Append('0');
					A_1++;
					break;
				case '+':
					if (flag2)
					{
						flag2 = false;
						A_1++;
					}
					else
					{
						A_1 = adeq(A_0, A_1, A_2, A_3);
					}
					break;
				case '-':
					if (flag2)
					{
						flag2 = false;
						alux = false;
						A_1++;
					}
					else
					{
						A_1 = adeq(A_0, A_1, A_2, A_3);
					}
					break;
				// A '.' in the exponent appends the separator, then drops every '#' and copies the
				// other characters of the rest of the pattern.
				case '.':
					A_3.axrz().Append(adeq());
					A_1++;
					while (A_1 < A_2)
					{
						if (A_0[A_1] == '#')
						{
							A_1++;
						}
						else
						{
							A_1 = eti(A_0, A_1, A_2, A_3.axrz());
						}
					}
					break;
				default:
					A_1 = adeq(A_0, A_1, A_2, A_3);
					break;
				}
			}
		}
		A_3.axry(true, A_3.axsa().Length);
		// Trailing '#' characters after position aavu are removed. If nothing remains after that
		// position, a '0' is appended so the exponent keeps one digit.
		for (int num = A_3.axsa().Length - 1; num > ido.aavu(); num--)
		{
			if (A_3.axsa()[num] == '#')
			{
				A_3.axsa().Remove(num, 1);
			}
		}
		if (ido.aavu() + 1 == A_3.axsa().Length)
		{
			A_3.axsa().Append('0');
		}
	}
}
