/*
 * Evaluates a four-part lookup formula: check the lookup value in the first column of a table and
 * return the cell in the same row at a chosen 1-based column offset. EvaluateFunctionArguments
 * evaluates the arguments, then hands the table's first column to Lookup, which picks an exact
 * scan or a binary search by value type and mode. Every search returns either a row index boxed as
 * a double or an ErrorValue, and callers test for double to tell them apart. GetFirstValue
 * resolves cell objects lazily and writes the result back into the rows array.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class ArgumentEvaluator
{
	internal static object EvaluateFunctionArguments(FormulaEvaluator2 evaluator, FormulaNode node, CellValue8 cell)
	{
		// A null argument list or any count other than three or four throws instead of returning
		// an error value.
		if (node.GetArguments() == null || (node.GetArguments().Count != 4 && node.GetArguments().Count != 3))
			throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 8) + cell.Sheet().GetWorksheet().GetName() + RecordTableEnumerator.b("", 8) + cell.ToAddress());

		object lookupValue = evaluator.Evaluate((FormulaNode)node.GetArguments()[0], cell);
		if (lookupValue == null)
			lookupValue = 0d;
		else if (lookupValue is ErrorValue)
			return lookupValue;

		// Arguments are evaluated in the order 0, 2, 3, 1, so a bad column or mode argument
		// returns before the table is evaluated.
		object columnValue = ValueConverter.ToNumber(evaluator.Evaluate((FormulaNode)node.GetArguments()[2], cell), evaluator.Context.GetWorkbook().IsDate1904());
		if (columnValue is ErrorValue)
			return columnValue;
		if (!(columnValue is double))
			return ErrorValue.Value;

		// Turns the 1-based column into a 0-based offset, truncating toward zero: 2.9 becomes 1,
		// and 0 becomes -1, which gives a value error.
		int columnIndex = (int)ValueConverter4.ToDouble(columnValue) - 1;
		if (columnIndex < 0)
			return ErrorValue.Value;

		bool approximate = true;
		if (node.GetArguments().Count == 4)
		{
			object rangeLookup = evaluator.Evaluate((FormulaNode)node.GetArguments()[3], cell);
			if (rangeLookup == null)
			{
				FormulaNode argument = (FormulaNode)node.GetArguments()[3];
				// An argument that evaluates to null sets the mode from its first token alone, and
				// with no tokens the lookup is exact.
				approximate = argument.GetTokens() != null && argument.GetTokens()[0] == 22;
			}
			else
			{
				if (rangeLookup is ErrorValue)
					return rangeLookup;

				// Only false, zero or a date whose serial number is zero switch to an exact match.
				// A string is a value error, and any other type keeps approximate mode.
				switch (Type.GetTypeCode(rangeLookup.GetType()))
				{
					case TypeCode.Boolean:
						approximate = (bool)rangeLookup;
						break;
					case TypeCode.Double:
						if ((double)rangeLookup == 0d)
							approximate = false;
						break;
					case TypeCode.DateTime:
						if (DateConverter.ToSerialNumber((DateTime)rangeLookup, evaluator.Context.GetWorkbook().IsDate1904()) == 0d)
							approximate = false;
						break;
					case TypeCode.String:
						return ErrorValue.Value;
				}
			}
		}

		object table = evaluator.Evaluate((FormulaNode)node.GetArguments()[1], cell);
		if (table is object[][])
		{
			object[][] rows = (object[][])table;
			object match = Lookup(evaluator, lookupValue, rows, approximate);
			// An ErrorValue from the search is passed back unchanged.
			if (!(match is double))
				return match;

			int rowIndex = (int)ValueConverter4.ToDouble(match);
			if (columnIndex < rows[rowIndex].Length)
				return rows[rowIndex][columnIndex];
			return ErrorValue.Reference;
		}

		if (!(table is RangeReference))
			return ErrorValue.Reference;

		RangeReference reference = (RangeReference)table;
		WorkbookContext context = evaluator.Context.GetContexts().GetContext(reference.SheetReference);
		int firstRow = reference.Area.FirstRow;
		int column = reference.Area.FirstColumn;
		int lastRow = reference.Area.LastRow;
		// An open-ended range is clipped to the sheet's last data row. A return of -1 from
		// GetLastRow collapses the range to its last row only.
		int lastDataRow = evaluator.GetLastRow(reference.SheetReference);

		if (lastDataRow == -1)
		{
			firstRow = lastRow;
		}
		else if (lastRow > lastDataRow)
		{
			if (firstRow == 0 && lastRow == 65535 && approximate)
				lastDataRow = (int)Math.Pow(2d, Math.Ceiling(Math.Log(lastDataRow + 1d, 2d))) - 1;
			lastRow = lastDataRow;
			// Keeps the range at least one row long when the data ends above the range start.
			if (firstRow > lastRow)
				lastRow = firstRow;
		}

		// Only the range's first column is fetched and searched, and the result cell is read from
		// the sheet afterward.
		CellRange11 range = evaluator.GetRange(context.GetSheet(), firstRow, column, lastRow, column, true, true);
		if (!(range.Values is object[][]))
			return ErrorValue.NotAvailable;

		object found = Lookup(evaluator, lookupValue, (object[][])range.Values, approximate);
		if (!(found is double))
			return found;

		// The match index is relative to firstRow, so adding firstRow gives the absolute sheet
		// row. A missing cell gives null, not an error.
		CellValue8 result = context.GetCells().GetCell((int)ValueConverter4.ToDouble(found) + firstRow, column + columnIndex);
		if (result != null)
			return evaluator.ResolveValue(result);
		return null;
	}

	private static object Lookup(FormulaEvaluator2 evaluator, object value, object[][] rows, bool approximate)
	{
		if (value == null)
			value = 0d;
		if (value is ErrorValue)
			return value;

		// Dates are searched by serial number. Values that are neither numbers nor strings, such
		// as booleans, are searched by their ToString text.
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Double:
				return LookupNumber(evaluator, (double)value, rows, approximate);
			case TypeCode.DateTime:
				return LookupNumber(evaluator, DateConverter.ToSerialNumber((DateTime)value, evaluator.Context.GetWorkbook().IsDate1904()), rows, approximate);
			case TypeCode.String:
				if (approximate)
					return SearchSortedText(evaluator, (string)value, 0, rows.Length - 1, rows);
				return FindText(evaluator, (string)value, rows);
			default:
				if (approximate)
					return SearchSortedText(evaluator, value.ToString(), 0, rows.Length - 1, rows);
				return FindText(evaluator, value.ToString(), rows);
		}
	}

	private static object GetFirstValue(FormulaEvaluator2 evaluator, object[][] rows, int index)
	{
		if (rows[index] == null)
			return null;

		object value = rows[index][0];
		if (value is CellValue8)
		{
			value = evaluator.ResolveValue((CellValue8)value);
			// Stores the resolved value back in the array, so later probes of the same row skip
			// resolving it again.
			rows[index][0] = value;
		}
		return value;
	}

	private static object FindText(FormulaEvaluator2 evaluator, string text, object[][] rows)
	{
		for (int index = 0; index < rows.Length; index++)
		{
			object value = GetFirstValue(evaluator, rows, index);
			// Matching ignores case, and the first matching row wins. Numbers in the column are
			// compared by their string form.
			if (value != null && string.Compare(text, value.ToString(), true) == 0)
				return (double)index;
		}
		return ErrorValue.NotAvailable;
	}

	private static object SearchSortedText(FormulaEvaluator2 evaluator, string text, int low, int high, object[][] rows)
	{
		int found = -1;
		string key = text.ToUpper();

		while (low <= high)
		{
			int middle = (low + high) / 2;
			object value = GetFirstValue(evaluator, rows, middle);

			// A blank midpoint gives no ordering information, so the upper half is searched first
			// and then the lower half.
			if (value == null)
			{
				object upper = SearchSortedText(evaluator, text, middle + 1, high, rows);
				if (!(upper is ErrorValue))
					return upper;
				object lower = SearchSortedText(evaluator, text, low, middle - 1, rows);
				if (!(lower is ErrorValue) || found == -1)
					return lower;
				return (double)found;
			}

			// Any number counts as smaller than any text, so a numeric midpoint always moves the
			// search to the right.
			int comparison = value is double ? 1 : key.CompareTo(value.ToString().ToUpper());
			if (comparison == 0)
			{
				found = middle;
				// On a hit, scans forward past blank rows to the last consecutive equal entry, so
				// duplicates resolve to the final one.
				for (int index = middle + 1; index <= high; index++)
				{
					object next = GetFirstValue(evaluator, rows, index);
					if (next == null)
						continue;
					if (next.ToString().ToUpper() != key)
						return (double)found;
					found = index;
				}
				return (double)found;
			}

			if (comparison > 0)
			{
				// Remembers the largest entry below the key, which is the approximate match if no
				// exact one turns up.
				found = middle;
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
			}
		}

		if (found == -1)
			return ErrorValue.NotAvailable;
		return (double)found;
	}

	private static object SearchSortedNumber(FormulaEvaluator2 evaluator, double number, int low, int high, object[][] rows)
	{
		int found = -1;

		while (low <= high)
		{
			int middle = (low + high) / 2;
			object value = GetFirstValue(evaluator, rows, middle);

			if (!(value is double))
			{
				// A non-numeric midpoint splits the search: first the upper part up to
				// FindLastPopulatedRow's bound, then the lower part.
				int last = FindLastPopulatedRow(rows, middle + 1, high);
				if (last != -1)
				{
					object upper = SearchSortedNumber(evaluator, number, middle + 1, last, rows);
					if (!(upper is ErrorValue))
						return upper;
				}

				last = FindLastPopulatedRow(rows, low, middle - 1);
				if (last != -1)
				{
					object lower = SearchSortedNumber(evaluator, number, low, last, rows);
					if (!(lower is ErrorValue))
						return lower;
				}

				if (found == -1)
					return ErrorValue.NotAvailable;
				return (double)found;
			}

			double current = (double)value;
			int comparison;
			// A difference below double.Epsilon can only be zero, so this tests exact equality.
			if (Math.Abs(number - current) < double.Epsilon)
				comparison = 0;
			else if (number > current)
				comparison = 1;
			else
				comparison = -1;

			if (comparison == 0)
			{
				found = middle;
				for (int index = middle + 1; index <= high; index++)
				{
					object next = GetFirstValue(evaluator, rows, index);
					if (!(next is double))
						continue;
					if (!(Math.Abs(number - (double)next) < double.Epsilon))
						return (double)found;
					found = index;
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
			return ErrorValue.NotAvailable;
		return (double)found;
	}

	private static object LookupNumber(FormulaEvaluator2 evaluator, double number, object[][] rows, bool approximate)
	{
		if (approximate)
			return SearchSortedNumber(evaluator, number, 0, rows.Length - 1, rows);

		for (int index = 0; index < rows.Length; index++)
		{
			object value = GetFirstValue(evaluator, rows, index);
			if (value is double && Math.Abs(number - (double)value) < double.Epsilon)
				return (double)index;
		}
		return ErrorValue.NotAvailable;
	}

	internal static int FindLastPopulatedRow(object[][] rows, int low, int high)
	{
		// Walks down from high to the first row with a non-null first cell. Returns -1 if no such
		// row exists. Otherwise it keeps halving high until the midpoint of low and high is at or
		// below that row, then returns high, which is never below it. For example, low 0, high 9
		// with row 2 populated gives midpoint 4, so high becomes 3, then midpoint 1, so it returns
		// 3.
		int last = high;
		while (last >= low)
		{
			if (rows[last] != null && rows[last][0] != null)
			{
				while (low <= high)
				{
					int middle = (low + high) / 2;
					if (middle > last)
						high = middle - 1;
					else
						return high;
				}
			}
			last--;
		}
		return -1;
	}

	internal static int FindFirstPopulatedRow(object[][] rows, int first, int last)
	{
		// Returns the first index in the inclusive range whose first cell is non-null, or -1 if
		// there is none.
		for (int index = first; index <= last; index++)
		{
			if (rows[index] != null && rows[index][0] != null)
				return index;
		}
		return -1;
	}
}
