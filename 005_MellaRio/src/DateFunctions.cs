/*
 * Implements spreadsheet-style date functions over DateTime values and serial day numbers,
 * converting between the two through DateConverter, with the use1904 flag passed through.
 * ExtractDatePart turns a cell value (error, string or number) into a date before picking one
 * component, and reports bad input as FormulaError values instead of throwing. Days360 and
 * Days360Alternate feed YearFraction, and IsWithinSameWeek feeds NetworkDays. WorkdayOffset and
 * NetworkDays skip Saturdays, Sundays and weekday holidays, and WorkdayOffset sorts the caller's
 * holiday array in place. ComposeDate builds a serial from year, month and day arguments, and
 * BuildDateArray applies it cell by cell.
 */
using System;

internal partial class DateFunctions
{
	internal static object Weekday(int returnType, DateTime date)
	{
		// DayOfWeek numbers Sunday as 0 through Saturday as 6, and each case remaps from that
		// base.
		int num = (int)date.DayOfWeek;
		switch (returnType)
		{
		// Monday becomes 0 and Sunday wraps from -1 to 6.
		case 3:
			num--;
			if (num < 0)
			{
				return 6.0;
			}
			return (double)num;
		// Monday through Saturday keep 1 to 6, and Sunday becomes 7.
		case 2:
			if (num == 0)
			{
				return 7.0;
			}
			return (double)num;
		// Any other type gives Sunday 1 through Saturday 7.
		default:
			return (double)(num + 1);
		}
	}

	/// <summary>
	/// Part selects the component: 0 day, 1 month, 2 year, 3 second, 4 minute, 5 hour; any other
	/// part gives a Value error.
	/// </summary>
	internal static object ExtractDatePart(int part, object value, CellFormat2 format)
	{
		DateTime dateTime = DateTime.Now;
		double num = 0.0;
		bool flag = false;
		if (value != null)
		{
			if (value is FormulaError)
			{
				return value;
			}
			if (value is string)
			{
				string text = (string)value;
				// In localized mode a date string is tried first, and a parse failure falls
				// through to the numeric handling below.
				if (format.EngineLanguage() == DateMode.Localized)
				{
					try
					{
						dateTime = DateTime.Parse(text);
						flag = true;
					}
					catch
					{
					}
				}
				if (!flag)
				{
					if (StringHelper.IsNumeric(text))
					{
						try
						{
							num = double.Parse(text);
							if (num < 0.0)
							{
								return FormulaError.Num;
							}
							// A zero serial leaves flag false, so the fixed defaults further down
							// are returned instead.
							if (num != 0.0)
							{
								// Serials above this upper limit are rejected with a Num error, as
								// are negative ones.
								if (num > 2958465.99)
								{
									return FormulaError.Num;
								}
								dateTime = DateConverter.FromSerial(num, format.AutoFit());
								flag = true;
							}
						}
						catch
						{
							// A string that passes IsNumeric but fails double.Parse gets one more
							// chance as a date string.
							try
							{
								dateTime = DateTime.Parse(text);
								flag = true;
							}
							catch
							{
								return FormulaError.Value;
							}
						}
					}
					else
					{
						try
						{
							dateTime = DateTime.Parse(text);
							flag = true;
						}
						catch
						{
							return FormulaError.Value;
						}
					}
				}
			}
			else
			{
				// Non-string values go through the workbook's number conversion, and any error it
				// yields is passed back unchanged.
				value = ValueConverter.ToNumber(value, format.AutoFit());
				if (value is FormulaError)
				{
					return value;
				}
				num = (double)value;
				if (num < 0.0)
				{
					return FormulaError.Num;
				}
				if (num != 0.0)
				{
					if (num > 2958465.99)
					{
						return FormulaError.Num;
					}
					dateTime = DateConverter.FromSerial(num, format.AutoFit());
					flag = true;
				}
			}
		}
		// Reached for a null value or a zero serial: the components come from the zero point, day
		// 0, month 1, year 1900, and zero time parts.
		if (!flag && num == 0.0)
		{
			switch (part)
			{
			default:
				return FormulaError.Value;
			case 0:
				return 0.0;
			case 1:
				return 1.0;
			case 2:
				return 1900.0;
			case 3:
				return 0.0;
			case 4:
				return 0.0;
			case 5:
				return 0.0;
			}
		}
		switch (part)
		{
		default:
			return FormulaError.Value;
		case 0:
			return (double)dateTime.Day;
		case 1:
			return (double)dateTime.Month;
		case 2:
			return (double)dateTime.Year;
		case 3:
			// Seconds are rounded up when more than 500 milliseconds remain, so 12.6 seconds
			// yields 13.
			return (double)dateTime.Second + (double)((dateTime.Millisecond > 500) ? 1 : 0);
		case 4:
			return (double)dateTime.Minute;
		case 5:
			return (double)dateTime.Hour;
		}
	}

