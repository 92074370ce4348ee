/*
 * Spreadsheet summing functions for the SUMIF, SUMPRODUCT, SUMSQ, SUMX2MY2, SUMX2PY2 and SUMXMY2
 * regions, each taking its raw argument text and returning the result as a string. Every method
 * splits the text with SplitTokens, turns range arguments into cell references with
 * ExpandRangeCells or by walking rows and columns, and reads cell values through EvaluateOperand
 * or aihl. Cells that do not parse as numbers are skipped, except in SUMPRODUCT, where they zero
 * their product. Wrong argument counts or mismatched ranges return an entry of aidp instead of a
 * number.
 */
using System;
using System.Globalization;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4 : IDisposable
{
#region SUMIF

	public string FindExtremum(string A_0)
	{
		string[] args = SplitTokens(A_0);
		int argCount = args.GetLength(0);
		// Two arguments sum the criteria range itself, and a third names a separate sum range.
		if (argCount != 2 && argCount != 3)
		{
			return aidp[ResultIndex];
		}
		string criteriaRange = args[0];
		string criteria = args[1];
		if (criteria.Length < 1)
		{
			return RecordTableEnumerator.b("", 8);
		}
		// 'e' selects equality on text, while 'g', 'j', 'k' and 'l' select the numeric >, >=, <=
		// and < tests in the switch below.
		char comparison = 'e';
		if (criteria[0] != aigl[0] && RecordTableEnumerator.b("", 8).IndexOf(criteria[0]) == -1)
		{
			criteria = EvaluateOperand(criteria);
		}
		// An offset of 1 means the criteria starts with aigl[0], so each prefix branch below also
		// drops the last character.
		int offset = (criteria.Length > 0 && criteria[0] == aigl[0]) ? 1 : 0;
		// The prefix tests run in order and the first match wins. Two-character prefixes are
		// removed as two characters, the rest as one. For example, a 5-character criteria with
		// offset 1 and a two-character prefix becomes Substring(3, 1), the single character
		// between the prefix and the last character.
		if (criteria.Substring(offset).StartsWith(RecordTableEnumerator.b("", 8)))
		{
			criteria = criteria.Substring(offset + 2, criteria.Length - 2 - 2 * offset);
			comparison = 'j';
		}
		else if (criteria.Substring(offset).StartsWith(RecordTableEnumerator.b("", 8)))
		{
			criteria = criteria.Substring(offset + 2, criteria.Length - 2 - 2 * offset);
			comparison = 'k';
		}
		else if (criteria.Substring(offset).StartsWith(RecordTableEnumerator.b("", 8)))
		{
			criteria = criteria.Substring(offset + 1, criteria.Length - 1 - 2 * offset);
			comparison = 'l';
		}
		else if (criteria.Substring(offset).StartsWith(RecordTableEnumerator.b("", 8)))
		{
			criteria = criteria.Substring(offset + 1, criteria.Length - 1 - 2 * offset);
			comparison = 'g';
		}
		else if (criteria.Substring(offset).StartsWith(RecordTableEnumerator.b("", 8)))
		{
			// This prefix is stripped but the comparison stays 'e', so matching is still by text
			// equality.
			criteria = criteria.Substring(offset + 1, criteria.Length - 1 - 2 * offset);
		}
		criteria = criteria.Replace(aigl, "");
		double criteriaValue;
		// The result of TryParse is ignored, so text that is not a number leaves criteriaValue at
		// 0 for the numeric comparisons.
		double.TryParse(criteria, out criteriaValue);

		string sumRange = (argCount == 2) ? criteriaRange : args[2];
		string[] criteriaCells = ExpandRangeCells(criteriaRange);
		string[] sumCells = ExpandRangeCells(sumRange);
		int cellCount = criteriaCells.GetLength(0);
		// A sum range with fewer cells than the criteria range is stretched from its own start
		// cell. For example, criteria A1:A5 (5 cells) against sum B1:B3 (3 cells) moves the last
		// row from 3 to 5. A single-row range grows in columns instead.
		if (cellCount > sumCells.GetLength(0))
		{
			int colon = sumRange.IndexOf(':');
			if (colon > -1)
			{
				int firstRow = aipw(sumRange.Substring(0, colon));
				int firstColumn = ColumnNumber(sumRange.Substring(0, colon));
				int lastRow = aipw(sumRange.Substring(colon + 1));
				int lastColumn = ColumnNumber(sumRange.Substring(colon + 1));
				if (firstRow != lastRow)
				{
					lastRow += cellCount - sumCells.GetLength(0);
				}
				else if (firstColumn != lastColumn)
				{
					lastColumn += cellCount - sumCells.GetLength(0);
				}
				// The start reference and colon are kept, and only the end reference is rebuilt
				// from lastColumn and lastRow.
				sumRange = sumRange.Substring(0, colon + 1) + Margins2.ToColumnName(lastColumn) + lastRow.ToString();
				sumCells = ExpandRangeCells(sumRange);
			}
		}

		double total = 0.0;
		double cellValue;
		switch (comparison)
		{
			case 'e':
				for (int k = 0; k < cellCount; k++)
				{
					string cellText = EvaluateOperand(criteriaCells[k]);
					// Equality compares the cell text with aigl removed against the criteria,
					// which also had aigl removed.
					if (cellText.Replace(aigl, "") == criteria
						&& double.TryParse(EvaluateOperand(sumCells[k]), NumberStyles.Any, null, out cellValue))
					{
						total += cellValue;
					}
				}
				break;
			case 'g':
				for (int k = 0; k < cellCount; k++)
				{
					if (double.TryParse(EvaluateOperand(criteriaCells[k]), out cellValue) && cellValue > criteriaValue
						&& double.TryParse(EvaluateOperand(sumCells[k]), NumberStyles.Any, null, out cellValue))
					{
						total += cellValue;
					}
				}
				break;
			case 'j':
				for (int k = 0; k < cellCount; k++)
				{
					if (double.TryParse(EvaluateOperand(criteriaCells[k]), out cellValue) && cellValue >= criteriaValue
						&& double.TryParse(EvaluateOperand(sumCells[k]), out cellValue))
					{
						total += cellValue;
					}
				}
				break;
			case 'k':
				for (int k = 0; k < cellCount; k++)
				{
					if (double.TryParse(EvaluateOperand(criteriaCells[k]), out cellValue) && cellValue <= criteriaValue
						&& double.TryParse(EvaluateOperand(sumCells[k]), NumberStyles.Any, null, out cellValue))
					{
						total += cellValue;
					}
				}
				break;
			case 'l':
				for (int k = 0; k < cellCount; k++)
				{
					if (double.TryParse(EvaluateOperand(criteriaCells[k]), out cellValue) && cellValue < criteriaValue
						&& double.TryParse(EvaluateOperand(sumCells[k]), NumberStyles.Any, null, out cellValue))
					{
						total += cellValue;
					}
				}
				break;
		}
		return total.ToString();
	}

#endregion

#region SUMPRODUCT

	public string EvaluateSumProduct(string A_0)
	{
		double total = 0.0;
		int count = 0;
		// Stays null until the first range is read, so the size of every product comes from the
		// first range.
		double[] products = null;
		aiid(ref A_0);
		string[] ranges = SplitTokens(A_0);
		for (int index = 0; index < ranges.Length; index++)
		{
			string range = ranges[index];
			// Parsing stops at the first argument without a colon. With no ranges at all, count
			// stays 0 and the result is "0".
			if (range.IndexOf(':') <= -1)
			{
				break;
			}
			int separator = range.IndexOf(RecordTableEnumerator.b("", 0));
			int firstRow = aipw(range.Substring(0, separator));
			int firstColumn = ColumnNumber(range.Substring(0, separator));
			int lastRow = aipw(range.Substring(separator + 1));
			int lastColumn = ColumnNumber(range.Substring(separator + 1));
			if (products == null)
			{
				// Row span times column span. For example, A1:B3 gives 3 × 2 = 6 products, each
				// starting at 1.0.
				count = (lastRow - firstRow + 1) * (lastColumn - firstColumn + 1);
				products = new double[count];
				for (int i = 0; i < count; i++)
				{
					products[i] = 1.0;
				}
			}
			SheetContext context = GetContext(aidw);
			string sheetName = UnescapeBangs(range);
			MellaRio.Calculation.IFormulaEngine formulaEngine;
			// An empty or missing sheet name reads from aidw. Otherwise the engine is looked up by
			// name in the context's formulaEngines.
			if (sheetName == null || sheetName.Length == 0)
			{
				formulaEngine = aidw;
			}
			else
			{
				formulaEngine = (MellaRio.Calculation.IFormulaEngine)context.formulaEngines[sheetName];
			}
			int position = 0;
			// Cells are visited row by row, so position pairs cells at the same place in each
			// range. For example, A1:A2 holding 2 and 3 with B1:B2 holding 4 and 5 gives products
			// 8 and 15, for a total of 23.
			for (int row = firstRow; row <= lastRow; row++)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					double value;
					if (double.TryParse(aihl(formulaEngine, row, column).Replace(aigl, ""), NumberStyles.Any, null, out value))
					{
						products[position] = products[position] * value;
					}
					else
					{
						// A cell that is not a number zeroes that product for good, because later
						// ranges only multiply it.
						products[position] = 0.0;
					}
					position++;
				}
			}
		}
		for (int i = 0; i < count; i++)
		{
			total += products[i];
		}
		return total.ToString();
	}

