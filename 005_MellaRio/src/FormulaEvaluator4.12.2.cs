/*
 * Spreadsheet worksheet functions on the partial evaluator class, each taking its raw argument
 * text and returning the result as text. Most split the text with SplitTokens, resolve each token
 * through EvaluateOperand, parse numbers with double.TryParse and return an entry of errorValues
 * when the count or a value is rejected. Range operands containing ':' are expanded to single
 * cells by ExpandRangeCells or gathered by ParseNumericValues. NormalizeRateText and
 * BuildLookupKey build argument strings and hand them to ComputeRate and ComputeFinancialValue.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4 : IDisposable
{
	/// <summary>
	/// Solves the three-argument rate expression.
	/// </summary>
	/// <param name="arguments">Argument list.</param>
	/// <returns></returns>
	public string ComputeRate(string arguments)
	{
		// Exactly three operands are accepted; any other count returns the ResultIndex error
		// before any operand is evaluated.
		string[] aOperands = SplitTokens(arguments);
		int nCount = aOperands.GetLength(0);
		if (nCount != 3)
		{
			return errorValues[ResultIndex];
		}

		double dblResult = 0;
		for (int i = 0; i < nCount; i++)
		{
			aOperands[i] = EvaluateOperand(aOperands[i]);
		}

		double dblFirst, dblSecond, dblThird;
		// The solver runs only when all three operands parse and the first lies strictly between 0
		// and 1; otherwise dblResult stays 0 and falls into the NumErrorIndex branch below.
		if (double.TryParse(aOperands[0], NumberStyles.Any, null, out dblFirst) &&
			dblFirst > 0 && dblFirst < 1 &&
			double.TryParse(aOperands[1], NumberStyles.Any, null, out dblSecond) &&
			double.TryParse(aOperands[2], NumberStyles.Any, null, out dblThird))
		{
			dblResult = SolveForNormalBound(dblFirst, dblSecond, dblThird);
		}

		// A non-positive solver result is reported as NumErrorIndex, the same as rejected input.
		if (dblResult <= 0)
		{
			return errorValues[NumErrorIndex];
		}
		return dblResult.ToString();
	}

	/// <summary>
	/// Builds the key from the operand and the logical true text.
	/// </summary>
	/// <param name="operand"></param>
	/// <returns></returns>
	public string BuildLookupKey(string operand)
	{
		// The operand and trueText are joined with a decoded separator into one argument string,
		// so ComputeFinancialValue receives the operand plus a trailing true flag.
		string strKey = operand + RecordTableEnumerator.DecodeString("", 11) + trueText;
		return ComputeFinancialValue(strKey);
	}

	/// <summary>
	/// Normalizes a probability and solves the rate for it.
	/// </summary>
	/// <param name="operand"></param>
	/// <returns></returns>
	public string NormalizeRateText(string operand)
	{
		bool bInverted = false;
		operand = EvaluateOperand(operand);
		// When UseInverseNormal holds, the operand is parsed and passed straight to
		// InverseStandardNormal, skipping the range checks and ComputeRate.
		if (UseInverseNormal())
		{
			return InverseStandardNormal(double.Parse(operand)).ToString();
		}

		// Operands that begin with a letter skip the numeric checks and go to ComputeRate
		// unchanged.
		if (!char.IsLetter(operand, 0))
		{
			double dblValue = double.Parse(operand);
			if (dblValue < 0)
			{
				return RecordTableEnumerator.DecodeString("", 3);
			}
			if (dblValue > 1)
			{
				return RecordTableEnumerator.DecodeString("", 3);
			}
			// Values below 0.5 are mirrored to 1 minus the value and flagged; for example 0.2
			// becomes 0.8, so ComputeRate always sees a value of at least 0.5.
			if (dblValue < 0.5)
			{
				double dblInverse = 1 - dblValue;
				operand = dblInverse.ToString();
				bInverted = true;
			}
			else if (dblValue == 0.5)
			{
				return RecordTableEnumerator.DecodeString("", 3);
			}
		}

		string strArguments = operand + RecordTableEnumerator.DecodeString("", 3);
		// For a mirrored input the ComputeRate result is wrapped in a decoded format string.
		if (bInverted)
		{
			return string.Format(RecordTableEnumerator.DecodeString("", 3), ComputeRate(strArguments));
		}
		return ComputeRate(strArguments);
	}

	/// <summary>
	/// Returns the logical negation of the operand.
	/// </summary>
	/// <param name="operand"></param>
	/// <returns></returns>
	public string ResolveRangeReference(string operand)
	{
		string strValue = operand;
		// Text that starts with a non-letter and holds a list separator or ':' is a literal list
		// or range, and yields NameErrorIndex.
		if (operand.Length > 0 && !char.IsLetter(operand[0]) &&
			operand.IndexOfAny(new char[] { GetListSeparator(), ':' }) > -1)
		{
			return errorValues[NameErrorIndex];
		}

		try
		{
			strValue = EvaluateOperand(strValue);
			double dblValue;
			// trueText and falseText swap with each other; text that matches neither and does not
			// parse as a number is returned as evaluated.
			if (strValue == trueText)
			{
				strValue = falseText;
			}
			else if (strValue == falseText)
			{
				strValue = trueText;
			}
			else if (double.TryParse(strValue,
				NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
				NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
				NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands |
				NumberStyles.AllowExponent, null, out dblValue))
			{
				if (Math.Abs(dblValue) > 1e-10)
				{
					strValue = RecordTableEnumerator.DecodeString("", 18);
				}
				else
				{
					strValue = RecordTableEnumerator.DecodeString("", 18);
				}
			}
			return strValue;
		}
		catch (Exception exc)
		{
			// With public errors enabled and a public exception set, that exception is thrown;
			// otherwise the exception message becomes the result.
			if (publicErrorsEnabled && GetPublicException() != null) throw GetPublicException();
			return exc.Message;
		}
	}

	/// <summary>
	/// Returns the current date and time as a serial number.
	/// </summary>
	/// <param name="operand"></param>
	/// <returns></returns>
	public string GetTodaySerial(string operand)
	{
		// The operand is ignored; the OLE Automation date holds days in the integer part and the
		// time of day in the fraction.
		return DateTime.Now.ToOADate().ToString();
	}

	/// <summary>
	/// Calculates the number of payment periods.
	/// </summary>
	/// <param name="arguments"></param>
	/// <returns></returns>
	public string CalculatePeriodCount(string arguments)
	{
		string[] aOperands = SplitTokens(arguments);
		int nCount = aOperands.GetLength(0);
		// Rate, payment and present value are required; future value and type are optional and
		// default to 0.
		if (nCount != 5 && nCount != 4 && nCount != 3)
		{
			return errorValues[ResultIndex];
		}

		double dblRate, dblPayment = 0, dblPresent = 0, dblFuture = 0, dblType = 0, dblResult = 0;
		for (int i = 0; i < nCount; i++)
		{
			aOperands[i] = EvaluateOperand(aOperands[i]);
		}

		if (!double.TryParse(aOperands[0], NumberStyles.Any, null, out dblRate) ||
			!double.TryParse(aOperands[1], NumberStyles.Any, null, out dblPayment) ||
			!double.TryParse(aOperands[2], NumberStyles.Any, null, out dblPresent))
		{
			return errorValues[ValueErrorIndex];
		}
		if (nCount > 3 && !double.TryParse(aOperands[3], NumberStyles.Any, null, out dblFuture))
		{
			return errorValues[ValueErrorIndex];
		}
		if (nCount > 4 && !double.TryParse(aOperands[4], NumberStyles.Any, null, out dblType))
		{
			return errorValues[ValueErrorIndex];
		}

		// Type is reduced to 0 or 1: any magnitude above 0.5 means payments at the start of each
		// period.
		if (Math.Abs(dblType) > 0.5)
		{
			dblType = 1;
		}
		else
		{
			dblType = 0;
		}

		// The ratio of base-10 logarithms equals the logarithm to base 1 + rate. Example: rate
		// 0.1, payment -100, present 500, future 0, type 0 gives (-100)/(-100 + 50) = 2, and
		// log(2)/log(1.1) ≈ 7.27 periods.
		dblResult = Math.Log10((dblPayment * (1 + dblRate * dblType) - dblFuture * dblRate) /
			(dblPayment * (1 + dblRate * dblType) + dblPresent * dblRate)) / Math.Log10(1 + dblRate);
		return dblResult.ToString();
	}

	/// <summary>
	/// Calculates the net present value of the given values.
	/// </summary>
	/// <param name="arguments"></param>
	/// <returns></returns>
	public string CalculateNetPresentValue(string arguments)
	{
		string[] aOperands = SplitTokens(arguments);
		int nCount = aOperands.GetLength(0);
		if (nCount < 2)
		{
			return errorValues[ResultIndex];
		}

		double dblRate;
		// The rate's TryParse result is not checked; a rate that fails to parse comes out as 0, so
		// values are summed undiscounted.
		double.TryParse(EvaluateOperand(aOperands[0]), NumberStyles.Any, null, out dblRate);
		double dblResult = 0;
		double dblDiscount = 1;
		double dblValue;
		// The discount factor is multiplied before each value is added, so the first value is
		// divided by 1 + rate. Example: rate 0.1 with values 110 and 121 gives 100 + 100 = 200.
		// Cells or operands that do not parse are skipped and do not advance the factor.
		for (int i = 1; i < nCount; i++)
		{
			string strOperand = aOperands[i];
			if (strOperand.IndexOf(':') > -1)
			{
				string[] aCells = ExpandRangeCells(strOperand);
				for (int j = 0; j < aCells.Length; j++)
				{
					if (double.TryParse(EvaluateOperand(aCells[j]), NumberStyles.Any, null, out dblValue))
					{
						dblDiscount *= 1 + dblRate;
						dblResult += dblValue / dblDiscount;
					}
				}
			}
			else if (double.TryParse(EvaluateOperand(strOperand), NumberStyles.Any, null, out dblValue))
			{
				dblDiscount *= 1 + dblRate;
				dblResult += dblValue / dblDiscount;
			}
		}
		return dblResult.ToString();
	}

	/// <summary>
	/// Rounds the number away from zero up to the nearest odd integer.
	/// </summary>
	/// <param name="operand"></param>
	/// <returns></returns>
	public string CalculateSeriesValue(string operand)
	{
		double dblResult = 0;
		double dblValue;
		if (!double.TryParse(EvaluateOperand(operand), NumberStyles.Any, null, out dblValue))
		{
			return errorValues[ValueErrorIndex];
		}

		// The sign is kept apart so rounding works on the magnitude and goes away from zero; zero
		// has sign 0 and yields 0.
		int nSign = Math.Sign(dblValue);
		dblValue = Math.Abs(dblValue);
		// A fractional magnitude is raised to the next integer, then an even integer is raised by
		// one more: -2.5 becomes 3, then -3.
		if ((int)dblValue != dblValue)
		{
			dblValue = (int)(dblValue + 1);
		}

		if (dblValue % 2 != 0)
		{
			dblResult = nSign * dblValue;
		}
		else
		{
			dblResult = nSign * (dblValue + 1);
		}
		return dblResult.ToString();
	}

	/// <summary>
	/// Calculates the address of a reference shifted by rows and columns.
	/// </summary>
	/// <param name="arguments"></param>
	/// <returns></returns>
	public string CalculateRangeAddress(string arguments)
	{
		string[] aOperands = SplitTokens(arguments);
		int nCount = aOperands.GetLength(0);
		// Three operands shift the reference; five also give height and width.
		if (nCount != 3 && nCount != 5)
		{
			return errorValues[ResultIndex];
		}

		string strReference = aOperands[0];
		double dblValue;
		// Offsets that fail to parse default to -1.
		int nRowOffset = double.TryParse(EvaluateOperand(aOperands[1]), NumberStyles.Integer, null, out dblValue) ? (int)dblValue : -1;
		int nColumnOffset = double.TryParse(EvaluateOperand(aOperands[2]), NumberStyles.Integer, null, out dblValue) ? (int)dblValue : -1;
		int nWidth = -1;
		int nHeight = -1;
		if (nCount == 5)
		{
			// Height and width are stored as the count minus one, and a size that fails to parse
			// counts as 2, giving 1.
			nHeight = (double.TryParse(EvaluateOperand(aOperands[3]), NumberStyles.Integer, null, out dblValue) ? (int)dblValue : 2) - 1;
			nWidth = (double.TryParse(EvaluateOperand(aOperands[4]), NumberStyles.Integer, null, out dblValue) ? (int)dblValue : 2) - 1;
		}

		int nSeparator = strReference.IndexOf(RecordTableEnumerator.DecodeString("", 11));
		bool bSingleCell = nSeparator == -1;
		// A reference without the decoded separator is doubled into a range from the cell to
		// itself, so the row and column parsing below always has two ends.
		if (bSingleCell)
		{
			strReference = strReference + RecordTableEnumerator.DecodeString("", 11) + strReference;
			nSeparator = strReference.IndexOf(RecordTableEnumerator.DecodeString("", 11));
		}
		// The result stays a single cell only if the reference was one cell and no height or width
		// above 1 was asked for.
		bSingleCell = bSingleCell && nWidth <= 0 && nHeight <= 0;

		string strSheet = UnescapeBangs(strReference);
		int nFirstRow = RowNumber(strReference.Substring(0, nSeparator)) + nRowOffset;
		int nFirstColumn = ColumnNumber(strReference.Substring(0, nSeparator)) + nColumnOffset;
		int nLastRow = RowNumber(strReference.Substring(nSeparator + 1)) + nRowOffset;
		int nLastColumn = ColumnNumber(strReference.Substring(nSeparator + 1)) + nColumnOffset;

		// A height or width below 1 is replaced by the span of the shifted reference. Example:
		// rows 2 to 4 shifted by one row become 3 to 5, with height 2.
		if (nHeight < 1)
		{
			nHeight = Math.Abs(nFirstRow - nLastRow);
		}
		if (nWidth < 1)
		{
			nWidth = Math.Abs(nFirstColumn - nLastColumn);
		}

		// A single-cell address is passed through ExpandFormula; a range address is returned as
		// formatted text.
		if (bSingleCell)
		{
			return ExpandFormula(string.Format(RecordTableEnumerator.DecodeString("", 11),
				Margins2.ToColumnName(nFirstColumn), nFirstRow, strSheet));
		}

		return string.Format(RecordTableEnumerator.DecodeString("", 11), new object[]
		{
			Margins2.ToColumnName(nFirstColumn),
			nFirstRow,
			Margins2.ToColumnName(nFirstColumn + nWidth),
			nFirstRow + nHeight,
			strSheet
		});
	}

	/// <summary>
	/// Returns the true text if any of the operands is true or a non-zero number.
	/// </summary>
	/// <param name="arguments"></param>
	/// <returns></returns>
	public string EvaluateAnyTrue(string arguments)
	{
		bool bResult = false;
		// PrepareArguments rewrites the argument text in place and must run before it is split.
		PrepareArguments(ref arguments);
		string[] aOperands = SplitTokens(arguments);
		string strValue;
		double dblValue;
		for (int i = 0; i < aOperands.Length; i++)
		{
			string strOperand = aOperands[i];
			// Only operands with ':' that pass IsValidRangeReference are expanded; any other
			// operand is evaluated as one value.
			if (strOperand.IndexOf(':') > -1 && IsValidRangeReference(strOperand))
			{
				string[] aCells = ExpandRangeCells(strOperand);
				for (int j = 0; j < aCells.Length; j++)
				{
					try
					{
						strValue = EvaluateOperand(aCells[j]);
					}
					catch (Exception exc)
					{
						// An evaluation failure stops the scan at once and becomes the result, or
						// rethrows the public exception when enabled.
						if (publicErrorsEnabled && GetPublicException() != null) throw GetPublicException();
						return exc.Message;
					}
					// The |= still evaluates every later operand after a true one is found; true
					// text or any non-zero number counts as true, other text as false.
					bResult |= strValue == trueText ||
						double.TryParse(strValue, NumberStyles.Any, null, out dblValue) && dblValue != 0;
				}
			}
			else
			{
				try
				{
					strValue = EvaluateOperand(strOperand);
				}
				catch (Exception exc)
				{
					if (publicErrorsEnabled && GetPublicException() != null) throw GetPublicException();
					return exc.Message;
				}
				bResult |= strValue == trueText ||
					double.TryParse(strValue, NumberStyles.Any, null, out dblValue) && dblValue != 0;
			}
		}

		if (bResult)
		{
			return trueText;
		}
		return falseText;
	}

	/// <summary>
	/// Calculates the correlation of two equally long series.
	/// </summary>
	/// <param name="arguments"></param>
	/// <returns></returns>
	public string ComputeRangeRate(string arguments)
	{
		string[] aOperands = SplitTokens(arguments);
		int nCount = aOperands.GetLength(0);
		if (nCount != 2)
		{
			return errorValues[ResultIndex];
		}

		double[] aFirst = ParseNumericValues(aOperands[0]);
		double[] aSecond = ParseNumericValues(aOperands[1]);
		// The second series must have at least two values and the same length as the first.
		int nLength = aSecond.GetLength(0);
		if (nLength < 2 || nLength != aFirst.GetLength(0))
		{
			return errorValues[ResultIndex];
		}

		// The second series is passed to Correlation ahead of the first.
		double dblResult = Correlation(aSecond, aFirst, nLength);
		return dblResult.ToString();
	}

	/// <summary>
	/// Calculates the k-th percentile of the values.
	/// </summary>
	/// <param name="arguments"></param>
	/// <returns></returns>
	public string CalculatePercentile(string arguments)
	{
		string[] aOperands = SplitTokens(arguments);
		int nCount = aOperands.GetLength(0);
		if (nCount != 2)
		{
			return errorValues[ResultIndex];
		}

		string strPercent = EvaluateOperand(aOperands[1]);
		double dblPercent;
		// The percentile must parse and lie in the closed range 0 to 1.
		if (!double.TryParse(strPercent, NumberStyles.Any, null, out dblPercent) || dblPercent < 0 || dblPercent > 1)
		{
			return errorValues[ValueErrorIndex];
		}

		double[] aValues = ParseNumericValues(aOperands[0]);
		int nLength = aValues.GetLength(0);
		Array.Sort<double>(aValues);
		// Sorted values sit at even steps of 1/(n-1); the loop finds the step holding the
		// percentile and interpolates between its two neighbours. Example: 10, 20, 30, 40 at 0.5
		// gives step 1/3, stops at n = 1 with fraction 0.5, and returns 25. A percentile of 1
		// never stops the loop and keeps the largest value.
		double dblStep = 1d / (nLength - 1);
		double dblResult = aValues[nLength - 1];
		for (int n = 0; n < nLength - 1; n++)
		{
			if ((n + 1) * dblStep > dblPercent)
			{
				dblPercent = (dblPercent - n * dblStep) / dblStep;
				dblResult = aValues[n] + dblPercent * (aValues[n + 1] - aValues[n]);
				break;
			}
		}
		return dblResult.ToString();
	}
}
