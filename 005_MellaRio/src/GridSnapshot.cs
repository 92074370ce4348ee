/*
 * Holds the state of one laid-out grid built over an ArrayToken node, with its origin,
 * permissions, helper objects and formatting collections. The constructor records the origin,
 * derives the cell layout from it, increments the node's alcd counter and builds the helpers; for
 * LockKind.Pivot nodes it also resolves an index for each source type. SyncRecords reconciles
 * Layout.lpa.apns with a fresh RecordTable by comparing qfo() values, dropping stale entries and
 * inserting new ones, then renumbering. RebuildIndex rebinds each entry to the node's current
 * field cache and rebuilds its item list in key order, carrying over nxu values and the page
 * selection. The Find methods map keys or entries to positions.
 */
using System;
using System.Collections;

internal partial class GridSnapshot
{
    internal Workbook2 Book;
    internal LayoutEngine Layout;
    internal ColumnFinder ColumnFinder;
    internal ArrayToken Node;
    internal ViewOptions Options;
    internal CellFormatter Formatter;
    internal ItemEntry Anchor;
    /// <summary>
    /// Each element is an int[] whose first element is the key that FindRowOffsets matches.
    /// </summary>
    internal ArrayList RowRecords;
    internal ArrayList Columns;
    /// <summary>
    /// Base for EndX, CellX and ShiftA, and for the Column positions returned by FindCellIndex.
    /// </summary>
    internal int OriginX;
    internal int EndX;
    internal int ColLeft;
    internal int ColRight;
    internal int ShiftA;
    /// <summary>
    /// Added to every row index returned by FindRowOffsets.
    /// </summary>
    internal int CellX;
    internal int CellY;
    internal bool LockedFlag;
    internal bool IsCompact;
    internal bool IsDirty2;
    internal bool IsHidden;
    internal bool IsHidden2;
    internal bool IsPrinted;
    internal int Level2;
    internal bool IsGrouped;
    internal int Rank;
    internal int CachedIndex;
    internal string Title2;
    internal bool AllowEdit;
    internal bool AllowSort;
    internal bool AllowFilter;
    internal bool AllowResize;
    internal bool AllowMove;
    internal bool AllowDelete;
    internal bool Bold;
    internal bool IsZoomed;
    internal bool IsSelected;
    internal bool Filtered;
    internal bool Grouped;
    internal bool Hidden;
    internal string Caption2;
    internal string Comment;
    internal string Title;
    internal string Prefix;
    internal int Revision;
    /// <summary>
    /// HasRows looks only at whether this is assigned.
    /// </summary>
    internal ArrayList Masks;
    internal HyperlinkCollection Hyperlinks;
    internal int Version;
    internal MetricsSink Metrics;
    internal CellComment[,] StyleGrid;
    internal CellComment[,] BorderGrid;
    internal bool HasValue;
    internal CellBlockList Entries;
    internal bool IsSaved;
    internal ConditionalFormatCollection ConditionalFormats;
    internal CellContext ContextCache;
    internal ItemEntry Selected;
    private object activeEntry;
    private bool hasChanged;
    private bool isDirty;
    private string alias;
    private string pendingText;
    internal int SelectedIndex;
    internal bool NeedsRefresh;
    private byte Flags;
    
    internal void
    WriteOut()
    {
        // Output is handed to a SheetWriter built around this snapshot.
        SheetWriter writer = new SheetWriter(this);
        writer.aslu();
    }

    internal bool
    HasRows()
    {
        // True as soon as Masks is assigned, even if the list is empty.
        return (Masks != null);
    }
    
    private void
    InitializeLayout()
    {
        // Needs OriginX and ColLeft set first; OriginX 10 and ColLeft 2 give EndX 23, ColRight 8,
        // ShiftA and CellX 11, CellY 3.
        EndX = (OriginX + 13);
        ColRight = (short)(ColLeft + 6);
        ShiftA = CellX = (OriginX + 1);
        CellY = (ColLeft + 1);
    }
    
