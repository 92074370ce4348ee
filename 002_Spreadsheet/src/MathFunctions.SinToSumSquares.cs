/*
 * Evaluates single-argument numeric functions (sine, hyperbolic sine, square root, square root of
 * x·π) and three summing functions (conditional sum over a range, sum of element-wise products,
 * sum of squares). Each method takes the raw argument list and returns either a double or an error
 * object, so failures travel as return values rather than exceptions. Scalar methods convert their
 * argument through FormulaValueConverter.ConvertToNumberOrError, while summing methods classify
 * each cell with GetDataTypeAndValue. Every method turns a NaN or infinite result into an ErrNum
 * FormulaException.
 */
using System;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal partial class MathFunctions
{
	/// <summary>
	/// Requires exactly one argument; a conversion error object is returned unchanged so the caller
	/// sees the original error rather than a new one.
	/// </summary>
	private object EvaluateSin(System.Collections.ArrayList args, bool isArray)
	{
		int messageKey = 5;
		if (args.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", messageKey));
		}
		object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (obj is FormulaException)
		{
			return obj;
		}
		double num = Convert.ToDouble(obj);
		num = Math.Sin(num);
		// Math.Sin of an infinite input yields NaN, so such input ends here as ErrNum.
		if (double.IsNaN(num) || double.IsInfinity(num))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", messageKey));
		}
		return num;
	}

	/// <summary>
	/// Same flow as EvaluateSin; overflow is the usual failure, e.g. Math.Sinh(1000) is infinity,
	/// which the check below turns into ErrNum.
	/// </summary>
	private object EvaluateSinh(System.Collections.ArrayList args, bool isArray)
	{
		int messageKey = 10;
		if (args.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", messageKey));
		}
		object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (obj is FormulaException)
		{
			return obj;
		}
		double num = Convert.ToDouble(obj);
		num = Math.Sinh(num);
		if (double.IsNaN(num) || double.IsInfinity(num))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", messageKey));
		}
		return num;
	}

	private object EvaluateSqrt(System.Collections.ArrayList args, bool isArray)
	{
		int messageKey = 13;
		if (args.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", messageKey));
		}
		object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (obj is FormulaException)
		{
			return obj;
		}
		double num = Convert.ToDouble(obj);
		// A negative input gives NaN, e.g. Math.Sqrt(-4), so negatives end as ErrNum.
		num = Math.Sqrt(num);
		if (double.IsNaN(num) || double.IsInfinity(num))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", messageKey));
		}
		return num;
	}

	private object EvaluateSqrtOfPiTimes(System.Collections.ArrayList args, bool isArray)
	{
		int messageKey = 6;
		if (args.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", messageKey));
		}
		object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (obj is FormulaException)
		{
			return obj;
		}
		double num = Convert.ToDouble(obj);
		// For 4 this is Math.Sqrt(4 * π) ≈ 3.545; any negative input gives NaN and thus ErrNum.
		num = Math.Sqrt(num * Math.PI);
		if (double.IsNaN(num) || double.IsInfinity(num))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", messageKey));
		}
		return num;
	}

	/// <summary>
	/// Conditional sum: cells of the first range that pass the criterion select the cells at the
	/// same position in the sum range, which must be a 2D array of identical shape.
	/// </summary>
	private object EvaluateSumMatrixValues(System.Collections.ArrayList args, bool isArray)
	{
		int messageKey = 7;
		if (args.Count < 2 || args.Count > 3)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", messageKey));
		}
		object[,] range = args[0] as object[,];
		object[,] sumRange;
		if (args.Count == 3)
		{
			sumRange = args[2] as object[,];
		}
		else
		{
			// With only two arguments the tested cells are also the ones summed.
			sumRange = range;
		}
		if (range == null || sumRange == null)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", messageKey));
		}
		if (sumRange.GetLength(0) != range.GetLength(0) || sumRange.GetLength(1) != range.GetLength(1))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", messageKey));
		}
		string comparison;
		object criteria;
		// The criterion argument is split into a comparison and an operand; a null comparison
		// returns 0 at once without scanning any cell.
		FormulaValueConverter.ExtractReferenceParts(args[1], out comparison, out criteria);
		double num = 0.0;
		if (comparison == null)
		{
			return num;
		}
		int rows = range.GetLength(0);
		int columns = range.GetLength(1);
		for (int i = 0; i < rows; i++)
		{
			for (int j = 0; j < columns; j++)
			{
				// Non-matching cells are skipped before their sum-range cell is classified, so a
				// value typed Other in a skipped position never ends the scan.
				if (!FormulaValueConverter.EvaluateComparison(comparison, range[i, j], criteria))
				{
					continue;
				}
				DataType type;
				double value;
				FormulaValueConverter.GetDataTypeAndValue(sumRange[i, j], out type, out value);
				if (type == DataType.Other)
				{
					// The first matching sum-range cell typed Other is returned as the whole
					// result, ending the scan.
					return sumRange[i, j];
				}
				if (type == DataType.Number)
				{
					num += value;
				}
			}
		}
		if (double.IsNaN(num) || double.IsInfinity(num))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", messageKey));
		}
		return num;
	}

	/// <summary>
	/// Every argument becomes a 2D array, with a scalar wrapped as 1×1, and all must share the
	/// first array's shape before any multiplication.
	/// </summary>
	private object EvaluateSumOfProducts(System.Collections.ArrayList args, bool isArray)
	{
		int messageKey = 11;
		if (args.Count == 0)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", messageKey));
		}
		object[][,] arrays = new object[args.Count][,];
		for (int index = 0; index < args.Count; index++)
		{
			if (args[index] is Array)
			{
				try
				{
					// An array that is not object[,], such as a one-dimensional array, fails the
					// cast and yields CellValue.
					arrays[index] = (object[,])args[index];
				}
				catch
				{
					return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", messageKey));
				}
			}
			else
			{
				object[,] single = new object[1, 1];
				single[0, 0] = args[index];
				arrays[index] = single;
			}
			if (index > 0)
			{
				// E.g. a 2×3 array after a 3×2 array gives CellValue.
				if (arrays[index].GetLength(0) != arrays[0].GetLength(0) || arrays[index].GetLength(1) != arrays[0].GetLength(1))
				{
					return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", messageKey));
				}
			}
		}
		double num = 0.0;
		int rows = arrays[0].GetLength(0);
		int columns = arrays[0].GetLength(1);
		for (int i = 0; i < rows; i++)
		{
			for (int j = 0; j < columns; j++)
			{
				// Multiplies the values at position [i, j] across all arrays and adds them to the
				// total, e.g. {1,2} and {3,4} give 1·3 + 2·4 = 11.
				double product = 1.0;
				foreach (object[,] array in arrays)
				{
					DataType type;
					double value;
					FormulaValueConverter.GetDataTypeAndValue(array[i, j], out type, out value);
					if (type == DataType.Other)
					{
						// A cell typed Other at any position ends the evaluation and is returned
						// as the result.
						return array[i, j];
					}
					if (type == DataType.Number)
					{
						product *= value;
					}
					else
					{
						// A non-numeric cell zeroes this position's product, and later factors
						// keep it at zero.
						product = 0.0;
					}
				}
				num += product;
			}
		}
		if (double.IsNaN(num) || double.IsInfinity(num))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", messageKey));
		}
		return num;
	}

	/// <summary>
	/// Squares every numeric value, whether it is a direct argument or inside an array, e.g. 3 and
	/// {4} give 9 + 16 = 25.
	/// </summary>
	private object EvaluateSumSquares(System.Collections.ArrayList args, bool isArray)
	{
		int messageKey = 7;
		if (args.Count == 0)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b("", messageKey));
		}
		double num = 0.0;
		foreach (object arg in args)
		{
			DataType type;
			double value;
			if (arg is Array)
			{
				// Enumerating a System.Array visits every element whatever its rank, so arrays of
				// any shape are flattened.
				foreach (object item in (Array)arg)
				{
					FormulaValueConverter.GetDataTypeAndValue(item, out type, out value);
					if (type == DataType.Other)
					{
						return item;
					}
					if (type == DataType.Number)
					{
						num += value * value;
					}
				}
			}
			else
			{
				FormulaValueConverter.GetDataTypeAndValue(arg, out type, out value);
				if (type == DataType.Other)
				{
					return arg;
				}
				if (type == DataType.Number)
				{
					num += value * value;
				}
			}
		}
		// Squaring can overflow, e.g. 1e200 squared is infinity, which becomes ErrNum.
		if (double.IsNaN(num) || double.IsInfinity(num))
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", messageKey));
		}
		return num;
	}
}
