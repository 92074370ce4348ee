/*
 * Holds CellData items for a WorkbookContext2 owner, and each item is created against this
 * collection. Add keeps items whose akvb() is false ahead of those where it is true, GetOrCreate
 * grows the list on demand, and HasVisible and FindFirst search by akvb().
 */
using System;

internal class StyleCollection : System.Collections.CollectionBase
{
    WorkbookContext2 owner;

    internal StyleCollection(WorkbookContext2 rows)
    {
        this.owner = rows;
    }

    internal void AddRange(StyleCollection other)
    {
        for (int i = 0; i < other.Count; i++)
        {
            // Each source item gets a new CellData tied to this collection, which is then passed
            // to akur together with the source item.
            CellData item = new CellData(this);
            item.akur(other.ItemAt(i));
            this.InnerList.Add(item);
        }
    }

    internal WorkbookContext2 GetOwner()
    {
        return owner;
    }

    public CellData ItemAt(int index)
    {
        return (CellData)this.InnerList[index];
    }

    internal CellData GetOrCreate(int index)
    {
        // Pads the list until index is valid: with Count 2 and index 4, this loop adds two items
        // and the next loop adds one, giving Count 5.
        while (index > Count)
        {
            CellData item = new CellData(this);
            this.InnerList.Add(item);
        }
        while (index >= Count)
        {
            this.InnerList.Add(new CellData(this));
        }
        return ItemAt(index);
    }

    internal int Add(CellData prow)
    {
        if (!prow.akvb())
        {
            int index = 0;
            while (index < this.InnerList.Count)
            {
                CellData item = (CellData)this.InnerList[index];
                if (item.akvb())
                {
                    this.InnerList.Insert(index, prow);
                    // The returned Count - 1 is the last position, which matches prow's position
                    // only when prow is appended.
                    return this.Count - 1;
                }
                index++;
            }
        }
        this.InnerList.Add(prow);
        return this.Count - 1;
    }

    internal void Insert(int index, CellData row)
    {
        this.InnerList.Insert(index, row);
    }

    internal bool HasVisible()
    {
        foreach (CellData item in this)
        {
            if (item.akvb())
                return true;
        }
        return false;
    }

    internal CellData FindFirst(bool value)
    {
        foreach (CellData item in this)
        {
            if (value == item.akvb())
                return item;
        }
        return null;
    }

    internal void Remove(CellData item)
    {
        this.InnerList.Remove(item);
    }

    internal StyleCollection Clone(bool deep)
    {
        StyleCollection copy = new StyleCollection(owner);
        return copy;
    }
}
