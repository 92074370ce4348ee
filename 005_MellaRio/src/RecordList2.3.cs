/*
 * Keeps an ordered list of BlockNode records that share one LayoutMode, and moves records into it
 * from lists in None mode. AddRecord and InsertRecord check that a node supports the target mode
 * and validate its column entries against a limit. They then detach the node from its old mode
 * list through UnlinkRecord, which calls ReleaseRecord on the matching table, or reset it if it
 * had no mode, before stamping the mode and storing it. Grouped mode instead wraps the node in a
 * new BlockNode, and UpdateGroup keeps the context's shared group node and its keys in step with
 * the group list. Adding, inserting, releasing and deleting clear Context.IsCacheValid once past
 * their early returns.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordList2
{
    /// <summary>
    /// Holds BlockNode objects only; every read casts back to BlockNode, so anything else added
    /// here fails on access.
    /// </summary>
    internal ArrayList Items;
    internal WorkbookContext Context;
    /// <summary>
    /// Mode shared by every record this list accepts; None marks a list that records are taken from
    /// and that refuses AddRecord and InsertRecord.
    /// </summary>
    internal LayoutMode CurrentState;
    internal int Revision;

    /// <summary>
    /// Creates an empty list that will stamp the given mode on records it accepts.
    /// </summary>
    internal RecordList2(WorkbookContext context, LayoutMode mode)
    {
        this.Context = context;
        this.Items = new ArrayList();
        this.CurrentState = mode;
    }

    /// <summary>
    /// Builds one None-mode node per slot up to table.MaxCount, numbered by position; for example
    /// MaxCount 3 with 2 columns gives nodes 0 and 1 a ColumnInfo and leaves node 2 without one
    /// assigned here.
    /// </summary>
    internal RecordList2(WorkbookContext context, ColumnTable table)
    {
        this.Context = context;
        this.Items = new ArrayList();
        this.CurrentState = LayoutMode.None;
        int num = 0;
        while (num < table.MaxCount)
        {
            BlockNode node = new BlockNode(this);
            if (num < table.Columns.Count)
                node.ColumnInfo = (ColumnInfo4) table.Columns[num];
            node.SetIndex(num);
            this.Items.Add((object) node);
            ++num;
        }
    }

    /// <summary>
    /// Builds initCount None-mode nodes, each with its own new ColumnInfo4 on the same table.
    /// </summary>
    internal RecordList2(WorkbookContext context, ColumnTable table, int initCount)
    {
        this.Context = context;
        this.Items = new ArrayList();
        this.CurrentState = LayoutMode.None;
        int num = 0;
        while (num < initCount)
        {
            BlockNode node = new BlockNode(this);
            node.ColumnInfo = new ColumnInfo4(table);
            node.SetIndex(num);
            this.Items.Add((object) node);
            ++num;
        }
    }

    /// <summary>
    /// The index is taken before the add, so it equals the node's new position.
    /// </summary>
    internal void AppendNewRecord(ColumnInfo4 info)
    {
        BlockNode node = new BlockNode(this);
        node.Start.Row = 0;
        node.End.Column = 13328;
        node.ColumnInfo = info;
        node.SetIndex(this.Count);
        this.Items.Add((object) node);
    }

    public LayoutMode State => this.CurrentState;

    public int Count => this.Items.Count;

    public BlockNode this[int index] => (BlockNode) this.Items[index];

    /// <summary>
    /// Compares names case-insensitively through ToUpper, skips nodes without a name and returns
    /// the first match or null.
    /// </summary>
    public BlockNode this[string name]
    {
        get
        {
            foreach (BlockNode node in this.Items)
            {
                if (node.GetName() != null && node.GetName().ToUpper().Equals(name.ToUpper()))
                    return node;
            }
            return null;
        }
    }

    internal void Recalculate(int index)
    {
    }

    /// <summary>
    /// Linear scan over all items; the result is between zero and Count.
    /// </summary>
    internal int CountMarked()
    {
        int count = 0;
        for (int index = 0; index < this.Items.Count; ++index)
        {
            BlockNode node = (BlockNode) this.Items[index];
            if (node.IsMarked)
                ++count;
        }
        return count;
    }

    /// <summary>
    /// Takes the node at that position in the context's source list and runs it through the full
    /// AddRecord rules.
    /// </summary>
    public int AddReference(int index)
    {
        return this.AddRecord(this.Context.GetSourceList()[index]);
    }

    /// <summary>
    /// Skips locked nodes, default nodes and nodes with no ColumnInfo. A node with no entries is
    /// removed from its table's registry, throwing if its info is shared. Otherwise it throws when
    /// the entry count exceeds the limit; for example, a limit of 255 with 256 entries throws.
    /// </summary>
    private void ValidateColumns(BlockNode node, int limit)
    {
        if (node.IsLocked() || node.IsDefault())
            return;
        ColumnInfo4 info = node.ColumnInfo;
        if (info == null)
            return;
        if (info.Entries == null)
        {
            if (info.IsShared())
                throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 7));
            if (info.GetTable().Registry != null)
                info.GetTable().Registry.Remove(info);
            if (info.IsShared())
                throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 7));
        }
        if (info.Entries != null && info.Entries.Count > limit)
            throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 7));
    }

    /// <summary>
    /// Returns the node's position in this list, or -1 for an unhandled mode; throws for a null
    /// node, a node whose owner list is not in None mode, or a node that cannot take this list's
    /// mode.
    /// </summary>
    public int AddRecord(BlockNode node)
    {
        if (node == null)
            throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 6));
        if (node.Owner.CurrentState != LayoutMode.None)
            throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 6));
        LayoutMode previous = node.Mode;
        // A node already in this mode is left untouched and the cache stays valid; the result is
        // -1 if it sits in a different list of the same mode.
        if (this.CurrentState == previous)
            return this.IndexOf(node);
        this.Context.IsCacheValid = false;
        switch (this.CurrentState)
        {
            case LayoutMode.None:
                throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 6));
            case LayoutMode.Primary:
            {
                if (!node.SupportsPrimary())
                    throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 6));
                // Primary lists check column entries only when the workbook version is not Open
                // XML.
                if (!this.Context.Workbook.Settings.GetVersion().IsOpenXml())
                    this.ValidateColumns(node, 32767);
                // A node that already has a mode is removed from that mode's list first, so it
                // never sits in two mode lists; a node without one is reset instead.
                if (previous != LayoutMode.None)
                    this.UnlinkRecord(node);
                else
                    node.Reset();
                node.Mode = this.CurrentState;
                // ArrayList.Add returns the new position, which UpdateActiveState needs.
                int index = this.Items.Add((object) node);
                this.UpdateActiveState(index);
                return index;
            }
            case LayoutMode.Secondary:
                if (!node.SupportsSecondary())
                    throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 6));
                // The entry limit depends on whether the workbook version is Open XML.
                this.ValidateColumns(node, this.Context.Workbook.Settings.GetVersion().IsOpenXml() ? 16383 : 255);
                if (previous != LayoutMode.None)
                    this.UnlinkRecord(node);
                else
                    node.Reset();
                node.Mode = this.CurrentState;
                this.Items.Add((object) node);
                return this.Count - 1;
            case LayoutMode.Linked:
                if (!node.SupportsLink() || node.LinkTarget != null)
                    throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 6));
                this.ValidateColumns(node, 32767);
                if (previous != LayoutMode.None)
                    this.UnlinkRecord(node);
                else
                    node.Reset();
                // Keeps LinkCapacity above the new count; with Count 4, a capacity of 4 becomes 6,
                // a capacity of 5 becomes 6, and a capacity of 7 is unchanged.
                if (this.Count + 1 > this.Context.LinkCapacity)
                    this.Context.LinkCapacity += 2;
                else if (this.Count + 1 == this.Context.LinkCapacity)
                    ++this.Context.LinkCapacity;
                // Each linked node gets a fresh link object before it is stored; UnlinkRecord
                // clears it when the node leaves.
                node.Link = new ObjectLinkInfo(node);
                node.Mode = this.CurrentState;
                this.Items.Add((object) node);
                return this.Count - 1;
            case LayoutMode.Grouped:
            {
                // The original node is only flagged as grouped and stays where it is; this list
                // stores a new wrapper, numbered by its position, and UpdateGroup then adds or
                // creates the matching group entry.
                node.SetGrouped(true);
                BlockNode groupNode = new BlockNode(this, node);
                groupNode.SetIndex(this.Items.Add((object) groupNode));
                this.UpdateGroup(true, this.Count - 1);
                return this.Count - 1;
            }
            default:
                return -1;
        }
    }

    /// <summary>
    /// Follows AddRecord's rules, but Primary, Secondary and Linked insert at the given position
    /// and shift later items. Primary checks column entries for every version. Grouped also rejects
    /// nodes that have a LinkTarget, and still appends its wrapper at the end.
    /// </summary>
    internal int InsertRecord(BlockNode node, int index)
    {
        if (node == null)
            throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 12));
        if (node.Owner.CurrentState != LayoutMode.None)
            throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 12));
        LayoutMode previous = node.Mode;
        if (this.CurrentState == previous)
            return this.IndexOf(node);
        this.Context.IsCacheValid = false;
        switch (this.CurrentState)
        {
            case LayoutMode.None:
                throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 12));
            case LayoutMode.Primary:
                if (!node.SupportsPrimary())
                    throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 12));
                this.ValidateColumns(node, 32767);
                if (previous != LayoutMode.None)
                    this.UnlinkRecord(node);
                else
                    node.Reset();
                node.Mode = this.CurrentState;
                this.Items.Insert(index, (object) node);
                this.UpdateActiveState(index);
                return index;
            case LayoutMode.Secondary:
                if (!node.SupportsSecondary())
                    throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 12));
                this.ValidateColumns(node, this.Context.Workbook.Settings.GetVersion().IsOpenXml() ? 16383 : 255);
                if (previous != LayoutMode.None)
                    this.UnlinkRecord(node);
                else
                    node.Reset();
                node.Mode = this.CurrentState;
                this.Items.Insert(index, (object) node);
                return this.Count - 1;
            case LayoutMode.Linked:
                if (!node.SupportsLink() || node.LinkTarget != null)
                    throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 12));
                this.ValidateColumns(node, 32767);
                if (previous != LayoutMode.None)
                    this.UnlinkRecord(node);
                else
                    node.Reset();
                if (this.Count + 1 > this.Context.LinkCapacity)
                    this.Context.LinkCapacity += 2;
                else if (this.Count + 1 == this.Context.LinkCapacity)
                    ++this.Context.LinkCapacity;
                node.Link = new ObjectLinkInfo(node);
                node.Mode = this.CurrentState;
                this.Items.Insert(index, (object) node);
                return this.Count - 1;
            case LayoutMode.Grouped:
            {
                if (node.LinkTarget != null)
                    throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 12));
                node.SetGrouped(true);
                BlockNode groupNode = new BlockNode(this, node);
                groupNode.SetIndex(this.Items.Add((object) groupNode));
                this.UpdateGroup(true, this.Count - 1);
                return this.Count - 1;
            }
            default:
                return -1;
        }
    }

    /// <summary>
    /// Has no effect with fewer than two items or for chart kinds not listed. Bar-like kinds
    /// deactivate any record added after the first, and adding at position 0 activates it while
    /// deactivating position 1. Pie-like kinds activate a record added before the end. For a record
    /// added at the end they deactivate it and reactivate the previous one; for example, a Pie list
    /// of 3 adding at index 2 leaves item 2 inactive and item 1 active.
    /// </summary>
    private void UpdateActiveState(int index)
    {
        if (this.Count <= 1)
            return;
        switch (this.Context.GetColumnKind())
        {
            case ColumnKind.Bar:
            case ColumnKind.Column:
            case ColumnKind.Line:
            case ColumnKind.Scatter:
            case ColumnKind.Bubble:
            case ColumnKind.Stock:
            case ColumnKind.Cone:
            case ColumnKind.Cylinder:
            case ColumnKind.Pyramid:
            case ColumnKind.Histogram:
            case ColumnKind.Funnel:
                if (index != 0)
                {
                    this[index].SetActive(false);
                    return;
                }
                this[0].SetActive(true);
                this[1].SetActive(false);
                return;
            case ColumnKind.Pie:
            case ColumnKind.Doughnut:
            case ColumnKind.Area:
            case ColumnKind.Radar:
            case ColumnKind.Surface:
                if (index != this.Count - 1)
                {
                    this[index].SetActive(true);
                    return;
                }
                this[index].SetActive(false);
                this[index - 1].SetActive(true);
                return;
        }
    }

    /// <summary>
    /// Appends without checks, mode change, index update or cache invalidation.
    /// </summary>
    internal void AddItem(BlockNode node)
    {
        this.Items.Add((object) node);
    }

    /// <summary>
    /// A None list keeps its records. A grouped wrapper only loses its grouped flag; other nodes
    /// drop to None mode so they can be added to another list. Removing a node that is not present
    /// leaves Items unchanged.
    /// </summary>
    internal void ReleaseRecord(BlockNode node)
    {
        if (this.CurrentState == LayoutMode.None)
            return;
        this.Context.IsCacheValid = false;
        this.Items.Remove((object) node);
        if (this.CurrentState == LayoutMode.Grouped)
        {
            node.SetGrouped(false);
            return;
        }
        node.Mode = LayoutMode.None;
    }

    /// <summary>
    /// The group count is read before the removal, because removing from the group list itself
    /// lowers it.
    /// </summary>
    internal void DeleteRecord(BlockNode node)
    {
        if (this.CurrentState == LayoutMode.None)
            return;
        this.Context.IsCacheValid = false;
        int groupCount = this.Context.GetGroupList().Count;
        this.Items.Remove((object) node);
        this.Context.Invalidate();
        // Deleting any grouped wrapper tears down the shared group node, removing it from
        // whichever of the primary or secondary lists holds it and clearing that list's group
        // reference.
        if (this.CurrentState == LayoutMode.Grouped)
        {
            node.SetGrouped(false);
            if (this.Context.GroupNode.Mode == LayoutMode.Primary)
            {
                this.Context.GetPrimaryList().DeleteRecord(this.Context.GroupNode);
                this.Context.PrimaryGroupNode = null;
            }
            else if (this.Context.GroupNode.Mode == LayoutMode.Secondary)
            {
                this.Context.GetSecondaryList().DeleteRecord(this.Context.GroupNode);
                this.Context.SecondaryGroupNode = null;
            }
            this.Context.GroupNode = null;
            return;
        }
        // Deleting the shared group node while more than one record was grouped empties the
        // grouped table and clears the grouped flag on every source node.
        if ((object) node == (object) this.Context.GroupNode && groupCount > 1)
        {
            this.Context.Tables.Grouped.Items.Clear();
            this.Context.GroupNode = null;
            for (int index = 0; index < this.Context.GetSourceList().Count; ++index)
            {
                BlockNode item = this.Context.GetSourceList()[index];
                if (item.IsGrouped())
                    item.SetGrouped(false);
            }
        }
        node.Mode = LayoutMode.None;
    }

    /// <summary>
    /// Keeps the context's group node in step with the group list. At two or more records it
    /// creates the node if missing or adds or removes the key for the given position. At fewer than
    /// two it deletes an existing node from the list that holds it.
    /// </summary>
    private void UpdateGroup(bool added, int index)
    {
        RecordList2 groupList = this.Context.GetGroupList();
        BlockNode groupNode = this.Context.GroupNode;
        RecordList2 ownerList = null;
        if (groupNode != null)
        {
            // The owner is assumed to be the secondary list whenever the primary list does not
            // hold the group node.
            if (this.Context.GetPrimaryList().IndexOf(groupNode) != -1)
                ownerList = this.Context.GetPrimaryList();
            else
                ownerList = this.Context.GetSecondaryList();
        }
        if (groupList.Count > 1)
        {
            if (groupNode == null)
            {
                BlockNode created = new BlockNode(this.Context, groupList);
                this.Context.GroupNode = created;
                // The new group node is appended straight to the primary list's items, bypassing
                // AddRecord's checks and mode stamping, and this call returns without adding a
                // key.
                created.SetIndex(65534);
                this.Context.GetPrimaryList().Items.Add((object) created);
                return;
            }
            if (added)
            {
                CellKey2 key = new CellKey2(groupNode.Keys);
                groupNode.Keys.Add(key);
                key.SetIndex(index);
                key.Node = groupList[index];
                return;
            }
            // The count is read before removal; removing the last key needs no renumbering, while
            // removing key 1 of keys 0 to 3 renumbers the rest to 0, 1 and 2.
            int count = groupNode.Keys.GetCount();
            groupNode.Keys.RemoveAt(index);
            if (index == count - 1)
                return;
            int position = 0;
            foreach (CellKey2 key in groupNode.Keys.List)
                key.SetIndex(position++);
        }
        else if (groupNode != null)
        {
            ownerList.DeleteRecord(groupNode);
            this.Context.GroupNode = null;
        }
    }

    /// <summary>
    /// Matches by reference rather than Equals, returning the first position or -1.
    /// </summary>
    internal int IndexOf(BlockNode node)
    {
        int index = -1;
        foreach (BlockNode item in this.Items)
        {
            ++index;
            if ((object) item == (object) node)
                return index;
        }
        return -1;
    }

    /// <summary>
    /// Same case-insensitive lookup as the string indexer, but a null name returns null before any
    /// comparison.
    /// </summary>
    internal object FindRecordByName(string name)
    {
        if (name == null)
            return null;
        foreach (BlockNode node in this.Items)
        {
            if (node.GetName() != null && node.GetName().ToUpper().Equals(name.ToUpper()))
                return (object) node;
        }
        return null;
    }

    /// <summary>
    /// Dispatches on the node's current mode to that mode's table. A linked node has both sides of
    /// its link cleared first. A grouped wrapper loses its owner, and its source node loses the
    /// grouped flag. A node in None mode throws.
    /// </summary>
    internal void UnlinkRecord(BlockNode node)
    {
        SheetTables tables = this.Context.Tables;
        switch (node.Mode)
        {
            case LayoutMode.Primary:
                tables.Primary.ReleaseRecord(node);
                return;
            case LayoutMode.Secondary:
                tables.Secondary.ReleaseRecord(node);
                return;
            case LayoutMode.Linked:
                node.Link.Node = null;
                node.Link = null;
                tables.Linked.ReleaseRecord(node);
                return;
            case LayoutMode.Grouped:
                node.Owner = null;
                tables.Grouped.ReleaseRecord(node);
                node.Source.SetGrouped(false);
                return;
            default:
                throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 15));
        }
    }
}
