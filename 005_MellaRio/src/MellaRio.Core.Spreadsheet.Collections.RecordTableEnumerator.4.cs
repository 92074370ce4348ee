/*
 * Worksheet-function handlers that split a formula's argument text with SplitTokens, evaluate
 * operands with EvaluateOperand and return results as strings. When the argument count is wrong
 * they fall back to aidp entries, and some failures go to RecordTableEnumerator.b with key 4. They
 * cover weekday, Weibull, XIRR, year and z-test results. Numeric helpers (a Simpson-rule F
 * integral and a halving degree search) and right-to-left or left-to-right scanners over formula
 * delimiters support them. Dispose detaches the aihl handler from aidw and clears shared state.
 */
using MellaRio.Calculation;
using System;
using System.Globalization;

internal partial class FormulaEvaluator4 : IDisposable
{
	/// <summary>
	/// DayOfWeek gives Sunday as 0. Type 1 maps Sunday to Saturday onto 1 to 7. Any other type
	/// makes Sunday 7, and type 3 then subtracts one. Example: a Wednesday (3) returns 4 for type
	/// 1, 3 for type 2 and 2 for type 3.
	/// </summary>
	public string ResolveWeekday(string text)
	{
		string[] args = SplitTokens(text);
		int count = args.GetLength(0);
		if (count != 1 && count != 2)
		{
			return aidp[ResultIndex];
		}
		double serial;
		double returnType = 1d;
		double weekday = 0d;
		// An unparsable serial or return type yields "0" rather than an error entry.
		if (!double.TryParse(EvaluateOperand(args[0]), NumberStyles.Any, null, out serial))
		{
			return weekday.ToString();
		}
		if (count == 2 && !double.TryParse(EvaluateOperand(args[1]), NumberStyles.Any, null, out returnType))
		{
			return weekday.ToString();
		}
		// The serial is truncated to whole days, so any time fraction is ignored.
		DateTime date = SerialToDate((int)serial);
		weekday = (int)date.DayOfWeek;
		if (returnType == 1d)
		{
			weekday++;
		}
		else
		{
			if (weekday == 0d)
			{
				weekday = 7d;
			}
			if (returnType == 3d)
			{
				weekday--;
			}
		}
		return weekday.ToString();
	}

	/// <summary>
	/// Takes x, shape alpha, scale beta and an optional flag that counts as cumulative only when
	/// the evaluated fourth argument equals trueText exactly. With three arguments the density is
	/// returned.
	/// </summary>
	public string WeibullDistribution(string text)
	{
		string[] args = SplitTokens(text);
		int count = args.GetLength(0);
		if (count != 4 && count != 3)
		{
			return aidp[ResultIndex];
		}
		double x;
		double alpha;
		double beta;
		double result = 0d;
		bool cumulative = false;
		for (int index = 0; index < count; index++)
		{
			args[index] = EvaluateOperand(args[index]);
		}
		if (!double.TryParse(args[0], NumberStyles.Any, null, out x))
		{
			return result.ToString();
		}
		if (!double.TryParse(args[1], NumberStyles.Any, null, out alpha))
		{
			return result.ToString();
		}
		if (!double.TryParse(args[2], NumberStyles.Any, null, out beta))
		{
			return result.ToString();
		}
		if (count != 3)
		{
			cumulative = args[3] == trueText;
		}
		if (cumulative)
		{
			// Cumulative form 1 - exp(-(x/beta)^alpha). For example, x=2, alpha=1, beta=2 gives 1
			// - e^-1, about 0.632.
			result = 1d - Math.Exp(-Math.Pow(x / beta, alpha));
		}
		else
		{
			result = alpha / Math.Pow(beta, alpha) * Math.Pow(x, alpha - 1d) * Math.Exp(-Math.Pow(x / beta, alpha));
		}
		return result.ToString();
	}

