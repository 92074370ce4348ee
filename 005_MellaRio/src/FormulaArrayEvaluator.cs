/*
 * Works out conditional sums, averages and counts over array or range arguments during formula
 * evaluation. GetDimensions and MergeDimensions fix a grid to the smallest size on each axis
 * across the arguments. For each grid position, CheckArgumentsMatch reads each criteria argument
 * through ResolveValue and compares it with its criterion, and only matching positions add to the
 * total and count. EvaluateRange gives one result, while AggregateValues gives a jagged grid with
 * one result per criterion. ResolveValue writes each cell it reads back into its array, so later
 * reads at that position get the value directly.
 */
using System;
using System.Text;
using System.Data;
using Spire.License;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaArrayEvaluator
{
	/// <summary>
	/// Source can be a jagged array of rows, a range reference or a scalar, and a scalar is
	/// returned for every position. For a range, the offsets are added to its top-left corner: a
	/// range starting at row 3, column 2 asked for row 1, column 0 reads sheet cell (4, 2), and an
	/// absent cell gives null.
	/// </summary>
	internal static object ResolveValue(FormulaEvaluator3 evaluator, Workbook2 workbook, Cell4 cell, object source, int row, int column)
	{
		if (source is Array)
		{
			object value = ((Array)source).GetValue(row);
			// A row entry that is not an array is returned whole, so a flat array gives the same
			// value for every column.
			if (!(value is Array))
			{
				return value;
			}
			Array rowValues = (Array)value;
			value = rowValues.GetValue(column);
			if (!(value is Cell4))
			{
				return value;
			}
			// The Cell4 in the array is replaced by its read value, so the array caches results
			// across calls.
			value = evaluator.ReadCell((Cell4)value);
			rowValues.SetValue(value, column);
			return value;
		}
		if (!(source is RangeReference))
		{
			return source;
		}
		RangeReference range = (RangeReference)source;
		int cellRow = range.Bounds.FirstRow + row;
		int cellColumn = range.Bounds.FirstColumn + column;
		RecordTable3 table = workbook.GetSheet(range.SheetIndex).GetRecordTable();
		Cell4 target = table.GetCell(cellRow, cellColumn);
		if (target != null)
		{
			return evaluator.ReadCell(target);
		}
		return null;
	}

	/// <summary>
	/// Stops at the first ErrorValue or false comparison, and returns true when every argument
	/// matches or there are none. criteriaTexts and criteriaValues are indexed in step with ranges.
	/// </summary>
	internal static object CheckArgumentsMatch(FormulaEvaluator3 evaluator, Workbook2 workbook, Cell4 cell, int row, int column, object[] ranges, string[] criteriaTexts, object[] criteriaValues)
	{
		for (int i = 0; i < ranges.Length; i++)
		{
			object value = ResolveValue(evaluator, workbook, cell, ranges[i], row, column);
			object result = CellValueComparer.CompareValues(value, criteriaValues[i], criteriaTexts[i], workbook.GetWorkbook().GetSettings().IsDate1904());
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
	/// Scalars count as 1x1. An array's column count comes from its first row only, and a flat
	/// array gets 0 columns, so the callers' column loops never run for it. A range spanning rows 2
	/// to 5 gives 4 rows.
	/// </summary>
	internal static int[] GetDimensions(object value)
	{
		int[] dimensions = new int[] { 1, 1 };
		if (value is Array)
		{
			Array rows = (Array)value;
			dimensions[0] = rows.Length;
			object first = rows.GetValue(0);
			if (first is Array)
			{
				dimensions[1] = ((Array)first).Length;
			}
			else
			{
				dimensions[1] = 0;
			}
			return dimensions;
		}
		if (value is RangeReference)
		{
			RangeReference range = (RangeReference)value;
			dimensions[0] = range.Bounds.LastRow - range.Bounds.FirstRow + 1;
			dimensions[1] = range.Bounds.LastColumn - range.Bounds.FirstColumn + 1;
		}
		return dimensions;
	}

	/// <summary>
	/// Keeps the smaller size on each axis: 4x3 merged with 2x5 gives 2x3, so no position is read
	/// past the end of any argument.
	/// </summary>
	internal static int[] MergeDimensions(object value, object[] others)
	{
		int[] dimensions = GetDimensions(value);
		for (int i = 0; i < others.Length; i++)
		{
			int[] current = GetDimensions(others[i]);
			if (dimensions[0] > current[0])
			{
				dimensions[0] = current[0];
			}
			if (dimensions[1] > current[1])
			{
				dimensions[1] = current[1];
			}
		}
		return dimensions;
	}

	/// <summary>
	/// Returns a two-element array holding the per-argument criterion texts and the value items for
	/// the given position.
	/// </summary>
	internal static object[] ExtractRowsAndValues(object[] criteria, object[] values, int row, int column)
	{
		string[] texts = new string[criteria.Length];
		object[] items = new object[values.Length];
		for (int i = 0; i < criteria.Length; i++)
		{
			texts[i] = RecordTableEnumerator.GetString("", 17);
			if (!(criteria[i] is Array))
			{
				texts[i] = (string)criteria[i];
			}
			else
			{
				Array criteriaRows = (Array)criteria[i];
				if (row < criteriaRows.Length)
				{
					object entry = criteriaRows.GetValue(row);
					// A null entry moves on to the next argument, leaving its item null as well.
					if (entry == null)
					{
						continue;
					}
					if (!(entry is Array))
					{
						texts[i] = entry.ToString();
					}
					else
					{
						Array criteriaColumns = (Array)entry;
						if (column < criteriaColumns.Length)
						{
							texts[i] = (string)criteriaColumns.GetValue(column);
						}
					}
				}
			}
			if (!(values[i] is Array))
			{
				continue;
			}
			Array valueRows = (Array)values[i];
			if (row >= valueRows.Length)
			{
				continue;
			}
			object item = valueRows.GetValue(row);
			if (!(item is Array))
			{
				items[i] = item;
				continue;
			}
			Array valueColumns = (Array)item;
			if (column < valueColumns.Length)
			{
				items[i] = valueColumns.GetValue(column);
			}
		}
		return new object[] { texts, items };
	}

	/// <summary>
	/// Mode 1 averages, giving DivideByZero when nothing was counted, mode 2 counts matches, and
	/// any other mode sums. Each criterion is checked on its own through single-element text and
	/// value arrays.
	/// </summary>
	internal static object AggregateValues(FormulaEvaluator3 evaluator, Workbook2 workbook, Cell4 cell, object source, object[] ranges, string[][] criteriaTexts, object[][] criteriaValues, int mode)
	{
		int[] size = MergeDimensions(source, ranges);
		object[][] results = new object[criteriaTexts.Length][];
		for (int i = 0; i < criteriaTexts.Length; i++)
		{
			results[i] = new object[criteriaTexts[i].Length];
			for (int j = 0; j < criteriaTexts[i].Length; j++)
			{
				int count = 0;
				double total = 0d;
				object value = null;
				string[] texts = new string[] { criteriaTexts[i][j] };
				object[] values = new object[] { criteriaValues[i][j] };
				for (int row = 0; row < size[0]; row++)
				{
					for (int column = 0; column < size[1]; column++)
					{
						object match = CheckArgumentsMatch(evaluator, workbook, cell, row, column, ranges, texts, values);
						if (!(match is bool) || !(bool)match)
						{
							continue;
						}
						// In count mode the source is never read and value stays null, so every
						// match is counted and the total is left unchanged.
						if (mode != 2)
						{
							value = ResolveValue(evaluator, workbook, cell, source, row, column);
							if (value is ErrorValue)
							{
								return value;
							}
							value = ValueConverter.ConvertToNumber(value, workbook.GetWorkbook().GetSettings().IsDate1904());
							// Non-numeric values are neither counted nor added, so an average of
							// matches 2, "x" and 4 is 6 / 2 = 3.
							if (!(value is double))
							{
								continue;
							}
						}
						count++;
						if (value != null)
						{
							total += (double)value;
						}
					}
				}
				switch (mode)
				{
					case 1:
						if (count != 0)
						{
							results[i][j] = (double)(total / count);
						}
						else
						{
							results[i][j] = ErrorValue.DivideByZero;
						}
						break;
					case 2:
						results[i][j] = (double)count;
						break;
					default:
						results[i][j] = total;
						break;
				}
			}
		}
		return results;
	}

	internal static object EvaluateRange(RecordNode node, FormulaEvaluator3 evaluator, Workbook2 workbook, Cell4 cell, object source, object[] ranges, string[] criteriaTexts, object[] criteriaValues, int mode)
	{
		// Range references are turned into value arrays once at the start, so ResolveValue later
		// indexes arrays instead of reading the sheet.
		if (source is RangeReference)
		{
			source = evaluator.FindRanges((RangeReference)source, true, true, true).Values;
		}
		for (int i = 0; i < ranges.Length; i++)
		{
			if (ranges[i] is RangeReference)
			{
				ranges[i] = evaluator.FindRanges((RangeReference)ranges[i], true, true, true).Values;
			}
		}
		int count = 0;
		double total = 0d;
		int[] size = MergeDimensions(source, ranges);
		for (int row = 0; row < size[0]; row++)
		{
			for (int column = 0; column < size[1]; column++)
			{
				object match = CheckArgumentsMatch(evaluator, workbook, cell, row, column, ranges, criteriaTexts, criteriaValues);
				if (!(match is bool) || !(bool)match)
				{
					continue;
				}
				object value = null;
				if (mode != 2)
				{
					value = ResolveValue(evaluator, workbook, cell, source, row, column);
					if (value is ErrorValue)
					{
						return value;
					}
					// Unlike AggregateValues, an empty source value is skipped before conversion
					// and is not counted.
					if (value == null)
					{
						continue;
					}
					value = ValueConverter.ConvertToNumber(value, workbook.GetWorkbook().GetSettings().IsDate1904());
					if (!(value is double))
					{
						continue;
					}
				}
				count++;
				if (value != null)
				{
					total += (double)value;
				}
			}
		}
		switch (mode)
		{
			case 1:
				if (count != 0)
				{
					return (double)(total / count);
				}
				return ErrorValue.DivideByZero;
			case 2:
				return (double)count;
			default:
				return total;
		}
	}
}
