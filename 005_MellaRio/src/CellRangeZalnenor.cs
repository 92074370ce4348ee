/*
 * Static helpers for rectangular cell ranges held as CellBounds values. Left and Right form the
 * row axis, clamped to 1048575 and printed as 1-based numbers, and Top and Bottom form the column
 * axis, clamped to 16383; -1 marks an axis that spans the whole sheet. The methods merge ranges
 * into a list, move range edges for inserted or deleted rows and columns, compare and intersect
 * ranges, and convert between range lists and text. The Difference*, Split* and Shift* methods cut
 * a target range into pieces around an affected area and move the pieces by a shift. The Apply*
 * loops pass each range of a list through one Shift* method, so pieces pile up in the caller's
 * kept and moved lists; the class holds no state, and callers own every ArrayList passed in.
 */
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

internal class CellRangeZalnenor {
    /// <summary>
    /// Adds range to list unless it can be absorbed. The first entry that overlaps range or shares
    /// an edge with it is updated and the scan stops, so at most one entry changes, and a widened
    /// entry is not compared with the rest. CellBounds fields are set on default values, so it is a
    /// value type; each changed copy must be written back into the list, because changing the local
    /// does not change the boxed entry.
    /// </summary>
    internal static void MergeRangeIntoList(ArrayList list, CellBounds range) {
        bool merged = false;
        for (int i = 0; i < list.Count; i++) {
            CellBounds current = (CellBounds)list[i];
            object intersection = IntersectRangesOrNull(current, range);
            if (intersection != null) {
                CellBounds common = (CellBounds)intersection;
                // Overlap is settled by containment. If range lies inside current, the entry
                // stays; if current lies inside range, the entry is replaced by range; if neither
                // contains the other, the entry stays as it was. In every overlap case range
                // itself is not appended.
                if (IsSameRange(common, range)) {
                    list[i] = current;
                } else if (IsSameRange(common, current)) {
                    list[i] = range;
                }
                merged = true;
                break;
            }
            // Both have the same row span, so they join along the column axis when their column
            // spans touch with no gap. Example: current with Left 2, Right 5, Top 0, Bottom 3 and
            // range with the same rows and Top 4, Bottom 6 leave current at Top 0, Bottom 6.
            if (current.Left == range.Left && current.Right == range.Right) {
                if (range.Top == current.Bottom + 1) {
                    current.Bottom = range.Bottom;
                    list[i] = current;
                    merged = true;
                    break;
                }
                // Here range sits just before current on the column axis, so current's start moves
                // back to range.Top.
                if (range.Bottom + 1 == current.Top) {
                    current.Top = range.Top;
                    list[i] = current;
                    merged = true;
                    break;
                }
            } else if (current.Top == range.Top && current.Bottom == range.Bottom) {
                // Same column span: they join along the row axis when range starts on the row
                // after current.Right or, below, ends on the row before current.Left.
                if (range.Left == current.Right + 1) {
                    current.Right = range.Right;
                    list[i] = current;
                    merged = true;
                    break;
                }
                if (range.Right + 1 == current.Left) {
                    current.Left = range.Left;
                    list[i] = current;
                    merged = true;
                    break;
                }
            }
        }
        // Reached only when no entry overlapped or touched range; every other entry stays in its
        // place.
        if (!merged) {
            list.Add(range);
        }
    }

    /// <summary>
    /// Moves a range's row edges for count rows inserted at row index (count positive) or deleted
    /// from it (count negative), and reports through removed whether the range vanished. Edges
    /// before index do not move. Example, deleting rows 10..12 (index 10, count -3): rows 11..20
    /// become 10..17 and rows 5..11 become 5..9. Inserting 5 rows at 10 turns rows 12..15 into
    /// 17..20.
    /// </summary>
    internal static CellBounds ExpandRangeRows(CellBounds range, int index, int count, ref bool removed) {
        // A zero count returns the range unchanged and leaves removed as the caller set it.
        if (count == 0) {
            return range;
        }
        // For a deletion, index - count - 1 is the last deleted row. A range whose rows all lie
        // inside the deleted block is reported removed and returned unchanged.
        if (count < 0 && range.Left >= index && index - count - 1 >= range.Right) {
            removed = true;
            return range;
        }
        // A start edge that falls into the deleted block is pulled up to index, the first row
        // after the deletion. A start pushed past 1048575 by an insertion means the range has left
        // the sheet.
        if (range.Left >= index) {
            range.Left = range.Left + count;
            if (range.Left < index) {
                range.Left = index;
            }
            if (range.Left > 1048575) {
                removed = true;
                return range;
            }
        }
        // On insertion the end edge is clamped to 1048575. On deletion an end inside the deleted
        // block lands on index - 1, the last row kept before it.
        if (range.Right >= index) {
            range.Right = range.Right + count;
            if (range.Right > 1048575) {
                range.Right = 1048575;
            } else if (range.Right < index) {
                range.Right = index - 1;
            }
        }
        removed = false;
        return range;
    }

    /// <summary>
    /// Column-axis twin of ExpandRangeRows: moves Top and Bottom for count columns inserted or
    /// deleted at column index, with 16383 as the last column. Example: inserting 2 columns at 3
    /// turns Top 1, Bottom 4 into Top 1, Bottom 6, and deleting columns 3..4 (count -2) reports Top
    /// 3, Bottom 4 as removed.
    /// </summary>
    internal static CellBounds ExpandRangeColumns(CellBounds range, int index, int count, ref bool removed) {
        if (count == 0) {
            return range;
        }
        if (count < 0 && range.Top >= index && index - count - 1 >= range.Bottom) {
            removed = true;
            return range;
        }
        if (range.Top >= index) {
            range.Top = range.Top + count;
            if (range.Top < index) {
                range.Top = index;
            }
            if (range.Top > 16383) {
                removed = true;
                return range;
            }
        }
        // Bottom > index - 1 is the same test as the Right >= index test used for rows.
        if (range.Bottom > index - 1) {
            range.Bottom = range.Bottom + count;
            if (range.Bottom > 16383) {
                range.Bottom = 16383;
            } else if (range.Bottom < index) {
                range.Bottom = index - 1;
            }
        }
        removed = false;
        return range;
    }

