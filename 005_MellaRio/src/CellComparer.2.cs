/*
 * Orders boxed cell values for a non-generic sort, as doubles or as strings, with the direction
 * fixed at construction.
 */
using System;
using System.Collections;

internal partial class CellComparer : IComparer
{
    private bool isAscending;
    private bool isNumeric;

    internal CellComparer(bool ascending, bool numeric)
    {
        isAscending = ascending;
        isNumeric = numeric;
    }

    /// <summary>
    /// Numeric mode needs boxed doubles and text mode needs strings; any other type throws
    /// InvalidCastException.
    /// </summary>
    public int Compare(object x, object y)
    {
        if (isNumeric)
        {
            if (isAscending)
            {
                double first = (double)x;
                return first.CompareTo((double)y);
            }

            // Descending swaps the operands: x=1, y=2 gives 2.CompareTo(1)=1, so larger values
            // sort first.
            double second = (double)y;
            return second.CompareTo((double)x);
        }

        if (isAscending)
        {
            return ((string)x).CompareTo((string)y);
        }

        return ((string)y).CompareTo((string)x);
    }
}
