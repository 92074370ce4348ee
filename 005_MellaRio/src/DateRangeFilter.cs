/*
 * Filters spreadsheet date values against a relative or fixed date range chosen by a CellFont
 * kind, such as a given month, quarter, year, week, day or being above or below an average.
 * SetDateBounds must run first for the average kinds (const_0, const_1) and the week kinds
 * (const_4, const_20, const_29), because it stores the serial-number bounds that the match methods
 * later unbox as doubles. MatchesDate tests a DateTime and MatchesItem tests a grid cell, and both
 * use the same switch over the kinds. Most other kinds compare against DateTime.Now at the moment
 * of matching.
 */
using System;

internal class DateRangeFilter
{
	/// <summary>
	/// Selects which test MatchesDate and MatchesItem apply; const_22 and any unlisted kind match
	/// everything.
	/// </summary>
	private CellFont range;

	/// <summary>
	/// Boxed double: the column average for const_0/const_1, or the first whole-day serial of the
	/// week for the week kinds.
	/// </summary>
	private object startDate;

	/// <summary>
	/// Boxed double holding the last whole-day serial of the week; only the week kinds set or read
	/// it.
	/// </summary>
	private object endDate;

	internal DateRangeFilter()
	{
	}

	internal void CopyFrom(DateRangeFilter other)
	{
		range = other.range;
		endDate = other.endDate;
		startDate = other.startDate;
	}

	public CellFont GetRange()
	{
		return range;
	}

	public void SetRange(CellFont value)
	{
		range = value;
	}

	public object GetStartDate()
	{
		return startDate;
	}

	public void SetStartDate(object value)
	{
		startDate = value;
	}

	public object GetEndDate()
	{
		return endDate;
	}

	public void SetEndDate(object value)
	{
		endDate = value;
	}

	/// <summary>
	/// Fills startDate/endDate for kinds that need precomputed bounds; other kinds leave both
	/// fields unchanged.
	/// </summary>
	internal void SetDateBounds(CellGrid grid, int column, int firstRow, int lastRow)
	{
		switch (range)
		{
		case CellFont.const_0:
		case CellFont.const_1:
		{
			// Averages only cells of kind const_4 or const_1, the same kinds MatchesItem accepts;
			// with no such cell, 0.0/0 yields NaN and every later comparison against it is false.
			int count = 0;
			double sum = 0.0;
			for (int row = firstRow; row <= lastRow; row++)
			{
				CellValue8 cellValue = grid.agpy(row, column);
				if (cellValue == null)
				{
					continue;
				}
				if (cellValue.ValueKind() == CellKind5.const_4 || cellValue.ValueKind() == CellKind5.const_1)
				{
					sum += cellValue.uba();
					count++;
				}
			}
			startDate = sum / count;
			break;
		}
		case CellFont.const_4:
		{
			// Week bounds are taken from the clock now and stay fixed until SetDateBounds runs
			// again, unlike the other kinds, which read the clock on each match.
			DateTime dateTime = DateTime.Now.AddDays(-7.0);
			// The cast to int drops the time of day, leaving a whole-day serial.
			double num = (int)DateConverter.avft(dateTime, grid.agqu().tcn().afnp().zqe());
			// DayOfWeek counts Sunday as 0, so the week runs Sunday to Saturday; a Wednesday (3)
			// at serial 45000 gives start 44997 and end 45003.
			startDate = num - (double)(int)dateTime.DayOfWeek;
			endDate = num + 6.0 - (double)(int)dateTime.DayOfWeek;
			break;
		}
		case CellFont.const_20:
		{
			DateTime dateTime2 = DateTime.Now.AddDays(7.0);
			double num2 = (int)DateConverter.avft(dateTime2, grid.agqu().tcn().afnp().zqe());
			startDate = num2 - (double)(int)dateTime2.DayOfWeek;
			endDate = num2 + 6.0 - (double)(int)dateTime2.DayOfWeek;
			break;
		}
		case CellFont.const_29:
		{
			DateTime now = DateTime.Now;
			double num3 = (int)DateConverter.avft(now, grid.agqu().tcn().afnp().zqe());
			startDate = num3 - (double)(int)now.DayOfWeek;
			endDate = num3 + 6.0 - (double)(int)now.DayOfWeek;
			break;
		}
		}
	}

