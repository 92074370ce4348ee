/*
 * Formats a date section through a locale date formatter; when the alternate lookup is off and the
 * locale is language 2052, only the formatted text's last character is appended.
 */
using System;
using System.Text;

internal class TextSegmentWriter : DateFormatterBase
{
	private LocaleDateTimeFormatter dateFormatter;

	private bool lastCharacterOnly;

	internal TextSegmentWriter(FormatContext2 context, string pattern, string section, bool useAlternate) : base(context, pattern, section)
	{
		this.dateFormatter = new LocaleDateTimeFormatter(context, useAlternate ? CellValueHelper.GetLookupText12() : CellValueHelper.GetLookupText14(), false);
		// A locale id of 0 on the context falls back to the workbook's locale.
		if (!useAlternate && CalendarHelper.IsLanguage(2052, (context.GetLocaleId() == 0) ? context.GetWorkbook().GetLocaleId() : context.GetLocaleId()))
		{
			this.lastCharacterOnly = true;
		}
		else
		{
			this.lastCharacterOnly = false;
		}
	}

	protected override void AppendValue(ConvertContext context, DateTime date, double value, StringBuilder builder)
	{
		ConversionResult result = this.dateFormatter.Format(context, date, value, false);
		char[] chars = result.GetChars();
		// Null or empty formatter output appends nothing.
		if (chars == null || chars.Length < 1)
		{
			return;
		}
		if (this.lastCharacterOnly)
		{
			builder.Append(chars[chars.Length - 1]);
			return;
		}
		builder.Append(chars);
	}
}
