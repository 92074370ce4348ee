/*
 * Holds the layout and display state of a pivot-style table: its field lists in CacheFields, cell
 * bounds derived from the start and end rows, and a set of view flags. The constructor sets
 * defaults, derives offsets through ResetLayout, registers itself with the body block and, for the
 * default axis position, gives fields their row, column, data and page roles. SyncRecords
 * reconciles the field list with the parts built from Body, and RebuildGroups rebinds each field
 * to its cache in Body and rebuilds its item list. CollectIndexes and FindRecordIndex turn groups
 * and fields into positions.
 */
using System;
using System.Collections;

internal partial class FormatOptions
{
    internal Host Context;
    internal CacheFieldSet CacheFields;
    internal CellReader Data;
    internal CellBlock2 Body;
    internal ValueFormatter2 Formatter;
    internal ChangeObserver Cache;
    internal PivotField2 Anchor;
    internal ArrayList Groups;
    internal ArrayList ColumnFieldList;
    internal int StartRow;
    internal int ColumnLeft;
    internal int EndRow;
    internal int EndColumn;
    internal int CaretIndex;
    internal int CaretRow;
    internal int BottomOffset;
    internal bool IsDirty;
    internal bool IsDirty2;
    internal bool IsHidden;
    internal bool IsHidden2;
    internal bool IsLocked;
    internal bool IsVisible;
    internal int RowCount;
    internal bool HasFormula;
    internal int ColumnCount;
    internal int Revision;
    internal string Title;
    internal bool AllowResize;
    internal bool AllowSort;
    internal bool AllowFilter;
    internal bool ShowGridlines;
    internal bool ShowHeaders;
    internal bool IsSelected;
    internal bool IsEnabled;
    internal bool AutoFit;
    internal bool IsFrozen;
    internal bool IsReadOnly;
    internal bool IsPrinted;
    internal bool IsCompressed;
    internal string FontName;
    internal string FormatCode;
    internal string DisplayName;
    internal string SheetName;
    internal int ZoomLevel;
    internal ArrayList Blobs;
    internal Preferences Lock;
    internal int Revision2;
    internal BookmarkSet Bookmarks;
    internal CellStyle5[,] Cells;
    internal CellStyle5[,] CellsCopy;
    internal bool IsSaved;
    internal ColumnCache FieldList;
    internal bool HasLinks;
    internal ExtensionStore Extensions;
    internal EntryCollection3 Cache2;
    internal PivotField2 PreviousAnchor;
    private object BoundDocument;
    private bool IsBusy;
    private bool IsOpen;
    private string Prefix;
    private string Suffix;
    internal int CurrentIndex;
    internal bool IsFlushed;
    private byte flags;

    // Methods
    internal void Finish()
    {
        // The exporter is built over this instance and initialized; no reference to it is kept
        // here.
        new SheetExporter(this).Initialize();
    }

    internal bool HasItems()
    {
        // True once Blobs has been assigned, even when the list is empty.
        return Blobs != null;
    }

    private void ResetLayout()
    {
        // Worked example: StartRow 2 and EndRow 10 give ColumnLeft 15, EndColumn 16, CaretIndex
        // and CaretRow 3, and BottomOffset 11. The short cast truncates EndRow + 6 to 16 bits
        // before it is stored as an int.
        ColumnLeft = StartRow + 13;
        EndColumn = (short)(EndRow + 6);
        CaretIndex = CaretRow = StartRow + 1;
        BottomOffset = EndRow + 1;
    }