#endregion

#region SUMSQ

	public string SumOfSquares(string A_0)
	{
		double total = 0.0;
		// Allows thousands separators, signs, decimals and exponents. For example, "1E2" parses as
		// 100 and adds 10000.
		NumberStyles styles = NumberStyles.Number | NumberStyles.AllowExponent;
		aiid(ref A_0);
		string[] args = SplitTokens(A_0);
		for (int index = 0; index < args.Length; index++)
		{
			string arg = args[index];
			string text;
			double value;
			if (arg.IndexOf(':') > -1)
			{
				string[] cells = ExpandRangeCells(arg);
				for (int k = 0; k < cells.Length; k++)
				{
					try
					{
						text = EvaluateOperand(cells[k]);
					}
					catch (Exception ex)
					{
						// When aift is set and aiim() returns an exception, that exception is
						// thrown. Otherwise the caught exception's message becomes the function's
						// result.
						if (aift && aiim() != null)
						{
							throw aiim();
						}
						return ex.Message;
					}
					// Empty or non-numeric cells are skipped rather than counted as zero.
					if (text.Length > 0 && double.TryParse(text, styles, null, out value))
					{
						total += value * value;
					}
				}
			}
			else
			{
				try
				{
					text = EvaluateOperand(arg);
				}
				catch (Exception ex)
				{
					if (aift && aiim() != null)
					{
						throw aiim();
					}
					return ex.Message;
				}
				if (text.Length > 0 && double.TryParse(text, styles, null, out value))
				{
					total += value * value;
				}
			}
		}
		return total.ToString();
	}

