/*
 * Writes a single character for a date's month: the first character of the text the inner field
 * formatter produces for the same date, or, when that text is null or empty, the initial letter of
 * the month's English name.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class MonthNarrowFormatter : FormatterBase
{
	internal MonthNarrowFormatter(FormatContext context, string format, string token)
		: base(context, format, token)
	{
		int stringKey = 9;
		innerFormatter = new FieldFormatter(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), false);
	}

	protected override void __n5feceb66ffc86f38d952786c(FormatContext2 context, System.DateTime date, double value, StringBuilder output)
	{
		CellWriter monthWriter = innerFormatter.__n5feceb66ffc86f38d952786c(context, date, value, false);
		char[] monthName = monthWriter.adgl();
		if (monthName != null && monthName.Length > 0)
		{
			output.Append(monthName[0]);
			return;
		}
		// Fallback when the inner formatter yields nothing; a month outside 1 to 12 appends
		// nothing.
		switch (date.Month)
		{
		case 1:
		case 6:
		case 7:
			output.Append('J');
			return;
		case 2:
			output.Append('F');
			return;
		case 3:
		case 5:
			output.Append('M');
			return;
		case 4:
		case 8:
			output.Append('A');
			return;
		case 9:
			output.Append('S');
			return;
		case 10:
			output.Append('O');
			return;
		case 11:
			output.Append('N');
			return;
		case 12:
			output.Append('D');
			return;
		}
	}
}