	/// <summary>
	/// Returns whether a DateTime matches the range; null is treated as serial 0 instead of being
	/// rejected.
	/// </summary>
	internal bool MatchesDate(object value, bool date1904)
	{
		if (range == CellFont.const_22)
		{
			return true;
		}
		// Any non-DateTime object fails every kind except const_22.
		if (value != null && !(value is DateTime))
		{
			return false;
		}
		double serial = (value == null) ? 0.0 : DateConverter.avft((DateTime)value, date1904);
		// Unboxes startDate, so SetDateBounds or SetStartDate must have stored a double first, or
		// the unboxing fails.
		if (range == CellFont.const_0)
		{
			return serial > (double)GetStartDate();
		}
		if (range == CellFont.const_1)
		{
			return serial < (double)GetStartDate();
		}
		// Converting the serial back to a DateTime lets the calendar kinds below compare Year,
		// Month and Day with now.
		DateTime date = DateConverter.avft(serial, date1904);
		DateTime now = DateTime.Now;
		switch (range)
		{
		// Matches the month before now; if now is in January, December of last year matches.
		case CellFont.const_2:
			if (date.Year != now.Year)
			{
				if (date.Year + 1 != now.Year || date.Month != 12)
				{
					return false;
				}
				return now.Month == 1;
			}
			return date.Month + 1 == now.Month;
		case CellFont.const_3:
			// Quarter is Ceiling(month / 3): month 5 gives 1.67, which rounds up to 2. This case
			// matches the quarter before now, and Q4 of last year counts when now is in Q1.
			if (date.Year != now.Year)
			{
				if (date.Year + 1 != now.Year || Math.Ceiling((double)(date.Month / 3f)) != 4.0)
				{
					return false;
				}
				return Math.Ceiling((double)(now.Month / 3f)) == 1.0;
			}
			return Math.Ceiling((double)(date.Month / 3f)) + 1.0 == Math.Ceiling((double)(now.Month / 3f));
		case CellFont.const_4:
		case CellFont.const_20:
		case CellFont.const_29:
		{
			// Converting again and truncating drops the time of day, so any moment on the week's
			// last day still passes the endDate test.
			double day = (int)DateConverter.avft(date, date1904);
			if (!(day >= (double)startDate))
			{
				return false;
			}
			return day <= (double)endDate;
		}
		case CellFont.const_5:
			return date.Year + 1 == now.Year;
		// const_6 through const_17 match a fixed month in any year: January, then October to
		// December, then February to September.
		case CellFont.const_6:
			return date.Month == 1;
		case CellFont.const_7:
			return date.Month == 10;
		case CellFont.const_8:
			return date.Month == 11;
		case CellFont.const_9:
			return date.Month == 12;
		case CellFont.const_10:
			return date.Month == 2;
		case CellFont.const_11:
			return date.Month == 3;
		case CellFont.const_12:
			return date.Month == 4;
		case CellFont.const_13:
			return date.Month == 5;
		case CellFont.const_14:
			return date.Month == 6;
		case CellFont.const_15:
			return date.Month == 7;
		case CellFont.const_16:
			return date.Month == 8;
		case CellFont.const_17:
			return date.Month == 9;
		// Mirror of const_2: matches the month after now, wrapping from December to January of
		// next year.
		case CellFont.const_18:
			if (date.Year != now.Year)
			{
				if (date.Year - 1 != now.Year || date.Month != 1)
				{
					return false;
				}
				return now.Month == 12;
			}
			return date.Month - 1 == now.Month;
		// Matches the quarter after now, with Q1 of next year counting when now is in Q4.
		case CellFont.const_19:
			if (date.Year != now.Year)
			{
				if (date.Year - 1 != now.Year || Math.Ceiling((double)(date.Month / 3f)) != 1.0)
				{
					return false;
				}
				return Math.Ceiling((double)(now.Month / 3f)) == 4.0;
			}
			return Math.Ceiling((double)(date.Month / 3f)) - 1.0 == Math.Ceiling((double)(now.Month / 3f));
		case CellFont.const_21:
			return date.Year - 1 == now.Year;
		case CellFont.const_22:
			return true;
		// const_23 to const_26 match quarters 1 to 4 of any year.
		case CellFont.const_23:
			if (date.Month < 1)
			{
				return false;
			}
			return date.Month <= 3;
		case CellFont.const_24:
			if (date.Month < 4)
			{
				return false;
			}
			return date.Month <= 6;
		case CellFont.const_25:
			if (date.Month < 7)
			{
				return false;
			}
			return date.Month <= 9;
		// const_28 below is the same quarter of the current year only, unlike these.
		case CellFont.const_26:
			if (date.Month < 10)
			{
				return false;
			}
			return date.Month <= 12;
		case CellFont.const_27:
			if (date.Year != now.Year)
			{
				return false;
			}
			return date.Month == now.Month;
		case CellFont.const_28:
			if (date.Year != now.Year)
			{
				return false;
			}
			return Math.Ceiling((double)(date.Month / 3f)) == Math.Ceiling((double)(now.Month / 3f));
		case CellFont.const_30:
			return date.Year == now.Year;
		case CellFont.const_31:
			if (date.Year != now.Year || date.Month != now.Month)
			{
				return false;
			}
			return date.Day == now.Day;
		// date shifted back one day equals today, so this matches the day after today.
		case CellFont.const_32:
			date = date.AddDays(-1.0);
			if (date.Year != now.Year || date.Month != now.Month)
			{
				return false;
			}
			return date.Day == now.Day;
		// Matches dates from the start of the current year up to and including today.
		case CellFont.const_33:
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
		// date shifted forward one day equals today, so this matches the day before today.
		case CellFont.const_34:
			date = date.AddDays(1.0);
			if (date.Year != now.Year || date.Month != now.Month)
			{
				return false;
			}
			return date.Day == now.Day;
		// Unhandled kinds, including const_0/const_1 which returned earlier, accept every value.
		default:
			return true;
		}
	}

