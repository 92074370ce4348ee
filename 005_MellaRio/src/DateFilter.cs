/*
 * Filters spreadsheet values by a relative or fixed date period, such as this week, last month, a
 * named month or above the column average. ComputePeriod must run first for the average and week
 * periods. It stores either the column average or the week's start and end serial numbers in
 * startDate and endDate. MatchesPeriod (for raw values) and MatchesCondition (for cells) then turn
 * the input into a serial number and pass it to MatchesValue. MatchesValue compares it with those
 * stored bounds or with the current clock.
 */
using System;

internal class DateFilter
{
    private DatePeriod period;
    /// <summary>
    /// Holds a boxed double: the column average for AboveAverage/BelowAverage, or the first serial
    /// of the week for the week periods. MatchesValue unboxes it as double, so it must have been
    /// set by ComputePeriod for those periods.
    /// </summary>
    private object startDate;
    private object endDate;

    internal DateFilter()
    {
    }

    /// <summary>
    /// Copies the period and both bounds, so the copy matches the same rows without calling
    /// ComputePeriod again.
    /// </summary>
    internal void CopyFrom(DateFilter other)
    {
        period = other.period;
        endDate = other.endDate;
        startDate = other.startDate;
    }

    public DatePeriod Period
    {
        get { return period; }
        set { period = value; }
    }

    public object StartDate
    {
        get { return startDate; }
        set { startDate = value; }
    }

    public object EndDate
    {
        get { return endDate; }
        set { endDate = value; }
    }

