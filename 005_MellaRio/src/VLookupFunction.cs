/*
 * Evaluates a VLOOKUP-style formula. It evaluates the lookup value, the 1-based column index and
 * the optional match-mode argument, searches the first column of the table operand for a row, and
 * returns the value in the requested column of that row. A table that comes as a jagged array is
 * searched directly. A sheet area is first trimmed to the sheet's used length and read as a
 * one-column array, then the answer cell is fetched by row offset. FindRow picks a search by value
 * type, and each search replaces evaluation-context cells in the first column with their evaluated
 * entries in place.
 */
using System;

internal class VLookupFunction
{
	internal static object EvaluateToken(FormulaEvaluator evaluator, FormulaNode node, EvaluationContext context)
	{
		// Accepts three or four arguments; no argument list or any other count raises a formula
		// exception.
		if (node.ᜃ() == null || (node.ᜃ().Count != 4 && node.ᜃ().Count != 3))
		{
			throw new FormulaException(ErrorCode2.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + context.ᝀ());
		}
		object lookupValue = evaluator.EvaluateOperand2((FormulaNode)node.ᜃ()[0], context);
		// An empty lookup value is searched as the number 0.
		if (lookupValue == null)
		{
			lookupValue = 0.0;
		}
		else if (lookupValue is ErrorValue)
		{
			return lookupValue;
		}
		object indexValue = ValueConverter.ᜁ(evaluator.EvaluateOperand2((FormulaNode)node.ᜃ()[2], context), evaluator.Engine.ᜧ().mdd());
		if (indexValue is ErrorValue)
		{
			return indexValue;
		}
		if (!(indexValue is double))
		{
			return ErrorValue.ᜈ;
		}
		// The argument is 1-based, so 2 gives columnIndex 1, and anything that drops below 0 here
		// returns an error.
		int columnIndex = (int)NumberConverter2.ᜃ(indexValue) - 1;
		if (columnIndex < 0)
		{
			return ErrorValue.ᜈ;
		}
		// Approximate matching is the default when the fourth argument is absent.
		bool approximate = true;
		if (node.ᜃ().Count == 4)
		{
			object rangeLookup = evaluator.EvaluateOperand2((FormulaNode)node.ᜃ()[3], context);
			if (rangeLookup == null)
			{
				FormulaNode rangeNode = (FormulaNode)node.ᜃ()[3];
				// With a null result, the node's own token decides: approximate stays on only when
				// its first element is 22.
				approximate = rangeNode.ᜁ() != null && rangeNode.ᜁ()[0] == 22;
			}
			else
			{
				if (rangeLookup is ErrorValue)
				{
					return rangeLookup;
				}
				// A boolean sets the mode directly, a number or date turns approximate off only
				// when it is zero, text returns an error, and other types keep the default.
				switch (Type.GetTypeCode(rangeLookup.GetType()))
				{
				case TypeCode.Boolean:
					approximate = (bool)rangeLookup;
					break;
				case TypeCode.Double:
					if ((double)rangeLookup == 0.0)
					{
						approximate = false;
					}
					break;
				case TypeCode.DateTime:
					if (DateConverter.ᜀ((DateTime)rangeLookup, evaluator.Engine.ᜧ().mdd()) == 0.0)
					{
						approximate = false;
					}
					break;
				case TypeCode.String:
					return ErrorValue.ᜈ;
				}
			}
		}
		// The table is evaluated only after every scalar argument has been checked, so their
		// errors return first.
		object table = evaluator.EvaluateOperand2((FormulaNode)node.ᜃ()[1], context);
		if (table is ErrorValue)
		{
			return table;
		}
		if (table is object[][])
		{
			object[][] data = (object[][])table;
			object rowResult = FindRow(evaluator, lookupValue, data, approximate);
			if (!(rowResult is double))
			{
				return rowResult;
			}
			// FindRow yields a double row index on success; anything else is an error that is
			// passed through.
			int rowIndex = (int)NumberConverter2.ᜃ(rowResult);
			// Rows may differ in length, so a column past this row's end gives an error.
			if (columnIndex < data[rowIndex].Length)
			{
				return data[rowIndex][columnIndex];
			}
			return ErrorValue.ᜆ;
		}
		if (!(table is LayoutEntry))
		{
			return ErrorValue.ᜆ;
		}
		LayoutEntry area = (LayoutEntry)table;
		SheetContext3 sheet = evaluator.Engine.ola().ᜊ(area.ᜁ);
		int firstRow = area.ᜃ.nwh;
		int column = area.ᜃ.ᜂ;
		int lastRow = area.ᜃ.ᜁ;
		int usedLength = evaluator.GetSegmentLength(area.ᜁ);
		// A used length of -1 collapses the range to its last row.
		if (usedLength == -1)
		{
			firstRow = lastRow;
		}
		else if (lastRow > usedLength)
		{
			// For a whole-column reference in approximate mode, the bound becomes one less than a
			// power of two: usedLength 100 gives log2 about 6.64, ceiling 7, then 128, so lastRow
			// is 127.
			if (firstRow == 0 && lastRow == 1048575 && approximate)
			{
				double rounded = Math.Pow(2.0, Math.Ceiling(Math.Log((double)usedLength, 2.0)));
				usedLength = (int)rounded - 1;
			}
			lastRow = usedLength;
			// Keeps at least one row when firstRow lies past the used length.
			if (firstRow > lastRow)
			{
				lastRow = firstRow;
			}
		}
		// Start and end column are equal, so only the lookup column is read.
		ArrayRange range = evaluator.BuildArrayRange(sheet.gwu(), firstRow, column, lastRow, column, true, true, false);
		if (range.ᜅ == null || !(range.ᜅ is object[][]))
		{
			return ErrorValue.ᜂ;
		}
		object found = FindRow(evaluator, lookupValue, (object[][])range.ᜅ, approximate);
		if (!(found is double))
		{
			return found;
		}
		// The found index is relative to the read range, so firstRow is added back; a missing cell
		// yields null.
		EvaluationContext cell = sheet.gvx().ᜄ((int)NumberConverter2.ᜃ(found) + firstRow, column + columnIndex);
		if (cell != null)
		{
			return evaluator.GetOrCreateEntry(cell);
		}
		return null;
	}

