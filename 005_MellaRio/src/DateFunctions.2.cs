/*
 * Implements spreadsheet-style date calculations: weekday numbers, parts of a date, 30/360 and
 * actual day counts, year fractions, week numbers, shifts by workdays with holidays, workday
 * counts, and dates built from year, month and day values. Serial numbers and DateTime values are
 * converted through DateConverter.avgo together with a 1904 flag. Where input is bad, an
 * ErrorValue is returned instead of an exception being thrown. YearFraction builds on Days360US,
 * Days360European and IsLeapYear, WorkdayWithHolidays on AddWorkdays and SubtractWorkdays,
 * NetworkDays on IsWithinWeek and CountWeekdayHolidays, and BuildTable calls ConvertRow for each
 * cell. All methods are static and share no state.
 */
using System;

partial class DateFunctions
{
    /// <summary>
    /// Maps the .NET DayOfWeek (Sunday 0 to Saturday 6) onto a numbering chosen by returnType and
    /// boxes it as a double. Any returnType other than 2 or 3 gives Sunday 1 to Saturday 7. A
    /// Wednesday gives 4 by default, 3 for type 2 and 2 for type 3.
    /// </summary>
    internal static object GetWeekdayOffset(int returnType, DateTime date)
    {
        int lWeekday = (int)date.DayOfWeek;
        switch (returnType)
        {
            case 2:
                {
                    //Return value from 1 (Monday) to 7 (Sunday).
                    if (lWeekday != 0)
                    {
                        return (double)lWeekday;
                    }
                    // Sunday is 0 in DayOfWeek, so it is moved to the end of the week as 7.
                    return 7.0;
                }
            case 3:
                {
                    //Return value from 0 (Monday) to 6 (Sunday).
                    lWeekday--;
                    if (lWeekday >= 0)
                    {
                        return (double)lWeekday;
                    }
                    // Only Sunday reaches here, because it becomes -1 after the decrement, and it
                    // is placed last as 6.
                    return 6.0;
                }
            default:
                return (double)(lWeekday + 1);
        }
    }

    /// <summary>
    /// Extracts one component of a date given as text, a number or another value: part 0 is the
    /// day, 1 the month, 2 the year, 3 the second, 4 the minute and 5 the hour, and any other part
    /// gives ErrorValue.Value. An ErrorValue input is passed back unchanged. Number-like input is
    /// range-checked before DateConverter.avgo turns it into a DateTime.
    /// </summary>
    internal static object ParseDateValue(int part, object value, EvaluationContext context)
    {
        // This initial value never reaches the result, because when no conversion succeeds the
        // fixed defaults further down are returned instead.
        DateTime lValue = DateTime.Now;
        double lValueInDouble = 0.0;
        bool lConversion = false;
        if (value != null)
        {
            if (value is ErrorValue)
            {
                return value;
            }
            if (value is string)
            {
                var lDate = (string)value;

                // When context.zsg() equals NumberFormatId.A35, the text is tried as a date first.
                // A failed parse is swallowed so that the numeric path below still gets a chance.
                if (context.zsg() == NumberFormatId.A35)
                {
                    try
                    {
                        lValue = DateTime.Parse(lDate);
                        lConversion = true;
                    }
                    catch
                    {
                    }
                }

                if (lConversion == false)
                {
                    // Text for which NameValidator.bbkg returns true is read as a serial number
                    // first. If double.Parse throws, the text is tried again as a date, and only a
                    // second failure gives ErrorValue.Value.
                    if (NameValidator.bbkg(lDate))
                    {
                        try
                        {
                            lValueInDouble = double.Parse(lDate);
                            if (lValueInDouble < 0.0)
                            {
                                return ErrorValue.Num;
                            }
                            // A serial of exactly zero leaves lConversion false, so the zero
                            // defaults below are returned rather than a converted date.
                            if (lValueInDouble != 0.0)
                            {
                                if (lValueInDouble > 2958465.99999999)
                                {
                                    return ErrorValue.Num;
                                }
                                lValue = DateConverter.avgo(lValueInDouble, context.zqz());
                                lConversion = true;
                            }
                        }
                        catch
                        {
                            try
                            {
                                lValue = DateTime.Parse(lDate);
                                lConversion = true;
                            }
                            catch
                            {
                                return ErrorValue.Value;
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // DateTime.Parse reads the text with the current culture, and any
                            // failure gives ErrorValue.Value.
                            lValue = DateTime.Parse(lDate);
                            lConversion = true;
                        }
                        catch
                        {
                            return ErrorValue.Value;
                        }
                    }
                }
            }
            else
            {
                // Values that are not text go through ValueConverter.amjs. A non-error result is
                // cast straight to double and then checked against the same bounds as numeric
                // text.
                value = ValueConverter.amjs(value, context.zqz());
                if (value is ErrorValue)
                {
                    return value;
                }

                lValueInDouble = (double)value;
                if (lValueInDouble < 0.0)
                {
                    return ErrorValue.Num;
                }

                if (lValueInDouble != 0.0)
                {
                    if (lValueInDouble > 2958465.99999999)
                    {
                        return ErrorValue.Num;
                    }

                    lValue = DateConverter.avgo(lValueInDouble, context.zqz());
                    lConversion = true;
                }
            }
        }

        // Null input and a serial of zero both arrive here. The day and time parts give 0, the
        // month gives 1 and the year gives 1900.
        if (lConversion == false && lValueInDouble == 0.0)
        {
            switch (part)
            {
                case 0:
                    return 0.0;
                case 1:
                    return 1.0;
                case 2:
                    return 1900.0;
                case 3:
                case 4:
                case 5:
                    return 0.0;
                default:
                    return ErrorValue.Value;
            }
        }

        switch (part)
        {
            case 0:
                return (double)lValue.Day;
            case 1:
                return (double)lValue.Month;
            case 2:
                return (double)lValue.Year;
            case 3:
                {
                    // The second is rounded up only when the millisecond is above 500, and nothing
                    // is carried into the minute, so 10:15:59.700 yields 60.
                    double Temp = lValue.Second;
                    if (lValue.Millisecond > 500)
                    {
                        Temp = Temp + 1;
                    }
                    return Temp;
                }
            case 4:
                return (double)lValue.Minute;
            case 5:
                return (double)lValue.Hour;
            default:
                return ErrorValue.Value;
        }
    }

