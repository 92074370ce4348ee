/*
 * Works on rectangular cell ranges held as CellRange4 values, each with a zero-based first and
 * last row and column, and passed around in untyped ArrayLists of boxed values. Some methods
 * compare, intersect and slice ranges, some adjust a range when rows or columns are inserted or
 * deleted, and some parse and format comma-separated address lists, where -1 marks a side with no
 * row or column bound. The shift helpers work in layers. List walkers call a per-range splitter,
 * which sorts pieces into kept and moved lists that the caller owns. ShiftRangeBoth and
 * ShiftRangeLeft instead cut off strips and hand the strip crossing the area to ShiftRangeRows or
 * ShiftRangeBottom. CellRange4 is a value type, so every change happens on a copy and must be
 * written back or returned.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

internal class RangeOperations
{
	/// <summary>
	/// Folds cell into the first entry of ranges that it overlaps or touches edge to edge, or
	/// appends it when none qualifies. The loop stops at the first match, so only one entry can
	/// change and the list is not merged again afterwards.
	/// </summary>
	internal static void MergeCellIntoList(ArrayList ranges, CellRange4 cell)
	{
		bool flag = false;
		for (int i = 0; i < ranges.Count; i++)
		{
			CellRange4 range = (CellRange4)ranges[i];
			// The result is boxed, so null means the two ranges share no cell.
			object obj = RangeOperations.IntersectRangeOrNull(range, cell);
			if (obj != null)
			{
				CellRange4 intersection = (CellRange4)obj;
				// When cell lies wholly inside range, the entry stays as it was.
				if (RangeOperations.IsSameRange(intersection, cell))
				{
					ranges[i] = range;
				}
				else if (RangeOperations.IsSameRange(intersection, range))
				{
					// When range lies wholly inside cell, the larger cell takes its slot.
					ranges[i] = cell;
				}
				// Any overlap counts as handled, including a partial one where neither range
				// contains the other. In that case the list is left unchanged and cell is not
				// appended.
				flag = true;
				break;
			}
			// Sideways merging needs identical row spans, or the union would not be a rectangle.
			if (range.FirstRow == cell.FirstRow && range.LastRow == cell.LastRow)
			{
				// Cell begins in the column just after range ends, so range grows right. Example:
				// range columns 1..2 and cell columns 3..3 give 3 == 2+1, so LastColumn becomes 3.
				if (cell.FirstColumn == range.LastColumn + 1)
				{
					range.LastColumn = cell.LastColumn;
					// range is an unboxed copy, so the widened value must be stored back into the
					// list.
					ranges[i] = range;
					flag = true;
					break;
				}
				if (cell.LastColumn == range.FirstColumn + 1)
				{
					range.FirstColumn = cell.FirstColumn;
					ranges[i] = range;
					flag = true;
					break;
				}
			}
			else if (range.FirstColumn == cell.FirstColumn && range.LastColumn == cell.FirstColumn)
			{
				// Cell begins on the row just below range, so range grows down to the cell's last
				// row.
				if (cell.FirstRow == range.LastRow + 1)
				{
					range.LastRow = cell.LastRow;
					ranges[i] = range;
					flag = true;
					break;
				}
				if (cell.LastRow == range.FirstRow + 1)
				{
					range.FirstRow = cell.FirstRow;
					ranges[i] = range;
					flag = true;
					break;
				}
			}
		}
		// No entry absorbed the cell, so it becomes a separate entry.
		if (!flag)
		{
			ranges.Add(cell);
		}
	}

	/// <summary>
	/// Moves a range's row bounds for an insert (count &gt; 0) or delete (count &lt; 0) of rows at
	/// index. Rows at or after index shift by count. Bounds that land inside a deleted block are
	/// clamped to its edges.
	/// </summary>
	internal static CellRange4 ClipRows(CellRange4 range, int index, int count, ref bool removed)
	{
		// The zero-count path returns before removed is written, so the caller's earlier value
		// stands.
		if (count == 0)
		{
			return range;
		}
		// The deleted rows are index..index-count-1. Example: index 5, count -3 deletes 5..7; a
		// range 5..7 gives 5 >= 5 and 7 >= 7, so it is dropped whole.
		if (count < 0 && range.FirstRow >= index && index - count - 1 >= range.LastRow)
		{
			removed = true;
			return range;
		}
		if (range.FirstRow >= index)
		{
			// Example: range 6..10 with index 5, count -3 gives FirstRow 3, below index, so it is
			// clamped to 5.
			range.FirstRow = range.FirstRow + count;
			if (range.FirstRow < index)
			{
				range.FirstRow = index;
			}
			// An insertion that pushes the top past the last row index 1048575 leaves nothing on
			// the sheet.
			if (range.FirstRow > 1048575)
			{
				removed = true;
				return range;
			}
		}
		if (range.LastRow >= index)
		{
			// Continuing the example, LastRow 10 becomes 7, so the range ends as 5..7.
			range.LastRow = range.LastRow + count;
			if (range.LastRow > 1048575)
			{
				// An insertion never lets the bottom pass the last row index. The range is
				// truncated instead.
				range.LastRow = 1048575;
			}
			else if (range.LastRow < index)
			{
				// Example: range 3..6 with index 5, count -3 gives LastRow 3, below index, so it
				// becomes 4 and the range is 3..4.
				range.LastRow = index - 1;
			}
		}
		// Every surviving path ends here, with removed reset to false.
		removed = false;
		return range;
	}

	/// <summary>
	/// Column counterpart of ClipRows, with the same rules and 16383 as the last column index.
	/// </summary>
	internal static CellRange4 ClipColumns(CellRange4 range, int index, int count, ref bool removed)
	{
		if (count == 0)
		{
			return range;
		}
		// The deleted columns are index..index-count-1. A range entirely inside them is dropped.
		if (count < 0 && range.FirstColumn >= index && index - count - 1 >= range.LastColumn)
		{
			removed = true;
			return range;
		}
		if (range.FirstColumn >= index)
		{
			// The first column shifts and is clamped to index if it falls inside a deleted block.
			range.FirstColumn = range.FirstColumn + count;
			if (range.FirstColumn < index)
			{
				range.FirstColumn = index;
			}
			if (range.FirstColumn > 16383)
			{
				removed = true;
				return range;
			}
		}
		if (range.LastColumn >= index)
		{
			// The last column shifts, then is clamped to the sheet limit on insert or to index-1
			// on delete.
			range.LastColumn = range.LastColumn + count;
			if (range.LastColumn > 16383)
			{
				range.LastColumn = 16383;
			}
			else if (range.LastColumn < index)
			{
				range.LastColumn = index - 1;
			}
		}
		removed = false;
		return range;
	}

	/// <summary>
	/// Equal only when all four bounds match exactly.
	/// </summary>
	internal static bool IsSameRange(CellRange4 first, CellRange4 second)
	{
		return first.FirstRow == second.FirstRow && first.LastRow == second.LastRow && first.FirstColumn == second.FirstColumn && first.LastColumn == second.LastColumn;
	}

	internal static bool RangesOverlap(CellRange4 outer, CellRange4 inner)
	{
		object obj = RangeOperations.IntersectRangeOrNull(outer, inner);
		if (obj == null)
		{
			return true;
		}
		// When the ranges do intersect, the result is whether outer contains inner on both axes.
		return outer.FirstRow <= inner.FirstRow && outer.LastRow >= inner.LastRow && outer.FirstColumn <= inner.FirstColumn && outer.LastColumn >= inner.LastColumn;
	}

	/// <summary>
	/// Takes the smallest first bounds and the largest last bounds, which gives the smallest range
	/// covering both inputs. Example: rows 1..2, columns 1..2 with rows 4..5, columns 3..4 yields
	/// rows 1..5, columns 1..4.
	/// </summary>
	internal static CellRange4 IntersectRange(CellRange4 first, CellRange4 second)
	{
		int num = Math.Min(first.FirstRow, second.FirstRow);
		int num2 = Math.Max(first.LastRow, second.LastRow);
		int num3 = Math.Min(first.FirstColumn, second.FirstColumn);
		int num4 = Math.Max(first.LastColumn, second.LastColumn);
		CellRange4 result = default(CellRange4);
		result.FirstRow = num;
		result.FirstColumn = num3;
		result.LastRow = num2;
		result.LastColumn = num4;
		return result;
	}

	/// <summary>
	/// The overlap runs from the larger first bound to the smaller last bound on each axis.
	/// Example: rows 1..5 and 3..8 overlap in 3..5. If either axis comes out empty, the method
	/// returns null, otherwise a boxed CellRange4 that callers unbox.
	/// </summary>
	internal static object IntersectRangeOrNull(CellRange4 first, CellRange4 second)
	{
		int num = Math.Max(first.FirstRow, second.FirstRow);
		int num2 = Math.Min(first.LastRow, second.LastRow);
		int num3 = Math.Max(first.FirstColumn, second.FirstColumn);
		int num4 = Math.Min(first.LastColumn, second.LastColumn);
		object result = null;
		if (num <= num2 && num3 <= num4)
		{
			CellRange4 range = default(CellRange4);
			range.FirstRow = num;
			range.LastRow = num2;
			range.FirstColumn = num3;
			range.LastColumn = num4;
			result = range;
		}
		return result;
	}

	/// <summary>
	/// Returns the part of source inside rows start..start+count-1, keeping source's columns, or
	/// null when that row window misses source.
	/// </summary>
	internal static object SliceRows(CellRange4 source, int start, int count)
	{
		// num is the last row of the requested window.
		int num = start + count - 1;
		CellRange4 range = default(CellRange4);
		range.FirstColumn = source.FirstColumn;
		range.LastColumn = source.LastColumn;
		// The window starts above source, so the slice begins at source's top. Example: source
		// rows 2..9 with start 0, count 2 gives num 1 < 2, so null.
		if (start < source.FirstRow)
		{
			if (num < source.FirstRow)
			{
				return null;
			}
			range.FirstRow = source.FirstRow;
			if (num > source.LastRow)
			{
				range.LastRow = source.LastRow;
			}
			else
			{
				range.LastRow = num;
			}
		}
		else
		{
			// The window starts inside or below source. Example: source rows 2..9 with start 5,
			// count 10 gives num 14, clamped to 9, so rows 5..9.
			if (start > source.LastRow)
			{
				return null;
			}
			range.FirstRow = start;
			if (num > source.LastRow)
			{
				range.LastRow = source.LastRow;
			}
			else
			{
				range.LastRow = num;
			}
		}
		return range;
	}

	/// <summary>
	/// Column counterpart of SliceRows: it keeps source's rows and returns null when the column
	/// window misses source.
	/// </summary>
	internal static object SliceColumns(CellRange4 source, int start, int count)
	{
		int num = start + count - 1;
		CellRange4 range = default(CellRange4);
		range.FirstRow = source.FirstRow;
		range.LastRow = source.LastRow;
		if (start < source.FirstColumn)
		{
			if (num < source.FirstColumn)
			{
				return null;
			}
			range.FirstColumn = source.FirstColumn;
			if (num > source.LastColumn)
			{
				range.LastColumn = source.LastColumn;
			}
			else
			{
				range.LastColumn = num;
			}
		}
		else
		{
			if (start > source.LastColumn)
			{
				return null;
			}
			range.FirstColumn = start;
			if (num > source.LastColumn)
			{
				range.LastColumn = source.LastColumn;
			}
			else
			{
				range.LastColumn = num;
			}
		}
		return range;
	}

	/// <summary>
	/// Parses a reference list into boxed CellRange4 values through ParseRange.
	/// </summary>
	internal static ArrayList ParseRefList(string text)
	{
		ArrayList arrayList = new ArrayList();
		// Text without a comma is taken as one address.
		if (text.IndexOf(',') == -1)
		{
			arrayList.Add(RangeOperations.ParseRange(text));
		}
		else
		{
			// Comma-separated text is split by CellValueHelper.SplitCsvLine. If that returns null,
			// the whole text is parsed as a single address.
			string[] array = CellValueHelper.SplitCsvLine(text);
			if (array != null)
			{
				for (int i = 0; i < array.Length; i++)
				{
					arrayList.Add(RangeOperations.ParseRange(array[i]));
				}
			}
			else
			{
				arrayList.Add(RangeOperations.ParseRange(text));
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Writes ranges as a comma-separated list, turning zero-based rows into one-based numbers.
	/// </summary>
	internal static string FormatRangeList(ArrayList ranges, bool absolute)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < ranges.Count; i++)
		{
			CellRange4 range = (CellRange4)ranges[i];
			// A -1 column, as ParseRange stores for row-only input, gives a whole-row form.
			// Example: rows 0..2 become "$1:$3".
			if (range.FirstColumn == -1 || range.LastColumn == -1)
			{
				stringBuilder.Append('$');
				stringBuilder.Append(range.FirstRow + 1);
				stringBuilder.Append(':');
				stringBuilder.Append('$');
				stringBuilder.Append(range.LastRow + 1);
			}
			else if (range.FirstRow == -1 || range.LastRow == -1)
			{
				stringBuilder.Append('$');
				stringBuilder.Append(DateConverter3.GetColumnName(range.FirstColumn));
				stringBuilder.Append(':');
				stringBuilder.Append('$');
				stringBuilder.Append(DateConverter3.GetColumnName(range.LastColumn));
			}
			else if (absolute)
			{
				// The absolute form puts '$' before each column name and each row number.
				stringBuilder.Append('$');
				stringBuilder.Append(DateConverter3.GetColumnName(range.FirstColumn));
				stringBuilder.Append('$');
				stringBuilder.Append(range.FirstRow + 1);
				stringBuilder.Append(':');
				stringBuilder.Append('$');
				stringBuilder.Append(DateConverter3.GetColumnName(range.LastColumn));
				stringBuilder.Append('$');
				stringBuilder.Append(range.LastRow + 1);
			}
			else
			{
				// The relative form joins the two corner names from DateConverter3.GetCellName
				// with ':'.
				stringBuilder.Append(DateConverter3.GetCellName(range.FirstRow, range.FirstColumn));
				stringBuilder.Append(':');
				stringBuilder.Append(DateConverter3.GetCellName(range.LastRow, range.LastColumn));
			}
			// The comma goes only between items, so no separator trails the list.
			if (i != ranges.Count - 1)
			{
				stringBuilder.Append(',');
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Parses one address into a CellRange4. A hyphen or en dash between two parts marks a span,
	/// and without one the address is a single cell.
	/// </summary>
	internal static CellRange4 ParseRange(string address)
	{
		string text = "";
		Regex regex = new Regex("(-|–)+");
		string text2 = "";
		address = address.Replace(regex.ToString(), "");
		regex = new Regex("(-|–)+");
		// The first run of hyphen or en dash characters splits the text into its left and right
		// parts.
		Match match = regex.Match(address);
		CellRange4 result = default(CellRange4);
		int row;
		int column;
		if (match.Success)
		{
			// The right part starts one character after the match begins. An empty left part makes
			// text[0] below throw.
			text = address.Substring(0, match.Index).Trim();
			text2 = address.Substring(match.Index + 1).Trim();
			// A leading digit means a row span such as "3-5". It becomes rows 2..4, with both
			// columns set to -1 to mark whole rows. int.Parse throws on non-numeric parts.
			if (char.IsDigit(text[0]))
			{
				result.FirstRow = int.Parse(text) - 1;
				result.LastColumn = (result.FirstColumn = -1);
				result.LastRow = int.Parse(text2) - 1;
			}
			else if (char.IsLetter(text[text.Length - 1]))
			{
				// A trailing letter means a column span. Both rows become -1, and the columns come
				// from DateConverter3.GetColumnIndex.
				result.LastRow = (result.FirstRow = -1);
				result.FirstColumn = DateConverter3.GetColumnIndex(text);
				result.LastColumn = DateConverter3.GetColumnIndex(text2);
			}
			else
			{
				// Otherwise both parts are cell names, giving the two corners.
				DateConverter3.ParseCellName(text, out row, out column);
				result.FirstRow = row;
				result.FirstColumn = column;
				DateConverter3.ParseCellName(text2, out row, out column);
				result.LastRow = row;
				result.LastColumn = column;
			}
		}
		else
		{
			// With no separator, the address is one cell, so first and last are equal on both
			// axes.
			DateConverter3.ParseCellName(address, out row, out column);
			result.LastRow = (result.FirstRow = row);
			result.LastColumn = (result.FirstColumn = column);
		}
		return result;
	}

	/// <summary>
	/// Writes only the column bounds of each range, as "X:Y" or "$X:$Y", comma-separated. Row
	/// bounds are ignored.
	/// </summary>
	internal static string FormatCellList(ArrayList ranges, bool absolute)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < ranges.Count; i++)
		{
			CellRange4 range = (CellRange4)ranges[i];
			if (absolute)
			{
				stringBuilder.Append('$');
				stringBuilder.Append(DateConverter3.GetColumnName(range.FirstColumn));
				stringBuilder.Append(':');
				stringBuilder.Append('$');
				stringBuilder.Append(DateConverter3.GetColumnName(range.LastColumn));
			}
			else
			{
				stringBuilder.Append(DateConverter3.GetColumnName(range.FirstColumn));
				stringBuilder.Append(':');
				stringBuilder.Append(DateConverter3.GetColumnName(range.LastColumn));
			}
			if (i != ranges.Count - 1)
			{
				stringBuilder.Append(',');
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Parses a comma-separated list of column spans ("X:Y") or single columns into ranges that
	/// carry a fixed row span.
	/// </summary>
	internal static ArrayList ParseCellList(string text)
	{
		ArrayList arrayList = new ArrayList();
		text = text.Replace(new Regex("(-|–)+").ToString(), "");
		string[] array = text.Split(new char[]
		{
			','
		});
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != null)
			{
				CellRange4 range = default(CellRange4);
				range.FirstRow = 0;
				range.LastRow = 16383;
				if (array[i].IndexOf(':') != -1)
				{
					// Only the first two ':'-separated parts are read.
					string[] array2 = array[i].Split(new char[]
					{
						':'
					});
					range.FirstColumn = DateConverter3.GetColumnIndex(array2[0]);
					range.LastColumn = DateConverter3.GetColumnIndex(array2[1]);
				}
				else
				{
					// A single column gives a range one column wide.
					range.LastColumn = (range.FirstColumn = DateConverter3.GetColumnIndex(array[i]));
				}
				arrayList.Add(range);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Writes only the row bounds, one-based and comma-separated. Example: rows 0..4 give "1:5", or
	/// "$1:$5" when absolute.
	/// </summary>
	internal static string FormatRowList(ArrayList ranges, bool absolute)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < ranges.Count; i++)
		{
			CellRange4 range = (CellRange4)ranges[i];
			if (absolute)
			{
				stringBuilder.Append('$');
				stringBuilder.Append(range.FirstRow + 1);
				stringBuilder.Append(':');
				stringBuilder.Append('$');
				stringBuilder.Append(range.LastRow + 1);
			}
			else
			{
				stringBuilder.Append(range.FirstRow + 1);
				stringBuilder.Append(':');
				stringBuilder.Append(range.LastRow + 1);
			}
			if (i != ranges.Count - 1)
			{
				stringBuilder.Append(',');
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reverse of FormatRowList: "1:5" becomes rows 0..4 and "3" becomes 2..2, each with a fixed
	/// column span. int.Parse accepts spaces around a number but throws on other characters.
	/// </summary>
	internal static ArrayList ParseRowList(string text)
	{
		ArrayList arrayList = new ArrayList();
		text = text.Replace(new Regex("(-|–)+").ToString(), "");
		string[] array = text.Split(new char[]
		{
			','
		});
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != null)
			{
				CellRange4 range = default(CellRange4);
				range.FirstColumn = 0;
				range.LastColumn = 1048575;
				if (array[i].IndexOf(':') != -1)
				{
					string[] array2 = array[i].Split(new char[]
					{
						':'
					});
					range.FirstRow = int.Parse(array2[0]) - 1;
					range.LastRow = int.Parse(array2[1]) - 1;
				}
				else
				{
					range.LastRow = (range.FirstRow = int.Parse(array[i]) - 1);
				}
				arrayList.Add(range);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Splits range at area's column edges and moves the part of the middle strip from
	/// area.FirstRow downward by offset rows. The side strips keep their place. Example: range rows
	/// 2..10, columns 0..5, with area at row 4, columns 2..3 and offset 3. The result is columns
	/// 0..1 and 4..5 unchanged, columns 2..3 rows 2..3 unchanged, and columns 2..3 moved to rows
	/// 7..13.
	/// </summary>
	internal static ArrayList SplitRangeByRows(CellRange4 area, int offset, CellRange4 range, out bool changed)
	{
		ArrayList arrayList = new ArrayList();
		// No shared column, or an area starting below the range, leaves the range untouched: the
		// list is empty and changed is false.
		if (area.FirstColumn > range.LastColumn || area.LastColumn < range.FirstColumn || area.FirstRow > range.LastRow)
		{
			changed = false;
			return arrayList;
		}
		CellRange4 part;
		// area starts right of range's first column, so a left strip outside area exists.
		if (area.FirstColumn > range.FirstColumn)
		{
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = range.LastRow;
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = area.FirstColumn - 1;
			arrayList.Add(part);
			// area also ends before range's last column, so a right strip exists as well.
			if (area.LastColumn < range.LastColumn)
			{
				part = default(CellRange4);
				part.FirstRow = range.FirstRow;
				part.LastRow = range.LastRow;
				part.FirstColumn = area.LastColumn + 1;
				part.LastColumn = range.LastColumn;
				arrayList.Add(part);
				// Rows above area.FirstRow stay put, and the rest of the middle strip moves.
				if (area.FirstRow > range.FirstRow)
				{
					part = default(CellRange4);
					part.FirstColumn = area.FirstColumn;
					part.LastColumn = area.LastColumn;
					part.FirstRow = range.FirstRow;
					part.LastRow = area.FirstRow - 1;
					arrayList.Add(part);
					part = default(CellRange4);
					part.FirstColumn = area.FirstColumn;
					part.LastColumn = area.LastColumn;
					part.FirstRow = area.FirstRow + offset;
					part.LastRow = range.LastRow + offset;
					arrayList.Add(part);
				}
				else
				{
					// area starts at or above range's top, so the whole middle strip moves.
					part = default(CellRange4);
					part.FirstColumn = area.FirstColumn;
					part.LastColumn = area.LastColumn;
					part.FirstRow = range.FirstRow + offset;
					part.LastRow = range.LastRow + offset;
					arrayList.Add(part);
				}
			}
			else if (area.FirstRow > range.FirstRow)
			{
				// There is no right strip, so the middle strip reaches range's last column.
				part = default(CellRange4);
				part.FirstColumn = area.FirstColumn;
				part.LastColumn = range.LastColumn;
				part.FirstRow = range.FirstRow;
				part.LastRow = area.FirstRow - 1;
				arrayList.Add(part);
				part = default(CellRange4);
				part.FirstColumn = area.FirstColumn;
				part.LastColumn = range.LastColumn;
				part.FirstRow = area.FirstRow + offset;
				part.LastRow = range.LastRow + offset;
				arrayList.Add(part);
			}
			else
			{
				part = default(CellRange4);
				part.FirstColumn = area.FirstColumn;
				part.LastColumn = range.LastColumn;
				part.FirstRow = range.FirstRow + offset;
				part.LastRow = range.LastRow + offset;
				arrayList.Add(part);
			}
			changed = true;
			return arrayList;
		}
		// area starts at or left of range's first column but ends inside it. The strip up to
		// area.LastColumn is split or moved, and the strip to its right stays.
		if (area.LastColumn < range.LastColumn)
		{
			if (area.FirstRow > range.FirstRow)
			{
				part = default(CellRange4);
				part.FirstRow = range.FirstRow;
				part.LastRow = area.FirstRow - 1;
				part.FirstColumn = range.FirstColumn;
				part.LastColumn = area.LastColumn;
				arrayList.Add(part);
				part = default(CellRange4);
				part.FirstColumn = range.FirstColumn;
				part.LastColumn = area.LastColumn;
				part.FirstRow = area.FirstRow + offset;
				part.LastRow = range.LastRow + offset;
				arrayList.Add(part);
			}
			else
			{
				part = default(CellRange4);
				part.FirstColumn = range.FirstColumn;
				part.LastColumn = area.LastColumn;
				part.FirstRow = range.FirstRow + offset;
				part.LastRow = range.LastRow + offset;
				arrayList.Add(part);
			}
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = range.LastRow;
			part.FirstColumn = area.LastColumn + 1;
			part.LastColumn = range.LastColumn;
			arrayList.Add(part);
			changed = true;
			return arrayList;
		}
		// area spans all of range's columns, so range is cut by rows alone.
		if (area.FirstRow > range.FirstRow)
		{
			part = default(CellRange4);
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = range.LastColumn;
			part.FirstRow = range.FirstRow;
			part.LastRow = area.FirstRow - 1;
			arrayList.Add(part);
			part = default(CellRange4);
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = range.LastColumn;
			part.FirstRow = area.FirstRow + offset;
			part.LastRow = range.LastRow + offset;
			arrayList.Add(part);
			changed = true;
			return arrayList;
		}
		// range is a by-value copy, so shifting it here does not touch the caller's value.
		range.FirstRow = range.FirstRow + offset;
		range.LastRow = range.LastRow + offset;
		arrayList.Add(range);
		changed = true;
		return arrayList;
	}

	/// <summary>
	/// Like SplitRangeByRows, but the middle strip stays one piece. It stretches by offset when
	/// area starts below its top and moves whole otherwise. largeGrid picks the last row index
	/// 1048575 or 65535.
	/// </summary>
	internal static ArrayList SplitRangeAlongAxis(bool largeGrid, CellRange4 area, int offset, CellRange4 range, out bool changed)
	{
		ArrayList arrayList = new ArrayList();
		if (area.FirstColumn > range.LastColumn || area.LastColumn < range.FirstColumn || area.FirstRow > range.LastRow)
		{
			changed = false;
			return arrayList;
		}
		int maxRow = largeGrid ? 1048575 : 65535;
		// A range from row 0 to the last row spans every row. It is left alone, with an empty list
		// and changed false.
		if (range.FirstRow == 0 && range.LastRow >= maxRow)
		{
			changed = false;
			return arrayList;
		}
		CellRange4 part;
		if (area.FirstColumn > range.FirstColumn)
		{
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = range.LastRow;
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = area.FirstColumn - 1;
			arrayList.Add(part);
			if (area.LastColumn < range.LastColumn)
			{
				part = default(CellRange4);
				part.FirstColumn = area.FirstColumn;
				part.LastColumn = area.LastColumn;
				// Starting below the top, the strip keeps its first row and only its last row
				// grows by offset.
				if (area.FirstRow > range.FirstRow)
				{
					part.FirstRow = range.FirstRow;
					part.LastRow = range.LastRow + offset;
				}
				else
				{
					part.FirstRow = range.FirstRow + offset;
					part.LastRow = range.LastRow + offset;
					// A moved strip is capped at 65535 only here and at the whole-range case
					// below.
					if (!largeGrid && part.LastRow > 65535)
					{
						part.LastRow = 65535;
					}
				}
				arrayList.Add(part);
				part = default(CellRange4);
				part.FirstRow = range.FirstRow;
				part.LastRow = range.LastRow;
				part.FirstColumn = area.LastColumn + 1;
				part.LastColumn = range.LastColumn;
				arrayList.Add(part);
			}
			else
			{
				part = default(CellRange4);
				part.FirstColumn = area.FirstColumn;
				part.LastColumn = range.LastColumn;
				if (area.FirstRow > range.FirstRow)
				{
					part.FirstRow = range.FirstRow;
					part.LastRow = range.LastRow + offset;
				}
				else
				{
					part.FirstRow = range.FirstRow + offset;
					part.LastRow = range.LastRow + offset;
				}
				arrayList.Add(part);
			}
			changed = true;
			return arrayList;
		}
		if (area.LastColumn < range.LastColumn)
		{
			part = default(CellRange4);
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = area.LastColumn;
			if (area.FirstRow > range.LastRow)
			{
				part.FirstRow = range.FirstRow;
				part.LastRow = range.LastRow + offset;
			}
			else
			{
				part.FirstRow = range.FirstRow + offset;
				part.LastRow = range.LastRow + offset;
			}
			arrayList.Add(part);
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = range.LastRow;
			part.FirstColumn = area.LastColumn + 1;
			part.LastColumn = range.LastColumn;
			arrayList.Add(part);
			changed = true;
			return arrayList;
		}
		// area covers all of range's columns, so the whole range stretches or moves.
		if (area.FirstRow > range.FirstRow)
		{
			range.LastRow = range.LastRow + offset;
		}
		else
		{
			range.FirstRow = range.FirstRow + offset;
			range.LastRow = range.LastRow + offset;
			// Example: with a small grid, rows 65530..65534 moved by 5 become 65535..65539, so
			// LastRow is capped to 65535.
			if (range.LastRow > maxRow)
			{
				range.LastRow = maxRow;
			}
		}
		arrayList.Add(range);
		changed = true;
		return arrayList;
	}

	/// <summary>
	/// Runs ShiftRangeParts on every range. kept and moved gather pieces across all ranges and are
	/// never cleared here.
	/// </summary>
	internal static void ShiftEachRange(ArrayList ranges, bool largeGrid, CellRange4 area, int offset, ArrayList kept, ArrayList moved)
	{
		for (int i = 0; i < ranges.Count; i++)
		{
			RangeOperations.ShiftRangeParts(largeGrid, area, offset, (CellRange4)ranges[i], kept, moved);
		}
	}

	/// <summary>
	/// Runs ShiftRangeBoth on every range, gathering into the same caller-owned lists.
	/// </summary>
	internal static void ProcessRangeList(ArrayList ranges, bool largeGrid, CellRange4 area, int offset, ArrayList kept, ArrayList moved)
	{
		for (int i = 0; i < ranges.Count; i++)
		{
			RangeOperations.ShiftRangeBoth(largeGrid, area, offset, (CellRange4)ranges[i], kept, moved);
		}
	}

	/// <summary>
	/// Same geometry as SplitRangeAlongAxis, without its row cap. Each piece is routed: pieces that
	/// keep their top row, stretched ones included, go to kept. Pieces whose first and last rows
	/// both shift go to moved.
	/// </summary>
	internal static void ShiftRangeParts(bool largeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList kept, ArrayList moved)
	{
		if (area.FirstColumn > range.LastColumn || area.LastColumn < range.FirstColumn || area.FirstRow > range.LastRow)
		{
			kept.Add(range);
			return;
		}
		// A range spanning every row is kept whole.
		if (range.FirstRow == 0 && range.LastRow >= (largeGrid ? 1048575 : 65535))
		{
			kept.Add(range);
			return;
		}
		CellRange4 part;
		if (area.FirstColumn > range.FirstColumn)
		{
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = range.LastRow;
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = area.FirstColumn - 1;
			// The strip left of area does not move.
			kept.Add(part);
			if (area.LastColumn < range.LastColumn)
			{
				part = default(CellRange4);
				part.FirstColumn = area.FirstColumn;
				part.LastColumn = area.LastColumn;
				if (area.FirstRow > range.FirstRow)
				{
					part.FirstRow = range.FirstRow;
					part.LastRow = range.LastRow + offset;
					kept.Add(part);
				}
				else
				{
					part.FirstRow = range.FirstRow + offset;
					part.LastRow = range.LastRow + offset;
					moved.Add(part);
				}
				part = default(CellRange4);
				part.FirstRow = range.FirstRow;
				part.LastRow = range.LastRow;
				part.FirstColumn = area.LastColumn + 1;
				part.LastColumn = range.LastColumn;
				// The strip right of area does not move.
				kept.Add(part);
			}
			else
			{
				part = default(CellRange4);
				part.FirstColumn = area.FirstColumn;
				part.LastColumn = range.LastColumn;
				if (area.FirstRow > range.FirstRow)
				{
					part.FirstRow = range.FirstRow;
					part.LastRow = range.LastRow + offset;
					kept.Add(part);
				}
				else
				{
					part.FirstRow = range.FirstRow + offset;
					part.LastRow = range.LastRow + offset;
					moved.Add(part);
				}
			}
			return;
		}
		if (area.LastColumn < range.LastColumn)
		{
			part = default(CellRange4);
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = area.LastColumn;
			if (area.FirstRow > range.LastRow)
			{
				part.FirstRow = range.FirstRow;
				part.LastRow = range.LastRow + offset;
				kept.Add(part);
			}
			else
			{
				part.FirstRow = range.FirstRow + offset;
				part.LastRow = range.LastRow + offset;
				moved.Add(part);
			}
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = range.LastRow;
			part.FirstColumn = area.LastColumn + 1;
			part.LastColumn = range.LastColumn;
			kept.Add(part);
			return;
		}
		// area covers all columns and starts below the top, so the range stretches and stays in
		// kept.
		if (area.FirstRow > range.FirstRow)
		{
			range.LastRow = range.LastRow + offset;
			kept.Add(range);
			return;
		}
		// Otherwise the whole range shifts and is reported as moved.
		range.FirstRow = range.FirstRow + offset;
		range.LastRow = range.LastRow + offset;
		moved.Add(range);
	}

	/// <summary>
	/// Handles a strip already cut to area's columns. Pieces are shifted up by offset, subtracted
	/// here, into moved.
	/// </summary>
	internal static void ShiftRangeRows(bool largeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList kept, ArrayList moved)
	{
		// area starts at or above the strip's top row.
		if (area.FirstRow <= range.FirstRow)
		{
			// area ends above the strip, so the whole strip moves up.
			if (area.LastRow < range.FirstRow)
			{
				range.FirstRow = range.FirstRow - offset;
				range.LastRow = range.LastRow - offset;
				moved.Add(range);
			}
			else if (area.LastRow < range.LastRow)
			{
				// area ends inside the strip, so only the rows below area survive, moved up.
				// Example: area rows 3..5, offset 3 and strip rows 4..10 leave rows 6..10, which
				// become 3..7. A strip fully inside area's rows adds nothing and so disappears.
				CellRange4 part = CellRange4.FromCoordinates(area.LastRow + 1, range.FirstColumn, range.LastRow, range.LastColumn);
				part.FirstRow = part.FirstRow - offset;
				part.LastRow = part.LastRow - offset;
				moved.Add(part);
			}
		}
		else if (area.LastColumn >= range.LastColumn)
		{
			// When area starts below the strip's top and reaches its last column, the strip is cut
			// to end just before area.FirstColumn.
			range.LastColumn = area.FirstColumn - 1;
			moved.Add(range);
		}
		else
		{
			// Otherwise the strip's last column is reduced by offset.
			range.LastColumn = range.LastColumn - offset;
			moved.Add(range);
		}
	}

	/// <summary>
	/// Cuts range into a left strip and a right strip, both kept, and the strip within area's
	/// columns, which goes through ShiftRangeRows. The guards match ShiftRangeParts.
	/// </summary>
	internal static void ShiftRangeBoth(bool largeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList kept, ArrayList moved)
	{
		if (area.FirstColumn > range.LastColumn || area.LastColumn < range.FirstColumn || area.FirstRow > range.LastRow)
		{
			kept.Add(range);
			return;
		}
		if (range.FirstRow == 0 && range.LastRow >= (largeGrid ? 1048575 : 65535))
		{
			kept.Add(range);
			return;
		}
		if (area.FirstColumn > range.FirstColumn)
		{
			CellRange4 left = CellRange4.FromCoordinates(range.FirstRow, range.FirstColumn, range.LastRow, area.FirstColumn - 1);
			kept.Add(left);
			// rest starts as everything from area.FirstColumn rightward.
			CellRange4 rest = CellRange4.FromCoordinates(range.FirstRow, area.FirstColumn, range.LastRow, range.LastColumn);
			if (area.LastColumn < range.LastColumn)
			{
				CellRange4 middle = CellRange4.FromCoordinates(range.FirstRow, area.FirstColumn, range.LastRow, area.LastColumn);
				RangeOperations.ShiftRangeRows(largeGrid, area, offset, middle, kept, moved);
				// With a right strip present, rest is trimmed to start after area and becomes that
				// kept strip.
				rest.FirstColumn = area.LastColumn + 1;
				kept.Add(rest);
			}
			else
			{
				RangeOperations.ShiftRangeRows(largeGrid, area, offset, rest, kept, moved);
			}
		}
		else if (area.LastColumn < range.LastColumn)
		{
			// area starts at or left of range, so only the columns up to area.LastColumn are
			// shifted.
			CellRange4 inside = CellRange4.FromCoordinates(range.FirstRow, range.FirstColumn, range.LastRow, area.LastColumn);
			RangeOperations.ShiftRangeRows(largeGrid, area, offset, inside, kept, moved);
			CellRange4 right = CellRange4.FromCoordinates(range.FirstRow, area.LastColumn + 1, range.LastRow, range.LastColumn);
			kept.Add(right);
		}
		else
		{
			RangeOperations.ShiftRangeRows(largeGrid, area, offset, range, kept, moved);
		}
	}

	/// <summary>
	/// Cuts range into horizontal bands at area's top and bottom rows: above area, within area's
	/// rows, and below it. Columns stay range's. Example: range rows 0..9 and area rows 3..5 give
	/// 0..2, 3..5 and 6..9.
	/// </summary>
	internal static ArrayList DifferenceRanges(CellRange4 area, CellRange4 range, out bool changed)
	{
		ArrayList arrayList = new ArrayList();
		// No shared rows, or an area starting right of range, gives an empty list with changed
		// false.
		if (area.FirstRow > range.LastRow || area.LastRow < range.FirstRow || area.FirstColumn > range.LastColumn)
		{
			changed = false;
			return arrayList;
		}
		CellRange4 part;
		if (area.FirstRow > range.FirstRow)
		{
			part = default(CellRange4);
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = range.LastColumn;
			part.FirstRow = range.FirstRow;
			part.LastRow = area.FirstRow - 1;
			arrayList.Add(part);
			if (area.LastRow < range.LastRow)
			{
				part = default(CellRange4);
				part.FirstRow = area.FirstRow;
				part.LastRow = area.LastRow;
				part.FirstColumn = range.FirstColumn;
				part.LastColumn = range.LastColumn;
				arrayList.Add(part);
				part = default(CellRange4);
				part.FirstColumn = range.FirstColumn;
				part.LastColumn = range.LastColumn;
				part.FirstRow = area.LastRow + 1;
				part.LastRow = range.LastRow;
				arrayList.Add(part);
			}
			else
			{
				part = default(CellRange4);
				part.FirstRow = area.FirstRow;
				part.LastRow = range.LastRow;
				part.FirstColumn = range.FirstColumn;
				part.LastColumn = range.LastColumn;
				arrayList.Add(part);
			}
			changed = true;
			return arrayList;
		}
		// area starts at or above range's top and ends inside it, so there are two bands.
		if (area.LastRow < range.LastRow)
		{
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = area.LastRow;
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = range.LastColumn;
			arrayList.Add(part);
			part = default(CellRange4);
			part.FirstRow = area.LastRow + 1;
			part.LastRow = range.LastRow;
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = range.LastColumn;
			arrayList.Add(part);
			changed = true;
			return arrayList;
		}
		// area spans all of range's rows, so nothing is cut: the list is empty and changed is
		// false.
		changed = false;
		return arrayList;
	}

	/// <summary>
	/// Cuts range into vertical strips at area's left and right columns, keeping range's rows.
	/// Example: columns 0..9 with area columns 2..4 give 0..1, 2..4 and 5..9.
	/// </summary>
	internal static ArrayList ExcludeRange(CellRange4 area, CellRange4 range, out bool changed)
	{
		ArrayList arrayList = new ArrayList();
		if (area.FirstColumn > range.LastColumn || area.LastColumn < range.FirstColumn || area.FirstRow > range.LastRow)
		{
			changed = false;
			return arrayList;
		}
		CellRange4 part;
		if (area.FirstColumn > range.FirstColumn)
		{
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = range.LastRow;
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = area.FirstColumn - 1;
			arrayList.Add(part);
			if (area.LastColumn < range.LastColumn)
			{
				part = default(CellRange4);
				part.FirstColumn = area.FirstColumn;
				part.LastColumn = area.LastColumn;
				part.FirstRow = range.FirstRow;
				part.LastRow = range.LastRow;
				arrayList.Add(part);
				part = default(CellRange4);
				part.FirstRow = range.FirstRow;
				part.LastRow = range.LastRow;
				part.FirstColumn = area.LastColumn + 1;
				part.LastColumn = range.LastColumn;
				arrayList.Add(part);
			}
			else
			{
				part = default(CellRange4);
				part.FirstColumn = area.FirstColumn;
				part.LastColumn = range.LastColumn;
				part.FirstRow = range.FirstRow;
				part.LastRow = range.LastRow;
				arrayList.Add(part);
			}
			changed = true;
			return arrayList;
		}
		if (area.LastColumn < range.LastColumn)
		{
			part = default(CellRange4);
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = area.LastColumn;
			part.FirstRow = range.FirstRow;
			part.LastRow = range.LastRow;
			arrayList.Add(part);
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = range.LastRow;
			part.FirstColumn = area.LastColumn + 1;
			part.LastColumn = range.LastColumn;
			arrayList.Add(part);
			changed = true;
			return arrayList;
		}
		// area spans every column of range: the list is empty but changed is true.
		changed = true;
		return arrayList;
	}

	/// <summary>
	/// Column counterpart of SplitRangeByRows. Bands above and below area's rows stay put. Within
	/// area's rows, the part left of area.FirstColumn stays and the rest shifts by offset columns.
	/// Example: range rows 0..9, columns 0..5, with area rows 2..4 from column 3 and offset 2,
	/// gives rows 0..1 and 5..9 unchanged, rows 2..4 columns 0..2, and rows 2..4 columns 5..7.
	/// </summary>
	internal static ArrayList SplitRangeByOffset(CellRange4 area, int offset, CellRange4 range, out bool changed)
	{
		ArrayList arrayList = new ArrayList();
		// Unlike SplitRangeByRows, a miss returns the original range inside the list, with changed
		// false.
		if (area.FirstRow > range.LastRow || area.LastRow < range.FirstRow || area.FirstColumn > range.LastColumn)
		{
			arrayList.Add(range);
			changed = false;
			return arrayList;
		}
		CellRange4 part;
		if (area.FirstRow > range.FirstRow)
		{
			part = default(CellRange4);
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = range.LastColumn;
			part.FirstRow = range.FirstRow;
			part.LastRow = area.FirstRow - 1;
			arrayList.Add(part);
			if (area.LastRow < range.LastRow)
			{
				part = default(CellRange4);
				part.FirstColumn = range.FirstColumn;
				part.LastColumn = range.LastColumn;
				part.FirstRow = area.LastRow + 1;
				part.LastRow = range.LastRow;
				arrayList.Add(part);
				if (area.FirstColumn > range.FirstColumn)
				{
					part = default(CellRange4);
					part.FirstRow = area.FirstRow;
					part.LastRow = area.LastRow;
					part.FirstColumn = range.FirstColumn;
					part.LastColumn = area.FirstColumn - 1;
					arrayList.Add(part);
					part = default(CellRange4);
					part.FirstRow = area.FirstRow;
					part.LastRow = area.LastRow;
					part.FirstColumn = area.FirstColumn + offset;
					part.LastColumn = range.LastColumn + offset;
					arrayList.Add(part);
				}
				else
				{
					part = default(CellRange4);
					part.FirstRow = area.FirstRow;
					part.LastRow = area.LastRow;
					part.FirstColumn = range.FirstColumn + offset;
					part.LastColumn = range.LastColumn + offset;
					arrayList.Add(part);
				}
			}
			else if (area.FirstColumn > range.FirstColumn)
			{
				part = default(CellRange4);
				part.FirstRow = area.FirstRow;
				part.LastRow = range.LastRow;
				part.FirstColumn = range.FirstColumn;
				part.LastColumn = area.FirstColumn - 1;
				arrayList.Add(part);
				part = default(CellRange4);
				part.FirstRow = area.FirstRow;
				part.LastRow = range.LastRow;
				part.FirstColumn = area.FirstColumn + offset;
				part.LastColumn = range.LastColumn + offset;
				arrayList.Add(part);
			}
			else
			{
				part = default(CellRange4);
				part.FirstRow = area.FirstRow;
				part.LastRow = range.LastRow;
				part.FirstColumn = range.FirstColumn + offset;
				part.LastColumn = range.LastColumn + offset;
				arrayList.Add(part);
			}
			changed = true;
			return arrayList;
		}
		// area starts at or above range's top but ends inside it, so the band below area is kept
		// last.
		if (area.LastRow < range.LastRow)
		{
			if (area.FirstColumn > range.FirstColumn)
			{
				part = default(CellRange4);
				part.FirstRow = range.FirstRow;
				part.LastRow = area.LastRow;
				part.FirstColumn = range.FirstColumn;
				part.LastColumn = area.FirstColumn - 1;
				arrayList.Add(part);
				part = default(CellRange4);
				part.FirstRow = range.FirstRow;
				part.LastRow = area.LastRow;
				part.FirstColumn = area.FirstColumn + offset;
				part.LastColumn = range.LastColumn + offset;
				arrayList.Add(part);
			}
			else
			{
				part = default(CellRange4);
				part.FirstRow = range.FirstRow;
				part.LastRow = area.LastRow;
				part.FirstColumn = range.FirstColumn + offset;
				part.LastColumn = range.LastColumn + offset;
				arrayList.Add(part);
			}
			part = default(CellRange4);
			part.FirstRow = area.LastRow + 1;
			part.LastRow = range.LastRow;
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = range.LastColumn;
			arrayList.Add(part);
			changed = true;
			return arrayList;
		}
		// area spans all of range's rows but starts right of its first column.
		if (area.FirstColumn > range.FirstColumn)
		{
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = range.LastRow;
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = area.FirstColumn - 1;
			arrayList.Add(part);
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = range.LastRow;
			part.FirstColumn = area.FirstColumn + offset;
			part.LastColumn = range.LastColumn + offset;
			arrayList.Add(part);
			changed = true;
			return arrayList;
		}
		range.FirstColumn = range.FirstColumn + offset;
		range.LastColumn = range.LastColumn + offset;
		arrayList.Add(range);
		changed = true;
		return arrayList;
	}

	/// <summary>
	/// Runs ShiftRangeLeft on every range, gathering into caller-owned lists.
	/// </summary>
	internal static void ShiftRangeListRows(ArrayList ranges, bool largeGrid, CellRange4 area, int offset, ArrayList kept, ArrayList moved)
	{
		for (int i = 0; i < ranges.Count; i++)
		{
			RangeOperations.ShiftRangeLeft(largeGrid, area, offset, (CellRange4)ranges[i], kept, moved);
		}
	}

	/// <summary>
	/// Runs ShiftRangeTop on every range, gathering into caller-owned lists.
	/// </summary>
	internal static void ShiftRangeListColumns(ArrayList ranges, bool largeGrid, CellRange4 area, int offset, ArrayList kept, ArrayList moved)
	{
		for (int i = 0; i < ranges.Count; i++)
		{
			RangeOperations.ShiftRangeTop(largeGrid, area, offset, (CellRange4)ranges[i], kept, moved);
		}
	}

	/// <summary>
	/// Column-direction version of ShiftRangeParts. The bands above and below area's rows are kept.
	/// The band within area's rows stretches by offset columns, kept, when area starts right of the
	/// band's first column, and otherwise shifts by offset, moved. Example: range rows 0..9,
	/// columns 2..4, with area rows 3..5 from column 1 and offset 2, keeps rows 0..2 and 6..9 and
	/// moves rows 3..5 to columns 4..6.
	/// </summary>
	internal static void ShiftRangeTop(bool largeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList kept, ArrayList moved)
	{
		if (area.FirstRow > range.LastRow || area.LastRow < range.FirstRow || area.FirstColumn > range.LastColumn)
		{
			kept.Add(range);
			return;
		}
		// Only a range from column 0 to exactly the last column index (16383 or 255) counts as
		// full width and is kept whole.
		if (range.FirstColumn == 0 && range.LastColumn == (largeGrid ? 16383 : 255))
		{
			kept.Add(range);
			return;
		}
		CellRange4 part;
		if (area.FirstRow > range.FirstRow)
		{
			part = default(CellRange4);
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = range.LastColumn;
			part.FirstRow = range.FirstRow;
			part.LastRow = area.FirstRow - 1;
			kept.Add(part);
			if (area.LastRow < range.LastRow)
			{
				part = default(CellRange4);
				part.FirstRow = area.FirstRow;
				part.LastRow = area.LastRow;
				if (area.FirstColumn > range.FirstColumn)
				{
					part.FirstColumn = range.FirstColumn;
					part.LastColumn = range.LastColumn + offset;
					kept.Add(part);
				}
				else
				{
					part.FirstColumn = range.FirstColumn + offset;
					part.LastColumn = range.LastColumn + offset;
					moved.Add(part);
				}
				part = default(CellRange4);
				part.FirstColumn = range.FirstColumn;
				part.LastColumn = range.LastColumn;
				part.FirstRow = area.LastRow + 1;
				part.LastRow = range.LastRow;
				kept.Add(part);
			}
			else
			{
				part = default(CellRange4);
				part.FirstRow = area.FirstRow;
				part.LastRow = range.LastRow;
				if (area.FirstColumn > range.FirstColumn)
				{
					part.FirstColumn = range.FirstColumn;
					part.LastColumn = range.LastColumn + offset;
					kept.Add(part);
				}
				else
				{
					part.FirstColumn = range.FirstColumn + offset;
					part.LastColumn = range.LastColumn + offset;
					moved.Add(part);
				}
			}
			return;
		}
		if (area.LastRow < range.LastRow)
		{
			part = default(CellRange4);
			part.FirstRow = range.FirstRow;
			part.LastRow = area.LastRow;
			if (area.FirstColumn > range.FirstColumn)
			{
				part.FirstColumn = range.FirstColumn;
				part.LastColumn = range.LastColumn + offset;
				kept.Add(part);
			}
			else
			{
				part.FirstColumn = range.FirstColumn + offset;
				part.LastColumn = range.LastColumn + offset;
				moved.Add(part);
			}
			part = default(CellRange4);
			part.FirstRow = area.LastRow + 1;
			part.LastRow = range.LastRow;
			part.FirstColumn = range.FirstColumn;
			part.LastColumn = range.LastColumn;
			kept.Add(part);
			return;
		}
		if (area.FirstColumn > range.FirstColumn)
		{
			range.LastColumn = range.LastColumn + offset;
			kept.Add(range);
			return;
		}
		range.FirstColumn = range.FirstColumn + offset;
		range.LastColumn = range.LastColumn + offset;
		moved.Add(range);
	}

	/// <summary>
	/// Column mirror of ShiftRangeRows for a band already cut to area's rows. Surviving pieces move
	/// left by offset into moved. Example: area columns 2..4, offset 3 and band columns 3..8 leave
	/// columns 5..8, which become 2..5. A band inside area's columns adds nothing.
	/// </summary>
	internal static void ShiftRangeBottom(bool largeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList kept, ArrayList moved)
	{
		if (area.FirstColumn <= range.FirstColumn)
		{
			if (area.LastColumn < range.FirstColumn)
			{
				range.FirstColumn = range.FirstColumn - offset;
				range.LastColumn = range.LastColumn - offset;
				moved.Add(range);
			}
			else if (area.LastColumn < range.LastColumn)
			{
				CellRange4 part = CellRange4.FromCoordinates(range.FirstRow, area.LastColumn + 1, range.LastRow, range.LastColumn);
				part.FirstColumn = part.FirstColumn - offset;
				part.LastColumn = part.LastColumn - offset;
				moved.Add(part);
			}
		}
		else if (area.LastColumn >= range.LastColumn)
		{
			// When area starts right of the band's first column and reaches its end, the band is
			// cut to end before area.
			range.LastColumn = area.FirstColumn - 1;
			moved.Add(range);
		}
		else
		{
			// Otherwise the band's last column is reduced by offset.
			range.LastColumn = range.LastColumn - offset;
			moved.Add(range);
		}
	}

	/// <summary>
	/// Cuts range into a top band and a bottom band, both kept, and the band within area's rows,
	/// which goes through ShiftRangeBottom. The guards match ShiftRangeTop.
	/// </summary>
	internal static void ShiftRangeLeft(bool largeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList kept, ArrayList moved)
	{
		if (area.FirstRow > range.LastRow || area.LastRow < range.FirstRow || area.FirstColumn > range.LastColumn)
		{
			kept.Add(range);
			return;
		}
		if (range.FirstColumn == 0 && range.LastColumn == (largeGrid ? 16383 : 255))
		{
			kept.Add(range);
			return;
		}
		if (area.FirstRow > range.FirstRow)
		{
			CellRange4 top = CellRange4.FromCoordinates(range.FirstRow, range.FirstColumn, area.FirstRow - 1, range.LastColumn);
			kept.Add(top);
			// rest starts as everything from area.FirstRow down. When a bottom band exists, it is
			// trimmed to start after area and kept.
			CellRange4 rest = CellRange4.FromCoordinates(area.FirstRow, range.FirstColumn, range.LastRow, range.LastColumn);
			if (area.LastRow < range.LastRow)
			{
				CellRange4 middle = CellRange4.FromCoordinates(area.FirstRow, range.FirstColumn, area.LastRow, range.LastColumn);
				RangeOperations.ShiftRangeBottom(largeGrid, area, offset, middle, kept, moved);
				rest.FirstRow = area.LastRow + 1;
				kept.Add(rest);
			}
			else
			{
				RangeOperations.ShiftRangeBottom(largeGrid, area, offset, rest, kept, moved);
			}
		}
		else if (area.LastRow < range.LastRow)
		{
			// area starts at or above range's top, so only rows up to area.LastRow are shifted,
			// and the rows below stay.
			CellRange4 inside = CellRange4.FromCoordinates(range.FirstRow, range.FirstColumn, area.LastRow, range.LastColumn);
			RangeOperations.ShiftRangeBottom(largeGrid, area, offset, inside, kept, moved);
			CellRange4 below = CellRange4.FromCoordinates(area.LastRow + 1, range.FirstColumn, range.LastRow, range.LastColumn);
			kept.Add(below);
		}
		else
		{
			RangeOperations.ShiftRangeBottom(largeGrid, area, offset, range, kept, moved);
		}
	}
}
