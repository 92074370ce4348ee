/*
 * Spreadsheet formula handlers that each take a raw argument string and return the result as text.
 * Most split it with SplitArguments, check the argument count, resolve each part through
 * ParseOperand, and parse numbers with NumberStyles.Any under the current culture. Calculations go
 * to shared helpers such as BinomialProbability, IntegrateSimpson and SolveForQuantile. Failures
 * return an entry from ErrorMessages or a result string. AppendSuffixAndEvaluate and
 * EvaluatePercentage rewrite their input and pass it on to another handler in this class.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
	#region Methods

	/// <summary>
	/// Takes exactly three arguments; any other count returns the value error. If a part does not
	/// parse, the result is "0", not an error. The first two values are truncated to int before
	/// BinomialProbability is called, so 4.9 becomes 4.
	/// </summary>
	public string EvaluateTripleArgument(string arguments)
	{
		string[] parts = SplitArguments(arguments);
		int count = parts.GetLength(0);
		if (3 == count)
		{
			double result = 0.0;
			int index = 0;
			while (index < count)
			{
				parts[index] = ParseOperand(parts[index]);
				index++;
			}
			double first;
			if (!double.TryParse(parts[0], NumberStyles.Any, null, out first))
			{
				return result.ToString();
			}
			double second;
			if (!double.TryParse(parts[1], NumberStyles.Any, null, out second))
			{
				return result.ToString();
			}
			double third;
			if (!double.TryParse(parts[2], NumberStyles.Any, null, out third))
			{
				return result.ToString();
			}
			result = BinomialProbability((int)first, (int)second, third);
			return result.ToString();
		}
		return ErrorMessages[ValueErrorIndex];
	}

	/// <summary>
	/// Takes three or four arguments: value, mean, deviation and an optional flag. A parse failure
	/// returns "0". Only a fourth part exactly equal to trueText selects IntegrateSimpson; any
	/// other flag, or no flag, uses NormalDensity.
	/// </summary>
	public string EvaluateFourArgument(string arguments)
	{
		string[] parts = SplitArguments(arguments);
		int count = parts.GetLength(0);
		if (3 != count && 4 != count)
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double cumulative = 0.0;
		double result = 0.0;
		int index = 0;
		while (index < count)
		{
			parts[index] = ParseOperand(parts[index]);
			index++;
		}
		double value;
		if (!double.TryParse(parts[0], NumberStyles.Any, null, out value))
		{
			return result.ToString();
		}
		double mean;
		if (!double.TryParse(parts[1], NumberStyles.Any, null, out mean))
		{
			return result.ToString();
		}
		double deviation;
		if (!double.TryParse(parts[2], NumberStyles.Any, null, out deviation))
		{
			return result.ToString();
		}
		if (4 == count && parts[3] == trueText)
		{
			cumulative = 1.0;
		}
		if (cumulative != 0.0)
		{
			result = IntegrateSimpson(value, mean, deviation);
		}
		else
		{
			result = NormalDensity(value, mean, deviation);
		}
		return result.ToString();
	}

	/// <summary>
	/// The probability must lie strictly between 0 and 1. If it fails that test, or mean or
	/// deviation fail to parse, result stays 0.0. The check below then turns it into
	/// ErrorMessages[ahel].
	/// </summary>
	public string EvaluatePositiveRate(string arguments)
	{
		string[] parts = SplitArguments(arguments);
		int count = parts.GetLength(0);
		if (3 != count)
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double result = 0.0;
		int index = 0;
		while (index < count)
		{
			parts[index] = ParseOperand(parts[index]);
			index++;
		}
		double probability;
		if (double.TryParse(parts[0], NumberStyles.Any, null, out probability) && 0.0 < probability && 1.0 > probability)
		{
			double mean;
			double deviation;
			if (double.TryParse(parts[1], NumberStyles.Any, null, out mean) && double.TryParse(parts[2], NumberStyles.Any, null, out deviation))
			{
				result = SolveForQuantile(probability, mean, deviation);
			}
		}
		// Any result that is zero or less maps to the error, including a quantile that
		// SolveForQuantile returns as negative.
		if (0.0 >= result)
		{
			return ErrorMessages[ahel];
		}
		return result.ToString();
	}

	/// <summary>
	/// trueText becomes the tail of the text passed on. EvaluateFourArgument takes its cumulative
	/// branch only when SplitArguments yields that tail as a fourth part equal to trueText.
	/// </summary>
	public string AppendSuffixAndEvaluate(string arguments)
	{
		string text = arguments + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Æ", 12) + trueText;
		return EvaluateFourArgument(text);
	}

	/// <summary>
	/// double.Parse throws on text that is not a number, and char.IsLetter(value, 0) throws on an
	/// empty string. Neither call is guarded here.
	/// </summary>
	public string EvaluatePercentage(string value)
	{
		bool complemented = false;
		value = ParseOperand(value);
		if (UseDirectInverse())
		{
			double inverse = StandardNormalInverse(double.Parse(value));
			return inverse.ToString();
		}
		if (!char.IsLetter(value, 0))
		{
			double probability = double.Parse(value);
			if (0.0 > probability || 1.0 < probability)
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Æ", 13);
			}
			// A probability below one half is replaced by its complement before the next call, and
			// the flag is set. For example, 0.2 becomes 0.8, and the result is later wrapped by
			// string.Format.
			if (0.5 > probability)
			{
				double complement = 1.0 - probability;
				value = complement.ToString();
				complemented = true;
			}
			else if (0.5 == probability)
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Æ", 13);
			}
		}
		string text = value + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Æ", 13);
		if (!complemented)
		{
			return EvaluatePositiveRate(text);
		}
		return string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Æ", 13), EvaluatePositiveRate(text));
	}

	/// <summary>
	/// Text that starts with a non-letter and holds the sheet separator or ':' is rejected before
	/// it is resolved. After ParseOperand, trueText and falseText swap, numbers map to a fixed
	/// string, and other text returns unchanged.
	/// </summary>
	public string ValidateReference(string reference)
	{
		string text = reference;
		bool startsWithoutLetter = reference.Length > 0 && !char.IsLetter(reference[0]);
		if (startsWithoutLetter && reference.IndexOfAny(new char[]
		{
			GetSheetSeparator(),
			':'
		}) > -1)
		{
			return ErrorMessages[InvalidNameIndex];
		}
		try
		{
			text = ParseOperand(text);
			if (text == trueText)
			{
				return falseText;
			}
			if (text == falseText)
			{
				return trueText;
			}
			double number;
			if (double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out number))
			{
				if (Math.Abs(number) > 1E-10)
				{
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
				}
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
			}
			return text;
		}
		catch (Exception ex)
		{
			// Rethrows the stored error only when ThrowOnError is set and GetLastError returns
			// one; otherwise the exception message becomes the result.
			if (ThrowOnError && GetLastError() != null)
			{
				throw GetLastError();
			}
			return ex.Message;
		}
	}

	/// <summary>
	/// Ignores its arguments and returns the local current time as an OLE Automation date number.
	/// </summary>
	public string NowAsOADate(string arguments)
	{
		double value = DateTime.Now.ToOADate();
		return value.ToString();
	}

	/// <summary>
	/// Takes three to five arguments: rate, payment, present value, optional future value and
	/// optional type. Omitted values stay 0.0.
	/// </summary>
	public string EvaluateLogRate(string arguments)
	{
		string[] parts = SplitArguments(arguments);
		int count = parts.GetLength(0);
		if (5 != count && 4 != count && 3 != count)
		{
			return ErrorMessages[ValueErrorIndex];
		}
		double payment = 0.0;
		double presentValue = 0.0;
		double futureValue = 0.0;
		double type = 0.0;
		double result = 0.0;
		int index = 0;
		while (index < count)
		{
			parts[index] = ParseOperand(parts[index]);
			index++;
		}
		double rate;
		if (!double.TryParse(parts[0], NumberStyles.Any, null, out rate))
		{
			return ErrorMessages[ahec];
		}
		if (!double.TryParse(parts[1], NumberStyles.Any, null, out payment))
		{
			return ErrorMessages[ahec];
		}
		if (!double.TryParse(parts[2], NumberStyles.Any, null, out presentValue))
		{
			return ErrorMessages[ahec];
		}
		if (3 != count && !double.TryParse(parts[3], NumberStyles.Any, null, out futureValue))
		{
			return ErrorMessages[ahec];
		}
		if (4 < count && !double.TryParse(parts[4], NumberStyles.Any, null, out type))
		{
			return ErrorMessages[ahec];
		}
		// Normalises type to 0 or 1, so 0.7 and -1 both count as 1.
		if (0.5 < Math.Abs(type))
		{
			type = 1.0;
		}
		else
		{
			type = 0.0;
		}
		// Gives a period count as the ratio of two base-10 logs. A rate of zero makes the divisor
		// log10(1) = 0.
		result = Math.Log10((payment * (1.0 + rate * type) - futureValue * rate) / (payment * (1.0 + rate * type) + presentValue * rate)) / Math.Log10(1.0 + rate);
		return result.ToString();
	}

	/// <summary>
	/// The first argument is the rate. If it does not parse, TryParse leaves it at 0. Each later
	/// argument, or each cell of a range with ':', adds value / (1 + rate)^k, where k counts only
	/// the values that parsed. With rate 0.1 and values 110 and 121, the sum is 100 + 100 = 200.
	/// </summary>
	public string EvaluateSeriesSum(string arguments)
	{
		string[] parts = SplitArguments(arguments);
		int count = parts.GetLength(0);
		if (2 <= count)
		{
			double rate;
			double.TryParse(ParseOperand(parts[0]), NumberStyles.Any, null, out rate);
			double sum = 0.0;
			double discount = 1.0;
			int i = 1;
			while (i < count)
			{
				string text = parts[i];
				if (text.IndexOf(':') > -1)
				{
					string[] cells = ExpandRange(text);
					int j = 0;
					while (j < cells.Length)
					{
						double cellValue;
						if (double.TryParse(ParseOperand(cells[j]), NumberStyles.Any, null, out cellValue))
						{
							discount *= 1.0 + rate;
							sum += cellValue / discount;
						}
						j++;
					}
				}
				else
				{
					double value;
					if (double.TryParse(ParseOperand(text), NumberStyles.Any, null, out value))
					{
						discount *= 1.0 + rate;
						sum += value / discount;
					}
				}
				i++;
			}
			return sum.ToString();
		}
		return ErrorMessages[ValueErrorIndex];
	}

	public string EvaluateRoundedProduct(string value)
	{
		double number;
		if (!double.TryParse(ParseOperand(value), NumberStyles.Any, null, out number))
		{
			return ErrorMessages[ahec];
		}
		// Rounds away from zero to the next odd integer. -2.3 gives sign -1, ceiling 3, odd, so
		// -3. 4 is even, so 5. 0 keeps sign 0, so it returns 0.
		int sign = Math.Sign(number);
		number = Math.Abs(number);
		if ((int)number != number)
		{
			number = (int)(number + 1.0);
		}
		double result;
		if (0.0 != number % 2.0)
		{
			result = sign * number;
		}
		else
		{
			result = sign * (number + 1.0);
		}
		return result.ToString();
	}

	/// <summary>
	/// Takes three or five arguments: a reference, a row offset, a column offset and an optional
	/// height and width. An offset that does not parse becomes -1. A height or width that does not
	/// parse defaults to 2.
	/// </summary>
	public string FormatRangeReference(string arguments)
	{
		string[] parts = SplitArguments(arguments);
		int count = parts.GetLength(0);
		if (3 != count && 5 != count)
		{
			return ErrorMessages[ValueErrorIndex];
		}
		string text = parts[0];
		double number;
		int rowOffset = -1;
		if (double.TryParse(ParseOperand(parts[1]), NumberStyles.Integer, null, out number))
		{
			rowOffset = (int)number;
		}
		int columnOffset = -1;
		if (double.TryParse(ParseOperand(parts[2]), NumberStyles.Integer, null, out number))
		{
			columnOffset = (int)number;
		}
		int extraColumns = -1;
		int extraRows = -1;
		if (5 == count)
		{
			int height = 2;
			if (double.TryParse(ParseOperand(parts[3]), NumberStyles.Integer, null, out number))
			{
				height = (int)number;
			}
			extraRows = height - 1;
			int width = 2;
			if (double.TryParse(ParseOperand(parts[4]), NumberStyles.Integer, null, out number))
			{
				width = (int)number;
			}
			extraColumns = width - 1;
		}
		// A reference without the range separator is joined to itself around the separator. Both
		// halves can then be parsed the same way, as one cell.
		int index = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("|", 15));
		bool singleCell = index == -1;
		if (singleCell)
		{
			text = text + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("|", 15) + text;
			index = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("|", 15));
		}
		// The call is treated as a single cell only when the reference had no separator and
		// neither extra value is above zero.
		bool noSize = extraColumns <= 0 && extraRows <= 0;
		singleCell = singleCell & noSize;
		string sheetName = GetSheetName(text);
		int firstRow = ParseTrailingNumber(text.Substring(0, index)) + rowOffset;
		int firstColumn = ParseColumnIndex(text.Substring(0, index)) + columnOffset;
		int lastRow = ParseTrailingNumber(text.Substring(index + 1)) + rowOffset;
		int lastColumn = ParseColumnIndex(text.Substring(index + 1)) + columnOffset;
		// When no size above 1 was given, the extent of the shifted input range is used. For a
		// single cell, that extent is 0.
		if (1 > extraRows)
		{
			extraRows = Math.Abs(firstRow - lastRow);
		}
		if (1 > extraColumns)
		{
			extraColumns = Math.Abs(firstColumn - lastColumn);
		}
		// A single cell is evaluated through EvaluateExpression. For example, "B2" with offsets 1
		// and 1 gives row 2 + 1 = 3. A range is only formatted as text and is not evaluated.
		if (singleCell)
		{
			return EvaluateExpression(string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ƥ", 15), CellAddressFormatter2.GetColumnName(firstColumn), firstRow, sheetName));
		}
		string format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ƥ", 15);
		object[] args = new object[]
		{
			CellAddressFormatter2.GetColumnName(firstColumn),
			firstRow,
			CellAddressFormatter2.GetColumnName(firstColumn + extraColumns),
			firstRow + extraRows,
			sheetName
		};
		return string.Format(format, args);
	}

	#endregion
}
