/*
 * Formats numbers in scientific notation by rounding the mantissa and by parsing exponent format
 * codes. ParsePart walks a format section and sends ordinary tokens to ParseToken. At the first E
 * it records the integer digit count and the exponent position and reads the exponent digits and
 * sign, setting Exponental and m_bPlusSign along the way. CalculateValue rounds using Exponental,
 * and ParseDigits reads m_bPlusSign to decide whether a plus sign is inserted after the exponent
 * letter.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Represents a number format in scientific notation.
/// </summary>
internal class ScientificNumberFormat : NumberFormatBase
{
	#region Constructors

	internal ScientificNumberFormat(FormatContext book, string strFormat)
		: base(book, strFormat)
	{
	}

	#endregion

	#region Valuese

	/// <summary>
	/// Splits the absolute value into a power of ten and a mantissa, rounds the mantissa with
	/// Exponental and scales back. For example, -12345.678 gives exponent 4, divisor 10,000 and
	/// mantissa 1.2345678 before rounding, and the sign is restored at the end.
	/// </summary>
	protected override double CalculateValue(double dValue)
	{
		// Zero returns early because Log10 of 0 is negative infinity.
		if (dValue == 0.0)
		{
			return 0.0;
		}
		else
		{
			bool bNegative = false;
			if (dValue < 0)
			{
				bNegative = true;
				dValue = dValue * -1;
			}
			int iExp = (int)Math.Floor(Math.Log10(dValue));

			double dTmp = Math.Pow(10.0, iExp);

			dValue /= dTmp;
			// The tiny bias lifts a mantissa that division left just under a rounding midpoint,
			// such as 2.4999999999999996, past that midpoint.
			dValue += (5E-15);

			dValue = NumberMath.RoundIt(dValue, Exponental);
			dValue *= dTmp;
			return bNegative ? -dValue : dValue;
		}
	}

	#endregion

	#region Parser methods
	/// <summary>
	/// Finds the decimal separator and the exponent in the format.
	/// </summary>
	/// <param name="strFormat">Current format.</param>
	/// <param name="arrIndexes">Positions found in the format.</param>
	/// <param name="arrIntChars">Flags describing the found parts.</param>
	/// <returns>The format, with a plus sign inserted after the exponent when required.</returns>
	protected override char[] ParseDigits(char[] strFormat, int[] arrIndexes, int[] arrIntChars)
	{
		// Slot 1 gets the decimal separator index, or the exponent index when no separator
		// precedes it, and its flag is 1 only for a real separator; slot 2 gets the exponent
		// index. The value -1 marks that no separator has been found yet.
		arrIndexes[1] = -1;

		for (int iIndex = 0; iIndex < strFormat.Length; iIndex++)
		{
			char currChar = strFormat[iIndex];

			if (currChar == GetDecimalSeparator())
			{
				arrIndexes[1] = iIndex;
				arrIntChars[1] = 1;
				continue;
			}

			if (currChar != 'e' && currChar != 'E')
			{
				continue;
			}

			if (arrIndexes[1] < 0)
			{
				arrIndexes[1] = iIndex;
				arrIntChars[1] = 0;
			}

			arrIndexes[2] = iIndex;

			// An exponent letter at the very end returns without setting the exponent sign flag.
			if (iIndex + 1 >= strFormat.Length)
			{
				return strFormat;
			}

			// Flag 2 means the exponent has an explicit sign; flag 1 means it has none and no plus
			// is wanted.
			if (strFormat[iIndex + 1] == '-' ||
				strFormat[iIndex + 1] == '+')
			{
				arrIntChars[2] = 2;
				return strFormat;
			}

			if (!m_bPlusSign)
			{
				arrIntChars[2] = 1;
				return strFormat;
			}

			// Otherwise a plus is inserted after the letter: 0.00E00 becomes 0.00E+00, slot 3 is
			// set to the new length 8 and the flag becomes 2.
			char[] arrResult = new char[strFormat.Length + 1];
			Array.Copy(strFormat, 0, arrResult, 0, iIndex + 1);
			arrResult[iIndex + 1] = '+';
			Array.Copy(strFormat, iIndex + 1, arrResult, iIndex + 2, strFormat.Length - iIndex - 1);
			strFormat = arrResult;
			arrIntChars[2] = 2;
			arrIndexes[3] = strFormat.Length;
			return strFormat;
		}

		// Without any exponent letter, the separator and exponent slots fall back to the end of
		// the format and the exponent flag is 0.
		if (arrIndexes[1] < 0)
		{
			arrIndexes[1] = strFormat.Length;
			arrIntChars[1] = 0;
		}

		arrIndexes[2] = strFormat.Length;
		arrIntChars[2] = 0;
		return strFormat;
	}

	/// <summary>
	/// Parses the format part, including the exponent and its digits.
	/// </summary>
	protected override void ParsePart(char[] strFormat, int iIndex, int iEnd, NumberFormatPart part)
	{
		bool bZeroFound = false;
		bool bSignAllowed = false;

		// Each part starts with the plus sign enabled and no decimal or exponent position, and
		// Exponental is taken from the digit count known before this part is parsed.
		m_bPlusSign = true;
		Exponental = FormatInfo.GetDigitCount();
		FormatInfo.SetDecimalPosition(-1);
		FormatInfo.SetExponentPosition(-1);

		while (iIndex < iEnd)
		{
			char currChar = strFormat[iIndex];

			if (currChar != 'E' && currChar != 'e')
			{
				iIndex = ParseToken(strFormat, iIndex, iEnd, part);
				continue;
			}

			if (FormatInfo.GetExponentPosition() >= 0)
			{
				part.GetSuffixBuilder().Append(strFormat[iIndex]);
				iIndex++;
				continue;
			}

			// At the first E, the integer digit count is the decimal position when a separator was
			// seen, otherwise the length of the format built so far.
			if (FormatInfo.GetDecimalPosition() >= 0)
			{
				m_iIntegerDigits = FormatInfo.GetDecimalPosition();
				part.MarkPosition(false, FormatInfo.GetDecimalPosition() + 1);
			}
			else
			{
				m_iIntegerDigits = part.GetFormatBuilder().Length;
				part.MarkPosition(true, m_iIntegerDigits);
				part.MarkPosition(true, m_iIntegerDigits);
			}

			FormatInfo.SetExponentPosition(part.GetFormatBuilder().Length);
			part.GetFormatBuilder().Append('E');
			bZeroFound = false;
			bSignAllowed = true;
			iIndex++;

			// The exponent loop runs to iEnd. The characters #, ? and 0 add exponent digits, and #
			// or ? are written as 0 once a 0 has appeared. The first + or - after E is taken as
			// the sign, with - switching off the plus sign; any other character goes to
			// ParseToken.
			while (iIndex < iEnd)
			{
				currChar = strFormat[iIndex];
				switch (currChar)
				{
					case '#':
						part.AddDigit();
						part.GetFormatBuilder().Append(bZeroFound ? '0' : '#');
						iIndex++;
						break;
					case '?':
						part.MarkPosition(false);
						part.AddDigit();
						part.GetFormatBuilder().Append(bZeroFound ? '0' : '#');
						iIndex++;
						break;
					case '0':
						part.AddDigit();
						bZeroFound = true;
						part.GetFormatBuilder().Append('0');
						iIndex++;
						break;
					case '+':
						if (bSignAllowed)
						{
							bSignAllowed = false;
							iIndex++;
						}
						else
						{
							iIndex = ParseToken(strFormat, iIndex, iEnd, part);
						}
						break;
					case '-':
						if (bSignAllowed)
						{
							bSignAllowed = false;
							m_bPlusSign = false;
							iIndex++;
						}
						else
						{
							iIndex = ParseToken(strFormat, iIndex, iEnd, part);
						}
						break;
					// A separator inside the exponent goes to the suffix, and everything after it
					// becomes literal suffix text with # characters dropped.
					case '.':
						part.GetSuffixBuilder().Append(GetDecimalSeparator());
						iIndex++;
						while (iIndex < iEnd)
						{
							if (strFormat[iIndex] == '#')
							{
								iIndex++;
							}
							else
							{
								iIndex = ParseLiteral(strFormat, iIndex, iEnd, part.GetSuffixBuilder());
							}
						}
						break;
					default:
						iIndex = ParseToken(strFormat, iIndex, iEnd, part);
						break;
				}
			}
		}

		part.MarkPosition(true, part.GetFormatBuilder().Length);

		// Every # after the exponent letter is removed, so E#0 becomes E0 and E## becomes E. The
		// next step turns a bare E into E0, so at least one exponent digit always remains.
		for (int i = part.GetFormatBuilder().Length - 1; i > FormatInfo.GetExponentPosition(); i--)
		{
			if (part.GetFormatBuilder()[i] == '#')
			{
				part.GetFormatBuilder().Remove(i, 1);
			}
		}

		if (FormatInfo.GetExponentPosition() + 1 == part.GetFormatBuilder().Length)
		{
			part.GetFormatBuilder().Append('0');
		}
	}

	#endregion
}
