/*
 * Formats a cell value by passing it to a DateTimeFormatter built from either the alternate or the
 * default format catalog. At construction a flag is set only when alternate formats are off and
 * CodePageChecker matches 2052 against the context's locale id, or against the default culture's
 * id when the context reports 0. FormatValue then appends either the whole formatted text or, with
 * the flag set, just its last character.
 */
using System;
using System.Linq;
using System.Text;

internal class NumericCellFormatter : CellFormatterBase
{
    internal NumericCellFormatter(FormatContext context, string formatString, string sectionString, bool useAlternateFormats)
        : base(context, formatString, sectionString)
    {
        this.m_NumberFormat = new DateTimeFormatter(context, useAlternateFormats ? FormatCatalog.GetAlternateFormats() : FormatCatalog.GetDefaultFormats(), false);
        if (!useAlternateFormats && CodePageChecker.Matches((short)2052, context.GetLocaleId() == 0 ? context.GetDefaultCulture().GetLocaleId() : context.GetLocaleId()))
        {
            this.m_NeedZeroPlaceholder = true;
        }
        else
        {
            this.m_NeedZeroPlaceholder = false;
        }
    }

    protected override void FormatValue(CellContext cell, DateTime date, double value, StringBuilder builder)
    {
        var sect = this.m_NumberFormat.Format(cell, date, value, false);
        var sectionSubstring = sect.ToCharArray();
        // An empty formatted result appends nothing to the builder.
        if (sectionSubstring == null || sectionSubstring.Length < 1)
        {
            return;
        }
        // With the flag set only the final character is kept, so "123" becomes "3".
        if (this.m_NeedZeroPlaceholder)
        {
            builder.Append(sectionSubstring[sectionSubstring.Length - 1]);
        }
        else
        {
            builder.Append(sectionSubstring);
        }
    }
}
