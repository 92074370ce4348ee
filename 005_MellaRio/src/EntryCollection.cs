/*
 * Keeps an ordered list of PivotTableCache entries for one Workbook3 and hands out ids and indexes
 * from two counters. Adding or importing first looks for an entry with the same source names, so
 * the caller gets back an existing position or instance instead of a duplicate. Otherwise the new
 * entry gets the next id and the next index. Sheet deletions and moves are passed on to every
 * entry, and WriteTo streams each entry's record bytes in list order.
 */
using System;
using System.Collections;
using System.IO;

internal class EntryCollection : System.Collections.CollectionBase
{
    internal Workbook3 Owner;
    /// <summary>
    /// Incremented before use, so the first new entry gets id 1.
    /// </summary>
    internal int IdCounter;
    /// <summary>
    /// Can fall behind Count, because AddExisting adds entries without using it.
    /// </summary>
    internal int IndexCounter;

    internal EntryCollection(Workbook3 owner)
    {
        this.Owner = owner;
        this.IdCounter = 0;
        this.IndexCounter = 0;
    }

    /// <summary>
    /// Returns a list position, not an id.
    /// </summary>
    internal int AddName(string name, Worksheet4 sheet, bool reuseExisting)
    {
        PivotTableCache entry;

        if (reuseExisting)
        {
            int existing = this.FindIndex(DataSourceCode.Default, new string[] { name });

            if (existing != -1)
            {
                return existing;
            }
        }

        this.IdCounter++;

        entry = new PivotTableCache(this, DataSourceCode.Worksheet, new string[] { name }, null, false, this.IdCounter, sheet);

        return this.AppendEntry(entry);
    }

    /// <summary>
    /// The assigned Index and the returned position can differ: with IndexCounter 3 and 5 items
    /// already in the list, the entry gets Index 3 and the method returns 5.
    /// </summary>
    internal int AppendEntry(PivotTableCache entry)
    {
        entry.Index = this.IndexCounter++;

        this.InnerList.Add(entry);

        return this.Count - 1;
    }

    internal int FindOrAddEntry(DataSourceCode sourceType, string[] names, bool generatedItems, Options options)
    {
        // Matching here is only by source names, so any sourceType or options of an existing match
        // are kept as they are.
        int existing = this.FindIndex(DataSourceCode.Default, names);

        if (existing != -1)
        {
            return existing;
        }

        this.IdCounter++;

        PivotTableCache entry = new PivotTableCache(this, sourceType, names, options, generatedItems, this.IdCounter, null);

        return this.AppendEntry(entry);
    }

    public PivotTableCache this[int index]
    {
        get
        {
            return (PivotTableCache)this.InnerList[index];
        }
    }

    /// <summary>
    /// Matches an entry whose sources have the same count and the same names, in the same order. A
    /// null names array returns -1, and so does the first entry reached whose sources are null,
    /// even if a later entry would match.
    /// </summary>
    public int FindIndex(DataSourceCode sourceType, string[] names)
    {
        int position = -1;
        bool matches = false;

        foreach (PivotTableCache entry in this)
        {
            position++;

            if (entry.sources == null || names == null)
            {
                return -1;
            }

            matches = entry.sources.Length == names.Length;

            if (matches)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    if (!names[i].Equals(entry.sources[i].GetName()))
                    {
                        matches = false;

                        break;
                    }
                }
            }

            if (matches)
            {
                return position;
            }
        }

        return -1;
    }

    internal PivotTableCache ImportEntry(PivotTableCache source, Worksheet4 sheet)
    {
        // An entry that already belongs to this workbook is reused as is; only its rowIndex is
        // incremented.
        if (source.host.Owner == this.Owner)
        {
            ++source.rowIndex;

            return source;
        }

        int existing = this.FindIndex(source.sourceType, source.GetSourceNames());

        if (existing != -1)
        {
            ++this[existing].rowIndex;

            return this[existing];
        }

        this.IdCounter++;

        // No match was found, so a new entry gets the next id and copies the source's contents.
        PivotTableCache entry = new PivotTableCache(this, this.IdCounter, sheet);

        entry.CopyFrom(source);

        this.AppendEntry(entry);

        return entry;
    }

    internal void ApplyToEach(int index, int count, Worksheet4 sheet)
    {
        for (int i = 0; i < this.Count; i++)
        {
            this[i].ShiftSourcesOnDelete(index, count, sheet);
        }
    }

    internal void ApplyOtherToEach(int index, int count, Worksheet4 sheet)
    {
        for (int i = 0; i < this.Count; i++)
        {
            this[i].ShiftSourcesOnMove(index, count, sheet);
        }
    }

    /// <summary>
    /// Neither counter is touched, so the entry keeps whatever id and Index it already has.
    /// </summary>
    internal void AddExisting(PivotTableCache entry)
    {
        this.InnerList.Add(entry);
    }

    /// <summary>
    /// Returns the first entry whose cacheIndex equals id, or null if there is none.
    /// </summary>
    internal PivotTableCache FindById(int id)
    {
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            PivotTableCache entry = (PivotTableCache)this.InnerList[i];

            if (entry.cacheIndex == id)
            {
                return entry;
            }
        }

        return null;
    }

    /// <summary>
    /// Records are written back to back in list order, with nothing between them.
    /// </summary>
    internal void WriteTo(MemoryStream stream)
    {
        foreach (PivotTableCache entry in this)
        {
            byte[] bytes = entry.BuildRecordBytes();

            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
