/*
 * Converts between spreadsheet day serials and DateTime in both the 1900 and 1904 date systems,
 * and tests whether a string is one of a fixed set of error values. Serial-to-date conversion
 * shifts the serial and hands it to DateTime.FromOADate; the reverse subtracts one of several
 * reference dates held in AngleScale.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DateConverter2
{
    private static HashSet<string> errorValues;

    public static DateTime ToDateTimeFromOADate(double oaDate, bool bIs1904)
    {
        // Above this, DateTime.FromOADate would throw, so the largest DateTime is returned
        // instead.
        if (oaDate > 2.95846599E+06)
        {
            return DateTime.MaxValue;
        }

        if (bIs1904)
        {
            // Moves a 1904-system serial onto the 1900 count: serial 0 becomes 1462, which
            // FromOADate reads as 1904-01-01.
            oaDate += 1462.0;
        }

        if (oaDate < 60.0)
        {
            // Serials below 60 are one day short against the FromOADate count, so they are moved
            // up a day.
            oaDate += 1.0;
        }

        return DateTime.FromOADate(oaDate);
    }

    public static double ToOADateTimeFromDateTime(DateTime dateTime, bool b_1904)
    {
        TimeSpan timeSpan;
        if (b_1904)
        {
            timeSpan = dateTime - AngleScale.ᝃ;
            double totalDays = timeSpan.TotalDays;
            if (totalDays < 0.0)
            {
                // -1 marks a date before the reference date; callers must treat it as invalid.
                return -1.0;
            }
            return totalDays;
        }

        timeSpan = DateTime.MaxValue - dateTime;
        if (timeSpan.TotalDays < 0.0)
        {
            return -1.0;
        }

        timeSpan = dateTime - AngleScale.ᝂ;
        // Dates after the AngleScale.ᝂ boundary are measured from a different reference than
        // earlier dates.
        if (timeSpan.TotalDays > 0.0)
        {
            timeSpan = dateTime - AngleScale.ᝄ;
        }
        else
        {
            timeSpan = dateTime - AngleScale.ᝅ;
        }

        if (timeSpan.TotalDays < 0.0)
        {
            return -1.0;
        }

        double days = timeSpan.TotalDays;
        // 1900-03-01 gets one extra day added to its result.
        if (dateTime.Year == 1900 && dateTime.Month == 3 && dateTime.Day == 1)
        {
            days++;
        }
        return days;
    }

    internal static bool IsErrorValue(string value)
    {
        if (value == null || value.Length == 0)
        {
            return false;
        }

        if (value[0] != '#')
        {
            return false;
        }

        // The set is built once, on first use, and then reused by every later call.
        if (errorValues == null)
        {
            int key = 1;
            HashSet<string> values = new HashSet<string>();
            values.Add(RecordTableEnumerator.b("", key));
            values.Add(RecordTableEnumerator.b("", key));
            values.Add(RecordTableEnumerator.b("", key));
            values.Add(RecordTableEnumerator.b("", key));
            values.Add(RecordTableEnumerator.b("", key));
            values.Add(RecordTableEnumerator.b("", key));
            values.Add(RecordTableEnumerator.b("", key));
            errorValues = values;
        }

        // The match is exact and case-sensitive, using the default string comparer.
        return errorValues.Contains(value);
    }
}
