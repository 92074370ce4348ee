/*
 * Date arithmetic for serial dates: moving a date to a month end, counting days on a 30/360 basis
 * (US or European rules), and averaging days per year over a span. Both serial-based methods
 * convert their inputs to DateTime through DateConverter.avft with the same 1904 flag.
 */
using System;

internal class DayCountConventions
{
	
	/// <summary>
	/// Going through the first of the next month avoids AddMonths clamping the day: Jan 15 with
	/// months 1 gives Feb 1, then Mar 1, then Feb 28.
	/// </summary>
	public static System.DateTime AddMonthsToMonthEnd(System.DateTime date, int months)
	{
		System.DateTime firstOfNextMonth;
		if (date.Month != 12)
		{
			firstOfNextMonth = new System.DateTime(date.Year, date.Month + 1, 1);
		}
		else
		{
			firstOfNextMonth = new System.DateTime(date.Year + 1, 1, 1);
		}
		System.DateTime shifted = firstOfNextMonth.AddMonths(months);
		return shifted.AddDays(-1.0);
	}
	
	internal static double DayCountBetween(double startSerial, double endSerial, bool european, bool use1904)
	{
		double days = 0.0;
		// Serial 60 is stepped to 61 and its day counted directly.
		if (startSerial == 60.0)
		{
			startSerial += 1.0;
			days += 1.0;
		}
		System.DateTime start = DateConverter.avft(startSerial, use1904);
		System.DateTime end = DateConverter.avft(endSerial, use1904);
		bool endIsLeapDay = false;
		if (end.Day == 29 && end.Month == 2 && DateTime.IsLeapYear(end.Year))
		{
			endIsLeapDay = true;
		}
		int years = end.Year - start.Year;
		// End is moved into the start's year so the month and day can be compared; if it then
		// falls earlier, one fewer whole year counts.
		end = end.AddYears(start.Year - end.Year);
		if (end < start)
		{
			end = end.AddYears(1);
			days += (double)(360 * (years - 1));
			if (endIsLeapDay)
			{
				days += 1.0;
			}
		}
		else
		{
			days += (double)(360 * years);
			if (endIsLeapDay && !DateTime.IsLeapYear(end.Year))
			{
				days += 1.0;
			}
		}
		if (end.Year <= start.Year)
		{
			days += (double)((end.Month - start.Month) * 30 + end.Day - start.Day);
			switch (start.Day)
			{
			case 28:
				if (!european && start.Month == 2 && start.Year != 1900 && !DateTime.IsLeapYear(start.Year))
				{
					days -= 2.0;
				}
				break;
			case 29:
				if (!european && start.Month == 2 && DateTime.IsLeapYear(start.Year))
				{
					days -= 1.0;
				}
				break;
			case 31:
				days += 1.0;
				break;
			}
			if (end.Day == 31)
			{
				if (european)
				{
					days -= 1.0;
				}
				else if (start.Day == 30 || start.Day == 31)
				{
					days -= 1.0;
				}
			}
			return days;
		}
		// End lies in the following year: count its part from January 1, then add the rest of the
		// start year at 30 days per month.
		days += (double)((end.Month - 1) * 30);
		days += (double)end.Day;
		if (end.Day == 31)
		{
			if (european)
			{
				days -= 1.0;
			}
			else if (start.Day == 30 || start.Day == 31)
			{
				days -= 1.0;
			}
		}
		days += (double)((13 - start.Month) * 30 - start.Day);
		if (start.Day == 31)
		{
			days += 1.0;
		}
		return days;
	}

	internal static double YearFraction(double startSerial, double endSerial, bool use1904)
	{
		System.DateTime a = DateConverter.avft(startSerial, use1904);
		System.DateTime b = DateConverter.avft(endSerial, use1904);
		int num4 = a.Year;
		int num5 = b.Year;
		// The result is the average year length across every calendar year touched, e.g. 2020 to
		// 2021 gives 731 / 2 = 365.5.
		int num2 = num5 - num4 + 1;
		a = new System.DateTime(num4, 1, 1);
		b = new System.DateTime(num5 + 1, 1, 1);
		TimeSpan timeSpan = b - a;
		int num3 = (int)timeSpan.TotalDays;
		return (double)num3 / (double)num2;
	}
}
