/*
 * Keeps an ordered list of CellFormat records together with a dictionary keyed by the records
 * themselves, so that equal formats can be found and reused. AddUnique and Register append
 * records, and both pass the current list count to ᜃ just before the Add. Merge and MergeWithMap
 * bring in formats from the workbook returned by ᜎ on the first given format. They first build
 * font and number-format index maps, then MergeFormat copies each record, merging its parent
 * first, and returns a map from old ᜠ values to new ones. Compact removes one record, reattaches
 * and deduplicates its dependents, renumbers the rest and returns the resulting index map.
 * ReplaceAt, Clone and OnClearComplete update the dictionary whenever the list changes under them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XlsCellFormatCollection : CollectionExtended<CellFormat>, ICloneParent
{
    /// <summary>
    /// Both key and value are the same CellFormat, so a lookup with an equal but distinct instance
    /// returns the stored instance. This relies on CellFormat equality and hashing, and the
    /// dictionary matches InnerList only as far as each path that changes the list also updates it.
    /// </summary>
    private Dictionary<CellFormat, CellFormat> hashedFormats;

    internal XlsCellFormatCollection(CollectionOwner owner, object parent) : base(owner, parent)
    {
        hashedFormats = new Dictionary<CellFormat, CellFormat>();
    }

    /// <summary>
    /// Both bounds are checked here, so a negative index or one at or past Count throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public CellFormat this[int index]
    {
        get
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index");
            if (index >= Count)
                throw new ArgumentOutOfRangeException("index");
            return InnerList[index];
        }
    }

    /// <summary>
    /// Read from the first record, so on an empty collection the indexer throws.
    /// </summary>
    internal XlsWorkbook Workbook
    {
        get
        {
            return this[0].ᜎ();
        }
    }

    /// <summary>
    /// Returns the stored equal format without appending it, except in a 97to2003 workbook when the
    /// stored one's ᜠ() is from 1 to 14. In that case the passed format is appended as well, and
    /// the dictionary keeps pointing at the older instance. A format with no equal is checked
    /// against MaxXFCount. For example, with Count 4050 and a MaxXFCount of 4050 it throws.
    /// </summary>
    public CellFormat AddUnique(CellFormat format)
    {
        bool flag = true;
        //parameter checks
        if (format == null)
            throw new ArgumentNullException("ec");

        if (hashedFormats.ContainsKey(format))
        {
            CellFormat oldxf = format;
            format = hashedFormats[format];
            if (Workbook.Version == ExcelVersion.Version97to2003 && format.ᜠ() != 0 && format.ᜠ() < 15)
                format = oldxf;
            else
                flag = false;
        }
        else
        {
            // Workbook throws on an empty collection, so the first format's own ᜎ supplies the
            // limit until something has been added.
            XlsWorkbook book = Count > 0 ? Workbook : format.ᜎ();
            if (Count >= book.MaxXFCount)
                throw new ApplicationException("No more XF records available");

            hashedFormats.Add(format, format);
        }

        if (flag)
        {
            // Receives the position the format is about to take. The ushort cast wraps any count
            // above 65535.
            format.ᜃ((int)((ushort)List.Count));
            base.Add(format);
        }

        return format;
    }

    /// <summary>
    /// Unlike AddUnique, always appends, even when an equal format is already stored. The
    /// dictionary then keeps the first instance it saw.
    /// </summary>
    public CellFormat Register(CellFormat format)
    {
        //parameter checks
        if (format == null)
            throw new ArgumentNullException("ec");

        if (!hashedFormats.ContainsKey(format))
            hashedFormats.Add(format, format);

        format.ᜃ((int)((ushort)List.Count));

        base.Add(format);
        return format;
    }

    /// <summary>
    /// Takes a shortcut when ᜠ() names a slot holding this exact instance, so a negative value
    /// throws from the indexer. Otherwise a copy made by ᜀ(this) has its ᜯ value translated through
    /// indexes, when that value is a key, and then goes through AddUnique. The returned value is
    /// the ᜠ() of whatever AddUnique kept, which may be an existing equal record.
    /// </summary>
    public int GetMappedIndex(CellFormat format, Dictionary<int, int> indexes)
    {
        int nRetIndex;
        CellFormat tmpXF;
        int currXF;

        //parameter checks
        if (format == null)
            throw new ArgumentNullException("ec");

        if (indexes == null)
            throw new ArgumentNullException("indexes");

        nRetIndex = format.ᜠ();

        if (nRetIndex < Count && ReferenceEquals(this[nRetIndex], format))
            return nRetIndex;

        tmpXF = format.ᜀ((object)this);
        currXF = tmpXF.ᜯ();

        if (indexes.ContainsKey(currXF))
            currXF = indexes[currXF];

        tmpXF.ᜄ(currXF);
        tmpXF = AddUnique(tmpXF);
        return tmpXF.ᜠ();
    }

    /// <summary>
    /// Returns null, and leaves fontIndexes null, when given this same collection or an empty list.
    /// Unlike Merge, it adds every font of the source workbook and maps the whole number-format
    /// collection through ᜀ, not just the entries the given formats use.
    /// </summary>
    public Dictionary<int, int> MergeWithMap(IList<CellFormat> formats, out Dictionary<int, int> fontIndexes)
    {
        int nEcCount;
        //parameter checks
        if (formats == null)
            throw new ArgumentNullException("ec");

        fontIndexes = null;
        if (formats == this)
            return null;

        nEcCount = formats.Count;
        if (nEcCount == 0)
        {
            return null;
        }

        XlsWorkbook book = formats[0].ᜎ();
        XlsWorkbook curBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (curBook == null)
            throw new ArgumentNullException("workbook");

        XlsFontsCollection curFonts = curBook.InnerFonts;
        fontIndexes = curFonts.AddRange(book.InnerFonts);

        Dictionary<int, int> numFormats;
        numFormats = curBook.InnerFormats.ᜀ(book.InnerFormats);
        return MergeFormats(formats, fontIndexes, numFormats);
    }

    /// <summary>
    /// Maps only the fonts and number formats that the given formats reference, then copies the
    /// formats with those maps.
    /// </summary>
    public Dictionary<int, int> Merge(IList<CellFormat> formats)
    {
        //parameter checks
        if (formats == null)
            throw new ArgumentNullException("ec");

        Dictionary<int, int> fontIndexes = MergeFonts(formats);
        Dictionary<int, int> numFormats = MergeNumberFormats(formats);
        return MergeFormats(formats, fontIndexes, numFormats);
    }

    /// <summary>
    /// Walks depth-first from index and records each visited index in indexes, so a repeated or
    /// cyclic chain stops instead of adding duplicates. For example, if record 20 has ᝇ() true and
    /// ᜯ() 3, and record 3 has ᝇ() false, formats receives this[20] and then this[3].
    /// </summary>
    public void CollectReferenced(Dictionary<int, object> indexes, IList<CellFormat> formats, int index)
    {
        //parameter checks
        if (indexes == null)
            throw new ArgumentNullException("indexes");

        if (formats == null)
            throw new ArgumentNullException("formats");

        if (indexes.ContainsKey(index))
            return;

        indexes.Add(index, null);
        CellFormat format = this[index];
        formats.Add(format);

        if (format.ᝇ())
            CollectReferenced(indexes, formats, format.ᜯ());
    }

    /// <summary>
    /// Returns a new object made by cir from the source record. Its right and bottom edges take the
    /// colour and line style of the target, or of the target's ᜯ() record when the flag on target
    /// is false. The source and target records themselves are not changed.
    /// </summary>
    public CellFormat MergeBorders(int sourceIndex, int targetIndex)
    {
        //parameter checks
        if (sourceIndex >= Count || sourceIndex < 0)
            throw new ArgumentOutOfRangeException("index");

        if (targetIndex >= Count || targetIndex < 0)
            throw new ArgumentOutOfRangeException("index");

        // With equal indexes there is nothing to combine, so only the cir result is returned.
        if (sourceIndex == targetIndex)
            return (CellFormat)this[sourceIndex].cir();

        CellFormat source = this[sourceIndex];
        CellFormat target = this[targetIndex];
        CellFormat result = (CellFormat)source.cir();
        IBorder rightBorder;
        IBorder bottomBorder;

        if (target.__n72e339a6c48df2d7f70e5ceb())
        {
            rightBorder = target.ᜪ()[BordersLineType.EdgeRight];
            bottomBorder = target.ᜪ()[BordersLineType.EdgeBottom];
        }
        else
        {
            CellFormat parentFormat = this[target.ᜯ()];
            rightBorder = parentFormat.ᜪ()[BordersLineType.EdgeRight];
            bottomBorder = parentFormat.ᜪ()[BordersLineType.EdgeBottom];
        }

        IBorder border = result.ᜪ()[BordersLineType.EdgeRight];
        // The colour goes through OColor.ᜀ with true, while the line style is assigned directly.
        // The other edges keep the source's values.
        border.OColor.ᜀ(rightBorder.OColor, true);
        border.LineStyle = rightBorder.LineStyle;
        border = result.ᜪ()[BordersLineType.EdgeBottom];
        border.OColor.ᜀ(bottomBorder.OColor, true);
        border.LineStyle = bottomBorder.LineStyle;
        return result;
    }

    /// <summary>
    /// A format whose ᜠ() is already a key is skipped, either because it appeared earlier in the
    /// list or because recursion merged it as a parent. This keeps each old index mapped only once.
    /// </summary>
    private Dictionary<int, int> MergeFormats(IList<CellFormat> formats, Dictionary<int, int> fontIndexes, Dictionary<int, int> numFormats)
    {
        int ec_count;
        Dictionary<int, int> xfIndexes;
        int i = 0;

        //parameter checks
        if (formats == null)
            throw new ArgumentNullException("ec");

        if (fontIndexes == null)
            throw new ArgumentNullException("fonts");

        if (numFormats == null)
            throw new ArgumentNullException("numFormats");

        ec_count = formats.Count;
        xfIndexes = new Dictionary<int, int>(ec_count);

        for (i = 0; i < ec_count; i++)
        {
            var cell = formats[i];
            int cell_xf = cell.ᜠ();

            if (xfIndexes.ContainsKey(cell_xf))
                continue;

            MergeFormat(cell, xfIndexes, fontIndexes, numFormats);
        }
        return xfIndexes;
    }

    /// <summary>
    /// The source collection comes from cik(). When ᝇ() is true, the parent record is merged first
    /// so that its new index is known. For example, if record 21 has parent 5 and 5 has already
    /// become 17, the copy gets 17 through ᜄ. The font lookup needs nOldFontIndex to be a key of
    /// fontIndexes, or it throws KeyNotFoundException. A number format index missing from
    /// numFormats is left as copied.
    /// </summary>
    private void MergeFormat(CellFormat format, Dictionary<int, int> xfIndexes, Dictionary<int, int> fontIndexes, Dictionary<int, int> numFormats)
    {
        int nOldXF;
        int nParentXF;
        int nOldNumFormatIndex;
        int nOldFontIndex;
        CellFormat newFormat;

        //parameter checks
        if (format == null)
            throw new ArgumentNullException("ec");

        if (xfIndexes == null)
            throw new ArgumentNullException("FontIndexes");

        XlsCellFormatCollection source = format.cik();
        nParentXF = format.ᜯ();

        if (format.ᝇ())
        {
            //parent record must be merged first
            if (!xfIndexes.ContainsKey(nParentXF))
                MergeFormat(source[nParentXF], xfIndexes, fontIndexes, numFormats);

            nParentXF = xfIndexes[nParentXF];
        }

        nOldXF = format.ᜠ();
        newFormat = format.ᜀ((object)this);
        nOldNumFormatIndex = format.ᜑ().ᜂ();
        nOldFontIndex = format.ᜑ().erv();

        if (format.ᝇ())
            newFormat.ᜄ(nParentXF);

        //Update font
        newFormat.ᜑ().ᜉ((ushort)fontIndexes[nOldFontIndex]);

        //Update number format
        if (numFormats != null && numFormats.ContainsKey(nOldNumFormatIndex))
            newFormat.ᜑ().ᜈ((ushort)numFormats[nOldNumFormatIndex]);

        // AddUnique may return an existing equal record, so the map stores the ᜠ() of the result
        // rather than of the copy.
        newFormat = AddUnique(newFormat);
        xfIndexes.Add(nOldXF, newFormat.ᜠ());
    }

    /// <summary>
    /// The keys collect the distinct cif() values, and the -1 values are never read. Only those
    /// keys and the source workbook's fonts are passed to AddRange, whose result maps old font
    /// indexes to new ones.
    /// </summary>
    private Dictionary<int, int> MergeFonts(IList<CellFormat> formats)
    {
        Dictionary<int, object> fontIndexes;

        //parameter checks
        if (formats == null)
            throw new ArgumentNullException("ec");

        fontIndexes = new Dictionary<int, object>();

        for (int i = 0; i < formats.Count; i++)
        {
            var cell = formats[i];
            fontIndexes[cell.cif()] = -1;
        }

        //cells are always on the same spreadsheet - so we just get first cell
        XlsWorkbook bookSource = formats[0].ᜎ();
        XlsWorkbook workbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection fonts = workbook.InnerFonts;
        return fonts.AddRange((ICollection<int>)fontIndexes.Keys, bookSource.InnerFonts);
    }

    private Dictionary<int, int> MergeNumberFormats(IList<CellFormat> formats)
    {
        Dictionary<int, int> nIndexes;
        int ec_count;
        //parameter checks
        if (formats == null)
            throw new ArgumentNullException("ec");

        ec_count = formats.Count;
        nIndexes = new Dictionary<int, int>();

        if (ec_count == 0)
            return nIndexes;

        for (int i = 0; i < formats.Count; i++)
        {
            CellFormat range = formats[i];
            // Duplicate ᝊ() values collapse into one key, so each number format is passed on once.
            nIndexes[range.ᝊ()] = -1;
        }

        var bookSource = formats[0].ᜎ();
        var bookTarget = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        FormatCollection targetFormats = bookTarget.InnerFormats;
        return targetFormats.ᜀ((IDictionary)nIndexes, bookSource.InnerFormats);
    }

    #region ShiftIndexes
    /// <summary>
    /// An empty collection returns at once. When the list holds at least nShiftIndex records, it
    /// removes cellsCount - nShiftIndex entries starting at nShiftIndex - 1. For example, 10
    /// records with nShiftIndex 4 lose positions 3 to 8 and keep 0, 1, 2 and the old 9. After that,
    /// records whose ᜯ() equals MaxXFCount are given nShiftIndex, and the workbook is told to do
    /// the same.
    /// </summary>
    public void UpdateIndexes(int nShiftIndex)
    {
        XlsWorkbook book;

        int maxXFCount;

        int cellsCount;
        List<CellFormat> range;
        int i;

        if (Count <= 0)
            return;

        book = this[0].ᜎ();
        maxXFCount = book.MaxXFCount;
        range = InnerList;

        cellsCount = range.Count;

        if (cellsCount >= nShiftIndex)
            range.RemoveRange(nShiftIndex - 1, cellsCount - nShiftIndex);

        for (i = 0; i < Count; i++)
        {
            CellFormat data = range[i];

            if (data.ᜯ() != maxXFCount)
                continue;

            data.ᜄ(nShiftIndex);
        }

        book.UpdateXFIndexes(nShiftIndex);
    }
    #endregion

    #region SetXFbyindex

    /// <summary>
    /// The old record leaves the dictionary before the new one is added. Dictionary.Add throws
    /// ArgumentException when another stored record already equals the new one, by which point the
    /// slot has already been replaced.
    /// </summary>
    internal void ReplaceAt(int nIndex, CellFormat format)
    {
        CellFormat bookedXF;
        //parameter checks
        if (nIndex >= Count)
            throw new ArgumentOutOfRangeException("nIndex");
        if (format == null)
            throw new ArgumentNullException("format");

        //remove from storage
        bookedXF = InnerList[nIndex];
        hashedFormats.Remove(bookedXF);
        InnerList[nIndex] = format;

        //add to storage
        hashedFormats.Add(format, format);
    }
    #endregion

    /// <summary>
    /// Returns null for a negative nIndex or one above Count. The removed slot is set to null and
    /// maps to 0. Each record whose ᜯ() equals nIndex is taken out of the dictionary, given 0
    /// through ᜄ, passed through ᝂ and noted in ascending order. A noted record that now equals a
    /// stored one has its slot nulled and maps to that stored record. Otherwise it is stored again.
    /// </summary>
    public Dictionary<int, int> Compact(int nIndex)
    {
        SortedList<int, CellFormat> sortedRanges;
        Dictionary<int, int> oldIndexes;
        CellFormat tmpXF;
        CellFormat storedXF;
        int nDiff = 0;
        int nCount, minCount;
        IList<int> outKeys;
        int outValue;

        nCount = Count;

        if (nIndex < 0)
            return null;

        if (nIndex > nCount)
            return null;

        sortedRanges = new SortedList<int, CellFormat>();
        tmpXF = this[nIndex];
        hashedFormats.Remove(tmpXF);
        oldIndexes = new Dictionary<int, int>();
        InnerList[nIndex] = null;
        oldIndexes[nIndex] = 0;

        //reset records that depend on the removed one
        for (int i = 0; i < nCount; i++)
        {
            tmpXF = this[i];
            if (tmpXF == null)
                continue;

            if (tmpXF.ᜯ() != nIndex)
                continue;

            hashedFormats.Remove(tmpXF);
            tmpXF.ᜄ(0);
            tmpXF.ᝂ();
            sortedRanges.Add(i, null);
        }

        minCount = sortedRanges.Count;
        outKeys = sortedRanges.Keys;

        for (int j = 0; j < minCount; j++)
        {
            outValue = outKeys[j];
            tmpXF = this[outValue];
            if (tmpXF == null)
                continue;

            if (hashedFormats.TryGetValue(tmpXF, out storedXF))
            {
                sortedRanges[outValue] = storedXF;
                InnerList[outValue] = null;
            }
            else
            {
                hashedFormats.Add(tmpXF, tmpXF);
                sortedRanges[outValue] = tmpXF;
            }
        }

        //renumber non empty records
        nCount = Count;
        for (int i = 0; i < nCount; i++)
        {
            tmpXF = this[i];
            if (tmpXF == null)
            {
                nDiff++;
                continue;
            }

            // nDiff counts the nulled slots seen so far. For example, with nulls at 2 and 5,
            // record 6 maps to 4.
            int newIndex = i - nDiff;
            // Add cannot collide here. The only keys already present belong to slots that were
            // nulled, and those are skipped.
            oldIndexes.Add(i, newIndex);
            tmpXF.ᜃ((int)((ushort)newIndex));
        }

        outKeys = sortedRanges.Keys;
        for (int j = 0; j < minCount; j++)
        {
            outValue = outKeys[j];
            tmpXF = sortedRanges[outValue];
            // For a deduplicated slot, this replaces any earlier value with the ᜠ() of the record
            // it was merged into.
            oldIndexes[outValue] = tmpXF.ᜠ();
        }

        for (int i = 0; i < nCount; i++)
        {
            tmpXF = this[i];
            if (tmpXF == null)
                continue;

            int ecXFIndex = tmpXF.ᜯ();

            // Records whose ᜯ() is 4095 are left untouched by the remapping.
            if (ecXFIndex == 4095)
                continue;

            if (!oldIndexes.ContainsKey(i))
                continue;

            tmpXF.ᜄ((int)((ushort)oldIndexes[ecXFIndex]));
        }

        for (int i = 0; i < nCount; i++)
        {
            if (this[i] != null)
                continue;

            // Decrementing i and nCount makes the loop re-examine the record that moved into the
            // freed position.
            InnerList.RemoveAt(i);
            nCount--;
            i--;
        }

        return oldIndexes;
    }

    #region ICloneParent Members

    /// <summary>
    /// The loop walks the cloned list. It adds any record missing from this collection's
    /// hashedFormats and passes each record's list position to ᜃ.
    /// </summary>
    public override object Clone(object owner)
    {
        //parameter checks
        if (owner == null)
            throw new ArgumentNullException("owner");

        XlsCellFormatCollection coll = (XlsCellFormatCollection)base.Clone(owner);
        List<CellFormat> list = coll.InnerList;

        for (int i = 0, tmp = list.Count; i < tmp; i++)
        {
            CellFormat xfData = list[i];

            if (!hashedFormats.ContainsKey(xfData))
            {
                hashedFormats.Add(xfData, xfData);
            }

            xfData.ᜃ(i);
        }
        return coll;
    }
    #endregion

    protected override void OnClearComplete()
    {
        // Empties the dictionary along with the list, so that later AddUnique calls do not match
        // formats that are gone.
        hashedFormats.Clear();
    }
}