    /// <summary>
    /// Only the average and week periods store anything here. Every other period is judged later
    /// from DateTime.Now alone, so the switch simply falls through for them.
    /// </summary>
    internal void ComputePeriod(Worksheet2 sheet, int column, int firstRow, int lastRow)
    {
        switch (period)
        {
            case DatePeriod.AboveAverage:
            case DatePeriod.BelowAverage:
                {
                    int count = 0;
                    double sum = 0d;
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        Cell5 cell = sheet.agpi(row, column);
                        if (cell == null)
                        {
                            continue;
                        }
                        // Cells holding anything other than a number or date are left out of both
                        // the sum and the count, so text does not drag the average down.
                        if (cell.ValueKind() == StepKind.DateTime || cell.ValueKind() == StepKind.Number)
                        {
                            sum += cell.DoubleValue();
                            count++;
                        }
                    }
                    // With no numeric cells this is 0.0 / 0, which gives NaN. Every comparison
                    // with NaN is false, so no value then matches either average period.
                    startDate = sum / count;
                    return;
                }
            case DatePeriod.LastMonth:
            case DatePeriod.LastQuarter:
                return;
            case DatePeriod.LastWeek:
                SetWeek(DateTime.Now.AddDays(-7d), sheet);
                return;
            case DatePeriod.NextWeek:
                SetWeek(DateTime.Now.AddDays(7d), sheet);
                return;
            case DatePeriod.ThisWeek:
                SetWeek(DateTime.Now, sheet);
                return;
        }
    }

    /// <summary>
    /// The serial number is cut to an integer, then moved back by DayOfWeek (Sunday is 0) to get
    /// the start, and 6 is added to that for the end. For a Wednesday with serial 45000, this gives
    /// 44997 to 45003.
    /// </summary>
    private void SetWeek(DateTime day, Worksheet2 sheet)
    {
        double serial = (int)AddressParser.avfc(day, sheet.agqe().tby().afmz().zpp());
        startDate = serial - (int)day.DayOfWeek;
        endDate = serial + 6d - (int)day.DayOfWeek;
    }

    internal bool MatchesPeriod(object value, bool use1904)
    {
        if (period == DatePeriod.None)
        {
            return true;
        }
        if (value != null && !(value is DateTime))
        {
            return false;
        }
        // A null value becomes serial 0 rather than being rejected. Any other non-DateTime value
        // fails before any conversion.
        double serial = (value == null) ? 0d : AddressParser.avfc((DateTime)value, use1904);
        return MatchesValue(serial, use1904);
    }

    internal bool MatchesCondition(Cell5 cell, bool use1904)
    {
        if (period == DatePeriod.None)
        {
            return true;
        }
        // An empty (null) cell is treated like serial 0, while cells holding other value kinds
        // never match.
        if (cell != null && cell.ValueKind() != StepKind.Number && cell.ValueKind() != StepKind.DateTime)
        {
            return false;
        }
        double serial = (cell == null) ? 0d : cell.DoubleValue();
        return MatchesValue(serial, use1904);
    }

    private bool MatchesValue(double value, bool use1904)
    {
        // The average periods compare the raw serial number directly, before it is turned into a
        // DateTime.
        switch (period)
        {
            case DatePeriod.AboveAverage:
                return value > (double)StartDate;
            case DatePeriod.BelowAverage:
                return value < (double)StartDate;
        }

        DateTime date = AddressParser.avfc(value, use1904);
        DateTime now = DateTime.Now;
        switch (period)
        {
            // Within the same year the month must be one less than now. Across a year boundary,
            // only a December date from the previous year matches, and only when now is January.
            case DatePeriod.LastMonth:
                if (date.Year == now.Year)
                {
                    return date.Month + 1 == now.Month;
                }
                if (date.Year + 1 != now.Year || date.Month != 12)
                {
                    return false;
                }
                return now.Month == 1;
            case DatePeriod.LastQuarter:
                if (date.Year == now.Year)
                {
                    // Math.Ceiling(month / 3f) gives the quarter number: month 5 gives 1.67, which
                    // rounds up to 2. The year-boundary branch pairs Q4 of last year with Q1 now.
                    return Math.Ceiling((double)(date.Month / 3f)) + 1d == Math.Ceiling((double)(now.Month / 3f));
                }
                if (date.Year + 1 != now.Year || Math.Ceiling((double)(date.Month / 3f)) != 4d)
                {
                    return false;
                }
                return Math.Ceiling((double)(now.Month / 3f)) == 1d;
            case DatePeriod.LastWeek:
            case DatePeriod.NextWeek:
            case DatePeriod.ThisWeek:
                {
                    // The serial is cut to an integer so a time of day within the last day still
                    // matches. Both bounds are inclusive, and they were fixed when ComputePeriod
                    // ran, not when this line runs.
                    double serial = (int)AddressParser.avfc(date, use1904);
                    if (!(serial >= (double)startDate))
                    {
                        return false;
                    }
                    return serial <= (double)endDate;
                }
            case DatePeriod.LastYear:
                return date.Year + 1 == now.Year;
            case DatePeriod.January:
                return date.Month == 1;
            case DatePeriod.October:
                return date.Month == 10;
            case DatePeriod.November:
                return date.Month == 11;
            case DatePeriod.December:
                return date.Month == 12;
            case DatePeriod.February:
                return date.Month == 2;
            case DatePeriod.March:
                return date.Month == 3;
            case DatePeriod.April:
                return date.Month == 4;
            case DatePeriod.May:
                return date.Month == 5;
            case DatePeriod.June:
                return date.Month == 6;
            case DatePeriod.July:
                return date.Month == 7;
            case DatePeriod.August:
                return date.Month == 8;
            case DatePeriod.September:
                return date.Month == 9;
            case DatePeriod.NextMonth:
                // This mirrors LastMonth: a January date of next year matches only while now is
                // December.
                if (date.Year == now.Year)
                {
                    return date.Month - 1 == now.Month;
                }
                if (date.Year - 1 != now.Year || date.Month != 1)
                {
                    return false;
                }
                return now.Month == 12;
            case DatePeriod.NextQuarter:
                if (date.Year == now.Year)
                {
                    return Math.Ceiling((double)(date.Month / 3f)) - 1d == Math.Ceiling((double)(now.Month / 3f));
                }
                if (date.Year - 1 != now.Year || Math.Ceiling((double)(date.Month / 3f)) != 1d)
                {
                    return false;
                }
                return Math.Ceiling((double)(now.Month / 3f)) == 4d;
            case DatePeriod.NextYear:
                return date.Year - 1 == now.Year;
            case DatePeriod.None:
                return true;
            // The numbered quarters check only the month range and ignore the year.
            case DatePeriod.Quarter1:
                if (date.Month < 1)
                {
                    return false;
                }
                return date.Month <= 3;
            case DatePeriod.Quarter2:
                if (date.Month < 4)
                {
                    return false;
                }
                return date.Month <= 6;
            case DatePeriod.Quarter3:
                if (date.Month < 7)
                {
                    return false;
                }
                return date.Month <= 9;
            case DatePeriod.Quarter4:
                if (date.Month < 10)
                {
                    return false;
                }
                return date.Month <= 20;
            case DatePeriod.ThisMonth:
                if (date.Year != now.Year)
                {
                    return false;
                }
                return date.Month == now.Month;
            case DatePeriod.ThisQuarter:
                if (date.Year != now.Year)
                {
                    return false;
                }
                return Math.Ceiling((double)(date.Month / 3f)) == Math.Ceiling((double)(now.Month / 3f));
            case DatePeriod.ThisYear:
                return date.Year == now.Year;
            case DatePeriod.Today:
                return IsSameDay(date, now);
            case DatePeriod.Tomorrow:
                // Tomorrow and Yesterday shift the date by one day and then reuse the same-day
                // test against now, so month and year rollovers are handled by AddDays.
                return IsSameDay(date.AddDays(-1d), now);
            case DatePeriod.YearToDate:
                // A date matches if it is in the current year and not after today: any earlier
                // month, or the current month up to and including today's day.
                if (date.Year != now.Year)
                {
                    return false;
                }
                if (date.Month < now.Month)
                {
                    return true;
                }
                if (date.Month != now.Month)
                {
                    return false;
                }
                return date.Day <= now.Day;
            case DatePeriod.Yesterday:
                return IsSameDay(date.AddDays(1d), now);
            // Periods without a case here match everything.
            default:
                return true;
        }
    }

    /// <summary>
    /// Compares year, month and day only, so the time of day is ignored.
    /// </summary>
    private static bool IsSameDay(DateTime date, DateTime now)
    {
        if (date.Year != now.Year)
        {
            return false;
        }
        if (date.Month != now.Month)
        {
            return false;
        }
        return date.Day == now.Day;
    }
}
