/*
 * Formats numbers in scientific notation from a format section such as "0.00E+00". ParseSection
 * runs first: it splits the section into digit placeholders and suffix, records the exponent's
 * position and sign mode, and sets significantDigits and showExponentSign. LocateExponent then
 * marks the decimal and exponent positions in the format, inserting '+' when a sign must always be
 * shown. RoundValue rounds a value to significantDigits significant figures.
 */
using System;

internal class NumberFormatter2 : NumberFormatterBase
{
	internal NumberFormatter2(FormatContext context, string format)
		: base(context, format)
	{
	}

	protected override double RoundValue(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		bool negative = false;
		if (value < 0.0)
		{
			negative = true;
			value = 0.0 - value;
		}
		// The value is scaled into [1, 10) so that rounding to significantDigits counts
		// significant figures, e.g. 123.456 becomes 1.23456 with scale 100.
		int exponent = (int)Math.Floor(Math.Log10(value));
		double scale = Math.Pow(10.0, exponent);
		value /= scale;
		// A small nudge pushes mantissas that sit just below a rounding half-way point, through
		// binary representation error, across it.
		value += 5E-15;
		value = DoubleRounder.Round(value, significantDigits);
		value *= scale;
		if (negative)
		{
			return 0.0 - value;
		}
		return value;
	}

	protected override char[] LocateExponent(char[] format, int[] positions, int[] kinds)
	{
		positions[1] = -1;
		int index = 0;
		while (index < format.Length)
		{
			char current = format[index];
			if (current == GetDecimalSeparator())
			{
				positions[1] = index;
				kinds[1] = 1;
			}
			else if (current == 'e' || current == 'E')
			{
				// Without a decimal separator the integer part ends where the exponent starts.
				if (positions[1] < 0)
				{
					positions[1] = index;
					kinds[1] = 0;
				}
				positions[2] = index;
				if (index + 1 >= format.Length)
				{
					return format;
				}
				if (format[index + 1] == '-' || format[index + 1] == '+')
				{
					kinds[2] = 2;
					return format;
				}
				if (!showExponentSign)
				{
					kinds[2] = 1;
					return format;
				}
				// Inserts '+' right after the E, so "0E00" becomes "0E+00"; positions[3] then
				// records the new length.
				char[] array = new char[format.Length + 1];
				Array.Copy(format, 0, array, 0, index + 1);
				array[index + 1] = '+';
				Array.Copy(format, index + 1, array, index + 2, format.Length - index - 1);
				format = array;
				kinds[2] = 2;
				positions[3] = format.Length;
				return format;
			}
			index++;
		}
		// A format with no E puts both markers at its end.
		if (positions[1] < 0)
		{
			positions[1] = format.Length;
			kinds[1] = 0;
		}
		positions[2] = format.Length;
		kinds[2] = 0;
		return format;
	}

	protected override void ParseSection(char[] format, int index, int end, ParseBuffer buffer)
	{
		bool hasZero = false;
		bool signPending = false;
		// The sign setting is reset for each section; only '-' right after E clears it.
		showExponentSign = true;
		significantDigits = ParseState.GetDigitCount();
		ParseState.SetGroupIndex(-1);
		ParseState.SetExponentIndex(-1);
		while (index < end)
		{
			char current = format[index];
			if (current != 'E' && current != 'e')
			{
				index = AppendLiteral(format, index, end, buffer);
				continue;
			}
			// Only the first E starts an exponent; later ones go to the suffix as plain text.
			if (ParseState.GetExponentIndex() >= 0)
			{
				buffer.GetSuffix().Append(format[index]);
				index++;
				continue;
			}
			if (ParseState.GetGroupIndex() >= 0)
			{
				exponentDigitIndex = ParseState.GetGroupIndex();
				buffer.AddSection(false, ParseState.GetGroupIndex() + 1);
			}
			else
			{
				exponentDigitIndex = buffer.GetDigits().Length;
				buffer.AddSection(true, exponentDigitIndex);
				buffer.AddSection(true, exponentDigitIndex);
			}
			ParseState.SetExponentIndex(buffer.GetDigits().Length);
			buffer.GetDigits().Append('E');
			hasZero = false;
			signPending = true;
			index++;
			while (index < end)
			{
				char next = format[index];
				switch (next)
				{
				case '#':
					buffer.FlushPending();
					// After a '0', following '#' placeholders also become '0', so the exponent
					// keeps a fixed width from there.
					buffer.GetDigits().Append(hasZero ? '0' : '#');
					index++;
					break;
				case '+':
					if (signPending)
					{
						signPending = false;
						index++;
					}
					else
					{
						index = AppendLiteral(format, index, end, buffer);
					}
					break;
				case '-':
					if (signPending)
					{
						signPending = false;
						// '-' shows a sign only for negative exponents, so LocateExponent will not
						// insert '+'.
						showExponentSign = false;
						index++;
					}
					else
					{
						index = AppendLiteral(format, index, end, buffer);
					}
					break;
				case '.':
					buffer.GetSuffix().Append(GetDecimalSeparator());
					index++;
					// Consumes the rest of the section: '#' after the point is dropped, everything
					// else is suffix.
					while (index < end)
					{
						if (format[index] == '#')
						{
							index++;
						}
						else
						{
							index = AppendSuffixChar(format, index, end, buffer.GetSuffix());
						}
					}
					break;
				case '0':
					buffer.FlushPending();
					hasZero = true;
					buffer.GetDigits().Append('0');
					index++;
					break;
				case '?':
					buffer.AddSection(false);
					buffer.FlushPending();
					buffer.GetDigits().Append(hasZero ? '0' : '#');
					index++;
					break;
				default:
					index = AppendLiteral(format, index, end, buffer);
					break;
				}
			}
		}
		buffer.AddSection(true, buffer.GetDigits().Length);
		// Optional '#' places after the exponent are removed; with no E the exponent index is -1
		// and the trim covers every digit.
		for (int position = buffer.GetDigits().Length - 1; position > ParseState.GetExponentIndex(); position--)
		{
			if (buffer.GetDigits()[position] == '#')
			{
				buffer.GetDigits().Remove(position, 1);
			}
		}
		// Guarantees at least one exponent digit, so "0E+#" keeps one '0' after the E.
		if (ParseState.GetExponentIndex() + 1 == buffer.GetDigits().Length)
		{
			buffer.GetDigits().Append('0');
		}
	}
}
