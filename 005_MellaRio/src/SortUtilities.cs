/*
 * Static helpers for chart data: an in-place descending float sort, a case-insensitive "<Total>"
 * label check, and a classifier that flags each datum and returns Column when all are set, Row
 * when none are, otherwise Unknown.
 */
using System;

internal struct SortUtilities
{

    internal static void SelectionSort(float[] values)
    {
        float aux;
        int start;
        int end;
        int maxIndex;
        int length = values.Length;
        // Each pass swaps the largest remaining value into position start, so [1,3,2] becomes
        // [3,1,2] then [3,2,1]; arrays of length zero or one skip the loop.
        for (start = 0; start < length - 1; start++)
        {
            maxIndex = start;
            for (end = start + 1; end < length; end++)
            {
                // Strict comparison keeps the first of equal maxima.
                if (values[end] > values[maxIndex])
                    maxIndex = end;
            }
            aux = values[maxIndex];
            values[maxIndex] = values[start];
            values[start] = aux;
        }
    }

    internal static bool MatchesAnyName(ChartDatum item)
    {
        if (string.Equals(item.ToString(), "<Total>", StringComparison.InvariantCultureIgnoreCase))
            return true;
        return false;
    }

    internal static ChartDirection CountOccurrences(ChartDatum[] items)
    {
        ChartDirection direction = ChartDirection.Unknown;
        int count = items.Length;
        if (count <= 0)
            return direction;

        int[] flags = new int[count];
        ChartDatum item = null;
        for (int i = 0; i < count; i++)
        {
            item = items[i];
            // A text match sets the flag regardless of value; otherwise the flag is set only when
            // the value converts to a non-negative integer.
            if (string.Equals(item.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), StringComparison.InvariantCultureIgnoreCase))
                flags[i] = 1;
            else if (Convert.ToInt32(item.aiva) < 0)
                flags[i] = 0;
            else
                flags[i] = 1;
        }

        int flagCount = flags.Length;
        if (flagCount <= 0)
            return direction;

        int product = 1;
        int sum = 0;
        for (int i = 0; i < flagCount; i++)
        {
            product *= flags[i];
        }
        // Mixed flags leave direction Unknown.
        if (product == 1)
            direction = ChartDirection.Column;
        for (int i = 0; i < flagCount; i++)
        {
            sum += flags[i];
        }
        if (sum == 0)
            direction = ChartDirection.Row;
        return direction;
    }
}
