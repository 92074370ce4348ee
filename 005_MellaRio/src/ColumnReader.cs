/*
 * Classifies cell-reference nodes by kind and by their parent and child counts, and turns record
 * and row values into lists of doubles for aggregation. ReadColumnValues walks a list of rows for
 * one column, either resolving each stored index through the column's shared item list or taking
 * the row value as it stands. It then either counts the values or converts them to doubles,
 * depending on the aggregate function. CollectValues does a similar conversion for a single record
 * and reports an error value by returning false. The helpers share no state.
 */
using System;
using System.Collections;

internal class ColumnReader
{
    /// <summary>
    /// Returns true only for the ten kinds Kind2 through Kind11; every other kind gives false.
    /// </summary>
    internal static bool IsSimpleValue(CellRef reference)
    {
        switch (reference.GetKind())
        {
        case NodeKind.Kind2:
        case NodeKind.Kind3:
        case NodeKind.Kind4:
        case NodeKind.Kind5:
        case NodeKind.Kind6:
        case NodeKind.Kind7:
        case NodeKind.Kind8:
        case NodeKind.Kind9:
        case NodeKind.Kind10:
        case NodeKind.Kind11:
            return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts only the Kind2–Kind11 kinds, then decides by shape. With no parents, it is true when
    /// there is at most one child. With exactly one parent, it needs two or more children and that
    /// parent must be the very same object as the owner. For example, one parent that is the owner
    /// plus three children gives true, while the same node with one child gives false.
    /// </summary>
    internal static bool IsTrivialRoute(CellRef reference)
    {
        switch (reference.GetKind())
        {
        case NodeKind.Kind2:
        case NodeKind.Kind3:
        case NodeKind.Kind4:
        case NodeKind.Kind5:
        case NodeKind.Kind6:
        case NodeKind.Kind7:
        case NodeKind.Kind8:
        case NodeKind.Kind9:
        case NodeKind.Kind10:
        case NodeKind.Kind11:
            break;
        default:
            return false;
        }
        // More than one parent always rules the node out, whatever its children.
        if (reference.GetParents().GetCount() > 1)
        {
            return false;
        }
        if (reference.GetParents().GetCount() != 1)
        {
            return reference.GetChildren().GetCount() <= 1;
        }
        if (reference.GetChildren().GetCount() <= 1)
        {
            return false;
        }
        return object.ReferenceEquals(reference.GetParents().GetItem(0), reference.GetOwner());
    }

    /// <summary>
    /// True only for a node with exactly one child. If it has parents, the kind must be Kind0,
    /// Kind1 or Kind12–Kind21. With no parents, only Kind1 qualifies.
    /// </summary>
    internal static bool IsRootOfKindOne(CellRef reference)
    {
        if (reference.GetChildren().GetCount() == 1)
        {
            if (reference.GetParents().GetCount() != 0)
            {
                switch (reference.GetKind())
                {
                case NodeKind.Kind0:
                case NodeKind.Kind1:
                case NodeKind.Kind12:
                case NodeKind.Kind13:
                case NodeKind.Kind14:
                case NodeKind.Kind15:
                case NodeKind.Kind16:
                case NodeKind.Kind17:
                case NodeKind.Kind18:
                case NodeKind.Kind19:
                case NodeKind.Kind20:
                case NodeKind.Kind21:
                    return true;
                }
                return false;
            }
            return (reference.GetKind() == NodeKind.Kind1);
        }
        return false;
    }

    /// <summary>
    /// Returns false only for an error value, so a caller can stop there. Strings are neither added
    /// nor counted.
    /// </summary>
    internal static bool CollectValues(ArrayList values, CellRecord3 record, ref int count)
    {
        switch (record.GetValueKind())
        {
        case ValueKind6.Error:
            return false;
        case ValueKind6.String:
            return true;
        case ValueKind6.Number:
        case ValueKind6.Date:
            values.Add(record.ToDouble());
            count++;
            return true;
        // Booleans enter the list as 1.0 or 0.0 and are counted like numbers.
        case ValueKind6.Boolean:
            if (record.ToBoolean())
            {
                values.Add(1.0);
            }
            else
            {
                values.Add(0.0);
            }
            count++;
            return true;
        // Empty cells raise the count but add no value, so count can exceed values.Count.
        case ValueKind6.Empty:
            count++;
            return true;
        default:
            return true;
        }
    }

    /// <summary>
    /// For Count and CountNums, the returned list stays empty and only count carries the result.
    /// For other functions, ints and dates are converted to doubles. For example, row values 3,
    /// 2.5, "x" and a DateTime under Sum yield [3.0, 2.5, serial], count 3 and hasInvalidValue
    /// true.
    /// </summary>
    internal static ArrayList ReadColumnValues(ArrayList rows, bool skipFiltered, ColumnLookup lookup, bool[] useSharedItems, AggregateFunction function, DrawingKey key, int rowIndexColumn, SpreadsheetRecord record, out int count, out bool hasInvalidValue)
    {
        count = 0;
        hasInvalidValue = false;
        int column = lookup.GetColumnIndex();
        ArrayList arrayList = new ArrayList();
        // A column index outside the flag array yields an empty list with count 0.
        if (column < 0 || column >= useSharedItems.Length)
        {
            return arrayList;
        }
        if (useSharedItems[column])
        {
            ColumnDefinition definition = (ColumnDefinition)key.Columns[column];
            ArrayList items = definition.Items;
            // With no shared items, no stored index can be resolved, so the result is empty.
            if (items == null || items.Count == 0)
            {
                count = 0;
                return arrayList;
            }
            for (int i = 0; i < rows.Count; i++)
            {
                RecordRow row = (RecordRow)rows[i];
                if (skipFiltered && row.IsFiltered)
                {
                    continue;
                }
                if (row.Values[column] == null)
                {
                    continue;
                }
                // In this branch the row stores an index into the column's item list, not the
                // value itself.
                int itemIndex = (int)row.Values[column];
                // Indexes past the end of the item list are skipped rather than read.
                if (itemIndex >= items.Count)
                {
                    continue;
                }
                object value = ((CellEntry)items[itemIndex]).Value;
                if (value == null)
                {
                    continue;
                }
                if (function == AggregateFunction.Count)
                {
                    count++;
                }
                else if (function == AggregateFunction.CountNums)
                {
                    // CountNums counts only ints and doubles, so dates and text do not count here.
                    if (value is int || value is double)
                    {
                        count++;
                    }
                }
                else if (value is int)
                {
                    arrayList.Add((double)((int)value));
                    count++;
                }
                else if (value is double)
                {
                    arrayList.Add(value);
                    count++;
                }
                else if (value is DateTime)
                {
                    // Dates are stored as serial numbers, using DateConverter with false as its
                    // second argument.
                    arrayList.Add(DateConverter.ToSerialNumber((DateTime)value, false));
                    count++;
                }
                else
                {
                    // A value of any other type is left out of the list and count but flags the
                    // whole column.
                    hasInvalidValue = true;
                }
            }
        }
        else
        {
            // Here the row holds the value directly.
            for (int j = 0; j < rows.Count; j++)
            {
                RecordRow row = (RecordRow)rows[j];
                if (skipFiltered && row.IsFiltered)
                {
                    continue;
                }
                object value = row.Values[column];
                if (value == null)
                {
                    continue;
                }
                // This follows the same counting and conversion rules as the shared-item branch
                // above.
                if (function == AggregateFunction.Count)
                {
                    count++;
                }
                else if (function == AggregateFunction.CountNums)
                {
                    if (value is int || value is double)
                    {
                        count++;
                    }
                }
                else if (value is int)
                {
                    arrayList.Add((double)((int)value));
                    count++;
                }
                else if (value is double)
                {
                    arrayList.Add(value);
                    count++;
                }
                else if (value is DateTime)
                {
                    arrayList.Add(DateConverter.ToSerialNumber((DateTime)value, false));
                    count++;
                }
                else
                {
                    hasInvalidValue = true;
                }
            }
        }
        return arrayList;
    }
}
