/*
 * Formats a date part by running an inner specifier formatter, whose pattern depends on long or
 * short form. It then appends either the whole result or only its last character. Which of the two
 * happens is fixed once, at construction.
 */
using System;
using System.Text;

internal class DateTimeFormatter : FormatterBase
{
    internal DateTimeFormatter(FormatContext context, string pattern, string section, bool isLongForm) : base (context, pattern, section)
    {
        owo = new SpecifierFormatter(context, isLongForm ? FormatPatterns.rlw() : FormatPatterns.rlv(), false);
        if (!isLongForm)
        {
            // The second argument falls back to context.adbk().mia() when context.adbj() returns
            // zero; owp can only become true for the short form.
            if (FormatSupport.auew(2052, context.adbj() == 0 ? context.adbk().mia() : context.adbj()))
            {
                owp = true;
                return;
            }
        }
        owp = false;
    }

    protected override void __n5feceb66ffc86f38d952786c(DateFormatInput input, DateTime date, double value, StringBuilder output)
    {
        FormatPart part = owo.__n5feceb66ffc86f38d952786c(input, date, value, false);
        char[] chars = part.adaw();

        // Null or empty output from the inner formatter appends nothing.
        if (chars == null || chars.Length < 1)
        {
            return;
        }
        if (owp)
        {
            // Keeps only the final character: a three-character result appends just its third
            // character.
            output.Append(chars[chars.Length - 1]);
            return;
        }
        output.Append(chars);
    }
}
