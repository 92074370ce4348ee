/*
 * Spreadsheet-style date calculations: weekday and date-part extraction, year fractions with
 * 30/360 day counts, week numbers, workday arithmetic with holidays, and building dates from year,
 * month and day parts. The methods are static and share no state; serials and DateTime values are
 * converted back and forth through DateConverter3.atxt with a flag passed alongside. Failures come
 * back as ErrorValue objects in the object result instead of exceptions, and numbers come back as
 * boxed doubles. YearFraction picks between the two 30/360 counts and IsLeapYear by basis,
 * AddWorkdaysWithHolidays hands the leftover after whole weeks to AddWorkdays or SubtractWorkdays,
 * and CountNetWorkdays uses IsShortPeriod to choose between a direct count and a week-split count.
 * BuildResultGrid runs ConvertArgument once per cell.
 */
using System;

internal partial class DateFunctions
{
    internal static object WeekdayNumber(int returnType, DateTime date)
    {
        int day = (int)date.DayOfWeek;
        // Return type 2 numbers Monday 1 through Sunday 7, type 3 numbers Monday 0 through Sunday
        // 6, and any other value, 1 included, numbers Sunday 1 through Saturday 7; a Wednesday,
        // weekday 3, gives 3, 2 and 4 respectively.
        switch (returnType)
        {
            case 2:
                if (day != 0)
                {
                    return (double)day;
                }
                return 7d;
            case 3:
                day--;
                if (day >= 0)
                {
                    return (double)day;
                }
                // Sunday wraps to 6, returned as a double like every other branch here.
                return 6d;
            default:
                return (double)(day + 1);
        }
    }

    internal static object ExtractDatePart(int part, object value, CalculationContext context)
    {
        // The current time is only a placeholder: the part switch below reads date only when
        // parsing succeeded or a nonzero serial was met, otherwise the fixed defaults answer.
        DateTime date = DateTime.Now;
        double serial = 0d;
        bool parsed = false;
        if (value != null)
        {
            if (value is ErrorValue)
            {
                return value;
            }
            if (value is string)
            {
                string text = (string)value;
                // When the context reports ArgumentKind.DateText, date parsing is tried first even
                // for text that looks numeric, and a failure here falls through silently to the
                // checks below.
                if (context.yvk() == ArgumentKind.DateText)
                {
                    try
                    {
                        date = DateTime.Parse(text);
                        parsed = true;
                    }
                    catch
                    {
                    }
                }
                if (!parsed)
                {
                    // Text that IsLocalizedNumber rejects has to parse as a date, or the result is
                    // ErrorValue.Value.
                    if (!SpreadsheetMetrics.IsLocalizedNumber(text))
                    {
                        try
                        {
                            date = DateTime.Parse(text);
                            parsed = true;
                        }
                        catch
                        {
                            return ErrorValue.Value;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Numeric text is treated as a serial: a negative one is
                            // ErrorValue.Num, zero leaves parsed false so the defaults apply, and
                            // anything above 2958465.99 is also ErrorValue.Num.
                            serial = double.Parse(text);
                            if (serial < 0d)
                            {
                                return ErrorValue.Num;
                            }
                            if (serial != 0d)
                            {
                                if (serial > 2958465.99)
                                {
                                    return ErrorValue.Num;
                                }
                                date = DateConverter3.atxt(serial, context.yuc());
                                parsed = true;
                            }
                        }
                        catch
                        {
                            // If double.Parse or the serial conversion throws, the text gets one
                            // last try as a date string before ErrorValue.Value.
                            try
                            {
                                date = DateTime.Parse(text);
                                parsed = true;
                            }
                            catch
                            {
                                return ErrorValue.Value;
                            }
                        }
                    }
                }
            }
            else
            {
                // Non-text values go through ParseCurrencyOrDate; any result that is not an
                // ErrorValue is unboxed as a double and gets the same sign, zero and upper-limit
                // checks as numeric text.
                value = CellValueHelper.ParseCurrencyOrDate(value, context.yuc());
                if (value is ErrorValue)
                {
                    return value;
                }
                serial = (double)value;
                if (serial < 0d)
                {
                    return ErrorValue.Num;
                }
                if (serial != 0d)
                {
                    if (serial > 2958465.99)
                    {
                        return ErrorValue.Num;
                    }
                    date = DateConverter3.atxt(serial, context.yuc());
                    parsed = true;
                }
            }
        }
        if (parsed || serial != 0d)
        {
            // Part codes: 0 day, 1 month, 2 year, 3 second, 4 minute, 5 hour; any other code is
            // ErrorValue.Value.
            switch (part)
            {
                case 0:
                    return (double)date.Day;
                case 1:
                    return (double)date.Month;
                case 2:
                    return (double)date.Year;
                case 3:
                    // Seconds round up once milliseconds pass 500, so 12.501 seconds gives 13
                    // while 12.500 gives 12.
                    return (double)date.Second + (date.Millisecond > 500 ? 1 : 0);
                case 4:
                    return (double)date.Minute;
                case 5:
                    return (double)date.Hour;
                default:
                    return ErrorValue.Value;
            }
        }
        // Null input and a zero serial end here, reading as day 0 of month 1 in 1900 with zero
        // time parts.
        switch (part)
        {
            case 0:
                return 0d;
            case 1:
                return 1d;
            case 2:
                return 1900d;
            case 3:
                return 0d;
            case 4:
                return 0d;
            case 5:
                return 0d;
            default:
                return ErrorValue.Value;
        }
    }