	/// <summary>
	/// Century years are leap only when divisible by 400, so 1900 gives false and 2000 gives true.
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
	/// Counts days between two serials as if every month had 30 days, with the end day capped at
	/// 30.
	/// </summary>
	internal static double Days360(double startSerial, double endSerial, bool use1904)
	{
		DateTime dateTime = DateConverter.FromSerial(startSerial, use1904);
		DateTime dateTime2 = DateConverter.FromSerial(endSerial, use1904);
		int num = 0;
		// Sums the days left in the start month up to 30, the remaining 30-day months of the start
		// year, whole 360-day years between, the months before the end month, and the capped end
		// day. For 2020-01-15 to 2021-03-10: 15 + 330 + 0 + 60 + 10 = 415.
		if (dateTime2 != dateTime)
		{
			if (dateTime.Day < 30)
			{
				num = 30 - dateTime.Day;
			}
			if (dateTime.Month != 12)
			{
				num += (12 - dateTime.Month) * 30;
			}
			num += 360 * (dateTime2.Year - dateTime.Year - 1);
			num += 30 * (dateTime2.Month - 1);
			num += ((dateTime2.Day > 30) ? 30 : dateTime2.Day);
		}
		else if (dateTime2.Month != dateTime.Month)
		{
			if (dateTime.Day < 30)
			{
				num = 30 - dateTime.Day;
			}
			num += (dateTime2.Month - dateTime.Month - 1) * 30;
			num += ((dateTime2.Day > 30) ? 30 : dateTime2.Day);
		}
		else
		{
			// Same month: a day-31 end gives 0, otherwise the plain serial difference is used.
			if (dateTime2.Day > 30)
			{
				return 0.0;
			}
			return endSerial - startSerial;
		}
		return num;
	}

	/// <summary>
	/// Like Days360, except that a start on the last day of February counts as day 30.
	/// </summary>
	internal static double Days360Alternate(double startSerial, double endSerial, bool use1904)
	{
		DateTime dateTime = DateConverter.FromSerial(startSerial, use1904);
		DateTime dateTime2 = DateConverter.FromSerial(endSerial, use1904);
		int num = 0;
		if (dateTime2 != dateTime)
		{
			bool flag = dateTime.Month == 2 && dateTime.Day == DateTime.DaysInMonth(dateTime.Year, 2);
			int num2 = (flag ? 30 : dateTime.Day);
			if (num2 < 30)
			{
				num = 30 - num2;
			}
			if (dateTime.Month != 12)
			{
				num += (12 - dateTime.Month) * 30;
			}
			num += 360 * (dateTime2.Year - dateTime.Year - 1);
			num += 30 * (dateTime2.Month - 1);
			// The end day becomes 30 when it is 31 and the effective start day is 30 or more, or
			// when both start and end fall on the last day of February.
			num += (((dateTime2.Day > 30 && num2 >= 30) || (flag && dateTime2.Month == 2 && dateTime2.Day == DateTime.DaysInMonth(dateTime2.Year, 2))) ? 30 : dateTime2.Day);
		}
		else if (dateTime2.Month != dateTime.Month)
		{
			if (dateTime.Day < 30)
			{
				num = 30 - dateTime.Day;
			}
			num += (dateTime2.Month - dateTime.Month - 1) * 30;
			num += ((dateTime2.Day > 30) ? 30 : dateTime2.Day);
		}
		else
		{
			if (dateTime2.Day > 30)
			{
				return 0.0;
			}
			return endSerial - startSerial;
		}
		return num;
	}