    /// <summary>
    /// Applies the Gregorian rule: a century year is a leap year only when divisible by 400, and
    /// any other year when divisible by 4. For example, 1900 gives false, 2000 gives true and 2024
    /// gives true.
    /// </summary>
    internal static bool IsLeapYear(int year)
    {
        if ((year % 100) == 0)
            return ((year % 400) == 0);

        return ((year % 4) == 0);
    }

    /// <summary>
    /// Counts days between two serials on a basis of 30-day months and 360-day years by summing
    /// pieces: days left in the start month up to day 30, whole months left in the start year, 360
    /// for each year strictly between, 30 for each whole month before the end month, and the end
    /// day capped at 30. For example, 15 Jan 2023 to 10 Mar 2024 gives 15 + 330 + 0 + 60 + 10 =
    /// 415.
    /// </summary>
    internal static double Days360European(double startDate, double endDate, bool use1904)
    {
        var lStartTime = DateConverter.avgo(startDate, use1904);
        var lEndTime = DateConverter.avgo(endDate, use1904);
        int Days = 0;
        // Identical converted dates return the raw serial difference, or zero when the day is the
        // 31st.
        if (lEndTime == lStartTime)
        {
            if (lEndTime.Day > 30)
            {
                return 0;
            }
            return (endDate - startDate);
        }
        if (lStartTime.Day < 30)
        {
            Days = 30 - lStartTime.Day;
        }

        if (lStartTime.Month != 12)
        {
            Days = Days + (12 - lStartTime.Month) * 30;
        }
        // Within one year this term is -360, which cancels the start-year and end-year pieces: 10
        // Mar to 20 May gives 20 + 270 - 360 + 120 + 20 = 70.
        Days = Days + 360 * (lEndTime.Year - lStartTime.Year - 1);
        Days = Days + 30 * (lEndTime.Month - 1);

        if (lEndTime.Day > 30)
        {
            int daysL = 30;
            Days = Days + daysL;
        }
        else
        {
            int daysR = lEndTime.Day;
            Days = Days + daysR;
        }

        return Days;
    }