	/// <summary>
	/// Same test as MatchesDate, but it reads the serial from a cell, so it skips the
	/// DateTime-to-serial step; changes to one switch need matching changes in the other.
	/// </summary>
	internal bool MatchesItem(CellValue8 value, bool date1904)
	{
		if (range == CellFont.const_22)
		{
			return true;
		}
		// Only cells of kind const_1 or const_4 are tested; other kinds of non-null cells fail,
		// while a null cell is treated as serial 0.
		if (value != null && value.ValueKind() != CellKind5.const_1 && value.ValueKind() != CellKind5.const_4)
		{
			return false;
		}
		double serial = (value == null) ? 0.0 : value.uba();
		if (range == CellFont.const_0)
		{
			return serial > (double)GetStartDate();
		}
		if (range == CellFont.const_1)
		{
			return serial < (double)GetStartDate();
		}
		DateTime date = DateConverter.avft(serial, date1904);
		DateTime now = DateTime.Now;
		switch (range)
		{
		case CellFont.const_2:
			if (date.Year != now.Year)
			{
				if (date.Year + 1 != now.Year || date.Month != 12)
				{
					return false;
				}
				return now.Month == 1;
			}
			return date.Month + 1 == now.Month;
		case CellFont.const_3:
			if (date.Year != now.Year)
			{
				if (date.Year + 1 != now.Year || Math.Ceiling((double)(date.Month / 3f)) != 4.0)
				{
					return false;
				}
				return Math.Ceiling((double)(now.Month / 3f)) == 1.0;
			}
			return Math.Ceiling((double)(date.Month / 3f)) + 1.0 == Math.Ceiling((double)(now.Month / 3f));
		case CellFont.const_4:
		case CellFont.const_20:
		case CellFont.const_29:
		{
			double day = (int)DateConverter.avft(date, date1904);
			if (!(day >= (double)startDate))
			{
				return false;
			}
			return day <= (double)endDate;
		}
		case CellFont.const_5:
			return date.Year + 1 == now.Year;
		case CellFont.const_6:
			return date.Month == 1;
		case CellFont.const_7:
			return date.Month == 10;
		case CellFont.const_8:
			return date.Month == 11;
		case CellFont.const_9:
			return date.Month == 12;
		case CellFont.const_10:
			return date.Month == 2;
		case CellFont.const_11:
			return date.Month == 3;
		case CellFont.const_12:
			return date.Month == 4;
		case CellFont.const_13:
			return date.Month == 5;
		case CellFont.const_14:
			return date.Month == 6;
		case CellFont.const_15:
			return date.Month == 7;
		case CellFont.const_16:
			return date.Month == 8;
		case CellFont.const_17:
			return date.Month == 9;
		case CellFont.const_18:
			if (date.Year != now.Year)
			{
				if (date.Year - 1 != now.Year || date.Month != 1)
				{
					return false;
				}
				return now.Month == 12;
			}
			return date.Month - 1 == now.Month;
		case CellFont.const_19:
			if (date.Year != now.Year)
			{
				if (date.Year - 1 != now.Year || Math.Ceiling((double)(date.Month / 3f)) != 1.0)
				{
					return false;
				}
				return Math.Ceiling((double)(now.Month / 3f)) == 4.0;
			}
			return Math.Ceiling((double)(date.Month / 3f)) - 1.0 == Math.Ceiling((double)(now.Month / 3f));
		case CellFont.const_21:
			return date.Year - 1 == now.Year;
		case CellFont.const_22:
			return true;
		case CellFont.const_23:
			if (date.Month < 1)
			{
				return false;
			}
			return date.Month <= 3;
		case CellFont.const_24:
			if (date.Month < 4)
			{
				return false;
			}
			return date.Month <= 6;
		case CellFont.const_25:
			if (date.Month < 7)
			{
				return false;
			}
			return date.Month <= 9;
		case CellFont.const_26:
			if (date.Month < 10)
			{
				return false;
			}
			return date.Month <= 12;
		case CellFont.const_27:
			if (date.Year != now.Year)
			{
				return false;
			}
			return date.Month == now.Month;
		case CellFont.const_28:
			if (date.Year != now.Year)
			{
				return false;
			}
			return Math.Ceiling((double)(date.Month / 3f)) == Math.Ceiling((double)(now.Month / 3f));
		case CellFont.const_30:
			return date.Year == now.Year;
		case CellFont.const_31:
			if (date.Year != now.Year || date.Month != now.Month)
			{
				return false;
			}
			return date.Day == now.Day;
		case CellFont.const_32:
			date = date.AddDays(-1.0);
			if (date.Year != now.Year || date.Month != now.Month)
			{
				return false;
			}
			return date.Day == now.Day;
		case CellFont.const_33:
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
		case CellFont.const_34:
			date = date.AddDays(1.0);
			if (date.Year != now.Year || date.Month != now.Month)
			{
				return false;
			}
			return date.Day == now.Day;
		default:
			return true;
		}
	}
}
