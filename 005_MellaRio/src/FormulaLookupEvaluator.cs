/*
 * Evaluates a table lookup: it finds a lookup value in the first column of a table and returns the
 * value in the requested column of the matched row. EvaluateFormula checks the arguments and reads
 * the column number and the match mode, then accepts the table either as an inline array of rows
 * or as a sheet range. MatchValue picks a number or text search by the value's type, and each
 * search returns the matched row index as a double or an ErrorValue. ReadKeyValue resolves and
 * caches key cells for every search.
 */
using System;

internal class FormulaLookupEvaluator
{
	internal static object EvaluateFormula(FormulaEvaluator3 evaluator, RecordNode node, Cell4 cell)
	{
		// Three arguments select approximate matching by default, and a fourth argument sets the
		// mode explicitly.
		if (node.Children == null || (node.Children.Count != 4 && node.Children.Count != 3))
		{
			throw new FormulaException(ErrorCode3.WrongArgumentCount, cell.uay().agqk().loo() + " " + cell.FormatPosition());
		}
		object lookupValue = evaluator.EvaluateOperand((RecordNode)node.Children[0], cell);
		// An empty lookup value is matched as the number 0, and an error value is returned as the
		// formula result.
		if (lookupValue == null)
		{
			lookupValue = 0d;
		}
		else if (lookupValue is ErrorValue)
		{
			return lookupValue;
		}
		object columnIndex = ValueConverter.amjs(evaluator.EvaluateOperand((RecordNode)node.Children[2], cell), evaluator.aarm.afok().zqz());
		if (columnIndex is ErrorValue)
		{
			return columnIndex;
		}
		if (!(columnIndex is double))
		{
			return ErrorValue.Value;
		}
		// The column number is 1-based and truncated, so 2 or 2.7 both give offset 1; a column
		// number of 0 or below yields a value error.
		int columnOffset = (int)ValueConverter3.ToDouble(columnIndex) - 1;
		if (columnOffset < 0)
		{
			return ErrorValue.Value;
		}
		bool approximate = true;
		if (node.Children.Count == 4)
		{
			object rangeLookup = evaluator.EvaluateOperand((RecordNode)node.Children[3], cell);
			// The argument evaluated to nothing, so the mode is read from the node's raw data
			// instead.
			if (rangeLookup == null)
			{
				RecordNode rangeLookupNode = (RecordNode)node.Children[3];
				approximate = rangeLookupNode.Data != null && rangeLookupNode.Data[0] == 22;
			}
			else
			{
				if (rangeLookup is ErrorValue)
				{
					return rangeLookup;
				}
				// A number switches to exact matching only when it is zero; dates are compared by
				// their converted serial value. Text gives a value error, and any other type keeps
				// the current mode.
				switch (Type.GetTypeCode(rangeLookup.GetType()))
				{
				case TypeCode.Boolean:
					approximate = (bool)rangeLookup;
					break;
				case TypeCode.Double:
					if ((double)rangeLookup == 0d)
					{
						approximate = false;
					}
					break;
				case TypeCode.DateTime:
					if (DateConverter.avgo((DateTime)rangeLookup, evaluator.aarm.afok().zqz()) == 0d)
					{
						approximate = false;
					}
					break;
				case TypeCode.String:
					return ErrorValue.Value;
				}
			}
		}
		object table = evaluator.EvaluateOperand((RecordNode)node.Children[1], cell);
		if (table is object[][])
		{
			object[][] rows = (object[][])table;
			object match = MatchValue(evaluator, lookupValue, rows, approximate);
			if (!(match is double))
			{
				return match;
			}
			// The match is a row index into the inline rows, and a column past the end of that row
			// gives a reference error.
			int rowIndex = (int)ValueConverter3.ToDouble(match);
			if (columnOffset < rows[rowIndex].Length)
			{
				return rows[rowIndex][columnOffset];
			}
			return ErrorValue.Reference;
		}
		if (!(table is RangeReference))
		{
			return ErrorValue.Reference;
		}
		RangeReference range = (RangeReference)table;
		Worksheet2 sheet = evaluator.aarm.afos().tdj(range.bbga);
		int firstRow = range.bbgc.aeeq;
		int column = range.bbgc.aees;
		int lastRow = range.bbgc.aeer;
		// When this limit is -1 the range collapses to its last row; otherwise a last row beyond
		// the limit is clipped to it.
		int maxRow = evaluator.GetColumnWidth(range.bbga);
		if (maxRow == -1)
		{
			firstRow = lastRow;
		}
		else if (lastRow > maxRow)
		{
			if (firstRow == 0 && lastRow == 65535 && approximate)
			{
				// The limit is rounded up to one less than a power of two, e.g. 100 gives
				// log2(101)≈6.66, ceiling 7, so 127.
				maxRow = (int)Math.Pow(2d, Math.Ceiling(Math.Log(maxRow + 1d, 2d))) - 1;
			}
			lastRow = maxRow;
			// Keeps at least one row when the clipped end falls before the start.
			if (firstRow > lastRow)
			{
				lastRow = firstRow;
			}
		}
		SheetState state = evaluator.BuildRangeMatch(sheet.lqs(), firstRow, column, lastRow, column, true, true);
		if (!(state.Tag is object[][]))
		{
			return ErrorValue.NotAvailable;
		}
		object found = MatchValue(evaluator, lookupValue, (object[][])state.Tag, approximate);
		if (!(found is double))
		{
			return found;
		}
		// The found index is relative to firstRow, so it is shifted back to a sheet row. An absent
		// cell yields null rather than an error.
		Cell4 resultCell = sheet.loi().agqt((int)ValueConverter3.ToDouble(found) + firstRow, column + columnOffset);
		if (resultCell != null)
		{
			return evaluator.ReadCell(resultCell);
		}
		return null;
	}

