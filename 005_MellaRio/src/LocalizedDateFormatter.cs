/*
 * Formats a date with an inner DateFormatter that uses the first-page pattern or the general
 * pattern. On pages other than the first, under culture 2052, only the last character of the
 * result is appended.
 */
using System;
using System.Text;

partial class LocalizedDateFormatter : AffixedFormat
{
	internal LocalizedDateFormatter(FormatBase unit, string header, string footer, bool isFirstPage)
		: base(unit, header, footer)
	{
		innerFormatter = new DateFormatter(unit, isFirstPage ? DateFormatProvider.GetFirstPagePattern() : DateFormatProvider.GetPattern(), false);
		if (!isFirstPage)
		{
			// A unit LCID of 0 falls back to the settings' default LCID.
			if (CultureHelper.IsCulture(2052, unit.GetLcid() == 0 ? unit.GetSettings().GetDefaultLcid() : unit.GetLcid()))
			{
				isChineseLocale = true;
				return;
			}
		}
		isChineseLocale = false;
	}

	protected override void ComposePageNumber(FormatContext2 upn, DateTime date, double time, StringBuilder sb)
	{
		FormatResult result = innerFormatter.Format(upn, date, time, false);
		char[] array = result.GetChars();
		// A null or empty result appends nothing.
		if (array == null || array.Length < 1)
			return;
		if (isChineseLocale)
			sb.Append(array[array.Length - 1]);
		else
			sb.Append(array);
	}
}
