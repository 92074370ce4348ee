/*
 * Writes a weekday name by formatting the date through a LocaleDateFormat built from one of two
 * DateFormatter patterns. When the non-alternate pattern is used and
 * CultureFactory.smethod_2(2052, …) accepts the container's locale code, or the context locale
 * when that code is zero, only the name's last character is written.
 */
using System;
using System.Text;

internal class DayNameToken : AffixNode
{
	private LocaleDateFormat dayFormat;

	private bool lastCharOnly;

	internal DayNameToken(Container container, string prefix, string suffix, bool useAlternate)
		: base(container, prefix, suffix)
	{
		dayFormat = new LocaleDateFormat(container, useAlternate ? DateFormatter.smethod_15() : DateFormatter.smethod_14(), false);
		if (useAlternate || !CultureFactory.smethod_2(2052, (container.method_6() != 0) ? container.method_6() : container.method_2().method_10()))
		{
			lastCharOnly = false;
		}
		else
		{
			lastCharOnly = true;
		}
	}

	protected override void AppendDayName(FormatArgs args, DateTime date, double value, StringBuilder builder)
	{
		char[] dayName = dayFormat.Format(args, date, value, false).method_7();
		// Nothing is written when the formatted name is null or empty.
		if (dayName != null && dayName.Length >= 1)
		{
			if (lastCharOnly)
			{
				builder.Append(dayName[dayName.Length - 1]);
			}
			else
			{
				builder.Append(dayName);
			}
		}
	}
}
