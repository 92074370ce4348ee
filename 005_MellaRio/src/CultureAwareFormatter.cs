/*
 * Formats a date value through an inner DateTimeFormatter that uses either the full or the short
 * form, then appends that result's characters to the output builder. When the short form is used
 * and the locale code matches 2052, only the last character is kept.
 */
using System;
using System.Text;

internal class CultureAwareFormatter : FormatterBase
{
    internal CultureAwareFormatter(ColorParser parser, string pattern, string locale, bool fullForm)
        : base(parser, pattern, locale)
    {
        formatter = new DateTimeFormatter(parser, fullForm ? EncodingProvider.GetFullForm() : EncodingProvider.GetShortForm(), flag: false);
        // A parser code of zero falls back to the palette's default code before it is matched
        // against 2052, and the full form never sets the last-character mode.
        if (!fullForm && LocaleMatcher.Matches(2052, (parser.Code() == 0) ? parser.Palette().DefaultCode() : parser.Code()))
        {
            useLastCharOnly = true;
        }
        else
        {
            useLastCharOnly = false;
        }
    }

    protected override void AppendValue(FormatWriter writer, DateTime date, double value, StringBuilder builder)
    {
        // Null or empty character results append nothing; otherwise, for example, "ABC" appends
        // just 'C' in last-character mode and all three characters otherwise.
        StyleRef style = formatter.Format(writer, date, value, false);
        char[] array = style.GetChars();
        if (array != null)
        {
            if (array.Length >= 1)
            {
                if (useLastCharOnly)
                {
                    builder.Append(array[array.Length - 1]);
                }
                else
                {
                    builder.Append(array);
                }
            }
        }
    }
}
