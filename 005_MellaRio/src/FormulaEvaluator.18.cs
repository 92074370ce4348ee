/*
 * Evaluates a positional lookup. It reads a lookup value, a range or inline array, and an optional
 * match type from a formula node's arguments, then returns the 1-based position of the match or a
 * CalcError. Evaluate resolves the arguments and the range data. The object-level Match then picks
 * the search direction and dispatches on the lookup value's type. The typed Match overloads search
 * zero-based positions, which the dispatcher shifts by one. GetEntry is the only reader of data
 * for the searches and replaces unresolved CellRecord3 entries with their values as it goes.
 */
using System;

internal partial class FormulaEvaluator
{
	internal FormulaEvaluator(ValueReader valueReader, Workbook3 workbook)
	{
		this.valueReader = valueReader;
		this.workbook = workbook;
	}

	/// <summary>
	/// Argument 0 is the lookup value, argument 1 the range or array, and optional argument 2 the
	/// match type. An empty lookup value is treated as 0.0, and an error lookup value is returned
	/// unchanged.
	/// </summary>
	internal object Evaluate(FormulaNode2 node, CellRecord3 cell)
	{
		object lookupValue = this.valueReader.zuz((FormulaNode2)node.qqu()[0], cell);
		if (lookupValue == null)
		{
			lookupValue = 0.0;
		}
		if (lookupValue is CalcError)
		{
			return lookupValue;
		}
		// Match type defaults to 1, and any given number is reduced to its sign: 5 becomes 1, -3
		// becomes -1, and 0.7 truncates to 0. A non-numeric result from the conversion is returned
		// as is.
		int matchType = 1;
		if (node.qqu().Count == 3)
		{
			object type = Aggregator.alfi(this.valueReader.zuz((FormulaNode2)node.qqu()[2], cell), this.workbook.aems().yuf());
			if (!(type is double))
			{
				return type;
			}
			matchType = (int)(double)type;
			if (matchType > 0)
			{
				matchType = 1;
			}
			else if (matchType < 0)
			{
				matchType = -1;
			}
		}
		int firstRow = 0;
		int lastRow = 0;
		int firstColumn = 0;
		int lastColumn = 0;
		object range = this.valueReader.zuz((FormulaNode2)node.qqu()[1], cell);
		if (range is RangeDescriptor)
		{
			RangeDescriptor descriptor = (RangeDescriptor)range;
			Workbook4 sheet = this.workbook.aenb().srt(descriptor.azvl);
			firstRow = descriptor.azvn.addb;
			firstColumn = descriptor.azvn.addd;
			lastRow = descriptor.azvn.addc;
			// If the sheet's afoz() reports -1, the lookup yields NotAvailable before any data is
			// read.
			if (sheet.lfo().afoz() == -1)
			{
				return CalcError.NotAvailable;
			}
			lastColumn = descriptor.azvn.adde;
			int sheetIndex = sheet.lhw();
			// Indices into the data are relative to the range, so row firstRow is index 0.
			object[][] data = (object[][])this.valueReader.zux(sheetIndex, firstRow, firstColumn, lastRow, lastColumn, true, true).aacc;
			return this.Match(lookupValue, data, firstRow, lastRow, firstColumn, lastColumn, matchType);
		}
		// An inline array is searched whole, with its width taken from its first row.
		object[][] array = range as object[][];
		if (array != null)
		{
			firstRow = 0;
			lastRow = array.Length - 1;
			firstColumn = 0;
			lastColumn = array[0].Length - 1;
			return this.Match(lookupValue, array, firstRow, lastRow, firstColumn, lastColumn, matchType);
		}
		return CalcError.NotAvailable;
	}

