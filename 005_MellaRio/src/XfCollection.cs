/*
 * Keeps a workbook's list of XF records together with an equality lookup, so that equal records
 * can be shared by index instead of stored twice. Records come in through Intern, which reuses an
 * equal record or appends a new one and keeps the workbook's per-index usage counts up to date, or
 * through AddItem, which always appends. The merge methods copy records from another collection:
 * fonts and number formats are copied first, and the index maps they return are used to rewrite
 * each copied record before it is interned, with parents handled before children. CompactIndexes
 * and ShiftIndexes remove records, renumber the ones left and remap parent indexes. The lookup
 * must always match the list, so every method that adds, removes or changes a record updates both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class XfCollection : CollectionExtended<XfRecord>, ICloneParent
{
    /// <summary>
    /// Maps a record to the stored record equal to it, using XfRecord's own equality and hash, so
    /// it must be updated whenever a record's contents change.
    /// </summary>
    private Dictionary<XfRecord, XfRecord> itemLookup;

    #region Constructors

    internal XfCollection(CollectionOwner application, object parent)
        : base(application, parent)
    {
        itemLookup = new Dictionary<XfRecord, XfRecord>();
    }

    #endregion
    #region Methods
    #region public
    /// <summary>
    /// Unlike the base indexer, this one only reads; inside CompactIndexes an entry can be null.
    /// </summary>
    public new XfRecord this[int index]
    {
        get
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index");

            return InnerList[index];
        }
    }

    /// <summary>
    /// Reads the workbook from the first record, so the collection must not be empty.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get
        {
            return this[0].ParentWorkbook;
        }
    }

    /// <summary>
    /// Returns the stored record equal to the given one if there is one, and otherwise appends the
    /// given record with Index set to its position; the caller must use the returned record.
    /// </summary>
    public XfRecord Intern(XfRecord record)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        bool isNew = true;
        if (itemLookup.ContainsKey(record))
        {
            XfRecord original = record;
            record = itemLookup[record];
            isNew = false;

            // For the 97-2003 format, a match at positions 1 through 14 is not reused: the new
            // record is appended anyway, and the lookup keeps pointing at the older one.
            if (Workbook.Version == ExcelVersion.Version97to2003 && record.Index != 0 && record.Index < 15)
            {
                record = original;
                isNew = true;
            }
        }
        else
        {
            // When the collection is empty there is no first record to read the workbook from, so
            // the new record's own workbook supplies the limit.
            XlsWorkbook workbook = Count > 0 ? Workbook : record.ParentWorkbook;
            if (Count >= workbook.MaxXFCount)
                throw new ApplicationException("Cannot create more XF records");

            itemLookup.Add(record, record);
        }

        if (isNew)
        {
            // The index is the position the record is about to take, for example 20 when 20
            // records are already stored.
            record.Index = (ushort)List.Count;
            base.Add(record);
        }

        Dictionary<int, int> usage = record.ParentWorkbook.XFUsageCounts;
        int usageCount;
        // A reused record whose index has no usage entry yet gets none; only a newly appended
        // record starts at 1.
        if (usage.TryGetValue(record.Index, out usageCount))
        {
            usage[record.Index] = usageCount + 1;
        }
        else if (isNew)
        {
            usage.Add(record.Index, 1);
        }

        return record;
    }

    /// <summary>
    /// Appends without looking for an equal record and without checking the workbook's XF limit, so
    /// equal records can end up at two indexes.
    /// </summary>
    public XfRecord AddItem(XfRecord record)
    {
        if (record == null)
            throw new ArgumentNullException("record");

        if (!itemLookup.ContainsKey(record))
            itemLookup.Add(record, record);

        record.Index = (ushort)List.Count;
        base.Add(record);
        return record;
    }

    /// <summary>
    /// Returns the record's index in this collection, copying and interning it when it belongs
    /// elsewhere.
    /// </summary>
    public int ResolveIndex(XfRecord record, Dictionary<int, int> hashIndex)
    {
        if (record == null)
            throw new ArgumentNullException("record");
        if (hashIndex == null)
            throw new ArgumentNullException("hashIndex");

        int itemIndex = record.Index;
        int count = this.Count;
        // The index alone is not enough: the object stored at that position must be this very
        // record.
        if (count > itemIndex && ReferenceEquals(this[itemIndex], record))
            return itemIndex;

        XfRecord copy = record.CreateCopy(this);
        int parentIndex = copy.ParentIndex;
        // hashIndex maps parent indexes from the source collection to indexes in this one; a
        // parent with no entry keeps its old number.
        if (hashIndex.ContainsKey(parentIndex))
            parentIndex = hashIndex[parentIndex];

        copy.ParentIndex = parentIndex;
        copy = Intern(copy);
        return copy.Index;
    }

    /// <summary>
    /// Copies the given records into this collection after copying all fonts and number formats of
    /// their workbook, and returns a map from old to new XF indexes.
    /// </summary>
    public Dictionary<int, int> MergeWith(IList<XfRecord> selectRecordList, out Dictionary<int, int> usedFonts)
    {
        if (selectRecordList == null)
            throw new ArgumentNullException("selectRecordList");

        usedFonts = null;
        // Merging a collection into itself, or merging an empty list, does nothing and returns
        // null.
        if (selectRecordList == this)
            return null;

        int copyLength = selectRecordList.Count;
        if (copyLength == 0)
            return null;

        XlsWorkbook tempWorkbook = selectRecordList[0].ParentWorkbook;
        XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null)
            throw new ArgumentNullException("selectRecordList");

        usedFonts = workbook.InnerFonts.AddRange(tempWorkbook.InnerFonts);
        Dictionary<int, int> hashFormats = workbook.InnerFormats.CopyFrom(tempWorkbook.InnerFormats);

        return CopyMultipleRecordXF(selectRecordList, usedFonts, hashFormats);
    }

    /// <summary>
    /// Copy multiple records from another table to this table.
    /// </summary>
    /// <param name="selectRecordList">Records to copy from.</param>
    /// <returns>Old record indexes mapped to the new ones.</returns>
    public Dictionary<int, int> MergeAll(IList<XfRecord> selectRecordList)
    {
        if (selectRecordList == null)
            throw new ArgumentNullException("selectRecordList");
        // Unlike MergeWith, only the fonts and number formats that the given records refer to are
        // copied.
        var usedFonts = AddEditedFonts(selectRecordList);
        var indexes = AddEditedFormats(selectRecordList);
        return CopyMultipleRecordXF(selectRecordList, usedFonts, indexes);
    }

    /// <summary>
    /// Adds the record at xfIndex and then its parent chain to records, child first; hashIndexes
    /// serves as a visited set, so no index is added twice and a loop in the chain stops the
    /// recursion.
    /// </summary>
    public void CollectXfs(Dictionary<int, object> hashIndexes, IList<XfRecord> records, int xfIndex)
    {
        if (hashIndexes == null)
            throw new ArgumentNullException("hashIndexes");
        if (records == null)
            throw new ArgumentNullException("records");

        if (hashIndexes.ContainsKey(xfIndex))
            return;

        hashIndexes.Add(xfIndex, null);
        XfRecord record = this[xfIndex];
        records.Add(record);

        if (record.HasParent)
            CollectXfs(hashIndexes, records, record.ParentIndex);
    }

    /// <summary>
    /// Returns a clone of the record at index whose right and bottom borders (color and line style)
    /// come from the record at borderIndex.
    /// </summary>
    public XfRecord CopyBorders(int index, int borderIndex)
    {
        if (index >= Count || index < 0)
            throw new ArgumentOutOfRangeException("index");
        if (borderIndex >= Count || borderIndex < 0)
            throw new ArgumentOutOfRangeException("borderIndex");

        if (index == borderIndex)
            return (XfRecord)this[index].Clone();

        XfRecord curRecord = this[index];
        XfRecord borderStyle = this[borderIndex];
        XfRecord copy = (XfRecord)curRecord.Clone();

        IBorder borderR;
        IBorder borderB;
        // A record that does not carry its own borders takes them from its parent record.
        if (borderStyle.IncludeBorder)
        {
            borderR = borderStyle.Borders[BordersLineType.EdgeRight];
            borderB = borderStyle.Borders[BordersLineType.EdgeBottom];
        }
        else
        {
            XfRecord parentRecord = this[borderStyle.ParentIndex];
            borderR = parentRecord.Borders[BordersLineType.EdgeRight];
            borderB = parentRecord.Borders[BordersLineType.EdgeBottom];
        }

        IBorder tempBorder = copy.Borders[BordersLineType.EdgeRight];
        tempBorder.OColor.CopyFrom(borderR.OColor, true);
        tempBorder.LineStyle = borderR.LineStyle;

        tempBorder = copy.Borders[BordersLineType.EdgeBottom];
        tempBorder.OColor.CopyFrom(borderB.OColor, true);
        tempBorder.LineStyle = borderB.LineStyle;

        return copy;
    }

    /// <summary>
    /// Removes the record at index and returns a map from every old index to its new one; the
    /// removed index maps to 0, and children of the removed record are reset and given parent 0.
    /// </summary>
    public Dictionary<int, int> CompactIndexes(int index)
    {
        int count = Count;
        if (index < 0 || index >= count)
            return null;

        SortedList<int, XfRecord> removed = new SortedList<int, XfRecord>();
        XfRecord record = this[index];
        // Records leave the lookup before they are changed, because Reset and a new parent alter
        // their hash.
        itemLookup.Remove(record);
        Dictionary<int, int> indexes = new Dictionary<int, int>();
        InnerList[index] = null;
        indexes[index] = 0;

        for (int i = 0; i < count; i++)
        {
            record = this[i];
            if (record == null || record.ParentIndex != index)
                continue;

            itemLookup.Remove(record);
            record.ParentIndex = 0;
            record.Reset();
            removed.Add(i, null);
        }

        int removedCount = removed.Count;
        IList<int> keys = removed.Keys;
        for (int i = 0; i < removedCount; i++)
        {
            int key = keys[i];
            record = this[key];
            if (record == null)
                continue;

            XfRecord existing;
            // A reset child that now equals a record already stored is dropped and mapped to that
            // record; for example, if child 4 after reset equals record 1, slot 4 is cleared and
            // old index 4 will map to record 1's new index.
            if (itemLookup.TryGetValue(record, out existing))
            {
                removed[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                itemLookup.Add(record, record);
                removed[key] = record;
            }
        }

        count = Count;
        int skipped = 0;
        // Renumbers the records that are left by counting the cleared slots before them; with 5
        // records and slots 2 and 4 cleared, old 3 becomes 2.
        for (int i = 0; i < count; i++)
        {
            record = this[i];
            if (record == null)
            {
                skipped++;
                continue;
            }

            int newIndex = i - skipped;
            indexes.Add(i, newIndex);
            record.Index = (ushort)newIndex;
        }

        // Dropped children take the new index of the record that replaced them, which is known
        // only after renumbering.
        keys = removed.Keys;
        for (int i = 0; i < removedCount; i++)
        {
            int key = keys[i];
            record = removed[key];
            indexes[key] = record.Index;
        }

        for (int i = 0; i < count; i++)
        {
            record = this[i];
            if (record == null)
                continue;

            int parentIndex = record.ParentIndex;
            // A parent index of 4095 is kept as it is and not looked up in the map.
            if (parentIndex == 4095 || !indexes.ContainsKey(i))
                continue;

            record.ParentIndex = (ushort)indexes[parentIndex];
        }

        // Cleared slots are removed only now, so that the positions used by the loops above stay
        // valid; i is stepped back after each removal so the entry that moves into that slot is
        // checked too.
        for (int i = 0; i < count; i++)
        {
            if (this[i] != null)
                continue;

            InnerList.RemoveAt(i);
            count--;
            i--;
        }

        return indexes;
    }

    /// <summary>
    /// After the base clone, each record in the new table has its Index set to its position there.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        XfCollection table = (XfCollection)base.Clone(parent);
        List<XfRecord> records = table.InnerList;
        int recordCount = records.Count;

        for (int i = 0; i < recordCount; i++)
        {
            XfRecord record = records[i];

            if (!itemLookup.ContainsKey(record))
                itemLookup.Add(record, record);

            record.Index = i;
        }

        return table;
    }

    /// <summary>
    /// Removes the records behind the index and moves the children of the default record to it.
    /// </summary>
    /// <param name="index"></param>
    public void ShiftIndexes(int index)
    {
        // With no records there is no workbook to read the limit from.
        if (Count <= 0)
            return;

        XlsWorkbook workbook = this[0].ParentWorkbook;
        int recordCount = workbook.MaxXFCount;
        var records = InnerList;

        int totalRecordCount = records.Count;
        // Removes totalRecordCount - index records starting at position index - 1; with 10 records
        // and index 5, the ones at positions 4 through 8 are removed.
        if (totalRecordCount >= index)
            records.RemoveRange(index - 1, totalRecordCount - index);

        // Records whose parent index equals the workbook's XF limit are given index as their new
        // parent.
        for (int i = 0, count = Count; i < count; i++)
        {
            XfRecord collection = records[i];
            if (collection.ParentIndex != recordCount)
                continue;
            collection.ParentIndex = index;
        }

        workbook.UpdateXFIndexes(index);
    }

    /// <summary>
    /// Used to replace record in the index.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="record"></param>
    internal void SetItem(int index, XfRecord record)
    {
        // Swaps the record at index for another one and updates the lookup, but does not change
        // the new record's Index.
        if (index >= Count)
            throw new ArgumentOutOfRangeException("index");
        if (record == null)
            throw new ArgumentNullException("record");

        XfRecord oldRecord = this[index];
        itemLookup.Remove(oldRecord);

        InnerList[index] = record;

        if (!itemLookup.ContainsKey(record))
            itemLookup.Add(record, record);
    }
    #endregion
    #region private
    /// <summary>
    /// Copies each record that has not been copied yet and returns a map from source XF indexes to
    /// indexes in this collection.
    /// </summary>
    private Dictionary<int, int> CopyMultipleRecordXF(IList<XfRecord> selectRecordList, Dictionary<int, int> usedFonts, Dictionary<int, int> indexes)
    {
        if (selectRecordList == null)
            throw new ArgumentNullException("selectRecordList");
        if (usedFonts == null)
            throw new ArgumentNullException("usedFonts");
        if (indexes == null)
            throw new ArgumentNullException("indexes");

        var totalCount = selectRecordList.Count;

        Dictionary<int, int> usedStyles = new Dictionary<int, int>(totalCount);

        // A record may already be mapped because it was copied earlier as the parent of another
        // record.
        for (int i = 0; i < totalCount; i++)
        {
            XfRecord record = selectRecordList[i];
            if (!usedStyles.ContainsKey(record.Index))
                CopyParent(record, usedStyles, usedFonts, indexes);
        }

        return usedStyles;
    }

    /// <summary>
    /// Copies a record's parent chain before the record itself, so that the parent's new index is
    /// known when the copy's parent index is set.
    /// </summary>
    private void CopyParent(XfRecord style, Dictionary<int, int> usedStyles, Dictionary<int, int> usedFonts, Dictionary<int, int> indexes)
    {
        if (style == null)
            throw new ArgumentNullException("style");
        if (usedStyles == null)
            throw new ArgumentNullException("usedStyles");

        XfCollection sourceTable = style.OwnerCollection;
        int parentIndex = style.ParentIndex;

        if (style.HasParent)
        {
            if (!usedStyles.ContainsKey(parentIndex))
                CopyParent(sourceTable[parentIndex], usedStyles, usedFonts, indexes);

            parentIndex = usedStyles[parentIndex];
        }

        int oldXFIndex = style.Index;
        XfRecord record = style.CreateCopy(this);
        int formatIndex = style.Record.FormatIndex;
        int fontIndex = style.Record.FontIndex;

        if (style.HasParent)
            record.ParentIndex = parentIndex;

        // Every font index used by the copied records must be in usedFonts, or this lookup throws.
        record.Record.FontIndex = (ushort)usedFonts[fontIndex];

        // A number format with no entry in the map keeps its old index.
        if (indexes != null && indexes.ContainsKey(formatIndex))
        {
            formatIndex = indexes[formatIndex];
            record.Record.FormatIndex = (ushort)formatIndex;
        }

        // Interning can return an equal record that is already stored, so the map stores the
        // returned record's index.
        record = Intern(record);
        usedStyles.Add(oldXFIndex, record.Index);
    }

    private Dictionary<int, int> AddEditedFonts(IList<XfRecord> records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        int count = records.Count;
        // Only the keys are used; they give each distinct font index of the records once.
        Dictionary<int, object> cachedFonts = new Dictionary<int, object>();
        for (int i = 0; i < count; i++)
        {
            XfRecord record = records[i];
            cachedFonts[record.FontIndex] = -1;
        }
        var source = records[0].ParentWorkbook;
        XlsWorkbook hostWorkbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        var hostFontsCollection = hostWorkbook.InnerFonts;
        // Copies just these fonts from the source workbook and returns the map from old font
        // indexes to new ones.
        return hostFontsCollection.AddRange((ICollection<int>)cachedFonts.Keys, source.InnerFonts);
    }

    private Dictionary<int, int> AddEditedFormats(IList<XfRecord> selectedRecords)
    {
        if (selectedRecords == null)
            throw new ArgumentNullException("selectedRecords");

        int count = selectedRecords.Count;
        var indexes = new Dictionary<int, int>(count);
        // With no records, an empty map is returned and nothing is copied.
        if (count == 0)
            return indexes;

        for (int i = 0, recordsCount = selectedRecords.Count; i < recordsCount; i++)
        {
            XfRecord record = selectedRecords[i];
            // The -1 values only fill the entries; the keys are the distinct number format indexes
            // that CopyFrom will copy.
            indexes[record.NumberFormatIndex] = -1;
        }
        XfRecord rcd = selectedRecords[0];
        XlsWorkbook source = rcd.ParentWorkbook;
        var workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        FormatCollection formats = workbook.InnerFormats;
        return formats.CopyFrom((IDictionary)indexes, source.InnerFormats);
    }
    #endregion
    #endregion

    /// <summary>
    /// Emptying the list also empties the lookup, so it never points at records that are gone.
    /// </summary>
    protected override void OnClearComplete()
    {
        itemLookup.Clear();
    }
}