#endregion

#region SUMX2MY2

	public string SumXSquaredMinusYSquared(string A_0)
	{
		string[] args = SplitTokens(A_0);
		if (args.GetLength(0) != 2)
		{
			// Exactly two range arguments are needed.
			return aidp[DefaultResultIndex];
		}
		string[] xCells = ExpandRangeCells(args[0]);
		string[] yCells = ExpandRangeCells(args[1]);
		int count = xCells.GetLength(0);
		// Both ranges must expand to the same number of cells, or aidp[aiec] is returned.
		if (count != yCells.GetLength(0))
		{
			return aidp[aiec];
		}
		double total = 0.0;
		double x = 0.0;
		double y = 0.0;
		for (int k = 0; k < count; k++)
		{
			// A pair counts only when both cells parse. For example, x = 3 and y = 2 add 9 − 4 =
			// 5.
			if (double.TryParse(EvaluateOperand(xCells[k]), NumberStyles.Any, null, out x)
				&& double.TryParse(EvaluateOperand(yCells[k]), NumberStyles.Any, null, out y))
			{
				total += x * x - y * y;
			}
		}
		return total.ToString();
	}

#endregion

#region SUMX2PY2

	public string SumXSquaredPlusYSquared(string A_0)
	{
		string[] args = SplitTokens(A_0);
		if (args.GetLength(0) != 2)
		{
			return aidp[DefaultResultIndex];
		}
		string[] xCells = ExpandRangeCells(args[0]);
		string[] yCells = ExpandRangeCells(args[1]);
		int count = xCells.GetLength(0);
		if (count != yCells.GetLength(0))
		{
			return aidp[aiec];
		}
		double total = 0.0;
		double x = 0.0;
		double y = 0.0;
		for (int k = 0; k < count; k++)
		{
			if (double.TryParse(EvaluateOperand(xCells[k]), NumberStyles.Any, null, out x)
				&& double.TryParse(EvaluateOperand(yCells[k]), NumberStyles.Any, null, out y))
			{
				// For example, x = 3 and y = 2 add 9 + 4 = 13. Pairs where either cell does not
				// parse are skipped.
				total += x * x + y * y;
			}
		}
		return total.ToString();
	}

#endregion

#region SUMXMY2

	public string SumXMinusYSquared(string A_0)
	{
		string[] args = SplitTokens(A_0);
		if (args.GetLength(0) != 2)
		{
			return aidp[DefaultResultIndex];
		}
		string[] xCells = ExpandRangeCells(args[0]);
		string[] yCells = ExpandRangeCells(args[1]);
		int count = xCells.GetLength(0);
		if (count != yCells.GetLength(0))
		{
			return aidp[aiec];
		}
		double total = 0.0;
		double x = 0.0;
		double y = 0.0;
		for (int k = 0; k < count; k++)
		{
			if (double.TryParse(EvaluateOperand(xCells[k]), NumberStyles.Any, null, out x)
				&& double.TryParse(EvaluateOperand(yCells[k]), NumberStyles.Any, null, out y))
			{
				// For example, x = 3 and y = 2 add (3 − 2)² = 1. Pairs where either cell does not
				// parse are skipped.
				total += Math.Pow(x - y, 2.0);
			}
		}
		return total.ToString();
	}

#endregion
}
