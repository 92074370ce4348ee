/*
 * Converts between DateTime values and serial day numbers in one of two date bases chosen by the
 * bool flag, and checks strings against a shared error-value table that is built on first use.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class ExcelCellHelper
{
	public static DateTime FromExcelSerial(double A_0, bool A_1)
	{
		// Serials above this cap return DateTime.MaxValue without reaching FromOADate.
		if (A_0 > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (A_1)
		{
			A_0 += 1462.0;
		}
		// A serial below 60 is raised by one day before FromOADate, so 59.0 converts as 60.0.
		if (A_0 < 60.0)
		{
			A_0++;
		}
		return DateTime.FromOADate(A_0);
	}

	public static double ToExcelSerial(DateTime A_0, bool A_1)
	{
		if (A_1)
		{
			// The serial is the day count from spr4600.iit, fraction included, and earlier dates
			// give -1.
			TimeSpan timeSpan = A_0 - spr4600.iit;
			double result = timeSpan.TotalDays;
			if (result < 0.0)
			{
				return -1.0;
			}
			return result;
		}
		TimeSpan timeSpan2 = DateTime.MaxValue - A_0;
		if (timeSpan2.TotalDays < 0.0)
		{
			return -1.0;
		}
		timeSpan2 = A_0 - spr4600.iis;
		// Dates after spr4600.iis are measured from iiu, and all others from iiv.
		if (timeSpan2.TotalDays > 0.0)
		{
			timeSpan2 = A_0 - spr4600.iiu;
		}
		else
		{
			timeSpan2 = A_0 - spr4600.iiv;
		}
		if (timeSpan2.TotalDays < 0.0)
		{
			return -1.0;
		}
		double num = timeSpan2.TotalDays;
		// 1900-03-01 alone gets one extra day.
		if (A_0.Year == 1900 && A_0.Month == 3 && A_0.Day == 1)
		{
			num++;
		}
		return num;
	}

	internal static bool IsErrorValue(string A_0)
	{
		// Strings not starting with '#' return false before the table is built.
		if (A_0 == null || A_0.Length == 0 || A_0[0] != '#')
		{
			return false;
		}
		// The table is stored in ValueMaps.bbcl and reused by later calls.
		if (ValueMaps.bbcl == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(RecordTableEnumerator.b(">;=?0>4=}9l+-84e'", 11), 0);
			dictionary.Add(RecordTableEnumerator.b(";?88K-{8k|ey'sfo%,;1", 11), 1);
			dictionary.Add(RecordTableEnumerator.b("l|z86w-t994boc`,dbf4", 11), 2);
			dictionary.Add(RecordTableEnumerator.b("#<K>:1Mlhkei,do4", 11), 3);
			dictionary.Add(RecordTableEnumerator.b("'++(", 11), 4);
			dictionary.Add(RecordTableEnumerator.b("4%*&*%)*", 11), 5);
			dictionary.Add(RecordTableEnumerator.b("", 11), 6);
			ValueMaps.bbcl = dictionary;
		}
		int value;
		if (!ValueMaps.bbcl.TryGetValue(A_0, out value))
		{
			return false;
		}
		// Every stored value is 0 through 6, so any key that is found returns true.
		switch (value)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
			return true;
		}
		return false;
	}
}
