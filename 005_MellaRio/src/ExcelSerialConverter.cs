/*
 * Converts between DateTime values and spreadsheet serial day numbers in either the 1900 or 1904
 * date system, and tests whether text matches a small lookup table. ToExcelSerial returns -1 for
 * dates it cannot represent.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class ExcelSerialConverter
{
	public static System.DateTime FromExcelSerial(double serial, bool use1904DateSystem)
	{
		// Serials above this bound return DateTime.MaxValue instead of being passed to FromOADate.
		if (serial > 2958465.999998843)
		{
			return System.DateTime.MaxValue;
		}
		if (use1904DateSystem)
		{
			// Shifts a 1904-system serial by the 1462 days between the two systems onto the OLE
			// Automation scale.
			serial += 1462.0;
		}
		// The 1900 system counts a nonexistent 29 February 1900, so earlier serials gain one day;
		// serial 59 becomes 60, which FromOADate reads as 28 February 1900.
		if (serial < 60.0)
		{
			serial += 1.0;
		}
		return System.DateTime.FromOADate(serial);
	}

	public static double ToExcelSerial(System.DateTime date, bool use1904DateSystem)
	{
		if (use1904DateSystem)
		{
			System.TimeSpan elapsed = date - ExcelDateBases.iob;
			double days = elapsed.TotalDays;
			if (days < 0.0)
			{
				return -1.0;
			}
			return days;
		}

		System.TimeSpan span = System.DateTime.MaxValue - date;
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}

		span = date - ExcelDateBases.ioa;
		if (span.TotalDays > 0.0)
		{
			span = date - ExcelDateBases.ioc;
		}
		else
		{
			span = date - ExcelDateBases.iod;
		}
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}

		double result = span.TotalDays;
		// 1 March 1900 gains one day to account for that extra leap day.
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			result += 1.0;
		}
		return result;
	}

	internal static bool IsErrorText(string text)
	{
		int num = 10;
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
		// The table is shared and built on the first call only, so later calls reuse it.
		if (LookupTables.bclm == null)
		{
			LookupTables.bclm = new System.Collections.Generic.Dictionary<string, int>(7)
			{
				{
					RecordTableEnumerator.b("", num),
					0
				},
				{
					RecordTableEnumerator.b("", num),
					1
				},
				{
					RecordTableEnumerator.b("", num),
					2
				},
				{
					RecordTableEnumerator.b("", num),
					3
				},
				{
					RecordTableEnumerator.b("", num),
					4
				},
				{
					RecordTableEnumerator.b("", num),
					5
				},
				{
					RecordTableEnumerator.b("", num),
					6
				}
			};
		}
		int value;
		// Text counts only if it starts with '#' and is one of the table's seven keys.
		if (!LookupTables.bclm.TryGetValue(text, out value))
		{
			return false;
		}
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
