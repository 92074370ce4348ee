/*
 * Keeps a workbook's list of extended format records, where a record's position is its index, plus
 * a lookup from each format to the stored instance equal to it, so that equal formats can be
 * shared instead of stored twice. New formats enter through AddTracked, which either reuses an
 * equal entry or appends, and then updates the workbook's per-index reference counts. Importing
 * from another workbook goes through CreateFontMap or BuildFormatMap: these merge fonts and number
 * formats first, then RegisterAll and ImportFormat copy each format, parents before children, and
 * build a map from old to new indexes. CompactRecords removes one record, reparents and
 * deduplicates the records that pointed to it, renumbers the rest and returns the mapping so
 * callers can update their references.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class ExtendedFormatCollection : CollectionExtended<ExtendedFormat>, ICloneParent
{
    #region Fields

    /// <summary>
    /// Keyed by format equality. Each key maps to the stored instance equal to it, so a new format
    /// that matches an existing one can be replaced by that instance.
    /// </summary>
    private Dictionary<ExtendedFormat, ExtendedFormat> xfLookup;

    #endregion Fields

    #region Constructors

    internal ExtendedFormatCollection(ParentContainer memberAccessor, object parent)
        : base(memberAccessor, parent)
    {
        xfLookup = new Dictionary<ExtendedFormat, ExtendedFormat>();
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Read-only, bounds-checked access. Any index outside 0 to Count-1 throws before the list is
    /// touched.
    /// </summary>
    public ExtendedFormat this[int index]
    {
        get
        {
            if (index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException();

            return InnerList[index];
        }
    }

    /// <summary>
    /// Read from the first record, so it throws when the collection is empty.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get { return this[0].GetWorkbook(); }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Returns the instance the caller should use, which may be an earlier equal entry rather than
    /// the argument. Either way, the workbook's reference count for the returned index goes up by
    /// one.
    /// </summary>
    public ExtendedFormat AddTracked(ExtendedFormat format)
    {
        if (format == null)
            throw new ArgumentNullException();

        bool append = true;
        if (xfLookup.ContainsKey(format))
        {
            ExtendedFormat requested = format;
            format = xfLookup[format];
            // An equal entry is reused unless the workbook is in 97-2003 format and that entry's
            // index is between 1 and 14; in that case the requested instance is appended as a
            // separate record. For example, in a 97-2003 workbook a match at index 7 is still
            // appended, while a match at index 20 is reused.
            if (Workbook.Version != ExcelVersion.Version97to2003
                || format.GetExtendedFormatIndex() == 0
                || format.GetExtendedFormatIndex() >= 15)
                append = false;
            else
                format = requested;
        }
        else
        {
            // Count > 0 is checked because Workbook reads this[0]. The first format added takes
            // its workbook from itself.
            XlsWorkbook workbook = Count > 0 ? Workbook : format.GetWorkbook();
            if (Count >= workbook.MaxXFCount)
                throw new ApplicationException();

            xfLookup.Add(format, format);
        }

        if (append)
        {
            // The new index is the position it is about to occupy, so index and position stay
            // equal.
            format.SetExtendedFormatIndex((ushort)List.Count);
            base.Add(format);
        }

        var counts = format.GetWorkbook().XfReferenceCounts;
        int key = format.GetExtendedFormatIndex();
        int count;
        // A reused index increments its existing count. If it has no count yet, a new count of 1
        // is added only when the record was actually appended.
        if (counts.TryGetValue(key, out count))
            counts[key] = count + 1;
        else if (append)
            counts.Add(key, 1);

        return format;
    }

    /// <summary>
    /// Unlike AddTracked, this always appends, with no capacity check and no reference counting.
    /// The lookup keeps whichever equal instance was registered first.
    /// </summary>
    public ExtendedFormat AppendItem(ExtendedFormat format)
    {
        if (format == null)
            throw new ArgumentNullException();

        if (!xfLookup.ContainsKey(format))
            xfLookup.Add(format, format);

        format.SetExtendedFormatIndex((ushort)List.Count);
        base.Add(format);
        return format;
    }

    /// <summary>
    /// Returns the index in this collection that stands for the given format. The index is returned
    /// unchanged only when this exact instance already sits at that position.
    /// </summary>
    public int RemapIndex(ExtendedFormat format, Dictionary<int, int> indexMap)
    {
        if (format == null)
            throw new ArgumentNullException();
        if (indexMap == null)
            throw new ArgumentNullException();

        int index = format.GetExtendedFormatIndex();
        if (index < Count && (object)this[index] == (object)format)
            return index;

        ExtendedFormat copy = format.CloneWithParent(this);
        // The parent record index is translated through indexMap when it has an entry, and
        // otherwise kept as it is.
        int parentIndex = copy.GetFormatRecordIndex();
        if (indexMap.ContainsKey(parentIndex))
            parentIndex = indexMap[parentIndex];

        copy.SetFormatFlags(parentIndex);
        copy = AddTracked(copy);
        return copy.GetExtendedFormatIndex();
    }

    /// <summary>
    /// Merges all of the source workbook's fonts and number formats into this workbook, not only
    /// those the formats use. Returns null, with fontMap null, when the list is this collection
    /// itself or is empty.
    /// </summary>
    public Dictionary<int, int> CreateFontMap(IList<ExtendedFormat> formats, out Dictionary<int, int> fontMap)
    {
        if (formats == null)
            throw new ArgumentNullException();

        fontMap = null;
        if ((object)formats == this)
            return null;

        if (formats.Count == 0)
            return null;

        ExtendedFormat first = formats[0];
        XlsWorkbook sourceBook = first.GetWorkbook();
        XlsWorkbook book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (book == null)
            throw new ArgumentNullException();

        fontMap = book.InnerFonts.AddRange(sourceBook.InnerFonts);
        Dictionary<int, int> formatMap = book.InnerFormats.MergeFrom(sourceBook.InnerFormats);
        return RegisterAll(formats, fontMap, formatMap);
    }

    /// <summary>
    /// Same kind of import as CreateFontMap, but only the fonts and number formats that the given
    /// formats refer to are merged.
    /// </summary>
    public Dictionary<int, int> BuildFormatMap(IList<ExtendedFormat> formats)
    {
        if (formats == null)
            throw new ArgumentNullException();

        Dictionary<int, int> fontMap = MapFonts(formats);
        Dictionary<int, int> numberFormatMap = MapNumberFormats(formats);
        return RegisterAll(formats, fontMap, numberFormatMap);
    }

    /// <summary>
    /// Depth-first collection of a format and, for cell formats, its chain of parent records. The
    /// visited set makes each index appear once in formats.
    /// </summary>
    public void RegisterXf(Dictionary<int, object> visited, IList<ExtendedFormat> formats, int index)
    {
        if (visited == null)
            throw new ArgumentNullException();
        if (formats == null)
            throw new ArgumentNullException();

        if (visited.ContainsKey(index))
            return;

        visited.Add(index, null);
        ExtendedFormat format = this[index];
        formats.Add(format);
        if (format.IsCellXf())
            RegisterXf(visited, formats, format.GetFormatRecordIndex());
    }

    public ExtendedFormat MergeBorders(int sourceIndex, int borderIndex)
    {
        if (sourceIndex >= Count || sourceIndex < 0)
            throw new ArgumentOutOfRangeException();
        if (borderIndex >= Count || borderIndex < 0)
            throw new ArgumentOutOfRangeException();

        // With the same index on both sides, the result is a plain copy of the source.
        if (sourceIndex == borderIndex)
            return (ExtendedFormat)this[sourceIndex].CloneAsObject();

        ExtendedFormat source = this[sourceIndex];
        ExtendedFormat borderFormat = this[borderIndex];
        ExtendedFormat result = (ExtendedFormat)source.CloneAsObject();

        IBorder right;
        IBorder bottom;
        // When the border format does not include its own borders, its right and bottom edges are
        // read from its parent record.
        if (borderFormat.IncludesBorder())
        {
            right = borderFormat.GetBorders()[BordersLineType.EdgeRight];
            bottom = borderFormat.GetBorders()[BordersLineType.EdgeBottom];
        }
        else
        {
            ExtendedFormat parent = this[borderFormat.GetFormatRecordIndex()];
            right = parent.GetBorders()[BordersLineType.EdgeRight];
            bottom = parent.GetBorders()[BordersLineType.EdgeBottom];
        }

        // Only colour and line style of the right and bottom edges are copied; all other
        // attributes come from the source copy.
        IBorder border = result.GetBorders()[BordersLineType.EdgeRight];
        border.OColor.CopyFrom(right.OColor, true);
        border.LineStyle = right.LineStyle;
        border = result.GetBorders()[BordersLineType.EdgeBottom];
        border.OColor.CopyFrom(bottom.OColor, true);
        border.LineStyle = bottom.LineStyle;
        return result;
    }

    /// <summary>
    /// Returns a map from old index to new index. The removed index maps to 0, and a dependent that
    /// collapses into an equal record maps to that record's new index.
    /// </summary>
    public Dictionary<int, int> CompactRecords(int removedIndex)
    {
        int count = Count;
        if (removedIndex < 0 || removedIndex > count)
            return null;

        SortedList<int, ExtendedFormat> dependents = new SortedList<int, ExtendedFormat>();
        ExtendedFormat format = this[removedIndex];
        // Formats are taken out of the lookup before they change, because their key equality can
        // change along with them.
        xfLookup.Remove(format);
        Dictionary<int, int> indexMap = new Dictionary<int, int>();
        InnerList[removedIndex] = null;
        indexMap[removedIndex] = 0;

        // Each record whose parent is the removed one is reparented to record 0 and recorded as a
        // dependent.
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null || format.GetFormatRecordIndex() != removedIndex)
                continue;

            xfLookup.Remove(format);
            format.SetFormatFlags(0);
            format.ApplyRecordChanges();
            dependents.Add(i, null);
        }

        int dependentCount = dependents.Count;
        IList<int> keys = dependents.Keys;
        for (int i = 0; i < dependentCount; i++)
        {
            int index = keys[i];
            format = this[index];
            if (format == null)
                continue;

            ExtendedFormat existing;
            // After reparenting, a dependent may equal an existing record. It is then dropped and
            // later mapped to that record; otherwise it is registered again.
            if (xfLookup.TryGetValue(format, out existing))
            {
                dependents[index] = existing;
                InnerList[index] = null;
            }
            else
            {
                xfLookup.Add(format, format);
                dependents[index] = format;
            }
        }

        count = Count;
        int removed = 0;
        // New index equals the old index minus the number of null slots before it. Example: with
        // five records, removing 2 and merging dependent 3 into record 1 gives 0→0, 1→1, 4→2, 3→1,
        // 2→0.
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
            format.SetExtendedFormatIndex((ushort)newIndex);
        }

        keys = dependents.Keys;
        // Runs after renumbering, so a merged dependent picks up its surviving twin's new index.
        for (int i = 0; i < dependentCount; i++)
        {
            int index = keys[i];
            format = dependents[index];
            indexMap[index] = format.GetExtendedFormatIndex();
        }

        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
                continue;

            int parentIndex = format.GetFormatRecordIndex();
            // Records whose parent index is 4095 keep that value; all others have their parent
            // translated through indexMap.
            if (parentIndex == 4095 || !indexMap.ContainsKey(i))
                continue;

            format.SetFormatFlags((ushort)indexMap[parentIndex]);
        }

        // Null slots are removed in place. Stepping i back re-checks the element that shifted into
        // the freed position.
        for (int i = 0; i < count; i++)
        {
            if (this[i] == null)
            {
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }

        return indexMap;
    }

    /// <summary>
    /// When count is at least startIndex, count - startIndex entries are removed starting at
    /// position startIndex - 1. Example: count 20 and startIndex 16 removes positions 15 to 18.
    /// Records whose parent index equals MaxXFCount are then pointed at startIndex, and the
    /// workbook updates its stored indexes.
    /// </summary>
    public void ReindexFrom(int startIndex)
    {
        if (Count <= 0)
            return;

        XlsWorkbook workbook = this[0].GetWorkbook();
        int maxXfCount = workbook.MaxXFCount;
        List<ExtendedFormat> formats = InnerList;
        int count = formats.Count;
        if (count >= startIndex)
            formats.RemoveRange(startIndex - 1, count - startIndex);

        int total = Count;
        for (int i = 0; i < total; i++)
        {
            ExtendedFormat format = formats[i];
            if (format.GetFormatRecordIndex() == maxXfCount)
                format.SetFormatFlags(startIndex);
        }

        workbook.UpdateXFIndexes(startIndex);
    }

    /// <summary>
    /// Negative indexes are rejected by the indexer before anything changes. The replacement keeps
    /// the old slot's position without renumbering, and it enters the lookup only if no equal entry
    /// exists.
    /// </summary>
    internal void ReplaceAt(int index, ExtendedFormat format)
    {
        if (index >= Count)
            throw new ArgumentOutOfRangeException();
        if (format == null)
            throw new ArgumentNullException();

        ExtendedFormat old = this[index];
        xfLookup.Remove(old);
        InnerList[index] = format;
        if (!xfLookup.ContainsKey(format))
            xfLookup.Add(format, format);
    }

    /// <summary>
    /// Imports each format not yet in the map. ImportFormat can fill entries for parents ahead of
    /// the loop, and those are skipped when reached.
    /// </summary>
    private Dictionary<int, int> RegisterAll(IList<ExtendedFormat> formats, Dictionary<int, int> fontMap, Dictionary<int, int> numberFormatMap)
    {
        if (formats == null)
            throw new ArgumentNullException();
        if (fontMap == null)
            throw new ArgumentNullException();
        if (numberFormatMap == null)
            throw new ArgumentNullException();

        int count = formats.Count;
        Dictionary<int, int> indexMap = new Dictionary<int, int>(count);
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat format = formats[i];
            int index = format.GetExtendedFormatIndex();
            if (!indexMap.ContainsKey(index))
                ImportFormat(format, indexMap, fontMap, numberFormatMap);
        }

        return indexMap;
    }

    /// <summary>
    /// For a cell format, the parent is imported first, from the format's own source collection, so
    /// its new index is known before the copy is made.
    /// </summary>
    private void ImportFormat(ExtendedFormat format, Dictionary<int, int> indexMap, Dictionary<int, int> fontMap, Dictionary<int, int> numberFormatMap)
    {
        if (format == null)
            throw new ArgumentNullException();
        if (indexMap == null)
            throw new ArgumentNullException();

        ExtendedFormatCollection sourceFormats = format.GetExtFormats();
        int parentIndex = format.GetFormatRecordIndex();
        if (format.IsCellXf())
        {
            if (!indexMap.ContainsKey(parentIndex))
                ImportFormat(sourceFormats[parentIndex], indexMap, fontMap, numberFormatMap);

            parentIndex = indexMap[parentIndex];
        }

        int oldIndex = format.GetExtendedFormatIndex();
        ExtendedFormat copy = format.CloneWithParent(this);
        int numberFormatIndex = format.GetFormatRecord().GetNumberFormatIndex();
        int fontIndex = format.GetFormatRecord().GetFontIndex();
        if (format.IsCellXf())
            copy.SetFormatFlags(parentIndex);

        // fontMap must contain the source font index, because the indexer throws otherwise. The
        // number format index is remapped only when the map has an entry for it.
        copy.GetFormatRecord().SetFontIndex((ushort)fontMap[fontIndex]);
        if (numberFormatMap != null && numberFormatMap.ContainsKey(numberFormatIndex))
        {
            numberFormatIndex = numberFormatMap[numberFormatIndex];
            copy.GetFormatRecord().SetNumberFormatIndex((ushort)numberFormatIndex);
        }

        copy = AddTracked(copy);
        // The copy may resolve to an existing equal record, so the map stores the index AddTracked
        // returned.
        indexMap.Add(oldIndex, copy.GetExtendedFormatIndex());
    }

    /// <summary>
    /// Gathers the distinct font indexes the formats use and adds only those fonts from the source
    /// workbook, returning their old-to-new index map. formats[0] supplies the source workbook, so
    /// the list must not be empty.
    /// </summary>
    private Dictionary<int, int> MapFonts(IList<ExtendedFormat> formats)
    {
        if (formats == null)
            throw new ArgumentNullException();

        Dictionary<int, object> fontIndexes = new Dictionary<int, object>();
        int count = formats.Count;
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat format = formats[i];
            fontIndexes[format.GetFontIndex()] = -1;
        }

        ExtendedFormat first = formats[0];
        XlsWorkbook sourceBook = first.GetWorkbook();
        XlsWorkbook book = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fonts = book.InnerFonts;
        return fonts.AddRange((ICollection<int>)fontIndexes.Keys, sourceBook.InnerFonts);
    }

    /// <summary>
    /// Like MapFonts, but for number formats; an empty list gives an empty map.
    /// </summary>
    private Dictionary<int, int> MapNumberFormats(IList<ExtendedFormat> formats)
    {
        if (formats == null)
            throw new ArgumentNullException();

        Dictionary<int, int> formatIndexes = new Dictionary<int, int>();
        if (formats.Count == 0)
            return formatIndexes;

        int count = formats.Count;
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat format = formats[i];
            formatIndexes[format.GetNumberFormatIndex()] = -1;
        }

        ExtendedFormat first = formats[0];
        XlsWorkbook sourceBook = first.GetWorkbook();
        XlsWorkbook book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        FormatCollection bookFormats = book.InnerFormats;
        return bookFormats.MergeFrom((IDictionary)formatIndexes, sourceBook.InnerFormats);
    }

    #endregion Methods

    #region Overrides

    /// <summary>
    /// After the base copy, each format in the clone has its index reset to its position in the
    /// clone's list.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException();

        ExtendedFormatCollection clone = (ExtendedFormatCollection)base.Clone(parent);
        List<ExtendedFormat> formats = clone.InnerList;
        int count = formats.Count;
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat format = formats[i];
            if (!xfLookup.ContainsKey(format))
                xfLookup.Add(format, format);

            format.SetExtendedFormatIndex(i);
        }

        return clone;
    }

    /// <summary>
    /// Keeps the lookup from pointing at formats no longer in the list once it has been cleared.
    /// </summary>
    protected override void OnClearComplete()
    {
        xfLookup.Clear();
    }

    #endregion Overrides
}
