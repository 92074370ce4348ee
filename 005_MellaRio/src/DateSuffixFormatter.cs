/*
 * Appends the text of a date part produced by a PatternFormatter to the output. When the alternate
 * encoding source is not used and the locale matches language 2052 in LocaleMatcher.IsLanguage,
 * only the final character of that text is appended.
 */
using System;
using System.Text;

internal class DateSuffixFormatter : FormatElement
{
	private PatternFormatter formatter;

	private bool lastCharOnly;

	internal DateSuffixFormatter(FormatContext context, string formatCode, string token, bool useAlternate)
		: base(context, formatCode, token)
	{
		formatter = new PatternFormatter(context, useAlternate ? EncodingSource.GetAlternate() : EncodingSource.GetDefault(), false);
		// A context locale id of zero falls back to the default locale's id before the language
		// test.
		if (!useAlternate && LocaleMatcher.IsLanguage(2052, (context.GetLocaleId() == 0) ? context.GetDefaultLocale().GetId() : context.GetLocaleId()))
		{
			lastCharOnly = true;
		}
		else
		{
			lastCharOnly = false;
		}
	}

	protected override void FormatValue(DateInfo date, DateTime value, double serial, StringBuilder output)
	{
		FormatResult result = formatter.Format(date, value, serial, false);
		char[] chars = result.GetChars();
		// A null or empty result appends nothing, which also keeps the last-character index below
		// from becoming -1.
		if (chars == null || chars.Length < 1)
		{
			return;
		}
		if (lastCharOnly)
		{
			// Only the final character is kept, so a three-character result appends just its third
			// character.
			output.Append(chars[chars.Length - 1]);
			return;
		}
		output.Append(chars);
	}
}