	private static object MatchValue(FormulaEvaluator3 evaluator, object value, object[][] rows, bool approximate)
	{
		if (value == null)
		{
			value = 0d;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		// Strings and any other non-numeric types are searched by their text.
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Double:
			return MatchNumber(evaluator, (double)value, rows, approximate);
		case TypeCode.DateTime:
			return MatchNumber(evaluator, DateConverter.avgo((DateTime)value, evaluator.aarm.afok().zqz()), rows, approximate);
		case TypeCode.String:
			if (!approximate)
			{
				return FindExactText(evaluator, (string)value, rows);
			}
			return FindApproximateText(evaluator, (string)value, 0, rows.Length - 1, rows);
		default:
			if (!approximate)
			{
				return FindExactText(evaluator, value.ToString(), rows);
			}
			return FindApproximateText(evaluator, value.ToString(), 0, rows.Length - 1, rows);
		}
	}

	/// <summary>
	/// Reads a row's first-column key and writes an evaluated cell value back into the array, so
	/// later probes of that row skip the cell read. A missing row or key gives null.
	/// </summary>
	private static object ReadKeyValue(FormulaEvaluator3 evaluator, object[][] rows, int row)
	{
		if (rows[row] == null || rows[row][0] == null)
		{
			return null;
		}
		object value = rows[row][0];
		if (value is Cell4)
		{
			value = evaluator.ReadCell((Cell4)value);
			rows[row][0] = value;
		}
		return value;
	}

	/// <summary>
	/// Linear, case-insensitive search that returns the first row whose key text equals the lookup
	/// text. Keys of any type are compared by their ToString form.
	/// </summary>
	private static object FindExactText(FormulaEvaluator3 evaluator, string text, object[][] rows)
	{
		for (int row = 0; row < rows.Length; row++)
		{
			object value = ReadKeyValue(evaluator, rows, row);
			if (value != null && string.Compare(text, value.ToString(), true) == 0)
			{
				return (double)row;
			}
		}
		return ErrorValue.NotAvailable;
	}

	/// <summary>
	/// Binary search for the last row whose key is not greater than the text. Numeric keys count as
	/// smaller than any text.
	/// </summary>
	private static object FindApproximateText(FormulaEvaluator3 evaluator, string text, int low, int high, object[][] rows)
	{
		int found = -1;
		string upperText = text.ToUpper();
		while (low <= high)
		{
			int middle = (low + high) / 2;
			object value = ReadKeyValue(evaluator, rows, middle);
			// An empty middle key gives no direction, so the upper half is searched first and then
			// the lower half.
			if (value == null)
			{
				object upper = FindApproximateText(evaluator, text, middle + 1, high, rows);
				if (!(upper is ErrorValue))
				{
					return upper;
				}
				object lower = FindApproximateText(evaluator, text, low, middle - 1, rows);
				if (!(lower is ErrorValue) || found == -1)
				{
					return lower;
				}
				return (double)found;
			}
			int comparison = (value is double) ? 1 : upperText.CompareTo(value.ToString().ToUpper());
			// On an equal key the scan moves forward past empty rows and returns the last equal
			// row. For keys A, B, B, C and the text B, it probes row 1, then row 2, and stops at
			// C, giving 2.
			if (comparison == 0)
			{
				found = middle;
				for (int next = middle + 1; next <= high; next++)
				{
					object nextValue = ReadKeyValue(evaluator, rows, next);
					if (nextValue == null)
					{
						continue;
					}
					if (nextValue.ToString().ToUpper() != upperText)
					{
						return (double)found;
					}
					found = next;
				}
				return (double)found;
			}
			if (comparison > 0)
			{
				found = middle;
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
			}
		}
		if (found == -1)
		{
			return ErrorValue.NotAvailable;
		}
		return (double)found;
	}

