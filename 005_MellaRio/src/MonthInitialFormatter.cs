/*
 * Appends a one-letter month initial for a date-time value. It first formats the value through an
 * inner DateTimeFormatter built at construction and appends the first character of that output.
 * Only when that output is null or empty does it fall back to a fixed letter per month number.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Writes the month of a date-time value as a single initial letter.
/// </summary>
internal class MonthInitialFormatter : CellFormatterBase
{
	internal DateTimeFormatter recordEnumerator;

	internal MonthInitialFormatter(FormatContext formatContext, string formatToken, string formatString) : base(formatContext, formatToken, formatString)
	{
		int a = 8;
		this.recordEnumerator = new DateTimeFormatter(formatContext, RecordTableEnumerator.b("", a), false);
	}

	protected override void __n5feceb66ffc86f38d952786c(CellContext context, DateTime value, double serialValue, StringBuilder builder)
	{
		FormattedResult result = this.recordEnumerator.__n5feceb66ffc86f38d952786c(context, value, serialValue, false);
		char[] characters = result.aevr();
		// A null or empty result drops through to the fallback table below.
		if (characters != null && characters.Length > 0)
		{
			builder.Append(characters[0]);
			return;
		}
		// Several months share a letter (June and July both give 'J'); a month outside 1 to 12
		// would append nothing.
		switch (value.Month)
		{
			case 1:
				builder.Append('J');
				break;
			case 2:
				builder.Append('F');
				break;
			case 3:
				builder.Append('M');
				break;
			case 4:
				builder.Append('A');
				break;
			case 5:
				builder.Append('M');
				break;
			case 6:
				builder.Append('J');
				break;
			case 7:
				builder.Append('J');
				break;
			case 8:
				builder.Append('A');
				break;
			case 9:
				builder.Append('S');
				break;
			case 10:
				builder.Append('O');
				break;
			case 11:
				builder.Append('N');
				break;
			case 12:
				builder.Append('D');
				break;
		}
	}
}
