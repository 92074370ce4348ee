/*
 * Represents one bucket of a date/time grouping: a level from year down to second, plus the field
 * values for that level. It tests cell values or raw dates for membership and rebuilds a
 * representative DateTime. Both IsMatch overloads lead into MatchesDate, which compares every
 * field from year down to the chosen level and ignores finer ones. Fields are stored as a ushort
 * and bytes, so every int passed in through the constructor or setters is narrowed.
 */
using System;

internal class DateTimeGroupItem
{
    private DateTimeGroupingType groupingType;
    private ushort year;
    private byte month;
    private byte day;
    private byte hour;
    private byte minute;
    private byte second;

    /// <summary>
    /// Copies the level and every field, so afterwards this item matches exactly the same dates as
    /// source.
    /// </summary>
    internal void CopyFrom(DateTimeGroupItem source)
    {
        groupingType = source.groupingType;
        year = source.year;
        month = source.month;
        day = source.day;
        hour = source.hour;
        minute = source.minute;
        second = source.second;
    }

    internal DateTimeGroupItem()
    {
    }

    /// <summary>
    /// Each int is cast to the field's narrower type; in an unchecked context out-of-range values
    /// wrap, so month 260 is stored as 4.
    /// </summary>
    public DateTimeGroupItem(DateTimeGroupingType groupingType, int year, int month, int day, int hour, int minute, int second)
    {
        this.groupingType = groupingType;
        this.year = (ushort)year;
        this.month = (byte)month;
        this.day = (byte)day;
        this.hour = (byte)hour;
        this.minute = (byte)minute;
        this.second = (byte)second;
    }

    internal bool IsMatch(CellRecord record)
    {
        CellValueType valueType = record.GetValueType();
        // Cells of any other value type never match, and GetDateTimeValue is not reached for them.
        if (valueType != CellValueType.Number && valueType != CellValueType.DateTime)
        {
            return false;
        }
        return MatchesDate(record.GetDateTimeValue());
    }

    internal bool IsMatch(object value)
    {
        // The argument must be a boxed DateTime; any other type throws InvalidCastException, and
        // null throws NullReferenceException.
        return MatchesDate((DateTime)value);
    }

    private bool MatchesDate(DateTime date)
    {
        // For example, a Month item with month 3 matches a date only when its year also equals the
        // stored year, so month 3 of another year fails; an unknown level matches nothing.
        switch (groupingType)
        {
            case DateTimeGroupingType.Year:
                return date.Year == year;
            case DateTimeGroupingType.Month:
                return date.Year == year && date.Month == month;
            case DateTimeGroupingType.Day:
                return date.Year == year && date.Month == month && date.Day == day;
            case DateTimeGroupingType.Hour:
                return date.Year == year && date.Month == month && date.Day == day
                    && date.Hour == hour;
            case DateTimeGroupingType.Minute:
                return date.Year == year && date.Month == month && date.Day == day
                    && date.Hour == hour && date.Minute == minute;
            case DateTimeGroupingType.Second:
                return date.Year == year && date.Month == month && date.Day == day
                    && date.Hour == hour && date.Minute == minute && date.Second == second;
            default:
                return false;
        }
    }

    public DateTime Date
    {
        get
        {
            // Fields below the level get their smallest value (day 1, month 1, zero time), so a
            // Month item yields midnight on the first of its month; the stored fields must form a
            // valid date, or the DateTime constructor throws ArgumentOutOfRangeException.
            switch (groupingType)
            {
                case DateTimeGroupingType.Day:
                    return new DateTime(year, month, day);
                case DateTimeGroupingType.Hour:
                    return new DateTime(year, month, day, hour, 0, 0);
                case DateTimeGroupingType.Minute:
                    return new DateTime(year, month, day, hour, minute, 0);
                case DateTimeGroupingType.Month:
                    return new DateTime(year, month, 1);
                case DateTimeGroupingType.Second:
                    return new DateTime(year, month, day, hour, minute, second);
                case DateTimeGroupingType.Year:
                    return new DateTime(year, 1, 1);
                default:
                    // An unrecognized level yields the current local time instead of a value built
                    // from the fields.
                    return DateTime.Now;
            }
        }
    }

    public DateTimeGroupingType GroupingType
    {
        get { return groupingType; }
        set { groupingType = value; }
    }

    public int Year
    {
        get { return year; }
        set { year = (ushort)value; }
    }

    public int Month
    {
        get { return month; }
        set { month = (byte)value; }
    }

    public int Day
    {
        get { return day; }
        set { day = (byte)value; }
    }

    public int Hour
    {
        get { return hour; }
        set { hour = (byte)value; }
    }

    public int Minute
    {
        get { return minute; }
        set { minute = (byte)value; }
    }

    public int Second
    {
        get { return second; }
        set { second = (byte)value; }
    }
}
