/*
 * Keeps an ordered list of StreamRecordBase records, writing each record's position into it
 * through jdw, beside jkg, a dictionary used to find and reuse equal records. RegisterItem is the
 * common entry point: MapIndex, MergeWorkbookStyles and MergeFrom copy records from another
 * collection, rewrite their parent, font and number-format values through old-to-new index
 * dictionaries, and register the copies so that equal ones collapse into one entry. RegisterItem
 * also keeps a use count per index in the workbook's balv dictionary. RemoveAndRemap,
 * UpdateXfIndexes and ReplaceAt change the list in place and keep jkg and the stored indexes in
 * step, returning index maps where callers must rewrite references.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using System.Collections;

internal partial class StyleCollection : CollectionExtended<StreamRecordBase>, MellaRio.Core.ICloneParent
{
    /// <summary>
    /// jkg maps each registered record to the instance kept in the list, so lookups depend on how
    /// StreamRecordBase defines equality and hashing; it must exist before any Add or RegisterItem
    /// call.
    /// </summary>
    internal StyleCollection(SheetBase sheet, Object parent) : base(sheet, parent)
    {
        jkg = new Dictionary<StreamRecordBase, StreamRecordBase>();
    }

    /// <summary>
    /// Hides the base indexer with a read-only, bounds-checked lookup; a slot set to null inside
    /// RemoveAndRemap is returned as null rather than raising an exception.
    /// </summary>
    public new StreamRecordBase this[int index]
    {
        get
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\x3bfd\x3c25\x3c6c\x3cb3\x3cfa\x3d41\x3d88\x3dcf\x3e16\x3e5d\x3ea4\x3eeb\x3f32\x3f79\x3fc0\x3f89\x3fd5\x3fc9\x3f36\x3f50\x3f97\x3f1b\x3f1c\x3f6c\x3f79\x3fdf\x3f52\x3fea\x3fee\x3fd5\x3fe5\x3feb\x3f62\x3ff1\x3f85\x3f80\x3f70\x3fe4\x3f97\x3f97\x3f82\x3f8f", 1));
            if (index >= Count)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\x3bfd\x3c25\x3c6c\x3cb3\x3cfa\x3d41\x3d88\x3dcf\x3e16\x3e5d\x3ea4\x3eeb\x3f32\x3f79\x3fc0\x3f89\x3fd5\x3fc9\x3f36\x3f50\x3f97\x3f1b\x3f1c\x3f6c\x3f79\x3fdf\x3f52\x3fea\x3fee\x3fd5\x3fe5\x3feb\x3f62\x3ff1\x3f85\x3f80\x3f70\x3fe4\x3f97\x3f97\x3f82\x3f8f", 1));

            return InnerList[index];
        }
    }

    /// <summary>
    /// Taken from the first record, so reading it on an empty collection throws from the indexer.
    /// </summary>
    internal MellaRio.Core.Spreadsheet.XlsWorkbook Workbook
    {
        get
        {
            return this[0].__n8527a891e224136950ff32ca();
        }
    }

    /// <summary>
    /// Returns the record that represents the format in this collection, either the argument itself
    /// once appended or an equal record already registered.
    /// </summary>
    public StreamRecordBase RegisterItem(StreamRecordBase format)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 3));

        bool needAdd = true;
        // A hit in jkg normally means the cached instance is returned and nothing is appended.
        if (jkg.ContainsKey(format))
        {
            StreamRecordBase prevCachedFormat = format;
            // On the 97to2003 version, a cached record whose jed() lies between 1 and 14 is not
            // reused; the new record is appended instead, while jkg keeps pointing at the earlier
            // instance.
            format = jkg[format];

            // the reserved formats of the old file version are never shared
            if (Workbook.Version == MellaRio.ExcelVersion.Version97to2003 && format.jed() != 0 && format.jed() < 15)
                format = prevCachedFormat;
            else
                needAdd = false;
        }
        else
        {
            // When the list is still empty, the workbook is reached through the incoming record,
            // because the Workbook property would throw.
            MellaRio.Core.Spreadsheet.XlsWorkbook workbook = Count > 0 ? Workbook : format.__n8527a891e224136950ff32ca();
            // The limit is only checked for records new to jkg, so reused records and the version
            // exception above never throw here.
            if (Count >= workbook.MaxXFCount)
                throw new ApplicationException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x40c4\x40c0\x4077\x40d6", 3));

            jkg.Add(format, format);
        }

        if (needAdd)
        {
            // The index is written before appending, so it equals the record's final position; for
            // example, with 7 records it is 7.
            format.jdw((ushort)List.Count);
            base.Add(format);

            // The first record at an index starts its count at 1 and returns early, so it is not
            // counted twice below.
            if (!format.__n8527a891e224136950ff32ca().balv.ContainsKey(format.jed()))
            {
                format.__n8527a891e224136950ff32ca().balv.Add(format.jed(), 1);
                return format;
            }
        }

        Int32 cachedUsedTimes;
        // A reused record, or an appended record whose index already has an entry, raises the
        // count by one; e.g. registering an equal record a second time turns 1 into 2.
        if (format.__n8527a891e224136950ff32ca().balv.TryGetValue(format.jed(), out cachedUsedTimes))
            format.__n8527a891e224136950ff32ca().balv[format.jed()] = cachedUsedTimes + 1;

        return format;
    }

    /// <summary>
    /// Unlike RegisterItem, this always appends, even when an equal record exists; jkg keeps the
    /// first instance it saw, and no count limit or balv entry is involved.
    /// </summary>
    public StreamRecordBase AddNewItem(StreamRecordBase format)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 15));

        if (!jkg.ContainsKey(format))
            jkg.Add(format, format);

        format.jdw((ushort)List.Count);
        base.Add(format);
        return format;
    }

    /// <summary>
    /// Returns the index in this collection for a record that may belong to another collection,
    /// using formatIndexMap to translate its parent value.
    /// </summary>
    public int MapIndex(StreamRecordBase format, Dictionary<int, int> formatIndexMap)
    {
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3bfd\x3c25\x3c6c\x3cb3\x3cfa\x3d41\x3d88\x3dcf\x3e16\x3e5d\x3ea4\x3eeb\x3f32\x3f79\x3fc0\x3f89\x3fd5\x3fc9\x3f36\x3f50\x3f97\x3f1b\x3f1c\x3f6c\x3f79\x3fdf\x3f52\x3fea\x3fee\x3fd5\x3fe5\x3feb\x3f62\x3ff1\x3f85\x3f80\x3f70\x3fe4\x3f97\x3f97\x3f82\x3f8f", 19));

        if (formatIndexMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 19));

        int xfIndex0 = format.jed();
        int count0 = Count;

        // Fast path: the record already sits at the position it reports, so nothing is copied or
        // registered.
        if (count0 > xfIndex0 && (object)this[xfIndex0] == (object)format)
            return xfIndex0;

        // retrieve original record
        StreamRecordBase copyFormat = format.__n5feceb66ffc86f38d952786c(this);

        // The copy's parent value is kept unchanged when the map has no entry for it.
        Int32 originFormatIndex = copyFormat.jef();
        if (formatIndexMap.ContainsKey(originFormatIndex))
        {
            originFormatIndex = formatIndexMap[originFormatIndex];
        }
        copyFormat.jeg(originFormatIndex);

        // Registration may return an equal record already present, so the result index comes from
        // the returned record, not from the copy.
        copyFormat = RegisterItem(copyFormat);
        return copyFormat.jed();
    }

    /// <summary>
    /// Merges fonts and number formats from the workbook of the first listed record into this
    /// workbook, then maps every listed record; returns old-to-new record indexes.
    /// </summary>
    public Dictionary<int, int> MergeWorkbookStyles(IList<StreamRecordBase> lstFormats, out Dictionary<int, int> fontIndexMap)
    {
        // fontIndexMap stays null on the early returns for an empty list or for the collection
        // merging with itself.
        fontIndexMap = null;

        if (lstFormats == null) throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 8));

        int count = lstFormats.Count;
        if (count == 0) return null;

        if ((object)this == (object)lstFormats)
            return null;
        StreamRecordBase first = lstFormats[0];
        MellaRio.Core.Spreadsheet.XlsWorkbook firstWB = first.__n8527a891e224136950ff32ca();

        MellaRio.Core.Spreadsheet.XlsWorkbook workbook = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook)) as MellaRio.Core.Spreadsheet.XlsWorkbook;
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 8));

        // Every font of the source workbook is added, not only the fonts the listed records use.
        fontIndexMap = workbook.InnerFonts.AddRange(firstWB.InnerFonts);
        Dictionary<int, int> formatIndexMap = workbook.InnerFormats.asrw(firstWB.InnerFormats);

        return MapFormats(lstFormats, fontIndexMap, formatIndexMap);
    }

    /// <summary>
    /// Like MergeWorkbookStyles, but only the fonts and number formats referenced by the listed
    /// records are merged; MergeFonts reads lstFormats[0], so the list must not be empty.
    /// </summary>
    public Dictionary<int, int> MergeFrom(IList<StreamRecordBase> lstFormats)
    {
        if (lstFormats == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 14));

        Dictionary<int, int> fontIndexMap = MergeFonts(lstFormats), formatIndexMap;

        formatIndexMap = MergeNumberFormats(lstFormats);

        return MapFormats(lstFormats, fontIndexMap, formatIndexMap);
    }

    /// <summary>
    /// Appends the record at xfIndex and then each parent reached through jef() while jei() is
    /// true, child first; processedFormat works as a visited set, so shared parents are added once
    /// and a cycle ends the recursion.
    /// </summary>
    public void CollectRelated(Dictionary<int, Object> processedFormat, IList<StreamRecordBase> lstFormats, int xfIndex)
    {
        if (processedFormat == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 6));

        if (lstFormats == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 6));

        if (processedFormat.ContainsKey(xfIndex))
            return;

        processedFormat.Add(xfIndex, null);
        StreamRecordBase xf = this[xfIndex];
        lstFormats.Add(xf);

        // Example: if record 20 has parent 3, a call with 20 adds this[20] and then this[3].
        if (xf.jei())
        {
            CollectRelated(processedFormat, lstFormats, xf.jef());
        }
    }

    /// <summary>
    /// Returns the record from jex() on the left cell with its right and bottom edges replaced by
    /// those of the upper cell; the result is not registered here.
    /// </summary>
    public StreamRecordBase MergeBorders(int leftCellXF, int upCellXF)
    {
        if (leftCellXF >= Count || leftCellXF < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\x3bfd\x3c25\x3c6c\x3cb3\x3cfa\x3d41\x3d88\x3dcf\x3e16\x3e5d\x3ea4\x3eeb\x3f32\x3f79\x3fc0\x3f89\x3fd5\x3fc9\x3f36\x3f50\x3f97\x3f1b\x3f1c\x3f6c\x3f79\x3fdf\x3f52\x3fea\x3fee\x3fd5\x3fe5\x3feb\x3f62\x3ff1\x3f85\x3f80\x3f70\x3fe4\x3f97\x3f97\x3f82\x3f8f", 16));
        if (upCellXF >= Count || upCellXF < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\x3bfd\x3c25\x3c6c\x3cb3\x3cfa\x3d41\x3d88\x3dcf\x3e16\x3e5d\x3ea4\x3eeb\x3f32\x3f79\x3fc0\x3f89\x3fd5\x3fc9\x3f36\x3f50\x3f97\x3f1b\x3f1c\x3f6c\x3f79\x3fdf\x3f52\x3fea\x3fee\x3fd5\x3fe5\x3feb\x3f62\x3ff1\x3f85\x3f80\x3f70\x3fe4\x3f97\x3f97\x3f82\x3f8f", 16));

        // With equal indexes there is nothing to merge, so the record from jex() on that single
        // cell is returned unchanged.
        if (leftCellXF == upCellXF)
            return (StreamRecordBase)this[leftCellXF].jex();

        StreamRecordBase leftCell = this[leftCellXF];
        // retrieve upper cell format
        StreamRecordBase upXF = this[upCellXF];
        StreamRecordBase leftXF = (StreamRecordBase)leftCell.jex();

        MellaRio.Core.IBorder upRightBorder, upBottomBorder;
        // When __nb7a56873cd771f2c446d369b() is false, the upper cell's borders are read from its
        // parent record at jef().
        if (upXF.__nb7a56873cd771f2c446d369b())
        {
            upRightBorder = upXF.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
            upBottomBorder = upXF.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];
        }
        else
        {
            StreamRecordBase upParentXF = this[upXF.jef()];
            upRightBorder = upParentXF.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
            upBottomBorder = upParentXF.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];
        }

        // Both colour and line style are copied for each of the two edges, so the result matches
        // the upper cell on those edges.
        MellaRio.Core.IBorder leftRightBorder2 = leftXF.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
        leftRightBorder2.OColor.aqi(upRightBorder.OColor, true);
        leftRightBorder2.LineStyle = upRightBorder.LineStyle;

        MellaRio.Core.IBorder leftBottomBorder2 = leftXF.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];
        leftBottomBorder2.OColor.aqi(upBottomBorder.OColor, true);
        leftBottomBorder2.LineStyle = upBottomBorder.LineStyle;

        return leftXF;
    }

    /// <summary>
    /// Removes the record at start, re-parents its children onto index 0, folds children that
    /// become equal to existing records, compacts the list and returns a map from every old index
    /// to its new one; out-of-range start gives null.
    /// </summary>
    public Dictionary<int, int> RemoveAndRemap(int start)
    {
        int count = Count;
        if (start < 0 || start >= count)
            return null;

        SortedList<int, StreamRecordBase> sortedFormat = new SortedList<int, StreamRecordBase>();
        StreamRecordBase cell = this[start];
        jkg.Remove(cell);
        Dictionary<int, int> dicResult = new Dictionary<Int32, Int32>();
        // The slot is nulled rather than removed so that indexes stay valid until the final
        // compaction; start itself maps to 0.
        InnerList[start] = null;
        dicResult[start] = 0;

        for (int i = 0; i < count; i++)
        {
            cell = this[i];
            if (cell == null)
            {
                continue;
            }

            // Only direct children of the removed record are changed.
            if (cell.jef() != start)
            {
                continue;
            }

            // A child is taken out of jkg before its parent and its other state change through
            // jeg(0) and jeu(), since its equality key may change with them.
            jkg.Remove(cell);
            cell.jeg(0);
            cell.jeu();
            sortedFormat.Add(i, null);
        }

        int keyLength = sortedFormat.Count;
        IList<int> keys = sortedFormat.Keys;
        // Children are handled in ascending index order, so when two become equal, the lower one
        // is kept and the higher one maps to it.
        for (int j = 0; j < keyLength; j++)
        {
            int index = keys[j];
            cell = this[index];
            if (cell == null)
            {
                continue;
            }

            StreamRecordBase existed;
            // A child equal to a record already in jkg is dropped, and its slot is nulled so it is
            // compacted away.
            if (jkg.TryGetValue(cell, out existed))
            {
                sortedFormat[index] = existed;
                InnerList[index] = null;
            }
            else
            {
                jkg.Add(cell, cell);
                sortedFormat[index] = cell;
            }
        }

        count = Count;
        int removedCount = 0;
        // Each surviving record gets its new position; nulled slots are counted and not added
        // here. Example: with 5 records, start 1 and child 3 dropped, old 0, 2 and 4 become 0, 1
        // and 2.
        for (int i = 0; i < count; i++)
        {
            cell = this[i];
            if (cell == null)
            {
                removedCount++;
                continue;
            }

            int newIndex = i - removedCount;
            dicResult.Add(i, newIndex);
            cell.jdw((ushort)newIndex);
        }

        // Dropped children map to the new index of the record they matched; in that example old 3
        // maps to 1, the new index of old 2.
        keys = sortedFormat.Keys;
        for (int i = 0; i < keyLength; i++)
        {
            int key = keys[i];
            dicResult[key] = sortedFormat[key].jed();
        }

        for (int i = 0; i < count; i++)
        {
            cell = this[i];
            if (cell == null)
            {
                continue;
            }

            // Parent values of 4095, or values with no entry in the map, are left unchanged.
            int parentIndex = cell.jef();
            if (parentIndex == 4095 || !dicResult.ContainsKey(parentIndex))
            {
                continue;
            }

            cell.jeg((ushort)dicResult[parentIndex]);
        }

        // Nulls are removed last, stepping i back after each removal so the next item is not
        // skipped.
        for (int i = 0; i < count; i++)
        {
            if (this[i] == null)
            {
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }

        return dicResult;
    }

    /// <summary>
    /// After cloning through the base class, each record in the cloned list is added to jkg when no
    /// equal key is present and is renumbered with its list position.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 13));

        StyleCollection result = (StyleCollection)base.Clone(parent);
        List<StreamRecordBase> formats = result.InnerList;

        for (int i = 0, count = formats.Count; i < count; i++)
        {
            StreamRecordBase format = formats[i];
            if (!jkg.ContainsKey(format))
                jkg.Add(format, format);

            format.jdw(i);
        }

        return result;
    }

    /// <summary>
    /// Cuts the list to first records, keeping the first first-1 and the last one, then points
    /// records whose parent equals MaxXFCount at first and lets the workbook update its indexes.
    /// </summary>
    public void UpdateXfIndexes(Int32 first)
    {
        if (Count <= 0)
            return;

        MellaRio.Core.Spreadsheet.XlsWorkbook workbook = this[0].__n8527a891e224136950ff32ca();
        Int32 maxXfCount = workbook.MaxXFCount;
        List<StreamRecordBase> formats = InnerList;
        int count = formats.Count;

        // Example: with 10 records and first 4, RemoveRange(3, 6) removes old indexes 3 to 8,
        // leaving old 0, 1, 2 and 9 as the 4 records.
        if (count >= first)
        {
            formats.RemoveRange(first - 1, count - first);
        }

        // The records kept keep their previous jdw values; this loop only rewrites parent values.
        Int32 xfCount = Count;
        for (int index = 0; index < xfCount; index++)
        {
            StreamRecordBase format = formats[index];
            if (format.jef() == maxXfCount)
            {
                format.jeg(first);
            }
        }
        workbook.UpdateXFIndexes(first);
    }

    /// <summary>
    /// Swaps the record at oldXFIndex without renumbering it; a negative index throws from the
    /// indexer, and jkg.Add throws if an equal record is already registered.
    /// </summary>
    internal void ReplaceAt(Int32 oldXFIndex, StreamRecordBase newFormat)
    {
        if (oldXFIndex >= Count)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\x3bfd\x3c25\x3c6c\x3cb3\x3cfa\x3d41\x3d88\x3dcf\x3e16\x3e5d\x3ea4\x3eeb\x3f32\x3f79\x3fc0\x3f89\x3fd5\x3fc9\x3f36\x3f50\x3f97\x3f1b\x3f1c\x3f6c\x3f79\x3fdf\x3f52\x3fea\x3fee\x3fd5\x3fe5\x3feb\x3f62\x3ff1\x3f85\x3f80\x3f70\x3fe4\x3f97\x3f97\x3f82\x3f8f", 16));
        if (newFormat == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 16));

        StreamRecordBase oldFormat = this[oldXFIndex];
        jkg.Remove(oldFormat);

        InnerList[oldXFIndex] = newFormat;
        jkg.Add(newFormat, newFormat);
    }

    /// <summary>
    /// Maps every listed record into this collection, returning a dictionary from each source jed()
    /// value to its new index.
    /// </summary>
    private Dictionary<int, int> MapFormats(IList<StreamRecordBase> lstFormats, Dictionary<int, int> fontIndexMap, Dictionary<int, int> formatIndexMap)
    {
        if (lstFormats == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 10));
        if (fontIndexMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 10));
        if (formatIndexMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 10));

        Dictionary<int, int> newIDs = new Dictionary<int, int>(lstFormats.Count);

        for (int i = 0, len = lstFormats.Count; i < len; i++)
        {
            StreamRecordBase xf = lstFormats[i];
            int oldIndex = xf.jed();

            // Records already mapped, for instance as a parent of an earlier entry, are skipped.
            if (newIDs.ContainsKey(oldIndex))
                continue;

            MapFormat(xf, newIDs, fontIndexMap, formatIndexMap);
        }

        return newIDs;
    }

    /// <summary>
    /// Copies one record into this collection, after its parent when it has one, rewrites its font
    /// and number-format values and records old index to new index in newIDs.
    /// </summary>
    private void MapFormat(StreamRecordBase xf, Dictionary<int, int> newIDs, Dictionary<int, int> fonts, Dictionary<int, int> numfmts)
    {
        if (xf == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 3));
        if (newIDs == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 3));

        // The parent is looked up in the record's own collection from jeh(), not in this one.
        StyleCollection source = xf.jeh();
        Int32 parentIndex = xf.jef();

        // the parent format is mapped first
        if (xf.jei())
        {
            if (!newIDs.ContainsKey(parentIndex))
                MapFormat(source[parentIndex], newIDs, fonts, numfmts);

            // After the recursive call the parent is sure to have an entry, so its new index can
            // be read directly.
            parentIndex = newIDs[parentIndex];
        }

        //copy format
        Int32 oldIndex = xf.jed();
        StreamRecordBase newXF = xf.__n5feceb66ffc86f38d952786c(this);
        Int32 oldFormat = xf.jee().actv(), oldFont = xf.jee().actt();

        if (xf.jei())
        {
            newXF.jeg(parentIndex);
        }

        // change font index
        newXF.jee().actu((UInt16)fonts[oldFont]);

        if (numfmts != null && numfmts.ContainsKey(oldFormat))
        {
            newXF.jee().actw((UInt16)numfmts[oldFormat]);
        }

        // The new index comes from the registered record, which may be an earlier equal one.
        newXF = RegisterItem(newXF);
        newIDs.Add(oldIndex, newXF.jed());
    }

    /// <summary>
    /// Collects the distinct jdr() values of the listed records as dictionary keys and asks this
    /// workbook's fonts to add only those from the source workbook, returning the index map from
    /// AddRange.
    /// </summary>
    private Dictionary<int, int> MergeFonts(IList<StreamRecordBase> lstFormats)
    {
        if (lstFormats == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 7));

        Dictionary<int, Object> existed = new Dictionary<int, object>();

        int i = 0, count = lstFormats.Count;
        while (i < count)
        {
            StreamRecordBase format = lstFormats[i];
            existed[format.jdr()] = (Int32)(-1);

            i++;
        }

        StreamRecordBase first = lstFormats[0];
        MellaRio.Core.Spreadsheet.XlsWorkbook b = first.__n8527a891e224136950ff32ca();
        MellaRio.Core.Spreadsheet.XlsWorkbook workbook = (MellaRio.Core.Spreadsheet.XlsWorkbook)FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook));
        MellaRio.Core.Spreadsheet.Collections.XlsFontsCollection fonts = workbook.InnerFonts;
        return fonts.AddRange(existed.Keys, b.InnerFonts);
    }

    /// <summary>
    /// Does the same for the number formats read through __neb624dbe56eb6620ae62080c(), returning
    /// an empty map for an empty list and the map from asrw otherwise.
    /// </summary>
    private Dictionary<int, int> MergeNumberFormats(IList<StreamRecordBase> lstFormats)
    {
        if (lstFormats == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("\x3c4d\x3c05\x3cde\x3d2e\x3d7b\x3dc2\x3d9f\x3da3\x3d93\x3da9\x4002\x4000\x400a\x403c\x4001\x3fe5\x3fff\x3fdb\x40f8\x403a\x40fc\x40fd\x40d3\x3fab\x400a\x4045\x4009\x4005\x404d\x4014\x400c\x4019\x400d\x4031\x400a\x407e\x4003\x404f\x406b\x40d7\x4059\x4059\x404a\x405c", 4));

        int count = lstFormats.Count;
        Dictionary<int, int> dic = new Dictionary<Int32, Int32>(count);
        if (count == 0)
            return dic;

        for (int i = 0; i < count; i++)
        {
            StreamRecordBase f = lstFormats[i];
            dic[f.__neb624dbe56eb6620ae62080c()] = -1;
        }

        StreamRecordBase first = lstFormats[0];
        MellaRio.Core.Spreadsheet.XlsWorkbook b = first.__n8527a891e224136950ff32ca();
        MellaRio.Core.Spreadsheet.XlsWorkbook workbook = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook)) as MellaRio.Core.Spreadsheet.XlsWorkbook;
        FormatCollection formats = workbook.InnerFormats;
        return formats.asrw(dic, b.InnerFormats);
    }

#region OnEvent

    /// <summary>
    /// jkg is emptied with the list so that it holds no records the list no longer contains.
    /// </summary>
    protected override void OnClearComplete()
    {
        jkg.Clear();
    }
#endregion
}