    internal void SyncRecords(CellRange4 range)
    {
        // A clone is iterated so that removing fields from the live list inside the loop does not
        // shift the positions being walked.
        ArrayList clone = (ArrayList)CacheFields.luv.aqsp.Clone();
        int count = clone.Count;
        ArrayPartList parts = new ArrayPartList(this, Body);
        ArrayList list = new ArrayList();

        // The list starts with every part key; keys matched below are removed, so only keys with
        // no existing field remain.
        for (int index = 0; index < parts.aqsv(); index++)
        {
            list.Add(parts.aqsu(index).qnn());
        }

        for (int num = 0; num < count; num++)
        {
            bool flag = false;
            for (int index = 0; index < parts.aqsv(); index++)
            {
                if (parts.aqsu(index).qnn().Equals(((PivotField2)clone[num]).qnn()))
                {
                    flag = true;
                    list.Remove(parts.aqsu(index).qnn());
                    break;
                }
            }

            PivotField2 item = (PivotField2)clone[num];
            // A field with no matching part is still kept when qng() is true or its qms() has
            // entries in dre.
            if (item.qng() || (item.qms() != null && item.qms().dre.Count > 0))
            {
                flag = true;
            }
            if (flag)
            {
                continue;
            }

            PivotField2 namedItem = (PivotField2)clone[num];
            // An unmatched field leaves the master list and also the list for its layout mode.
            CacheFields.luv.aqsp.Remove(namedItem);
            LayoutMode type = namedItem.qmh;
            switch (type)
            {
                case LayoutMode.Row:
                    CacheFields.lux.aqsp.Remove(namedItem);
                    break;
                case LayoutMode.Column:
                    CacheFields.luy.aqsp.Remove(namedItem);
                    break;
                case LayoutMode.Page:
                    CacheFields.luz.aqsp.Remove(namedItem);
                    break;
                case LayoutMode.Data:
                    CacheFields.luw.aqsp.Remove(namedItem);
                    break;
                default:
                    // For a field with no listed mode, when qnf() is true every luw entry whose
                    // qmf equals it is removed; index-- keeps the loop on the slot that RemoveAt
                    // just shifted down.
                    if (namedItem.qnf())
                    {
                        for (int index = 0; index < CacheFields.luw.aqsp.Count; index++)
                        {
                            if (((PivotField2)CacheFields.luw.aqsp[index]).qmf.Equals(namedItem))
                            {
                                CacheFields.luw.aqsp.RemoveAt(index);
                                index--;
                            }
                        }
                    }
                    break;
            }
        }

        if (list.Count > 0)
        {
            // Each remaining name is a new part, inserted at its own qmo position;
            // ArrayList.Insert throws if qmo is greater than the current count.
            foreach (string name in list)
            {
                PivotField2 value = parts.aqst(name);
                CacheFields.luv.aqsp.Insert(value.qmo, value);
            }
        }

        // Renumbering runs last so each field's stored position matches its index after all
        // removals and inserts.
        for (int num2 = 0; num2 < CacheFields.luv.aqsp.Count; num2++)
        {
            PivotField2 value = (PivotField2)CacheFields.luv.aqsp[num2];
            value.qmz(num2);
        }
    }