	private static object FindRow(FormulaEvaluator evaluator, object value, object[][] data, bool approximate)
	{
		if (value == null)
		{
			value = 0.0;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		// Dates become numbers so they match numeric cells; booleans and other types are searched
		// by their ToString text.
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Double:
			return FindNumber(evaluator, (double)value, data, approximate);
		case TypeCode.DateTime:
			return FindNumber(evaluator, DateConverter.ᜀ((DateTime)value, evaluator.Engine.ᜧ().mdd()), data, approximate);
		case TypeCode.String:
			if (approximate)
			{
				return FindTextSorted(evaluator, (string)value, 0, data.Length - 1, data);
			}
			return FindText(evaluator, (string)value, data);
		default:
			if (approximate)
			{
				return FindTextSorted(evaluator, value.ToString(), 0, data.Length - 1, data);
			}
			return FindText(evaluator, value.ToString(), data);
		}
	}

	private static object FindText(FormulaEvaluator evaluator, string text, object[][] data)
	{
		// Only text containing ? or * uses the wildcard comparer; otherwise a case-insensitive
		// string.Compare decides. The first matching row wins, and numeric cells are compared by
		// their text.
		bool hasWildcards = text.IndexOfAny(new char[] { '?', '*' }) != -1;
		for (int i = 0; i < data.Length; i++)
		{
			if (data[i] == null)
			{
				continue;
			}
			object cell = data[i][0];
			if (cell is EvaluationContext)
			{
				cell = evaluator.GetOrCreateEntry((EvaluationContext)cell);
				data[i][0] = cell;
			}
			if (cell == null)
			{
				continue;
			}
			string cellText = cell.ToString();
			int comparison = hasWildcards ? TextComparer.ᜁ(text, cellText, true) : string.Compare(text, cellText, true);
			if (comparison == 0)
			{
				return (double)i;
			}
		}
		return ErrorValue.ᜂ;
	}

