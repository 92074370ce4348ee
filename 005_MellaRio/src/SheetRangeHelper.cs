/*
 * Builds, compares, parses, formats and reshapes rectangular cell ranges held as CellRange4
 * values, whose aedv and aedw are the zero-based top and bottom rows and aedx and aedy the left
 * and right columns, with -1 marking an open side in whole-row or whole-column ranges. The text
 * methods turn comma-separated range, column and row lists into ArrayLists of CellRange4 and back,
 * using DateConverter for cell and column references. The geometry methods find the common part of
 * two ranges, merge a new range into a list, and move bounds when rows or columns are inserted or
 * deleted. The rest cut a range around an area into bands and either shift the bands inside that
 * area by an offset or delete them. The Apply loops run one of these per range and sort the pieces
 * into caller-supplied unchanged and moved lists. The class holds only constants, so every method
 * works on its arguments alone.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

internal class SheetRangeHelper
{
    /// <summary>
    /// Largest zero-based row index when isLargeGrid is true; AdjustRowBounds clamps to it or drops
    /// ranges pushed past it.
    /// </summary>
    private const int MaxRowIndex = 1048575;
    /// <summary>
    /// Largest zero-based column index when isLargeGrid is true; AdjustColumnBounds clamps to it,
    /// and the whole-row tests compare against it.
    /// </summary>
    private const int MaxColumnIndex = 16383;
    /// <summary>
    /// Row limit used instead of MaxRowIndex when isLargeGrid is false, both in the whole-column
    /// tests and in SubtractRangeWithMode's clamping.
    /// </summary>
    private const int MaxRowIndex97 = 65535;
    /// <summary>
    /// Column limit used instead of MaxColumnIndex in the whole-row tests when isLargeGrid is
    /// false.
    /// </summary>
    private const int MaxColumnIndex97 = 255;

    /// <summary>
    /// Adds range to ranges unless an existing entry can absorb it, stopping at the first entry
    /// that overlaps it or that it can extend. Example: with an entry at rows 2-5, columns 0-3,
    /// adding rows 2-5, columns 4-6 widens that entry in place to columns 0-6 instead of appending
    /// a new one.
    /// </summary>
    internal static void MergeIntoList(ArrayList ranges, CellRange4 range)
    {
        Boolean handled = false;

        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange4 currentRange = (CellRange4)ranges[i];
            // FindOverlap returns null when the two share no cell, otherwise a boxed CellRange4
            // holding the common rectangle.
            object overlap = FindOverlap(currentRange, range);

            if (overlap != null)
            {
                CellRange4 common = (CellRange4)overlap;
                // If the common part equals the new range, the new range already lies inside the
                // current entry and the entry stays. If it equals the entry, the new range
                // encloses it and replaces it.
                if (IsSameRange(common, range))
                {
                    ranges[i] = currentRange;
                }
                else if (IsSameRange(common, currentRange))
                {
                    ranges[i] = range;
                }
                // Any overlap sets handled and ends the loop, so an overlapping range is never
                // appended and later entries are not examined.
                handled = true;
                break;
            }

            // Same rows
            if (currentRange.aedv == range.aedv && currentRange.aedw == range.aedw)
            {
                // Extend to the right
                if (range.aedx == currentRange.aedy + 1)
                {
                    // CellRange4 is a value type (default(CellRange4) has its fields assigned
                    // directly), so currentRange is a copy and the widened value must be stored
                    // back into ranges[i].
                    currentRange.aedy = range.aedy;
                    ranges[i] = currentRange;
                    handled = true;
                    break;
                }
                // Extend to the left
                if (range.aedy == currentRange.aedx + 1)
                {
                    currentRange.aedx = range.aedx;
                    ranges[i] = currentRange;
                    handled = true;
                    break;
                }
            }
            // Same columns
            else if (currentRange.aedx == range.aedx && currentRange.aedy == range.aedy)
            {
                // Extend downwards
                if (range.aedv == currentRange.aedw + 1)
                {
                    // Same write-back as above: on the same columns, rows 0-4 followed by rows 5-8
                    // become one entry at rows 0-8.
                    currentRange.aedw = range.aedw;
                    ranges[i] = currentRange;
                    handled = true;
                    break;
                }
                // Extend upwards
                if (range.aedw == currentRange.aedv + 1)
                {
                    currentRange.aedv = range.aedv;
                    ranges[i] = currentRange;
                    handled = true;
                    break;
                }
            }
        }

        // Only a range that neither overlaps nor extends any entry reaches here and is appended at
        // the end.
        if (!handled)
        {
            ranges.Add(range);
        }
    }

    /// <summary>
    /// Moves a range's row bounds for an insertion (count &gt; 0) or a deletion (count &lt; 0) of
    /// |count| rows starting at row, and sets removed when the range no longer exists. Bounds above
    /// row are untouched; bounds at or below it move by count.
    /// </summary>
    internal static CellRange4 AdjustRowBounds(CellRange4 range, int row, int count, ref bool removed)
    {
        // A zero count returns at once without writing removed, so the caller's value of the flag
        // is kept.
        if (count == 0)
        {
            return range;
        }

        // Whole range lies in the deleted rows
        if (count < 0 && range.aedv >= row && row - count - 1 >= range.aedw)
        {
            // The deleted rows run from row to row - count - 1. For example, row 5 with count -3
            // deletes rows 5-7, so a range at rows 5-7 or 6-6 vanishes.
            removed = true;
            return range;
        }

        if (range.aedv >= row)
        {
            // Example: rows 6-10 with row 5 and count -3 give a top of 3, which lies above the
            // deletion start, so it is raised to 5, the first row after the deletion.
            range.aedv += count;
            if (range.aedv < row)
            {
                range.aedv = row;
            }
            // After an insertion the top may pass the last row; the whole range has then left the
            // sheet and is reported removed.
            if (range.aedv > MaxRowIndex)
            {
                removed = true;
                return range;
            }
        }

        if (range.aedw >= row)
        {
            // Continuing rows 6-10 with row 5 and count -3, the bottom becomes 7, giving rows 5-7,
            // which hold the old rows 8-10.
            range.aedw += count;
            if (range.aedw > MaxRowIndex)
            {
                // An insertion that pushes only the bottom past the limit truncates the range at
                // the last row.
                range.aedw = MaxRowIndex;
            }
            else if (range.aedw < row)
            {
                // The bottom fell inside the deleted block while the top stayed above it. For
                // example, rows 3-6 with row 5 and count -3 now end at row 4, the last row before
                // the deletion.
                range.aedw = row - 1;
            }
        }

        // Only a surviving range reaches here, so the flag is cleared.
        removed = false;
        return range;
    }

    /// <summary>
    /// Column counterpart of AdjustRowBounds: the same steps applied to aedx and aedy around
    /// column, with MaxColumnIndex as the limit. Example: columns 2-9 with column 4 and count 3 (an
    /// insertion) become columns 2-12.
    /// </summary>
    internal static CellRange4 AdjustColumnBounds(CellRange4 range, int column, int count, ref bool removed)
    {
        if (count == 0)
        {
            return range;
        }

        // Whole range lies in the deleted columns
        if (count < 0 && range.aedx >= column && column - count - 1 >= range.aedy)
        {
            // With column 4 and count -3, columns 4-6 are deleted, so a range lying entirely in
            // those columns is removed.
            removed = true;
            return range;
        }

        if (range.aedx >= column)
        {
            range.aedx += count;
            if (range.aedx < column)
            {
                // A left edge shifted left past the deletion start is pulled back to it, as for
                // rows.
                range.aedx = column;
            }
            if (range.aedx > MaxColumnIndex)
            {
                removed = true;
                return range;
            }
        }

        if (range.aedy >= column)
        {
            range.aedy += count;
            if (range.aedy > MaxColumnIndex)
            {
                range.aedy = MaxColumnIndex;
            }
            else if (range.aedy < column)
            {
                // A right edge that fell inside the deleted block ends just before it.
                range.aedy = column - 1;
            }
        }

        removed = false;
        return range;
    }

    /// <summary>
    /// Field-by-field equality of all four bounds; MergeIntoList uses it to tell containment from
    /// other overlaps.
    /// </summary>
    internal static bool IsSameRange(CellRange4 first, CellRange4 second)
    {
        return first.aedv == second.aedv && first.aedx == second.aedx
            && first.aedw == second.aedw && first.aedy == second.aedy;
    }

    internal static bool IsDisjoint(CellRange4 first, CellRange4 second)
    {
        // Returns true when FindOverlap finds no common cell; overlapping pairs go through the
        // bound comparisons that follow instead.
        object overlap = FindOverlap(first, second);
        if (overlap == null)
        {
            return true;
        }
        if (first.aedv > second.aedv)
        {
            return false;
        }
        if (first.aedw < second.aedw)
        {
            return false;
        }
        if (first.aedx > second.aedx)
        {
            return false;
        }
        return first.aedx >= second.aedy;
    }

    /// <summary>
    /// Takes the smaller of each start and the larger of each end, so it returns the smallest range
    /// covering both inputs. Example: rows 2-4, columns 1-3 with rows 6-8, columns 0-2 gives rows
    /// 2-8, columns 0-3, which also includes cells that are in neither input.
    /// </summary>
    internal static CellRange4 Intersect(CellRange4 first, CellRange4 second)
    {
        int firstRow = first.aedv < second.aedv ? first.aedv : second.aedv;
        int firstColumn = first.aedx < second.aedx ? first.aedx : second.aedx;
        int lastRow = first.aedw > second.aedw ? first.aedw : second.aedw;
        int lastColumn = first.aedy > second.aedy ? first.aedy : second.aedy;
        return new CellRange4 { aedv = firstRow, aedx = firstColumn, aedw = lastRow, aedy = lastColumn };
    }

    /// <summary>
    /// Computes the common rectangle from the larger start and the smaller end on each axis and
    /// returns it boxed as object. It returns null when either axis comes out empty. Example: rows
    /// 2-8 and 5-12 give rows 5-8, while rows 2-4 and 6-9 give null.
    /// </summary>
    internal static object FindOverlap(CellRange4 first, CellRange4 second)
    {
        int firstRow = first.aedv < second.aedv ? second.aedv : first.aedv;
        int lastRow = first.aedw > second.aedw ? second.aedw : first.aedw;
        if (firstRow > lastRow)
        {
            return null;
        }

        int firstColumn = first.aedx < second.aedx ? second.aedx : first.aedx;
        int lastColumn = first.aedy > second.aedy ? second.aedy : first.aedy;
        if (firstColumn > lastColumn)
        {
            return null;
        }

        return new CellRange4 { aedv = firstRow, aedw = lastRow, aedx = firstColumn, aedy = lastColumn };
    }

    /// <summary>
    /// Returns the rows of range that fall in the block from start to start + count - 1, keeping
    /// range's columns, or null when the block misses the range. Example: range rows 10-20 with
    /// start 5 and count 8 gives rows 10-12; start 15 with count 10 gives rows 15-20.
    /// </summary>
    internal static object BuildRowSegment(CellRange4 range, int start, int count)
    {
        int end = start + count - 1;
        CellRange4 segment = default(CellRange4);
        segment.aedx = range.aedx;
        segment.aedy = range.aedy;

        if (start < range.aedv)
        {
            // The block ends above the range's top, so no part of it lies inside.
            if (end < range.aedv)
            {
                return null;
            }
            segment.aedv = range.aedv;
            segment.aedw = end > range.aedw ? range.aedw : end;
            return segment;
        }

        // The block starts below the range's bottom.
        if (start > range.aedw)
        {
            return null;
        }
        segment.aedv = start;
        segment.aedw = end > range.aedw ? range.aedw : end;
        return segment;
    }

    /// <summary>
    /// Column counterpart of BuildRowSegment: clips the column block from start to start + count -
    /// 1 to range's columns and keeps its rows, returning null when they miss.
    /// </summary>
    internal static object BuildColumnSegment(CellRange4 range, int start, int count)
    {
        int end = start + count - 1;
        CellRange4 segment = default(CellRange4);
        segment.aedv = range.aedv;
        segment.aedw = range.aedw;

        if (start < range.aedx)
        {
            if (end < range.aedx)
            {
                return null;
            }
            segment.aedx = range.aedx;
            segment.aedy = end > range.aedy ? range.aedy : end;
            return segment;
        }

        if (start > range.aedy)
        {
            return null;
        }
        segment.aedx = start;
        segment.aedy = end > range.aedy ? range.aedy : end;
        return segment;
    }

    /// <summary>
    /// Parses comma-separated range text into an ArrayList of CellRange4, one entry per part, each
    /// through ParseRange.
    /// </summary>
    internal static ArrayList ParseRangeList(string text)
    {
        ArrayList ranges = new ArrayList();

        // Text without a comma is a single range and skips the split.
        if (text.IndexOf(',') == -1)
        {
            ranges.Add(ParseRange(text));
            return ranges;
        }

        // ValueConverter.amiz does the split; when it yields null, the whole text is parsed as one
        // range.
        string[] parts = ValueConverter.amiz(text);
        if (parts == null)
        {
            ranges.Add(ParseRange(text));
            return ranges;
        }

        for (int i = 0; i < parts.Length; i++)
        {
            ranges.Add(ParseRange(parts[i]));
        }
        return ranges;
    }

    /// <summary>
    /// Writes ranges back as comma-separated text. A -1 column bound marks a whole-row range and a
    /// -1 row bound a whole-column range, as ParseRange produces them. Rows are written 1-based, so
    /// aedv 2 and aedw 6 with aedx -1 give $3:$7.
    /// </summary>
    internal static string FormatRangeList(ArrayList ranges, bool absolute)
    {
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange4 range = (CellRange4)ranges[i];

            // Whole rows are tested first, so a range with -1 on both axes is written as rows.
            if (range.aedx == -1 || range.aedy == -1)
            {
                // Whole rows
                builder.Append('$');
                builder.Append(range.aedv + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(range.aedw + 1);
            }
            else if (range.aedv == -1 || range.aedw == -1)
            {
                // Whole columns
                builder.Append('$');
                builder.Append(DateConverter.avfu(range.aedx));
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.avfu(range.aedy));
            }
            else if (!absolute)
            {
                // In relative form, DateConverter.avft builds each corner from its row and column.
                builder.Append(DateConverter.avft(range.aedv, range.aedx));
                builder.Append(':');
                builder.Append(DateConverter.avft(range.aedw, range.aedy));
            }
            else
            {
                // In absolute form, each corner is written as '$', the column text from
                // DateConverter.avfu, '$' and the 1-based row.
                builder.Append('$');
                builder.Append(DateConverter.avfu(range.aedx));
                builder.Append('$');
                builder.Append(range.aedv + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.avfu(range.aedy));
                builder.Append('$');
                builder.Append(range.aedw + 1);
            }

            // A comma goes only between entries, never after the last one.
            if (i != ranges.Count - 1)
            {
                builder.Append(',');
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Turns one range text into a CellRange4 with zero-based bounds: a single cell, a row span, a
    /// column span or a pair of cell corners.
    /// </summary>
    internal static CellRange4 ParseRange(string text)
    {
        // Text matched by the string from RecordTableEnumerator.b is removed before the separator
        // search.
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), "");
        // The separator pattern also comes from RecordTableEnumerator.b; its first match splits
        // the text into two sides.
        Regex separator = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        Match match = separator.Match(text);
        CellRange4 range = default(CellRange4);
        int row;
        int column;

        // With no separator the text names one cell, and all four bounds are set from that cell's
        // row and column.
        if (!match.Success)
        {
            // Single cell
            DateConverter.avft(text, out row, out column);
            range.aedw = row;
            range.aedv = row;
            range.aedy = column;
            range.aedx = column;
            return range;
        }

        // The left side ends before the match, and the right side starts one character after the
        // match start, so the separator is taken as one character wide.
        string first = text.Substring(0, match.Index).Trim();
        string last = text.Substring(match.Index + 1).Trim();

        // A leading digit marks a row span: the 1-based numbers become zero-based and both column
        // bounds are -1, so 3 and 7 give aedv 2 and aedw 6. The left side must be non-empty, since
        // its first character is read.
        if (char.IsDigit(first[0]))
        {
            // Whole rows
            range.aedv = int.Parse(first) - 1;
            range.aedy = -1;
            range.aedx = -1;
            range.aedw = int.Parse(last) - 1;
        }
        else if (char.IsLetter(first[first.Length - 1]))
        {
            // Whole columns
            range.aedw = -1;
            range.aedv = -1;
            // A trailing letter marks a column span: DateConverter.avfq turns each side into a
            // column index and both row bounds are -1.
            range.aedx = DateConverter.avfq(first);
            range.aedy = DateConverter.avfq(last);
        }
        else
        {
            // Otherwise both sides are cell references, taken as top-left and bottom-right corners
            // in that order and not reordered.
            DateConverter.avft(first, out row, out column);
            range.aedv = row;
            range.aedx = column;
            DateConverter.avft(last, out row, out column);
            range.aedw = row;
            range.aedy = column;
        }

        return range;
    }

    /// <summary>
    /// Writes only the column bounds of each range, joined with ':' and separated by commas, and
    /// ignores the row bounds; absolute adds '$' before each column.
    /// </summary>
    internal static string FormatCellList(ArrayList ranges, bool absolute)
    {
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange4 range = (CellRange4)ranges[i];

            if (!absolute)
            {
                builder.Append(DateConverter.avfu(range.aedx));
                builder.Append(':');
                builder.Append(DateConverter.avfu(range.aedy));
            }
            else
            {
                builder.Append('$');
                builder.Append(DateConverter.avfu(range.aedx));
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.avfu(range.aedy));
            }

            if (i != ranges.Count - 1)
            {
                builder.Append(',');
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Parses a comma-separated list of columns or column spans into ranges whose rows are set to 0
    /// through 16383.
    /// </summary>
    internal static ArrayList ParseCellList(string text)
    {
        ArrayList ranges = new ArrayList();
        // Text matched by the string from RecordTableEnumerator.b is removed before splitting.
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), "");
        string[] parts = text.Split(new char[] { ',' });

        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] == null)
            {
                continue;
            }

            CellRange4 range = default(CellRange4);
            range.aedv = 0;
            range.aedw = 16383;

            // A part containing ':' is a span; only the first two pieces of its split are read.
            if (parts[i].IndexOf(':') != -1)
            {
                string[] bounds = parts[i].Split(new char[] { ':' });
                range.aedx = DateConverter.avfq(bounds[0]);
                range.aedy = DateConverter.avfq(bounds[1]);
            }
            else
            {
                // A single column gives a one-column range.
                int column = DateConverter.avfq(parts[i]);
                range.aedy = column;
                range.aedx = column;
            }

            ranges.Add(range);
        }

        return ranges;
    }

    /// <summary>
    /// Writes 1-based row spans such as 3:7, or $3:$7 when absolute, and ignores columns.
    /// </summary>
    internal static string FormatRowList(ArrayList ranges, bool absolute)
    {
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < ranges.Count; i++)
        {
            CellRange4 range = (CellRange4)ranges[i];

            if (!absolute)
            {
                builder.Append(range.aedv + 1);
                builder.Append(':');
                builder.Append(range.aedw + 1);
            }
            else
            {
                builder.Append('$');
                builder.Append(range.aedv + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(range.aedw + 1);
            }

            if (i != ranges.Count - 1)
            {
                builder.Append(',');
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Each comma-separated part is a row or a row span, made zero-based, with columns set to 0
    /// through 1048575. Example: "3:7" gives aedv 2 and aedw 6, and "5" gives rows 4-4.
    /// </summary>
    internal static ArrayList ParseRowList(string text)
    {
        ArrayList ranges = new ArrayList();
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), "");
        string[] parts = text.Split(new char[] { ',' });

        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] == null)
            {
                continue;
            }

            CellRange4 range = default(CellRange4);
            range.aedx = 0;
            range.aedy = 1048575;

            if (parts[i].IndexOf(':') != -1)
            {
                string[] bounds = parts[i].Split(new char[] { ':' });
                // int.Parse throws FormatException on a bound that is not a plain number.
                range.aedv = int.Parse(bounds[0]) - 1;
                range.aedw = int.Parse(bounds[1]) - 1;
            }
            else
            {
                int row = int.Parse(parts[i]) - 1;
                range.aedw = row;
                range.aedv = row;
            }

            ranges.Add(range);
        }

        return ranges;
    }

    /// <summary>
    /// Cuts range around the column band of area and pushes the part of that band at and below
    /// area's top row down by offset, returning the pieces. Example: range rows 0-9, columns 0-5,
    /// with area's top row 4, columns 2-3 and offset 3, gives columns 0-1 rows 0-9, columns 4-5
    /// rows 0-9, columns 2-3 rows 0-3, and columns 2-3 rows 7-12.
    /// </summary>
    internal static ArrayList SubtractRange(CellRange4 area, int offset, CellRange4 range, out bool handled)
    {
        ArrayList result = new ArrayList();

        // A miss means area shares no column with range or starts below range's bottom; handled is
        // then false and the list is empty. Area's bottom row is never read in this method.
        if (area.aedx > range.aedy || area.aedy < range.aedx || area.aedv > range.aedw)
        {
            handled = false;
            return result;
        }

        // Area starts right of range's left edge, so the columns left of it stay unchanged across
        // all of range's rows.
        if (area.aedx > range.aedx)
        {
            result.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = range.aedx, aedy = area.aedx - 1 });

            // Area also ends before range's right edge, so a right strip stays as well, and only
            // the middle band from area.aedx to area.aedy is shifted.
            if (area.aedy < range.aedy)
            {
                result.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = area.aedy + 1, aedy = range.aedy });

                // The band's rows above area's top stay in place; the rest of the band moves down
                // by offset and keeps its height.
                if (area.aedv > range.aedv)
                {
                    result.Add(new CellRange4 { aedx = area.aedx, aedy = area.aedy, aedv = range.aedv, aedw = area.aedv - 1 });
                    result.Add(new CellRange4 { aedx = area.aedx, aedy = area.aedy, aedv = area.aedv + offset, aedw = range.aedw + offset });
                }
                else
                {
                    result.Add(new CellRange4 { aedx = area.aedx, aedy = area.aedy, aedv = range.aedv + offset, aedw = range.aedw + offset });
                }
                handled = true;
                return result;
            }

            // Area reaches past range's right edge, so the band runs from area.aedx to range's
            // right edge.
            if (area.aedv > range.aedv)
            {
                result.Add(new CellRange4 { aedx = area.aedx, aedy = range.aedy, aedv = range.aedv, aedw = area.aedv - 1 });
                result.Add(new CellRange4 { aedx = area.aedx, aedy = range.aedy, aedv = area.aedv + offset, aedw = range.aedw + offset });
            }
            else
            {
                result.Add(new CellRange4 { aedx = area.aedx, aedy = range.aedy, aedv = range.aedv + offset, aedw = range.aedw + offset });
            }
            handled = true;
            return result;
        }

        if (area.aedy < range.aedy)
        {
            if (area.aedv > range.aedw)
            {
                result.Add(new CellRange4 { aedv = range.aedv, aedw = area.aedv - 1, aedx = range.aedx, aedy = area.aedy });
                result.Add(new CellRange4 { aedx = range.aedx, aedy = area.aedy, aedv = area.aedv + offset, aedw = range.aedw + offset });
            }
            else
            {
                result.Add(new CellRange4 { aedx = range.aedx, aedy = area.aedy, aedv = range.aedv + offset, aedw = range.aedw + offset });
            }
            // The columns right of area keep range's rows unshifted.
            result.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = area.aedy + 1, aedy = range.aedy });
            handled = true;
            return result;
        }

        // Area spans all of range's columns: the part above area's top stays, and the remainder
        // moves by offset.
        if (area.aedv > range.aedv)
        {
            result.Add(new CellRange4 { aedx = range.aedx, aedy = range.aedy, aedv = range.aedv, aedw = area.aedv - 1 });
            result.Add(new CellRange4 { aedx = range.aedx, aedy = range.aedy, aedv = area.aedv + offset, aedw = range.aedw + offset });
            handled = true;
            return result;
        }

        // Area starts at or above range's top over all its columns, so the whole range moves by
        // offset. Range is a copy, so the caller's value is unchanged.
        range.aedv += offset;
        range.aedw += offset;
        result.Add(range);
        handled = true;
        return result;
    }

    /// <summary>
    /// Variant of SubtractRange that leaves whole-column ranges alone and, where a band straddles
    /// area's top row, stretches it by offset instead of splitting it. Example: a band at rows 2-9
    /// with area's top row 5 and offset 3 becomes rows 2-12, while a band starting at or below
    /// area's top shifts whole, so rows 6-9 become 9-12.
    /// </summary>
    internal static ArrayList SubtractRangeWithMode(bool isLargeGrid, CellRange4 area, int offset, CellRange4 range, out bool handled)
    {
        ArrayList result = new ArrayList();

        if (area.aedx > range.aedy || area.aedy < range.aedx || area.aedv > range.aedw)
        {
            handled = false;
            return result;
        }

        // Ranges spanning whole columns are left alone
        int maxRow = isLargeGrid ? MaxRowIndex : MaxRowIndex97;
        // A range running from row 0 to at least the limit for the chosen grid size covers whole
        // columns, so handled is false and the list is empty, as for a miss.
        if (range.aedv == 0 && range.aedw >= maxRow)
        {
            handled = false;
            return result;
        }

        if (area.aedx > range.aedx)
        {
            result.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = range.aedx, aedy = area.aedx - 1 });

            if (area.aedy < range.aedy)
            {
                if (area.aedv > range.aedv)
                {
                    result.Add(new CellRange4 { aedx = area.aedx, aedy = area.aedy, aedv = range.aedv, aedw = range.aedw + offset });
                }
                else
                {
                    CellRange4 middle = new CellRange4 { aedx = area.aedx, aedy = area.aedy, aedv = range.aedv + offset, aedw = range.aedw + offset };
                    // On the smaller grid, the shifted middle band is cut at MaxRowIndex97.
                    if (!isLargeGrid && middle.aedw > MaxRowIndex97)
                    {
                        middle.aedw = MaxRowIndex97;
                    }
                    result.Add(middle);
                }
                // The right strip keeps range's original rows.
                result.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = area.aedy + 1, aedy = range.aedy });
                handled = true;
                return result;
            }

            if (area.aedv > range.aedv)
            {
                result.Add(new CellRange4 { aedx = area.aedx, aedy = range.aedy, aedv = range.aedv, aedw = range.aedw + offset });
            }
            else
            {
                result.Add(new CellRange4 { aedx = area.aedx, aedy = range.aedy, aedv = range.aedv + offset, aedw = range.aedw + offset });
            }
            handled = true;
            return result;
        }

        if (area.aedy < range.aedy)
        {
            if (area.aedv > range.aedw)
            {
                result.Add(new CellRange4 { aedx = range.aedx, aedy = area.aedy, aedv = range.aedv, aedw = range.aedw + offset });
            }
            else
            {
                result.Add(new CellRange4 { aedx = range.aedx, aedy = area.aedy, aedv = range.aedv + offset, aedw = range.aedw + offset });
            }
            result.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = area.aedy + 1, aedy = range.aedy });
            handled = true;
            return result;
        }

        if (area.aedv > range.aedv)
        {
            range.aedw += offset;
            result.Add(range);
            handled = true;
            return result;
        }

        range.aedv += offset;
        range.aedw += offset;
        // The fully shifted range is cut at the grid's limit. For example, rows 65530-65535
        // shifted by 3 on the smaller grid become rows 65533-65535.
        if (range.aedw > maxRow)
        {
            range.aedw = maxRow;
        }
        result.Add(range);
        handled = true;
        return result;
    }

    /// <summary>
    /// Runs ShiftRangeOrSplit on each entry of ranges, appending the resulting pieces to unchanged
    /// or moved; ranges itself is only read.
    /// </summary>
    internal static void ApplyShiftToRanges(ArrayList ranges, bool isLargeGrid, CellRange4 area, int offset, ArrayList unchanged, ArrayList moved)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            ShiftRangeOrSplit(isLargeGrid, area, offset, (CellRange4)ranges[i], unchanged, moved);
        }
    }

    /// <summary>
    /// Runs ClipRangeHorizontal on each entry. Pieces go to unchanged or moved, and a piece that
    /// ClipRangeVertical deletes ends up in neither list.
    /// </summary>
    internal static void ApplyClipToRanges(ArrayList ranges, bool isLargeGrid, CellRange4 area, int offset, ArrayList unchanged, ArrayList moved)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            ClipRangeHorizontal(isLargeGrid, area, offset, (CellRange4)ranges[i], unchanged, moved);
        }
    }

    /// <summary>
    /// Same geometry as SubtractRangeWithMode, without its clamping, but it files the pieces
    /// instead of returning them. Pieces whose top row stays put, including bands stretched by
    /// offset, go to unchanged; pieces with both rows shifted go to moved. A range that area
    /// misses, or one spanning whole columns, goes to unchanged as it is.
    /// </summary>
    internal static void ShiftRangeOrSplit(bool isLargeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList unchanged, ArrayList moved)
    {
        if (area.aedx > range.aedy || area.aedy < range.aedx || area.aedv > range.aedw)
        {
            unchanged.Add(range);
            return;
        }

        // Ranges spanning whole columns are left alone
        int maxRow = isLargeGrid ? MaxRowIndex : MaxRowIndex97;
        if (range.aedv == 0 && range.aedw >= maxRow)
        {
            unchanged.Add(range);
            return;
        }

        if (area.aedx > range.aedx)
        {
            unchanged.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = range.aedx, aedy = area.aedx - 1 });

            if (area.aedy < range.aedy)
            {
                if (area.aedv > range.aedv)
                {
                    unchanged.Add(new CellRange4 { aedx = area.aedx, aedy = area.aedy, aedv = range.aedv, aedw = range.aedw + offset });
                }
                else
                {
                    // The band starts at or below area's top, so both its rows move and it goes to
                    // moved.
                    moved.Add(new CellRange4 { aedx = area.aedx, aedy = area.aedy, aedv = range.aedv + offset, aedw = range.aedw + offset });
                }
                unchanged.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = area.aedy + 1, aedy = range.aedy });
                return;
            }

            if (area.aedv > range.aedv)
            {
                // A band straddling area's top keeps its top row and grows by offset, so it counts
                // as unchanged.
                unchanged.Add(new CellRange4 { aedx = area.aedx, aedy = range.aedy, aedv = range.aedv, aedw = range.aedw + offset });
            }
            else
            {
                moved.Add(new CellRange4 { aedx = area.aedx, aedy = range.aedy, aedv = range.aedv + offset, aedw = range.aedw + offset });
            }
            return;
        }

        if (area.aedy < range.aedy)
        {
            if (area.aedv > range.aedw)
            {
                unchanged.Add(new CellRange4 { aedx = range.aedx, aedy = area.aedy, aedv = range.aedv, aedw = range.aedw + offset });
            }
            else
            {
                moved.Add(new CellRange4 { aedx = range.aedx, aedy = area.aedy, aedv = range.aedv + offset, aedw = range.aedw + offset });
            }
            unchanged.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = area.aedy + 1, aedy = range.aedy });
            return;
        }

        if (area.aedv > range.aedv)
        {
            range.aedw += offset;
            unchanged.Add(range);
            return;
        }

        // The whole range shifts down by offset and is the only piece, filed as moved.
        range.aedv += offset;
        range.aedw += offset;
        moved.Add(range);
    }

    /// <summary>
    /// Handles a piece that lies within area's columns, as ClipRangeHorizontal passes it: rows
    /// inside area are deleted, and rows below move up by offset into moved. Example: a piece at
    /// rows 10-12 with area rows 2-4 and offset 3 becomes rows 7-9.
    /// </summary>
    internal static void ClipRangeVertical(bool isLargeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList unchanged, ArrayList moved)
    {
        if (area.aedv <= range.aedv)
        {
            if (area.aedw < range.aedv)
            {
                range.aedv -= offset;
                range.aedw -= offset;
                moved.Add(range);
                return;
            }
            if (area.aedw >= range.aedw)
            {
                // Area reaches the piece's bottom from at or above its top, so the whole piece
                // lies in the deleted rows and nothing is added.
                return;
            }

            // Only the part below area survives and shifts up. The constructor takes top row, left
            // column, bottom row and right column in that order. Example: a piece at rows 3-9 with
            // area rows 2-5 and offset 4 leaves rows 6-9, which move to 2-5.
            CellRange4 rest = new CellRange4(area.aedw + 1, range.aedx, range.aedw, range.aedy);
            rest.aedv -= offset;
            rest.aedw -= offset;
            moved.Add(rest);
            return;
        }

        if (area.aedy >= range.aedy)
        {
            range.aedy = area.aedx - 1;
            moved.Add(range);
            return;
        }

        range.aedy -= offset;
        moved.Add(range);
    }

    /// <summary>
    /// Splits range by area's columns. The strips left and right of area go to unchanged with all
    /// their rows, and the strip inside area's columns goes to ClipRangeVertical, which handles its
    /// rows. Misses and whole-column ranges go to unchanged as they are.
    /// </summary>
    internal static void ClipRangeHorizontal(bool isLargeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList unchanged, ArrayList moved)
    {
        if (area.aedx > range.aedy || area.aedy < range.aedx || area.aedv > range.aedw)
        {
            unchanged.Add(range);
            return;
        }

        // Ranges spanning whole columns are left alone
        int maxRow = isLargeGrid ? MaxRowIndex : MaxRowIndex97;
        if (range.aedv == 0 && range.aedw >= maxRow)
        {
            unchanged.Add(range);
            return;
        }

        if (area.aedx > range.aedx)
        {
            unchanged.Add(new CellRange4(range.aedv, range.aedx, range.aedw, area.aedx - 1));
            // This piece starts at area's left edge and reaches range's right edge; it is narrowed
            // below when area ends first.
            CellRange4 rest = new CellRange4(range.aedv, area.aedx, range.aedw, range.aedy);

            if (area.aedy < range.aedy)
            {
                CellRange4 middle = new CellRange4(range.aedv, area.aedx, range.aedw, area.aedy);
                ClipRangeVertical(isLargeGrid, area, offset, middle, unchanged, moved);
                // The piece now covers only the columns right of area and keeps its rows.
                rest.aedx = area.aedy + 1;
                unchanged.Add(rest);
                return;
            }

            ClipRangeVertical(isLargeGrid, area, offset, rest, unchanged, moved);
            return;
        }

        if (area.aedy < range.aedy)
        {
            CellRange4 head = new CellRange4(range.aedv, range.aedx, range.aedw, area.aedy);
            ClipRangeVertical(isLargeGrid, area, offset, head, unchanged, moved);
            unchanged.Add(new CellRange4(range.aedv, area.aedy + 1, range.aedw, range.aedy));
            return;
        }

        ClipRangeVertical(isLargeGrid, area, offset, range, unchanged, moved);
    }

    /// <summary>
    /// Cuts range into horizontal bands at area's top and bottom rows, each keeping range's
    /// columns, and sets split when a cut is made. Example: range rows 0-9 with area rows 3-5 gives
    /// rows 0-2, 3-5 and 6-9. Of area's columns, only its left one is compared.
    /// </summary>
    internal static ArrayList ExcludeRowRanges(CellRange4 area, CellRange4 range, out bool split)
    {
        ArrayList result = new ArrayList();

        // With no common row, or with area lying right of range, split is false and the list is
        // empty.
        if (area.aedv > range.aedw || area.aedw < range.aedv || area.aedx > range.aedy)
        {
            split = false;
            return result;
        }

        if (area.aedv > range.aedv)
        {
            result.Add(new CellRange4 { aedx = range.aedx, aedy = range.aedy, aedv = range.aedv, aedw = area.aedv - 1 });

            if (area.aedw < range.aedw)
            {
                result.Add(new CellRange4 { aedv = area.aedv, aedw = area.aedw, aedx = range.aedx, aedy = range.aedy });
                result.Add(new CellRange4 { aedx = range.aedx, aedy = range.aedy, aedv = area.aedw + 1, aedw = range.aedw });
            }
            else
            {
                // Area runs past range's bottom, so only two bands result: the rows above area,
                // and the rows from area's top down.
                result.Add(new CellRange4 { aedv = area.aedv, aedw = range.aedw, aedx = range.aedx, aedy = range.aedy });
            }
            split = true;
            return result;
        }

        if (area.aedw < range.aedw)
        {
            result.Add(new CellRange4 { aedv = range.aedv, aedw = area.aedw, aedx = range.aedx, aedy = range.aedy });
            result.Add(new CellRange4 { aedv = area.aedw + 1, aedw = range.aedw, aedx = range.aedx, aedy = range.aedy });
            split = true;
            return result;
        }

        // Area covers all of range's rows, so no cut is made, split is false and the list is
        // empty.
        split = false;
        return result;
    }

    /// <summary>
    /// Column counterpart of ExcludeRowRanges: cuts range into vertical strips at area's left and
    /// right columns, each keeping range's rows. Example: range columns 0-9 with area columns 2-4
    /// gives columns 0-1, 2-4 and 5-9.
    /// </summary>
    internal static ArrayList ExcludeColumnRanges(CellRange4 area, CellRange4 range, out bool split)
    {
        ArrayList result = new ArrayList();

        if (area.aedx > range.aedy || area.aedy < range.aedx || area.aedv > range.aedw)
        {
            split = false;
            return result;
        }

        if (area.aedx > range.aedx)
        {
            result.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = range.aedx, aedy = area.aedx - 1 });

            if (area.aedy < range.aedy)
            {
                result.Add(new CellRange4 { aedx = area.aedx, aedy = area.aedy, aedv = range.aedv, aedw = range.aedw });
                result.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = area.aedy + 1, aedy = range.aedy });
            }
            else
            {
                result.Add(new CellRange4 { aedx = area.aedx, aedy = range.aedy, aedv = range.aedv, aedw = range.aedw });
            }
            split = true;
            return result;
        }

        if (area.aedy < range.aedy)
        {
            result.Add(new CellRange4 { aedx = range.aedx, aedy = area.aedy, aedv = range.aedv, aedw = range.aedw });
            result.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = area.aedy + 1, aedy = range.aedy });
            split = true;
            return result;
        }

        // Here area covers all of range's columns; split is true while the list stays empty.
        split = true;
        return result;
    }

    /// <summary>
    /// Column counterpart of SubtractRange: within area's rows, the part of range at and right of
    /// area's left column moves right by offset, and the rest stays. Example: range rows 0-9,
    /// columns 0-9, with area rows 3-5 from column 4 and offset 2, gives rows 0-2 and 6-9 at
    /// columns 0-9, rows 3-5 at columns 0-3, and rows 3-5 at columns 6-11.
    /// </summary>
    internal static ArrayList SubtractRangeOffset(CellRange4 area, int offset, CellRange4 range, out bool handled)
    {
        ArrayList result = new ArrayList();

        // A miss means no common row, or area starting right of range. The returned list then
        // holds range itself with handled false, and area's right column is never read.
        if (area.aedv > range.aedw || area.aedw < range.aedv || area.aedx > range.aedy)
        {
            result.Add(range);
            handled = false;
            return result;
        }

        if (area.aedv > range.aedv)
        {
            result.Add(new CellRange4 { aedx = range.aedx, aedy = range.aedy, aedv = range.aedv, aedw = area.aedv - 1 });

            if (area.aedw < range.aedw)
            {
                result.Add(new CellRange4 { aedx = range.aedx, aedy = range.aedy, aedv = area.aedw + 1, aedw = range.aedw });

                if (area.aedx > range.aedx)
                {
                    result.Add(new CellRange4 { aedv = area.aedv, aedw = area.aedw, aedx = range.aedx, aedy = area.aedx - 1 });
                    result.Add(new CellRange4 { aedv = area.aedv, aedw = area.aedw, aedx = area.aedx + offset, aedy = range.aedy + offset });
                }
                else
                {
                    result.Add(new CellRange4 { aedv = area.aedv, aedw = area.aedw, aedx = range.aedx + offset, aedy = range.aedy + offset });
                }
                handled = true;
                return result;
            }

            if (area.aedx > range.aedx)
            {
                result.Add(new CellRange4 { aedv = area.aedv, aedw = range.aedw, aedx = range.aedx, aedy = area.aedx - 1 });
                result.Add(new CellRange4 { aedv = area.aedv, aedw = range.aedw, aedx = area.aedx + offset, aedy = range.aedy + offset });
            }
            else
            {
                result.Add(new CellRange4 { aedv = area.aedv, aedw = range.aedw, aedx = range.aedx + offset, aedy = range.aedy + offset });
            }
            handled = true;
            return result;
        }

        // Area starts at or above range's top but ends before its bottom: the upper band is
        // shifted or split, and the band below area stays.
        if (area.aedw < range.aedw)
        {
            if (area.aedx > range.aedx)
            {
                result.Add(new CellRange4 { aedv = range.aedv, aedw = area.aedw, aedx = range.aedx, aedy = area.aedx - 1 });
                result.Add(new CellRange4 { aedv = range.aedv, aedw = area.aedw, aedx = area.aedx + offset, aedy = range.aedy + offset });
                result.Add(new CellRange4 { aedv = area.aedw + 1, aedw = range.aedw, aedx = range.aedx, aedy = range.aedy });
            }
            else
            {
                result.Add(new CellRange4 { aedv = range.aedv, aedw = area.aedw, aedx = range.aedx + offset, aedy = range.aedy + offset });
                result.Add(new CellRange4 { aedv = area.aedw + 1, aedw = range.aedw, aedx = range.aedx, aedy = range.aedy });
            }
            handled = true;
            return result;
        }

        if (area.aedx > range.aedx)
        {
            result.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = range.aedx, aedy = area.aedx - 1 });
            result.Add(new CellRange4 { aedv = range.aedv, aedw = range.aedw, aedx = area.aedx + offset, aedy = range.aedy + offset });
            handled = true;
            return result;
        }

        // Area covers all of range's rows and starts at or left of its left column, so the whole
        // range moves right.
        range.aedx += offset;
        range.aedy += offset;
        result.Add(range);
        handled = true;
        return result;
    }

    /// <summary>
    /// Runs SplitRangeByColumns on each entry, appending the pieces to unchanged or moved.
    /// </summary>
    internal static void ApplySplitToRanges(ArrayList ranges, bool isLargeGrid, CellRange4 area, int offset, ArrayList unchanged, ArrayList moved)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            SplitRangeByColumns(isLargeGrid, area, offset, (CellRange4)ranges[i], unchanged, moved);
        }
    }

    /// <summary>
    /// Runs SplitRangeAround on each entry, appending the pieces to unchanged or moved.
    /// </summary>
    internal static void ApplyOverlapToRanges(ArrayList ranges, bool isLargeGrid, CellRange4 area, int offset, ArrayList unchanged, ArrayList moved)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            SplitRangeAround(isLargeGrid, area, offset, (CellRange4)ranges[i], unchanged, moved);
        }
    }

    /// <summary>
    /// Column counterpart of ShiftRangeOrSplit: bands above and below area's rows go to unchanged.
    /// The band within area's rows either shifts right by offset into moved or, when area starts
    /// right of its left column, widens by offset and counts as unchanged. Example: a band at
    /// columns 2-5 with area from column 4 and offset 3 becomes columns 2-8.
    /// </summary>
    internal static void SplitRangeAround(bool isLargeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList unchanged, ArrayList moved)
    {
        if (area.aedv > range.aedw || area.aedw < range.aedv || area.aedx > range.aedy)
        {
            unchanged.Add(range);
            return;
        }

        // Ranges spanning whole rows are left alone
        int maxColumn = isLargeGrid ? MaxColumnIndex : MaxColumnIndex97;
        // Only a range from column 0 to exactly the grid's last column counts as whole rows here.
        if (range.aedx == 0 && range.aedy == maxColumn)
        {
            unchanged.Add(range);
            return;
        }

        if (area.aedv > range.aedv)
        {
            unchanged.Add(new CellRange4 { aedx = range.aedx, aedy = range.aedy, aedv = range.aedv, aedw = area.aedv - 1 });

            if (area.aedw < range.aedw)
            {
                if (area.aedx > range.aedx)
                {
                    unchanged.Add(new CellRange4 { aedv = area.aedv, aedw = area.aedw, aedx = range.aedx, aedy = range.aedy + offset });
                }
                else
                {
                    moved.Add(new CellRange4 { aedv = area.aedv, aedw = area.aedw, aedx = range.aedx + offset, aedy = range.aedy + offset });
                }
                unchanged.Add(new CellRange4 { aedx = range.aedx, aedy = range.aedy, aedv = area.aedw + 1, aedw = range.aedw });
                return;
            }

            if (area.aedx > range.aedx)
            {
                unchanged.Add(new CellRange4 { aedv = area.aedv, aedw = range.aedw, aedx = range.aedx, aedy = range.aedy + offset });
            }
            else
            {
                moved.Add(new CellRange4 { aedv = area.aedv, aedw = range.aedw, aedx = range.aedx + offset, aedy = range.aedy + offset });
            }
            return;
        }

        if (area.aedw < range.aedw)
        {
            if (area.aedx > range.aedx)
            {
                unchanged.Add(new CellRange4 { aedv = range.aedv, aedw = area.aedw, aedx = range.aedx, aedy = range.aedy + offset });
            }
            else
            {
                moved.Add(new CellRange4 { aedv = range.aedv, aedw = area.aedw, aedx = range.aedx + offset, aedy = range.aedy + offset });
            }
            unchanged.Add(new CellRange4 { aedv = area.aedw + 1, aedw = range.aedw, aedx = range.aedx, aedy = range.aedy });
            return;
        }

        if (area.aedx > range.aedx)
        {
            range.aedy += offset;
            unchanged.Add(range);
            return;
        }

        range.aedx += offset;
        range.aedy += offset;
        moved.Add(range);
    }

    /// <summary>
    /// Column counterpart of ClipRangeVertical for a piece lying within area's rows: area's columns
    /// are deleted, columns to its right move left by offset, and every result goes to moved.
    /// Example: a piece at columns 10-12 with area columns 2-4 and offset 3 becomes columns 7-9.
    /// </summary>
    internal static void ClipRangeByColumns(bool isLargeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList unchanged, ArrayList moved)
    {
        if (area.aedx <= range.aedx)
        {
            if (area.aedy < range.aedx)
            {
                range.aedx -= offset;
                range.aedy -= offset;
                moved.Add(range);
                return;
            }
            if (area.aedy >= range.aedy)
            {
                // Area reaches the piece's right edge from at or before its left edge, so the
                // piece is fully deleted and nothing is added.
                return;
            }

            // Only the columns right of area survive and shift left. For example, a piece at
            // columns 3-9 with area columns 2-5 and offset 4 leaves columns 6-9, which move to
            // 2-5.
            CellRange4 rest = new CellRange4(range.aedv, area.aedy + 1, range.aedw, range.aedy);
            rest.aedx -= offset;
            rest.aedy -= offset;
            moved.Add(rest);
            return;
        }

        if (area.aedy >= range.aedy)
        {
            // Area starts inside the piece and runs past its right edge, so the piece keeps only
            // the columns left of area; columns 2-9 with area columns 5-12 become 2-4.
            range.aedy = area.aedx - 1;
            moved.Add(range);
            return;
        }

        // Area lies strictly inside the piece, so the piece narrows by offset; columns 2-9 with
        // area columns 4-5 and offset 2 become 2-7.
        range.aedy -= offset;
        moved.Add(range);
    }

    /// <summary>
    /// Splits range by area's rows. The bands above and below go to unchanged with all their
    /// columns, and the band inside area's rows goes to ClipRangeByColumns. Misses (no common row,
    /// or area lying right of range) and whole-row ranges go to unchanged as they are.
    /// </summary>
    internal static void SplitRangeByColumns(bool isLargeGrid, CellRange4 area, int offset, CellRange4 range, ArrayList unchanged, ArrayList moved)
    {
        if (area.aedv > range.aedw || area.aedw < range.aedv || area.aedx > range.aedy)
        {
            unchanged.Add(range);
            return;
        }

        // Ranges spanning whole rows are left alone
        int maxColumn = isLargeGrid ? MaxColumnIndex : MaxColumnIndex97;
        if (range.aedx == 0 && range.aedy == maxColumn)
        {
            unchanged.Add(range);
            return;
        }

        if (area.aedv > range.aedv)
        {
            unchanged.Add(new CellRange4(range.aedv, range.aedx, area.aedv - 1, range.aedy));
            CellRange4 rest = new CellRange4(area.aedv, range.aedx, range.aedw, range.aedy);

            if (area.aedw < range.aedw)
            {
                CellRange4 middle = new CellRange4(area.aedv, range.aedx, area.aedw, range.aedy);
                ClipRangeByColumns(isLargeGrid, area, offset, middle, unchanged, moved);
                // The remaining piece now covers the rows below area with range's columns and
                // stays in place.
                rest.aedv = area.aedw + 1;
                unchanged.Add(rest);
                return;
            }

            ClipRangeByColumns(isLargeGrid, area, offset, rest, unchanged, moved);
            return;
        }

        if (area.aedw < range.aedw)
        {
            CellRange4 head = new CellRange4(range.aedv, range.aedx, area.aedw, range.aedy);
            ClipRangeByColumns(isLargeGrid, area, offset, head, unchanged, moved);
            unchanged.Add(new CellRange4(area.aedw + 1, range.aedx, range.aedw, range.aedy));
            return;
        }

        ClipRangeByColumns(isLargeGrid, area, offset, range, unchanged, moved);
    }
}
