/// <summary>
/// Formats numbers in scientific notation. WriteRange parses the format's exponent part into the
/// sink and records whether the exponent is always signed. ApplyMap then finds the decimal
/// separator and exponent in the formatted text, recording their positions and kinds and inserting
/// a '+' when the exponent must be signed. RoundToSignificant rounds values on a mantissa scale so
/// precision follows significant digits rather than magnitude.
/// </summary>
internal class ScientificNumberFormat : NumberFormatSection
{
	internal ScientificNumberFormat(SheetContext context, string format)
		: base(context, format)
	{
	}

	protected override double RoundToSignificant(double value)
	{
		// Zero has no defined logarithm, so it is returned before Log10 is taken.
		if (value == 0.0)
		{
			return 0.0;
		}
		bool negative = value < 0.0;
		if (negative)
		{
			value = 0.0 - value;
		}
		// Example: 12345 gives exponent 4 and scale 10000, so the mantissa becomes 1.2345 before
		// rounding.
		int exponent = (int)System.Math.Floor(System.Math.Log10(value));
		double scale = System.Math.Pow(10.0, exponent);
		value /= scale;
		// The small nudge pushes mantissas that sit just below a rounding midpoint, through binary
		// representation error, onto the upper side.
		value += 5E-15;
		value = FloatingMath.Round(value, significantDigits);
		value *= scale;
		if (!negative)
		{
			return value;
		}
		return 0.0 - value;
	}

	protected override char[] ApplyMap(char[] chars, int[] positions, int[] kinds)
	{
		// Minus one means no decimal separator has been seen yet; a later separator before the
		// exponent overwrites an earlier one.
		positions[1] = -1;
		int index = 0;
		for (; index < chars.Length; index++)
		{
			if (chars[index] == DecimalSeparator())
			{
				positions[1] = index;
				kinds[1] = 1;
			}
			else if (chars[index] == 'e' || chars[index] == 'E')
			{
				break;
			}
		}
		if (index >= chars.Length)
		{
			if (positions[1] < 0)
			{
				// With no separator, the integer part runs to the end of the text and kinds[1] is
				// zero.
				positions[1] = chars.Length;
				kinds[1] = 0;
			}
			positions[2] = chars.Length;
			kinds[2] = 0;
			return chars;
		}
		if (positions[1] < 0)
		{
			positions[1] = index;
			kinds[1] = 0;
		}
		positions[2] = index;
		// An 'E' in the last position has no digits after it, so kinds[2] is left unchanged.
		if (index + 1 >= chars.Length)
		{
			return chars;
		}
		if (chars[index + 1] == '-' || chars[index + 1] == '+')
		{
			kinds[2] = 2;
			return chars;
		}
		if (!signedExponent)
		{
			kinds[2] = 1;
			return chars;
		}
		// Example: "1.5E3" becomes "1.5E+3" with positions[2] at 3 and positions[3] at 6.
		char[] result = new char[chars.Length + 1];
		System.Array.Copy(chars, 0, result, 0, index + 1);
		result[index + 1] = '+';
		System.Array.Copy(chars, index + 1, result, index + 2, chars.Length - index - 1);
		chars = result;
		kinds[2] = 2;
		positions[3] = chars.Length;
		return chars;
	}

	protected override void WriteRange(char[] chars, int index, int end, BitSink sink)
	{
		bool zeroSeen = false;
		bool signPending = false;
		// These reset on each call because the exponent part below decides them again.
		signedExponent = true;
		significantDigits = CodecState.SignificantDigits();
		CodecState.SetDecimalPosition(-1);
		CodecState.SetExponentPosition(-1);
		while (index < end)
		{
			char ch = chars[index];
			if (ch != 'E' && ch != 'e')
			{
				index = ParseToken(chars, index, end, sink);
				continue;
			}
			if (CodecState.ExponentPosition() >= 0)
			{
				sink.Literals().Append(chars[index]);
				index++;
				continue;
			}
			// With a recorded decimal position, the mark goes just after it; otherwise two marks
			// are placed at the current pattern end.
			if (CodecState.DecimalPosition() >= 0)
			{
				markPosition = CodecState.DecimalPosition();
				sink.Mark(false, CodecState.DecimalPosition() + 1);
			}
			else
			{
				markPosition = sink.Pattern().Length;
				sink.Mark(true, markPosition);
				sink.Mark(true, markPosition);
			}
			CodecState.SetExponentPosition(sink.Pattern().Length);
			sink.Pattern().Append('E');
			zeroSeen = false;
			signPending = true;
			index++;
			while (index < end)
			{
				char token = chars[index];
				switch (token)
				{
				case '#':
					sink.FlushLiterals();
					// After a '0', later '#' placeholders also become '0', so "#0#" is stored as
					// "#00".
					sink.Pattern().Append(zeroSeen ? '0' : '#');
					index++;
					break;
				case '+':
					// Only the first '+' or '-' in the exponent part is taken as its sign; '-'
					// means positive exponents get no '+'.
					if (signPending)
					{
						signPending = false;
						index++;
					}
					else
					{
						index = ParseToken(chars, index, end, sink);
					}
					break;
				case '-':
					if (signPending)
					{
						signPending = false;
						signedExponent = false;
						index++;
					}
					else
					{
						index = ParseToken(chars, index, end, sink);
					}
					break;
				case '0':
					sink.FlushLiterals();
					zeroSeen = true;
					sink.Pattern().Append('0');
					index++;
					break;
				case '.':
					sink.Literals().Append(DecimalSeparator());
					index++;
					while (index < end)
					{
						if (chars[index] == '#')
						{
							index++;
						}
						else
						{
							index = ParseLiteral(chars, index, end, sink.Literals());
						}
					}
					break;
				case '?':
					sink.SetOptional(false);
					sink.FlushLiterals();
					sink.Pattern().Append(zeroSeen ? '0' : '#');
					index++;
					break;
				default:
					index = ParseToken(chars, index, end, sink);
					break;
				}
			}
		}
		sink.Mark(true, sink.Pattern().Length);
		// Removing the remaining '#' leaves only '0' digits after 'E', so "E#00" becomes "E00".
		for (int i = sink.Pattern().Length - 1; i > CodecState.ExponentPosition(); i--)
		{
			if (sink.Pattern()[i] == '#')
			{
				sink.Pattern().Remove(i, 1);
			}
		}
		// An exponent with no digits, such as "E##", gets a single '0' so at least one digit is
		// written.
		if (CodecState.ExponentPosition() + 1 == sink.Pattern().Length)
		{
			sink.Pattern().Append('0');
		}
	}
}
