/*
 * Keeps an ordered list of CellReference2 items for one CellEntry3 owner, with lookup by position
 * or by name, reordering helpers and a count of items whose ogb() is true. Accept sends each item
 * to a sink through one shared Writer2, then adds entries built from the owner's qms.atcs bit
 * flags.
 */
using System;
using System.Collections;

internal class ElementList
{
    internal CellEntry3 Owner;

    internal ArrayList Items;

    internal ElementList(CellEntry3 owner)
    {
        Owner = owner;
        Items = new ArrayList();
    }

    internal int AddItem(CellReference2 item)
    {
        Items.Add(item);
        // Returns the new item's index; adding to a list of 3 gives 3.
        return checked(Count - 1);
    }

    public CellReference2 this[int index]
    {
        get
        {
            return (CellReference2)Items[index];
        }
    }

    public CellReference2 this[string name]
    {
        get
        {
            // The first match wins, and items whose ogh() is null match only a null name.
            for (int i = 0; i < Count; i++)
            {
                object itemName = this[i].ogh();
                if (itemName != null)
                {
                    if (itemName.ToString().Equals(name))
                    {
                        return this[i];
                    }
                }
                else if (name == null)
                {
                    return this[i];
                }
            }
            return null;
        }
    }

    public int Count
    {
        get
        {
            return Items.Count;
        }
    }

    internal void RemoveAt(int index)
    {
        Items.RemoveAt(index);
    }

    internal int CountActive()
    {
        int num = 0;
        foreach (CellReference2 item in Items)
        {
            if (item.ogb())
            {
                num++;
            }
        }
        return num;
    }

    public void Swap(int first, int second)
    {
        object value = Items[second];
        object value2 = Items[first];
        Items[second] = value2;
        Items[first] = value;
    }

    internal void CopyItem(int from, int to)
    {
        object value = Items[from];
        Items.Insert(to, value);
        // Inserting at `to` shifts the original one place right when `to` is not after `from`, so
        // it is removed at from + 1.
        Items.RemoveAt(checked(from + 1));
    }

    internal void MoveItem(int from, int to)
    {
        object value = Items[from];
        Items.Insert(to, value);
        // The original stays at `from` only when `to` is greater than `from`.
        Items.RemoveAt(from);
    }

    internal void Accept(ByteSink sink)
    {
        Writer2 writer = new Writer2();
        foreach (CellReference2 item in Items)
        {
            writer.qlv(item);
            writer.__n5feceb66ffc86f38d952786c(sink);
        }

        CellEntry3 owner = Owner;
        // With qns() true and bit 0 set, a single entry numbered 1 is written and nothing more.
        if (owner.qns() && (owner.qms.atcs & 1) != 0)
        {
            writer.qlv(1, 0, 65535, null);
            writer.__n5feceb66ffc86f38d952786c(sink);
            return;
        }

        if (owner.qno(default(BorderEdges2)))
        {
            return;
        }

        ushort flags = owner.qms.atcs;
        // Each set bit from 1 to 13 writes an entry numbered one higher; bit 3 set writes 4.
        for (int num = 1; num < 14; num++)
        {
            if ((flags >> num & 1) != 0)
            {
                writer.qlv(checked((short)(num + 1)), 0, 65535, null);
                writer.__n5feceb66ffc86f38d952786c(sink);
            }
        }
    }
}
