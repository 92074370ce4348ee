internal partial class ExtendedFormatCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<ExtendedFormat>, MellaRio.Core.ICloneParent
{
    internal ExtendedFormatCollection(RecordContainer container, object parent)
        : base(container, parent)
    {
        itemLookup = new System.Collections.Generic.Dictionary<ExtendedFormat, ExtendedFormat>();
    }
    /// <summary>
    /// Returns the stored entry for an index from 0 to Count - 1 and throws otherwise. During
    /// CompactIndexes some slots are temporarily null, so callers inside that method must check for
    /// null.
    /// </summary>
    public ExtendedFormat this[int index]
    {
        get
        {
            if (index < Count && index >= 0)
            {
                return InnerList[index];
            }
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
    }
    /// <summary>
    /// Taken from the first entry, so reading this on an empty collection goes through the indexer
    /// and throws ArgumentOutOfRangeException; Attach avoids this by asking the incoming item
    /// instead when Count is 0.
    /// </summary>
    internal MellaRio.Core.Spreadsheet.XlsWorkbook Workbook
    {
        get
        {
            return this[0].__n8527a891e224136950ff32ca();
        }
    }
    /// <summary>
    /// Adds a format unless an equal one is already stored, and returns the instance callers should
    /// use from then on. In every path it may also count one more use in the workbook's bamo
    /// dictionary, keyed by the jev value of the returned item.
    /// </summary>
    public ExtendedFormat Attach(ExtendedFormat item)
    {
        if (item == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        bool addToList = true;
        // itemLookup compares by the format's own equality, so a different object with the same
        // settings is found here and the stored instance replaces it.
        if (itemLookup.ContainsKey(item))
        {
            ExtendedFormat original = item;
            item = itemLookup[item];
            // The stored instance is reused unless the workbook is Version97to2003 and that
            // instance's jev value is between 1 and 14. Example: stored jev 20 returns the stored
            // item and adds nothing, while stored jev 3 in a 97-2003 workbook appends the passed
            // item as a new entry; that entry is not put into itemLookup, which keeps pointing at
            // the first instance.
            if (Workbook.Version != MellaRio.ExcelVersion.Version97to2003 || item.jev() == 0 || item.jev() >= 15)
            {
                addToList = false;
            }
            else
            {
                item = original;
            }
        }
        else
        {
            MellaRio.Core.Spreadsheet.XlsWorkbook workbook;
            // The Workbook property needs entry 0, so the first item ever attached supplies its
            // own workbook.
            if (Count > 0)
            {
                workbook = Workbook;
            }
            else
            {
                workbook = item.__n8527a891e224136950ff32ca();
            }
            // Refuses to grow past the workbook's MaxXFCount. Only brand-new values are checked
            // here; the 97-2003 duplicate path above appends without this check.
            if (Count >= workbook.MaxXFCount)
            {
                throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            }
            itemLookup.Add(item, item);
        }
        if (addToList)
        {
            // jeo gets the position the item is about to take in the list; the cast through ushort
            // wraps positions above 65535.
            item.jeo((int)(ushort)List.Count);
            base.Add(item);
        }
        // An existing counter is always incremented, but a new counter is only created when the
        // item was actually added. A reused item with no counter therefore stays uncounted.
        System.Collections.Generic.IDictionary<int, int> usage = item.__n8527a891e224136950ff32ca().bamo;
        int useCount;
        if (usage.TryGetValue(item.jev(), out useCount))
        {
            usage[item.jev()] = useCount + 1;
        }
        else if (addToList)
        {
            usage.Add(item.jev(), 1);
        }
        return item;
    }
    /// <summary>
    /// Unlike Attach, this always appends, even when an equal format exists. It does no MaxXFCount
    /// check and touches no usage counters. When the value is already known, itemLookup keeps the
    /// earlier instance.
    /// </summary>
    public ExtendedFormat Append(ExtendedFormat item)
    {
        if (item == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        if (!itemLookup.ContainsKey(item))
        {
            itemLookup.Add(item, item);
        }
        item.jeo((int)(ushort)List.Count);
        base.Add(item);
        return item;
    }
    /// <summary>
    /// Returns the item's jev value directly when the item already sits in this collection at that
    /// position. Otherwise it copies the item into this collection, remaps the copy's jex value
    /// through parentMap, and attaches the copy. Attaching may return an existing equal entry,
    /// whose jev value is then returned.
    /// </summary>
    public int ResolveIndex(ExtendedFormat item, System.Collections.Generic.Dictionary<int, int> parentMap)
    {
        if (item == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        if (parentMap == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        int index = item.jev();
        // Identity, not equality, is checked, so an equal format belonging to another collection
        // still takes the copy path.
        if (Count > index && object.ReferenceEquals(this[index], item))
        {
            return index;
        }
        ExtendedFormat copy = item.__n5feceb66ffc86f38d952786c(this);
        int parentIndex = copy.jex();
        // A jex value missing from parentMap is kept unchanged on the copy.
        if (parentMap.ContainsKey(parentIndex))
        {
            parentIndex = parentMap[parentIndex];
        }
        copy.jey(parentIndex);
        copy = Attach(copy);
        return copy.jev();
    }
    /// <summary>
    /// Returns null, with fontMap also null, when asked to merge the collection into itself or when
    /// given an empty list. Otherwise every font and number format of the source workbook (taken
    /// from items[0]) is merged into the target workbook, and the resulting font and format maps
    /// drive CopyItems. The returned map goes from old item jev values to new positions here.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int> MergeResources(System.Collections.Generic.IList<ExtendedFormat> items, out System.Collections.Generic.Dictionary<int, int> fontMap)
    {
        if (items == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        fontMap = null;
        if ((object)items == (object)this)
        {
            return null;
        }
        if (items.Count == 0)
        {
            return null;
        }
        MellaRio.Core.Spreadsheet.XlsWorkbook sourceBook = items[0].__n8527a891e224136950ff32ca();
        // The target workbook is found by walking up the parent chain; if none is found, the
        // method throws.
        MellaRio.Core.Spreadsheet.XlsWorkbook targetBook = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook)) as MellaRio.Core.Spreadsheet.XlsWorkbook;
        if (targetBook == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        fontMap = targetBook.InnerFonts.AddRange(sourceBook.InnerFonts);
        System.Collections.Generic.Dictionary<int, int> formatMap = targetBook.InnerFormats.assq(sourceBook.InnerFormats);
        return CopyItems(items, fontMap, formatMap);
    }
    /// <summary>
    /// Same result as MergeResources, but only the fonts and number formats the given items
    /// reference are merged, using GetFontMap and GetFormatMap. A same-collection or empty list is
    /// not short-circuited here.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int> MergeCollections(System.Collections.Generic.IList<ExtendedFormat> items)
    {
        if (items == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        System.Collections.Generic.Dictionary<int, int> fontMap = GetFontMap(items);
        System.Collections.Generic.Dictionary<int, int> formatMap = GetFormatMap(items);
        return CopyItems(items, fontMap, formatMap);
    }
    /// <summary>
    /// Walks from an index through successive jex values while jfa is true, adding each entry to
    /// result in the order reached. visited stops repeats and cycles. Example: entry 20 with jfa
    /// true and jex 5, where entry 5 has jfa false, yields [entry 20, entry 5].
    /// </summary>
    public void FillMissing(System.Collections.Generic.Dictionary<int, object> visited, System.Collections.Generic.IList<ExtendedFormat> result, int index)
    {
        if (visited == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }
        if (result == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }
        if (visited.ContainsKey(index))
        {
            return;
        }
        visited.Add(index, null);
        ExtendedFormat item = this[index];
        result.Add(item);
        if (item.jfa())
        {
            FillMissing(visited, result, item.jex());
        }
    }
    /// <summary>
    /// Returns a jfp copy of the first entry whose right and bottom edges take their colour and
    /// line style from the second entry. If the second entry's __nb7a56873cd771f2c446d369b() is
    /// false, those two edges come from the entry at its jex value instead. Equal indexes give a
    /// plain jfp copy. Neither stored entry is changed.
    /// </summary>
    public ExtendedFormat MergeBorders(int firstIndex, int secondIndex)
    {
        if (firstIndex >= Count || firstIndex < 0)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        if (secondIndex >= Count || secondIndex < 0)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        if (firstIndex == secondIndex)
        {
            return (ExtendedFormat)this[firstIndex].jfp();
        }
        ExtendedFormat first = this[firstIndex];
        ExtendedFormat second = this[secondIndex];
        ExtendedFormat result = (ExtendedFormat)first.jfp();
        MellaRio.Core.IBorder rightBorder;
        MellaRio.Core.IBorder bottomBorder;
        if (second.__nb7a56873cd771f2c446d369b())
        {
            rightBorder = second.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
            bottomBorder = second.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];
        }
        else
        {
            ExtendedFormat parent = this[second.jex()];
            rightBorder = parent.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
            bottomBorder = parent.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];
        }
        MellaRio.Core.IBorder border = result.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
        border.OColor.aqk(rightBorder.OColor, true);
        border.LineStyle = rightBorder.LineStyle;
        border = result.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];
        border.OColor.aqk(bottomBorder.OColor, true);
        border.LineStyle = bottomBorder.LineStyle;
        return result;
    }
    /// <summary>
    /// Deletes the entry at index and renumbers what remains. It returns a map from every old
    /// position to its new one, or null for a negative index or one above Count. Example with five
    /// entries, deleting 2, where entry 4 had jex 2 and then equals entry 1: the map is {2:0, 0:0,
    /// 1:1, 3:2, 4:1} and three entries remain.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int> CompactIndexes(int index)
    {
        int count = Count;
        if (index < 0 || index > count)
        {
            return null;
        }
        System.Collections.Generic.SortedList<int, ExtendedFormat> children = new System.Collections.Generic.SortedList<int, ExtendedFormat>();
        ExtendedFormat item = this[index];
        itemLookup.Remove(item);
        System.Collections.Generic.Dictionary<int, int> indexMap = new System.Collections.Generic.Dictionary<int, int>();
        // Slots are nulled rather than removed so that positions stay stable until the final loop.
        InnerList[index] = null;
        // References to the deleted entry are redirected to entry 0.
        indexMap[index] = 0;
        // Children of the deleted entry get jex 0 and jfm is called on them. They are taken out of
        // itemLookup because their equality value may change, and they are re-added or merged
        // below.
        for (int i = 0; i < count; i++)
        {
            item = this[i];
            if (item != null && item.jex() == index)
            {
                itemLookup.Remove(item);
                item.jey(0);
                item.jfm();
                // The SortedList keeps child positions ascending, so the loops below visit them in
                // list order.
                children.Add(i, null);
            }
        }
        int childCount = children.Count;
        System.Collections.Generic.IList<int> positions = children.Keys;
        for (int i = 0; i < childCount; i++)
        {
            int position = positions[i];
            item = this[position];
            if (item == null)
            {
                continue;
            }
            ExtendedFormat existing;
            // A child that now equals an existing entry is merged into that entry: its slot is
            // nulled and later dropped, and the survivor is remembered for the map.
            if (itemLookup.TryGetValue(item, out existing))
            {
                children[position] = existing;
                InnerList[position] = null;
            }
            else
            {
                itemLookup.Add(item, item);
                children[position] = item;
            }
        }
        count = Count;
        int removed = 0;
        for (int i = 0; i < count; i++)
        {
            item = this[i];
            if (item == null)
            {
                removed++;
                continue;
            }
            // The new position is the old one minus the number of nulled slots before it.
            int newIndex = i - removed;
            indexMap.Add(i, newIndex);
            item.jeo((int)(ushort)newIndex);
        }
        positions = children.Keys;
        for (int i = 0; i < childCount; i++)
        {
            int position = positions[i];
            item = children[position];
            // Runs after renumbering, so a merged child's old position maps to the survivor's
            // updated jev value.
            indexMap[position] = item.jev();
        }
        for (int i = 0; i < count; i++)
        {
            item = this[i];
            if (item == null)
            {
                continue;
            }
            // Entries whose jex value is 4095 keep it unchanged; the rest get their jex value
            // translated through indexMap.
            int parentIndex = item.jex();
            if (parentIndex == 4095 || !indexMap.ContainsKey(i))
            {
                continue;
            }
            item.jey((int)(ushort)indexMap[parentIndex]);
        }
        for (int i = 0; i < count; i++)
        {
            if (this[i] == null)
            {
                // Stepping i back after RemoveAt makes the next element, which shifted into slot
                // i, get checked too.
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }
        return indexMap;
    }
    /// <summary>
    /// Clones through the base class, then sets each cloned entry's jeo value to its position in
    /// the clone.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }
        ExtendedFormatCollection result = (ExtendedFormatCollection)base.Clone(parent);
        System.Collections.Generic.List<ExtendedFormat> items = result.InnerList;
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat item = items[i];
            if (!itemLookup.ContainsKey(item))
            {
                itemLookup.Add(item, item);
            }
            item.jeo(i);
        }
        return result;
    }
    /// <summary>
    /// Does nothing on an empty collection. Otherwise it trims the list, gives jex value index to
    /// every entry whose jex value equals the workbook's MaxXFCount, and finally lets the workbook
    /// update its own references with UpdateXFIndexes.
    /// </summary>
    public void ShiftXfIndexes(int index)
    {
        if (Count <= 0)
        {
            return;
        }
        MellaRio.Core.Spreadsheet.XlsWorkbook workbook = this[0].__n8527a891e224136950ff32ca();
        int maxXfCount = workbook.MaxXFCount;
        System.Collections.Generic.List<ExtendedFormat> items = InnerList;
        int itemCount = items.Count;
        if (itemCount >= index)
        {
            items.RemoveRange(index - 1, itemCount - index);
        }
        int count = Count;
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat item = items[i];
            if (item.jex() == maxXfCount)
            {
                item.jey(index);
            }
        }
        workbook.UpdateXFIndexes(index);
    }
    /// <summary>
    /// Swaps the entry at index and keeps itemLookup in step. Dictionary.Add throws
    /// ArgumentException if an equal format is already a key, and a negative index throws from the
    /// indexer.
    /// </summary>
    internal void ReplaceAt(int index, ExtendedFormat target)
    {
        if (index >= Count)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        if (target == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        ExtendedFormat current = this[index];
        itemLookup.Remove(current);
        InnerList[index] = target;
        itemLookup.Add(target, target);
    }
    /// <summary>
    /// Copies each distinct jev value once. indexMap is shared with CopyItem so that parents copied
    /// during recursion are not copied again.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> CopyItems(System.Collections.Generic.IList<ExtendedFormat> items, System.Collections.Generic.Dictionary<int, int> fontMap, System.Collections.Generic.Dictionary<int, int> formatMap)
    {
        if (items == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        if (fontMap == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        if (formatMap == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        int count = items.Count;
        System.Collections.Generic.Dictionary<int, int> indexMap = new System.Collections.Generic.Dictionary<int, int>(count);
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat item = items[i];
            int index = item.jev();
            if (!indexMap.ContainsKey(index))
            {
                CopyItem(item, indexMap, fontMap, formatMap);
            }
        }
        return indexMap;
    }
    private void CopyItem(ExtendedFormat item, System.Collections.Generic.Dictionary<int, int> indexMap, System.Collections.Generic.Dictionary<int, int> fontMap, System.Collections.Generic.Dictionary<int, int> formatMap)
    {
        if (item == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        if (indexMap == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        // A parent is copied before its child so the child's new jex value is known. Example: item
        // jev 7 with jfa true and jex 3 first copies entry 3, say to position 12, then copies 7
        // with jey(12).
        ExtendedFormatCollection source = item.jez();
        int parentIndex = item.jex();
        if (item.jfa())
        {
            if (!indexMap.ContainsKey(parentIndex))
            {
                CopyItem(source[parentIndex], indexMap, fontMap, formatMap);
            }
            parentIndex = indexMap[parentIndex];
        }
        int oldIndex = item.jev();
        ExtendedFormat copy = item.__n5feceb66ffc86f38d952786c(this);
        int formatIndex = item.jew().acum();
        int fontIndex = item.jew().acuk();
        if (item.jfa())
        {
            copy.jey(parentIndex);
        }
        // The font index must be present in fontMap, or indexing throws KeyNotFoundException. A
        // format index missing from formatMap stays as it was.
        copy.jew().acul((ushort)fontMap[fontIndex]);
        if (formatMap != null && formatMap.ContainsKey(formatIndex))
        {
            formatIndex = formatMap[formatIndex];
            copy.jew().acun((ushort)formatIndex);
        }
        // Attach may return an existing equal entry, so the map records that entry's jev value
        // rather than a fresh one.
        copy = Attach(copy);
        indexMap.Add(oldIndex, copy.jev());
    }
    /// <summary>
    /// Gathers the distinct jej values of the items as dictionary keys, then adds only those fonts
    /// from the source workbook to the target's fonts. It returns the mapping produced by AddRange.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> GetFontMap(System.Collections.Generic.IList<ExtendedFormat> items)
    {
        if (items == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        System.Collections.Generic.Dictionary<int, object> fontIndexes = new System.Collections.Generic.Dictionary<int, object>();
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat item = items[i];
            fontIndexes[item.jej()] = -1;
        }
        MellaRio.Core.Spreadsheet.XlsWorkbook sourceBook = items[0].__n8527a891e224136950ff32ca();
        MellaRio.Core.Spreadsheet.XlsWorkbook targetBook = (MellaRio.Core.Spreadsheet.XlsWorkbook)FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook));
        MellaRio.Core.Spreadsheet.Collections.XlsFontsCollection fonts = targetBook.InnerFonts;
        return fonts.AddRange((System.Collections.Generic.ICollection<int>)fontIndexes.Keys, sourceBook.InnerFonts);
    }
    /// <summary>
    /// Keeps itemLookup empty whenever the list is cleared, so Attach does not return formats that
    /// are no longer stored.
    /// </summary>
    protected override void OnClearComplete()
    {
        itemLookup.Clear();
    }
    /// <summary>
    /// Returns an empty map for an empty list. Otherwise it collects the distinct
    /// __neb624dbe56eb6620ae62080c() values and lets the target's number formats merge just those
    /// from the source workbook through assq.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> GetFormatMap(System.Collections.Generic.IList<ExtendedFormat> items)
    {
        if (items == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }
        System.Collections.Generic.Dictionary<int, int> formatIndexes = new System.Collections.Generic.Dictionary<int, int>();
        if (items.Count == 0)
        {
            return formatIndexes;
        }
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat item = items[i];
            formatIndexes[item.__neb624dbe56eb6620ae62080c()] = -1;
        }
        MellaRio.Core.Spreadsheet.XlsWorkbook sourceBook = items[0].__n8527a891e224136950ff32ca();
        MellaRio.Core.Spreadsheet.XlsWorkbook targetBook = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook)) as MellaRio.Core.Spreadsheet.XlsWorkbook;
        NumberFormatCollection formats = targetBook.InnerFormats;
        return formats.assq((System.Collections.IDictionary)formatIndexes, sourceBook.InnerFormats);
    }
}
