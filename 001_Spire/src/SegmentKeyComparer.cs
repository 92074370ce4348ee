#region Usings
using System;
using System.Collections;

#endregion

/// <summary>
/// Sorts two entries by their key.
/// </summary>
internal class SegmentKeyComparer : IComparer
{
    /// <summary>
    /// Compares 2 entries.
    /// </summary>
    /// <param name="a">First entry to compare.</param>
    /// <param name="b">Second entry to compare.</param>
    /// <returns>&gt;0 if a comes after b,
    /// 0 if they are equal,
    /// &lt;0 if a goes before b.</returns>
    public int Compare(Object a, Object b)
    {
        // Both arguments must be SortableEntry; any other type, including null, fails the cast.
        SortableEntry pointA = (SortableEntry)a;
        SortableEntry pointB = (SortableEntry)b;

        // Explicit comparisons avoid the overflow a subtraction of keys could cause.
        if (pointA.Key > pointB.Key)
            return 1;
        if (pointA.Key < pointB.Key)
            return -1;
        return 0;
    }
}
