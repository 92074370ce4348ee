/*
 * Formats a date through an inner LiteralItem built from the long or short date pattern. For short
 * patterns where LocaleChecker.atyn(2052, ...) holds, only the last rendered character is written.
 */
using System;
internal class DateTimeFormatter : FormatToken
{
    internal DateTimeFormatter(FormatContext context, String pattern, String text, bool isLongFormat)
        : base(context, pattern, text)
    {

        osf = new LiteralItem(context, isLongFormat ? DateFormats.rhm() : DateFormats.rhl(), false);
        if (!isLongFormat)
        {
            // The locale id comes from context.acwj(), falling back to context.acwk().mdt() when
            // that is zero.
            osg = LocaleChecker.atyn(2052, context.acwj() == 0 ? context.acwk().mdt() : context.acwj());
        }
        else
        {
            osg = false;
        }
    }

    protected override void __n5feceb66ffc86f38d952786c(FormatArgs args, DateTime date, double value, System.Text.StringBuilder builder)
    {
        CellValueSink rule = base.osf.__n5feceb66ffc86f38d952786c(args, date, value, false);
        char[] chars = rule.acvw();
        // A null or empty result appends nothing.
        if (chars == null || chars.Length < 1)
            return;

        if (osg)
        {
            // Example: rendered "abc" appends only 'c'.
            builder.Append(chars[chars.Length - 1]);
        }
        else
        {
            builder.Append(chars);
        }
    }
}
