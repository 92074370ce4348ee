/*
 * Sorts a jagged array of rows in place by one column, using a quicksort that splits each range in
 * three: keys below the pivot, keys equal to it, and keys above it. There is one copy of the
 * algorithm for each cell type (int, double, DateTime, string) and each direction. Sort hands off
 * to SortByColumnType, which reads the first entries of pja and pjb to pick a copy and runs it
 * over every row of piy. Each copy takes the last row's key as the pivot, moves pivot-equal keys
 * next to it, then recurses on the two outer parts. All copies share the rows in piy and move them
 * only through two-index pjg calls.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class ColumnQuickSorter : RowSorterBase
{
    /// <summary>
    /// Only forwards its four arrays to RowSorterBase.
    /// </summary>
    public ColumnQuickSorter(object[][] rows, Type[] types, OrderBy[] orders, Color[] colors)
        : base(rows, types, orders, colors)
    {
    }

    /// <summary>
    /// Sorts rows leftBorder..rightBorder inclusive by the int in column key, ascending; each cell
    /// there must hold a boxed int or the unboxing casts throw. Example: keys 3,1,3,2,3 over 0..4
    /// become 2,1,3,3,3 after one pass, with the pivot placed at index 2, and recursion then sorts
    /// 0..1 and 3..4.
    /// </summary>
    public void SortInts(int leftBorder, int rightBorder, int key)
    {
        // A range of zero or one row is already sorted; this also ends the recursion.
        if (rightBorder <= leftBorder)
            return;
        // The pivot row stays at rightBorder during the scans, so it acts as a sentinel that stops
        // the upward scan.
        int pivot = (int)piy[rightBorder][key];
        int leftMarker = leftBorder - 1;
        int rightMarker = rightBorder;
        // leftEqual and rightEqual bound the pivot-equal blocks kept at the left edge
        // (leftBorder..leftEqual) and the right edge (rightEqual..rightBorder-1); both start just
        // outside the range, so both blocks start empty.
        int leftEqual = leftBorder - 1;
        int rightEqual = rightBorder;
        while (true)
        {
            // Moves up past keys smaller than the pivot and needs no bound check, because the
            // pivot at rightBorder is not smaller than itself.
            while ((int)piy[++leftMarker][key] < pivot)
                ;
            // Moves down past keys that are not smaller than the pivot; there is no sentinel on
            // this side, so the scan stops explicitly at leftBorder.
            while (pivot <= (int)piy[--rightMarker][key])
                if (rightMarker == leftBorder)
                    break;
            // Once the markers meet or cross, every row before leftMarker holds a smaller key (or
            // is in the left equal block), and the pass ends.
            if (leftMarker >= rightMarker)
                break;
            // After the swap the two scans can continue, since each marker's row now belongs on
            // its side.
            pjg(leftMarker, rightMarker);
            // A key equal to the pivot is parked in the next slot of the left equal block.
            if ((int)piy[leftMarker][key] == pivot)
            {
                leftEqual++;
                pjg(leftEqual, leftMarker);
            }
            // A key equal to the pivot is parked in the next slot of the right equal block, which
            // grows downward.
            if (pivot == (int)piy[rightMarker][key])
            {
                rightEqual--;
                pjg(rightEqual, rightMarker);
            }
        }
        // Moves the pivot row into leftMarker, the first slot whose key is not below the pivot;
        // the row that was there goes to rightBorder.
        pjg(leftMarker, rightBorder);
        // From here on, rightMarker and leftMarker are the inner ends of the left and right parts,
        // next to the pivot.
        rightMarker = leftMarker - 1;
        leftMarker++;
        // Swaps the left equal block into the slots just before the pivot, filling downward from
        // leftMarker - 1.
        for (int k = leftBorder; k < leftEqual; k++, rightMarker--)
            pjg(k, rightMarker);
        // Swaps the right equal block, walking down from rightBorder - 1, into the slots just
        // after the pivot.
        for (int k = rightBorder - 1; k > rightEqual; k--, leftMarker++)
            pjg(k, leftMarker);
        // Both recursive calls leave out the pivot and the equal keys gathered beside it; in the
        // example, rightMarker is 1 and leftMarker is 3.
        SortInts(leftBorder, rightMarker, key);
        SortInts(leftMarker, rightBorder, key);
    }

    /// <summary>
    /// Same scheme as SortInts, for boxed double keys in ascending order.
    /// </summary>
    public void SortDoubles(int leftBorder, int rightBorder, int key)
    {
        if (rightBorder <= leftBorder)
            return;
        double pivot = (double)piy[rightBorder][key];
        int leftMarker = leftBorder - 1;
        int rightMarker = rightBorder;
        int leftEqual = leftBorder - 1;
        int rightEqual = rightBorder;
        while (true)
        {
            while ((double)piy[++leftMarker][key] < pivot)
                ;
            while (pivot <= (double)piy[--rightMarker][key])
                if (rightMarker == leftBorder)
                    break;
            if (leftMarker >= rightMarker)
                break;
            pjg(leftMarker, rightMarker);
            // == on double treats 0.0 and -0.0 as equal, so both are grouped with the pivot.
            if ((double)piy[leftMarker][key] == pivot)
            {
                leftEqual++;
                pjg(leftEqual, leftMarker);
            }
            if (pivot == (double)piy[rightMarker][key])
            {
                rightEqual--;
                pjg(rightEqual, rightMarker);
            }
        }
        pjg(leftMarker, rightBorder);
        rightMarker = leftMarker - 1;
        leftMarker++;
        for (int k = leftBorder; k < leftEqual; k++, rightMarker--)
            pjg(k, rightMarker);
        for (int k = rightBorder - 1; k > rightEqual; k--, leftMarker++)
            pjg(k, leftMarker);
        SortDoubles(leftBorder, rightMarker, key);
        SortDoubles(leftMarker, rightBorder, key);
    }

    /// <summary>
    /// Same scheme for boxed DateTime keys; DateTime comparisons use only the tick count, so values
    /// that differ only in Kind count as equal.
    /// </summary>
    public void SortDates(int leftBorder, int rightBorder, int key)
    {
        if (rightBorder <= leftBorder)
            return;
        DateTime pivot = (DateTime)piy[rightBorder][key];
        int leftMarker = leftBorder - 1;
        int rightMarker = rightBorder;
        int leftEqual = leftBorder - 1;
        int rightEqual = rightBorder;
        while (true)
        {
            while ((DateTime)piy[++leftMarker][key] < pivot)
                ;
            while (pivot <= (DateTime)piy[--rightMarker][key])
                if (rightMarker == leftBorder)
                    break;
            if (leftMarker >= rightMarker)
                break;
            pjg(leftMarker, rightMarker);
            if ((DateTime)piy[leftMarker][key] == pivot)
            {
                leftEqual++;
                pjg(leftEqual, leftMarker);
            }
            if (pivot == (DateTime)piy[rightMarker][key])
            {
                rightEqual--;
                pjg(rightEqual, rightMarker);
            }
        }
        pjg(leftMarker, rightBorder);
        rightMarker = leftMarker - 1;
        leftMarker++;
        for (int k = leftBorder; k < leftEqual; k++, rightMarker--)
            pjg(k, rightMarker);
        for (int k = rightBorder - 1; k > rightEqual; k--, leftMarker++)
            pjg(k, leftMarker);
        SortDates(leftBorder, rightMarker, key);
        SortDates(leftMarker, rightBorder, key);
    }

    /// <summary>
    /// Same scheme for string keys. Ordering uses string.CompareTo, which is culture-sensitive,
    /// while equality to the pivot uses the ordinal ==. A null pivot makes the CompareTo calls
    /// throw.
    /// </summary>
    public void SortStrings(int leftBorder, int rightBorder, int key)
    {
        if (rightBorder <= leftBorder)
            return;
        string pivot = (string)piy[rightBorder][key];
        int leftMarker = leftBorder - 1;
        int rightMarker = rightBorder;
        int leftEqual = leftBorder - 1;
        int rightEqual = rightBorder;
        while (true)
        {
            while (((string)piy[++leftMarker][key]).CompareTo(pivot) < 0)
                ;
            // pivot.CompareTo(x) <= 0 means x sorts at or after the pivot, so the scan passes over
            // it.
            while (pivot.CompareTo((string)piy[--rightMarker][key]) <= 0)
                if (rightMarker == leftBorder)
                    break;
            if (leftMarker >= rightMarker)
                break;
            pjg(leftMarker, rightMarker);
            // Because == compares ordinally, strings that CompareTo ranks equal to the pivot but
            // that differ in characters are not gathered beside it; they still stay in the
            // right-hand part.
            if ((string)piy[leftMarker][key] == pivot)
            {
                leftEqual++;
                pjg(leftEqual, leftMarker);
            }
            if (pivot == (string)piy[rightMarker][key])
            {
                rightEqual--;
                pjg(rightEqual, rightMarker);
            }
        }
        pjg(leftMarker, rightBorder);
        rightMarker = leftMarker - 1;
        leftMarker++;
        for (int k = leftBorder; k < leftEqual; k++, rightMarker--)
            pjg(k, rightMarker);
        for (int k = rightBorder - 1; k > rightEqual; k--, leftMarker++)
            pjg(k, leftMarker);
        SortStrings(leftBorder, rightMarker, key);
        SortStrings(leftMarker, rightBorder, key);
    }

    /// <summary>
    /// Mirror of SortInts: the comparisons are reversed, so larger keys move left and the range
    /// ends in descending order.
    /// </summary>
    public void SortIntsDescending(int leftBorder, int rightBorder, int key)
    {
        if (rightBorder <= leftBorder)
            return;
        int pivot = (int)piy[rightBorder][key];
        int leftMarker = leftBorder - 1;
        int rightMarker = rightBorder;
        int leftEqual = leftBorder - 1;
        int rightEqual = rightBorder;
        while (true)
        {
            // Passes over keys larger than the pivot; the pivot at rightBorder still stops this
            // scan.
            while ((int)piy[++leftMarker][key] > pivot)
                ;
            // Passes over keys not larger than the pivot, with the same stop at leftBorder.
            while (pivot >= (int)piy[--rightMarker][key])
                if (rightMarker == leftBorder)
                    break;
            if (leftMarker >= rightMarker)
                break;
            pjg(leftMarker, rightMarker);
            if ((int)piy[leftMarker][key] == pivot)
            {
                leftEqual++;
                pjg(leftEqual, leftMarker);
            }
            if (pivot == (int)piy[rightMarker][key])
            {
                rightEqual--;
                pjg(rightEqual, rightMarker);
            }
        }
        pjg(leftMarker, rightBorder);
        rightMarker = leftMarker - 1;
        leftMarker++;
        for (int k = leftBorder; k < leftEqual; k++, rightMarker--)
            pjg(k, rightMarker);
        for (int k = rightBorder - 1; k > rightEqual; k--, leftMarker++)
            pjg(k, leftMarker);
        SortIntsDescending(leftBorder, rightMarker, key);
        SortIntsDescending(leftMarker, rightBorder, key);
    }

    /// <summary>
    /// Descending mirror of SortDoubles, with the same reversed comparisons as SortIntsDescending.
    /// </summary>
    public void SortDoublesDescending(int leftBorder, int rightBorder, int key)
    {
        if (rightBorder <= leftBorder)
            return;
        double pivot = (double)piy[rightBorder][key];
        int leftMarker = leftBorder - 1;
        int rightMarker = rightBorder;
        int leftEqual = leftBorder - 1;
        int rightEqual = rightBorder;
        while (true)
        {
            while ((double)piy[++leftMarker][key] > pivot)
                ;
            while (pivot >= (double)piy[--rightMarker][key])
                if (rightMarker == leftBorder)
                    break;
            if (leftMarker >= rightMarker)
                break;
            pjg(leftMarker, rightMarker);
            if ((double)piy[leftMarker][key] == pivot)
            {
                leftEqual++;
                pjg(leftEqual, leftMarker);
            }
            if (pivot == (double)piy[rightMarker][key])
            {
                rightEqual--;
                pjg(rightEqual, rightMarker);
            }
        }
        pjg(leftMarker, rightBorder);
        rightMarker = leftMarker - 1;
        leftMarker++;
        for (int k = leftBorder; k < leftEqual; k++, rightMarker--)
            pjg(k, rightMarker);
        for (int k = rightBorder - 1; k > rightEqual; k--, leftMarker++)
            pjg(k, leftMarker);
        SortDoublesDescending(leftBorder, rightMarker, key);
        SortDoublesDescending(leftMarker, rightBorder, key);
    }

    /// <summary>
    /// Descending mirror of SortDates; equal tick counts still group with the pivot.
    /// </summary>
    public void SortDatesDescending(int leftBorder, int rightBorder, int key)
    {
        if (rightBorder <= leftBorder)
            return;
        DateTime pivot = (DateTime)piy[rightBorder][key];
        int leftMarker = leftBorder - 1;
        int rightMarker = rightBorder;
        int leftEqual = leftBorder - 1;
        int rightEqual = rightBorder;
        while (true)
        {
            while ((DateTime)piy[++leftMarker][key] > pivot)
                ;
            while (pivot >= (DateTime)piy[--rightMarker][key])
                if (rightMarker == leftBorder)
                    break;
            if (leftMarker >= rightMarker)
                break;
            pjg(leftMarker, rightMarker);
            if ((DateTime)piy[leftMarker][key] == pivot)
            {
                leftEqual++;
                pjg(leftEqual, leftMarker);
            }
            if (pivot == (DateTime)piy[rightMarker][key])
            {
                rightEqual--;
                pjg(rightEqual, rightMarker);
            }
        }
        pjg(leftMarker, rightBorder);
        rightMarker = leftMarker - 1;
        leftMarker++;
        for (int k = leftBorder; k < leftEqual; k++, rightMarker--)
            pjg(k, rightMarker);
        for (int k = rightBorder - 1; k > rightEqual; k--, leftMarker++)
            pjg(k, leftMarker);
        SortDatesDescending(leftBorder, rightMarker, key);
        SortDatesDescending(leftMarker, rightBorder, key);
    }

    /// <summary>
    /// Descending mirror of SortStrings, using the same culture-sensitive CompareTo and ordinal
    /// equality.
    /// </summary>
    public void SortStringsDescending(int leftBorder, int rightBorder, int key)
    {
        if (rightBorder <= leftBorder)
            return;
        string pivot = (string)piy[rightBorder][key];
        int leftMarker = leftBorder - 1;
        int rightMarker = rightBorder;
        int leftEqual = leftBorder - 1;
        int rightEqual = rightBorder;
        while (true)
        {
            while (((string)piy[++leftMarker][key]).CompareTo(pivot) > 0)
                ;
            // pivot.CompareTo(x) >= 0 means x sorts at or before the pivot, so in descending order
            // it belongs to the right.
            while (pivot.CompareTo((string)piy[--rightMarker][key]) >= 0)
                if (rightMarker == leftBorder)
                    break;
            if (leftMarker >= rightMarker)
                break;
            pjg(leftMarker, rightMarker);
            if ((string)piy[leftMarker][key] == pivot)
            {
                leftEqual++;
                pjg(leftEqual, leftMarker);
            }
            if (pivot == (string)piy[rightMarker][key])
            {
                rightEqual--;
                pjg(rightEqual, rightMarker);
            }
        }
        pjg(leftMarker, rightBorder);
        rightMarker = leftMarker - 1;
        leftMarker++;
        for (int k = leftBorder; k < leftEqual; k++, rightMarker--)
            pjg(k, rightMarker);
        for (int k = rightBorder - 1; k > rightEqual; k--, leftMarker++)
            pjg(k, leftMarker);
        SortStringsDescending(leftBorder, rightMarker, key);
        SortStringsDescending(leftMarker, rightBorder, key);
    }

    /// <summary>
    /// Passes all three arguments to SortByColumnType unchanged.
    /// </summary>
    public override void Sort(int leftBorder, int rightBorder, int key)
    {
        SortByColumnType(leftBorder, rightBorder, key);
    }

    /// <summary>
    /// Picks one of the eight sort methods from pja[0] and pjb[0] only, and always sorts rows 0
    /// through piy.Length - 1, so leftBorder and rightBorder do not limit the range. Any OrderBy
    /// value other than Ascending selects the descending copy. If pja[0] is not int, double, string
    /// or DateTime, no row moves. For an empty piy the right border is -1, and the chosen method
    /// returns at once.
    /// </summary>
    public void SortByColumnType(int leftBorder, int rightBorder, int key)
    {
        if (pja[0] == typeof(int))
            if (pjb[0] == OrderBy.Ascending)
                SortInts(0, piy.Length - 1, key);
            else
                SortIntsDescending(0, piy.Length - 1, key);
        else
            if (pja[0] == typeof(double))
                if (pjb[0] == OrderBy.Ascending)
                    SortDoubles(0, piy.Length - 1, key);
                else
                    SortDoublesDescending(0, piy.Length - 1, key);
            else
                if (pja[0] == typeof(string))
                    if (pjb[0] == OrderBy.Ascending)
                        SortStrings(0, piy.Length - 1, key);
                    else
                        SortStringsDescending(0, piy.Length - 1, key);
                else
                    if (pja[0] == typeof(DateTime))
                        if (pjb[0] == OrderBy.Ascending)
                            SortDates(0, piy.Length - 1, key);
                        else
                            SortDatesDescending(0, piy.Length - 1, key);
    }

    /// <summary>
    /// Both accessors throw NotSupportedException, with the message returned by
    /// RecordTableEnumerator.b for the given arguments.
    /// </summary>
    public IXLSRange Range
    {
        get
        {
            throw new NotSupportedException(RecordTableEnumerator.b("妏姑姃姐姐姐姝姄娀妌妄姜姆娂委姒姎娀妀姏娀娂娌姗姕姓姝姕姌威姘姓姙姎姗姝委姅姐姏姘娉妏姐委姃委姌姳娚媤媍媠婭婲婬婨媮婡婬婨婮婩婼婝婣婅媝媗媾嬁嬅嬓婠惈俿", 3));
        }
        set { 
            throw new NotSupportedException(RecordTableEnumerator.b("妏姑姃姐姐姐姝姄娀妌妄姜姆娂委姒姎娀妀姏娀娂娌姗姕姓姝姕姌威姘姓姙姎姗姝委姅姐姏姘娉妏姐委姃委姌姳娚嬍嬔嬟嬠嬄嬂嬐嬞嬠嬎嬃嬒嬓嬇嬂嬞嬙崓帊怉憻憫懤", 6));
        }
    }
}
