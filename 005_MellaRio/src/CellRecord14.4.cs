/*
 * Copies and edits the field configuration of a cell record. CopyFrom clones another record's
 * state, rebuilding owned sub-objects and cloning the link through the workbook's link table.
 * Field entries can be addressed by name, by position in Entries, or directly. SelectSet routes
 * each request to one of five lists held by FieldSet, where Apply removes an entry and the IndexOf
 * methods add one. BuildLookup reads the rows cached on Link, drops rows that fail the filters or
 * hold hidden items, and passes the rest to FillChildren, which grows a sorted tree of nodes.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

partial class CellRecord14
{
    /// <summary>
    /// Copies source into this record along one of two paths. When source holds Blobs, only those
    /// are deep-copied, each byte array duplicated, and the method returns with every other member
    /// left as it was. Otherwise scalars are copied, sub-objects are rebuilt and owned by this
    /// record, and Dirty is taken from source last.
    /// </summary>
    internal void CopyFrom(CellRecord14 source)
    {
        if (source.Blobs != null)
        {
            Blobs = new ArrayList();
            IEnumerator blobEnumerator = source.Blobs.GetEnumerator();
            try
            {
                while (blobEnumerator.MoveNext())
                {
                    byte[] blob = (byte[])blobEnumerator.Current;
                    byte[] blobCopy = new byte[blob.Length];
                    Array.Copy(blob, blobCopy, blobCopy.Length);
                    Blobs.Add(blobCopy);
                }
            }
            finally
            {
                IDisposable blobDisposable = blobEnumerator as IDisposable;
                if (blobDisposable != null) blobDisposable.Dispose();
            }
            return;
        }
        BaseRow = source.BaseRow;
        EndRow = source.EndRow;
        BottomRow = source.BottomRow;
        StartColumn = source.StartColumn;
        ColumnOffset = source.ColumnOffset;
        BaseIndex = source.BaseIndex;
        FirstIndex = source.FirstIndex;
        IsLocked = source.IsLocked;
        // This reads the destination's own Dirty flag, which is only overwritten at the end. The
        // index and field pair arrays are deep-copied only when this record was already dirty;
        // otherwise its current lists stay unchanged.
        if (Dirty)
        {
            if (source.ColumnIndexes != null)
            {
                ColumnIndexes = new ArrayList(source.ColumnIndexes.Count);
                IEnumerator indexEnumerator = source.ColumnIndexes.GetEnumerator();
                try
                {
                    while (indexEnumerator.MoveNext())
                    {
                        int[] indexPair = (int[])indexEnumerator.Current;
                        int[] indexCopy = new int[indexPair.Length];
                        Array.Copy(indexPair, indexCopy, indexCopy.Length);
                        ColumnIndexes.Add(indexCopy);
                    }
                }
                finally
                {
                    IDisposable indexDisposable = indexEnumerator as IDisposable;
                    if (indexDisposable != null) indexDisposable.Dispose();
                }
            }
            if (source.ColumnFields != null)
            {
                ColumnFields = new ArrayList(source.ColumnFields.Count);
                IEnumerator fieldEnumerator = source.ColumnFields.GetEnumerator();
                try
                {
                    while (fieldEnumerator.MoveNext())
                    {
                        int[] fieldPair = (int[])fieldEnumerator.Current;
                        int[] fieldCopy = new int[fieldPair.Length];
                        Array.Copy(fieldPair, fieldCopy, fieldCopy.Length);
                        ColumnFields.Add(fieldCopy);
                    }
                }
                finally
                {
                    IDisposable fieldDisposable = fieldEnumerator as IDisposable;
                    if (fieldDisposable != null) fieldDisposable.Dispose();
                }
            }
        }
        // Bits is created bound to this record before values are copied in, so the copied settings
        // belong to this owner.
        Bits = new NodeSettings(this);
        Bits.CopyFrom(source.Bits);
        Text = source.Text;
        Slot = source.Slot;
        IsVisible = source.IsVisible;
        IsCompressed = source.IsCompressed;
        HasBorders = source.HasBorders;
        HasFormulas = source.HasFormulas;
        AllowFilter = source.AllowFilter;
        AllowSort = source.AllowSort;
        IsEnabled = source.IsEnabled;
        Description = source.Description;
        Name = source.Name;
        // The link is cloned against this record's own sheet, so the result is tied to this book
        // rather than to source's.
        Worksheet2 sheet = Book.Sheet;
        Link = sheet.GetWorkbook().GetLinkTable().CloneLink(source.Link, sheet);
        // A fresh FieldSet is built from source.Expression and sized to source's field count.
        // Entries reads the new FieldSet's AllFields, so per-field settings are copied only when
        // that rebuild produced at least one field.
        FieldSet = new PivotViewRecord(this, source.Expression);
        FieldSet.RebuildAllFields(source.FieldSet.AllFields.Count);
        if (Entries.Count > 0)
        {
            FieldSet.CopyFrom(source.FieldSet);
        }
        Layout = new DocumentProperties(this);
        Layout.CopyFrom(source.Layout);
        ChangeLog = new ChangeLog();
        ChangeLog.CopyFrom(source.ChangeLog);
        DataRows.CopyFrom(source.DataRows);
        Dirty = source.Dirty;
    }
    /// <summary>
    /// Returns false when the record has no content. Otherwise it returns true for the sixteen
    /// listed kinds and false for any other Kind.
    /// </summary>
    internal bool HasPendingWork()
    {
        if (!hasContent)
        {
            return false;
        }
        switch (Kind)
        {
            case BlockKind2.kRow:
            case BlockKind2.kColumn:
            case BlockKind2.kPage:
            case BlockKind2.kData:
            case BlockKind2.kSubtotal:
            case BlockKind2.kGrandTotal:
            case BlockKind2.kBlank:
            case BlockKind2.kHeader:
            case BlockKind2.kItem:
            case BlockKind2.kLabel:
            case BlockKind2.kValue:
            case BlockKind2.kFilter:
            case BlockKind2.kSort:
            case BlockKind2.kGroup:
            case BlockKind2.kFormula:
            case BlockKind2.kWorkbook:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Dirty is set before rendering. The partial cache is written only when a link with a cache
    /// exists; otherwise only the renderer's constructor runs.
    /// </summary>
    internal void Start()
    {
        Dirty = true;
        SheetRenderer renderer = new SheetRenderer(this);
        if (Link != null && Link.Cache != null)
        {
            renderer.WritePartialCache();
        }
    }
    /// <summary>
    /// Returns null when there are no row entries. Each row and column entry is mapped to its
    /// source index in the cached row arrays, or -1 when detached. A cached row is kept only if it
    /// matches every filter and none of its row or column values is a hidden item. Column positions
    /// serve only that check; only rowPositions shape the tree.
    /// </summary>
    private TreeNode BuildLookup(ArrayList filters, EntryList rowEntries, EntryList columnEntries, bool option)
    {
        if (rowEntries.Count == 0)
        {
            return null;
        }
        int[] rowPositions = new int[rowEntries.Count];
        int index = 0;
        {
            IEnumerator rowEnumerator = rowEntries.Items.GetEnumerator();
            try
            {
                while (rowEnumerator.MoveNext())
                {
                    CellEntry3 rowEntry = (CellEntry3)rowEnumerator.Current;
                    rowPositions[index++] = rowEntry.IsDetached() ? -1 : rowEntry.GetSourceIndex();
                }
            }
            finally
            {
                IDisposable rowDisposable = rowEnumerator as IDisposable;
                if (rowDisposable != null) rowDisposable.Dispose();
            }
        }
        int[] columnPositions = new int[columnEntries.Count];
        index = 0;
        {
            IEnumerator columnEnumerator = columnEntries.Items.GetEnumerator();
            try
            {
                while (columnEnumerator.MoveNext())
                {
                    CellEntry3 columnEntry = (CellEntry3)columnEnumerator.Current;
                    columnPositions[index++] = columnEntry.IsDetached() ? -1 : columnEntry.GetSourceIndex();
                }
            }
            finally
            {
                IDisposable columnDisposable = columnEnumerator as IDisposable;
                if (columnDisposable != null) columnDisposable.Dispose();
            }
        }
        TreeNode root = new TreeNode();
        root.ChildNodes = new ArrayList();
        // Link and its Cache are dereferenced without a check, so both must be set. Each row is an
        // object array indexed by source index.
        ArrayList rows = Link.Cache.Rows;
        bool excluded = false;
        index = 0;
        while (index < rows.Count)
        {
            // The flag is reset per row so that one rejected row does not carry over to the next.
            excluded = false;
            object[] row = (object[])rows[index];
            if (filters != null)
            {
                IEnumerator filterEnumerator = filters.GetEnumerator();
                try
                {
                    while (filterEnumerator.MoveNext())
                    {
                        // Each filter is a pair: filter[0] is an element of the cached row and
                        // filter[1] the value it must equal. The first mismatch rejects the row.
                        // Example: filter {2, 7} keeps only rows whose element 2 is 7. The element
                        // is unboxed as int, so it must hold an int.
                        int[] filter = (int[])filterEnumerator.Current;
                        if ((int)row[filter[0]] != filter[1])
                        {
                            excluded = true;
                            break;
                        }
                    }
                }
                finally
                {
                    IDisposable filterDisposable = filterEnumerator as IDisposable;
                    if (filterDisposable != null) filterDisposable.Dispose();
                }
            }
            if (!excluded)
            {
                int rowIndex = 0;
                while (rowIndex < rowPositions.Length)
                {
                    // A detached entry or a null value never hides a row. Otherwise the entry
                    // decides whether the row's integer value is a hidden item.
                    if (rowPositions[rowIndex] != -1
                        && row[rowPositions[rowIndex]] != null
                        && rowEntries.ItemAt(rowIndex).IsItemHidden((int)row[rowPositions[rowIndex]]))
                    {
                        excluded = true;
                        break;
                    }
                    rowIndex++;
                }
            }
            if (!excluded)
            {
                int columnIndex = 0;
                while (columnIndex < columnPositions.Length)
                {
                    if (columnPositions[columnIndex] != -1
                        && row[columnPositions[columnIndex]] != null
                        && columnEntries.ItemAt(columnIndex).IsItemHidden((int)row[columnPositions[columnIndex]]))
                    {
                        excluded = true;
                        break;
                    }
                    columnIndex++;
                }
            }
            if (!excluded)
            {
                FillChildren(row, rowPositions, 0, root);
            }
            index++;
        }
        return root;
    }
    /// <summary>
    /// Inserts the path positions[level..] under parent, keeping each node's children sorted
    /// ascending by Position. Node keys come from positions, not from row values. An equal key
    /// descends one level, or stops at the last level, so no duplicate is added. The first larger
    /// key marks where new nodes go.
    /// </summary>
    private void FillChildren(object[] row, int[] positions, int level, TreeNode parent)
    {
        int key = positions[level];
        int insertAt = 0;
        IEnumerator childEnumerator = parent.ChildNodes.GetEnumerator();
        try
        {
            while (childEnumerator.MoveNext())
            {
                TreeNode child = (TreeNode)childEnumerator.Current;
                if (child.Position == key)
                {
                    if (level != positions.Length - 1)
                    {
                        FillChildren(row, positions, level + 1, child);
                    }
                    return;
                }
                if (child.Position > key)
                {
                    break;
                }
                insertAt++;
            }
        }
        finally
        {
            IDisposable childDisposable = childEnumerator as IDisposable;
            if (childDisposable != null) childDisposable.Dispose();
        }
        // No match at this level, so one node is created per remaining level. The first is
        // inserted at insertAt among parent's children, and each later one becomes the first child
        // of the node before it. Example: positions {3,5} on an empty root gives root→3→5. A
        // second call with the same positions finds 3, then 5, and adds nothing.
        while (level < positions.Length)
        {
            TreeNode node = new TreeNode();
            key = positions[level];
            node.Position = key;
            parent.InsertChild(insertAt, node);
            insertAt = 0;
            if (level != positions.Length - 1)
            {
                parent = node;
            }
            level++;
        }
    }
    /// <summary>
    /// Default, the current cell, is checked before Entries. The first name match wins, and an
    /// unknown name changes nothing.
    /// </summary>
    public void ApplyByName(ContentKind2 kind, string name)
    {
        int index;
        {
            if (Default != null && Default.GetName() == name)
            {
                Apply(kind, Default);
                return;
            }
        }
        {
            index = 0;
            while (index < Entries.Count)
            {
                {
                    if (Entries.ItemAt(index).GetName() == name)
                    {
                        Apply(kind, Entries.ItemAt(index));
                        return;
                    }
                }
                index++;
            }
        }
    }
    public void ApplyAt(ContentKind2 kind, int position)
    {
        Apply(kind, Entries.ItemAt(position));
    }
    /// <summary>
    /// In SelectSet, kColumn selects Entries itself; for that kind this method returns without
    /// change. Fixed cells may only be removed from Groups (kWorkbook), and any other kind throws
    /// ArgumentException.
    /// </summary>
    public void Apply(ContentKind2 kind, CellEntry3 cell)
    {
        if (kind == ContentKind2.kColumn)
        {
            return;
        }
        if (!cell.IsFixed() || kind == ContentKind2.kWorkbook)
        {
            SelectSet(kind).RemoveEntry(cell);
        }
        else
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("䄼䌾䤸䴺唼嬾", 14));
        }
    }
    /// <summary>
    /// Passes the first entry in Entries with this name to IndexOfCell, which adds it to the chosen
    /// list. Returns -1 when no name matches.
    /// </summary>
    public int IndexOf(ContentKind2 kind, string name)
    {
        int index = 0;
        while (index < Entries.Count)
        {
            if (Entries.ItemAt(index).GetName() == name)
            {
                return IndexOfCell(kind, Entries.ItemAt(index));
            }
            index++;
        }
        return -1;
    }
    public int IndexOfPosition(ContentKind2 kind, int position)
    {
        return IndexOfCell(kind, Entries.ItemAt(position));
    }
    /// <summary>
    /// Adds the cell to the selected list and returns whatever AddEntry returns. The rules match
    /// Apply: kColumn yields -1, and fixed cells are accepted only for kWorkbook, else
    /// ArgumentException.
    /// </summary>
    public int IndexOfCell(ContentKind2 kind, CellEntry3 cell)
    {
        if (kind == ContentKind2.kColumn)
        {
            return -1;
        }
        if (!cell.IsFixed() || kind == ContentKind2.kWorkbook)
        {
            return SelectSet(kind).AddEntry(cell);
        }
        else
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("䄼䌾䤸䴺唼嬾", 4));
        }
    }
    /// <summary>
    /// Adds the field to Link, then, when asked, adds whatever entry is last in Entries to Groups.
    /// The returned index is discarded, and with an empty Entries the position passed is -1.
    /// </summary>
    public void Assign(string fieldName, string fieldValue, bool addToGroups)
    {
        Link.AddField(fieldName, fieldValue);
        if (addToGroups)
        {
            IndexOfPosition(ContentKind2.kWorkbook, FieldSet.AllFields.Count - 1);
        }
    }
    public void AssignDefault(string fieldName, string fieldValue)
    {
        Assign(fieldName, fieldValue, true);
    }
    /// <summary>
    /// Maps a kind to one of FieldSet's lists: kColumn to all fields, kQueueTable to row fields,
    /// kMenu to column fields, kEnd to page fields and kWorkbook to data fields. Any other kind
    /// throws ArgumentException.
    /// </summary>
    public EntryList SelectSet(ContentKind2 kind)
    {
        switch (kind)
        {
            case ContentKind2.kColumn:
                {
                    return Entries;
                }
            case ContentKind2.kQueueTable:
                {
                    return Footers;
                }
            case ContentKind2.kMenu:
                {
                    return Headers;
                }
            case ContentKind2.kEnd:
                {
                    return Summaries;
                }
            case ContentKind2.kWorkbook:
                {
                    return Groups;
                }
            default:
                {
                    throw new ArgumentException(RecordTableEnumerator.Decode("䠮䈰䰲䠴儶䐸䀺嘼吾嬸", 0));
                }
        }
    }
    /// <summary>
    /// Headers returns column fields and Footers returns row fields. These properties only forward
    /// to FieldSet, so they follow the FieldSet that CopyFrom replaces.
    /// </summary>
    public EntryList Headers
    {
        get { return FieldSet.ColumnFields; }
    }
    public EntryList Footers
    {
        get { return FieldSet.RowFields; }
    }
    public EntryList Summaries
    {
        get { return FieldSet.PageFields; }
    }
    public EntryList Groups
    {
        get { return FieldSet.DataFields; }
    }
    public CellEntry3 Default
    {
        get { return CurrentCell; }
    }
    public EntryList Entries
    {
        get { return FieldSet.AllFields; }
    }
    public ColumnLayout Palette
    {
        get { return ColumnLayout; }
    }
}