    internal void
    SyncRecords(Bounds2 bounds)
    {
        // Iterates a clone because unmatched entries are removed from Layout.lpa.apns inside the
        // loop; count is taken once from the clone.
        ArrayList current = (ArrayList)Layout.lpa.apns.Clone();
        int count = current.Count;
        RecordTable table = new RecordTable(this, Node);
        // Starts with every table name; each name matched to an existing entry is removed, so what
        // remains has no entry yet.
        ArrayList missing = new ArrayList();

        for (int index = 0; index < table.Count(); index++)
        {
            missing.Add(table.apnx(index).qfo());
        }

        for (int index = 0; index < count; index++)
        {
            bool found = false;

            for (int tableIndex = 0; tableIndex < table.Count(); tableIndex++)
            {
                if (!table.apnx(tableIndex).qfo().Equals(((ItemEntry)current[index]).qfo()))
                {
                    continue;
                }

                found = true;

                // ArrayList.Remove drops only the first equal name.
                missing.Remove(table.apnx(tableIndex).qfo());

                break;
            }

            ItemEntry entry = (ItemEntry)current[index];

            // Entries with no table match survive when qfh() is true or qeu() has a non-empty enm.
            if (entry.qfh() || (entry.qeu() != null && entry.qeu().enm.Count > 0))
            {
                found = true;
            }

            if (found)
            {
                continue;
            }

            ItemEntry removed = (ItemEntry)current[index];

            // A stale entry leaves lpa and also the list that matches its qej source type.
            Layout.lpa.apns.Remove(removed);

            switch (removed.qej)
            {
                case PivotCacheSourceType.Row:
                    Layout.lpc.apns.Remove(removed);

                    break;
                case PivotCacheSourceType.Column:
                    Layout.lpd.apns.Remove(removed);

                    break;
                case PivotCacheSourceType.Page:
                    Layout.lpe.apns.Remove(removed);

                    break;
                case PivotCacheSourceType.Data:
                    Layout.lpb.apns.Remove(removed);

                    break;
                default:
                    // For other types, when qfg() is true, every lpb entry whose qeh equals the
                    // removed entry is dropped; the decrement offsets the shift from RemoveAt so
                    // adjacent matches are not skipped.
                    if (removed.qfg())
                    {
                        for (int dataIndex = 0; dataIndex < Layout.lpb.apns.Count; dataIndex++)
                        {
                            if (((ItemEntry)Layout.lpb.apns[dataIndex]).qeh.Equals(removed))
                            {
                                Layout.lpb.apns.RemoveAt(dataIndex);

                                dataIndex--;
                            }
                        }
                    }

                    break;
            }
        }

        if (missing.Count > 0)
        {
            foreach (string name in missing)
            {
                ItemEntry added = table.FindByName(name);

                // Insert needs qeq between 0 and the current count, or ArrayList throws.
                Layout.lpa.apns.Insert(added.qeq, added);
            }
        }

        // Renumbers every remaining entry with its final position through qez, so the indices stay
        // contiguous after the removals and insertions.
        for (int index = 0; index < Layout.lpa.apns.Count; index++)
        {
            ItemEntry entry = (ItemEntry)Layout.lpa.apns[index];

            entry.qez(index);
        }
    }

