/*
 * Performs a vertical table lookup: from three or four argument nodes (lookup value, table,
 * one-based column number, optional match-mode flag) it finds a row whose first column matches the
 * lookup value and returns that row's value in the requested column. EvaluateFormula checks and
 * evaluates the arguments, then passes the table's first column to MatchValue, which picks a
 * numeric scan, an exact text scan or a binary search over sorted text. Each matcher returns a
 * zero-based row offset as a double, or a ValueKind2 error that is passed straight back.
 */
using System;

internal class FormulaResolver
{
    internal static object EvaluateFormula(EvaluationContext context, ParseNode node, Bookmark bookmark)
    {
        // Only three or four arguments are accepted; the message is built from values read off the
        // bookmark.
        if (node.alwx() == null || (node.alwx().Count != 4 && node.alwx().Count != 3))
        {
            throw new FormulaException(ParseErrorCode.WrongArgumentCount, "" + bookmark.ahnj().wgm().ebj() + "" + bookmark.ahnz());
        }

        object lookupValue = context.yqq((ParseNode)node.alwx()[0], bookmark);

        // A missing lookup value counts as the number 0.
        if (lookupValue == null)
        {
            lookupValue = 0d;
        }
        else if (lookupValue is ValueKind2)
        {
            return lookupValue;
        }

        // After conversion by yyx, anything other than a double is rejected with the Value error.
        object columnValue = ValueConverter2.yyx(context.yqq((ParseNode)node.alwx()[2], bookmark), context.yqi.pwv().gth());

        if (columnValue is ValueKind2)
        {
            return columnValue;
        }

        if (!(columnValue is double))
        {
            return ValueKind2.Value;
        }

        // The argument is one-based and the int cast truncates toward zero: if aecy yields 2.9 the
        // index is 1, and any result below 1 becomes negative.
        int columnIndex = (int)NumberConverter.aecy(columnValue) - 1;

        if (columnIndex < 0)
        {
            return ValueKind2.Value;
        }

        // Matching is approximate unless the fourth argument says otherwise.
        bool approximate = true;

        if (node.alwx().Count == 4)
        {
            object rangeLookup = context.yqq((ParseNode)node.alwx()[3], bookmark);

            // An argument evaluating to null keeps approximate only when its node's alwv array
            // begins with 22.
            if (rangeLookup == null)
            {
                ParseNode rangeNode = (ParseNode)node.alwx()[3];
                approximate = rangeNode.alwv() != null && rangeNode.alwv()[0] == 22;
            }
            else if (rangeLookup is ValueKind2)
            {
                return rangeLookup;
            }
            else
            {
                // A boolean sets the mode directly; a double, or a date converted through osn,
                // turns on exact matching only when it is zero; text gives the Value error and
                // other types keep the default.
                TypeCode typeCode = Type.GetTypeCode(rangeLookup.GetType());

                if (typeCode == TypeCode.Boolean)
                {
                    approximate = (bool)rangeLookup;
                }
                else if (typeCode == TypeCode.Double)
                {
                    if ((double)rangeLookup == 0d)
                    {
                        approximate = false;
                    }
                }
                else if (typeCode == TypeCode.DateTime)
                {
                    if (DateConverter.osn((DateTime)rangeLookup, context.yqi.pwv().gth()) == 0d)
                    {
                        approximate = false;
                    }
                }
                else if (typeCode == TypeCode.String)
                {
                    return ValueKind2.Value;
                }
            }
        }

        object table = context.yqq((ParseNode)node.alwx()[1], bookmark);

        if (table is ValueKind2)
        {
            return table;
        }

        object match;

        // An in-memory array is searched by its first column and the hit row is indexed directly;
        // a column past that row's end gives the Reference error.
        if (table is object[][])
        {
            object[][] rows = (object[][])table;
            match = MatchValue(context, lookupValue, rows, approximate);

            if (!(match is double))
            {
                return match;
            }

            int rowIndex = (int)NumberConverter.aecy(match);

            if (columnIndex < rows[rowIndex].Length)
            {
                return rows[rowIndex][columnIndex];
            }

            return ValueKind2.Reference;
        }

        if (!(table is AreaReference2))
        {
            return ValueKind2.Reference;
        }

        AreaReference2 area = (AreaReference2)table;
        DataSeriesSource sheet = context.yqi.pxe().goo(area.aewg);
        int firstRow = area.aewi.ofb;
        int firstColumn = area.aewi.ofd;
        int lastRow = area.aewi.ofc;
        // The row returned by context.yqo caps the scan; -1 reduces it to the area's last row
        // alone.
        int usedLastRow = context.yqo(area.aewg);