	/// <summary>
	/// A single-row range wider than one cell is searched across its row. Every other shape,
	/// including a block of several rows and columns, is searched down column 0. For rows 5 to 9,
	/// end is 4 and indices 0 to 4 are probed.
	/// </summary>
	private object Match(object value, object[][] data, int firstRow, int lastRow, int firstColumn, int lastColumn, int matchType)
	{
		bool byRows = true;
		int column = 0;
		int start = 0;
		int end = lastRow - firstRow;
		if (firstRow == lastRow)
		{
			byRows = lastColumn == firstColumn;
			if (!byRows)
			{
				column = 0;
				start = 0;
				end = lastColumn - firstColumn;
			}
		}
		object result = CalcError.InvalidValue;
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Double:
			result = this.Match((double)value, data, start, end, column, byRows, matchType);
			break;
		case TypeCode.DateTime:
			// Dates become serial numbers under the workbook's yuf() setting so they compare
			// against numeric cells.
			result = this.Match(DateConverter.atxy((DateTime)value, this.workbook.aems().yuf()), data, start, end, column, byRows, matchType);
			break;
		case TypeCode.String:
			result = this.Match((string)value, data, start, end, column, byRows, matchType);
			break;
		default:
			// An array lookup value yields a matrix of positions, one per element. Null rows and
			// elements stay null, and the first element without a match makes the whole call
			// return that error.
			if (value is Array)
			{
				Array rows = (Array)value;
				object[][] results = new object[rows.Length][];
				for (int i = 0; i < rows.Length; i++)
				{
					Array items = (Array)rows.GetValue(i);
					if (items == null)
					{
						continue;
					}
					results[i] = new object[items.Length];
					for (int j = 0; j < items.Length; j++)
					{
						object item = items.GetValue(j);
						if (item == null)
						{
							continue;
						}
						switch (Type.GetTypeCode(item.GetType()))
						{
						case TypeCode.Double:
							result = this.Match((double)item, data, start, end, column, byRows, matchType);
							break;
						case TypeCode.DateTime:
							result = this.Match(DateConverter.atxy((DateTime)item, this.workbook.aems().yuf()), data, start, end, column, byRows, matchType);
							break;
						case TypeCode.String:
							result = this.Match((string)item, data, start, end, column, byRows, matchType);
							break;
						default:
							result = this.Match(item.ToString(), data, start, end, column, byRows, matchType);
							break;
						}
						if (!(result is double))
						{
							return result;
						}
						results[i][j] = (double)result + 1.0;
					}
				}
				return results;
			}
			result = this.Match(value.ToString(), data, start, end, column, byRows, matchType);
			break;
		}
		if (!(result is double))
		{
			return result;
		}
		// The searches return zero-based indices, so index 1 becomes position 2.
		return (double)result + 1.0;
	}

	/// <summary>
	/// Text is upper-cased and compared with string.CompareTo. Types -1 and 1 are binary searches
	/// that assume sorted data, with found holding the best candidate so far.
	/// </summary>
	private object Match(string value, object[][] data, int start, int end, int column, bool byRows, int matchType)
	{
		int found = -1;
		string text = value.ToUpper();
		switch (matchType)
		{
		// -1 assumes descending order. An entry smaller than the text moves the search earlier,
		// and a larger entry becomes the candidate, so the result is the last entry not smaller
		// than the text.
		case -1:
		{
			while (start <= end)
			{
				int middle = (start + end) / 2;
				object entry = this.GetEntry(data, middle, column, byRows);
				// An empty midpoint gives no direction, so the right half is searched first and
				// then the left. The recursive calls start with no candidate, so this call's
				// candidate is used when both halves fail.
				if (entry == null)
				{
					object result = this.Match(text, data, middle + 1, end, column, byRows, matchType);
					if (!(result is CalcError))
					{
						return result;
					}
					result = this.Match(text, data, start, middle - 1, column, byRows, matchType);
					if (result is CalcError && found != -1)
					{
						return (double)found;
					}
					return result;
				}
				int comparison = text.CompareTo(entry.ToString().ToUpper());
				// On an exact match the scan moves forward over further equal entries, skipping
				// empty ones, and returns the last of them.
				if (comparison == 0)
				{
					found = middle;
					for (int next = middle + 1; next <= end; next++)
					{
						object other = this.GetEntry(data, next, column, byRows);
						if (other == null)
						{
							continue;
						}
						if (other.ToString().ToUpper() != text)
						{
							return (double)found;
						}
						found = next;
					}
					return (double)found;
				}
				if (comparison > 0)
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
				return CalcError.NotAvailable;
			}
			return (double)found;
		}
		case 0:
		{
			// Exact mode is a linear scan. It passes the original text, not the upper-cased copy,
			// to RecordComparer2.alxe and returns the first entry reported equal.
			for (int index = start; index <= end; index++)
			{
				object entry = this.GetEntry(data, index, column, byRows);
				if (entry == null)
				{
					continue;
				}
				if (RecordComparer2.alxe(value, entry.ToString(), true) == 0)
				{
					return (double)index;
				}
			}
			return CalcError.NotAvailable;
		}
		// 1 assumes ascending order and keeps the last entry smaller than the text. For A, C, E
		// and text D, probing C sets the candidate to 1, probing E ends the search, and the caller
		// returns 2.
		case 1:
		{
			while (start <= end)
			{
				int middle = (start + end) / 2;
				object entry = this.GetEntry(data, middle, column, byRows);
				if (entry == null)
				{
					object result = this.Match(text, data, middle + 1, end, column, byRows, matchType);
					if (!(result is CalcError))
					{
						return result;
					}
					result = this.Match(text, data, start, middle - 1, column, byRows, matchType);
					if (result is CalcError && found != -1)
					{
						return (double)found;
					}
					return result;
				}
				int comparison = text.CompareTo(entry.ToString().ToUpper());
				if (comparison == 0)
				{
					found = middle;
					for (int next = middle + 1; next <= end; next++)
					{
						object other = this.GetEntry(data, next, column, byRows);
						if (other == null)
						{
							continue;
						}
						if (other.ToString().ToUpper() != text)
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
				return CalcError.NotAvailable;
			}
			return (double)found;
		}
		default:
			return CalcError.NotAvailable;
		}
	}

	/// <summary>
	/// Numbers are found by a linear scan that skips non-numeric entries, even in the sorted modes.
	/// Since double.Epsilon is the smallest positive double, the equality test holds only when the
	/// difference is exactly zero.
	/// </summary>
	private object Match(double value, object[][] data, int start, int end, int column, bool byRows, int matchType)
	{
		int found = -1;
		for (int index = start; index <= end; index++)
		{
			object entry = this.GetEntry(data, index, column, byRows);
			if (!(entry is double))
			{
				continue;
			}
			double number = (double)entry;
			if (Math.Abs(value - number) < double.Epsilon)
			{
				// Types 0 and -1 return the first equal entry, while type 1 moves on to the last
				// consecutive equal one.
				if (matchType != 1)
				{
					return (double)index;
				}
				found = index;
				for (int next = index + 1; next <= end; next++)
				{
					object other = this.GetEntry(data, next, column, byRows);
					if (!(other is double))
					{
						continue;
					}
					if (!(Math.Abs(value - (double)other) < double.Epsilon))
					{
						return (double)found;
					}
					found = next;
				}
				return (double)found;
			}
			// For -1 the scan stops at the first entry smaller than the value and returns the
			// entry before it, or NotAvailable if there was none.
			if (matchType == -1)
			{
				if (value > number)
				{
					if (found == -1)
					{
						return CalcError.NotAvailable;
					}
					return (double)found;
				}
				found = index;
			}
			else if (matchType == 1)
			{
				// For 1 the scan stops at the first entry larger than the value. In 10, 20, 30
				// with value 25, index 1 is returned and shown as 2.
				if (value < number)
				{
					if (found == -1)
					{
						return CalcError.NotAvailable;
					}
					return (double)found;
				}
				found = index;
			}
		}
		// In exact mode, reaching the end means no equal entry existed.
		if (matchType == 0)
		{
			return CalcError.NotAvailable;
		}
		if (found == -1)
		{
			return CalcError.NotAvailable;
		}
		return (double)found;
	}

	/// <summary>
	/// When byRows is false the roles swap and data[column][index] is read, walking across one row.
	/// Empty rows or cells give null, which every caller skips.
	/// </summary>
	private object GetEntry(object[][] data, int index, int column, bool byRows)
	{
		object entry = null;
		if (byRows)
		{
			if (data[index] != null && data[index][column] != null)
			{
				entry = data[index][column];
				if (entry is CellRecord3)
				{
					// The resolved value is written back, so later probes of the same slot, as in
					// the forward scans and recursive halves, reuse it. This changes the array
					// passed in.
					entry = this.valueReader.zux((CellRecord3)entry);
					data[index][column] = entry;
				}
			}
		}
		else if (data[column] != null && data[column][index] != null)
		{
			entry = data[column][index];
			if (entry is CellRecord3)
			{
				entry = this.valueReader.zux((CellRecord3)entry);
				data[column][index] = entry;
			}
		}
		return entry;
	}

	/// <summary>
	/// Resolves argument nodes, reads range data and evaluates cell records.
	/// </summary>
	private ValueReader valueReader;

	/// <summary>
	/// Supplies sheets by index and the yuf() setting used for number and date conversion.
	/// </summary>
	private Workbook3 workbook;
}
