/// <summary>
/// Number-format section that rounds nonzero values with RoundingHelper.yhv using
/// PatternState.aazp(). It records the first adiq() character in slot 1 of the position and length
/// arrays.
/// </summary>
internal class SubFormatParser : NumberFormatBase
{
	internal SubFormatParser(FormatContext2 context, string pattern)
		: base(context, pattern)
	{
	}

	protected override double __n5feceb66ffc86f38d952786c(double value)
	{
		if (value == 0d)
		{
			return 0d;
		}

		return RoundingHelper.yhv(value, PatternState.aazp());
	}

	protected override char[] __n5feceb66ffc86f38d952786c(char[] pattern, int[] positions, int[] lengths)
	{
		for (int index = 0; index < pattern.Length; index++)
		{
			if (pattern[index] == adiq())
			{
				positions[1] = index;
				lengths[1] = 1;
				return pattern;
			}
		}

		return pattern;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] pattern, int start, int end, PatternBuffer buffer)
	{
		PatternState.aazn(-1);
		while (start < end)
		{
			start = adiq(pattern, start, end, buffer);
		}

		// aazq() was reset to -1 before the scan, so a negative value here means the scan never
		// set it. Then axwq gets true and the full axws() length.
		if (PatternState.aazq() < 0)
		{
			buffer.axwq(true, buffer.axws().Length);
			return;
		}

		buffer.axwq(false, PatternState.aazq() + 1);
	}
}
