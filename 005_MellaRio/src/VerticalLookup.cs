/*
 * Evaluates a vertical table lookup. It reads the lookup value, a 1-based column number and an
 * optional match-mode argument, then searches the first column of either an array constant or a
 * sheet area for the matching row. EvaluateLookup prepares the arguments and the search range, and
 * FindRow picks a matcher by the key's type. Each matcher returns either the zero-based row index
 * as a double or an error token, which callers pass back unchanged. The matchers also overwrite
 * Cell5 entries in the first column with their evaluated values, so the rows array is changed in
 * place and later probes reuse those results.
 */
using System;

internal partial class VerticalLookup
{
	internal static object EvaluateLookup(EvalContext context, DecodeState token, Cell5 cell)
	{
		// Only three or four arguments are accepted; any other count, or no argument list, throws
		// instead of returning an error value.
		if (token.rae() == null || (token.rae().Count != 4 && token.rae().Count != 3))
		{
			throw new SpreadsheetException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + cell.Owner().agoz().lnd() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + cell.Address());
		}
		object lookupValue = context.aaqj((DecodeState)token.rae()[0], cell);
		// An empty lookup value is searched as the number zero, while an error value
		// short-circuits the whole call.
		if (lookupValue == null)
		{
			lookupValue = 0d;
		}
		else if (lookupValue is FormulaToken2)
		{
			return lookupValue;
		}
		int columnOffset = -1;
		object columnIndex = FormulaHelper.ParseNumericText(context.aaqj((DecodeState)token.rae()[2], cell), context.aaqc.afmz().zpp());
		if (columnIndex is FormulaToken2)
		{
			return columnIndex;
		}
		if (!(columnIndex is double))
		{
			return FormulaToken2.InvalidValue;
		}
		// The user column is 1-based, so an index of 1 gives offset 0 (the key column itself) and
		// anything below 1 is rejected.
		columnOffset = (int)IndexConverter.kbh(columnIndex) - 1;
		if (columnOffset < 0)
		{
			return FormulaToken2.InvalidValue;
		}
		// Without a fourth argument the search is approximate; with one, only a false boolean, a
		// numeric 0 or a date whose serial number is 0 switches to exact matching. Text gives an
		// invalid-value error, and other types keep the approximate default.
		bool approximate = true;
		if (token.rae().Count == 4)
		{
			object rangeLookup = context.aaqj((DecodeState)token.rae()[3], cell);
			if (rangeLookup == null)
			{
				// When the fourth argument evaluates to nothing, the mode is read from the first
				// byte of that argument's own token data.
				DecodeState rangeToken = (DecodeState)token.rae()[3];
				approximate = rangeToken.rag() != null && rangeToken.rag()[0] == 22;
			}
			else
			{
				if (rangeLookup is FormulaToken2)
				{
					return rangeLookup;
				}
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
					if (AddressParser.avfc((DateTime)rangeLookup, context.aaqc.afmz().zpp()) == 0d)
					{
						approximate = false;
					}
					break;
				case TypeCode.String:
					return FormulaToken2.InvalidValue;
				}
			}
		}
		object table = context.aaqj((DecodeState)token.rae()[1], cell);
		object[][] values = table as object[][];
		if (values != null)
		{
			// An array constant is searched directly, and the result column is then taken from the
			// matched row, whose length can be shorter than the requested offset.
			object found = FindRow(context, lookupValue, values, approximate);
			if (!(found is double))
			{
				return found;
			}
			int row = (int)IndexConverter.kbh(found);
			if (columnOffset < values[row].Length)
			{
				return values[row][columnOffset];
			}
			return FormulaToken2.InvalidReference;
		}
		AreaReference2 area = table as AreaReference2;
		if (area == null)
		{
			return FormulaToken2.InvalidReference;
		}
		Workbook2 sheet = context.aaqc.afnh().tbz(area.bben);
		// Only the area's first column is searched; the result column is reached later by adding
		// the offset to it.
		int firstRow = area.bbep.aedf;
		int column = area.bbep.aedh;
		int lastRow = area.bbep.aedg;
		int usedLastRow = context.aaqh(area.bben);
		// A return of -1 from the sheet query collapses the search to the area's last row alone.
		if (usedLastRow == -1)
		{
			firstRow = lastRow;
		}
		else if (lastRow > usedLastRow)
		{
			// For a whole-column area in approximate mode, the used row count is rounded up to a
			// power of two, minus one. For example, a last used row of 99 gives log2(100) ≈ 6.64,
			// which rounds up to 7, so 2^7 − 1 = 127 becomes the last searched row.
			if (firstRow == 0 && lastRow == 65535 && approximate)
			{
				double power = Math.Pow(2d, Math.Ceiling(Math.Log((double)usedLastRow + 1d, 2d)));
				usedLastRow = (int)power - 1;
			}
			lastRow = usedLastRow;
			// Keeping lastRow at least firstRow leaves a non-empty range when the area starts
			// below the used rows.
			if (firstRow > lastRow)
			{
				lastRow = firstRow;
			}
		}
		EvalResult result = context.aaqh(sheet.lpi(), firstRow, column, lastRow, column, true, true);
		object[][] columnValues = result.aaxm as object[][];
		if (columnValues == null)
		{
			return FormulaToken2.NotAvailable;
		}
		object match = FindRow(context, lookupValue, columnValues, approximate);
		if (!(match is double))
		{
			return match;
		}
		// The matched index is relative to firstRow, so it is shifted back to an absolute sheet
		// row; a missing target cell yields null rather than an error.
		Cell5 target = sheet.lmx().agpi((int)IndexConverter.kbh(match) + firstRow, column + columnOffset);
		if (target != null)
		{
			return context.aaqh(target);
		}
		return null;
	}

	/// <summary>
	/// Dates become numeric serials, and values that are neither numbers, dates nor text are
	/// matched through their string form.
	/// </summary>
	private static object FindRow(EvalContext context, object key, object[][] rows, bool approximate)
	{
		if (key == null)
		{
			key = 0d;
		}
		if (key is FormulaToken2)
		{
			return key;
		}
		object result = FormulaToken2.InvalidValue;
		switch (Type.GetTypeCode(key.GetType()))
		{
		case TypeCode.Double:
			result = MatchNumber(context, (double)key, rows, approximate);
			break;
		case TypeCode.DateTime:
			result = MatchNumber(context, AddressParser.avfc((DateTime)key, context.aaqc.afmz().zpp()), rows, approximate);
			break;
		case TypeCode.String:
			if (approximate)
			{
				result = MatchTextSorted(context, (string)key, 0, rows.Length - 1, rows);
			}
			else
			{
				result = MatchTextExact(context, (string)key, rows);
			}
			break;
		default:
			if (approximate)
			{
				result = MatchTextSorted(context, key.ToString(), 0, rows.Length - 1, rows);
			}
			else
			{
				result = MatchTextExact(context, key.ToString(), rows);
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Compares case-insensitively, skips empty rows, and returns the first matching row.
	/// </summary>
	private static object MatchTextExact(EvalContext context, string text, object[][] rows)
	{
		Cell5 cell = null;
		for (int row = 0; row < rows.Length; row++)
		{
			if (rows[row] == null)
			{
				continue;
			}
			object value = rows[row][0];
			if (value is Cell5)
			{
				cell = (Cell5)value;
				value = context.aaqh(cell);
				rows[row][0] = value;
			}
			if (value == null)
			{
				continue;
			}
			// Numbers in the column are compared through their text form here, so the key "5"
			// matches the number 5.
			if (string.Compare(text, value.ToString(), true) == 0)
			{
				return (double)row;
			}
		}
		return FormulaToken2.NotAvailable;
	}

	/// <summary>
	/// Performs a binary search over uppercased text that keeps the last row whose value is below
	/// the key in found. For example, with keys A, C, E and the key D, C at index 1 is recorded, E
	/// is rejected, and the search returns 1.
	/// </summary>
	private static object MatchTextSorted(EvalContext context, string text, int first, int last, object[][] rows)
	{
		int found = -1;
		Cell5 cell = null;
		string key = text.ToUpper();
		int middle = -1;
		while (first <= last)
		{
			middle = (first + last) / 2;
			object value = null;
			if (rows[middle] != null && rows[middle][0] != null)
			{
				value = rows[middle][0];
				if (value is Cell5)
				{
					cell = (Cell5)value;
					value = context.aaqh(cell);
					rows[middle][0] = value;
				}
			}
			// An empty midpoint gives no ordering information, so the right half is searched first
			// and then the left half; found is returned only if both halves fail.
			if (value == null)
			{
				object right = MatchTextSorted(context, text, middle + 1, last, rows);
				if (!(right is FormulaToken2))
				{
					return right;
				}
				object left = MatchTextSorted(context, text, first, middle - 1, rows);
				if (!(left is FormulaToken2) || found == -1)
				{
					return left;
				}
				return (double)found;
			}
			int comparison;
			if (value is double)
			{
				// A number always counts as below any text key, so the search keeps moving right
				// past numeric entries.
				comparison = 1;
			}
			else
			{
				comparison = key.CompareTo(value.ToString().ToUpper());
			}
			if (comparison == 0)
			{
				found = middle;
				// After an exact hit, the search walks forward over equal or empty entries so the
				// last of several equal keys is returned.
				for (middle++; middle <= last; middle++)
				{
					value = null;
					if (rows[middle] != null && rows[middle][0] != null)
					{
						value = rows[middle][0];
						if (value is Cell5)
						{
							cell = (Cell5)value;
							value = context.aaqh(cell);
							rows[middle][0] = value;
						}
					}
					if (value != null)
					{
						if (value.ToString().ToUpper() != key)
						{
							return (double)found;
						}
						found = middle;
					}
				}
				return (double)found;
			}
			if (comparison <= 0)
			{
				last = middle - 1;
			}
			else
			{
				found = middle;
				first = middle + 1;
			}
		}
		if (found == -1)
		{
			return FormulaToken2.NotAvailable;
		}
		return (double)found;
	}

	/// <summary>
	/// Mirrors the sorted text search for numbers, with text or empty entries treated as gaps that
	/// split the range into two recursive searches.
	/// </summary>
	private static object MatchNumberSorted(EvalContext context, double key, int first, int last, object[][] rows)
	{
		int found = -1;
		Cell5 cell = null;
		double number = 0.0;
		int middle = -1;
		while (first <= last)
		{
			middle = (first + last) / 2;
			object value = null;
			if (rows[middle] != null && rows[middle][0] != null)
			{
				value = rows[middle][0];
				if (value is Cell5)
				{
					cell = (Cell5)value;
					value = context.aaqh(cell);
					rows[middle][0] = value;
				}
			}
			if (!(value is double))
			{
				object result;
				// The right half's upper bound is trimmed by FindLastFilledRow so that the
				// recursive search's first midpoint falls at or before a non-empty row.
				int bound = FindLastFilledRow(rows, middle + 1, last);
				if (bound != -1)
				{
					result = MatchNumberSorted(context, key, middle + 1, bound, rows);
					if (!(result is FormulaToken2))
					{
						return result;
					}
				}
				bound = FindLastFilledRow(rows, first, middle - 1);
				if (bound != -1)
				{
					result = MatchNumberSorted(context, key, first, bound, rows);
					if (!(result is FormulaToken2))
					{
						return result;
					}
				}
				if (found == -1)
				{
					return FormulaToken2.NotAvailable;
				}
				return (double)found;
			}
			number = (double)value;
			int comparison;
			// Because no double difference between zero and double.Epsilon exists, this test
			// amounts to exact equality.
			if (Math.Abs(key - number) < double.Epsilon)
			{
				comparison = 0;
			}
			else if (key > number)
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
				for (middle++; middle <= last; middle++)
				{
					value = null;
					if (rows[middle] != null && rows[middle][0] != null)
					{
						value = rows[middle][0];
						if (value is Cell5)
						{
							cell = (Cell5)value;
							value = context.aaqh(cell);
							rows[middle][0] = value;
						}
					}
					if (value is double)
					{
						number = (double)value;
						if (!(Math.Abs(key - number) < double.Epsilon))
						{
							return (double)found;
						}
						found = middle;
					}
				}
				return (double)found;
			}
			if (comparison <= 0)
			{
				last = middle - 1;
			}
			else
			{
				found = middle;
				first = middle + 1;
			}
		}
		if (found == -1)
		{
			return FormulaToken2.NotAvailable;
		}
		return (double)found;
	}

	private static object MatchNumber(EvalContext context, double key, object[][] rows, bool approximate)
	{
		if (approximate)
		{
			return MatchNumberSorted(context, key, 0, rows.Length - 1, rows);
		}
		// Exact numeric mode scans every row in order, skipping empty and non-numeric entries.
		for (int row = 0; row < rows.Length; row++)
		{
			if (rows[row] == null)
			{
				continue;
			}
			object value = rows[row][0];
			if (value is Cell5)
			{
				value = context.aaqh((Cell5)value);
				rows[row][0] = value;
			}
			if (!(value is double))
			{
				continue;
			}
			if (Math.Abs(key - (double)value) < double.Epsilon)
			{
				return (double)row;
			}
		}
		return FormulaToken2.NotAvailable;
	}

	/// <summary>
	/// Finds the last non-empty first-column entry in the range, then halves last until the
	/// midpoint of first..last is at or before that entry. For example, with first 0, last 15 and
	/// the entry at row 3, the midpoint 7 is past the entry, so last becomes 6; the midpoint is
	/// then 3 and 6 is returned. The result is -1 when the range holds no filled row.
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
	/// Returns the first row in first..last that has a non-null first-column value, or -1 if none
	/// has one.
	/// </summary>
	internal static int FindFirstFilledRow(object[][] rows, int first, int last)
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
