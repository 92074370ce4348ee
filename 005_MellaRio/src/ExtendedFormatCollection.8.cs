/*
 * Keeps the workbook's extended formats in a list whose positions are their indexes, plus a
 * uniqueFormats dictionary that maps each distinct format to the stored instance equal to it.
 * Register uses that dictionary to reuse an equal entry instead of appending one. The merge
 * methods copy formats from another workbook: fonts and number formats are merged first to get
 * old-to-new index maps, then MapFormat clones each format with its parent first, remaps its
 * indexes and registers the clone. CompactIndexes and ReplaceAt rewrite the list and must keep
 * each Index equal to its position and uniqueFormats matching the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

internal partial class ExtendedFormatCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<ExtendedFormat>,
    MellaRio.Core.ICloneParent
{
    #region ctor
    internal ExtendedFormatCollection(CollectionOwner application, object parent)
        : base(application, parent)
    {
        // Lookups go through ExtendedFormat's own equality, so a distinct but equal instance finds
        // the stored one.
        uniqueFormats = new Dictionary<ExtendedFormat, ExtendedFormat>();
    }
    #endregion //ctor
    #region Item
    public ExtendedFormat this[int index]
    {
        get
        {
            if ((index < 0) || (index >= Count))
                throw new ArgumentOutOfRangeException("index");
            return InnerList[index];
        }
    }
    #endregion //Item
    #region Workbook
    internal MellaRio.Core.Spreadsheet.XlsWorkbook Workbook
    {
        get
        {
            // Reads the first entry, so on an empty collection the indexer throws; Register avoids
            // this by taking format.Workbook when Count is 0.
            return this[0].Workbook;
        }
    }
    #endregion //Workbook
    #region Methods
    #region Add
    /// <summary>
    /// Returns the stored instance, which may not be the argument, so callers must keep the
    /// returned object and its Index.
    /// </summary>
    public ExtendedFormat Register(ExtendedFormat format)
    {
        if (format == null)
            throw new ArgumentNullException("xf");

        bool added = true;
        if (uniqueFormats.ContainsKey(format))
        {
            ExtendedFormat original = format;
            format = uniqueFormats[format];
            // In the 97-2003 version, a match at index 1 to 14 does not absorb the new format, and
            // the caller's instance is appended anyway; a match at 0 or at 15 and above is reused
            // instead.
            if (Workbook.Version != MellaRio.ExcelVersion.Version97to2003
                || format.Index == 0 || format.Index >= 15)
                added = false;
            else
                format = original;
        }
        else
        {
            XlsWorkbook workbook = Count > 0 ? Workbook : format.Workbook;
            // The limit is checked only for new distinct formats; duplicates appended under the
            // version rule skip it.
            if (Count >= workbook.MaxXFCount)
                throw new ApplicationException("Cannot add more than  unique XF objects.");

            uniqueFormats.Add(format, format);
        }

        if (added)
        {
            // Index is set to the position the entry is about to take, so Index always equals its
            // list slot.
            format.Index = (ushort)(List.Count);
            base.Add(format);
        }

        int count;
        // Usage is counted per Index: a reused entry increments its count, and a newly appended
        // one starts at 1.
        if (format.Workbook.FormatUsageCounts.TryGetValue(format.Index, out count))
            format.Workbook.FormatUsageCounts[format.Index] = count + 1;
        else if (added)
            format.Workbook.FormatUsageCounts.Add(format.Index, 1);

        return format;
    }
    #endregion //Add
    #region Append
    /// <summary>
    /// Always appends, even when an equal format exists; uniqueFormats keeps the first instance, so
    /// the appended duplicate is never the one Register returns. No limit check or usage count is
    /// done.
    /// </summary>
    public ExtendedFormat AppendFormat(ExtendedFormat format)
    {
        if (format == null)
            throw new ArgumentNullException("xf");

        if (!uniqueFormats.ContainsKey(format))
            uniqueFormats.Add(format, format);

        format.Index = (ushort)(List.Count);
        base.Add(format);
        return format;
    }
    #endregion //Append
    #region GetNewIndex
    /// <summary>
    /// If the format already sits at its own Index in this collection (same reference), that index
    /// is returned; otherwise a clone is registered, with its parent index translated through map
    /// when map has an entry for it.
    /// </summary>
    public int MapIndex(ExtendedFormat format, Dictionary<int, int> map)
    {
        if (format == null)
            throw new ArgumentNullException("xf");

        if (map == null)
            throw new ArgumentNullException("map");

        int value = format.Index;
        int nCount = Count;
        if (value < nCount)
            if ((object)this[value] == (object)format)
                return value;

        ExtendedFormat clone = format.CloneTo(this);
        int nextIndex = clone.ParentIndex;
        if (map.ContainsKey(nextIndex))
            nextIndex = map[nextIndex];
        clone.ParentIndex = nextIndex;
        return Register(clone).Index;
    }
    #endregion
    #region GetNewIndexesMap
    /// <summary>
    /// Returns null, with fontMap null, when styles is this collection or is empty. The source
    /// workbook's whole font and number format sets are merged, not only the ones the styles use,
    /// and the workbook of styles[0] is taken as the source for all of them.
    /// </summary>
    public Dictionary<int, int> MergeStyles(IList<ExtendedFormat> styles, out Dictionary<int, int> fontMap)
    {
        if (styles == null)
            throw new ArgumentNullException("xfs");

        fontMap = null;
        if ((object)styles == (object)this)
            return null;

        int nCount = styles.Count;
        if (nCount == 0)
            return null;

        ExtendedFormat firstXF = styles[0];
        XlsWorkbook sourceWorkbook = firstXF.Workbook;
        XlsWorkbook destWorkbook = FindParent(typeof(XlsWorkbook))
            as XlsWorkbook;
        // Thrown when no ancestor of this collection is an XlsWorkbook.
        if (destWorkbook == null)
            throw new ArgumentNullException("workbook");

        fontMap = destWorkbook.InnerFonts.AddRange(
            sourceWorkbook.InnerFonts);
        Dictionary<int, int> formatMap = destWorkbook.InnerFormats
            .Merge(sourceWorkbook.InnerFormats);
        return BuildIndexMap(styles, fontMap, formatMap);
    }
    #endregion //GetNewIndexMap
    #region CreateIndexesMap
    /// <summary>
    /// Unlike MergeStyles, only the fonts and number formats the given formats reference are
    /// copied; formats must not be empty, because MergeFonts reads formats[0].
    /// </summary>
    public Dictionary<int, int> MergeCollection(IList<ExtendedFormat> formats)
    {
        if (formats == null)
            throw new ArgumentNullException("xfs");

        Dictionary<int, int> fontMap = MergeFonts(formats);
        Dictionary<int, int> formatMap = MergeNumberFormats(formats);
        return BuildIndexMap(formats, fontMap, formatMap);
    }
    #endregion //CreateIndexesMap

    #region CollectUsed
    /// <summary>
    /// Adds the format at index and then walks up its parent chain; an index already in processed
    /// ends the walk. Example: index 20 with parent 5, which has no parent, adds 20 and then 5.
    /// </summary>
    public void CollectUsedFormat(Dictionary<int, object> processed, IList<ExtendedFormat> result, int index)
    {
        if (processed == null)
            throw new ArgumentNullException("processed");

        if (result == null)
            throw new ArgumentNullException("result");

        if (processed.ContainsKey(index))
            return;

        processed.Add(index, null);
        ExtendedFormat xf = this[index];
        result.Add(xf);

        if (xf.HasParent)
        {
            CollectUsedFormat(processed, result,
                xf.ParentIndex
                );
        }
    }
    #endregion //CollectUsed

    #region UpdateXFBorders
    /// <param name="leftIndex">Border --left--> Index</param>
    /// <param name="rightIndex">Border --right--> Index</param>
    public ExtendedFormat MergeBorders(int leftIndex, int rightIndex)
    {
        // Returns an unregistered clone of the left format whose right and bottom edges take their
        // color and line style from the right format. Equal indexes give a plain clone.
        if ((leftIndex < 0) || (leftIndex >= Count))
            throw new ArgumentOutOfRangeException("index");

        if ((rightIndex < 0) || (rightIndex >= Count))
            throw new ArgumentOutOfRangeException("index");

        if (leftIndex == rightIndex)
            return (ExtendedFormat)this[leftIndex].Clone();

        ExtendedFormat xfLeft = this[leftIndex];
        ExtendedFormat xfRight = this[rightIndex];
        ExtendedFormat newXF = (ExtendedFormat)xfLeft.Clone();

        MellaRio.Core.IBorder rightBorder;
        MellaRio.Core.IBorder bottomBorder;
        if (xfRight.IncludeBorder)
        {
            rightBorder = xfRight.Borders[MellaRio.BordersLineType.EdgeRight];
            bottomBorder = xfRight.Borders[MellaRio.BordersLineType.EdgeBottom];
        }
        else
        {
            // When the right format does not carry its own borders, its edges are read from its
            // parent.
            ExtendedFormat original = this[xfRight.ParentIndex];
            rightBorder = original.Borders[MellaRio.BordersLineType.EdgeRight];
            bottomBorder = original.Borders[MellaRio.BordersLineType.EdgeBottom];
        }

        MellaRio.Core.IBorder newRight = newXF.Borders[MellaRio.BordersLineType.EdgeRight];
        newRight.OColor.CopyFrom(rightBorder.OColor, true);
        newRight.LineStyle = rightBorder.LineStyle;
        MellaRio.Core.IBorder newBottom = newXF.Borders[MellaRio.BordersLineType.EdgeBottom];
        newBottom.OColor.CopyFrom(bottomBorder.OColor, true);
        newBottom.LineStyle = bottomBorder.LineStyle;

        return newXF;
    }
    #endregion //UpdateXFBorders
    #region RemoveUnused
    /// <summary>
    /// Removes the entry at index and returns an old-to-new index map. Children of the removed
    /// entry are re-parented to 0 and refreshed. Children that then equal an existing format are
    /// dropped and mapped to it. The survivors are renumbered down over the gaps. Example: 5
    /// entries, remove 2, child 4 becomes equal to entry 1: map is 0→0, 1→1, 2→0, 3→2, 4→1.
    /// </summary>
    public Dictionary<int, int> CompactIndexes(int index)
    {
        int len = Count;
        if ((index > len) || (index < 0))
            return null;

        SortedList<int, ExtendedFormat> sorted = new SortedList<int, ExtendedFormat>();
        ExtendedFormat firstToDestroy = this[index];
        uniqueFormats.Remove(firstToDestroy);
        Dictionary<int, int> map = new Dictionary<int, int>();
        InnerList[index] = null;
        // The removed slot maps to 0, the same entry its children are re-parented to.
        map[index] = 0;

        for (int i = 0; i < len; ++i)
        {
            ExtendedFormat xf = this[i];
            if ((xf == null) || (xf.ParentIndex != index))
                continue;

            // The child leaves the dictionary before it changes, because its equality changes when
            // it is refreshed from the new parent.
            uniqueFormats.Remove(xf);
            xf.ParentIndex = 0;
            xf.UpdateFromParent();
            // The keys hold the children's positions in ascending order; the values are filled in
            // by the next loop.
            sorted.Add(i, null);
        }

        int nKey = sorted.Count;
        IList<int> keys = sorted.Keys;
        for (int i = 0; i < nKey; ++i)
        {
            int key = keys[i];
            ExtendedFormat xf = this[key];
            if (xf == null)
                continue;

            ExtendedFormat existing;
            if (!uniqueFormats.TryGetValue(xf, out existing))
            {
                uniqueFormats.Add(xf, xf);
                sorted[key] = xf;
            }
            else
            {
                // The duplicate child's slot is emptied, and its key remembers the surviving equal
                // format.
                sorted[key] = existing;
                InnerList[key] = null;
            }
        }

        len = Count;
        int removed = 0;
        for (int i = 0; i < len; ++i)
        {
            ExtendedFormat xf = this[i];
            if (xf == null)
            {
                ++removed;
                continue;
            }

            // Each survivor moves down by the number of emptied slots before it; with slots 2 and
            // 4 empty, 3 becomes 2.
            int newIndex = i - removed;
            map.Add(i, newIndex);
            xf.Index = (ushort)newIndex;
        }

        keys = sorted.Keys;
        for (int i = 0; i < nKey; ++i)
        {
            int key = keys[i];
            ExtendedFormat xf = sorted[key];
            // The surviving formats were already renumbered, so their Index is the new position
            // that the child slot should point to.
            map[key] = xf.Index;
        }

        for (int i = 0; i < len; ++i)
        {
            ExtendedFormat xf = this[i];
            if (xf == null)
                continue;

            int parentIndex = xf.ParentIndex;
            if (parentIndex == 4095)
                continue;

            if (!map.ContainsKey(i))
                continue;

            // Parent links are rewritten through the finished map, so a parent that was a dropped
            // duplicate now points to its equal survivor.
            xf.ParentIndex = (ushort)map[parentIndex];
        }

        for (int i = 0; i < len; ++i)
        {
            if (this[i] != null)
                continue;

            // Emptied slots are removed only after every index is remapped; i is stepped back so
            // the entry shifted into this slot is checked too.
            InnerList.RemoveAt(i);
            --len;
            --i;
        }

        return map;
    }
    #endregion
    #endregion //Methods
    #region Overrides
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("cloneParent");

        // After the base clone, each cloned entry's Index is set to its position in the clone's
        // list.
        ExtendedFormatCollection clone = (ExtendedFormatCollection)base.Clone(parent);

        List<ExtendedFormat> list = clone.InnerList;
        int nIndex = 0;
        int nCount = list.Count;
        for (; nIndex < nCount; ++nIndex)
        {
            ExtendedFormat xf = list[nIndex];
            if (!uniqueFormats.ContainsKey(xf))
                uniqueFormats.Add(xf, xf);
            xf.Index = nIndex;
        }

        return clone;
    }
    #endregion //Overrides
    #region SetIndexes
    /// <summary>
    /// Shortens the list and sends parent links equal to MaxXFCount to index. Then it has the
    /// workbook update its index references. Example: 20 entries and index 10 give RemoveRange(9,
    /// 10), which leaves 10 entries. index must be at least 1 when the list is that long.
    /// </summary>
    public void ReindexFormats(int index)
    {
        if (Count <= 0)
            return;

        MellaRio.Core.Spreadsheet.XlsWorkbook workbook =
            this[0].Workbook;
        int maxXFIndex = workbook.MaxXFCount;

        List<ExtendedFormat> innerList = InnerList;
        int nIndex = innerList.Count;
        if (nIndex >= index)
            innerList.RemoveRange(index - 1, nIndex - index);

        // Count is read again after the removal, so the loop covers only the remaining entries.
        int nCount = Count;
        for (int i = 0; i < nCount; ++i)
        {
            ExtendedFormat xf = innerList[i];
            if (xf.ParentIndex == maxXFIndex)
                xf.ParentIndex = index;
        }

        workbook.UpdateXFIndexes(index);
    }
    #endregion //SetIndexes

    #region Helper
    /// <summary>
    /// Swaps the entry in place and keeps uniqueFormats in step; format.Index is not set here.
    /// Dictionary.Add throws if an equal format is already registered.
    /// </summary>
    internal void ReplaceAt(int index, ExtendedFormat format)
    {
        if ((index < 0) || (index >= Count))
            throw new ArgumentOutOfRangeException("index");

        if (format == null)
            throw new ArgumentNullException("format");

        ExtendedFormat oldFormat = this[index];
        uniqueFormats.Remove(oldFormat);
        InnerList[index] = format;
        uniqueFormats.Add(format, format);
    }
    /// <summary>
    /// Builds a map from source Index to new index in this collection. Formats already mapped are
    /// skipped; this covers parents that MapFormat has already reached through the recursion.
    /// </summary>
    private Dictionary<int, int> BuildIndexMap(IList<ExtendedFormat> formats, Dictionary<int, int> fontMap,
        Dictionary<int, int> formatMap)
    {
        if (formats == null)
            throw new ArgumentNullException("xfs");

        if (fontMap == null)
            throw new ArgumentNullException("fontMap");

        if (formatMap == null)
            throw new ArgumentNullException("formatMap");

        int nCount = formats.Count;

        Dictionary<int, int> result = new Dictionary<int, int>(nCount);

        for (int i = 0; i < nCount; ++i)
        {
            ExtendedFormat xf = formats[i];
            int indexKey = xf.Index;
            if (result.ContainsKey(indexKey))
                continue;

            MapFormat(xf, result, fontMap, formatMap);
        }

        return result;
    }
    private void MapFormat(ExtendedFormat format,
        Dictionary<int, int> map,
        Dictionary<int, int> fontMap,
        Dictionary<int, int> formatMap)
    {
        if (format == null)
            throw new ArgumentNullException("xf");

        if (map == null)
            throw new ArgumentNullException("map");

        ExtendedFormatCollection parentCollection = format.ParentCollection;
        int index = format.ParentIndex;
        // The parent is mapped first, by recursion, so the clone can store the parent's new index
        // in this collection.
        if (format.HasParent)
        {
            if (!map.ContainsKey(index))
                MapFormat(parentCollection[index], map, fontMap, formatMap);
            index = map[index];
        }

        bool hasParent = format.HasParent;
        int indexNumber = format.Index;
        ExtendedFormat clone = format.CloneTo(this);
        int formatIndex = format.Record.FormatIndex;
        int fontIndex = format.Record.FontIndex;

        if (hasParent)
            clone.ParentIndex = index;

        // The font index must be in fontMap, or the dictionary indexer throws; a number format
        // index missing from formatMap is kept unchanged.
        clone.Record.FontIndex = (ushort)fontMap[fontIndex];

        if ((formatMap != null) && formatMap.ContainsKey(formatIndex))
            clone.Record.FormatIndex = (ushort)formatMap[formatIndex];

        clone = Register(clone);
        // Register may return an equal existing entry, so the map records the index that was
        // actually used.
        map.Add(indexNumber, clone.Index);
    }
    /// <summary>
    /// Collects the distinct font indexes the formats use as dictionary keys; the -1 values are
    /// placeholders. It then copies only those fonts from the source workbook and returns the
    /// old-to-new font index map.
    /// </summary>
    private Dictionary<int, int> MergeFonts(IList<ExtendedFormat> formats)
    {
        if (formats == null)
            throw new ArgumentNullException("xfs");

        Dictionary<int, object> processed = new Dictionary<int, object>();
        int nIndex = 0;
        int nCount = formats.Count;
        for (; nIndex < nCount; ++nIndex)
        {
            ExtendedFormat xf = formats[nIndex];
            processed[xf.FontIndex] = -1;
        }

        ExtendedFormat sourceFont = formats[0];
        XlsWorkbook sourceWorkbook = sourceFont
            .Workbook;

        XlsWorkbook destWorkbook = (XlsWorkbook)FindParent(
            typeof(XlsWorkbook));

        XlsFontsCollection destFonts = destWorkbook.InnerFonts;
        return destFonts.AddRange(processed.Keys, sourceWorkbook.InnerFonts);
    }
    /// <summary>
    /// Works like MergeFonts for number format indexes; an empty list gives an empty map without
    /// any workbook lookup.
    /// </summary>
    private Dictionary<int, int> MergeNumberFormats(IList<ExtendedFormat> formats)
    {
        if (formats == null)
            throw new ArgumentNullException("xfs");

        int nCount = formats.Count;
        Dictionary<int, int> formatIndexes = new Dictionary<int, int>();
        if (nCount == 0)
            return formatIndexes;

        for (int i = 0; i < nCount; ++i)
        {
            ExtendedFormat xf = formats[i];
            formatIndexes[xf.NumberFormatIndex] = -1;
        }

        ExtendedFormat firstXF = formats[0];
        XlsWorkbook sourceWorkbook = firstXF.Workbook;
        XlsWorkbook destWorkbook = FindParent(typeof(XlsWorkbook))
            as XlsWorkbook;

        NumberFormatCollection destFormats = destWorkbook.InnerFormats;
        return destFormats.Merge(formatIndexes, sourceWorkbook.InnerFormats);
    }
    #endregion//Helper
    #region Events

    /// <summary>
    /// Empties the dictionary when the list is cleared, so Register cannot hand back an instance
    /// that is no longer stored.
    /// </summary>
    protected override void OnClearComplete()
    {
        uniqueFormats.Clear();
    }

    #endregion //Events
}
