/*
 * Evaluates a three- or four-argument lookup: it finds the lookup value in the first column of a
 * table and returns the cell from the requested column of the matching row. The table is either an
 * in-memory object[][] or a ShapeAnchor2 range that is read one column at a time from its
 * worksheet. MatchValue sends numbers and dates to MatchNumber, and any other value to one of the
 * two text searches. Each matcher returns a 0-based row index as a double or an AlignmentKind
 * value, and EvaluateNode returns any non-double result unchanged. CompressionDispatcher uses a
 * flag to pick between two byte routines.
 */
using System;

internal partial class VerticalLookup
{
    /// <summary>
    /// Arguments are read from node.pfv() by position: 0 is the lookup value, 1 the table, 2 the
    /// column index, 3 the optional match flag. They are evaluated in the order 0, 2, 3, 1, so an
    /// AlignmentKind from an earlier argument is returned before the table is ever evaluated.
    /// </summary>
    internal static object EvaluateNode(WorkbookContext context, FormulaToken node, CellRecord2 cell)
    {
        if (node.pfv() == null || (node.pfv().Count != 4 && node.pfv().Count != 3))
        {
            throw new SpreadsheetException(ErrorCode.InvalidArgumentCount,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + cell.sdv().aecp().jvj()
                + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + cell.sel());
        }

        object lookupValue = context.uzc((FormulaToken)node.pfv()[0], cell);
        // A null lookup value is searched as the number 0.
        if (lookupValue == null)
        {
            lookupValue = 0d;
        }
        else if (lookupValue is AlignmentKind)
        {
            return lookupValue;
        }

        object indexValue = ValueConverter2.ajsl(context.uzc((FormulaToken)node.pfv()[2], cell), context.uyu.adap().xik());
        if (indexValue is AlignmentKind)
            return indexValue;
        if (!(indexValue is double))
            return AlignmentKind.Value;

        // The 1-based column index becomes a 0-based offset. An index of 1 gives offset 0, and any
        // index that comes out below 1 after the int cast gives AlignmentKind.Value.
        int columnOffset = (int)NumericConverter2.ijw(indexValue) - 1;
        if (columnOffset < 0)
            return AlignmentKind.Value;

        // Matching is approximate by default. A Boolean flag is used directly, a Double or
        // DateTime turns approximate matching off only when its value or serial date is 0, a
        // String returns Value, and any other type leaves the default.
        bool approximate = true;
        if (node.pfv().Count == 4)
        {
            object rangeLookup = context.uzc((FormulaToken)node.pfv()[3], cell);
            if (rangeLookup != null)
            {
                if (rangeLookup is AlignmentKind)
                    return rangeLookup;

                switch (Type.GetTypeCode(rangeLookup.GetType()))
                {
                    case TypeCode.Boolean:
                        approximate = (bool)rangeLookup;
                        break;
                    case TypeCode.Double:
                        if ((double)rangeLookup == 0d)
                            approximate = false;
                        break;
                    case TypeCode.DateTime:
                        if (DateConverter2.ToSerialDate((DateTime)rangeLookup, context.uyu.adap().xik()) == 0d)
                            approximate = false;
                        break;
                    case TypeCode.String:
                        return AlignmentKind.Value;
                }
            }
            else
            {
                // When the flag argument evaluates to null, the token itself decides: matching is
                // approximate only if pft() is non-null and its first element is 22.
                FormulaToken flagToken = (FormulaToken)node.pfv()[3];
                approximate = flagToken.pft() != null && flagToken.pft()[0] == 22;
            }
        }

        object tableValue = context.uzc((FormulaToken)node.pfv()[1], cell);
        if (tableValue is AlignmentKind)
            return tableValue;

        // For an in-memory table, the row index from MatchValue is used directly. A row shorter
        // than the column offset yields AlignmentKind.Reference.
        if (tableValue is object[][])
        {
            object[][] rows = (object[][])tableValue;
            object match = MatchValue(context, lookupValue, rows, approximate);
            if (!(match is double))
                return match;

            int rowIndex = (int)NumericConverter2.ijw(match);
            if (columnOffset < rows[rowIndex].Length)
                return rows[rowIndex][columnOffset];
            return AlignmentKind.Reference;
        }

        if (!(tableValue is ShapeAnchor2))
            return AlignmentKind.Reference;

        ShapeAnchor2 range = (ShapeAnchor2)tableValue;
        Worksheet2 sheet = context.uyu.aday().rgd(range.Column);
        int firstRow = range.ayhy.abqf;
        int firstColumn = range.ayhy.abqh;
        int lastRow = range.ayhy.abqg;
        // usedLastRow comes from context.uza for the range's Column. The code treats -1 as "no
        // used rows" and then narrows the scan to the single last row.
        int usedLastRow = context.uza(range.Column);

