/*
 * Formats numbers in scientific notation. ParseFormat turns the format text into a digit pattern
 * with an 'E' marker and records where the exponent begins. It also sets showExponentSign and
 * precision, which FindParts and RoundValue read. FindParts splits a format into integer, fraction
 * and exponent parts, inserting '+' after the E when signs are to be shown. RoundValue rounds the
 * mantissa rather than the whole value, so precision counts significant digits.
 */
using System;

internal partial class ScientificNumberFormat : NumberFormatBase
{
	internal ScientificNumberFormat(FormatSection section, string format)
		: base(section, format)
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
			value = (0.0 - value);
		}
		// Example: 12345 gives exponent 4 and scale 10000, so the mantissa 1.2345 is rounded and
		// then scaled back up.
		int exponent = (int)Math.Floor(Math.Log10(value));
		double scale = Math.Pow(10.0, exponent);
		value /= scale;
		// The tiny bias pushes mantissas whose binary form sits just below a rounding midpoint
		// over it.
		value += 5.0E-15;
		value = NumberRounder.Round(value, precision);
		value *= scale;
		if (!negative)
		{
			return value;
		}
		return 0.0 - value;
	}

	protected override char[] FindParts(char[] format, int[] positions, int[] flags)
	{
		positions[1] = -1;
		int i;
		// positions[1] ends at the last decimal separator before the E, with flags[1] set to 1;
		// the scan stops at the first 'e' or 'E'.
		for (i = 0; i < format.Length; i++)
		{
			char current = format[i];
			if (current != DecimalSeparator())
			{
				if (current == 'e' || current == 'E')
				{
					break;
				}
			}
			else
			{
				positions[1] = i;
				flags[1] = 1;
			}
		}
		if (i >= format.Length)
		{
			// Without an exponent, the fraction and exponent parts both begin at the end of the
			// format.
			if (positions[1] < 0)
			{
				positions[1] = format.Length;
				flags[1] = 0;
			}
			positions[2] = format.Length;
			flags[2] = 0;
			return format;
		}
		if (positions[1] < 0)
		{
			positions[1] = i;
			flags[1] = 0;
		}
		positions[2] = i;
		if (i + 1 >= format.Length)
		{
			return format;
		}
		if (format[i + 1] != '-' && format[i + 1] != '+')
		{
			if (showExponentSign)
			{
				// Example, with '.' as the separator: "0.00E00" becomes "0.00E+00", with
				// positions[1] = 1, positions[2] = 4 and positions[3] = 8.
				char[] array = new char[format.Length + 1];
				Array.Copy(format, 0, array, 0, i + 1);
				array[i + 1] = '+';
				Array.Copy(format, i + 1, array, i + 2, format.Length - i - 1);
				format = array;
				flags[2] = 2;
				positions[3] = format.Length;
			}
			else
			{
				// Flag 1 marks an exponent without a sign; flag 2 marks one with a sign, either
				// written or inserted.
				flags[2] = 1;
			}
		}
		else
		{
			flags[2] = 2;
		}
		return format;
	}

	protected override void ParseFormat(char[] format, int index, int end, FormatBuffer buffer)
	{
		showExponentSign = true;
		precision = Info.GetDigitCount();
		Info.SetDigitPosition(-1);
		Info.SetExponentPosition(-1);
		while (index < end)
		{
			char current = format[index];
			if (current != 'E' && current != 'e')
			{
				index = ParseToken(format, index, end, buffer);
				continue;
			}
			if (Info.GetExponentPosition() < 0)
			{
				// Without a decimal point, the integer part closes twice at the same position,
				// leaving an empty fraction section before the exponent.
				if (Info.GetDecimalPosition() < 0)
				{
					integerEnd = buffer.Pattern().Length;
					buffer.CloseSection(true, integerEnd);
					buffer.CloseSection(true, integerEnd);
				}
				else
				{
					integerEnd = Info.GetDecimalPosition();
					buffer.CloseSection(false, Info.GetDecimalPosition() + 1);
				}
				Info.SetExponentPosition(buffer.Pattern().Length);
				buffer.Pattern().Append('E');
				bool hasZero = false;
				bool signAllowed = true;
				index++;
				while (index < end)
				{
					switch (format[index])
					{
					case '#':
						buffer.AddDigit();
						// '#' turns into '0' once a '0' has appeared in the exponent, so only
						// leading '#'s remain and are removed below.
						buffer.Pattern().Append(hasZero ? '0' : '#');
						break;
					case '?':
						buffer.CloseSection(false);
						buffer.AddDigit();
						buffer.Pattern().Append(hasZero ? '0' : '#');
						break;
					case '0':
						buffer.AddDigit();
						hasZero = true;
						buffer.Pattern().Append('0');
						break;
					case '.':
						// After a '.' in the exponent, the rest of the format becomes suffix text,
						// with '#' dropped; index then reaches end, so both loops exit.
						buffer.Suffix().Append(DecimalSeparator());
						index++;
						while (index < end)
						{
							if (format[index] == '#')
							{
								index++;
							}
							else
							{
								index = AppendLiteral(format, index, end, buffer.Suffix());
							}
						}
						continue;
					case '-':
						if (signAllowed)
						{
							signAllowed = false;
							// Only the first sign is taken as the exponent sign; '-' hides the
							// sign of positive exponents, and later signs are parsed as ordinary
							// tokens.
							showExponentSign = false;
						}
						else
						{
							index = ParseToken(format, index, end, buffer);
							continue;
						}
						break;
					case '+':
						if (signAllowed)
						{
							signAllowed = false;
							break;
						}
						index = ParseToken(format, index, end, buffer);
						continue;
					default:
						index = ParseToken(format, index, end, buffer);
						continue;
					}
					index++;
				}
			}
			else
			{
				// Any E after the first is kept as literal suffix text.
				buffer.Suffix().Append(format[index]);
				index++;
			}
		}
		buffer.CloseSection(true, buffer.Pattern().Length);
		// Example: "0.0E+#0" builds "E#0"; removing the '#' leaves "E0".
		for (int position = buffer.Pattern().Length - 1; position > Info.GetExponentPosition(); position--)
		{
			if (buffer.Pattern()[position] == '#')
			{
				buffer.Pattern().Remove(position, 1);
			}
		}
		// An exponent with no digits left, such as "E##" stripped to "E", gets one '0' so it
		// always shows at least one digit.
		if (Info.GetExponentPosition() + 1 == buffer.Pattern().Length)
		{
			buffer.Pattern().Append('0');
		}
	}
}
