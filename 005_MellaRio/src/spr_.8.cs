/*
 * Implements a spreadsheet position lookup: it finds a value in a one-row or one-column range and
 * returns its 1-based position. ᜀ evaluates the arguments through calculator, reduces the match
 * type to -1, 0 or 1, and trims sheet references to their used rows before fetching the cells as a
 * jagged array. Match then chooses the search direction and sends numbers and dates to MatchNumber
 * and text to MatchString, which return 0-based indexes. GetCell reads cells for both searches and
 * writes evaluated abl cells back into the data array. Array lookup values produce an array of
 * positions.
 */
using System;

internal class spr᳤
{
	/// <summary>
	/// Evaluates argument expressions and abl cells, and supplies a sheet's cell data for a row and
	/// column span.
	/// </summary>
	private afo calculator;

	/// <summary>
	/// Supplies the setting passed to bpk.ᜀ whenever a DateTime is turned into a number.
	/// </summary>
	private asb book;

	internal spr᳤(afo calculator, asb book)
	{
		this.calculator = calculator;
		this.book = book;
	}

	/// <summary>
	/// The arguments are the lookup value, the range and an optional match type, in that order; bfh
	/// values from the lookup value or match type are returned unchanged.
	/// </summary>
	internal object ᜀ(wn arguments, abl cell)
	{
		object value = calculator.ឭ((wn)arguments.ᜃ()[0], cell);
		if (value == null)
		{
			value = 0d;
		}
		else if (value is bfh)
		{
			return value;
		}
		else if (value is DateTime)
		{
			value = bpk.ᜀ((DateTime)value, book.ᜧ().mdd());
		}
		// Without a third argument, type 1 is used. Casting truncates toward zero, so 2.7 becomes
		// 2 and then 1, while -0.5 becomes 0, an exact match.
		int matchType = 1;
		if (arguments.ᜃ().Count == 3)
		{
			object type = bbc.ᜁ(calculator.ឭ((wn)arguments.ᜃ()[2], cell), book.ᜧ().mdd());
			if (!(type is double))
			{
				return type;
			}
			matchType = (int)(double)type;
			if (matchType < 0)
			{
				matchType = -1;
			}
			else if (matchType > 0)
			{
				matchType = 1;
			}
		}
		object range = calculator.ឭ((wn)arguments.ᜃ()[1], cell);
		object[][] data;
		int firstRow;
		int lastRow;
		int firstColumn;
		int lastColumn;
		if (range is sprᵚ)
		{
			sprᵚ reference = (sprᵚ)range;
			ln sheet = book.ola().ᜊ(reference.ᜁ);
			firstRow = reference.ᜃ.nwh;
			firstColumn = reference.ᜃ.ᜂ;
			lastColumn = reference.ᜃ.ᜃ;
			lastRow = reference.ᜃ.ᜁ;
			// A sheet with no used rows returns bfh.ᜂ before any cells are read.
			int lastUsedRow = sheet.gvx().ᜃ();
			if (lastUsedRow == -1)
			{
				return bfh.ᜂ;
			}
			// For an exact match in one column, the search ends at that column's last used row,
			// but never above firstRow.
			if (matchType == 0 && firstColumn == lastColumn)
			{
				lastUsedRow = calculator.ᜀ(sheet.gwu(), firstColumn);
				if (lastUsedRow == -1)
				{
					return bfh.ᜂ;
				}
				if (lastUsedRow < firstRow)
				{
					lastUsedRow = firstRow;
				}
				if (lastRow > lastUsedRow)
				{
					lastRow = lastUsedRow;
				}
			}
			else if (lastRow > lastUsedRow)
			{
				if (firstRow == 0 && lastRow == 1048575 && matchType != 0)
				{
					// Whole-column reference with an approximate match: the scan end is rounded up
					// to a power of two minus one, e.g. 300 used rows gives 2^9 - 1 = 511. A last
					// used row of 0 gives a scan end of 0.
					double size = Math.Pow(2d, Math.Ceiling(Math.Log((double)lastUsedRow + 1d, 2d)));
					lastUsedRow = (int)size - 1;
				}
				lastRow = lastUsedRow;
				if (firstRow > lastRow)
				{
					lastRow = firstRow;
				}
			}
			// The fetched rows start at firstRow, so search indexes are relative to the top of the
			// range.
			data = (object[][])calculator.ᜀ(sheet.gwu(), firstRow, firstColumn, lastRow, lastColumn, true, true, false).ᜅ;
		}
		else if (range is object[][])
		{
			data = (object[][])range;
			firstRow = 0;
			lastRow = data.Length - 1;
			firstColumn = 0;
			lastColumn = data[0].Length - 1;
		}
		else
		{
			return bfh.ᜂ;
		}
		return Match(value, data, firstRow, lastRow, firstColumn, lastColumn, matchType);
	}