    /// <summary>
    /// All four edges must match; MergeRangeIntoList uses this to tell which of two overlapping
    /// ranges contains the other.
    /// </summary>
    internal static bool IsSameRange(CellBounds first, CellBounds second) {
        return first.Left == second.Left && first.Top == second.Top && first.Right == second.Right && first.Bottom == second.Bottom;
    }

    /// <summary>
    /// Returns true when the ranges do not intersect at all, or when outer contains inner on every
    /// edge. It returns false only when they intersect and inner sticks out of outer. Example: with
    /// outer rows 0..9 and columns 0..9, inner rows 2..3 and columns 2..3 gives true, inner rows
    /// 8..12 and columns 0..1 gives false, and inner rows 20..21 gives true through the first test.
    /// </summary>
    internal static bool RangeOverlaps(CellBounds outer, CellBounds inner) {
        if (IntersectRangesOrNull(outer, inner) == null) {
            return true;
        }
        if (outer.Left > inner.Left || outer.Right < inner.Right || outer.Top > inner.Top) {
            return false;
        }
        return outer.Bottom >= inner.Bottom;
    }

    /// <summary>
    /// Builds the smallest range that covers both inputs by taking the lower start and the higher
    /// end on each axis, whether or not they meet. Example: Left 1, Top 1, Right 3, Bottom 3 and
    /// Left 5, Top 0, Right 6, Bottom 2 give Left 1, Top 0, Right 6, Bottom 3.
    /// </summary>
    internal static CellBounds IntersectRanges(CellBounds first, CellBounds second) {
        int left = first.Left < second.Left ? first.Left : second.Left;
        int top = first.Top < second.Top ? first.Top : second.Top;
        int right = first.Right > second.Right ? first.Right : second.Right;
        int bottom = first.Bottom > second.Bottom ? first.Bottom : second.Bottom;
        return new CellBounds { Left = left, Top = top, Right = right, Bottom = bottom };
    }

    /// <summary>
    /// Returns the common part boxed as object, or null when the ranges share no cell, so callers
    /// can test for overlap with a null check. Starts take the higher value and ends the lower.
    /// Example: rows 2..8 and 5..12 give rows 5..8, while rows 2..4 and 5..12 give null.
    /// </summary>
    internal static object IntersectRangesOrNull(CellBounds first, CellBounds second) {
        int left = first.Left < second.Left ? second.Left : first.Left;
        int right = first.Right > second.Right ? second.Right : first.Right;
        // The row axis is checked first, so a pair with no common rows returns before the column
        // axis is worked out.
        if (left > right) {
            return null;
        }
        int top = first.Top < second.Top ? second.Top : first.Top;
        int bottom = first.Bottom > second.Bottom ? second.Bottom : first.Bottom;
        if (top > bottom) {
            return null;
        }
        return new CellBounds { Left = left, Right = right, Top = top, Bottom = bottom };
    }

    /// <summary>
    /// Clips the row band start .. start + count - 1 to range's rows, keeps range's columns, and
    /// returns the boxed piece, or null when the band misses range. Example with range rows 5..10:
    /// start 3, count 4 (band 3..6) gives rows 5..6; start 8, count 10 gives rows 8..10; start 11
    /// gives null.
    /// </summary>
    internal static object SplitRangeByRow(CellBounds range, int start, int count) {
        int end = start + count - 1;
        CellBounds result = default(CellBounds);
        result.Top = range.Top;
        result.Bottom = range.Bottom;
        // The band starts before range, so it counts only if it reaches range.Left, and the piece
        // begins at range.Left.
        if (start < range.Left) {
            if (end < range.Left) {
                return null;
            }
            result.Left = range.Left;
            if (end > range.Right) {
                result.Right = range.Right;
            } else {
                result.Right = end;
            }
            return result;
        }
        // The band starts inside range or after it: past range.Right nothing is shared, otherwise
        // the piece begins at start.
        if (start > range.Right) {
            return null;
        }
        result.Left = start;
        if (end > range.Right) {
            result.Right = range.Right;
        } else {
            result.Right = end;
        }
        return result;
    }

    /// <summary>
    /// Column-axis counterpart of SplitRangeByRow: clips the column band start .. start + count - 1
    /// against Top and Bottom and keeps range's rows. Example with range columns 2..8: start 0,
    /// count 3 (band 0..2) gives columns 2..2, and start 10 gives null.
    /// </summary>
    internal static object SplitRangeByColumn(CellBounds range, int start, int count) {
        int end = start + count - 1;
        CellBounds result = default(CellBounds);
        result.Left = range.Left;
        result.Right = range.Right;
        if (start < range.Bottom) {
            if (end < range.Top) {
                return null;
            }
            result.Top = range.Top;
            if (end > range.Bottom) {
                result.Bottom = range.Bottom;
            } else {
                result.Bottom = end;
            }
            return result;
        }
        if (start > range.Bottom) {
            return null;
        }
        result.Top = start;
        if (end > range.Bottom) {
            result.Bottom = range.Bottom;
        } else {
            result.Bottom = end;
        }
        return result;
    }