    /// <summary>
    /// Uses the same piecewise count as Days360European, with two end-of-month rules. A start on
    /// the last day of February counts as day 30. The end day becomes 30 only when it is the 31st
    /// and the start day is 30 or more, or when both dates fall on the last day of February.
    /// </summary>
    internal static double Days360US(double startDate, double endDate, bool use1904)
    {
        var lStartTime = DateConverter.avgo(startDate, use1904);
        var lEndTime = DateConverter.avgo(endDate, use1904);
        int Days = 0;
        if (lEndTime == lStartTime)
        {
            if (lEndTime.Day > 30)
            {
                return 0;
            }
            return (endDate - startDate);
        }
        // DaysInMonth makes this check follow leap years, so 28 Feb 2023 and 29 Feb 2024 both
        // qualify while 28 Feb 2024 does not.
        bool startFebEnd = lStartTime.Month == 2 && lStartTime.Day == DateTime.DaysInMonth(lStartTime.Year, 2);
        int startDay = startFebEnd ? 30 : lStartTime.Day;
        if (startDay < 30)
        {
            Days = 30 - startDay;
        }

        if (lStartTime.Month != 12)
        {
            Days = Days + (12 - lStartTime.Month) * 30;
        }
        Days = Days + 360 * (lEndTime.Year - lStartTime.Year - 1);
        Days = Days + 30 * (lEndTime.Month - 1);

        // An end on the 31st after a start on the 15th keeps 31 here, so it adds one day more than
        // the European count.
        if ((lEndTime.Day > 30 && startDay >= 30) || (startFebEnd && lEndTime.Month == 2 && lEndTime.Day == DateTime.DaysInMonth(lEndTime.Year, 2)))
        {
            int daysL = 30;
            Days = Days + daysL;
        }
        else
        {
            int daysR = lEndTime.Day;
            Days = Days + daysR;
        }

        return Days;
    }

    /// <summary>
    /// Returns the span between two dates in years under the basis code. Basis 0 is US 30/360, 1 is
    /// actual days over 366 or 365, 2 is actual days over 360, 3 is actual days over 365 and 4 is
    /// European 30/360. Any other basis gives 0.0.
    /// </summary>
    internal static object YearFraction(DateTime startDate, DateTime endDate, int basis, bool use1904)
    {
        // Both values are cast to int, which truncates them to whole days, so the time of day does
        // not affect the result.
        double dateDouble1 = (int)DateConverter.avgo(startDate, use1904);
        double dateDouble2 = (int)DateConverter.avgo(endDate, use1904);

        int unit = basis;
        switch (unit)
        {
            case 0:
                return Days360US(dateDouble1, dateDouble2, use1904) / 360;
            case 1:
                // The divisor depends only on the year of the end date, so a 180-day span ending
                // in 2024 gives 180 / 366, about 0.492.
                if (IsLeapYear(endDate.Year))
                {
                    return (dateDouble2 - dateDouble1) / 366;
                }
                else
                {
                    return (dateDouble2 - dateDouble1) / 365;
                }
            case 2:
                // For example, 180 actual days give 0.5.
                return (dateDouble2 - dateDouble1) / 360;
            case 3:
                return (dateDouble2 - dateDouble1) / 365;
            case 4:
                return Days360European(dateDouble1, dateDouble2, use1904) / 360;
            default:
                return 0.0;
        }
    }

