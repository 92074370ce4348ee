/*
 * Keeps an ordered list of CellFormat2 entries alongside a lookup that maps each entry to the
 * stored instance equal to it, so registering an equal format can hand back the stored one instead
 * of taking a new slot. New entries are stamped through jdt with their list position before being
 * appended, and the balu counts of the entry's workbook, keyed by jea(), are raised on each
 * registration. Importing from another collection first remaps fonts and number formats into the
 * owning workbook, then clones each format with its parent first and registers the clone,
 * returning old-to-new index maps. Compact removes one entry, re-parents its children to 0, merges
 * children that become equal, and renumbers the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
internal class ExtendedFormatCollection : CollectionExtended<CellFormat2>, ICloneParent
{
    /// <summary>
    /// Keys use CellFormat2's own equality, so the lookup must be kept in step with the inner list;
    /// SetItem, Compact, Clone and OnClearComplete all touch it.
    /// </summary>
    private Dictionary<CellFormat2, CellFormat2> itemLookup;
    internal ExtendedFormatCollection(WorksheetContainer application, object parent) : base(application, parent)
    {
        this.itemLookup = new Dictionary<CellFormat2, CellFormat2>();
    }
    public CellFormat2 this[int index]
    {
        get
        {
            if (index < 0 || index >= this.Count)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("णऻधऽध഍ജ౑౏ദౕ൏ଓ୯๱ൗ९൛ଛೃଏᜓཟ೧ᜒἑᜄᜇᜉᜋᜍᜏᜑᜓ᜕᜗ᜟᜭᜤᜫᜭᜃᜅᜠᜋᜧᜩᜫᜭᜯᜱᜳᜳ᜙᜕ᜊᜋᜏᜑᜓ᜕᜗", 1));
            return this.InnerList[index];
        }
    }
    internal XlsWorkbook Workbook
    {
        get
        {
            // Reads entry 0, so this needs at least one item; CollectFontIds avoids it when the
            // collection is empty.
            return this[0].__n8527a891e224136950ff32ca();
        }
    }
    /// <summary>
    /// Registers a format and returns either the given instance, now appended, or the equal
    /// instance already stored, so callers must keep using the returned reference.
    /// </summary>
    public CellFormat2 CollectFontIds(CellFormat2 format)
    {
        bool addToList = true;
        CellFormat2 original = (CellFormat2)null;
        XlsWorkbook xlsWorkbook;
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (!this.itemLookup.ContainsKey(format))
        {
            // On an empty collection the workbook is taken from the incoming format, because
            // Workbook reads entry 0.
            xlsWorkbook = this.Count > 0 ? this.Workbook : format.__n8527a891e224136950ff32ca();
            // Once the count reaches the workbook's MaxXFCount the add is refused with an
            // exception before the lookup is touched.
            if (this.Count >= xlsWorkbook.MaxXFCount)
                throw new ApplicationException(RecordTableEnumerator.b("", 16));
            this.itemLookup.Add(format, format);
        }
        else
        {
            original = format;
            format = this.itemLookup[format];
            // Under Version97to2003 a stored equal entry whose jea() is between 1 and 14 is not
            // shared: the original instance is appended as a new slot. Example: the equal entry
            // has jea() 3, so format reverts to original and addToList stays true; with jea() 20
            // the stored entry is reused.
            if (this.Workbook.Version == ExcelVersion.Version97to2003 && format.jea() != 0 && format.jea() < 15)
                format = original;
            else
                addToList = false;
        }
        if (addToList)
        {
            // The stamped position equals the list count just before Add, passed through ushort.
            format.jdt((int)(ushort)this.List.Count);
            this.Add(format);
        }
        xlsWorkbook = format.__n8527a891e224136950ff32ca();
        int usageCount;
        // Raises the count for the entry's jea() key; a missing key is created with 1 only for a
        // newly appended entry, so a reused entry with no count stays absent.
        if (xlsWorkbook.balu.TryGetValue(format.jea(), out usageCount))
            xlsWorkbook.balu[format.jea()] = usageCount + 1;
        else if (addToList)
            xlsWorkbook.balu.Add(format.jea(), 1);
        return format;
    }
    /// <summary>
    /// Unlike CollectFontIds this always appends, even when an equal format is already registered;
    /// an existing key keeps pointing at the earlier instance, and there is no MaxXFCount check or
    /// usage counting.
    /// </summary>
    public CellFormat2 AddIfAbsent(CellFormat2 format)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (!this.itemLookup.ContainsKey(format))
            this.itemLookup.Add(format, format);
        format.jdt((int)(ushort)this.List.Count);
        this.Add(format);
        return format;
    }
    public int ResolveIndex(CellFormat2 format, Dictionary<int, int> parentMap)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (parentMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        int index = format.jea();
        // Reference comparison, not equality: an equal but distinct instance at that slot still
        // goes through cloning.
        if (index < this.Count && (object)this[index] == (object)format)
            return index;
        CellFormat2 clone = format.__n5feceb66ffc86f38d952786c((object) this);
        int parentIndex = clone.jec();
        // Follows the map until the value is no longer a key, so 5→7 and 7→2 give 2; the map must
        // hold no cycles or this loop never ends.
        while (parentMap.ContainsKey(parentIndex))
            parentIndex = parentMap[parentIndex];
        clone.jed(parentIndex);
        clone = this.CollectFontIds(clone);
        // Registration may return an existing equal entry, so the index is read from the returned
        // object rather than the clone made above.
        return clone.jea();
    }
    /// <summary>
    /// Imports formats from another workbook in three steps, fonts, then number formats, then the
    /// formats, and hands back the format index map with the font map in fontMap. Both stay null
    /// when formats is this collection or is empty.
    /// </summary>
    public Dictionary<int, int> MapFonts(IList<CellFormat2> formats, out Dictionary<int, int> fontMap)
    {
        if (formats == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        fontMap = (Dictionary<int, int>)null;
        if (formats == this)
            return (Dictionary<int, int>)null;
        int count = formats.Count;
        if (count <= 0)
            return (Dictionary<int, int>)null;
        CellFormat2 first = formats[0];
        XlsWorkbook sourceWorkbook = first.__n8527a891e224136950ff32ca();
        // The target workbook comes from the parent chain rather than from entries, so it is found
        // even when this collection is empty.
        XlsWorkbook workbook = this.FindParent(typeof (XlsWorkbook)) as XlsWorkbook;
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        // AddRange returns the old-to-new font index map that ImportFormat later reads for every
        // format.
        fontMap = workbook.InnerFonts.AddRange(sourceWorkbook.InnerFonts);
        Dictionary<int, int> numberFormatMap = workbook.InnerFormats.assc(sourceWorkbook.InnerFormats);
        return this.ImportFormats(formats, fontMap, numberFormatMap);
    }
    /// <summary>
    /// Same three-step import as MapFonts, but only the fonts and number formats that the given
    /// formats refer to are brought over.
    /// </summary>
    public Dictionary<int, int> BuildFormatMap(IList<CellFormat2> formats)
    {
        if (formats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        else
        {
            Dictionary<int, int> fontMap = this.ImportFonts(formats);
            Dictionary<int, int> numberFormatMap = this.ImportNumberFormats(formats);
            return this.ImportFormats(formats, fontMap, numberFormatMap);
        }
    }
    /// <summary>
    /// Adds the entry at index and, while jef() is true, the entry at its jec(), recursively.
    /// Example: 20 whose jec() is 3 adds 20 then 3; visited stops repeats and loops in parent
    /// chains.
    /// </summary>
    public void CollectItem(Dictionary<int, object> visited, IList<CellFormat2> result, int index)
    {
        if (visited == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        if (result == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        if (visited.ContainsKey(index))
            return;
        visited.Add(index, (object)null);
        CellFormat2 format = this[index];
        result.Add(format);
        if (!format.jef())
            return;
        this.CollectItem(visited, result, format.jec());
    }
    /// <summary>
    /// Starts from the object returned by jeu() on the format at formatIndex and changes only its
    /// right and bottom edges, taking color and line style from the format at borderIndex, or from
    /// that format's jec() entry when the __nb7a56873cd771f2c446d369b check is false. Equal indexes
    /// skip the edge copying.
    /// </summary>
    public CellFormat2 MergeBorders(int formatIndex, int borderIndex)
    {
        if (formatIndex < 0 || formatIndex >= this.Count || borderIndex < 0 || borderIndex >= this.Count)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 3));
        if (formatIndex == borderIndex)
        {
            return (CellFormat2)this[formatIndex].jeu();
        }
        else
        {
            CellFormat2 baseFormat = this[formatIndex];
            CellFormat2 borderFormat = this[borderIndex];
            CellFormat2 result = (CellFormat2)baseFormat.jeu();
            IBorder rightSource;
            IBorder bottomSource;
            if (borderFormat.__nb7a56873cd771f2c446d369b())
            {
                rightSource = borderFormat.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
                bottomSource = borderFormat.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
            }
            else
            {
                CellFormat2 parentFormat = this[borderFormat.jec()];
                rightSource = parentFormat.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
                bottomSource = parentFormat.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
            }
            IBorder rightBorder = result.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
            // Color goes through apu with true, and the line style is assigned separately right
            // after, for each edge.
            rightBorder.OColor.apu(rightSource.OColor, true);
            rightBorder.LineStyle = rightSource.LineStyle;
            IBorder bottomBorder = result.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
            bottomBorder.OColor.apu(bottomSource.OColor, true);
            bottomBorder.LineStyle = bottomSource.LineStyle;
            return result;
        }
    }
    /// <summary>
    /// Removes the entry at index and returns a map from every old index to its new one; the
    /// removed index maps to 0, and an index outside the range returns null.
    /// </summary>
    public Dictionary<int, int> Compact(int index)
    {
        int count = this.Count;
        if (index < 0 || index > count)
            return (Dictionary<int, int>)null;
        SortedList<int, CellFormat2> orphans = new SortedList<int, CellFormat2>();
        CellFormat2 format = this[index];
        this.itemLookup.Remove(format);
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        // Nulling the slot rather than removing it keeps positions stable until the final pass,
        // and later loops skip nulls.
        this.InnerList[index] = (CellFormat2)null;
        indexMap[index] = 0;
        // Each child whose jec() is the removed index is dropped from the lookup, since
        // re-parenting to 0 and jer() may change its equality, and is recorded as an orphan to
        // re-register.
        for (int current = 0; current < count; ++current)
        {
            format = this[current];
            if (format == null || format.jec() != index)
                continue;
            this.itemLookup.Remove(format);
            format.jed(0);
            format.jer();
            orphans.Add(current, (CellFormat2)null);
        }
        int orphanCount = orphans.Count;
        IList<int> orphanIndexes = orphans.Keys;
        // SortedList keys run in ascending order, so the lowest orphan becomes the lookup
        // instance. Example: children at 8 and 12 equal after re-parenting, 8 registers, 12 finds
        // 8, its slot is nulled and it maps to 8.
        for (int current = 0; current < orphanCount; ++current)
        {
            int orphanIndex = orphanIndexes[current];
            format = this[orphanIndex];
            if (format == null)
                continue;
            CellFormat2 existing;
            if (this.itemLookup.TryGetValue(format, out existing))
            {
                orphans[orphanIndex] = existing;
                this.InnerList[orphanIndex] = (CellFormat2)null;
            }
            else
            {
                this.itemLookup.Add(format, format);
                orphans[orphanIndex] = format;
            }
        }
        count = this.Count;
        int removed = 0;
        // The new index is the old one minus the null slots before it. Example: slots 5 and 12
        // null, so slot 14 becomes 12.
        for (int current = 0; current < count; ++current)
        {
            format = this[current];
            if (format == null)
            {
                ++removed;
                continue;
            }
            int newIndex = current - removed;
            indexMap.Add(current, newIndex);
            format.jdt((int)(ushort)newIndex);
        }
        orphanIndexes = orphans.Keys;
        // Merged orphans take the new index of the entry they were matched to, read after
        // renumbering.
        for (int current = 0; current < orphanCount; ++current)
        {
            int orphanIndex = orphanIndexes[current];
            format = orphans[orphanIndex];
            indexMap[orphanIndex] = format.jea();
        }
        // Parent values are rewritten through indexMap; a parent value of 4095 is left as it is.
        for (int current = 0; current < count; ++current)
        {
            format = this[current];
            if (format == null)
                continue;
            int parentIndex = format.jec();
            if (parentIndex == 4095 || !indexMap.ContainsKey(current))
                continue;
            format.jed((int)(ushort)indexMap[parentIndex]);
        }
        // Null slots are removed last; current steps back so the shifted slot is checked.
        for (int current = 0; current < count; ++current)
        {
            if (this[current] != null)
                continue;
            this.InnerList.RemoveAt(current);
            --count;
            --current;
        }
        return indexMap;
    }
    /// <summary>
    /// base.Clone makes the copy; each of its entries is stamped with its position in the copy and
    /// added to this collection's lookup if missing.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        else
        {
            ExtendedFormatCollection clone = (ExtendedFormatCollection)base.Clone(parent);
            List<CellFormat2> innerList = clone.InnerList;
            int index = 0;
            for (int count = innerList.Count; index < count; ++index)
            {
                CellFormat2 format = innerList[index];
                if (!this.itemLookup.ContainsKey(format))
                    this.itemLookup.Add(format, format);
                format.jdt(index);
            }
            return (object)clone;
        }
    }
    /// <summary>
    /// When the list holds at least newCount entries it is trimmed with RemoveRange(newCount - 1,
    /// listCount - newCount). Example: 30 entries and newCount 20 remove 10 from index 19, leaving
    /// 20. Entries whose jec() equals MaxXFCount are then pointed at newCount before the workbook's
    /// UpdateXFIndexes(newCount) runs.
    /// </summary>
    public void ReindexFrom(int newCount)
    {
        if (this.Count <= 0)
            return;
        XlsWorkbook workbook = this[0].__n8527a891e224136950ff32ca();
        int maxXfCount = workbook.MaxXFCount;
        List<CellFormat2> innerList = this.InnerList;
        int listCount = innerList.Count;
        if (listCount >= newCount)
            innerList.RemoveRange(newCount - 1, listCount - newCount);
        int index = 0;
        int total = this.Count;
        while (index < total)
        {
            CellFormat2 format = innerList[index];
            if (format.jec() == maxXfCount)
                format.jed(newCount);
            ++index;
        }
        workbook.UpdateXFIndexes(newCount);
    }
    /// <summary>
    /// Replaces the slot and swaps the lookup key without stamping a position; Dictionary.Add
    /// throws if an equal format is already registered, and the slot is replaced by then.
    /// </summary>
    internal void SetItem(int index, CellFormat2 format)
    {
        if (index >= this.Count)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 9));
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        CellFormat2 oldFormat = this[index];
        this.itemLookup.Remove(oldFormat);
        this.InnerList[index] = format;
        this.itemLookup.Add(format, format);
    }
    /// <summary>
    /// Builds the old-to-new index map; a format whose jea() is already a key, because it was
    /// imported earlier as someone's parent, is skipped.
    /// </summary>
    private Dictionary<int, int> ImportFormats(IList<CellFormat2> formats, Dictionary<int, int> fontMap, Dictionary<int, int> numberFormatMap)
    {
        if (formats == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (fontMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (numberFormatMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        int count = formats.Count;
        Dictionary<int, int> dictionary = new Dictionary<int, int>(count);
        int index = 0;
        while (index < count)
        {
            CellFormat2 format = formats[index];
            int key = format.jea();
            if (!dictionary.ContainsKey(key))
                this.ImportFormat(format, dictionary, fontMap, numberFormatMap);
            ++index;
        }
        return dictionary;
    }
    /// <summary>
    /// Depth first: when jef() is true the parent is imported from the source collection jee()
    /// before this format, so its new index is known for the clone.
    /// </summary>
    private void ImportFormat(CellFormat2 format, Dictionary<int, int> indexMap, Dictionary<int, int> fontMap, Dictionary<int, int> numberFormatMap)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        if (indexMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        ExtendedFormatCollection source = format.jee();
        int parentIndex = format.jec();
        if (format.jef())
        {
            if (!indexMap.ContainsKey(parentIndex))
                this.ImportFormat(source[parentIndex], indexMap, fontMap, numberFormatMap);
            parentIndex = indexMap[parentIndex];
        }
        int oldIndex = format.jea();
        CellFormat2 clone = format.__n5feceb66ffc86f38d952786c((object) this);
        int numberFormatIndex = format.jeb().acty();
        int fontIndex = format.jeb().actw();
        if (format.jef())
            clone.jed(parentIndex);
        // The font index must be a key in fontMap or the lookup throws; number formats are
        // remapped only when present in the map.
        clone.jeb().actx((ushort) fontMap[fontIndex]);
        if (numberFormatMap != null && numberFormatMap.ContainsKey(numberFormatIndex))
        {
            numberFormatIndex = numberFormatMap[numberFormatIndex];
            clone.jeb().actz((ushort) numberFormatIndex);
        }
        // Registration may return an existing equal entry, and its index is what gets recorded for
        // oldIndex.
        clone = this.CollectFontIds(clone);
        indexMap.Add(oldIndex, clone.jea());
    }
    private Dictionary<int, int> ImportFonts(IList<CellFormat2> formats)
    {
        if (formats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        else
        {
            // Only the keys are used: each distinct jdo() value appears once, and -1 is a
            // placeholder.
            Dictionary<int, object> dictionary = new Dictionary<int, object>();
            int index = 0;
            for (int count = formats.Count; index < count; ++index)
            {
                CellFormat2 format = formats[index];
                dictionary[format.jdo()] = (object) -1;
            }
            // formats must hold at least one entry, since the source workbook is read from the
            // first one.
            CellFormat2 first = formats[0];
            XlsWorkbook sourceWorkbook = first.__n8527a891e224136950ff32ca();
            XlsWorkbook workbook = (XlsWorkbook)this.FindParent(typeof (XlsWorkbook));
            XlsFontsCollection innerFonts = workbook.InnerFonts;
            return innerFonts.AddRange((ICollection<int>)dictionary.Keys, sourceWorkbook.InnerFonts);
        }
    }
    protected override void OnClearComplete()
    {
        // Keeps the lookup empty together with the list so later adds do not match cleared
        // entries.
        this.itemLookup.Clear();
    }
    private Dictionary<int, int> ImportNumberFormats(IList<CellFormat2> formats)
    {
        if (formats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        else
        {
            int count = formats.Count;
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            // An empty list returns an empty map before formats[0] would be read.
            if (count == 0)
                return dictionary;
            int index = 0;
            for (int total = formats.Count; index < total; ++index)
            {
                CellFormat2 format = formats[index];
                // Keys collect each distinct value from __neb624dbe56eb6620ae62080c, and -1 is a
                // placeholder that assc receives with the source workbook's formats.
                dictionary[format.__neb624dbe56eb6620ae62080c()] = -1;
            }
            CellFormat2 first = formats[0];
            XlsWorkbook sourceWorkbook = first.__n8527a891e224136950ff32ca();
            FormatCollection2 innerFormats = (this.FindParent(typeof (XlsWorkbook)) as XlsWorkbook).InnerFormats;
            return innerFormats.assc((IDictionary)dictionary, sourceWorkbook.InnerFormats);
        }
    }
}
