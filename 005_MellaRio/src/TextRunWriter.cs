/*
 * Writes one date part by formatting it with a `DatePatternFormatter`, whose mode is chosen by
 * `fullForm`. In the short form, when the id taken from `context.afwq()` (or from
 * `context.afwo().ohu()` if that returns 0) shares its low byte with 2052, only the last formatted
 * character is appended. Otherwise the whole result is appended.
 */
using System;
using System.Text;

internal class TextRunWriter : DurationBase
{
    // Methods
    internal TextRunWriter(FormatContext context, string source, string format, bool fullForm) : base(context, source, format)
    {
        this.qxv = new DatePatternFormatter(context, fullForm ? (ModeProvider.tpa()) : (ModeProvider.toz()), false);
        if (!fullForm && ((FormulaCodeTable.SameLowByte(((short)2052), ((context.afwq() == 0) ? (context.afwo().ohu()) : context.afwq())))))
        {
            this.qxw = true;
        }
        else
        {
            this.qxw = false;
        }
    }


    /// <summary>
    /// A null or empty character result appends nothing. When `qxw` is set, only the final
    /// character is kept.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(FormatContext2 context, DateTime date, double value, StringBuilder builder)
    {
        FormatResult2 result = this.qxv.__n5feceb66ffc86f38d952786c(context, date, value, false);
        char[] chars = result.afvy();
        if (((chars != null) && (chars.Length >= 1)))
        {
            if (this.qxw)
            {
                builder.Append(chars[(chars.Length - 1)]);
            }
            else
            {
                builder.Append(chars);
            }
        }
    }
}
