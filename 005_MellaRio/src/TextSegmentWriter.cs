/*
 * Formats a value through a DateCellFormatter built with the percent or currency format text and
 * appends the result to output. A null or empty result appends nothing.
 */
using System;
using System.Text;

internal class TextSegmentWriter : FormatSection
{
    internal TextSegmentWriter(ExportOptions options, string formatText, string sectionText, bool isPercent) : base(options, formatText, sectionText)
    {
        formatter = new DateCellFormatter(options, isPercent ? SpreadsheetValueHelpers.GetPercentFormatText() : SpreadsheetValueHelpers.GetCurrencyFormatText(), false);
        if (!isPercent)
        {
            // For currency sections, the options' language id is checked against 2052, falling
            // back to the settings' id when the options' id is 0. A match appends only the last
            // formatted character.
            if (CultureChecker.IsCulture((short)2052, options.GetLanguageId() == 0 ? options.GetSettings().GetLanguageId() : options.GetLanguageId()))
            {
                appendLastCharOnly = true;
                return;
            }
        }
        appendLastCharOnly = false;
    }

    protected override void AppendTo(EvalContext context, DateTime date, double value, StringBuilder output)
    {
        FormatResult result = formatter.Format(context, date, value, false);
        char[] chars = result.GetChars();
        if (chars == null || chars.Length < 1)
        {
            return;
        }
        if (appendLastCharOnly)
        {
            output.Append(chars[chars.Length - 1]);
        }
        else
        {
            output.Append(chars);
        }
    }
}
