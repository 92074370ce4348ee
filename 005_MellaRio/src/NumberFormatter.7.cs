/*
 * Formats numbers in scientific notation. ParseFormatPart turns the pattern after the first 'E'
 * into exponent digit placeholders. RoundValue rounds a value on its leading significant digits.
 * FindFormatParts finds the decimal separator and exponent marker in a rendered number. They share
 * the Rounding flag: ParseFormatPart sets it true and clears it on a '-' exponent sign, and
 * FindFormatParts reads it to decide whether to insert a '+'.
 */
using System;

#nullable disable

/// <summary>
/// Number format with an exponent part.
/// </summary>
internal partial class NumberFormatter : NumberFormatBase
{
	/// <summary>
	/// Creates the result of this format and values of this argument.
	/// </summary>
	/// <param name="cell">FormatContext object of cell.</param>
	/// <param name="arg">Argument, by which format will be used.</param>
	internal NumberFormatter(FormatContext cell, string arg) : base(cell, arg) 
	{
	}

	#region Floating format type
	protected override double RoundValue(double value) 
	{
		if (value == 0)
			return 0;

		bool boolNegative = false;
		if (value < 0)
		{
			boolNegative = true;
			value = -value;
		}

		int iScale;
		double dValue;

		// Splits the magnitude into a mantissa in [1, 10) and a power of ten. For example, 12345
		// gives iScale 4, dValue 10000 and mantissa 1.2345, which is rounded and then scaled back.
		iScale = (int)System.Math.Floor(System.Math.Log10(value));
		dValue = System.Math.Pow(10, iScale);
		value = value / dValue;
		// Nudges the mantissa upward so values that fall just below a rounding midpoint because of
		// binary error still round up.
		value += 0.000000000000005;
		value = MathHelper.RoundToDigits(value, Precision);
		value = value * dValue;

		if (boolNegative)
			return -value;
		return value;
	}
	#endregion

	#region Collecting format information
	protected override char[] FindFormatParts(char[] acAr1, int[] aiExpStart, int[] aiExpLen) 
	{
		// Slot 1 holds the decimal separator and slot 2 the exponent marker. Each slot gets a
		// start index and a length, and -1 means no separator has been seen yet.
		aiExpStart[1] = -1;
		int i = 0;

		while (i < acAr1.Length)
		{
			if (acAr1[i] == GetDecimalSeparator())
			{
				aiExpStart[1] = i;
				aiExpLen[1] = 1;
				i++;
				continue;
			}

			if ((acAr1[i] != 'e') && (acAr1[i] != 'E'))
			{
				i++;
				continue;
			}

			// If there is no fraction, slot 1 becomes an empty span at the exponent marker.
			if (aiExpStart[1] < 0)
			{
				aiExpStart[1] = i;
				aiExpLen[1] = 0;
			}

			aiExpStart[2] = i;

			// When the marker is the last character, aiExpLen[2] is left unchanged.
			if ((i + 1) >= acAr1.Length)
				return acAr1;

			if ((acAr1[(i + 1)] == '-') || (acAr1[(i + 1)] == '+'))
			{
				aiExpLen[2] = 2;
				return acAr1;
			}

			if (!Rounding)
			{
				aiExpLen[2] = 1;
				return acAr1;
			}

			// Inserts an explicit '+' after the marker. For example, "1.5E7" becomes "1.5E+7",
			// giving slot 1 = (1,1), slot 2 = (3,2) and aiExpStart[3] = 6.
			char[] arcTemp = new char[(acAr1.Length + 1)];
			System.Array.Copy(acAr1, 0, arcTemp, 0, (i + 1));
			arcTemp[(i + 1)] = '+';
			System.Array.Copy(acAr1, (i + 1), arcTemp, (i + 2), (acAr1.Length - i - 1));
			acAr1 = arcTemp;
			aiExpLen[2] = 2;
			aiExpStart[3] = acAr1.Length;
			return acAr1;
		}

		// With no exponent in the text, both slots become empty spans at the end of the array.
		if (aiExpStart[1] < 0)
		{
			aiExpStart[1] = acAr1.Length;
			aiExpLen[1] = 0;
		}

		aiExpStart[2] = acAr1.Length;
		aiExpLen[2] = 0;

		return acAr1;
	}
	#endregion