    internal static bool IsLeapYear(int year)
    {
        // Century years are leap only when divisible by 400, so 1900 is not a leap year, 2000 is,
        // and 2024 is by the plain divisible-by-4 rule.
        if (year % 100 == 0)
        {
            return year % 400 == 0;
        }
        return year % 4 == 0;
    }

    /// <summary>
    /// The day count uses the US 30/360 method. A start day past 30, or on the last day of February,
    /// counts as 30. An end day of 31, or an end on the last day of February after a start on the
    /// last day of February, counts as 30 only when the start counts as 30. Each whole month
    /// counts as 30 days.
    /// </summary>
    internal static double Count360DayDaysUS(double startSerial, double endSerial, bool date1904)
    {
        DateTime start = DateConverter3.atxt(startSerial, date1904);
        DateTime end = DateConverter3.atxt(endSerial, date1904);
        int days = 0;
        if (end == start)
        {
            if (end.Month == start.Month)
            {
                if (end.Day <= 30)
                {
                    return endSerial - startSerial;
                }
                return 0d;
            }
            if (start.Day < 30)
            {
                days = 30 - start.Day;
            }
            days += (end.Month - start.Month - 1) * 30;
            days += end.Day > 30 ? 30 : end.Day;
            return days;
        }
        // startFebEnd is true on 28 February in a common year or 29 February in a leap year; it
        // raises the start day to 30 and also allows a February month-end finish to count as 30.
        bool startFebEnd = start.Month == 2 && start.Day == DateTime.DaysInMonth(start.Year, 2);
        int startDay = startFebEnd ? 30 : start.Day;
        if (startDay < 30)
        {
            days = 30 - startDay;
        }
        if (start.Month != 12)
        {
            days += (12 - start.Month) * 30;
        }
        // The total is what remains of the start year, then whole years between, then whole months
        // before the end month, then the end day; within one year the minus-one year cancels the
        // surplus. From 31 January to 31 March of one year: 0 + 330 - 360 + 60 + 30 = 60.
        days += 360 * (end.Year - start.Year - 1);
        days += 30 * (end.Month - 1);
        int endDay = end.Day;
        if ((endDay > 30 && startDay >= 30) || (startFebEnd && end.Month == 2 && endDay == DateTime.DaysInMonth(end.Year, 2)))
        {
            endDay = 30;
        }
        days += endDay;
        return days;
    }

