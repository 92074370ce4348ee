/*
 * Implements a spreadsheet MATCH-style lookup: Evaluate reads the lookup value, the optional match
 * type and the lookup range, then passes a jagged block of values to the Match overloads. A
 * worksheet range is first cut down to the sheet's used rows before its cells are fetched. The
 * object overload picks the scan direction and the handler for the value's type, then turns the
 * 0-based hit into a 1-based position. Cells are read through ReadLookupValue, which writes each
 * resolved cell value back into the shared block so it is resolved only once.
 */
using System;

internal partial class FormulaEvaluator
{
	private FormulaEvaluator4 aara;

	private WorkbookContext3 aarb;

	internal FormulaEvaluator(FormulaEvaluator4 A_0, WorkbookContext3 A_1)
	{
		aara = A_0;
		aarb = A_1;
	}

	internal object Evaluate(RecordNode A_0, Cell4 A_1)
	{
		// Child 0 is the lookup value, child 1 the lookup range and the optional child 2 the match
		// type. An empty lookup value is treated as 0, and a date is converted to a serial number.
		object lookupValue = aara.xgw((RecordNode)A_0.Children[0], A_1);
		if (lookupValue == null)
		{
			lookupValue = 0d;
		}
		else
		{
			if (lookupValue is ErrorValue)
			{
				return lookupValue;
			}
			if (lookupValue is DateTime)
			{
				lookupValue = DateConverter.avgo((DateTime)lookupValue, aarb.afok().zqz());
			}
		}
		// Any numeric match type is clamped to -1, 0 or 1. For example, 3.7 truncates to 3 and
		// then becomes 1. A non-numeric result is returned as is.
		int matchType = 1;
		if (A_0.Children.Count == 3)
		{
			object typeValue = ValueConverter.amjs(aara.xgw((RecordNode)A_0.Children[2], A_1), aarb.afok().zqz());
			if (!(typeValue is double))
			{
				return typeValue;
			}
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
		object lookupArray = aara.xgw((RecordNode)A_0.Children[1], A_1);
		object[][] rows;
		int firstRow;
		int lastRow;
		int firstColumn;
		int lastColumn;
		if (lookupArray is RangeReference)
		{
			RangeReference range = (RangeReference)lookupArray;
			Worksheet2 sheet = aarb.afos().tdj(range.bbga);
			firstRow = range.bbgc.aeeq;
			firstColumn = range.bbgc.aees;
			lastColumn = range.bbgc.aeet;
			lastRow = range.bbgc.aeer;
			int usedLastRow = sheet.loi().agrm();
			if (usedLastRow == -1)
			{
				return ErrorValue.NotAvailable;
			}
			// An exact match on a single column stops at that column's last used row, but never
			// above firstRow.
			if (matchType == 0 && firstColumn == lastColumn)
			{
				usedLastRow = aara.xgu(sheet.lqs(), firstColumn);
				if (usedLastRow == -1)
				{
					return ErrorValue.NotAvailable;
				}
				if (usedLastRow < firstRow)
				{
					usedLastRow = firstRow;
				}
				if (lastRow > usedLastRow)
				{
					lastRow = usedLastRow;
				}
			}
			else if (lastRow > usedLastRow)
			{
				// A whole-column range searched with a sorted match type is cut to the next power
				// of two minus one instead of the exact used row. For example, usedLastRow 10
				// gives log2(11) ≈ 3.46, which rounds up to 4, so the bound is 2^4 - 1 = 15.
				if (firstRow == 0 && lastRow == 1048575 && matchType != 0)
				{
					usedLastRow = (int)Math.Pow(2d, Math.Ceiling(Math.Log((double)usedLastRow + 1d, 2d))) - 1;
				}
				lastRow = usedLastRow;
				if (firstRow > lastRow)
				{
					lastRow = firstRow;
				}
			}
			rows = (object[][])aara.xgu(sheet.lqs(), firstRow, firstColumn, lastRow, lastColumn, true, true, false).aayw;
		}
		else if (lookupArray is object[][])
		{
			rows = (object[][])lookupArray;
			firstRow = 0;
			lastRow = rows.Length - 1;
			firstColumn = 0;
			lastColumn = rows[0].Length - 1;
		}
		else
		{
			return ErrorValue.NotAvailable;
		}
		return Match(lookupValue, rows, firstRow, lastRow, firstColumn, lastColumn, matchType);
	}

