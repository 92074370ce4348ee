/*
 * Holds a workbook's extended formats as an ordered list plus a dictionary from each format to an
 * equal stored instance, so Insert can hand back an existing equal entry instead of adding a
 * duplicate. The CollectionReordered overloads that take a list bring formats in from another
 * collection. They first map fonts and number formats into the owning workbook, then copy each
 * format, copying a referenced parent first when bj() is true, and record old-to-new positions.
 * CollectionReordered(int) removes one entry, detaches formats that pointed at it, merges those
 * that become equal and renumbers the rest. The dictionary has to follow the list on every add,
 * replace, removal and clear.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellFormatCollection : CollectionExtended<ExtendedFormat>, ICloneParent
{

    #region Fields
    /// <summary>
    /// Keyed by the formats themselves, so lookups rely on ExtendedFormat's equality and hash; the
    /// value is the listed instance that an equal key resolves to.
    /// </summary>
    private Dictionary<ExtendedFormat, ExtendedFormat> formatCache;
    #endregion

    internal CellFormatCollection(AppContext application, object parent) : base(application, parent)
    {
        formatCache = new Dictionary<ExtendedFormat, ExtendedFormat>();
    }

    #region Indexers
    public ExtendedFormat this[int index]
    {
        get
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index");

            return InnerList[index];
        }
    }

    /// <summary>
    /// Read from the first entry, so it throws when the collection is empty; Insert asks the
    /// incoming item instead while Count is 0.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get { return this[0].o(); }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Returns the instance the caller should keep, which may be an earlier equal entry rather than
    /// item; AddCopy and AddFormat use the returned object, not the one they passed in.
    /// </summary>
    public ExtendedFormat Insert(ExtendedFormat item)
    {
        if (item == null)
            throw new ArgumentNullException("item");

        bool addNew = true;
        // An equal format is already stored, so reuse it. The exception is the 97–2003 version
        // with a cached entry whose ag() is nonzero and below 15: then the incoming item is
        // appended as its own entry, and the cache still resolves to the earlier one.
        if (formatCache.ContainsKey(item))
        {
            ExtendedFormat original = item;
            item = formatCache[item];
            if (Workbook.Version == ExcelVersion.Version97to2003 && item.ag() != 0 && item.ag() < 15)
                item = original;
            else
                addNew = false;
        }
        else
        {
            XlsWorkbook book = Count > 0 ? Workbook : item.o();
            int maxCount = book.MaxXFCount;

            // The size limit is checked only on the uncached path, so reusing an equal entry never
            // fails on a full collection.
            if (Count >= maxCount)
                throw new ApplicationException("Too many extended formats.");

            formatCache.Add(item, item);
        }

        if (addNew)
        {
            // The value passed to d() is the current count, which is the slot the item is about to
            // occupy.
            item.d((ushort)List.Count);
            base.Add(item);
        }
        return item;
    }

    /// <summary>
    /// Appends every time, even when an equal format is cached, and does not check the size limit;
    /// the cache keeps resolving to the first equal entry.
    /// </summary>
    public ExtendedFormat Add(ExtendedFormat item)
    {
        if (item == null)
            throw new ArgumentNullException("item");

        if (!formatCache.ContainsKey(item))
            formatCache.Add(item, item);

        item.d((ushort)List.Count);
        base.Add(item);
        return item;
    }

    /// <summary>
    /// Returns the ag() value of whichever entry ends up representing item here. An item already
    /// sitting at the position its ag() names is returned as is. Otherwise a copy made by a(this)
    /// has its av() value translated through parentIndexes and is passed to Insert. The av() value
    /// stays unchanged when parentIndexes has no entry for it.
    /// </summary>
    public int AddCopy(ExtendedFormat item, Dictionary<int, int> parentIndexes)
    {
        if (item == null)
            throw new ArgumentNullException("item");

        if (parentIndexes == null)
            throw new ArgumentNullException("parentIndexes");

        int xfIndex = item.ag();
        if (xfIndex < Count && ReferenceEquals(this[xfIndex], item))
            return xfIndex;

        ExtendedFormat copy = item.a(this);
        int parentIndex = copy.av();
        if (parentIndexes.ContainsKey(parentIndex))
            parentIndex = parentIndexes[parentIndex];

        copy.e(parentIndex);
        copy = Insert(copy);
        return copy.ag();
    }

    /// <summary>
    /// Merges a collection from another workbook, found through collection[0].o(). All its fonts
    /// and number formats are added to this workbook first, yielding old-to-new maps that the copy
    /// then uses. Returns null, with fontIndexes null, when collection is this collection or is
    /// empty.
    /// </summary>
    public Dictionary<int, int> CollectionReordered(IList<ExtendedFormat> collection, out Dictionary<int, int> fontIndexes)
    {
        if (collection == null)
            throw new ArgumentNullException("collection");

        fontIndexes = null;
        if (ReferenceEquals(collection, this))
            return null;

        if (collection.Count == 0)
            return null;

        XlsWorkbook xfBook = collection[0].o();
        XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null)
            throw new ArgumentNullException("workbook");

        fontIndexes = workbook.InnerFonts.AddRange(xfBook.InnerFonts);
        Dictionary<int, int> formatIndexes = workbook.InnerFormats.a(xfBook.InnerFormats);
        return CollectionReordered(collection, fontIndexes, formatIndexes);
    }

    /// <summary>
    /// Like the overload above, but passes on only the distinct a7() and bm() values found in
    /// collection, not the source workbook's whole font and number format lists.
    /// </summary>
    public Dictionary<int, int> CollectionReordered(IList<ExtendedFormat> collection)
    {
        if (collection == null)
            throw new ArgumentNullException("collection");

        Dictionary<int, int> fontIndexes = GetWorkbookFontDic(collection);
        Dictionary<int, int> formatIndexes = GetWorkbookFormatDic(collection);
        return CollectionReordered(collection, fontIndexes, formatIndexes);
    }

    /// <summary>
    /// Follows the chain of av() references from xfInitial while bj() is true, appending each
    /// visited entry to xfCollection. usedIndexes stops the walk at any position already seen, so a
    /// cycle cannot recurse forever. Example: entry 20 has bj() true and av() 3, and entry 3 has
    /// bj() false; a call with 20 appends entry 20, then entry 3.
    /// </summary>
    public void CollectionReordered(Dictionary<int, object> usedIndexes, IList<ExtendedFormat> xfCollection, int xfInitial)
    {
        if (usedIndexes == null)
            throw new ArgumentNullException("usedIndexes");

        if (xfCollection == null)
            throw new ArgumentNullException("collection");

        if (usedIndexes.ContainsKey(xfInitial))
            return;

        usedIndexes.Add(xfInitial, null);
        ExtendedFormat xfInitialRecord = this[xfInitial];
        xfCollection.Add(xfInitialRecord);

        if (xfInitialRecord.bj())
            CollectionReordered(usedIndexes, xfCollection, xfInitialRecord.av());
    }

    /// <summary>
    /// Starts from a b0() result of the first entry and takes the right and bottom edge borders
    /// from the last entry, copying color and line style. Equal indexes just return a b0() result
    /// of that entry.
    /// </summary>
    public ExtendedFormat CreateMergedFormat(int firstIndex, int lastIndex)
    {
        if (firstIndex >= Count || firstIndex < 0)
            throw new ArgumentOutOfRangeException("firstIndex");

        if (lastIndex >= Count || lastIndex < 0)
            throw new ArgumentOutOfRangeException("lastIndex");

        if (firstIndex == lastIndex)
            return (ExtendedFormat)this[firstIndex].b0();

        ExtendedFormat first = this[firstIndex];
        ExtendedFormat last = this[lastIndex];
        ExtendedFormat result = (ExtendedFormat)first.b0();

        IBorder rightBorder;
        IBorder bottomBorder;
        // When last.z() is false, the edges come from the entry at last.av() instead of from last
        // itself.
        if (last.z())
        {
            rightBorder = last.aq()[BordersLineType.EdgeRight];
            bottomBorder = last.aq()[BordersLineType.EdgeBottom];
        }
        else
        {
            ExtendedFormat parent = this[last.av()];
            rightBorder = parent.aq()[BordersLineType.EdgeRight];
            bottomBorder = parent.aq()[BordersLineType.EdgeBottom];
        }

        IBorder border = result.aq()[BordersLineType.EdgeRight];
        border.OColor.a(rightBorder.OColor, true);
        border.LineStyle = rightBorder.LineStyle;

        border = result.aq()[BordersLineType.EdgeBottom];
        border.OColor.a(bottomBorder.OColor, true);
        border.LineStyle = bottomBorder.LineStyle;

        return result;
    }

    /// <summary>
    /// Removes the entry at startIndex and returns a map from old positions to new ones, with
    /// startIndex itself mapped to 0. Entries whose av() equals startIndex get e(0) and be(); any
    /// that then equal an earlier one are dropped and mapped to it. Returns null for an
    /// out-of-range index.
    /// </summary>
    public Dictionary<int, int> CollectionReordered(int startIndex)
    {
        int fontCount = Count;
        if (startIndex < 0 || startIndex >= fontCount)
            return null;

        SortedList<int, ExtendedFormat> listSorted = new SortedList<int, ExtendedFormat>();

        ExtendedFormat fontLocal = this[startIndex];

        // Taken out of the cache while its slot still holds it; the cache is keyed by value, so it
        // must go before the slot is nulled.
        formatCache.Remove(fontLocal);

        Dictionary<int, int> dicLog = new Dictionary<int, int>();

        // A null slot marks removal: the renumbering pass counts nulls to shift positions, and the
        // last loop deletes them.
        InnerList[startIndex] = null;

        dicLog[startIndex] = 0;

        for (int i = 0; i < fontCount; i++)
        {
            ExtendedFormat rec = this[i];

            if (rec == null || rec.av() != startIndex)
                continue;

            // Removed from the cache before e(0) and be() run, since they may change how the entry
            // compares and its old key could not be found afterwards.
            formatCache.Remove(rec);
            rec.e(0);
            rec.be();
            listSorted.Add(i, null);
        }

        // SortedList keys run in ascending position, so when two changed entries become equal the
        // lower one stays and the later one is nulled and mapped to it.
        int count = listSorted.Count;
        IList<int> indeces = listSorted.Keys;
        for (int i = 0; i < count; i++)
        {
            int key = indeces[i];
            ExtendedFormat rec = this[key];
            if (rec == null)
                continue;

            ExtendedFormat existing;
            if (formatCache.TryGetValue(rec, out existing))
            {
                listSorted[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                formatCache.Add(rec, rec);
                listSorted[key] = rec;
            }
        }

        // Example: entries 0–5, startIndex 2 removed and entry 4 merged into entry 1; positions 0,
        // 1, 3, 5 become 0, 1, 2, 3.
        fontCount = Count;
        int removed = 0;
        for (int i = 0; i < fontCount; i++)
        {
            ExtendedFormat rec = this[i];
            if (rec == null)
            {
                removed++;
                continue;
            }

            int newIndex = i - removed;
            dicLog.Add(i, newIndex);
            rec.d((ushort)newIndex);
        }

        // Each changed position is mapped to its surviving entry's ag(), read after the
        // renumbering above has run d().
        indeces = listSorted.Keys;
        for (int i = 0; i < count; i++)
        {
            int key = indeces[i];
            ExtendedFormat font = listSorted[key];
            dicLog[key] = font.ag();
        }

        // Rewrites each av() reference through the map, skipping the value 4095 and any value the
        // map lacks.
        for (int i = 0; i < fontCount; i++)
        {
            ExtendedFormat rec = this[i];
            if (rec == null)
                continue;

            int parentIndex = rec.av();
            if (parentIndex == 4095)
                continue;

            if (dicLog.ContainsKey(parentIndex))
                rec.e((ushort)dicLog[parentIndex]);
        }

        // Deleting while iterating: the bound and the counter step back together, so the entry
        // shifted into slot i is checked as well.
        for (int i = 0; i < fontCount; i++)
        {
            if (this[i] != null)
                continue;

            InnerList.RemoveAt(i);
            fontCount--;
            i--;
        }

        return dicLog;
    }

    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        CellFormatCollection clone = (CellFormatCollection)base.Clone(parent);
        IList<ExtendedFormat> list = clone.InnerList;
        int count = list.Count;

        // Each record in the cloned list gets its position in that list through d(i).
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat record = list[i];
            if (!formatCache.ContainsKey(record))
                formatCache.Add(record, record);
            record.d(i);
        }

        return clone;
    }

    /// <summary>
    /// Trims the list, sets to from the av() of every entry whose av() equals the workbook's
    /// MaxXFCount, and then forwards from to the workbook.
    /// </summary>
    public void UpdateXFIndexes(int from)
    {
        if (Count <= 0)
            return;

        XlsWorkbook workbook = this[0].o();
        int count_for_print_work = workbook.MaxXFCount;
        List<ExtendedFormat> list = InnerList;
        int nListCount = list.Count;
        if (nListCount >= from)
            list.RemoveRange(from - 1, nListCount - from);

        int nCount = Count;

        for (int i = 0; i < nCount; i++)
        {
            ExtendedFormat xf = list[i];
            if (xf.av() == count_for_print_work)
                xf.e(from);
        }

        workbook.UpdateXFIndexes(from);
    }

    /// <summary>
    /// Dictionary.Add throws if item is already a cache key, so the new item must not equal any
    /// other stored format.
    /// </summary>
    internal void Replace(int index, ExtendedFormat item)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException("index");

        if (item == null)
            throw new ArgumentNullException("item");

        ExtendedFormat record = this[index];

        formatCache.Remove(record);

        InnerList[index] = item;

        formatCache.Add(item, item);
    }

    private Dictionary<int, int> CollectionReordered(IList<ExtendedFormat> collection, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (collection == null)
            throw new ArgumentNullException("collection");

        if (fontIndexes == null)
            throw new ArgumentNullException("fontIndexes");

        if (formatIndexes == null)
            throw new ArgumentNullException("formatIndexes");

        int count = collection.Count;
        Dictionary<int, int> indexes = new Dictionary<int, int>(count);

        for (int i = 0; i < count; i++)
        {
            ExtendedFormat format = collection[i];
            int index = format.ag();
            // AddFormat can map several entries in one call by first pulling in referenced
            // entries, so each element is checked again before it is copied.
            if (!indexes.ContainsKey(index))
                AddFormat(format, indexes, fontIndexes, formatIndexes);
        }

        return indexes;
    }

    /// <summary>
    /// Copies one format from its own collection, format.u(), into this one. When bj() is true the
    /// entry at av() is copied first, recursively, so its new position can be written into the copy
    /// with e(). The r() values are remapped with j() through fontIndexes, which must contain the
    /// ad() value, and with i() through formatIndexes when it holds the c() value.
    /// </summary>
    private void AddFormat(ExtendedFormat format, Dictionary<int, int> indexes, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (format == null)
            throw new ArgumentNullException("format");

        if (indexes == null)
            throw new ArgumentNullException("indexes");

        CellFormatCollection source = format.u();
        int parentIndex = format.av();
        if (format.bj())
        {
            if (!indexes.ContainsKey(parentIndex))
                AddFormat(source[parentIndex], indexes, fontIndexes, formatIndexes);

            parentIndex = indexes[parentIndex];
        }

        int oldIndex = format.ag();
        ExtendedFormat copy = format.a(this);
        int numberFormatIndex = format.r().c();
        int fontIndex = format.r().ad();

        if (format.bj())
            copy.e(parentIndex);

        copy.r().j((ushort)fontIndexes[fontIndex]);

        if (formatIndexes != null && formatIndexes.ContainsKey(numberFormatIndex))
            copy.r().i((ushort)formatIndexes[numberFormatIndex]);

        // Insert may return an existing equal entry, and that entry's ag() is what gets recorded
        // against oldIndex.
        copy = Insert(copy);
        indexes.Add(oldIndex, copy.ag());
    }

    private Dictionary<int, int> GetWorkbookFontDic(IList<ExtendedFormat> collection)
    {
        if (collection == null)
            throw new ArgumentNullException("collection");

        // Used as a set of distinct a7() values; the stored values are never read.
        Dictionary<int, object> setFonts = new Dictionary<int, object>();

        int count = collection.Count;

        for (int i = 0; i < count; i++)
        {
            ExtendedFormat xf = collection[i];
            setFonts[xf.a7()] = -1;
        }

        XlsWorkbook xfBook = collection[0].o();

        XlsWorkbook workbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection seriesFonts = workbook.InnerFonts;
        return seriesFonts.AddRange(setFonts.Keys, xfBook.InnerFonts);
    }

    /// <summary>
    /// The cache is emptied together with the list; otherwise Insert would return formats that are
    /// no longer listed.
    /// </summary>
    protected override void OnClearComplete()
    {
        formatCache.Clear();
    }

    /// <summary>
    /// Gathers the distinct bm() values and has this workbook's number formats add those from the
    /// source workbook. An empty collection gives an empty map.
    /// </summary>
    private Dictionary<int, int> GetWorkbookFormatDic(IList<ExtendedFormat> collection)
    {
        if (collection == null)
            throw new ArgumentNullException("collection");

        int count = collection.Count;
        Dictionary<int, int> setFormats = new Dictionary<int, int>();
        if (count == 0)
            return setFormats;

        for (int i = 0; i < count; i++)
        {
            ExtendedFormat xf = collection[i];
            setFormats[xf.bm()] = -1;
        }

        XlsWorkbook xfBook = collection[0].o();
        XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        NumberFormatCollection seriesOp = workbook.InnerFormats;
        return seriesOp.a(setFormats, xfBook.InnerFormats);
    }
    #endregion
}
