/*
 * Turns a number into text by running it through a TextNumberConverter built on one of two
 * NumberFormatTable tables. The converted characters are appended whole, except when the primary
 * table is in use and the culture code passes the 0x0804 check, in which case only the last
 * character is appended. The culture code is context.aday(), or context.adaz().mhp() when aday()
 * is zero.
 */
using System;
using System.Text;

internal class ChineseNumberFormatter : NumberFormatterBase
{
    internal ChineseNumberFormatter(FormatContext context, string formatText, string sectionText, bool useAlternateTable) : base(context, formatText, sectionText)
    {
        numberConverter = new TextNumberConverter(context, useAlternateTable ? NumberFormatTable.rll() : NumberFormatTable.rlk(), false);
        if (!useAlternateTable)
        {
            if (CultureChecker.auel(0x0804, context.aday() == 0 ? context.adaz().mhp() : context.aday()))
            {
                isChineseCulture = true;
                return;
            }
        }
        isChineseCulture = false;
    }

    protected override void __n5feceb66ffc86f38d952786c(FormatContext2 context, DateTime date, double value, StringBuilder builder)
    {
        IValueSink fraction = numberConverter.__n5feceb66ffc86f38d952786c(context, date, value, false);
        char[] frac = fraction.adal();
        // A null or empty result appends nothing, which also keeps frac[frac.Length - 1] below
        // from indexing an empty array.
        if (frac == null)
        {
            return;
        }
        if (frac.Length < 1)
        {
            return;
        }
        if (isChineseCulture)
        {
            builder.Append(frac[frac.Length - 1]);
            return;
        }
        builder.Append(frac);
    }
}