	internal static object YearFraction(DateTime startDate, DateTime endDate, int basis, bool use1904)
	{
		// Serials are cut to whole days, so the time of day never affects the fraction.
		double startSerial = (int)DateConverter.ToSerial(startDate, use1904);
		double endSerial = (int)DateConverter.ToSerial(endDate, use1904);
		switch (basis)
		{
		default:
			return 0.0;
		case 0:
			return Days360Alternate(startSerial, endSerial, use1904) / 360.0;
		case 1:
		{
			// The actual-days basis divides by the length of the end year only, 366 for a leap
			// year and 365 otherwise.
			int num = (IsLeapYear(endDate.Year) ? 366 : 365);
			return (endSerial - startSerial) / (double)num;
		}
		case 2:
			return (endSerial - startSerial) / 360.0;
		case 3:
			return (endSerial - startSerial) / 365.0;
		case 4:
			return Days360(startSerial, endSerial, use1904) / 360.0;
		}
	}

	/// <summary>
	/// Returns the week number of the date within its year, where weeks begin on the day chosen by
	/// returnType.
	/// </summary>
	internal static double WeekNumber(DateTime date, int returnType)
	{
		DateTime dateTime = new DateTime(date.Year, 1, 1);
		TimeSpan value = date - dateTime;
		// Day of the year, with January 1 as 1.
		int num = (int)value.TotalDays + 1;
		int num2 = (int)dateTime.DayOfWeek;
		int num3 = 0;
		// Picks the weekday a week starts on, using DayOfWeek numbering: unlisted types keep
		// Sunday (0), types 2, 11 and 21 use Monday, and 12 to 16 use Tuesday to Saturday.
		switch (returnType)
		{
		case 12:
			num3 = 2;
			break;
		case 13:
			num3 = 3;
			break;
		case 14:
			num3 = 4;
			break;
		case 15:
			num3 = 5;
			break;
		case 16:
			num3 = 6;
			break;
		case 2:
		case 11:
		case 21:
			num3 = 1;
			break;
		}
		// Days from January 1 up to the first week-start day after it, or 7 when January 1 is
		// itself that day.
		int num4 = 0;
		if (num3 == num2)
		{
			num4 = 7;
		}
		else if (num3 < num2)
		{
			num4 = 7 - (num2 - num3);
		}
		else
		{
			num4 = num3 - num2;
		}
		num -= num4;
		// Relies on C# division and remainder truncating toward zero. With January 1 a Wednesday
		// and Sunday starts, the offset is 4: January 4 gives 0, so week 1, and January 5 gives 1,
		// so week 2.
		int num5 = num / 7 + 1;
		if (num % 7 > 0)
		{
			num5++;
		}
		return num5;
	}