        if (usedLastRow == -1)
        {
            firstRow = lastRow;
        }
        else if (lastRow > usedLastRow)
        {
            // For a range spanning rows 0 through 1048575 with approximate matching, the used row
            // count is rounded up to a power of two. For example, usedLastRow 99 gives log2(100) ≈
            // 6.64, ceiling 7, 2^7 = 128, so usedLastRow becomes 127.
            if (firstRow == 0 && lastRow == 1048575 && approximate)
            {
                double rounded = Math.Pow(2d, Math.Ceiling(Math.Log((double)usedLastRow + 1d, 2d)));
                usedLastRow = (int)rounded - 1;
            }
            lastRow = usedLastRow;
            // Clipping can push lastRow below firstRow, so it is raised back to keep at least one
            // row.
            if (firstRow > lastRow)
                lastRow = firstRow;
        }

        // Only the range's first column is fetched for matching. A result that is not object[][]
        // gives NotAvailable.
        CellValue2 columnValues = context.uza(sheet.jxk(), firstRow, firstColumn, lastRow, firstColumn, true, true, false);
        if (!(columnValues.yqh is object[][]))
            return AlignmentKind.NotAvailable;

        object found = MatchValue(context, lookupValue, (object[][])columnValues.yqh, approximate);
        if (!(found is double))
            return found;

        // The match index is relative to the fetched column, so firstRow is added back. The column
        // is firstColumn plus the offset, and a missing cell returns null.
        CellRecord2 result = sheet.jvc().aecj((int)NumericConverter2.ijw(found) + firstRow, firstColumn + columnOffset);
        if (result != null)
            return context.uza(result);
        return null;
    }

    /// <summary>
    /// A null lookup value becomes 0. A DateTime is converted to a serial number and matched as a
    /// number. Types other than Double, DateTime and String are matched by their ToString() text.
    /// </summary>
    private static object MatchValue(WorkbookContext context, object lookupValue, object[][] rows, bool approximate)
    {
        if (lookupValue == null)
            lookupValue = 0d;
        if (lookupValue is AlignmentKind)
            return lookupValue;

        switch (Type.GetTypeCode(lookupValue.GetType()))
        {
            case TypeCode.Double:
                return MatchNumber(context, (double)lookupValue, rows, approximate);
            case TypeCode.DateTime:
                return MatchNumber(context, DateConverter2.ToSerialDate((DateTime)lookupValue, context.uyu.adap().xik()), rows, approximate);
            case TypeCode.String:
                if (approximate)
                    return FindTextSorted(context, (string)lookupValue, 0, rows.Length - 1, rows);
                return FindTextExact(context, (string)lookupValue, rows);
            default:
                if (approximate)
                    return FindTextSorted(context, lookupValue.ToString(), 0, rows.Length - 1, rows);
                return FindTextExact(context, lookupValue.ToString(), rows);
        }
    }

    /// <summary>
    /// Scans the rows from the top and returns the first row whose first cell matches
    /// case-insensitively. Null rows and null values are skipped. A CellRecord2 entry is resolved
    /// through context.uza and written back into rows, which changes the caller's array.
    /// </summary>
    private static object FindTextExact(WorkbookContext context, string text, object[][] rows)
    {
        // If the text contains '?' or '*', comparison goes through StreamText.akkg instead of
        // string.Compare. A result of zero counts as a match in both cases.
        bool hasWildcards = text.IndexOfAny(new char[] { '?', '*' }) != -1;
        for (int row = 0; row < rows.Length; row++)
        {
            if (rows[row] == null)
                continue;

            object value = rows[row][0];
            if (value is CellRecord2)
            {
                value = context.uza((CellRecord2)value);
                rows[row][0] = value;
            }
            if (value == null)
                continue;

            string cellText = value.ToString();
            int comparison = hasWildcards
                ? StreamText.akkg(text, cellText, true)
                : string.Compare(text, cellText, true);
            if (comparison == 0)
                return (double)row;
        }
        return AlignmentKind.NotAvailable;
    }

    /// <summary>
    /// Binary search over rows[low..high] that compares upper-cased text. matchIndex keeps the last
    /// row whose value sorted below the text, which is the approximate answer if no exact match is
    /// found.
    /// </summary>
    private static object FindTextSorted(WorkbookContext context, string text, int low, int high, object[][] rows)
    {
        int matchIndex = -1;
        string upperText = text.ToUpper();

