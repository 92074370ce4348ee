/*
 * Keeps a workbook's cell format records in a list with a dictionary that maps each record to the
 * stored instance equal to it, so equal records can share one slot. Each record's ExtendedIndex is
 * meant to match its list position, and parents are referred to by that index. RegisterCell adds
 * records and counts their use. ResolveXfIndex, MergeFormats and MergeCells copy records from
 * another collection, remap their font, number format and parent indexes, and register the copies.
 * ShiftCells removes one entry, compacts the list and returns a map from old to new indexes for
 * callers to update references.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellCollection : CollectionExtended<CellRecord>, ICloneParent
{
    /// <summary>
    /// Maps a record to the stored instance it equals, using CellRecord's own equality, so
    /// RegisterCell can reuse that instance instead of adding a duplicate.
    /// </summary>
    private Dictionary<CellRecord, CellRecord> cellLookup;

    internal CellCollection(CollectionOwner owner, object parent)
        : base(owner, parent)
    {
        cellLookup = new Dictionary<CellRecord, CellRecord>();
    }

    public new CellRecord this[int index]
    {
        get
        {
            // Hides the base indexer and checks bounds itself, throwing
            // ArgumentOutOfRangeException for negative or too-large indexes.
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index");

            return InnerList[index];
        }
    }

    /// <summary>
    /// Gets  the workbook.
    /// </summary>
    /// <value>The workbook.</value>
    internal XlsWorkbook Workbook
    {
        get
        {
            // Read from the first record, so this throws on an empty collection; RegisterCell
            // checks Count before using it.
            return this[0].ParentWorkbook;
        }
    }

    /// <summary>
    /// Adds the specified record.
    /// </summary>
    /// <param name="record">The record.</param>
    public CellRecord RegisterCell(CellRecord record)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        // Stays true unless an equal stored record can be reused; a new record is appended with
        // its position as ExtendedIndex.
        bool isNew = true;

        if (cellLookup.ContainsKey(record))
        {
            CellRecord original = record;
            record = cellLookup[record];

            // In the 97-2003 format an equal record stored at indexes 1 to 14 is not reused: the
            // incoming record is appended as a separate entry and the lookup keeps pointing at the
            // earlier one.
            if (Workbook.Version == ExcelVersion.Version97to2003
                && record.ExtendedIndex != 0 && record.ExtendedIndex < 15)
                record = original;
            else
                isNew = false;
        }
        else
        {
            XlsWorkbook workbook = Count > 0 ? Workbook : record.ParentWorkbook;
            // Only records that are not yet in the lookup are checked against the workbook's
            // MaxXFCount limit.
            if (Count >= workbook.MaxXFCount)
                throw new ApplicationException("Too many records.");

            cellLookup.Add(record, record);
        }

        if (isNew)
        {
            record.SetExtendedIndex((ushort)List.Count);
            Add(record);
        }

        // An index already in the usage table has its count raised by one. A reused record with no
        // entry gets no new entry, and a new record starts at 1.
        Dictionary<int, int> usage = record.ParentWorkbook.XFUsageCounts;
        int usageCount;
        if (usage.TryGetValue(record.ExtendedIndex, out usageCount))
            usage[record.ExtendedIndex] = usageCount + 1;
        else if (isNew)
            usage.Add(record.ExtendedIndex, 1);

        return record;
    }

    /// <summary>
    /// Adds the specified record.
    /// </summary>
    /// <param name="record">The record.</param>
    public CellRecord AppendCell(CellRecord record)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        // Unlike RegisterCell, this always appends, with no reuse and no count limit; the lookup
        // entry is only added if no equal record is already there.
        if (!cellLookup.ContainsKey(record))
            cellLookup.Add(record, record);

        record.SetExtendedIndex((ushort)List.Count);
        this.Add(record);

        return record;
    }

    public int ResolveXfIndex(CellRecord record, Dictionary<int, int> indexMap)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        if (indexMap == null)
            throw new ArgumentNullException("indexMap");

        int xfIndex = record.ExtendedIndex;
        int count = Count;

        // Needs no copy when the record already sits at its own ExtendedIndex in this collection.
        if (count > xfIndex && this[xfIndex] == record)
            return xfIndex;

        // Otherwise the record is cloned into this collection and its parent index is translated
        // through indexMap. For example, with parent 3 and indexMap {3→20}, the copy's parent
        // becomes 20. RegisterCell then either reuses an equal record or appends the copy.
        CellRecord copy = record.Clone(this);
        int parentIndex = copy.ParentIndex;

        if (indexMap.ContainsKey(parentIndex))
            parentIndex = indexMap[parentIndex];

        copy.SetParentIndex(parentIndex);
        copy = RegisterCell(copy);
        return copy.ExtendedIndex;
    }

    public Dictionary<int, int> MergeFormats(IList<CellRecord> oldXFsExtToNew,
        out Dictionary<int,int> outExternalFormats)
    {
        if (oldXFsExtToNew == null)
            throw new ArgumentNullException("oldXFsExtToNew");

        outExternalFormats = null;

        // Merging a collection into itself, or merging an empty list, does nothing; callers get
        // null both as the result and as outExternalFormats.
        if (ReferenceEquals(oldXFsExtToNew, this))
            return null;

        int count = oldXFsExtToNew.Count;
        if (count == 0)
            return null;

        XlsWorkbook xlsWorkbook = oldXFsExtToNew[0].ParentWorkbook;
        XlsWorkbook destWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        if (destWorkbook == null)
            throw new ArgumentNullException("destWorkbook");

        XlsFontsCollection fonts = destWorkbook.InnerFonts;
        // Copies all fonts and number formats of the source workbook, not only the ones in use.
        // The font map is also passed back to the caller through outExternalFormats.
        outExternalFormats = fonts.AddRange(xlsWorkbook.InnerFonts);

        Dictionary<int, int> extFormats = destWorkbook.InnerFormats.AddRange(xlsWorkbook.InnerFormats);

        return MergeRecords(oldXFsExtToNew, outExternalFormats, extFormats);
    }

    public Dictionary<int, int> MergeCells(IList<CellRecord> oldXFsExtToNew)
    {
        if (oldXFsExtToNew == null)
            throw new ArgumentNullException("oldXFsExtToNew");

        // Unlike MergeFormats, only the fonts and number formats used by the given records are
        // brought across.
        Dictionary<int, int> extFonts = MergeFonts(oldXFsExtToNew);
        Dictionary<int, int> extFormats = MergeNumberFormats(oldXFsExtToNew);

        return MergeRecords(oldXFsExtToNew, extFonts, extFormats);
    }

    public void CollectFormats(Dictionary<int, object> unusedIndexes, IList<CellRecord> oldXFsExtToNew, int index)
    {
        if(unusedIndexes == null)
            throw new ArgumentNullException("unusedIndexes");

        if (oldXFsExtToNew == null)
            throw new ArgumentNullException("oldXFsExtToNew");

        // unusedIndexes works as a visited set. The walk follows the parent chain from index and
        // stops at the first index already seen, so shared parents are collected once and a loop
        // of parents cannot recurse forever.
        if (!unusedIndexes.ContainsKey(index))
        {
            unusedIndexes.Add(index, null);

            CellRecord record = this[index];
            oldXFsExtToNew.Add(record);

            if(record.HasParent)
                CollectFormats(unusedIndexes, oldXFsExtToNew, record.ParentIndex);
        }
    }

    public CellRecord CopyBorders(int row, int col)
    {
        // row and col are both indexes into this collection and must lie in the range 0 to Count -
        // 1.
        if (row >= Count || row < 0)
            throw new ArgumentOutOfRangeException("row");
        if ((col < 0) || (col >= Count))
            throw new ArgumentOutOfRangeException("col");

        if (row == col)
            return (CellRecord)this[row].Clone();

        CellRecord xfThis = this[row];
        CellRecord xfLast = this[col];
        CellRecord result = (CellRecord)xfThis.Clone();

        // The result is a clone of the record at row, with the right and bottom edges taken from
        // the record at col. If that record does not include its own border, the edges come from
        // its parent.
        CellRecord borderSource = xfLast.IncludeBorder ? xfLast : this[xfLast.ParentIndex];
        IBorder rightBorder = borderSource.Borders[BordersLineType.EdgeRight];
        IBorder bottomBorder = borderSource.Borders[BordersLineType.EdgeBottom];

        IBorder border = result.Borders[BordersLineType.EdgeRight];
        // The colour and the line style are copied separately for each edge.
        border.OColor.CopyFrom(rightBorder.OColor, true);
        border.LineStyle = rightBorder.LineStyle;

        border = result.Borders[BordersLineType.EdgeBottom];
        border.OColor.CopyFrom(bottomBorder.OColor, true);
        border.LineStyle = bottomBorder.LineStyle;

        return result;
    }

    public Dictionary<int, int> ShiftCells(int removedIndex)
    {
        int count = Count;

        if (removedIndex < 0 || removedIndex > count)
            return null;

        SortedList<int, CellRecord> children = new SortedList<int, CellRecord>();
        CellRecord record = this[removedIndex];
        cellLookup.Remove(record);
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        InnerList[removedIndex] = null;
        // References to the removed entry are redirected to entry 0.
        indexMap[removedIndex] = 0;

        for (int i = 0; i < count; ++i)
        {
            record = this[i];

            if (record == null || record.ParentIndex != removedIndex)
                continue;

            // Children of the removed entry are re-parented to 0 and reset, which can change their
            // equality. That is why they are taken out of the lookup first and compared again
            // below.
            cellLookup.Remove(record);
            record.SetParentIndex(0);
            record.ResetState();
            children.Add(i, null);
        }

        int childCount = children.Count;
        IList<int> keys = children.Keys;

        // Children are visited in ascending index order. A child that now equals a stored record
        // is dropped and stands for that record; otherwise it becomes the lookup's instance.
        for (int i = 0; i < childCount; ++i)
        {
            int index = keys[i];
            record = this[index];

            if (record == null)
                continue;

            CellRecord existing;
            if (cellLookup.TryGetValue(record, out existing))
            {
                children[index] = existing;
                InnerList[index] = null;
            }
            else
            {
                cellLookup.Add(record, record);
                children[index] = record;
            }
        }

        count = Count;
        int removed = 0;

        // Gives each surviving entry its position after compaction. For example, with 5 entries,
        // removing 2 and dropping a duplicate child at 4 yields 0→0, 1→1 and 3→2.
        for (int i = 0; i < count; ++i)
        {
            record = this[i];

            if (record == null)
            {
                removed++;
                continue;
            }

            int newIndex = i - removed;
            indexMap.Add(i, newIndex);
            record.SetExtendedIndex((ushort)newIndex);
        }

        keys = children.Keys;

        // Has to run after renumbering, because a dropped child maps to the updated ExtendedIndex
        // of the record it matched. In the example above, 4 maps to 1.
        for (int i = 0; i < childCount; ++i)
        {
            int index = keys[i];
            record = children[index];
            indexMap[index] = record.ExtendedIndex;
        }

        for (int i = 0; i < count; ++i)
        {
            record = this[i];

            if (record == null)
                continue;

            int parentIndex = record.ParentIndex;

            // A parent index of 4095 is left unchanged.
            if (parentIndex == 4095 || !indexMap.ContainsKey(i))
                continue;

            record.SetParentIndex((ushort)indexMap[parentIndex]);
        }

        // The null slots are removed last, once every index has been remapped; i steps back so the
        // entry that slides into slot i is checked too.
        for (int i = 0; i < count; ++i)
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
            throw new ArgumentNullException("parent");

        CellCollection clone = (CellCollection)base.Clone(parent);

        List<CellRecord> list = clone.InnerList;
        int count = list.Count;
        // Each record in the cloned list gets its position as ExtendedIndex.
        for (int i = 0; i < count; ++i)
        {
            CellRecord xf = list[i];

            if (!cellLookup.ContainsKey(xf))
                cellLookup.Add(xf, xf);

            xf.SetExtendedIndex(i);
        }
        
        return clone;
    }

    public void ReindexFrom(int index)
    {
        if (Count <= 0)
            return;

        XlsWorkbook workbook = this[0].ParentWorkbook;
        int maxCount = workbook.MaxXFCount;
        List<CellRecord> list = InnerList;
        int count = list.Count;

        if (count >= index)
            list.RemoveRange(index - 1, count - index);

        int total = Count;
        for (int i = 0; i < total; ++i)
        {
            CellRecord record = list[i];

            // Records whose ParentIndex equals the workbook's MaxXFCount are pointed at index, and
            // then the workbook updates its own XF indexes.
            if (record.ParentIndex == maxCount)
                record.SetParentIndex(index);
        }

        workbook.UpdateXFIndexes(index);
    }

    internal void SetCellAt(int index, CellRecord record)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException("index");

        if (record == null)
            throw new ArgumentNullException("record");

        // The old record's lookup entry is swapped for the new one. Dictionary.Add throws if an
        // equal record is already a key, and ExtendedIndex is not changed here.
        CellRecord found = this[index];
        cellLookup.Remove(found);
        InnerList[index] = record;
        cellLookup.Add(record, record);
    }

    private Dictionary<int, int> MergeRecords(IList<CellRecord> records,
        Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        if (fontMap == null)
            throw new ArgumentNullException("fontMap");

        if (formatMap == null)
            throw new ArgumentNullException("formatMap");

        int count = records.Count;
        // Maps each source record's ExtendedIndex to its new index here. ImportRecord fills it,
        // including entries for parents, so records already imported are skipped.
        Dictionary<int, int> result = new Dictionary<int, int>(count);

        for (int i = 0; i < count; ++i)
        {
            CellRecord record = records[i];
            int index = record.ExtendedIndex;

            if (!result.ContainsKey(index))
                ImportRecord(record, result, fontMap, formatMap);
        }

        return result;
    }

    private void ImportRecord(CellRecord record, Dictionary<int, int> result,
        Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        if (result == null)
            throw new ArgumentNullException("result");

        CellCollection source = record.ParentCollection;
        int parentIndex = record.ParentIndex;

        if (record.HasParent)
        {
            // The parent is imported first so that its new index is known. For example, a record
            // at 7 with parent 2 first brings in 2, say as 30, and the copy then gets parent 30.
            if (!result.ContainsKey(parentIndex))
                ImportRecord(source[parentIndex], result, fontMap, formatMap);

            parentIndex = result[parentIndex];
        }

        int oldIndex = record.ExtendedIndex;
        CellRecord copy = record.Clone(this);
        int formatIndex = record.RawRecord.FormatIndex;
        int fontIndex = record.RawRecord.FontIndex;

        if (record.HasParent)
            copy.SetParentIndex(parentIndex);

        // The font index must be present in fontMap, or the indexer throws KeyNotFoundException. A
        // format index missing from formatMap is kept as it is.
        copy.RawRecord.SetFontIndex((ushort)fontMap[fontIndex]);

        if (formatMap != null && formatMap.ContainsKey(formatIndex))
        {
            formatIndex = formatMap[formatIndex];
            copy.RawRecord.SetFormatIndex((ushort)formatIndex);
        }

        copy = RegisterCell(copy);
        // Records the new index under the source index. RegisterCell may have returned an equal
        // record that was already here.
        result.Add(oldIndex, copy.ExtendedIndex);
    }

    private Dictionary<int, int> MergeFonts(IList<CellRecord> records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        // Used as a set of the distinct font indexes the records use; the stored values are not
        // read.
        Dictionary<int, object> usedFonts = new Dictionary<int, object>();
        int count = records.Count;

        for (int i = 0; i < count; ++i)
        {
            CellRecord record = records[i];
            usedFonts[record.FontIndex] = -1;
        }

        XlsWorkbook sourceWorkbook = records[0].ParentWorkbook;
        XlsWorkbook destWorkbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fonts = destWorkbook.InnerFonts;

        return fonts.AddRange(usedFonts.Keys, sourceWorkbook.InnerFonts);
    }

    protected override void OnClearComplete()
    {
        // Empties the lookup whenever the list is cleared, so the two never disagree.
        cellLookup.Clear();
    }

    private Dictionary<int, int> MergeNumberFormats(IList<CellRecord> records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        int count = records.Count;
        Dictionary<int, int> usedFormats = new Dictionary<int, int>();

        // An empty list yields an empty map rather than null.
        if (count == 0)
            return usedFormats;

        for (int i = 0; i < count; ++i)
        {
            CellRecord record = records[i];
            usedFormats[record.FormatIndex] = -1;
        }

        XlsWorkbook sourceWorkbook = records[0].ParentWorkbook;
        XlsWorkbook destWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        FormatCollection formats = destWorkbook.InnerFormats;

        return formats.AddRange(usedFormats, sourceWorkbook.InnerFormats);
    }
}
