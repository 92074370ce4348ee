/*
 * Keeps a workbook's list of extended-format records. Each record's position is written into it
 * through kqc and read back through kqj. xfCache maps each record to the first equal record
 * stored, so equal formats can share one slot. Intern and RegisterRecord append records; Intern
 * reuses an equal cached record where it can and counts uses in the workbook's cdr table. The
 * merge methods first merge fonts and number formats into index maps, then map each record's
 * parent before the record itself and intern the result, building an old-to-new position map,
 * while RemoveUnused and UpdateXfIndexes shrink the list and rewrite stored positions and parent
 * indexes.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;

internal class ExtendedFormatCollection : CollectionExtended<FontOwner>, ICloneParent
{
    /// <summary>
    /// Maps a record to the first equal record kept here, with key and value being the same object.
    /// Lookups rely on FontOwner's Equals and GetHashCode, so a new record finds any stored record
    /// that compares equal.
    /// </summary>
    private Dictionary<FontOwner, FontOwner> xfCache;

    internal ExtendedFormatCollection(AppHost application, object parent) : base(application, parent)
    {
        this.xfCache = new Dictionary<FontOwner, FontOwner>();
    }

    /// <summary>
    /// Bounds-checked read of the backing list; both a negative index and an index at or past Count
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    public FontOwner this[int index]
    {
        get
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("?B/@5D;<@\"֐B\x07", 0x11));
            }
            if (index >= this.Count)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("?B/@5D;<@\"֐B\x07", 0x11));
            }
            return this.InnerList[index];
        }
    }

    /// <summary>
    /// Takes the workbook from the first record, so on an empty collection the indexer throws;
    /// Intern avoids this by asking the incoming record when Count is 0.
    /// </summary>
    internal XlsWorkbook GetWorkbook()
    {
        return this[0].__n8527a891e224136950ff32ca();
    }

    public FontOwner Intern(FontOwner record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("-B+K80?\x04\r?9<@;:B\x07", 7));
        }
        // When flag stays true the record gets a new slot; it turns false only when an equal
        // cached record is reused as is.
        bool flag = true;
        if (this.xfCache.ContainsKey(record))
        {
            FontOwner item = record;
            record = this.xfCache[record];
            // For the 97-2003 format, a cached match whose kqj is nonzero and below 0x0f is not
            // shared; the incoming record is appended as its own entry instead.
            if ((this.GetWorkbook().Version == ExcelVersion.Version97to2003) && (record.kqj() != 0) && (record.kqj() < 0x0f))
            {
                record = item;
            }
            else
            {
                flag = false;
            }
        }
        else
        {
            // Only records with no equal cached entry reach this branch, so only they are checked
            // against the workbook's MaxXFCount limit.
            XlsWorkbook workbook = (this.Count > 0) ? this.GetWorkbook() : record.__n8527a891e224136950ff32ca();
            if (this.Count >= workbook.MaxXFCount)
            {
                throw new ApplicationException(RecordTableEnumerator.b("?B/@5D;<@\"֐B\x07", 7));
            }
            this.xfCache.Add(record, record);
        }
        // The cdr table on the record's workbook counts uses per kqj value. A new slot whose key
        // is absent starts at 1 and returns at once. A reused record whose key is absent returns
        // uncounted. Every other case falls through and adds 1 to the existing count.
        if (flag)
        {
            record.kqc((ushort) base.List.Count);
            base.Add(record);
            if (!record.__n8527a891e224136950ff32ca().cdr.ContainsKey(record.kqj()))
            {
                record.__n8527a891e224136950ff32ca().cdr.Add(record.kqj(), 1);
                return record;
            }
        }
        else if (!record.__n8527a891e224136950ff32ca().cdr.ContainsKey(record.kqj()))
        {
            return record;
        }
        int num2;
        if (record.__n8527a891e224136950ff32ca().cdr.TryGetValue(record.kqj(), out num2))
        {
            record.__n8527a891e224136950ff32ca().cdr[record.kqj()] = num2 + 1;
        }
        return record;
    }

    /// <summary>
    /// Always appends and numbers the record, even when an equal record is already cached; the
    /// cache keeps the earlier entry. Unlike Intern, it makes no MaxXFCount or cdr update.
    /// </summary>
    public FontOwner RegisterRecord(FontOwner record)
    {
        if (record == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("-B+K80?\x04\r?9<@;:B\x07", 9));
        }
        if (!this.xfCache.ContainsKey(record))
        {
            this.xfCache.Add(record, record);
        }
        record.kqc((ushort) base.List.Count);
        base.Add(record);
        return record;
    }

    /// <summary>
    /// Returns the position of record in this collection. If its stored kqj already points at a
    /// slot whose record compares == to it, that position is used directly. Otherwise the record
    /// obtained from __n5feceb66ffc86f38d952786c for this collection has its parent index (kql)
    /// passed through indexMap when a mapping exists, and is then interned. The result may be an
    /// existing equal slot or a new one.
    /// </summary>
    public int FindMappedIndex(FontOwner record, Dictionary<int, int> indexMap)
    {
        FontOwner xf;
        if (record == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("<>B#K  |\r9<@;:B\x07", 0x10));
        }
        if (indexMap == null)
        {
            throw new ArgumentNullException("indexMap");
        }
        int num = record.kqj();
        if ((num < this.Count) && (this[num] == record))
        {
            return num;
        }
        xf = record.__n5feceb66ffc86f38d952786c(this);
        int parentIndex = xf.kql();
        if (indexMap.ContainsKey(parentIndex))
        {
            parentIndex = indexMap[parentIndex];
        }
        xf.kqm(parentIndex);
        xf = this.Intern(xf);
        return xf.kqj();
    }

    /// <summary>
    /// Merges another collection's records by first merging that workbook's whole font and format
    /// collections, taking the workbook from the first record. If records is this collection or is
    /// empty, nothing is merged, null is returned and fontIndexes is left null.
    /// </summary>
    public Dictionary<int, int> MergeFromRecords(IList<FontOwner> records, out Dictionary<int, int> fontIndexes)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("#K?+0B?@/5B9B:;K8", 10));
        }
        fontIndexes = null;
        if (records != this)
        {
            int count = records.Count;
            if (count != 0)
            {
                FontOwner pxf = records[0];
                XlsWorkbook workbook = pxf.__n8527a891e224136950ff32ca();
                XlsWorkbook workbook2 = this.FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
                if (workbook2 == null)
                {
                    throw new ArgumentNullException("workbook");
                }
                fontIndexes = workbook2.InnerFonts.AddRange(workbook.InnerFonts);
                Dictionary<int, int> formats = workbook2.InnerFormats.auix(workbook.InnerFormats);
                return this.MergeRecordsCore(records, fontIndexes, formats);
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike MergeFromRecords, only the fonts and formats the given records refer to are merged;
    /// the result maps each record's old kqj to its position here.
    /// </summary>
    public Dictionary<int, int> MergeRecords(IList<FontOwner> records)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("#K?+0B?@/5B9B:;K8", 4));
        }
        Dictionary<int, int> fontIndexes = this.MergeFonts(records);
        Dictionary<int, int> formatIndexes = this.MergeFormats(records);
        return this.MergeRecordsCore(records, fontIndexes, formatIndexes);
    }

    /// <summary>
    /// Adds index and, while kqo is true, each successive parent index (kql) to usedIndexes, and
    /// appends their records to records. Already seen indexes stop the walk, so a repeated or
    /// circular parent chain ends. For example, index 5 with parent 2 and parent 2 with kqo false
    /// adds 5 then 2.
    /// </summary>
    public void CollectUsedIndexes(Dictionary<int, object> usedIndexes, IList<FontOwner> records, int index)
    {
        if (usedIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b(":B3@?/K", 4));
        }
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("=L/?3B5<4@\x03<9A;B", 4));
        }
        if (!usedIndexes.ContainsKey(index))
        {
            usedIndexes.Add(index, null);
            FontOwner item = this[index];
            records.Add(item);
            if (item.kqo())
            {
                this.CollectUsedIndexes(usedIndexes, records, item.kql());
            }
        }
    }

    /// <summary>
    /// Returns the object krd gives for the first record, with its right and bottom edges set from
    /// the second record. When __nb7a56873cd771f2c446d369b is false for the second record, those
    /// edges come from the record at its parent index (kql) instead. Equal indexes skip the border
    /// copy.
    /// </summary>
    public FontOwner MergeBorders(int firstIndex, int secondIndex)
    {
        if (firstIndex >= this.Count)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("?B/@5O", 0));
        }
        if (secondIndex >= this.Count)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("?B/@5O", 0));
        }
        if (firstIndex < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("?B/@5O", 0));
        }
        if (secondIndex < 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("?B/@5O", 0));
        }
        IBorder right;
        IBorder bottom;
        if (firstIndex != secondIndex)
        {
            FontOwner porigin = this[firstIndex];
            FontOwner pxf2 = this[secondIndex];
            FontOwner pyf4 = (FontOwner) porigin.krd();
            if (pxf2.__nb7a56873cd771f2c446d369b())
            {
                right = pxf2.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
                bottom = pxf2.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
            }
            else
            {
                FontOwner pyf5 = this[pxf2.kql()];
                right = pyf5.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
                bottom = pyf5.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
            }
            IBorder border3 = pyf4.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
            // Color and line style are both copied for each edge, so the result takes the second
            // record's full right and bottom edge appearance.
            border3.OColor.aqd(right.OColor, true);
            border3.LineStyle = right.LineStyle;
            border3 = pyf4.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
            border3.OColor.aqd(bottom.OColor, true);
            border3.LineStyle = bottom.LineStyle;
            return pyf4;
        }
        return (FontOwner) this[firstIndex].krd();
    }

    /// <summary>
    /// Drops the record at index and returns a map from old positions to new ones. The dropped slot
    /// maps to 0. Records whose parent index was the dropped one are reset to parent 0 and kra. If
    /// such a record now equals a cached one, its slot is dropped and mapped to that record's
    /// position; otherwise it is re-cached. Example: four records, index 1 dropped, record 2
    /// pointed at 1 and now equals record 0: slots 1 and 2 go, record 3 becomes position 1, and the
    /// map is {0:0, 1:0, 2:0, 3:1}.
    /// </summary>
    public Dictionary<int, int> RemoveUnused(int index)
    {
        int count = this.Count;
        if ((index < 0) || (index > count))
        {
            return null;
        }
        // Keys are the positions of reparented records; the values are filled in by the second
        // loop with the record each one finally maps to.
        SortedList<int, FontOwner> removed = new SortedList<int, FontOwner>();
        FontOwner pxf = this[index];
        this.xfCache.Remove(pxf);
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        // The slot is nulled rather than removed, so positions stay stable until the compaction
        // loop at the end.
        this.InnerList[index] = null;
        dictionary[index] = 0;
        for (int i = 0; i < count; i++)
        {
            pxf = this[i];
            if ((pxf != null) && (pxf.kql() == index))
            {
                // The record is taken out of the cache before kqm and kra change it, because its
                // equality and hash may depend on those values.
                this.xfCache.Remove(pxf);
                pxf.kqm(0);
                pxf.kra();
                removed.Add(i, null);
            }
        }
        int removedCount = removed.Count;
        IList<int> keys = removed.Keys;
        for (int j = 0; j < removedCount; j++)
        {
            int key = keys[j];
            pxf = this[key];
            if (pxf == null)
            {
                continue;
            }
            FontOwner existing;
            // The reparented record may now equal an existing entry; that entry becomes its
            // target, and its own slot is marked for removal.
            if (this.xfCache.TryGetValue(pxf, out existing))
            {
                removed[key] = existing;
                this.InnerList[key] = null;
            }
            else
            {
                this.xfCache.Add(pxf, pxf);
                removed[key] = pxf;
            }
        }
        count = this.Count;
        // num2 counts the null slots seen so far, so each surviving record moves down by that
        // many: new position = k - num2.
        int num2 = 0;
        for (int k = 0; k < count; k++)
        {
            pxf = this[k];
            if (pxf == null)
            {
                num2++;
                continue;
            }
            int num9 = k - num2;
            dictionary.Add(k, num9);
            pxf.kqc((ushort) num9);
        }
        // Reparented positions are remapped after renumbering, so kqj on the target record already
        // gives its final position.
        keys = removed.Keys;
        for (int m = 0; m < removedCount; m++)
        {
            int key = keys[m];
            dictionary[key] = removed[key].kqj();
        }
        for (int n = 0; n < count; n++)
        {
            pxf = this[n];
            if (pxf == null)
            {
                continue;
            }
            int parentIndex = pxf.kql();
            // Parent indexes equal to 0x0fff are left unchanged; others are rewritten through the
            // old-to-new map.
            if ((parentIndex != 0x0fff) && dictionary.ContainsKey(n))
            {
                pxf.kqm((ushort) dictionary[parentIndex]);
            }
        }
        // p is stepped back after each RemoveAt so the element that shifts into the freed slot is
        // still checked.
        for (int p = 0; p < count; p++)
        {
            if (this[p] == null)
            {
                this.InnerList.RemoveAt(p);
                count--;
                p--;
            }
        }
        return dictionary;
    }

    /// <summary>
    /// After the base clone, each record of the new collection is renumbered to its position in
    /// that collection and added to this instance's xfCache unless an equal key is already there.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("<B?@B/\x07", 0x12));
        }
        ExtendedFormatCollection pr2 = (ExtendedFormatCollection) base.Clone(parent);
        List<FontOwner> innerList = pr2.InnerList;
        int num = 0;
        int count = innerList.Count;
        while (num < count)
        {
            FontOwner item = innerList[num];
            if (!this.xfCache.ContainsKey(item))
            {
                this.xfCache.Add(item, item);
            }
            item.kqc(num);
            num++;
        }
        return pr2;
    }

    /// <summary>
    /// Trims the list when it holds at least newCount records, then moves parent indexes equal to
    /// MaxXFCount to newCount before telling the workbook. Example: count 10 and newCount 6 removes
    /// 4 records starting at position 5, leaving positions 0 to 4 and the old last record.
    /// </summary>
    public void UpdateXfIndexes(int newCount)
    {
        if (base.Count <= 0)
        {
            return;
        }
        XlsWorkbook workbook = this[0].__n8527a891e224136950ff32ca();
        int maxXFCount = workbook.MaxXFCount;
        List<FontOwner> innerList = base.InnerList;
        int count = innerList.Count;
        if (count >= newCount)
        {
            innerList.RemoveRange(newCount - 1, count - newCount);
        }
        int total = base.Count;
        for (int i = 0; i < total; i++)
        {
            FontOwner item = innerList[i];
            if (item.kql() != maxXFCount)
            {
                continue;
            }
            item.kqm(newCount);
        }
        workbook.UpdateXFIndexes(newCount);
    }

    /// <summary>
    /// Swaps in a record without renumbering it, so the caller is responsible for its kqj. A
    /// negative index passes the first check but is rejected by the indexer read below.
    /// </summary>
    internal void ReplaceAt(int index, FontOwner record)
    {
        if (index >= this.Count)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("?B/@5O", 3));
        }
        if (record == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("'B?4K9<2*B9\x07", 3));
        }
        FontOwner item = this[index];
        this.xfCache.Remove(item);
        this.InnerList[index] = record;
        if (!this.xfCache.ContainsKey(record))
        {
            this.xfCache.Add(record, record);
        }
    }

    /// <summary>
    /// Builds the old kqj to new position map. Records already present in the map are skipped,
    /// because MergeRecord may have added them while resolving an earlier record's parent.
    /// </summary>
    private Dictionary<int, int> MergeRecordsCore(IList<FontOwner> records, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("#K?+0B?@/5B9B:;K8", 6));
        }
        if (fontIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("'B3B9@\"B>:", 6));
        }
        if (formatIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("'B3B9@\"=L/?3B5<4@\x03\x0e", 6));
        }
        int count = records.Count;
        Dictionary<int, int> dictionary = new Dictionary<int, int>(count);
        for (int i = 0; i < count; i++)
        {
            FontOwner pxf = records[i];
            int visedXFIndex = pxf.kqj();
            if (!dictionary.ContainsKey(visedXFIndex))
            {
                this.MergeRecord(pxf, dictionary, fontIndexes, formatIndexes);
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Parents are merged before the records that use them, taken from the record's source
    /// collection (kqn), so the parent's new position is in xfIndexes before it is stored. The font
    /// index must be a key in fontIndexes or the lookup throws KeyNotFoundException. A format index
    /// with no mapping keeps its old value.
    /// </summary>
    private void MergeRecord(FontOwner record, Dictionary<int, int> xfIndexes, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }
        if (xfIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("<B3=4@\"B>:", 8));
        }
        ExtendedFormatCollection source = record.kqn();
        int parentIndex = record.kql();
        if (record.kqo())
        {
            if (!xfIndexes.ContainsKey(parentIndex))
            {
                this.MergeRecord(source[parentIndex], xfIndexes, fontIndexes, formatIndexes);
            }
            parentIndex = xfIndexes[parentIndex];
        }
        int oldIndex = record.kqj();
        FontOwner pxf2 = record.__n5feceb66ffc86f38d952786c(this);
        int iformatXindex = record.kqk().aejh();
        int ifontXindex = record.kqk().aejf();
        if (record.kqo())
        {
            pxf2.kqm(parentIndex);
        }
        pxf2.kqk().aejg((ushort) fontIndexes[ifontXindex]);
        if ((formatIndexes != null) && formatIndexes.ContainsKey(iformatXindex))
        {
            iformatXindex = formatIndexes[iformatXindex];
            pxf2.kqk().aeji((ushort) iformatXindex);
        }
        pxf2 = this.Intern(pxf2);
        // Add throws on a duplicate old index, which the ContainsKey checks in MergeRecordsCore
        // and in the parent branch above prevent.
        xfIndexes.Add(oldIndex, pxf2.kqj());
    }

    /// <summary>
    /// Collects the distinct font indexes (kpx) used by the records as dictionary keys and merges
    /// just those fonts from the first record's workbook. The -1 values are never read.
    /// </summary>
    private Dictionary<int, int> MergeFonts(IList<FontOwner> records)
    {
        if (records == null)
        {
            throw new ArgumentNullException("records");
        }
        Dictionary<int, object> dictionary = new Dictionary<int, object>();
        int num = 0;
        int count = records.Count;
        while (num < count)
        {
            FontOwner item = records[num];
            dictionary[item.kpx()] = -1;
            num++;
        }
        FontOwner pxf2 = records[0];
        XlsWorkbook workbook = pxf2.__n8527a891e224136950ff32ca();
        XlsWorkbook workbook2 = (XlsWorkbook) this.FindParent(typeof(XlsWorkbook));
        XlsFontsCollection innerFonts = workbook2.InnerFonts;
        return innerFonts.AddRange(dictionary.Keys, workbook.InnerFonts);
    }

    /// <summary>
    /// Keeps the cache in step with the list, so cleared records cannot be matched and reused by
    /// Intern later.
    /// </summary>
    protected override void OnClearComplete()
    {
        this.xfCache.Clear();
    }

    /// <summary>
    /// Like MergeFonts, but for the distinct format indexes used by the records. An empty list
    /// returns an empty map without touching the workbooks.
    /// </summary>
    private Dictionary<int, int> MergeFormats(IList<FontOwner> records)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("#K?+0B?@/5B9B:;K8", 10));
        }
        int count = records.Count;
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        if (count == 0)
        {
            return dictionary;
        }
        for (int i = 0; i < count; i++)
        {
            FontOwner pxf = records[i];
            dictionary[pxf.__neb624dbe56eb6620ae62080c()] = -1;
        }
        FontOwner xf2 = records[0];
        XlsWorkbook workbook = xf2.__n8527a891e224136950ff32ca();
        XlsWorkbook workbook2 = this.FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        FormatCollection formats = workbook2.InnerFormats;
        return formats.auix(dictionary, workbook.InnerFormats);
    }
}
