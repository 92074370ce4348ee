/*
 * Shows a day-fraction value as whole hours. Parsing only matches the text against a shared
 * compiled pattern, and formatting ignores the passed culture and context.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class HourFormatter : FormatterBase
{
	private static readonly Regex hourPattern = new Regex(RecordTableEnumerator.b("", 7), RegexOptions.Compiled);

	public HourFormatter()
	{
	}

	public override int __n5feceb66ffc86f38d952786c(string A_0, int A_1)
	{
		return __n5feceb66ffc86f38d952786c(hourPattern, A_0, A_1);
	}

	public override string __n5feceb66ffc86f38d952786c(ref double A_0, bool A_1, CultureInfo A_2, FormatContext2 A_3)
	{
		double num = A_0 * 24.0;
		// Floor for positive values and Ceiling otherwise truncate toward zero: 1.6 days is 38.4
		// hours, shown as 38, and -1.6 gives -38.
		num = ((!(A_0 > 0.0)) ? Math.Ceiling(num) : Math.Floor(num));
		int num2 = (int)num;
		return num2.ToString();
	}

	public override string __n5feceb66ffc86f38d952786c(string A_0, bool A_1)
	{
		return string.Empty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override FormatCategory __n5feceb66ffc86f38d952786c()
	{
		return FormatCategory.Hour;
	}
}