    /// <summary>
    /// Numbers the week of the year that contains date. Week 1 runs from 1 January up to the day
    /// before the next occurrence of the week-start day. returnType picks that start day: 2, 11 and
    /// 21 give Monday, 12 to 16 give Tuesday to Saturday, and any other value gives Sunday.
    /// </summary>
    internal static double WeekNumber(DateTime date, int returnType)
    {
        DateTime lStartTime = new DateTime(date.Year, 1, 1);
        TimeSpan ts = date - lStartTime;
        // iDays is the day of the year, with 1 January counted as 1.
        int iDays = (int)ts.TotalDays + 1;
        int lStartDay = (int)lStartTime.DayOfWeek;
        int lDayOfWeek = 0;
        switch (returnType)
        {
            case 2:
                lDayOfWeek = 1;
                break;
            case 11:
                lDayOfWeek = 1;
                break;
            case 12:
                lDayOfWeek = 2;
                break;
            case 13:
                lDayOfWeek = 3;
                break;
            case 14:
                lDayOfWeek = 4;
                break;
            case 15:
                lDayOfWeek = 5;
                break;
            case 16:
                lDayOfWeek = 6;
                break;
            case 21:
                lDayOfWeek = 1;
                break;
        }
        int leftDays = 0;
        // leftDays is the length of week 1: 7 when the year begins on the start day, otherwise the
        // number of days until the start day next occurs. For example, a Wednesday 1 January with
        // Monday weeks gives 5.
        if (lDayOfWeek == lStartDay)
        {
            leftDays = 7;
        }
        else if (lDayOfWeek > lStartDay)
        {
            leftDays = (lDayOfWeek - lStartDay);
        }
        else
        {
            leftDays = 7 - (lStartDay - lDayOfWeek);
        }
        iDays -= leftDays;
        // Integer division truncates toward zero, so days inside week 1, which leave iDays at 0 or
        // less, give week 1. With the 5-day week 1 above, 6 January leaves 1, so the result is 0 +
        // 1, plus 1 for the remainder, which is week 2. In the same way, 13 January leaves 8 and
        // gives week 3.
        int Week = (iDays / 7) + 1;
        if (iDays % 7 > 0)
        {
            Week++;
        }
        return Week;
    }

