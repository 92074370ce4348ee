/*
 * Spreadsheet-style worksheet functions, each taking its whole argument text as one string and
 * returning its result as text. Most split that text with SplitArguments2, run NormalizeToken on
 * each piece and read numbers with double.TryParse. A wrong argument count returns
 * aiek[DefaultIndex], and an unparsable value usually returns aiek[aiex]. EvaluateLookup reads
 * cells through the aier field, may point it at another sheet's engine while it scans, and puts
 * the saved engine back before returning.
 */
using System;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5
{
	public string EvaluateRatio(string A_0)
	{
		string[] args = SplitArguments2(A_0);
		int count = args.GetLength(0);
		if (count != 4)
		{
			return aiek[DefaultIndex];
		}
		double result = 0.0;
		for (int k = 0; k < count; k++)
		{
			args[k] = NormalizeToken(args[k]);
		}
		double cost;
		double salvage;
		double life;
		double period;
		if (!double.TryParse(args[0], NumberStyles.Any, null, out cost)
			|| !double.TryParse(args[1], NumberStyles.Any, null, out salvage)
			|| !double.TryParse(args[2], NumberStyles.Any, null, out life)
			|| !double.TryParse(args[3], NumberStyles.Any, null, out period))
		{
			return aiek[aiex];
		}
		// Worked example: cost 1000, salvage 100, life 4, period 1 gives 900 * 4 * 2 / (4 * 5) =
		// 360. Later periods shrink linearly, as in sum-of-years'-digits depreciation.
		result = (cost - salvage) * (life - period + 1.0) * 2.0 / (life * (life + 1.0));
		return result.ToString();
	}

	public string EvaluateTan(string A_0)
	{
		return this.ApplyFunction(A_0, new DoubleFunction(Math.Tan)).ToString();
	}

	public string EvaluateTanh(string A_0)
	{
		return this.ApplyFunction(A_0, new DoubleFunction(Math.Tanh)).ToString();
	}

	public string FormatDate(string A_0)
	{
		string[] args = SplitArguments2(A_0);
		string value = args[0];
		string format = args[1].Replace(QuoteText, "");
		value = NormalizeToken(value);
		double number;
		if (double.TryParse(value, NumberStyles.Any, null, out number))
		{
			// A format containing any of M, D, Y, S or T in either case is treated as a date
			// pattern applied to the number as an OLE Automation date. Any other format is wrapped
			// in a composite-format template and applied to the raw number.
			if (format.Length > 0 && format.ToUpper().IndexOfAny(new char[] { 'M', 'D', 'Y', 'S', 'T' }) > -1)
			{
				// Lowercase m becomes M, Y becomes y and D becomes d, so .NET custom date patterns
				// read these letters as month, year and day.
				format = format.Replace('m', 'M').Replace('Y', 'y').Replace('D', 'd');
				DateTime date = DateTime.FromOADate(number);
				value = date.ToString(format);
			}
			else
			{
				format = string.Format(RecordTableEnumerator.b("", 4), format);
				value = string.Format(format, number);
			}
		}
		return QuoteText + value + QuoteText;
	}

	public string ComputeTimeFraction(string A_0)
	{
		string[] args = SplitArguments2(A_0);
		int count = args.GetLength(0);
		if (count != 3)
		{
			return aiek[DefaultIndex];
		}
		double fraction = 0.0;
		for (int k = 0; k < count; k++)
		{
			args[k] = NormalizeToken(args[k]);
		}
		double hours;
		double minutes;
		double seconds;
		if (double.TryParse(args[0], NumberStyles.Any, null, out hours)
			&& double.TryParse(args[1], NumberStyles.Any, null, out minutes)
			&& double.TryParse(args[2], NumberStyles.Any, null, out seconds))
		{
			// Example: 6, 30, 0 gives (6 + 30/60) / 24 = 0.2708333, the fraction of a day. If any
			// argument fails to parse, the result stays 0 rather than an error value.
			fraction = (hours + (minutes + seconds / 60.0) / 60.0) / 24.0;
		}
		return fraction.ToString(RecordTableEnumerator.b("", 0));
	}

	public string ParseTimeFraction(string A_0)
	{
		double fraction = 0.0;
		DateTime time = DateTime.Now;
		A_0 = NormalizeToken(A_0);
		try
		{
			if (A_0.IndexOf(QuoteText) > -1)
			{
				A_0 = A_0.Replace(QuoteText, "");
			}
			// Only the time of day is used, so any date part is dropped and milliseconds are
			// ignored. Any parse exception returns aiek[aiex].
			time = DateTime.Parse(A_0);
			fraction = (time.Hour + (time.Minute + time.Second / 60.0) / 60.0) / 24.0;
		}
		catch
		{
			return aiek[aiex];
		}
		return fraction.ToString(RecordTableEnumerator.b("", 3));
	}

	public string EvaluateToday(string A_0)
	{
		DateTime now = DateTime.Now;
		return this.DateToSerial(now.Year, now.Month, now.Day).ToString();
	}

	public string TrimQuotes(string A_0)
	{
		string normalized = NormalizeToken(A_0);
		string text = normalized.Trim(new char[] { '"', ' ' });
		int previousLength = 0;
		while (text.Length != previousLength)
		{
			previousLength = text.Length;
			text = text.Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		return text;
	}

	public string EvaluatePercentile(string A_0)
	{
		string[] args = SplitArguments2(A_0);
		int count = args.GetLength(0);
		if (count != 2)
		{
			return aiek[DefaultIndex];
		}
		string percentText = NormalizeToken(args[1]);
		double percent;
		if (!double.TryParse(percentText, NumberStyles.Any, null, out percent))
		{
			return aiek[aiex];
		}
		double[] values = ParseNumericList(args[0]);
		int length = values.GetLength(0);
		// The count removed from each end is half of percent times the count, truncated. For
		// example, 10 values with percent 0.2 give (int)2 / 2 = 1, so the lowest and highest
		// values are dropped and the middle 8 are averaged.
		int trimmed = (int)(percent * length);
		trimmed /= 2;
		// At least one value must be removed from each end, and at least one must remain.
		if (trimmed < 1 || 2 * trimmed >= length)
		{
			return aiek[aiex];
		}
		Array.Sort<double>(values);
		double sum = 0.0;
		length -= trimmed;
		for (int k = trimmed; k < length; k++)
		{
			sum += values[k];
		}
		double mean = sum / (length - trimmed);
		return mean.ToString();
	}

	public string EvaluateTrue(string A_0)
	{
		return TrueText;
	}

	public string EvaluateTruncate(string A_0)
	{
		string[] args = SplitArguments2(A_0);
		int count = args.GetLength(0);
		double digits = 0.0;
		if (count == 2)
		{
			// The digit count is read with NumberStyles.Integer, and a failed parse leaves it at
			// 0.
			double.TryParse(NormalizeToken(args[1]), NumberStyles.Integer, null, out digits);
		}
		A_0 = NormalizeToken(args[0]);
		double number;
		if (!double.TryParse(A_0, NumberStyles.Any, null, out number))
		{
			return RecordTableEnumerator.b("", 5);
		}
		string format;
		if (digits <= 0.0)
		{
			format = RecordTableEnumerator.b("", 5);
		}
		else
		{
			format = RecordTableEnumerator.b("", 5) + new string('0', (int)digits);
		}
		double scale = Math.Pow(10.0, digits);
		double sign = (number < 0.0) ? -1 : 1;
		// Truncation happens on the absolute value and the sign is put back, so it rounds toward
		// zero. For example, 3.789 with 2 digits gives floor(378.9) / 100 = 3.78, and -3.789 gives
		// -3.78.
		double result = sign * Math.Floor(scale * Math.Abs(number)) / scale;
		return result.ToString(format);
	}

	public string EvaluateUpper(string A_0)
	{
		return NormalizeToken(A_0).ToUpper();
	}

	public string EvaluateText(string A_0)
	{
		return NormalizeToken(A_0);
	}

	public string EvaluateAverage(string A_0)
	{
		double[] values = ParseNumericList(A_0);
		return this.ComputeVariance(values).ToString();
	}

	public string EvaluateAverageOfRange(string A_0)
	{
		double[] values = ParseNumericArguments(A_0);
		return this.ComputeVariance(values).ToString();
	}

	public string EvaluateDeviation(string A_0)
	{
		double[] values = ParseNumericList(A_0);
		int length = values.GetLength(0);
		// The ComputeVariance result is scaled by (n - 1) / n. With 4 values the factor is 0.75.
		return ((length - 1) * this.ComputeVariance(values) / length).ToString();
	}

	public string EvaluateDeviationOfRange(string A_0)
	{
		double[] values = ParseNumericArguments(A_0);
		int length = values.GetLength(0);
		return ((length - 1) * this.ComputeVariance(values) / length).ToString();
	}

	public string EvaluateSeriesSum(string A_0)
	{
		string[] args = SplitArguments2(A_0);
		int count = args.GetLength(0);
		if (count != 5 && count != 6 && count != 7)
		{
			return aiek[DefaultIndex];
		}
		double factor = 2.0;
		double noSwitch = 0.0;
		double amount = 0.0;
		double total = 0.0;
		for (int k = 0; k < count; k++)
		{
			args[k] = NormalizeToken(args[k]);
		}
		double cost;
		double salvage;
		double life;
		double startPeriod;
		double endPeriod;
		if (!double.TryParse(args[0], NumberStyles.Any, null, out cost)
			|| !double.TryParse(args[1], NumberStyles.Any, null, out salvage)
			|| !double.TryParse(args[2], NumberStyles.Any, null, out life)
			|| !double.TryParse(args[3], NumberStyles.Any, null, out startPeriod)
			|| !double.TryParse(args[4], NumberStyles.Any, null, out endPeriod))
		{
			return aiek[aiex];
		}
		// The optional sixth argument replaces the default factor of 2. The seventh sets the flag
		// that turns on the straight-line floor.
		if (count != 5 && !double.TryParse(args[5], NumberStyles.Any, null, out factor))
		{
			return aiek[aiex];
		}
		if (count > 6 && !double.TryParse(args[6], NumberStyles.Any, null, out noSwitch))
		{
			return aiek[aiex];
		}
		double rate = factor / life;
		double accumulated = 0.0;
		double straightLine = (cost - salvage) / life;
		bool clampToStraightLine = Math.Abs(noSwitch) > 0.5;
		int period = 0;
		// Periods are walked from 1 upward, and the loop also runs the first whole period past a
		// fractional endPeriod. Each period takes the rate times the remaining cost. The period
		// equal to life instead takes whatever is left down to salvage. Example: cost 1000,
		// salvage 0, life 5, factor 2 gives a rate of 0.4, amounts of 400 and 240, and a total of
		// 640 for start 0 and end 2.
		while (period < endPeriod)
		{
			period++;
			if (period != life)
			{
				amount = (cost - accumulated) * rate;
				if (clampToStraightLine && amount < straightLine)
				{
					amount = straightLine;
				}
			}
			else
			{
				amount = cost - salvage - accumulated;
			}
			accumulated += amount;
			if (period > startPeriod && period <= endPeriod)
			{
				total += amount;
			}
			else if (period - endPeriod < 0.99 && period - endPeriod > 0.0)
			{
				total += amount * (endPeriod - period + 1.0);
			}
		}
		return total.ToString();
	}

	public string EvaluateLookup(string A_0)
	{
		string[] args = SplitArguments2(A_0);
		string key = NormalizeToken(args[0]);
		key = key.Replace(QuoteText, "").ToUpper();
		string range = args[1].Replace(RecordTableEnumerator.b("", 0), "");
		string columnText = NormalizeToken(args[2]).Replace(RecordTableEnumerator.b("", 0), "");
		double number = 0.0;
		if (!double.TryParse(columnText, NumberStyles.Any, null, out number))
		{
			return RecordTableEnumerator.b("", 0);
		}
		if (columnText == RecordTableEnumerator.b("", 0))
		{
			return RecordTableEnumerator.b("", 0);
		}
		// The column index must be taken here, because number is reused below to hold the parsed
		// key.
		int columnIndex = (int)number;
		bool rangeLookup = true;
		if (args.GetLength(0) == 4)
		{
			rangeLookup = NormalizeToken(args[3]) == TrueText;
		}
		bool numericKey;
		if (rangeLookup)
		{
			numericKey = double.TryParse(key, NumberStyles.Any, null, out number);
		}
		else
		{
			numericKey = false;
		}
		int separator = range.IndexOf(RecordTableEnumerator.b("", 0));
		if (separator == -1)
		{
			// A single-cell range is turned into a range from that cell to itself, so the code
			// below can always split on the separator.
			range = range + RecordTableEnumerator.b("", 0) + range;
			separator = range.IndexOf(RecordTableEnumerator.b("", 0));
		}
		int sheetEnd = range.Substring(0, separator).LastIndexOf('!');
		IFormulaEngine savedEngine = aier;
		WorkbookContext context = GetThreadContext(aier);
		if (sheetEnd > -1)
		{
			// A sheet prefix up to and including '!' selects that sheet's engine from
			// context.airc, and the row scan uses it.
			aier = (IFormulaEngine)context.airc[range.Substring(0, sheetEnd + 1)];
		}
		int startRow = ParseTokenId(range.Substring(0, separator));
		int column = ColumnLetterToNumber(range.Substring(0, separator));
		int endRow = ParseTokenId(range.Substring(separator + 1));
		ColumnLetterToNumber(range.Substring(separator + 1));
		string result = "";
		int matchRow = startRow;
		string cellText = "";
		double cellNumber = 0.0;
		int row = startRow;
		// The scan stops at an exact match, or in range mode at the first cell greater than the
		// key. That comparison is numeric when the key parses as a number and text otherwise.
		// matchRow then holds the last row passed, the largest entry not above the key.
		while (row <= endRow)
		{
			cellText = this.EvaluateCellReference(row, column, aier).ToString().ToUpper().Replace(RecordTableEnumerator.b("", 0), "");
			if (cellText == key)
			{
				break;
			}
			if (rangeLookup)
			{
				bool passed;
				if (numericKey)
				{
					if (!double.TryParse(cellText, NumberStyles.Any, null, out cellNumber))
					{
						passed = false;
					}
					else
					{
						passed = cellNumber.CompareTo(number) > 0;
					}
				}
				else
				{
					passed = cellText.CompareTo(key) > 0;
				}
				if (passed)
				{
					break;
				}
			}
			matchRow = row;
			row++;
		}
		// An exact match moves matchRow onto the matching row itself.
		if (row <= endRow && cellText.ToUpper() == key)
		{
			matchRow = row;
		}
		if (!rangeLookup && !(cellText == key))
		{
			result = RecordTableEnumerator.b("", 0);
		}
		else
		{
			// columnIndex 1 names the key column itself, because the offset is added to the first
			// column minus 1.
			result = this.EvaluateCellReference(matchRow, columnIndex + column - 1, aier).ToString();
			if (result.Length > 0 && result[0] == FormulaEngine.FormulaCharacter)
			{
				result = ConvertFormulaPrefix(result);
			}
			number = 0.0;
			// Results that are neither quoted nor numeric are wrapped in QuoteText, so callers
			// treat them as text.
			if (result.Length > 0 && result[0] != QuoteText[0] && !double.TryParse(result, NumberStyles.Any, null, out number))
			{
				result = QuoteText + result + QuoteText;
			}
		}
		aier = savedEngine;
		return result;
	}
}
