/*
 * Stores ValueRow objects in an ArrayList kept in ascending order of Index() and looks them up by
 * key with binary search. SetValue and GetValue reach a cell through a row key and a column, and
 * SetValue creates the row in its sorted place when it is missing. CopyFrom replaces the list with
 * new rows copied one by one from another collection. Root creates an AuxStorage the first time it
 * is read and returns that same instance afterwards.
 */
using System;
using System.Collections;

internal partial class EntryCollection2
{
    /// <summary>
    /// Holds rows in strictly ascending key order, with at most one row per key. FindEntry and
    /// GetOrAddEntry depend on this order, and GetOrAddEntry keeps it when it inserts.
    /// </summary>
    internal ArrayList entries;
    internal AuxStorage auxStorage;

    internal AuxStorage Root
    {
        get
        {
            if (auxStorage == null)
            {
                auxStorage = new AuxStorage();
            }

            return auxStorage;
        }
    }

    internal EntryCollection2()
    {
        entries = new ArrayList();
    }

    internal void CopyFrom(EntryCollection2 source)
    {
        entries = new ArrayList(source.entries.Count);
        for (int i = 0x00; i < source.entries.Count; i++)
        {
            ValueRow original = (ValueRow)source.entries[i];
            // Each copy gets the source row's key and is added in source order, so the sorted
            // order carries over. Its contents are filled in after it is added.
            ValueRow copy = new ValueRow(original.Index());
            entries.Add(copy);
            copy.CopyFrom(original);
        }
    }

    internal int LastKey
    {
        get
        {
            // An empty list gives 0, which looks the same as a row whose key is 0, so callers
            // should check HasEntries to tell the two apart.
            if (entries.Count == 0)
            {
                return 0x00;
            }

            return ((ValueRow)entries[entries.Count - 0x01]).Index();
        }
    }

    internal int FirstKey
    {
        get
        {
            if (entries.Count == 0)
            {
                return 0x00;
            }

            return ((ValueRow)entries[0x00]).Index();
        }
    }

    internal bool HasEntries
    {
        get
        {
            return entries.Count != 0;
        }
    }

    /// <summary>
    /// Scans in order and returns the list position of the first row whose key lies in [first,
    /// last], or -1. Because keys ascend, the loop stops at the first key above last. For example,
    /// with keys 2, 5, 9 and range 6..8, 2 and 5 are below first, and 9 is above 8, so the result
    /// is -1.
    /// </summary>
    internal int IndexOfRange(int first, int last)
    {
        if (entries.Count == 0)
        {
            return (-0x01);
        }

        for (int i = 0x00; i < entries.Count; i++)
        {
            ValueRow row = (ValueRow)entries[i];
            if (row.Index() > last)
            {
                return (-0x01);
            }

            if (row.Index() >= first)
            {
                return i;
            }
        }

        return (-0x01);
    }

    internal ValueRow FindEntry(int key)
    {
        if (entries.Count == 0)
        {
            return null;
        }

        int low = 0x00;
        int high = entries.Count - 0x01;
        // Checks the last row before searching. An equal key returns at once, and a key greater
        // than every stored key cannot be present, so the binary search is skipped.
        ValueRow row = (ValueRow)entries[high];
        if (row.Index() == key)
        {
            return row;
        }

        if (row.Index() < key)
        {
            return null;
        }

        while (low <= high)
        {
            int middle = (low + high) / 0x02;
            row = (ValueRow)entries[middle];
            if (row.Index() == key)
            {
                return row;
            }

            if (row.Index() > key)
            {
                high = middle - 0x01;
            }
            else
            {
                low = middle + 0x01;
            }
        }

        return null;
    }

    internal void SetValue(int key, int column, object value)
    {
        ValueRow row = GetOrAddEntry(key);
        row.SetValue(column, value);
    }

    internal object GetValue(int key, int column)
    {
        ValueRow row = FindEntry(key);
        if (row != null)
        {
            return row.GetValue(column);
        }

        return null;
    }

    /// <summary>
    /// Returns the row for key, creating it if needed. A key above the current maximum is appended
    /// without a search. Otherwise the binary search either finds the row or stops beside the spot
    /// where the new row belongs.
    /// </summary>
    internal ValueRow GetOrAddEntry(int key)
    {
        ValueRow created;
        if (entries.Count == 0)
        {
            created = new ValueRow(key);
            entries.Add(created);
            return created;
        }

        int low = 0x00;
        int high = entries.Count - 0x01;
        int middle = 0x00;
        ValueRow row = (ValueRow)entries[high];
        if (row.Index() == key)
        {
            return row;
        }

        if (row.Index() < key)
        {
            created = new ValueRow(key);
            entries.Add(created);
            return created;
        }

        while (low <= high)
        {
            middle = (low + high) / 0x02;
            row = (ValueRow)entries[middle];
            if (row.Index() == key)
            {
                return row;
            }

            if (row.Index() > key)
            {
                high = middle - 0x01;
            }
            else
            {
                low = middle + 0x01;
            }
        }

        // After a failed search, middle and row refer to the last row probed, and the new row goes
        // just before it if its key is larger, or just after it if smaller. With keys 2, 5, 9 and
        // key 6, the probes are middle 1 (key 5, so low becomes 2) and then middle 2 (key 9, so
        // high becomes 1). Row 9 is at least 6, so the new row is inserted at 2, giving 2, 5, 6,
        // 9.
        created = new ValueRow(key);
        if (row.Index() >= key)
        {
            entries.Insert(middle, created);
        }
        else
        {
            entries.Insert(middle + 0x01, created);
        }

        return created;
    }
}
