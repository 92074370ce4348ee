/*
 * Copies one grid snapshot into another, places entries into the layout's record tables, and
 * builds a key-sorted RefNode tree from cached records. CopyFrom deep-copies the source's mask and
 * record arrays and rebuilds the formatter, layout, column finder and hyperlinks around this
 * instance before filling each from the source. The Apply* and Index* methods find an ItemEntry by
 * name, by main-range index or by reference, and pass it through SelectRange, which maps a
 * PivotCacheSourceType to one layout table. They then remove the entry from that table or add it.
 * BuildRefTree filters Node's cached records and hands each remaining record to FillRefTree.
 */
using System;
using System.Collections;

internal partial class GridSnapshot
{
    internal void CopyFrom(GridSnapshot source)
    {
        if (source.Masks != null)
        {
            this.Masks = new ArrayList();
            // Each mask gets its own array, so later edits to either snapshot's masks stay
            // separate. A null source list leaves this.Masks unchanged.
            foreach (byte[] mask in source.Masks)
            {
                byte[] copy = new byte[mask.Length];
                Array.Copy(mask, copy, copy.Length);
                this.Masks.Add(copy);
            }
        }

        this.OriginX = source.OriginX;
        this.ColLeft = source.ColLeft;
        this.EndX = source.EndX;
        this.ColRight = source.ColRight;
        this.CellY = source.CellY;
        this.CellX = source.CellX;
        this.ShiftA = source.ShiftA;
        this.IsDirty2 = source.IsDirty2;

        // This reads this instance's own IsCompact, which still holds its earlier value because
        // the source's flag is copied only at the end. Row records and columns are cloned only
        // when the destination was already compact.
        if (this.IsCompact)
        {
            if (source.RowRecords != null)
            {
                this.RowRecords = new ArrayList(source.RowRecords.Count);
                foreach (int[] row in source.RowRecords)
                {
                    int[] copy = new int[row.Length];
                    Array.Copy(row, copy, copy.Length);
                    this.RowRecords.Add(copy);
                }
            }

            if (source.Columns != null)
            {
                this.Columns = new ArrayList(source.Columns.Count);
                foreach (int[] column in source.Columns)
                {
                    int[] copy = new int[column.Length];
                    Array.Copy(column, copy, copy.Length);
                    this.Columns.Add(copy);
                }
            }
        }

        // The formatter is built around this snapshot before it is filled from the source, so it
        // is not shared with the source.
        this.Formatter = new CellFormatter(this);
        this.Formatter.CopyFrom(source.Formatter);
        this.IsShadowed(source.IsShadowed());
        this.CachedIndex = source.CachedIndex;
        this.IsHidden = source.IsHidden;
        this.IsHidden2 = source.IsHidden2;
        this.IsZoomed = source.IsZoomed;
        this.IsSelected = source.IsSelected;
        this.Bold = source.Bold;
        this.AllowDelete = source.AllowDelete;
        this.AllowEdit = source.AllowEdit;
        this.pendingText = source.pendingText;
        this.alias = source.alias;
        SheetModel model = this.Book.Model;
        // The node is copied through the copier of this book's model, with that model passed in,
        // not the source's model.
        this.Node = model.GetServices().GetCopier().Copy(source.Node, model);
        this.Layout = new LayoutEngine(this, source.Note());
        // Space is reserved for as many entries as the source's main table holds.
        this.Layout.Reserve(source.Layout.MainTable.Count());
        // MainRange reads this new layout's main table, so the source layout is copied only when
        // that table is non-empty after construction.
        if (this.MainRange().Count() > 0)
        {
            this.Layout.CopyFrom(source.Layout);
        }

        this.ColumnFinder = new ColumnFinder(this);
        this.ColumnFinder.CopyFrom(source.ColumnFinder);
        this.Hyperlinks = new HyperlinkCollection();
        this.Hyperlinks.CopyFrom(source.Hyperlinks);
        this.Metrics.CopyFrom(source.Metrics);
        // This is assigned last, after the compact check above has already used the destination's
        // earlier value.
        this.IsCompact = source.IsCompact;
    }

    internal bool HasPendingWork()
    {
        if (!this.hasChanged)
        {
            return false;
        }

        ColumnKind kind = this.CellType();
        // hasChanged alone is not enough: the cell type must also fall inside the inclusive
        // Number..Array span of ColumnKind and must not be Blank.
        return kind >= ColumnKind.Number && kind <= ColumnKind.Array && kind != ColumnKind.Blank;
    }