	/// <summary>
	/// Binary search that assumes the column is sorted by upper-cased text. It returns the last row
	/// equal to the value, or else the last probed row below it.
	/// </summary>
	private static object FindTextSorted(FormulaEvaluator evaluator, string text, int low, int high, object[][] data)
	{
		int found = -1;
		string upperText = text.ToUpper();
		while (low <= high)
		{
			int middle = (low + high) / 2;
			object cell = null;
			if (data[middle] != null && data[middle][0] != null)
			{
				cell = data[middle][0];
				if (cell is EvaluationContext)
				{
					cell = evaluator.GetOrCreateEntry((EvaluationContext)cell);
					data[middle][0] = cell;
				}
			}
			if (cell == null)
			{
				// An empty middle cell gives no direction, so the upper half is searched first and
				// the lower half only if that fails.
				object upperResult = FindTextSorted(evaluator, text, middle + 1, high, data);
				if (!(upperResult is ErrorValue))
				{
					return upperResult;
				}
				object lowerResult = FindTextSorted(evaluator, text, low, middle - 1, data);
				if (!(lowerResult is ErrorValue) || found == -1)
				{
					return lowerResult;
				}
				return (double)found;
			}
			// A numeric cell counts as below any text, so the search moves right past it.
			int comparison = (cell is double) ? 1 : upperText.CompareTo(cell.ToString().ToUpper());
			if (comparison == 0)
			{
				found = middle;
				// Scans forward over duplicates, skipping empty cells, and stops at the first
				// differing text.
				for (int i = middle + 1; i <= high; i++)
				{
					object next = null;
					if (data[i] != null && data[i][0] != null)
					{
						next = data[i][0];
						if (next is EvaluationContext)
						{
							next = evaluator.GetOrCreateEntry((EvaluationContext)next);
							data[i][0] = next;
						}
					}
					if (next == null)
					{
						continue;
					}
					if (next.ToString().ToUpper() != upperText)
					{
						return (double)found;
					}
					found = i;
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
			return ErrorValue.ᜂ;
		}
		return (double)found;
	}

	private static object FindNumber(FormulaEvaluator evaluator, double value, object[][] data, bool approximate)
	{
		int found = -1;
		// Linear scan that ignores non-numeric cells; the double.Epsilon test amounts to exact
		// equality. Exact mode returns the first equal row, and approximate mode returns the last
		// row of an equal run.
		for (int i = 0; i < data.Length; i++)
		{
			if (data[i] == null)
			{
				continue;
			}
			object cell = data[i][0];
			if (cell is EvaluationContext)
			{
				cell = evaluator.GetOrCreateEntry((EvaluationContext)cell);
				data[i][0] = cell;
			}
			if (!(cell is double))
			{
				continue;
			}
			double number = (double)cell;
			if (Math.Abs(value - number) < double.Epsilon)
			{
				if (!approximate)
				{
					return (double)i;
				}
				found = i;
				for (int j = i + 1; j < data.Length; j++)
				{
					if (data[j] == null)
					{
						continue;
					}
					object next = data[j][0];
					if (next is EvaluationContext)
					{
						next = evaluator.GetOrCreateEntry((EvaluationContext)next);
						data[j][0] = next;
					}
					if (!(next is double))
					{
						continue;
					}
					if (!(Math.Abs(value - (double)next) < double.Epsilon))
					{
						return (double)found;
					}
					found = j;
				}
				return (double)found;
			}
			// Order is not assumed: for values 1, 5, 3 and lookup 4, rows 0 and then 2 are kept,
			// so row 2 is returned.
			if (approximate && value > number)
			{
				found = i;
			}
		}
		if (!approximate || found == -1)
		{
			return ErrorValue.ᜂ;
		}
		return (double)found;
	}

	internal static int FindLastNonNullIndex(object[][] data, int start, int end)
	{
		// Walks back from end to the last row with a filled first cell, then halves end until the
		// midpoint falls at or before it. With start 0 and end 9, a last filled row at 3 returns
		// 3, and one at 6 returns 9.
		int index = end;
		while (index >= start)
		{
			if (data[index] != null && data[index][0] != null)
			{
				while (start <= end)
				{
					int middle = (start + end) / 2;
					if (middle <= index)
					{
						return end;
					}
					end = middle - 1;
				}
			}
			index--;
		}
		return -1;
	}

	internal static int FindFirstNonNullIndex(object[][] data, int start, int end)
	{
		// Returns the first row whose first cell is filled, or -1 if there is none.
		for (int i = start; i <= end; i++)
		{
			if (data[i] != null && data[i][0] != null)
			{
				return i;
			}
		}
		return -1;
	}

	public VLookupFunction()
	{
	}
}