        if (usedLastRow == -1)
        {
            firstRow = lastRow;
        }
        else if (lastRow > usedLastRow)
        {
            // For an area spanning rows 0 to 1048575 in approximate mode, the cap is rounded up to
            // one below a power of two: 5 gives ceiling(log2 6) = 3, so 2^3 - 1 = 7.
            if (firstRow == 0 && lastRow == 1048575 && approximate)
            {
                usedLastRow = (int)Math.Pow(2d, Math.Ceiling(Math.Log(usedLastRow + 1d, 2d))) - 1;
            }

            lastRow = usedLastRow;

            if (firstRow > lastRow)
            {
                lastRow = firstRow;
            }
        }

        // Only the first column is fetched, so the match offset counts from firstRow.
        RangeRecord range = context.yqo(sheet.edj(), firstRow, firstColumn, lastRow, firstColumn, true, true, false);

        if (!(range.aucj is object[][]))
        {
            return ValueKind2.NotAvailable;
        }

        match = MatchValue(context, lookupValue, (object[][])range.aucj, approximate);

        if (!(match is double))
        {
            return match;
        }

        // firstRow plus the offset gives the sheet row, columnIndex shifts the column, and a
        // missing cell returns null.
        Bookmark cell = sheet.ebc().wgg((int)NumberConverter.aecy(match) + firstRow, firstColumn + columnIndex);

        if (cell != null)
        {
            return context.yqo(cell);
        }

        return null;
    }

    /// <summary>
    /// Null becomes 0 and errors pass through; numbers go to MatchNumber, dates are converted
    /// through osn and matched again, and text or any other type, through ToString, is matched by
    /// linear scan when exact or binary search when approximate.
    /// </summary>
    private static object MatchValue(EvaluationContext context, object lookupValue, object[][] rows, bool approximate)
    {
        if (lookupValue == null)
        {
            lookupValue = 0d;
        }

        if (lookupValue is ValueKind2)
        {
            return lookupValue;
        }

        switch (Type.GetTypeCode(lookupValue.GetType()))
        {
        case TypeCode.Double:
            return MatchNumber(context, (double)lookupValue, rows, approximate);

        case TypeCode.DateTime:
            return MatchValue(context, DateConverter.osn((DateTime)lookupValue, context.yqi.pwv().gth()), rows, approximate);

        case TypeCode.String:
            if (!approximate)
            {
                return MatchStringExact(context, (string)lookupValue, rows);
            }

            return MatchStringSorted(context, (string)lookupValue, 0, rows.Length - 1, rows);

        default:
            if (!approximate)
            {
                return MatchStringExact(context, lookupValue.ToString(), rows);
            }

            return MatchStringSorted(context, lookupValue.ToString(), 0, rows.Length - 1, rows);
        }
    }

    /// <summary>
    /// Returns the first row whose first value equals the text ignoring case, or NotAvailable; a
    /// '?' or '*' in the lookup text switches to StringUtility.afla. Resolved Bookmarks are written
    /// back into rows, so later scans reuse them.
    /// </summary>
    private static object MatchStringExact(EvaluationContext context, string lookupValue, object[][] rows)
    {
        bool hasWildcard = lookupValue.IndexOfAny(new char[] { '?', '*' }) != -1;

        for (int index = 0; index < rows.Length; index++)
        {
            if (rows[index] == null)
            {
                continue;
            }

            object value = rows[index][0];

            if (value is Bookmark)
            {
                value = context.yqo((Bookmark)value);
                rows[index][0] = value;
            }

            if (value == null)
            {
                continue;
            }

            string text = value.ToString();

            if (hasWildcard)
            {
                if (StringUtility.afla(lookupValue, text, true) == 0)
                {
                    return (double)index;
                }
            }
            else if (string.Compare(lookupValue, text, true) == 0)
            {
                return (double)index;
            }
        }

        return ValueKind2.NotAvailable;
    }

    /// <summary>
    /// Binary search assuming the first column ascends case-insensitively; found holds the last row
    /// seen that sorts at or before the lookup text. For "A","B","B","C" and lookup "b", the first
    /// probe hits row 1, the forward walk moves to 2 and stops at "C", returning 2.
    /// </summary>
    private static object MatchStringSorted(EvaluationContext context, string lookupValue, int low, int high, object[][] rows)
    {
        int found = -1;
        string upperLookup = lookupValue.ToUpper();

