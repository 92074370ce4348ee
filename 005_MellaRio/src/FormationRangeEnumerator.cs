/*
 * Static helpers that parse, format, combine and adjust rectangular cell ranges held as CellBounds
 * values with zero-based TopRow, BottomRow, LeftColumn and RightColumn. The parse and format
 * methods turn comma-separated text into ArrayLists of CellBounds and back, converting between
 * zero-based indexes and one-based row numbers, and delegating cell and column names to
 * DateConverter. The geometry methods compute common parts, bounding boxes and clipped slices, and
 * InsertRange uses them to merge ranges into a cache. The remaining methods cut a target range
 * along the edges of a source range when rows or columns are inserted or removed, and either
 * return the pieces or sort them into caller-supplied lists of kept and moved ranges. No state is
 * kept between calls; every method works only on its arguments.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Provides functions for parsing, formatting and adjusting cell ranges
/// </summary>
internal class FormationRangeEnumerator
{
    /// <summary>
    /// Adds a range to the cache unless it overlaps or adjoins a cached range, which is then widened where possible
    /// </summary>
    internal static void InsertRange(ArrayList rangeCache, CellBounds newRange)
    {
        // Set once newRange has been absorbed by, or has replaced, a cached entry, so that it is
        // not appended at the end.
        bool flag = false;

        // Only the first cached range that overlaps or adjoins newRange is changed, and the loop
        // then stops, so a widened entry is not merged again with later entries that it may now
        // touch.
        for (int i = 0; i < rangeCache.Count; i++)
        {
            CellBounds Orgrang = (CellBounds)rangeCache[i];
            // Overlap is tested before adjacency for each entry, so an overlapping entry is
            // handled even if it also shares an edge.
            object retobj = IntersectBounds(Orgrang, newRange);
            if (retobj != null)
            {
                CellBounds common = (CellBounds)retobj;
                // The common part equals newRange exactly when newRange lies inside the cached
                // range, so the cached entry is kept as it is.
                if (Overlaps(common, newRange))
                {
                    rangeCache[i] = Orgrang;
                }
                else if (Overlaps(common, Orgrang))
                {
                    rangeCache[i] = newRange;
                }
                // A partial overlap matches neither branch, yet it still ends the search, so
                // newRange is not added to the cache.
                flag = true;
                break;
            }
            // With equal rows, a range that begins one column after the cached right edge extends
            // it. Example: cached rows 0-2, columns 0-1, and new rows 0-2, column 2, give 2 == 1 +
            // 1, so the cached entry becomes columns 0-2.
            if (Orgrang.TopRow == newRange.TopRow && Orgrang.BottomRow == newRange.BottomRow)
            {
                if (newRange.LeftColumn == Orgrang.RightColumn + 1)
                {
                    Orgrang.RightColumn = newRange.RightColumn;
                    rangeCache[i] = Orgrang;
                    flag = true;
                    break;
                }
                // The same test for a new range ending one column before the cached left edge,
                // which moves the left edge outward.
                if (newRange.RightColumn + 1 == Orgrang.LeftColumn)
                {
                    Orgrang.LeftColumn = newRange.LeftColumn;
                    rangeCache[i] = Orgrang;
                    flag = true;
                    break;
                }
            }
            else if (Orgrang.LeftColumn == newRange.LeftColumn && Orgrang.RightColumn == newRange.RightColumn)
            {
                if (newRange.TopRow == Orgrang.BottomRow + 1)
                {
                    Orgrang.BottomRow = newRange.BottomRow;
                    rangeCache[i] = Orgrang;
                    flag = true;
                    break;
                }
                if (newRange.BottomRow + 1 == Orgrang.TopRow)
                {
                    Orgrang.TopRow = newRange.TopRow;
                    rangeCache[i] = Orgrang;
                    flag = true;
                    break;
                }
            }
        }
        // Neither overlapping nor adjoining any cached entry, so the range is stored as a new
        // entry.
        if (!flag)
        {
            rangeCache.Add(newRange);
        }
    }

    /// <summary>
    /// Moves the rows of a range when rows are inserted or removed at the given row
    /// </summary>
    internal static CellBounds MoveRangeStart(CellBounds range, int row, int count, ref bool removed)
    {
        // With count zero the range is returned unchanged and removed is left as the caller passed
        // it.
        if (count == 0)
        {
            return range;
        }
        // A negative count removes rows row through row - count - 1. When those rows hold the
        // whole range it is reported as removed. Example: row 5, count -3 removes rows 5-7, and a
        // range on rows 6-7 passes because 5 + 3 - 1 = 7 >= 7.
        if (count < 0 && range.TopRow >= row && row - count - 1 >= range.BottomRow)
        {
            removed = true;
            return range;
        }
        // Only a top edge at or below the insertion or removal row moves. Rows above it keep their
        // position.
        if (range.TopRow >= row)
        {
            range.TopRow = range.TopRow + count;
            // After a removal that takes off the top of the range, the top edge stops at the first
            // surviving row rather than moving above it.
            if (range.TopRow < row)
            {
                range.TopRow = row;
            }
            // A top edge pushed past the last row index leaves nothing on the sheet, so the range
            // is reported as removed. The returned value then already carries the shifted TopRow.
            if (range.TopRow > 1048575)
            {
                removed = true;
                return range;
            }
        }
        if (range.BottomRow >= row)
        {
            range.BottomRow = range.BottomRow + count;
            // An insertion may push the bottom edge past the last row, so it is capped there while
            // the top stays on the sheet.
            if (range.BottomRow > 1048575)
            {
                range.BottomRow = 1048575;
            }
            else if (range.BottomRow < row)
            {
                range.BottomRow = row - 1;
            }
        }
        removed = false;
        return range;
    }

    /// <summary>
    /// Moves the columns of a range when columns are inserted or removed at the given column
    /// </summary>
    internal static CellBounds MoveRangeEnd(CellBounds range, int column, int count, ref bool removed)
    {
        // Column counterpart of MoveRangeStart. A zero count returns the range and leaves removed
        // untouched.
        if (count == 0)
        {
            return range;
        }
        // The removed columns, column through column - count - 1, contain the whole range, so it
        // is dropped.
        if (count < 0 && range.LeftColumn >= column && column - count - 1 >= range.RightColumn)
        {
            removed = true;
            return range;
        }
        if (range.LeftColumn >= column)
        {
            range.LeftColumn = range.LeftColumn + count;
            // A removal that cuts into the left part of the range stops the left edge at the first
            // surviving column.
            if (range.LeftColumn < column)
            {
                range.LeftColumn = column;
            }
            // A left edge pushed past the last column index means the range has left the sheet.
            if (range.LeftColumn > 16383)
            {
                removed = true;
                return range;
            }
        }
        // The same as RightColumn >= column. Only a right edge at or right of the changed column
        // is moved.
        if (range.RightColumn > column - 1)
        {
            range.RightColumn = range.RightColumn + count;
            if (range.RightColumn > 16383)
            {
                range.RightColumn = 16383;
            }
            else if (range.RightColumn < column)
            {
                range.RightColumn = column - 1;
            }
        }
        removed = false;
        return range;
    }

    /// <summary>
    /// Returns true if both ranges have the same bounds
    /// </summary>
    internal static bool Overlaps(CellBounds first, CellBounds second)
    {
        // InsertRange uses this equality test on a common part to find out whether one range lies
        // inside the other.
        if (first.TopRow != second.TopRow)
        {
            return false;
        }
        if (first.LeftColumn != second.LeftColumn)
        {
            return false;
        }
        if (first.BottomRow != second.BottomRow)
        {
            return false;
        }
        return first.RightColumn == second.RightColumn;
    }

    /// <summary>
    /// For ranges with no cell in common the result is true. For overlapping ranges it is true only
    /// when first covers the rows of second, its left column is not right of second's left column,
    /// and its left column is at or right of second's right column. Together these hold only when
    /// second is one column wide and sits in first's left column. Example: first rows 0-9, columns
    /// 2-5, and second rows 3-4, column 2, give true; second columns 2-3 give false.
    /// </summary>
    internal static bool Precedes(CellBounds first, CellBounds second)
    {
        object retobj = IntersectBounds(first, second);
        if (retobj == null)
        {
            return true;
        }
        if (first.TopRow > second.TopRow)
        {
            return false;
        }
        if (first.BottomRow < second.BottomRow)
        {
            return false;
        }
        if (first.LeftColumn > second.LeftColumn)
        {
            return false;
        }
        return first.LeftColumn >= second.RightColumn;
    }

    /// <summary>
    /// Returns the smallest range that covers both ranges
    /// </summary>
    internal static CellBounds Intersect(CellBounds first, CellBounds second)
    {
        // Each edge takes the outer value of the two ranges, so the result covers any gap between
        // them. Example: rows 0-1, columns 0-1, and rows 3-4, columns 3-4, give rows 0-4, columns
        // 0-4.
        int topRow = first.TopRow < second.TopRow ? first.TopRow : second.TopRow;
        int leftColumn = first.LeftColumn < second.LeftColumn ? first.LeftColumn : second.LeftColumn;
        int bottomRow = first.BottomRow > second.BottomRow ? first.BottomRow : second.BottomRow;
        int rightColumn = first.RightColumn > second.RightColumn ? first.RightColumn : second.RightColumn;
        return new CellBounds { TopRow = topRow, LeftColumn = leftColumn, BottomRow = bottomRow, RightColumn = rightColumn };
    }

    /// <summary>
    /// Returns the common part of two ranges
    /// </summary>
    /// <returns>The common range or null if the two ranges do not overlap</returns>
    internal static object IntersectBounds(CellBounds first, CellBounds second)
    {
        // Each edge takes the inner value. The rows are tested first, so the columns are never
        // computed when the rows do not meet. Example: rows 0-4 and 3-8 give rows 3-4.
        int topRow = first.TopRow < second.TopRow ? second.TopRow : first.TopRow;
        int bottomRow = first.BottomRow > second.BottomRow ? second.BottomRow : first.BottomRow;
        if (topRow > bottomRow)
        {
            return null;
        }
        int leftColumn = first.LeftColumn < second.LeftColumn ? second.LeftColumn : first.LeftColumn;
        int rightColumn = first.RightColumn > second.RightColumn ? second.RightColumn : first.RightColumn;
        if (leftColumn > rightColumn)
        {
            return null;
        }
        // The result is returned as object so that null can signal no overlap. Callers cast it
        // back to CellBounds.
        return new CellBounds { TopRow = topRow, BottomRow = bottomRow, LeftColumn = leftColumn, RightColumn = rightColumn };
    }

    /// <summary>
    /// Returns the part of the range that lies in the given rows, or null
    /// </summary>
    internal static object SplitRangeByColumn(CellBounds range, int start, int count)
    {
        // The requested rows run from start to end inclusive. The columns of the range are copied
        // unchanged into the result.
        int end = start + count - 1;
        CellBounds part = default(CellBounds);
        part.LeftColumn = range.LeftColumn;
        part.RightColumn = range.RightColumn;
        // A window that begins above the range is clipped to the range's top row. Example: range
        // rows 10-20, start 5, count 8 gives end 12 and rows 10-12.
        if (start < range.TopRow)
        {
            if (end < range.TopRow)
            {
                return null;
            }
            part.TopRow = range.TopRow;
            part.BottomRow = end > range.BottomRow ? range.BottomRow : end;
            return part;
        }
        if (start > range.BottomRow)
        {
            return null;
        }
        // A window that begins inside the range keeps its own start. Example: start 15, count 10
        // on rows 10-20 gives rows 15-20. With count 0 the result has BottomRow one less than
        // TopRow.
        part.TopRow = start;
        part.BottomRow = end > range.BottomRow ? range.BottomRow : end;
        return part;
    }

    /// <summary>
    /// Returns the part of the range that lies in the given columns, or null
    /// </summary>
    internal static object SplitRangeByRow(CellBounds range, int start, int count)
    {
        // Same clipping as SplitRangeByColumn, applied to columns while the rows of the range are
        // copied unchanged.
        int end = start + count - 1;
        CellBounds part = default(CellBounds);
        part.TopRow = range.TopRow;
        part.BottomRow = range.BottomRow;
        if (start < range.LeftColumn)
        {
            if (end < range.LeftColumn)
            {
                return null;
            }
            part.LeftColumn = range.LeftColumn;
            part.RightColumn = end > range.RightColumn ? range.RightColumn : end;
            return part;
        }
        if (start > range.RightColumn)
        {
            return null;
        }
        part.LeftColumn = start;
        part.RightColumn = end > range.RightColumn ? range.RightColumn : end;
        return part;
    }

    /// <summary>
    /// Parses a comma separated list of cell ranges
    /// </summary>
    internal static ArrayList ParseRangeList(string text)
    {
        ArrayList ranges = new ArrayList();
        // Text without a comma is one range and is parsed directly, without calling
        // ValueConverter.SplitRanges.
        if (text.IndexOf(',') == -1)
        {
            ranges.Add(ParseCellRange(text));
            return ranges;
        }
        // When ValueConverter.SplitRanges returns null, the text falls back to a single
        // ParseCellRange call on the whole string.
        string[] parts = ValueConverter.SplitRanges(text);
        if (parts != null)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                ranges.Add(ParseCellRange(parts[i]));
            }
        }
        else
        {
            ranges.Add(ParseCellRange(text));
        }
        return ranges;
    }

    /// <summary>
    /// Writes ranges as a comma separated list of cell, row or column references
    /// </summary>
    internal static string FormatRangeText(ArrayList ranges, bool absolute)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < ranges.Count; i++)
        {
            CellBounds range = (CellBounds)ranges[i];
            // A -1 column marks a whole-row range as produced by ParseCellRange. It is written as
            // one-based row numbers with a dollar sign, whatever absolute is. Example: rows 0-4
            // give "$1:$5".
            if (range.LeftColumn == -1 || range.RightColumn == -1)
            {
                builder.Append('$');
                builder.Append(range.TopRow + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(range.BottomRow + 1);
            }
            else if (range.TopRow == -1 || range.BottomRow == -1)
            {
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.LeftColumn));
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.RightColumn));
            }
            else if (!absolute)
            {
                builder.Append(DateConverter.GetCellName(range.TopRow, range.LeftColumn));
                builder.Append(':');
                builder.Append(DateConverter.GetCellName(range.BottomRow, range.RightColumn));
            }
            else
            {
                // Absolute output puts a dollar sign before both the column name and the one-based
                // row of each corner.
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.LeftColumn));
                builder.Append('$');
                builder.Append(range.TopRow + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.RightColumn));
                builder.Append('$');
                builder.Append(range.BottomRow + 1);
            }
            // Commas go only between entries, with no space and no trailing comma, so an empty
            // list gives an empty string.
            if (i != ranges.Count - 1)
            {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Parses a single cell, a cell range, a row range or a column range
    /// </summary>
    internal static CellBounds ParseCellRange(string text)
    {
        int row;
        int column;
        // The returned string is removed from every place in the text before matching.
        text = text.Replace(RecordTableEnumerator.b("", 5), "");
        Regex regex = new Regex(RecordTableEnumerator.b("", 5));
        Match match = regex.Match(text);
        CellBounds range = default(CellBounds);
        // Without a match the text is read as one cell, and all four edges are set from that one
        // position.
        if (!match.Success)
        {
            DateConverter.ParseCellName(text, out row, out column);
            range.BottomRow = range.TopRow = row;
            range.RightColumn = range.LeftColumn = column;
            return range;
        }
        // The text splits at the match position. The second part starts one character later, so
        // the separator is taken to be one character long. An empty first part makes first[0]
        // throw.
        string first = text.Substring(0, match.Index).Trim();
        string second = text.Substring(match.Index + 1).Trim();
        // A leading digit marks a row range. Both parts are read as one-based numbers, stored
        // zero-based, and -1 columns mark all columns. Example: parts "3" and "7" give TopRow 2
        // and BottomRow 6.
        if (char.IsDigit(first[0]))
        {
            range.TopRow = int.Parse(first) - 1;
            range.RightColumn = range.LeftColumn = -1;
            range.BottomRow = int.Parse(second) - 1;
            return range;
        }
        // A first part that ends in a letter holds no row number, so both parts are read as column
        // names and -1 rows mark all rows.
        if (char.IsLetter(first[first.Length - 1]))
        {
            range.BottomRow = range.TopRow = -1;
            range.LeftColumn = DateConverter.GetColumnIndex(first);
            range.RightColumn = DateConverter.GetColumnIndex(second);
            return range;
        }
        // Otherwise each part is a cell name. The first gives the top-left corner and the second
        // gives the bottom-right corner.
        DateConverter.ParseCellName(first, out row, out column);
        range.TopRow = row;
        range.LeftColumn = column;
        DateConverter.ParseCellName(second, out row, out column);
        range.BottomRow = row;
        range.RightColumn = column;
        return range;
    }

    /// <summary>
    /// Writes column ranges as a comma separated list
    /// </summary>
    internal static string FormatRangeNumbers(ArrayList ranges, bool absolute)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < ranges.Count; i++)
        {
            // Only LeftColumn and RightColumn are written. The rows of each range are ignored.
            CellBounds range = (CellBounds)ranges[i];
            if (!absolute)
            {
                builder.Append(DateConverter.GetColumnName(range.LeftColumn));
                builder.Append(':');
                builder.Append(DateConverter.GetColumnName(range.RightColumn));
            }
            else
            {
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.LeftColumn));
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.GetColumnName(range.RightColumn));
            }
            if (i != ranges.Count - 1)
            {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Parses a comma separated list of columns and column ranges
    /// </summary>
    internal static ArrayList ParseAddressRanges(string text)
    {
        ArrayList ranges = new ArrayList();
        // The returned string is removed from every place in the text before it is split at
        // commas.
        text = text.Replace(RecordTableEnumerator.b("", 16), "");
        string[] parts = text.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] == null)
            {
                continue;
            }
            CellBounds range = default(CellBounds);
            // Each parsed column range gets rows 0 to 16383 as set here.
            range.TopRow = 0;
            range.BottomRow = 16383;
            // A part with a colon is read as a first and a last column. Any text after a second
            // colon is ignored.
            if (parts[i].IndexOf(':') != -1)
            {
                string[] bounds = parts[i].Split(new char[] { ':' });
                range.LeftColumn = DateConverter.GetColumnIndex(bounds[0]);
                range.RightColumn = DateConverter.GetColumnIndex(bounds[1]);
            }
            else
            {
                // A single column name gives a range one column wide.
                range.RightColumn = range.LeftColumn = DateConverter.GetColumnIndex(parts[i]);
            }
            ranges.Add(range);
        }
        return ranges;
    }

    /// <summary>
    /// Writes row ranges as a comma separated list
    /// </summary>
    internal static string FormatIndexedRanges(ArrayList ranges, bool absolute)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < ranges.Count; i++)
        {
            // Only the rows are written, one-based. The columns of each range are ignored.
            CellBounds range = (CellBounds)ranges[i];
            if (!absolute)
            {
                builder.Append(range.TopRow + 1);
                builder.Append(':');
                builder.Append(range.BottomRow + 1);
            }
            else
            {
                builder.Append('$');
                builder.Append(range.TopRow + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(range.BottomRow + 1);
            }
            if (i != ranges.Count - 1)
            {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Parses a comma separated list of rows and row ranges
    /// </summary>
    internal static ArrayList ParseNumericRanges(string text)
    {
        ArrayList ranges = new ArrayList();
        // The returned string is removed from every place in the text before it is split at
        // commas.
        text = text.Replace(RecordTableEnumerator.b("", 9), "");
        string[] parts = text.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] == null)
            {
                continue;
            }
            CellBounds range = default(CellBounds);
            // Each parsed row range gets columns 0 to 1048575 as set here.
            range.LeftColumn = 0;
            range.RightColumn = 1048575;
            if (parts[i].IndexOf(':') != -1)
            {
                string[] bounds = parts[i].Split(new char[] { ':' });
                // int.Parse accepts leading and trailing white space but throws on any other
                // non-digit text. Numbers are one-based in the text and zero-based in the result.
                range.TopRow = int.Parse(bounds[0]) - 1;
                range.BottomRow = int.Parse(bounds[1]) - 1;
            }
            else
            {
                range.TopRow = range.BottomRow = int.Parse(parts[i]) - 1;
            }
            ranges.Add(range);
        }
        return ranges;
    }

    /// <summary>
    /// Cuts target along the column edges of source and moves the part under source's columns down
    /// by count from source.TopRow onward. Only source.TopRow limits the rows; source.BottomRow is
    /// not read. A target with no column in common with source, or lying wholly above
    /// source.TopRow, gives an empty list and changed false. Example: source from row 5, columns
    /// 2-3, count 2, and target rows 0-9, columns 0-5, give columns 0-1 and columns 4-5 on rows 0-9
    /// unchanged, then rows 0-4 and rows 7-11 in columns 2-3.
    /// </summary>
    internal static ArrayList SubtractRangeRows(CellBounds source, int count, CellBounds target, out bool changed)
    {
        ArrayList result = new ArrayList();
        if (source.LeftColumn > target.RightColumn || source.RightColumn < target.LeftColumn || source.TopRow > target.BottomRow)
        {
            changed = false;
            return result;
        }
        // Source starts right of target's left edge, so the columns left of source stay where they
        // are.
        if (source.LeftColumn > target.LeftColumn)
        {
            // This strip is added first. The caller receives the pieces in this order.
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = source.LeftColumn - 1 });
            if (source.RightColumn < target.RightColumn)
            {
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = source.RightColumn + 1, RightColumn = target.RightColumn });
                // When target starts above source, the rows above source stay and only the rows
                // from source.TopRow down are moved by count.
                if (source.TopRow > target.TopRow)
                {
                    result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.TopRow - 1, LeftColumn = source.LeftColumn, RightColumn = source.RightColumn });
                    result.Add(new CellBounds { TopRow = source.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = source.RightColumn });
                }
                else
                {
                    result.Add(new CellBounds { TopRow = target.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = source.RightColumn });
                }
            }
            else if (source.TopRow > target.TopRow)
            {
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.TopRow - 1, LeftColumn = source.LeftColumn, RightColumn = target.RightColumn });
                result.Add(new CellBounds { TopRow = source.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = target.RightColumn });
            }
            else
            {
                result.Add(new CellBounds { TopRow = target.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = target.RightColumn });
            }
            changed = true;
            return result;
        }
        // Source starts at or left of target, so the moved part begins at target's left edge and
        // only a right strip stays. Here the right strip is added last.
        if (source.RightColumn < target.RightColumn)
        {
            if (source.TopRow > target.TopRow)
            {
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.TopRow - 1, LeftColumn = target.LeftColumn, RightColumn = source.RightColumn });
                result.Add(new CellBounds { TopRow = source.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = target.LeftColumn, RightColumn = source.RightColumn });
            }
            else
            {
                result.Add(new CellBounds { TopRow = target.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = target.LeftColumn, RightColumn = source.RightColumn });
            }
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = source.RightColumn + 1, RightColumn = target.RightColumn });
            changed = true;
            return result;
        }
        // Source spans all of target's columns, so target splits only by rows.
        if (source.TopRow > target.TopRow)
        {
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.TopRow - 1, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            result.Add(new CellBounds { TopRow = source.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            changed = true;
            return result;
        }
        // Target lies wholly at or below source.TopRow, so it moves down by count as one piece.
        target.TopRow = target.TopRow + count;
        target.BottomRow = target.BottomRow + count;
        result.Add(target);
        changed = true;
        return result;
    }

    /// <summary>
    /// Like SubtractRangeRows, except that a target starting above source is stretched by count
    /// rather than split, since its rows above the insertion stay and its lower part grows. A
    /// target that spans every row of the chosen limit is left out. Example: target rows 2-6,
    /// columns 0-3, and source from row 4, same columns, count 3, give rows 2-9. A source starting
    /// at row 1 gives rows 5-9.
    /// </summary>
    internal static ArrayList CutRange(bool isVersion2007, CellBounds source, int count, CellBounds target, out bool changed)
    {
        ArrayList result = new ArrayList();
        if (source.LeftColumn > target.RightColumn || source.RightColumn < target.LeftColumn || source.TopRow > target.BottomRow)
        {
            changed = false;
            return result;
        }
        // The flag chooses the larger or the smaller row limit, used both for the full-height test
        // and for the cap on moved ranges.
        int maxRow = isVersion2007 ? 1048575 : 65535;
        // A target from row 0 to the last row has nowhere to move, so it gives an empty list and
        // changed false.
        if (target.TopRow == 0 && target.BottomRow >= maxRow)
        {
            changed = false;
            return result;
        }
        if (source.LeftColumn > target.LeftColumn)
        {
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = source.LeftColumn - 1 });
            if (source.RightColumn < target.RightColumn)
            {
                if (source.TopRow > target.TopRow)
                {
                    // Target reaches above source, so this strip keeps its top and its bottom
                    // grows by count.
                    result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = source.RightColumn });
                }
                else
                {
                    CellBounds moved = new CellBounds { TopRow = target.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = source.RightColumn };
                    // Of the shifted pieces, this middle strip and the full-width one below are
                    // the only ones capped at maxRow. Here the cap applies only when isVersion2007
                    // is false.
                    if (!isVersion2007 && moved.BottomRow > maxRow)
                    {
                        moved.BottomRow = maxRow;
                    }
                    result.Add(moved);
                }
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = source.RightColumn + 1, RightColumn = target.RightColumn });
            }
            else if (source.TopRow > target.TopRow)
            {
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = target.RightColumn });
            }
            else
            {
                result.Add(new CellBounds { TopRow = target.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = target.RightColumn });
            }
            changed = true;
            return result;
        }
        if (source.RightColumn < target.RightColumn)
        {
            if (source.TopRow > target.TopRow)
            {
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow + count, LeftColumn = target.LeftColumn, RightColumn = source.RightColumn });
            }
            else
            {
                result.Add(new CellBounds { TopRow = target.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = target.LeftColumn, RightColumn = source.RightColumn });
            }
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = source.RightColumn + 1, RightColumn = target.RightColumn });
            changed = true;
            return result;
        }
        // Full-width target starting above source: one stretched range.
        if (source.TopRow > target.TopRow)
        {
            target.BottomRow = target.BottomRow + count;
            result.Add(target);
            changed = true;
            return result;
        }
        target.TopRow = target.TopRow + count;
        target.BottomRow = target.BottomRow + count;
        // A full-width target moved past the last row is cut to end at the last row.
        if (target.BottomRow > maxRow)
        {
            target.BottomRow = maxRow;
        }
        result.Add(target);
        changed = true;
        return result;
    }

    /// <summary>
    /// Runs ShiftRangeCore on each range in turn. The results are appended to the caller's two
    /// lists, whose existing entries are kept, and ranges itself is not changed.
    /// </summary>
    internal static void ShiftRanges(ArrayList ranges, bool isVersion2007, CellBounds source, int count, ArrayList keptRanges, ArrayList movedRanges)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            ShiftRangeCore(isVersion2007, source, count, (CellBounds)ranges[i], keptRanges, movedRanges);
        }
    }

    /// <summary>
    /// Runs ProcessRangeMove on each range, appending its results to the caller's kept and moved
    /// lists.
    /// </summary>
    internal static void ShiftRangeList(ArrayList ranges, bool isVersion2007, CellBounds source, int count, ArrayList keptRanges, ArrayList movedRanges)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            ProcessRangeMove(isVersion2007, source, count, (CellBounds)ranges[i], keptRanges, movedRanges);
        }
    }

    /// <summary>
    /// Applies the same cuts as CutRange to one target, but sorts the pieces. Pieces that keep
    /// their position, or are only stretched, go to keptRanges, and pieces moved down by count go
    /// to movedRanges. An untouched target is added to keptRanges as it is. No moved piece is
    /// capped at the row limit. Example: target rows 0-9, columns 0-5, and source from row 3,
    /// columns 2-3, count 2, give kept columns 0-1, kept rows 0-11 in columns 2-3, and kept columns
    /// 4-5.
    /// </summary>
    internal static void ShiftRangeCore(bool isVersion2007, CellBounds source, int count, CellBounds target, ArrayList keptRanges, ArrayList movedRanges)
    {
        if (source.LeftColumn > target.RightColumn || source.RightColumn < target.LeftColumn || source.TopRow > target.BottomRow)
        {
            keptRanges.Add(target);
            return;
        }
        int maxRow = isVersion2007 ? 1048575 : 65535;
        // A target covering every row from row 0 is kept unchanged rather than cut.
        if (target.TopRow == 0 && target.BottomRow >= maxRow)
        {
            keptRanges.Add(target);
            return;
        }
        if (source.LeftColumn > target.LeftColumn)
        {
            keptRanges.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = source.LeftColumn - 1 });
            if (source.RightColumn < target.RightColumn)
            {
                if (source.TopRow > target.TopRow)
                {
                    // The strip under source begins above source.TopRow, so it stays in place and
                    // grows by count. It is counted as kept.
                    keptRanges.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = source.RightColumn });
                }
                else
                {
                    // The strip under source lies at or below source.TopRow, so it moves as a
                    // whole and is listed as moved.
                    movedRanges.Add(new CellBounds { TopRow = target.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = source.RightColumn });
                }
                keptRanges.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = source.RightColumn + 1, RightColumn = target.RightColumn });
            }
            else if (source.TopRow > target.TopRow)
            {
                keptRanges.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = target.RightColumn });
            }
            else
            {
                movedRanges.Add(new CellBounds { TopRow = target.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = source.LeftColumn, RightColumn = target.RightColumn });
            }
            return;
        }
        if (source.RightColumn < target.RightColumn)
        {
            if (source.TopRow > target.TopRow)
            {
                keptRanges.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow + count, LeftColumn = target.LeftColumn, RightColumn = source.RightColumn });
            }
            else
            {
                movedRanges.Add(new CellBounds { TopRow = target.TopRow + count, BottomRow = target.BottomRow + count, LeftColumn = target.LeftColumn, RightColumn = source.RightColumn });
            }
            keptRanges.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = source.RightColumn + 1, RightColumn = target.RightColumn });
            return;
        }
        if (source.TopRow > target.TopRow)
        {
            target.BottomRow = target.BottomRow + count;
            keptRanges.Add(target);
            return;
        }
        // Full-width target at or below source.TopRow: the whole range moves down by count.
        target.TopRow = target.TopRow + count;
        target.BottomRow = target.BottomRow + count;
        movedRanges.Add(target);
    }

    /// <summary>
    /// Handles the part of a target that lies within source's columns when the rows source.TopRow
    /// to source.BottomRow go away. Parts below them move up by count, and a part that source
    /// covers completely gives no output. Every result goes to movedRanges. Example: target rows
    /// 10-20 with source rows 12-14 and count 3 becomes rows 10-17.
    /// </summary>
    internal static void ShiftRangeSplit(bool isVersion2007, CellBounds source, int count, CellBounds target, ArrayList keptRanges, ArrayList movedRanges)
    {
        if (source.TopRow <= target.TopRow)
        {
            // Source ends above target, so the whole target moves up. Example: source rows 5-8,
            // count 4, turns target rows 10-20 into rows 6-16.
            if (source.BottomRow < target.TopRow)
            {
                target.TopRow = target.TopRow - count;
                target.BottomRow = target.BottomRow - count;
                movedRanges.Add(target);
                return;
            }
            // Source covers the top of target, so only the rows below source survive, moved up by
            // count. Example: source rows 8-12, count 5, target rows 10-20 give rows 13-20 moved
            // to rows 8-15.
            if (source.BottomRow < target.BottomRow)
            {
                CellBounds rest = CellBounds.Create(source.BottomRow + 1, target.LeftColumn, target.BottomRow, target.RightColumn);
                rest.TopRow = rest.TopRow - count;
                rest.BottomRow = rest.BottomRow - count;
                movedRanges.Add(rest);
            }
            return;
        }
        // Source starts inside target and runs past its bottom, so target is cut to end just above
        // source.
        if (source.BottomRow >= target.BottomRow)
        {
            target.BottomRow = source.TopRow - 1;
            movedRanges.Add(target);
            return;
        }
        // Source lies inside target's rows, so target keeps its top and loses count rows at the
        // bottom.
        target.BottomRow = target.BottomRow - count;
        movedRanges.Add(target);
    }

    /// <summary>
    /// Cuts target by source's columns. The strips left and right of source are kept, and the part
    /// under source's columns goes to ShiftRangeSplit, which places its results in movedRanges.
    /// Targets lying wholly above source, beside it, or covering every row are kept unchanged.
    /// </summary>
    internal static void ProcessRangeMove(bool isVersion2007, CellBounds source, int count, CellBounds target, ArrayList keptRanges, ArrayList movedRanges)
    {
        if (source.LeftColumn > target.RightColumn || source.RightColumn < target.LeftColumn || source.TopRow > target.BottomRow)
        {
            keptRanges.Add(target);
            return;
        }
        int maxRow = isVersion2007 ? 1048575 : 65535;
        if (target.TopRow == 0 && target.BottomRow >= maxRow)
        {
            keptRanges.Add(target);
            return;
        }
        if (source.LeftColumn > target.LeftColumn)
        {
            // The strip left of source is added before ShiftRangeSplit runs, so it comes first in
            // keptRanges.
            keptRanges.Add(CellBounds.Create(target.TopRow, target.LeftColumn, target.BottomRow, source.LeftColumn - 1));
            CellBounds rest = CellBounds.Create(target.TopRow, source.LeftColumn, target.BottomRow, target.RightColumn);
            if (source.RightColumn < target.RightColumn)
            {
                // Source lies inside target's columns, so only the middle strip is shifted and
                // rest becomes the strip right of source.
                CellBounds middle = CellBounds.Create(target.TopRow, source.LeftColumn, target.BottomRow, source.RightColumn);
                ShiftRangeSplit(isVersion2007, source, count, middle, keptRanges, movedRanges);
                rest.LeftColumn = source.RightColumn + 1;
                keptRanges.Add(rest);
                return;
            }
            // Source reaches target's right edge, so everything from source.LeftColumn to target's
            // right edge is shifted.
            ShiftRangeSplit(isVersion2007, source, count, rest, keptRanges, movedRanges);
            return;
        }
        if (source.RightColumn < target.RightColumn)
        {
            CellBounds part = CellBounds.Create(target.TopRow, target.LeftColumn, target.BottomRow, source.RightColumn);
            ShiftRangeSplit(isVersion2007, source, count, part, keptRanges, movedRanges);
            keptRanges.Add(CellBounds.Create(target.TopRow, source.RightColumn + 1, target.BottomRow, target.RightColumn));
            return;
        }
        // Source spans all of target's columns, so the whole target goes to ShiftRangeSplit.
        ShiftRangeSplit(isVersion2007, source, count, target, keptRanges, movedRanges);
    }

    /// <summary>
    /// Cuts target horizontally at source's top and bottom edges, so that each piece lies wholly
    /// inside or wholly outside source's rows. The columns stay unchanged. A target whose rows miss
    /// source, or which lies wholly left of source, gives an empty list and changed false. So does
    /// a target whose rows lie inside source's rows. Example: target rows 0-9 with source rows 3-5
    /// give rows 0-2, 3-5 and 6-9.
    /// </summary>
    internal static ArrayList DiffRangeLeft(CellBounds source, CellBounds target, out bool changed)
    {
        ArrayList result = new ArrayList();
        if (source.TopRow > target.BottomRow || source.BottomRow < target.TopRow || source.LeftColumn > target.RightColumn)
        {
            changed = false;
            return result;
        }
        // Source starts below target's top, so the rows above source form the first piece.
        if (source.TopRow > target.TopRow)
        {
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.TopRow - 1, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            if (source.BottomRow < target.BottomRow)
            {
                result.Add(new CellBounds { TopRow = source.TopRow, BottomRow = source.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
                result.Add(new CellBounds { TopRow = source.BottomRow + 1, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            }
            else
            {
                result.Add(new CellBounds { TopRow = source.TopRow, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            }
            changed = true;
            return result;
        }
        // Source starts at or above target's top but ends inside it, so target splits just below
        // source's bottom.
        if (source.BottomRow < target.BottomRow)
        {
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            result.Add(new CellBounds { TopRow = source.BottomRow + 1, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            changed = true;
            return result;
        }
        changed = false;
        return result;
    }

    /// <summary>
    /// Column counterpart of DiffRangeLeft. Target is cut at source's left and right edges, and the
    /// rows stay unchanged. Columns missing source, or a target wholly above source.TopRow, give an
    /// empty list and changed false. Example: target columns 0-9 with source columns 3-5 give
    /// columns 0-2, 3-5 and 6-9.
    /// </summary>
    internal static ArrayList DiffRangeRight(CellBounds source, CellBounds target, out bool changed)
    {
        ArrayList result = new ArrayList();
        if (source.LeftColumn > target.RightColumn || source.RightColumn < target.LeftColumn || source.TopRow > target.BottomRow)
        {
            changed = false;
            return result;
        }
        if (source.LeftColumn > target.LeftColumn)
        {
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = source.LeftColumn - 1 });
            if (source.RightColumn < target.RightColumn)
            {
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = source.LeftColumn, RightColumn = source.RightColumn });
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = source.RightColumn + 1, RightColumn = target.RightColumn });
            }
            else
            {
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = source.LeftColumn, RightColumn = target.RightColumn });
            }
            changed = true;
            return result;
        }
        // Source starts at or left of target but ends inside it, so target splits just right of
        // source.
        if (source.RightColumn < target.RightColumn)
        {
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = source.RightColumn });
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = source.RightColumn + 1, RightColumn = target.RightColumn });
            changed = true;
            return result;
        }
        // Source spans all of target's columns, so no pieces are returned, yet changed is true,
        // unlike the matching case in DiffRangeLeft.
        changed = true;
        return result;
    }

    /// <summary>
    /// Within source's rows, the part of target from source.LeftColumn rightward moves right by
    /// count, while rows outside source, and columns left of source, keep their place. Unlike the
    /// other Diff methods, an untouched target is returned in the list itself with changed false.
    /// Example: target rows 0-9, columns 0-9, and source rows 3-5 from column 4, count 2, give rows
    /// 0-2 and 6-9 unchanged, then rows 3-5 in columns 0-3 and in columns 6-11.
    /// </summary>
    internal static ArrayList DiffRangeRows(CellBounds source, int count, CellBounds target, out bool changed)
    {
        ArrayList result = new ArrayList();
        if (source.TopRow > target.BottomRow || source.BottomRow < target.TopRow || source.LeftColumn > target.RightColumn)
        {
            result.Add(target);
            changed = false;
            return result;
        }
        // The rows of target above source are added unchanged, and the rest is handled by where
        // source ends and starts.
        if (source.TopRow > target.TopRow)
        {
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.TopRow - 1, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            if (source.BottomRow < target.BottomRow)
            {
                result.Add(new CellBounds { TopRow = source.BottomRow + 1, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
                if (source.LeftColumn > target.LeftColumn)
                {
                    result.Add(new CellBounds { TopRow = source.TopRow, BottomRow = source.BottomRow, LeftColumn = target.LeftColumn, RightColumn = source.LeftColumn - 1 });
                    // Only the columns from source.LeftColumn on are shifted. Both edges move by
                    // count, so the moved piece keeps its width.
                    result.Add(new CellBounds { TopRow = source.TopRow, BottomRow = source.BottomRow, LeftColumn = source.LeftColumn + count, RightColumn = target.RightColumn + count });
                }
                else
                {
                    result.Add(new CellBounds { TopRow = source.TopRow, BottomRow = source.BottomRow, LeftColumn = target.LeftColumn + count, RightColumn = target.RightColumn + count });
                }
            }
            else if (source.LeftColumn > target.LeftColumn)
            {
                result.Add(new CellBounds { TopRow = source.TopRow, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = source.LeftColumn - 1 });
                result.Add(new CellBounds { TopRow = source.TopRow, BottomRow = target.BottomRow, LeftColumn = source.LeftColumn + count, RightColumn = target.RightColumn + count });
            }
            else
            {
                result.Add(new CellBounds { TopRow = source.TopRow, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn + count, RightColumn = target.RightColumn + count });
            }
            changed = true;
            return result;
        }
        // Target starts at or below source's top, so its first rows are the ones in source, and
        // the rows below source follow unchanged.
        if (source.BottomRow < target.BottomRow)
        {
            if (source.LeftColumn > target.LeftColumn)
            {
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.BottomRow, LeftColumn = target.LeftColumn, RightColumn = source.LeftColumn - 1 });
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.BottomRow, LeftColumn = source.LeftColumn + count, RightColumn = target.RightColumn + count });
                result.Add(new CellBounds { TopRow = source.BottomRow + 1, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            }
            else
            {
                result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.BottomRow, LeftColumn = target.LeftColumn + count, RightColumn = target.RightColumn + count });
                result.Add(new CellBounds { TopRow = source.BottomRow + 1, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            }
            changed = true;
            return result;
        }
        // Source covers all of target's rows, so only the column split applies.
        if (source.LeftColumn > target.LeftColumn)
        {
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = source.LeftColumn - 1 });
            result.Add(new CellBounds { TopRow = target.TopRow, BottomRow = target.BottomRow, LeftColumn = source.LeftColumn + count, RightColumn = target.RightColumn + count });
            changed = true;
            return result;
        }
        // Target lies wholly within source's rows and from source.LeftColumn onward, so it moves
        // right by count as one piece.
        target.LeftColumn = target.LeftColumn + count;
        target.RightColumn = target.RightColumn + count;
        result.Add(target);
        changed = true;
        return result;
    }

    /// <summary>
    /// Runs ShiftRangeBody on each range, appending its results to the caller's kept and moved
    /// lists.
    /// </summary>
    internal static void ShiftRangesNeg(ArrayList ranges, bool isVersion2007, CellBounds source, int count, ArrayList keptRanges, ArrayList movedRanges)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            ShiftRangeBody(isVersion2007, source, count, (CellBounds)ranges[i], keptRanges, movedRanges);
        }
    }

    /// <summary>
    /// Runs ShiftRangeTail on each range, appending its results to the caller's kept and moved
    /// lists.
    /// </summary>
    internal static void ShiftRangesOther(ArrayList ranges, bool isVersion2007, CellBounds source, int count, ArrayList keptRanges, ArrayList movedRanges)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            ShiftRangeTail(isVersion2007, source, count, (CellBounds)ranges[i], keptRanges, movedRanges);
        }
    }

    /// <summary>
    /// Column counterpart of ShiftRangeCore. Within source's rows, a target part starting left of
    /// source.LeftColumn stays and widens by count, and one starting at or right of it moves right
    /// by count into movedRanges. Rows outside source stay in keptRanges. Example: target rows 0-9,
    /// columns 2-5, and source rows 3-5 from column 4, count 2, give kept rows 0-2, kept rows 3-5
    /// in columns 2-7 and kept rows 6-9.
    /// </summary>
    internal static void ShiftRangeTail(bool isVersion2007, CellBounds source, int count, CellBounds target, ArrayList keptRanges, ArrayList movedRanges)
    {
        if (source.TopRow > target.BottomRow || source.BottomRow < target.TopRow || source.LeftColumn > target.RightColumn)
        {
            keptRanges.Add(target);
            return;
        }
        // The flag chooses the larger or the smaller column limit for the full-width test.
        int maxColumn = isVersion2007 ? 16383 : 255;
        // Only a target spanning exactly column 0 to the limit is treated as full width, because
        // the test uses equality rather than at-least.
        if (target.LeftColumn == 0 && target.RightColumn == maxColumn)
        {
            keptRanges.Add(target);
            return;
        }
        if (source.TopRow > target.TopRow)
        {
            keptRanges.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.TopRow - 1, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            if (source.BottomRow < target.BottomRow)
            {
                if (source.LeftColumn > target.LeftColumn)
                {
                    keptRanges.Add(new CellBounds { TopRow = source.TopRow, BottomRow = source.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn + count });
                }
                else
                {
                    movedRanges.Add(new CellBounds { TopRow = source.TopRow, BottomRow = source.BottomRow, LeftColumn = target.LeftColumn + count, RightColumn = target.RightColumn + count });
                }
                keptRanges.Add(new CellBounds { TopRow = source.BottomRow + 1, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            }
            else if (source.LeftColumn > target.LeftColumn)
            {
                keptRanges.Add(new CellBounds { TopRow = source.TopRow, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn + count });
            }
            else
            {
                movedRanges.Add(new CellBounds { TopRow = source.TopRow, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn + count, RightColumn = target.RightColumn + count });
            }
            return;
        }
        if (source.BottomRow < target.BottomRow)
        {
            if (source.LeftColumn > target.LeftColumn)
            {
                keptRanges.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn + count });
                keptRanges.Add(new CellBounds { TopRow = source.BottomRow + 1, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            }
            else
            {
                movedRanges.Add(new CellBounds { TopRow = target.TopRow, BottomRow = source.BottomRow, LeftColumn = target.LeftColumn + count, RightColumn = target.RightColumn + count });
                keptRanges.Add(new CellBounds { TopRow = source.BottomRow + 1, BottomRow = target.BottomRow, LeftColumn = target.LeftColumn, RightColumn = target.RightColumn });
            }
            return;
        }
        // Target lies within source's rows and starts left of source, so it keeps its left edge
        // and its right edge grows by count.
        if (source.LeftColumn > target.LeftColumn)
        {
            target.RightColumn = target.RightColumn + count;
            keptRanges.Add(target);
            return;
        }
        target.LeftColumn = target.LeftColumn + count;
        target.RightColumn = target.RightColumn + count;
        movedRanges.Add(target);
    }

    /// <summary>
    /// Column counterpart of ShiftRangeSplit for a target already clipped to source's rows, when
    /// columns source.LeftColumn to source.RightColumn go away. Columns right of them move left by
    /// count, and a part covered completely gives no output. Every result goes to movedRanges.
    /// Example: target columns 10-20 with source columns 12-14 and count 3 becomes columns 10-17.
    /// </summary>
    internal static void ShiftRangeHead(bool isVersion2007, CellBounds source, int count, CellBounds target, ArrayList keptRanges, ArrayList movedRanges)
    {
        if (source.LeftColumn <= target.LeftColumn)
        {
            // Source ends left of target, so the whole target moves left by count.
            if (source.RightColumn < target.LeftColumn)
            {
                target.LeftColumn = target.LeftColumn - count;
                target.RightColumn = target.RightColumn - count;
                movedRanges.Add(target);
                return;
            }
            // Source covers target's left part, so only the columns right of source survive, moved
            // left by count.
            if (source.RightColumn < target.RightColumn)
            {
                CellBounds rest = CellBounds.Create(target.TopRow, source.RightColumn + 1, target.BottomRow, target.RightColumn);
                rest.LeftColumn = rest.LeftColumn - count;
                rest.RightColumn = rest.RightColumn - count;
                movedRanges.Add(rest);
            }
            return;
        }
        // Source starts inside target and runs past its right edge, so target is cut to end just
        // left of source.
        if (source.RightColumn >= target.RightColumn)
        {
            target.RightColumn = source.LeftColumn - 1;
            movedRanges.Add(target);
            return;
        }
        // Source lies inside target's columns, so the left edge stays and the right edge moves in
        // by count.
        target.RightColumn = target.RightColumn - count;
        movedRanges.Add(target);
    }

    /// <summary>
    /// Cuts target by source's rows. The rows above and below source are kept, and the part within
    /// source's rows goes to ShiftRangeHead, which puts its results in movedRanges. Targets lying
    /// outside source's rows, wholly left of source, or spanning every column are kept unchanged.
    /// </summary>
    internal static void ShiftRangeBody(bool isVersion2007, CellBounds source, int count, CellBounds target, ArrayList keptRanges, ArrayList movedRanges)
    {
        if (source.TopRow > target.BottomRow || source.BottomRow < target.TopRow || source.LeftColumn > target.RightColumn)
        {
            keptRanges.Add(target);
            return;
        }
        int maxColumn = isVersion2007 ? 16383 : 255;
        if (target.LeftColumn == 0 && target.RightColumn == maxColumn)
        {
            keptRanges.Add(target);
            return;
        }
        if (source.TopRow > target.TopRow)
        {
            // The rows above source are added to keptRanges before ShiftRangeHead runs, so they
            // come first.
            keptRanges.Add(CellBounds.Create(target.TopRow, target.LeftColumn, source.TopRow - 1, target.RightColumn));
            CellBounds rest = CellBounds.Create(source.TopRow, target.LeftColumn, target.BottomRow, target.RightColumn);
            if (source.BottomRow < target.BottomRow)
            {
                // Source lies inside target's rows, so only the middle band is shifted and rest
                // becomes the band below source.
                CellBounds middle = CellBounds.Create(source.TopRow, target.LeftColumn, source.BottomRow, target.RightColumn);
                ShiftRangeHead(isVersion2007, source, count, middle, keptRanges, movedRanges);
                rest.TopRow = source.BottomRow + 1;
                keptRanges.Add(rest);
                return;
            }
            ShiftRangeHead(isVersion2007, source, count, rest, keptRanges, movedRanges);
            return;
        }
        // Target starts within source's rows, so its top band up to source.BottomRow is shifted
        // and the rows below are kept.
        if (source.BottomRow < target.BottomRow)
        {
            CellBounds part = CellBounds.Create(target.TopRow, target.LeftColumn, source.BottomRow, target.RightColumn);
            ShiftRangeHead(isVersion2007, source, count, part, keptRanges, movedRanges);
            keptRanges.Add(CellBounds.Create(source.BottomRow + 1, target.LeftColumn, target.BottomRow, target.RightColumn));
            return;
        }
        // Source spans all of target's rows, so the whole target goes to ShiftRangeHead.
        ShiftRangeHead(isVersion2007, source, count, target, keptRanges, movedRanges);
    }
}