    /// <summary>
    /// Tells whether two serials fall in the same Sunday-to-Saturday week, assuming the end is not
    /// before the start, as NetworkDays ensures. Equal serials always do, and a gap above 7 never
    /// does. Otherwise the start weekday must come strictly before the end weekday, so Friday to
    /// the following Monday gives false, and so does a gap of exactly 7.
    /// </summary>
    internal static bool IsWithinWeek(DateTime startDate, DateTime endDate, double startSerial, double endSerial)
    {
        if (startSerial == endSerial)
        {
            return true;
        }
        else if (endSerial - startSerial > 7)
        {
            return false;
        }
        else
        {
            int i = (int)startDate.DayOfWeek;
            int l = (int)endDate.DayOfWeek;
            if (i < l)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Moves date forward by a small number of workdays, adding two calendar days when the move
    /// crosses a weekend; WorkdayWithHolidays passes only 0 to 4 here. From a Saturday the result
    /// is days + 2 calendar days ahead. From a Sunday, one extra day is added for up to 5 days.
    /// </summary>
    internal static DateTime AddWorkdays(DateTime date, int days)
    {
        DayOfWeek lWeekday = date.DayOfWeek;
        if (lWeekday == DayOfWeek.Sunday)
        {
            if (days <= 5)
            {
                date = date.AddDays(1 + days);
            }
            else
            {
                date = date.AddDays(days + 2);
            }
            return date;
        }
        if (lWeekday == DayOfWeek.Saturday)
        {
            date = date.AddDays(days + 2);
            return date;
        }
        // i is the number of weekdays left before Saturday. When the added days reach that far,
        // two more days are added to pass over the weekend.
        int i = 6 - (int)date.DayOfWeek;
        // For example, a Thursday (i = 2) plus 2 adds 4 calendar days and lands on Monday, while a
        // Wednesday plus 2 lands on Friday.
        if (i <= days)
        {
            date = date.AddDays(days + 2);
        }
        else
        {
            date = date.AddDays(days);
        }
        return date;
    }

    /// <summary>
    /// Moves date back by a small number of workdays, adding two calendar days when the move
    /// crosses a weekend. From a Sunday it goes back days + 2 and from a Saturday days + 1, so zero
    /// days from a weekend lands on the previous Friday.
    /// </summary>
    internal static DateTime SubtractWorkdays(DateTime date, int days)
    {
        DayOfWeek lWeekday = date.DayOfWeek;
        if (lWeekday == DayOfWeek.Sunday)
        {
            date = date.AddDays(-(days + 2));
            return date;
        }
        if (lWeekday == DayOfWeek.Monday && days > 0)
        {
            date = date.AddDays(-(days + 2));
            return date;
        }
        if (lWeekday == DayOfWeek.Saturday)
        {
            date = date.AddDays(-(days + 1));
            return date;
        }
        // DayOfWeek numbers Monday to Friday as 1 to 5, which is also the count of workdays back
        // to Monday. For example, Tuesday minus 2 crosses the weekend and goes back 4 days to
        // Friday, while Wednesday minus 2 stays in the week and lands on Monday.
        if ((int)date.DayOfWeek <= days)
        {
            date = date.AddDays(-(days + 2));
        }
        else
        {
            date = date.AddDays(-days);
        }
        return date;
    }

    /// <summary>
    /// Finds the date a given number of workdays after startDate when days is positive, or before
    /// it when days is zero or negative, and returns it boxed. Each whole group of five workdays
    /// becomes seven calendar days, and the remainder goes to AddWorkdays or SubtractWorkdays. Each
    /// weekday holiday inside the covered span then moves the result one more workday.
    /// </summary>
    internal static object WorkdayWithHolidays(DateTime startDate, int days, DateTime[] holidays)
    {
        if (days > 0)
        {
            // For example, 12 workdays give 2 weeks, which is 14 calendar days, and then
            // AddWorkdays is called with 2.
            int lWeeks = days / 5;
            int lDays = days % 5;
            DateTime lStartTime = startDate.AddDays(lWeeks * 7);
            lStartTime = AddWorkdays(lStartTime, lDays);
            if (holidays == null)
            {
                return lStartTime;
            }
            for (int i = 0; i < holidays.Length; i++)
            {
                DayOfWeek lDayOfWeek = holidays[i].DayOfWeek;
                if (lDayOfWeek == DayOfWeek.Sunday)
                {
                    continue;
                }
                if (lDayOfWeek == DayOfWeek.Saturday)
                {
                    continue;
                }
                // Holidays are compared with the current result, which grows as earlier holidays
                // are applied. A holiday beyond the first estimate can therefore still count if it
                // comes later in the array.
                if (holidays[i] <= startDate)
                {
                    continue;
                }
                if (holidays[i] > lStartTime)
                {
                    continue;
                }
                DayOfWeek lResultDay = lStartTime.DayOfWeek;
                if (lResultDay == DayOfWeek.Sunday)
                {
                    lStartTime = lStartTime.AddDays(1);
                    continue;
                }
                // Each counted holiday moves the result one workday later: Friday to Monday,
                // Saturday or Sunday to Monday, and any other day to the next day.
                if (lResultDay == DayOfWeek.Friday)
                {
                    lStartTime = lStartTime.AddDays(3);
                    continue;
                }
                if (lResultDay == DayOfWeek.Saturday)
                {
                    lStartTime = lStartTime.AddDays(2);
                    continue;
                }
                lStartTime = lStartTime.AddDays(1);
            }
            return lStartTime;
        }
        else
        {
            // Negating days first keeps the division and remainder non-negative. A zero count also
            // takes this branch, so a zero count from a weekend start returns the previous Friday.
            int lWeeks = -days / 5;
            int lDays = -days % 5;
            DateTime lStartTime = startDate.AddDays(-lWeeks * 7);
            lStartTime = SubtractWorkdays(lStartTime, lDays);
            if (holidays == null)
            {
                return lStartTime;
            }
            for (int i = 0; i < holidays.Length; i++)
            {
                DayOfWeek lDayOfWeek = holidays[i].DayOfWeek;
                if (lDayOfWeek == DayOfWeek.Sunday)
                {
                    continue;
                }
                if (lDayOfWeek == DayOfWeek.Saturday)
                {
                    continue;
                }
                // In the backward case, only holidays after the result and up to and including
                // startDate count.
                if (holidays[i] <= lStartTime)
                {
                    continue;
                }
                if (holidays[i] > startDate)
                {
                    continue;
                }
                DayOfWeek lResultDay = lStartTime.DayOfWeek;
                if (lResultDay == DayOfWeek.Sunday)
                {
                    lStartTime = lStartTime.AddDays(-2);
                    continue;
                }
                // Each counted holiday moves the result one workday earlier: Monday to Friday,
                // Saturday or Sunday to Friday, and any other day to the day before.
                if (lResultDay == DayOfWeek.Monday)
                {
                    lStartTime = lStartTime.AddDays(-3);
                    continue;
                }
                if (lResultDay == DayOfWeek.Saturday)
                {
                    lStartTime = lStartTime.AddDays(-1);
                    continue;
                }
                lStartTime = lStartTime.AddDays(-1);
            }
            return lStartTime;
        }
    }

    /// <summary>
    /// Counts workdays from Monday to Friday between two dates inclusive, minus weekday holidays in
    /// range, and negates the count when endDate precedes startDate. A span inside one calendar
    /// week is handled directly. A longer span is split into the partial first week, the partial
    /// last week and the whole weeks between them.
    /// </summary>
    internal static object NetworkDays(DateTime startDate, DateTime endDate, DateTime[] holidays, bool use1904)
    {
        double Workdays = 0;
        // Both values are cast to int, which truncates them to whole days, before the inclusive
        // count is taken.
        double dateDouble1 = (int)DateConverter.avgo(startDate, use1904);
        double dateDouble2 = (int)DateConverter.avgo(endDate, use1904);
        // lBtw is the inclusive count of calendar days. A value of zero or less means the dates came in
        // reverse order, so they are swapped and the result is negated at the end.
        int lBtw = (int)(dateDouble2 - dateDouble1 + 1);
        bool swap = false;
        if (lBtw <= 0)
        {
            lBtw = -lBtw;
            swap = true;
            DateTime temp = startDate;
            startDate = endDate;
            endDate = temp;
            var tempDouble = dateDouble1;
            dateDouble1 = dateDouble2;
            dateDouble2 = tempDouble;
            lBtw = (int)(dateDouble2 - dateDouble1 + 1);
        }
        // Inside a single Sunday-to-Saturday week, a Sunday start, a Saturday end and weekday
        // holidays need to be removed.
        if (IsWithinWeek(startDate, endDate, dateDouble1, dateDouble2))
        {
            if (startDate.DayOfWeek == DayOfWeek.Sunday)
            {
                lBtw--;
            }
            if (endDate.DayOfWeek == DayOfWeek.Saturday)
            {
                lBtw--;
            }
            lBtw -= CountWeekdayHolidays(holidays, startDate, endDate);
            if (swap == false)
            {
                // This branch returns a boxed int, while the general branch below returns a boxed
                // double.
                return lBtw;
            }
            return -lBtw;
        }

        // Removes the start day through Saturday from the count, while Workdays takes the weekdays
        // in that stretch: 5 from a Sunday or Monday start, otherwise 6 minus the weekday, for
        // example 3 from a Wednesday.
        lBtw -= 7 - (int)startDate.DayOfWeek;
        Workdays = 0;
        if (startDate.DayOfWeek == DayOfWeek.Sunday || startDate.DayOfWeek == DayOfWeek.Monday)
        {
            Workdays = Workdays + 5;
        }
        else
        {
            Workdays = Workdays + 6 - (int)startDate.DayOfWeek;
        }

        // Removes Sunday through the end day and adds the weekdays in it: 5 for a Saturday end, 0
        // for Sunday, otherwise the weekday number. What remains of lBtw is whole weeks worth 5
        // each. For example, Wed 3 Jan 2024 to Tue 16 Jan 2024 leaves 14 - 4 - 3 = 7, giving 3 + 2
        // + 5 = 10.
        lBtw -= ((int)endDate.DayOfWeek + 1);
        if (endDate.DayOfWeek == DayOfWeek.Saturday)
        {
            Workdays = Workdays + 5;
        }
        else if (endDate.DayOfWeek != DayOfWeek.Sunday)
        {
            Workdays = Workdays + (int)endDate.DayOfWeek;
        }
        Workdays = Workdays + lBtw / 7 * 5;

        if (holidays != null)
        {
            for (int i = 0; i < holidays.Length; i++)
            {
                DayOfWeek lDayOfWeek = holidays[i].DayOfWeek;
                if (lDayOfWeek == DayOfWeek.Sunday)
                {
                    continue;
                }
                if (lDayOfWeek == DayOfWeek.Saturday)
                {
                    continue;
                }
                // A holiday on the start date is subtracted too, because the comparison is strict.
                if (holidays[i] < startDate)
                {
                    continue;
                }
                if (holidays[i] > endDate)
                {
                    continue;
                }
                // Duplicate entries in holidays are each subtracted.
                Workdays = Workdays - 1;
            }
        }

        if (swap == false)
        {
            return Workdays;
        }
        return -Workdays;
    }

    /// <summary>
    /// Counts holidays that fall from Monday to Friday between the two dates inclusive. A null
    /// array gives 0, and duplicate entries each count.
    /// </summary>
    private static int CountWeekdayHolidays(DateTime[] holidays, DateTime startDate, DateTime endDate)
    {
        int count = 0;
        if (holidays == null)
        {
            return 0;
        }
        foreach (DateTime holiday in holidays)
        {
            if (holiday.DayOfWeek != DayOfWeek.Sunday && holiday.DayOfWeek != DayOfWeek.Saturday
                && holiday >= startDate && holiday <= endDate)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Applies ConvertRow cell by cell over three jagged arrays taken from arguments 0, 1 and 2,
    /// which ConvertRow reads as year, month and day, and returns a jagged array of the results.
    /// The output shape comes from arguments[0]: its row count and the length of its first row.
    /// That array therefore needs at least one row, and the other two must have a value at every
    /// position it covers.
    /// </summary>
    internal static object BuildTable(object[] arguments, WorkbookContext3 context)
    {
        var lStartDates = (object[][])arguments[0];
        var lEndDates = (object[][])arguments[1];
        var lConditions = (object[][])arguments[2];

        var lResultArray = new object[lStartDates.Length][];
        var lLength = lStartDates[0].Length;

        for (int i = 0; i < lStartDates.Length; i++)
        {
            lResultArray[i] = new object[lLength];
            for (int j = 0; j < lLength; j++)
            {
                lResultArray[i][j] = ConvertRow(new object[] { lStartDates[i][j], lEndDates[i][j], lConditions[i][j] }, context);
            }
        }
        return lResultArray;
    }

    /// <summary>
    /// Builds a serial from a year, month and day triple. Each value becomes an int: a boolean
    /// gives 1 or 0, a double or numeric text is truncated toward zero, and a DateTime gives its
    /// year, month or day by position. Any other type, and text for which NameValidator.bbkg is
    /// false, gives ErrorValue.Value.
    /// </summary>
    internal static object ConvertRow(object[] values, WorkbookContext3 context)
    {
        var lInts = new int[3];
        for (int i = 0; i < 3; i++)
        {
            TypeCode lTypeCode = Type.GetTypeCode(values[i].GetType());
            switch (lTypeCode)
            {
                case TypeCode.Boolean:
                    if ((bool)values[i])
                    {
                        lInts[i] = 1;
                    }
                    else
                    {
                        lInts[i] = 0;
                    }
                    break;
                case TypeCode.Int32:
                    lInts[i] = (int)values[i];
                    break;
                case TypeCode.Double:
                    lInts[i] = (int)ValueConverter3.ToDouble(values[i]);
                    break;
                case TypeCode.DateTime:
                    if (i == 0)
                    {
                        lInts[0] = ((DateTime)values[0]).Year;
                    }
                    if (i == 1)
                    {
                        lInts[1] = ((DateTime)values[1]).Month;
                    }
                    if (i == 2)
                    {
                        lInts[2] = ((DateTime)values[2]).Day;
                    }
                    break;
                case TypeCode.String:
                    var lValue = (string)values[i];
                    if (NameValidator.bbkg(lValue))
                    {
                        lInts[i] = (int)double.Parse(lValue);
                    }
                    else
                    {
                        return ErrorValue.Value;
                    }
                    break;
                default:
                    return ErrorValue.Value;
            }
        }

        if (lInts[0] < 0)
        {
            return ErrorValue.Num;
        }

        // Years below 1900 are offset by 1900, so 24 becomes 1924 and 0 becomes 1900, while 1899
        // becomes 3799.
        int lYear = lInts[0];
        if (lYear < 1900)
        {
            lYear += 1900;
        }
        int lMonth = lInts[1];
        int lDay = lInts[2];

        try
        {
            // Adding from 1 January of year 1 lets the month and day overflow or underflow. For
            // example, 2024, 14, 0 goes to 1 Feb 2025 and then back a day to 31 Jan 2025.
            DateTime lValue = DateTime.MinValue.AddYears(lYear - 1).AddMonths(lMonth - 1).AddDays(lDay - 1);

            // A result before 1900, such as month 0 of year 1900, gives ErrorValue.Num. So does
            // any ArgumentOutOfRangeException raised for dates beyond the DateTime range.
            if (lValue.Year < 1900)
            {
                return ErrorValue.Num;
            }

            return DateConverter.avgo(lValue, context.afok().zqz());
        }
        catch
        {
            return ErrorValue.Num;
        }
    }
}
