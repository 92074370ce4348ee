/*
 * Date and time helpers for worksheet-style functions, working on DateTime values and on numeric
 * day serials that DateConverter.avft converts in both directions. ParseDatePart turns text,
 * numbers or errors into one date or time field. Days360US, Days360European and the day counts
 * feed YearFraction. The business-day helpers support AddWorkdaysSkippingHolidays and
 * CountWorkdaysBetween. BuildResultGrid runs ConvertDateParts over each cell of three equally
 * shaped year, month and day grids. The three static error and setting values are the only shared
 * state, and they are read-only.
 */
using System;

internal class DateCalculations
{
	private static readonly ErrorValue NumError = (ErrorValue)5;

	private static readonly ErrorValue ValueError = (ErrorValue)8;

	/// <summary>
	/// Compared with context.zrl() to decide whether text is first tried with DateTime.Parse before
	/// the numeric-serial path.
	/// </summary>
	private static readonly CalendarSetting ParseTextAsDate = (CalendarSetting)49;

	/// <summary>
	/// DayOfWeek counts Sunday as 0. Return type 2 maps Monday..Sunday to 1..7, type 3 maps them to
	/// 0..6, and any other type maps Sunday..Saturday to 1..7. For example, Sunday with type 3
	/// gives day -1, which becomes 6.
	/// </summary>
	internal static object DayOfWeekNumber(int returnType, DateTime date)
	{
		int day = (int)date.DayOfWeek;
		switch (returnType)
		{
			case 2:
				if (day != 0)
				{
					return (double)day;
				}
				return 7d;
			case 3:
				day--;
				if (day >= 0)
				{
					return (double)day;
				}
				return 6d;
			default:
				return (double)(day + 1);
		}
	}

	/// <summary>
	/// Part selects the field: 0 day, 1 month, 2 year, 3 second, 4 minute, 5 hour. An incoming
	/// ErrorValue is passed straight back.
	/// </summary>
	internal static object ParseDatePart(int part, object value, CalendarContext context)
	{
		DateTime date = DateTime.Now;
		double serial = 0d;
		bool parsed = false;
		if (value != null)
		{
			if (value is ErrorValue)
			{
				return value;
			}
			if (value is string)
			{
				string text = (string)value;
				if (context.zrl() == ParseTextAsDate)
				{
					try
					{
						date = DateTime.Parse(text);
						parsed = true;
					}
					catch
					{
					}
				}
				if (!parsed)
				{
					// Text the validator accepts is read as a serial. A negative serial, or one
					// above 2958465.99, gives NumError. Zero leaves parsed false, and a
					// double.Parse failure falls back to date parsing.
					if (NameValidator2.bbjl(text))
					{
						try
						{
							serial = double.Parse(text);
							if (serial < 0d)
							{
								return NumError;
							}
							if (serial != 0d)
							{
								if (serial > 2958465.99)
								{
									return NumError;
								}
								date = DateConverter.avft(serial, context.zqe());
								parsed = true;
							}
						}
						catch
						{
							try
							{
								date = DateTime.Parse(text);
								parsed = true;
							}
							catch
							{
								return ValueError;
							}
						}
					}
					else
					{
						try
						{
							date = DateTime.Parse(text);
							parsed = true;
						}
						catch
						{
							return ValueError;
						}
					}
				}
			}
			else
			{
				// Non-text values go through ValueConverter.amix and must come back as a double or
				// an ErrorValue, because of the cast below. They get the same range checks as
				// numeric text.
				value = ValueConverter.amix(value, context.zqe());
				if (value is ErrorValue)
				{
					return value;
				}
				serial = (double)value;
				if (serial < 0d)
				{
					return NumError;
				}
				if (serial != 0d)
				{
					if (serial > 2958465.99)
					{
						return NumError;
					}
					date = DateConverter.avft(serial, context.zqe());
					parsed = true;
				}
			}
		}
		// Null input or a zero serial gives fixed fields without converting. For example, part 2
		// gives 1900 and part 1 gives 1.
		if (!parsed && serial == 0d)
		{
			switch (part)
			{
				case 0:
					return 0d;
				case 1:
					return 1d;
				case 2:
					return 1900d;
				case 3:
					return 0d;
				case 4:
					return 0d;
				case 5:
					return 0d;
				default:
					return ValueError;
			}
		}
		switch (part)
		{
			case 0:
				return (double)date.Day;
			case 1:
				return (double)date.Month;
			case 2:
				return (double)date.Year;
			case 3:
			{
				// Seconds round up when the milliseconds are over 500, so 12.7 s gives 13.
				double seconds = date.Second;
				int roundUp = date.Millisecond > 500 ? 1 : 0;
				return seconds + roundUp;
			}
			case 4:
				return (double)date.Minute;
			case 5:
				return (double)date.Hour;
			default:
				return ValueError;
		}
	}

