/*
 * Turns a serial date number into text using the token text held in fkg. Parsing passes the shared
 * compiled FormatRegex to the base helper. The setup override upper-cases fkg after the base setup
 * runs. Formatting converts the number to a DateTime and hands fkg, behind a prefix, to
 * DateTime.ToString with the given culture.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class DateValueFormatter : FormatTokenBase
{
	private const string TwoDigitFormat = "00";

	private const int LongFormatLength = 4;

	private const int ShortFormatLength = 3;

	private const int MinimumFormatLength = 3;

	private const string SecondTwoDigitFormat = "00";

	private static readonly Regex FormatRegex;

	public DateValueFormatter()
	{
	}

	public override int __n5feceb66ffc86f38d952786c(string A_0, int A_1)
	{
		return this.__n5feceb66ffc86f38d952786c(DateValueFormatter.FormatRegex, A_0, A_1);
	}

	public override string __n5feceb66ffc86f38d952786c(ref double A_0, bool A_1, CultureInfo A_2, FormatContext3 A_3)
	{
		DateTime dateTime;
		// Serials outside the range that DateTime.FromOADate accepts are clamped to MaxValue or
		// MinValue instead of reaching it and throwing, so 3000000.0 formats as MaxValue.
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
		return dateTime.ToString(RecordTableEnumerator.b("", 3) + this.fkg, A_2).Substring(1);
	}

	public override string __n5feceb66ffc86f38d952786c(string A_0, bool A_1)
	{
		return string.Empty;
	}

	internal override TokenKind2 __n5feceb66ffc86f38d952786c()
	{
		return TokenKind2.Month;
	}

	protected override void __n4e07408562bedb8b60ce05c1()
	{
		base.__n4e07408562bedb8b60ce05c1();
		this.fkg = this.fkg.ToUpper();
	}

	static DateValueFormatter()
	{
		DateValueFormatter.FormatRegex = new Regex(RecordTableEnumerator.b("", 2), RegexOptions.Compiled);
	}
}
