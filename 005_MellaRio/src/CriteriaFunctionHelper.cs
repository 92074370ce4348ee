/*
 * Computes conditional sums, averages and counts over cell areas. EvaluateFormula first turns
 * range references into value arrays. It then picks a grid size with MatchDimensions or
 * GetMaxDimensions and, at each position, asks ValidateCells whether every criteria range meets
 * its criterion. ValidateCells reads each value through EvaluateCell and compares it with
 * ValueComparer.audt. Matched source values that convert to double are added up. EvaluateArray
 * repeats this for each entry of a two-dimensional criteria array and returns one result per
 * entry; mode 1 averages, mode 2 counts, and any other mode sums.
 */
using System.Runtime.Remoting;

/// <summary>
/// 函数参数解析器
/// </summary>
internal class CriteriaFunctionHelper
{
	/// <summary>
	/// 获取指定的引用或值
	/// </summary>
	internal static object EvaluateCell(ExpressionEvaluator evaluator, SheetContext3 context, CellValue8 cell, object source, int row, int column)
	{
		// For an array source, a null row yields null. A CellValue8 is evaluated and written back
		// into the array, so later reads of that position reuse the result.
		if (source is object[][])
		{
			object[][] rows = (object[][])source;
			object value = null;
			if (rows[row] != null)
			{
				value = rows[row][column];
			}
			if (value is CellValue8)
			{
				value = evaluator.xfz((CellValue8)value);
				rows[row][column] = value;
			}
			return value;
		}
		// Anything that is neither an array nor a range reference is a scalar, returned unchanged
		// for every position.
		if (!(source is RangeReference))
		{
			return source;
		}
		RangeReference reference = (RangeReference)source;
		// Offsets are relative to the range's first row and column; GetDimensions confirms aedv
		// and aedx as the start bounds.
		int rowIndex = reference.bbfh.aedv + row;
		int columnIndex = reference.bbfh.aedx + column;
		CellGrid grid = context.tco(reference.bbff).lnm();
		CellValue8 cellValue = grid.agpy(rowIndex, columnIndex);
		if (cellValue != null)
		{
			return evaluator.xfz(cellValue);
		}
		return null;
	}