	/// <summary>
	/// Gregorian rule: century years must divide by 400, so 1900 is not a leap year and 2000 is.
	/// </summary>
	internal static bool IsLeapYear(int year)
	{
		if (year % 100 == 0)
		{
			return year % 400 == 0;
		}
		return year % 4 == 0;
	}

	/// <summary>
	/// 30/360 count: days left in the start month against a 30-day month, plus 30 for each
	/// remaining month of the start year, 360 for each full year between, 30 for each month before
	/// the end month, and the end day capped at 30. For example, 15 Jan 2020 to 31 Mar 2021 gives
	/// 15 + 330 + 0 + 60 + 30 = 435.
	/// </summary>
	internal static double Days360European(double startSerial, double endSerial, bool use1904)
	{
		DateTime startDate = DateConverter.avft(startSerial, use1904);
		DateTime endDate = DateConverter.avft(endSerial, use1904);
		int days = 0;
		if (endDate == startDate)
		{
			if (endDate.Day <= 30)
			{
				return endSerial - startSerial;
			}
			return 0d;
		}
		if (startDate.Day < 30)
		{
			days = 30 - startDate.Day;
		}
		if (startDate.Month != 12)
		{
			days += (12 - startDate.Month) * 30;
		}
		days += 360 * (endDate.Year - startDate.Year - 1);
		days += 30 * (endDate.Month - 1);
		days += endDate.Day > 30 ? 30 : endDate.Day;
		return days;
	}

	/// <summary>
	/// Same sum as Days360European, with two differences. A start on the last day of February
	/// counts as day 30. An end day of 31 is capped only when the start day is already 30 or more,
	/// or when both dates are February month-ends.
	/// </summary>
	internal static double Days360US(double startSerial, double endSerial, bool use1904)
	{
		DateTime startDate = DateConverter.avft(startSerial, use1904);
		DateTime endDate = DateConverter.avft(endSerial, use1904);
		int days = 0;
		if (endDate == startDate)
		{
			if (endDate.Day <= 30)
			{
				return endSerial - startSerial;
			}
			return 0d;
		}
		bool startFebEnd = startDate.Month == 2 && startDate.Day == DateTime.DaysInMonth(startDate.Year, 2);
		int startDay = startFebEnd ? 30 : startDate.Day;
		if (startDay < 30)
		{
			days = 30 - startDay;
		}
		if (startDate.Month != 12)
		{
			days += (12 - startDate.Month) * 30;
		}
		days += 360 * (endDate.Year - startDate.Year - 1);
		days += 30 * (endDate.Month - 1);
		days += (endDate.Day > 30 && startDay >= 30) || (startFebEnd && endDate.Month == 2 && endDate.Day == DateTime.DaysInMonth(endDate.Year, 2)) ? 30 : endDate.Day;
		return days;
	}

	/// <summary>
	/// Both serials are truncated to whole days. Basis 0 is US 30/360, 1 divides actual days by 366
	/// or 365 from the end year, 2 and 3 divide actual days by 360 and 365, and 4 is European
	/// 30/360. Any other basis returns 0. For example, 183 days ending in 2024 under basis 1 gives
	/// 0.5.
	/// </summary>
	internal static object YearFraction(DateTime startDate, DateTime endDate, int basis, bool use1904)
	{
		double start = (int)DateConverter.avft(startDate, use1904);
		double end = (int)DateConverter.avft(endDate, use1904);
		int daysInYear;
		switch (basis)
		{
			case 0:
				return Days360US(start, end, use1904) / 360d;
			case 1:
				if (IsLeapYear(endDate.Year))
				{
					daysInYear = 366;
				}
				else
				{
					daysInYear = 365;
				}
				return (end - start) / daysInYear;
			case 2:
				return (end - start) / 360d;
			case 3:
				return (end - start) / 365d;
			case 4:
				return Days360European(start, end, use1904) / 360d;
			default:
				return 0d;
		}
	}

