/*
 * Keeps a workbook's cell formats in a list, plus a dictionary that maps each format to the first
 * equal instance stored, so equal formats can be shared instead of stored twice. InternItem is the
 * main way in: it looks for an equal format, enforces the workbook's MaxXFCount limit for new
 * ones, and appends them after calling d with their list position. The merge methods first map
 * fonts and number formats from the source, then copy each source format with the format its av()
 * names handled first, intern the copies and return maps from old to new indexes.
 * RemoveRangeAndReindex and TrimFrom shrink the list and rewrite the index values held by the
 * remaining formats, so the dictionary and the positions must stay in step with InnerList.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents the collection of cell formats of a workbook.
/// </summary>
internal class CellStyleCollection : CollectionExtended<CellFormat>, ICloneParent
{
    #region Fields
    /// <summary>
    /// Keyed by the formats themselves, so lookups depend on CellFormat's equality and hashing; key
    /// and value are the same instance. Every method that adds, replaces or removes entries must
    /// update it too, and a format must be taken out before it is changed, or its key no longer
    /// matches.
    /// </summary>
    private Dictionary<CellFormat, CellFormat> m_uniqueFormats;
    #endregion

    #region Constructors

    internal CellStyleCollection(CollectionOwner application, object parent)
        : base(application, parent)
    {
        m_uniqueFormats = new Dictionary<CellFormat, CellFormat>();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the cell format at the specified index.
    /// </summary>
    public CellFormat this[int index]
    {
        get
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            return InnerList[index];
        }
    }

    /// <summary>
    /// Gets the workbook that owns the formats.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        // Reads the workbook through the first format's o(), so on an empty collection the indexer
        // throws; InternItem avoids this by using the new format's own o() while Count is 0.
        get { return this[0].o(); }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Adds the format unless an equal one exists; returns the format that is used.
    /// </summary>
    public CellFormat InternItem(CellFormat format)
    {
        if (format == null)
            throw new ArgumentNullException(nameof(format));

        bool add = true;
        // When an equal format is already registered, the stored instance is normally returned and
        // nothing is added.
        if (m_uniqueFormats.ContainsKey(format))
        {
            CellFormat original = format;
            format = m_uniqueFormats[format];
            // Exception: in a Version97to2003 workbook, if the stored match has an ag() value from
            // 1 to 14, the incoming format is kept and appended as its own entry; e.g. a match
            // with ag() 3 still leads to a new entry at the end.
            if (Workbook.Version == ExcelVersion.Version97to2003 && format.ag() != 0 && format.ag() < 15)
                format = original;
            else
                add = false;
        }
        else
        {
            XlsWorkbook book = Count > 0 ? Workbook : format.o();
            // The limit applies only to distinct formats: with MaxXFCount 4000 and 4000 entries,
            // the next new format throws SpreadsheetException, while one equal to an existing
            // format still resolves.
            if (Count >= book.MaxXFCount)
                throw new SpreadsheetException("Maximum number of cell formats reached.");
            m_uniqueFormats.Add(format, format);
        }

        if (add)
        {
            // d receives the position before Add, so the first format added to an empty collection
            // gets 0.
            format.d((ushort)List.Count);
            base.Add(format);
        }
        return format;
    }

    /// <summary>
    /// Appends the format to the end of the collection.
    /// </summary>
    public CellFormat AppendItem(CellFormat format)
    {
        if (format == null)
            throw new ArgumentNullException(nameof(format));

        // Unlike InternItem, this always appends, even when an equal format is registered (the
        // dictionary keeps the earlier instance then), and it makes no MaxXFCount check.
        if (!m_uniqueFormats.ContainsKey(format))
            m_uniqueFormats.Add(format, format);

        format.d((ushort)List.Count);
        base.Add(format);
        return format;
    }

    /// <summary>
    /// Returns the index of the format in this collection, adding a copy when needed.
    /// </summary>
    public int GetMappedIndex(CellFormat format, Dictionary<int, int> parentMap)
    {
        if (format == null)
            throw new ArgumentNullException(nameof(format));
        if (parentMap == null)
            throw new ArgumentNullException(nameof(parentMap));

        int index = format.ag();
        // If the format already sits, by reference, at the position its ag() names in this
        // collection, that position is returned with no copy.
        if (Count > index && (object)this[index] == (object)format)
            return index;

        // Otherwise a copy is made with a(this), its av() value is translated through parentMap
        // when a key matches (kept as is otherwise) and set with e, and the copy is interned, so
        // an equal existing format may be reused and its ag() returned.
        CellFormat clone = format.a(this);
        int parentIndex = clone.av();
        if (parentMap.ContainsKey(parentIndex))
            parentIndex = parentMap[parentIndex];
        clone.e(parentIndex);
        clone = InternItem(clone);
        return clone.ag();
    }

    /// <summary>
    /// Merges the formats of another workbook together with their fonts and number formats.
    /// </summary>
    public Dictionary<int, int> MergeWorkbookStyles(IList<CellFormat> items, out Dictionary<int, int> fontMap)
    {
        if (items == null)
            throw new ArgumentNullException(nameof(items));

        fontMap = null;
        // Merging a collection into itself, or an empty list, returns null and leaves fontMap
        // null.
        if (ReferenceEquals(items, this))
            return null;

        int count = items.Count;
        if (count == 0)
            return null;

        CellFormat first = items[0];
        XlsWorkbook sourceBook = first.o();
        XlsWorkbook book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (book == null)
            throw new ArgumentNullException(nameof(book));

        // All fonts and number formats of the source workbook are added here, whereas MergeItems
        // copies only those the items use; the returned maps feed MergeFormats.
        fontMap = book.InnerFonts.AddRange(sourceBook.InnerFonts);
        Dictionary<int, int> formatMap = book.InnerFormats.a(sourceBook.InnerFormats);
        return MergeFormats(items, fontMap, formatMap);
    }

    /// <summary>
    /// Merges the given formats into this collection.
    /// </summary>
    public Dictionary<int, int> MergeItems(IList<CellFormat> items)
    {
        if (items == null)
            throw new ArgumentNullException(nameof(items));

        Dictionary<int, int> fontMap = MergeFonts(items);
        Dictionary<int, int> formatMap = MergeNumberFormats(items);
        return MergeFormats(items, fontMap, formatMap);
    }

    /// <summary>
    /// Collects the format at the index and its parents.
    /// </summary>
    public void CollectEntries(Dictionary<int, object> visited, IList<CellFormat> result, int index)
    {
        if (visited == null)
            throw new ArgumentNullException(nameof(visited));
        if (result == null)
            throw new ArgumentNullException(nameof(result));

        // The visited keys stop repeat visits and loops; the recursion follows av() only while
        // bj() is true, so result holds the format first and then that chain.
        if (visited.ContainsKey(index))
            return;

        visited.Add(index, null);
        CellFormat format = this[index];
        result.Add(format);
        if (format.bj())
            CollectEntries(visited, result, format.av());
    }

    /// <summary>
    /// Creates a copy of the first format with the right and bottom borders of the last one.
    /// </summary>
    public CellFormat MergeBorderRange(int firstIndex, int lastIndex)
    {
        if (firstIndex >= Count || firstIndex < 0)
            throw new ArgumentOutOfRangeException(nameof(firstIndex));
        if (lastIndex >= Count || lastIndex < 0)
            throw new ArgumentOutOfRangeException(nameof(lastIndex));

        // The same index on both ends gives a plain b0 copy of that format.
        if (firstIndex == lastIndex)
            return (CellFormat)this[firstIndex].b0();

        CellFormat first = this[firstIndex];
        CellFormat last = this[lastIndex];
        CellFormat result = (CellFormat)first.b0();

        IBorder rightBorder;
        IBorder bottomBorder;
        // Borders come from last itself when z() is true, otherwise from the format at last.av().
        if (last.z())
        {
            rightBorder = last.aq()[BordersLineType.EdgeRight];
            bottomBorder = last.aq()[BordersLineType.EdgeBottom];
        }
        else
        {
            CellFormat parent = this[last.av()];
            rightBorder = parent.aq()[BordersLineType.EdgeRight];
            bottomBorder = parent.aq()[BordersLineType.EdgeBottom];
        }

        // Only the right and bottom edges are overwritten, colour and line style both; every other
        // edge stays as in the first format.
        IBorder border = result.aq()[BordersLineType.EdgeRight];
        border.OColor.a(rightBorder.OColor, true);
        border.LineStyle = rightBorder.LineStyle;
        border = result.aq()[BordersLineType.EdgeBottom];
        border.OColor.a(bottomBorder.OColor, true);
        border.LineStyle = bottomBorder.LineStyle;
        return result;
    }

    /// <summary>
    /// Removes the format at the index, reparents its children and compacts the collection.
    /// Returns the map from old to new indexes.
    /// </summary>
    public Dictionary<int, int> RemoveRangeAndReindex(int index)
    {
        int count = Count;
        if (index < 0 || index > count)
            return null;

        MellaRio.Core.Spreadsheet.Silverlight.SortedList<int, CellFormat> children =
            new MellaRio.Core.Spreadsheet.Silverlight.SortedList<int, CellFormat>();
        CellFormat format = this[index];
        m_uniqueFormats.Remove(format);
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        // The slot is nulled instead of removed so positions stay fixed while indexes are
        // recomputed; the removed index maps to 0.
        InnerList[index] = null;
        indexMap[index] = 0;

        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
                continue;
            // Each format whose av() equals the removed index leaves the dictionary before e(0)
            // and be() change it, and its position is recorded.
            if (format.av() == index)
            {
                m_uniqueFormats.Remove(format);
                format.e(0);
                format.be();
                children.Add(i, null);
            }
        }

        int childCount = children.Count;
        IList<int> keys = children.Keys;
        for (int i = 0; i < childCount; i++)
        {
            int key = keys[i];
            format = this[key];
            if (format == null)
                continue;

            CellFormat existing;
            // In ascending position order, each changed format either folds into an equal
            // registered format (its slot is nulled) or is registered as new.
            if (m_uniqueFormats.TryGetValue(format, out existing))
            {
                children[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                m_uniqueFormats.Add(format, format);
                children[key] = format;
            }
        }

        count = Count;
        int removed = 0;
        // Compaction: with slots 0 to 4 and slot 2 null, positions 3 and 4 map to 2 and 3 and
        // receive d with those values.
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
            {
                removed++;
            }
            else
            {
                int newIndex = i - removed;
                indexMap.Add(i, newIndex);
                format.d((ushort)newIndex);
            }
        }

        keys = children.Keys;
        // Folded positions then map to the new index of the format they matched, so any reference
        // to them lands on the surviving equal entry.
        for (int i = 0; i < childCount; i++)
        {
            int key = keys[i];
            format = children[key];
            indexMap[key] = format.ag();
        }

        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
                continue;
            int parentIndex = format.av();
            // av() values of 4095 are left unchanged; other values are rewritten through indexMap.
            if (parentIndex == 4095)
                continue;
            if (!indexMap.ContainsKey(i))
                continue;
            format.e((ushort)indexMap[parentIndex]);
        }

        // Null slots are removed last; i is stepped back so the element that shifts into the slot
        // is not skipped.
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
    /// Creates a copy of the collection for the given parent.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException(nameof(parent));

        // Each format in the copied list has d called with its position, numbering the copy from
        // 0.
        CellStyleCollection result = (CellStyleCollection)base.Clone(parent);
        List<CellFormat> list = result.InnerList;
        for (int i = 0, count = list.Count; i < count; i++)
        {
            CellFormat format = list[i];
            if (!m_uniqueFormats.ContainsKey(format))
                m_uniqueFormats.Add(format, format);
            format.d(i);
        }
        return result;
    }

    /// <summary>
    /// Cuts the collection down to the given number of formats.
    /// </summary>
    public void TrimFrom(int maxCount)
    {
        // An empty collection is left untouched.
        if (Count <= 0)
            return;

        XlsWorkbook book = Workbook;
        int maxXFCount = book.MaxXFCount;
        List<CellFormat> list = InnerList;
        int listCount = list.Count;
        // Example: with 10 entries and maxCount 8, two entries are removed starting at position 7.
        if (listCount >= maxCount)
            list.RemoveRange(maxCount - 1, listCount - maxCount);

        for (int i = 0, count = Count; i < count; i++)
        {
            CellFormat format = list[i];
            // Formats whose av() equals MaxXFCount get e(maxCount), and the workbook is then told
            // the new count through UpdateXFIndexes.
            if (format.av() == maxXFCount)
                format.e(maxCount);
        }
        book.UpdateXFIndexes(maxCount);
    }

    /// <summary>
    /// Replaces the format at the index.
    /// </summary>
    internal void ReplaceAt(int index, CellFormat format)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException(nameof(index));
        if (format == null)
            throw new ArgumentNullException(nameof(format));

        // A negative index is rejected by the indexer; Add throws if an equal format is already
        // registered, and d is not called on the new format.
        CellFormat old = this[index];
        m_uniqueFormats.Remove(old);
        InnerList[index] = format;
        m_uniqueFormats.Add(format, format);
    }

    private Dictionary<int, int> MergeFormats(IList<CellFormat> items, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
    {
        if (items == null)
            throw new ArgumentNullException(nameof(items));
        if (fontMap == null)
            throw new ArgumentNullException(nameof(fontMap));
        if (formatMap == null)
            throw new ArgumentNullException(nameof(formatMap));

        int count = items.Count;
        // The result maps each source ag() to its index here; items already mapped, for example
        // when reached earlier through av(), are skipped.
        Dictionary<int, int> result = new Dictionary<int, int>(count);
        for (int i = 0; i < count; i++)
        {
            CellFormat format = items[i];
            int index = format.ag();
            if (!result.ContainsKey(index))
                MergeFormat(format, result, fontMap, formatMap);
        }
        return result;
    }

    private void MergeFormat(CellFormat format, Dictionary<int, int> indexMap, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
    {
        if (format == null)
            throw new ArgumentNullException(nameof(format));
        if (indexMap == null)
            throw new ArgumentNullException(nameof(indexMap));

        CellStyleCollection source = format.u();
        int parentIndex = format.av();
        // The format named by av() in the source collection u() is merged first, so its new index
        // is in indexMap before the copy is pointed at it with e.
        if (format.bj())
        {
            if (!indexMap.ContainsKey(parentIndex))
                MergeFormat(source[parentIndex], indexMap, fontMap, formatMap);
            parentIndex = indexMap[parentIndex];
        }

        int oldIndex = format.ag();
        CellFormat clone = format.a(this);
        int numberFormatIndex = format.r().b();
        int fontIndex = format.r().ab();

        if (format.bj())
            clone.e(parentIndex);

        // fontMap is indexed directly, so every merged format's font must be mapped or the lookup
        // throws; the number format is replaced only when formatMap has it.
        clone.r().i((ushort)fontMap[fontIndex]);

        if (formatMap != null && formatMap.ContainsKey(numberFormatIndex))
        {
            numberFormatIndex = formatMap[numberFormatIndex];
            clone.r().h((ushort)numberFormatIndex);
        }

        clone = InternItem(clone);
        // Add throws if oldIndex is already present, which the check in MergeFormats and the check
        // before each recursive call both prevent.
        indexMap.Add(oldIndex, clone.ag());
    }

    private Dictionary<int, int> MergeFonts(IList<CellFormat> items)
    {
        if (items == null)
            throw new ArgumentNullException(nameof(items));

        Dictionary<int, object> usedFonts = new Dictionary<int, object>();
        for (int i = 0, count = items.Count; i < count; i++)
        {
            CellFormat format = items[i];
            // The dictionary serves as a set of a7() values; the -1 values are placeholders, and
            // only the keys reach AddRange.
            usedFonts[format.a7()] = -1;
        }

        CellFormat first = items[0];
        XlsWorkbook sourceBook = first.o();
        XlsWorkbook book = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fonts = book.InnerFonts;
        return fonts.AddRange((ICollection<int>)usedFonts.Keys, sourceBook.InnerFonts);
    }

    protected override void OnClearComplete()
    {
        // Clearing the list also empties the dictionary, keeping both in step.
        m_uniqueFormats.Clear();
    }

    private Dictionary<int, int> MergeNumberFormats(IList<CellFormat> items)
    {
        if (items == null)
            throw new ArgumentNullException(nameof(items));

        int count = items.Count;
        Dictionary<int, int> usedFormats = new Dictionary<int, int>();
        // An empty list gives an empty map, not null.
        if (count == 0)
            return usedFormats;

        for (int i = 0; i < items.Count; i++)
        {
            CellFormat format = items[i];
            // The bm() values are collected as keys with -1 placeholders, and the whole dictionary
            // goes to a with the source workbook's formats.
            usedFormats[format.bm()] = -1;
        }

        CellFormat first = items[0];
        XlsWorkbook sourceBook = first.o();
        XlsWorkbook book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        StyleFormatCollection formats = book.InnerFormats;
        return formats.a((IDictionary)usedFormats, sourceBook.InnerFormats);
    }

    #endregion
}
