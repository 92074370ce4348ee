/*
 * Keeps an ordered list of Chunk items belonging to one sprẇ owner. Items can be looked up by
 * position or by matching a string against each item's ᜌ() result. CopyFrom creates a new Chunk
 * bound to this collection for every source item and passes the source item to ᜀ.
 */
using System.Collections;

internal class ColumnCollection : System.Collections.CollectionBase
{
    private sprẇ owner;

    internal ColumnCollection(sprẇ sheet)
    {
        owner = sheet;
    }

    internal void InsertItem(int index, Chunk column)
    {
        InnerList.Insert(index, column);
    }

    internal void CopyFrom(ColumnCollection source)
    {
        for (int i = 0; i < source.Count; i++)
        {
            Chunk col = source[i];
            Chunk item = new Chunk(this);
            item.ᜀ(col);
            InnerList.Add(item);
        }
    }

    public Chunk this[int index]
    {
        get
        {
            return (Chunk)InnerList[index];
        }
    }

    public Chunk this[string name]
    {
        get
        {
            // Scans in list order and returns the first match. Later duplicates are never reached.
            // Returns null when nothing matches.
            foreach (Chunk c in InnerList)
            {
                if (c.ᜌ() == name)
                {
                    return c;
                }
            }
            return null;
        }
    }

    internal int IndexOfName(string name)
    {
        for (int i = 0; i < InnerList.Count; i++)
        {
            Chunk item = (Chunk)InnerList[i];
            if (item.ᜌ() == name)
            {
                return i;
            }
        }
        // -1 means no item matched, which is also the result for an empty collection.
        return -1;
    }

    internal bool IsValid
    {
        get
        {
            // True as soon as any item's ᜅ() casts to a nonzero int; an empty collection gives
            // false.
            for (int i = 0; i < Count; i++)
            {
                if ((int)this[i].ᜅ() != 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    internal void AddItem(Chunk column)
    {
        InnerList.Add(column);
    }

    internal sprẇ Owner
    {
        get
        {
            return owner;
        }
    }
}