        while (low <= high)
        {
            int middle = (low + high) / 2;
            object value = null;
            if (rows[middle] != null && rows[middle][0] != null)
            {
                value = rows[middle][0];
                if (value is CellRecord2)
                {
                    value = context.uza((CellRecord2)value);
                    rows[middle][0] = value;
                }
            }

            // An empty middle cell gives no direction to search in. The upper half is searched
            // first, then the lower half, and this call's earlier candidate is used only if both
            // return AlignmentKind.
            if (value == null)
            {
                object upperResult = FindTextSorted(context, text, middle + 1, high, rows);
                if (upperResult is AlignmentKind)
                    upperResult = FindTextSorted(context, text, low, middle - 1, rows);
                if (upperResult is AlignmentKind && matchIndex != -1)
                    return (double)matchIndex;
                return upperResult;
            }

            int comparison;
            // A numeric cell always counts as sorting below the text, so the search moves right
            // and records that row as a candidate.
            if (value is double)
                comparison = 1;
            else
                comparison = upperText.CompareTo(value.ToString().ToUpper());

            // On an exact hit, the scan continues forward past empty cells to the last equal row.
            // For example, with "a","b","b","c" and text "B", the middle hit is row 1, row 2 also
            // matches, and "c" stops the scan, so the result is 2.
            if (comparison == 0)
            {
                matchIndex = middle;
                for (int row = middle + 1; row <= high; row++)
                {
                    object next = null;
                    if (rows[row] != null && rows[row][0] != null)
                    {
                        next = rows[row][0];
                        if (next is CellRecord2)
                        {
                            next = context.uza((CellRecord2)next);
                            rows[row][0] = next;
                        }
                    }
                    if (next == null)
                        continue;
                    if (next.ToString().ToUpper() == upperText)
                        matchIndex = row;
                    else
                        return (double)matchIndex;
                }
                return (double)matchIndex;
            }

            if (comparison > 0)
            {
                matchIndex = middle;
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }

        if (matchIndex == -1)
            return AlignmentKind.NotAvailable;
        return (double)matchIndex;
    }

    /// <summary>
    /// Linear scan of all rows, not a binary search. Non-numeric first cells are skipped. In exact
    /// mode the first equal row is returned.
    /// </summary>
    private static object MatchNumber(WorkbookContext context, double lookupValue, object[][] rows, bool approximate)
    {
        int matchIndex = -1;
        for (int row = 0; row < rows.Length; row++)
        {
            if (rows[row] == null)
                continue;

            object value = rows[row][0];
            if (value is CellRecord2)
            {
                value = context.uza((CellRecord2)value);
                rows[row][0] = value;
            }
            if (!(value is double))
                continue;

            double number = (double)value;
            // A difference below double.Epsilon only holds when the two values are exactly equal.
            if (Math.Abs(lookupValue - number) < double.Epsilon)
            {
                if (!approximate)
                    return (double)row;

                matchIndex = row;
                // In approximate mode, the scan extends over the following equal numeric rows and
                // stops at the first different number. For the column 1,3,5,5,8 with lookup 5, it
                // returns 3.
                for (row++; row < rows.Length; row++)
                {
                    if (rows[row] == null)
                        continue;

                    object next = rows[row][0];
                    if (next is CellRecord2)
                    {
                        next = context.uza((CellRecord2)next);
                        rows[row][0] = next;
                    }
                    if (!(next is double))
                        continue;

                    if (Math.Abs(lookupValue - (double)next) < double.Epsilon)
                        matchIndex = row;
                    else
                        return (double)matchIndex;
                }
            }
            else if (approximate && lookupValue > number)
            {
                // This keeps the last row seen with a smaller value. Because the scan runs to the
                // end, the column 1,9,2 with lookup 5 gives row 2.
                matchIndex = row;
            }
        }

        // In exact mode a found row has already returned, so reaching here means NotAvailable.
        if (!approximate || matchIndex == -1)
            return AlignmentKind.NotAvailable;
        return (double)matchIndex;
    }

    /// <summary>
    /// Walks down from last to the first row whose first cell is non-null. It then halves last
    /// while the midpoint lies above that row and returns last once the midpoint is at or below it.
    /// For example, first 0, last 9 and a filled row 3 give midpoint 4, then last 3, then midpoint
    /// 1, so the result is 3.
    /// </summary>
    internal static int FindLastFilled(object[][] rows, int first, int last)
    {
        int index = last;
        while (index >= first)
        {
            if (rows[index] != null && rows[index][0] != null)
            {
                while (first <= last)
                {
                    int middle = (first + last) / 2;
                    if (middle <= index)
                        return last;
                    last = middle - 1;
                }
            }
            index--;
        }
        return -1;
    }

    /// <summary>
    /// Returns the first index in [first, last] whose row and first cell are both non-null, or -1
    /// if there is none.
    /// </summary>
    internal static int FindFirstFilled(object[][] rows, int first, int last)
    {
        for (int index = first; index <= last; index++)
        {
            if (rows[index] != null && rows[index][0] != null)
                return index;
        }
        return -1;
    }
}

internal class CompressionDispatcher
{
    /// <summary>
    /// When compressed is true, all arguments go to Compressor.pge. Otherwise only data and offset
    /// are passed to ByteSlicer.ajud.
    /// </summary>
    internal static byte[] SelectAndDecode(bool compressed, byte[] data, int offset, int count, int level, bool option)
    {
        if (compressed)
        {
            return Compressor.pge(data, offset, count, level, option);
        }
        return ByteSlicer.ajud(data, offset);
    }
}
