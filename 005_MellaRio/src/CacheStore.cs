/*
 * Parses text into a double while building, in a reusable StringBuilder, a pattern of placeholders
 * that records how the number was written, and stores both in one CachedValue. ParseValue trims
 * spaces, parentheses, a minus sign and tokens the DigitScanner recognizes from both ends. It then
 * reads integer digits in three-digit groups, an optional fraction and an optional exponent, which
 * ApplyExponent handles. The buffer and the CachedValue are instance state reset by each
 * ParseValue call, so GetTextBuffer and the parameterless method at the end reflect only the
 * latest call, and concurrent calls would overwrite each other.
 */
using System;
using System.Text;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal class CacheStore : ParserBase
{
	private CultureInfo culture;
	private FormatOptions2 formatOptions;
	private ValueProvider valueProvider;
	private DigitScanner digitScanner;
	private StringBuilder buffer = new StringBuilder(50);
	private CachedValue cachedValue = new CachedValue();

	internal CacheStore(CultureInfo culture, FormatOptions2 formatOptions, ValueProvider valueProvider)
	{
		this.culture = culture;
		this.formatOptions = formatOptions;
		this.valueProvider = valueProvider;
		// The provider may supply a scanner; when it returns null, a DefaultDigitScanner built
		// from the same culture and options is used instead.
		digitScanner = valueProvider.afuj();
		if (digitScanner == null)
		{
			digitScanner = new DefaultDigitScanner(culture, formatOptions);
		}
	}

	internal CultureInfo Culture
	{
		get
		{
			return culture;
		}
	}

	public object ParseValue(string text)
	{
		// Both pieces of shared state are cleared first, so nothing from an earlier call leaks
		// into this pattern or cached value.
		buffer.Length = 0;
		cachedValue.aope();
		if (text == null || text == "")
		{
			return null;
		}
		char[] chars = text.ToCharArray();
		int pos = 0;
		int end = chars.Length;
		bool negative = false;
		bool parenthesized = false;
		int length;

		while (pos < end)
		{
			char current = chars[pos];
			if (current == ' ')
			{
				buffer.Append(' ');
				pos++;
				continue;
			}
			if (current == '(')
			{
				// At most one sign form is accepted: a second '(' or a '(' after '-' rejects the
				// text, as does any '(' when valueProvider.afuk() returns false.
				if (parenthesized || negative || !valueProvider.afuk())
				{
					return null;
				}
				parenthesized = true;
				buffer.Append('(');
				pos++;
				continue;
			}
			if (current == '-')
			{
				if (parenthesized || negative)
				{
					return null;
				}
				negative = true;
				pos++;
				continue;
			}
			if (cachedValue.aopj() != null)
			{
				break;
			}
			length = digitScanner.__n6b86b273ff34fce19d6b804e(chars, pos, false);
			if (length <= 0)
			{
				break;
			}
			// A leading token must leave at least one character after it, since otherwise no
			// digits could follow.
			if (pos + length >= chars.Length)
			{
				return null;
			}
			cachedValue.aopi(new string(chars, pos, length));
			buffer.Append(chars, pos, length);
			pos += length;
		}

		bool closingSeen = false;
		int percentPos = -1;
		// Works backwards so that end becomes the exclusive end of the digit run; a ')' is
		// accepted only once and only if a '(' opened the text.
		while (end > pos)
		{
			char last = chars[end - 1];
			if (last == ' ')
			{
				end--;
				continue;
			}
			if (last == ')')
			{
				if (!parenthesized || closingSeen)
				{
					return null;
				}
				closingSeen = true;
				end--;
				continue;
			}
			if (percentPos > -1 || cachedValue.aopj() != null)
			{
				break;
			}
			length = digitScanner.__n6b86b273ff34fce19d6b804e(chars, end - 1, true);
			if (length > 0)
			{
				end -= length;
				if (end <= pos)
				{
					return null;
				}
				cachedValue.aopi(new string(chars, end, length));
				continue;
			}
			length = digitScanner.__n5feceb66ffc86f38d952786c(chars, end - 1, true);
			if (length <= 0)
			{
				break;
			}
			// The trailing token's start is kept so the suffix can later be copied into the
			// pattern and the value divided by 100.
			percentPos = end;
			end -= length;
			if (end <= pos)
			{
				return null;
			}
			cachedValue.aopj(new string(chars, end, length));
		}
		if (pos >= end)
		{
			return null;
		}

		// Later checks of buffer.Length == prefixLength mean no digit placeholder has been written
		// yet.
		int prefixLength = buffer.Length;
		bool leadingZero = chars[pos] == '0';
		// Leading zeros become '0' placeholders so the written width survives; for "0012" the loop
		// writes "00", then each of 1 and 2 adds another '0', giving "0000" and value 12.
		if (leadingZero)
		{
			pos++;
			if (pos < end)
			{
				buffer.Append('0');
				while (chars[pos] == '0')
				{
					buffer.Append('0');
					pos++;
					if (pos == end)
					{
						break;
					}
				}
			}
		}

		double value = 0.0;
		bool hasExponent = false;
		if (pos < end)
		{
			int groupPos = -1;
			while (true)
			{
				char current = chars[pos];
				if (current >= '0' && current <= '9')
				{
					value = value * 10.0 + (current - '0');
					if (leadingZero && groupPos < 0)
					{
						buffer.Append('0');
					}
					pos++;
					if (pos >= end)
					{
						break;
					}
					continue;
				}

				length = digitScanner.__n5feceb66ffc86f38d952786c(chars, pos);
				if (length > 0)
				{
					// A group must hold exactly three digits after a one-character separator: in
					// "1,234" the separator is at 1 and the next break comes at 5, a difference of
					// 4.
					if (groupPos > -1)
					{
						if (pos - groupPos != 4)
						{
							return null;
						}
						groupPos = -1;
					}
					pos += length;
					if (buffer.Length > prefixLength)
					{
						buffer.Append('.');
					}
					else if (prefixLength > 0 || end < chars.Length || pos == end || (!leadingZero && value < 0.1))
					{
						buffer.Append(RecordTableEnumerator.b("", 10));
					}
					break;
				}
				// value only holds whole digits here, so below 0.1 with no leading zero means no
				// digit came before this character and the text is rejected.
				if (!leadingZero && value < 0.1)
				{
					return null;
				}

				length = digitScanner.__n6b86b273ff34fce19d6b804e(chars, pos);
				if (length > 0)
				{
					if (groupPos >= 0)
					{
						if (pos - groupPos != 4)
						{
							return null;
						}
						if (leadingZero)
						{
							buffer.Append(RecordTableEnumerator.b("", 10));
						}
					}
					else
					{
						if (!leadingZero && (buffer.Length < 1 || buffer[buffer.Length - 1] != '#'))
						{
							buffer.Append('#');
						}
						buffer.Append(',');
						if (leadingZero)
						{
							buffer.Append(RecordTableEnumerator.b("", 10));
						}
						else
						{
							buffer.Append(RecordTableEnumerator.b("", 10));
						}
					}
					groupPos = pos;
					pos += length;
					if (pos < end)
					{
						continue;
					}
					break;
				}

				if (groupPos > -1)
				{
					if (pos - groupPos != 4)
					{
						return null;
					}
					groupPos = -1;
				}
				if (current != 'E' && current != 'e')
				{
					return null;
				}
				if (buffer.Length == prefixLength)
				{
					buffer.Append(RecordTableEnumerator.b("", 10));
				}
				value = ApplyExponent(chars, pos, end, value);
				if (buffer.Length == 0)
				{
					return null;
				}
				hasExponent = true;
				pos = end;
				break;
			}

			// A group still open at the end must also be complete, so "1,23" fails with a
			// difference of 3.
			if (groupPos > -1 && pos - groupPos != 4)
			{
				return null;
			}
			if (pos < end)
			{
				int fractionStart = pos;
				double fraction = 0.0;
				while (true)
				{
					char current = chars[pos];
					if (current < '0' || current > '9')
					{
						// A fraction run with no digit on either side of the separator is
						// rejected.
						if (!leadingZero && value < 0.1 && fractionStart == pos)
						{
							return null;
						}
						if (current != 'E' && current != 'e')
						{
							return null;
						}
						if (buffer.Length == prefixLength)
						{
							buffer.Append(RecordTableEnumerator.b("", 10));
						}
						// The pad character is '0' when the last fraction digit is '0' and '#'
						// otherwise, repeated once per fraction digit.
						char padChar = chars[pos - 1] == '0' ? '0' : '#';
						buffer.Append(padChar, pos - fractionStart);
						// The fraction digits are read as an integer and scaled down; for "3.25",
						// fraction 25 divided by 10^2 adds 0.25.
						value += fraction / Math.Pow(10.0, pos - fractionStart);
						value = ApplyExponent(chars, pos, end, value);
						if (buffer.Length == 0)
						{
							return null;
						}
						hasExponent = true;
						pos = end;
						break;
					}
					fraction = fraction * 10.0 + (current - '0');
					pos++;
					if (pos >= end)
					{
						break;
					}
				}
				if (!hasExponent)
				{
					value += fraction / Math.Pow(10.0, pos - fractionStart);
					if (buffer.Length > 0 || chars[pos - 1] == '0')
					{
						if (buffer.Length == prefixLength)
						{
							buffer.Append(RecordTableEnumerator.b("", 10));
						}
						char padChar = chars[pos - 1] == '0' ? '0' : '#';
						buffer.Append(padChar, pos - fractionStart);
					}
				}
			}
			else if (!leadingZero && !hasExponent && value < 0.1)
			{
				return null;
			}
		}

		if (end < chars.Length)
		{
			if (buffer.Length == prefixLength)
			{
				buffer.Append('0');
			}
			// Characters between the digits and the end of the text are copied into the pattern
			// verbatim.
			pos = end;
			end = chars.Length;
			if (percentPos > -1)
			{
				value /= 100.0;
				if (hasExponent)
				{
					end = percentPos - cachedValue.aopf().Length;
				}
			}
			while (pos < end)
			{
				buffer.Append(chars[pos]);
				pos++;
			}
			if (end < chars.Length && percentPos < chars.Length)
			{
				buffer.Append(chars, percentPos, chars.Length - percentPos);
			}
		}

		if (buffer.Length > 0)
		{
			if (buffer.Length == prefixLength)
			{
				buffer.Append('0');
			}
			cachedValue.aopf(buffer.ToString());
			// For parenthesized input the stored pattern is rebuilt from the buffer after two
			// replacements and an appended part.
			if (parenthesized)
			{
				buffer.Replace(RecordTableEnumerator.b("", 10), "");
				buffer.Replace(RecordTableEnumerator.b("", 10), "");
				buffer.Append(RecordTableEnumerator.b("", 10));
				buffer.Append(cachedValue.aopi());
				cachedValue.aopf(buffer.ToString());
			}
		}
		// A leading minus and enclosing parentheses both make the result negative.
		if (negative || parenthesized)
		{
			value = -value;
		}
		cachedValue.aopf(StepKind.Number, (object)value);
		return value;
	}

	/// <summary>
	/// Returns the same instance every time, which the next ParseValue call resets and refills.
	/// </summary>
	internal CachedValue GetTextBuffer()
	{
		return cachedValue;
	}

	/// <summary>
	/// Any failure here clears buffer, and callers treat an empty buffer as rejection; value is
	/// then returned unscaled.
	/// </summary>
	private double ApplyExponent(char[] chars, int pos, int end, double value)
	{
		buffer.Append(RecordTableEnumerator.b("", 15));
		pos++;
		if (pos == end)
		{
			buffer.Length = 0;
			return value;
		}
		bool isZero = value == 0.0;
		bool negative = false;
		char sign = chars[pos];
		if (sign == '+' || sign == '-')
		{
			negative = chars[pos] == '-';
			pos++;
			if (pos == end)
			{
				buffer.Length = 0;
				return value;
			}
		}
		bool padZero = chars[pos] == '0';
		int exponent = 0;
		int limit = -1;
		int magnitude = 0;
		while (pos < end)
		{
			if (chars[pos] < '0' || chars[pos] > '9')
			{
				buffer.Length = 0;
				return value;
			}
			if (padZero)
			{
				buffer.Append('0');
			}
			exponent = exponent * 10 + (chars[pos] - '0');
			// The limit is computed once from the magnitude so the result stays within double
			// range: for value 12 the magnitude is 1, so a positive exponent may reach 306 and
			// "12E307" is rejected.
			if (limit < 0)
			{
				if (isZero)
				{
					limit = negative ? 307 : 309;
				}
				else
				{
					magnitude = (int)Math.Floor(Math.Log10(value));
					limit = negative ? 309 + magnitude : 307 - magnitude;
				}
			}
			if (exponent > limit)
			{
				buffer.Length = 0;
				return value;
			}
			pos++;
		}
		if (!padZero)
		{
			buffer.Append(RecordTableEnumerator.b("", 15));
		}
		if (isZero)
		{
			return value;
		}
		// Large exponents are applied in two Pow steps, removing the magnitude first, so neither
		// power of ten on its own leaves the double range.
		if (!negative)
		{
			if (exponent > 307)
			{
				return value / Math.Pow(10.0, magnitude) * Math.Pow(10.0, magnitude + exponent);
			}
		}
		else if (exponent > 309)
		{
			return value / Math.Pow(10.0, magnitude) * Math.Pow(10.0, magnitude - exponent);
		}
		return value * Math.Pow(10.0, negative ? -exponent : exponent);
	}

	public string __n5feceb66ffc86f38d952786c()
	{
		return cachedValue.aopi();
	}
}
