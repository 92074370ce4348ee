using System;
using System.Drawing;

/// <summary>
/// Represents a sorter which is used to sort data.
/// </summary>
internal class ColumnSorter : RecordSorter
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnSorter"/> class.
    /// </summary>
    /// <param name="aValues">Values which need to be sorted.</param>
    /// <param name="aTypes">Target types of values.</param>
    /// <param name="arrOrderTypes">Order types which indicate how to 
    ///                             sort data.</param>
    /// <param name="aColors">Colors which are used to mark data.</param>
    public ColumnSorter(object[][] aValues, Type[] aTypes,
        MellaRio.OrderBy[] arrOrderTypes, Color[] aColors)
        : base(aValues, aTypes, arrOrderTypes, aColors)
    {
    }

    /// <summary>
    /// Sorts rows by the column at the given position, using the
    /// column's type and order.
    /// </summary>
    /// <param name="aValues">Values which need to be sorted.</param>
    /// <param name="i">Index.</param>
    public object[][] SortByColumnType(object[][] aValues,
         int i)
    {
        if (columnTypes[i - 1] != typeof(int))
        {
        }
        else if (hasNull[i - 1] != MellaRio.OrderBy.Ascending)
            return this.MergeSortIntDescending(aValues, i);
        else
            return MergeSortIntAscending(aValues, i);

        if (columnTypes[i - 1] != typeof(double))
        {
        }
        else if (hasNull[i - 1] != MellaRio.OrderBy.Ascending)
            return this.MergeSortDoubleDescending(aValues, i);
        else
            return MergeSortDoubleAscending(aValues, i);
        if (columnTypes[i - 1] != typeof(string))
        {
        }
        else if (hasNull[i - 1] != MellaRio.OrderBy.Ascending)
            return this.MergeSortStringDescending(aValues, i);
        else
            return MergeSortStringAscending(aValues, i);
        if (columnTypes[i - 1] != typeof(DateTime))
        {
        }
        else if (hasNull[i - 1] != MellaRio.OrderBy.Ascending)
            return this.MergeSortDateTimeDescending(aValues, i);
        else
            return MergeSortDateTimeAscending(aValues, i);
        return new object[][] { };
    }
    public object[][] SliceRows(object[][] aValues, int aStart, int aEnd)
    {
        var aSlice = new object[aEnd - aStart][];
        int j = 0;
        int i = aStart;
        while (true)
        {
            if (!(i < aEnd))
            {
                return aSlice;
            }

            // Copy one row (important that it is a reference).
            aSlice[j] = new object[aValues[0].Length];
            aSlice[j++] = aValues[i];
            i++;
        }
    }
    public void AppendRows(object[][] aTarget, object[][] aSource, int aStart)
    {
        for (int i = 0; i < aSource.Length; i++)
        {
            aTarget[aStart++] = aSource[i];
        }
    }
    public object[][] MergeSortIntAscending(object[][] aValues, int i)
    {
        if (aValues.Length == 1)
            return aValues;

        var aMerged = new object[aValues.Length][];

        // Half of the original array.
        int aHalfLength = aValues.Length / 2;

        int aIndex = 0;

        // Make two new arrays to hold the respective group of data from
        // the above array.
        object[][] aFirst = SliceRows(aValues, 0, aHalfLength);
        object[][] aSecond = SliceRows(aValues, aHalfLength, aValues.Length);

        aFirst = MergeSortIntAscending(aFirst, i);
        aSecond = MergeSortIntAscending(aSecond, i);

        int iterLeft = 0;
        int iterRight = 0;
        int j = 0;
        int a, b;

        while (j < aFirst.Length + aSecond.Length)
        {
            // Sort where both have entries.
            if (iterLeft != aFirst.Length && 
                iterRight != aSecond.Length)
            {
                a = (int)aFirst[iterLeft][i];
                b = (int)aSecond[iterRight][i];

                if (a < b)
                {
                    // The first value was smaller,
                    // move to the next item in 
                    // that array next time.
                    aMerged[aIndex++] = aFirst[iterLeft];
                    ++iterLeft;
                }
                else if (i + 1 > columnCount || a != b)
                {
                    aMerged[aIndex++] = aSecond[iterRight];
                    ++iterRight;
                }
                else
                {
                    // Equal values: the next column decides the
                    // order of both rows.
                    AppendRows(aMerged, SortByColumnType(
                        new object[][]
                        {
                            aFirst[iterLeft],
                            aSecond[iterRight]
                        },
                        i + 1), aIndex);
                    aIndex += 2;
                    ++iterLeft;
                    ++iterRight;
                    ++j;
                }
                ++j;
            }

            // Copy remaining entries because one has finished
            // but the other hasn't.
            else if (iterLeft == aFirst.Length)
            {
                aMerged[aIndex++] = aSecond[iterRight];
                ++iterRight;
                ++j;
            }
            else if (iterRight == aSecond.Length)
            {
                aMerged[aIndex++] = aFirst[iterLeft];
                ++iterLeft;
                ++j;
            }
        }
        return aMerged;
    }
    public object[][] MergeSortStringAscending(object[][] aValues, int i)
    {
        if (aValues.Length == 1)
            return aValues;

        var aMerged = new object[aValues.Length][];

        int iIndex = 0;
        int iHalfLength = aValues.Length / 2;

        object[][] aFirst = SliceRows(aValues, 0, iHalfLength);
        object[][] aSecond = SliceRows(aValues, iHalfLength, aValues.Length);

        /* Do recursive merge sort of the halves now. */
        aFirst = MergeSortStringAscending(aFirst, i);
        aSecond = MergeSortStringAscending(aSecond, i);

        int iterLeft = 0;
        int iterRight = 0;
        int j = 0;
        string a, b;

        while (j < aFirst.Length + aSecond.Length)
        {
            // Sort where both have entries.
            if (iterLeft != aFirst.Length && 
                iterRight != aSecond.Length)
            {
                a = (string)aFirst[iterLeft][i];
                b = (string)aSecond[iterRight][i];

                if (a.CompareTo(b) < 0)
                {
                    // The first string was smaller.
                    aMerged[iIndex++] = aFirst[iterLeft];
                    ++iterLeft;
                }
                else if (i + 1 > columnCount || a != b)
                {
                    aMerged[iIndex++] = aSecond[iterRight];
                    ++iterRight;
                }
                else
                {
                    AppendRows(aMerged, SortByColumnType(
                        new object[][]
                        {
                            aFirst[iterLeft],
                            aSecond[iterRight]
                        },
                        i + 1), iIndex);
                    iIndex += 2;
                    ++iterLeft;
                    ++iterRight;
                    ++j;
                }
                ++j;
            }

            // Copy remaining entries because one has finished
            // but the other hasn't.
            else if (iterLeft == aFirst.Length)
            {
                aMerged[iIndex++] = aSecond[iterRight];
                ++iterRight;
                ++j;
            }
            else if (iterRight == aSecond.Length)
            {
                aMerged[iIndex++] = aFirst[iterLeft];
                ++iterLeft;
                ++j;
            }
        }

        return aMerged;
    }
    public object[][] MergeSortDoubleAscending(object[][] aValues, int i)
    {
        if (aValues.Length == 1)
            return aValues;

        var aMerged = new object[aValues.Length][];

        int iterIndex = 0;
        int iHalfLength = aValues.Length / 2;

        object[][] aFirst = SliceRows(aValues, 0, iHalfLength);
        object[][] aSecond = SliceRows(aValues, iHalfLength, aValues.Length);

        aFirst = MergeSortDoubleAscending(aFirst, i);
        aSecond = MergeSortDoubleAscending(aSecond, i);

        int iterLeft = 0;
        int iterRight = 0;
        int j = 0;
        double a, b;

        while (j < aFirst.Length + aSecond.Length)
        {
            // Sort where both have entries.
            if (iterLeft != aFirst.Length && 
                iterRight != aSecond.Length)
            {
                a = (double)aFirst[iterLeft][i];
                b = (double)aSecond[iterRight][i];

                if (a < b)
                {
                    aMerged[iterIndex++] = aFirst[iterLeft];
                    ++iterLeft;
                }
                else if (i + 1 > columnCount || a != b)
                {
                    aMerged[iterIndex++] = aSecond[iterRight];
                    ++iterRight;
                }
                else
                {
                    AppendRows(aMerged, SortByColumnType(new object[][]
                    {
                        aFirst[iterLeft],
                        aSecond[iterRight]
                    },
                    i + 1), iterIndex);
                    iterIndex += 2;
                    ++iterLeft;
                    ++iterRight;
                    ++j;
                }
                ++j;
            }

            // Copy remaining entries because one has finished
            // but the other hasn't.
            else if (iterLeft == aFirst.Length)
            {
                aMerged[iterIndex++] = aSecond[iterRight];
                ++iterRight;
                ++j;
            }
            else if (iterRight == aSecond.Length)
            {
                aMerged[iterIndex++] = aFirst[iterLeft];
                ++iterLeft;
                ++j;
            }
        }

        return aMerged;
    }
    public object[][] MergeSortDateTimeAscending(object[][] aValues, int i)
    {
        if (aValues.Length == 1)
            return aValues;

        var aMerged = new object[aValues.Length][];

        int aIndex = 0;
        int iHalfLength = aValues.Length / 2;

        object[][] aFirst = SliceRows(aValues, 0, iHalfLength);
        object[][] aSecond = SliceRows(aValues, iHalfLength, aValues.Length);

        aFirst = MergeSortDateTimeAscending(aFirst, i);
        aSecond = MergeSortDateTimeAscending(aSecond, i);

        int iterLeft = 0;
        int iterRight = 0;
        int j = 0;
        DateTime a;
        DateTime b;

        while (j < aFirst.Length + aSecond.Length)
        {
            // Sort where both have entries.
            if (iterLeft != aFirst.Length && iterRight != aSecond.Length)
            {
                if (aFirst[iterLeft] != null && aSecond[iterRight] != null)
                {
                    a = (DateTime)aFirst[iterLeft][i];
                    b = (DateTime)aSecond[iterRight][i];

                    if (a < b)
                    {
                        aMerged[aIndex++] = aFirst[iterLeft];
                        ++iterLeft;
                    }
                    else if (i + 1 > columnCount || a != b)
                    {
                        aMerged[aIndex++] = aSecond[iterRight];
                        ++iterRight;
                    }
                    else
                    {
                        AppendRows(aMerged, SortByColumnType(new object[][]
                        {
                            aFirst[iterLeft],
                            aSecond[iterRight]
                        },
                        i + 1), aIndex);
                        aIndex += 2;
                        ++iterLeft;
                        ++iterRight;
                        ++j;
                    }
                }
                ++j;
            }

            // Copy remaining entries because one has finished
            // but the other hasn't.
            else if (iterLeft == aFirst.Length)
            {
                aMerged[aIndex++] = aSecond[iterRight];
                ++iterRight;
                ++j;
            }
            else if (iterRight == aSecond.Length)
            {
                aMerged[aIndex++] = aFirst[iterLeft];
                ++iterLeft;
                ++j;
            }
        }

        return aMerged;
    }
    public object[][] MergeSortIntDescending(object[][] aValues, int i)
    {
        if (aValues.Length == 1)
            return aValues;

        // Merge sort in descending order.
        var aMerged = new object[aValues.Length][];

        int aIndex = 0;
        int iHalfLength = aValues.Length / 2;

        object[][] aFirst = SliceRows(aValues, 0, iHalfLength);
        object[][] aSecond = SliceRows(aValues, iHalfLength, aValues.Length);

        aFirst = MergeSortIntDescending(aFirst, i);
        aSecond = MergeSortIntDescending(aSecond, i);

        int iterLeft = 0;
        int iterRight = 0;
        int j = 0;
        int a, b;

        while (j < aFirst.Length + aSecond.Length)
        {
            // Sort where both have entries.
            if (iterLeft != aFirst.Length && 
                iterRight != aSecond.Length)
            {
                a = (int)aFirst[iterLeft][i];
                b = (int)aSecond[iterRight][i];

                if (a > b)
                {
                    aMerged[aIndex++] = aFirst[iterLeft];
                    ++iterLeft;
                }
                else if (i + 1 > columnCount || a != b)
                {
                    aMerged[aIndex++] = aSecond[iterRight];
                    ++iterRight;
                }
                else
                {
                    AppendRows(aMerged, SortByColumnType(new object[][]
                    {
                                aFirst[iterLeft],
                                aSecond[iterRight]
                    },
                    i + 1), aIndex);
                    aIndex += 2;
                    ++iterLeft;
                    ++iterRight;
                    ++j;
                }
                ++j;
            }

            // Copy remaining entries because one has finished
            // but the other hasn't.
            else if (iterLeft == aFirst.Length)
            {
                aMerged[aIndex++] = aSecond[iterRight];
                ++iterRight;
                ++j;
            }
            else if (iterRight == aSecond.Length)
            {
                aMerged[aIndex++] = aFirst[iterLeft];
                ++iterLeft;
                ++j;
            }
        }

        return aMerged;
    }
    public object[][] MergeSortStringDescending(object[][] aValues, int i)
    {
        if (aValues.Length == 1)
            return aValues;

        var aMerged = new object[aValues.Length][];

        int iIndex = 0;
        int iHalfLength = aValues.Length / 2;

        object[][] aFirst = SliceRows(aValues, 0, iHalfLength);
        object[][] aSecond = SliceRows(aValues, iHalfLength, aValues.Length);

        aFirst = MergeSortStringDescending(aFirst, i);
        aSecond = MergeSortStringDescending(aSecond, i);

        int iterLeft = 0;
        int iterRight = 0;
        int j = 0;
        string a, b;

        while (j < aFirst.Length + aSecond.Length)
        {
            // Sort where both have entries.
            if (iterLeft != aFirst.Length && 
                iterRight != aSecond.Length)
            {
                a = (string)aFirst[iterLeft][i];
                b = (string)aSecond[iterRight][i];

                if (a.CompareTo(b) > 0)
                {
                    aMerged[iIndex++] = aFirst[iterLeft];
                    ++iterLeft;
                }
                else if (i + 1 > columnCount || a != b)
                {
                    aMerged[iIndex++] = aSecond[iterRight];
                    ++iterRight;
                }
                else
                {
                    AppendRows(aMerged, SortByColumnType(new object[][]
                    {
                                aFirst[iterLeft],
                                aSecond[iterRight]
                    },
                    i + 1), iIndex);
                    iIndex += 2;
                    ++iterLeft;
                    ++iterRight;
                    ++j;
                }
                ++j;
            }

            // Copy remaining entries because one has finished
            // but the other hasn't.
            else if (iterLeft == aFirst.Length)
            {
                aMerged[iIndex++] = aSecond[iterRight];
                ++iterRight;
                ++j;
            }
            else if (iterRight == aSecond.Length)
            {
                aMerged[iIndex++] = aFirst[iterLeft];
                ++iterLeft;
                ++j;
            }
        }

        return aMerged;
    }
    public object[][] MergeSortDoubleDescending(object[][] aValues, int i)
    {
        if (aValues.Length == 1)
            return aValues;

        // Merge sort in descending order.
        var aMerged = new object[aValues.Length][];

        int aIndex = 0;
        int iHalfLength = aValues.Length / 2;

        object[][] aFirst = SliceRows(aValues, 0, iHalfLength);
        object[][] aSecond = SliceRows(aValues, iHalfLength, aValues.Length);

        aFirst = MergeSortDoubleDescending(aFirst, i);
        aSecond = MergeSortDoubleDescending(aSecond, i);

        int iterLeft = 0;
        int iterRight = 0;
        int j = 0;
        double a, b;

        while (j < aFirst.Length + aSecond.Length)
        {
            // Sort where both have entries.
            if (iterLeft != aFirst.Length && 
                iterRight != aSecond.Length)
            {
                a = (double)aFirst[iterLeft][i];
                b = (double)aSecond[iterRight][i];

                if (a > b)
                {
                    aMerged[aIndex++] = aFirst[iterLeft];
                    ++iterLeft;
                }
                else if (i + 1 > columnCount || a != b)
                {
                    aMerged[aIndex++] = aSecond[iterRight];
                    ++iterRight;
                }
                else
                {
                    AppendRows(aMerged, SortByColumnType(new object[][]
                    {
                                aFirst[iterLeft],
                                aSecond[iterRight]
                    },
                    i + 1), aIndex);
                    aIndex += 2;
                    ++iterLeft;
                    ++iterRight;
                    ++j;
                }
                ++j;
            }

            // Copy remaining entries because one has finished
            // but the other hasn't.
            else if (iterLeft == aFirst.Length)
            {
                aMerged[aIndex++] = aSecond[iterRight];
                ++iterRight;
                ++j;
            }
            else if (iterRight == aSecond.Length)
            {
                aMerged[aIndex++] = aFirst[iterLeft];
                ++iterLeft;
                ++j;
            }
        }

        return aMerged;
    }
    public object[][] MergeSortDateTimeDescending(object[][] aValues, int i)
    {
        if (aValues.Length == 1)
            return aValues;

        // Merge sort in descending order.
        var aMerged = new object[aValues.Length][];

        int aIndex = 0;
        int iHalfLength = aValues.Length / 2;

        object[][] aFirst = SliceRows(aValues, 0, iHalfLength);
        object[][] aSecond = SliceRows(aValues, iHalfLength, aValues.Length);

        aFirst = MergeSortDateTimeDescending(aFirst, i);
        aSecond = MergeSortDateTimeDescending(aSecond, i);

        int iterLeft = 0;
        int iterRight = 0;
        int j = 0;
        DateTime a;
        DateTime b;

        while (j < aFirst.Length + aSecond.Length)
        {
            // Sort where both have entries.
            if (iterLeft != aFirst.Length && iterRight != aSecond.Length)
            {
                if (aFirst[iterLeft] != null && aSecond[iterRight] != null)
                {
                    a = (DateTime)aFirst[iterLeft][i];
                    b = (DateTime)aSecond[iterRight][i];

                    if (a > b)
                    {
                        aMerged[aIndex++] = aFirst[iterLeft];
                        ++iterLeft;
                    }
                    else if (i + 1 > columnCount || a != b)
                    {
                        aMerged[aIndex++] = aSecond[iterRight];
                        ++iterRight;
                    }
                    else
                    {
                        AppendRows(aMerged, SortByColumnType(new object[][]
                        {
                            aFirst[iterLeft],
                            aSecond[iterRight]
                        },
                        i + 1), aIndex);
                        aIndex += 2;
                        ++iterLeft;
                        ++iterRight;
                        ++j;
                    }
                }
                ++j;
            }

            // Copy remaining entries because one has finished
            // but the other hasn't.
            else if (iterLeft == aFirst.Length)
            {
                aMerged[aIndex++] = aSecond[iterRight];
                ++iterRight;
                ++j;
            }
            else if (iterRight == aSecond.Length)
            {
                aMerged[aIndex++] = aFirst[iterLeft];
                ++iterLeft;
                ++j;
            }
        }

        return aMerged;
    }
    
    #region Sort Members

    /// <summary>
    /// Sorts according to the type and order of the column.
    /// </summary>
    /// <param name="aLeft">The left item.</param>
    /// <param name="aRight">The right item.</param>
    /// <param name="i">Order position index.</param>
    public override void ApplyColumnSort(int aLeft, int aRight, int i)
    {
        rows = SortByColumnType(rows, i);
    }

    /// <summary>
    /// Sorts in ascending order using an integer.
    /// </summary>
    /// <param name="aLeft">The left item.</param>
    /// <param name="aRight">The right item.</param>
    /// <param name="i">Order position index.</param>
    public void ApplyIntSort(int aLeft, int aRight, int i)
    {
        rows = MergeSortIntAscending(rows, i);
    }

    /// <summary>
    /// Sorts in ascending order using a double.
    /// </summary>
    /// <param name="aLeft">The left item.</param>
    /// <param name="aRight">The right item.</param>
    /// <param name="i">Order position index.</param>
    public void ApplyDoubleSort(int aLeft, int aRight, int i)
    {
        rows = MergeSortDoubleAscending(rows, i);
    }

    /// <summary>
    /// Sorts in ascending order using a datetime.
    /// </summary>
    /// <param name="aLeft">The left item.</param>
    /// <param name="aRight">The right item.</param>
    /// <param name="i">Order position index.</param>
    public void ApplyDateTimeSort(int aLeft, int aRight, int i)
    {
        rows = MergeSortDateTimeAscending(rows, i);
    }

    /// <summary>
    /// Sorts in ascending order using a string.
    /// </summary>
    /// <param name="aLeft">The left item.</param>
    /// <param name="aRight">The right item.</param>
    /// <param name="i">Order position index.</param>
    public void ApplyStringSort(int aLeft, int aRight, int i)
    {
        rows = MergeSortStringAscending(rows, i);
    }

    /// <summary>
    /// Sorts according to the type and order of the column.
    /// </summary>
    /// <param name="aLeft">The left item.</param>
    /// <param name="aRight">The right item.</param>
    /// <param name="i">Order position index.</param>
    public void ApplyAutoSort(int aLeft, int aRight, int i)
    {
        rows = SortByColumnType(rows, i);
    }

    /// <summary>
    /// Sorts in descending order using an integer.
    /// </summary>
    /// <param name="aLeft">The left item.</param>
    /// <param name="aRight">The right item.</param>
    /// <param name="i">Order position index.</param>
    public void ApplyIntDescending(int aLeft, int aRight, int i)
    {
        rows = MergeSortIntDescending(rows, i);
    }

    /// <summary>
    /// Sorts in descending order using a double.
    /// </summary>
    /// <param name="aLeft">The left item.</param>
    /// <param name="aRight">The right item.</param>
    /// <param name="i">Order position index.</param>
    public void ApplyDoubleDescending(int aLeft, int aRight, int i)
    {
        rows = MergeSortDoubleDescending(rows, i);
    }

    /// <summary>
    /// Sorts in descending order using a datetime.
    /// </summary>
    /// <param name="aLeft">The left item.</param>
    /// <param name="aRight">The right item.</param>
    /// <param name="i">Order position index.</param>
    public void ApplyDateTimeDescending(int aLeft, int aRight, int i)
    {
        rows = MergeSortDateTimeDescending(rows, i);
    }

    /// <summary>
    /// Sorts in descending order using a string.
    /// </summary>
    /// <param name="aLeft">The left item.</param>
    /// <param name="aRight">The right item.</param>
    /// <param name="i">Order position index.</param>
    public void ApplyStringDescending(int aLeft, int aRight, int i)
    {
        rows = MergeSortStringDescending(rows, i);
    }

    #endregion Sort Members

    /// <summary>
    /// Range being sorted; not supported by this sorter.
    /// </summary>
    public MellaRio.Core.IXLSRange CurrentRange
    {
        get
        {
            throw new NotSupportedException("MethodNotImplemented");
        }
        set
        {
            throw new NotSupportedException("MethodNotImplemented");
        }
    }
}
