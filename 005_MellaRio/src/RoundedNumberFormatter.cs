/*
 * Number formatter that rounds each value to a whole number before formatting and returns digit
 * arrays unchanged.
 */
using System;

internal class RoundedNumberFormatter : NumberFormatBase
{
	internal RoundedNumberFormatter(FormatContext context, string format)
		: base(context, format)
	{
	}

	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		// Math.Round rounds halves to the nearest even number by default, so 2.5 becomes 2 and 3.5
		// becomes 4.
		return Math.Round(value);
	}

	protected override char[] __n5feceb66ffc86f38d952786c(char[] digits, int[] groups, int[] positions)
	{
		return digits;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] pattern, int start, int end, PatternBuffer buffer)
	{
		ParseState.admp(-1);
		// Each afuz call must return an index past start, or this loop never ends.
		while (start < end)
		{
			start = afuz(pattern, start, end, buffer);
		}
		buffer.bath(false, 0);
	}
}
