/*
 * Scientific-notation number format that splits a pattern at its decimal separator and its E
 * marker, and turns the exponent section into digit placeholders. It rounds values on their
 * mantissa, not on the raw number. ParsePattern sets forceExponentSign and decimalPlaces, which
 * ScanPattern and RoundValue then read.
 */
using System;

internal class PatternNumberFormat : NumberFormatBase
{
	internal PatternNumberFormat(FormatContext2 context, string pattern)
		: base(context, pattern) { }

	protected override double RoundValue(double value)
	{
		bool negative = false;
		if (value < 0)
		{
			negative = true;
			value = -value;
		}
		if (value != 0)
		{
			// The value is scaled to a mantissa in [1, 10), rounded and scaled back. For 12345
			// with two decimal places, the exponent is 4 and the mantissa 1.2345 rounds to 1.23,
			// giving 12300.
			int exponent = (int)Math.Floor(Math.Log10(value));
			double scale = Math.Pow(10.0, (double)exponent);
			value /= scale;
			// The tiny offset lifts a mantissa lying just below a rounding boundary so it rounds
			// up.
			value += 0.000000000000005;
			value = RoundingHelper.Round(value, decimalPlaces);
			value *= scale;
		}
		else
		{
			// Zero must exit here because Log10(0) is negative infinity.
			return 0.0;
		}
		if (negative)
		{
			return -value;
		}
		return value;
	}

	protected override char[] ScanPattern(char[] pattern, int[] positions, int[] kinds)
	{
		// positions[1] ends the mantissa: the separator index with kind 1, or the first E or the
		// pattern length with kind 0. positions[2] is the E index with kinds[2] 0 for none, 1 for
		// unsigned and 2 for signed.
		positions[1] = -1;
		for (int i = 0; i < pattern.Length; i++)
		{
			if (pattern[i] == DecimalSeparator())
			{
				positions[1] = i;
				kinds[1] = 1;
				continue;
			}
			if (pattern[i] != 'e' && pattern[i] != 'E')
			{
				continue;
			}
			if (positions[1] < 0)
			{
				positions[1] = i;
				kinds[1] = 0;
			}
			positions[2] = i;
			if (i + 1 >= pattern.Length)
			{
				return pattern;
			}
			if (pattern[i + 1] == '-' || pattern[i + 1] == '+')
			{
				kinds[2] = 2;
				return pattern;
			}
			if (!forceExponentSign)
			{
				kinds[2] = 1;
				return pattern;
			}
			// When a sign is forced and none follows E, a '+' is inserted after it, so "0.00E00"
			// becomes "0.00E+00".
			char[] array = new char[pattern.Length + 1];
			Array.Copy(pattern, 0, array, 0, i + 1);
			array[i + 1] = '+';
			Array.Copy(pattern, i + 1, array, i + 2, pattern.Length - i - 1);
			pattern = array;
			kinds[2] = 2;
			positions[3] = pattern.Length;
			return pattern;
		}
		if (positions[1] < 0)
		{
			positions[1] = pattern.Length;
			kinds[1] = 0;
		}
		positions[2] = pattern.Length;
		kinds[2] = 0;
		return pattern;
	}

	protected override void ParsePattern(char[] pattern, int start, int end, PatternBuffer buffer)
	{
		bool zeroPadded = false;
		bool signPending = false;
		// Starts as true and is cleared only by a '-' directly after E.
		forceExponentSign = true;
		decimalPlaces = PatternState.GetDecimalPlaces();
		PatternState.SetDecimalIndex(-1);
		PatternState.SetExponentIndex(-1);
		while (start < end)
		{
			char c = pattern[start];
			if (c != 'E' && c != 'e')
			{
				start = ParseToken(pattern, start, end, buffer);
				continue;
			}
			// Only the first E starts an exponent; any later E is kept as literal text.
			if (PatternState.GetExponentIndex() >= 0)
			{
				buffer.Literal().Append(pattern[start]);
				start++;
				continue;
			}
			if (PatternState.GetDecimalIndex() >= 0)
			{
				mantissaEnd = PatternState.GetDecimalIndex();
				buffer.Mark(false, PatternState.GetDecimalIndex() + 1);
			}
			else
			{
				mantissaEnd = buffer.Digits().Length;
				buffer.Mark(true, mantissaEnd);
				buffer.Mark(true, mantissaEnd);
			}
			PatternState.SetExponentIndex(buffer.Digits().Length);
			buffer.Digits().Append('E');
			zeroPadded = false;
			signPending = true;
			start++;
			// Inside the exponent, any '#' or '?' that follows a '0' is written as '0'. A leading
			// '+' or '-' is taken as the sign mode instead of text.
			while (start < end)
			{
				char e = pattern[start];
				switch (e)
				{
					case '#':
						buffer.FlushLiteral();
						buffer.Digits().Append(zeroPadded ? '0' : '#');
						start++;
						break;
					case '+':
						if (signPending)
						{
							signPending = false;
							start++;
						}
						else
						{
							start = ParseToken(pattern, start, end, buffer);
						}
						break;
					case '-':
						if (signPending)
						{
							signPending = false;
							forceExponentSign = false;
							start++;
						}
						else
						{
							start = ParseToken(pattern, start, end, buffer);
						}
						break;
					case '.':
						buffer.Literal().Append(DecimalSeparator());
						start++;
						// After a separator in the exponent, every remaining '#' is dropped and
						// all other characters are copied as literals up to end.
						while (start < end)
						{
							if (pattern[start] == '#')
							{
								start++;
							}
							else
							{
								start = AppendLiteral(pattern, start, end, buffer.Literal());
							}
						}
						break;
					case '0':
						buffer.FlushLiteral();
						zeroPadded = true;
						buffer.Digits().Append('0');
						start++;
						break;
					case '?':
						buffer.Mark(false);
						buffer.FlushLiteral();
						buffer.Digits().Append(zeroPadded ? '0' : '#');
						start++;
						break;
					default:
						start = ParseToken(pattern, start, end, buffer);
						break;
				}
			}
		}
		buffer.Mark(true, buffer.Digits().Length);
		// Removes the optional '#' digits after the exponent marker. If no E was seen, the index
		// stays -1 and every '#' is removed.
		for (int i = buffer.Digits().Length - 1; i > PatternState.GetExponentIndex(); i--)
		{
			if (buffer.Digits()[i] == '#')
			{
				buffer.Digits().Remove(i, 1);
			}
		}
		// Ensures at least one exponent digit when none remain after E.
		if (PatternState.GetExponentIndex() + 1 == buffer.Digits().Length)
		{
			buffer.Digits().Append('0');
		}
	}
}
