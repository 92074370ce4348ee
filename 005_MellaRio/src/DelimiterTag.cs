/*
 * Formats a date through an inner date formatter and appends the result to the builder. In compact
 * form only the last character is appended.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class DelimiterTag : TokenSink
{
	internal DelimiterTag(FormatContext2 context, string token, string pattern, bool ignoreLocale) : base(context, token, pattern)
	{
		this.dateFormatter = new NamedPart(context, ignoreLocale ? DateTokenSource.GetAlternate() : DateTokenSource.GetDefault(), false);
		// Compact form applies only when the locale is not ignored and locale 2052 matches the
		// context's locale id (or the settings default when that id is 0).
		if (!ignoreLocale && LocaleHelper.IsLocale((short)2052, context.GetLocaleId() == 0 ? context.GetSettings().GetDefaultLocaleId() : context.GetLocaleId()))
		{
			this.usesCompactForm = true;
			return;
		}
		this.usesCompactForm = false;
	}

	protected override void WriteToken(FormatOptions options, DateTime date, double value, StringBuilder builder)
	{
		FormatResult result = this.dateFormatter.Format(options, date, value, false);
		char[] array = result.GetChars();
		if (array == null || array.Length < 1)
		{
			return;
		}
		if (this.usesCompactForm)
		{
			builder.Append(array[array.Length - 1]);
			return;
		}
		builder.Append(array);
	}
}
