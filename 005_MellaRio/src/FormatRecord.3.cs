/*
 * Holds a date and time split into year-to-second fields, plus a granularity that decides how many
 * of those fields count. The two Matches overloads compare a cell's date or a boxed DateTime
 * against the stored fields, from the year down to the granularity's finest field. Value rebuilds
 * a DateTime in which the finer fields take their lowest value. The fields are filled through the
 * seven-argument constructor, the properties or CopyFrom, and must be set before Value or Matches
 * gives a meaningful answer.
 */
using System;

internal partial class FormatRecord
{
    #region Member variables

    /// <summary>
    /// Picks the finest field compared: Type4 seconds, Type2 minutes, Type1 hours, Type0 day, Type3
    /// month, Type5 year; any other value makes both Matches overloads return false.
    /// </summary>
    private Alignment2 granularity;
    /// <summary>
    /// Stored narrowed to ushort, and the other parts to byte; the int-typed constructor and
    /// properties cast on the way in.
    /// </summary>
    private ushort year;
    private byte month;
    private byte day;
    private byte hour;
    private byte minute;
    private byte second;
    #endregion


    #region Methods
    /// <summary>
    /// Copies every field, granularity included, so both records then match the same dates; a null
    /// source throws NullReferenceException.
    /// </summary>
    internal void CopyFrom(FormatRecord source)
    {
        granularity = source.granularity;
        year = source.year;
        month = source.month;
        day = source.day;
        hour = source.hour;
        minute = source.minute;
        second = source.second;
    }

    /// <summary>
    /// Initialize a new instance of the FormatRecord with default parameter
    /// </summary>
    internal FormatRecord()
    {
    }

    /// <summary>
    /// Only cells whose value type is Datatype1 or Datatype4 are read as dates; any other type
    /// returns false without calling GetDateTimeValue.
    /// </summary>
    internal bool Matches(Cell2 cell)
    {
        CellValueType2 valueType = cell.GetValueType();
        switch (valueType)
        {
            case CellValueType2.Datatype1:
            case CellValueType2.Datatype4:
                {
                    DateTime date = cell.GetDateTimeValue();
                    Alignment2 currentGranularity = granularity;
                    switch (currentGranularity)
                    {
                        case Alignment2.Type4:
                            {
                            bool result;
                                // Seconds are compared only after the year through the minute
                                // agree, so the whole time must be equal.
                                if (date.Year == year && date.Month == month && date.Day == day && date.Hour == hour && date.Minute == minute)
                                {
                                    result = (date.Second == second);
                                }
                                else
                                {
                                    result = false;
                                }
                                return result;
                            }
                        // Seconds are ignored, so with stored minute 30 any time from 30:00 to
                        // 30:59 of that hour matches.
                        case Alignment2.Type2:
                            return date.Year == year && date.Month == month && date.Day == day && date.Hour == hour && date.Minute == minute;
                        case Alignment2.Type1:
                            // Example: with stored hour 9, a cell time of 9:59 matches but 10:00
                            // does not.
                            return date.Year == year && date.Month == month && date.Day == day && date.Hour == hour;
                        case Alignment2.Type0:
                            return date.Year == year && date.Month == month && date.Day == day;
                        case Alignment2.Type3:
                            return date.Year == year && date.Month == month;
                        case Alignment2.Type5:
                            return date.Year == year;
                    }
                    // Reached when the granularity is none of the six listed values.
                    return false;
                }
        }
        return false;
    }

    /// <summary>
    /// 判断是否与指定对象相等
    /// </summary>
    /// <param name="value">指定对象</param>
    /// <returns>相等则返回true，否则返回false</returns>
    internal bool Matches(object value)
    {
        // The cast unboxes, so a value that is not a DateTime throws InvalidCastException and null
        // throws NullReferenceException, rather than returning false.
        DateTime d = (DateTime)value;
        // Applies the same field-by-field rules as the Cell2 overload, directly to the given
        // DateTime.
        switch (granularity)
        {
            case Alignment2.Type4:
                {
                    if (d.Year == year &&
                        d.Month == month &&
                        d.Day == day &&
                        d.Hour == hour &&
                        d.Minute == minute)
                    {
                        return (d.Second == second);
                    }
                    return false;
                }
            case Alignment2.Type2:
                {
                    if (d.Year == year &&
                        d.Month == month &&
                        d.Day == day &&
                        d.Hour == hour)
                    {
                        return (d.Minute == minute);
                    }
                    return false;
                }
            case Alignment2.Type1:
                {
                    if (d.Year == year &&
                        d.Month == month &&
                        d.Day == day &&
                        d.Hour == hour )
                    {
                        return true;
                    }
                    return false;
                }
            case Alignment2.Type0:
                {
                    if (d.Year == year &&
                        d.Month == month &&
                        d.Day == day)
                    {
                        return true;
                    }
                    return false;
                }
            case Alignment2.Type3:
                {
                    if (d.Year == year &&
                        d.Month == month)
                    {
                        return true;
                    }
                    return false;
                }
            case Alignment2.Type5:
                {
                    if (d.Year == year)
                    {
                        return true;
                    }
                    return false;
                }
        }

        return false;
    }

    /// <summary>
    /// Drops the fields finer than the granularity: Type3 gives day 1 at midnight, Type5 gives
    /// January 1, and Type1 zeroes the minutes and seconds.
    /// </summary>
    public DateTime Value
    {
        get
        {
            switch (granularity)
            {
                case Alignment2.Type4:
                    // Throws ArgumentOutOfRangeException when the stored parts form no valid date,
                    // such as month 0 or day 31 in a 30-day month; the default constructor leaves
                    // year 0, which is rejected too.
                    return new DateTime(year, month, day, hour, minute, second);
                case Alignment2.Type1:
                    return new DateTime(year, month, day, hour, 0, 0);
                case Alignment2.Type0:
                    return new DateTime(year, month, day);
                case Alignment2.Type3:
                    return new DateTime(year, month, 1);
                case Alignment2.Type5:
                    return new DateTime(year, 1, 1);
                case Alignment2.Type2:
                    return new DateTime(year, month, day, hour, minute, 0);
            }

            // An unrecognised granularity falls back to the current local time, so the result then
            // changes from one read to the next.
            return DateTime.Now;
        }
    }
    #endregion
    /// <summary>
    ///  Initialize a new instance of the FormatRecord
    /// </summary>
    public FormatRecord(Alignment2 granularity, int year, int month, int day, int hour, int minute, int second)
    {
        this.granularity = granularity;
        // In the default unchecked context the narrowing casts keep only the low bits, so month
        // 300 becomes 44; nothing is range-checked here, and invalid parts only surface later in
        // Value.
        this.year = (ushort)year;
        this.month = (byte)month;
        this.day = (byte)day;
        this.hour = (byte)hour;
        this.minute = (byte)minute;
        this.second = (byte)second;
    }


    /// <summary>
    /// The granularity of the time value
    /// </summary>
    public Alignment2 Granularity
    {
        get { return granularity; }
        set { granularity = value; }
    }

    /// <summary>
    /// The year value
    /// </summary>
    public int Year
    {
        get { return year; }
        set { year = (ushort)value; }
    }

    /// <summary>
    /// The month value
    /// </summary>
    public int Month
    {
        get { return month; }
        set { month = (byte)value; }
    }

    /// <summary>
    /// Like the other part properties, the setter truncates to byte and accepts values such as 0 or
    /// 40 that no date can hold.
    /// </summary>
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
