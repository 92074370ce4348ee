/*
 * Stores a workbook's extended formats in list order, plus a dictionary keyed by format equality
 * that maps each distinct format to one stored instance, so Intern can hand back an existing equal
 * format instead of appending a duplicate. A stored format's Index matches its list position, and
 * parents are referenced by index. So SetAt and CompactUnused, which replace or remove entries,
 * must keep the dictionary, the indexes and the parent indexes in step. Formats from another
 * workbook come in through MergeStyles or MergeCollection, then Merge, ResolveProposedStyle and
 * Intern: font and number-format indexes are remapped first, and each parent is resolved before
 * its child.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Collection of extended formats that keeps a single canonical instance
/// of every distinct format.
/// </summary>
internal partial class ExtendedFormatCollection : CollectionExtended<ExtendedFormat>, ICloneParent
{
    #region Constructors
    /// <summary>
    /// the constructor of class <see cref="ExtendedFormatCollection"/>.
    /// </summary>
    internal ExtendedFormatCollection(Handle parent, object owner)
        : base(parent, owner)
    { canonicalItems = new Dictionary<ExtendedFormat, ExtendedFormat>(); }
    #endregion

    #region Public Indexers
    /// <summary>
    /// Gets the <see cref="ExtendedFormat"/> with the specified index.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Item")]
    public ExtendedFormat this[int index]
    {
        get
        {
            if(index < 0 || index >= Count)
                throw new ArgumentOutOfRangeException("index");

            // A slot can hold null while CompactUnused is running, so callers inside that method
            // check for null.
            return InnerList[index];
        }
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// gets workbook (parent)
    /// </summary>
    internal XlsWorkbook Workbook
    {
        // Reads the first stored format, so on an empty collection the indexer throws; Intern
        // avoids this by using the incoming format's workbook when Count is 0.
        get { return this[0].Workbook; }
    }
    #endregion

    #region Internal/Public methods
    /// <summary>
    /// Adds extended format to the collection, reusing an equal format that is already stored.
    /// </summary>
    /// <param name="format"><see cref="ExtendedFormat"/> instance.</param>
    /// <returns>Returns the format stored in the collection.</returns>
    public ExtendedFormat Intern(ExtendedFormat format)
    {
        // needAdd becomes true for any non-null format and goes back to false only when an equal
        // stored format is reused.
        bool needAdd = false;
        ExtendedFormat same = null;
        int count = 0;
        XlsWorkbook book = null;

        if (format != null)
        {
            needAdd = true;
        }
        else if(format == null)
        {
            // Only a null format reaches this branch; the reported parameter name is "record".
            throw new ArgumentNullException("record");
        }

        // The lookup uses the format's equality, not its reference; on a hit, format becomes the
        // stored instance and same keeps the caller's object.
        if (canonicalItems.ContainsKey(format))
        {
            same = format;
            format = canonicalItems[format];

            // Old binary format keeps its own copy of the first built-in formats
            if (Workbook.Version == ExcelVersion.Version97to2003 && format.Index != 0 && format.Index < 15)
            {
                // For example, in a 97-2003 workbook a stored equal format with Index 5 is not
                // reused, and the caller's object is appended under a new index; a stored Index of
                // 0 or 15 and above is reused and nothing is appended.
                format = same;
            }
            else
            {
                needAdd = false;
            }
        }
        else
        {
            count = Count;
            // An empty collection cannot answer Workbook, so the limit comes from the format's own
            // workbook.
            book = count > 0 ? Workbook : format.Workbook;

            // The check runs before the dictionary or list change, so a throw leaves both
            // untouched.
            if (Count >= book.MaxXFCount)
                throw new ApplicationException("Too many extended formats.");

            canonicalItems.Add(format, format);
        }

        if (needAdd)
        {
            // Index is set to the list position before appending, which keeps Index equal to
            // position.
            format.Index = (ushort)List.Count;
            base.Add(format);
        }

        // Use counts are keyed by index: an existing entry is raised by one even when a stored
        // format was reused, but a new entry of 1 is only created for a format that was just
        // appended.
        int uses;
        if (format.Workbook.XfUseCounts.TryGetValue(format.Index, out uses))
            format.Workbook.XfUseCounts[format.Index] = uses + 1;
        else if (needAdd)
            format.Workbook.XfUseCounts.Add(format.Index, 1);

        // Callers must keep the returned object, which can differ from the argument.
        return format;
    }

    /// <summary>
    /// Appends format to the collection without looking for an equal one.
    /// </summary>
    public ExtendedFormat TrackNew(ExtendedFormat format)
    {
        // Unlike Intern, this always appends and checks neither the format limit nor use counts;
        // if an equal format is already a key, the dictionary keeps the older one, so later Intern
        // calls return that one.
        if (format != null)
        {
            if (!canonicalItems.ContainsKey(format))
                canonicalItems.Add(format, format);
            format.Index = (ushort)List.Count;
            base.Add(format);
        }
        else
            throw new ArgumentNullException("format");

        return format;
    }

    /// <summary>
    /// Returns index of the format in this collection, adding a copy of it when needed.
    /// </summary>
    /// <param name="format">Format to resolve.</param>
    /// <param name="parentIndexes">Changes of parent indexes.</param>
    public int ResolveIndex(ExtendedFormat format, Dictionary<int, int> parentIndexes)
    {
        if (format == null)
            throw new ArgumentNullException("format");
        if (parentIndexes == null)
            throw new ArgumentNullException("parentIndexes");

        int index = format.Index;
        // A format already stored here at its own Index is found by reference and needs no copy.
        if (index < Count && ReferenceEquals(this[index], format))
            return index;

        // Otherwise a clone owned by this collection gets its parent remapped when listed, for
        // example ParentIndex 3 with {3: 20} becomes 20 while unlisted parents stay, and it is
        // then interned so an equal existing format is reused.
        ExtendedFormat copy = format.Clone(this);
        int parentIndex = copy.ParentIndex;

        if (parentIndexes.ContainsKey(parentIndex))
            parentIndex = parentIndexes[parentIndex];

        copy.ParentIndex = parentIndex;
        copy = Intern(copy);

        return copy.Index;
    }

    #endregion

    #region ANA
    /// <summary>
    /// Returns a copy of the first format that takes right and bottom borders
    /// of the second format.
    /// </summary>
    public ExtendedFormat MergeBorders(int formatIndex, int borderFormatIndex)
    {
        if (formatIndex < 0 || formatIndex >= Count)
            throw new ArgumentOutOfRangeException("formatIndex");
        if (borderFormatIndex < 0 || borderFormatIndex >= Count)
            throw new ArgumentOutOfRangeException("borderFormatIndex");

        // The same index needs no border transfer, only a copy.
        if (formatIndex == borderFormatIndex)
            return (ExtendedFormat)this[formatIndex].Clone();

        ExtendedFormat xf1 = this[formatIndex];
        ExtendedFormat xf2 = this[borderFormatIndex];
        ExtendedFormat result = (ExtendedFormat)xf1.Clone();

        // When the second format does not carry its own borders, they are read from its parent
        // format.
        ExtendedFormat borderSource = xf2.IncludeBorder ? xf2 : this[xf2.ParentIndex];
        IBorder borderRight = borderSource.Borders[BordersLineType.EdgeRight];
        IBorder borderBottom = borderSource.Borders[BordersLineType.EdgeBottom];

        // Only the right and bottom edges take the color and line style of the source; the other
        // edges stay as in the first format, and the result is not added to the collection.
        IBorder borderret = result.Borders[BordersLineType.EdgeRight];
        borderret.OColor.CopyFrom(borderRight.OColor, true);
        borderret.LineStyle = borderRight.LineStyle;

        borderret = result.Borders[BordersLineType.EdgeBottom];
        borderret.OColor.CopyFrom(borderBottom.OColor, true);
        borderret.LineStyle = borderBottom.LineStyle;

        return result;
    }
    #endregion

    #region Collections.RecordsEnumerator.sert.cs

    /// <summary>
    /// Resolves format differences between 2 workbook and sets correct
    /// changes in array of XF
    /// </summary>
    /// <param name="format">Format list</param>
    /// <param name="newPalette">Changes of font indexes.</param>
    /// <returns>Changes of format indexes.</returns>
    public Dictionary<int, int> MergeStyles(IList<ExtendedFormat> format, out Dictionary<int, int> newPalette)
    {
        if (format == null)
            throw new ArgumentNullException("format");

        newPalette = null;

        // Merging a collection into itself, or merging an empty list, returns null and leaves
        // newPalette null.
        if (format == this)
            return null;

        int count = format.Count;

        if (0 == count)
            return null;

        XlsWorkbook book = format[0].Workbook;
        XlsWorkbook thisBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (thisBook == null)
            throw new ArgumentNullException("thisBook");

        // All fonts of the source workbook are appended and the returned map translates old font
        // indexes to new ones; number formats are merged the same way before the formats
        // themselves.
        newPalette = thisBook.InnerFonts.AddRange(book.InnerFonts);
        Dictionary<int, int> newFormats = thisBook.InnerFormats.Merge(book.InnerFormats);

        return Merge(format, newPalette, newFormats);
    }

    public Dictionary<int, int> MergeCollection(IList<ExtendedFormat> format)
    {
        Dictionary<int, int> newPalette;
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }
        // Unlike MergeStyles, only fonts and number formats that the given formats use are brought
        // across; the font step reads format[0], so the list must not be empty.
        newPalette = ResolveFormatFontPaletteDifferences(format);
        Dictionary<int, int> newFormats = ResolveFormatNumberPerformanceDifferences(format);

        return Merge(format, newPalette, newFormats);
    }


    /// <summary>
    /// Adds the format at index and then its chain of parents to the list, child before parent;
    /// already records visited indexes, so each index is added once. For example, index 25 with
    /// parent 3, which has no parent, adds 25 then 3.
    /// </summary>
    public void CollectReferences(Dictionary<int, object> already, IList<ExtendedFormat> format, int index)
    {
        if (already == null)
            throw new ArgumentNullException("already");
        if (format == null)
            throw new ArgumentNullException("format");
        if (already.ContainsKey(index))
            return;

        already.Add(index, null);
        ExtendedFormat xf = this[index];
        format.Add(xf);

        if (xf.HasParent)
        {
            CollectReferences(already, format, xf.ParentIndex);
        }
    }

    /// <summary>
    /// This function replaces XF records of current spreadsheet
    /// </summary>
    /// <param name="index">Index where to set.</param>
    /// <param name="record">XF to set.</param>
    internal void SetAt(int index, ExtendedFormat record)
    {
        if (index < 0 || index >= Count)
            throw new ArgumentOutOfRangeException("index");
        if (record == null)
            throw new ArgumentNullException("record");

        // The old format's key is removed by equality before the new one is added; Add throws if
        // an equal format is already a key, and the record's Index is not changed here.
        ExtendedFormat old = this[index];
        canonicalItems.Remove(old);
        InnerList[index] = record;
        canonicalItems.Add(record, record);
    }
    #endregion

    
    #region Most Use Functions Related To Unique XF
    /// <summary>
    /// Removes XF record by index, rebases formats derived from it
    /// and leaves only unique XF records
    /// </summary>
    /// <param name="xfIndex">index of XF to remove</param>
    /// <returns>new indexes</returns>
    public Dictionary<int, int> CompactUnused(int xfIndex)
    {
        // An out-of-range index returns null and changes nothing.
        int count = Count;
        if (xfIndex < 0 || xfIndex >= count)
            return null;

        SortedList<int, ExtendedFormat> oldFormats = new SortedList<int, ExtendedFormat>();// records order
        ExtendedFormat rec = this[xfIndex];

        canonicalItems.Remove(rec);
        Dictionary<int, int> result = new Dictionary<int, int>();//oldIndex,newIndex
        // The removed format's slot is emptied and mapped to 0, so users of the removed format
        // fall back to format 0.
        InnerList[xfIndex] = null;
        result[xfIndex] = 0;

        // Each child of the removed format is rebased on format 0 and resynchronized, and it
        // leaves the dictionary because its equality may change; the sorted list keeps the child
        // positions in ascending order.
        for (int i = 0; i < count; i++)
        {
            rec = this[i];
            if (rec != null && rec.ParentIndex == xfIndex)
            {
                canonicalItems.Remove(rec);
                rec.ParentIndex = 0;
                rec.SynchronizeWithParent();
                oldFormats.Add(i, null);
            }
        }

        int changedCount = oldFormats.Count;
        IList<int> keys = oldFormats.Keys;
        // A rebased format equal to a stored one is dropped and mapped to it; otherwise it is
        // registered as canonical. Because positions are handled in ascending order, an earlier
        // rebased format can become the match for a later one.
        for (int i = 0; i < changedCount; i++)
        {
            int index = keys[i];
            rec = this[index];
            if (rec == null)
                continue;

            ExtendedFormat existing;
            if (canonicalItems.TryGetValue(rec, out existing))
            {
                oldFormats[index] = existing;
                InnerList[index] = null;
            }
            else
            {
                canonicalItems.Add(rec, rec);
                oldFormats[index] = rec;
            }
        }

        // A new index is the old one minus the empty slots before it; for example, with 6 entries
        // and slots 2 and 4 empty, 3 becomes 2 and 5 becomes 3.
        count = Count;
        int removed = 0;
        for (int i = 0; i < count; i++)
        {
            rec = this[i];
            if (rec == null)
            {
                removed++;
            }
            else
            {
                int newIndex = i - removed;
                result.Add(i, newIndex);
                rec.Index = (ushort)newIndex;
            }
        }

        // Dropped duplicates take the renumbered index of the stored format they equal.
        keys = oldFormats.Keys;
        for (int i = 0; i < changedCount; i++)
        {
            int index = keys[i];
            rec = oldFormats[index];
            result[index] = rec.Index;
        }

        for (int i = 0; i < count; i++)
        {
            rec = this[i];
            if (rec == null)
                continue;

            int parentIndex = rec.ParentIndex;
            // The parent value 4095 is left unchanged.
            if (parentIndex == 4095 || !result.ContainsKey(i))
                continue;

            rec.ParentIndex = (ushort)result[parentIndex];
        }

        // Empty slots are removed only now, so the earlier loops can still use the old positions;
        // i is stepped back to recheck the entry that moved into the freed slot.
        for (int i = 0; i < count; i++)
        {
            rec = this[i];
            if (rec == null)
            {
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }

        return result;
    }

    #endregion
    #region Private methods
    private Dictionary<int, int> ResolveFormatNumberPerformanceDifferences(IList<ExtendedFormat> format)
    {
        if (format == null)
            throw new ArgumentNullException("format");

        int countF = format.Count;
        // Keys collect each distinct number-format index the given formats use; the -1 value is
        // only a placeholder.
        Dictionary<int, int> nums = new Dictionary<int, int>();

        if (0 == countF)
            return nums;

        for (int i = 0; i < countF; i++)
        {
            ExtendedFormat xf = format[i];
            nums[xf.NumberFormatIndex] = -1;
        }

        XlsWorkbook from = format[0].Workbook;
        XlsWorkbook to = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        FormatCollection fl = to.InnerFormats;

        // The merge runs against this workbook's number formats and returns the map from old to
        // new number-format indexes.
        return fl.Merge(nums, from.InnerFormats);
    }

    /// <summary>
    /// Merges and resolves all differences between 2 sets of XF records and returns 
    /// change on indexes can be used by user
    /// </summary>
    private Dictionary<int, int> Merge(IList<ExtendedFormat> format, Dictionary<int, int> newPalette, Dictionary<int, int> newFormats)
    {
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }
        if (newPalette == null)
            throw new ArgumentNullException("newPalette");
        if (newFormats == null)
            throw new ArgumentNullException("newFormats");

        // Each source format is resolved once, keyed by its source Index; one may already have
        // been resolved as another format's parent.
        int count = format.Count;
        Dictionary<int, int> result = new Dictionary<int, int>(count);
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat style = format[i];
            if (!result.ContainsKey(style.Index))
                ResolveProposedStyle(style, result, newPalette, newFormats);
        }

        return result;
    }

    private void ResolveProposedStyle(ExtendedFormat style, Dictionary<int, int> result, Dictionary<int, int> newPalette, Dictionary<int, int> newFormats)
    {
        if (style == null)
            throw new ArgumentNullException("style");
        if (result == null)
            throw new ArgumentNullException("result");

        ExtendedFormatCollection source = style.ParentCollection;
        int parentIndex = style.ParentIndex;

        // The parent is resolved first, recursively, so the child can point at the parent's new
        // index.
        if (style.HasParent)
        {
            if (!result.ContainsKey(parentIndex))
                ResolveProposedStyle(source[parentIndex], result, newPalette, newFormats);

            parentIndex = result[parentIndex];
        }

        int oldIndex = style.Index;
        ExtendedFormat newXf = style.Clone(this);
        int formatIndex = style.Record.FormatIndex;
        int fontIndex = style.Record.FontIndex;

        if (style.HasParent)
            newXf.ParentIndex = parentIndex;

        // The font index must be in newPalette, or the dictionary indexer throws; a number-format
        // index missing from newFormats is kept as is.
        newXf.Record.FontIndex = (ushort)newPalette[fontIndex];

        if (newFormats != null && newFormats.ContainsKey(formatIndex))
            newXf.Record.FormatIndex = (ushort)newFormats[formatIndex];

        // Interning reuses an equal format already here, so a source index such as 30 can map to
        // an existing 17.
        newXf = Intern(newXf);
        result.Add(oldIndex, newXf.Index);
    }

    /// <summary>
    /// Adds fonts used by XF records to this workbook
    /// </summary>
    /// <param name="format">XF records</param>
    /// <returns>index changes in font array</returns>
    private Dictionary<int, int> ResolveFormatFontPaletteDifferences(IList<ExtendedFormat> format)
    {
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }
        // The dictionary is used as a set of the distinct font indexes; the values are ignored.
        Dictionary<int, object> oldFont = new Dictionary<int, object>();
        int count = format.Count;

        for (int i = 0; i < count; i++)
        {
            ExtendedFormat xf = format[i];
            oldFont[xf.FontIndex] = -1;
        }
        // Reads format[0], so the list must not be empty.
        XlsWorkbook from = format[0].Workbook;
        XlsWorkbook to = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fonts = to.InnerFonts;

        return fonts.AddRange(oldFont.Keys, from.InnerFonts);
    }

    protected override void OnClearComplete()
    {
        // The dictionary is emptied with the list, so Intern cannot return formats that are no
        // longer stored.
        canonicalItems.Clear();
    }
    #endregion

    #region ICloneParent Members

    #region Public Methods
    /// <summary>
    /// Clones the <b>CollectionBase</b> instance.
    /// </summary>
    /// <param name="parent"></param>
    /// <returns>The clone of current <b>CollectionBase</b> instance.</returns>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        // After the base clone, each format in the clone gets an Index equal to its position.
        ExtendedFormatCollection series = (ExtendedFormatCollection)base.Clone(parent);
        List<ExtendedFormat> innerList = series.InnerList;
        int i = 0;
        for (int count = innerList.Count; i < count; i++)
        {
            ExtendedFormat format = innerList[i];
            if (!canonicalItems.ContainsKey(format))
                canonicalItems.Add(format, format);
            format.Index = i;
        }
        return series;
    }

    /// <summary>
    /// Free XF created imediatly after cloning (for fill).
    /// </summary>
    /// <param name="count">Count of XF.</param>
    public void UpdateIndexes(int count)
    {
        if (Count > 0)
        {
            XlsWorkbook book = this[0].Workbook;
            int maxCount = book.MaxXFCount;
            List<ExtendedFormat> innerList = InnerList;
            int innerCount = innerList.Count;

            // When the list holds at least count entries, innerCount minus count entries are
            // removed starting at position count minus 1.
            if (innerCount >= count)
                innerList.RemoveRange(count - 1, innerCount - count);

            for (int iXf = 0, formats = Count; iXf < formats; iXf++)
            {
                ExtendedFormat format = innerList[iXf];
                // A parent index equal to the workbook's MaxXFCount is replaced with count.
                if (format.ParentIndex == maxCount) format.ParentIndex = count;
            }

            // The workbook then updates its own XF indexes using the same count.
            book.UpdateXFIndexes(count);
        }
    }

    #endregion

    #endregion
}
