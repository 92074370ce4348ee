/*
 * Static lookups into a keyed record table reached through a SlideTiming object, optionally
 * falling back to a second timing when the first yields nothing. GetTable always asks FindTable
 * for kind 1, so every helper here reads the notes list; FindTable returns null when either the
 * timing or its list is null. The typed getters convert with as, so an entry of the wrong type
 * gives null. The uint getters instead cast directly to FlagRecord and call Flags on the result.
 */
using System;
using System.Collections.Generic;

internal class ValueTableHelper
{
    /// <summary>
    /// The private constructor prevents instances; every member is static.
    /// </summary>
    private ValueTableHelper() { }
    internal static BorderMap GetTable(SlideTiming timing)
    {
        return ValueTableHelper.FindTable(timing, 1);
    }

    internal static BorderMap FindTable(SlideTiming timing, int kind)
    {
        if (timing != null)
        {
            // Kind 1 selects the notes list, and any other value selects the slide list.
            RecordList records = (kind == 1) ? timing.GetNotes() : timing.GetSlide();
            if (records != null)
            {
                return records.GetRecords();
            }
        }
        return null;
    }

    internal static ItemValue GetItemValue(SlideTiming timing, int key)
    {
        BorderMap table = ValueTableHelper.GetTable(timing);

        if (table == null)
        {
            return null;
        }
        return table[key] as ItemValue;
    }

    internal static FlagRecord GetEntry(SlideTiming timing, int key)
    {
        return ValueTableHelper.GetItemValue(timing, key) as FlagRecord;
    }

    internal static FlagRecord GetEntryOrFallback(SlideTiming timing, SlideTiming fallback, int key)
    {
        ItemValue value = ValueTableHelper.GetItemValue(timing, key);
        // The fallback is consulted only when the first lookup yields null; a present entry of the
        // wrong type returns null without trying the fallback.
        if ((value == null) && (fallback != null))
        {
            return ValueTableHelper.GetItemValue(fallback, key) as FlagRecord;
        }
        return value as FlagRecord;
    }

    internal static BinaryBlob GetSharedItem(SlideTiming timing, int key)
    {
        return ValueTableHelper.GetItemValue(timing, key) as BinaryBlob;
    }

    internal static BinaryBlob GetSharedItemOrFallback(SlideTiming timing, SlideTiming fallback, int key)
    {
        ItemValue value = ValueTableHelper.GetItemValue(timing, key);
        if ((value == null) && (fallback != null))
        {
            return ValueTableHelper.GetItemValue(fallback, key) as BinaryBlob;
        }
        return ValueTableHelper.GetItemValue(timing, key) as BinaryBlob;
    }

    internal static uint GetUintValue(SlideTiming timing, int key, uint defaultValue)
    {
        BorderMap table = ValueTableHelper.GetTable(timing);

        if (table == null)
        {
            return defaultValue;
        }
        // A present entry that is not a FlagRecord makes the direct cast throw
        // InvalidCastException.
        if (table.ContainsKey(key))
        {
            return ((FlagRecord)table[key]).Flags();
        }
        return defaultValue;
    }

    internal static uint GetUintValueOrFallback(SlideTiming timing, SlideTiming fallback, int key, uint defaultValue)
    {
        BorderMap table = ValueTableHelper.GetTable(timing);
        object entry = null;
        if (table != null)
        {
            entry = table[key];
        }
        // The fallback is read only when the first table is missing or holds no entry for the key;
        // for example, a key absent in timing but present in fallback returns the fallback's
        // flags.
        if ((entry == null) && (fallback != null))
        {
            table = ValueTableHelper.GetTable(fallback);
            if (table != null)
            {
                entry = table[key];
            }
        }
        if (entry == null)
        {
            return defaultValue;
        }
        return ((FlagRecord)entry).Flags();
    }

    internal static void SetUintValue(SlideTiming timing, int key, uint value, uint defaultValue)
    {
        BorderMap table = ValueTableHelper.GetTable(timing);

        if (table != null)
        {
            // Storing the default removes the key instead, so an unset key and a default-valued
            // one read the same through GetUintValue; with no table, the call does nothing.
            if (value == defaultValue)
            {
                table.Remove(key);
            }
            else
            {
                table[key] = new FlagRecord(key, false, value);
            }
        }
    }
}
