/*
 * Captures, once at construction, the separators and short date and time patterns of a CultureInfo
 * so callers can read them back through plain getters. The constructor reduces each separator to
 * one character, with a fallback when it is empty. It splits the short date pattern on the date
 * separator and runs a small state machine over the first two recognised tokens to pick a
 * DatePartKind order. It splits the short time pattern the same way to collect the hour, minute
 * and second tokens. All state is readonly, so one instance always reflects the culture as it was
 * when it was built.
 */
using System;
using System.Globalization;

internal class CultureFormatParser
{
	private readonly CultureInfo culture;

	private readonly char decimalSeparator;

	private readonly char groupSeparator;

	private readonly DatePartKind dateOrder;

	private readonly char dateSeparator;

	private readonly char timeSeparator;

	/// <summary>
	/// Despite the ordinal names, the first, second and third date parts hold the year, month and
	/// day tokens, as assigned after the loop, whatever dateOrder turns out to be.
	/// </summary>
	private readonly string firstDatePart;

	private readonly string secondDatePart;

	private readonly string thirdDatePart;

	private readonly string firstTimePart;

	private readonly string secondTimePart;

	private readonly string thirdTimePart;

	private readonly bool hasCommaGrouping;

	internal CultureFormatParser(CultureInfo cultureInfo)
	{
		culture = cultureInfo;
		decimalSeparator = FirstCharOrDefault(cultureInfo.NumberFormat.NumberDecimalSeparator, '.');
		groupSeparator = FirstCharOrDefault(cultureInfo.NumberFormat.NumberGroupSeparator, ',');
		// True only for the '.' decimal and ',' group combination, checked after the fallbacks are
		// applied.
		hasCommaGrouping = decimalSeparator == '.' && groupSeparator == ',';
		dateSeparator = FirstCharOrDefault(cultureInfo.DateTimeFormat.DateSeparator, '/');
		timeSeparator = FirstCharOrDefault(cultureInfo.DateTimeFormat.TimeSeparator, ':');
		DatePartKind order = DatePartKind.MonthDayYear;
		// These defaults survive only when the pattern has no token for that part.
		string yearPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("MELLARIO", 8);
		string monthPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("MELLARIO", 8);
		string dayPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("MELLARIO", 8);
		string[] dateParts = SplitPattern(cultureInfo.DateTimeFormat.ShortDatePattern, cultureInfo.DateTimeFormat.DateSeparator);
		// State 'N' means nothing seen yet, and 'd', 'M' or 'y' records the first part seen. 'Y'
		// means the order is fixed, so a third token only stores its text. For "dd/MM/yyyy", 'd'
		// sets state 'd', then 'M' gives DayMonthYear and state 'Y'. For "M/d/yyyy", 'M' then 'd'
		// gives MonthDayYear.
		char state = 'N';
		for (int i = 0; i < dateParts.Length; i++)
		{
			if (dateParts[i].Length < 1)
			{
				continue;
			}
			switch (dateParts[i][0])
			{
				case 'd':
				case 'D':
					dayPart = dateParts[i];
					if (state == 'M')
					{
						order = DatePartKind.MonthDayYear;
						state = 'Y';
					}
					else if (state == 'y')
					{
						order = DatePartKind.YearDayMonth;
						state = 'Y';
					}
					else if (state == 'N')
					{
						state = 'd';
					}
					break;
				case 'm':
				case 'M':
					monthPart = dateParts[i];
					if (state == 'N')
					{
						state = 'M';
					}
					else if (state == 'd')
					{
						order = DatePartKind.DayMonthYear;
						state = 'Y';
					}
					else if (state == 'y')
					{
						order = DatePartKind.YearMonthDay;
						state = 'Y';
					}
					break;
				case 'y':
				case 'Y':
					yearPart = dateParts[i];
					if (state == 'N')
					{
						state = 'y';
					}
					else if (state == 'M')
					{
						order = DatePartKind.MonthYearDay;
						state = 'Y';
					}
					else if (state == 'd')
					{
						order = DatePartKind.DayYearMonth;
						state = 'Y';
					}
					break;
			}
		}
		// If fewer than two distinct parts were recognised, order keeps its MonthDayYear starting
		// value.
		dateOrder = order;
		firstDatePart = yearPart;
		secondDatePart = monthPart;
		thirdDatePart = dayPart;
		string hourPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("MELLARIO", 8);
		string minutePart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("MELLARIO", 8);
		string secondPart = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("MELLARIO", 8);
		// A later token of the same kind overwrites an earlier one, and text after a space stays
		// attached. For "h:mm tt", splitting on ':' gives "h" and "mm tt", so the minute part
		// becomes "mm tt" and the second part keeps its default.
		string[] timeParts = SplitPattern(cultureInfo.DateTimeFormat.ShortTimePattern, cultureInfo.DateTimeFormat.TimeSeparator);
		for (int j = 0; j < timeParts.Length; j++)
		{
			if (timeParts[j].Length < 1)
			{
				continue;
			}
			switch (timeParts[j][0])
			{
				case 'h':
				case 'H':
					hourPart = timeParts[j];
					break;
				case 'm':
				case 'M':
					minutePart = timeParts[j];
					break;
				case 's':
				case 'S':
					secondPart = timeParts[j];
					break;
			}
		}
		firstTimePart = hourPart;
		secondTimePart = minutePart;
		thirdTimePart = secondPart;
	}

	/// <summary>
	/// Only the first character of a multi-character separator is kept.
	/// </summary>
	private char FirstCharOrDefault(string value, char fallback)
	{
		if (value != null && value.Length > 0)
		{
			return value[0];
		}
		return fallback;
	}

	/// <summary>
	/// Split treats each character of the separator as its own delimiter, so a two-character
	/// separator yields empty entries, which the constructor's loops skip.
	/// </summary>
	private string[] SplitPattern(string pattern, string separator)
	{
		if (pattern == null || separator == null || pattern.Length < 1 || separator.Length < 1)
		{
			return new string[0];
		}
		return pattern.Split(separator.ToCharArray());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CultureInfo Culture()
	{
		return culture;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public char DecimalSeparator()
	{
		return decimalSeparator;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public char GroupSeparator()
	{
		return groupSeparator;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public DatePartKind DateOrder()
	{
		return dateOrder;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public char DateSeparator()
	{
		return dateSeparator;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public char TimeSeparator()
	{
		return timeSeparator;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string FirstDatePart()
	{
		return firstDatePart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string SecondDatePart()
	{
		return secondDatePart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string ThirdDatePart()
	{
		return thirdDatePart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string FirstTimePart()
	{
		return firstTimePart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string SecondTimePart()
	{
		return secondTimePart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string ThirdTimePart()
	{
		return thirdTimePart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool HasCommaGrouping()
	{
		return hasCommaGrouping;
	}
}
