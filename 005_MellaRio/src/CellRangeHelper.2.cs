/*
 * Static helpers for rectangular cell ranges held in ArrayLists, working on zero-based row and
 * column indices. They parse and format comma-separated, A1-style address lists with or without
 * '$' markers, and test ranges for overlap, equality and enclosure. They also recompute or split
 * range bounds when rows or columns are inserted or removed around an affected area. The parse
 * methods build lists that the matching format methods turn back into text, and MergeIntoList
 * grows such a list one range at a time. The split methods append to caller-supplied kept and
 * moved lists, and none of the methods here reads or writes a field.
 */
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

internal partial class CellRangeHelper
{
    /// <summary>
    /// Adds range to ranges unless an existing entry can absorb it. Entries are scanned in order
    /// and every successful branch breaks, so at most one entry changes per call. When nothing
    /// overlaps and no side-by-side join applies, range is appended at the end.
    /// </summary>
    internal static void MergeIntoList(ArrayList ranges, CellRange range)
    {
        bool merged = false;
        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange current = (CellRange) ranges[i];
            // The overlap test runs before any adjacency test for the same entry. Any overlap
            // counts as merged, so a range that only partly overlaps an entry leaves the list
            // unchanged and is not added.
            object overlap = IntersectOrNull(current, range);
            if (overlap != null)
            {
                CellRange intersection = (CellRange) overlap;
                // An intersection equal to range means range lies wholly inside current, so the
                // existing entry is kept as it is.
                if (RangesEqual(intersection, range))
                {
                    ranges[i] = current;
                }
                else if (RangesEqual(intersection, current))
                {
                    // An intersection equal to current means current lies inside range, so the
                    // larger range takes current's slot. For example, current rows 2..3 and range
                    // rows 1..5 over the same columns leaves rows 1..5 in that slot.
                    ranges[i] = range;
                }
                merged = true;
                break;
            }
            // Both ranges span exactly the same rows, so they may join into one wider range.
            if ((current.FirstRow == range.FirstRow) && (current.LastRow == range.LastRow))
            {
                // range begins in the column right after current ends. For example, current
                // columns 2..4 and range 5..7 become one entry covering 2..7.
                if (range.FirstColumn == (current.LastColumn + 1))
                {
                    current.LastColumn = range.LastColumn;
                    ranges[i] = current;
                    merged = true;
                    break;
                }
                // This second check compares range.LastColumn with current.FirstColumn + 1. For
                // example, current 5..7 and range 2..6 leave the entry as columns 2..7.
                if (range.LastColumn == (current.FirstColumn + 1))
                {
                    current.FirstColumn = range.FirstColumn;
                    ranges[i] = current;
                    merged = true;
                    break;
                }
            }
            else if ((current.FirstColumn == range.FirstColumn) && (current.LastColumn == range.FirstColumn))
            {
                // range begins in the row right after current ends. For example, rows 3..4
                // followed by rows 5..9 become one entry covering rows 3..9.
                if (range.FirstRow == (current.LastRow + 1))
                {
                    current.LastRow = range.LastRow;
                    ranges[i] = current;
                    merged = true;
                    break;
                }
                if (range.LastRow == (current.FirstRow + 1))
                {
                    current.FirstRow = range.FirstRow;
                    ranges[i] = current;
                    merged = true;
                    break;
                }
            }
        }
        // No entry absorbed range, so it is kept as a separate entry.
        if (!merged)
        {
            ranges.Add(range);
        }
    }

    /// <summary>
    /// Adjusts a range for count rows inserted (count &gt; 0) or removed (count &lt; 0) at row
    /// start, and returns the new bounds. deleted is set to true when the range vanishes and to
    /// false when it survives. When count is zero the range is returned untouched and deleted keeps
    /// the caller's value.
    /// </summary>
    internal static CellRange ResizeRows(CellRange range, int start, int count, ref bool deleted)
    {
        if (count == 0)
        {
            return range;
        }
        // A removal covers rows start..start-count-1. When that band holds the whole range, the
        // range is gone. For example, start 5 and count -3 remove rows 5..7, so a range of rows
        // 6..7 is deleted because 5+3-1 = 7 >= 7.
        if ((count < 0) && (range.FirstRow >= start) && ((start - count - 1) >= range.LastRow))
        {
            deleted = true;
            return range;
        }
        // Only a range that begins at or after start has its first row shifted.
        if (range.FirstRow >= start)
        {
            range.FirstRow = range.FirstRow + count;
            // On removal, a first row inside the removed band would land above start, so it is
            // pinned to start. For example, rows 6..10 with start 5 and count -3 give 6-3 = 3,
            // which becomes 5.
            if (range.FirstRow < start)
            {
                range.FirstRow = start;
            }
            // A first row pushed past the last allowed row index (1048575) means the whole range
            // left the sheet.
            if (range.FirstRow > 1048575)
            {
                deleted = true;
                return range;
            }
        }
        // A range that ends above start is unaffected by the change.
        if (range.LastRow < start)
        {
            deleted = false;
            return range;
        }
        // Any range that reaches start or below has its last row shifted. For example, inserting 2
        // rows at 5 turns rows 3..8 into 3..10, and its first row stays at 3 because 3 < 5.
        range.LastRow = range.LastRow + count;
        // After an insert the last row is clamped to the highest row index rather than deleting
        // the range.
        if (range.LastRow > 1048575)
        {
            range.LastRow = 1048575;
        }
        else if (range.LastRow < start)
        {
            // On removal, a last row that fell into the removed band becomes the row just above
            // start. For example, rows 2..6 with start 5 and count -3 give 6-3 = 3 < 5, so the
            // result is rows 2..4.
            range.LastRow = start - 1;
        }
        deleted = false;
        return range;
    }

    /// <summary>
    /// Column counterpart of ResizeRows, with the same rules for inserting, removing, pinning and
    /// deleting. The highest allowed column index is 16383. deleted is again left untouched when
    /// count is zero.
    /// </summary>
    internal static CellRange ResizeColumns(CellRange range, int start, int count, ref bool deleted)
    {
        if (count == 0)
        {
            return range;
        }
        // A removal of columns start..start-count-1 that covers the whole range deletes it. For
        // example, start 2 and count -4 remove columns 2..5, so a range of columns 3..5 is
        // deleted.
        if ((count < 0) && (range.FirstColumn >= start) && ((start - count - 1) >= range.LastColumn))
        {
            deleted = true;
            return range;
        }
        if (range.FirstColumn >= start)
        {
            range.FirstColumn = range.FirstColumn + count;
            if (range.FirstColumn < start)
            {
                range.FirstColumn = start;
            }
            // A first column pushed past 16383 means the range moved off the sheet.
            if (range.FirstColumn > 16383)
            {
                deleted = true;
                return range;
            }
        }
        // A range that ends before start is not touched. This test is the same as LastColumn <
        // start.
        if (range.LastColumn <= (start - 1))
        {
            deleted = false;
            return range;
        }
        range.LastColumn = range.LastColumn + count;
        if (range.LastColumn > 16383)
        {
            range.LastColumn = 16383;
        }
        else if (range.LastColumn < start)
        {
            // A last column that fell into the removed columns becomes the column just before
            // start.
            range.LastColumn = start - 1;
        }
        deleted = false;
        return range;
    }

    /// <summary>
    /// Two ranges are equal only when all four bounds match.
    /// </summary>
    internal static bool RangesEqual(CellRange first, CellRange second)
    {
        if ((first.FirstRow != second.FirstRow) || (first.FirstColumn != second.FirstColumn) || (first.LastRow != second.LastRow))
        {
            return false;
        }
        return first.LastColumn == second.LastColumn;
    }

    /// <summary>
    /// Returns true when the two ranges share no cell at all. When they do overlap, it returns true
    /// only if outer's bounds reach at least as far as inner's on all four sides.
    /// </summary>
    internal static bool Contains(CellRange outer, CellRange inner)
    {
        object overlap = IntersectOrNull(outer, inner);
        if (overlap == null)
        {
            return true;
        }
        if ((outer.FirstRow > inner.FirstRow) || (outer.LastRow < inner.LastRow) || (outer.FirstColumn > inner.FirstColumn))
        {
            return false;
        }
        return outer.LastColumn >= inner.LastColumn;
    }

    /// <summary>
    /// Builds the smallest rectangle that covers both ranges, using the lower first row and column
    /// and the higher last row and column. For example, rows 1..3 by columns 0..0 and rows 5..6 by
    /// columns 2..4 give rows 1..6 by columns 0..4, even though the inputs share no cell.
    /// </summary>
    internal static CellRange Intersect(CellRange first, CellRange second)
    {
        int firstRow;
        int firstColumn;
        int lastRow;
        int lastColumn;
        if (first.FirstRow < second.FirstRow)
        {
            firstRow = first.FirstRow;
        }
        else
        {
            firstRow = second.FirstRow;
        }
        if (first.FirstColumn < second.FirstColumn)
        {
            firstColumn = first.FirstColumn;
        }
        else
        {
            firstColumn = second.FirstColumn;
        }
        if (first.LastRow > second.LastRow)
        {
            lastRow = first.LastRow;
        }
        else
        {
            lastRow = second.LastRow;
        }
        if (first.LastColumn > second.LastColumn)
        {
            lastColumn = first.LastColumn;
        }
        else
        {
            lastColumn = second.LastColumn;
        }
        return new CellRange { FirstRow = firstRow, FirstColumn = firstColumn, LastRow = lastRow, LastColumn = lastColumn };
    }

    /// <summary>
    /// Returns the rectangle shared by both ranges, or null when they share no cell. The result is
    /// typed as object so that null can signal no overlap, and callers compare it with null before
    /// casting it to CellRange. For example, rows 2..5 and rows 4..9 share rows 4..5.
    /// </summary>
    internal static object IntersectOrNull(CellRange first, CellRange second)
    {
        int firstRow;
        int lastRow;
        int firstColumn;
        int lastColumn;
        if (first.FirstRow < second.FirstRow)
        {
            firstRow = second.FirstRow;
        }
        else
        {
            firstRow = first.FirstRow;
        }
        if (first.LastRow > second.LastRow)
        {
            lastRow = second.LastRow;
        }
        else
        {
            lastRow = first.LastRow;
        }
        // Rows are checked before columns, so column bounds are computed only when the row spans
        // overlap.
        if (firstRow > lastRow)
        {
            return null;
        }
        if (first.FirstColumn < second.FirstColumn)
        {
            firstColumn = second.FirstColumn;
        }
        else
        {
            firstColumn = first.FirstColumn;
        }
        if (first.LastColumn > second.LastColumn)
        {
            lastColumn = second.LastColumn;
        }
        else
        {
            lastColumn = first.LastColumn;
        }
        if (firstColumn > lastColumn)
        {
            return null;
        }
        return new CellRange { FirstRow = firstRow, LastRow = lastRow, FirstColumn = firstColumn, LastColumn = lastColumn };
    }

    /// <summary>
    /// Returns the rows of range that fall inside the band start..start+count-1, keeping range's
    /// columns, or null when no row falls inside it. For example, range rows 3..8 with start 6 and
    /// count 5 give end 10 and a result of rows 6..8. Start 1 with count 2 gives end 2, which is
    /// above row 3, so the result is null.
    /// </summary>
    internal static object CutRows(CellRange range, int start, int count)
    {
        // end is inclusive, so count rows starting at start end at start+count-1.
        int end = (start + count) - 1;
        CellRange result = new CellRange {
            FirstColumn = range.FirstColumn,
            LastColumn = range.LastColumn
        };
        // When the band starts above the range, the result begins at the range's own first row.
        if (start < range.FirstRow)
        {
            if (end < range.FirstRow)
            {
                return null;
            }
            result.FirstRow = range.FirstRow;
            if (end > range.LastRow)
            {
                result.LastRow = range.LastRow;
            }
            else
            {
                result.LastRow = end;
            }
            return result;
        }
        // A band that starts below the range's last row shares no rows with it.
        if (start > range.LastRow)
        {
            return null;
        }
        result.FirstRow = start;
        if (end > range.LastRow)
        {
            result.LastRow = range.LastRow;
        }
        else
        {
            result.LastRow = end;
        }
        return result;
    }

    /// <summary>
    /// Column version of CutRows. It keeps range's rows and returns the columns of range inside
    /// start..start+count-1, or null when none fall inside. For example, columns 1..4 with start 3
    /// and count 10 give columns 3..4.
    /// </summary>
    internal static object CutColumns(CellRange range, int start, int count)
    {
        int end = (start + count) - 1;
        CellRange result = new CellRange {
            FirstRow = range.FirstRow,
            LastRow = range.LastRow
        };
        if (start < range.FirstColumn)
        {
            if (end < range.FirstColumn)
            {
                return null;
            }
            result.FirstColumn = range.FirstColumn;
            if (end > range.LastColumn)
            {
                result.LastColumn = range.LastColumn;
            }
            else
            {
                result.LastColumn = end;
            }
            return result;
        }
        if (start > range.LastColumn)
        {
            return null;
        }
        result.FirstColumn = start;
        if (end > range.LastColumn)
        {
            result.LastColumn = range.LastColumn;
        }
        else
        {
            result.LastColumn = end;
        }
        return result;
    }

    /// <summary>
    /// Parses a comma-separated address list into a list of CellRange entries, each built by
    /// ParseRange, in the order they appear.
    /// </summary>
    internal static ArrayList ParseRanges(string addresses)
    {
        ArrayList list = new ArrayList();
        // Text without any comma is parsed as a single address without calling the list splitter.
        if (addresses.IndexOf(',') == -1)
        {
            list.Add(ParseRange(addresses));
            return list;
        }
        string[] parts = ValueConverter.SplitList(addresses);
        // When ValueConverter.SplitList returns null, the whole string is parsed as one address.
        if (parts == null)
        {
            list.Add(ParseRange(addresses));
            return list;
        }
        for (int i = 0; i < parts.Length; i++)
        {
            list.Add(ParseRange(parts[i]));
        }
        return list;
    }

    /// <summary>
    /// Writes ranges back as comma-separated address text, the counterpart of ParseRanges. Rows are
    /// written 1-based, and entries are joined by commas with none at the end, so an empty list
    /// gives an empty string.
    /// </summary>
    internal static string FormatAddresses(ArrayList ranges, bool absolute)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange range = (CellRange) ranges[i];
            // A -1 column marks a whole-row span, which is always written with '$' whatever
            // absolute says. For example, rows 2..6 become "$3:$7". This test comes first, so it
            // wins when rows are also -1.
            if ((range.FirstColumn == -1) || (range.LastColumn == -1))
            {
                builder.Append('$');
                builder.Append(range.FirstRow + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(range.LastRow + 1);
            }
            else if ((range.FirstRow == -1) || (range.LastRow == -1))
            {
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.FirstColumn));
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.LastColumn));
            }
            else if (!absolute)
            {
                builder.Append(DateConverter.GetCellName(range.FirstRow, range.FirstColumn));
                builder.Append(':');
                builder.Append(DateConverter.GetCellName(range.LastRow, range.LastColumn));
            }
            else
            {
                // The absolute form puts '$' before both the column name and the 1-based row of
                // each corner.
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.FirstColumn));
                builder.Append('$');
                builder.Append(range.FirstRow + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.LastColumn));
                builder.Append('$');
                builder.Append(range.LastRow + 1);
            }
            if (i != (ranges.Count - 1))
            {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Parses one address into a range. It accepts a single cell, a row span such as "3:7", a
    /// column span of letters, or two cell names joined by ':'. '$' markers are removed first, so
    /// absolute and relative text give the same result.
    /// </summary>
    internal static CellRange ParseRange(string address)
    {
        int row;
        int column;
        address = address.Replace("$", "");
        // Only the first ':' found splits the text into a start part and an end part.
        Regex regex = new Regex(":");
        Match match = regex.Match(address);
        CellRange range = new CellRange();
        // Without a ':' the address names one cell, so both corners get the same row and column.
        if (!match.Success)
        {
            DateConverter.ParseCellName(address, out row, out column);
            range.LastRow = range.FirstRow = row;
            range.LastColumn = range.FirstColumn = column;
            return range;
        }
        string first = address.Substring(0, match.Index).Trim();
        string last = address.Substring(match.Index + 1).Trim();
        // A start part beginning with a digit is read as a row span. The rows are converted from
        // 1-based to zero-based, for example "3:7" becomes rows 2..6, and both columns are set to
        // -1. The start part must not be empty, or first[0] throws.
        if (char.IsDigit(first[0]))
        {
            range.FirstRow = int.Parse(first) - 1;
            range.LastColumn = range.FirstColumn = -1;
            range.LastRow = int.Parse(last) - 1;
            return range;
        }
        // A start part ending in a letter is read as a column span, with both rows set to -1.
        if (char.IsLetter(first[first.Length - 1]))
        {
            range.LastRow = range.FirstRow = -1;
            range.FirstColumn = DateConverter.GetColumnIndex(first);
            range.LastColumn = DateConverter.GetColumnIndex(last);
            return range;
        }
        // Otherwise both parts are read as cell names, giving the top-left and bottom-right
        // corners.
        DateConverter.ParseCellName(first, out row, out column);
        range.FirstRow = row;
        range.FirstColumn = column;
        DateConverter.ParseCellName(last, out row, out column);
        range.LastRow = row;
        range.LastColumn = column;
        return range;
    }

    /// <summary>
    /// Writes only the column bounds of each range, as "A:C" or "$A:$C", joined by commas. Row
    /// bounds are ignored.
    /// </summary>
    internal static string FormatColumnRanges(ArrayList ranges, bool absolute)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange range = (CellRange) ranges[i];
            if (!absolute)
            {
                builder.Append(DateConverter.GetColumnName(range.FirstColumn));
                builder.Append(':');
                builder.Append(DateConverter.GetColumnName(range.LastColumn));
            }
            else
            {
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.FirstColumn));
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.LastColumn));
            }
            if (i != (ranges.Count - 1))
            {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Parses a comma-separated list of column spans or single columns, after removing '$' markers.
    /// Row bounds are filled with 0 and 16383, and a single column such as "C" gives a range whose
    /// first and last column are the same.
    /// </summary>
    internal static ArrayList ParseColumnRanges(string addresses)
    {
        ArrayList list = new ArrayList();
        addresses = addresses.Replace("$", "");
        string[] parts = addresses.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] == null)
            {
                continue;
            }
            CellRange range = new CellRange {
                FirstRow = 0,
                LastRow = 16383
            };
            if (parts[i].IndexOf(':') != -1)
            {
                // Only the first two pieces around ':' are used as the first and last column.
                string[] bounds = parts[i].Split(new char[] { ':' });
                range.FirstColumn = DateConverter.GetColumnIndex(bounds[0]);
                range.LastColumn = DateConverter.GetColumnIndex(bounds[1]);
            }
            else
            {
                range.LastColumn = range.FirstColumn = DateConverter.GetColumnIndex(parts[i]);
            }
            list.Add(range);
        }
        return list;
    }

    /// <summary>
    /// Writes only the row bounds of each range, converted to 1-based numbers, for example rows
    /// 2..6 become "3:7" or "$3:$7".
    /// </summary>
    internal static string FormatRowRanges(ArrayList ranges, bool absolute)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange range = (CellRange) ranges[i];
            if (!absolute)
            {
                builder.Append(range.FirstRow + 1);
                builder.Append(':');
                builder.Append(range.LastRow + 1);
            }
            else
            {
                builder.Append('$');
                builder.Append(range.FirstRow + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(range.LastRow + 1);
            }
            if (i != (ranges.Count - 1))
            {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Parses a comma-separated list of 1-based row spans or single rows into zero-based ranges,
    /// for example "3:7" gives rows 2..6. Column bounds are filled with 0 and 1048575. int.Parse
    /// throws on text that is not a number.
    /// </summary>
    internal static ArrayList ParseRowRanges(string addresses)
    {
        ArrayList list = new ArrayList();
        addresses = addresses.Replace("$", "");
        string[] parts = addresses.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] == null)
            {
                continue;
            }
            CellRange range = new CellRange {
                FirstColumn = 0,
                LastColumn = 1048575
            };
            if (parts[i].IndexOf(':') != -1)
            {
                string[] bounds = parts[i].Split(new char[] { ':' });
                range.FirstRow = int.Parse(bounds[0]) - 1;
                range.LastRow = int.Parse(bounds[1]) - 1;
            }
            else
            {
                range.LastRow = range.FirstRow = int.Parse(parts[i]) - 1;
            }
            list.Add(range);
        }
        return list;
    }

    /// <summary>
    /// Splits range for count rows opened at area.FirstRow within area's columns. Pieces outside
    /// area's columns keep their bounds, while the part inside area's columns is shifted down or
    /// split around the gap. area.LastRow is not read. On no overlap, an empty list is returned and
    /// changed is false, so the caller has to keep the original range itself.
    /// </summary>
    internal static ArrayList ExpandRangeRows(CellRange area, int count, CellRange range, out bool changed)
    {
        ArrayList list = new ArrayList();
        // No effect when area's columns miss range or area starts below range's last row.
        if ((area.FirstColumn > range.LastColumn) || (area.LastColumn < range.FirstColumn) || (area.FirstRow > range.LastRow))
        {
            changed = false;
            return list;
        }
        // area starts to the right of range's left edge, so the columns left of area stay as one
        // unchanged piece.
        if (area.FirstColumn > range.FirstColumn)
        {
            list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = range.FirstColumn, LastColumn = area.FirstColumn - 1 });
            // area also ends before range's right edge, giving an unchanged right piece as well.
            // For example, range rows 2..10 by columns 0..5, with area columns 2..3, first row 6
            // and count 3, gives columns 0..1 and 4..5 unchanged, then columns 2..3 split into
            // rows 2..5 and rows 9..13.
            if (area.LastColumn < range.LastColumn)
            {
                list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = area.LastColumn + 1, LastColumn = range.LastColumn });
                if (area.FirstRow > range.FirstRow)
                {
                    list.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow, LastRow = area.FirstRow - 1 });
                    list.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = area.LastColumn, FirstRow = area.FirstRow + count, LastRow = range.LastRow + count });
                }
                else
                {
                    // area starts at or above range's top, so the whole middle band moves down by
                    // count.
                    list.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow + count, LastRow = range.LastRow + count });
                }
            }
            else if (area.FirstRow > range.FirstRow)
            {
                list.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = range.LastColumn, FirstRow = range.FirstRow, LastRow = area.FirstRow - 1 });
                list.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = range.LastColumn, FirstRow = area.FirstRow + count, LastRow = range.LastRow + count });
            }
            else
            {
                list.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = range.LastColumn, FirstRow = range.FirstRow + count, LastRow = range.LastRow + count });
            }
            changed = true;
            return list;
        }
        // area covers range's left edge but stops short of its right edge. The left band is split
        // or shifted, and the right band stays as it is.
        if (area.LastColumn < range.LastColumn)
        {
            if (area.FirstRow > range.FirstRow)
            {
                list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = area.FirstRow - 1, FirstColumn = range.FirstColumn, LastColumn = area.LastColumn });
                list.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = area.LastColumn, FirstRow = area.FirstRow + count, LastRow = range.LastRow + count });
            }
            else
            {
                list.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow + count, LastRow = range.LastRow + count });
            }
            list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = area.LastColumn + 1, LastColumn = range.LastColumn });
            changed = true;
            return list;
        }
        // area spans all of range's columns and starts inside it. The range splits into the rows
        // above area.FirstRow and the shifted rows below, leaving a gap of count rows between
        // them.
        if (area.FirstRow > range.FirstRow)
        {
            list.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = range.LastColumn, FirstRow = range.FirstRow, LastRow = area.FirstRow - 1 });
            list.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = range.LastColumn, FirstRow = area.FirstRow + count, LastRow = range.LastRow + count });
            changed = true;
            return list;
        }
        // area spans all columns and starts at or above range's top, so the whole range moves down
        // by count.
        range.FirstRow += count;
        range.LastRow += count;
        list.Add(range);
        changed = true;
        return list;
    }

    /// <summary>
    /// Like ExpandRangeRows, except that a band whose top lies above area.FirstRow is stretched
    /// down by count rather than split. It also takes a sheet-size flag for the row limit. Returns
    /// the new pieces with changed set to true, or an empty list with changed false when range is
    /// unaffected.
    /// </summary>
    internal static ArrayList ExcludeRange(bool isLargeSheet, CellRange area, int count, CellRange range, out bool changed)
    {
        ArrayList list = new ArrayList();
        if ((area.FirstColumn > range.LastColumn) || (area.LastColumn < range.FirstColumn) || (area.FirstRow > range.LastRow))
        {
            changed = false;
            return list;
        }
        // The row limit depends on isLargeSheet: 1048575 when it is true and 65535 when it is
        // false.
        int maxRow = isLargeSheet ? 1048575 : 65535;
        // A range that runs from row 0 to the row limit spans whole columns and is reported as
        // unchanged.
        if ((range.FirstRow == 0) && (range.LastRow >= maxRow))
        {
            changed = false;
            return list;
        }
        if (area.FirstColumn > range.FirstColumn)
        {
            list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = range.FirstColumn, LastColumn = area.FirstColumn - 1 });
            if (area.LastColumn < range.LastColumn)
            {
                if (area.FirstRow > range.FirstRow)
                {
                    list.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow, LastRow = range.LastRow + count });
                }
                else
                {
                    CellRange moved = new CellRange { FirstColumn = area.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow + count, LastRow = range.LastRow + count };
                    // On the smaller sheet a shifted middle band is clamped to row 65535. For
                    // example, rows 65530..65535 shifted by 10 end at 65535.
                    if (!isLargeSheet && (moved.LastRow > 65535))
                    {
                        moved.LastRow = 65535;
                    }
                    list.Add(moved);
                }
                list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = area.LastColumn + 1, LastColumn = range.LastColumn });
            }
            else if (area.FirstRow > range.FirstRow)
            {
                // area reaches range's right edge and starts below its top, so the right band
                // keeps its top row and grows down by count.
                list.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = range.LastColumn, FirstRow = range.FirstRow, LastRow = range.LastRow + count });
            }
            else
            {
                list.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = range.LastColumn, FirstRow = range.FirstRow + count, LastRow = range.LastRow + count });
            }
            changed = true;
            return list;
        }
        // area covers range's left edge but not its right edge. The band under area is stretched
        // or shifted, and the band to the right stays unchanged.
        if (area.LastColumn < range.LastColumn)
        {
            if (area.FirstRow > range.LastRow)
            {
                list.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow, LastRow = range.LastRow + count });
            }
            else
            {
                list.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow + count, LastRow = range.LastRow + count });
            }
            list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = area.LastColumn + 1, LastColumn = range.LastColumn });
            changed = true;
            return list;
        }
        // area spans all columns and starts inside range, so the range keeps its top row and grows
        // down by count.
        if (area.FirstRow > range.FirstRow)
        {
            range.LastRow += count;
            list.Add(range);
            changed = true;
            return list;
        }
        // area spans all columns and starts at or above the top, so the range shifts down by count
        // and its last row is clamped to the row limit.
        range.FirstRow += count;
        range.LastRow += count;
        if (range.LastRow > maxRow)
        {
            range.LastRow = maxRow;
        }
        list.Add(range);
        changed = true;
        return list;
    }

    /// <summary>
    /// Runs SplitRange on each entry of ranges with the same area and count. Results are appended
    /// to kept and moved, which are never cleared here, so their earlier contents stay.
    /// </summary>
    internal static void SplitEachRange(ArrayList ranges, bool isLargeSheet, CellRange area, int count, ArrayList kept, ArrayList moved)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            SplitRange(isLargeSheet, area, count, (CellRange) ranges[i], kept, moved);
        }
    }

    /// <summary>
    /// Runs SplitRangeByColumns on each entry, appending the results to kept and moved.
    /// </summary>
    internal static void SplitEachRangeByRow(ArrayList ranges, bool isLargeSheet, CellRange area, int count, ArrayList kept, ArrayList moved)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            SplitRangeByColumns(isLargeSheet, area, count, (CellRange) ranges[i], kept, moved);
        }
    }

    /// <summary>
    /// Same geometry as ExcludeRange, but it sorts the pieces instead of returning them. Pieces
    /// that keep their top row, including stretched ones, go to kept, while pieces whose top and
    /// bottom both move by count go to moved. Ranges that are not touched, or that span whole
    /// columns, go to kept whole, so every input produces at least one piece.
    /// </summary>
    internal static void SplitRange(bool isLargeSheet, CellRange area, int count, CellRange range, ArrayList kept, ArrayList moved)
    {
        if ((area.FirstColumn > range.LastColumn) || (area.LastColumn < range.FirstColumn) || (area.FirstRow > range.LastRow))
        {
            kept.Add(range);
            return;
        }
        int maxRow = isLargeSheet ? 1048575 : 65535;
        if ((range.FirstRow == 0) && (range.LastRow >= maxRow))
        {
            kept.Add(range);
            return;
        }
        if (area.FirstColumn > range.FirstColumn)
        {
            // The columns left of area keep their bounds and go to kept.
            kept.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = range.FirstColumn, LastColumn = area.FirstColumn - 1 });
            if (area.LastColumn < range.LastColumn)
            {
                if (area.FirstRow > range.FirstRow)
                {
                    kept.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow, LastRow = range.LastRow + count });
                }
                else
                {
                    // This middle band is shifted by count rather than stretched, so it goes to
                    // moved. No row clamp is applied here, unlike in ExcludeRange.
                    moved.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow + count, LastRow = range.LastRow + count });
                }
                kept.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = area.LastColumn + 1, LastColumn = range.LastColumn });
                return;
            }
            if (area.FirstRow > range.FirstRow)
            {
                kept.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = range.LastColumn, FirstRow = range.FirstRow, LastRow = range.LastRow + count });
            }
            else
            {
                // area reaches range's right edge and starts at or above its top, so the right
                // band shifts by count and goes to moved.
                moved.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = range.LastColumn, FirstRow = range.FirstRow + count, LastRow = range.LastRow + count });
            }
            return;
        }
        // area covers range's left edge but not its right edge. The columns right of area are
        // always added to kept unchanged.
        if (area.LastColumn < range.LastColumn)
        {
            if (area.FirstRow > range.LastRow)
            {
                kept.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow, LastRow = range.LastRow + count });
            }
            else
            {
                moved.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow + count, LastRow = range.LastRow + count });
            }
            kept.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = area.LastColumn + 1, LastColumn = range.LastColumn });
            return;
        }
        // area spans all columns and starts inside range, so the stretched range stays in kept.
        if (area.FirstRow > range.FirstRow)
        {
            range.LastRow += count;
            kept.Add(range);
            return;
        }
        // The whole range shifts by count and goes to moved.
        range.FirstRow += count;
        range.LastRow += count;
        moved.Add(range);
    }

    /// <summary>
    /// Handles the slice of a range that lies within area's columns, as passed in by
    /// SplitRangeByColumns. Each result goes to moved, and in one case nothing is added. Nothing is
    /// ever added to kept here.
    /// </summary>
    internal static void SplitRangeByRows(bool isLargeSheet, CellRange area, int count, CellRange range, ArrayList kept, ArrayList moved)
    {
        // When area starts below the slice's top row, only the columns are cut. If area reaches
        // past the slice's right edge, the slice ends just before area.FirstColumn. Otherwise its
        // last column is reduced by count.
        if (area.FirstRow > range.FirstRow)
        {
            if (area.LastColumn >= range.LastColumn)
            {
                range.LastColumn = area.FirstColumn - 1;
                moved.Add(range);
                return;
            }
            range.LastColumn -= count;
            moved.Add(range);
            return;
        }
        // area ends above the slice, so the slice moves up by count. For example, rows 10..12 with
        // count 3 become rows 7..9.
        if (area.LastRow < range.FirstRow)
        {
            range.FirstRow -= count;
            range.LastRow -= count;
            moved.Add(range);
            return;
        }
        // area covers the slice from its top row through its last row, so the slice is dropped and
        // nothing is added.
        if (area.LastRow >= range.LastRow)
        {
            return;
        }
        // Only the rows below area.LastRow survive, and they move up by count. For example, a
        // slice of rows 4..9 with area rows 2..5 and count 4 keeps rows 6..9, which become rows
        // 2..5.
        CellRange rest = CellRange.Create(area.LastRow + 1, range.FirstColumn, range.LastRow, range.LastColumn);
        rest.FirstRow -= count;
        rest.LastRow -= count;
        moved.Add(rest);
    }

    /// <summary>
    /// Cuts range into column bands around area's columns. Bands left and right of area go to kept
    /// unchanged, and the band within area's columns is passed to SplitRangeByRows, which decides
    /// whether it moves, shrinks or is dropped. Untouched ranges and ranges spanning whole columns
    /// go to kept whole.
    /// </summary>
    internal static void SplitRangeByColumns(bool isLargeSheet, CellRange area, int count, CellRange range, ArrayList kept, ArrayList moved)
    {
        if ((area.FirstColumn > range.LastColumn) || (area.LastColumn < range.FirstColumn) || (area.FirstRow > range.LastRow))
        {
            kept.Add(range);
            return;
        }
        int maxRow = isLargeSheet ? 1048575 : 65535;
        if ((range.FirstRow == 0) && (range.LastRow >= maxRow))
        {
            kept.Add(range);
            return;
        }
        // area starts right of range's left edge, so the left band is kept as it is and the rest
        // begins at area.FirstColumn.
        if (area.FirstColumn > range.FirstColumn)
        {
            kept.Add(CellRange.Create(range.FirstRow, range.FirstColumn, range.LastRow, area.FirstColumn - 1));
            CellRange rest = CellRange.Create(range.FirstRow, area.FirstColumn, range.LastRow, range.LastColumn);
            if (area.LastColumn < range.LastColumn)
            {
                CellRange middle = CellRange.Create(range.FirstRow, area.FirstColumn, range.LastRow, area.LastColumn);
                SplitRangeByRows(isLargeSheet, area, count, middle, kept, moved);
                // After the middle band is handled, rest is narrowed to the columns right of area
                // and added to kept unchanged.
                rest.FirstColumn = area.LastColumn + 1;
                kept.Add(rest);
                return;
            }
            SplitRangeByRows(isLargeSheet, area, count, rest, kept, moved);
            return;
        }
        // area covers range's left edge, so only the band up to area.LastColumn is passed on, and
        // the right band is kept.
        if (area.LastColumn < range.LastColumn)
        {
            CellRange left = CellRange.Create(range.FirstRow, range.FirstColumn, range.LastRow, area.LastColumn);
            SplitRangeByRows(isLargeSheet, area, count, left, kept, moved);
            kept.Add(CellRange.Create(range.FirstRow, area.LastColumn + 1, range.LastRow, range.LastColumn));
            return;
        }
        // area spans all of range's columns, so the whole range is passed to SplitRangeByRows.
        SplitRangeByRows(isLargeSheet, area, count, range, kept, moved);
    }

    /// <summary>
    /// Splits range at area's top and bottom rows and returns pieces that together cover all of
    /// range with its own columns, area's rows included. For example, range rows 0..9 with area
    /// rows 3..5 give rows 0..2, 3..5 and 6..9. The method returns an empty list with changed false
    /// on no overlap, and also when area covers every row of range.
    /// </summary>
    internal static ArrayList SubtractRange(CellRange area, CellRange range, out bool changed)
    {
        ArrayList list = new ArrayList();
        if ((area.FirstRow > range.LastRow) || (area.LastRow < range.FirstRow) || (area.FirstColumn > range.LastColumn))
        {
            changed = false;
            return list;
        }
        // area starts below range's top, so the rows above area form the first piece.
        if (area.FirstRow > range.FirstRow)
        {
            list.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = range.LastColumn, FirstRow = range.FirstRow, LastRow = area.FirstRow - 1 });
            if (area.LastRow < range.LastRow)
            {
                list.Add(new CellRange { FirstRow = area.FirstRow, LastRow = area.LastRow, FirstColumn = range.FirstColumn, LastColumn = range.LastColumn });
                list.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = range.LastColumn, FirstRow = area.LastRow + 1, LastRow = range.LastRow });
            }
            else
            {
                // area reaches or passes range's bottom, so only two pieces result. The second
                // runs from area.FirstRow to range's last row.
                list.Add(new CellRange { FirstRow = area.FirstRow, LastRow = range.LastRow, FirstColumn = range.FirstColumn, LastColumn = range.LastColumn });
            }
            changed = true;
            return list;
        }
        // area starts at or above the top and ends inside range, so the split is at area.LastRow
        // only.
        if (area.LastRow < range.LastRow)
        {
            list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = area.LastRow, FirstColumn = range.FirstColumn, LastColumn = range.LastColumn });
            list.Add(new CellRange { FirstRow = area.LastRow + 1, LastRow = range.LastRow, FirstColumn = range.FirstColumn, LastColumn = range.LastColumn });
            changed = true;
            return list;
        }
        changed = false;
        return list;
    }

    /// <summary>
    /// Column counterpart of SubtractRange. It splits range at area's left and right columns into
    /// pieces that cover all of range. It returns an empty list with changed false when area's
    /// columns miss range or area starts below range's last row.
    /// </summary>
    internal static ArrayList SubtractRangeByColumns(CellRange area, CellRange range, out bool changed)
    {
        ArrayList list = new ArrayList();
        if ((area.FirstColumn > range.LastColumn) || (area.LastColumn < range.FirstColumn) || (area.FirstRow > range.LastRow))
        {
            changed = false;
            return list;
        }
        if (area.FirstColumn > range.FirstColumn)
        {
            list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = range.FirstColumn, LastColumn = area.FirstColumn - 1 });
            if (area.LastColumn < range.LastColumn)
            {
                list.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow, LastRow = range.LastRow });
                list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = area.LastColumn + 1, LastColumn = range.LastColumn });
            }
            else
            {
                list.Add(new CellRange { FirstColumn = area.FirstColumn, LastColumn = range.LastColumn, FirstRow = range.FirstRow, LastRow = range.LastRow });
            }
            changed = true;
            return list;
        }
        if (area.LastColumn < range.LastColumn)
        {
            list.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = area.LastColumn, FirstRow = range.FirstRow, LastRow = range.LastRow });
            list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = area.LastColumn + 1, LastColumn = range.LastColumn });
            changed = true;
            return list;
        }
        // area spans all of range's columns. An empty list is returned, but changed is true here,
        // unlike in SubtractRange.
        changed = true;
        return list;
    }

    /// <summary>
    /// Column counterpart of ExpandRangeRows, with rows and columns swapped. Bands outside area's
    /// rows stay unchanged, while the band inside area's rows is shifted right by count or split at
    /// area.FirstColumn. When range is unaffected, the returned list holds the original range and
    /// changed is false.
    /// </summary>
    internal static ArrayList ExpandRangeColumns(CellRange area, int count, CellRange range, out bool changed)
    {
        ArrayList list = new ArrayList();
        if ((area.FirstRow > range.LastRow) || (area.LastRow < range.FirstRow) || (area.FirstColumn > range.LastColumn))
        {
            list.Add(range);
            changed = false;
            return list;
        }
        if (area.FirstRow > range.FirstRow)
        {
            list.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = range.LastColumn, FirstRow = range.FirstRow, LastRow = area.FirstRow - 1 });
            // area also ends above range's bottom, giving unchanged top and bottom bands. For
            // example, range rows 0..9 by columns 1..6, with area rows 3..4 starting at column 4
            // and count 2, gives rows 0..2 and 5..9 unchanged. The middle band splits into columns
            // 1..3 and columns 6..8.
            if (area.LastRow < range.LastRow)
            {
                list.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = range.LastColumn, FirstRow = area.LastRow + 1, LastRow = range.LastRow });
                if (area.FirstColumn > range.FirstColumn)
                {
                    list.Add(new CellRange { FirstRow = area.FirstRow, LastRow = area.LastRow, FirstColumn = range.FirstColumn, LastColumn = area.FirstColumn - 1 });
                    list.Add(new CellRange { FirstRow = area.FirstRow, LastRow = area.LastRow, FirstColumn = area.FirstColumn + count, LastColumn = range.LastColumn + count });
                }
                else
                {
                    list.Add(new CellRange { FirstRow = area.FirstRow, LastRow = area.LastRow, FirstColumn = range.FirstColumn + count, LastColumn = range.LastColumn + count });
                }
            }
            else if (area.FirstColumn > range.FirstColumn)
            {
                list.Add(new CellRange { FirstRow = area.FirstRow, LastRow = range.LastRow, FirstColumn = range.FirstColumn, LastColumn = area.FirstColumn - 1 });
                list.Add(new CellRange { FirstRow = area.FirstRow, LastRow = range.LastRow, FirstColumn = area.FirstColumn + count, LastColumn = range.LastColumn + count });
            }
            else
            {
                list.Add(new CellRange { FirstRow = area.FirstRow, LastRow = range.LastRow, FirstColumn = range.FirstColumn + count, LastColumn = range.LastColumn + count });
            }
            changed = true;
            return list;
        }
        // area starts at or above range's top but ends inside it. The upper band is split or
        // shifted, and the rows below area stay unchanged.
        if (area.LastRow < range.LastRow)
        {
            if (area.FirstColumn > range.FirstColumn)
            {
                list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = area.LastRow, FirstColumn = range.FirstColumn, LastColumn = area.FirstColumn - 1 });
                list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = area.LastRow, FirstColumn = area.FirstColumn + count, LastColumn = range.LastColumn + count });
            }
            else
            {
                list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = area.LastRow, FirstColumn = range.FirstColumn + count, LastColumn = range.LastColumn + count });
            }
            list.Add(new CellRange { FirstRow = area.LastRow + 1, LastRow = range.LastRow, FirstColumn = range.FirstColumn, LastColumn = range.LastColumn });
            changed = true;
            return list;
        }
        // area spans all of range's rows and starts right of its left edge. The columns left of
        // area.FirstColumn stay, and the rest shifts right by count.
        if (area.FirstColumn > range.FirstColumn)
        {
            list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = range.FirstColumn, LastColumn = area.FirstColumn - 1 });
            list.Add(new CellRange { FirstRow = range.FirstRow, LastRow = range.LastRow, FirstColumn = area.FirstColumn + count, LastColumn = range.LastColumn + count });
            changed = true;
            return list;
        }
        // area spans all rows and starts at or left of range's left edge, so the whole range
        // shifts right by count.
        range.FirstColumn += count;
        range.LastColumn += count;
        list.Add(range);
        changed = true;
        return list;
    }

    /// <summary>
    /// Runs SplitRangeUpper on each entry, appending the results to kept and moved without clearing
    /// either list.
    /// </summary>
    internal static void SplitEachRangeLower(ArrayList ranges, bool isLargeSheet, CellRange area, int count, ArrayList kept, ArrayList moved)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            SplitRangeUpper(isLargeSheet, area, count, (CellRange) ranges[i], kept, moved);
        }
    }

    /// <summary>
    /// Runs SplitRangeOverlap on each entry, appending the results to kept and moved.
    /// </summary>
    internal static void SplitEachRangeUpper(ArrayList ranges, bool isLargeSheet, CellRange area, int count, ArrayList kept, ArrayList moved)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            SplitRangeOverlap(isLargeSheet, area, count, (CellRange) ranges[i], kept, moved);
        }
    }

    /// <summary>
    /// Column counterpart of SplitRange. Pieces outside area's rows go to kept. Pieces within
    /// area's rows either stretch right by count and go to kept, when area starts right of range's
    /// left edge, or shift right by count and go to moved.
    /// </summary>
    internal static void SplitRangeOverlap(bool isLargeSheet, CellRange area, int count, CellRange range, ArrayList kept, ArrayList moved)
    {
        if ((area.FirstRow > range.LastRow) || (area.LastRow < range.FirstRow) || (area.FirstColumn > range.LastColumn))
        {
            kept.Add(range);
            return;
        }
        // The column limit is 16383 or 255, depending on isLargeSheet. Only a range from column 0
        // exactly to that limit counts as spanning whole rows and is kept whole. This uses
        // equality, where the row methods use >=.
        int maxColumn = isLargeSheet ? 16383 : 255;
        if ((range.FirstColumn == 0) && (range.LastColumn == maxColumn))
        {
            kept.Add(range);
            return;
        }
        // area starts below range's top, so the rows above area stay in kept with range's full
        // width.
        if (area.FirstRow > range.FirstRow)
        {
            kept.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = range.LastColumn, FirstRow = range.FirstRow, LastRow = area.FirstRow - 1 });
            if (area.LastRow < range.LastRow)
            {
                if (area.FirstColumn > range.FirstColumn)
                {
                    // area starts right of range's left edge, so this band keeps its first column
                    // and its last column grows by count.
                    kept.Add(new CellRange { FirstRow = area.FirstRow, LastRow = area.LastRow, FirstColumn = range.FirstColumn, LastColumn = range.LastColumn + count });
                }
                else
                {
                    moved.Add(new CellRange { FirstRow = area.FirstRow, LastRow = area.LastRow, FirstColumn = range.FirstColumn + count, LastColumn = range.LastColumn + count });
                }
                // The rows below area keep their bounds.
                kept.Add(new CellRange { FirstColumn = range.FirstColumn, LastColumn = range.LastColumn, FirstRow = area.LastRow + 1, LastRow = range.LastRow });
                return;
            }
            if (area.FirstColumn > range.FirstColumn)
            {
                kept.Add(new CellRange { FirstRow = area.FirstRow, LastRow = range.LastRow, FirstColumn = range.FirstColumn, LastColumn = range.LastColumn + count });
            }
            else
            {
                moved.Add(new CellRange { FirstRow = area.FirstRow, LastRow = range.LastRow, FirstColumn = range.FirstColumn + count, LastColumn = range.LastColumn + count });
            }
            return;
        }
        // area starts at or above range's top and ends inside range. The upper band is stretched
        // or shifted, and the lower band is kept as it is.
        if (area.LastRow < range.LastRow)
        {
            if (area.FirstColumn > range.FirstColumn)
            {
                kept.Add(new CellRange { FirstRow = range.FirstRow, LastRow = area.LastRow, FirstColumn = range.FirstColumn, LastColumn = range.LastColumn + count });
            }
            else
            {
                moved.Add(new CellRange { FirstRow = range.FirstRow, LastRow = area.LastRow, FirstColumn = range.FirstColumn + count, LastColumn = range.LastColumn + count });
            }
            kept.Add(new CellRange { FirstRow = area.LastRow + 1, LastRow = range.LastRow, FirstColumn = range.FirstColumn, LastColumn = range.LastColumn });
            return;
        }
        // area spans all rows and starts right of the left edge, so the range grows right by count
        // and stays in kept.
        if (area.FirstColumn > range.FirstColumn)
        {
            range.LastColumn += count;
            kept.Add(range);
            return;
        }
        // area spans all rows and starts at or left of the left edge, so the whole range shifts
        // right and goes to moved.
        range.FirstColumn += count;
        range.LastColumn += count;
        moved.Add(range);
    }

    /// <summary>
    /// Column analogue of SplitRangeByRows. It handles the row band of a range that lies within
    /// area's rows, as passed in by SplitRangeUpper. Results go to moved, or the band is dropped,
    /// and nothing is added to kept.
    /// </summary>
    internal static void SplitRangeLower(bool isLargeSheet, CellRange area, int count, CellRange range, ArrayList kept, ArrayList moved)
    {
        // When area starts right of the band's left edge, the band is cut off just before area if
        // area reaches past its right edge. Otherwise its last column is reduced by count.
        if (area.FirstColumn > range.FirstColumn)
        {
            if (area.LastColumn >= range.LastColumn)
            {
                range.LastColumn = area.FirstColumn - 1;
                moved.Add(range);
                return;
            }
            range.LastColumn -= count;
            moved.Add(range);
            return;
        }
        // area lies wholly left of the band, so the band shifts left by count. For example,
        // columns 8..9 with count 3 become columns 5..6.
        if (area.LastColumn < range.FirstColumn)
        {
            range.FirstColumn -= count;
            range.LastColumn -= count;
            moved.Add(range);
            return;
        }
        // area covers the band through its right edge, so the band is dropped.
        if (area.LastColumn >= range.LastColumn)
        {
            return;
        }
        // Only the columns right of area survive, and they shift left by count. For example,
        // columns 3..9 with area columns 1..5 and count 5 keep columns 6..9, which become columns
        // 1..4.
        CellRange rest = CellRange.Create(range.FirstRow, area.LastColumn + 1, range.LastRow, range.LastColumn);
        rest.FirstColumn -= count;
        rest.LastColumn -= count;
        moved.Add(rest);
    }

    /// <summary>
    /// Cuts range into row bands around area's rows. Bands above and below area go to kept
    /// unchanged, and the band within area's rows is passed to SplitRangeLower. Untouched ranges
    /// and ranges spanning whole rows go to kept whole.
    /// </summary>
    internal static void SplitRangeUpper(bool isLargeSheet, CellRange area, int count, CellRange range, ArrayList kept, ArrayList moved)
    {
        if ((area.FirstRow > range.LastRow) || (area.LastRow < range.FirstRow) || (area.FirstColumn > range.LastColumn))
        {
            kept.Add(range);
            return;
        }
        int maxColumn = isLargeSheet ? 16383 : 255;
        if ((range.FirstColumn == 0) && (range.LastColumn == maxColumn))
        {
            kept.Add(range);
            return;
        }
        // area starts below range's top, so the rows above area are kept and the remainder starts
        // at area.FirstRow.
        if (area.FirstRow > range.FirstRow)
        {
            kept.Add(CellRange.Create(range.FirstRow, range.FirstColumn, area.FirstRow - 1, range.LastColumn));
            CellRange rest = CellRange.Create(area.FirstRow, range.FirstColumn, range.LastRow, range.LastColumn);
            if (area.LastRow < range.LastRow)
            {
                CellRange middle = CellRange.Create(area.FirstRow, range.FirstColumn, area.LastRow, range.LastColumn);
                SplitRangeLower(isLargeSheet, area, count, middle, kept, moved);
                // Once the middle band is handled, rest is narrowed to the rows below area and
                // added to kept unchanged.
                rest.FirstRow = area.LastRow + 1;
                kept.Add(rest);
                return;
            }
            SplitRangeLower(isLargeSheet, area, count, rest, kept, moved);
            return;
        }
        // area covers range's top row, so only the rows down to area.LastRow are passed on, and
        // the rows below are kept.
        if (area.LastRow < range.LastRow)
        {
            CellRange top = CellRange.Create(range.FirstRow, range.FirstColumn, area.LastRow, range.LastColumn);
            SplitRangeLower(isLargeSheet, area, count, top, kept, moved);
            kept.Add(CellRange.Create(area.LastRow + 1, range.FirstColumn, range.LastRow, range.LastColumn));
            return;
        }
        // area spans all of range's rows, so the whole range is passed to SplitRangeLower.
        SplitRangeLower(isLargeSheet, area, count, range, kept, moved);
    }
}
