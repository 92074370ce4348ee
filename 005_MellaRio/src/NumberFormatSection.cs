/*
 * Turns a number format string into a list of tokens by trying a fixed set of prototype tokens, in
 * order, at each position. The first prototype whose method reports a position past the current
 * one is cloned, and the clone is appended before scanning resumes from that position. Section
 * tokens are guarded so that none starts or ends the list or directly follows another Section. The
 * result is wrapped in a ParsedFormat with this section as its parent.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using TokenType = MellaRio.Core.FormatParser.FormatTokens.TokenType;

internal class NumberFormatSection : XlsObject
{
	private List<FormatToken> tokens = new List<FormatToken>();

	public NumberFormatSection(ErrorContext context, object parent)
		: base(context, parent)
	{
		// Order matters: an earlier prototype wins when several could match at the same position.
		// The index 17 used by ParseFormat refers to this order.
		tokens.Add(new DateToken());
		tokens.Add(new TimeToken());
		tokens.Add(new YearToken());
		tokens.Add(new MonthToken());
		tokens.Add(new DayToken());
		tokens.Add(new DateFormatToken());
		tokens.Add(new MinuteToken());
		tokens.Add(new SecondToken());
		tokens.Add(new TimeFormatToken());
		tokens.Add(new OADateFormatter());
		tokens.Add(new ZeroDigitToken());
		tokens.Add(new HashDigitToken());
		tokens.Add(new TextToken());
		tokens.Add(new LiteralToken());
		tokens.Add(new ColorToken());
		tokens.Add(new ConditionToken());
		tokens.Add(new FractionToken());
		tokens.Add(new ExponentToken());
		tokens.Add(new PercentToken());
		tokens.Add(new ThousandsToken());
		tokens.Add(new StringToken());
		tokens.Add(new PercentFormatter());
		tokens.Add(new NumberFormatter());
		tokens.Add(new ScaledNumberFormatter());
		tokens.Add(new SpacerToken());
		tokens.Add(new FillToken());
		tokens.Add(new EscapeToken());
		tokens.Add(new CurrencyToken());
		tokens.Add(new SeparatorToken());
	}

	public ParsedFormat ParseFormat(string format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
		}
		int length = format.Length;
		if (length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
		}
		List<FormatToken> list = new List<FormatToken>();
		int position = 0;
		while (position < length)
		{
			int count = tokens.Count;
			for (int index = 0; index < count; index++)
			{
				FormatToken token = tokens[index];
				int newPosition = token.__n5feceb66ffc86f38d952786c(format, position);
				// A prototype that does not move past the current position is passed over for the
				// next one.
				if (newPosition <= position)
				{
					continue;
				}
				token = (FormatToken)token.Clone();
				// Before a Section token that would come first or follow another Section, the
				// uncloned prototype at index 17 is inserted.
				if (token.__n5feceb66ffc86f38d952786c() == TokenType.Section && (list.Count == 0 || list[list.Count - 1].__n5feceb66ffc86f38d952786c() == TokenType.Section))
				{
					list.Add(tokens[17]);
				}
				position = newPosition;
				list.Add(token);
				break;
			}
		}
		// The same guard applies at the end, so the list never ends with a Section token.
		if (list.Count > 0 && list[list.Count - 1].__n5feceb66ffc86f38d952786c() == TokenType.Section)
		{
			list.Add(tokens[17]);
		}
		return new ParsedFormat((ErrorContext)ReservedHandle, this, list);
	}

	internal void Reset()
	{
		// After Reset the prototype list is null, so ParseFormat must not be called on this
		// instance again.
		if (tokens != null)
		{
			tokens.Clear();
		}
		tokens = null;
	}
}
