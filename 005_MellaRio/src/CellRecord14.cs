/*
 * Holds the state of one pivot-style layout: field collections, row and column anchors, helper
 * objects and many flags. The constructor sets the defaults, computes the anchors from the two row
 * arguments and builds the helpers. For a consolidation source it also assigns positions to the
 * entries. RebuildRecords reconciles FieldSet against the entries read through Link.
 * RebuildCellMap rebuilds each entry's item list from Link.amel, carrying over item Flags and any
 * page selection.
 */
using System;
using System.Collections;

internal partial class CellRecord14
{
    internal BookContext Book;
    internal PivotViewRecord FieldSet;
    internal DocumentProperties Layout;
    internal BindingContext Link;
    internal RecordCache2 Cache;
    internal NodeSettings Bits;
    internal CellEntry3 CurrentCell;
    internal ArrayList ColumnIndexes;
    internal ArrayList ColumnFields;
    internal int BaseRow;
    internal int BottomRow;
    internal int EndRow;
    internal int StartColumn;
    internal int FirstIndex;
    internal int BaseIndex;
    internal int ColumnOffset;
    internal bool IsDirty;
    internal bool Dirty;
    internal bool IsLocked;
    internal bool IsVisible;
    internal bool IsCompressed;
    internal bool IsSorted;
    internal int Version;
    internal bool IsHidden;
    internal int Level;
    internal int Slot;
    internal string Title;
    internal bool IsEnabled;
    internal bool IsLocked2;
    internal bool IsCached;
    internal bool IsHidden2;
    internal bool AllowEdit;
    internal bool AllowSort;
    internal bool AllowFilter;
    internal bool HasBorders;
    internal bool HasFormulas;
    internal bool HasComments;
    internal bool HasValues;
    internal bool HasStyles;
    internal string Label;
    internal string Caption;
    internal string Label2;
    internal string Suffix;
    internal int Count;
    internal ArrayList Blobs;
    internal ChangeLog ChangeLog;
    internal int Position;
    internal RecordList2 DataRows;
    internal CellStyle2[,] CellGrid;
    internal CellStyle2[,] CellGridBackup;
    internal bool IsDefined;
    internal EntryList2 FieldInfos;
    internal bool IsBusy;
    internal ColumnLayout ColumnLayout;
    internal RuleCollection3 Evaluator;
    internal CellEntry3 PrimaryCell;
    private object bindingTarget;
    private bool hasContent;
    private bool isBound;
    private string Name;
    private string Description;
    internal int Revision;
    internal bool IsModified;
    private byte flags;

    /// <summary>
    /// Builds a SheetRenderer over this record and initializes it; nothing from the renderer is
    /// kept here.
    /// </summary>
    internal void Flush()
    {
        new SheetRenderer(this).Initialize();
    }

    /// <summary>
    /// Reports only whether Blobs has been assigned, not whether it holds any items.
    /// </summary>
    internal bool HasRecordList()
    {
        return Blobs != null;
    }

    /// <summary>
    /// Derives the anchors from BaseRow and EndRow, so both must be set first, as the constructor
    /// does. For example, BaseRow 3 and EndRow 1 give BottomRow 16, StartColumn 7, FirstIndex and
    /// BaseIndex 4, and ColumnOffset 2.
    /// </summary>
    private void ComputeOffsets()
    {
        BottomRow = BaseRow + 13;
        StartColumn = (short)(EndRow + 6);
        FirstIndex = BaseIndex = BaseRow + 1;
        ColumnOffset = EndRow + 1;
    }