    /// <summary>
    /// Turns a comma-separated range list into an ArrayList of CellBounds, parsing each part with
    /// ParseCellRange. Text with no comma is parsed as a single range, and ValueConverter.amju is
    /// not called.
    /// </summary>
    internal static ArrayList ParseRangeList(string text) {
        ArrayList result = new ArrayList();
        if (text.IndexOf(',') == -1) {
            result.Add(ParseCellRange(text));
            return result;
        }
        string[] parts = ValueConverter.amju(text);
        // When amju returns null, the whole text, commas included, goes to ParseCellRange as one
        // range.
        if (parts == null) {
            result.Add(ParseCellRange(text));
            return result;
        }
        for (int i = 0; i < parts.Length; i++) {
            result.Add(ParseCellRange(parts[i]));
        }
        return result;
    }

    /// <summary>
    /// Writes ranges as comma-separated text with no trailing comma; an empty list gives an empty
    /// string. Row numbers are written as index + 1, so rows 4..9 with Top -1 become "$5:$10". The
    /// -1 tests come before the absolute flag, so whole-row and whole-column ranges always carry
    /// '$' signs.
    /// </summary>
    internal static string FormatRangeList(ArrayList ranges, bool absolute) {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < ranges.Count; i++) {
            CellBounds range = (CellBounds)ranges[i];
            // A -1 column edge is the whole-row marker that ParseCellRange sets when a range is
            // given by row numbers only.
            if (range.Top == -1 || range.Bottom == -1) {
                builder.Append('$');
                builder.Append(range.Left + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(range.Right + 1);
            } else if (range.Left == -1 || range.Right == -1) {
                builder.Append('$');
                builder.Append(DateConverter.avgp(range.Top));
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.avgp(range.Bottom));
            } else if (!absolute) {
                builder.Append(DateConverter.avgo(range.Left, range.Top));
                builder.Append(':');
                builder.Append(DateConverter.avgo(range.Right, range.Bottom));
            } else {
                builder.Append('$');
                builder.Append(DateConverter.avgp(range.Top));
                builder.Append('$');
                builder.Append(range.Left + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.avgp(range.Bottom));
                builder.Append('$');
                builder.Append(range.Right + 1);
            }
            if (i != ranges.Count - 1) {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Parses one range reference into a CellBounds. A fixed string is first stripped from the
    /// text, and a second one is compiled as the separator pattern. With no separator match, the
    /// text is one cell and a single DateConverter.avgo call sets all four edges. Otherwise the
    /// text before and after the first match is read as a row-only range, a column-only range or a
    /// two-corner range.
    /// </summary>
    internal static CellBounds ParseCellRange(string text) {
        int row;
        int column;
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), "");
        Regex separator = new Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        Match match = separator.Match(text);
        CellBounds result = default(CellBounds);
        if (!match.Success) {
            DateConverter.avgo(text, out row, out column);
            result.Right = row;
            result.Left = row;
            result.Bottom = column;
            result.Top = column;
            return result;
        }
        // second starts one character after the match, so the separator is taken as a single
        // character, and both halves are trimmed. An empty first half makes first[0] throw
        // IndexOutOfRangeException.
        string first = text.Substring(0, match.Index).Trim();
        string second = text.Substring(match.Index + 1).Trim();
        // A leading digit means row numbers only: "3" and "7" give Left 2 and Right 6, with Top
        // and Bottom set to -1, the marker FormatRangeList checks for. int.Parse throws
        // FormatException if either half is not a plain number.
        if (char.IsDigit(first[0])) {
            result.Left = int.Parse(first) - 1;
            result.Bottom = -1;
            result.Top = -1;
            result.Right = int.Parse(second) - 1;
        } else if (char.IsLetter(first[first.Length - 1])) {
            result.Right = -1;
            result.Left = -1;
            result.Top = DateConverter.avgl(first);
            result.Bottom = DateConverter.avgl(second);
        } else {
            DateConverter.avgo(first, out row, out column);
            result.Left = row;
            result.Top = column;
            DateConverter.avgo(second, out row, out column);
            result.Right = row;
            result.Bottom = column;
        }
        return result;
    }

