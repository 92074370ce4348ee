/// <summary>
/// Rounds each value to a whole number, passes characters through unchanged, and walks the
/// character range with ᜁ into the buffer.
/// </summary>
internal class RoundedNumberFormatter : sprK
{
	internal RoundedNumberFormatter(FormatContext context, string format) : base(context, format)
	{
	}

	protected override double RoundValue(double value)
	{
		// Halves round to even: 2.5 gives 2.
		return System.Math.Round(value);
	}

	protected override char[] TransformChars(char[] chars, int[] positions, int[] lengths)
	{
		return chars;
	}

	protected override void ProcessChars(char[] chars, int start, int end, DigitBuffer buffer)
	{
		NumberContext.ᜃ(-1);
		while (start < end)
		{
			start = ᜁ(chars, start, end, buffer);
		}
		buffer.ᜀ(false, 0);
	}
}
