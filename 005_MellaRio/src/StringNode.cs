/*
 * Holds a period kind plus two untyped bounds, and uses them to decide whether a date value or a
 * cell falls in a chosen period. The periods are above or below a column average, a relative day,
 * week, month, quarter or year, a fixed quarter, or a named month. ApplyPeriodRange must run
 * before matching for the average and week kinds, because it fills start, or start and end, which
 * the match methods unbox as double. MatchesPeriod takes a DateTime or null, while MatchesMetric
 * takes a cell. Both turn their input into a number, then into a DateTime, and compare it with
 * DateTime.Now.
 */
using System;
internal class StringNode
{
    /// <summary>
    /// Selects which test the match methods run; None makes both of them accept every input.
    /// </summary>
    private PeriodKind period;
    /// <summary>
    /// Boxed double set by ApplyPeriodRange: the column average for the average kinds, or the first
    /// day of the week for the week kinds. It stays null for other kinds, and unboxing null as
    /// double throws.
    /// </summary>
    private object start;
    /// <summary>
    /// Boxed double holding the last day of the week for the week kinds; no other kind sets it.
    /// </summary>
    private object end;

    internal StringNode()
    {
    }

    /// <summary>
    /// Copies the kind and both bounds by reference; boxed doubles cannot change, so the copy
    /// matches the same ranges as the source until either is re-applied.
    /// </summary>
    internal void CopyFrom(StringNode source)
    {
        period = source.period;
        start = source.start;
        end = source.end;
    }

    public PeriodKind Period()
    {
        return this.period;
    }

    public void SetPeriod(PeriodKind value)
    {
        this.period = value;
    }

    /// <summary>
    /// Returns the raw boxed bound; callers that compare it as a number need ApplyPeriodRange to
    /// have run first.
    /// </summary>
    public object Start()
    {
        return this.start;
    }

    public void SetStart(object value)
    {
        this.start = value;
    }

    public object End()
    {
        return this.end;
    }

    public void SetEnd(object value)
    {
        this.end = value;
    }

    /// <summary>
    /// Fills the bounds the matchers need, reading cells of one column for the average kinds and
    /// DateTime.Now for the week kinds; any other kind leaves start and end unchanged.
    /// </summary>
    internal void ApplyPeriodRange(BlobResolver resolver, int column, int firstRow, int lastRow)
    {
        PeriodKind kind = this.period;
        switch (kind)
        {
            case PeriodKind.AboveAverage:
            case PeriodKind.BelowAverage:
                {
                    Cell2 cell = null;
                    int count = 0;
                    double sum = 0;
                    // Scans firstRow through lastRow inclusive; if lastRow is below firstRow the
                    // loop never runs.
                    int row = firstRow;
                    while (row <= lastRow)
                    {
                        // Cells that afbi returns as null, or whose tdn() kind is neither DateTime
                        // nor Number, are skipped and do not count toward the average.
                        cell = resolver.afbi(row, column);
                        if (cell != null && (cell.tdn() == ValueKind6.DateTime || cell.tdn() == ValueKind6.Number))
                        {
                            sum += cell.tdy();
                            count++;
                        }
                        row++;
                    }
                    // sum is a double, so with no counted cells this is 0/0 and gives NaN rather
                    // than throwing; every later > or < comparison against NaN is false. Example:
                    // values 2, 4 and 9 give 15 / 3 = 5.
                    start = sum / count;
                }
                break;
            // The three week kinds differ only in the base day: today shifted back 7 days, forward
            // 7 days, or not at all.
            case PeriodKind.LastWeek:
                {
                    DateTime weekDay = DateTime.Now.AddDays(-7);
                    // The number from atin is truncated to a whole day, dropping any fraction; the
                    // flag from the resolver chain takes the place where the match methods pass
                    // date1904.
                    double serial = (int)CellReferenceParser2.atin(weekDay, resolver.afcd().sfj().adyz().yhg());
                    // DayOfWeek counts Sunday as 0, so subtracting it steps back to Sunday and
                    // adding 6 minus it reaches Saturday. Example: a Wednesday (3) with day number
                    // 45000 gives start 44997 and end 45003.
                    start = serial - (int)weekDay.DayOfWeek;
                    end = serial + 6 - (int)weekDay.DayOfWeek;
                }
                break;
            case PeriodKind.NextWeek:
                {
                    DateTime weekDay = DateTime.Now.AddDays(7);
                    double serial = (int)CellReferenceParser2.atin(weekDay, resolver.afcd().sfj().adyz().yhg());
                    start = serial - (int)weekDay.DayOfWeek;
                    end = serial + 6 - (int)weekDay.DayOfWeek;
                }
                break;
            case PeriodKind.ThisWeek:
                {
                    DateTime weekDay = DateTime.Now;
                    double serial = (int)CellReferenceParser2.atin(weekDay, resolver.afcd().sfj().adyz().yhg());
                    start = serial - (int)weekDay.DayOfWeek;
                    end = serial + 6 - (int)weekDay.DayOfWeek;
                }
                break;
        }
    }