    internal void BeginRecalc()
    {
        // The flag is set even when nothing gets written below.
        this.IsCompact = true;
        SheetWriter writer = new SheetWriter(this);
        // Write runs only when a node and its cache both exist. Otherwise the only effect of this
        // method is the flag.
        if (this.Node != null && this.Node.Cache != null)
        {
            writer.Write();
        }
    }

    /// <summary>
    /// Returns null when primary is empty. Otherwise it returns a root whose children are built
    /// only from records that pass every filter and hold no hidden item in either table.
    /// </summary>
    private RefNode BuildRefTree(ArrayList filters, RecordTable primary, RecordTable secondary, bool force)
    {
        if (primary.Count() == 0)
        {
            this.Layout.SummaryTable.Count();
            return null;
        }

        int[] primaryIndexes = new int[primary.Count()];
        int position = 0;
        foreach (ItemEntry entry in primary.Entries)
        {
            // Each entry maps to its column in a cache record. A virtual entry gets -1 so the
            // hidden-item checks below skip it.
            primaryIndexes[position++] = entry.IsVirtual() ? -1 : entry.CacheIndex();
        }

        int[] secondaryIndexes = new int[secondary.Count()];
        position = 0;
        foreach (ItemEntry entry in secondary.Entries)
        {
            secondaryIndexes[position++] = entry.IsVirtual() ? -1 : entry.CacheIndex();
        }

        RefNode root = new RefNode();
        root.Children = new ArrayList();
        ArrayList records = this.Node.Cache.Records;
        for (int index = 0; index < records.Count; index++)
        {
            bool skip = false;
            object[] record = (object[])records[index];

            if (filters != null)
            {
                // Each filter is a pair of a record column index and the int value that column
                // must equal. One mismatch drops the record.
                foreach (int[] filter in filters)
                {
                    if ((int)record[filter[0]] != filter[1])
                    {
                        skip = true;
                        break;
                    }
                }
            }

            if (!skip)
            {
                for (int i = 0; i < primaryIndexes.Length; i++)
                {
                    // A null cell is never treated as hidden. Otherwise the entry decides whether
                    // the item number stored in the record is hidden.
                    if (primaryIndexes[i] != -1
                        && record[primaryIndexes[i]] != null
                        && primary.EntryAt(i).IsItemHidden((int)record[primaryIndexes[i]]))
                    {
                        skip = true;
                        break;
                    }
                }
            }

            if (!skip)
            {
                for (int i = 0; i < secondaryIndexes.Length; i++)
                {
                    if (secondaryIndexes[i] != -1
                        && record[secondaryIndexes[i]] != null
                        && secondary.EntryAt(i).IsItemHidden((int)record[secondaryIndexes[i]]))
                    {
                        skip = true;
                        break;
                    }
                }
            }

            if (!skip)
            {
                // Only the primary column list shapes the tree; the secondary table serves just as
                // a filter.
                this.FillRefTree(record, primaryIndexes, 0, root);
            }
        }

        return root;
    }

    /// <summary>
    /// Keys come from columns[level]. Children are kept in ascending key order. For example, with
    /// columns {3,5} and root children {1,4}, the scan passes 1, stops at 4 with position 1,
    /// inserts node 3 there, then gives node 3 one child, 5.
    /// </summary>
    private void FillRefTree(object[] record, int[] columns, int level, RefNode parent)
    {
        int key = columns[level];
        int position = 0;
        foreach (RefNode child in parent.Children)
        {
            if (child.Key() == key)
            {
                // On a match the method descends to the next level, unless this is the last level,
                // where the path already exists.
                if (level != columns.Length - 1)
                {
                    this.FillRefTree(record, columns, level + 1, child);
                }
                return;
            }

            // Since children are sorted, the first larger key marks the insertion point.
            if (child.Key() > key)
            {
                break;
            }

            position++;
        }

        while (level < columns.Length)
        {
            RefNode node = new RefNode();
            node.Key(columns[level]);
            parent.Insert(position, node);
            // Each new node starts with no children, so deeper nodes go in at index 0.
            position = 0;
            if (level != columns.Length - 1)
            {
                parent = node;
            }
            level++;
        }
    }

