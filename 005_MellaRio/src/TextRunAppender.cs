/*
 * Turns a date and a value into characters with a TextLayoutEngine and appends them to a builder.
 * The constructor decides whether only the last character is kept.
 */
using System.Text;

internal partial class TextRunAppender : FormatterBase
{
    internal TextRunAppender(FormatContext2 context, string formatString, string sectionText, bool useAlternateLayout) : base(context, formatString, sectionText)
    {
        this.layoutEngine = new TextLayoutEngine(context, useAlternateLayout ? LayoutOptions.tdl() : LayoutOptions.tdk(), false);
        if (!useAlternateLayout) {
            // Code 2052 is checked against aeup(), or against aeuq().nxp() when aeup() returns 0.
            // Only a match without alternate layout sets appendLastOnly.
            if (CultureMatcher.awam(2052, context.aeup() == 0 ? context.aeuq().nxp() : context.aeup())) {
                this.appendLastOnly = true;
                return;
            }
        }
        
        this.appendLastOnly = false;
    }

    protected override void __n5feceb66ffc86f38d952786c(ConversionContext context, System.DateTime date, double value, StringBuilder builder) 
    {
        ConversionResult result = this.layoutEngine.__n5feceb66ffc86f38d952786c(context, date, value, false);
        char[] chars = result.aeuc();
        if (chars != null && chars.Length >= 1) {
            if (this.appendLastOnly) {
                builder.Append(chars[chars.Length - 1]);
                return;
            }
        }
        
        // A null array reaches this line and appends nothing.
        builder.Append(chars);
    }
}