    internal void RebuildRecords(CellBounds A_0)
    {
        // The clone lets removals from AllFields.Items during the loop leave this snapshot and its
        // fixed count num untouched.
        ArrayList arrayList = (ArrayList)FieldSet.AllFields.Items.Clone();
        int num = arrayList.Count;
        EntryList entries = new EntryList(this, Link);
        // Starts with every current entry's qoi key; matched keys are removed below, so the keys
        // left over are new entries that still need inserting.
        ArrayList arrayList2 = new ArrayList();
        for (int j = 0; j < entries.Count(); j++)
        {
            arrayList2.Add(entries.aqtp(j).qoi());
        }

        for (int j = 0; j < num; j++)
        {
            bool keep = false;
            for (int k = 0; k < entries.Count(); k++)
            {
                if (entries.aqtp(k).qoi().Equals(((CellEntry3)arrayList[j]).qoi()))
                {
                    keep = true;
                    // Remove drops only the first equal occurrence, which pairs one key with one
                    // existing field.
                    arrayList2.Remove(entries.aqtp(k).qoi());
                    break;
                }
            }

            CellEntry3 field = (CellEntry3)arrayList[j];
            // A field with no matching entry is still kept when qob is true or when qnn has a
            // non-empty dst.
            if (field.qob() || (field.qnn() != null && field.qnn().dst.Count > 0))
            {
                keep = true;
            }
            if (keep)
            {
                continue;
            }

            // An unkept field leaves AllFields and also the axis collection chosen by its qnc.
            FieldSet.AllFields.Items.Remove(field);
            switch (field.qnc)
            {
                case ContentKind2.Row:
                    FieldSet.RowFields.Items.Remove(field);
                    break;
                case ContentKind2.Column:
                    FieldSet.ColumnFields.Items.Remove(field);
                    break;
                case ContentKind2.Page:
                    FieldSet.PageFields.Items.Remove(field);
                    break;
                case ContentKind2.Data:
                    FieldSet.DataFields.Items.Remove(field);
                    break;
                default:
                    if (field.qoa())
                    {
                        int k = 0;
                        // Removes every data field whose qna equals this field; k advances only
                        // when nothing was removed, because RemoveAt shifts the later items down
                        // into slot k.
                        while (k < FieldSet.DataFields.Items.Count)
                        {
                            if (((CellEntry3)FieldSet.DataFields.Items[k]).qna.Equals(field))
                            {
                                FieldSet.DataFields.Items.RemoveAt(k);
                            }
                            else
                            {
                                k++;
                            }
                        }
                    }
                    break;
            }
        }

        if (arrayList2.Count > 0)
        {
            // Each leftover key is inserted at its entry's qnj position, so qnj must lie between 0
            // and the current count.
            foreach (string s in arrayList2)
            {
                CellEntry3 added = entries.FindByName(s);
                FieldSet.AllFields.Items.Insert(added.qnj, added);
            }
        }

        // Renumbers the fields so each one gets its final position. For example, after index 1 of
        // three fields is removed, the former index 2 receives 1.
        for (int i = 0; i < FieldSet.AllFields.Items.Count; i++)
        {
            CellEntry3 x = (CellEntry3)FieldSet.AllFields.Items[i];
            x.qnu(i);
        }
    }