	/// <summary>
	/// Dates up to seven days apart share a week only when the start's weekday index (Sunday 0) is
	/// below the end's, so Friday to the next Monday gives false.
	/// </summary>
	internal static bool IsWithinSameWeek(DateTime startDate, DateTime endDate, double startSerial, double endSerial)
	{
		if (startSerial == endSerial)
		{
			return true;
		}
		if (endSerial - startSerial > 7.0)
		{
			return false;
		}
		DayOfWeek dayOfWeek = startDate.DayOfWeek;
		int num = (int)endDate.DayOfWeek;
		if ((int)dayOfWeek >= num)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Moves forward by a small number of workdays, adding 2 extra days when the move crosses one
	/// weekend; a Saturday start always adds days plus 2.
	/// </summary>
	internal static DateTime RollForwardToWorkday(DateTime date, int days)
	{
		switch (date.DayOfWeek)
		{
		case DayOfWeek.Saturday:
			date = date.AddDays(days + 2);
			break;
		case DayOfWeek.Sunday:
			if (days > 5)
			{
				date = date.AddDays(days + 2);
			}
			else
			{
				date = date.AddDays(1 + days);
			}
			break;
		default:
			// 6 minus the weekday is the number of days until Saturday. From Thursday, 1 day lands
			// on Friday, while 2 days gives 4 and lands on Monday.
			if (6 - (int)date.DayOfWeek > days)
			{
				date = date.AddDays(days);
			}
			else
			{
				date = date.AddDays(days + 2);
			}
			break;
		}
		return date;
	}

	/// <summary>
	/// Moves back by a small number of workdays, taking 2 extra days when the move crosses one
	/// weekend.
	/// </summary>
	internal static DateTime RollBackToWorkday(DateTime date, int days)
	{
		switch (date.DayOfWeek)
		{
		case DayOfWeek.Saturday:
			date = date.AddDays(-(days + 1));
			break;
		case DayOfWeek.Monday:
			// A Monday with no offset stays put; any other offset also jumps over Saturday and
			// Sunday.
			date = date.AddDays(days == 0 ? 0 : -(days + 2));
			break;
		case DayOfWeek.Sunday:
			date = date.AddDays(-(days + 2));
			break;
		default:
			// From Wednesday (3), 2 days reaches Monday, while 3 days moves 5 back to the previous
			// Friday.
			if ((int)date.DayOfWeek > days)
			{
				date = date.AddDays(-days);
			}
			else
			{
				date = date.AddDays(-(days + 2));
			}
			break;
		}
		return date;
	}

	internal static object WorkdayOffset(DateTime startDate, double days, DateTime[] holidays)
	{
		DateTime dateTime = startDate;
		// A zero offset returns the start as it is, even if it falls on a weekend or a holiday.
		if (days == 0.0)
		{
			return dateTime;
		}
		if (days > 0.0)
		{
			// Stepping on a Saturday or Sunday undoes the increment, so only weekdays count. A
			// fractional count is cut down, so 2.5 takes two steps.
			for (int i = 1; (double)i <= days; i++)
			{
				dateTime = dateTime.AddDays(1.0);
				if (dateTime.DayOfWeek == DayOfWeek.Saturday || dateTime.DayOfWeek == DayOfWeek.Sunday)
				{
					i--;
				}
			}
			// Sorting ascending lets a holiday that falls just past the current end be counted
			// after earlier holidays have pushed the end forward.
			if (holidays != null && holidays.Length != 0)
			{
				for (int num = holidays.Length - 1; num > 0; num--)
				{
					for (int j = 0; j < num; j++)
					{
						if (holidays[j] > holidays[j + 1])
						{
							DateTime dateTime2 = holidays[j + 1];
							holidays[j + 1] = holidays[j];
							holidays[j] = dateTime2;
						}
					}
				}
				for (int k = 0; k < holidays.Length; k++)
				{
					switch (holidays[k].DayOfWeek)
					{
					case DayOfWeek.Saturday:
					case DayOfWeek.Sunday:
						break;
					default:
						// Each weekday holiday after the start and on or before the current end
						// pushes the end one workday later, with Friday jumping to Monday.
						if (holidays[k] > startDate && !(holidays[k] > dateTime))
						{
							switch (dateTime.DayOfWeek)
							{
							case DayOfWeek.Sunday:
								dateTime = dateTime.AddDays(1.0);
								break;
							case DayOfWeek.Friday:
								dateTime = dateTime.AddDays(3.0);
								break;
							default:
								dateTime = dateTime.AddDays(1.0);
								break;
							case DayOfWeek.Saturday:
								dateTime = dateTime.AddDays(2.0);
								break;
							}
						}
						break;
					}
				}
			}
			return dateTime;
		}
		// Going backward the count is rounded up, so -2.5 takes three steps.
		for (int num2 = 1; num2 <= Math.Ceiling(0.0 - days); num2++)
		{
			dateTime = dateTime.AddDays(-1.0);
			if (dateTime.DayOfWeek == DayOfWeek.Saturday || dateTime.DayOfWeek == DayOfWeek.Sunday)
			{
				num2--;
			}
		}
		if (holidays != null && holidays.Length != 0)
		{
			// Holidays are sorted descending here, so each push back can take in the next earlier
			// holiday.
			for (int num3 = holidays.Length - 1; num3 > 0; num3--)
			{
				for (int l = 0; l < num3; l++)
				{
					if (holidays[l] < holidays[l + 1])
					{
						DateTime dateTime3 = holidays[l + 1];
						holidays[l + 1] = holidays[l];
						holidays[l] = dateTime3;
					}
				}
			}
			for (int m = 0; m < holidays.Length; m++)
			{
				switch (holidays[m].DayOfWeek)
				{
				case DayOfWeek.Saturday:
				case DayOfWeek.Sunday:
					break;
				default:
					// Each weekday holiday before the start and on or after the current end moves
					// the end one workday earlier, with Monday jumping back to Friday.
					if (!(holidays[m] < dateTime) && holidays[m] < startDate)
					{
						switch (dateTime.DayOfWeek)
						{
						case DayOfWeek.Sunday:
							dateTime = dateTime.AddDays(-2.0);
							break;
						case DayOfWeek.Monday:
							dateTime = dateTime.AddDays(-3.0);
							break;
						default:
							dateTime = dateTime.AddDays(-1.0);
							break;
						}
					}
					break;
				}
			}
		}
		return dateTime;
	}

	/// <summary>
	/// Counts weekdays between the two dates inclusive, minus weekday holidays in range; reversed
	/// dates give a negative count.
	/// </summary>
	internal static object NetworkDays(DateTime startDate, DateTime endDate, DateTime[] holidays, bool use1904)
	{
		double num = (int)DateConverter.ToSerial(startDate, use1904);
		double num2 = (int)DateConverter.ToSerial(endDate, use1904);
		// Inclusive day count over whole-day serials.
		int num3 = (int)(num2 - num + 1.0);
		bool flag = false;
		if (num3 <= 0)
		{
			num3 = -num3;
			flag = true;
			DateTime dateTime = startDate;
			startDate = endDate;
			endDate = dateTime;
			double num4 = num;
			num = num2;
			num2 = num4;
			num3 = (int)(num2 - num + 1.0);
		}
		// Within one week only a Sunday start and a Saturday end need removing. This branch
		// returns a boxed int, while the general path returns a double.
		if (IsWithinSameWeek(startDate, endDate, num, num2))
		{
			if (startDate.DayOfWeek == DayOfWeek.Sunday)
			{
				num3--;
			}
			if (endDate.DayOfWeek == DayOfWeek.Saturday)
			{
				num3--;
			}
			if (holidays != null)
			{
				for (int i = 0; i < holidays.Length; i++)
				{
					if (holidays[i].DayOfWeek != DayOfWeek.Sunday && holidays[i].DayOfWeek != DayOfWeek.Saturday && holidays[i] >= startDate && holidays[i] <= endDate)
					{
						num3--;
					}
				}
			}
			if (flag)
			{
				return -num3;
			}
			return num3;
		}
		// Removes the start's partial week, start through Saturday, and adds its workdays: 5 for a
		// Sunday or Monday start, otherwise 6 minus the weekday.
		num3 -= 7 - (int)startDate.DayOfWeek;
		double num5 = 0.0;
		int num6 = (int)startDate.DayOfWeek;
		if ((uint)num6 <= 1u)
		{
			num5 += 5.0;
		}
		else
		{
			num5 += (double)(6 - (int)startDate.DayOfWeek);
		}
		// Removes the end's partial week, Sunday through end, and adds its workdays: none for
		// Sunday, 5 for Saturday, otherwise the weekday number.
		num3 -= (int)endDate.DayOfWeek + 1;
		num6 = (int)endDate.DayOfWeek;
		if (num6 != 0)
		{
			if (num6 == 6)
			{
				num5 += 5.0;
			}
			else
			{
				num5 += (double)(int)endDate.DayOfWeek;
			}
		}
		// What is left is whole weeks of 5 workdays each. For Wednesday 2024-01-03 to Wednesday
		// 2024-01-17: 15 - 4 + 3 - 4 + 3 + 5 = 11.
		num5 += (double)(num3 / 7 * 5);
		if (holidays != null)
		{
			for (int i = 0; i < holidays.Length; i++)
			{
				switch (holidays[i].DayOfWeek)
				{
				case DayOfWeek.Saturday:
				case DayOfWeek.Sunday:
					break;
				default:
					// Only weekday holidays on or after the start and on or before the end are
					// subtracted. Duplicate holidays are subtracted once for each copy.
					if (holidays[i] >= startDate && holidays[i] <= endDate)
					{
						num5 -= 1.0;
					}
					break;
				}
			}
		}
		if (flag)
		{
			return -num5;
		}
		return num5;
	}

	/// <summary>
	/// Takes three equally shaped jagged arrays of years, months and days, and builds a date serial
	/// or error for each cell.
	/// </summary>
	internal static object BuildDateArray(object[] args, Workbook2 workbook)
	{
		object[][] array = (object[][])args[0];
		object[][] array2 = (object[][])args[1];
		object[][] array3 = (object[][])args[2];
		object[][] array4 = new object[array.Length][];
		// The column count comes from the first row of the year array, and that count is used for
		// every row.
		int num = array[0].Length;
		for (int i = 0; i < array.Length; i++)
		{
			array4[i] = new object[num];
			for (int j = 0; j < num; j++)
			{
				object[] dateArgs = new object[3] { array[i][j], array2[i][j], array3[i][j] };
				array4[i][j] = ComposeDate(dateArgs, workbook);
			}
		}
		return array4;
	}

	/// <summary>
	/// Years, months and days may be doubles or numeric strings (both truncated), Int32, booleans
	/// (1 or 0), or DateTime values, from which the component for that position is taken.
	/// </summary>
	internal static object ComposeDate(object[] args, Workbook2 workbook)
	{
		int[] array = new int[3];
		for (int i = 0; i < 3; i++)
		{
			switch (Type.GetTypeCode(args[i].GetType()))
			{
			case TypeCode.Decimal:
				return FormulaError.Value;
			case TypeCode.Double:
				array[i] = (int)NumberConverter.ToDouble(args[i]);
				break;
			case TypeCode.DateTime:
				switch (i)
				{
				case 0:
					array[0] = ((DateTime)args[0]).Year;
					break;
				case 1:
					array[1] = ((DateTime)args[1]).Month;
					break;
				case 2:
					array[2] = ((DateTime)args[2]).Day;
					break;
				}
				break;
			case TypeCode.String:
			{
				string text = (string)args[i];
				if (StringHelper.IsNumeric(text))
				{
					array[i] = (int)double.Parse(text);
					break;
				}
				return FormulaError.Value;
			}
			case TypeCode.Int32:
				array[i] = (int)args[i];
				break;
			default:
				return FormulaError.Value;
			case TypeCode.Boolean:
				if ((bool)args[i])
				{
					array[i] = 1;
				}
				else
				{
					array[i] = 0;
				}
				break;
			}
		}
		if (array[0] < 0)
		{
			return FormulaError.Num;
		}
		int num = array[0];
		// Years below 1900 are offsets from 1900, so 99 becomes 1999 and 0 becomes 1900.
		if (num < 1900)
		{
			num += 1900;
		}
		int num2 = array[1];
		int num3 = array[2];
		object result;
		try
		{
			// Building from January 1 of year 1 lets months and days overflow or underflow into
			// nearby periods: month 14 means February of the next year, and day 0 means the last
			// day of the previous month.
			DateTime dateTime = DateTime.MinValue.AddYears(num - 1);
			dateTime = dateTime.AddMonths(num2 - 1);
			DateTime dateTime2 = dateTime.AddDays(num3 - 1);
			// A result before 1900, such as year 1900 with month 0, gives a Num error.
			if (dateTime2.Year < 1900)
			{
				result = FormulaError.Num;
			}
			else
			{
				result = DateConverter.ToSerial(dateTime2, workbook.Options().IsDate1904());
			}
		}
		catch
		{
			// Results beyond the DateTime range make the Add calls throw, and that is reported as
			// a Num error.
			result = FormulaError.Num;
		}
		return result;
	}
}
