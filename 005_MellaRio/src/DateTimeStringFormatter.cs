/*
 * Formats a date part by asking a DateFormatter, built from the standard or generic format names,
 * for a digit buffer, then appending either its whole text or only its last character.
 */
using System;
using System.Text;

internal class DateTimeStringFormatter : DateFormatterBase
{
    internal DateTimeStringFormatter(FormatContext table, String name, string petName, bool standard)
        : base(table, name, petName)
    {
        date_formatter = new DateFormatter(table, standard ? DateFormatNames.GetStandard() : DateFormatNames.GetStandard_Generic(), false);

        // Outside standard mode, a locale id of 0 falls back to the default context's id before
        // comparing with 2052; a match makes FormatDate keep just the final character.
        if (!standard && CultureHelper.IsCulture((short)2052, table.GetLocaleId() == 0 ? table.GetDefaultContext().GetLocaleId() : table.GetLocaleId()))
        {
            betweenHour = true;
        }
        else
        {
            betweenHour = false;
        }
    }

    protected override void FormatDate(FormatState formatTime, DateTime dateTime, Double pre, StringBuilder sb)
    {
        DigitBuffer classifies = date_formatter.MatchClassification(formatTime, dateTime, pre, false);

        char[] chs = classifies.GetText();

        if (chs == null)
            return;

        if (chs.Length >= 1)
        {
            if (betweenHour)
            {
                sb.Append(chs[chs.Length - 1]);
                return;
            }

            sb.Append(chs);
        }
    }
}
