/*
 * Classifies cell records by block kind and collects numeric values from cells or child entries
 * for aggregation. The record tests look only at the kind, at the counts of headers and groups,
 * and in one case at whether the first header is the Default object. AppendValues and
 * ConvertValues follow the same convention. Numbers, dates and booleans become doubles in an
 * ArrayList, while a separate counter tracks how many items took part, so some items can be
 * counted without adding a value. ConvertValues reads each entry either directly or through a
 * state list, depending on a per-field flag.
 */
using System;
using System.Collections;

namespace MellaRio
{
    internal class ValueHelper
    {
        /// <summary>
        /// Returns true for the ten number, date and time kinds listed, and false for every other
        /// kind.
        /// </summary>
        internal static bool HasNumericValue(CellRecord14 record)
        {
            BlockKind2 kind = record.Kind();
            switch (kind)
            {
                case BlockKind2.Number:
                case BlockKind2.Integer:
                case BlockKind2.Fraction:
                case BlockKind2.Percent:
                case BlockKind2.Currency:
                case BlockKind2.Scientific:
                case BlockKind2.Accounting:
                case BlockKind2.Date:
                case BlockKind2.Time:
                case BlockKind2.DateTime:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The kind must come from the same list that HasNumericValue accepts. After that, the
        /// header and group counts decide: more than one header fails, and no header passes with
        /// one group or fewer. Exactly one header requires at least two groups, and that header
        /// must be the very Default() object.
        /// </summary>
        internal static bool HasSingleReference(CellRecord14 record)
        {
            BlockKind2 kind = record.Kind();
            switch (kind)
            {
                case BlockKind2.Number:
                case BlockKind2.Integer:
                case BlockKind2.Fraction:
                case BlockKind2.Percent:
                case BlockKind2.Currency:
                case BlockKind2.Scientific:
                case BlockKind2.Accounting:
                case BlockKind2.Date:
                case BlockKind2.Time:
                case BlockKind2.DateTime:
                    break;
                default:
                    return false;
            }
            // For example, 0 headers and 1 group returns true, 1 header and 1 group returns false,
            // and 2 headers always returns false.
            if (record.Headers().aqtq() > 1)
            {
                return false;
            }
            if (record.Headers().aqtq() != 1)
            {
                return record.Groups().aqtq() <= 1;
            }
            if (record.Groups().aqtq() <= 1)
            {
                return false;
            }
            // The casts to object make this a reference comparison, so an equal but distinct
            // header object does not match.
            return (object)record.Headers().aqtp(0) == (object)record.Default();
        }

        internal static bool HasBlankValue(CellRecord14 record)
        {
            // Only a record with exactly one group can pass.
            if (record.Groups().aqtq() != 1)
            {
                return false;
            }
            // Without headers only the Blank kind passes. With headers any of the twelve kinds
            // below passes, and the numeric kinds return false.
            if (record.Headers().aqtq() == 0)
            {
                return record.Kind() == BlockKind2.Blank;
            }
            BlockKind2 kind = record.Kind();
            switch (kind)
            {
                case BlockKind2.None:
                case BlockKind2.Blank:
                case BlockKind2.Text:
                case BlockKind2.Boolean:
                case BlockKind2.Error:
                case BlockKind2.Formula:
                case BlockKind2.Array:
                case BlockKind2.Reference:
                case BlockKind2.Name:
                case BlockKind2.Range:
                case BlockKind2.Union:
                case BlockKind2.Intersection:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A Boolean, Number or DateTime cell adds one double and increments count. A String cell
        /// increments count without adding a value, so count can exceed values.Count. An Error cell
        /// returns false with nothing added, and other kinds are ignored. Example: the cells true,
        /// 2.5 and "x" give values [1, 2.5] and count 3.
        /// </summary>
        internal static bool AppendValues(ArrayList values, Cell4 cell, ref int count)
        {
            CellKind6 kind = cell.GetKind();
            switch (kind)
            {
                case CellKind6.Boolean:
                {
                    double number = cell.ToBoolean() ? 1d : 0d;
                    values.Add(number);
                    count++;
                    break;
                }
                case CellKind6.Number:
                case CellKind6.DateTime:
                    values.Add(cell.ToDouble());
                    count++;
                    break;
                case CellKind6.Error:
                    return false;
                case CellKind6.String:
                    count++;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns the doubles to aggregate, and through count the number of entries that took
        /// part. For Count and CountNums the list stays empty and only count matters. hasInvalid is
        /// set only when another kind meets a value that is not an int, double or DateTime, and
        /// such a value is not counted.
        /// </summary>
        internal static ArrayList ConvertValues(ArrayList entries, bool skipMarked, CellEntry3 field, bool[] sharedFlags, AggregateKind kind, BindingContext context, int mode, CacheField cacheField, out int count, out bool hasInvalid)
        {
            count = 0;
            hasInvalid = false;
            int index = field.qoe();
            ArrayList result = new ArrayList();
            // An index outside sharedFlags yields an empty list, with count 0 and hasInvalid
            // false.
            if (index < 0 || index >= sharedFlags.Length)
            {
                return result;
            }
            if (sharedFlags[index])
            {
                // For a shared field the entry slot holds a boxed int that indexes this field's
                // state list in context.amel, and the value is taken from that state.
                ChartFormat2 format = (ChartFormat2)context.amel[index];
                ArrayList states = format.aqoe;
                // With no states nothing can be resolved, so the result is empty.
                if (states == null || states.Count == 0)
                {
                    count = 0;
                    return result;
                }
                for (int i = 0; i < entries.Count; i++)
                {
                    ChildEntry entry = (ChildEntry)entries[i];
                    // When skipMarked is set, entries whose qmd flag is true are left out of both
                    // the list and the count.
                    if (skipMarked && entry.qmd)
                    {
                        continue;
                    }
                    if (entry.qmc[index] == null)
                    {
                        continue;
                    }
                    int stateIndex = (int)entry.qmc[index];
                    // Stored indices past the end of the state list are skipped.
                    if (stateIndex >= states.Count)
                    {
                        continue;
                    }
                    object value = ((PendingWriteState)states[stateIndex]).Value;
                    if (value == null)
                    {
                        continue;
                    }
                    // Count counts every non-null value of any type, and CountNums counts only int
                    // and double values. Neither of them adds anything to the list.
                    if (kind == AggregateKind.Count)
                    {
                        count++;
                    }
                    else if (kind == AggregateKind.CountNums)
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
                        // A DateTime is converted to a double through DateConverter.avgo before it
                        // is added.
                        result.Add(DateConverter.avgo((DateTime)value, false));
                        count++;
                    }
                    else
                    {
                        hasInvalid = true;
                    }
                }
                return result;
            }
            // For a non-shared field the entry slot holds the value itself, and the classification
            // below matches the shared branch. Example with a kind other than Count or CountNums:
            // the values 3, 2.5 and "a" give [3.0, 2.5], count 2 and hasInvalid true.
            for (int i = 0; i < entries.Count; i++)
            {
                ChildEntry entry = (ChildEntry)entries[i];
                if (skipMarked && entry.qmd)
                {
                    continue;
                }
                object value = entry.qmc[index];
                if (value == null)
                {
                    continue;
                }
                if (kind == AggregateKind.Count)
                {
                    count++;
                }
                else if (kind == AggregateKind.CountNums)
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
                    result.Add(DateConverter.avgo((DateTime)value, false));
                    count++;
                }
                else
                {
                    hasInvalid = true;
                }
            }
            return result;
        }

        public ValueHelper()
        {
        }
    }
}
