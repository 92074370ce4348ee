/*
 * Implements spreadsheet summing functions on a partial evaluator: a plain sum, a conditional sum,
 * a sum of element-wise products, a sum of squares and a paired-square accumulation. Each takes
 * the raw argument text, splits it with SplitArguments and expands any range into cell references
 * with ahpm. Each cell or literal is resolved through ParseOperand before numeric parsing. Results
 * go back as text from double.ToString, so they follow the current culture. An error comes back as
 * a message string instead of a number.
 */
using System;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator : IDisposable
{
	/// <summary>
	/// Number allows surrounding whitespace, a leading or trailing sign, a decimal point and
	/// thousands separators; exponent support is added so text such as 1.5E3 parses, but currency
	/// symbols do not.
	/// </summary>
	private const NumberStyles OperandStyles = NumberStyles.Number | NumberStyles.AllowExponent;

	public string SumRange(string arg)
	{
		double sum = 0.0;
		// ahim rewrites the argument text in place before it is split.
		ahim(ref arg);
		string[] args = SplitArguments(arg);
		for (int argIndex = 0; argIndex < args.Length; argIndex++)
		{
			string item = args[argIndex];
			string operand;
			double value;
			// A colon marks a range, which is expanded into its cells; any other argument is
			// resolved as a single operand.
			if (item.IndexOf(':') > -1)
			{
				string[] cells = ahpm(item);
				for (int cellIndex = 0; cellIndex < cells.Length; cellIndex++)
				{
					try
					{
						operand = ParseOperand(cells[cellIndex]);
					}
					catch (Exception ex)
					{
						// When ThrowOnError is set and ahii yields an exception, that exception is
						// thrown instead; otherwise the caught message is returned as the whole
						// result, discarding the partial sum.
						if (ThrowOnError && ahii() != null)
						{
							throw ahii();
						}
						return ex.Message;
					}
					// Empty or non-numeric operands are skipped rather than treated as errors, so
					// text cells add nothing.
					if (operand.Length > 0 && double.TryParse(operand, OperandStyles, null, out value))
					{
						sum += value;
					}
				}
			}
			else
			{
				try
				{
					operand = ParseOperand(item);
				}
				catch (Exception ex)
				{
					if (ThrowOnError && ahii() != null)
					{
						throw ahii();
					}
					return ex.Message;
				}
				if (operand.Length > 0 && double.TryParse(operand, OperandStyles, null, out value))
				{
					sum += value;
				}
			}
		}
		return sum.ToString();
	}

	public string SumIfCriteria(string arg)
	{
		const int stringKey = 12;
		string[] args = SplitArguments(arg);
		int argCount = args.GetLength(0);
		// Two arguments sum the criteria range itself; a third names a separate range to sum.
		if (argCount != 2 && argCount != 3)
		{
			return ErrorMessages[ValueErrorIndex];
		}
		string criteriaRange = args[0];
		string criterion = args[1];
		if (criterion.Length < 1)
		{
			return RecordTableEnumerator.b("", stringKey);
		}
		char comparison = 'e';
		// An unquoted criterion whose first character is not in the keyed character set is
		// evaluated as an operand first, so a cell reference yields that cell's value.
		if (criterion[0] != quoteMark[0] && RecordTableEnumerator.b("", stringKey).IndexOf(criterion[0]) == -1)
		{
			criterion = ParseOperand(criterion);
		}
		// When quoted, offset skips the opening quote, and the substring lengths below also drop
		// the closing quote.
		int offset = (criterion.Length > 0 && criterion[0] == quoteMark[0]) ? 1 : 0;
		if (criterion.Substring(offset).StartsWith(RecordTableEnumerator.b("", stringKey)))
		{
			// A two-character prefix is cut off; for a quoted criterion of length 6, this takes 2
			// characters from index 3, the text between prefix and closing quote.
			criterion = criterion.Substring(offset + 2, criterion.Length - 2 - 2 * offset);
			comparison = 'j';
		}
		else if (criterion.Substring(offset).StartsWith(RecordTableEnumerator.b("", stringKey)))
		{
			criterion = criterion.Substring(offset + 2, criterion.Length - 2 - 2 * offset);
			comparison = 'k';
		}
		else if (criterion.Substring(offset).StartsWith(RecordTableEnumerator.b("", stringKey)))
		{
			criterion = criterion.Substring(offset + 1, criterion.Length - 1 - 2 * offset);
			comparison = 'l';
		}
		else if (criterion.Substring(offset).StartsWith(RecordTableEnumerator.b("", stringKey)))
		{
			criterion = criterion.Substring(offset + 1, criterion.Length - 1 - 2 * offset);
			comparison = 'g';
		}
		else if (criterion.Substring(offset).StartsWith(RecordTableEnumerator.b("", stringKey)))
		{
			criterion = criterion.Substring(offset + 1, criterion.Length - 1 - 2 * offset);
		}
		criterion = criterion.Replace(quoteMark, "");
		double criterionValue;
		// A criterion that is not numeric leaves criterionValue at 0, which the numeric
		// comparisons then use.
		double.TryParse(criterion, out criterionValue);

		string sumRange = (argCount == 2) ? criteriaRange : args[2];
		string[] criteriaCells = ahpm(criteriaRange);
		string[] sumCells = ahpm(sumRange);
		int count = criteriaCells.GetLength(0);
		// A shorter sum range is stretched so that it matches the criteria count, along rows if
		// its rows differ, otherwise along columns; with 5 criteria cells and a 3-cell vertical
		// sum range, lastRow grows by 2.
		if (count > sumCells.GetLength(0))
		{
			int colon = sumRange.IndexOf(':');
			if (colon > -1)
			{
				int firstRow = ParseTrailingNumber(sumRange.Substring(0, colon));
				int firstColumn = ParseColumnIndex(sumRange.Substring(0, colon));
				int lastRow = ParseTrailingNumber(sumRange.Substring(colon + 1));
				int lastColumn = ParseColumnIndex(sumRange.Substring(colon + 1));
				if (firstRow != lastRow)
				{
					lastRow += count - sumCells.GetLength(0);
				}
				else if (firstColumn != lastColumn)
				{
					lastColumn += count - sumCells.GetLength(0);
				}
				sumRange = sumRange.Substring(0, colon + 1) + CellAddressFormatter2.agzz(lastColumn) + lastRow.ToString();
				sumCells = ahpm(sumRange);
			}
		}

		double sum = 0.0;
		double value;
		string text;
		switch (comparison)
		{
			// Equality compares the operand text with quotes removed against the criterion as
			// strings, not as numbers.
			case 'e':
				for (int i = 0; i < count; i++)
				{
					text = ParseOperand(criteriaCells[i]);
					if (text.Replace(quoteMark, "") == criterion)
					{
						text = ParseOperand(sumCells[i]);
						if (double.TryParse(text, NumberStyles.Any, null, out value))
						{
							sum += value;
						}
					}
				}
				break;
			// The 'j', 'k', 'l' and 'g' branches test >=, <=, < and >; a criteria cell that is not
			// numeric never matches.
			case 'j':
				for (int i = 0; i < count; i++)
				{
					text = ParseOperand(criteriaCells[i]);
					if (double.TryParse(text, out value) && value >= criterionValue)
					{
						text = ParseOperand(sumCells[i]);
						if (double.TryParse(text, out value))
						{
							sum += value;
						}
					}
				}
				break;
			case 'k':
				for (int i = 0; i < count; i++)
				{
					text = ParseOperand(criteriaCells[i]);
					if (double.TryParse(text, out value) && value <= criterionValue)
					{
						text = ParseOperand(sumCells[i]);
						if (double.TryParse(text, NumberStyles.Any, null, out value))
						{
							sum += value;
						}
					}
				}
				break;
			case 'l':
				for (int i = 0; i < count; i++)
				{
					text = ParseOperand(criteriaCells[i]);
					if (double.TryParse(text, out value) && value < criterionValue)
					{
						text = ParseOperand(sumCells[i]);
						if (double.TryParse(text, NumberStyles.Any, null, out value))
						{
							sum += value;
						}
					}
				}
				break;
			case 'g':
				for (int i = 0; i < count; i++)
				{
					text = ParseOperand(criteriaCells[i]);
					if (double.TryParse(text, out value) && value > criterionValue)
					{
						text = ParseOperand(sumCells[i]);
						if (double.TryParse(text, NumberStyles.Any, null, out value))
						{
							sum += value;
						}
					}
				}
				break;
		}
		return sum.ToString();
	}

	public string SumProductOfArrays(string arg)
	{
		double sum = 0.0;
		int length = 0;
		double[] products = null;
		ahim(ref arg);
		string[] args = SplitArguments(arg);
		for (int argIndex = 0; argIndex < args.Length; argIndex++)
		{
			string range = args[argIndex];
			// Collection stops at the first argument that is not a range; the arguments after it
			// are ignored.
			if (range.IndexOf(':') <= -1)
			{
				break;
			}
			int separator = range.IndexOf(RecordTableEnumerator.b("", 4));
			int firstRow = ParseTrailingNumber(range.Substring(0, separator));
			int firstColumn = ParseColumnIndex(range.Substring(0, separator));
			int lastRow = ParseTrailingNumber(range.Substring(separator + 1));
			int lastColumn = ParseColumnIndex(range.Substring(separator + 1));
			if (products == null)
			{
				// The first range fixes the product array size, each slot starting at 1 so the
				// first multiplication copies the cell value.
				length = (lastRow - firstRow + 1) * (lastColumn - firstColumn + 1);
				products = new double[length];
				for (int i = 0; i < length; i++)
				{
					products[i] = 1.0;
				}
			}
			SheetRegistry registry = ahhm(formulaEngine);
			string sheetName = ahiv(range);
			IFormulaEngine engine;
			// A range without a sheet name reads from this evaluator's engine; otherwise the
			// engine is looked up by name in the registry.
			if (sheetName == null || sheetName.Length == 0)
			{
				engine = formulaEngine;
			}
			else
			{
				engine = (IFormulaEngine)registry.ahqh[sheetName];
			}
			int index = 0;
			for (int row = firstRow; row <= lastRow; row++)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					double value;
					// Cells are visited row by row, so index lines up positions across ranges of
					// the same shape.
					if (double.TryParse(EvaluateKeyed(engine, row, column).Replace(quoteMark, ""), NumberStyles.Any, null, out value))
					{
						products[index] = products[index] * value;
					}
					else
					{
						// A non-numeric cell zeroes its slot for good, since later factors only
						// multiply it; ranges 2,3 and 4,x give products 8 and 0, sum 8.
						products[index] = 0.0;
					}
					index++;
				}
			}
		}
		for (int i = 0; i < length; i++)
		{
			sum += products[i];
		}
		return sum.ToString();
	}

	public string SumOfSquares(string arg)
	{
		double sum = 0.0;
		ahim(ref arg);
		string[] args = SplitArguments(arg);
		for (int argIndex = 0; argIndex < args.Length; argIndex++)
		{
			string item = args[argIndex];
			string operand;
			double value;
			if (item.IndexOf(':') > -1)
			{
				string[] cells = ahpm(item);
				for (int cellIndex = 0; cellIndex < cells.Length; cellIndex++)
				{
					try
					{
						operand = ParseOperand(cells[cellIndex]);
					}
					catch (Exception ex)
					{
						if (ThrowOnError && ahii() != null)
						{
							throw ahii();
						}
						return ex.Message;
					}
					if (operand.Length > 0 && double.TryParse(operand, OperandStyles, null, out value))
					{
						// Same flow as SumRange, but each value's square is added.
						sum += value * value;
					}
				}
			}
			else
			{
				try
				{
					operand = ParseOperand(item);
				}
				catch (Exception ex)
				{
					if (ThrowOnError && ahii() != null)
					{
						throw ahii();
					}
					return ex.Message;
				}
				if (operand.Length > 0 && double.TryParse(operand, OperandStyles, null, out value))
				{
					sum += value * value;
				}
			}
		}
		return sum.ToString();
	}

	public string SumSquaredDifferences(string arg)
	{
		string[] args = SplitArguments(arg);
		if (args.GetLength(0) != 2)
		{
			// Exactly two ranges are required.
			return ErrorMessages[NotAvailableErrorIndex];
		}
		string[] firstValues = ahpm(args[0]);
		string[] secondValues = ahpm(args[1]);
		int count = firstValues.GetLength(0);
		// Ranges of unequal cell count return the error message selected by ahec.
		if (count != secondValues.GetLength(0))
		{
			return ErrorMessages[ahec];
		}
		double sum = 0.0;
		double first;
		double second;
		for (int i = 0; i < count; i++)
		{
			// A pair is skipped whole if either side fails to parse.
			if (!double.TryParse(ParseOperand(firstValues[i]), NumberStyles.Any, null, out first))
			{
				continue;
			}
			if (!double.TryParse(ParseOperand(secondValues[i]), NumberStyles.Any, null, out second))
			{
				continue;
			}
			// Each pair adds first squared minus second squared, so values 3 and 2 contribute 9 -
			// 4 = 5.
			sum += first * first - second * second;
		}
		return sum.ToString();
	}
}
