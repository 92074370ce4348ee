/*
 * Handles number format patterns that contain an exponent marker. ParseFormat walks the pattern
 * into the sink, reading what follows the marker as the exponent part, and sets significantDigits
 * and exponentPlusImplied. PrepareFormat reads exponentPlusImplied to decide whether to insert a
 * '+' after the marker, and records marker positions and kinds. RoundValue scales a value to one
 * leading digit and hands it to zst with significantDigits.
 */
using System;

internal partial class NumberFormatter : NumberFormatBase
{
	internal NumberFormatter(FormatContext2 context, string format)
		: base(context, format)
	{
	}

	protected override double RoundValue(double value)
	{
		// Zero and negatives are handled first because Log10 is negative infinity at 0 and NaN
		// below it.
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
		// For 1234.5, exponent 3 and scale 1000 give zst a mantissa near 1.2345, which is scaled
		// back by 1000 afterwards.
		int exponent = (int)Math.Floor(Math.Log10(value));
		double scale = Math.Pow(10.0, exponent);
		value /= scale;
		value += 5E-15;
		value = MathUtil.zst(value, significantDigits);
		value *= scale;
		if (negative)
		{
			return -value;
		}
		return value;
	}

	protected override char[] PrepareFormat(char[] format, int[] positions, int[] kinds)
	{
		// kinds[1] is 1 when the aetv() character is found; otherwise it is 0, with positions[1]
		// at the first E or at the end.
		positions[1] = -1;
		for (int i = 0; i < format.Length; i++)
		{
			char c = format[i];
			if (c == aetv())
			{
				positions[1] = i;
				kinds[1] = 1;
				continue;
			}
			if (c != 'e' && c != 'E')
			{
				continue;
			}
			if (positions[1] < 0)
			{
				positions[1] = i;
				kinds[1] = 0;
			}
			positions[2] = i;
			// kinds[2] is 2 for a signed exponent, 1 when it is unsigned and no plus is implied,
			// and 0 when there is no E.
			if (i + 1 >= format.Length)
			{
				return format;
			}
			if (format[i + 1] == '-' || format[i + 1] == '+')
			{
				kinds[2] = 2;
				return format;
			}
			if (!exponentPlusImplied)
			{
				kinds[2] = 1;
				return format;
			}
			// "0.0E00" becomes "0.0E+00", and positions[3] gets its new length 7.
			char[] expanded = new char[format.Length + 1];
			Array.Copy(format, 0, expanded, 0, i + 1);
			expanded[i + 1] = '+';
			Array.Copy(format, i + 1, expanded, i + 2, format.Length - i - 1);
			format = expanded;
			kinds[2] = 2;
			positions[3] = format.Length;
			return format;
		}
		if (positions[1] < 0)
		{
			positions[1] = format.Length;
			kinds[1] = 0;
		}
		positions[2] = format.Length;
		kinds[2] = 0;
		return format;
	}

	protected override void ParseFormat(char[] format, int index, int end, OutputSink sink)
	{
		bool zeroSeen = false;
		bool signAllowed = false;
		exponentPlusImplied = true;
		significantDigits = ParseState.aclo();
		ParseState.aclm(-1);
		ParseState.aclr(-1);
		while (index < end)
		{
			char c = format[index];
			if (c != 'E' && c != 'e')
			{
				index = aetv(format, index, end, sink);
				continue;
			}
			if (ParseState.acls() >= 0)
			{
				sink.azit().Append(format[index]);
				index++;
				continue;
			}
			if (ParseState.aclp() >= 0)
			{
				mantissaLength = ParseState.aclp();
				sink.azis(false, ParseState.aclp() + 1);
			}
			else
			{
				mantissaLength = sink.aziu().Length;
				sink.azis(true, mantissaLength);
				sink.azis(true, mantissaLength);
			}
			ParseState.aclr(sink.aziu().Length);
			sink.aziu().Append('E');
			zeroSeen = false;
			signAllowed = true;
			index++;
			// Only the first '+' or '-' after the marker counts as a sign; '-' clears
			// exponentPlusImplied, so PrepareFormat adds no '+'.
			while (index < end)
			{
				char ch = format[index];
				if (ch == '#')
				{
					sink.azir();
					sink.aziu().Append(zeroSeen ? '0' : '#');
					index++;
					continue;
				}
				switch (ch)
				{
				case '+':
					if (signAllowed)
					{
						signAllowed = false;
						index++;
					}
					else
					{
						index = aetv(format, index, end, sink);
					}
					break;
				case '-':
					if (signAllowed)
					{
						signAllowed = false;
						exponentPlusImplied = false;
						index++;
					}
					else
					{
						index = aetv(format, index, end, sink);
					}
					break;
				case ',':
				case '/':
					index = aetv(format, index, end, sink);
					break;
				case '.':
					// After '.', the rest of the pattern goes to azit(), with '#' skipped.
					sink.azit().Append(aetv());
					index++;
					while (index < end)
					{
						if (format[index] == '#')
						{
							index++;
						}
						else
						{
							index = gcx(format, index, end, sink.azit());
						}
					}
					break;
				case '0':
					sink.azir();
					zeroSeen = true;
					sink.aziu().Append('0');
					index++;
					break;
				case '?':
					sink.azis(false);
					sink.azir();
					sink.aziu().Append(zeroSeen ? '0' : '#');
					index++;
					break;
				default:
					index = aetv(format, index, end, sink);
					break;
				}
			}
		}
		sink.azis(true, sink.aziu().Length);
		// Every '#' after index acls() is dropped, and if nothing remains after that index, one
		// '0' is appended.
		for (int i = sink.aziu().Length - 1; i > ParseState.acls(); i--)
		{
			if (sink.aziu()[i] == '#')
			{
				sink.aziu().Remove(i, 1);
			}
		}
		if (ParseState.acls() + 1 == sink.aziu().Length)
		{
			sink.aziu().Append('0');
		}
	}
}
