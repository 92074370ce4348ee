/*
 * Converts between serial day numbers and DateTime values, with an optional 1904-based shift, and
 * recognizes a fixed set of '#'-prefixed names. ToDateTime adjusts the serial before calling
 * DateTime.FromOADate, while ToOADate measures day distances from stored reference dates and
 * returns -1 when out of range. IsKnownName builds a shared lookup table on its first call.
 */
using System;

internal partial class DateConverter
{
	public static DateTime ToDateTime(double value, bool use1904)
	{
		// Serials above this cap return DateTime.MaxValue without reaching FromOADate.
		if (value > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (use1904)
		{
			// In 1904 mode serial 0 converts as serial 1462.
			value += 1462.0;
		}
		if (value < 60.0)
		{
			// Serials below 60 gain one day, so 59.5 converts as 60.5.
			value++;
		}
		return DateTime.FromOADate(value);
	}

	public static double ToOADate(DateTime date, bool use1904)
	{
		if (use1904)
		{
			TimeSpan timeSpan2 = date - BlankValue.mat;
			double result = timeSpan2.TotalDays;
			if (result < 0.0)
			{
				return -1.0;
			}
			return result;
		}
		TimeSpan timeSpan = DateTime.MaxValue - date;
		if (timeSpan.TotalDays < 0.0)
		{
			return -1.0;
		}
		timeSpan = date - BlankValue.mas;
		// Dates after mas are measured from mau, all others from mav.
		if (timeSpan.TotalDays > 0.0)
		{
			timeSpan = date - BlankValue.mau;
		}
		else
		{
			timeSpan = date - BlankValue.mav;
		}
		if (timeSpan.TotalDays < 0.0)
		{
			return -1.0;
		}
		double totalDays = timeSpan.TotalDays;
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			totalDays += 1.0;
		}
		return totalDays;
	}

	internal static bool IsKnownName(string name)
	{
		if (name == null)
		{
			return false;
		}
		if (name.Length == 0)
		{
			return false;
		}
		if (name[0] != '#')
		{
			return false;
		}
		// The table is built lazily into a static field with no locking.
		if (LookupTables.bbcg == null)
		{
			int capacity = 7;
			string text = "#NULL".Trim() + ("#NUM!+#VALUE!+#NAME?".Trim() + ("#N/A".Trim() + ("#DIV/0!".Trim() + ("#REF!".Trim() + "#NUM!".Trim() + "#NUM!".Trim()))));
			// Indexer assignment lets repeated keys overwrite, so "#NUM!" ends up with value 6.
			LookupTables.bbcg = new System.Collections.Generic.Dictionary<string, int>(capacity)
			{
				["#N/A".Trim()] = 0,
				["#VALUE!".Trim()] = 1,
				["#NAME?".Trim()] = 2,
				[text] = 3,
				["#NUM!".Trim()] = 4,
				["#NUM!".Trim()] = 5,
				["#NUM!".Trim()] = 6
			};
		}
		if (LookupTables.bbcg.TryGetValue(name, out int value))
		{
			// Every stored value falls in 0–6, so any key found returns true.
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
		}
		return false;
	}
}