    internal void
    RebuildIndex()
    {
        if (Node == null)
        {
            return;
        }

        // Pairs each alce field with MainRange().apnx at the same index, so MainRange must hold at
        // least as many entries as alce.
        for (int fieldIndex = 0; fieldIndex < Node.alce.Count; fieldIndex++)
        {
            object selectedName = null;

            bool hasSelection = false;

            ItemEntry entry = MainRange().apnx(fieldIndex);

            if (entry.qfh() || entry.qeu() != null)
            {
                continue;
            }

            int nullIndex = -1;

            bool inserted = false;

            // For Page entries, the name of the current item qgr() is remembered while it is
            // within qdw(), so the selection can be restored by name after the rebuild.
            if (entry.qej == PivotCacheSourceType.Page)
            {
                int currentItem = entry.qgr();

                if (currentItem >= 0 && currentItem < entry.qet().qdw())
                {
                    selectedName = entry.qet().qdv(currentItem).nym();

                    hasSelection = true;
                }
            }

            entry.qfe();

            // Copied before qee is replaced, so nxu values can later be matched by nym() onto the
            // new items.
            ArrayList oldItems = (ArrayList)entry.qet().qdu.Clone();

            entry.qee = (PivotFieldCache)Node.alce[fieldIndex];

            if (entry.qeb == null || entry.qeb.qdw() <= 0)
            {
                continue;
            }

            // Maps each non-null lpl key to its position; a null key only sets nullIndex, the last
            // null winning, and a repeated key makes Hashtable.Add throw.
            Hashtable positions = new Hashtable();

            if (entry.qee.apim == null)
            {
                continue;
            }

            int itemCount = entry.qee.apim.Count;

            for (int position = 0; position < entry.qee.apim.Count; position++)
            {
                object key = ((RecordEntry2)entry.qee.apim[position]).lpl;

                if (key == null)
                {
                    nullIndex = position;
                }
                else
                {
                    positions.Add(key, position);
                }
            }

            ArrayList kept = new ArrayList();

            // Items where nyg() is true are set aside in kept and their key leaves positions, so
            // no new item is made for it. Every qdw(int) call steps the index back, so the same
            // position is read again.
            for (int itemIndex = 0; itemIndex < entry.qeb.qdw(); itemIndex++)
            {
                ChangeNotice item = entry.qeb.qdv(itemIndex);

                if (item.nyg())
                {
                    entry.qeb.qdw(itemIndex--);

                    positions.Remove(item.nyb);

                    kept.Add(item);
                }
                else if (item.nyb != null)
                {
                    entry.qeb.qdw(itemIndex--);
                }
                else if (!entry.qee.apjg() || item.nye() < itemCount)
                {
                    entry.qeb.qdw(itemIndex--);
                }
            }

            if (positions.Count > 0)
            {
                // Keys left over are handled in ascending position order; because the positions
                // are distinct indices, each value finds exactly one key in the inner scan.
                ArrayList order = new ArrayList(positions.Values);

                order.Sort();

                foreach (int position in order)
                {
                    IDictionaryEnumerator pairs = positions.GetEnumerator();

                    while (pairs.MoveNext())
                    {
                        if ((int)pairs.Value != position)
                        {
                            continue;
                        }

                        // New items are made only while qdw() is below the apim count.
                        if (entry.qeb.qdw() < itemCount)
                        {
                            ChangeNotice added = new ChangeNotice(entry.qeb);

                            entry.qeb.qdv(added);

                            // When qdw() reaches nullIndex + 1, for example nullIndex 2 and qdw()
                            // 3, the new item takes index 2 and a second item takes qdw() - 1, and
                            // inserted is set.
                            if (nullIndex != -1 && entry.qeb.qdw() == nullIndex + 1)
                            {
                                added.nyi(nullIndex);

                                ChangeNotice next = new ChangeNotice(entry.qeb);

                                entry.qeb.qdv(next);

                                next.nyi(entry.qeb.qdw() - 1);

                                inserted = true;
                            }
                            else
                            {
                                added.nyi(entry.qeb.qdw() - 1);
                            }

                            foreach (ChangeNotice old in oldItems)
                            {
                                // If several old items share the name, the last match supplies
                                // nxu.
                                if (old.nym() == added.nym())
                                {
                                    added.nxu = old.nxu;
                                }
                            }
                        }

                        break;
                    }
                }
            }

            // When apjg() is true and the null slot was not filled in the loop, a blank item gets
            // nullIndex and the nxu of the old item whose nym() was null; the test also passes
            // when nullIndex stays -1.
            if (entry.qee.apjg() && !inserted && nullIndex < itemCount)
            {
                ChangeNotice blank = new ChangeNotice(entry.qeb);

                entry.qeb.qdv(blank);

                blank.nyi(nullIndex);

                foreach (ChangeNotice old in oldItems)
                {
                    if (old.nym() == null)
                    {
                        blank.nxu = old.nxu;
                    }
                }
            }

            // Set-aside items go back to qeb after the new ones.
            foreach (ChangeNotice item in kept)
            {
                entry.qeb.qdv(item);
            }

            // The first item whose nym() equals the remembered name becomes the selection through
            // qev; if none matches, qev is not called.
            if (hasSelection)
            {
                for (int itemIndex = 0; itemIndex < entry.qeb.qdw(); itemIndex++)
                {
                    ChangeNotice candidate = entry.qeb.qdv(itemIndex);

                    if (selectedName.Equals(candidate.nym()))
                    {
                        entry.qev((short)itemIndex);

                        break;
                    }
                }
            }
        }
    }

