/*
 * Holds date helpers for day-count work: a month shift that lands on a month end, a 30/360 day
 * count between two serial dates with US or European end-of-month handling, and an average year
 * length over the years those serials span. Serials are turned into dates through
 * DateConverter.avgo, using the date1904 flag.
 */
using System;

internal class DayCountFraction
{
	public DayCountFraction()
	{
	}

	/// <summary>
	/// Returns the last day of the month lying the given number of months after date's month, e.g.
	/// Jan 15 plus 1 gives Feb 1, then Mar 1, then Feb 28 or 29.
	/// </summary>
	public static DateTime AddMonthsEndOfMonth(DateTime date, int months)
	{
		DateTime firstOfNextMonth;
		// December is split out because Month + 1 would be 13, which the DateTime constructor
		// rejects.
		if (date.Month != 12)
		{
			firstOfNextMonth = new DateTime(date.Year, date.Month + 1, 1);
		}
		else
		{
			firstOfNextMonth = new DateTime(date.Year + 1, 1, 1);
		}
		DateTime shifted = firstOfNextMonth.AddMonths(months);
		return shifted.AddDays(-1);
	}

	internal static double Basis30360Fraction(double startSerial, double endSerial, bool european, bool date1904)
	{
		double result = 0;
		// A start serial of exactly 60 is moved to 61, with one day credited up front.
		if (startSerial == 60)
		{
			startSerial++;
			result++;
		}
		DateTime startDate = DateConverter.avgo(startSerial, date1904);
		DateTime endDate = DateConverter.avgo(endSerial, date1904);
		bool endIsLeapDay = false;
		if (endDate.Day == 29 && endDate.Month == 2 && DateTime.IsLeapYear(endDate.Year))
		{
			endIsLeapDay = true;
		}
		int years = endDate.Year - startDate.Year;
		// Moving a Feb 29 end into a non-leap year yields Feb 28, so the endIsLeapDay flag adds
		// that day back below.
		endDate = endDate.AddYears(startDate.Year - endDate.Year);
		if (endDate < startDate)
		{
			endDate = endDate.AddYears(1);
			result += 360 * (years - 1);
			if (endIsLeapDay)
			{
				result++;
			}
		}
		else
		{
			result += 360 * years;
			if (endIsLeapDay && !DateTime.IsLeapYear(endDate.Year))
			{
				result++;
			}
		}
		// End falls in the next year: start to year end plus year start to end, in 30-day months,
		// e.g. Nov 15 to Feb 10 gives 45 + 40 = 85.
		if (endDate.Year > startDate.Year)
		{
			result += (endDate.Month - 1) * 30;
			result += endDate.Day;
			if (endDate.Day == 31 && (european || startDate.Day == 30 || startDate.Day == 31))
			{
				result--;
			}
			result += (13 - startDate.Month) * 30 - startDate.Day;
			if (startDate.Day == 31)
			{
				result++;
			}
			return result;
		}
		// Same year, e.g. Mar 10 to May 20 gives 2 * 30 + 10 = 70.
		result += (endDate.Month - startDate.Month) * 30 + endDate.Day - startDate.Day;
		int startDay = startDate.Day;
		switch (startDay)
		{
			case 28:
				if (!european && startDate.Month == 2 && startDate.Year != 1900 && !DateTime.IsLeapYear(startDate.Year))
				{
					result -= 2;
				}
				break;
			case 29:
				if (!european && startDate.Month == 2 && DateTime.IsLeapYear(startDate.Year))
				{
					result--;
				}
				break;
			case 31:
				result++;
				break;
		}
		if (endDate.Day == 31 && (european || startDate.Day == 30 || startDate.Day == 31))
		{
			result--;
		}
		return result;
	}

	/// <summary>
	/// Days from Jan 1 of the start year to Jan 1 after the end year, divided by the years spanned,
	/// e.g. 2023 to 2024 gives 731 / 2 = 365.5.
	/// </summary>
	internal static double ActualActualFraction(double startSerial, double endSerial, bool date1904)
	{
		DateTime dateTime = DateConverter.avgo(startSerial, date1904);
		DateTime dateTime1 = DateConverter.avgo(endSerial, date1904);
		int year = dateTime.Year;
		int num = dateTime1.Year;
		int num2 = num - year + 1;
		dateTime = new DateTime(year, 1, 1);
		dateTime1 = new DateTime(num + 1, 1, 1);
		double totalDays1 = (dateTime1 - dateTime).TotalDays;
		return (double)(int)totalDays1 / (double)num2;
	}
}