	/// <summary>
	/// Same strategy as the text search, but keys that are not numbers are treated like gaps and
	/// split the search.
	/// </summary>
	private static object FindApproximateNumber(FormulaEvaluator3 evaluator, double number, int low, int high, object[][] rows)
	{
		int found = -1;
		while (low <= high)
		{
			int middle = (low + high) / 2;
			object value = ReadKeyValue(evaluator, rows, middle);
			if (!(value is double))
			{
				int last = FindLastFilledRow(rows, middle + 1, high);
				if (last != -1)
				{
					object upper = FindApproximateNumber(evaluator, number, middle + 1, last, rows);
					if (!(upper is ErrorValue))
					{
						return upper;
					}
				}
				last = FindLastFilledRow(rows, low, middle - 1);
				if (last != -1)
				{
					object lower = FindApproximateNumber(evaluator, number, low, last, rows);
					if (!(lower is ErrorValue))
					{
						return lower;
					}
				}
				if (found == -1)
				{
					return ErrorValue.NotAvailable;
				}
				return (double)found;
			}
			double key = (double)value;
			// A difference below double.Epsilon only holds for a difference of zero, so this test
			// is exact equality.
			if (Math.Abs(number - key) < double.Epsilon)
			{
				found = middle;
				for (int next = middle + 1; next <= high; next++)
				{
					object nextValue = ReadKeyValue(evaluator, rows, next);
					if (!(nextValue is double))
					{
						continue;
					}
					if (!(Math.Abs(number - (double)nextValue) < double.Epsilon))
					{
						return (double)found;
					}
					found = next;
				}
				return (double)found;
			}
			if (number > key)
			{
				found = middle;
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
			}
		}
		if (found == -1)
		{
			return ErrorValue.NotAvailable;
		}
		return (double)found;
	}

	/// <summary>
	/// Exact mode scans linearly, skips keys that are not numbers and returns the first equal row.
	/// </summary>
	private static object MatchNumber(FormulaEvaluator3 evaluator, double number, object[][] rows, bool approximate)
	{
		if (approximate)
		{
			return FindApproximateNumber(evaluator, number, 0, rows.Length - 1, rows);
		}
		for (int row = 0; row < rows.Length; row++)
		{
			object value = ReadKeyValue(evaluator, rows, row);
			if (value is double && Math.Abs(number - (double)value) < double.Epsilon)
			{
				return (double)row;
			}
		}
		return ErrorValue.NotAvailable;
	}

	/// <summary>
	/// Returns -1 when no row in the range has a key. Otherwise it halves the upper bound until the
	/// midpoint falls at or before the last keyed row: with first 0, last 10 and a key at row 3,
	/// the midpoint 5 makes last 4, then midpoint 2 returns 4.
	/// </summary>
	internal static int FindLastFilledRow(object[][] rows, int first, int last)
	{
		int row = last;
		while (row >= first)
		{
			if (rows[row] != null && rows[row][0] != null)
			{
				while (first <= last)
				{
					int middle = (first + last) / 2;
					if (middle <= row)
					{
						return last;
					}
					last = middle - 1;
				}
			}
			row--;
		}
		return -1;
	}

	/// <summary>
	/// Returns the first row in the range whose key is present, or -1 when every key is missing.
	/// </summary>
	internal static int FindFirstEmptyRow(object[][] rows, int first, int last)
	{
		for (int row = first; row <= last; row++)
		{
			if (rows[row] != null && rows[row][0] != null)
			{
				return row;
			}
		}
		return -1;
	}
}
