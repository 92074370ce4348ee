/*
 * Keeps a workbook's list of extended-format records, in which a record's Index is its position in
 * the list, and interns new records so that equal ones are shared. Equality for this comes from
 * the record type's own equality, through the uniqueItems dictionary. Merge paths copy records in
 * from another collection, remapping their font, number-format and parent indexes, and return a
 * map from old index to new index. Compact removes one record, re-parents its children, folds
 * duplicates and renumbers the rest. Per-index usage counts live on the workbook and are raised
 * each time Intern hands out a record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class XfRecordCollection : CollectionExtended<RecordBase>, ICloneParent
{
    /// <summary>
    /// Maps each distinct record to its first registered instance, so Intern can find an equal
    /// record without scanning the list; ReplaceAt, Compact and OnClearComplete keep it in step
    /// with the list.
    /// </summary>
    private Dictionary<RecordBase, RecordBase> uniqueItems;

    internal XfRecordCollection(Container parent, object owner)
        : base(parent, owner)
    {
        uniqueItems = new Dictionary<RecordBase, RecordBase>();
    }
    public RecordBase this[int index]
    {
        get
        {
            // Rejects out-of-range positions before they reach the inner list.
            if (index < 0 || index >= this.Count)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7));
            return InnerList[index];
        }
    }
    /// <summary>
    /// Taken from the first record, so this needs at least one record; on an empty collection the
    /// indexer throws.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get
        {
            return this[0].Book;
        }
    }
    /// <summary>
    /// Returns the record to use: either an equal one already in the list or the given one,
    /// appended at the end. Either way, the usage count for the returned record's index on its
    /// workbook goes up by one.
    /// </summary>
    public RecordBase Intern(RecordBase cell)
    {
        if (cell == null)
            throw new ArgumentNullException(nameof(cell));

        bool addToList = true;

        if (uniqueItems.ContainsKey(cell))
        {
            RecordBase original = cell;
            cell = uniqueItems[cell];
            // In the 97-2003 format, a match at index 1 to 14 is not shared. The new record is
            // appended as a separate entry and is not registered in uniqueItems. For example, a
            // duplicate of index 3 is added at Count, but a duplicate of index 20 returns the
            // record at index 20.
            if (Workbook.Version == ExcelVersion.Version97to2003 && cell.Index != 0 && cell.Index < 15)
                cell = original;
            else
                addToList = false;
        }
        else
        {
            // When the list is empty, Workbook would throw, so the limit comes from the incoming
            // record's book.
            XlsWorkbook book = Count > 0 ? Workbook : cell.Book;
            if (Count >= book.MaxXFCount)
            {
                throw new ApplicationException("Too many different cell formats");
            }
            uniqueItems.Add(cell, cell);
        }

        if (addToList)
        {
            // The new record's Index is set to its future position before it is added, which keeps
            // Index equal to position.
            cell.Index = (ushort)List.Count;
            base.Add(cell);

            // A record added for the first time starts its usage count at 1; a reused record only
            // raises a count that is already present.
            if (cell.Book.XFUsageCounts.ContainsKey(cell.Index))
            {
                int number;
                if (cell.Book.XFUsageCounts.TryGetValue(cell.Index, out number))
                    cell.Book.XFUsageCounts[cell.Index] = number + 1;
            }
            else
            {
                cell.Book.XFUsageCounts.Add(cell.Index, 1);
            }
        }
        else if (cell.Book.XFUsageCounts.ContainsKey(cell.Index))
        {
            int number;
            if (cell.Book.XFUsageCounts.TryGetValue(cell.Index, out number))
                cell.Book.XFUsageCounts[cell.Index] = number + 1;
        }

        return cell;
    }
    /// <summary>
    /// Appends without the duplicate check or the usage counting done by Intern; only the first
    /// equal record is registered for later lookups.
    /// </summary>
    public RecordBase Append(RecordBase cell)
    {
        if (cell == null)
            throw new ArgumentNullException(nameof(cell));
        if (!uniqueItems.ContainsKey(cell))
            uniqueItems.Add(cell, cell);

        cell.Index = (ushort)List.Count;
        base.Add(cell);
        return cell;
    }
    /// <summary>
    /// Gives the index in this collection for a record that may belong to another collection.
    /// </summary>
    public int FindMappedIndex(RecordBase cell, Dictionary<int, int> usedXFsHash)
    {
        if (cell == null)
            throw new ArgumentNullException(nameof(cell));
        if (usedXFsHash == null)
            throw new ArgumentNullException(nameof(usedXFsHash));

        int input = cell.Index;

        int count = Count;

        // A record that already sits at its own Index here is used as is.
        if (input < count && ReferenceEquals(this[input], cell))
        {
            return input;
        }

        // Otherwise the record is cloned into this collection. Its parent index is translated
        // through usedXFsHash when a mapping exists, and the clone is interned, so an equal
        // existing record is reused.
        RecordBase clone = cell.Clone(this);
        int parentIndex = clone.ParentIndex;

        if (usedXFsHash.ContainsKey(parentIndex))
        {
            parentIndex = usedXFsHash[parentIndex];
        }

        clone.ParentIndex = parentIndex;
        clone = Intern(clone);

        return clone.Index;
    }
    /// <summary>
    /// Brings all fonts and number formats of the source workbook into this collection's workbook,
    /// then copies the records. It returns the old-to-new record map; the font map comes back
    /// through the out parameter. The result is null when the list is this collection itself or is
    /// empty.
    /// </summary>
    public Dictionary<int, int> MergeFrom(IList<RecordBase> cells, out Dictionary<int, int> usedFontsIndexes)
    {
        if (cells == null)
            throw new ArgumentNullException(nameof(cells));

        usedFontsIndexes = null;

        if (ReferenceEquals(cells, this))
            return null;

        if (cells.Count == 0)
            return null;

        XlsWorkbook currentWorkbook = cells[0].Book;
        XlsWorkbook parent = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (parent == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        usedFontsIndexes = parent.InnerFonts.AddRange(currentWorkbook.InnerFonts);
        Dictionary<int, int> usedXFsIndexes = parent.InnerFormats.AddRange(currentWorkbook.InnerFormats);

        return Add(cells, usedFontsIndexes, usedXFsIndexes);
    }
    /// <summary>
    /// Like MergeFrom, but brings in only the fonts and number formats that the given records use.
    /// </summary>
    public Dictionary<int, int> MergeWith(IList<RecordBase> cells)
    {
        if (cells == null)
            throw new ArgumentNullException(nameof(cells));

        Dictionary<int, int> usedFontsIndexes = AddFonts(cells);
        Dictionary<int, int> usedXFsIndexes = AddXFs(cells);

        return Add(cells, usedFontsIndexes, usedXFsIndexes);
    }
    /// <summary>
    /// Collects the record at index and then walks its ParentIndex chain, adding each record once.
    /// usedIndexes stops the walk at a record already visited.
    /// </summary>
    public void AddChildren(Dictionary<int, object> usedIndexes, IList<RecordBase> cells, int index)
    {
        if (usedIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (cells == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        if (usedIndexes.ContainsKey(index))
            return;

        usedIndexes.Add(index, null);
        RecordBase record = this[index];
        cells.Add(record);

        if (record.HasParent)
            AddChildren(usedIndexes, cells, record.ParentIndex);
    }
    /// <summary>
    /// Returns a copy of the record at index whose right and bottom edges take their color and line
    /// style from the record at borderIndex. If that record does not include its own borders, the
    /// edges come from its parent record. When the two indexes are equal, the result is a plain
    /// copy.
    /// </summary>
    public RecordBase ApplyBorders(int index, int borderIndex)
    {
        if (index >= Count || index < 0 || borderIndex >= Count || borderIndex < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));

        if (index == borderIndex)
            return (RecordBase)this[index].Clone();

        RecordBase source = this[index];
        RecordBase borderSource = this[borderIndex];
        RecordBase result = (RecordBase)source.Clone();

        IBorder rightBorder;
        IBorder bottomBorder;
        if (borderSource.IncludeBorder)
        {
            rightBorder = borderSource.Borders[BordersLineType.EdgeRight];
            bottomBorder = borderSource.Borders[BordersLineType.EdgeBottom];
        }
        else
        {
            RecordBase parentXF = this[borderSource.ParentIndex];
            rightBorder = parentXF.Borders[BordersLineType.EdgeRight];
            bottomBorder = parentXF.Borders[BordersLineType.EdgeBottom];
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
    /// Shortens the list from fromIndex, points every remaining record whose ParentIndex equals the
    /// book's MaxXFCount at fromIndex, and then lets the book update its XF indexes.
    /// </summary>
    public void RenumberFrom(int fromIndex)
    {
        if (Count <= 0)
            return;

        XlsWorkbook book = this[0].Book;
        int maxXFCount = book.MaxXFCount;
        var xFRecords = InnerList;
        int num = xFRecords.Count;
        if (num >= fromIndex)
        {
            // Only when the list holds at least fromIndex records: with 10 records and fromIndex
            // 4, six records starting at position 3 are removed, leaving four.
            xFRecords.RemoveRange(fromIndex - 1, num - fromIndex);
        }
        int i = 0;
        int count = Count;
        for (; i < count; i++)
        {
            RecordBase record = xFRecords[i];
            if (record.ParentIndex == maxXFCount)
            {
                record.ParentIndex = fromIndex;
            }
        }
        book.UpdateXFIndexes(fromIndex);
    }
    /// <summary>
    /// Swaps the record at a position and moves the uniqueItems entry from the old record to the
    /// new one; the new record's Index is not changed here.
    /// </summary>
    internal void ReplaceAt(int index, RecordBase item)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException(nameof(index));
        if (item == null)
            throw new ArgumentNullException(nameof(item));
        RecordBase oldOne = this[index];
        uniqueItems.Remove(oldOne);
        InnerList[index] = item;
        uniqueItems.Add(item, item);
    }
    /// <summary>
    /// Removes XF record at given index.
    /// </summary>
    /// <param name="index">XF record's index in XFS.</param>
    public Dictionary<int, int> Compact(int index)
    {
        // The returned hash maps each old position to its new position. The removed index itself
        // maps to 0.
        int count = Count;
        if (index < 0 || index > count)
            return null;

        SortedList<int, RecordBase> sortedXFs = new SortedList<int, RecordBase>();

        RecordBase xf = this[index];
        uniqueItems.Remove(xf);

        Dictionary<int, int> hash = new Dictionary<int, int>();
        InnerList[index] = null;
        hash[index] = 0;

        // Children of the removed record are re-parented to 0 and taken out of uniqueItems,
        // because resetting their parent data can make them equal to other records.
        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf == null || xf.ParentIndex != index)
                continue;

            uniqueItems.Remove(xf);
            xf.ParentIndex = 0;
            xf.ResetParentData();
            sortedXFs.Add(i, null);
        }

        int childCount = sortedXFs.Count;
        IList<int> keys = sortedXFs.Keys;
        // Children are handled in ascending position order, so a lower child is registered first
        // and a later equal child folds into it. The folded child's slot is nulled, and sortedXFs
        // keeps the record that stands in for it.
        for (int i = 0; i < childCount; i++)
        {
            int key = keys[i];
            xf = this[key];
            if (xf == null)
                continue;

            RecordBase existing;
            if (uniqueItems.TryGetValue(xf, out existing))
            {
                sortedXFs[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                uniqueItems.Add(xf, xf);
                sortedXFs[key] = xf;
            }
        }

        count = Count;
        int removedSoFar = 0;
        // Renumbering skips null slots. For example, with five records, the removed record at 2
        // and a folded child at 4, the results are 0→0, 1→1 and 3→2.
        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf == null)
            {
                removedSoFar++;
                continue;
            }

            int newIndex = i - removedSoFar;
            hash.Add(i, newIndex);
            xf.Index = (ushort)newIndex;
        }

        // Each child's position then maps to the Index of the record it became, so a child at 4
        // folded into record 1 maps 4→1.
        keys = sortedXFs.Keys;
        for (int i = 0; i < childCount; i++)
        {
            int key = keys[i];
            xf = sortedXFs[key];
            hash[key] = xf.Index;
        }

        // ParentIndex is rewritten through the hash, except for records whose ParentIndex is 4095.
        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf == null)
                continue;

            int parentIndex = xf.ParentIndex;
            if (parentIndex == 4095 || !hash.ContainsKey(i))
                continue;

            xf.ParentIndex = (ushort)hash[parentIndex];
        }

        // Null slots are removed last, stepping i back so that the record that shifts down is
        // still checked.
        for (int i = 0; i < count; i++)
        {
            xf = this[i];
            if (xf == null)
            {
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }

        return hash;
    }
    /// <summary>
    /// After the base copy, each record of the copy gets its position as Index, and records not yet
    /// known to this instance's uniqueItems are added to it.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        XfRecordCollection collection = (XfRecordCollection)base.Clone(parent);

        List<RecordBase> cells = collection.InnerList;
        for (int i = 0, len = cells.Count; i < len; i++)
        {
            RecordBase cell = cells[i];
            if (!uniqueItems.ContainsKey(cell))
            {
                uniqueItems.Add(cell, cell);
            }
            cell.Index = i;
        }
        return collection;
    }
    /// <summary>
    /// Clearing the list also clears the lookup, so Intern does not return records that are no
    /// longer in the list.
    /// </summary>
    protected override void OnClearComplete()
    {
        base.OnClearComplete();
        uniqueItems.Clear();
    }
    #region Private



    #region AddRange
    /// <summary>
    /// Gathers the distinct font indexes that the given records use (the -1 values are only
    /// placeholders) and adds those fonts from the source workbook to this workbook. The result
    /// maps source font index to new font index. An empty list gives an empty map, which Add then
    /// accepts.
    /// </summary>
    private Dictionary<int, int> AddFonts(IList<RecordBase> cells)
    {
        if (cells == null)
            throw new ArgumentNullException(nameof(cells));
        Dictionary<int, object> uniqueFonts = new Dictionary<int, object>();
        int cellsCount = cells.Count;

        for (int i = 0; i < cellsCount; i++)
        {
            RecordBase cell = cells[i];
            uniqueFonts[cell.FontIndex] = -1;
        }

        if (cellsCount == 0)
            return new Dictionary<int, int>();

        XlsWorkbook currentWorkbook = cells[0].Book;

        XlsWorkbook parent = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection pWorkbookFonts = parent.InnerFonts;
        return pWorkbookFonts.AddRange((ICollection<int>)uniqueFonts.Keys, currentWorkbook.InnerFonts);
    }

    /// <summary>
    /// Does the same as AddFonts for number-format indexes, so only the formats that the records
    /// use are copied in.
    /// </summary>
    private Dictionary<int, int> AddXFs(IList<RecordBase> cells)
    {
        if (cells == null)
            throw new ArgumentNullException(nameof(cells));

        int cellsCount = cells.Count;
        Dictionary<int, int> uniqueXFs = new Dictionary<int, int>();

        if (cellsCount == 0)
            return uniqueXFs;

        for (int i = 0; i < cellsCount; i++)
        {
            RecordBase cell = cells[i];
            uniqueXFs[cell.NumberFormatIndex] = -1;
        }

        XlsWorkbook currentWorkbook = cells[0].Book;
        XlsWorkbook pWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        XlsFormatCollection pWorkbookFormats = pWorkbook.InnerFormats;

        return pWorkbookFormats.AddRange((IDictionary)uniqueXFs, currentWorkbook.InnerFormats);
    }

    /// <summary>
    /// Adds range of cells to this collection using pre-inited hash of Xfs & Fonts indexes
    /// </summary>
    /// <param name="cells">Records to add.</param>
    /// <param name="hashFontsIndexes">New fonts indexes hash.</param>
    /// <param name="hashXFsIndexes">New Xfs indexes hash.</param>
    private Dictionary<int, int> Add(IList<RecordBase> cells, Dictionary<int, int> hashFontsIndexes,
        Dictionary<int, int> hashXFsIndexes)
    {
        // Records whose old Index is already in the map are skipped; this also covers parents that
        // were added earlier through a child.
        if (cells == null)
            throw new ArgumentNullException(nameof(cells));
        if (hashFontsIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (hashXFsIndexes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

        int cellsCount = cells.Count;
        Dictionary<int, int> map = new Dictionary<int, int>(cellsCount);

        for (int i = 0; i < cellsCount; i++)
        {
            RecordBase cell = cells[i];
            if (!map.ContainsKey(cell.Index))
                Add(cell, map, hashFontsIndexes, hashXFsIndexes);
        }
        return map;
    }

    /// <summary>
    /// Copies one record into this collection and records oldIndex → new index in map. Its parent
    /// is added first, when it has not been mapped yet, so the clone's ParentIndex can be set to
    /// the parent's new position.
    /// </summary>
    private void Add(RecordBase cell, Dictionary<int, int> map,
        Dictionary<int, int> hashFontsIndexes,
        Dictionary<int, int> hashXFsIndexes
        )
    {
        if (cell == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        if (map == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        XfRecordCollection sourceCollection = cell.ParentCollection;
        int parentIndex = cell.ParentIndex;

        if (cell.HasParent)
        {
            if (!map.ContainsKey(parentIndex))
                Add(sourceCollection[parentIndex], map, hashFontsIndexes, hashXFsIndexes);

            parentIndex = map[parentIndex];
        }

        int oldIndex = cell.Index;
        RecordBase clonedCellRecord = cell.Clone(this);
        int xfIndex = cell.Format.NumberFormatIndex;
        int newFontIndex = cell.Format.FontIndex;

        if (cell.HasParent)
            clonedCellRecord.ParentIndex = parentIndex;

        // The font index must be present in the font map, otherwise the lookup throws.
        // Number-format indexes without an entry keep their source value.
        clonedCellRecord.Format.FontIndex = (ushort)hashFontsIndexes[newFontIndex];

        if (hashXFsIndexes != null && hashXFsIndexes.ContainsKey(xfIndex))
        {
            xfIndex = hashXFsIndexes[xfIndex];
            clonedCellRecord.Format.NumberFormatIndex = (ushort)xfIndex;
        }

        // Interning can return an existing equal record, in which case the map points to that
        // record's index.
        clonedCellRecord = Intern(clonedCellRecord);
        map.Add(oldIndex, clonedCellRecord.Index);
    }
    #endregion
    #endregion
}
