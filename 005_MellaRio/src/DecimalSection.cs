/*
 * Formats a pattern section as a whole number, rounding the value and writing each pattern segment
 * into the buffer.
 */
using System;

internal class DecimalSection : NumberPatternFormatter
{
	internal DecimalSection(ColorValueParser colorParser, string pattern)
		: base(colorParser, pattern)
	{
	}

	protected override double RoundValue(double value)
	{
		// Halves round to even, so 2.5 gives 2.
		return Math.Round(value);
	}

	protected override char[] Substitute(char[] digits, int[] sourceIndexes, int[] targetIndexes)
	{
		return digits;
	}

	protected override void WritePattern(char[] pattern, int start, int end, NumberBuffer buffer)
	{
		while (start < end)
		{
			// ParseSegment returns the index where the next segment starts.
			start = ParseSegment(pattern, start, end, buffer);
		}
		buffer.Complete(false, 0);
	}
}
