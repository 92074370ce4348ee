/*
 * Formats doubles under a number pattern that may carry an exponent section. One overload parses
 * that section into a DigitBuffer and sets the shared fields aoss and aosr. Another rounds a value
 * by scaling it to one leading digit and passing it, with aosr, to MathHelper2.aaqk. A third
 * locates the point, the exponent letter and its sign in formatted text, inserting a '+' when aoss
 * is true.
 */
using System;

internal class DoubleFormatter : NumberFormatRenderer
{
	internal DoubleFormatter(ExportOptions options, string expChar)
		: base(options, expChar)
	{
	}

	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		bool neg = false;
		// Zero returns at once, since Log10(0) is negative infinity and no power of ten could be
		// derived.
		if (value == 0.0)
		{
			return 0.0;
		}
		if (value < 0.0)
		{
			neg = true;
			value = 0.0 - value;
		}
		// Example: 1234.5 gives pow10 3 and scalor 1000, so 1.2345 gets the 5E-15 nudge and the
		// aaqk rounding, then is multiplied back by 1000.
		int pow10 = (int)Math.Floor(Math.Log10(value));
		double scalor = Math.Pow(10.0, pow10);
		value /= scalor;
		value += 5E-15;
		value = MathHelper2.aaqk(value, aosr);
		value *= scalor;
		if (!neg)
		{
			return value;
		}
		return 0.0 - value;
	}

	protected override char[] __n5feceb66ffc86f38d952786c(char[] mantissa, int[] mpointIs, int[] sciSignPos)
	{
		// Index 1 receives the point's position, or else the exponent letter's or the length;
		// index 2 receives the exponent letter's position or the length.
		mpointIs[1] = -1;
		for (int i = 0; i < mantissa.Length; i++)
		{
			if (mantissa[i] == __n5feceb66ffc86f38d952786c())
			{
				mpointIs[1] = i;
				sciSignPos[1] = 1;
				continue;
			}
			if (mantissa[i] != 'e' && mantissa[i] != 'E')
			{
				continue;
			}
			// Every path past here returns, so a point after the exponent letter is never
			// recorded.
			if (mpointIs[1] < 0)
			{
				mpointIs[1] = i;
				sciSignPos[1] = 0;
			}
			mpointIs[2] = i;
			if (i + 1 >= mantissa.Length)
			{
				return mantissa;
			}
			if (mantissa[i + 1] == '-' || mantissa[i + 1] == '+')
			{
				sciSignPos[2] = 2;
				return mantissa;
			}
			if (!aoss)
			{
				sciSignPos[2] = 1;
				return mantissa;
			}
			// Example: with aoss true, 1.5E3 becomes 1.5E+3, with mpointIs[2] at 3 and mpointIs[3]
			// at 6.
			char[] expanded = new char[mantissa.Length + 1];
			Array.Copy(mantissa, 0, expanded, 0, i + 1);
			expanded[i + 1] = '+';
			Array.Copy(mantissa, i + 1, expanded, i + 2, mantissa.Length - i - 1);
			mantissa = expanded;
			sciSignPos[2] = 2;
			mpointIs[3] = mantissa.Length;
			return mantissa;
		}
		if (mpointIs[1] < 0)
		{
			mpointIs[1] = mantissa.Length;
			sciSignPos[1] = 0;
		}
		mpointIs[2] = mantissa.Length;
		sciSignPos[2] = 0;
		return mantissa;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] c, int i, int end, DigitBuffer value)
	{
		bool sciSignFlag = false;
		bool dotMet = false;
		aoss = true;
		aosr = PrecisionSettings.adny();
		PrecisionSettings.adoa(-1);
		PrecisionSettings.adnz(-1);
		while (i < end)
		{
			char currentChar = c[i];
			if (currentChar != 'E' && currentChar != 'e')
			{
				i = ParseToken(c, i, end, value);
				continue;
			}
			if (PrecisionSettings.adob() >= 0)
			{
				value.bauv().Append(c[i]);
				i++;
				continue;
			}
			if (PrecisionSettings.adnz() >= 0)
			{
				aosq = PrecisionSettings.adnz();
				value.bauu(false, PrecisionSettings.adnz() + 1);
			}
			else
			{
				aosq = value.bauu().Length;
				value.bauu(true, aosq);
				value.bauu(true, aosq);
			}
			PrecisionSettings.adnz(value.bauu().Length);
			value.bauu().Append('E');
			sciSignFlag = false;
			dotMet = true;
			i++;
			// This loop runs to end, so everything after the exponent letter is the exponent
			// section and the outer loop ends too.
			while (i < end)
			{
				char nextChar = c[i];
				switch (nextChar)
				{
				case '#':
					value.baut();
					value.bauu().Append(sciSignFlag ? '0' : '#');
					i++;
					break;
				case '+':
					// A sign is consumed only directly after the exponent letter; later signs go
					// to ParseToken, and a leading '-' clears aoss.
					if (!dotMet)
					{
						i = ParseToken(c, i, end, value);
						break;
					}
					dotMet = false;
					i++;
					break;
				case '-':
					if (!dotMet)
					{
						i = ParseToken(c, i, end, value);
						break;
					}
					dotMet = false;
					aoss = false;
					i++;
					break;
				case '.':
					value.bauv().Append(__n5feceb66ffc86f38d952786c());
					i++;
					while (i < end)
					{
						if (c[i] != '#')
						{
							i = ggf(c, i, end, value.bauv());
						}
						else
						{
							i++;
						}
					}
					break;
				case '0':
					value.baut();
					sciSignFlag = true;
					value.bauu().Append('0');
					i++;
					break;
				case '?':
					value.bauu(false);
					value.baut();
					value.bauu().Append(sciSignFlag ? '0' : '#');
					i++;
					break;
				default:
					i = ParseToken(c, i, end, value);
					break;
				}
			}
		}
		value.bauu(true, value.bauu().Length);
		// Example: with adob() 1 and 0.## in bauu, both '#' go, leaving two characters, so '0' is
		// appended to give 0.0.
		for (int pos = value.bauu().Length - 1; pos > PrecisionSettings.adob(); pos--)
		{
			if (value.bauu()[pos] == '#')
			{
				value.bauu().Remove(pos, 1);
			}
		}
		if (PrecisionSettings.adob() + 1 == value.bauu().Length)
		{
			value.bauu().Append('0');
		}
	}
}