	#region Realization of writing format argument
	protected override void ParseFormatPart(char[] argChar, int argCurPos, int argArgLen, FormatState format) 
	{
		bool boolZeroInExponent = false;
		bool boolSignExpected = false;
		int iPos;
		char chrCurArg;
		char chrNextArg;

		// Starts with Rounding true. A '-' in the exponent sign position clears it, so
		// FindFormatParts then keeps an unsigned exponent as it is instead of inserting '+'.
		Rounding = true;
		Precision = NumberFormatHelper.GetPrecision();
		NumberFormatHelper.SetDecimalPosition(-1);
		NumberFormatHelper.SetExponentPosition(-1);

		while (argCurPos < argArgLen)
		{
			chrCurArg = argChar[argCurPos];

			if ((chrCurArg != 'E') && (chrCurArg != 'e'))
			{
				argCurPos = WriteLiteral(argChar, argCurPos, argArgLen, format);
				continue;
			}

			if (NumberFormatHelper.GetExponentPosition() >= 0)
			{
				format.GetTextBuilder().Append(argChar[argCurPos]);
				argCurPos++;
				continue;
			}

			// Marks where the mantissa ends. It is placed just after a decimal point if one was
			// seen, or otherwise at the current digit count.
			if (NumberFormatHelper.GetDecimalPosition() >= 0)
			{
				Position2 = NumberFormatHelper.GetDecimalPosition();
				format.MarkPosition(false, NumberFormatHelper.GetDecimalPosition() + 1);
			}
			else
			{
				Position2 = format.GetDigitBuilder().Length;
				format.MarkPosition(true, Position2);
				format.MarkPosition(true, Position2);
			}

			NumberFormatHelper.SetExponentPosition(format.GetDigitBuilder().Length);
			format.GetDigitBuilder().Append('E');
			boolZeroInExponent = false;
			boolSignExpected = true;
			argCurPos++;

			// Consumes the whole rest of the pattern, so the outer loop ends once the first 'E'
			// has been handled.
			while (argCurPos < argArgLen)
			{
				chrNextArg = argChar[argCurPos];

				switch (chrNextArg)
				{
					case '#':
					{
						format.AddDigit();
						// After a '0' has appeared in the exponent, a later '#' acts as a required
						// digit.
						format.GetDigitBuilder().Append(boolZeroInExponent ? '0' : '#');
						argCurPos++;
						break;
					}
					case '+':
					{
						if (!boolSignExpected)
						{
							argCurPos = WriteLiteral(argChar, argCurPos, argArgLen, format);
							break;
						}
						boolSignExpected = false;
						argCurPos++;
						break;
					}
					case '-':
					{
						if (!boolSignExpected)
						{
							argCurPos = WriteLiteral(argChar, argCurPos, argArgLen, format);
							break;
						}
						boolSignExpected = false;
						Rounding = false;
						argCurPos++;
						break;
					}
					// Puts a separator into the text and drops every '#' after it. All other
					// remaining characters are copied as literals.
					case '.':
					{
						format.GetTextBuilder().Append(GetDecimalSeparator());
						argCurPos++;
						while (argCurPos < argArgLen)
						{
							if (argChar[argCurPos] == '#')
								argCurPos++;
							else
								argCurPos = AppendLiteral(argChar, argCurPos, argArgLen, format.GetTextBuilder());
						}
						break;
					}
					case '0':
					{
						format.AddDigit();
						boolZeroInExponent = true;
						format.GetDigitBuilder().Append('0');
						argCurPos++;
						break;
					}
					case '?':
					{
						format.MarkPosition(false);
						format.AddDigit();
						format.GetDigitBuilder().Append(boolZeroInExponent ? '0' : '#');
						argCurPos++;
						break;
					}
					default:
					{
						argCurPos = WriteLiteral(argChar, argCurPos, argArgLen, format);
						break;
					}
				}
			}
		}

		format.MarkPosition(true, format.GetDigitBuilder().Length);

		// Removes every '#' after the 'E', so only required '0' digits stay in the exponent
		// pattern.
		for (iPos = format.GetDigitBuilder().Length - 1; iPos > NumberFormatHelper.GetExponentPosition(); iPos--)
		{
			if (format.GetDigitBuilder()[iPos] == '#')
				format.GetDigitBuilder().Remove(iPos, 1);
		}

		// Makes sure the exponent has at least one digit. For example, "E##" is stripped to "E"
		// and then becomes "E0".
		if (NumberFormatHelper.GetExponentPosition() + 1 == format.GetDigitBuilder().Length)
			format.GetDigitBuilder().Append('0');
	}
	#endregion
}
