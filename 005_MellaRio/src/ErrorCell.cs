/*
 * Filter criterion for dates and averages. It holds a period kind plus start and end bounds.
 * ComputeBounds fills those bounds, either from a table column or from the current date. The two
 * Matches overloads then test a boxed DateTime or a numeric cell against the period. Most period
 * tests are relative to DateTime.Now. For the average and week kinds, ComputeBounds must run
 * before Matches, because Matches unboxes start or end as double and an unset bound is null.
 */
using System;

internal class ErrorCell
{
    /// <summary>
    /// Which test Matches applies; ImageFormat4.Null makes every value pass.
    /// </summary>
    private ImageFormat4 period;
    /// <summary>
    /// Mean of the column for the average kinds, or the whole-day serial of the week's first day
    /// for the week kinds; stored boxed as a double.
    /// </summary>
    private object start;
    /// <summary>
    /// Whole-day serial of the week's last day for the week kinds; ComputeBounds does not set it
    /// for any other kind.
    /// </summary>
    private object end;

    internal ErrorCell()
    {
        // No initialization required
    }

    /// <summary>
    /// Copies all three fields, so both cells share the same boxed bound objects.
    /// </summary>
    internal void CopyFrom(ErrorCell source)
    {
        period = source.period;
        end = source.end;
        start = source.start;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ImageFormat4 GetPeriod()
    {
        return period;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPeriod(ImageFormat4 value)
    {
        period = value;
    }

    /// <summary>
    /// Returns the boxed bound; Matches unboxes it with a cast to double.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public object Start()
    {
        return start;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetStart(object value)
    {
        start = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object End()
    {
        return end;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetEnd(object value)
    {
        end = value;
    }

    /// <summary>
    /// Only the average and week kinds set anything here; every other kind leaves start and end
    /// unchanged. Rows firstRow through lastRow are inclusive.
    /// </summary>
    internal void ComputeBounds(RecordTable3 table, int column, int firstRow, int lastRow)
    {
        switch (period)
        {
            case ImageFormat4.AboveAverage:
            case ImageFormat4.BelowAverage:
            {
                // Only non-null Number or Formula cells count. For example, rows holding 10, empty
                // and 20 give sum 30 and count 2, so start is 15.
                int count = 0;
                double sum = 0d;
                for (int row = firstRow; row <= lastRow; row++)
                {
                    Cell4 cell = table.agqt(row, column);
                    if (cell == null)
                    {
                        continue;
                    }
                    if (cell.GetKind() == CellKind6.Formula || cell.GetKind() == CellKind6.Number)
                    {
                        sum += cell.ToDouble();
                        count++;
                    }
                }
                // With no numeric cells this is 0.0 / 0, which is NaN. Every comparison with NaN
                // is false, so Matches then rejects all values for these kinds.
                start = sum / count;
                return;
            }
            case ImageFormat4.LastWeek:
            {
                // The date seven days back is converted to a serial using the flag reached through
                // the table's book, then truncated to a whole day. Matches should get the same
                // flag so the bounds share its scale.
                DateTime lastWeek = DateTime.Now.AddDays(-7d);
                double serial = (int)DateConverter.avgo(lastWeek, table.Book().tdi().afok().zqz());
                // DayOfWeek counts Sunday as 0, so the range runs Sunday to Saturday. For example,
                // a Wednesday with serial 45000 gives start 44997 and end 45003.
                start = serial - (int)lastWeek.DayOfWeek;
                end = serial + 6d - (int)lastWeek.DayOfWeek;
                return;
            }
            case ImageFormat4.NextWeek:
            {
                // Same Sunday-to-Saturday construction as last week, taken from the date seven
                // days ahead.
                DateTime nextWeek = DateTime.Now.AddDays(7d);
                double serial = (int)DateConverter.avgo(nextWeek, table.Book().tdi().afok().zqz());
                start = serial - (int)nextWeek.DayOfWeek;
                end = serial + 6d - (int)nextWeek.DayOfWeek;
                return;
            }
            case ImageFormat4.ThisWeek:
            {
                // Same construction around today's date.
                DateTime today = DateTime.Now;
                double serial = (int)DateConverter.avgo(today, table.Book().tdi().afok().zqz());
                start = serial - (int)today.DayOfWeek;
                end = serial + 6d - (int)today.DayOfWeek;
                return;
            }
        }
    }

    /// <summary>
    /// Accepts only a boxed DateTime or null; any other type is rejected. A null value becomes
    /// serial 0 and is then tested like any other date.
    /// </summary>
    internal bool Matches(object value, bool date1904)
    {
        if (period == ImageFormat4.Null)
        {
            return true;
        }
        if (value != null && !(value is DateTime))
        {
            return false;
        }
        // The date is turned into a serial so the average kinds can compare it with the numeric
        // mean in start.
        double serial = value == null ? 0d : DateConverter.avgo((DateTime)value, date1904);

        switch (period)
        {
            case ImageFormat4.AboveAverage:
                return serial > (double)Start();
            case ImageFormat4.BelowAverage:
                return serial < (double)Start();
        }

        // For every other kind, the serial is converted back to a DateTime. The tests below then
        // compare calendar parts rather than raw numbers.
        DateTime date = DateConverter.avgo(serial, date1904);
        DateTime now = DateTime.Now;

        switch (period)
        {
            case ImageFormat4.LastMonth:
                // Across a year boundary, only December of the previous year matches, and only
                // when now is January. For example, now January 2024 with date December 2023 gives
                // true.
                if (date.Year != now.Year)
                {
                    if (date.Year + 1 != now.Year || date.Month != 12)
                    {
                        return false;
                    }
                    return now.Month == 1;
                }
                return date.Month + 1 == now.Month;
            case ImageFormat4.LastQuarter:
                // Math.Ceiling(month / 3f) gives the quarter 1 to 4; month 5 gives 1.67, which
                // rounds up to 2. Across a year boundary, only Q4 of the previous year counts, and
                // only when now is in Q1.
                if (date.Year != now.Year)
                {
                    if (date.Year + 1 != now.Year || Math.Ceiling((double)(date.Month / 3f)) != 4d)
                    {
                        return false;
                    }
                    return Math.Ceiling((double)(now.Month / 3f)) == 1d;
                }
                return Math.Ceiling((double)(date.Month / 3f)) + 1d == Math.Ceiling((double)(now.Month / 3f));
            case ImageFormat4.LastWeek:
            case ImageFormat4.NextWeek:
            case ImageFormat4.ThisWeek:
            {
                // The date is truncated to a whole-day serial and checked against the inclusive
                // start..end range from ComputeBounds.
                double day = (int)DateConverter.avgo(date, date1904);
                if (!(day >= (double)start))
                {
                    return false;
                }
                return day <= (double)end;
            }
            // Compares years only, so any day of the previous calendar year matches.
            case ImageFormat4.LastYear:
                return date.Year + 1 == now.Year;
            // The month kinds ignore the year, so January of any year matches M1.
            case ImageFormat4.M1:
                return date.Month == 1;
            case ImageFormat4.M10:
                return date.Month == 10;
            case ImageFormat4.M11:
                return date.Month == 11;
            case ImageFormat4.M12:
                return date.Month == 12;
            case ImageFormat4.M2:
                return date.Month == 2;
            case ImageFormat4.M3:
                return date.Month == 3;
            case ImageFormat4.M4:
                return date.Month == 4;
            case ImageFormat4.M5:
                return date.Month == 5;
            case ImageFormat4.M6:
                return date.Month == 6;
            case ImageFormat4.M7:
                return date.Month == 7;
            case ImageFormat4.M8:
                return date.Month == 8;
            case ImageFormat4.M9:
                return date.Month == 9;
            case ImageFormat4.NextMonth:
                // Across a year boundary, only January of the next year matches, and only when now
                // is December.
                if (date.Year != now.Year)
                {
                    if (date.Year - 1 != now.Year || date.Month != 1)
                    {
                        return false;
                    }
                    return now.Month == 12;
                }
                return date.Month - 1 == now.Month;
            case ImageFormat4.NextQuarter:
                // Q1 of the next year matches only when now is in Q4.
                if (date.Year != now.Year)
                {
                    if (date.Year - 1 != now.Year || Math.Ceiling((double)(date.Month / 3f)) != 1d)
                    {
                        return false;
                    }
                    return Math.Ceiling((double)(now.Month / 3f)) == 4d;
                }
                return Math.Ceiling((double)(date.Month / 3f)) - 1d == Math.Ceiling((double)(now.Month / 3f));
            case ImageFormat4.NextYear:
                return date.Year - 1 == now.Year;
            case ImageFormat4.Null:
                return true;
            // The quarter kinds ignore the year; they test only the month range.
            case ImageFormat4.Q1:
                return date.Month >= 1 && date.Month <= 3;
            case ImageFormat4.Q2:
                return date.Month >= 4 && date.Month <= 6;
            case ImageFormat4.Q3:
                return date.Month >= 7 && date.Month <= 9;
            case ImageFormat4.Q4:
                return date.Month >= 10 && date.Month <= 12;
            case ImageFormat4.ThisMonth:
                return date.Year == now.Year && date.Month == now.Month;
            case ImageFormat4.ThisQuarter:
                return date.Year == now.Year && Math.Ceiling((double)(date.Month / 3f)) == Math.Ceiling((double)(now.Month / 3f));
            case ImageFormat4.ThisYear:
                return date.Year == now.Year;
            // Compares calendar parts only, so the time of day on either side is ignored.
            case ImageFormat4.Today:
                return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
            case ImageFormat4.Tomorrow:
                // Shifting the date back one day and comparing with today makes a date one day
                // after now match.
                date = date.AddDays(-1d);
                return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
            // Matches from January 1 of the current year through today, inclusive by day. A later
            // day in the current month fails the last test.
            case ImageFormat4.YearToDate:
                if (date.Year != now.Year)
                {
                    return false;
                }
                if (date.Month < now.Month)
                {
                    return true;
                }
                return date.Month == now.Month && date.Day <= now.Day;
            case ImageFormat4.Yesterday:
                // Shifting the date forward one day and comparing with today makes a date one day
                // before now match.
                date = date.AddDays(1d);
                return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
            // Any kind without a case here passes every value.
            default:
                return true;
        }
    }

    internal bool Matches(Cell4 cell, bool date1904)
    {
        if (period == ImageFormat4.Null)
        {
            return true;
        }
        if (cell != null && cell.GetKind() != CellKind6.Number && cell.GetKind() != CellKind6.Formula)
        {
            return false;
        }
        double serial = cell == null ? 0d : cell.ToDouble();

        switch (period)
        {
            case ImageFormat4.AboveAverage:
                // The average kinds compare the cell's raw number with the mean, whether or not
                // the cell holds a date.
                return serial > (double)Start();
            case ImageFormat4.BelowAverage:
                return serial < (double)Start();
        }

        // Every other kind reads the number as a date serial under the date1904 flag it is given.
        DateTime date = DateConverter.avgo(serial, date1904);
        DateTime now = DateTime.Now;

        switch (period)
        {
            case ImageFormat4.LastMonth:
                if (date.Year != now.Year)
                {
                    if (date.Year + 1 != now.Year || date.Month != 12)
                    {
                        return false;
                    }
                    return now.Month == 1;
                }
                return date.Month + 1 == now.Month;
            case ImageFormat4.LastQuarter:
                // Same year-boundary rule as the value form: last quarter's Q4 counts only while
                // now is in Q1.
                if (date.Year != now.Year)
                {
                    if (date.Year + 1 != now.Year || Math.Ceiling((double)(date.Month / 3f)) != 4d)
                    {
                        return false;
                    }
                    return Math.Ceiling((double)(now.Month / 3f)) == 1d;
                }
                return Math.Ceiling((double)(date.Month / 3f)) + 1d == Math.Ceiling((double)(now.Month / 3f));
            case ImageFormat4.LastWeek:
            case ImageFormat4.NextWeek:
            case ImageFormat4.ThisWeek:
            {
                // The cell's serial makes a round trip through DateTime and back before
                // truncation. It is then compared with the inclusive week bounds.
                double day = (int)DateConverter.avgo(date, date1904);
                if (!(day >= (double)start))
                {
                    return false;
                }
                return day <= (double)end;
            }
            case ImageFormat4.LastYear:
                return date.Year + 1 == now.Year;
            case ImageFormat4.M1:
                return date.Month == 1;
            case ImageFormat4.M10:
                return date.Month == 10;
            case ImageFormat4.M11:
                return date.Month == 11;
            case ImageFormat4.M12:
                return date.Month == 12;
            case ImageFormat4.M2:
                return date.Month == 2;
            case ImageFormat4.M3:
                return date.Month == 3;
            case ImageFormat4.M4:
                return date.Month == 4;
            case ImageFormat4.M5:
                return date.Month == 5;
            case ImageFormat4.M6:
                return date.Month == 6;
            case ImageFormat4.M7:
                return date.Month == 7;
            case ImageFormat4.M8:
                return date.Month == 8;
            case ImageFormat4.M9:
                return date.Month == 9;
            case ImageFormat4.NextMonth:
                if (date.Year != now.Year)
                {
                    if (date.Year - 1 != now.Year || date.Month != 1)
                    {
                        return false;
                    }
                    return now.Month == 12;
                }
                return date.Month - 1 == now.Month;
            case ImageFormat4.NextQuarter:
                // Next-year Q1 counts only while now is in Q4; within one year, the date's quarter
                // must be now's quarter plus one.
                if (date.Year != now.Year)
                {
                    if (date.Year - 1 != now.Year || Math.Ceiling((double)(date.Month / 3f)) != 1d)
                    {
                        return false;
                    }
                    return Math.Ceiling((double)(now.Month / 3f)) == 4d;
                }
                return Math.Ceiling((double)(date.Month / 3f)) - 1d == Math.Ceiling((double)(now.Month / 3f));
            case ImageFormat4.NextYear:
                return date.Year - 1 == now.Year;
            case ImageFormat4.Null:
                return true;
            case ImageFormat4.Q1:
                return date.Month >= 1 && date.Month <= 3;
            case ImageFormat4.Q2:
                return date.Month >= 4 && date.Month <= 6;
            case ImageFormat4.Q3:
                return date.Month >= 7 && date.Month <= 9;
            case ImageFormat4.Q4:
                return date.Month >= 10 && date.Month <= 12;
            case ImageFormat4.ThisMonth:
                return date.Year == now.Year && date.Month == now.Month;
            case ImageFormat4.ThisQuarter:
                return date.Year == now.Year && Math.Ceiling((double)(date.Month / 3f)) == Math.Ceiling((double)(now.Month / 3f));
            case ImageFormat4.ThisYear:
                return date.Year == now.Year;
            case ImageFormat4.Today:
                return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
            case ImageFormat4.Tomorrow:
                // As in the value form, the date moves back one day so that tomorrow's date lines
                // up with today.
                date = date.AddDays(-1d);
                return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
            case ImageFormat4.YearToDate:
                // Only dates in the current year up to and including today's day pass.
                if (date.Year != now.Year)
                {
                    return false;
                }
                if (date.Month < now.Month)
                {
                    return true;
                }
                return date.Month == now.Month && date.Day <= now.Day;
            case ImageFormat4.Yesterday:
                date = date.AddDays(1d);
                return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
            // Kinds without a case pass every cell.
            default:
                return true;
        }
    }
}