    /// <summary>
    /// This clamps any day of month past 30 to 30 on both ends, unlike Count360DayDaysUS.
    /// </summary>
    internal static double Count360DayDaysEuropean(double startSerial, double endSerial, bool date1904)
    {
        DateTime start = DateConverter3.atxt(startSerial, date1904);
        DateTime end = DateConverter3.atxt(endSerial, date1904);
        int days = 0;
        if (end == start)
        {
            if (end.Month == start.Month)
            {
                if (end.Day <= 30)
                {
                    return endSerial - startSerial;
                }
                return 0d;
            }
            if (start.Day < 30)
            {
                days = 30 - start.Day;
            }
            days += (end.Month - start.Month - 1) * 30;
            days += end.Day > 30 ? 30 : end.Day;
            return days;
        }
        // The start day is not adjusted for February here: from 28 February of a common year to 31
        // March gives 2 + 300 - 360 + 60 + 30 = 32, where Count360DayDaysUS gives 30.
        if (start.Day < 30)
        {
            days = 30 - start.Day;
        }
        if (start.Month != 12)
        {
            days += (12 - start.Month) * 30;
        }
        days += 360 * (end.Year - start.Year - 1);
        days += 30 * (end.Month - 1);
        days += end.Day > 30 ? 30 : end.Day;
        return days;
    }

    /// <summary>
    /// Serials are truncated to whole days, so the time of day is ignored. Basis 0 uses the
    /// US 30/360 count and basis 4 the European one, and any unknown basis returns 0.
    /// </summary>
    internal static object YearFraction(DateTime startDate, DateTime endDate, int basis, bool date1904)
    {
        double start = (int)DateConverter3.atxt(startDate, date1904);
        double end = (int)DateConverter3.atxt(endDate, date1904);
        int daysInYear;
        switch (basis)
        {
            case 0:
                return Count360DayDaysUS(start, end, date1904) / 360d;
            case 1:
                // Basis 1 takes the year length from the end date alone, so a one-year span that
                // ends in a leap year and includes 29 February is 366 days over 366, exactly 1.
                if (IsLeapYear(endDate.Year))
                {
                    daysInYear = 366;
                }
                else
                {
                    daysInYear = 365;
                }
                return (end - start) / daysInYear;
            case 2:
                // Bases 2 and 3 divide the actual day difference by a fixed 360 or 365; an end
                // before the start gives a negative fraction.
                return (end - start) / 360d;
            case 3:
                return (end - start) / 365d;
            case 4:
                return Count360DayDaysEuropean(start, end, date1904) / 360d;
            default:
                return 0d;
        }
    }

    internal static double WeekNumber(DateTime date, int returnType)
    {
        DateTime yearStart = new DateTime(date.Year, 1, 1);
        TimeSpan elapsed = date - yearStart;
        // dayOfYear is 1 on 1 January, and firstDay is that day's weekday with Sunday as 0.
        int dayOfYear = (int)elapsed.TotalDays + 1;
        int firstDay = (int)yearStart.DayOfWeek;
        int weekStart = 0;
        // weekStart is the weekday a week begins on: Sunday for return type 1 and any value not
        // listed, Monday for 2, 11 and 21, and Tuesday through Saturday for 12 through 16.
        switch (returnType)
        {
            case 2:
            case 11:
            case 21:
                weekStart = 1;
                break;
            case 12:
                weekStart = 2;
                break;
            case 13:
                weekStart = 3;
                break;
            case 14:
                weekStart = 4;
                break;
            case 15:
                weekStart = 5;
                break;
            case 16:
                weekStart = 6;
                break;
        }
        int offset;
        // offset is the number of days from 1 January to the first weekStart day after it, so 7
        // when 1 January is itself a weekStart day; for a Monday 1 January with Sunday weeks,
        // offset is 6.
        if (weekStart == firstDay)
        {
            offset = 7;
        }
        else if (weekStart >= firstDay)
        {
            offset = weekStart - firstDay;
        }
        else
        {
            offset = 7 - (firstDay - weekStart);
        }
        dayOfYear -= offset;
        // Days before that boundary drop to zero or below, and integer division truncates toward
        // zero, so they stay in week 1. With offset 6, the sixth day of the year gives week 1 and
        // the seventh gives 1 + 1 = 2.
        int week = dayOfYear / 7 + 1;
        if (dayOfYear % 7 > 0)
        {
            week++;
        }
        return week;
    }

