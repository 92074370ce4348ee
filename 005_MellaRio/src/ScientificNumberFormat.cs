/*
 * Formats numbers in scientific notation. Parsing the pattern records the exponent digit layout
 * and sets aorh and aorg. Those fields are then read when scanning digit characters for the
 * decimal and exponent positions and when rounding the mantissa, so parsing must come first.
 */
using System;

internal partial class ScientificNumberFormat : NumberFormatBase
{
	internal ScientificNumberFormat(FormatContext context, string format) : base(context, format)
	{
	}

	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		// Zero returns early because Log10(0) is negative infinity.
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
		// Example: 12345 gives exponent 4 and scale 1e4. The mantissa 1.2345 is biased, rounded
		// with aorg via aapa, and then multiplied back by 1e4.
		int exponent = (int)Math.Floor(Math.Log10(value));
		double scale = Math.Pow(10.0, exponent);
		value /= scale;
		// This small bias pushes a mantissa whose binary value lies just below a rounding boundary
		// over it.
		value += 5E-15;
		value = MathHelper2.aapa(value, aorg);
		value *= scale;
		if (negative)
		{
			return -value;
		}
		return value;
	}

	protected override char[] __n5feceb66ffc86f38d952786c(char[] chars, int[] positions, int[] kinds)
	{
		// positions[1] holds the decimal point, or failing that the exponent marker or the end.
		// kinds[1] is 1 only when a real decimal character was found.
		positions[1] = -1;
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] == __n5feceb66ffc86f38d952786c())
			{
				positions[1] = i;
				kinds[1] = 1;
				continue;
			}
			if (chars[i] != 'e' && chars[i] != 'E')
			{
				continue;
			}
			if (positions[1] < 0)
			{
				positions[1] = i;
				kinds[1] = 0;
			}
			positions[2] = i;
			if (i + 1 >= chars.Length)
			{
				return chars;
			}
			if (chars[i + 1] == '-' || chars[i + 1] == '+')
			{
				kinds[2] = 2;
				return chars;
			}
			// If an exponent has no sign, kinds[2] is 2 when a '+' is inserted right after the
			// marker. It is 1 when aorh is false. A marker in the last position returns without
			// setting kinds[2].
			if (!aorh)
			{
				kinds[2] = 1;
				return chars;
			}
			char[] array = new char[chars.Length + 1];
			Array.Copy(chars, 0, array, 0, i + 1);
			array[i + 1] = '+';
			Array.Copy(chars, i + 1, array, i + 2, chars.Length - i - 1);
			chars = array;
			kinds[2] = 2;
			positions[3] = chars.Length;
			return chars;
		}
		if (positions[1] < 0)
		{
			positions[1] = chars.Length;
			kinds[1] = 0;
		}
		positions[2] = chars.Length;
		kinds[2] = 0;
		return chars;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] pattern, int index, int end, PatternBuffer buffer)
	{
		aorh = true;
		aorg = ParseState.admn();
		ParseState.admp(-1);
		ParseState.admo(-1);
		while (index < end)
		{
			char current = pattern[index];
			if (current != 'E' && current != 'e')
			{
				index = afuz(pattern, index, end, buffer);
				continue;
			}
			if (ParseState.admq() >= 0)
			{
				buffer.bati().Append(pattern[index]);
				index++;
				continue;
			}
			if (ParseState.admo() >= 0)
			{
				aorf = ParseState.admo();
				buffer.bath(false, ParseState.admo() + 1);
			}
			else
			{
				aorf = buffer.bath().Length;
				buffer.bath(true, aorf);
				buffer.bath(true, aorf);
			}
			ParseState.admo(buffer.bath().Length);
			buffer.bath().Append('E');
			// After the first '0', later '#' and '?' placeholders are emitted as '0'.
			bool hasZero = false;
			bool signAllowed = true;
			index++;
			while (index < end)
			{
				char symbol = pattern[index];
				if (symbol == '#')
				{
					buffer.batg();
					buffer.bath().Append(hasZero ? '0' : '#');
					index++;
					continue;
				}
				switch (symbol)
				{
				case '+':
					if (!signAllowed)
					{
						index = afuz(pattern, index, end, buffer);
					}
					else
					{
						signAllowed = false;
						index++;
					}
					break;
				case ',':
				case '/':
					index = afuz(pattern, index, end, buffer);
					break;
				// Only the first sign is consumed. A '-' clears aorh, so no '+' is forced into
				// positive exponents.
				case '-':
					if (!signAllowed)
					{
						index = afuz(pattern, index, end, buffer);
					}
					else
					{
						signAllowed = false;
						aorh = false;
						index++;
					}
					break;
				case '.':
					buffer.bati().Append(__n5feceb66ffc86f38d952786c());
					index++;
					while (index < end)
					{
						if (pattern[index] == '#')
						{
							index++;
						}
						else
						{
							index = gev(pattern, index, end, buffer.bati());
						}
					}
					break;
				case '0':
					buffer.batg();
					hasZero = true;
					buffer.bath().Append('0');
					index++;
					break;
				case '?':
					buffer.bath(false);
					buffer.batg();
					buffer.bath().Append(hasZero ? '0' : '#');
					index++;
					break;
				default:
					index = afuz(pattern, index, end, buffer);
					break;
				}
			}
		}
		buffer.bath(true, buffer.bath().Length);
		// Trailing '#' placeholders after the admq position are dropped. If nothing remains after
		// that position, a single '0' digit is appended.
		for (int i = buffer.bath().Length - 1; i > ParseState.admq(); i--)
		{
			if (buffer.bath()[i] == '#')
			{
				buffer.bath().Remove(i, 1);
			}
		}
		if (ParseState.admq() + 1 == buffer.bath().Length)
		{
			buffer.bath().Append('0');
		}
	}
}