    /// <summary>
    /// Tests a DateTime value, or null, against the period; any non-null value that is not a
    /// DateTime fails at once.
    /// </summary>
    internal bool MatchesPeriod(object value, bool date1904)
    {
        // None returns before the value is inspected, so even a non-DateTime value matches.
        if (this.period == PeriodKind.None)
        {
            return true;
        }
        double serial = 0;
        DateTime valueDate, now;
        // A null value leaves serial at 0, so it is tested as whatever date atin maps 0 to rather
        // than rejected.
        if (value != null)
        {
            if (!(value is DateTime))
            {
                return false;
            }
            // The date1904 flag goes into the conversion, so the same DateTime can yield a
            // different number depending on it.
            serial = CellReferenceParser2.atin((DateTime)value, date1904);
        }
        // The average kinds compare the value's number with the average stored in start; a value
        // equal to the average matches neither kind.
        if (this.period == PeriodKind.AboveAverage)
        {
            return serial > (double)Start();
        }
        if (this.period == PeriodKind.BelowAverage)
        {
            return serial < (double)Start();
        }
        // Converting the number back to a DateTime lets the remaining cases compare calendar
        // fields with the current local time.
        valueDate = CellReferenceParser2.atin(serial, date1904);
        now = DateTime.Now;
        PeriodKind kind = this.period;
        switch (kind)
        {
            // Day, month and year must all match; comparing Day alone would accept the same day
            // number in any month.
            case PeriodKind.Today:
                if (valueDate.Day == now.Day && valueDate.Month == now.Month &&
                        valueDate.Year == now.Year)
                {
                    return true;
                }
                else
                    return false;

            // Uses the calendar date of now minus one day, so on the first of a month it compares
            // against the last day of the previous month.
            case PeriodKind.Yesterday:
                DateTime yestday = now.AddDays(-1);
                if (valueDate.Year == yestday.Year && valueDate.Month == yestday.Month &&
                        valueDate.Day == yestday.Day)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            case PeriodKind.Tomorrow:
                DateTime tom = now.AddDays(1);
                if (valueDate.Year == tom.Year && valueDate.Month == tom.Month
                        && valueDate.Day == tom.Day)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            // Truncates the value to a whole day, then checks it against the inclusive
            // Sunday-to-Saturday range from ApplyPeriodRange; start and end must already be set.
            case PeriodKind.ThisWeek:
            case PeriodKind.LastWeek:
            case PeriodKind.NextWeek:
                double date = (int)CellReferenceParser2.atin(valueDate, date1904);
                if (date >= (double)start && date <= (double)end)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            // Within one year the value's month must be the month before now's. Across a year
            // boundary only a December value matches, and only when now is in January.
            case PeriodKind.LastMonth:
                if (valueDate.Year == now.Year)
                {
                    return valueDate.Month + 1 == now.Month;
                }
                if (valueDate.Year + 1 == now.Year && valueDate.Month == 12)
                {
                    return now.Month == 1;
                }
                return false;

            // Mirror of LastMonth: the following month in the same year, or a January value next
            // year while now is December.
            case PeriodKind.NextMonth:
                if (valueDate.Year == now.Year)
                {
                    return valueDate.Month - 1 == now.Month;
                }
                if (valueDate.Year - 1 == now.Year && valueDate.Month == 1)
                {
                    return now.Month == 12;
                }
                return false;

            case PeriodKind.ThisMonth:
                if (valueDate.Year == now.Year && valueDate.Month == now.Month)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            // Quarter numbers come from ceil(month / 3): May gives ceil(5 / 3) = 2, and December
            // gives 4.
            case PeriodKind.ThisQuarter:
                if (valueDate.Year == now.Year && (Convert.ToInt32(Math.Ceiling((double)(valueDate.Month) / 3))) == (Convert.ToInt32(Math.Ceiling((double)(now.Month) / 3))))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            // In the same year the value's quarter must be one below now's. Otherwise only a
            // fourth-quarter value from the previous year matches, and only while now is in the
            // first quarter.
            case PeriodKind.LastQuarter:
                if (valueDate.Year == now.Year)
                {
                    return (Convert.ToInt32(Math.Ceiling((double)(valueDate.Month) / 3)) + 1) == (Convert.ToInt32(Math.Ceiling((double)(now.Month) / 3)));
                }
                if (valueDate.Year + 1 == now.Year && Convert.ToInt32(Math.Ceiling((double)(valueDate.Month) / 3)) == 4)
                {
                    return Convert.ToInt32(Math.Ceiling((double)(now.Month) / 3)) == 1;
                }
                return false;

            // In the same year the value's quarter must be one above now's. Otherwise only a
            // first-quarter value from next year matches, and only while now is in the fourth
            // quarter.
            case PeriodKind.NextQuarter:
                if (valueDate.Year == now.Year)
                {
                    return (Convert.ToInt32(Math.Ceiling((double)(valueDate.Month) / 3)) - 1) == (Convert.ToInt32(Math.Ceiling((double)(now.Month) / 3)));
                }
                if (valueDate.Year - 1 == now.Year && Convert.ToInt32(Math.Ceiling((double)(valueDate.Month) / 3)) == 1)
                {
                    return Convert.ToInt32(Math.Ceiling((double)(now.Month) / 3)) == 4;
                }
                return false;

            // The year-only checks ignore month and day, so any date in the previous calendar year
            // matches here.
            case PeriodKind.LastYear:
                if (valueDate.Year + 1 == now.Year)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            case PeriodKind.NextYear:
                if (valueDate.Year - 1 == now.Year)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            case PeriodKind.ThisYear:
                if (valueDate.Year == now.Year)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            // Matches dates from January 1 of the current year through today inclusive; later days
            // this year fail, as do all other years. Example: with now on April 10, April 10
            // matches and April 11 does not.
            case PeriodKind.YearToDate:
                if (valueDate.Year == now.Year && (valueDate.Month < now.Month ||
                        (valueDate.Month == now.Month && valueDate.Day <= now.Day)))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            // The fixed quarter and month kinds ignore the year, so a value from any year matches
            // if its month is in range.
            case PeriodKind.Quarter1:
                if (valueDate.Month >= 1 && valueDate.Month <= 3)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            case PeriodKind.Quarter2:
                if (valueDate.Month >= 4 && valueDate.Month <= 6)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            case PeriodKind.Quarter3:
                if (valueDate.Month >= 7 && valueDate.Month <= 9)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            case PeriodKind.Quarter4:
                // Months never exceed 12, so a lower bound alone is enough for the fourth quarter.
                if (valueDate.Month >= 10)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            case PeriodKind.January:
                return valueDate.Month == 1;
            case PeriodKind.February:
                return valueDate.Month == 2;
            case PeriodKind.March:
                return valueDate.Month == 3;
            case PeriodKind.April:
                return valueDate.Month == 4;
            case PeriodKind.May:
                return valueDate.Month == 5;
            case PeriodKind.June:
                return valueDate.Month == 6;
            case PeriodKind.July:
                return valueDate.Month == 7;
            case PeriodKind.August:
                return valueDate.Month == 8;
            case PeriodKind.September:
                return valueDate.Month == 9;
            case PeriodKind.October:
                return valueDate.Month == 10;
            case PeriodKind.November:
                return valueDate.Month == 11;
            case PeriodKind.December:
                return valueDate.Month == 12;
        }
        // Kinds without a case above fall through and match everything.
        return true;
    }