        while (low <= high)
        {
            int middle = (low + high) / 2;
            object value = null;

            if (rows[middle] != null && rows[middle][0] != null)
            {
                value = rows[middle][0];

                if (value is Bookmark)
                {
                    value = context.yqo((Bookmark)value);
                    rows[middle][0] = value;
                }
            }

            // A blank probe gives no ordering, so the upper half is tried first, then the lower
            // half, falling back to an earlier candidate if the lower half also fails.
            if (value == null)
            {
                object upperResult = MatchStringSorted(context, lookupValue, middle + 1, high, rows);

                if (!(upperResult is ValueKind2))
                {
                    return upperResult;
                }

                object lowerResult = MatchStringSorted(context, lookupValue, low, middle - 1, rows);

                if (!(lowerResult is ValueKind2) || found == -1)
                {
                    return lowerResult;
                }

                return (double)found;
            }

            int comparison;

            // A number in the column sorts before any text, so it becomes a candidate and the
            // search moves right.
            if (value is double)
            {
                comparison = 1;
            }
            else
            {
                comparison = upperLookup.CompareTo(value.ToString().ToUpper());
            }

            // An exact hit is extended forward over blanks to the last equal text, no further than
            // high.
            if (comparison == 0)
            {
                found = middle;

                for (middle++; middle <= high; middle++)
                {
                    value = null;

                    if (rows[middle] != null && rows[middle][0] != null)
                    {
                        value = rows[middle][0];

                        if (value is Bookmark)
                        {
                            value = context.yqo((Bookmark)value);
                            rows[middle][0] = value;
                        }
                    }

                    if (value == null)
                    {
                        continue;
                    }

                    if (value.ToString().ToUpper() != upperLookup)
                    {
                        return (double)found;
                    }

                    found = middle;
                }

                return (double)found;
            }

            if (comparison > 0)
            {
                found = middle;
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }

        if (found == -1)
        {
            return ValueKind2.NotAvailable;
        }

        return (double)found;
    }

    /// <summary>
    /// Scans every row, skipping non-numbers; the double.Epsilon test is met only by a zero
    /// difference. Approximate mode keeps the last row in scan order holding a smaller number: for
    /// 1, 3, 5 and lookup 4 it returns 1, for 1, 5, 3 it returns 2.
    /// </summary>
    private static object MatchNumber(EvaluationContext context, double lookupValue, object[][] rows, bool approximate)
    {
        int found = -1;

        for (int index = 0; index < rows.Length; index++)
        {
            if (rows[index] == null)
            {
                continue;
            }

            object value = rows[index][0];

            if (value is Bookmark)
            {
                value = context.yqo((Bookmark)value);
                rows[index][0] = value;
            }

            if (!(value is double))
            {
                continue;
            }

            double number = (double)value;

            if (Math.Abs(lookupValue - number) < double.Epsilon)
            {
                if (!approximate)
                {
                    return (double)index;
                }

                // Approximate mode extends a run of equal numbers to its last row; running off the
                // end also ends the outer loop.
                found = index;

                for (index++; index < rows.Length; index++)
                {
                    if (rows[index] == null)
                    {
                        continue;
                    }

                    value = rows[index][0];

                    if (value is Bookmark)
                    {
                        value = context.yqo((Bookmark)value);
                        rows[index][0] = value;
                    }

                    if (!(value is double))
                    {
                        continue;
                    }

                    if (!(Math.Abs(lookupValue - (double)value) < double.Epsilon))
                    {
                        return (double)found;
                    }

                    found = index;
                }
            }
            else if (approximate && lookupValue > number)
            {
                found = index;
            }
        }

        // Exact mode found nothing here; approximate mode fails when no row held a number at or
        // below the lookup.
        if (!approximate || found == -1)
        {
            return ValueKind2.NotAvailable;
        }

        return (double)found;
    }

    /// <summary>
    /// Takes the last row from high down with a non-null first value, then halves high until the
    /// midpoint is at or before that row, returning high: for 0 to 15 with the row at 3, midpoint 7
    /// sets high to 6, then midpoint 3 returns 6. Returns -1 if all rows are empty.
    /// </summary>
    internal static int FindLastNonEmpty(object[][] rows, int low, int high)
    {
        for (int index = high; index >= low; index--)
        {
            if (rows[index] == null || rows[index][0] == null)
            {
                continue;
            }

            while (low <= high)
            {
                int middle = (low + high) / 2;

                if (middle <= index)
                {
                    return high;
                }

                high = middle - 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the first row from low with a non-null first value, or -1.
    /// </summary>
    internal static int FindFirstNonEmpty(object[][] rows, int low, int high)
    {
        for (int index = low; index <= high; index++)
        {
            if (rows[index] != null && rows[index][0] != null)
            {
                return index;
            }
        }

        return -1;
    }
}
