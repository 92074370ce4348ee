/*
 * Computes spreadsheet date values: the last day of a month shifted by a month offset, a 30/360
 * day count between two date serials using a US or European rule, and the average year length over
 * the calendar years two serials span. The serial-based methods pass each serial and the use1904
 * flag to DateConverter.smethod_14 and work on the returned dates.
 */
using System;

internal class DateBuilder
{
    /// <summary>
    /// 根据指定的月份偏移值，获取这个月份的指定偏移月份的最后一天
    /// </summary>
    public static DateTime EndOfMonth(DateTime date, int months)
    {
        DateTime dateStart;
        // Builds the first day of the next month; December needs its own branch because month 13
        // is invalid. Adding months and stepping back one day then lands on a month end, so
        // 2023-01-15 with months 1 gives 2023-02-28.
        if (date.Month != 12)
        {
            dateStart = new DateTime(date.Year, date.Month + 1, 1);
        }
        else
        {
            dateStart = new DateTime(date.Year + 1, 1, 1);
        }

        return dateStart.AddMonths(months).AddDays(-1.0); 
    }

    /// <summary>
    /// 计算两个日期之间的天数
    /// </summary>
    internal static double DaysBetween360(double startSerial, double endSerial, bool european, bool use1904)
    {
        double days = 0.0;
        // A start serial of exactly 60 is moved to 61, and that skipped day is counted in advance.
        if (startSerial == 60.0)
        {
            ++startSerial;
            ++days;
        }
        DateTime dateTime1 = DateConverter.smethod_14(startSerial, use1904);
        DateTime dateTime2 = DateConverter.smethod_14(endSerial, use1904);
        // Checked before the end date is moved into the start's year, because AddYears turns Feb
        // 29 into Feb 28 in a non-leap year.
        bool endIsLeapDay = false;
        if (dateTime2.Day == 29 && dateTime2.Month == 2 && DateTime.IsLeapYear(dateTime2.Year))
            endIsLeapDay = true;
        int yearSpan = dateTime2.Year - dateTime1.Year;
        dateTime2 = dateTime2.AddYears(dateTime1.Year - dateTime2.Year);
        // When the moved end date falls before the start, one fewer full 360-day year is counted
        // and the cross-year branch adds the rest. Example: from 2020-11-10 to 2022-03-05 this
        // gives 360 + (2*30+5) + ((13-11)*30-10) = 475.
        if (dateTime2 < dateTime1)
        {
            dateTime2 = dateTime2.AddYears(1);
            days = days + (double)(360 * (yearSpan - 1));
            if (endIsLeapDay)
                ++days;
        }
        else
        {
            days = days + (double)(360 * yearSpan);
            if (endIsLeapDay && !DateTime.IsLeapYear(dateTime2.Year))
            {
                ++days;
            }
        }
        if (dateTime2.Year > dateTime1.Year)
        {
            days = days + (double)((dateTime2.Month - 1) * 30);
            days = days + (double)dateTime2.Day;
            if (dateTime2.Day == 31)
            {
                if (!european)
                {
                    if (dateTime1.Day == 30 || dateTime1.Day == 31)
                        --days;
                }
                else
                    --days;
            }
            days = days + (double)((13 - dateTime1.Month) * 30 - dateTime1.Day);
            // Counts the days from a day-31 start to the end of its year as if the start were day
            // 30.
            if (dateTime1.Day == 31)
                ++days;
        }
        else
        {
            days = days + (double)((dateTime2.Month - dateTime1.Month) * 30 + dateTime2.Day - dateTime1.Day);
            switch (dateTime1.Day)
            {
                case 28:
                    // For the US rule, a start on Feb 28 of a non-leap year other than 1900 is
                    // treated as day 30.
                    if (!european && dateTime1.Month == 2 && (dateTime1.Year != 1900 && !DateTime.IsLeapYear(dateTime1.Year)))
                    {
                        days -= 2.0;
                        break;
                    }
                    break;
                case 29:
                    if (!european && dateTime1.Month == 2 && DateTime.IsLeapYear(dateTime1.Year))
                        --days;
                    break;
                case 31:
                    ++days;
                    break;
            }
            if (dateTime2.Day == 31)
            {
                if (!european)
                {
                    if (dateTime1.Day == 30 || dateTime1.Day == 31)
                        --days;
                }
                else
                    --days;
            }
        }
        return days;
    }

    /// <summary>
    /// Average number of days per year over the calendar years spanned by two dates.
    /// </summary>
    internal static double AverageDaysPerYear(double startSerial, double endSerial, bool use1904)
    {
        DateTime startDate = DateConverter.smethod_14(startSerial, use1904);
        DateTime endDate = DateConverter.smethod_14(endSerial, use1904);
        int startYear = startDate.Year;
        int endYear = endDate.Year;
        // Spans whole calendar years from Jan 1 of the start year to Jan 1 after the end year, so
        // 2019 to 2020 gives 731 days over 2 years, or 365.5.
        int yearCount = endYear - startYear + 1;
        startDate = new DateTime(startYear, 1, 1);
        endDate = new DateTime(endYear + 1, 1, 1);
        return (double)(int)(endDate - startDate).TotalDays / yearCount;
    }
}
