/*
 * Appends one of the two designator strings given at construction, chosen only by the hour of the
 * date-time value.
 */
using System;
using System.Text;

/// <summary>
/// Writes the AM or PM designator of a date-time value.
/// </summary>
internal class AmPmFormatter : CellFormatterBase
{
	internal string amDesignator;

	internal string pmDesignator;

	internal AmPmFormatter(FormatContext formatContext, string formatToken, string formatString, string amText, string pmText) : base(formatContext, formatToken, formatString)
	{
		this.amDesignator = amText;
		this.pmDesignator = pmText;
	}

	protected override void __n5feceb66ffc86f38d952786c(CellContext context, DateTime value, double serialValue, StringBuilder builder)
	{
		// Hours 0 through 11 take the AM text, so midnight (hour 0) is AM and noon (hour 12) is
		// PM.
		if (value.Hour < 12)
		{
			builder.Append(this.amDesignator);
			return;
		}
		builder.Append(this.pmDesignator);
	}
}
