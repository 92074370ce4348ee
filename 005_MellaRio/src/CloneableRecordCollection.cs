/*
 * Keeps a workbook's list of format records together with a dictionary that finds an already
 * stored equal format, so that equal formats can share one entry. Records may point at a parent
 * record by index. AddOrReuse and Register give each record a stored index equal to its list
 * position when it is appended. MapIndex, Combine and MergeStyles clone records from another
 * collection, rewrite their parent, font and number-format indexes, and return maps from old to
 * new indexes. RemoveIndex and TrimXfIndexes shrink the list and renumber what remains, and SetAt
 * and OnClearComplete keep the dictionary in step with the list.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class CloneableRecordCollection : CollectionExtended<OperationBase>, ICloneParent
{
    /// <summary>
    /// Maps a format to the first stored format equal to it, using OperationBase's own equality.
    /// AddOrReuse uses it to find a format to share.
    /// </summary>
    private Dictionary<OperationBase, OperationBase> m_uniqueFormats;

    internal CloneableRecordCollection(ApplicationImpl application, object parent)
        : base(application, parent)
    {
        m_uniqueFormats = new Dictionary<OperationBase, OperationBase>();
    }

    public OperationBase this[int index]
    {
        get
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 1));
            return InnerList[index];
        }
    }

    /// <summary>
    /// Reads element 0, so it needs a non-empty collection.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get { return this[0].GetWorkbook(); }
    }

    public OperationBase AddOrReuse(OperationBase format)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 17));

        bool add = true;
        if (m_uniqueFormats.ContainsKey(format))
        {
            OperationBase original = format;
            format = m_uniqueFormats[format];
            add = false;
            // In the 97–2003 format, an equal format stored at an index from 1 to 14 is not
            // shared, and the new format is appended instead. For example, a match at index 3
            // leads to an append, while a match at index 0 or 20 is returned as is.
            if (Workbook.Version == ExcelVersion.Version97to2003)
            {
                int existingIndex = format.GetIndex();
                if (existingIndex != 0 && existingIndex < 15)
                {
                    format = original;
                    add = true;
                }
            }
        }
        else
        {
            // An empty collection has no element 0 for Workbook to read, so the incoming format
            // supplies the workbook whose MaxXFCount limit applies.
            XlsWorkbook workbook = Count > 0 ? Workbook : format.GetWorkbook();
            if (Count >= workbook.MaxXFCount)
                throw new ApplicationException(RecordTableEnumerator.GetString("", 17));
            m_uniqueFormats.Add(format, format);
        }

        if (add)
        {
            // The index is set before the append, so it equals the format's list position.
            format.SetIndex((ushort)List.Count);
            base.Add(format);
        }
        return format;
    }

    public OperationBase Register(OperationBase format)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 15));

        // Unlike AddOrReuse, this always appends, even when an equal format is already stored. The
        // dictionary keeps pointing at the first one.
        if (!m_uniqueFormats.ContainsKey(format))
            m_uniqueFormats.Add(format, format);

        format.SetIndex((ushort)List.Count);
        base.Add(format);
        return format;
    }

    public int MapIndex(OperationBase format, Dictionary<int, int> parentIndexes)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));
        if (parentIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 13));

        int index = format.GetIndex();
        // A format that already sits in this collection at its own index is returned without
        // copying.
        if (Count > index && object.ReferenceEquals(this[index], format))
            return index;

        OperationBase copy = format.Clone(this);
        int parentIndex = copy.GetParentIndex();
        // A parent index missing from parentIndexes is kept unchanged.
        if (parentIndexes.ContainsKey(parentIndex))
            parentIndex = parentIndexes[parentIndex];
        copy.SetParentIndex(parentIndex);
        copy = AddOrReuse(copy);
        return copy.GetIndex();
    }

    public Dictionary<int, int> MergeStyles(IList<OperationBase> formats, out Dictionary<int, int> fontIndexes)
    {
        if (formats == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 19));

        fontIndexes = null;
        // For the same collection or an empty list, nothing is merged and both results stay null.
        if (object.ReferenceEquals(formats, this))
            return null;
        if (formats.Count == 0)
            return null;

        XlsWorkbook sourceBook = formats[0].GetWorkbook();
        XlsWorkbook destinationBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (destinationBook == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 19));

        // The whole font table and number-format table of the source workbook are merged here, not
        // only the entries these formats use as in Combine.
        fontIndexes = destinationBook.InnerFonts.AddRange(sourceBook.InnerFonts);
        Dictionary<int, int> formatIndexes = destinationBook.InnerFormats.Merge(sourceBook.InnerFormats);
        return CombineFormats(formats, fontIndexes, formatIndexes);
    }

    public Dictionary<int, int> Combine(IList<OperationBase> formats)
    {
        if (formats == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 15));

        Dictionary<int, int> fontIndexes = AddUsedFonts(formats);
        Dictionary<int, int> formatIndexes = AddUsedNumberFormats(formats);
        return CombineFormats(formats, fontIndexes, formatIndexes);
    }

    public void TrackIndex(Dictionary<int, object> usedIndexes, IList<OperationBase> result, int index)
    {
        if (usedIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 4));
        if (result == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 4));

        // Visited indexes stop the walk, so each format is listed once and a loop of parents
        // cannot recurse forever.
        if (usedIndexes.ContainsKey(index))
            return;

        usedIndexes.Add(index, null);
        OperationBase format = this[index];
        result.Add(format);
        // Walks up the parent chain, so result holds the format followed by its ancestors that
        // were not seen before.
        if (format.HasParentStyle())
            TrackIndex(usedIndexes, result, format.GetParentIndex());
    }

    public OperationBase CopyBorders(int targetIndex, int sourceIndex)
    {
        if (targetIndex >= Count || targetIndex < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 5));
        if (sourceIndex >= Count || sourceIndex < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 5));

        // With equal indexes there is nothing to copy, so a plain clone is returned.
        if (targetIndex == sourceIndex)
            return (OperationBase)this[targetIndex].Clone();

        OperationBase target = this[targetIndex];
        OperationBase source = this[sourceIndex];
        OperationBase result = (OperationBase)target.Clone();

        IBorder rightBorder;
        IBorder bottomBorder;
        // A source that does not carry its own borders takes its right and bottom edges from its
        // parent format.
        if (source.IsBorderIncluded())
        {
            rightBorder = source.GetBorders()[BordersLineType.EdgeRight];
            bottomBorder = source.GetBorders()[BordersLineType.EdgeBottom];
        }
        else
        {
            OperationBase parent = this[source.GetParentIndex()];
            rightBorder = parent.GetBorders()[BordersLineType.EdgeRight];
            bottomBorder = parent.GetBorders()[BordersLineType.EdgeBottom];
        }

        // Only the colour and line style of the right and bottom edges are copied, and the other
        // edges of the target clone stay as they were.
        IBorder border = result.GetBorders()[BordersLineType.EdgeRight];
        border.OColor.CopyFrom(rightBorder.OColor, true);
        border.LineStyle = rightBorder.LineStyle;

        border = result.GetBorders()[BordersLineType.EdgeBottom];
        border.OColor.CopyFrom(bottomBorder.OColor, true);
        border.LineStyle = bottomBorder.LineStyle;

        return result;
    }

    public Dictionary<int, int> RemoveIndex(int index)
    {
        int count = Count;
        if (index < 0 || index >= count)
            return null;

        SortedList<int, OperationBase> changedChildren = new SortedList<int, OperationBase>();
        OperationBase format = this[index];
        m_uniqueFormats.Remove(format);
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        // The slot is set to null rather than removed, so other positions stay valid until the
        // final compaction. Users of the removed format are mapped to 0.
        InnerList[index] = null;
        indexMap[index] = 0;

        // Children of the removed format are moved to parent 0 and refreshed. They leave the
        // dictionary first because their content, and so their equality, may change.
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null || format.GetParentIndex() != index)
                continue;

            m_uniqueFormats.Remove(format);
            format.SetParentIndex(0);
            format.UpdateFromParent();
            changedChildren.Add(i, null);
        }

        // A refreshed child that now equals a stored format has its slot set to null and is
        // recorded as that format. Otherwise it is registered again under its new content.
        int changedCount = changedChildren.Count;
        IList<int> keys = changedChildren.Keys;
        for (int i = 0; i < changedCount; i++)
        {
            int childIndex = keys[i];
            format = this[childIndex];
            if (format == null)
                continue;

            OperationBase existing;
            if (m_uniqueFormats.TryGetValue(format, out existing))
            {
                changedChildren[childIndex] = existing;
                InnerList[childIndex] = null;
            }
            else
            {
                m_uniqueFormats.Add(format, format);
                changedChildren[childIndex] = format;
            }
        }

        // Compacts the numbering. Each non-null slot i gets index i minus the number of null slots
        // before it. Example: with 5 formats, removing 2, and child 3 now equal to format 1, slots
        // 2 and 3 are null and 0, 1 and 4 become 0, 1 and 2.
        count = Count;
        int removed = 0;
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
            format.SetIndex((ushort)newIndex);
        }

        // A merged child maps to the new index of the format it became. In the example, 3 maps to
        // 1, giving the map {0:0, 1:1, 2:0, 3:1, 4:2}.
        keys = changedChildren.Keys;
        for (int i = 0; i < changedCount; i++)
        {
            int childIndex = keys[i];
            format = changedChildren[childIndex];
            indexMap[childIndex] = format.GetIndex();
        }

        // Parent indexes are rewritten through indexMap, so they point at compacted positions.
        // Formats whose parent index is 4095 keep it.
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
                continue;

            int parentIndex = format.GetParentIndex();
            if (parentIndex == 4095 || !indexMap.ContainsKey(i))
                continue;

            format.SetParentIndex((ushort)indexMap[parentIndex]);
        }

        // The null slots are removed last. The counter steps back after each RemoveAt so that the
        // shifted element is not skipped.
        for (int i = 0; i < count; i++)
        {
            if (this[i] != null)
                continue;

            InnerList.RemoveAt(i);
            count--;
            i--;
        }

        return indexMap;
    }

    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 16));

        CloneableRecordCollection result = (CloneableRecordCollection)base.Clone(parent);
        List<OperationBase> formats = result.InnerList;
        // Each format in the copy is renumbered to its position in the copied list.
        for (int i = 0, len = formats.Count; i < len; i++)
        {
            OperationBase format = formats[i];
            if (!m_uniqueFormats.ContainsKey(format))
                m_uniqueFormats.Add(format, format);
            format.SetIndex(i);
        }
        return result;
    }

    public void TrimXfIndexes(int maxCount)
    {
        if (Count <= 0)
            return;

        XlsWorkbook workbook = this[0].GetWorkbook();
        int maxXfCount = workbook.MaxXFCount;
        List<OperationBase> formats = InnerList;
        int count = formats.Count;
        // Removes count − maxCount records starting at maxCount − 1, so the last record moves to
        // position maxCount − 1. Example: with 10 records and maxCount 6, records 5–8 are dropped
        // and record 9 becomes record 5.
        if (count >= maxCount)
            formats.RemoveRange(maxCount - 1, count - maxCount);

        for (int i = 0, len = Count; i < len; i++)
        {
            OperationBase format = formats[i];
            // A parent index equal to the workbook's MaxXFCount is moved down to the new limit.
            if (format.GetParentIndex() == maxXfCount)
                format.SetParentIndex(maxCount);
        }

        workbook.UpdateXFIndexes(maxCount);
    }

    internal void SetAt(int index, OperationBase format)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 19));
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 19));

        OperationBase old = this[index];
        m_uniqueFormats.Remove(old);
        InnerList[index] = format;
        // Dictionary.Add throws if an equal format is already registered under another slot. The
        // new format's stored index is not changed here.
        m_uniqueFormats.Add(format, format);
    }

    private Dictionary<int, int> CombineFormats(IList<OperationBase> formats, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (formats == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 17));
        if (fontIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 17));
        if (formatIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 17));

        int count = formats.Count;
        Dictionary<int, int> indexMap = new Dictionary<int, int>(count);
        for (int i = 0; i < count; i++)
        {
            OperationBase format = formats[i];
            int index = format.GetIndex();
            // A format whose index is already mapped, possibly as the parent of an earlier one, is
            // not copied a second time.
            if (!indexMap.ContainsKey(index))
                CopyFormat(format, indexMap, fontIndexes, formatIndexes);
        }
        return indexMap;
    }

    private void CopyFormat(OperationBase format, Dictionary<int, int> indexMap, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 12));
        if (indexMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 12));

        CloneableRecordCollection sourceFormats = format.GetParentCollection();
        int parentIndex = format.GetParentIndex();
        // The parent is copied first, so the copy can point at the parent's new index in this
        // collection.
        if (format.HasParentStyle())
        {
            if (!indexMap.ContainsKey(parentIndex))
                CopyFormat(sourceFormats[parentIndex], indexMap, fontIndexes, formatIndexes);
            parentIndex = indexMap[parentIndex];
        }

        int oldIndex = format.GetIndex();
        OperationBase copy = format.Clone(this);
        int numberFormatIndex = format.GetRecord().GetFormatIndex();
        int fontIndex = format.GetRecord().GetFontIndex();
        if (format.HasParentStyle())
            copy.SetParentIndex(parentIndex);

        // The font index must be present in fontIndexes, or the lookup throws. A number-format
        // index is rewritten only when the map holds it.
        copy.GetRecord().SetFontIndex((ushort)fontIndexes[fontIndex]);
        if (formatIndexes != null && formatIndexes.ContainsKey(numberFormatIndex))
        {
            numberFormatIndex = formatIndexes[numberFormatIndex];
            copy.GetRecord().SetFormatIndex((ushort)numberFormatIndex);
        }

        copy = AddOrReuse(copy);
        // Records the old-to-new index pair. Because AddOrReuse may return an existing equal
        // format, several old indexes can map to the same new index.
        indexMap.Add(oldIndex, copy.GetIndex());
    }

    private Dictionary<int, int> AddUsedFonts(IList<OperationBase> formats)
    {
        if (formats == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 10));

        Dictionary<int, object> usedFonts = new Dictionary<int, object>();
        for (int i = 0, len = formats.Count; i < len; i++)
        {
            OperationBase format = formats[i];
            // Only the keys matter. Using them collects each distinct font index once.
            usedFonts[format.GetFontIndex()] = -1;
        }

        XlsWorkbook sourceBook = formats[0].GetWorkbook();
        XlsWorkbook destinationBook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fonts = destinationBook.InnerFonts;
        // Only the collected font indexes are copied from the source workbook's fonts, and the
        // returned map gives each one's index in this workbook.
        return fonts.AddRange(usedFonts.Keys, sourceBook.InnerFonts);
    }

    /// <summary>
    /// The dictionary is cleared together with the list, so no stale format can be found for reuse.
    /// </summary>
    protected override void OnClearComplete()
    {
        m_uniqueFormats.Clear();
    }

    private Dictionary<int, int> AddUsedNumberFormats(IList<OperationBase> formats)
    {
        if (formats == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 17));

        int count = formats.Count;
        Dictionary<int, int> usedFormats = new Dictionary<int, int>();
        // With no formats, an empty map is returned before formats[0] is read.
        if (count == 0)
            return usedFormats;

        for (int i = 0, len = formats.Count; i < len; i++)
        {
            OperationBase format = formats[i];
            usedFormats[format.GetNumberFormatIndex()] = -1;
        }

        XlsWorkbook sourceBook = formats[0].GetWorkbook();
        XlsWorkbook destinationBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        FormatRegistry registry = destinationBook.InnerFormats;
        return registry.Merge(usedFormats, sourceBook.InnerFormats);
    }
}
