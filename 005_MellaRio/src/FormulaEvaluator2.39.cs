/*
 * Evaluates a vertical table lookup: the lookup value is searched for in the first column of a
 * table, given either as an inline array of rows or as a sheet area, and the value in the
 * requested column of the matching row is returned. EvaluateConditional checks the three or four
 * arguments and works out the column number and the approximate-match flag. It then hands the
 * first column to LookupValue, which picks an exact linear scan or a binary search by the value's
 * type. The searches return a zero-based row index as a double, or an ErrorCode that is passed
 * straight back, and GetEntry writes evaluated cell values back into the row arrays it reads.
 */
using System;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents the functionality of VLOOKUP worksheet function.
/// </summary>
internal partial class FormulaEvaluator2
{
	internal static object EvaluateConditional(EvaluationContext context, BiffRecord2 record, Cell2 cell)
	{
		// Only three or four arguments are accepted; the fourth, when present, decides between
		// approximate and exact matching.
		if ((record.qfd() == null) || ((record.qfd().Count != 4) && (record.qfd().Count != 3)))
		{
			throw new FormulaException(ErrorCode2.WrongArgumentCount,
				RecordTableEnumerator.b("", 1) + cell.tdb().afaz().kuo() + RecordTableEnumerator.b("", 1) + cell.tdq());
		}

		object lookupValue = context.zia((BiffRecord2)record.qfd()[0], cell);
		// A blank lookup value is searched for as the number 0.
		if (lookupValue == null)
		{
			lookupValue = 0d;
		}
		else if (lookupValue is ErrorCode)
		{
			return lookupValue;
		}

		object number = SpreadsheetFormulaHelpers.ParseFormattedValue(
			context.zia((BiffRecord2)record.qfd()[2], cell), context.zht.adyz().yhg());
		if (number is ErrorCode)
		{
			return number;
		}
		if (!(number is double))
		{
			return ErrorCode.Value;
		}

		// The column number is truncated and made zero-based, so 2.7 gives index 1, while 0.5
		// gives -1 and is rejected below.
		int columnIndex = (int)ValueConverter2.ToDouble(number) - 1;
		if (columnIndex < 0)
		{
			return ErrorCode.Value;
		}

		// Approximate matching is the default when the fourth argument is left out.
		bool approximate = true;
		if (record.qfd().Count == 4)
		{
			object logical = context.zia((BiffRecord2)record.qfd()[3], cell);
			// When the fourth argument evaluates to null, the flag is taken from the first element
			// of that argument's qff() list instead.
			if (logical == null)
			{
				BiffRecord2 argument = (BiffRecord2)record.qfd()[3];
				approximate = (argument.qff() != null) && (argument.qff()[0] == 22);
			}
			else
			{
				if (logical is ErrorCode)
				{
					return logical;
				}
				// Only a Boolean, a zero number or a date that converts to zero can switch off
				// approximate matching; other numbers keep it on, and text is a #VALUE! error.
				switch (Type.GetTypeCode(logical.GetType()))
				{
					case TypeCode.Boolean:
						approximate = (bool)logical;
						break;
					case TypeCode.Double:
						if (((double)logical) == 0d)
						{
							approximate = false;
						}
						break;
					case TypeCode.DateTime:
						if (CellReferenceParser2.atin((DateTime)logical, context.zht.adyz().yhg()) == 0d)
						{
							approximate = false;
						}
						break;
					case TypeCode.String:
						return ErrorCode.Value;
				}
			}
		}

		object table = context.zia((BiffRecord2)record.qfd()[1], cell);
		if (table is object[][])
		{
			object[][] values = (object[][])table;
			object position = LookupValue(context, lookupValue, values, approximate);
			if (!(position is double))
			{
				return position;
			}
			int row = (int)ValueConverter2.ToDouble(position);
			// A column index beyond the matched row's length is a reference error, not a blank.
			if (columnIndex < values[row].Length)
			{
				return values[row][columnIndex];
			}
			return ErrorCode.Reference;
		}

		if (!(table is AreaReference))
		{
			return ErrorCode.Reference;
		}