    internal
    GridSnapshot(Workbook2 book, ArrayToken node, int originX, short colLeft, string name)
    {
        CachedIndex = -1;
        AllowFilter = true;
        AllowResize = true;
        AllowMove = true;
        AllowDelete = true;
        Title = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
        HasValue = true;
        hasChanged = true;
        isDirty = true;
        SelectedIndex = -1;
        Flags = (byte)19;

        // OriginX and ColLeft must be assigned before InitializeLayout, which derives every other
        // layout value from them.
        Book = book; 
        OriginX = originX; 
        ColLeft = colLeft; 
        InitializeLayout (); 
        IsCompact = true; 
        AllowEdit = true; 
        AllowSort = true; 
        Formatter = new CellFormatter (this); 
        Node = node; 
        // Each snapshot built over a node adds one to that node's alcd count.
        node.alcd++; 
        Layout = new LayoutEngine (this, name); 
        ColumnFinder = new ColumnFinder (this); 
        Hyperlinks = new HyperlinkCollection (name); 
        Metrics = new MetricsSink (); 
        Metrics.gfa (this); 
        Entries = new CellBlockList (this); 
        ConditionalFormats = new ConditionalFormatCollection (this); 
        // Pivot nodes get ResolveIndex with Row at 0, Column at 1 and Data at 2, then Page for
        // every index from 3 up to MainRange().Count() - 1.
        if (node.albs == LockKind.Pivot)
        {
            ResolveIndex(PivotCacheSourceType.Row, 0);
            ResolveIndex(PivotCacheSourceType.Column, 1);
            ResolveIndex(PivotCacheSourceType.Data, 2);
            for (int index = 3; index < MainRange().Count(); index++)
            {
                ResolveIndex(PivotCacheSourceType.Page, index);
            }
        }
    }
    
    internal ArrayList
    FindRowOffsets(int key)
    {
        // Collects every RowRecords index whose first value equals key, shifted by CellX; with
        // CellX 11 and matches at 0 and 3 it returns 11 and 14, and an empty list when nothing
        // matches.
        ArrayList offsets = new ArrayList();

        for (int index = 0; index < RowRecords.Count; index++)
        {
            int[] record = (int[])RowRecords[index];

            if (record[0] != key)
            {
                continue;
            }

            offsets.Add(index + CellX);
        }

        return offsets;
    }
    
    internal int
    FindCellIndex(ItemEntry target)
    {
        // Column entries are found in DataRange and shifted past OriginX; index 2 with OriginX 10
        // gives 13.
        if (target.qej == PivotCacheSourceType.Column)
        {
            for (int index = 0; index < DataRange().Count(); index++)
            {
                ItemEntry entry = DataRange().apnx(index);

                if (entry.Equals(target))
                {
                    return index + OriginX + 1;
                }
            }

            return -1;
        }

        // Row entries return their raw HeaderRange index.
        if (target.qej == PivotCacheSourceType.Row)
        {
            for (int index = 0; index < HeaderRange().Count(); index++)
            {
                ItemEntry entry = HeaderRange().apnx(index);

                if (entry.Equals(target))
                {
                    return index;
                }
            }

            return -1;
        }

        // Every other source type is looked up in SummaryRange. Each search compares with Equals
        // and returns -1 when nothing matches.
        for (int index = 0; index < SummaryRange().Count(); index++)
        {
            ItemEntry entry = SummaryRange().apnx(index);

            if (entry.Equals(target))
            {
                return index;
            }
        }

        return -1;
    }
}
