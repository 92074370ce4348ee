using System;

/// <summary>
/// Defines a single date/time value.
/// </summary>
internal class PartialDateTime
{
	/// <summary>
	/// Decides which fields take part in matching and conversion; fields finer than the precision
	/// are stored but ignored.
	/// </summary>
	private TimePrecision precision;

	private ushort year;

	private byte month;

	private byte day;

	private byte hour;

	private byte minute;

	private byte second;

	/// <summary>
	/// Copies the values of another <see cref="PartialDateTime" /> object.
	/// </summary>
	/// <param name="other">A source <see cref="PartialDateTime" /> object.</param>
	internal void CopyFrom(PartialDateTime other)
	{
		// Copies every field, including those finer than the precision, so a later precision
		// change sees the same values as the source.
		precision = other.precision;
		year = other.year;
		month = other.month;
		day = other.day;
		hour = other.hour;
		minute = other.minute;
		second = other.second;
	}

	/// <summary>
	/// Initializes a new instance of the PartialDateTime class.
	/// </summary>
	internal PartialDateTime()
	{
	}

	/// <summary>
	/// Defines whether the date value of the provided cell matches the <see cref="PartialDateTime" />.
	/// </summary>
	/// <param name="cell">A cell to check.</param>
	/// <returns>True if the cell holds a date that matches the <see cref="PartialDateTime" />; otherwise, false.</returns>
	internal bool MatchesSource(Cell cell)
	{
		CellValueKind2 kind = cell.GetValueKind();
		// A Number cell is read as a date too, so a plain numeric cell can match; any other kind
		// never matches.
		if (kind != CellValueKind2.DateTime && kind != CellValueKind2.Number)
		{
			return false;
		}
		DateTime dateTime = cell.GetDateTimeValue();
		// Each case compares only the fields down to the precision, so with Month precision any
		// day and time in that month matches.
		switch (this.precision)
		{
		case TimePrecision.Day:
			return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day;
		case TimePrecision.Hour:
			return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour;
		case TimePrecision.Minute:
			return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour && dateTime.Minute == minute;
		case TimePrecision.Month:
			return dateTime.Year == year && dateTime.Month == month;
		case TimePrecision.Second:
			return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour && dateTime.Minute == minute && dateTime.Second == second;
		case TimePrecision.Year:
			return dateTime.Year == year;
		// An unset or unknown precision never matches.
		default:
			return false;
		}
	}

	/// <summary>
	/// Defines whether the <see cref="PartialDateTime" /> matches the provided <c>value</c>.
	/// </summary>
	/// <param name="value">A <c>value</c> to check.</param>
	/// <returns>True if the <c>value</c> matches the <see cref="PartialDateTime" />; otherwise, false.</returns>
	internal bool MatchesObject(object value)
	{
		// The cast throws if value is not a boxed DateTime, and a null value throws as well; no
		// kind check is made here.
		DateTime dateTime = (DateTime)value;
		switch (this.precision)
		{
		case TimePrecision.Day:
			return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day;
		case TimePrecision.Hour:
			return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour;
		case TimePrecision.Minute:
			return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour && dateTime.Minute == minute;
		case TimePrecision.Month:
			return dateTime.Year == year && dateTime.Month == month;
		case TimePrecision.Second:
			return dateTime.Year == year && dateTime.Month == month && dateTime.Day == day && dateTime.Hour == hour && dateTime.Minute == minute && dateTime.Second == second;
		case TimePrecision.Year:
			return dateTime.Year == year;
		default:
			return false;
		}
	}

	/// <summary>
	/// Gets the date/time value of the <see cref="PartialDateTime" />.
	/// </summary>
	public DateTime ToDateTime()
	{
		// Fields below the precision are filled with their minimum, so Month precision for year
		// 2020 and month 5 gives 1 May 2020 at midnight.
		return this.precision switch
		{
			TimePrecision.Day => new DateTime(year, month, day), 
			TimePrecision.Hour => new DateTime(year, month, day, hour, 0, 0), 
			TimePrecision.Minute => new DateTime(year, month, day, hour, minute, 0), 
			TimePrecision.Month => new DateTime(year, month, 1), 
			TimePrecision.Second => new DateTime(year, month, day, hour, minute, second), 
			TimePrecision.Year => new DateTime(year, 1, 1), 
			_ => DateTime.Now, 
		};
	}

	/// <summary>
	/// Initializes a new instance of the PartialDateTime class
	/// </summary>
	public PartialDateTime(TimePrecision precision, int year, int month, int day, int hour, int minute, int second)
	{
		this.precision = precision;
		// The casts keep only the low bits, so out-of-range input wraps instead of failing; a
		// month of 256 is stored as 0 and ToDateTime then throws.
		this.year = (ushort)year;
		this.month = (byte)month;
		this.day = (byte)day;
		this.hour = (byte)hour;
		this.minute = (byte)minute;
		this.second = (byte)second;
	}

	/// <summary>
	/// Gets the precision of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The precision.</value>
	public TimePrecision get_Precision()
	{
		return precision;
	}

	/// <summary>
	/// Sets the precision of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The precision.</value>
	public void set_Precision(TimePrecision value)
	{
		precision = value;
	}

	/// <summary>
	/// Gets year of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The year value.</value>
	public int get_Year()
	{
		return year;
	}

	/// <summary>
	/// Sets year of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The year value.</value>
	public void set_Year(int value)
	{
		// Wraps above 65535 like the constructor, with no range check.
		year = (ushort)value;
	}

	/// <summary>
	/// Gets month of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The month value.</value>
	public int get_Month()
	{
		return month;
	}

	/// <summary>
	/// Sets month of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The month value.</value>
	public void set_Month(int value)
	{
		// Wraps like the constructor; an invalid month is only found when ToDateTime builds a
		// DateTime.
		month = (byte)value;
	}

	/// <summary>
	/// Gets day of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The day value.</value>
	public int get_Day()
	{
		return day;
	}

	/// <summary>
	/// Sets day of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The day value.</value>
	public void set_Day(int value)
	{
		day = (byte)value;
	}

	/// <summary>
	/// Gets hour of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The hour value.</value>
	public int get_Hour()
	{
		return hour;
	}

	/// <summary>
	/// Sets hour of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The hour value.</value>
	public void set_Hour(int value)
	{
		hour = (byte)value;
	}

	/// <summary>
	/// Gets minute of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The minute value.</value>
	public int get_Minute()
	{
		return minute;
	}

	/// <summary>
	/// Sets minute of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The minute value.</value>
	public void set_Minute(int value)
	{
		minute = (byte)value;
	}

	/// <summary>
	/// Gets second of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The second value.</value>
	public int get_Second()
	{
		return second;
	}

	/// <summary>
	/// Sets second of <see cref="PartialDateTime" />.
	/// </summary>
	/// <value>The second value.</value>
	public void set_Second(int value)
	{
		second = (byte)value;
	}
}