		AreaReference area = (AreaReference)table;
		// For a sheet area, only the first column is read, over a row range that is cut down to
		// the sheet's used rows first.
		RecordContext sheet = context.zht.adzh().sfk(area.azfr);
		int firstRow = area.azft.acpk;
		int firstColumn = area.azft.acpm;
		int lastRow = area.azft.acpl;
		int lastUsedRow = context.zhy(area.azfr);
		// A value of -1 means the sheet has no used rows, so the range shrinks to its last row
		// alone.
		if (lastUsedRow == -1)
		{
			firstRow = lastRow;
		}
		else if (lastRow > lastUsedRow)
		{
			// For an approximate search over rows 0 to 65535, the last used row is rounded up to a
			// power of two minus one: 99 gives log2(100) = 6.64, ceiling 7, size 128, so the range
			// ends at row 127.
			if ((firstRow == 0) && (lastRow == 65535) && approximate)
			{
				double size = Math.Pow(2d, Math.Ceiling(Math.Log((double)lastUsedRow + 1d, 2d)));
				lastUsedRow = (int)size - 1;
			}
			lastRow = lastUsedRow;
			// This keeps at least one row when the area starts below the last used row.
			if (firstRow > lastRow)
			{
				lastRow = firstRow;
			}
		}

		CalcResult result = context.zhy(sheet.kws(), firstRow, firstColumn, lastRow, firstColumn, true, true);
		if (!(result.zpd is object[][]))
		{
			return ErrorCode.NotAvailable;
		}

		object index = LookupValue(context, lookupValue, (object[][])result.zpd, approximate);
		if (!(index is double))
		{
			return index;
		}

		// The search index counts from the top of the range, so firstRow is added back to address
		// the sheet cell.
		Cell2 target = sheet.kui().afbi((int)ValueConverter2.ToDouble(index) + firstRow, firstColumn + columnIndex);
		if (target != null)
		{
			return context.zhy(target);
		}
		// A cell that does not exist yields null rather than an error.
		return null;
	}

	private static object LookupValue(EvaluationContext context, object lookupValue, object[][] table, bool approximate)
	{
		if (lookupValue == null)
		{
			lookupValue = 0d;
		}
		if (lookupValue is ErrorCode)
		{
			return lookupValue;
		}

		switch (Type.GetTypeCode(lookupValue.GetType()))
		{
			case TypeCode.Double:
				return MatchNumber(context, (double)lookupValue, table, approximate);
			case TypeCode.DateTime:
				return MatchNumber(context,
					CellReferenceParser2.atin((DateTime)lookupValue, context.zht.adyz().yhg()), table, approximate);
			case TypeCode.String:
				if (approximate)
				{
					return MatchTextApproximate(context, (string)lookupValue, 0, table.Length - 1, table);
				}
				return MatchTextExact(context, (string)lookupValue, table);
			default:
				if (approximate)
				{
					return MatchTextApproximate(context, lookupValue.ToString(), 0, table.Length - 1, table);
				}
				return MatchTextExact(context, lookupValue.ToString(), table);
		}
	}

	/// <summary>
	/// A missing row or a missing first cell counts as blank; a Cell2 entry is evaluated once and
	/// its result stored in the table, so later reads get the value.
	/// </summary>
	private static object GetEntry(EvaluationContext context, object[][] table, int row)
	{
		if ((table[row] == null) || (table[row][0] == null))
		{
			return null;
		}
		object value = table[row][0];
		if (value is Cell2)
		{
			value = context.zhy((Cell2)value);
			table[row][0] = value;
		}
		return value;
	}

	private static object MatchTextExact(EvaluationContext context, string text, object[][] table)
	{
		for (int row = 0; row < table.Length; row++)
		{
			object value = GetEntry(context, table, row);
			if (value == null)
			{
				continue;
			}
			// The comparison ignores case, numbers are compared by their text, and the first
			// matching row wins.
			if (string.Compare(text, value.ToString(), true) == 0)
			{
				return (double)row;
			}
		}
		return ErrorCode.NotAvailable;
	}

