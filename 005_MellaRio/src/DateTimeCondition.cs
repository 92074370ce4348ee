/*
 * Holds a date and time truncated to a grouping precision and tests values against it. Each
 * DateGroupingMode member sets how many components must agree: const_5 the year, const_3 year and
 * month, const_0 through day, const_1 through hour, const_2 through minute, const_4 through
 * second. MatchesCell and MatchesDateTime apply that test to a cell or a boxed DateTime, and
 * AsDateTime rebuilds the earliest moment of the group.
 */
using System;

internal class DateTimeCondition
{
    /// <summary>
    /// Decides which of the fields below are compared; fields finer than the precision are ignored
    /// everywhere.
    /// </summary>
    private DateGroupingMode precision;

    /// <summary>
    /// Components are stored narrow, and the constructor and setters cast without range checks, so
    /// in the default unchecked context a month of 257 is stored as 1.
    /// </summary>
    private ushort year;

    private byte month;

    private byte day;

    private byte hour;

    private byte minute;

    private byte second;

    /// <summary>
    /// Field-by-field copy; all fields are value types, so the two objects stay independent
    /// afterwards.
    /// </summary>
    internal void CopyFrom(DateTimeCondition source)
    {
        precision = source.precision;
        year = source.year;
        month = source.month;
        day = source.day;
        hour = source.hour;
        minute = source.minute;
        second = source.second;
    }

    internal DateTimeCondition()
    {
    }

    /// <summary>
    /// Only cells whose value type is const_1 or const_4 can match, and any other cell or any
    /// precision outside the six members gives false. The nested checks compare the same components
    /// as MatchesDateTime, so const_1 needs year, month, day and hour equal.
    /// </summary>
    internal bool MatchesCell(Cell cell)
    {
        CellValueType dataType = cell.GetValueType();
        if (dataType == CellValueType.const_1 || dataType == CellValueType.const_4)
        {
            DateTime dateTime = cell.GetDateTimeValue();
            switch (precision)
            {
                case DateGroupingMode.const_0:
                    if (dateTime.Year == year && dateTime.Month == month)
                    {
                        return dateTime.Day == day;
                    }
                    return false;
                case DateGroupingMode.const_1:
                    if (dateTime.Year == year && dateTime.Month == month && dateTime.Day == day)
                    {
                        return dateTime.Hour == hour;
                    }
                    return false;
                case DateGroupingMode.const_2:
                    if (dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour)
                    {
                        return dateTime.Minute == minute;
                    }
                    return false;
                case DateGroupingMode.const_3:
                    if (dateTime.Year == year)
                    {
                        return dateTime.Month == month;
                    }
                    return false;
                case DateGroupingMode.const_4:
                    if (dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour && dateTime.Minute == minute)
                    {
                        return dateTime.Second == second;
                    }
                    return false;
                case DateGroupingMode.const_5:
                    return dateTime.Year == year;
            }
        }
        return false;
    }

    /// <summary>
    /// value must be a boxed DateTime: any other type makes the unboxing cast throw
    /// InvalidCastException, and null throws NullReferenceException.
    /// </summary>
    internal bool MatchesDateTime(object value)
    {
        DateTime dateTime = (DateTime)value;
        switch (precision)
        {
            default:
                return false;
            case DateGroupingMode.const_0:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day;
            case DateGroupingMode.const_1:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour;
            case DateGroupingMode.const_2:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour && dateTime.Minute == minute;
            case DateGroupingMode.const_3:
                return dateTime.Year == year && dateTime.Month == month;
            case DateGroupingMode.const_4:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour && dateTime.Minute == minute && dateTime.Second == second;
            case DateGroupingMode.const_5:
                return dateTime.Year == year;
        }
    }

    /// <summary>
    /// Components below the precision are filled with their lowest value, so const_3 gives day 1 at
    /// midnight of the stored month and const_5 gives the first of January. An unknown precision
    /// returns the current time, and stored components outside the valid ranges make the DateTime
    /// constructor throw ArgumentOutOfRangeException.
    /// </summary>
    public DateTime AsDateTime
    {
        get
        {
            switch (precision)
            {
                default:
                    return DateTime.Now;
                case DateGroupingMode.const_0:
                    return new DateTime(year, month, day);
                case DateGroupingMode.const_1:
                    return new DateTime(year, month, day, hour, 0, 0);
                case DateGroupingMode.const_2:
                    return new DateTime(year, month, day, hour, minute, 0);
                case DateGroupingMode.const_3:
                    return new DateTime(year, month, 1);
                case DateGroupingMode.const_4:
                    return new DateTime(year, month, day, hour, minute, second);
                case DateGroupingMode.const_5:
                    return new DateTime(year, 1, 1);
            }
        }
    }

    /// <summary>
    /// Arguments are narrowed as described for the fields; range errors surface only when
    /// AsDateTime builds a DateTime.
    /// </summary>
    public DateTimeCondition(DateGroupingMode precision, int year, int month, int day, int hour, int minute, int second)
    {
        this.precision = precision;
        this.year = (ushort)year;
        this.month = (byte)month;
        this.day = (byte)day;
        this.hour = (byte)hour;
        this.minute = (byte)minute;
        this.second = (byte)second;
    }

    public DateGroupingMode Precision
    {
        get
        {
            return precision;
        }
        set
        {
            precision = value;
        }
    }

    public int Year
    {
        get
        {
            return year;
        }
        set
        {
            year = (ushort)value;
        }
    }

    public int Month
    {
        get
        {
            return month;
        }
        set
        {
            month = (byte)value;
        }
    }

    public int Day
    {
        get
        {
            return day;
        }
        set
        {
            day = (byte)value;
        }
    }

    public int Hour
    {
        get
        {
            return hour;
        }
        set
        {
            hour = (byte)value;
        }
    }

    public int Minute
    {
        get
        {
            return minute;
        }
        set
        {
            minute = (byte)value;
        }
    }

    public int Second
    {
        get
        {
            return second;
        }
        set
        {
            second = (byte)value;
        }
    }
}
