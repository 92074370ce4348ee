/*
 * Writes one of the two designator strings given at construction: the PM text when the date's hour
 * is 12 or later, otherwise the AM text, ignoring the numeric value.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class AmPmFormatter : FormatterBase
{
	internal AmPmFormatter(FormatContext context, string format, string token, string amText, string pmText)
		: base(context, format, token)
	{
		amDesignator = amText;
		pmDesignator = pmText;
	}

	protected override void __n5feceb66ffc86f38d952786c(FormatContext2 context, System.DateTime date, double value, StringBuilder output)
	{
		if (date.Hour >= 12)
		{
			output.Append(pmDesignator);
			return;
		}
		output.Append(amDesignator);
	}
}
