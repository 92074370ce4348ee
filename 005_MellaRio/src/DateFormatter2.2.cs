/*
 * Formats a numeric date serial as text using a stored format. The parse method matches input
 * against a shared compiled pattern through the base matcher and, when the returned position
 * moves, keeps a lowercased copy of fjr; until then, formatting uses only the fixed prefix string.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class DateFormatter2 : FormatterBase
{
	private static readonly Regex datePattern = new Regex(RecordTableEnumerator.b("", 0), RegexOptions.Compiled);

	private string lowerFormat;

	public DateFormatter2()
	{
	}

	public override int __n5feceb66ffc86f38d952786c(string A_0, int A_1)
	{
		int num = __n5feceb66ffc86f38d952786c(datePattern, A_0, A_1);
		if (num != A_1)
		{
			lowerFormat = fjr.ToLower();
		}
		return num;
	}

	public override string __n5feceb66ffc86f38d952786c(ref double A_0, bool A_1, CultureInfo A_2, FormatContext2 A_3)
	{
		DateTime dateTime;
		// FromOADate throws outside its accepted range, so larger serials clamp to
		// DateTime.MaxValue and smaller ones to DateTime.MinValue.
		if (A_0 > 2.95846599999999E+06)
		{
			dateTime = DateTime.MaxValue;
		}
		else if (A_0 < -657435.0)
		{
			dateTime = DateTime.MinValue;
		}
		else
		{
			dateTime = DateTime.FromOADate(A_0);
		}
		string format = RecordTableEnumerator.b("", 11) + lowerFormat;
		return dateTime.ToString(format, A_2).Substring(1);
	}

	public override string __n5feceb66ffc86f38d952786c(string A_0, bool A_1)
	{
		return string.Empty;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override FormatCategory __n5feceb66ffc86f38d952786c()
	{
		return FormatCategory.Date;
	}
}
