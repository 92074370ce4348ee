/*
 * Formats numbers under a custom pattern with scientific notation. RoundToPrecision rounds a value
 * to significantDigits significant digits. ParseExponentFormat reads the exponent part of a format
 * into the sink's digit and literal buffers and sets showExponentSign. LocateMarkers then finds
 * the decimal and exponent positions in a pattern and inserts a '+' when the sign must be shown.
 */
using System;

internal partial class NumericFormatter : FormatterBase2
{
	internal NumericFormatter(FormatContext2 context, string format)
		: base(context, format)
	{
	}

	protected override double RoundToPrecision(double value)
	{
		if (value == 0.0)
		{
			return 0.0;
		}
		bool negative = false;
		if (value < 0.0)
		{
			negative = true;
			value = -value;
		}
		// The value is brought into [1,10): 1234.5 gives exponent 3, scale 1000 and mantissa
		// 1.2345, which is scaled back after rounding.
		int exponent = (int)Math.Floor(Math.Log10(value));
		double scale = Math.Pow(10.0, exponent);
		value /= scale;
		// The small upward nudge lets a mantissa stored a hair below a half-way point round up.
		value += 5E-15;
		value = MathHelper2.Round(value, significantDigits);
		value *= scale;
		if (negative)
		{
			return -value;
		}
		return value;
	}

	protected override char[] LocateMarkers(char[] pattern, int[] positions, int[] flags)
	{
		// positions[1] marks where the decimal or exponent part starts (-1 until found),
		// positions[2] marks the E, and flags record which kind was found.
		positions[1] = -1;
		for (int i = 0; i < pattern.Length; i++)
		{
			if (pattern[i] == GetDecimalSeparator())
			{
				positions[1] = i;
				flags[1] = 1;
				continue;
			}
			if (pattern[i] != 'e' && pattern[i] != 'E')
			{
				continue;
			}
			// With no decimal separator before E, the E position also ends the integer part, with
			// flag 0.
			if (positions[1] < 0)
			{
				positions[1] = i;
				flags[1] = 0;
			}
			positions[2] = i;
			if (i + 1 >= pattern.Length)
			{
				return pattern;
			}
			if (pattern[i + 1] == '-' || pattern[i + 1] == '+')
			{
				flags[2] = 2;
				return pattern;
			}
			if (!showExponentSign)
			{
				flags[2] = 1;
				return pattern;
			}
			// A '+' is inserted after E, so "0.00E00" becomes "0.00E+00" and positions[3] records
			// the new length, 8.
			char[] expanded = new char[pattern.Length + 1];
			Array.Copy(pattern, 0, expanded, 0, i + 1);
			expanded[i + 1] = '+';
			Array.Copy(pattern, i + 1, expanded, i + 2, pattern.Length - i - 1);
			pattern = expanded;
			flags[2] = 2;
			positions[3] = pattern.Length;
			return pattern;
		}
		// Without any E, both markers default to the end of the pattern.
		if (positions[1] < 0)
		{
			positions[1] = pattern.Length;
			flags[1] = 0;
		}
		positions[2] = pattern.Length;
		flags[2] = 0;
		return pattern;
	}

	protected override void ParseExponentFormat(char[] format, int index, int end, CharSink sink)
	{
		showExponentSign = true;
		significantDigits = Interop.GetPrecision();
		Interop.SetDecimalPosition(-1);
		Interop.SetExponentPosition(-1);
		while (index < end)
		{
			char current = format[index];
			if (current != 'E' && current != 'e')
			{
				index = ParseLiteral(format, index, end, sink);
				continue;
			}
			// Only the first E starts an exponent, and later E characters are copied as literal
			// text.
			if (Interop.GetExponentPosition() >= 0)
			{
				sink.GetLiteral().Append(format[index]);
				index++;
				continue;
			}
			// integerDigits comes from the recorded decimal position, or else from all digits
			// collected so far.
			if (Interop.GetDecimalPosition() >= 0)
			{
				integerDigits = Interop.GetDecimalPosition();
				sink.EndSection(false, Interop.GetDecimalPosition() + 1);
			}
			else
			{
				integerDigits = sink.GetDigits().Length;
				sink.EndSection(true, integerDigits);
				sink.EndSection(true, integerDigits);
			}
			Interop.SetExponentPosition(sink.GetDigits().Length);
			sink.GetDigits().Append('E');
			// Once a '0' appears, each later '#' becomes '0', so "E#0#" collects "#00".
			bool zeroSeen = false;
			// Only the first '+' or '-' in the exponent part counts as its sign, and a '-' turns
			// off showExponentSign.
			bool signPending = true;
			index++;
			while (index < end)
			{
				char symbol = format[index];
				switch (symbol)
				{
				case '#':
					sink.AddDigitSlot();
					sink.GetDigits().Append(zeroSeen ? '0' : '#');
					index++;
					break;
				case '?':
					sink.EndSection(false);
					sink.AddDigitSlot();
					sink.GetDigits().Append(zeroSeen ? '0' : '#');
					index++;
					break;
				case '0':
					sink.AddDigitSlot();
					zeroSeen = true;
					sink.GetDigits().Append('0');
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
						index = ParseLiteral(format, index, end, sink);
					}
					break;
				case '-':
					if (signPending)
					{
						signPending = false;
						showExponentSign = false;
						index++;
					}
					else
					{
						index = ParseLiteral(format, index, end, sink);
					}
					break;
				// After '.', each '#' is skipped and other characters go through CopyLiteral.
				case '.':
					sink.GetLiteral().Append(GetDecimalSeparator());
					index++;
					while (index < end)
					{
						if (format[index] == '#')
						{
							index++;
						}
						else
						{
							index = CopyLiteral(format, index, end, sink.GetLiteral());
						}
					}
					break;
				default:
					index = ParseLiteral(format, index, end, sink);
					break;
				}
			}
		}
		sink.EndSection(true, sink.GetDigits().Length);
		// '#' placeholders after E are dropped, so "#00" becomes "00".
		for (int position = sink.GetDigits().Length - 1; position > Interop.GetExponentPosition(); position--)
		{
			if (sink.GetDigits()[position] == '#')
			{
				sink.GetDigits().Remove(position, 1);
			}
		}
		// If nothing follows E, or nothing was collected at all, a single '0' is appended.
		if (Interop.GetExponentPosition() + 1 == sink.GetDigits().Length)
		{
			sink.GetDigits().Append('0');
		}
	}
}
