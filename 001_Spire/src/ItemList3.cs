/*
 * Wraps a List<ListItem> and forwards most calls to it; InsertSorted pairs the binary search in
 * FindSortedIndex with Insert so items stay in order without a full re-sort.
 */
using System.Collections.Generic;

internal sealed class ItemList3
{
    private List<ListItem> list;

    public int Count
    {
        get { return list.Count; }
    }

    public int Capacity
    {
        get { return list.Capacity; }
        set { list.Capacity = value; }
    }

    public ListItem this[int arg]
    {
        get { return list[arg]; }
        set { list[arg] = value; }
    }

    public ItemList3()
    {
        list = new List<ListItem>();
    }

    public ItemList3(int count)
    {
        list = new List<ListItem>(count);
    }

    public void Add(ListItem arg)
    {
        list.Add(arg);
    }

    public void AddRange(ItemList3 arg)
    {
        for (int i = 0; i < arg.Count; i++)
        {
            this.list.Add(arg[i]);
        }
    }
    
    public void Remove(ListItem arg)
    {
        list.Remove(arg);
    }

    public void RemoveAt(int arg)
    {
        list.RemoveAt(arg);
    }

    public void Sort(IComparer<ListItem> comparer)
    {
        list.Sort(comparer);
    }

    /// <summary>
    /// Uses ListItem's default comparer, not the one passed to Sort, so the result holds only when
    /// the list is ordered by that comparer; a miss returns the bitwise complement of the index
    /// where the item belongs.
    /// </summary>
    public int FindSortedIndex(ListItem arg)
    {
        return list.BinarySearch(arg);
    }

    public void AddMany(ListItem[] arg)
    {
        for (int i = 0; i < arg.Length; i++)
        {
            this.list.Add(arg[i]);
        }
    }

    public void Insert(int index, ListItem value)
    {
        list.Insert(index, value);
    }

    /// <summary>
    /// Example: for [1, 3, 5], inserting 4 gets ~2 and goes to index 2; inserting 3 finds index 1
    /// and goes to index 2, after the match, though with duplicates the search may land on any
    /// equal item.
    /// </summary>
    public void InsertSorted(ListItem value)
    {
        int index = this.FindSortedIndex(value);
        if (index < 0)
        {
            this.Insert(~index, value);
        }
        else
        {
            this.Insert(index + 1, value);
        }
    }
    
    public void Clear()
    {
        list.Clear();
    }
}