    internal void RebuildGroups()
    {
        if (Body == null)
        {
            return;
        }

        // Fields and caches are paired by index, so PrimaryRecords must hold at least as many
        // fields as Body.amdq has entries.
        for (int index = 0; index < Body.amdq.Count; index++)
        {
            object selected = null;
            bool hasSelection = false;
            PivotField2 namedItem = PrimaryRecords().aqsu(index);
            if (namedItem.qng() || namedItem.qms() != null)
            {
                continue;
            }

            int selectedIndex = 0;
            int missingIndex = -1;
            bool merged = false;
            if (namedItem.qmh == LayoutMode.Page)
            {
                // For a page field the value of its in-range selection is saved so the same value
                // can be reselected once the item list is rebuilt.
                selectedIndex = namedItem.qoo();
                if (selectedIndex >= 0 && selectedIndex < namedItem.qmr().qlt())
                {
                    selected = namedItem.qmr().qlu(selectedIndex).ofm();
                    hasSelection = true;
                }
            }

            namedItem.qnd();
            // Snapshot of the old items, taken before the cache is rebound; it supplies oex for
            // rebuilt items whose ofm() matches.
            ArrayList orderedRecords = (ArrayList)namedItem.qmr().qls.Clone();
            namedItem.qmc = (PivotCache)Body.amdq[index];
            if (namedItem.qlz == null || namedItem.qlz.qlt() <= 0)
            {
                continue;
            }

            // Maps each non-null cache key to its position; the position of a null key goes to
            // missingIndex, the last one winning. A repeated key makes Hashtable.Add throw.
            Hashtable hashtable = new Hashtable();
            if (namedItem.qmc.aqnj == null)
            {
                continue;
            }

            int count = namedItem.qmc.aqnj.Count;
            for (int num = 0; num < namedItem.qmc.aqnj.Count; num++)
            {
                object key = ((CacheItem)namedItem.qmc.aqnj[num]).lvg;
                if (key == null)
                {
                    missingIndex = num;
                }
                else
                {
                    hashtable.Add(key, num);
                }
            }

            ArrayList removed = new ArrayList();
            // Items with ofj() true are taken out of the key table and saved in removed; the
            // post-decrement in each qlt(num2--) call makes the loop revisit the same index
            // afterwards.
            for (int num2 = 0; num2 < namedItem.qlz.qlt(); num2++)
            {
                CellRef record = namedItem.qlz.qlu(num2);
                if (record.ofj())
                {
                    namedItem.qlz.qlt(num2--);
                    hashtable.Remove(record.ofe);
                    removed.Add(record);
                }
                else if (record.ofe != null || !namedItem.qmc.aqou() || record.off() < count)
                {
                    namedItem.qlz.qlt(num2--);
                }
            }

            if (hashtable.Count > 0)
            {
                // Sorting the positions and then finding the key for each one adds new items in
                // cache order; keys at positions 2, 0 and 1 are added as 0, 1, 2.
                ArrayList values = new ArrayList(hashtable.Values);
                values.Sort();
                foreach (int value in values)
                {
                    IDictionaryEnumerator entries = hashtable.GetEnumerator();
                    while (entries.MoveNext())
                    {
                        if ((int)entries.Value != value)
                        {
                            continue;
                        }
                        // New items are added only while the item count is below the cache count.
                        if (namedItem.qlz.qlt() < count)
                        {
                            CellRef record = new CellRef(namedItem.qlz);
                            namedItem.qlz.qlt(record);
                            // With missingIndex 1, when the count reaches 2 the record takes index
                            // 1 and a second record is added with index 2, and merged notes that
                            // the null slot has been filled.
                            if (missingIndex == -1)
                            {
                                record.ofh(namedItem.qlz.qlt() - 1);
                            }
                            else if (namedItem.qlz.qlt() != missingIndex + 1)
                            {
                                record.ofh(namedItem.qlz.qlt() - 1);
                            }
                            else
                            {
                                record.ofh(missingIndex);
                                CellRef next = new CellRef(namedItem.qlz);
                                namedItem.qlz.qlt(next);
                                next.ofh(namedItem.qlz.qlt() - 1);
                                merged = true;
                            }

                            // The oex of the last old item with an equal ofm() is carried over.
                            foreach (CellRef previous in orderedRecords)
                            {
                                if (previous.ofm() == record.ofm())
                                {
                                    record.oex = previous.oex;
                                }
                            }
                        }
                        break;
                    }
                }
            }

            // When aqou() is true and the null slot was not filled, a blank item is appended for
            // it; with no null key it gets index -1, since -1 is below any count of zero or more.
            if (namedItem.qmc.aqou() && !merged && missingIndex < count)
            {
                CellRef blank = new CellRef(namedItem.qlz);
                namedItem.qlz.qlt(blank);
                blank.ofh(missingIndex);
                foreach (CellRef previous in orderedRecords)
                {
                    if (previous.ofm() == null)
                    {
                        blank.oex = previous.oex;
                    }
                }
            }

            // Items set aside earlier are appended after all rebuilt items.
            if (removed.Count > 0)
            {
                foreach (CellRef record in removed)
                {
                    namedItem.qlz.qlt(record);
                }
            }

            // The selection is moved to the first item whose value equals the saved one and stays
            // unchanged when none does.
            if (hasSelection)
            {
                for (int num3 = 0; num3 < namedItem.qlz.qlt(); num3++)
                {
                    if (object.Equals(selected, namedItem.qlz.qlu(num3).ofm()))
                    {
                        namedItem.qmt((short)num3);
                        break;
                    }
                }
            }
        }
    }

