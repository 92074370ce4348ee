using System;

internal class DelimiterMatcher : DelimiterScannerBase
{
	public DelimiterMatcher(FormulaContext context)
	{
		kuk = context;
	}

	public override ParseResult __n6b86b273ff34fce19d6b804e(ref String text)
	{
		Char current;
		// Empty text gives AtEnd and leaves the context unchanged; any other text gives Matched,
		// and text is never shortened.
		if (text.Length == 0)
			return ParseResult.AtEnd;
		current = text[0];
		// Only the first character picks what goes into ahwc: 13 and 10 both give ahvy, 38 gives
		// ahwb, anything else ahvx.
		if (current == 13)
		{
			kuk.ahwc = kuk.ahvy;
			return ParseResult.Matched;
		}
		else if (current == 10)
		{
			kuk.ahwc = kuk.ahvy;
			return ParseResult.Matched;
		}
		else if (current == 38)
		{
			kuk.ahwc = kuk.ahwb;
			return ParseResult.Matched;
		}
		kuk.ahwc = kuk.ahvx;
		return ParseResult.Matched;
	}
}