	private static object MatchTextApproximate(EvaluationContext context, string text, int low, int high, object[][] table)
	{
		// found holds the last row known to sort below the text, which is the result if no equal
		// entry turns up.
		int found = -1;
		string upperText = text.ToUpper();
		while (low <= high)
		{
			int middle = (low + high) / 2;
			object value = GetEntry(context, table, middle);
			// A blank midpoint gives no ordering, so the upper half is searched first, then the
			// lower half, falling back to any candidate already found.
			if (value == null)
			{
				object result = MatchTextApproximate(context, text, middle + 1, high, table);
				if (!(result is ErrorCode))
				{
					return result;
				}
				result = MatchTextApproximate(context, text, low, middle - 1, table);
				if (!(result is ErrorCode) || found == -1)
				{
					return result;
				}
				return (double)found;
			}

			// A numeric entry is treated as sorting below any text, so the search moves right and
			// that row becomes the candidate.
			int comparison = (value is double) ? 1 : upperText.CompareTo(value.ToString().ToUpper());
			if (comparison == 0)
			{
				found = middle;
				// On a match, the scan moves forward past blanks to the last of the equal entries:
				// for A, B, B, C searching B, it returns row 2.
				for (middle++; middle <= high; middle++)
				{
					object next = GetEntry(context, table, middle);
					if (next == null)
					{
						continue;
					}
					if (next.ToString().ToUpper() != upperText)
					{
						return (double)found;
					}
					found = middle;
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
			return ErrorCode.NotAvailable;
		}
		return (double)found;
	}

	private static object MatchNumberApproximate(EvaluationContext context, double number, int low, int high, object[][] table)
	{
		int found = -1;
		while (low <= high)
		{
			int middle = (low + high) / 2;
			object value = GetEntry(context, table, middle);
			// A blank or non-numeric midpoint is handled by searching the upper part first, then
			// the lower part, each trimmed by FindLastNonBlankRow.
			if (!(value is double))
			{
				int last = FindLastNonBlankRow(table, middle + 1, high);
				if (last != -1)
				{
					object result = MatchNumberApproximate(context, number, middle + 1, last, table);
					if (!(result is ErrorCode))
					{
						return result;
					}
				}
				last = FindLastNonBlankRow(table, low, middle - 1);
				if (last != -1)
				{
					object result = MatchNumberApproximate(context, number, low, last, table);
					if (!(result is ErrorCode))
					{
						return result;
					}
				}
				if (found == -1)
				{
					return ErrorCode.NotAvailable;
				}
				return (double)found;
			}

			double current = (double)value;
			int comparison;
			// Values count as equal only when they differ by less than double.Epsilon, which in
			// effect means exactly equal.
			if (Math.Abs(number - current) < double.Epsilon)
			{
				comparison = 0;
			}
			else if (number > current)
			{
				comparison = 1;
			}
			else
			{
				comparison = -1;
			}

			if (comparison == 0)
			{
				found = middle;
				for (middle++; middle <= high; middle++)
				{
					object next = GetEntry(context, table, middle);
					if (!(next is double))
					{
						continue;
					}
					if (!(Math.Abs(number - (double)next) < double.Epsilon))
					{
						return (double)found;
					}
					found = middle;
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
			return ErrorCode.NotAvailable;
		}
		return (double)found;
	}

	private static object MatchNumber(EvaluationContext context, double number, object[][] table, bool approximate)
	{
		if (approximate)
		{
			return MatchNumberApproximate(context, number, 0, table.Length - 1, table);
		}

		// The exact numeric path scans rows in order and returns the first equal number, ignoring
		// non-numeric entries.
		for (int row = 0; row < table.Length; row++)
		{
			if (table[row] == null)
			{
				continue;
			}
			object value = table[row][0];
			if (value is Cell2)
			{
				value = context.zhy((Cell2)value);
				table[row][0] = value;
			}
			if ((value is double) && (Math.Abs(number - (double)value) < double.Epsilon))
			{
				return (double)row;
			}
		}
		return ErrorCode.NotAvailable;
	}

	/// <summary>
	/// Returns -1 when every row from low to high has a blank first cell. Otherwise it halves high
	/// until the midpoint is no longer above the last non-blank row, so the result is never below
	/// that row: for low 0, high 9 and row 3 it returns 3, but for row 7 it returns 9.
	/// </summary>
	internal static int FindLastNonBlankRow(object[][] table, int low, int high)
	{
		int row = high;
		while (row >= low)
		{
			if ((table[row] != null) && (table[row][0] != null))
			{
				while (low <= high)
				{
					int middle = (low + high) / 2;
					if (middle > row)
					{
						high = middle - 1;
					}
					else
					{
						return high;
					}
				}
			}
			row--;
		}
		return -1;
	}

	/// <summary>
	/// Returns the first row in the inclusive range whose first cell is present, or -1 if there is
	/// none.
	/// </summary>
	internal static int FindFirstNonBlankRow(object[][] table, int first, int last)
	{
		for (int row = first; row <= last; row++)
		{
			if ((table[row] != null) && (table[row][0] != null))
			{
				return row;
			}
		}
		return -1;
	}
}