	/// <summary>
	/// Scans back from last for the last non-empty entry, then halves last until the midpoint is at
	/// or before it. With first 0, last 15 and the entry at 5, midpoint 7 gives last 6, then
	/// midpoint 3 stops the loop and 6 is returned. Returns -1 when all entries are empty.
	/// </summary>
	internal static int ᜁ(object[] values, int first, int last)
	{
		for (int index = last; index >= first; index--)
		{
			if (values[index] == null)
			{
				continue;
			}
			// An array entry counts as empty when its first element is null.
			if (values[index] is Array && ((object[])values[index])[0] == null)
			{
				continue;
			}
			while (first <= last)
			{
				int middle = (first + last) / 2;
				if (middle <= index)
				{
					return last;
				}
				last = middle - 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the first index from first to last whose entry is non-null and, for an array, has a
	/// non-null first element, or -1.
	/// </summary>
	internal static int ᜀ(object[] values, int first, int last)
	{
		for (int index = first; index <= last; index++)
		{
			if (values[index] == null)
			{
				continue;
			}
			if (values[index] is Array && ((object[])values[index])[0] == null)
			{
				continue;
			}
			return index;
		}
		return -1;
	}

	private object Match(object value, object[][] data, int firstRow, int lastRow, int firstColumn, int lastColumn, int matchType)
	{
		if (value == null)
		{
			value = 0d;
		}
		if (value is bfh)
		{
			return value;
		}
		// The search runs down the first column unless the range is a single row with more than
		// one column; line is always 0.
		bool vertical = true;
		int line = 0;
		int start = 0;
		int end = lastRow - firstRow;
		if (firstRow == lastRow)
		{
			vertical = lastColumn == firstColumn;
			if (!vertical)
			{
				line = 0;
				start = 0;
				end = lastColumn - firstColumn;
			}
		}
		object result = bfh.ᜈ;
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Double:
			result = MatchNumber((double)value, data, start, end, line, vertical, matchType);
			break;
		case TypeCode.DateTime:
			result = MatchNumber(bpk.ᜀ((DateTime)value, book.ᜧ().mdd()), data, start, end, line, vertical, matchType);
			break;
		case TypeCode.String:
			result = MatchString((string)value, data, start, end, line, vertical, matchType);
			break;
		default:
			// Each array element is matched separately; null rows and null elements are left null,
			// and the first result that is not a position is returned in place of the whole array.
			if (value is Array)
			{
				Array rows = (Array)value;
				object[][] results = new object[rows.Length][];
				for (int row = 0; row < rows.Length; row++)
				{
					Array items = (Array)rows.GetValue(row);
					if (items == null)
					{
						continue;
					}
					results[row] = new object[items.Length];
					for (int column = 0; column < items.Length; column++)
					{
						object item = items.GetValue(column);
						if (item == null)
						{
							continue;
						}
						switch (Type.GetTypeCode(item.GetType()))
						{
						case TypeCode.Double:
							result = MatchNumber((double)item, data, start, end, line, vertical, matchType);
							break;
						case TypeCode.DateTime:
							result = MatchNumber(bpk.ᜀ((DateTime)item, book.ᜧ().mdd()), data, start, end, line, vertical, matchType);
							break;
						case TypeCode.String:
							result = MatchString((string)item, data, start, end, line, vertical, matchType);
							break;
						default:
							result = MatchString(item.ToString(), data, start, end, line, vertical, matchType);
							break;
						}
						if (!(result is double))
						{
							return result;
						}
						results[row][column] = (double)result + 1d;
					}
				}
				return results;
			}
			result = MatchString(value.ToString(), data, start, end, line, vertical, matchType);
			break;
		}
		if (!(result is double))
		{
			return result;
		}
		// Searches return 0-based indexes; adding 1 gives the 1-based position.
		return (double)result + 1d;
	}

	/// <summary>
	/// Returns null when the row or the cell is missing.
	/// </summary>
	private object GetCell(object[][] data, int index, int line, bool vertical)
	{
		object cell;
		if (vertical)
		{
			if (data[index] == null || data[index][line] == null)
			{
				return null;
			}
			cell = data[index][line];
			if (cell is abl)
			{
				cell = calculator.ᜀ((abl)cell);
				// Storing the evaluated value means later reads of this cell, in this or a
				// recursive search, skip the evaluation.
				data[index][line] = cell;
			}
			return cell;
		}
		if (data[line] == null || data[line][index] == null)
		{
			return null;
		}
		cell = data[line][index];
		if (cell is abl)
		{
			cell = calculator.ᜀ((abl)cell);
			data[line][index] = cell;
		}
		return cell;
	}

	private object MatchString(string value, object[][] data, int start, int end, int line, bool vertical, int matchType)
	{
		int found = -1;
		// Approximate searches compare upper-cased strings, so case is ignored; the recursive
		// calls pass the upper-cased key.
		string key = value.ToUpper();
		switch (matchType)
		{
		// Exact text matching scans in order and returns the first cell that bch.ᜁ reports as
		// equal.
		case 0:
			for (int index = start; index <= end; index++)
			{
				object cell = GetCell(data, index, line, vertical);
				if (cell == null)
				{
					continue;
				}
				if (bch.ᜁ(value, cell.ToString(), true) == 0)
				{
					return (double)index;
				}
			}
			return bfh.ᜂ;
		// Binary search over ascending text for the last cell not greater than the key. With cells
		// A, C, E and key D: middle C is smaller, so found is 1; E is larger, so the search ends
		// at index 1.
		case 1:
			while (start <= end)
			{
				int middle = (start + end) / 2;
				object cell = GetCell(data, middle, line, vertical);
				// An empty midpoint gives no direction, so the right half is searched first and
				// then the left half; found is returned only when both fail.
				if (cell == null)
				{
					object result = MatchString(key, data, middle + 1, end, line, vertical, matchType);
					if (!(result is bfh))
					{
						return result;
					}
					result = MatchString(key, data, start, middle - 1, line, vertical, matchType);
					if (!(result is bfh) || found == -1)
					{
						return result;
					}
					return (double)found;
				}
				int comparison = key.CompareTo(cell.ToString().ToUpper());
				if (comparison == 0)
				{
					found = middle;
					// On an equal cell, the index moves forward through the following equal cells,
					// skipping empty ones, so the last of a run of duplicates is returned.
					for (int next = middle + 1; next <= end; next++)
					{
						cell = GetCell(data, next, line, vertical);
						if (cell == null)
						{
							continue;
						}
						if (cell.ToString().ToUpper() != key)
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
					start = middle + 1;
				}
				else
				{
					end = middle - 1;
				}
			}
			if (found == -1)
			{
				return bfh.ᜂ;
			}
			return (double)found;
		// Descending order: the result is the last cell not smaller than the key.
		case -1:
			while (start <= end)
			{
				int middle = (start + end) / 2;
				object cell = GetCell(data, middle, line, vertical);
				if (cell == null)
				{
					object result = MatchString(key, data, middle + 1, end, line, vertical, matchType);
					if (result is bfh)
					{
						result = MatchString(key, data, start, middle - 1, line, vertical, matchType);
					}
					if (!(result is bfh) || found == -1)
					{
						return result;
					}
					return (double)found;
				}
				int comparison = key.CompareTo(cell.ToString().ToUpper());
				if (comparison == 0)
				{
					found = middle;
					for (int next = middle + 1; next <= end; next++)
					{
						cell = GetCell(data, next, line, vertical);
						if (cell == null)
						{
							continue;
						}
						if (cell.ToString().ToUpper() != key)
						{
							return (double)found;
						}
						found = next;
					}
					return (double)found;
				}
				// A key greater than the cell means the answer lies to the left.
				if (comparison >= 0)
				{
					end = middle - 1;
				}
				else
				{
					found = middle;
					start = middle + 1;
				}
			}
			if (found == -1)
			{
				return bfh.ᜂ;
			}
			return (double)found;
		default:
			return bfh.ᜂ;
		}
	}

	/// <summary>
	/// Numbers are always scanned in order, even for the approximate types, and cells that are not
	/// numbers or dates are skipped.
	/// </summary>
	private object MatchNumber(double value, object[][] data, int start, int end, int line, bool vertical, int matchType)
	{
		int found = -1;
		for (int index = start; index <= end; index++)
		{
			object cell = GetCell(data, index, line, vertical);
			if (cell == null)
			{
				continue;
			}
			if (cell is DateTime)
			{
				cell = bpk.ᜀ((DateTime)cell, book.ᜧ().mdd());
			}
			if (!(cell is double))
			{
				continue;
			}
			double number = (double)cell;
			// double.Epsilon is the smallest positive double, so this holds only when the
			// difference is zero.
			if (Math.Abs(value - number) < double.Epsilon)
			{
				if (matchType != 1)
				{
					return (double)index;
				}
				found = index;
				// Type 1 extends past equal numbers, skipping non-numeric cells, so the last
				// duplicate in a run is returned.
				for (index++; index <= end; index++)
				{
					cell = GetCell(data, index, line, vertical);
					if (!(cell is double))
					{
						continue;
					}
					if (!(Math.Abs(value - (double)cell) < double.Epsilon))
					{
						return (double)found;
					}
					found = index;
				}
				return (double)found;
			}
			switch (matchType)
			{
			// Descending data: the scan stops at the first number smaller than the value and
			// returns the index before it.
			case -1:
				if (value > number)
				{
					if (found != -1)
					{
						return (double)found;
					}
					return bfh.ᜂ;
				}
				found = index;
				break;
			// Ascending data: with cells 10, 20, 30 and value 25, found reaches 1 and 30 stops the
			// scan, so Match returns 2.
			case 1:
				if (value < number)
				{
					if (found != -1)
					{
						return (double)found;
					}
					return bfh.ᜂ;
				}
				found = index;
				break;
			}
		}
		if (matchType == 0)
		{
			return bfh.ᜂ;
		}
		if (found == -1)
		{
			return bfh.ᜂ;
		}
		return (double)found;
	}
}