	internal static double WeekOfYear(DateTime date, int returnType)
	{
		DateTime yearStart = new DateTime(date.Year, 1, 1);
		TimeSpan elapsed = date - yearStart;
		int dayOfYear = (int)elapsed.TotalDays + 1;
		int firstDay = (int)yearStart.DayOfWeek;
		int weekStart = 0;
		// WeekStart uses DayOfWeek numbering. Types 2, 11 and 21 start weeks on Monday, 12 to 16
		// on Tuesday to Saturday, and every other type on Sunday.
		switch (returnType)
		{
			case 2:
			case 11:
			case 21:
				weekStart = 1;
				break;
			case 12:
				weekStart = 2;
				break;
			case 13:
				weekStart = 3;
				break;
			case 14:
				weekStart = 4;
				break;
			case 15:
				weekStart = 5;
				break;
			case 16:
				weekStart = 6;
				break;
		}
		// Offset is the number of days from 1 January to the first weekStart day, or 7 when 1
		// January is that day. Take 2023, where 1 January is a Sunday, with Sunday weeks: offset
		// 7. 1 January gives -6, week 1. 8 January gives 1, week 2.
		int offset;
		if (weekStart == firstDay)
		{
			offset = 7;
		}
		else if (weekStart >= firstDay)
		{
			offset = weekStart - firstDay;
		}
		else
		{
			offset = 7 - (firstDay - weekStart);
		}
		dayOfYear -= offset;
		int week = dayOfYear / 7 + 1;
		if (dayOfYear % 7 > 0)
		{
			week++;
		}
		return week;
	}

