/*
 * Formats a serial date number with a lower-cased copy of the token text and reports it as a day
 * token. Parsing runs the base helper with the shared compiled FormatRegex. Only when the returned
 * position differs from A_1 does it store fkg lower-cased in lowerFormat, which formatting appends
 * to a prefix before calling DateTime.ToString.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class LowerDateFormatter : FormatTokenBase
{
	private static readonly Regex FormatRegex;

	private string lowerFormat;

	public LowerDateFormatter()
	{
	}

	public override int __n5feceb66ffc86f38d952786c(string A_0, int A_1)
	{
		int num = this.__n5feceb66ffc86f38d952786c(LowerDateFormatter.FormatRegex, A_0, A_1);
		if (num != A_1)
		{
			this.lowerFormat = this.fkg.ToLower();
		}
		return num;
	}

	public override string __n5feceb66ffc86f38d952786c(ref double A_0, bool A_1, CultureInfo A_2, FormatContext3 A_3)
	{
		DateTime dateTime;
		// This uses the same clamping as the upper-case date token: out-of-range serials map to
		// MaxValue or MinValue rather than being passed to FromOADate.
		if (A_0 > 2958465.9999999902)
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
		return dateTime.ToString(RecordTableEnumerator.b("", 0) + this.lowerFormat, A_2).Substring(1);
	}

	public override string __n5feceb66ffc86f38d952786c(string A_0, bool A_1)
	{
		return string.Empty;
	}

	internal override TokenKind2 __n5feceb66ffc86f38d952786c()
	{
		return TokenKind2.Day;
	}

	static LowerDateFormatter()
	{
		LowerDateFormatter.FormatRegex = new Regex(RecordTableEnumerator.b("", 11), RegexOptions.Compiled);
	}
}
