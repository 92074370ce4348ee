/*
 * Formats cell values through a Tag built from one of two lookup texts chosen by the log flag.
 * When log is false and the locale is 2052, only the last formatted character is appended.
 */
using System;
using System.Text;

internal class TextFormatWriter : FormatterBase
{
	internal TextFormatWriter(FormatContext2 context, string s1, string s2, bool log)
		: base(context, s1, s2)
	{
		format = new Tag(context, log ? SheetValueHelper.GetLookupTextFallback() : SheetValueHelper.GetLookupTextAlt(), false);

		// A context locale id of 0 falls back to the locale id from the settings.
		if (!log)
			if (LocaleHelper.IsLocale((short)2052, context.GetLocaleId() == 0 ? context.GetSettings().GetLocaleId() : context.GetLocaleId()))
			{
				isChineseLocale = true;
				return;
			}

		isChineseLocale = false;
	}

	protected override void WriteValue(CellContext cell, DateTime date, double value, StringBuilder builder)
	{
		CellWriter writer = format.Format(cell, date, value, false);
		char[] chars = writer.GetChars();

		// A null or empty formatter result leaves the builder unchanged.
		if (chars == null || chars.Length < 1)
			return;

		if (isChineseLocale)
		{
			builder.Append(chars[chars.Length - 1]);
			return;
		}

		builder.Append(chars);
	}
}
