/*
 * Writes the first character of the month's short name, formatted through a LocaleDateFormat with
 * the pattern MMM.
 */
using System;
using System.Text;

internal class MonthInitialToken : AffixNode
{
	private LocaleDateFormat monthFormat;

	internal MonthInitialToken(Container container, string prefix, string suffix)
		: base(container, prefix, suffix)
	{
		monthFormat = new LocaleDateFormat(container, "MMM", false);
	}

	protected override void AppendMonthInitial(FormatArgs args, DateTime date, double value, StringBuilder builder)
	{
		char[] monthName = monthFormat.Format(args, date, value, false).method_7();
		if (monthName != null && monthName.Length != 0)
		{
			builder.Append(monthName[0]);
			return;
		}
		// When the formatted name is null or empty, an English initial is picked by month number
		// instead, so January, June and July all give J.
		switch (date.Month)
		{
		case 1:
		case 6:
		case 7:
			builder.Append('J');
			break;
		case 2:
			builder.Append('F');
			break;
		case 3:
		case 5:
			builder.Append('M');
			break;
		case 4:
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
