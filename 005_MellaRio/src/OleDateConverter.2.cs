/*
 * Converts between spreadsheet day serials and DateTime in the 1900 and 1904 systems; ToOleDays
 * returns -1 for dates before the chosen epoch.
 */
using System;

internal partial class OleDateConverter
{
	private static readonly string[] BuiltinNames = new string[] { "", "", "", "", "", "", "" };

	public static DateTime FromOleDate(double value, bool use1904)
	{
		// Serials past the largest supported value map straight to DateTime.MaxValue.
		if (value > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (use1904)
		{
			value += 1462.0;
		}
		// Serials below 60 come before the nonexistent 29 Feb 1900, so adding one lines them up
		// with OLE dates; serial 1 becomes 2, which is 1 Jan 1900.
		if (value < 60.0)
		{
			value += 1.0;
		}
		return DateTime.FromOADate(value);
	}

	public static double ToOleDays(DateTime date, bool use1904)
	{
		if (use1904)
		{
			double days = (date - AmPmMarkers.Epoch1904).TotalDays;
			if (days < 0.0)
			{
				return -1.0;
			}
			return days;
		}
		TimeSpan span = DateTime.MaxValue - date;
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}
		span = date - AmPmMarkers.LeapBugCutoff;
		if (span.TotalDays > 0.0)
		{
			span = date - AmPmMarkers.EpochAfterLeapBug;
		}
		else
		{
			span = date - AmPmMarkers.Epoch1900;
		}
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}
		double result = span.TotalDays;
		// 1 March 1900 gets one extra day.
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			result += 1.0;
		}
		return result;
	}

	internal static bool IsBuiltinName(string name)
	{
		if (name == null || name.Length == 0)
		{
			return false;
		}
		if (name[0] != '#')
		{
			return false;
		}
		return Array.IndexOf(BuiltinNames, name) >= 0;
	}
}