    /// <summary>
    /// Runs the same checks as MatchesPeriod on a cell: the cell's tdy() number is used directly
    /// instead of converting a DateTime, and a non-null cell must be of the Number or DateTime
    /// kind.
    /// </summary>
    internal bool MatchesMetric(Cell2 cell, bool date1904)
    {
        // None accepts a cell of any kind.
        if (this.period == PeriodKind.None)
        {
            return true;
        }
        // A null cell passes this check and is tested with serial 0; a non-null cell of any other
        // kind fails.
        if (cell != null && cell.tdn() != ValueKind6.Number && cell.tdn() != ValueKind6.DateTime)
        {
            return false;
        }
        double serial = 0;
        DateTime cellDate, now;
        if (cell != null)
        {
            serial = cell.tdy();
        }
        // Compares the raw tdy() number, the same value ApplyPeriodRange summed, so the cell and
        // the average are on one scale.
        if (this.period == PeriodKind.AboveAverage)
        {
            return serial > (double)Start();
        }
        if (this.period == PeriodKind.BelowAverage)
        {
            return serial < (double)Start();
        }
        cellDate = CellReferenceParser2.atin(serial, date1904);
        now = DateTime.Now;
        PeriodKind kind = this.period;
        switch (kind)
        {
            case PeriodKind.Today:
                   if (cellDate.Day == now.Day && cellDate.Month == now.Month &&
                           cellDate.Year == now.Year)
                   {
                       return true;
                   }
                   else
                   {
                       return false;
                   } 
            // Shifts the cell's date forward one day and compares it with today, which is the same
            // as comparing the cell with yesterday.
            case PeriodKind.Yesterday:
                   DateTime nextDay = cellDate.AddDays(1);
                   if (nextDay.Year == now.Year && nextDay.Month == now.Month
                           && nextDay.Day == now.Day)
                   {
                       return true;
                   }
                   else
                   {
                       return false;
                   } 
            // Shifts the cell's date back one day and compares it with today, so a cell dated
            // tomorrow matches.
            case PeriodKind.Tomorrow:
                   DateTime previousDay = cellDate.AddDays(-1);
                   if (previousDay.Year == now.Year && previousDay.Month == now.Month
                           && previousDay.Day == now.Day)
                   {
                       return true;
                   }
                   else
                   {
                       return false;
                   } 
            // The cell number goes to a DateTime and back through atin before truncation, the same
            // route used to build the week bounds.
            case PeriodKind.ThisWeek:
            case PeriodKind.LastWeek:
            case PeriodKind.NextWeek:
                double date = (int)CellReferenceParser2.atin(cellDate, date1904);
                if (date >= (double)start && date <= (double)end)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case PeriodKind.LastMonth:
                if (cellDate.Year == now.Year)
                {
                    return cellDate.Month + 1 == now.Month;
                }
                if (cellDate.Year + 1 == now.Year && cellDate.Month == 12)
                {
                    return now.Month == 1;
                }
                return false;
            case PeriodKind.NextMonth:
                if (cellDate.Year == now.Year)
                {
                    return cellDate.Month - 1 == now.Month;
                }
                if (cellDate.Year - 1 == now.Year && cellDate.Month == 1)
                {
                    return now.Month == 12;
                }
                return false;
            case PeriodKind.ThisMonth:
                if (cellDate.Year == now.Year && cellDate.Month == now.Month)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case PeriodKind.ThisQuarter:
                if (cellDate.Year == now.Year && (Convert.ToInt32(Math.Ceiling((double)(cellDate.Month) / 3))) == (Convert.ToInt32(Math.Ceiling((double)(now.Month) / 3))))
                {
                    return true;
                }
                else
                {
                    return false;
                } 
            case PeriodKind.LastQuarter:
                if (cellDate.Year == now.Year)
                {
                    return (Convert.ToInt32(Math.Ceiling((double)(cellDate.Month) / 3)) + 1) == (Convert.ToInt32(Math.Ceiling((double)(now.Month) / 3)));
                }
                if (cellDate.Year + 1 == now.Year && Convert.ToInt32(Math.Ceiling((double)(cellDate.Month) / 3)) == 4)
                {
                    return Convert.ToInt32(Math.Ceiling((double)(now.Month) / 3)) == 1;
                }
                return false;
            case PeriodKind.NextQuarter:
                if (cellDate.Year == now.Year)
                {
                    return (Convert.ToInt32(Math.Ceiling((double)(cellDate.Month) / 3)) - 1) == (Convert.ToInt32(Math.Ceiling((double)(now.Month) / 3)));
                }
                if (cellDate.Year - 1 == now.Year && Convert.ToInt32(Math.Ceiling((double)(cellDate.Month) / 3)) == 1)
                {
                    return Convert.ToInt32(Math.Ceiling((double)(now.Month) / 3)) == 4;
                }
                return false;
            case PeriodKind.LastYear:
                if (cellDate.Year + 1 == now.Year)
                {
                    return true;
                }
                else
                {
                    return false;
                } 
            case PeriodKind.NextYear:
                if (cellDate.Year - 1 == now.Year)
                {
                    return true;
                }
                else
                {
                    return false;
                } 
            case PeriodKind.ThisYear:
                if (cellDate.Year == now.Year)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case PeriodKind.YearToDate:
                if (cellDate.Year == now.Year && (cellDate.Month < now.Month ||
                        (cellDate.Month == now.Month && cellDate.Day <= now.Day)))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case PeriodKind.Quarter1:
                if (cellDate.Month >= 1 && cellDate.Month <= 3)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case PeriodKind.Quarter2:
                if (cellDate.Month >= 4 && cellDate.Month <= 6)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case PeriodKind.Quarter3:
                if (cellDate.Month >= 7 && cellDate.Month <= 9)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case PeriodKind.Quarter4:
                if (cellDate.Month >= 10)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case PeriodKind.January:
                return cellDate.Month == 1;
            case PeriodKind.February:
                return cellDate.Month == 2;
            case PeriodKind.March:
                return cellDate.Month == 3;
            case PeriodKind.April:
                return cellDate.Month == 4;
            case PeriodKind.May:
                return cellDate.Month == 5;
            case PeriodKind.June:
                return cellDate.Month == 6;
            case PeriodKind.July:
                return cellDate.Month == 7;
            case PeriodKind.August:
                return cellDate.Month == 8;
            case PeriodKind.September:
                return cellDate.Month == 9;
            case PeriodKind.October:
                return cellDate.Month == 10;
            case PeriodKind.November:
                return cellDate.Month == 11;
            case PeriodKind.December:
                return cellDate.Month == 12;
        }
        // As in MatchesPeriod, kinds without a case accept the cell.
        return true;
    }
}