    internal FormatOptions(Host context, CellBlock2 body, int startRow, short endRow, string name)
    {
        int keyIndex = 6;
        Revision = -1;
        AllowFilter = true;
        ShowGridlines = true;
        ShowHeaders = true;
        IsSelected = true;
        DisplayName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex);
        IsSaved = true;
        IsBusy = true;
        IsOpen = true;
        CurrentIndex = -1;
        flags = 19;
        Context = context;
        StartRow = startRow;
        EndRow = endRow;
        // ResetLayout reads StartRow and EndRow, so it must follow their assignment.
        ResetLayout();
        IsDirty2 = true;
        AllowResize = true;
        AllowSort = true;
        Cache = new ChangeObserver(this);
        Body = body;
        // The body's amdp counter is raised once for each FormatOptions built over it.
        body.amdp++;
        CacheFields = new CacheFieldSet(this, name);
        Data = new CellReader(this);
        Lock = new Preferences(name);
        Bookmarks = new BookmarkSet();
        Bookmarks.geq(this);
        FieldList = new ColumnCache(this);
        Extensions = new ExtensionStore(this);
        // With the default axis position, field 0 goes to rows, field 1 to columns, field 2 to
        // data and every later field to pages; this relies on CacheFields, created above, already
        // listing the fields.
        if (body.amde == AxisPosition.Default)
        {
            IndexOf(LayoutMode.Row, 0);
            IndexOf(LayoutMode.Column, 1);
            IndexOf(LayoutMode.Data, 2);
            for (int num = 3; num < PrimaryRecords().aqsv(); num++)
            {
                IndexOf(LayoutMode.Page, num);
            }
        }
    }

    internal ArrayList CollectIndexes(int key)
    {
        ArrayList list = new ArrayList();
        // Each group is an int array whose first element is matched against key; with CaretRow 3,
        // matches at group positions 0 and 2 give 3 and 5. Groups must not be null.
        for (int index = 0; index < Groups.Count; index++)
        {
            int[] array = (int[])Groups[index];
            if (array[0] == key)
            {
                list.Add(index + CaretRow);
            }
        }
        return list;
    }

    internal int FindRecordIndex(PivotField2 record)
    {
        // Column fields are found in Headers and offset by StartRow + 1, so with StartRow 2 the
        // third header gives 5. Row fields return their raw position in Footers, and all other
        // fields their position in DataRecords. Any field not found gives -1.
        if (record.qmh == LayoutMode.Column)
        {
            for (int num = 0; num < Headers().aqsv(); num++)
            {
                PivotField2 item = Headers().aqsu(num);
                if (item.Equals(record))
                {
                    return num + StartRow + 1;
                }
            }
            return -1;
        }

        if (record.qmh == LayoutMode.Row)
        {
            for (int num2 = 0; num2 < Footers().aqsv(); num2++)
            {
                PivotField2 item = Footers().aqsu(num2);
                if (item.Equals(record))
                {
                    return num2;
                }
            }
            return -1;
        }

        for (int num3 = 0; num3 < DataRecords().aqsv(); num3++)
        {
            PivotField2 item = DataRecords().aqsu(num3);
            if (item.Equals(record))
            {
                return num3;
            }
        }
        return -1;
    }
}
