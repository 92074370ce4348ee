/*
 * Renders a serial day value as a whole count of elapsed hours, matched through the shared
 * compiled FormatRegex and reported as an hour-total token.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class HoursFormatter : FormatTokenBase
{
	private static readonly Regex FormatRegex;

	public HoursFormatter()
	{
	}

	public override int __n5feceb66ffc86f38d952786c(string A_0, int A_1)
	{
		return this.__n5feceb66ffc86f38d952786c(HoursFormatter.FormatRegex, A_0, A_1);
	}

	public override string __n5feceb66ffc86f38d952786c(ref double A_0, bool A_1, CultureInfo A_2, FormatContext3 A_3)
	{
		// Days become hours truncated toward zero: 1.6 gives 38.4, which floors to 38, while -0.6
		// gives -14.4, which ceils to -14.
		double num = A_0 * 24.0;
		if (A_0 > 0.0)
		{
			num = Math.Floor(num);
		}
		else
		{
			num = Math.Ceiling(num);
		}
		int hours = (int)num;
		return hours.ToString();
	}

	public override string __n5feceb66ffc86f38d952786c(string A_0, bool A_1)
	{
		return string.Empty;
	}

	internal override TokenKind2 __n5feceb66ffc86f38d952786c()
	{
		return TokenKind2.HourTotal;
	}

	static HoursFormatter()
	{
		HoursFormatter.FormatRegex = new Regex(RecordTableEnumerator.b("", 19), RegexOptions.Compiled);
	}
}
