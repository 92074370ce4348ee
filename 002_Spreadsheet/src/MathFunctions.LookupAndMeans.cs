/*
 * Implements four spreadsheet formula functions on the MathFunctions partial class: a position
 * lookup in one row or column, population covariance, and the geometric and harmonic means. Each
 * takes its evaluated operands as an ArrayList and returns either a number or a FormulaException
 * describing the error. Range operands arrive as two-dimensional object arrays and are flattened
 * with FlattenToDoubles or FlattenToList before any arithmetic. The two means skip error and
 * non-numeric operands, while covariance returns the first error operand it meets.
 */
using System;
using System.Collections;

using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal partial class MathFunctions
{
	#region LookupValue

	/// <summary>
	/// Returns the 1-based position of a value in a single row or column.
	/// </summary>
	private object LookupValue(ArrayList operands, bool bShareFormula)
	{
		if (operands.Count != 2 && operands.Count != 3)
		{
			// Anything other than two or three operands is rejected before any operand is read.
			return new FormulaException(FormulaErrorType.ErrRef, ResourceServer.GetString("Formula_ArgumentOutOfRange"));
		}

		int matchType = 1;
		object comparand = operands[0];
		object[,] lookupRange = (object[,])operands[1];

		if (operands.Count == 3)
		{
			double type;
			if (operands[2] is double)
			{
				type = (double)operands[2];
			}
			else if (operands[2] is int)
			{
				type = (int)operands[2];
			}
			else
			{
				return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("Formula_ArgumentOutOfRange"));
			}

			// Only the sign of the third operand matters, so 2.5 gives matchType 1 and -0.1 gives
			// -1.
			if (type == 0)
				matchType = 0;
			else if (type > 0)
				matchType = 1;
			else
				matchType = -1;
		}

		int rowCount = lookupRange.GetUpperBound(0) + 1;
		int colCount = lookupRange.GetUpperBound(1) + 1;
		// The range must be a single row or a single column; a 1x1 range passes and is scanned as
		// a row.
		if (rowCount != 1 && colCount != 1)
		{
			return new FormulaException(FormulaErrorType.Unknown, ResourceServer.GetString("Formula_ArgumentOutOfRange"));
		}

		bool searchRow = rowCount == 1;
		int length = searchRow ? colCount : rowCount;
		int exactIndex = -1;
		int nearestIndex = -1;

		for (int i = 0; i < length; i++)
		{
			object cell = searchRow ? lookupRange[0, i] : lookupRange[i, 0];
			// The scan relies on the sign of CompareValues: in approximate mode it stops at the
			// first cell whose comparison equals matchType and remembers the last cell whose
			// comparison is its opposite.
			int compare = FormulaValueConverter.CompareValues(cell, comparand);

			if (matchType == 0)
			{
				if (compare == 0)
					return i + 1;
			}
			else if (compare == 0)
			{
				// A later equal cell overwrites an earlier one, so the last equal cell before the
				// stop is reported.
				exactIndex = i;
			}
			else if (compare == matchType)
			{
				break;
			}
			else if (compare == -matchType)
			{
				nearestIndex = i;
			}
		}

		if (matchType != 0)
		{
			// An equal cell takes priority over the nearest one, and the returned position is
			// 1-based.
			if (exactIndex != -1)
				return exactIndex + 1;
			if (nearestIndex != -1 && nearestIndex < length)
				return nearestIndex + 1;
		}

		// Reached when nothing matched, including every miss in exact mode.
		return new FormulaException(FormulaErrorType.Unknown, ResourceServer.GetString("Formula_ArgumentOutOfRange"));
	}
	#endregion

	#region Covariance

	/// <summary>
	/// Population covariance of two ranges.
	/// </summary>
	private object Covariance(ArrayList operands, bool bShareFormula)
	{
		object xValues = null;
		object yValues = null;
		if (operands.Count == 2)
		{
			xValues = operands[0];
			yValues = operands[1];

			if (xValues is FormulaException)
			{
				return xValues;
			}
			if (yValues is FormulaException)
			{
				return yValues;
			}

			if (xValues is object[,] && yValues is object[,])
			{
				double[] ax, ay;
				double retValue = 0;
				ax = FlattenToDoubles((object[,])xValues);
				ay = FlattenToDoubles((object[,])yValues);
				// An empty range gives a Zero error, and ranges of different lengths give an
				// Unknown error.
				if (ax.Length == 0 || ay.Length == 0)
					return new FormulaException(FormulaErrorType.Zero, ResourceServer.GetString("Formula_Value0"));
				if (ax.Length != ay.Length)
					return new FormulaException(FormulaErrorType.Unknown, ResourceServer.GetString("Formula_Value0"));

				double meanX = Mean(ax, 1, ax.Length);
				double meanY = Mean(ay, 1, ay.Length);
				for (int i = 0; i < ax.Length; ++i)
				{
					double x = ax[i] - meanX;
					double y = ay[i] - meanY;
					retValue += x * y;
				}
				// Divides by n, not n-1: for x {1,2,3} and y {2,4,6} the means are 2 and 4, the
				// products sum to 2+0+2=4, and the result is 4/3.
				return retValue / ax.Length;
			}

			// A single point, whether two numbers or a one-cell range paired with a number, yields
			// 0.
			if (IsNumeric(xValues) && IsNumeric(yValues))
				return 0;
			if (xValues is object[,] && ((object[,])xValues).Length == 1 && IsNumeric(yValues))
				return 0;
			if (IsNumeric(xValues) && yValues is object[,] && ((object[,])yValues).Length == 1)
				return 0;
		}
		// Also covers any operand count other than two.
		return new FormulaException(FormulaErrorType.Zero, ResourceServer.GetString("Formula_Value0"));
	}
	#endregion

	#region GeometricMean

	/// <summary>
	/// Geometric mean of the numeric arguments.
	/// </summary>
	private object GeometricMean(ArrayList operands, bool bShareFormula)
	{
		object result;
		ArrayList relist = new ArrayList();
		foreach (object cur in operands)
		{
			result = cur;
			if (result is FormulaException)
			{
				continue;
			}

			if (result is object[,])
			{
				FlattenToList(ref relist, (object[,])result);
				continue;
			}
			// Non-numeric operands are dropped silently rather than turned into an error.
			if (!IsNumeric(result))
				continue;
			relist.Add(result);
		}
		if (relist.Count <= 0)
		{
			return new FormulaException(FormulaErrorType.ErrNum, ResourceServer.GetString("Formula_ArgumentOutOfRange"));
		}

		double resultCalc = 1d;
		object[] arr = relist.ToArray();
		for (int i = 0; i < arr.Length; i++)
		{
			result = arr[i];
			double num2 = Convert.ToDouble(result);
			// Any value of zero or below fails the whole call with ErrNum.
			if (num2 <= 0)
				return new FormulaException(FormulaErrorType.ErrNum,
					ResourceServer.GetString("Formula_ArgumentOutOfRange"));
			resultCalc *= num2;
		}
		// Takes the n-th root of the product: for 2 and 8 the product is 16 and 16^(1/2) is 4.
		return Math.Pow(resultCalc, 1d / (double)arr.Length);
	}
	#endregion

	#region HarmonicMean

	/// <summary>
	/// Harmonic mean of the numeric arguments.
	/// </summary>
	private object HarmonicMean(ArrayList operands, bool bShareFormula)
	{
		ArrayList relist = new ArrayList();
		foreach (object cur in operands)
		{
			if (cur is FormulaException)
			{
				continue;
			}

			if (cur is object[,])
			{
				FlattenToList(ref relist, (object[,])cur);
				continue;
			}
			if (!IsNumeric(cur))
				continue;
			relist.Add(cur);
		}

		int count = relist.Count;
		if (count <= 0)
		{
			return new FormulaException(FormulaErrorType.ErrNum, ResourceServer.GetString("Formula_ArgumentOutOfRange"));
		}

		double total = 0;
		foreach (object item in relist)
		{
			// Rejecting zero and negative values here also keeps the reciprocal below from
			// dividing by zero.
			if (Convert.ToDouble(item) <= 0)
			{
				return new FormulaException(FormulaErrorType.ErrNum, ResourceServer.GetString("Formula_ArgumentOutOfRange"));
			}

			total += 1.0 / Convert.ToDouble(item);
		}

		// For 1, 2 and 4 the reciprocals sum to 1.75, so the result is 3/1.75, about 1.714.
		return count / total;
	}
	#endregion
}
