/*
 * Holds NodeEntry items in ascending order of GetIndex, with at most one entry per index, for an
 * OperandInfo owner. Lookups scan the list linearly and insert new entries at the point that keeps
 * the order. MergeFrom uses FindOrCreateEntry, so merging another list adds any missing indices
 * and merges entries whose indices match.
 */
using System.Collections;

internal class SortedEntryList : CollectionBase
{
    private OperandInfo owner;

    internal OperandInfo OwningBook()
    {
        return this.owner;
    }

    internal SortedEntryList(OperandInfo owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Goes through InnerList, so CollectionBase's OnRemove hooks are not raised; removing keeps
    /// the remaining order intact.
    /// </summary>
    public void RemoveEntryAt(int index)
    {
        this.InnerList.RemoveAt(index);
    }

    public NodeEntry GetEntryAt(int index)
    {
        return (NodeEntry) this.InnerList[index];
    }

    /// <summary>
    /// Stops at the first entry whose index is equal to or greater than the requested one. For
    /// indices 2, 5, 9 and a request for 6, a new entry is inserted at position 2, giving 2, 5, 6,
    /// 9. A request for 12 appends.
    /// </summary>
    public NodeEntry FindOrCreateEntry(int index)
    {
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            NodeEntry entry = (NodeEntry) this.InnerList[i];
            if (entry.GetIndex() == index)
            {
                return entry;
            }
            if (entry.GetIndex() > index)
            {
                NodeEntry inserted = new NodeEntry(this, index);
                this.InnerList.Insert(i, inserted);
                return inserted;
            }
        }
        NodeEntry added = new NodeEntry(this, index);
        this.InnerList.Add(added);
        return added;
    }

    /// <summary>
    /// Scans from the end, so appending in rising order costs one comparison. An equal index
    /// replaces the stored object; otherwise the entry goes right after the last smaller one. For
    /// 2, 5, 9 and index 7, the scan stops at 5 and returns 2.
    /// </summary>
    internal int InsertSorted(NodeEntry entry)
    {
        if (this.InnerList.Count == 0)
        {
            this.InnerList.Add(entry);
            return 0;
        }
        for (int i = this.InnerList.Count - 1; i >= 0; i--)
        {
            NodeEntry current = (NodeEntry) this.InnerList[i];
            if (current.GetIndex() == entry.GetIndex())
            {
                this.InnerList[i] = entry;
                return i;
            }
            if (current.GetIndex() < entry.GetIndex())
            {
                // Insert at Count behaves like Add, so both branches place the entry directly
                // after position i.
                if (i != this.InnerList.Count - 1)
                {
                    this.InnerList.Insert(i + 1, entry);
                }
                else
                {
                    this.InnerList.Add(entry);
                }
                return (i + 1);
            }
        }
        // No stored index is smaller, so the entry becomes the first one.
        this.InnerList.Insert(0, entry);
        return 0;
    }

    internal void MergeFrom(SortedEntryList other)
    {
        if ((other.InnerList == null) || (other.InnerList.Count == 0))
        {
            return;
        }
        foreach (NodeEntry source in other.InnerList)
        {
            NodeEntry target = this.FindOrCreateEntry(source.GetIndex());
            target.Merge(source);
        }
    }
}
