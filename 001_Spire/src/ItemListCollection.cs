/*
 * Wraps a List<ItemList3> and exposes only a typed count, capacity, indexer, add, remove, lookup
 * and clear, each passing straight through to the list.
 */
using System.Collections.Generic;

#pragma warning disable 109
internal sealed class ItemListCollection
{
    private List<ItemList3> items;

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    public int Capacity
    {
        get
        {
            return items.Capacity;
        }
        // Setting a capacity below Count makes the list throw ArgumentOutOfRangeException.
        set
        {
            items.Capacity = value;
        }
    }

    public ItemList3 this[int index]
    {
        get
        {
            return items[index];
        }
        set
        {
            items[index] = value;
        }
    }

    public ItemListCollection()
    {
        items = new List<ItemList3>();
    }

    public ItemListCollection(int capacity)
    {
        items = new List<ItemList3>(capacity);
    }

    public void Add(ItemList3 item)
    {
        items.Add(item);
    }

    /// <summary>
    /// Only the first equal item is removed, and an absent item leaves the list unchanged; IndexOf
    /// returns -1 for such an item.
    /// </summary>
    public void Remove(ItemList3 item)
    {
        items.Remove(item);
    }

    public int IndexOf(ItemList3 item)
    {
        return items.IndexOf(item);
    }

    public void Clear()
    {
        items.Clear();
    }
}