    public void ApplyByName(PivotCacheSourceType attr, string value)
    {
        // The anchor entry is checked first. If nothing matches, the call does nothing.
        if (this.ReferenceCellValue() != null && value == this.ReferenceCellValue().Name())
        {
            this.ApplyByRef(attr, this.ReferenceCellValue());
            return;
        }

        for (int num = 0; num < this.MainRange().Count(); num++)
        {
            if (this.MainRange().EntryAt(num).Name() == value)
            {
                this.ApplyByRef(attr, this.MainRange().EntryAt(num));
                return;
            }
        }
    }

    public void ApplyByIndex(PivotCacheSourceType attr, int nRowOrColOff)
    {
        this.ApplyByRef(attr, this.MainRange().EntryAt(nRowOrColOff));
    }

    public void ApplyByRef(PivotCacheSourceType attr, ItemEntry entry)
    {
        // None is a no-op here, while SelectRange would map None to the main table.
        if (attr == PivotCacheSourceType.None)
        {
            return;
        }

        // A calculated entry can be placed only in the Data table. Any other target throws.
        if (entry.IsCalculated() && attr != PivotCacheSourceType.Data)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 13));
        }

        this.SelectRange(attr).ReleaseEntry(entry);
    }

    /// <summary>
    /// Returns -1 if no main-range entry has the name. Otherwise, like IndexOfRef, it adds the
    /// entry through AddEntry.
    /// </summary>
    public int IndexOfName(PivotCacheSourceType attr, string value)
    {
        for (int num = 0; num < this.MainRange().Count(); num++)
        {
            if (this.MainRange().EntryAt(num).Name() == value)
            {
                return this.IndexOfRef(attr, this.MainRange().EntryAt(num));
            }
        }

        return -1;
    }

    public int ResolveIndex(PivotCacheSourceType attr, int nRowOrColOff)
    {
        return this.IndexOfRef(attr, this.MainRange().EntryAt(nRowOrColOff));
    }

    public int IndexOfRef(PivotCacheSourceType attr, ItemEntry entry)
    {
        if (attr == PivotCacheSourceType.None)
        {
            return -1;
        }

        if (entry.IsCalculated() && attr != PivotCacheSourceType.Data)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4));
        }

        // The index returned is whatever AddEntry reports for the selected table.
        return this.SelectRange(attr).AddEntry(entry);
    }

    public void AddAlias(string name, string formula, bool addToData)
    {
        this.Node.AddCalculatedField(name, formula);
        if (addToData)
        {
            // The Data table receives the entry at the last index of the main table.
            this.ResolveIndex(PivotCacheSourceType.Data, this.Layout.MainTable.Count() - 1);
        }
    }

    public void AddAliasDefault(string name, string formula)
    {
        this.AddAlias(name, formula, true);
    }

    /// <summary>
    /// None maps to the main table, Row to the header table, Column to the data table, Page to the
    /// footer table and Data to the summary table. Any other value throws ArgumentException.
    /// </summary>
    public RecordTable SelectRange(PivotCacheSourceType attr)
    {
        switch (attr)
        {
            case PivotCacheSourceType.None:
                return this.MainRange();
            case PivotCacheSourceType.Row:
                return this.HeaderRange();
            case PivotCacheSourceType.Column:
                return this.DataRange();
            case PivotCacheSourceType.Page:
                return this.FooterRange();
            case PivotCacheSourceType.Data:
                return this.SummaryRange();
            default:
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 1));
        }
    }

    public RecordTable DataRange()
    {
        return this.Layout.DataTable;
    }

    public RecordTable HeaderRange()
    {
        return this.Layout.HeaderTable;
    }

    public RecordTable FooterRange()
    {
        return this.Layout.FooterTable;
    }

    public RecordTable SummaryRange()
    {
        return this.Layout.SummaryTable;
    }

    public ItemEntry ReferenceCellValue()
    {
        return this.Anchor;
    }

    public RecordTable MainRange()
    {
        return this.Layout.MainTable;
    }

    public ConditionalFormatCollection ViewState()
    {
        return this.ConditionalFormats;
    }

    internal int SecondaryCount()
    {
        // A snapshot with no row record list reports 0.
        if (this.RowRecords != null)
        {
            return this.RowRecords.Count;
        }

        return 0;
    }
}
