/*
 * Keeps Cell4 entries in ascending aris() key order for an owning RangeEditor. FindOrInsert and
 * InsertSorted both keep that order and at most one entry per key. MergeFrom uses FindOrInsert to
 * pair each entry of another collection with a same-key entry here.
 */
using System.Collections;

internal partial class CellCollection2 : CollectionBase
{
    private RangeEditor owner;
    internal RangeEditor Owner
    {
        get
        {
            return this.owner;
        }
    }
    internal CellCollection2(RangeEditor owner)
    {
        this.owner = owner;
    }
    public void RemoveItemAt(int index)
    {
        base.InnerList.RemoveAt(index);
    }
    public Cell4 GetItemAt(int index)
    {
        return (Cell4)this.InnerList[index];
    }
    /// <summary>
    /// Linear scan that stops at the first key not below the one sought: an equal key is returned,
    /// a larger key gets a new Cell4 inserted before it, and reaching the end appends.
    /// </summary>
    public Cell4 FindOrInsert(int key)
    {
        Cell4 item = null;
        for (int i = 0; i < base.InnerList.Count; i++)
        {
            item = (Cell4)base.InnerList[i];
            if (item.aris() < key)
            {
                continue;
            }
            if (item.aris() == key)
            {
                return item;
            }
            Cell4 value1 = new Cell4(this, key);
            base.InnerList.Insert(i, value1);
            return value1;
        }
        Cell4 value = new Cell4(this, key);
        base.InnerList.Add(value);
        return value;
    }
    internal int InsertSorted(Cell4 cell)
    {
        if (base.InnerList.Count == 0)
        {
            base.InnerList.Add(cell);
            return 0;
        }
        // Scans from the end: for keys 2,5,9 and a new key 7, it passes 9, then inserts after 5
        // and returns index 2.
        for (int i = base.InnerList.Count - 1; i >= 0; i--)
        {
            Cell4 item = (Cell4)base.InnerList[i];
            if (item.aris() < cell.aris())
            {
                if (i != base.InnerList.Count - 1)
                {
                    base.InnerList.Insert(i + 1, cell);
                    return i + 1;
                }
                base.InnerList.Add(cell);
                return i + 1;
            }
            if (item.aris() != cell.aris())
            {
                continue;
            }
            // An equal key is overwritten in place rather than duplicated.
            base.InnerList[i] = cell;
            return i;
        }
        base.InnerList.Insert(0, cell);
        return 0;
    }
    internal void MergeFrom(CellCollection2 other)
    {
        if (other.InnerList == null || other.InnerList.Count == 0)
        {
            return;
        }
        foreach (Cell4 item in other.InnerList)
        {
            Cell4 value = this.FindOrInsert(item.aris());
            value.ario(item);
        }
    }
}