    internal void RebuildCellMap()
    {
        if (Link == null)
        {
            return;
        }
        // Entries().aqtp(i) is read at the same index as Link.amel, so the entry count must be at
        // least Link.amel.Count.
        for (int i = 0; i < Link.amel.Count; i++)
        {
            object obj = null;
            bool flag = false;
            CellEntry3 entry = Entries().aqtp(i);
            if (entry.qob() || entry.qnn() != null)
            {
                continue;
            }

            int emptyIndex = -1;
            bool pairAdded = false;
            // For a page entry, the object of the current selection is saved while it is in range,
            // so that the selection can be restored after the rebuild.
            if (entry.qnc == ContentKind2.Page)
            {
                int current = entry.qpj();
                if (current >= 0 && current < entry.qnm().qmo())
                {
                    obj = entry.qnm().qmp(current).ogh();
                    flag = true;
                }
            }

            entry.qny();
            // The items before the rebuild are cloned so their Flags can later be copied onto new
            // items with the same ogh value.
            ArrayList list = (ArrayList)entry.qnm().qmn.Clone();
            entry.qmx = (ChartFormat2)Link.amel[i];
            if (entry.qmu == null || entry.qmu.qmo() <= 0)
            {
                continue;
            }

            Hashtable hashtable = new Hashtable();
            if (entry.qmx.aqoe == null)
            {
                continue;
            }
            int valueCount = entry.qmx.aqoe.Count;
            // Maps each non-null value to its index; a null value only records emptyIndex, and the
            // last null wins. Hashtable.Add throws on a duplicate non-null value.
            for (int count = 0; count < entry.qmx.aqoe.Count; count++)
            {
                object value = ((PendingWriteState)entry.qmx.aqoe[count]).Value;
                if (value == null)
                {
                    emptyIndex = count;
                }
                else
                {
                    hashtable.Add(value, count);
                }
            }

            ArrayList list2 = new ArrayList();
            for (int count = 0; count < entry.qmu.qmo(); count++)
            {
                CellReference2 item = entry.qmu.qmp(count);
                if (item.oge())
                {
                    // Items where oge is true are set aside in list2, and their values leave the
                    // hashtable so they are not recreated. count-- makes the next pass read the
                    // same index again.
                    entry.qmu.qmo(count--);
                    hashtable.Remove(item.cachedValue);
                    list2.Add(item);
                }
                else if (item.cachedValue != null || !entry.qmx.aqpp() || item.oga() < valueCount)
                {
                    // Items are also dropped when cachedValue is set, when aqpp is false, or when
                    // oga is below valueCount.
                    entry.qmu.qmo(count--);
                }
            }

            if (hashtable.Count > 0)
            {
                // The remaining indexes are processed in ascending order, and new items are
                // appended only while the list is shorter than valueCount.
                ArrayList list3 = new ArrayList(hashtable.Values);
                list3.Sort();
                foreach (int expected in list3)
                {
                    IDictionaryEnumerator enumerator2 = hashtable.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        if ((int)enumerator2.Value != expected)
                        {
                            continue;
                        }
                        if (entry.qmu.qmo() < valueCount)
                        {
                            CellReference2 added = new CellReference2(entry.qmu);
                            entry.qmu.qmo(added);
                            // When the new item lands just after emptyIndex, it takes emptyIndex
                            // and a second item takes the last slot. For example, with emptyIndex
                            // 2 and a count of 3, added gets 2 and next gets 3. pairAdded then
                            // stops the separate blank below.
                            if (emptyIndex != -1 && entry.qmu.qmo() == emptyIndex + 1)
                            {
                                added.ogc(emptyIndex);
                                CellReference2 next = new CellReference2(entry.qmu);
                                entry.qmu.qmo(next);
                                next.ogc(entry.qmu.qmo() - 1);
                                pairAdded = true;
                            }
                            else
                            {
                                added.ogc(entry.qmu.qmo() - 1);
                            }
                            foreach (CellReference2 old in list)
                            {
                                // Copies Flags from an old item with an equal ogh value; if
                                // several old items match, the last one wins.
                                if (old.ogh() == added.ogh())
                                {
                                    added.Flags = old.Flags;
                                }
                            }
                        }
                        break;
                    }
                }
            }

            // Adds the blank item when no pair was made. When no value was null, emptyIndex is
            // still -1 here. The blank takes its Flags from an old item whose ogh is null.
            if (entry.qmx.aqpp() && !pairAdded && emptyIndex < valueCount)
            {
                CellReference2 blank = new CellReference2(entry.qmu);
                entry.qmu.qmo(blank);
                blank.ogc(emptyIndex);
                foreach (CellReference2 old in list)
                {
                    if (old.ogh() == null)
                    {
                        blank.Flags = old.Flags;
                    }
                }
            }

            // The set-aside items go back at the end, after the rebuilt ones.
            foreach (CellReference2 filter in list2)
            {
                entry.qmu.qmo(filter);
            }

            if (flag)
            {
                // Restores the page selection to the first item whose ogh equals the saved object.
                for (int count = 0; count < entry.qmu.qmo(); count++)
                {
                    if (obj.Equals(entry.qmu.qmp(count).ogh()))
                    {
                        entry.qno((short)count);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A_2 and A_3 feed BaseRow and EndRow before ComputeOffsets runs. A_4 names both the FieldSet
    /// and the ChangeLog. A_1 must be non-null because its amek counter is incremented.
    /// </summary>
    internal CellRecord14(BookContext A_0, BindingContext A_1, int A_2, short A_3, string A_4)
    {
        int seed = 4;

        Slot = -1;
        IsCached = true;
        IsHidden2 = true;
        AllowEdit = true;
        AllowSort = true;
        Label2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed);
        IsDefined = true;
        hasContent = true;
        isBound = true;
        Revision = -1;
        flags = 19;
        Book = A_0;
        BaseRow = A_2;
        EndRow = A_3;
        ComputeOffsets();
        Dirty = true;
        IsEnabled = true;
        IsLocked2 = true;
        Bits = new NodeSettings(this);
        Link = A_1;
        A_1.amek++;
        FieldSet = new PivotViewRecord(this, A_4);
        Layout = new DocumentProperties(this);
        ChangeLog = new ChangeLog(A_4);
        DataRows = new RecordList2();
        DataRows.AddStringRecord(this);
        FieldInfos = new EntryList2(this);
        ColumnLayout = new ColumnLayout(this);
        if (A_1.amdz == CellKind.Consolidation)
        {
            // Gives entry 0 the Row kind, entry 1 Column, entry 2 Data and every later entry Page.
            IndexOfPosition(ContentKind2.Row, 0);
            IndexOfPosition(ContentKind2.Column, 1);
            IndexOfPosition(ContentKind2.Data, 2);
            for (int i = 3; i < Entries().Count(); i++)
            {
                IndexOfPosition(ContentKind2.Page, i);
            }
        }
    }

    /// <summary>
    /// Returns the absolute index i + BaseIndex of each ColumnIndexes item whose first int equals
    /// A_0. For example, with BaseIndex 4 and matches at 0 and 2, the result is [4, 6]. Each
    /// element must be an int[].
    /// </summary>
    internal ArrayList CollectOffsets(int A_0)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < ColumnIndexes.Count; i++)
        {
            if (((int[])ColumnIndexes[i])[0] == A_0)
            {
                arrayList.Add(i + BaseIndex);
            }
        }
        return arrayList;
    }

    internal int IndexOfRecord(CellEntry3 A_0)
    {
        int i;
        // A column field is looked up in Headers and offset by BaseRow + 1, so with BaseRow 3,
        // header index 2 returns 6. A row field uses its zero-based Footers index, and any other
        // kind uses Groups; -1 means the field was not found.
        if (A_0.qnc == ContentKind2.Column)
        {
            for (i = 0; i < Headers().Count(); i++)
            {
                if (Headers().aqtp(i).Equals(A_0))
                {
                    return i + BaseRow + 1;
                }
            }
            return -1;
        }
        if (A_0.qnc == ContentKind2.Row)
        {
            for (i = 0; i < Footers().Count(); i++)
            {
                if (Footers().aqtp(i).Equals(A_0))
                {
                    return i;
                }
            }
            return -1;
        }
        for (i = 0; i < Groups().Count(); i++)
        {
            if (Groups().aqtp(i).Equals(A_0))
            {
                return i;
            }
        }
        return -1;
    }
}
