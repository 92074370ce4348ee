/*
 * Sorts the rows of a table, each row an object array, by merge sort on one or more numbered keys.
 * SortRows reads key n's type and direction from the types and orders arrays and hands the table
 * to one of eight typed merge methods. Each typed method halves the table with CopyRows, sorts
 * both halves recursively and merges them into a new array. When two head rows tie on key n and a
 * further key exists, the pair goes back through SortRows with key n + 1, and AppendRows writes
 * both rows. The public Sort methods run a merge over the planks field and store the result back
 * in it.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Declares no state of its own; types, orders, keyCount and planks are inherited, and every sort
/// call replaces planks with the array the merge returns.
/// </summary>
internal class RowSorter : RowSorterBase
{
    //===Constructor===

    public RowSorter(object[][] data, Type[] types, OrderBy[] orders, System.Drawing.Color[] colors)
        : base(data, types, orders, colors)
    {
    }

    //===Метод сортировочных слияний. Начало.===

    /// <summary>
    /// Выбирает сортировочное слияние по типу и направлению сортировки ключа с номером n. 
    /// </summary>
    public object[][] SortRows(object[][] table, int n)
    {
        // Key n counts from 1 in types and orders, so it reads index n - 1 there, while the merge
        // methods read the row cell at index n; an n outside 1..types.Length throws
        // IndexOutOfRangeException here.
        if (types[n - 1] == typeof(int))
        {
            // Any order value other than Ascending takes the descending branch, here and for every
            // type below.
            if (orders[n - 1] == OrderBy.Ascending)
            {
                return SortIntRows(table, n);
            }
            else
            {
                return SortIntRowsDescending(table, n);
            }
        }
        else if (types[n - 1] == typeof(double))
        {
            if (orders[n - 1] == OrderBy.Ascending)
            {
                return SortDoubleRows(table, n);
            }
            else
            {
                return SortDoubleRowsDescending(table, n);
            }
        }
        else if (types[n - 1] == typeof(string))
        {
            if (orders[n - 1] == OrderBy.Ascending)
            {
                return SortStringRows(table, n);
            }
            else
            {
                return SortStringRowsDescending(table, n);
            }
        }
        else if (types[n - 1] == typeof(DateTime))
        {
            if (orders[n - 1] == OrderBy.Ascending)
            {
                return SortDateRows(table, n);
            }
            else
            {
                return SortDateRowsDescending(table, n);
            }
        }

        // For a key type other than int, double, string or DateTime, the result is an array with
        // no rows, whatever the size of table.
        return new object[0][];
    }

    /// <summary>
    /// Возвращает часть исходной таблицы, лежащую в диапазоне от first (включительно) до last (не включительно). 
    /// </summary>
    public object[][] CopyRows(object[][] table, int first, int last)
    {
        // The part has last - first slots and shares its row arrays with table by reference, so no
        // cell is copied; for example, length 5 with first 2 and last 5 gives table[2], table[3]
        // and table[4].
        object[][] part = new object[last - first][];

        int j = 0;

        for (int i = first; i < last; ++i)
        {
            part[j] = new object[table[0].Length];
            part[j++] = table[i];
        }

        return part;
    }

    /// <summary>
    /// Копирует строки таблицы table в итоговую таблицу total, начиная с позиции k. 
    /// </summary>
    public void AppendRows(object[][] total, object[][] table, int k)
    {
        // k is passed by value, so the caller's index does not move; callers advance their own
        // index afterwards, which is why the merges add 2 after each call.
        for (int j = 0; j < table.Length; ++j)
        {
            total[k++] = table[j];
        }
    }

    /// <summary>
    /// Сортировочное слияние для строкового типа значений по возрастанию. 
    /// </summary>
    public object[][] SortStringRows(object[][] table, int n)
    {
        // A single row is already ordered and comes back as the same array; any split of two or
        // more rows gives two non-empty halves, so the recursion always reaches this case.
        if (table.Length == 1)
        {
            return table;
        }

        var total = new object[table.Length][];

        var table_length = table.Length;

        // Integer division puts the extra row of an odd-length table in the second half: 5 rows
        // split into 2 and 3.
        var half = table_length / 2;

        int k = 0;

        var part1 = CopyRows(table, 0, half);

        var part2 = CopyRows(table, half, table_length);

        // Both halves are sorted on the same key before merging, so each head is the smallest
        // remaining row of its half.
        part1 = SortStringRows(part1, n);
        part2 = SortStringRows(part2, n);

        int i = 0;
        int j = 0;

        // m counts placements; the loop runs part1.Length + part2.Length times, which equals
        // table.Length.
        for (int m = 0; m < part1.Length + part2.Length; m++)
        {
            // Once one half is used up, the rest of the other half is copied over in its existing
            // order.
            if (i == part1.Length)
            {
                total[k++] = part2[j++];
                continue;
            }

            if (j == part2.Length)
            {
                total[k++] = part1[i++];
                continue;
            }

            var value1 = (string)part1[i][n];
            var value2 = (string)part2[j][n];

            // String.CompareTo compares by the current culture, while the equality test below is
            // ordinal, so strings that compare as 0 but differ in their characters take the part2
            // branch.
            if (value1.CompareTo(value2) < 0)
            {
                total[k++] = part1[i++];
            }
            else if (n + 1 > keyCount || !(value1 == value2))
            {
                // Reached when part2's head is smaller, or when the keys are equal and n is the
                // last key (n + 1 > keyCount); on that kind of tie part2's row goes first. For
                // example, heads "b" and "a" take part2's "a".
                total[k++] = part2[j++];
            }
            else
            {
                // Equal keys with another key left: only these two head rows are ordered, by key n
                // + 1 through SortRows, which uses that key's own type and order and may go on to
                // n + 2 on a further tie.
                var line_to_compare = new object[2][];

                line_to_compare[0] = part1[i];
                line_to_compare[1] = part2[j];

                line_to_compare = SortRows(line_to_compare, n + 1);

                // Both rows are written at k and k + 1; AppendRows cannot move k, hence the
                // explicit k += 2.
                AppendRows(total, line_to_compare, k);

                k += 2;

                i++;
                j++;
                // Two rows were placed in this pass, so m advances once more to keep the loop
                // count equal to the number of rows.
                m++;
            }
        }

        // Example: halves ["a","d"] and ["b","c"] merge as "a" (a before b), "b", "c", then "d"
        // from the rest of part1.
        return total;
    }

    /// <summary>
    /// Сортировочное слияние для строкового типа значений по убыванию. 
    /// </summary>
    public object[][] SortStringRowsDescending(object[][] table, int n)
    {
        if (table.Length == 1)
        {
            return table;
        }

        var total = new object[table.Length][];

        var table_length = table.Length;

        var half = table_length / 2;

        int k = 0;

        var part1 = CopyRows(table, 0, half);

        var part2 = CopyRows(table, half, table_length);

        part1 = SortStringRowsDescending(part1, n);
        part2 = SortStringRowsDescending(part2, n);

        int i = 0;
        int j = 0;

        for (int m = 0; m < part1.Length + part2.Length; m++)
        {
            if (i == part1.Length)
            {
                total[k++] = part2[j++];
                continue;
            }

            if (j == part2.Length)
            {
                total[k++] = part1[i++];
                continue;
            }

            var value1 = (string)part1[i][n];
            var value2 = (string)part2[j][n];

            // Ascending merge mirrored: the larger value by culture comparison goes first, so
            // heads "b" and "a" take part1's "b"; on equal keys with no further key, part2's row
            // still goes first.
            if (value1.CompareTo(value2) > 0)
            {
                total[k++] = part1[i++];
            }
            else if (n + 1 > keyCount || !(value1 == value2))
            {
                total[k++] = part2[j++];
            }
            else
            {
                // The tied pair is ordered by key n + 1 in that key's own direction, which need
                // not be descending.
                var line_to_compare = new object[2][];

                line_to_compare[0] = part1[i];
                line_to_compare[1] = part2[j];

                line_to_compare = SortRows(line_to_compare, n + 1);

                AppendRows(total, line_to_compare, k);

                k += 2;

                i++;
                j++;
                m++;
            }
        }

        return total;
    }

    /// <summary>
    /// Сортировочное слияние для double типа значений по возрастанию. 
    /// </summary>
    public object[][] SortDoubleRows(object[][] table, int n)
    {
        if (table.Length == 1)
        {
            return table;
        }

        var total = new object[table.Length][];

        var table_length = table.Length;

        var half = table_length / 2;

        int k = 0;

        var part1 = CopyRows(table, 0, half);

        var part2 = CopyRows(table, half, table_length);

        part1 = SortDoubleRows(part1, n);
        part2 = SortDoubleRows(part2, n);

        int i = 0;
        int j = 0;

        for (int m = 0; m < part1.Length + part2.Length; m++)
        {
            if (i == part1.Length)
            {
                total[k++] = part2[j++];
                continue;
            }

            if (j == part2.Length)
            {
                total[k++] = part1[i++];
                continue;
            }

            // Unboxing to double needs a boxed double; a boxed int or any other type in this
            // column throws InvalidCastException.
            var value1 = (double)part1[i][n];
            var value2 = (double)part2[j][n];

            // If either value is NaN, the < test is false and != is true, so part2's row is taken.
            if (value1 < value2)
            {
                total[k++] = part1[i++];
            }
            else if (n + 1 > keyCount || value1 != value2)
            {
                total[k++] = part2[j++];
            }
            else
            {
                var line_to_compare = new object[2][];

                line_to_compare[0] = part1[i];
                line_to_compare[1] = part2[j];

                line_to_compare = SortRows(line_to_compare, n + 1);

                AppendRows(total, line_to_compare, k);

                k += 2;

                i++;
                j++;
                m++;
            }
        }

        return total;
    }

    /// <summary>
    /// Сортировочное слияние для double типа значений по убыванию. 
    /// </summary>
    public object[][] SortDoubleRowsDescending(object[][] table, int n)
    {
        if (table.Length == 1)
        {
            return table;
        }

        var total = new object[table.Length][];

        var table_length = table.Length;

        var half = table_length / 2;

        int k = 0;

        var part1 = CopyRows(table, 0, half);

        var part2 = CopyRows(table, half, table_length);

        part1 = SortDoubleRowsDescending(part1, n);
        part2 = SortDoubleRowsDescending(part2, n);

        int i = 0;
        int j = 0;

        for (int m = 0; m < part1.Length + part2.Length; m++)
        {
            if (i == part1.Length)
            {
                total[k++] = part2[j++];
                continue;
            }

            if (j == part2.Length)
            {
                total[k++] = part1[i++];
                continue;
            }

            var value1 = (double)part1[i][n];
            var value2 = (double)part2[j][n];

            // Larger value first; ties and NaN take the same paths as in SortDoubleRows.
            if (value1 > value2)
            {
                total[k++] = part1[i++];
            }
            else if (n + 1 > keyCount || value1 != value2)
            {
                total[k++] = part2[j++];
            }
            else
            {
                var line_to_compare = new object[2][];

                line_to_compare[0] = part1[i];
                line_to_compare[1] = part2[j];

                line_to_compare = SortRows(line_to_compare, n + 1);

                AppendRows(total, line_to_compare, k);

                k += 2;

                i++;
                j++;
                m++;
            }
        }

        return total;
    }

    /// <summary>
    /// Сортировочное слияние для DateTime типа значений по возрастанию. 
    /// </summary>
    public object[][] SortDateRows(object[][] table, int n)
    {
        if (table.Length == 1)
        {
            return table;
        }

        var total = new object[table.Length][];

        var table_length = table.Length;

        var half = table_length / 2;

        int k = 0;

        var part1 = CopyRows(table, 0, half);

        var part2 = CopyRows(table, half, table_length);

        part1 = SortDateRows(part1, n);
        part2 = SortDateRows(part2, n);

        int i = 0;
        int j = 0;

        for (int m = 0; m < part1.Length + part2.Length; m++)
        {
            if (i == part1.Length)
            {
                total[k++] = part2[j++];
                continue;
            }

            if (j == part2.Length)
            {
                total[k++] = part1[i++];
                continue;
            }

            if (part1[i] == null || part2[j] == null)
            {
                continue;
            }

            // Cells must be boxed DateTime; DateTime comparison and equality use only the tick
            // count, so values with the same ticks but a different Kind count as a tie and go on
            // to key n + 1.
            var value1 = (DateTime)part1[i][n];
            var value2 = (DateTime)part2[j][n];

            if (value1 < value2)
            {
                total[k++] = part1[i++];
            }
            else if (n + 1 > keyCount || !(value1 == value2))
            {
                total[k++] = part2[j++];
            }
            else
            {
                var line_to_compare = new object[2][];

                line_to_compare[0] = part1[i];
                line_to_compare[1] = part2[j];

                line_to_compare = SortRows(line_to_compare, n + 1);

                AppendRows(total, line_to_compare, k);

                k += 2;

                i++;
                j++;
                m++;
            }
        }

        return total;
    }

    /// <summary>
    /// Сортировочное слияние для DateTime типа значений по убыванию. 
    /// </summary>
    public object[][] SortDateRowsDescending(object[][] table, int n)
    {
        if (table.Length == 1)
        {
            return table;
        }

        var total = new object[table.Length][];

        var table_length = table.Length;

        var half = table_length / 2;

        int k = 0;

        var part1 = CopyRows(table, 0, half);

        var part2 = CopyRows(table, half, table_length);

        part1 = SortDateRowsDescending(part1, n);
        part2 = SortDateRowsDescending(part2, n);

        int i = 0;
        int j = 0;

        for (int m = 0; m < part1.Length + part2.Length; m++)
        {
            if (i == part1.Length)
            {
                total[k++] = part2[j++];
                continue;
            }

            if (j == part2.Length)
            {
                total[k++] = part1[i++];
                continue;
            }

            if (part1[i] == null || part2[j] == null)
            {
                continue;
            }

            var value1 = (DateTime)part1[i][n];
            var value2 = (DateTime)part2[j][n];

            // A later date goes first; for example, heads from 2 and 5 days after the same date
            // take part2's row.
            if (value1 > value2)
            {
                total[k++] = part1[i++];
            }
            else if (n + 1 > keyCount || !(value1 == value2))
            {
                total[k++] = part2[j++];
            }
            else
            {
                var line_to_compare = new object[2][];

                line_to_compare[0] = part1[i];
                line_to_compare[1] = part2[j];

                line_to_compare = SortRows(line_to_compare, n + 1);

                AppendRows(total, line_to_compare, k);

                k += 2;

                i++;
                j++;
                m++;
            }
        }

        return total;
    }

    /// <summary>
    /// Сортировочное слияние для int типа значений по возрастанию. 
    /// </summary>
    public object[][] SortIntRows(object[][] table, int n)
    {
        if (table.Length == 1)
        {
            return table;
        }

        var total = new object[table.Length][];

        var table_length = table.Length;

        var half = table_length / 2;

        int k = 0;

        var part1 = CopyRows(table, 0, half);
        var part2 = CopyRows(table, half, table_length);

        part1 = SortIntRows(part1, n);
        part2 = SortIntRows(part2, n);

        int i = 0;
        int j = 0;

        for (int m = 0; m < part1.Length + part2.Length; m++)
        {
            if (i == part1.Length)
            {
                total[k++] = part2[j++];
                continue;
            }

            if (j == part2.Length)
            {
                total[k++] = part1[i++];
                continue;
            }

            // Cells must be boxed int; a boxed long or double throws InvalidCastException.
            var value1 = (int)part1[i][n];
            var value2 = (int)part2[j][n];

            if (value1 < value2)
            {
                total[k++] = part1[i++];
            }
            else if (n + 1 > keyCount || value1 != value2)
            {
                total[k++] = part2[j++];
            }
            else
            {
                var line_to_compare = new object[2][];

                line_to_compare[0] = part1[i];
                line_to_compare[1] = part2[j];

                // Tie example: both heads hold the same value in key n, and key n + 1 is an
                // ascending int with 5 in part1's row and 2 in part2's, so part2's row is written
                // first, then part1's.
                line_to_compare = SortRows(line_to_compare, n + 1);

                AppendRows(total, line_to_compare, k);

                k += 2;

                i++;
                j++;
                m++;
            }
        }

        return total;
    }

    /// <summary>
    /// Сортировочное слияние для int типа значений по убыванию. 
    /// </summary>
    public object[][] SortIntRowsDescending(object[][] table, int n)
    {
        if (table.Length == 1)
        {
            return table;
        }

        var total = new object[table.Length][];

        var table_length = table.Length;

        var half = table_length / 2;

        int k = 0;

        var part1 = CopyRows(table, 0, half);
        var part2 = CopyRows(table, half, table_length);

        part1 = SortIntRowsDescending(part1, n);
        part2 = SortIntRowsDescending(part2, n);

        int i = 0;
        int j = 0;

        for (int m = 0; m < part1.Length + part2.Length; m++)
        {
            if (i == part1.Length)
            {
                total[k++] = part2[j++];
                continue;
            }

            if (j == part2.Length)
            {
                total[k++] = part1[i++];
                continue;
            }

            var value1 = (int)part1[i][n];
            var value2 = (int)part2[j][n];

            // Larger value first; for example, heads 4 and 7 take part2's 7.
            if (value1 > value2)
            {
                total[k++] = part1[i++];
            }
            else if (n + 1 > keyCount || value1 != value2)
            {
                total[k++] = part2[j++];
            }
            else
            {
                var line_to_compare = new object[2][];

                line_to_compare[0] = part1[i];
                line_to_compare[1] = part2[j];

                line_to_compare = SortRows(line_to_compare, n + 1);

                AppendRows(total, line_to_compare, k);

                k += 2;

                i++;
                j++;
                m++;
            }
        }

        return total;
    }
    //===Метод сортировочных слияний. Конец.===

    /// <summary>
    /// Сортирует строки таблицы по ключу с номером n. 
    /// </summary>
    public override void Sort(int l, int r, int n)
    {
        // l and r are not used: the whole planks table is sorted by key n, and planks is replaced
        // by the result.
        planks = SortRows(planks, n);
    }

    public void SortColumn(int l, int r, int n)
    {
        // Same as Sort: l and r are ignored, and key n's own type and order pick the merge.
        planks = SortRows(planks, n);
    }

    public void SortStringColumn(int l, int r, int n)
    {
        // Bypasses the dispatch and forces the ascending string merge on cell n whatever types[n -
        // 1] says, though a tie on a further key still goes through SortRows.
        planks = SortStringRows(planks, n);
    }

    public void SortStringColumnDescending(int l, int r, int n)
    {
        planks = SortStringRowsDescending(planks, n);
    }

    public void SortDoubleColumn(int l, int r, int n)
    {
        planks = SortDoubleRows(planks, n);
    }

    public void SortDoubleColumnDescending(int l, int r, int n)
    {
        planks = SortDoubleRowsDescending(planks, n);
    }

    public void SortDateColumn(int l, int r, int n)
    {
        // Forces the ascending DateTime merge; every cell at index n must be a boxed DateTime.
        planks = SortDateRows(planks, n);
    }

    public void SortDateColumnDescending(int l, int r, int n)
    {
        planks = SortDateRowsDescending(planks, n);
    }

    public void SortIntColumn(int l, int r, int n)
    {
        planks = SortIntRows(planks, n);
    }

    public void SortIntColumnDescending(int l, int r, int n)
    {
        // Forces the descending int merge; as in every wrapper here, l and r are not used.
        planks = SortIntRowsDescending(planks, n);
    }

    public IXLSRange Current
    {
        // Both accessors throw NotSupportedException, so the property can never be read or
        // written.
        get { throw new NotSupportedException(); }
        set { throw new NotSupportedException(); }
    }
}