    /// <summary>
    /// Writes only the column edges of each range, as avgp(Top) ':' avgp(Bottom), with a '$' before
    /// each side when absolute is true; ranges are separated by commas. ParseColumnRangeList reads
    /// this form back.
    /// </summary>
    internal static string FormatColumnRanges(ArrayList ranges, bool absolute) {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < ranges.Count; i++) {
            CellBounds range = (CellBounds)ranges[i];
            if (!absolute) {
                builder.Append(DateConverter.avgp(range.Top));
                builder.Append(':');
                builder.Append(DateConverter.avgp(range.Bottom));
            } else {
                builder.Append('$');
                builder.Append(DateConverter.avgp(range.Top));
                builder.Append(':');
                builder.Append('$');
                builder.Append(DateConverter.avgp(range.Bottom));
            }
            if (i != ranges.Count - 1) {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Parses a comma-separated list of column spans after stripping a fixed string from the text.
    /// Each part becomes a range with Left 0 and Right 16383, and with its columns from
    /// DateConverter.avgl; a part with no ':' gives a one-column range. When a part is split on
    /// ':', only its first two pieces are read.
    /// </summary>
    internal static ArrayList ParseColumnRangeList(string text) {
        ArrayList result = new ArrayList();
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), "");
        string[] parts = text.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++) {
            if (parts[i] == null) {
                continue;
            }
            CellBounds range = default(CellBounds);
            range.Left = 0;
            range.Right = 16383;
            if (parts[i].IndexOf(':') != -1) {
                string[] bounds = parts[i].Split(new char[] { ':' });
                range.Top = DateConverter.avgl(bounds[0]);
                range.Bottom = DateConverter.avgl(bounds[1]);
            } else {
                int column = DateConverter.avgl(parts[i]);
                range.Bottom = column;
                range.Top = column;
            }
            result.Add(range);
        }
        return result;
    }

    /// <summary>
    /// Writes only the row edges of each range as 1-based numbers, Left + 1 ':' Right + 1, with a
    /// '$' before each side when absolute is true; rows 0..4 give "1:5". ParseNumericRangeList
    /// reads this form back.
    /// </summary>
    internal static string FormatRowRanges(ArrayList ranges, bool absolute) {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < ranges.Count; i++) {
            CellBounds range = (CellBounds)ranges[i];
            if (!absolute) {
                builder.Append(range.Left + 1);
                builder.Append(':');
                builder.Append(range.Right + 1);
            } else {
                builder.Append('$');
                builder.Append(range.Left + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(range.Right + 1);
            }
            if (i != ranges.Count - 1) {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Parses a comma-separated list of 1-based row numbers or row spans after stripping a fixed
    /// string. Each part gets Top 0 and Bottom 1048575, and its rows are the numbers minus one, so
    /// "2:4" gives Left 1, Right 3 and "7" gives Left 6, Right 6. int.Parse throws FormatException
    /// on any part that is not a number, including an empty part left by a trailing comma.
    /// </summary>
    internal static ArrayList ParseNumericRangeList(string text) {
        ArrayList result = new ArrayList();
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), "");
        string[] parts = text.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++) {
            if (parts[i] == null) {
                continue;
            }
            CellBounds range = default(CellBounds);
            range.Top = 0;
            range.Bottom = 1048575;
            if (parts[i].IndexOf(':') != -1) {
                string[] bounds = parts[i].Split(new char[] { ':' });
                range.Left = int.Parse(bounds[0]) - 1;
                range.Right = int.Parse(bounds[1]) - 1;
            } else {
                int row = int.Parse(parts[i]) - 1;
                range.Right = row;
                range.Left = row;
            }
            result.Add(range);
        }
        return result;
    }

    /// <summary>
    /// Cuts target into pieces for a shift of shift rows applied to cells at or after row area.Left
    /// within columns area.Top..area.Bottom, and returns the pieces. Pieces outside area's columns,
    /// and rows before area.Left, keep their place; the rest has Left and Right moved by shift.
    /// area.Right is not read. Example: target rows 2..8, columns 0..5 with area Left 4, Top 2,
    /// Bottom 3 and shift 3 gives columns 0..1 rows 2..8, columns 4..5 rows 2..8, columns 2..3 rows
    /// 2..3, and columns 2..3 rows 7..11.
    /// </summary>
    internal static ArrayList DifferenceByRows(CellBounds area, int shift, CellBounds target, out bool affected) {
        ArrayList result = new ArrayList();
        // target is untouched, with an empty list and affected false, when its columns miss area's
        // columns or when it ends before area.Left.
        if (area.Top > target.Bottom || area.Bottom < target.Top || area.Left > target.Right) {
            affected = false;
            return result;
        }
        // area begins after target's first column, so the columns before area.Top stay as one
        // full-height piece; the columns that overlap area are handled below.
        if (area.Top > target.Top) {
            result.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = target.Top, Bottom = area.Top - 1 });
            if (area.Bottom < target.Bottom) {
                result.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = area.Bottom + 1, Bottom = target.Bottom });
                if (area.Left > target.Left) {
                    result.Add(new CellBounds { Top = area.Top, Bottom = area.Bottom, Left = target.Left, Right = area.Left - 1 });
                    result.Add(new CellBounds { Top = area.Top, Bottom = area.Bottom, Left = area.Left + shift, Right = target.Right + shift });
                } else {
                    result.Add(new CellBounds { Top = area.Top, Bottom = area.Bottom, Left = target.Left + shift, Right = target.Right + shift });
                }
            } else if (area.Left > target.Left) {
                result.Add(new CellBounds { Top = area.Top, Bottom = target.Bottom, Left = target.Left, Right = area.Left - 1 });
                result.Add(new CellBounds { Top = area.Top, Bottom = target.Bottom, Left = area.Left + shift, Right = target.Right + shift });
            } else {
                result.Add(new CellBounds { Top = area.Top, Bottom = target.Bottom, Left = target.Left + shift, Right = target.Right + shift });
            }
        } else if (area.Bottom < target.Bottom) {
            if (area.Left > target.Left) {
                result.Add(new CellBounds { Left = target.Left, Right = area.Left - 1, Top = target.Top, Bottom = area.Bottom });
                result.Add(new CellBounds { Top = target.Top, Bottom = area.Bottom, Left = area.Left + shift, Right = target.Right + shift });
            } else {
                result.Add(new CellBounds { Top = target.Top, Bottom = area.Bottom, Left = target.Left + shift, Right = target.Right + shift });
            }
            result.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = area.Bottom + 1, Bottom = target.Bottom });
        } else if (area.Left > target.Left) {
            result.Add(new CellBounds { Top = target.Top, Bottom = target.Bottom, Left = target.Left, Right = area.Left - 1 });
            result.Add(new CellBounds { Top = target.Top, Bottom = target.Bottom, Left = area.Left + shift, Right = target.Right + shift });
        } else {
            // area covers all of target's columns and starts at or before target.Left, so the
            // whole range moves as one piece.
            target.Left = target.Left + shift;
            target.Right = target.Right + shift;
            result.Add(target);
        }
        affected = true;
        return result;
    }

    /// <summary>
    /// Works like DifferenceByRows, except that a piece spanning area.Left is stretched rather than
    /// cut: it keeps target.Left and only its Right moves by shift. Example: target rows 2..8,
    /// columns 0..5 with area Left 4, Top 0, Bottom 5 and shift 3 returns one range, rows 2..11.
    /// largeGrid selects the last row index, 1048575 or 65535.
    /// </summary>
    internal static ArrayList DifferenceByCells(bool largeGrid, CellBounds area, int shift, CellBounds target, out bool affected) {
        ArrayList result = new ArrayList();
        if (area.Top > target.Bottom || area.Bottom < target.Top || area.Left > target.Right) {
            affected = false;
            return result;
        }
        int maxRow = largeGrid ? 1048575 : 65535;
        // A range that starts at row 0 and reaches the last row covers whole columns, so it is
        // left out of the shift and reported as not affected.
        if (target.Left == 0 && target.Right >= maxRow) {
            affected = false;
            return result;
        }
        // area starts after target's first column: the columns before area.Top stay unchanged, and
        // the columns after area.Bottom are added after the middle piece.
        if (area.Top > target.Top) {
            result.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = target.Top, Bottom = area.Top - 1 });
            if (area.Bottom < target.Bottom) {
                if (area.Left > target.Left) {
                    result.Add(new CellBounds { Top = area.Top, Bottom = area.Bottom, Left = target.Left, Right = target.Right + shift });
                } else {
                    CellBounds moved = new CellBounds { Top = area.Top, Bottom = area.Bottom, Left = target.Left + shift, Right = target.Right + shift };
                    // On the smaller grid the moved piece's end is capped at row 65535.
                    if (!largeGrid && moved.Right > 65535) {
                        moved.Right = 65535;
                    }
                    result.Add(moved);
                }
                result.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = area.Bottom + 1, Bottom = target.Bottom });
            } else if (area.Left > target.Left) {
                result.Add(new CellBounds { Top = area.Top, Bottom = target.Bottom, Left = target.Left, Right = target.Right + shift });
            } else {
                result.Add(new CellBounds { Top = area.Top, Bottom = target.Bottom, Left = target.Left + shift, Right = target.Right + shift });
            }
        } else if (area.Bottom < target.Bottom) {
            if (area.Left > target.Left) {
                result.Add(new CellBounds { Top = target.Top, Bottom = area.Bottom, Left = target.Left, Right = target.Right + shift });
            } else {
                result.Add(new CellBounds { Top = target.Top, Bottom = area.Bottom, Left = target.Left + shift, Right = target.Right + shift });
            }
            result.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = area.Bottom + 1, Bottom = target.Bottom });
        } else if (area.Left > target.Left) {
            // target covers area's columns and starts before area.Left, so it grows by shift rows
            // at its end.
            target.Right = target.Right + shift;
            result.Add(target);
        } else {
            target.Left = target.Left + shift;
            target.Right = target.Right + shift;
            // A whole-range move that pushes the end past the last row is capped at maxRow.
            if (target.Right > maxRow) {
                target.Right = maxRow;
            }
            result.Add(target);
        }
        affected = true;
        return result;
    }

    /// <summary>
    /// Runs ShiftSingleRange on each range with the same area, shift and output lists, so kept and
    /// moved collect the pieces of every range in list order; the lists are not cleared first.
    /// </summary>
    internal static void ApplyShiftToList(ArrayList ranges, bool largeGrid, CellBounds area, int shift, ArrayList kept, ArrayList moved) {
        for (int i = 0; i < ranges.Count; i++) {
            ShiftSingleRange(largeGrid, area, shift, (CellBounds)ranges[i], kept, moved);
        }
    }

    /// <summary>
    /// Runs ShiftRangeColumns on each range and appends to the shared kept and moved lists without
    /// clearing them.
    /// </summary>
    internal static void ApplyRowShiftToList(ArrayList ranges, bool largeGrid, CellBounds area, int shift, ArrayList kept, ArrayList moved) {
        for (int i = 0; i < ranges.Count; i++) {
            ShiftRangeColumns(largeGrid, area, shift, (CellBounds)ranges[i], kept, moved);
        }
    }

    /// <summary>
    /// Makes the same cut as DifferenceByCells but sorts each piece instead of returning one list.
    /// Pieces that stay in place or only grow at their end go to kept, and pieces whose start row
    /// moves by shift go to moved. Ranges outside the zone and whole-column ranges go to kept
    /// unchanged.
    /// </summary>
    internal static void ShiftSingleRange(bool largeGrid, CellBounds area, int shift, CellBounds target, ArrayList kept, ArrayList moved) {
        if (area.Top > target.Bottom || area.Bottom < target.Top || area.Left > target.Right) {
            kept.Add(target);
            return;
        }
        int maxRow = largeGrid ? 1048575 : 65535;
        if (target.Left == 0 && target.Right >= maxRow) {
            kept.Add(target);
            return;
        }
        // Example: target rows 2..8, columns 0..5 with area Left 2, Top 2, Bottom 3 and shift 4
        // puts columns 0..1 rows 2..8 and columns 4..5 rows 2..8 in kept, and columns 2..3 rows
        // 6..12 in moved.
        if (area.Top > target.Top) {
            kept.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = target.Top, Bottom = area.Top - 1 });
            if (area.Bottom < target.Bottom) {
                if (area.Left > target.Left) {
                    kept.Add(new CellBounds { Top = area.Top, Bottom = area.Bottom, Left = target.Left, Right = target.Right + shift });
                } else {
                    moved.Add(new CellBounds { Top = area.Top, Bottom = area.Bottom, Left = target.Left + shift, Right = target.Right + shift });
                }
                kept.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = area.Bottom + 1, Bottom = target.Bottom });
            } else if (area.Left > target.Left) {
                kept.Add(new CellBounds { Top = area.Top, Bottom = target.Bottom, Left = target.Left, Right = target.Right + shift });
            } else {
                moved.Add(new CellBounds { Top = area.Top, Bottom = target.Bottom, Left = target.Left + shift, Right = target.Right + shift });
            }
        } else if (area.Bottom < target.Bottom) {
            if (area.Left > target.Left) {
                kept.Add(new CellBounds { Top = target.Top, Bottom = area.Bottom, Left = target.Left, Right = target.Right + shift });
            } else {
                moved.Add(new CellBounds { Top = target.Top, Bottom = area.Bottom, Left = target.Left + shift, Right = target.Right + shift });
            }
            kept.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = area.Bottom + 1, Bottom = target.Bottom });
        } else if (area.Left > target.Left) {
            target.Right = target.Right + shift;
            kept.Add(target);
        } else {
            target.Left = target.Left + shift;
            target.Right = target.Right + shift;
            moved.Add(target);
        }
    }

    /// <summary>
    /// Handles one piece that already lies inside area's column band, as cut out by
    /// ShiftRangeColumns. Results go only to moved, and kept is not written.
    /// </summary>
    internal static void ShiftRangeRows(bool largeGrid, CellBounds area, int shift, CellBounds target, ArrayList kept, ArrayList moved) {
        if (area.Left <= target.Left) {
            // The piece lies wholly after area's rows, so it moves up by shift. Example: rows
            // 10..20 with area rows 5..8 and shift 4 become rows 6..16.
            if (area.Right < target.Left) {
                target.Left = target.Left - shift;
                target.Right = target.Right - shift;
                moved.Add(target);
            } else if (area.Right < target.Right) {
                CellBounds rest = CellBounds.Create(area.Right + 1, target.Top, target.Right, target.Bottom);
                rest.Left = rest.Left - shift;
                rest.Right = rest.Right - shift;
                moved.Add(rest);
            }
        } else if (area.Bottom >= target.Bottom) {
            target.Bottom = area.Top - 1;
            moved.Add(target);
        } else {
            target.Bottom = target.Bottom - shift;
            moved.Add(target);
        }
    }

    /// <summary>
    /// Splits target along the column axis around area's columns. Parts before area.Top and after
    /// area.Bottom go to kept unchanged, and the part inside goes through ShiftRangeRows. A range
    /// that misses area or ends before area.Left, and a whole-column range, goes to kept as it is.
    /// </summary>
    internal static void ShiftRangeColumns(bool largeGrid, CellBounds area, int shift, CellBounds target, ArrayList kept, ArrayList moved) {
        if (area.Top > target.Bottom || area.Bottom < target.Top || area.Left > target.Right) {
            kept.Add(target);
            return;
        }
        int maxRow = largeGrid ? 1048575 : 65535;
        if (target.Left == 0 && target.Right >= maxRow) {
            kept.Add(target);
            return;
        }
        // rest starts as the part from area.Top to target's end. If target reaches past
        // area.Bottom, the inner part is passed on first and rest is then trimmed to the part
        // after area.
        if (area.Top > target.Top) {
            kept.Add(CellBounds.Create(target.Left, target.Top, target.Right, area.Top - 1));
            CellBounds rest = CellBounds.Create(target.Left, area.Top, target.Right, target.Bottom);
            if (area.Bottom < target.Bottom) {
                CellBounds inside = CellBounds.Create(target.Left, area.Top, target.Right, area.Bottom);
                ShiftRangeRows(largeGrid, area, shift, inside, kept, moved);
                rest.Top = area.Bottom + 1;
                kept.Add(rest);
            } else {
                ShiftRangeRows(largeGrid, area, shift, rest, kept, moved);
            }
        } else if (area.Bottom < target.Bottom) {
            CellBounds inside = CellBounds.Create(target.Left, target.Top, target.Right, area.Bottom);
            ShiftRangeRows(largeGrid, area, shift, inside, kept, moved);
            kept.Add(CellBounds.Create(target.Left, area.Bottom + 1, target.Right, target.Bottom));
        } else {
            ShiftRangeRows(largeGrid, area, shift, target, kept, moved);
        }
    }

    /// <summary>
    /// Cuts target along the row axis at area.Left and after area.Right, keeps target's columns,
    /// and returns the pieces with split true. Example: target rows 0..9 with area rows 3..5 gives
    /// rows 0..2, 3..5 and 6..9. split is false and the list empty when area covers all of target's
    /// rows, misses them, or starts in a column after target.Bottom.
    /// </summary>
    internal static ArrayList SplitRangeByRows(CellBounds area, CellBounds target, out bool split) {
        ArrayList result = new ArrayList();
        if (area.Left > target.Right || area.Right < target.Left || area.Top > target.Bottom) {
            split = false;
            return result;
        }
        if (area.Left > target.Left) {
            result.Add(new CellBounds { Top = target.Top, Bottom = target.Bottom, Left = target.Left, Right = area.Left - 1 });
            if (area.Right < target.Right) {
                result.Add(new CellBounds { Left = area.Left, Right = area.Right, Top = target.Top, Bottom = target.Bottom });
                result.Add(new CellBounds { Top = target.Top, Bottom = target.Bottom, Left = area.Right + 1, Right = target.Right });
            } else {
                result.Add(new CellBounds { Left = area.Left, Right = target.Right, Top = target.Top, Bottom = target.Bottom });
            }
            split = true;
            return result;
        }
        // area starts at or before target.Left, so only one cut is made, after area.Right.
        if (area.Right < target.Right) {
            result.Add(new CellBounds { Left = target.Left, Right = area.Right, Top = target.Top, Bottom = target.Bottom });
            result.Add(new CellBounds { Left = area.Right + 1, Right = target.Right, Top = target.Top, Bottom = target.Bottom });
            split = true;
            return result;
        }
        split = false;
        return result;
    }

    /// <summary>
    /// Column-axis twin of SplitRangeByRows: cuts target at area.Top and after area.Bottom and
    /// keeps target's rows. Example: target columns 0..9 with area columns 2..4 gives columns 0..1,
    /// 2..4 and 5..9. Nothing is cut and split is false when area misses target's columns or starts
    /// in a row after target.Right.
    /// </summary>
    internal static ArrayList SplitRangeByColumns(CellBounds area, CellBounds target, out bool split) {
        ArrayList result = new ArrayList();
        if (area.Top > target.Bottom || area.Bottom < target.Top || area.Left > target.Right) {
            split = false;
            return result;
        }
        if (area.Top > target.Top) {
            result.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = target.Top, Bottom = area.Top - 1 });
            if (area.Bottom < target.Bottom) {
                result.Add(new CellBounds { Top = area.Top, Bottom = area.Bottom, Left = target.Left, Right = target.Right });
                result.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = area.Bottom + 1, Bottom = target.Bottom });
            } else {
                result.Add(new CellBounds { Top = area.Top, Bottom = target.Bottom, Left = target.Left, Right = target.Right });
            }
            split = true;
            return result;
        }
        if (area.Bottom < target.Bottom) {
            result.Add(new CellBounds { Top = target.Top, Bottom = area.Bottom, Left = target.Left, Right = target.Right });
            result.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = area.Bottom + 1, Bottom = target.Bottom });
        }
        split = true;
        return result;
    }

    /// <summary>
    /// Column-axis counterpart of DifferenceByRows: pieces outside area's rows, and columns before
    /// area.Top, stay in place, while the rest of the rows that overlap area has Top and Bottom
    /// moved by shift; area.Bottom is not read. Example: target rows 0..9, columns 2..8 with area
    /// rows 3..5, Top 4 and shift 2 gives rows 0..2 and 6..9 over columns 2..8, then rows 3..5 at
    /// columns 2..3 and at columns 6..10.
    /// </summary>
    internal static ArrayList DifferenceByColumns(CellBounds area, int shift, CellBounds target, out bool affected) {
        ArrayList result = new ArrayList();
        // When target is untouched, the returned list holds target itself and affected is false.
        if (area.Left > target.Right || area.Right < target.Left || area.Top > target.Bottom) {
            result.Add(target);
            affected = false;
            return result;
        }
        if (area.Left > target.Left) {
            result.Add(new CellBounds { Top = target.Top, Bottom = target.Bottom, Left = target.Left, Right = area.Left - 1 });
            if (area.Right < target.Right) {
                result.Add(new CellBounds { Top = target.Top, Bottom = target.Bottom, Left = area.Right + 1, Right = target.Right });
                if (area.Top > target.Top) {
                    result.Add(new CellBounds { Left = area.Left, Right = area.Right, Top = target.Top, Bottom = area.Top - 1 });
                    result.Add(new CellBounds { Left = area.Left, Right = area.Right, Top = area.Top + shift, Bottom = target.Bottom + shift });
                } else {
                    result.Add(new CellBounds { Left = area.Left, Right = area.Right, Top = target.Top + shift, Bottom = target.Bottom + shift });
                }
            } else if (area.Top > target.Top) {
                result.Add(new CellBounds { Left = area.Left, Right = target.Right, Top = target.Top, Bottom = area.Top - 1 });
                result.Add(new CellBounds { Left = area.Left, Right = target.Right, Top = area.Top + shift, Bottom = target.Bottom + shift });
            } else {
                result.Add(new CellBounds { Left = area.Left, Right = target.Right, Top = target.Top + shift, Bottom = target.Bottom + shift });
            }
        } else if (area.Right < target.Right) {
            if (area.Top > target.Top) {
                result.Add(new CellBounds { Left = target.Left, Right = area.Right, Top = target.Top, Bottom = area.Top - 1 });
                result.Add(new CellBounds { Left = target.Left, Right = area.Right, Top = area.Top + shift, Bottom = target.Bottom + shift });
            } else {
                result.Add(new CellBounds { Left = target.Left, Right = area.Right, Top = target.Top + shift, Bottom = target.Bottom + shift });
            }
            result.Add(new CellBounds { Left = area.Right + 1, Right = target.Right, Top = target.Top, Bottom = target.Bottom });
        } else if (area.Top > target.Top) {
            result.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = target.Top, Bottom = area.Top - 1 });
            result.Add(new CellBounds { Left = target.Left, Right = target.Right, Top = area.Top + shift, Bottom = target.Bottom + shift });
        } else {
            target.Top = target.Top + shift;
            target.Bottom = target.Bottom + shift;
            result.Add(target);
        }
        affected = true;
        return result;
    }

    /// <summary>
    /// Runs ShiftRangeCellSpan on each range and appends to the shared kept and moved lists.
    /// </summary>
    internal static void ApplyColumnShiftToList(ArrayList ranges, bool largeGrid, CellBounds area, int shift, ArrayList kept, ArrayList moved) {
        for (int i = 0; i < ranges.Count; i++) {
            ShiftRangeCellSpan(largeGrid, area, shift, (CellBounds)ranges[i], kept, moved);
        }
    }

    /// <summary>
    /// Runs ShiftRangeRowSpan on each range and appends to the shared kept and moved lists.
    /// </summary>
    internal static void ApplyShiftToRowList(ArrayList ranges, bool largeGrid, CellBounds area, int shift, ArrayList kept, ArrayList moved) {
        for (int i = 0; i < ranges.Count; i++) {
            ShiftRangeRowSpan(largeGrid, area, shift, (CellBounds)ranges[i], kept, moved);
        }
    }

    /// <summary>
    /// Column-axis version of ShiftSingleRange: rows outside area stay in kept. Within area's rows,
    /// a piece whose start column moves by shift goes to moved, and a piece that starts before
    /// area.Top grows at its end and stays in kept. largeGrid sets the last column index, 16383 or
    /// 255.
    /// </summary>
    internal static void ShiftRangeRowSpan(bool largeGrid, CellBounds area, int shift, CellBounds target, ArrayList kept, ArrayList moved) {
        if (area.Left > target.Right || area.Right < target.Left || area.Top > target.Bottom) {
            kept.Add(target);
            return;
        }
        int maxColumn = largeGrid ? 16383 : 255;
        // A range spanning every column from 0 to exactly the last one is a whole-row range and is
        // not shifted; a Bottom beyond the last column does not pass this test.
        if (target.Top == 0 && target.Bottom == maxColumn) {
            kept.Add(target);
            return;
        }
        // Example: target rows 0..9, columns 2..8 with area rows 3..5, Top 1 and shift 2 keeps
        // rows 0..2 and 6..9 and moves rows 3..5 to columns 4..10.
        if (area.Left > target.Left) {
            kept.Add(new CellBounds { Top = target.Top, Bottom = target.Bottom, Left = target.Left, Right = area.Left - 1 });
            if (area.Right < target.Right) {
                if (area.Top > target.Top) {
                    kept.Add(new CellBounds { Left = area.Left, Right = area.Right, Top = target.Top, Bottom = target.Bottom + shift });
                } else {
                    moved.Add(new CellBounds { Left = area.Left, Right = area.Right, Top = target.Top + shift, Bottom = target.Bottom + shift });
                }
                kept.Add(new CellBounds { Top = target.Top, Bottom = target.Bottom, Left = area.Right + 1, Right = target.Right });
            } else if (area.Top > target.Top) {
                kept.Add(new CellBounds { Left = area.Left, Right = target.Right, Top = target.Top, Bottom = target.Bottom + shift });
            } else {
                moved.Add(new CellBounds { Left = area.Left, Right = target.Right, Top = target.Top + shift, Bottom = target.Bottom + shift });
            }
        } else if (area.Right < target.Right) {
            if (area.Top > target.Top) {
                kept.Add(new CellBounds { Left = target.Left, Right = area.Right, Top = target.Top, Bottom = target.Bottom + shift });
            } else {
                moved.Add(new CellBounds { Left = target.Left, Right = area.Right, Top = target.Top + shift, Bottom = target.Bottom + shift });
            }
            kept.Add(new CellBounds { Left = area.Right + 1, Right = target.Right, Top = target.Top, Bottom = target.Bottom });
        } else if (area.Top > target.Top) {
            target.Bottom = target.Bottom + shift;
            kept.Add(target);
        } else {
            target.Top = target.Top + shift;
            target.Bottom = target.Bottom + shift;
            moved.Add(target);
        }
    }

    /// <summary>
    /// Handles one piece that already lies inside area's row band, as cut out by
    /// ShiftRangeCellSpan, for a removal of columns; results go only to moved.
    /// </summary>
    internal static void ShiftRangeColumnSpan(bool largeGrid, CellBounds area, int shift, CellBounds target, ArrayList kept, ArrayList moved) {
        // The piece starts at or after area.Top. A piece wholly after area moves left by shift, a
        // piece reaching past area.Bottom keeps only its columns after area and moves them, and a
        // piece inside area is dropped. Example with area columns 3..5 and shift 3: columns 7..9
        // become 4..6, and columns 4..9 leave 6..9, which become 3..6.
        if (area.Top <= target.Top) {
            if (area.Bottom < target.Top) {
                target.Top = target.Top - shift;
                target.Bottom = target.Bottom - shift;
                moved.Add(target);
            } else if (area.Bottom < target.Bottom) {
                CellBounds rest = CellBounds.Create(target.Left, area.Bottom + 1, target.Right, target.Bottom);
                rest.Top = rest.Top - shift;
                rest.Bottom = rest.Bottom - shift;
                moved.Add(rest);
            }
        } else if (area.Bottom >= target.Bottom) {
            target.Bottom = area.Top - 1;
            moved.Add(target);
        } else {
            // The piece starts before area and ends after it, so it shrinks by the removed width;
            // columns 2..10 with area columns 3..5 and shift 3 become 2..7.
            target.Bottom = target.Bottom - shift;
            moved.Add(target);
        }
    }

    /// <summary>
    /// Cuts target along the row axis around area's rows. Rows before area.Left and after
    /// area.Right go to kept unchanged, and the rows inside go through ShiftRangeColumnSpan. A
    /// range that misses area or ends before area.Top, and a whole-row range, goes to kept
    /// unchanged.
    /// </summary>
    internal static void ShiftRangeCellSpan(bool largeGrid, CellBounds area, int shift, CellBounds target, ArrayList kept, ArrayList moved) {
        if (area.Left > target.Right || area.Right < target.Left || area.Top > target.Bottom) {
            kept.Add(target);
            return;
        }
        int maxColumn = largeGrid ? 16383 : 255;
        if (target.Top == 0 && target.Bottom == maxColumn) {
            kept.Add(target);
            return;
        }
        if (area.Left > target.Left) {
            kept.Add(CellBounds.Create(target.Left, target.Top, area.Left - 1, target.Bottom));
            CellBounds rest = CellBounds.Create(area.Left, target.Top, target.Right, target.Bottom);
            if (area.Right < target.Right) {
                CellBounds inside = CellBounds.Create(area.Left, target.Top, area.Right, target.Bottom);
                ShiftRangeColumnSpan(largeGrid, area, shift, inside, kept, moved);
                rest.Left = area.Right + 1;
                kept.Add(rest);
            } else {
                ShiftRangeColumnSpan(largeGrid, area, shift, rest, kept, moved);
            }
        } else if (area.Right < target.Right) {
            CellBounds inside = CellBounds.Create(target.Left, target.Top, area.Right, target.Bottom);
            ShiftRangeColumnSpan(largeGrid, area, shift, inside, kept, moved);
            kept.Add(CellBounds.Create(area.Right + 1, target.Top, target.Right, target.Bottom));
        } else {
            ShiftRangeColumnSpan(largeGrid, area, shift, target, kept, moved);
        }
    }

    public CellRangeZalnenor() {
    }
}