    internal static bool IsShortPeriod(DateTime startDate, DateTime endDate, double startSerial, double endSerial)
    {
        // True means the range lies within one Sunday-to-Saturday week: equal serials, or at most
        // 7 days apart with the start weekday number below the end's. Monday to Friday is true,
        // Friday to the next Monday false.
        if (startSerial == endSerial)
        {
            return true;
        }
        if (endSerial - startSerial > 7d)
        {
            return false;
        }
        int startDay = (int)startDate.DayOfWeek;
        int endDay = (int)endDate.DayOfWeek;
        if (startDay < endDay)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called by AddWorkdaysWithHolidays with a remainder below 5. Thursday plus 2 reaches
    /// Saturday, so 4 calendar days are added and the result is Monday; Saturday and Sunday plus 0
    /// both give Monday.
    /// </summary>
    internal static DateTime AddWorkdays(DateTime date, int days)
    {
        DayOfWeek dayOfWeek = date.DayOfWeek;
        if (dayOfWeek == DayOfWeek.Sunday)
        {
            if (days <= 5)
            {
                date = date.AddDays(1 + days);
            }
            else
            {
                date = date.AddDays(days + 2);
            }
        }
        else if (dayOfWeek == DayOfWeek.Saturday)
        {
            date = date.AddDays(days + 2);
        }
        else
        {
            // untilSaturday is the calendar distance to Saturday, for example 2 from a Thursday.
            int untilSaturday = 6 - (int)date.DayOfWeek;
            // If the step reaches Saturday, both weekend days are skipped as well.
            if (untilSaturday <= days)
            {
                date = date.AddDays(days + 2);
            }
            else
            {
                date = date.AddDays(days);
            }
        }
        return date;
    }

    /// <summary>
    /// This moves back by fewer than 5 workdays. A start on a weekend, or on a Monday with days
    /// left to take off, steps over the previous weekend.
    /// </summary>
    internal static DateTime SubtractWorkdays(DateTime date, int days)
    {
        DayOfWeek dayOfWeek = date.DayOfWeek;
        switch (dayOfWeek)
        {
            // A Sunday start steps back days + 2 and a Saturday start days + 1, so zero days from
            // either weekend day lands on the preceding Friday.
            case DayOfWeek.Sunday:
                date = date.AddDays(-(days + 2));
                break;
            case DayOfWeek.Monday:
                date = date.AddDays(days == 0 ? 0 : -(days + 2));
                break;
            case DayOfWeek.Saturday:
                date = date.AddDays(-(days + 1));
                break;
            default:
                // From Tuesday to Friday, sinceSunday is the weekday number; stepping back that
                // far crosses the weekend, which adds two days: Wednesday minus 3 moves 5 days to
                // Friday, while Wednesday minus 2 gives Monday.
                int sinceSunday = (int)date.DayOfWeek;
                if (sinceSunday <= days)
                {
                    date = date.AddDays(-(days + 2));
                }
                else
                {
                    date = date.AddDays(-days);
                }
                break;
        }
        return date;
    }

    internal static object AddWorkdaysWithHolidays(DateTime startDate, int days, DateTime[] holidays)
    {
        if (days > 0)
        {
            // Each 5 workdays become 7 calendar days and the remainder goes to AddWorkdays: 7
            // workdays from a Wednesday is the next Wednesday plus 2, which is Friday.
            int weeks = days / 5;
            int remainder = days % 5;
            DateTime result = startDate.AddDays(weeks * 7);
            result = AddWorkdays(result, remainder);
            if (holidays == null)
            {
                return result;
            }
            for (int index = 0; index < holidays.Length; index++)
            {
                DayOfWeek holidayDay = holidays[index].DayOfWeek;
                if (holidayDay == DayOfWeek.Sunday || holidayDay == DayOfWeek.Saturday)
                {
                    continue;
                }
                // Only weekday holidays after startDate and up to the current result count, each
                // pushing the result one workday later, Friday to Monday. The result moves as the
                // loop runs, so each holiday is compared with the end as extended by earlier
                // entries, and a repeated date counts again.
                if (!(holidays[index] > startDate) || !(holidays[index] <= result))
                {
                    continue;
                }
                switch (result.DayOfWeek)
                {
                    case DayOfWeek.Sunday:
                        result = result.AddDays(1d);
                        break;
                    case DayOfWeek.Friday:
                        result = result.AddDays(3d);
                        break;
                    case DayOfWeek.Saturday:
                        result = result.AddDays(2d);
                        break;
                    default:
                        result = result.AddDays(1d);
                        break;
                }
            }
            return result;
        }
        // Zero days also take this branch, where SubtractWorkdays leaves a weekday unchanged. For
        // -7 from a Wednesday, one week back and then 2 workdays gives Monday.
        int backWeeks = -days / 5;
        int backRemainder = -days % 5;
        DateTime earlier = startDate.AddDays(-backWeeks * 7);
        earlier = SubtractWorkdays(earlier, backRemainder);
        if (holidays == null)
        {
            return earlier;
        }
        for (int index = 0; index < holidays.Length; index++)
        {
            DayOfWeek holidayDay = holidays[index].DayOfWeek;
            if (holidayDay == DayOfWeek.Sunday || holidayDay == DayOfWeek.Saturday)
            {
                continue;
            }
            // The window here runs from after the current result up to and including startDate, so
            // a holiday on startDate counts; each one steps a Monday back to Friday.
            if (!(holidays[index] > earlier) || !(holidays[index] <= startDate))
            {
                continue;
            }
            switch (earlier.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    earlier = earlier.AddDays(-2d);
                    break;
                case DayOfWeek.Monday:
                    earlier = earlier.AddDays(-3d);
                    break;
                case DayOfWeek.Saturday:
                    earlier = earlier.AddDays(-1d);
                    break;
                default:
                    earlier = earlier.AddDays(-1d);
                    break;
            }
        }
        return earlier;
    }

    internal static object CountNetWorkdays(DateTime startDate, DateTime endDate, DateTime[] holidays, bool date1904)
    {
        // Both ends are truncated to whole-day serials, and days is the inclusive calendar count,
        // 1 for equal dates.
        double start = (int)DateConverter3.atxt(startDate, date1904);
        double end = (int)DateConverter3.atxt(endDate, date1904);
        int days = (int)(end - start + 1d);
        bool reversed = false;
        // An end before the start swaps both the dates and the serials and recomputes the count;
        // the sign is restored on return.
        if (days <= 0)
        {
            days = -days;
            reversed = true;
            DateTime swapDate = startDate;
            startDate = endDate;
            endDate = swapDate;
            double swapSerial = start;
            start = end;
            end = swapSerial;
            days = (int)(end - start + 1d);
        }
        // Short spans are counted directly, dropping a Sunday start, a Saturday end and weekday
        // holidays.
        if (IsShortPeriod(startDate, endDate, start, end))
        {
            if ((int)startDate.DayOfWeek == 0)
            {
                days--;
            }
            if (endDate.DayOfWeek == DayOfWeek.Saturday)
            {
                days--;
            }
            if (holidays != null)
            {
                for (int index = 0; index < holidays.Length; index++)
                {
                    DayOfWeek holidayDay = holidays[index].DayOfWeek;
                    if (holidayDay != DayOfWeek.Sunday && holidayDay != DayOfWeek.Saturday && holidays[index] >= startDate && holidays[index] <= endDate)
                    {
                        days--;
                    }
                }
            }
            if (reversed)
            {
                return -days;
            }
            return days;
        }
        // The long count splits the range into the start week from startDate to Saturday, whole
        // weeks, and the end week from Sunday to endDate. Wednesday to the Tuesday 13 days later:
        // 14 days, minus 4 leaves 10 with 3 workdays, minus 3 leaves 7 with 2 more, and one whole
        // week adds 5, giving 10.
        days -= 7 - (int)startDate.DayOfWeek;
        double workdays = 0d;
        int startDay = (int)startDate.DayOfWeek;
        // A Sunday or Monday start gives the full 5; Tuesday to Saturday gives 6 minus the
        // weekday, so Wednesday gives 3 and Saturday 0.
        switch (startDay)
        {
            case 0:
            case 1:
                workdays += 5d;
                break;
            default:
                workdays += 6 - (int)startDate.DayOfWeek;
                break;
        }
        days -= (int)endDate.DayOfWeek + 1;
        int endDay = (int)endDate.DayOfWeek;
        // In the end week, Sunday adds nothing, Monday to Friday add their weekday number, and
        // Saturday adds the full 5.
        if (endDay != 0)
        {
            if (endDay != 6)
            {
                workdays += (int)endDate.DayOfWeek;
            }
            else
            {
                workdays += 5d;
            }
        }
        // Because the ranges are in different weeks here, what is left of days spans whole
        // Sunday-to-Saturday weeks, each worth 5 workdays.
        workdays += days / 7 * 5;
        if (holidays != null)
        {
            for (int index = 0; index < holidays.Length; index++)
            {
                DayOfWeek holidayDay = holidays[index].DayOfWeek;
                if (holidayDay == DayOfWeek.Sunday || holidayDay == DayOfWeek.Saturday)
                {
                    continue;
                }
                // A holiday on startDate itself is subtracted too, since both ends count.
                if (holidays[index] >= startDate && holidays[index] <= endDate)
                {
                    workdays--;
                }
            }
        }
        if (reversed)
        {
            return -workdays;
        }
        return workdays;
    }

    internal static object BuildResultGrid(object[] args, WorkbookContext context)
    {
        // Cells from three jagged arrays of years, months and days are combined position by
        // position, with the row and column counts taken from years. Each cell holds
        // ConvertArgument's date or its ErrorValue, so one bad cell does not stop the rest.
        object[][] years = (object[][])args[0];
        object[][] months = (object[][])args[1];
        object[][] days = (object[][])args[2];
        object[][] result = new object[years.Length][];
        int columns = years[0].Length;
        for (int row = 0; row < years.Length; row++)
        {
            result[row] = new object[columns];
            for (int column = 0; column < columns; column++)
            {
                object[] cell = new object[] { years[row][column], months[row][column], days[row][column] };
                result[row][column] = ConvertArgument(cell, context);
            }
        }
        return result;
    }

    internal static object ConvertArgument(object[] args, WorkbookContext context)
    {
        int[] parts = new int[3];
        for (int index = 0; index < 3; index++)
        {
            // Each part becomes an int: booleans as 1 or 0, ints unchanged, doubles through
            // NumberConverter.jtu then truncated, DateTime values by the field matching their
            // position, and numeric text parsed and truncated so "3.9" gives 3. Other types and
            // non-numeric text give ErrorValue.Value.
            TypeCode typeCode = Type.GetTypeCode(args[index].GetType());
            if (typeCode == TypeCode.Boolean)
            {
                parts[index] = (bool)args[index] ? 1 : 0;
                continue;
            }
            if (typeCode == TypeCode.Int32)
            {
                parts[index] = (int)args[index];
                continue;
            }
            switch (typeCode)
            {
                case TypeCode.Double:
                    parts[index] = (int)NumberConverter.jtu(args[index]);
                    break;
                case TypeCode.DateTime:
                    switch (index)
                    {
                        case 0:
                            parts[0] = ((DateTime)args[0]).Year;
                            break;
                        case 1:
                            parts[1] = ((DateTime)args[1]).Month;
                            break;
                        case 2:
                            parts[2] = ((DateTime)args[2]).Day;
                            break;
                    }
                    break;
                case TypeCode.String:
                    {
                        string text = (string)args[index];
                        if (!SpreadsheetMetrics.IsLocalizedNumber(text))
                        {
                            return ErrorValue.Value;
                        }
                        parts[index] = (int)double.Parse(text);
                        break;
                    }
                default:
                    return ErrorValue.Value;
            }
        }
        if (parts[0] < 0)
        {
            return ErrorValue.Num;
        }
        int year = parts[0];
        // Years below 1900 are taken as offsets from 1900, so 99 becomes 1999 and 1899 becomes
        // 3799; the negative check above keeps every year here at 1900 or later.
        if (year < 1900)
        {
            year += 1900;
        }
        int month = parts[1];
        int day = parts[2];
        try
        {
            // Adding to DateTime.MinValue lets months and days spill into their neighbours: year
            // 2023, month 14, day 1 gives 1 February 2024, and day 0 gives the last day of the
            // previous month. A result beyond the DateTime range throws and the catch returns
            // ErrorValue.Num.
            DateTime date = DateTime.MinValue.AddYears(year - 1).AddMonths(month - 1).AddDays(day - 1);
            // A date that rolls back before 1900, such as year 1900 with month 0, is
            // ErrorValue.Num.
            if (date.Year >= 1900)
            {
                return DateConverter3.atxt(date, context.aemp().yuc());
            }
            return ErrorValue.Num;
        }
        catch
        {
            return ErrorValue.Num;
        }
    }
}
