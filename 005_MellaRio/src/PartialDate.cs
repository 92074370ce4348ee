/// <summary>
/// Holds a date and time whose significance stops at a chosen precision, from year down to second,
/// and tests DateTime values against it. Matches and Equals compare components from the year
/// downward and stop at the precision level, so finer fields are ignored. ToDateTime rebuilds a
/// full DateTime by filling the ignored fields with their lowest values. Components are stored
/// narrowed to ushort and byte, so every setter and the constructor cast their int arguments.
/// </summary>
internal class PartialDate
{
    private BorderStyle3 precision;

    private ushort year;

    private byte month;

    private byte day;

    private byte hour;

    private byte minute;

    private byte second;

    internal void CopyFrom(PartialDate source)
    {
        precision = source.precision;
        year = source.year;
        month = source.month;
        day = source.day;
        hour = source.hour;
        minute = source.minute;
        second = source.second;
    }

    internal PartialDate()
    {
    }

    internal bool Matches(CellRecord2 cell)
    {
        // Only numeric or date cells are considered; any other kind of cell never matches.
        CellKind kind = cell.sei();
        if (kind != CellKind.Number && kind != CellKind.DateTime)
        {
            return false;
        }
        System.DateTime dateTime = cell.sdx();
        // With precision Month, stored year 2020 and month 3, a cell holding 2020-03-17 14:05
        // matches because day and time are not compared.
        switch (precision)
        {
            case BorderStyle3.Year:
                return dateTime.Year == year;
            case BorderStyle3.Month:
                return dateTime.Year == year && dateTime.Month == month;
            case BorderStyle3.Day:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day;
            case BorderStyle3.Hour:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour;
            case BorderStyle3.Minute:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour && dateTime.Minute == minute;
            case BorderStyle3.Second:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour && dateTime.Minute == minute && dateTime.Second == second;
            default:
                // A precision value outside the six listed levels matches nothing.
                return false;
        }
    }

    /// <summary>
    /// Hides object.Equals rather than overriding it, so it runs only when called through a
    /// PartialDate reference; it applies the same precision rules as Matches.
    /// </summary>
    internal new bool Equals(object value)
    {
        // Unboxing throws InvalidCastException for a non-DateTime argument and
        // NullReferenceException for null.
        System.DateTime dateTime = (System.DateTime)value;
        switch (precision)
        {
            case BorderStyle3.Year:
                return dateTime.Year == year;
            case BorderStyle3.Month:
                return dateTime.Year == year && dateTime.Month == month;
            case BorderStyle3.Day:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day;
            case BorderStyle3.Hour:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour;
            case BorderStyle3.Minute:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour && dateTime.Minute == minute;
            case BorderStyle3.Second:
                return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour && dateTime.Minute == minute && dateTime.Second == second;
            default:
                return false;
        }
    }

    public System.DateTime ToDateTime
    {
        get
        {
            // Fields below the precision become 1 for month and day and 0 for time parts, so Month
            // precision with 2020 and 3 gives 2020-03-01 00:00:00; out-of-range stored parts make
            // the DateTime constructor throw ArgumentOutOfRangeException.
            switch (precision)
            {
                case BorderStyle3.Year:
                    return new System.DateTime(year, 1, 1);
                case BorderStyle3.Month:
                    return new System.DateTime(year, month, 1);
                case BorderStyle3.Day:
                    return new System.DateTime(year, month, day);
                case BorderStyle3.Hour:
                    return new System.DateTime(year, month, day, hour, 0, 0);
                case BorderStyle3.Minute:
                    return new System.DateTime(year, month, day, hour, minute, 0);
                case BorderStyle3.Second:
                    return new System.DateTime(year, month, day, hour, minute, second);
                default:
                    // An unrecognised precision yields the current local time, so repeated reads
                    // can differ.
                    return System.DateTime.Now;
            }
        }
    }

    /// <summary>
    /// Values are narrowed without range checks; in the default unchecked context a month of 300 is
    /// stored as 44.
    /// </summary>
    public PartialDate(BorderStyle3 precision, int year, int month, int day, int hour, int minute, int second)
    {
        this.precision = precision;
        this.year = (ushort)year;
        this.month = (byte)month;
        this.day = (byte)day;
        this.hour = (byte)hour;
        this.minute = (byte)minute;
        this.second = (byte)second;
    }

    public BorderStyle3 Precision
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
            // Values above 65535 wrap on the ushort cast, for example 70000 becomes 4464.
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
