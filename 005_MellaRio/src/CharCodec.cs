/// <summary>
/// Rounds nonzero values with NumberRounder.ᜀ at PrecisionProvider.ᜆ(), records the first
/// zero-digit character's index in positions[1] with length 1, and, after parsing every pattern
/// segment, passes buffer.ᜀ either true with buffer.ᜃ()'s length or false with ᜂ()+1.
/// </summary>
internal class CharCodec : NumberPatternFormatter
{
	internal CharCodec(ColorValueParser parser, string format) : base(parser, format)
	{
	}

	protected override double ScaleValue(double value)
	{
		// Zero bypasses rounding and returns 0.0 directly.
		if (value != 0.0)
		{
			return NumberRounder.ᜀ(value, PrecisionProvider.ᜆ());
		}
		return 0.0;
	}

	protected override char[] Substitute(char[] pattern, int[] positions, int[] lengths)
	{
		for (int i = 0; i < pattern.Length; i++)
		{
			if (pattern[i] == ZeroDigit())
			{
				positions[1] = i;
				lengths[1] = 1;
				// Only the first zero digit is recorded; without a match, positions and lengths
				// stay untouched.
				break;
			}
		}
		return pattern;
	}

	protected override void WritePattern(char[] pattern, int start, int end, NumberBuffer buffer)
	{
		PrecisionProvider.ᜃ(-1);
		while (start < end)
		{
			start = ParseSegment(pattern, start, end, buffer);
		}
		// A negative ᜂ() after the loop falls back to the buffer's whole length.
		if (PrecisionProvider.ᜂ() < 0)
		{
			buffer.ᜀ(true, buffer.ᜃ().Length);
			return;
		}
		buffer.ᜀ(false, PrecisionProvider.ᜂ() + 1);
	}
}