	/// <summary>
	/// Returns true only when each range's value at (row, column) meets its paired operator and
	/// criterion. The first false ends the loop, an ErrorValue is returned as-is, and an empty
	/// ranges array gives true.
	/// </summary>
	internal static object ValidateCells(ExpressionEvaluator evaluator, SheetContext3 context, CellValue8 cell, int row, int column, object[] ranges, string[] operators, object[] criteria)
	{
		for (int i = 0; i < ranges.Length; i++)
		{
			object value = EvaluateCell(evaluator, context, cell, ranges[i], row, column);
			object result = ValueComparer.audt(value, criteria[i], operators[i], context.tcn().afnp().zqe());
			if (result is ErrorValue)
			{
				return result;
			}
			if (result is bool && !(bool)result)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 返回一个参数的行列数
	/// </summary>
	internal static int[] GetDimensions(object source)
	{
		// A scalar counts as a 1x1 area.
		int[] dimensions = new int[2];
		dimensions[0] = 1;
		dimensions[1] = 1;
		if (source is object[][])
		{
			object[][] rows = (object[][])source;
			dimensions[0] = rows.Length;
			// The column count is taken from the first row alone.
			dimensions[1] = rows[0].Length;
			return dimensions;
		}
		if (source is RangeReference)
		{
			RangeReference reference = (RangeReference)source;
			// Bounds are inclusive, so rows 3 to 7 give 5 rows.
			dimensions[0] = reference.bbfh.aedw - reference.bbfh.aedv + 1;
			dimensions[1] = reference.bbfh.aedy - reference.bbfh.aedx + 1;
		}
		return dimensions;
	}

	/// <summary>
	/// Returns null when any range differs from the source in either dimension.
	/// </summary>
	internal static int[] MatchDimensions(object source, object[] ranges)
	{
		int[] dimensions = GetDimensions(source);
		for (int i = 0; i < ranges.Length; i++)
		{
			int[] other = GetDimensions(ranges[i]);
			if (dimensions[0] != other[0])
			{
				return null;
			}
			if (dimensions[1] != other[1])
			{
				return null;
			}
		}
		return dimensions;
	}

	/// <summary>
	/// Keeps the smallest row and column counts; for example, a 5x2 source and a 3x4 range give
	/// 3x2.
	/// </summary>
	internal static int[] GetMaxDimensions(object source, object[] ranges)
	{
		int[] dimensions = GetDimensions(source);
		for (int i = 0; i < ranges.Length; i++)
		{
			int[] other = GetDimensions(ranges[i]);
			if (dimensions[0] > other[0])
			{
				dimensions[0] = other[0];
			}
			if (dimensions[1] > other[1])
			{
				dimensions[1] = other[1];
			}
		}
		return dimensions;
	}

	/// <summary>
	/// Only a single-cell range is changed, and it is changed in place. It takes the smallest row
	/// count of the criteria ranges by moving its end row, so a cell at row 4 with 3-row ranges
	/// ends at row 6. The column count stays 1.
	/// </summary>
	internal static RangeReference ExpandRange(RangeReference range, object[] ranges)
	{
		int[] dimensions = GetDimensions(range);
		if (dimensions[0] != 1 || dimensions[1] != 1)
		{
			return range;
		}
		for (int i = 0; i < ranges.Length; i++)
		{
			int[] other = GetDimensions(ranges[i]);
			if (i == 0)
			{
				dimensions = other;
				continue;
			}
			if (dimensions[0] > other[0])
			{
				dimensions[0] = other[0];
			}
			if (dimensions[1] > other[1])
			{
				dimensions[1] = other[1];
			}
		}
		if (dimensions[0] != 1 || dimensions[1] != 1)
		{
			range.bbfh.aedw = range.bbfh.aedw + dimensions[0] - 1;
		}
		return range;
	}

	internal static object EvaluateFormula(ExpressionEvaluator evaluator, SheetContext3 context, CellValue8 cell, object source, object[] ranges, string[] operators, object[] criteria, int mode, bool sameSize)
	{
		if (source is RangeReference)
		{
			RangeReference reference = ExpandRange((RangeReference)source, ranges);
			// References become value arrays before any size checks; the caller's ranges array is
			// overwritten.
			source = evaluator.xfz(reference, true, true, true, false).aayb;
		}
		for (int i = 0; i < ranges.Length; i++)
		{
			if (ranges[i] is RangeReference)
			{
				ranges[i] = evaluator.xfz((RangeReference)ranges[i], true, true, true, false).aayb;
			}
		}
		int count = 0;
		double sum = 0.0;
		int[] dimensions;
		if (sameSize)
		{
			dimensions = MatchDimensions(source, ranges);
			if (dimensions == null)
			{
				// With sameSize set, mismatched shapes give 0 rather than an error.
				return 0;
			}
		}
		else
		{
			dimensions = GetMaxDimensions(source, ranges);
		}
		for (int row = 0; row < dimensions[0]; row++)
		{
			for (int column = 0; column < dimensions[1]; column++)
			{
				object matched = ValidateCells(evaluator, context, cell, row, column, ranges, operators, criteria);
				// A comparison error counts as no match.
				if (!(matched is bool) || !(bool)matched)
				{
					continue;
				}
				if (mode == 2)
				{
					count++;
					continue;
				}
				object value = EvaluateCell(evaluator, context, cell, source, row, column);
				if (value is ErrorValue)
				{
					return value;
				}
				// Empty cells and values that do not convert to double are left out of both the
				// sum and the average's count.
				if (value == null)
				{
					continue;
				}
				value = ValueConverter.amix(value, context.tcn().afnp().zqe());
				if (value is double)
				{
					count++;
					sum += (double)value;
				}
			}
		}
		switch (mode)
		{
			// For example, matched values 2 and 4 give count 2, sum 6 and an average of 3.
			case 1:
				if (count == 0)
				{
					return ErrorValue.DivisionByZero;
				}
				return (double)(sum / count);
			case 2:
				return (double)count;
			default:
				return sum;
		}
	}

	internal static object EvaluateArray(ExpressionEvaluator evaluator, SheetContext3 context, CellValue8 cell, object source, object[] ranges, string[][] operators, object[][] criteria, int mode)
	{
		int[] dimensions = GetMaxDimensions(source, ranges);
		object[][] results = new object[operators.Length][];
		for (int i = 0; i < operators.Length; i++)
		{
			results[i] = new object[operators[i].Length];
			for (int j = 0; j < operators[i].Length; j++)
			{
				int count = 0;
				double sum = 0.0;
				object value = null;
				string[] cellOperators = new string[ranges.Length];
				object[] cellCriteria = new object[ranges.Length];
				// The single criterion at [i][j] is applied to every range together.
				for (int m = 0; m < ranges.Length; m++)
				{
					cellOperators[m] = operators[i][j];
					cellCriteria[m] = criteria[i][j];
				}
				for (int k = 0; k < dimensions[0]; k++)
				{
					for (int l = 0; l < dimensions[1]; l++)
					{
						object matched = ValidateCells(evaluator, context, cell, k, l, ranges, cellOperators, cellCriteria);
						if (!(matched is bool) || !(bool)matched)
						{
							continue;
						}
						// In count mode value stays null, so each match is counted without reading
						// the source.
						if (mode != 2)
						{
							value = EvaluateCell(evaluator, context, cell, source, k, l);
							if (value is ErrorValue)
							{
								return value;
							}
							value = ValueConverter.amix(value, context.tcn().afnp().zqe());
							if (!(value is double))
							{
								continue;
							}
						}
						count++;
						if (value != null)
						{
							sum += (double)value;
						}
					}
				}
				switch (mode)
				{
					case 1:
						if (count != 0)
						{
							results[i][j] = (double)(sum / count);
						}
						else
						{
							// An empty match stores DivisionByZero in that slot only; the other
							// results are still computed.
							results[i][j] = ErrorValue.DivisionByZero;
						}
						break;
					case 2:
						results[i][j] = (double)count;
						break;
					default:
						results[i][j] = sum;
						break;
				}
			}
		}
		return results;
	}
}
