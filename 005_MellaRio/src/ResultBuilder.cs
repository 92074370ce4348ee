/*
 * Classifies a workbook context by the kind from gcc() and the values from its gbd(), gbg() and
 * gbh() members, and gathers numbers from cells or row columns. The three predicates only read the
 * context. CollectValues appends one cell's value to a caller's list and raises a caller-owned
 * count, while ExtractColumnValues builds a new list from one column, either from raw row values
 * or through a per-column state list.
 */
using System;
using System.Collections;

internal class ResultBuilder
{
    /// <summary>
    /// Kinds 2 through 11 form the simple range and 12 through 21 the list range, both inclusive.
    /// </summary>
    private const int FirstSimpleKind = 2;
    private const int LastSimpleKind = 11;
    private const int SingleValueKind = 1;
    private const int FirstListKind = 12;
    private const int LastListKind = 21;
    private const int CountOnlyType = 1;
    private const int NumericCountType = 6;

    internal static bool IsSimpleKind(WorkbookContext context)
    {
        int kind = (int)context.gcc();
        return kind >= FirstSimpleKind && kind <= LastSimpleKind;
    }

    /// <summary>
    /// True only for a simple kind with gbd().aqsf() at most 1: below 1, gbg().aqsf() must be at
    /// most 1; at exactly 1, gbg().aqsf() must exceed 1 and gbd().aqse(0) must be the same object
    /// as gbh().
    /// </summary>
    internal static bool HasSingleMatchingChild(WorkbookContext context)
    {
        int kind = (int)context.gcc();
        if (kind < FirstSimpleKind || kind > LastSimpleKind)
        {
            return false;
        }

        if (context.gbd().aqsf() > 1)
        {
            return false;
        }

        if (context.gbd().aqsf() != 1)
        {
            return context.gbg().aqsf() <= 1;
        }

        if (context.gbg().aqsf() <= 1)
        {
            return false;
        }

        return object.ReferenceEquals(context.gbd().aqse(0), context.gbh());
    }

    /// <summary>
    /// Needs gbg().aqsf() to be exactly 1; kind 1 then always passes, while kind 0 and kinds 12 to
    /// 21 pass only when gbd().aqsf() is nonzero.
    /// </summary>
    internal static bool IsSingleValueSelection(WorkbookContext context)
    {
        if (context.gbg().aqsf() != 1)
        {
            return false;
        }

        if (context.gbd().aqsf() == 0)
        {
            return (int)context.gcc() == SingleValueKind;
        }

        int kind = (int)context.gcc();
        return kind == 0 || kind == SingleValueKind || (kind >= FirstListKind && kind <= LastListKind);
    }

    internal static bool CollectValues(ArrayList values, Cell5 cell, ref int count)
    {
        // Kind 0 adds a boolean as 1 or 0, kinds 1 and 4 add the double, kind 5 is counted with no
        // value added, kind 2 returns false, and other kinds return true untouched.
        switch ((int)cell.ValueKind())
        {
            case 0:
                values.Add(cell.BoolValue() ? 1d : 0d);
                count++;
                return true;
            case 1:
            case 4:
                values.Add(cell.DoubleValue());
                count++;
                return true;
            case 2:
                return false;
            case 5:
                count++;
                return true;
            default:
                return true;
        }
    }

    internal static ArrayList ExtractColumnValues(ArrayList rows, bool skipFlaggedRows, BlockNode node, bool[] lookupColumns, ObjectType type, ColumnTable table, int index, CellInfo cellInfo, out int count, out bool hasInvalid)
    {
        count = 0;
        hasInvalid = false;
        int column = node.qmu();
        ArrayList result = new ArrayList();
        // A column outside lookupColumns yields an empty list with count 0.
        if (column < 0 || column >= lookupColumns.Length)
        {
            return result;
        }

        if (!lookupColumns[column])
        {
            // Raw values are read straight from the row here, and flagged rows are not skipped in
            // this branch.
            for (int n = 0; n < rows.Count; n++)
            {
                DataRow row = (DataRow)rows[n];
                object value = row.qks[column];
                if (value == null)
                {
                    continue;
                }

                // Type 1 counts each non-null value and type 6 counts only int or double, neither
                // adding to the list; other types collect numbers, so 3, 2.5, "x" and null give
                // [3.0, 2.5], count 2 and hasInvalid true.
                if ((int)type == CountOnlyType)
                {
                    count++;
                }
                else if ((int)type == NumericCountType)
                {
                    if (value is int || value is double)
                    {
                        count++;
                    }
                }
                else if (value is int)
                {
                    result.Add((double)(int)value);
                    count++;
                }
                else if (value is double)
                {
                    result.Add(value);
                    count++;
                }
                else if (value is DateTime)
                {
                    result.Add(AddressParser.avfc((DateTime)value, false));
                    count++;
                }
                else
                {
                    hasInvalid = true;
                }
            }

            return result;
        }

        // The cell holds an int index into the column's state list, and the holder's Payload is
        // classified like a raw value.
        ColumnInfo4 info = (ColumnInfo4)table.amda[column];
        ArrayList states = info.aqmt;
        if (states == null || states.Count == 0)
        {
            count = 0;
            return result;
        }

        for (int e = 0; e < rows.Count; e++)
        {
            DataRow row = (DataRow)rows[e];
            if (skipFlaggedRows && row.qkt)
            {
                continue;
            }

            if (row.qks[column] == null)
            {
                continue;
            }

            int stateIndex = (int)row.qks[column];
            // Indexes past the end of the state list are skipped, not marked invalid.
            if (stateIndex >= states.Count)
            {
                continue;
            }

            object payload = ((StateHolder)states[stateIndex]).Payload;
            if (payload == null)
            {
                continue;
            }

            if ((int)type == CountOnlyType)
            {
                count++;
            }
            else if ((int)type == NumericCountType)
            {
                if (payload is int || payload is double)
                {
                    count++;
                }
            }
            else if (payload is int)
            {
                result.Add((double)(int)payload);
                count++;
            }
            else if (payload is double)
            {
                result.Add(payload);
                count++;
            }
            else if (payload is DateTime)
            {
                result.Add(AddressParser.avfc((DateTime)payload, false));
                count++;
            }
            else
            {
                hasInvalid = true;
            }
        }

        return result;
    }
}