	/// <summary>
	/// Scans down from A_2 to the last entry that is non-null and, if it is an array, has a
	/// non-null first element. It then halves the upper bound until the midpoint falls at or below
	/// that entry and returns the bound. For example, with bounds 0..15 and the last entry at 3,
	/// the midpoint 7 gives a bound of 6, then the midpoint 3 returns 6.
	/// </summary>
	internal static int FindSortedIndex(object[] A_0, int A_1, int A_2)
	{
		for (int index = A_2; index >= A_1; index--)
		{
			if (A_0[index] == null)
			{
				continue;
			}
			if (A_0[index] is Array && ((object[])A_0[index])[0] == null)
			{
				continue;
			}
			while (A_1 <= A_2)
			{
				int middle = (A_1 + A_2) / 2;
				if (middle <= index)
				{
					return A_2;
				}
				A_2 = middle - 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the first index in A_1..A_2 whose entry is non-null and not an array with a null
	/// first element, or -1 if there is none.
	/// </summary>
	internal static int FindLeafIndex(object[] A_0, int A_1, int A_2)
	{
		for (int index = A_1; index <= A_2; index++)
		{
			if (A_0[index] == null)
			{
				continue;
			}
			if (A_0[index] is Array && ((object[])A_0[index])[0] == null)
			{
				continue;
			}
			return index;
		}
		return -1;
	}

	private object Match(object A_0, object[][] A_1, int A_2, int A_3, int A_4, int A_5, int A_6)
	{
		if (A_0 == null)
		{
			A_0 = 0d;
		}
		if (A_0 is ErrorValue)
		{
			return A_0;
		}
		// A block with one row and several columns is searched across row 0. Any other block is
		// searched down column 0.
		bool vertical = true;
		int fixedIndex = 0;
		int start = 0;
		int end = A_3 - A_2;
		if (A_2 == A_3)
		{
			vertical = A_5 == A_4;
			if (!vertical)
			{
				end = A_5 - A_4;
			}
		}
		object result = ErrorValue.Value;
		switch (Type.GetTypeCode(A_0.GetType()))
		{
		case TypeCode.Double:
			result = Match((double)A_0, A_1, start, end, fixedIndex, vertical, A_6);
			break;
		case TypeCode.DateTime:
			result = Match(DateConverter.avgo((DateTime)A_0, aarb.afok().zqz()), A_1, start, end, fixedIndex, vertical, A_6);
			break;
		case TypeCode.String:
			result = Match((string)A_0, A_1, start, end, fixedIndex, vertical, A_6);
			break;
		default:
			// An array of lookup values gives a jagged array of positions with the same shape;
			// null rows and items stay null. The first non-numeric result, such as #N/A, is
			// returned for the whole call.
			if (A_0 is Array)
			{
				Array rows = (Array)A_0;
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
							result = Match((double)item, A_1, start, end, fixedIndex, vertical, A_6);
							break;
						case TypeCode.DateTime:
							result = Match(DateConverter.avgo((DateTime)item, aarb.afok().zqz()), A_1, start, end, fixedIndex, vertical, A_6);
							break;
						case TypeCode.String:
							result = Match((string)item, A_1, start, end, fixedIndex, vertical, A_6);
							break;
						default:
							result = Match(item.ToString(), A_1, start, end, fixedIndex, vertical, A_6);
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
			result = Match(A_0.ToString(), A_1, start, end, fixedIndex, vertical, A_6);
			break;
		}
		if (!(result is double))
		{
			return result;
		}
		// Converts the 0-based offset into the 1-based position that the function reports.
		return (double)result + 1d;
	}

	/// <summary>
	/// A_3 true reads A_0[A_1][A_2] (index down a column); false reads A_0[A_2][A_1] (index across
	/// a row).
	/// </summary>
	private object ReadLookupValue(object[][] A_0, int A_1, int A_2, bool A_3)
	{
		object value = null;
		if (A_3)
		{
			if (A_0[A_1] != null && A_0[A_1][A_2] != null)
			{
				value = A_0[A_1][A_2];
				if (value is Cell4)
				{
					value = aara.ResolveCellValue((Cell4)value);
					A_0[A_1][A_2] = value;
				}
			}
		}
		else if (A_0[A_2] != null && A_0[A_2][A_1] != null)
		{
			value = A_0[A_2][A_1];
			if (value is Cell4)
			{
				value = aara.ResolveCellValue((Cell4)value);
				A_0[A_2][A_1] = value;
			}
		}
		return value;
	}

	private object Match(string A_0, object[][] A_1, int A_2, int A_3, int A_4, bool A_5, int A_6)
	{
		int found = -1;
		// Sorted searches compare the upper-cased text, so case is ignored in them. The exact
		// search passes the original text to the wildcard comparer instead.
		string text = A_0.ToUpper();
		switch (A_6)
		{
		case 0:
			for (int index = A_2; index <= A_3; index++)
			{
				object value = ReadLookupValue(A_1, index, A_4, A_5);
				if (value != null && TextUtilities2.CompareWildcardPatterns(A_0, value.ToString(), true) == 0)
				{
					return (double)index;
				}
			}
			return ErrorValue.NotAvailable;
		case 1:
			while (A_2 <= A_3)
			{
				int middle = (A_2 + A_3) / 2;
				object value = ReadLookupValue(A_1, middle, A_4, A_5);
				// An empty midpoint cannot steer the bisection, so the upper half is searched
				// first and then the lower half. The best candidate found so far is returned if
				// both halves fail.
				if (value == null)
				{
					object result = Match(text, A_1, middle + 1, A_3, A_4, A_5, A_6);
					if (result is ErrorValue)
					{
						result = Match(text, A_1, A_2, middle - 1, A_4, A_5, A_6);
					}
					if (result is ErrorValue && found != -1)
					{
						return (double)found;
					}
					return result;
				}
				int comparison = text.CompareTo(value.ToString().ToUpper());
				// On an exact hit, the search moves forward past the following equal non-null
				// values, so the last duplicate is returned.
				if (comparison == 0)
				{
					found = middle;
					for (int next = middle + 1; next <= A_3; next++)
					{
						object nextValue = ReadLookupValue(A_1, next, A_4, A_5);
						if (nextValue != null)
						{
							if (nextValue.ToString().ToUpper() != text)
							{
								return (double)found;
							}
							found = next;
						}
					}
					return (double)found;
				}
				// When the text sorts after the midpoint, the midpoint becomes the best candidate
				// (largest value not above the text) and the search continues to the right.
				if (comparison > 0)
				{
					found = middle;
					A_2 = middle + 1;
				}
				else
				{
					A_3 = middle - 1;
				}
			}
			if (found == -1)
			{
				return ErrorValue.NotAvailable;
			}
			return (double)found;
		case -1:
			while (A_2 <= A_3)
			{
				int middle = (A_2 + A_3) / 2;
				object value = ReadLookupValue(A_1, middle, A_4, A_5);
				if (value == null)
				{
					object result = Match(text, A_1, middle + 1, A_3, A_4, A_5, A_6);
					if (result is ErrorValue)
					{
						result = Match(text, A_1, A_2, middle - 1, A_4, A_5, A_6);
					}
					if (result is ErrorValue && found != -1)
					{
						return (double)found;
					}
					return result;
				}
				int comparison = text.CompareTo(value.ToString().ToUpper());
				if (comparison == 0)
				{
					found = middle;
					for (int next = middle + 1; next <= A_3; next++)
					{
						object nextValue = ReadLookupValue(A_1, next, A_4, A_5);
						if (nextValue != null)
						{
							if (nextValue.ToString().ToUpper() != text)
							{
								return (double)found;
							}
							found = next;
						}
					}
					return (double)found;
				}
				// For descending data the roles flip: the midpoint is kept as a candidate when the
				// text sorts before it.
				if (comparison < 0)
				{
					found = middle;
					A_2 = middle + 1;
				}
				else
				{
					A_3 = middle - 1;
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

	/// <summary>
	/// Linear scan that ignores non-numeric cells. Type 1 keeps the last value not above A_0 and
	/// type -1 the last value not below it, stopping at the first value past A_0. For example,
	/// searching 5 in 1, 3, 7 with type 1 stops at 7 and returns 1, which is reported as 2.
	/// </summary>
	private object Match(double A_0, object[][] A_1, int A_2, int A_3, int A_4, bool A_5, int A_6)
	{
		int found = -1;
		int index = A_2;
		while (index <= A_3)
		{
			object value = ReadLookupValue(A_1, index, A_4, A_5);
			if (value != null)
			{
				if (value is DateTime)
				{
					value = DateConverter.avgo((DateTime)value, aarb.afok().zqz());
				}
				if (value is double)
				{
					double number = (double)value;
					// The difference must be below double.Epsilon, so this is effectively exact
					// equality.
					if (Math.Abs(A_0 - number) < double.Epsilon)
					{
						// Only type 1 moves on to the last of a run of equal numbers. Non-numeric
						// cells inside the run are skipped.
						if (A_6 != 1)
						{
							return (double)index;
						}
						found = index;
						index++;
						while (index <= A_3)
						{
							object next = ReadLookupValue(A_1, index, A_4, A_5);
							if (next is double)
							{
								if (!(Math.Abs(A_0 - (double)next) < double.Epsilon))
								{
									return (double)found;
								}
								found = index;
							}
							index++;
						}
						return (double)found;
					}
					if (A_6 == -1)
					{
						if (A_0 > number)
						{
							return found != -1 ? (object)(double)found : ErrorValue.NotAvailable;
						}
						found = index;
					}
					else if (A_6 == 1)
					{
						if (A_0 < number)
						{
							return found != -1 ? (object)(double)found : ErrorValue.NotAvailable;
						}
						found = index;
					}
				}
			}
			index++;
		}
		// Type 0 reaches this point only when no exact match was found.
		if (A_6 == 0 || found == -1)
		{
			return ErrorValue.NotAvailable;
		}
		return (double)found;
	}
}
