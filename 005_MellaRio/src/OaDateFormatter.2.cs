/*
 * Formats an OLE Automation date number as a month token. GetString clamps the number to the range
 * DateTime accepts and converts it with FromOADate. It formats the date with a constant prefix
 * plus fio, which OnBeforeGetString upper-cases first, and drops the result's first character.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.FormatParser.FormatTokens;

internal class OaDateFormatter : TextFormatBase
{
	#region Const

	private const string rusMonth = "00";
	private const int rusMonthLen = 4;
	private const int monthLength = 3;
	private const int minLength = 3;

	private const string rusMonthShort = "00";

	#endregion
	#region Static field

	private static readonly Regex ms_regexpString =
		new Regex("", RegexOptions.Compiled);

	#endregion Static field
	#region Constructors

	#endregion
	#region Override methods

	public override int FindTokenString(string formatString, int pos)
	{
		return FindTokenString(ms_regexpString, formatString, pos);
	}

	public override string GetString(ref double aValue, bool isRusCulture, CultureInfo cultureInfo, FormatContext arguments)
	{
		DateTime date;

		// FromOADate throws outside the limits of year 9999 and year 100, so values beyond them
		// map to MaxValue and MinValue instead.
		if (aValue > 2958465.99999999)
			date = DateTime.MaxValue;
		else if (aValue < -657435)
			date = DateTime.MinValue;
		else
			date = DateTime.FromOADate(aValue);

		return date.ToString(rusMonth + fio, cultureInfo).Substring(1);
	}

	public override string GetString(string formData, bool isRusCulture)
	{
		return String.Empty;
	}

	internal override TokenType Token
	{
		get { return TokenType.Month; }
	}

	protected override void OnBeforeGetString()
	{
		base.OnBeforeGetString();
		this.fio = this.fio.ToUpper();
	}

	#endregion
}
