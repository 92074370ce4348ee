/*
 * Copies, queries and rearranges the state of a pivot-style layout whose field lists all live in
 * one CacheFieldSet. CopyFrom builds this instance from another. CollectMatches filters the source
 * rows and passes each surviving row to BuildTree, which grows a sorted tree of CellGroup2 nodes.
 * The Walk and IndexOf overloads resolve a field by name, by primary index or by reference, then
 * act on the list that GetRecords picks for a LayoutMode. Primary is the master list: it only
 * supplies fields and is never appended to or searched through these methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

partial class FormatOptions {
    internal void CopyFrom(FormatOptions source) {
        IEnumerator enumerator;
        Byte[] blob;
        Byte[] blobCopy;
        Int32[] group;
        Int32[] groupCopy;
        Int32[] column;
        Int32[] columnCopy;
        WorkbookContext context;

        // When the source carries blobs, only the blobs are deep-copied and the method returns at
        // once, so every other member keeps its current value.
        if (source.Blobs != null) {
            Blobs = new ArrayList();
            for (enumerator = source.Blobs.GetEnumerator(); enumerator.MoveNext();) {
                blob = (Byte[])enumerator.Current;
                blobCopy = new Byte[blob.Length];
                Array.Copy(blob, blobCopy, blobCopy.Length);
                Blobs.Add(blobCopy);
            }
            return;
        }

        StartRow = source.StartRow;
        EndRow = source.EndRow;
        ColumnLeft = source.ColumnLeft;
        EndColumn = source.EndColumn;
        BottomOffset = source.BottomOffset;
        CaretRow = source.CaretRow;
        CaretIndex = source.CaretIndex;
        IsHidden = source.IsHidden;

        // This tests the flag on this instance, not on the source. The flag is overwritten only at
        // the end of the method, so the value before the copy decides whether Groups and
        // ColumnFieldList are deep-copied.
        if (IsDirty2) {
            if (source.Groups != null) {
                Groups = new ArrayList(source.Groups.Count);
                for (enumerator = source.Groups.GetEnumerator(); enumerator.MoveNext();) {
                    group = (Int32[])enumerator.Current;
                    groupCopy = new Int32[group.Length];
                    Array.Copy(group, groupCopy, groupCopy.Length);
                    Groups.Add(groupCopy);
                }
            }

            if (source.ColumnFieldList != null) {
                ColumnFieldList = new ArrayList(source.ColumnFieldList.Count);
                for (enumerator = source.ColumnFieldList.GetEnumerator(); enumerator.MoveNext();) {
                    column = (Int32[])enumerator.Current;
                    columnCopy = new Int32[column.Length];
                    Array.Copy(column, columnCopy, columnCopy.Length);
                    ColumnFieldList.Add(columnCopy);
                }
            }
        }

        // Each copied helper is created around this instance first and then filled from its
        // counterpart in the source, so no helper object is shared with the source.
        Cache = new ChangeObserver(this);
        Cache.CopyFrom(source.Cache);

        Text = source.Text;

        Revision = source.Revision;
        IsHidden2 = source.IsHidden2;
        IsLocked = source.IsLocked;
        AutoFit = source.AutoFit;
        IsFrozen = source.IsFrozen;
        IsEnabled = source.IsEnabled;
        IsSelected = source.IsSelected;
        AllowResize = source.AllowResize;
        Suffix = source.Suffix;
        Prefix = source.Prefix;

        context = Context.Workbook;
        // The body is cloned through the workbook's document factory with the workbook context
        // passed in, rather than shared by reference.
        Body = context.GetDocument().GetFactory().Clone(source.Body, context);
        CacheFields = new CacheFieldSet(this, source.GetCacheSource());
        // The new field set takes its cache source from the source and reserves room for as many
        // entries as the source's primary list holds.
        CacheFields.Reserve(source.CacheFields.Primary.Count());

        // PrimaryRecords reads the newly built CacheFields, so the source's field lists are copied
        // only when that new set already reports primary entries.
        if (PrimaryRecords().Count() > 0) {
            CacheFields.CopyFrom(source.CacheFields);
        }

        Data = new CellReader(this);
        Data.CopyFrom(source.Data);

        Lock = new Preferences();
        Lock.CopyFrom(source.Lock);

        // Bookmarks is not recreated here; the existing instance is filled from the source.
        Bookmarks.CopyFrom(source.Bookmarks);

        // The dirty flag is copied last, after the check on it above has already run.
        IsDirty2 = source.IsDirty2;
    }
    internal Boolean IsEditable() {
        CellKind2 kind;

        // The result is true only while IsBusy is set and the kind is one of the listed values.
        // Kind17, any unlisted kind and the not-busy case all give false.
        if (IsBusy) {
            kind = GetKind();
            switch (kind) {
                case CellKind2.Kind2:
                case CellKind2.Kind3:
                case CellKind2.Kind4:
                case CellKind2.Kind5:
                case CellKind2.Kind6:
                case CellKind2.Kind7:
                case CellKind2.Kind8:
                case CellKind2.Kind9:
                case CellKind2.Kind10:
                case CellKind2.Kind11:
                case CellKind2.Kind12:
                case CellKind2.Kind13:
                case CellKind2.Kind14:
                case CellKind2.Kind15:
                case CellKind2.Kind16:
                case CellKind2.Kind18: {
                        return true;
                    }
                case CellKind2.Kind17:
                default: {
                        return false;
                    }
            }
        }

        return false;
    }
    internal void Reset() { 
        SheetExporter exporter;
        // The dirty flag is set even when there is nothing to export.
        IsDirty2 = true;
        exporter = new SheetExporter(this);
        if (Body != null) {
            if (Body.Source != null) {
                // Export runs only when both the body and its source exist.
                exporter.ExportCompact();
            }
        }
    }
    /// <summary>
    /// Returns null when there are no row fields; otherwise returns a root whose subtree is built
    /// from the rows that pass every test. Each entry in filters is an Int32 pair {column, value},
    /// and a row passes only if it matches all pairs. For example, with filters {{2, 5}}, a row is
    /// kept only if (Int32)record[2] == 5.
    /// </summary>
    CellGroup2 CollectMatches(ArrayList filters, ArrayPartList rowFields, ArrayPartList columnFields, Boolean option) {
        Int32[] rowIndexes;
        Int32 index;
        PivotField2 rowField;
        Int32[] columnIndexes;
        PivotField2 columnField;
        CellGroup2 root;
        ArrayList records;
        Boolean skip;
        Object[] record;
        Int32[] filter;
        Int32 r, s;
        IEnumerator enumerator;

        if (rowFields.Count() == 0) {
            return null;
        }

        rowIndexes = new Int32[rowFields.Count()];
        index = 0;

        for (enumerator = rowFields.Items.GetEnumerator(); enumerator.MoveNext(); ) {
            rowField = (PivotField2)enumerator.Current;
            // -1 marks an unassigned field. Such a field is skipped by the hidden-item checks and
            // becomes key -1 in BuildTree.
            rowIndexes[index++] = rowField.IsUnassigned() ? -1 : rowField.GetIndex();
        }

        columnIndexes = new Int32[columnFields.Count()];
        index = 0;

        for (enumerator = columnFields.Items.GetEnumerator(); enumerator.MoveNext(); ) {
            columnField = (PivotField2)enumerator.Current;
            columnIndexes[index++] = columnField.IsUnassigned() ? -1 : columnField.GetIndex();
        }

        root = new CellGroup2();
        root.Children = new ArrayList();
        records = Body.Source.Rows;
        skip = false;

        for (index = 0; index < records.Count; index++) {
            skip = false;
            record = (Object[])records[index];

            if (filters != null) {
                for (enumerator = filters.GetEnumerator(); enumerator.MoveNext(); ) {
                    filter = (Int32[])enumerator.Current;

                    // A matching pair moves on to the next filter. The first mismatch marks the
                    // row skipped and ends the filter loop.
                    if ((Int32)record[filter[0]] == filter[1]) {
                        continue;
                    }

                    skip = true;
                    break;
                }
            }

            if (!skip) {
                for (r = 0; r < rowIndexes.Length; r++) {
                    if (rowIndexes[r] == -1) {
                        continue;
                    }

                    // A null cell never hides a row, because only non-null values are cast and
                    // looked up.
                    if (record[rowIndexes[r]] == null) {
                        continue;
                    }

                    // A row is dropped as soon as any assigned row field reports its item value as
                    // hidden.
                    if (!rowFields.GetAt(r).IsItemHidden((Int32)record[rowIndexes[r]])) {
                        continue;
                    }

                    skip = true;
                    break;
                }
            }

            if (!skip) {
                // Column fields only decide whether a row is hidden; the tree is built from the
                // row indexes alone.
                for (s = 0; s < columnIndexes.Length; s++) {
                    if (columnIndexes[s] == -1) {
                        continue;
                    }

                    if (record[columnIndexes[s]] == null) {
                        continue;
                    }

                    if (!columnFields.GetAt(s).IsItemHidden((Int32)record[columnIndexes[s]])) {
                        continue;
                    }

                    skip = true;
                    break;
                }
            }

            if (skip) {
                continue;
            }

            BuildTree(record, rowIndexes, 0, root);
        }

        return root;
    }
    /// <summary>
    /// Child lists are kept in ascending key order. Each node's key comes from columns[level], and
    /// the record itself is only passed along to deeper calls. Example with columns {3, -1} and an
    /// empty root: the method adds child 3 under the root, then child -1 under that node. A second
    /// call with the same columns finds 3, recurses, finds -1 at the last level and returns without
    /// adding anything.
    /// </summary>
    void BuildTree(Object[] record, Int32[] columns, Int32 level, CellGroup2 node) {
        Int32 key, position;
        CellGroup2 child, created;
        IEnumerator enumerator;

        if (columns[level] != -1) {
            key = columns[level];
        } else {
            key = -1;
        }

        position = 0;

        for (enumerator = node.Children.GetEnumerator(); enumerator.MoveNext(); ) {
            child = (CellGroup2)enumerator.Current;

            // On an equal key, the method descends into the existing child unless this is the last
            // level, so a path that is already present adds no nodes.
            if (child.GetKey() == key) {
                if (level != columns.Length - 1) {
                    BuildTree(record, columns, level + 1, child);
                }
                return;
            }

            // The scan stops at the first larger key, so position becomes the sorted insertion
            // point.
            if (child.GetKey() > key) {
                break;
            }

            position++;
        }

        // Builds the rest of the path as a chain. Only the first new node goes in at the sorted
        // position; each deeper node is the sole child of a node just created, so it goes in at 0.
        while (level < columns.Length) {
            created = new CellGroup2();

            if (columns[level] != -1) {
                key = columns[level];
            } else {
                key = -1;
            }

            created.SetKey(key);
            node.InsertChild(position, created);
            position = 0;

            if (level != columns.Length - 1) {
                node = created;
            }

            level++;
        }
    }
    public void Walk(LayoutMode mode, String name) {
        Int32 index;

        // The anchor field is checked by name before the primary list is searched. If no name
        // matches, the method does nothing.
        if (CurrentCellAddress() != null) {
            if (name == CurrentCellAddress().Name()) {
                Walk(mode, CurrentCellAddress());
                return;
            }
        }

        for (index = 0; index < PrimaryRecords().Count(); index++) {
            if (PrimaryRecords().GetAt(index).Name() == name) {
                Walk(mode, PrimaryRecords().GetAt(index));
                return;
            }
        }
    }
    public void Walk(LayoutMode mode, Int32 index) {
        Walk(mode, PrimaryRecords().GetAt(index));
    }
    public void Walk(LayoutMode mode, PivotField2 field) {
        // Primary mode is a no-op. A data-only field may be added only in Data mode, and any other
        // mode throws ArgumentException.
        if (mode != LayoutMode.Primary) {
            if (field.IsDataOnly()) {
                if (mode != LayoutMode.Data) {
                    throw new ArgumentException();
                }
            }

            GetRecords(mode).Add(field);
        }
    }
    /// <summary>
    /// Unlike Walk, this overload does not check the anchor first. It returns -1 when no primary
    /// field has the name.
    /// </summary>
    public Int32 IndexOf(LayoutMode mode, String name) {
        Int32 index;

        for (index = 0; index < PrimaryRecords().Count(); index++) {
            if (PrimaryRecords().GetAt(index).Name() == name) {
                return IndexOf(mode, PrimaryRecords().GetAt(index));
            }
        }

        return -1;
    }
    public Int32 IndexOf(LayoutMode mode, Int32 index) {
        return IndexOf(mode, PrimaryRecords().GetAt(index));
    }
    public Int32 IndexOf(LayoutMode mode, PivotField2 field) {
        // Applies the same mode rules as Walk: Primary gives -1, and a data-only field outside
        // Data mode throws.
        if (mode != LayoutMode.Primary) {
            if (field.IsDataOnly()) {
                if (mode != LayoutMode.Data) {
                    throw new ArgumentException();
                }
            }

            return GetRecords(mode).IndexOf(field);
        }
        return -1;
    }
    public void Rename(String source, String name, Boolean addToData) {
        // The new field is added to the body first, and the optional step then refers to the last
        // entry of the primary list.
        Body.AddField(source, name);

        if (addToData) {
            IndexOf(LayoutMode.Data, CacheFields.Primary.Count() - 1);
        }
    }
    public void Rename(String source, String name) {
        // The two-argument form passes true for addToData.
        Rename(source, name, true);
    }
    public ArrayPartList GetRecords(LayoutMode mode) {
        switch (mode) {
            case LayoutMode.Primary: {
                    return PrimaryRecords();
                }
            case LayoutMode.Footer: {
                    return Footers();
                }
            case LayoutMode.Header: {
                    return Headers();
                }
            case LayoutMode.Margin: {
                    return Margins();
                }
            case LayoutMode.Data: {
                    return DataRecords();
                }
            // Any mode without a case here throws ArgumentException, and that propagates through
            // Walk and IndexOf.
            default: {
                    throw new ArgumentException();
                }
        }
    }
    public ArrayPartList Headers() {
        return CacheFields.Headers;
    }
    public ArrayPartList Footers() {
        return CacheFields.Footers;
    }
    public ArrayPartList Margins() {
        return CacheFields.Margins;
    }
    public ArrayPartList DataRecords() {
        return CacheFields.Data;
    }
    /// <summary>
    /// The "current cell" is the Anchor field, which Walk compares by name before it searches the
    /// primary list.
    /// </summary>
    public PivotField2 CurrentCellAddress() {
        return Anchor;
    }
    public ArrayPartList PrimaryRecords() {
        return CacheFields.Primary;
    }
    public ExtensionStore GetExtensions() {
        return Extensions;
    }
    internal Int32 RowCount2() {
        // A missing Groups list counts as zero rows rather than throwing.
        return (Groups == null) ? 0 : Groups.Count;
    }
}
