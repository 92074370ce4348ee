/*
 * Keeps a list of BaseRecord entries together with the dictionary jkh, which maps each registered
 * record to the instance actually stored, so that an equal record can be reused instead of added
 * twice. Register is the main way in: it either reuses a stored match or appends the record,
 * stamps it with jdw, and counts its use in the workbook's baop table. MergeStyles and
 * BuildMapping bring records in from another list: they first sync fonts and formats into the
 * parent XlsWorkbook, then MapRecord copies each record, parents first, and returns an old-to-new
 * index map. CompactRecords removes one entry, re-parents and deduplicates its children, renumbers
 * the rest and returns the index map. Code that changes InnerList directly has to keep jkh in
 * step, as SetAt, CompactRecords and OnClearComplete do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Array of records
/// </summary>
internal class ExtendedFormatCollection : CollectionExtended<BaseRecord>, MellaRio.Core.ICloneParent
{
    #region Constructors
    internal ExtendedFormatCollection(CollectionOwner workbook, object owner) : base(workbook,owner)
    {
        // Register, Append and SetAt store a record as both key and value, so a lookup with an
        // equal record returns the stored instance.
        jkh = new Dictionary<BaseRecord, BaseRecord>();
    }
    #endregion

    /// <summary>
    /// Read-only; throws for any index outside 0 to Count - 1. Slots that CompactRecords has set to
    /// null read back as null until it removes them.
    /// </summary>
    public BaseRecord this[int index]
    {
        get
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("㧈乣㡥", 15));

            return InnerList[index];
        }
    }

    internal XlsWorkbook Workbook
    {
        get
        {
            // Reads the workbook from the first entry, so this throws on an empty collection;
            // Register avoids that case by asking the incoming record instead when Count is 0.
            return this[0].__n8527a891e224136950ff32ca();
        }
    }

    /// <summary>
    /// Adds the record to the array unless an equal record is already registered,
    /// and counts the use of its index in the workbook.
    /// </summary>
    public BaseRecord Register(BaseRecord record)
    {
        if (record == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

        bool isNew = true;

        if (!jkh.ContainsKey(record))
        {
            // With no entries yet there is no first record to ask, so the incoming record supplies
            // the workbook and its MaxXFCount limit.
            var workbook = Count > 0 ? Workbook : record.__n8527a891e224136950ff32ca();

            // Refuses a new distinct record once the limit is reached; for example, with
            // MaxXFCount 4000 and Count 4000 it throws.
            if (Count >= workbook.MaxXFCount)
                throw new ApplicationException(RecordTableEnumerator.b("", 11));

            jkh.Add(record, record);
        }
        else
        {
            // For Version97to2003, a stored match whose jed() is between 1 and 14 is not reused:
            // the incoming instance is appended as a new entry, and jkh keeps the earlier match.
            var original = record;
            record = jkh[record];

            if (Workbook.Version == ExcelVersion.Version97to2003 && record.jed() != 0 && record.jed() < 15)
                record = original;
            else
                isNew = false;
        }

        if (isNew)
        {
            // New entries are stamped with the position they are about to take; for example, with
            // 20 entries the record gets 20.
            record.jdw((ushort)List.Count);
            base.Add(record);
        }

        // Use counts are kept per jed() value in the workbook's baop table. An existing count is
        // always incremented, but a missing count is created only for a newly appended record.
        var usage = record.__n8527a891e224136950ff32ca().baop;
        int useCount;
        if (usage.TryGetValue(record.jed(), out useCount))
            usage[record.jed()] = useCount + 1;
        else if (isNew)
            usage.Add(record.jed(), 1);

        return record;
    }

    public BaseRecord Append(BaseRecord record)
    {
        if (record == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

        // Unlike Register, Append always adds the record, even when an equal one is already
        // stored; jkh keeps the first instance.
        if (!jkh.ContainsKey(record))
            jkh.Add(record, record);

        record.jdw((ushort)List.Count);
        base.Add(record);

        return record;
    }

    /// <summary>
    /// Update XFIndexes
    /// </summary>
    public int ResolveIndex(BaseRecord record, Dictionary<int, int> indexMap)
    {
        if (record == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        if (indexMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        var index = record.jed();
        // Returns early when the record is already the stored entry at its own jed() position, so
        // no copy is made.
        if (index < Count && (object)this[index] == (object)record)
            return index;

        // Otherwise the value returned by __n5feceb66ffc86f38d952786c(this) gets its jef() value
        // remapped through indexMap when a mapping exists, and it is then registered, which may
        // return an equal record that is already stored.
        var newStyle = record.__n5feceb66ffc86f38d952786c(this);
        var parentIndex = newStyle.jef();
        if (indexMap.ContainsKey(parentIndex))
            parentIndex = indexMap[parentIndex];

        newStyle.jeg(parentIndex);
        newStyle = Register(newStyle);
        return newStyle.jed();
    }

    /// <summary>
    /// Sync two style record array.
    /// </summary>
    public Dictionary<int, int> MergeStyles(IList<BaseRecord> source, out Dictionary<int, int> fontMap)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

        fontMap = null;

        // Merging a collection into itself does nothing, and an empty source also returns null;
        // fontMap stays null in both cases.
        if (this != source)
        {
            if (source.Count == 0)
                return null;

            var StyleRecord = source[0];
            var workbook = StyleRecord.__n8527a891e224136950ff32ca();
            var book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
            if (book == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

            // Syncs the source workbook's whole font and format tables into the parent
            // XlsWorkbook, which yields the maps that BuildIndexMap uses to rewrite each copied
            // record.
            fontMap = book.InnerFonts.AddRange(workbook.InnerFonts);
            var format = book.InnerFormats.asue(workbook.InnerFormats);

            return BuildIndexMap(source, fontMap, format);
        }

        return null;
    }

    public Dictionary<int, int> BuildMapping(IList<BaseRecord> source)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䩒橔桖祘", 6));

        // Unlike MergeStyles, this syncs only the fonts and formats that the source records use.
        var fontMap = SyncFonts(source);
        var formatMap = SyncFormats(source);

        return BuildIndexMap(source, fontMap, formatMap);
    }

    public void CollectSharedXf(Dictionary<int, object> visited, IList<BaseRecord> records, int index)
    {
        if (visited == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䩒橔桖", 2));

        if (records == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䩒橔桖", 2));

        // Depth-first walk that adds the entry and then follows its jef() index while jei() is
        // true. The visited keys stop repeats and cycles. For example, if index 5 has jei() true
        // and jef() 0, and entry 0 has jei() false, the walk adds entries 5 and 0.
        if (!visited.ContainsKey(index))
        {
            visited.Add(index, null);
            var StyleRecord = this[index];
            records.Add(StyleRecord);

            if (!StyleRecord.jei())
                return;
            CollectSharedXf(visited, records, StyleRecord.jef());
        }
    }

    public BaseRecord MergeBorders(int index, int borderIndex)
    {
        if (index < 0 || index >= Count)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("䩒橣桥", 10));

        // The same index for both arguments gives the result of jex() with no border changes.
        if (index == borderIndex)
            return (BaseRecord)this[index].jex();

        if (borderIndex < 0 || borderIndex >= Count)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("䩒橣桥", 10));

        var style1 = this[index];
        var style0 = this[borderIndex];
        // Only the result of jex() is changed; the right and bottom edge colour and line style are
        // taken from the borderIndex entry.
        var result = (BaseRecord)style1.jex();

        var Border1Right = style0.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
        var Border1Bottom = style0.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];

        // When __nb7a56873cd771f2c446d369b() is false on the border entry, its edges are read from
        // the entry at its jef() index instead.
        if (!style0.__nb7a56873cd771f2c446d369b())
        {
            var temp = this[style0.jef()];
            Border1Right = temp.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
            Border1Bottom = temp.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];
        }

        var Border2Right = result.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
        var Border2Bottom = result.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];

        Border2Right.OColor.apq(Border1Right.OColor, true);
        Border2Right.LineStyle = Border1Right.LineStyle;

        Border2Bottom.OColor.apq(Border1Bottom.OColor, true);
        Border2Bottom.LineStyle = Border1Bottom.LineStyle;

        return result;
    }

    public Dictionary<int, int> CompactRecords(int index)
    {
        var count = Count;
        if (index < 0 || index > count)
            return null;

        var children = new SortedList<int, BaseRecord>();
        var slip = this[index];
        jkh.Remove(slip);

        var indexMap = new Dictionary<int, int>();
        // Nulls the removed slot first and maps its index to 0, so references to it are redirected
        // to entry 0.
        InnerList[index] = null;
        indexMap[index] = 0;

        for (var i = 0; i < count; i++)
        {
            var style = this[i];
            // Each entry whose jef() points at the removed slot is taken out of jkh, set to
            // jeg(0), changed by jeu(), and remembered by position in children.
            if (style == null || style.jef() != index)
                continue;

            jkh.Remove(style);
            style.jeg(0);
            style.jeu();
            children.Add(i, null);
        }

        var childCount = children.Count;
        var keys = children.Keys;
        for (var i = 0; i < childCount; i++)
        {
            var key = keys[i];
            var style = this[key];
            if (style == null)
                continue;

            BaseRecord existing;
            // A child that now equals a stored record is dropped and mapped onto that record;
            // otherwise it is stored in jkh again.
            if (jkh.TryGetValue(style, out existing))
            {
                children[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                jkh.Add(style, style);
                children[key] = style;
            }
        }

        count = Count;
        var removedCount = 0;

        for (int xfIndex = 0; xfIndex < count; xfIndex++)
        {
            var style = this[xfIndex];
            if (style == null)
            {
                removedCount++;
                continue;
            }

            // Compacts the indexes past the null slots. Example: with 4 entries and index 1, if
            // entry 3 was a child that matched entry 2, the result maps 0→0 and 2→1, 1 stays at 0,
            // and the children loop then sets 3→1.
            var new_index = xfIndex - removedCount;
            indexMap.Add(xfIndex, new_index);
            style.jdw((ushort)new_index);
        }

        keys = children.Keys;
        for (var i = 0; i < childCount; i++)
        {
            var key = keys[i];
            indexMap[key] = children[key].jed();
        }

        for (var i = 0; i < count; i++)
        {
            var style = this[i];
            if (style == null)
                continue;

            int parentIndex = style.jef();
            // Entries whose jef() is 4095 are skipped; all other parent indexes found in the map
            // are rewritten.
            if (parentIndex == 4095)
                continue;

            if (indexMap.ContainsKey(parentIndex))
                style.jeg((ushort)indexMap[parentIndex]);
        }

        for (var i = 0; i < count; i++)
        {
            if (this[i] != null)
                continue;

            // Null slots are removed only at the end, so the positions used by the loops above
            // stay valid until then.
            InnerList.RemoveAt(i);
            count--;
            i--;
        }

        return indexMap;
    }

    public override object CloneCollection(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));

        var result = (ExtendedFormatCollection)base.Clone(parent);
        var records = result.InnerList;
        var count = records.Count;
        // Stamps each record of the clone with jdw using its position in the cloned list and
        // registers it in this collection's jkh if it is not there yet.
        for (var i = 0; i < count; i++)
        {
            var record = records[i];
            if (!jkh.ContainsKey(record))
                jkh.Add(record, record);

            record.jdw(i);
        }

        return result;
    }

    public void UpdateXfIndexes(int maxIndex)
    {
        if (Count <= 0)
            return;

        var workbook = this[0].__n8527a891e224136950ff32ca();
        var MaxXFCount = workbook.MaxXFCount;

        var XF = InnerList;
        var oldCount = XF.Count;

        // When there are at least maxIndex entries, removes oldCount - maxIndex entries starting
        // at maxIndex - 1; for example, with 10 entries and maxIndex 8, entries 7 and 8 go and 8
        // entries remain.
        if (oldCount >= maxIndex)
            XF.RemoveRange(maxIndex - 1, oldCount - maxIndex);

        for (var i = 0; i < Count; i++)
        {
            var format = XF[i];
            // Entries whose jef() equals MaxXFCount are pointed at maxIndex before the workbook
            // applies the same change elsewhere.
            if (format.jef() == MaxXFCount)
                format.jeg(maxIndex);
        }

        workbook.UpdateXFIndexes(maxIndex);
    }

    internal void SetAt(int index, BaseRecord record)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("䩓橤᳦", 13));

        if (record == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䩓橤᳦", 13));

        var xf = this[index];
        // Swaps the old record for the new one in jkh as well as in the list. Dictionary.Add
        // throws if an equal record is already a key, and jdw is not applied to the new record.
        jkh.Remove(xf);
        InnerList[index] = record;
        jkh.Add(record, record);
    }

    private Dictionary<int, int> BuildIndexMap(IList<BaseRecord> source, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䩒橔桖", 17));

        if (fontMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䩒橔桖", 17));

        if (formatMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䩒橔桖", 17));

        var count = source.Count;
        var result = new Dictionary<int, int>(count);

        for (var i = 0; i < count; i++)
        {
            var record = source[i];
            var xfIndex = record.jed();

            // Skips records whose jed() is already mapped, either by an earlier duplicate or by
            // MapRecord's parent recursion.
            if (result.ContainsKey(xfIndex))
                continue;

            MapRecord(record, result, fontMap, formatMap);
        }
        return result;
    }

    private void MapRecord(BaseRecord record, Dictionary<int, int> indexMap, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
    {
        if(record == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䩒橔桖", 15));

        if(indexMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䩒橔桖", 15));

        var owner = record.jeh();
        var parentIndex = record.jef();

        // When jei() is true, the parent is mapped first by recursing into the jeh() list at its
        // jef() index, so parentIndex can then be translated.
        if (record.jei())
        {
            if (!indexMap.ContainsKey(parentIndex))
                MapRecord(owner[parentIndex], indexMap, fontMap, formatMap);

            parentIndex = indexMap[parentIndex];
        }

        var oldIndex = record.jed();
        var XF_Style = record.__n5feceb66ffc86f38d952786c(this);
        var formatIndex = record.jee().acvh();
        var fontIndex = record.jee().acvf();

        if (record.jei())
            XF_Style.jeg(parentIndex);

        // The font index is always remapped, so a font index missing from fontMap throws
        // KeyNotFoundException. The format index is remapped only when formatMap holds it.
        XF_Style.jee().acvg((ushort)fontMap[fontIndex]);

        if (formatMap != null && formatMap.ContainsKey(formatIndex))
        {
            formatIndex = formatMap[formatIndex];
            XF_Style.jee().acvi((ushort)formatIndex);
        }

        XF_Style = Register(XF_Style);
        // Maps the source's jed() value to the registered record's jed() value; a second mapping
        // for the same old index would make Add throw.
        indexMap.Add(oldIndex, XF_Style.jed());
    }

    /// <summary>
    /// Sync fonts.
    /// </summary>
    private Dictionary<int, int> SyncFonts(IList<BaseRecord> source)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䩒橔桖", 1));

        var count = source.Count;
        var fontIndexes = new Dictionary<int, object>();

        for (var i = 0; i < count; i++)
        {
            BaseRecord record = source[i];
            // Collects the distinct jdr() values as keys; the -1 values are only placeholders.
            fontIndexes[record.jdr()] = (object)-1;
        }

        //Sync fonts
        var first = source[0];
        var workbook = first.__n8527a891e224136950ff32ca();
        var book = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        var InnerFonts = book.InnerFonts;
        return InnerFonts.AddRange((ICollection<int>)fontIndexes.Keys, workbook.InnerFonts);
    }

    protected override void OnClearComplete()
    {
        // Keeps jkh empty whenever the list is cleared, so no cleared record can be returned by a
        // later lookup.
        jkh.Clear();
    }

    /// <summary>
    /// Sync two style record array formats.
    /// </summary>
    /// <returns>Increment formats id.</returns>
    private Dictionary<int, int> SyncFormats(IList<BaseRecord> source)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("䩒橔桖", 3));

        var count = source.Count;
        var hashtable = new Dictionary<int, int>();

        // An empty source gives an empty map, without looking up the parent workbook.
        if (count == 0)
            return hashtable;

        for (var i = 0; i < count; i++)
        {
            var style = source[i];
            // Collects the distinct __neb624dbe56eb6620ae62080c() values as keys with a -1
            // placeholder, and asue returns the old-to-new format map built from them.
            hashtable[style.__neb624dbe56eb6620ae62080c()] = -1;
        }

        //Sync formats
        var xf = source[0];
        var workbook = xf.__n8527a891e224136950ff32ca();
        var book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        var formatArray = book.InnerFormats;

        return formatArray.asue((IDictionary)hashtable, workbook.InnerFormats);
    }
}
