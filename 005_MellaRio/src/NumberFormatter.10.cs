/*
 * Formats numbers with exponent patterns. BuildPattern walks the pattern and copies the exponent
 * part into the builder, noting whether a '-' sign was given. ParseExponent then records where the
 * separator and the 'E' sit, and may insert a '+' after the 'E'. RoundValue rounds a value's
 * mantissa using Precision. BuildPattern sets both Precision and UseDefaultPattern, so it must run
 * before the other two.
 */
using System;

internal class NumberFormatter : NumberFormatBase
{
	/// <summary>
	/// Taken from FormatState.aazn() in BuildPattern and used by RoundValue on the mantissa.
	/// </summary>
	private int Precision;
	/// <summary>
	/// True unless a '-' sign follows the 'E'; while true, ParseExponent inserts a '+' after an
	/// unsigned 'E'.
	/// </summary>
	private bool UseDefaultPattern;

	internal NumberFormatter(FormatContext context, string format) : base(context, format)
	{
	}

	protected override double RoundValue(double value)
	{
		// Zero returns early because Log10(0) is negative infinity.
		if (value == 0d)
			return 0d;
		bool negative = false;
		if (value < 0d)
		{
			negative = true;
			value = -value;
		}
		// Dividing by the power of ten leaves a mantissa in [1, 10). For example, 1234.5 gives
		// exponent 3, scale 1000 and mantissa 1.2345, which is nudged by 5e-15, passed to
		// NumberRounder.yht with Precision, and multiplied back by 1000.
		int exponent = (int)Math.Floor(Math.Log10(value));
		double scale = Math.Pow(10d, exponent);
		value /= scale;
		value += 5e-15;
		value = NumberRounder.yht(value, Precision);
		value *= scale;
		return negative ? -value : value;
	}

	protected override char[] ParseExponent(char[] pattern, int[] positions, int[] flags)
	{
		// positions[1] ends at the character returned by adim() with flags[1] 1, or else at the
		// first 'E'/'e' or the pattern end with flags[1] 0. Only a separator before the first 'E'
		// counts, because the loop returns at that 'E'.
		positions[1] = -1;
		for (int i = 0; i < pattern.Length; i++)
		{
			if (pattern[i] == adim())
			{
				positions[1] = i;
				flags[1] = 1;
			}
			else if (pattern[i] == 'e' || pattern[i] == 'E')
			{
				if (positions[1] < 0)
				{
					positions[1] = i;
					flags[1] = 0;
				}
				positions[2] = i;
				// An 'E' at the very end returns without setting flags[2]. flags[2] is 2 when a
				// sign already follows, and 1 when there is no sign and UseDefaultPattern is
				// false. Otherwise a '+' is inserted, e.g. "0.0E00" becomes "0.0E+00", and
				// positions[3] becomes the new length.
				if (i + 1 >= pattern.Length)
					return pattern;
				if (pattern[i + 1] == '-' || pattern[i + 1] == '+')
				{
					flags[2] = 2;
					return pattern;
				}
				if (!UseDefaultPattern)
				{
					flags[2] = 1;
					return pattern;
				}
				char[] result = new char[pattern.Length + 1];
				Array.Copy(pattern, 0, result, 0, i + 1);
				result[i + 1] = '+';
				Array.Copy(pattern, i + 1, result, i + 2, pattern.Length - i - 1);
				pattern = result;
				flags[2] = 2;
				positions[3] = pattern.Length;
				return pattern;
			}
		}
		if (positions[1] < 0)
		{
			positions[1] = pattern.Length;
			flags[1] = 0;
		}
		positions[2] = pattern.Length;
		flags[2] = 0;
		return pattern;
	}

	protected override void BuildPattern(char[] pattern, int index, int end, NumberBuilder builder)
	{
		bool zeroDigits = false;
		bool signAllowed = false;
		// Reset on every call; only a '-' sign in the exponent part clears it.
		UseDefaultPattern = true;
		Precision = FormatState.aazn();
		FormatState.aazl(-1);
		FormatState.aazq(-1);
		while (index < end)
		{
			char current = pattern[index];
			if (current == 'E' || current == 'e')
			{
				// While FormatState.aazr() is non-negative, an 'E' is copied into axwm() as a
				// literal instead of starting an exponent.
				if (FormatState.aazr() >= 0)
				{
					builder.axwm().Append(pattern[index]);
					index++;
					continue;
				}
				if (FormatState.aazo() >= 0)
				{
					alyt = FormatState.aazo();
					builder.axwl(false, FormatState.aazo() + 1);
				}
				else
				{
					alyt = builder.axwn().Length;
					builder.axwl(true, alyt);
					builder.axwl(true, alyt);
				}
				FormatState.aazq(builder.axwn().Length);
				builder.axwn().Append('E');
				zeroDigits = false;
				signAllowed = true;
				index++;
				// This loop consumes the rest of the pattern, so only one 'E' starts an exponent.
				while (index < end)
				{
					char symbol = pattern[index];
					switch (symbol)
					{
						case '#':
							builder.axwk();
							// After any '0', later '#' and '?' are written as '0', e.g. exponent
							// digits "#0#" become "#00".
							builder.axwn().Append(zeroDigits ? '0' : '#');
							index++;
							break;
						case '+':
							// Only the first sign after 'E' is absorbed; a second '+' or '-' goes
							// to adim like any other character.
							if (signAllowed)
							{
								signAllowed = false;
								index++;
							}
							else
								index = adim(pattern, index, end, builder);
							break;
						case '-':
							if (signAllowed)
							{
								signAllowed = false;
								UseDefaultPattern = false;
								index++;
							}
							else
								index = adim(pattern, index, end, builder);
							break;
						case '.':
							builder.axwm().Append(adim());
							index++;
							while (index < end)
							{
								// After the separator, '#' characters are dropped and everything
								// else goes to evy, up to the end of the pattern.
								if (pattern[index] == '#')
									index++;
								else
									index = evy(pattern, index, end, builder.axwm());
							}
							break;
						case '0':
							builder.axwk();
							zeroDigits = true;
							builder.axwn().Append('0');
							index++;
							break;
						case '?':
							builder.axwl(false);
							builder.axwk();
							builder.axwn().Append(zeroDigits ? '0' : '#');
							index++;
							break;
						default:
							index = adim(pattern, index, end, builder);
							break;
					}
				}
			}
			else
				index = adim(pattern, index, end, builder);
		}
		builder.axwl(true, builder.axwn().Length);
		// Every '#' after index FormatState.aazr() is removed, scanning from the end. For example,
		// with aazr() 3 and six characters, indices 5 and 4 are checked; if both are '#', the
		// length drops to 4 = 3 + 1, so a '0' is appended.
		for (int i = builder.axwn().Length - 1; i > FormatState.aazr(); i--)
		{
			if (builder.axwn()[i] == '#')
				builder.axwn().Remove(i, 1);
		}
		if (FormatState.aazr() + 1 == builder.axwn().Length)
			builder.axwn().Append('0');
	}
}
