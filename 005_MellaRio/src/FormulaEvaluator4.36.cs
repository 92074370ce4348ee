/*
 * Evaluates a MATCH-style lookup: it finds where a value sits in one row or column and returns
 * that 1-based position, or an error value. Evaluate resolves the lookup value, an optional match
 * type and the lookup range, which is either a sheet reference or an in-memory jagged array. Match
 * decides whether the range is searched down a column or across a row, then sends number and date
 * lookups to MatchNumber and text to MatchText. Both searches read cells through ReadCell, which
 * evaluates pending cell contexts on demand and writes the results back into the shared data
 * array.
 */
using System;

internal partial class FormulaEvaluator4
{
	private FormulaCalculator calculator;
	private Workbook2 workbook;

	internal FormulaEvaluator4(FormulaCalculator A_0, Workbook2 A_1)
	{
		calculator = A_0;
		workbook = A_1;
	}

	internal object Evaluate(FormulaNode node, EvaluationContext context)
	{
		// A null lookup value is treated as the number 0, and an error lookup value is returned
		// unchanged.
		object lookupValue = calculator.EvaluateNode((FormulaNode)node.GetArguments()[0], context);
		if (lookupValue == null)
		{
			lookupValue = 0.0;
		}
		if (lookupValue is ErrorValue)
		{
			return lookupValue;
		}
		int matchType = 1;
		if (node.GetArguments().Count == 3)
		{
			object typeValue = ValueConverter.ToNumber(calculator.EvaluateNode((FormulaNode)node.GetArguments()[2], context), workbook.GetSettings().GetDateOptions());
			if (!(typeValue is double))
			{
				return typeValue;
			}
			// The match type is truncated and then reduced to its sign. For example, 2.7 becomes 2
			// and then 1, and -0.5 truncates to 0, which means exact match.
			matchType = (int)(double)typeValue;
			if (matchType < 0)
			{
				matchType = -1;
			}
			else if (matchType > 0)
			{
				matchType = 1;
			}
		}
		object lookupArray = calculator.EvaluateNode((FormulaNode)node.GetArguments()[1], context);
		object[][] data = null;
		int firstRow = 0;
		int lastRow = 0;
		int firstColumn = 0;
		int lastColumn = 0;
		if (lookupArray is LayoutEntry)
		{
			LayoutEntry entry = (LayoutEntry)lookupArray;
			SheetContext3 sheet = workbook.GetWorksheets().GetSheet(entry.SheetIndex);
			firstRow = entry.Range.FirstRow;
			firstColumn = entry.Range.FirstColumn;
			lastRow = entry.Range.LastRow;
			// A sheet whose cell store reports a last row of -1 yields #N/A before any range
			// values are fetched.
			if (sheet.GetCells().GetLastRow() == -1)
			{
				return ErrorValue.NotAvailable;
			}
			lastColumn = entry.Range.LastColumn;
			int sheetIndex = sheet.GetIndex();
			data = (object[][])calculator.GetRangeValues(sheetIndex, firstRow, firstColumn, lastRow, lastColumn, true, true).Values;
		}
		else if (lookupArray is object[][])
		{
			data = (object[][])lookupArray;
			firstRow = 0;
			lastRow = data.Length - 1;
			firstColumn = 0;
			// The column count is taken from the first row only.
			lastColumn = data[0].Length - 1;
		}
		else
		{
			return ErrorValue.NotAvailable;
		}
		return Match(lookupValue, data, firstRow, lastRow, firstColumn, lastColumn, matchType);
	}

	private object Match(object lookupValue, object[][] data, int firstRow, int lastRow, int firstColumn, int lastColumn, int matchType)
	{
		// The search runs down a column by default. Only a single row spanning several columns is
		// searched horizontally. fixedIndex 0 picks the first column, or the first row when
		// searching horizontally.
		bool vertical = true;
		int fixedIndex = 0;
		int start = 0;
		int end = lastRow - firstRow;
		if (firstRow == lastRow)
		{
			vertical = lastColumn == firstColumn;
			if (!vertical)
			{
				end = lastColumn - firstColumn;
			}
		}
		object result = ErrorValue.Value;
		switch (Type.GetTypeCode(lookupValue.GetType()))
		{
		case TypeCode.Double:
			result = MatchNumber((double)lookupValue, data, start, end, fixedIndex, vertical, matchType);
			break;
		case TypeCode.DateTime:
			result = MatchNumber(DateConverter.ToSerial((DateTime)lookupValue, workbook.GetSettings().GetDateOptions()), data, start, end, fixedIndex, vertical, matchType);
			break;
		case TypeCode.String:
			result = MatchText((string)lookupValue, data, start, end, fixedIndex, vertical, matchType);
			break;
		default:
		{
			Array values = lookupValue as Array;
			if (values == null)
			{
				result = MatchText(lookupValue.ToString(), data, start, end, fixedIndex, vertical, matchType);
				break;
			}
			// With an array of lookup values, each item is matched on its own, giving a result
			// array of the same shape. Null rows and null items stay null, and the first
			// non-numeric result ends the whole call.
			object[][] positions = new object[values.Length][];
			for (int i = 0; i < values.Length; i++)
			{
				Array row = (Array)values.GetValue(i);
				if (row == null)
				{
					continue;
				}
				positions[i] = new object[row.Length];
				for (int j = 0; j < row.Length; j++)
				{
					object item = row.GetValue(j);
					if (item == null)
					{
						continue;
					}
					switch (Type.GetTypeCode(item.GetType()))
					{
					case TypeCode.Double:
						result = MatchNumber((double)item, data, start, end, fixedIndex, vertical, matchType);
						break;
					case TypeCode.DateTime:
						result = MatchNumber(DateConverter.ToSerial((DateTime)item, workbook.GetSettings().GetDateOptions()), data, start, end, fixedIndex, vertical, matchType);
						break;
					case TypeCode.String:
						result = MatchText((string)item, data, start, end, fixedIndex, vertical, matchType);
						break;
					default:
						result = MatchText(item.ToString(), data, start, end, fixedIndex, vertical, matchType);
						break;
					}
					if (!(result is double))
					{
						return result;
					}
					positions[i][j] = (double)result + 1.0;
				}
			}
			return positions;
		}
		}
		if (!(result is double))
		{
			return result;
		}
		// The searches return 0-based indexes, so 1 is added here to give the position.
		return (double)result + 1.0;
	}

