/*
 * Holds the BoundsSource entries of one RangeCell in ascending abcs order and hands them out by
 * key. Lookups first try the entry whose index equals the key, which hits when keys run densely
 * from zero. When that misses, they fall back to a recursive halving search, and the get-or-add
 * path inserts new entries where the order stays intact. TruncateAt trims the list to a length
 * derived from the owner's formula records.
 */
using System;
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal partial class NodeCollection
{
    /// <summary>
    /// Kept sorted by abcs with no duplicate keys; the halving searches give wrong answers if
    /// anything writing here breaks that order.
    /// </summary>
    internal ArrayList Entries = new ArrayList();

    /// <summary>
    /// Passed to every BoundsSource this collection creates and queried by GetTotalCount and
    /// GetEntry.
    /// </summary>
    private RangeCell owner;

    internal NodeCollection(RangeCell owner)
    {
        this.owner = owner;
    }

    public IEnumerator GetEnumerator()
    {
        return this.Entries.GetEnumerator();
    }

    public void Clear()
    {
        this.Entries.Clear();
    }

    /// <summary>
    /// Removes by abcs value, not by position: the first match is dropped and the scan stops; an
    /// absent key changes nothing.
    /// </summary>
    public void RemoveAt(int key)
    {
        for (int i = 0; i < this.Entries.Count; i++)
        {
            BoundsSource entry = (BoundsSource)this.Entries[i];
            if (entry.abcs == key)
            {
                this.Entries.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Returns zero without a formula; otherwise counts the formula's records. When rop() is true,
    /// records with hdg false are not counted, and a HeaderRow or TotalRow owner adds one. Five
    /// records, two lacking hdg, under rop() give three, or four for a header row.
    /// </summary>
    public int GetTotalCount()
    {
        int total = 0;
        if (this.owner.GetFormula() == null)
        {
            return total;
        }

        bool flag = false;
        ArrayList records = this.owner.GetFormula().__n5feceb66ffc86f38d952786c(true, this.owner.GetRowTable().akse().roh(), ref flag);
        total += records.Count;

        if (this.owner.GetRowTable().akse().rop())
        {
            for (int i = 0; i < records.Count; i++)
            {
                CellRecord2 record = (CellRecord2)records[i];
                if (!record.hdg)
                {
                    total--;
                }
            }
        }

        if (this.owner.GetCellKind() == RecordKind.HeaderRow || this.owner.GetCellKind() == RecordKind.TotalRow)
        {
            total++;
        }

        return total;
    }

    /// <summary>
    /// A newly created entry also gets the owner's DrawingList through abea().flw, but only when
    /// PeekDrawingList returns one; existing entries come back untouched.
    /// </summary>
    public BoundsSource GetEntry(int key)
    {
        bool created;
        BoundsSource entry = this.GetOrAdd(key, out created);
        if (created && this.owner.PeekDrawingList() != null)
        {
            entry.abea().flw(this.owner.DrawingList);
        }

        return entry;
    }

    /// <summary>
    /// Linear scan: places source before the first larger key, replaces an equal key in place, or
    /// appends when every key is smaller.
    /// </summary>
    internal void InsertSorted(BoundsSource source)
    {
        int i;
        for (i = 0; i < this.Entries.Count; i++)
        {
            BoundsSource entry = (BoundsSource)this.Entries[i];
            if (entry.abcs > source.abcs)
            {
                this.Entries.Insert(i, (object)source);
                return;
            }

            if (entry.abcs == source.abcs)
            {
                this.Entries[i] = (object)source;
                return;
            }
        }

        this.Entries.Add((object)source);
    }

    /// <summary>
    /// Same get-or-add as GetEntry, minus the drawing-list step.
    /// </summary>
    internal BoundsSource GetOrCreate(int key)
    {
        bool created;
        BoundsSource result = this.GetOrAdd(key, out created);
        return result;
    }

    /// <summary>
    /// created ends false only when an existing entry is returned. The index shortcut only confirms
    /// a match; a miss falls through to the full-range search.
    /// </summary>
    private BoundsSource GetOrAdd(int key, out bool created)
    {
        created = true;
        if (this.Entries.Count == 0)
        {
            BoundsSource added = new BoundsSource(this.owner, key);
            this.Entries.Add((object)added);
            return added;
        }

        if (this.Entries.Count > key)
        {
            BoundsSource direct = (BoundsSource)this.Entries[key];
            if (key == direct.abcs)
            {
                created = false;
                return direct;
            }
        }

        return this.GetOrAdd(key, 0, this.Entries.Count - 1, out created);
    }

    /// <summary>
    /// Searches low..high, comparing ends and middle, then recurses into the entries strictly
    /// between those already compared. With keys [0,1,2,5,9] and key 3, the shortcut sees 5 at
    /// index 3, range 0..4 has middle 2 holding 2, recursion into 3..3 meets 5, and 3 is inserted
    /// at index 3.
    /// </summary>
    private BoundsSource GetOrAdd(int key, int low, int high, out bool created)
    {
        created = true;
        int span = high - low;

        if (span == 0)
        {
            BoundsSource only = (BoundsSource)this.Entries[low];
            if (key <= only.abcs)
            {
                if (key == only.abcs)
                {
                    created = false;
                    return only;
                }

                BoundsSource before = new BoundsSource(this.owner, key);
                this.Entries.Insert(low, (object)before);
                return before;
            }

            BoundsSource after = new BoundsSource(this.owner, key);
            // A range that stops short of the list's end was cut off by an entry already known to
            // exceed the key, so inserting right after high keeps the order.
            if (high != this.Entries.Count - 1)
            {
                this.Entries.Insert(high + 1, (object)after);
            }
            else
            {
                this.Entries.Add((object)after);
            }

            return after;
        }

        BoundsSource first = (BoundsSource)this.Entries[low];
        BoundsSource last = (BoundsSource)this.Entries[high];

        if (key > last.abcs)
        {
            BoundsSource appended = new BoundsSource(this.owner, key);
            if (high != this.Entries.Count - 1)
            {
                this.Entries.Insert(high + 1, (object)appended);
            }
            else
            {
                this.Entries.Add((object)appended);
            }

            return appended;
        }

        if (key == last.abcs)
        {
            created = false;
            return last;
        }

        if (key <= first.abcs)
        {
            if (key == first.abcs)
            {
                created = false;
                return first;
            }

            BoundsSource leading = new BoundsSource(this.owner, key);
            this.Entries.Insert(low, (object)leading);
            return leading;
        }

        if (span == 1)
        {
            BoundsSource between = new BoundsSource(this.owner, key);
            this.Entries.Insert(high, (object)between);
            return between;
        }

        int middle = (high + low) / 2;
        BoundsSource pivot = (BoundsSource)this.Entries[middle];

        if (key == pivot.abcs)
        {
            created = false;
            return pivot;
        }

        // When no entries lie strictly between the key's bounds, the new entry goes next to the
        // larger one instead of recursing.
        if (key < pivot.abcs)
        {
            if (middle - low != 1)
            {
                return this.GetOrAdd(key, low + 1, middle - 1, out created);
            }

            BoundsSource lower = new BoundsSource(this.owner, key);
            this.Entries.Insert(middle, (object)lower);
            return lower;
        }

        if (high - middle != 1)
        {
            return this.GetOrAdd(key, middle + 1, high - 1, out created);
        }

        BoundsSource upper = new BoundsSource(this.owner, key);
        this.Entries.Insert(high, (object)upper);
        return upper;
    }

    internal int Count
    {
        get { return this.Entries.Count; }
    }

    /// <summary>
    /// Read-only counterpart of GetOrAdd with the same shortcut and halving, returning null for an
    /// empty list or an absent key.
    /// </summary>
    internal BoundsSource FindExisting(int key)
    {
        if (this.Entries.Count == 0)
        {
            return null;
        }

        if (this.Entries.Count > key)
        {
            BoundsSource direct = (BoundsSource)this.Entries[key];
            if (direct.abcs == key)
            {
                return direct;
            }
        }

        return this.Find(key, 0, this.Entries.Count - 1);
    }

    private BoundsSource Find(int key, int low, int high)
    {
        int span = high - low;

        if (span == 0)
        {
            BoundsSource only = (BoundsSource)this.Entries[low];
            return key == only.abcs ? only : null;
        }

        BoundsSource first = (BoundsSource)this.Entries[low];
        BoundsSource last = (BoundsSource)this.Entries[high];

        if (span == 1)
        {
            if (key == first.abcs)
            {
                return first;
            }

            return key == last.abcs ? last : null;
        }

        if (key > last.abcs)
        {
            return null;
        }

        if (key == last.abcs)
        {
            return last;
        }

        if (key <= first.abcs)
        {
            return key == first.abcs ? first : null;
        }

        int middle = (high + low) / 2;
        BoundsSource pivot = (BoundsSource)this.Entries[middle];

        if (key == pivot.abcs)
        {
            return pivot;
        }

        if (key < pivot.abcs)
        {
            if (middle - low != 1)
            {
                return this.Find(key, low + 1, middle - 1);
            }

            return null;
        }

        if (high - middle != 1)
        {
            return this.Find(key, middle + 1, high - 1);
        }

        return null;
    }

    internal BoundsSource GetAt(int index)
    {
        BoundsSource result = (BoundsSource)this.Entries[index];
        return result;
    }

    /// <summary>
    /// Trims by position, not key: keeps the first GetTotalCount() entries, so eight entries and a
    /// total of three leave indices 0 to 2.
    /// </summary>
    internal void TruncateAt()
    {
        int total = GetTotalCount();
        if (total < this.Entries.Count)
        {
            this.Entries.RemoveRange(total, this.Entries.Count - total);
        }
    }

    /// <summary>
    /// Appends without clearing, so the result stays ordered only if the existing keys sit below
    /// those of other. Each copy is added under this owner before abde is called with its source.
    /// </summary>
    internal void CopyFrom(NodeCollection other)
    {
        for (int i = 0; i < other.Count; i++)
        {
            BoundsSource source = (BoundsSource)other.Entries[i];
            BoundsSource copy = new BoundsSource(this.owner, source.abcs);
            this.Entries.Add((object)copy);
            copy.abde(source);
        }
    }
}
