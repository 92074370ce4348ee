/*
 * Keeps the workbook's cell formats in list order, paired with identityMap, which maps each format
 * to one stored instance under CellFormat's own equality. AddShared uses that map to hand back an
 * existing equal entry instead of appending a duplicate. Formats from another collection are
 * merged by remapping fonts and number formats first, then copying each format with its parent
 * copied before it, recursively. CompactSlots deletes one entry and returns an old-to-new position
 * map. ReplaceAt, CompactSlots and OnClearComplete each update identityMap along with the list,
 * and other changes must do the same.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Holds all xf records, which are available in the current spreadsheet/
internal partial class StyleCollection : CollectionExtended<CellFormat>, ICloneParent
{
    #region Constructors
    internal StyleCollection(ApplicationHost application, object parent)
      : base(application, parent)
    {
        // Created here so every member can use identityMap without a null check.
        identityMap = new Dictionary<CellFormat, CellFormat>();
    }
    #endregion
    #region Properties
    public new CellFormat this[int index]
    {
        get
        {
            // Reads InnerList directly and rejects negative values as well as values at or past
            // Count.
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
            return InnerList[index];
        }
    }
    #endregion

    internal XlsWorkbook Workbook
    {
        // Taken from the first entry, so it needs at least one item; on an empty collection the
        // indexer throws.
        get { return this[0].o(); }
    }

    public CellFormat AddShared(CellFormat format)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

        // Stays true when the format is new, and also in the one case where an equal stored entry
        // is deliberately not reused.
        bool append = true;
        if (identityMap.ContainsKey(format))
        {
            CellFormat original = format;
            format = identityMap[format];
            // For Version97to2003, a stored match whose ag() is nonzero and below 15 is not
            // shared: the caller's own instance is appended instead, and identityMap keeps the
            // older instance.
            if (Workbook.Version == MellaRio.ExcelVersion.Version97to2003 && format.ag() != 0 && format.ag() < 15)
                format = original;
            else
                append = false;
        }
        else
        {
            // When the collection is empty, Workbook would throw, so the workbook comes from the
            // argument's o().
            XlsWorkbook workbook = Count > 0 ? Workbook : format.o();
            if (Count >= workbook.MaxXFCount)
                throw new StyleException(RecordTableEnumerator.b("", 6));
            identityMap.Add(format, format);
        }

        if (append)
        {
            // d receives the position the format is about to take; with 10 items it gets 10 and is
            // appended at position 10.
            format.d((ushort)List.Count);
            base.Add(format);
        }
        return format;
    }

    /// <summary>
    /// Unlike AddShared, it always appends, even when an equal format is already stored, and it
    /// skips the MaxXFCount check; identityMap keeps the first equal instance.
    /// </summary>
    public CellFormat Register(CellFormat format)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        if (!identityMap.ContainsKey(format))
            identityMap.Add(format, format);
        format.d((ushort)List.Count);
        base.Add(format);
        return format;
    }

    public int ResolveIndex(CellFormat format, Dictionary<int, int> indexMap)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        if (indexMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        int index = format.ag();
        // If ag() already points at this very instance here, no copy is made.
        if (index < Count && ReferenceEquals(this[index], format))
            return index;

        // Otherwise a copy made by a(this) has its av() value translated through indexMap; values
        // with no key are kept. The copy is then shared, so the result may be an existing entry's
        // position.
        CellFormat copy = format.a((object)this);
        int parentIndex = copy.av();
        if (indexMap.ContainsKey(parentIndex))
            parentIndex = indexMap[parentIndex];
        copy.e(parentIndex);
        copy = AddShared(copy);
        return copy.ag();
    }

    public Dictionary<int, int> MergeStyles(IList<CellFormat> source, out Dictionary<int, int> fontIndexes)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        fontIndexes = null;
        // Merging a collection into itself, or merging nothing, returns null and leaves
        // fontIndexes null.
        if (source == this)
            return null;
        if (source.Count == 0)
            return null;

        CellFormat first = source[0];
        XlsWorkbook sourceWorkbook = first.o();
        XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

        // All fonts and number formats of the source workbook are carried over, not only those the
        // source styles use.
        fontIndexes = workbook.InnerFonts.AddRange(sourceWorkbook.InnerFonts);
        Dictionary<int, int> formatIndexes = workbook.InnerFormats.a(sourceWorkbook.InnerFormats);
        return MapStyles(source, fontIndexes, formatIndexes);
    }

    public Dictionary<int, int> BuildStyleMap(IList<CellFormat> source)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        // Unlike MergeStyles, only the fonts and number formats referenced by the source items are
        // carried over.
        Dictionary<int, int> fontIndexes = MapFonts(source);
        Dictionary<int, int> formatIndexes = MapFormats(source);
        return MapStyles(source, fontIndexes, formatIndexes);
    }

    public void CollectItems(Dictionary<int, object> visited, IList<CellFormat> items, int index)
    {
        if (visited == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (items == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        // The visited keys stop repeated or circular av() chains.
        if (visited.ContainsKey(index))
            return;

        visited.Add(index, null);
        CellFormat format = this[index];
        items.Add(format);
        // The walk follows av() for as long as bj() holds, so items end up in order from the start
        // entry through its ancestors.
        if (format.bj())
            CollectItems(visited, items, format.av());
    }

    public CellFormat CopyBorders(int targetIndex, int sourceIndex)
    {
        if (targetIndex >= Count || targetIndex < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10));
        if (sourceIndex >= Count || sourceIndex < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10));
        // With equal indices there is nothing to copy, so the b0() result of the target is
        // returned unchanged.
        if (targetIndex == sourceIndex)
            return (CellFormat)this[targetIndex].b0();

        CellFormat target = this[targetIndex];
        CellFormat source = this[sourceIndex];
        CellFormat result = (CellFormat)target.b0();
        // When z() is false on the source, the borders are read from the entry at its av()
        // instead.
        CellFormat borderSource = source.z() ? source : this[source.av()];
        IBorder right = borderSource.aq()[MellaRio.BordersLineType.EdgeRight];
        IBorder bottom = borderSource.aq()[MellaRio.BordersLineType.EdgeBottom];

        // Color and line style of the right and bottom edges go onto the object returned by the
        // target's b0(), not onto the stored target entry.
        IBorder border = result.aq()[MellaRio.BordersLineType.EdgeRight];
        border.OColor.a(right.OColor, true);
        border.LineStyle = right.LineStyle;
        border = result.aq()[MellaRio.BordersLineType.EdgeBottom];
        border.OColor.a(bottom.OColor, true);
        border.LineStyle = bottom.LineStyle;
        return result;
    }

    /// <summary>
    /// Deletes an xf from the list of xfs.
    /// </summary>
    public Dictionary<int, int> CompactSlots(int index)
    {
        int count = Count;
        if (index < 0 || index >= count)
            return null;

        MellaRio.Core.Spreadsheet.Silverlight.SortedList<int, CellFormat> orphans = new MellaRio.Core.Spreadsheet.Silverlight.SortedList<int, CellFormat>();
        CellFormat format = this[index];
        identityMap.Remove(format);
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        // The slot is nulled rather than removed so positions stay stable until the final loop,
        // and anything that referred to the deleted entry is mapped to 0.
        InnerList[index] = null;
        indexMap[index] = 0;

        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
                continue;
            // Entries whose av() named the deleted entry get e(0) and be(), and are taken out of
            // identityMap because that change can make them equal to another entry.
            if (format.av() == index)
            {
                identityMap.Remove(format);
                format.e(0);
                format.be();
                orphans.Add(i, null);
            }
        }

        int orphanCount = orphans.Count;
        IList<int> keys = orphans.Keys;
        for (int i = 0; i < orphanCount; i++)
        {
            int key = keys[i];
            format = this[key];
            if (format == null)
                continue;
            CellFormat existing;
            // Orphans are handled in ascending position. One that now equals a stored format is
            // nulled and replaced in orphans by that stored instance; otherwise it becomes the
            // stored instance.
            if (identityMap.TryGetValue(format, out existing))
            {
                orphans[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                identityMap.Add(format, format);
                orphans[key] = format;
            }
        }

        count = Count;
        int removed = 0;
        // The list still holds its nulls, so each survivor's new position is its old one minus the
        // nulls before it. Example: five entries, position 1 deleted and position 3 merged into 2,
        // gives 0→0, 2→1 and 4→2.
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
            {
                removed++;
                continue;
            }
            int newIndex = i - removed;
            indexMap.Add(i, newIndex);
            format.d((ushort)newIndex);
        }

        keys = orphans.Keys;
        // Orphan positions are mapped to the renumbered ag() of their chosen instance, so in the
        // example 3→1.
        for (int i = 0; i < orphanCount; i++)
        {
            int key = keys[i];
            format = orphans[key];
            indexMap[key] = format.ag();
        }

        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
                continue;
            int parentIndex = format.av();
            // Parent values of 4095, and values with no key in the map, are left as they are.
            if (parentIndex == 4095 || !indexMap.ContainsKey(parentIndex))
                continue;
            format.e((ushort)indexMap[parentIndex]);
        }

        // Nulls are removed last; count and i step back so the shifted next item is not skipped.
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
            {
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }
        return indexMap;
    }

    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        // Each item of the clone gets d with its position, and any item not yet a key is added to
        // identityMap.
        StyleCollection result = (StyleCollection)base.Clone(parent);
        List<CellFormat> items = result.InnerList;
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            CellFormat format = items[i];
            if (!identityMap.ContainsKey(format))
                identityMap.Add(format, format);
            format.d(i);
        }
        return result;
    }

    public void TrimStyles(int maxCount)
    {
        if (Count <= 0)
            return;

        XlsWorkbook workbook = this[0].o();
        int maxXFCount = workbook.MaxXFCount;
        List<CellFormat> items = InnerList;
        int itemCount = items.Count;
        // Example: 10 items and maxCount 8 gives a removal of 2 items starting at position 7,
        // leaving 8.
        if (itemCount >= maxCount)
            items.RemoveRange(maxCount - 1, itemCount - maxCount);

        int count = Count;
        // Entries whose av() equals the workbook's MaxXFCount get e(maxCount) before the
        // workbook's own update with maxCount.
        for (int i = 0; i < count; i++)
        {
            CellFormat format = items[i];
            if (format.av() == maxXFCount)
                format.e(maxCount);
        }
        workbook.UpdateXFIndexes(maxCount);
    }

    internal void ReplaceAt(int index, CellFormat format)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12));
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

        CellFormat previous = this[index];
        // The old instance leaves identityMap before the new one is added; the Add throws if an
        // equal format is already a key. d is not called on the new format.
        identityMap.Remove(previous);
        InnerList[index] = format;
        identityMap.Add(format, format);
    }

    /// <summary>
    /// Creates a dictionary (old xf index, new xf index)
    /// </summary>
    /// <param name="source"></param>
    /// <param name="fontIndexes"></param>
    /// <param name="formatIndexes"></param>
    /// <returns></returns>
    private Dictionary<int, int> MapStyles(IList<CellFormat> source, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (fontIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (formatIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));

        int count = source.Count;
        Dictionary<int, int> result = new Dictionary<int, int>(count);
        for (int i = 0; i < count; i++)
        {
            CellFormat format = source[i];
            int index = format.ag();
            // Items whose ag() is already a key are skipped, either because they were mapped
            // earlier as a parent or because they repeat an earlier item.
            if (!result.ContainsKey(index))
                MapStyle(format, result, fontIndexes, formatIndexes);
        }
        return result;
    }

    private void MapStyle(CellFormat format, Dictionary<int, int> styleIndexes, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (styleIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        StyleCollection source = format.u();
        int parentIndex = format.av();
        // The parent is mapped first, through recursion on the source collection from u(), so its
        // new position is known before the child is copied.
        if (format.bj())
        {
            if (!styleIndexes.ContainsKey(parentIndex))
                MapStyle(source[parentIndex], styleIndexes, fontIndexes, formatIndexes);
            parentIndex = styleIndexes[parentIndex];
        }

        int index = format.ag();
        CellFormat copy = format.a((object)this);
        int formatIndex = format.r().b();
        int fontIndex = format.r().ab();
        if (format.bj())
            copy.e(parentIndex);

        // fontIndexes must contain the font value, or the lookup throws; a number-format value
        // with no key in formatIndexes is kept unchanged.
        copy.r().i((ushort)fontIndexes[fontIndex]);
        if (formatIndexes != null && formatIndexes.ContainsKey(formatIndex))
        {
            formatIndex = formatIndexes[formatIndex];
            copy.r().h((ushort)formatIndex);
        }

        copy = AddShared(copy);
        // Keyed by the source item's ag(), and the value is the position of the entry actually
        // stored, which may be an existing equal one.
        styleIndexes.Add(index, copy.ag());
    }

    private Dictionary<int, int> MapFonts(IList<CellFormat> source)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

        Dictionary<int, object> usedFonts = new Dictionary<int, object>();
        int count = source.Count;
        for (int i = 0; i < count; i++)
        {
            CellFormat format = source[i];
            // Only the distinct a7() values matter; the stored -1 is never read.
            usedFonts[format.a7()] = -1;
        }

        CellFormat first = source[0];
        XlsWorkbook sourceWorkbook = first.o();
        // The fonts collection is given just those keys and the source workbook's fonts, and
        // returns its mapping.
        XlsWorkbook workbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fonts = workbook.InnerFonts;
        return fonts.AddRange(usedFonts.Keys, sourceWorkbook.InnerFonts);
    }

    protected override void OnClearComplete()
    {
        // Keeps identityMap empty together with the list, so later AddShared calls do not return
        // formats that are no longer stored.
        identityMap.Clear();
    }

    /// <summary>
    /// Creates a dictionary (old format index, new format index)
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    private Dictionary<int, int> MapFormats(IList<CellFormat> source)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        int count = source.Count;
        Dictionary<int, int> usedFormats = new Dictionary<int, int>();
        // An empty source returns an empty map without looking up either workbook.
        if (count == 0)
            return usedFormats;

        for (int i = 0; i < count; i++)
        {
            CellFormat format = source[i];
            // Distinct bm() values are collected as keys; the -1 values are placeholders passed
            // along to the formats collection.
            usedFormats[format.bm()] = -1;
        }

        CellFormat first = source[0];
        XlsWorkbook sourceWorkbook = first.o();
        XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        FormatCollection formats = workbook.InnerFormats;
        return formats.a((System.Collections.IDictionary)usedFormats, sourceWorkbook.InnerFormats);
    }
}