	/// <summary>
	/// Uses Newton's method to find the rate at which the dated cash flows sum to zero, starting
	/// from 0.1 or from the third argument.
	/// </summary>
	public string ComputeXirr(string text)
	{
		int errorKey = 4;
		string[] args = SplitTokens(text);
		int count = args.GetLength(0);
		if (count != 2 && count != 3)
		{
			return aidp[ResultIndex];
		}
		double rate = 0.1;
		string range = args[0];
		if (count == 3)
		{
			// If the guess does not parse, TryParse leaves rate at 0.
			double.TryParse(EvaluateOperand(args[2]), NumberStyles.Any, null, out rate);
		}
		string[] values = ExpandRangeCells(range);
		int valueCount = values.GetLength(0);
		double[] amounts = new double[valueCount];
		int positiveCount = 0;
		int negativeCount = 0;
		for (int index = 0; index < values.Length; index++)
		{
			double amount;
			// A cell that does not parse counts as 0 and is neither positive nor negative.
			if (double.TryParse(EvaluateOperand(values[index]), NumberStyles.Any, null, out amount))
			{
				amounts[index] = amount;
			}
			if (amount < 0d)
			{
				negativeCount++;
			}
			else if (amount > 0d)
			{
				positiveCount++;
			}
		}
		// At least one positive and one negative flow are needed, because otherwise no rate brings
		// the sum to zero.
		if (positiveCount == 0 || negativeCount == 0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorKey);
		}
		string[] dates = ExpandRangeCells(args[1]);
		if (dates.GetLength(0) != valueCount)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorKey);
		}
		int[] days = new int[valueCount];
		for (int index = 0; index < dates.Length; index++)
		{
			string dateText = EvaluateOperand(dates[index]);
			int day;
			// A date may be an integer serial or date text converted to a serial. Any date earlier
			// than the first date is rejected.
			if (int.TryParse(dateText, out day))
			{
				days[index] = day;
			}
			else
			{
				DateTime date;
				if (!DateTime.TryParse(dateText, out date))
				{
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorKey);
				}
				days[index] = (int)DateTimeToSerial(date);
			}
			if (days[index] < days[0])
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorKey);
			}
		}
		for (int iteration = 0; iteration < 100; iteration++)
		{
			double value = 0d;
			double derivative = 0d;
			double factor = rate + 1d;
			for (int index = 0; index < valueCount; index++)
			{
				// years is zero or negative, so factor^years discounts later flows. The derivative
				// term is amount*years*factor^(years-1), the slope of each term in rate. Example:
				// -100 on day 0 and 110 a year later give -100 + 110/1.1 = 0 at 0.1, so the first
				// step is 0.
				double years = (days[0] - days[index]) / 365d;
				double discount = Math.Pow(factor, years);
				value += amounts[index] * discount;
				derivative += amounts[index] * years * discount / factor;
			}
			double step = value / derivative;
			rate -= step;
			// Converges when the Newton step is under 1e-06. If 100 iterations pass without that,
			// the error value is returned.
			if (Math.Abs(step) < 1e-06)
			{
				return rate.ToString();
			}
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorKey);
	}

	public string ExtractYear(string text)
	{
		string value = EvaluateOperand(text);
		double year = 1d;
		DateTime date;
		// The text is tried first as a date with every aigl occurrence removed, and then as a
		// serial.
		if (DateTime.TryParse(value.Replace(aigl, ""), out date))
		{
			year = date.Year;
			return year.ToString();
		}
		double serial;
		if (!double.TryParse(EvaluateOperand(text), NumberStyles.Any, null, out serial))
		{
			return aidp[aiec];
		}
		// Serials below 1 report 1900.
		if (serial < 1d)
		{
			year = 1900d;
		}
		else
		{
			date = SerialToDate((int)serial);
			year = date.Year;
		}
		return year.ToString();
	}

	/// <summary>
	/// Computes z = (mean - target) / (sigma / sqrt(n)) with the mean and sigma from aihl. It
	/// returns one minus IntegrateNormalDensity(z, 0, 1).
	/// </summary>
	public string ZTestPValue(string text)
	{
		string[] args = SplitTokens(text);
		int count = args.GetLength(0);
		if (count != 2 && count != 3)
		{
			return aidp[ResultIndex];
		}
		string operand = EvaluateOperand(args[1]);
		double target;
		if (!double.TryParse(operand, NumberStyles.Any, null, out target))
		{
			return aidp[aiec];
		}
		double[] values = ParseNumericValues(args[0]);
		double mean;
		double sigma = aihl(values, out mean);
		if (count == 3)
		{
			// A third argument replaces sigma, and if it fails to parse, sigma becomes 0.
			double.TryParse(EvaluateOperand(args[2]), NumberStyles.Any, null, out sigma);
		}
		double result = 1d - IntegrateNormalDensity((mean - target) / (sigma / Math.Sqrt((double)values.GetLength(0))), 0d, 1d);
		return result.ToString();
	}

	/// <summary>
	/// Returns the static contextDepth and then increments it. At int.MaxValue it first resets to
	/// int.MinValue, so int.MaxValue is never returned and the increment cannot overflow.
	/// </summary>
	public static int NextSequence()
	{
		if (contextDepth == int.MaxValue)
		{
			contextDepth = int.MinValue;
		}
		return contextDepth++;
	}

	/// <summary>
	/// Moves degrees from limit by a step that roughly halves each pass (step/2+1, never below 1),
	/// comparing IntegrateNormalDensity(limit, degrees, probability) against target. It returns the
	/// first degrees whose neighbour crosses target, or degrees once it reaches limit or 0. A NaN
	/// neighbour returns int.MaxValue.
	/// </summary>
	private int SearchDegrees(int limit, double probability, double target)
	{
		int degrees = limit;
		int step = limit;
		// Starting at 1 makes the first pass step downward whenever target is at most 1.
		double current = 1d;
		double neighbour;
		while (true)
		{
			step = step / 2 + 1;
			if (current >= target)
			{
				neighbour = IntegrateNormalDensity(limit, degrees - 1, probability);
				if (double.IsNaN(neighbour))
				{
					return int.MaxValue;
				}
				if (neighbour < target && neighbour > 0d)
				{
					return degrees;
				}
				degrees -= step;
			}
			else
			{
				neighbour = IntegrateNormalDensity(limit, degrees + 1, probability);
				if (neighbour >= target)
				{
					degrees++;
					return degrees;
				}
				degrees += step;
			}
			current = IntegrateNormalDensity(limit, degrees, probability);
			if (degrees >= limit)
			{
				return degrees;
			}
			if (degrees <= 0)
			{
				return degrees;
			}
		}
	}

	public void Dispose()
	{
		aidw.CaculateValueChanged -= new ValueChangedEventHandler(aihl);
		aiin().Clear();
		aieo = null;
	}

	/// <summary>
	/// x^((d1-2)/2) / (1 + d1*x/d2)^((d1+d2)/2) has no normalising constant, so the value is
	/// proportional to the F density.
	/// </summary>
	private double FDistributionDensity(double x, int numeratorDegrees, int denominatorDegrees)
	{
		return Math.Pow(x, (numeratorDegrees - 2) / 2d) / Math.Pow(1d + numeratorDegrees * x / denominatorDegrees, (numeratorDegrees + denominatorDegrees) / 2d);
	}

	/// <summary>
	/// Composite Simpson's rule from 0 to x, starting with 32 intervals and doubling up to 10
	/// times, to at most 32768.
	/// </summary>
	private double FDistributionCumulative(double x, int numeratorDegrees, int denominatorDegrees)
	{
		int intervals = 32;
		double lower = 0d;
		double upper = x;
		double width = (upper - lower) / intervals;
		double third = width / 3d;
		double ends = FDistributionDensity(lower, numeratorDegrees, denominatorDegrees) + FDistributionDensity(upper, numeratorDegrees, denominatorDegrees);
		double odd = 0d;
		for (int index = 1; index < intervals; index += 2)
		{
			odd += 4d * FDistributionDensity(lower + index * width, numeratorDegrees, denominatorDegrees);
		}
		double even = 0d;
		for (int index = 2; index < intervals; index += 2)
		{
			even += 2d * FDistributionDensity(lower + index * width, numeratorDegrees, denominatorDegrees);
		}
		double result = third * (ends + even + odd);
		double previous = result;
		double tolerance = 1e-07;
		for (int pass = 0; pass < 10; pass++)
		{
			intervals *= 2;
			// On doubling, every old node becomes an even node. Halving the odd sum changes its
			// weight from 4 to 2, so only the new odd midpoints need evaluating.
			even += odd / 2d;
			odd = 0d;
			width = (upper - lower) / intervals;
			for (int index = 0; index < intervals; index++)
			{
				if (index % 2 == 1)
				{
					odd += FDistributionDensity(lower + width * index, numeratorDegrees, denominatorDegrees);
				}
			}
			odd = 4d * odd;
			third = width / 3d;
			result = third * (ends + even + odd);
			// Returns once the relative change between refinements is below 1e-07. Otherwise the
			// last refinement is returned.
			if (Math.Abs((result - previous) / previous) < tolerance)
			{
				return result;
			}
			previous = result;
		}
		return result;
	}

	/// <summary>
	/// A match at 0, or no match, is returned as is. Otherwise the search continues until the
	/// character before a match is in aiit(), and gives -1 if no match qualifies.
	/// </summary>
	private int FindUnquotedIndex(ref string text, string value, int startIndex)
	{
		int index = text.IndexOf(value, startIndex);
		if (index <= 0)
		{
			return index;
		}
		while (index > -1)
		{
			if (aiit().IndexOf(text[index - 1]) != -1)
			{
				return index;
			}
			index = text.IndexOf(value, index + 1);
		}
		return index;
	}

	private int FindClosingDelimiter(string text)
	{
		int result = -1;
		if (text.IndexOf('\u0092') <= -1)
		{
			return result;
		}
		int depth = 0;
		for (int index = text.Length - 1; index >= 0; index--)
		{
			char current = text[index];
			if (current == aifu)
			{
				depth--;
			}
			else if (current == SecondDelimiter)
			{
				depth++;
			}
			else if (current == '\u0092' && depth == 0)
			{
				return index;
			}
		}
		return result;
	}

	private int LocateOpenDelimiter(string text)
	{
		int result = -1;
		bool inside = false;
		// Right to left, this returns the first 'q' found left of a SecondDelimiter with no aifu
		// between them, or -1.
		for (int index = text.Length - 1; index > -1; index--)
		{
			char current = text[index];
			if (current == 'q' && inside)
			{
				return index;
			}
			if (current == SecondDelimiter)
			{
				inside = true;
			}
			else if (current == aifu)
			{
				inside = false;
			}
		}
		return result;
	}

	private bool ScanQuotedSegment(string text, ref int position)
	{
		int depth = 0;
		bool found = false;
		// Counts 'q' as opening and aifu as closing. The first aiih() character at depth 0 stops
		// the scan, and the -1 cancels the trailing +1 so position stays on it. If none is found,
		// it returns false with position at text.Length.
		while (!found && position < text.Length)
		{
			char current = text[position];
			if (current == 'q')
			{
				depth++;
			}
			else if (current == aifu)
			{
				depth--;
			}
			else if (depth == 0 && current == aiih())
			{
				found = true;
				position = position - 1;
			}
			position = position + 1;
		}
		return found;
	}
}
