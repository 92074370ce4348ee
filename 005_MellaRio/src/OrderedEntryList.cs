/*
 * Keeps a list of row entries (CellRange4) in ascending order of their index, so that lookups can
 * use binary search and inserts can keep the order. SetValue and GetValue are the usual entry
 * points: SetValue goes through GetOrAddNode, which finds or creates the entry at its sorted
 * place, and GetValue goes through FindByKey, which never adds one. Every method that searches
 * relies on items staying sorted with no repeated index, and only GetOrAddNode inserts.
 */
using System;
using System.Data;
using MellaRio.Core.Spreadsheet;
using MellaRio.Base.Drawing;
using MellaRio.Base;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Base.Drawing.Auto;
using MellaRio.Base.Model;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using Color = System.Drawing.Color;
using MellaRio.Core.Spreadsheet.Models;
using MellaRio.Core.Spreadsheet.Charts.Formatting;
using MellaRio.Core.Spreadsheet.Charts.Serialization;
using MellaRio.Core.Spreadsheet.Charts.Trendlines;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.CustomXml;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts.ChartExtend;
using MellaRio.Bin;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.XReport;
using Bitmap = MellaRio.Base.Drawing.Image;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.DataSources;

/// <summary>
/// Keeps row entries sorted by their index.
/// </summary>
internal class OrderedEntryList
{
    /// <summary>
    /// Holds CellRange4 objects sorted by GetIndex with each index at most once; CopyFrom replaces
    /// the list object instead of filling it.
    /// </summary>
    internal System.Collections.ArrayList items;
    /// <summary>
    /// Created on first use by Sentinel, so the same ObjectMap is returned on every later call;
    /// CopyFrom does not copy it.
    /// </summary>
    internal ObjectMap sentinelNode;
    [System.Runtime.CompilerServices.SpecialName]
    internal ObjectMap Sentinel()
    {
        if (sentinelNode == null)
            sentinelNode = new ObjectMap();
        return sentinelNode;
    }
    internal OrderedEntryList()
    {
        items = new System.Collections.ArrayList();
    }
    internal void CopyFrom(OrderedEntryList source)
    {
        // Each source entry gets a new entry with the same index, which then copies the source's
        // contents, so the order and the keys carry over unchanged.
        items = new System.Collections.ArrayList(source.items.Count);
        for (int index = 0; index < source.items.Count; index++)
        {
            CellRange4 original = (CellRange4)source.items[index];
            CellRange4 copy = new CellRange4(original.GetIndex());
            items.Add(copy);
            copy.CopyFrom(original);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int LastKey()
    {
        // An empty list reports 0 as its last key.
        if (items.Count == 0)
        {
            return 0;
        }
        return ((CellRange4)items[items.Count - 1]).GetIndex();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int FirstKey()
    {
        // An empty list reports 0 as its first key.
        if (items.Count == 0)
        {
            return 0;
        }
        return ((CellRange4)items[0]).GetIndex();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasItems()
    {
        return !(items.Count == 0);
    }
    /// <summary>
    /// Scans from the start and returns the list position of the first entry whose index lies in
    /// minKey..maxKey inclusive. Because the list is sorted, the scan stops with -1 as soon as an
    /// index passes maxKey; for keys [2,5,9] and the range 6..8, it skips 2 and 5 and then stops at
    /// 9.
    /// </summary>
    internal int FindIndexInRange(int minKey, int maxKey)
    {
        for (int index = 0; index < items.Count; index++)
        {
            CellRange4 entry = (CellRange4)items[index];
            if (entry.GetIndex() > maxKey)
                return -1;
            if (entry.GetIndex() >= minKey)
                return index;
        }
        return -1;
    }
    internal CellRange4 FindByKey(int key)
    {
        if (items.Count == 0)
            return null;

        int low = 0;
        int high = items.Count - 1;
        // The last entry is checked first, so a key equal to or past the highest index is settled
        // without a search.
        CellRange4 entry = (CellRange4)items[high];
        if (entry.GetIndex() == key)
            return entry;
        if (entry.GetIndex() < key)
            return null;

        while (low <= high)
        {
            int middle = (low + high) / 2;
            entry = (CellRange4)items[middle];
            if (entry.GetIndex() == key)
                return entry;
            if (entry.GetIndex() > key)
                high = middle - 1;
            else
                low = middle + 1;
        }
        return null;
    }
    internal object GetValue(int key, int column)
    {
        CellRange4 entry = FindByKey(key);
        if (entry != null)
        {
            return entry.GetValue(column);
        }
        return null;
    }
    /// <summary>
    /// Returns the entry for key, creating it at its sorted place if it is missing. For keys
    /// [2,5,9] and key 6, the search probes 5 (low becomes 2) and then 9 (high becomes 1). The last
    /// probed entry, 9, is at least 6, so the new entry goes in at position 2, which gives
    /// [2,5,6,9].
    /// </summary>
    internal CellRange4 GetOrAddNode(int key)
    {
        if (items.Count == 0)
        {
            CellRange4 first = new CellRange4(key);
            items.Add(first);
            return first;
        }

        int low = 0;
        int high = items.Count - 1;
        int middle = 0;
        CellRange4 entry = (CellRange4)items[high];
        if (entry.GetIndex() == key)
            return entry;
        // A key beyond the highest index is appended, which keeps the list sorted without
        // searching.
        if (entry.GetIndex() < key)
        {
            CellRange4 appended = new CellRange4(key);
            items.Add(appended);
            return appended;
        }

        while (low <= high)
        {
            middle = (low + high) / 2;
            entry = (CellRange4)items[middle];
            if (entry.GetIndex() == key)
                return entry;
            if (entry.GetIndex() >= key)
                high = middle - 1;
            else
                low = middle + 1;
        }

        CellRange4 inserted = new CellRange4(key);
        // After the loop, middle is the last position probed. The new entry goes before that entry
        // if its index is at least key, and after it otherwise.
        if (entry.GetIndex() >= key)
            items.Insert(middle, inserted);
        else
            items.Insert(middle + 1, inserted);
        return inserted;
    }
    internal void SetValue(int key, int column, object value)
    {
        CellRange4 entry = GetOrAddNode(key);
        entry.SetValue(column, value);
    }
}