	private object ReadCell(object[][] data, int index, int fixedIndex, bool vertical)
	{
		// A vertical read takes data[index][fixedIndex]. A horizontal read takes
		// data[fixedIndex][index].
		object[] line = vertical ? data[index] : data[fixedIndex];
		if (line == null)
		{
			return null;
		}
		int position = vertical ? fixedIndex : index;
		object cell = line[position];
		if (cell is EvaluationContext)
		{
			// The evaluated value replaces the context in the array, so later reads of this cell
			// do not evaluate it again.
			cell = calculator.EvaluateCell((EvaluationContext)cell);
			line[position] = cell;
		}
		return cell;
	}

	private object MatchText(string lookupValue, object[][] data, int start, int end, int fixedIndex, bool vertical, int matchType)
	{
		int found = -1;
		string upperValue = lookupValue.ToUpper();
		switch (matchType)
		{
		case 0:
			for (int index = start; index <= end; index++)
			{
				object cell = ReadCell(data, index, fixedIndex, vertical);
				// Match type 0 scans in order and returns the first non-null cell that
				// TextComparer reports as equal.
				if (cell != null && TextComparer.Compare(lookupValue, cell.ToString(), true) == 0)
				{
					return (double)index;
				}
			}
			return ErrorValue.NotAvailable;
		case 1:
		case -1:
			while (start <= end)
			{
				// This is a binary search that assumes sorted text and compares upper-cased
				// strings. For example, with A, C, E, lookup D and type 1, middle 1 (C) sets found
				// to 1, then E narrows the end, and the search returns 1, which becomes position
				// 2.
				int middle = (start + end) / 2;
				object cell = ReadCell(data, middle, fixedIndex, vertical);
				if (cell == null)
				{
					// When it hits an empty cell, the search retries the right half and then the
					// left half. If both fail, it falls back to any candidate already found.
					object result = MatchText(upperValue, data, middle + 1, end, fixedIndex, vertical, matchType);
					if (result is ErrorValue)
					{
						result = MatchText(upperValue, data, start, middle - 1, fixedIndex, vertical, matchType);
					}
					if (result is ErrorValue && found != -1)
					{
						return (double)found;
					}
					return result;
				}
				int comparison = upperValue.CompareTo(cell.ToString().ToUpper());
				if (comparison == 0)
				{
					found = middle;
					// After an exact hit, the search moves forward past later equal cells,
					// skipping nulls, and returns the last one in the run.
					for (int next = middle + 1; next <= end; next++)
					{
						cell = ReadCell(data, next, fixedIndex, vertical);
						if (cell == null)
						{
							continue;
						}
						if (cell.ToString().ToUpper() != upperValue)
						{
							return (double)found;
						}
						found = next;
					}
					return (double)found;
				}
				if (matchType == 1 ? comparison > 0 : comparison < 0)
				{
					found = middle;
					start = middle + 1;
				}
				else
				{
					end = middle - 1;
				}
			}
			if (found == -1)
			{
				return ErrorValue.NotAvailable;
			}
			return (double)found;
		default:
			return ErrorValue.NotAvailable;
		}
	}

	private object MatchNumber(double lookupValue, object[][] data, int start, int end, int fixedIndex, bool vertical, int matchType)
	{
		int found = -1;
		// Number matching is a linear scan that skips non-numeric cells. Equality means a
		// difference below double.Epsilon, which in effect is exact equality.
		for (int index = start; index <= end; index++)
		{
			object cell = ReadCell(data, index, fixedIndex, vertical);
			if (!(cell is double))
			{
				continue;
			}
			double value = (double)cell;
			if (Math.Abs(lookupValue - value) < double.Epsilon)
			{
				// With match type 1, the last of a run of equal values is returned. Other types
				// return the first.
				if (matchType != 1)
				{
					return (double)index;
				}
				found = index;
				for (index++; index <= end; index++)
				{
					cell = ReadCell(data, index, fixedIndex, vertical);
					if (!(cell is double))
					{
						continue;
					}
					if (!(Math.Abs(lookupValue - (double)cell) < double.Epsilon))
					{
						return (double)found;
					}
					found = index;
				}
				return (double)found;
			}
			if (matchType == -1)
			{
				if (lookupValue > value)
				{
					if (found == -1)
					{
						return ErrorValue.NotAvailable;
					}
					return (double)found;
				}
				found = index;
			}
			else if (matchType == 1)
			{
				// For ascending data, the scan stops at the first larger value. For example, with
				// 1, 3, 5 and lookup 4, it stops at 5 and returns index 1.
				if (lookupValue < value)
				{
					if (found == -1)
					{
						return ErrorValue.NotAvailable;
					}
					return (double)found;
				}
				found = index;
			}
		}
		if (matchType == 0 || found == -1)
		{
			return ErrorValue.NotAvailable;
		}
		return (double)found;
	}
}
