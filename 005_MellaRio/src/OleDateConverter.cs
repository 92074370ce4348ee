/*
 * Converts between day-count serials and DateTime values in a 1900 or 1904 mode, returning
 * DateTime.MaxValue or -1.0 when a value is out of range, and tests '#'-prefixed text against a
 * lazily built shared lookup table.
 */
using System;
using System.Collections.Generic;

internal partial class OleDateConverter
{
	public static DateTime ToDateTime(double serial, bool use1904)
	{
		// Serials past 2958465.99 are clamped to DateTime.MaxValue instead of being passed to
		// FromOADate.
		if (serial > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (use1904)
		{
			serial += 1462.0;
		}
		// Serials below 60 are raised by one day, so serial 1 becomes 2, which FromOADate reads as
		// 1 January 1900.
		if (serial < 60.0)
		{
			serial += 1.0;
		}
		return DateTime.FromOADate(serial);
	}

	public static double ToOleAutomationDate(DateTime date, bool use1904)
	{
		if (use1904)
		{
			TimeSpan span1904 = date - SerialEpochs.ipl;
			double days1904 = span1904.TotalDays;
			if (days1904 < 0.0)
			{
				return -1.0;
			}
			return days1904;
		}
		TimeSpan span = DateTime.MaxValue - date;
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}
		// Dates after ipk are measured from ipm and all others from ipn, and a negative span
		// returns -1.0.
		span = date - SerialEpochs.ipk;
		if (span.TotalDays > 0.0)
		{
			span = date - SerialEpochs.ipm;
		}
		else
		{
			span = date - SerialEpochs.ipn;
		}
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}
		double serial = span.TotalDays;
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			serial += 1.0;
		}
		return serial;
	}

	internal static bool IsErrorToken(string text)
	{
		if (text == null)
		{
			return false;
		}
		if (text.Length == 0)
		{
			return false;
		}
		if (text[0] != '#')
		{
			return false;
		}
		// The table is built on the first call and then reused from a static field.
		if (LookupTables.bcmz == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add("Sun", 0);
			dictionary.Add("Mon", 1);
			dictionary.Add("Tue", 2);
			dictionary.Add("Wed", 3);
			dictionary.Add("Thu", 4);
			dictionary.Add("Fri", 5);
			dictionary.Add("Sat", 6);
			LookupTables.bcmz = dictionary;
		}
		int index;
		if (!LookupTables.bcmz.TryGetValue(text, out index))
		{
			return false;
		}
		// Any index the table holds, 0 through 6, returns true.
		switch (index)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
			return true;
		default:
			return false;
		}
	}
}
