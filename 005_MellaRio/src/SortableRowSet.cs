/*
 * Sorts a table of rows, each row an object array, by one column, using a recursive merge sort
 * that picks its comparison from the column's declared type and sort direction.
 * SortRowsByColumnType chooses one of eight typed merge sorts, and those sorts call it back on
 * each pair of equal-keyed rows to break the tie on the next column. The types and order arrays,
 * and the records and range members, come from the base class. The Apply methods replace records
 * with a freshly sorted array built from the same row references.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;

/// <summary>
/// Adds typed, multi-column merge sorting on top of RowSetBase; the property at the end of the
/// class throws on any access.
/// </summary>
internal class SortableRowSet : RowSetBase
{
    /// <summary>
    /// Every argument goes straight to the base constructor, which holds the record, types, order
    /// and colors used by the sorts below.
    /// </summary>
    public SortableRowSet(object[][] record, Type[] types, OrderBy[] order, Color[] colors)
        : base(record, types, order, colors) { }

    #region Sort

    /// <summary>
    /// Sorts by the column's declared type and direction; types and order are read at currentColumn
    /// - 1 while each row's cell is read at index currentColumn, so a row's value for this column
    /// sits one slot past its type entry.
    /// </summary>
    public object[][] SortRowsByColumnType(object[][] records, int currentColumn)
    {
        // Type patterns with when-guards match only exact int, double, DateTime or string; a
        // subclass or other type falls to the default branch.
        switch (types[currentColumn - 1])
        {
            case Type t when t == typeof(int):
                // Int columns marked OrderByAscending go to SortRows, which puts smaller values
                // first, and any other order value goes to SortRowsByInt, which puts larger values
                // first.
                switch (order[currentColumn - 1])
                {
                    case OrderBy.OrderByAscending:
                        return SortRows(records, currentColumn);
                    default:
                        return SortRowsByInt(records, currentColumn);
                }
            case Type t when t == typeof(double):
                switch (order[currentColumn - 1])
                {
                    case OrderBy.OrderByAscending:
                        return SortRowsByDouble(records, currentColumn);
                    default:
                        return SortRowsByDoubleDescending(records, currentColumn);
                }
            case Type t when t == typeof(DateTime):
                switch (order[currentColumn - 1])
                {
                    case OrderBy.OrderByAscending:
                        return SortRowsByDate(records, currentColumn);
                    default:
                        return SortRowsByDateDescending(records, currentColumn);
                }
            case Type t when t == typeof(string):
                // For strings the ascending marker routes to SortRowsByStringDescending, whose
                // merge puts the string that compares smaller first, and other values route to
                // SortRowsByString, which puts the larger one first.
                switch (order[currentColumn - 1])
                {
                    case OrderBy.OrderByAscending:
                        return SortRowsByStringDescending(records, currentColumn);
                    default:
                        return SortRowsByString(records, currentColumn);
                }
            // Any other column type returns a zero-length array; the Apply methods that store this
            // result replace records with it.
            default:
                return new object[0][];
        }
    }

    /// <summary>
    /// Copies the row references in positions from up to but not including to, so to - from rows;
    /// for from 2 and to 5 it returns rows 2, 3 and 4, and to less than from makes the array size
    /// negative, which throws OverflowException.
    /// </summary>
    public object[][] SliceRows(object[][] objects, int from, int to)
    {
        object[][] obj = new object[to - from][];
        int i = 0;

        for (int j = from; j < to; j++)
        {
            obj[i++] = objects[j];
        }

        return obj;
    }

    /// <summary>
    /// Writes each row reference into target starting at index; target must have rows.Length free
    /// slots from there or an IndexOutOfRangeException is thrown.
    /// </summary>
    public void CopyRowsInto(object[][] target, object[][] rows, int index)
    {
        for (int i = 0; i < rows.Length; i++)
        {
            target[index++] = rows[i];
        }
    }

    /// <summary>
    /// Ascending int merge sort: split the rows in half, sort each half recursively, then merge by
    /// comparing the unboxed int in cell column of each half's current row.
    /// </summary>
    public object[][] SortRows(object[][] objects, int column)
    {
        if (objects.Length <= 1)
            return objects;

        object[][] obj = new object[objects.Length][];
        // Integer division puts the extra row in the right half; five rows split into two and
        // three.
        int sp = objects.Length / 2, i = 0; ;

        object[][] obj1 = SliceRows(objects, 0, sp);
        object[][] obj2 = SliceRows(objects, sp, objects.Length);

        obj1 = SortRows(obj1, column);
        obj2 = SortRows(obj2, column);

        // op and j are the read positions in the left and right halves, and x counts rows emitted
        // so the loop ends once both halves are used up.
        int op = 0, j = 0, x = 0;

        while (x < obj1.Length + obj2.Length)
        {
            // When one half runs out, the rest of the other half is copied in order, so leftover
            // rows need no comparison.
            if (op == obj1.Length)
            {
                obj[i++] = obj2[j];
                j++;
                x++;
                continue;
            }

            if (j == obj2.Length)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            // The cast unboxes, so this cell must hold a boxed int; any other boxed type throws
            // InvalidCastException and a null cell throws NullReferenceException.
            int x1 = (int)obj1[op][column], x2 = (int)obj2[j][column];

            // Merging [1, 4] with [2, 3] takes 1 from the left, then 2 and 3 from the right, then
            // 4 from the left, giving [1, 2, 3, 4].
            if (x1 < x2)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            // On equal keys, when the next column is within range, both head rows are sorted as a
            // pair by that next column's own type and direction and written together, so ties
            // cascade column by column.
            if (x1 == x2 && column + 1 <= range)
            {
                object[][] pair = new object[2][];
                pair[0] = obj1[op];
                pair[1] = obj2[j];
                pair = SortRowsByColumnType(pair, column + 1);
                // The pair always holds two rows, so i and x move on by two while each half moves
                // on by one.
                CopyRowsInto(obj, pair, i);
                i += 2;
                op++;
                j++;
                x += 2;
                continue;
            }

            // Reached when the right key is smaller, or when keys are equal and no next column is
            // within range, in which case the right-half row is written before the left-half row.
            obj[i++] = obj2[j];
            j++;
            x++;
        }

        return obj;
    }

    /// <summary>
    /// Same merge sort as SortRows but it takes the left row when its int key is larger, so the
    /// largest values come first.
    /// </summary>
    public object[][] SortRowsByInt(object[][] objects, int column)
    {
        if (objects.Length <= 1)
            return objects;

        object[][] obj = new object[objects.Length][];
        int sp = objects.Length / 2, i = 0; ;

        object[][] obj1 = SliceRows(objects, 0, sp);
        object[][] obj2 = SliceRows(objects, sp, objects.Length);

        obj1 = SortRowsByInt(obj1, column);
        obj2 = SortRowsByInt(obj2, column);

        int op = 0, j = 0, x = 0;

        while (x < obj1.Length + obj2.Length)
        {
            if (op == obj1.Length)
            {
                obj[i++] = obj2[j];
                j++;
                x++;
                continue;
            }

            if (j == obj2.Length)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            int x1 = (int)obj1[op][column], x2 = (int)obj2[j][column];

            if (x1 > x2)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            if (x1 == x2 && column + 1 <= range)
            {
                object[][] pair = new object[2][];
                pair[0] = obj1[op];
                pair[1] = obj2[j];
                pair = SortRowsByColumnType(pair, column + 1);
                CopyRowsInto(obj, pair, i);
                i += 2;
                op++;
                j++;
                x += 2;
                continue;
            }

            obj[i++] = obj2[j];
            j++;
            x++;
        }

        return obj;
    }

    /// <summary>
    /// Ascending merge sort on boxed double cells; a NaN key makes both the less-than and equality
    /// tests false, so the right-half row is taken.
    /// </summary>
    public object[][] SortRowsByDouble(object[][] objects, int column)
    {
        if (objects.Length <= 1)
            return objects;

        object[][] obj = new object[objects.Length][];
        int sp = objects.Length / 2, i = 0;

        object[][] obj1 = SliceRows(objects, 0, sp);
        object[][] obj2 = SliceRows(objects, sp, objects.Length);

        obj1 = SortRowsByDouble(obj1, column);
        obj2 = SortRowsByDouble(obj2, column);

        int op = 0, j = 0, x = 0;

        while (x < obj1.Length + obj2.Length)
        {
            if (op == obj1.Length)
            {
                obj[i++] = obj2[j];
                j++;
                x++;
                continue;
            }

            if (j == obj2.Length)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            double x1 = (double)obj1[op][column], x2 = (double)obj2[j][column];

            if (x1 < x2)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            if (x1 == x2 && column + 1 <= range)
            {
                object[][] pair = new object[2][];
                pair[0] = obj1[op];
                pair[1] = obj2[j];
                pair = SortRowsByColumnType(pair, column + 1);
                CopyRowsInto(obj, pair, i);
                i += 2;
                op++;
                j++;
                x += 2;
                continue;
            }

            obj[i++] = obj2[j];
            j++;
            x++;
        }

        return obj;
    }

    /// <summary>
    /// Double merge sort that takes the left row when its key is larger, putting the largest values
    /// first.
    /// </summary>
    public object[][] SortRowsByDoubleDescending(object[][] objects, int column)
    {
        if (objects.Length <= 1)
            return objects;

        object[][] obj = new object[objects.Length][];
        int sp = objects.Length / 2, i = 0; ;

        object[][] obj1 = SliceRows(objects, 0, sp);
        object[][] obj2 = SliceRows(objects, sp, objects.Length);

        obj1 = SortRowsByDoubleDescending(obj1, column);
        obj2 = SortRowsByDoubleDescending(obj2, column);

        int op = 0, j = 0, x = 0;

        while (x < obj1.Length + obj2.Length)
        {
            if (op == obj1.Length)
            {
                obj[i++] = obj2[j];
                j++;
                x++;
                continue;
            }

            if (j == obj2.Length)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            double x1 = (double)obj1[op][column], x2 = (double)obj2[j][column];

            if (x1 > x2)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            if (x1 == x2 && column + 1 <= range)
            {
                object[][] pair = new object[2][];
                pair[0] = obj1[op];
                pair[1] = obj2[j];
                pair = SortRowsByColumnType(pair, column + 1);
                CopyRowsInto(obj, pair, i);
                i += 2;
                op++;
                j++;
                x += 2;
                continue;
            }

            obj[i++] = obj2[j];
            j++;
            x++;
        }

        return obj;
    }

    /// <summary>
    /// Ascending merge sort on boxed DateTime cells; DateTime operators compare ticks only, so
    /// values with different Kind but the same ticks count as equal.
    /// </summary>
    public object[][] SortRowsByDate(object[][] objects, int column)
    {
        if (objects.Length <= 1)
            return objects;

        object[][] obj = new object[objects.Length][];
        int sp = objects.Length / 2, i = 0; ;

        object[][] obj1 = SliceRows(objects, 0, sp);
        object[][] obj2 = SliceRows(objects, sp, objects.Length);

        obj1 = SortRowsByDate(obj1, column);
        obj2 = SortRowsByDate(obj2, column);

        int op = 0, j = 0, x = 0;

        while (x < obj1.Length + obj2.Length)
        {
            if (op == obj1.Length)
            {
                obj[i++] = obj2[j];
                j++;
                x++;
                continue;
            }

            if (j == obj2.Length)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            if (obj1[op] == null || obj2[j] == null)
            {
                x++;
                continue;
            }

            // Each cell must hold a boxed DateTime, or the unboxing cast throws.
            DateTime x1 = (DateTime)obj1[op][column], x2 = (DateTime)obj2[j][column];

            if (x1 < x2)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            if (x1 == x2 && column + 1 <= range)
            {
                object[][] pair = new object[2][];
                pair[0] = obj1[op];
                pair[1] = obj2[j];
                pair = SortRowsByColumnType(pair, column + 1);
                CopyRowsInto(obj, pair, i);
                i += 2;
                op++;
                j++;
                x += 2;
                continue;
            }

            obj[i++] = obj2[j];
            j++;
            x++;
        }

        return obj;
    }

    /// <summary>
    /// DateTime merge sort that takes the left row when its key is later, putting the latest dates
    /// first.
    /// </summary>
    public object[][] SortRowsByDateDescending(object[][] objects, int column)
    {
        if (objects.Length <= 1)
            return objects;

        object[][] obj = new object[objects.Length][];
        int sp = objects.Length / 2, i = 0; ;

        object[][] obj1 = SliceRows(objects, 0, sp);
        object[][] obj2 = SliceRows(objects, sp, objects.Length);

        obj1 = SortRowsByDateDescending(obj1, column);
        obj2 = SortRowsByDateDescending(obj2, column);

        int op = 0, j = 0, x = 0;

        while (x < obj1.Length + obj2.Length)
        {
            if (op == obj1.Length)
            {
                obj[i++] = obj2[j];
                j++;
                x++;
                continue;
            }

            if (j == obj2.Length)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            if (obj1[op] == null || obj2[j] == null)
            {
                x++;
                continue;
            }

            DateTime x1 = (DateTime)obj1[op][column], x2 = (DateTime)obj2[j][column];

            if (x1 > x2)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            if (x1 == x2 && column + 1 <= range)
            {
                object[][] pair = new object[2][];
                pair[0] = obj1[op];
                pair[1] = obj2[j];
                pair = SortRowsByColumnType(pair, column + 1);
                CopyRowsInto(obj, pair, i);
                i += 2;
                op++;
                j++;
                x += 2;
                continue;
            }

            obj[i++] = obj2[j];
            j++;
            x++;
        }

        return obj;
    }

    /// <summary>
    /// Takes the left row when string.CompareTo reports it smaller, which is a culture-sensitive
    /// comparison, so the output runs from smallest to largest string.
    /// </summary>
    public object[][] SortRowsByStringDescending(object[][] objects, int column)
    {
        if (objects.Length <= 1)
            return objects;

        object[][] obj = new object[objects.Length][];
        int sp = objects.Length / 2, i = 0; ;

        object[][] obj1 = SliceRows(objects, 0, sp);
        object[][] obj2 = SliceRows(objects, sp, objects.Length);

        obj1 = SortRowsByStringDescending(obj1, column);
        obj2 = SortRowsByStringDescending(obj2, column);

        int op = 0, j = 0, x = 0;

        while (x < obj1.Length + obj2.Length)
        {
            if (op == obj1.Length)
            {
                obj[i++] = obj2[j];
                j++;
                x++;
                continue;
            }

            if (j == obj2.Length)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            // A null string in the left row throws on CompareTo, so every key cell in this column
            // must hold a non-null string.
            string x1 = (string)obj1[op][column], x2 = (string)obj2[j][column];

            if (x1.CompareTo(x2) < 0)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            // The tie check uses the string == operator, which compares ordinally, unlike the
            // culture-sensitive CompareTo above it.
            if (x1 == x2 && column + 1 <= range)
            {
                object[][] pair = new object[2][];
                pair[0] = obj1[op];
                pair[1] = obj2[j];
                pair = SortRowsByColumnType(pair, column + 1);
                CopyRowsInto(obj, pair, i);
                i += 2;
                op++;
                j++;
                x += 2;
                continue;
            }

            obj[i++] = obj2[j];
            j++;
            x++;
        }

        return obj;
    }

    /// <summary>
    /// Takes the left row when CompareTo reports it larger, so the output runs from largest to
    /// smallest string.
    /// </summary>
    public object[][] SortRowsByString(object[][] objects, int column)
    {
        if (objects.Length <= 1)
            return objects;

        object[][] obj = new object[objects.Length][];
        int sp = objects.Length / 2, i = 0; ;

        object[][] obj1 = SliceRows(objects, 0, sp);
        object[][] obj2 = SliceRows(objects, sp, objects.Length);

        obj1 = SortRowsByString(obj1, column);
        obj2 = SortRowsByString(obj2, column);

        int op = 0, j = 0, x = 0;

        while (x < obj1.Length + obj2.Length)
        {
            if (op == obj1.Length)
            {
                obj[i++] = obj2[j];
                j++;
                x++;
                continue;
            }

            if (j == obj2.Length)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            string x1 = (string)obj1[op][column], x2 = (string)obj2[j][column];

            if (x1.CompareTo(x2) > 0)
            {
                obj[i++] = obj1[op];
                op++;
                x++;
                continue;
            }

            if (x1 == x2 && column + 1 <= range)
            {
                object[][] pair = new object[2][];
                pair[0] = obj1[op];
                pair[1] = obj2[j];
                pair = SortRowsByColumnType(pair, column + 1);
                CopyRowsInto(obj, pair, i);
                i += 2;
                op++;
                j++;
                x += 2;
                continue;
            }

            obj[i++] = obj2[j];
            j++;
            x++;
        }

        return obj;
    }

    #endregion

    /// <summary>
    /// Re-sorts the whole records array through the type and direction dispatcher and stores the
    /// new array in records.
    /// </summary>
    public override void ApplySortPass(int firstRow, int lastRow, int column)
    {
        records = SortRowsByColumnType(records, column);
    }

    /// <summary>
    /// Always uses the int sort with smaller values first, whatever the column's declared type or
    /// order.
    /// </summary>
    public void ApplyRowSort(int firstRow, int lastRow, int column)
    {
        records = SortRows(records, column);
    }

    public void ApplyDoubleSort(int firstRow, int lastRow, int column)
    {
        records = SortRowsByDouble(records, column);
    }

    public void ApplyDateSort(int firstRow, int lastRow, int column)
    {
        records = SortRowsByDate(records, column);
    }

    public void ApplyStringDescendingSort(int firstRow, int lastRow, int column)
    {
        records = SortRowsByStringDescending(records, column);
    }

    /// <summary>
    /// Behaves the same as ApplySortPass, going through the type dispatcher rather than a fixed int
    /// sort.
    /// </summary>
    public void ApplyIntSort(int firstRow, int lastRow, int column)
    {
        records = SortRowsByColumnType(records, column);
    }

    /// <summary>
    /// Always puts larger int values first, whatever order is set for the column.
    /// </summary>
    public void ApplyIntegerSort(int firstRow, int lastRow, int column)
    {
        records = SortRowsByInt(records, column);
    }

    public void ApplyDoubleDescendingSort(int firstRow, int lastRow, int column)
    {
        records = SortRowsByDoubleDescending(records, column);
    }

    public void ApplyDateDescendingSort(int firstRow, int lastRow, int column)
    {
        records = SortRowsByDateDescending(records, column);
    }

    public void ApplyStringSort(int firstRow, int lastRow, int column)
    {
        records = SortRowsByString(records, column);
    }

    #region Not Supported Methods

    /// <summary>
    /// Every get and set throws NotSupportedException, so callers must not touch this property on
    /// this row set.
    /// </summary>
    public IXLSRange CurrentRange
    {
        get { throw new NotSupportedException("Not supported"); }
        set { throw new NotSupportedException("Not supported"); }
    }

    #endregion

}