	/// <summary>
	/// Returns true for equal serials. Otherwise it returns true only when the dates are at most 7
	/// days apart and the start weekday number is below the end weekday number, so no
	/// Saturday-to-Sunday change lies between them.
	/// </summary>
	internal static bool SpansWeekBoundary(DateTime startDate, DateTime endDate, double startSerial, double endSerial)
	{
		if (startSerial == endSerial)
		{
			return true;
		}
		if (endSerial - startSerial > 7d)
		{
			return false;
		}
		int startDay = (int)startDate.DayOfWeek;
		int endDay = (int)endDate.DayOfWeek;
		if (startDay < endDay)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds the remaining 0 to 4 workdays, jumping over one weekend when the move crosses it. For
	/// example, Thursday (4) plus 3: only 2 days remain to Saturday, so 5 days are added and the
	/// result is Tuesday.
	/// </summary>
	internal static DateTime AddBusinessDaysForward(DateTime date, int days)
	{
		DayOfWeek dayOfWeek = date.DayOfWeek;
		// A start on a weekend first moves to Monday: Sunday with 0 days gives Monday, and so does
		// Saturday with 0.
		if (dayOfWeek == DayOfWeek.Sunday)
		{
			if (days <= 5)
			{
				return date.AddDays((double)(1 + days));
			}
			return date.AddDays((double)(days + 2));
		}
		if (dayOfWeek == DayOfWeek.Saturday)
		{
			return date.AddDays((double)(days + 2));
		}
		int daysToSaturday = 6 - (int)date.DayOfWeek;
		if (daysToSaturday <= days)
		{
			return date.AddDays((double)(days + 2));
		}
		return date.AddDays((double)days);
	}

	/// <summary>
	/// Mirror of AddBusinessDaysForward. A Monday start with days above 0 jumps back over the
	/// weekend. A Saturday with 0 days lands on Friday. A weekday whose number is at most days also
	/// crosses a weekend, so Wednesday (3) minus 3 gives the Friday before.
	/// </summary>
	internal static DateTime AddBusinessDaysBackward(DateTime date, int days)
	{
		DayOfWeek dayOfWeek = date.DayOfWeek;
		if (dayOfWeek == DayOfWeek.Sunday || (dayOfWeek == DayOfWeek.Monday && days > 0))
		{
			return date.AddDays((double)(-(days + 2)));
		}
		if (dayOfWeek == DayOfWeek.Saturday)
		{
			return date.AddDays((double)(-(days + 1)));
		}
		int dayNumber = (int)date.DayOfWeek;
		if (dayNumber <= days)
		{
			return date.AddDays((double)(-(days + 2)));
		}
		return date.AddDays((double)(-days));
	}

	internal static object AddWorkdaysSkippingHolidays(DateTime startDate, int workdays, DateTime[] holidays)
	{
		if (workdays > 0)
		{
			// Each 5 workdays become 7 calendar days, and the helper adds the remainder.
			int weeks = workdays / 5;
			int remainder = workdays % 5;
			DateTime result = startDate.AddDays((double)(weeks * 7));
			result = AddBusinessDaysForward(result, remainder);
			if (holidays == null)
			{
				return result;
			}
			// Each weekday holiday in (startDate, result] pushes the result one workday on, with
			// Friday moving to Monday. Result grows inside the loop, so a later array entry can
			// fall into the widened range, while earlier entries are not checked again.
			for (int i = 0; i < holidays.Length; i++)
			{
				DayOfWeek holidayDay = holidays[i].DayOfWeek;
				if (holidayDay == DayOfWeek.Sunday || holidayDay == DayOfWeek.Saturday)
				{
					continue;
				}
				if (holidays[i] > startDate && holidays[i] <= result)
				{
					DayOfWeek resultDay = result.DayOfWeek;
					if (resultDay == DayOfWeek.Sunday)
					{
						result = result.AddDays(1d);
					}
					else if (resultDay == DayOfWeek.Friday)
					{
						result = result.AddDays(3d);
					}
					else if (resultDay == DayOfWeek.Saturday)
					{
						result = result.AddDays(2d);
					}
					else
					{
						result = result.AddDays(1d);
					}
				}
			}
			return result;
		}
		// Zero or negative workdays go backward. For example, -7 moves back one week and then 2
		// business days. Holidays in (backResult, startDate] push the result one workday earlier,
		// with Monday moving to Friday.
		int backWeeks = -workdays / 5;
		int backRemainder = -workdays % 5;
		DateTime backResult = startDate.AddDays((double)(-backWeeks * 7));
		backResult = AddBusinessDaysBackward(backResult, backRemainder);
		if (holidays == null)
		{
			return backResult;
		}
		for (int j = 0; j < holidays.Length; j++)
		{
			DayOfWeek holidayDay = holidays[j].DayOfWeek;
			if (holidayDay == DayOfWeek.Sunday || holidayDay == DayOfWeek.Saturday)
			{
				continue;
			}
			if (holidays[j] > backResult && holidays[j] <= startDate)
			{
				DayOfWeek resultDay = backResult.DayOfWeek;
				if (resultDay == DayOfWeek.Sunday)
				{
					backResult = backResult.AddDays(-2d);
				}
				else if (resultDay == DayOfWeek.Monday)
				{
					backResult = backResult.AddDays(-3d);
				}
				else if (resultDay == DayOfWeek.Saturday)
				{
					backResult = backResult.AddDays(-1d);
				}
				else
				{
					backResult = backResult.AddDays(-1d);
				}
			}
		}
		return backResult;
	}

	internal static object CountWorkdaysBetween(DateTime startDate, DateTime endDate, DateTime[] holidays, bool use1904)
	{
		double startSerial = (int)DateConverter.avft(startDate, use1904);
		double endSerial = (int)DateConverter.avft(endDate, use1904);
		// Inclusive day count, so equal dates give 1. When the end is earlier, the dates are
		// swapped, the count is recomputed and the sign is flipped at the end.
		int days = (int)(endSerial - startSerial + 1d);
		bool reversed = false;
		if (days <= 0)
		{
			days = -days;
			reversed = true;
			DateTime swapDate = startDate;
			startDate = endDate;
			endDate = swapDate;
			double swapSerial = startSerial;
			startSerial = endSerial;
			endSerial = swapSerial;
			days = (int)(endSerial - startSerial + 1d);
		}
		// Inside one week, the count drops by one for a Sunday start, one for a Saturday end, and
		// one for each weekday holiday.
		if (SpansWeekBoundary(startDate, endDate, startSerial, endSerial))
		{
			if (startDate.DayOfWeek == DayOfWeek.Sunday)
			{
				days--;
			}
			if (endDate.DayOfWeek == DayOfWeek.Saturday)
			{
				days--;
			}
			days -= CountWeekdayHolidays(startDate, endDate, holidays);
			if (reversed)
			{
				return -days;
			}
			return days;
		}
		// Otherwise the partial first week up to Saturday and the partial last week from Sunday
		// are removed from days and counted separately, and the whole weeks left add 5 each. For
		// example, Wednesday 3 Jan 2024 to Tuesday 16 Jan 2024: 14 days, minus 4 gives 10 with 3
		// workdays. Minus 3 gives 7 with 2 more workdays. One full week adds 5, for 10.
		days -= 7 - (int)startDate.DayOfWeek;
		double workdays = 0d;
		int startDay = (int)startDate.DayOfWeek;
		switch (startDay)
		{
			case 0:
			case 1:
				workdays += 5d;
				break;
			default:
				workdays += 6 - (int)startDate.DayOfWeek;
				break;
		}
		days -= (int)endDate.DayOfWeek + 1;
		int endDay = (int)endDate.DayOfWeek;
		if (endDay != 0)
		{
			if (endDay != 6)
			{
				workdays += (int)endDate.DayOfWeek;
			}
			else
			{
				workdays += 5d;
			}
		}
		workdays += days / 7 * 5;
		if (holidays != null)
		{
			for (int i = 0; i < holidays.Length; i++)
			{
				DayOfWeek holidayDay = holidays[i].DayOfWeek;
				if (holidayDay == DayOfWeek.Sunday || holidayDay == DayOfWeek.Saturday)
				{
					continue;
				}
				// A holiday on the start date itself is also subtracted, because the test
				// includes the start.
				if (holidays[i] >= startDate && holidays[i] <= endDate)
				{
					workdays--;
				}
			}
		}
		if (reversed)
		{
			return -workdays;
		}
		return workdays;
	}

	/// <summary>
	/// Counts Monday-to-Friday holidays in the inclusive range, with each duplicate entry counted
	/// again. A null array gives 0.
	/// </summary>
	private static int CountWeekdayHolidays(DateTime startDate, DateTime endDate, DateTime[] holidays)
	{
		int count = 0;
		if (holidays != null)
		{
			for (int i = 0; i < holidays.Length; i++)
			{
				DayOfWeek holidayDay = holidays[i].DayOfWeek;
				if (holidayDay != DayOfWeek.Sunday && holidayDay != DayOfWeek.Saturday && holidays[i] >= startDate && holidays[i] <= endDate)
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Arguments 0, 1 and 2 are year, month and day grids. The column count comes from the first
	/// year row and is applied to every row of all three grids.
	/// </summary>
	internal static object BuildResultGrid(object[] arguments, EvaluationContext context)
	{
		object[][] years = (object[][])arguments[0];
		object[][] months = (object[][])arguments[1];
		object[][] days = (object[][])arguments[2];
		object[][] result = new object[years.Length][];
		int columnCount = years[0].Length;
		for (int row = 0; row < years.Length; row++)
		{
			result[row] = new object[columnCount];
			for (int column = 0; column < columnCount; column++)
			{
				result[row][column] = ConvertDateParts(new object[]
				{
					years[row][column],
					months[row][column],
					days[row][column]
				}, context);
			}
		}
		return result;
	}

	/// <summary>
	/// Each part may be a bool (1 or 0), an int, a double truncated toward zero, a DateTime giving
	/// its own year, month or day, or numeric text. Any other type gives ValueError.
	/// </summary>
	internal static object ConvertDateParts(object[] values, EvaluationContext context)
	{
		int[] parts = new int[3];
		for (int index = 0; index < 3; index++)
		{
			TypeCode typeCode = Type.GetTypeCode(values[index].GetType());
			switch (typeCode)
			{
				case TypeCode.Boolean:
					if (!(bool)values[index])
					{
						parts[index] = 0;
					}
					else
					{
						parts[index] = 1;
					}
					break;
				case TypeCode.Int32:
					parts[index] = (int)values[index];
					break;
				case TypeCode.Double:
					parts[index] = (int)ValueConverter4.ToDouble(values[index]);
					break;
				case TypeCode.DateTime:
					switch (index)
					{
						case 0:
							parts[0] = ((DateTime)values[0]).Year;
							break;
						case 1:
							parts[1] = ((DateTime)values[1]).Month;
							break;
						case 2:
							parts[2] = ((DateTime)values[2]).Day;
							break;
					}
					break;
				case TypeCode.String:
				{
					string text = (string)values[index];
					if (!NameValidator2.bbjl(text))
					{
						return ValueError;
					}
					parts[index] = (int)double.Parse(text);
					break;
				}
				default:
					return ValueError;
			}
		}
		if (parts[0] < 0)
		{
			return NumError;
		}
		int year = parts[0];
		// Years below 1900 are offset, so 108 becomes 2008.
		if (year < 1900)
		{
			year += 1900;
		}
		int month = parts[1];
		int day = parts[2];
		try
		{
			// Adding the parts to DateTime.MinValue lets months and days roll over. Year 2023,
			// month 14, day 1 gives 1 Feb 2024, and day 0 gives the last day of the month before.
			// A date before 1900, or one out of DateTime range, gives NumError.
			DateTime date = DateTime.MinValue.AddYears(year - 1).AddMonths(month - 1).AddDays((double)(day - 1));
			if (date.Year >= 1900)
			{
				return DateConverter.avft(date, context.afnp().zqe());
			}
			return NumError;
		}
		catch
		{
			return NumError;
		}
	}
}
