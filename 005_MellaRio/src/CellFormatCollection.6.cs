/*
 * Keeps a workbook's list of cell formats in order and free of duplicates, using a lookup from
 * each format to the stored instance equal to it. New formats go in through Append, which reuses
 * an equal entry or stores the format at the end with Index set to its position; ReplaceAt,
 * CompactXfIndexes and OnClearComplete keep the lookup and the Index values in step with the list.
 * Formats from another collection come in through ResolveIndex or the merge methods. These clone
 * each format into this collection, remap its parent, font and number-format indexes, and return
 * old-to-new index maps that callers use to rewrite their references. CompactXfIndexes removes one
 * entry, renumbers the rest and also returns such a map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellFormatCollection : CollectionExtended<WorkbookItem>, ICloneParent
{
    /// <summary>
    /// Maps each stored format to the stored instance it equals under the dictionary's key
    /// comparison, so an incoming equal format can be swapped for the existing entry. Each entry
    /// must be added or removed together with the list entry.
    /// </summary>
    private Dictionary<WorkbookItem, WorkbookItem> itemLookup;

    internal CellFormatCollection(AppImplementationBase application, object parent) : base(application, parent)
    {
        itemLookup = new Dictionary<WorkbookItem, WorkbookItem>();
    }

    public WorkbookItem this[int index]
    {
        get
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 2));
            }
            return InnerList[index];
        }
    }

    /// <summary>
    /// Reads the workbook from the first entry, so the collection must not be empty; Append avoids
    /// this on first use by asking the new format instead.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get { return this[0].Workbook; }
    }

    /// <summary>
    /// Returns the format actually held, which may be an existing equal entry rather than the
    /// argument, so callers should use the returned Index. A found duplicate is still appended as a
    /// separate entry when the workbook is Version97to2003 and the match sits at index 1 to 14.
    /// Only a format with no equal entry is checked against the workbook's MaxXFCount limit.
    /// </summary>
    public WorkbookItem Append(WorkbookItem format)
    {
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        bool addToList = true;
        if (itemLookup.ContainsKey(format))
        {
            WorkbookItem original = format;
            format = itemLookup[format];
            if (Workbook.Version == ExcelVersion.Version97to2003 && format.Index != 0 && format.Index < 15)
            {
                format = original;
            }
            else
            {
                addToList = false;
            }
        }
        else
        {
            XlsWorkbook workbook = Count > 0 ? Workbook : format.Workbook;
            if (Count >= workbook.MaxXFCount)
            {
                throw new ApplicationException(RecordTableEnumerator.b("", 3));
            }
            itemLookup.Add(format, format);
        }
        if (addToList)
        {
            // Index is set to the count before adding, so it equals the list position; with 3
            // entries, the new format gets Index 3.
            format.Index = (ushort)List.Count;
            base.Add(format);
        }
        return format;
    }

    /// <summary>
    /// Always appends the format, even when an equal one exists; only the lookup registration is
    /// skipped for duplicates, leaving the earlier instance as the lookup's match.
    /// </summary>
    public WorkbookItem AppendIfNew(WorkbookItem format)
    {
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (!itemLookup.ContainsKey(format))
        {
            itemLookup.Add(format, format);
        }
        format.Index = (ushort)List.Count;
        base.Add(format);
        return format;
    }

    /// <summary>
    /// Returns the index in this collection for a format that may belong elsewhere. A format whose
    /// Index already points at this very instance here is returned as is. Otherwise a clone is
    /// made, its parent index is translated through parentIndexMap (kept unchanged when it has no
    /// entry), and the clone goes through Append, so an equal existing entry's index may be
    /// returned.
    /// </summary>
    public int ResolveIndex(WorkbookItem format, Dictionary<int, int> parentIndexMap)
    {
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        if (parentIndexMap == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        int index = format.Index;
        // Reference comparison, not equality, proves the format is already a member of this
        // collection at that position.
        if (Count > index && (object)this[index] == (object)format)
        {
            return index;
        }
        WorkbookItem copy = format.Clone(this);
        int parentIndex = copy.ParentIndex;
        if (parentIndexMap.ContainsKey(parentIndex))
        {
            parentIndex = parentIndexMap[parentIndex];
        }
        copy.ParentIndex = parentIndex;
        copy = Append(copy);
        return copy.Index;
    }

    /// <summary>
    /// Copies every font and number format of the source workbook into the target workbook, then
    /// merges the given formats using the resulting index maps. Returns null, and leaves
    /// fontIndexMap null, when the list is this collection itself or is empty.
    /// </summary>
    public Dictionary<int, int> MergeStyles(IList<WorkbookItem> formats, out Dictionary<int, int> fontIndexMap)
    {
        if (formats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        fontIndexMap = null;
        if ((object)formats == (object)this)
        {
            return null;
        }
        if (formats.Count == 0)
        {
            return null;
        }
        WorkbookItem first = formats[0];
        XlsWorkbook sourceWorkbook = first.Workbook;
        XlsWorkbook targetWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (targetWorkbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        fontIndexMap = targetWorkbook.InnerFonts.AddRange(sourceWorkbook.InnerFonts);
        Dictionary<int, int> numberFormatIndexMap = targetWorkbook.InnerFormats.AddRange(sourceWorkbook.InnerFormats);
        return MergeFormats(formats, fontIndexMap, numberFormatIndexMap);
    }

    /// <summary>
    /// Unlike MergeStyles, brings over only the fonts and number formats that the given formats use
    /// before merging them.
    /// </summary>
    public Dictionary<int, int> MergeFromList(IList<WorkbookItem> formats)
    {
        if (formats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        Dictionary<int, int> fontIndexMap = MergeFonts(formats);
        Dictionary<int, int> numberFormatIndexMap = MergeNumberFormats(formats);
        return MergeFormats(formats, fontIndexMap, numberFormatIndexMap);
    }

    /// <summary>
    /// Collects a format and its chain of parents into formats, each index only once. For example,
    /// index 20 with parent 3 adds 20 and then 3. Because usedIndexes is checked first, a shared
    /// parent is not added twice and a loop in the parent chain stops.
    /// </summary>
    public void RegisterIndex(Dictionary<int, object> usedIndexes, IList<WorkbookItem> formats, int index)
    {
        if (usedIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (formats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (usedIndexes.ContainsKey(index))
        {
            return;
        }
        usedIndexes.Add(index, null);
        WorkbookItem format = this[index];
        formats.Add(format);
        if (format.HasParent)
        {
            RegisterIndex(usedIndexes, formats, format.ParentIndex);
        }
    }

    /// <summary>
    /// Returns a clone of one format whose right and bottom borders, line style and colour, come
    /// from a second format. When the second format does not include borders of its own, its
    /// parent's borders are used. Equal indexes yield a plain clone.
    /// </summary>
    public WorkbookItem CloneWithBorders(int formatIndex, int borderSourceIndex)
    {
        if (formatIndex >= Count || formatIndex < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));
        }
        if (borderSourceIndex >= Count || borderSourceIndex < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));
        }
        if (formatIndex == borderSourceIndex)
        {
            return (WorkbookItem)this[formatIndex].Clone();
        }
        WorkbookItem format = this[formatIndex];
        WorkbookItem borderSource = this[borderSourceIndex];
        WorkbookItem result = (WorkbookItem)format.Clone();
        IBorder rightBorder;
        IBorder bottomBorder;
        if (borderSource.IncludeBorder)
        {
            rightBorder = borderSource.Borders[BordersLineType.EdgeRight];
            bottomBorder = borderSource.Borders[BordersLineType.EdgeBottom];
        }
        else
        {
            WorkbookItem parentFormat = this[borderSource.ParentIndex];
            rightBorder = parentFormat.Borders[BordersLineType.EdgeRight];
            bottomBorder = parentFormat.Borders[BordersLineType.EdgeBottom];
        }
        IBorder border = result.Borders[BordersLineType.EdgeRight];
        border.OColor.CopyFrom(rightBorder.OColor, true);
        border.LineStyle = rightBorder.LineStyle;
        border = result.Borders[BordersLineType.EdgeBottom];
        border.OColor.CopyFrom(bottomBorder.OColor, true);
        border.LineStyle = bottomBorder.LineStyle;
        return result;
    }

    /// <summary>
    /// Removes one entry and returns a map from every old index to its new one. The removed index
    /// maps to 0, and children of the removed entry are re-parented to 0 and refreshed from that
    /// parent. A child that then equals an existing entry is dropped too and maps to that entry.
    /// Out-of-range input returns null and changes nothing.
    /// </summary>
    public Dictionary<int, int> CompactXfIndexes(int removedIndex)
    {
        int count = Count;
        if (removedIndex < 0 || removedIndex >= count)
        {
            return null;
        }
        SortedList<int, WorkbookItem> orphans = new SortedList<int, WorkbookItem>();
        WorkbookItem format = this[removedIndex];
        itemLookup.Remove(format);
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        // Slots are nulled rather than removed so positions stay valid while the map is built;
        // nulls are removed only at the end.
        InnerList[removedIndex] = null;
        indexMap[removedIndex] = 0;
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format != null && format.ParentIndex == removedIndex)
            {
                itemLookup.Remove(format);
                format.ParentIndex = 0;
                format.UpdateFromParent();
                orphans.Add(i, null);
            }
        }
        int orphanCount = orphans.Count;
        IList<int> keys = orphans.Keys;
        // A re-parented child may now equal an existing format. If so, its slot is cleared and it
        // is recorded as an alias for that format. Otherwise it is re-registered in the lookup
        // under its new contents.
        for (int i = 0; i < orphanCount; i++)
        {
            int key = keys[i];
            format = this[key];
            if (format == null)
            {
                continue;
            }
            WorkbookItem existing;
            if (itemLookup.TryGetValue(format, out existing))
            {
                orphans[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                itemLookup.Add(format, format);
                orphans[key] = format;
            }
        }
        count = Count;
        int removedCount = 0;
        // New index is the old position minus the nulled slots before it. With 5 entries, removing
        // 2 and dropping orphan 4 as a duplicate of 1 leaves 0, 1 and 3, numbered 0, 1 and 2.
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
            {
                removedCount++;
                continue;
            }
            int newIndex = i - removedCount;
            indexMap.Add(i, newIndex);
            format.Index = (ushort)newIndex;
        }
        keys = orphans.Keys;
        // Aliased orphans take the index of the format they matched, and that index was updated in
        // the loop just above.
        for (int i = 0; i < orphanCount; i++)
        {
            int key = keys[i];
            format = orphans[key];
            indexMap[key] = format.Index;
        }
        // Rewrites parent indexes to the new numbering; 4095 is excluded from remapping.
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
            {
                continue;
            }
            int parentIndex = format.ParentIndex;
            if (parentIndex != 4095 && indexMap.ContainsKey(i))
            {
                format.ParentIndex = (ushort)indexMap[parentIndex];
            }
        }
        // Removes the nulled slots, stepping i back so the element that shifts into position i is
        // checked too.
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

    /// <summary>
    /// After the base clone, each copied format's Index is reset to its position in the new list.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        CellFormatCollection result = (CellFormatCollection)base.Clone(parent);
        List<WorkbookItem> items = result.InnerList;
        for (int i = 0, count = items.Count; i < count; i++)
        {
            WorkbookItem format = items[i];
            if (!itemLookup.ContainsKey(format))
            {
                itemLookup.Add(format, format);
            }
            format.Index = i;
        }
        return result;
    }

    public void ResizeList(int newCount)
    {
        if (Count <= 0)
        {
            return;
        }
        XlsWorkbook workbook = this[0].Workbook;
        int maxXfCount = workbook.MaxXFCount;
        List<WorkbookItem> items = InnerList;
        int itemCount = items.Count;
        if (itemCount >= newCount)
        {
            items.RemoveRange(newCount - 1, itemCount - newCount);
        }
        for (int i = 0, count = Count; i < count; i++)
        {
            WorkbookItem format = items[i];
            // Parent indexes equal to the workbook's MaxXFCount are changed to the new count
            // before the workbook is told to update its XF indexes to that count.
            if (format.ParentIndex == maxXfCount)
            {
                format.ParentIndex = newCount;
            }
        }
        workbook.UpdateXFIndexes(newCount);
    }

    /// <summary>
    /// Swaps the format at a position and its lookup entry. Dictionary.Add throws when an equal
    /// format is already registered. The new format's Index is not changed here.
    /// </summary>
    internal void ReplaceAt(int index, WorkbookItem format)
    {
        if (index >= Count)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        WorkbookItem oldFormat = this[index];
        itemLookup.Remove(oldFormat);
        InnerList[index] = format;
        itemLookup.Add(format, format);
    }

    /// <summary>
    /// Merges each source format once, keyed by its source Index; entries already merged as another
    /// format's parent are skipped.
    /// </summary>
    private Dictionary<int, int> MergeFormats(IList<WorkbookItem> formats, Dictionary<int, int> fontIndexMap, Dictionary<int, int> numberFormatIndexMap)
    {
        if (formats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (fontIndexMap == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (numberFormatIndexMap == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        int count = formats.Count;
        Dictionary<int, int> indexMap = new Dictionary<int, int>(count);
        for (int i = 0; i < count; i++)
        {
            WorkbookItem format = formats[i];
            int index = format.Index;
            if (!indexMap.ContainsKey(index))
            {
                MergeFormat(format, indexMap, fontIndexMap, numberFormatIndexMap);
            }
        }
        return indexMap;
    }

    /// <summary>
    /// Merges a parent before its child, recursing as needed, so the parent's new index is known
    /// when the child's clone is re-parented. The font index must be present in fontIndexMap, or
    /// the lookup throws. The number-format index is remapped only when the map has it. The result
    /// of Append is what gets recorded, so a duplicate maps to the existing entry.
    /// </summary>
    private void MergeFormat(WorkbookItem format, Dictionary<int, int> indexMap, Dictionary<int, int> fontIndexMap, Dictionary<int, int> numberFormatIndexMap)
    {
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (indexMap == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        CellFormatCollection sourceCollection = format.ParentCollection;
        int parentIndex = format.ParentIndex;
        if (format.HasParent)
        {
            if (!indexMap.ContainsKey(parentIndex))
            {
                MergeFormat(sourceCollection[parentIndex], indexMap, fontIndexMap, numberFormatIndexMap);
            }
            parentIndex = indexMap[parentIndex];
        }
        int oldIndex = format.Index;
        WorkbookItem copy = format.Clone(this);
        int numberFormatIndex = format.Record.FormatIndex;
        int fontIndex = format.Record.FontIndex;
        if (format.HasParent)
        {
            copy.ParentIndex = parentIndex;
        }
        copy.Record.FontIndex = (ushort)fontIndexMap[fontIndex];
        if (numberFormatIndexMap != null && numberFormatIndexMap.ContainsKey(numberFormatIndex))
        {
            numberFormatIndex = numberFormatIndexMap[numberFormatIndex];
            copy.Record.FormatIndex = (ushort)numberFormatIndex;
        }
        copy = Append(copy);
        indexMap.Add(oldIndex, copy.Index);
    }

    private Dictionary<int, int> MergeFonts(IList<WorkbookItem> formats)
    {
        if (formats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        // Only the keys matter: they form the distinct set of font indexes used, and the -1 values
        // are placeholders.
        Dictionary<int, object> usedFonts = new Dictionary<int, object>();
        for (int i = 0, count = formats.Count; i < count; i++)
        {
            WorkbookItem format = formats[i];
            usedFonts[format.FontIndex] = -1;
        }
        WorkbookItem first = formats[0];
        XlsWorkbook sourceWorkbook = first.Workbook;
        XlsWorkbook targetWorkbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection innerFonts = targetWorkbook.InnerFonts;
        // The target font collection copies the listed fonts from the source workbook and returns
        // the old-to-new font index map.
        return innerFonts.AddRange((ICollection<int>)usedFonts.Keys, sourceWorkbook.InnerFonts);
    }

    /// <summary>
    /// Clears the lookup whenever the list is cleared, so stale instances cannot be matched
    /// afterwards.
    /// </summary>
    protected override void OnClearComplete()
    {
        itemLookup.Clear();
    }

    private Dictionary<int, int> MergeNumberFormats(IList<WorkbookItem> formats)
    {
        if (formats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        int count = formats.Count;
        Dictionary<int, int> usedFormats = new Dictionary<int, int>();
        // An empty list yields an empty map, not null, so MergeFormats can still use it.
        if (count == 0)
        {
            return usedFormats;
        }
        for (int i = 0; i < count; i++)
        {
            WorkbookItem format = formats[i];
            // Keys gather the distinct number-format indexes in use; the target's number-format
            // collection fills in their new indexes from the source workbook.
            usedFormats[format.NumberFormatIndex] = -1;
        }
        WorkbookItem first = formats[0];
        XlsWorkbook sourceWorkbook = first.Workbook;
        XlsWorkbook targetWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        return targetWorkbook.InnerFormats.AddRange((IDictionary)usedFormats, sourceWorkbook.InnerFormats);
    }
}
