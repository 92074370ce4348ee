/*
 * Keeps a workbook's extended formats in an indexed list, with a lookup from each format to the
 * stored equal one so that adding an equal format reuses an existing entry instead of duplicating
 * it. Each format's Index is kept equal to its list position, and ParentIndex values point into
 * the same list, so every insertion, deletion or trim renumbers entries and rewrites parent
 * references. Copying formats from another workbook first remaps fonts and number formats into the
 * owning workbook, then clones each format after its parent so the parent's new index is known.
 * Add keeps per-index reference counts in the workbook's OldRefCounters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Collection for <see cref="ExtendedFormatImpl"/> elements.
    /// </summary>
    internal class ExtendedFormatsCollection
        : CollectionExtended<ExtendedFormatImpl>, ICloneParent
    {
        /// <summary>
        /// Maps a format to the stored format it equals; Add, DeleteRecord and ReplaceAt keep it in
        /// step with the list so equal formats resolve to one entry.
        /// </summary>
        private Dictionary<ExtendedFormatImpl, ExtendedFormatImpl> m_dicUsedXF;

        #region Constructors
        internal ExtendedFormatsCollection(XlsApplication parent, object owner)
            : base(parent, owner)
        {
            m_dicUsedXF = new Dictionary<ExtendedFormatImpl, ExtendedFormatImpl>();
        }

        #endregion
        #region public accessors

        /// <summary>
        /// Hides the base indexer with an explicit range check, so a bad index raises
        /// ArgumentOutOfRangeException naming "index".
        /// </summary>
        public new ExtendedFormatImpl this[int index]
        {
            get
            {
                if (index >= Count || index < 0)
                    throw new ArgumentOutOfRangeException("index");

                return InnerList[index];
            }
        }

        /// <summary>
        /// Reads the workbook from the first stored format, so on an empty collection the indexer
        /// throws; Add avoids it when Count is zero.
        /// </summary>
        internal XlsWorkbook FParent
        {
            get
            {
                ExtendedFormatImpl format = this[0];
                return format.Workbook;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Adds format to the collection or returns an existing equal format.
        /// </summary>
        /// <param name="record">Format to add.</param>
        /// <returns>Format that is stored in the collection.</returns>
        public new ExtendedFormatImpl Add(ExtendedFormatImpl record)
        {
            // Returns either the new record or an already stored equal one; callers must use the
            // returned format and its Index, not the argument.
            if (record == null)
                throw new ArgumentNullException("record");

            bool bAdd = true;

            if (m_dicUsedXF.ContainsKey(record))
            {
                ExtendedFormatImpl newRecord = record;
                record = m_dicUsedXF[record];

                // With the 97-2003 version, a match at indexes 1 to 14 is not reused and the new
                // record is appended anyway; any other match is returned as is.
                if (FParent.Version == ExcelVersion.Version97to2003
                    && record.Index != 0 && record.Index < 15)
                    record = newRecord;
                else
                    bAdd = false;
            }
            else
            {
                // The record's own workbook is used when the list is empty, since FParent needs a
                // first element.
                XlsWorkbook book = Count > 0 ? FParent : record.Workbook;

                if (Count >= book.MaxXFCount)
                    throw new ApplicationException("Excel Limitation: Single file can contain up to 4,000 unique formatting combinations");

                m_dicUsedXF.Add(record, record);
            }

            int iRefCount;

            if (bAdd)
            {
                // The new format takes the next position; the ushort cast keeps only the low 16
                // bits, so a count of 65536 would give 0.
                record.Index = (int)(ushort)List.Count;
                base.Add(record);

                // Counts one more use of this index, starting at 1 the first time an index is
                // seen.
                if (record.Workbook.OldRefCounters.TryGetValue(record.Index, out iRefCount))
                    record.Workbook.OldRefCounters[record.Index] = iRefCount + 1;

                else
                    record.Workbook.OldRefCounters.Add(record.Index, 1);

                return record;
            }

            // A reused format only gains a count if its index already has one; no entry is created
            // here.
            if (record.Workbook.OldRefCounters.TryGetValue(record.Index, out iRefCount))
                record.Workbook.OldRefCounters[record.Index] = iRefCount + 1;

            return record;
        }


        /// <summary>
        /// Appends without the equality check, limit or reference counting that Add applies; if an
        /// equal format is already in the lookup, the lookup keeps pointing at the earlier one.
        /// </summary>
        public ExtendedFormatImpl DirectAdd(ExtendedFormatImpl record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            if (!m_dicUsedXF.ContainsKey(record))
                m_dicUsedXF.Add(record, record);

            record.Index = (int)(ushort)List.Count;
            base.Add(record);

            return record;
        }

        /// <summary>
        /// Adds a copy of the format with updated parent index.
        /// </summary>
        /// <param name="record">Format to copy.</param>
        /// <param name="dictNewIndexes">Dictionary of new format indexes.</param>
        /// <returns>Index of the format in the collection.</returns>
        public int AddExistent(ExtendedFormatImpl record, Dictionary<int, int> dictNewIndexes)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            if (dictNewIndexes == null)
                throw new ArgumentNullException("dictNewIndexes");

            // If the record already sits at its own index in this list, it belongs here and its
            // index is returned without copying.
            int oldIndex = record.Index;
            int count = this.Count;

            if (count > oldIndex && (object)this[oldIndex] == (object)record)
                return oldIndex;

            ExtendedFormatImpl cloned = record.TypedClone(this);
            int parentIndex = cloned.ParentIndex;

            // Parent indexes missing from the map are kept unchanged; for example a parent 3 with
            // map {3→8} becomes 8.
            if (dictNewIndexes.ContainsKey(parentIndex))
                parentIndex = dictNewIndexes[parentIndex];

            cloned.ParentIndex = parentIndex;
            // Add may return an existing equal format, so the returned index can differ from a
            // fresh position.
            cloned = Add(cloned);

            return cloned.Index;
        }


        /// <summary>
        /// Copies formats from another workbook into this collection.
        /// </summary>
        /// <param name="list">Formats to copy.</param>
        /// <param name="dictFontIndexes">Dictionary of new font indexes.</param>
        /// <returns>Dictionary of new format indexes.</returns>
        public Dictionary<int, int> CloneExistentCollection(IList<ExtendedFormatImpl> list, out Dictionary<int, int> dictFontIndexes)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            dictFontIndexes = null;

            // Copying a list into itself or copying nothing returns null and leaves the font map
            // null.
            if (list == this)
                return null;

            int count = list.Count;

            if (count == 0)
                return null;

            ExtendedFormatImpl currRecord = list[0];
            XlsWorkbook book = currRecord.Workbook;
            XlsWorkbook parentBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

            if (parentBook == null)
                throw new ArgumentNullException("parentBook");

            // All fonts and number formats of the source workbook are merged into the owning
            // workbook first, so the returned maps cover every index the copied formats can refer
            // to.
            dictFontIndexes = parentBook.InnerFonts.AddRange(book.InnerFonts);
            Dictionary<int, int> formats = parentBook.InnerFormats.AddRange(book.InnerFormats);

            return CloneExistentCollection(list, dictFontIndexes, formats);
        }
    
        /// <summary>
        /// Unlike the overload above, only the fonts and number formats actually used by the listed
        /// formats are merged before cloning.
        /// </summary>
        public Dictionary<int, int> CloneExistentCollection(IList<ExtendedFormatImpl> list)
        {
            if(list == null)
                throw new ArgumentNullException("list");

            Dictionary<int, int> dictIndexes = GetUsedFonts(list);
            Dictionary<int, int> dictFormats = GetUsedFormats(list);

            return CloneExistentCollection(list, dictIndexes, dictFormats);
        }

        /// <summary>
        /// Collects a format and its chain of parents into colIndexes, using hashIndexes as a
        /// visited set so each index is added once and a repeated parent stops the recursion; for
        /// example format 20 with parent 5 adds 20 and then 5.
        /// </summary>
        public void AddInfoToIndexesList(
            Dictionary<int, object> hashIndexes, IList<ExtendedFormatImpl> colIndexes, int oldIndex)
        {
            if (hashIndexes == null)
                throw new ArgumentNullException("hash");

            if (colIndexes == null)
                throw new ArgumentNullException("list");

            if (!hashIndexes.ContainsKey(oldIndex))
            {
                hashIndexes.Add(oldIndex, null);
                ExtendedFormatImpl xf = this[oldIndex];

                colIndexes.Add(xf);

                if (xf.HasParent)
                    AddInfoToIndexesList(hashIndexes, colIndexes, xf.ParentIndex);
            }
        }

        /// <summary>
        /// Creates a copy of the first format with right and bottom borders of the last one.
        /// </summary>
        /// <param name="firstIndex">Index of the first format.</param>
        /// <param name="lastIndex">Index of the last format.</param>
        /// <returns>Created format.</returns>
        public ExtendedFormatImpl CreateMergedFormat(int firstIndex, int lastIndex)
        {
            if (firstIndex >= Count || firstIndex < 0)
                throw new ArgumentOutOfRangeException("firstIndex");

            if (lastIndex >= Count || lastIndex < 0)
                throw new ArgumentOutOfRangeException("lastIndex");

            // Equal indexes need no border merge, so a plain clone is returned.
            if (firstIndex == lastIndex)
                return (ExtendedFormatImpl)this[firstIndex].Clone();

            ExtendedFormatImpl first = this[firstIndex];
            ExtendedFormatImpl last = this[lastIndex];
            ExtendedFormatImpl result = (ExtendedFormatImpl)first.Clone();

            IBorder rightBorder;
            IBorder bottomBorder;

            // When the last format does not carry its own borders, its parent's right and bottom
            // borders are the ones in effect, so those are taken instead.
            if (last.IncludeBorder)
            {
                rightBorder = last.Borders[BordersLineType.EdgeRight];
                bottomBorder = last.Borders[BordersLineType.EdgeBottom];
            }
            else
            {
                ExtendedFormatImpl parent = this[last.ParentIndex];
                rightBorder = parent.Borders[BordersLineType.EdgeRight];
                bottomBorder = parent.Borders[BordersLineType.EdgeBottom];
            }

            IBorder border = result.Borders[BordersLineType.EdgeRight];
            // Both color and line style are copied so the merged area shows the last cell's outer
            // edges on the first cell's format.
            border.OColor.CopyFrom(rightBorder.OColor, true);
            border.LineStyle = rightBorder.LineStyle;

            border = result.Borders[BordersLineType.EdgeBottom];
            border.OColor.CopyFrom(bottomBorder.OColor, true);
            border.LineStyle = bottomBorder.LineStyle;

            return result;
        }

        /// <summary>
        /// Removes format and updates indexes of the remaining formats.
        /// </summary>
        /// <param name="index">Index of the format to remove.</param>
        /// <returns>Dictionary of new format indexes.</returns>
        public Dictionary<int, int> DeleteRecord(int index)
        {
            // Indexes outside the list return null and change nothing.
            int count = Count;

            if (index < 0 || index >= count)
                return null;

            SortedList<int, ExtendedFormatImpl> newList = new SortedList<int, ExtendedFormatImpl>();
            ExtendedFormatImpl modifiableXF = this[index];

            // Removed from the lookup so later Add calls cannot return the deleted format.
            m_dicUsedXF.Remove(modifiableXF);

            Dictionary<int, int> dictionary = new Dictionary<int, int>();

            // The slot is nulled rather than removed so positions stay fixed while the following
            // passes run; nulls are removed at the end.
            InnerList[index] = null;

            // References to the removed format are redirected to index 0.
            dictionary[index] = 0;

            //Detach formats that used the removed one as parent.
            for (int i = 0; i < count; i++)
            {
                ExtendedFormatImpl xf = this[i];

                if (xf == null || xf.ParentIndex != index)
                    continue;

                // Each child leaves the lookup before it is changed, since a stored key whose
                // content changes could no longer be found.
                m_dicUsedXF.Remove(xf);
                // Children are re-parented to format 0 and refreshed from it, which may make them
                // equal to another stored format.
                xf.ParentIndex = 0;
                xf.UpdateFromParent();
                newList.Add(i, null);
            }

            //Replace detached formats with existing equal ones.
            int childCount = newList.Count;
            IList<int> keys = newList.Keys;

            for (int i = 0; i < childCount; i++)
            {
                int childIndex = keys[i];
                ExtendedFormatImpl xf = this[childIndex];

                if (xf == null)
                    continue;

                ExtendedFormatImpl existing;

                // A child that now equals a stored format is dropped and mapped to that format;
                // otherwise it is registered as the new stored one.
                if (m_dicUsedXF.TryGetValue(xf, out existing))
                {
                    newList[childIndex] = existing;
                    InnerList[childIndex] = null;
                }
                else
                {
                    m_dicUsedXF.Add(xf, xf);
                    newList[childIndex] = xf;
                }
            }

            //Fix XFs index.
            count = Count;
            int offset = 0;

            // Builds the old-to-new index map by counting nulls before each position; deleting 2
            // from five formats gives 0→0, 1→1, 3→2, 4→3.
            for (int i = 0; i < count; i++)
            {
                ExtendedFormatImpl xf = this[i];

                if (xf == null)
                {
                    offset++;
                    continue;
                }

                int iNew = i - offset;
                dictionary.Add(i, iNew);
                xf.Index = (int)(ushort)iNew;
            }

            keys = newList.Keys;

            // Dropped children take the new index of the equal format that replaced them, e.g. a
            // child at 4 that equals format 1 maps 4→1.
            for (int i = 0; i < childCount; i++)
            {
                int childIndex = keys[i];
                ExtendedFormatImpl anyXF = newList[childIndex];
                dictionary[childIndex] = anyXF.Index;
            }

            //Fix parent indexes.
            for (int i = 0; i < count; i++)
            {
                ExtendedFormatImpl xf = this[i];

                if (xf == null)
                    continue;

                int parentIndex = xf.ParentIndex;

                // Parent indexes of 4095 are left as they are, as are formats with no entry in the
                // map.
                if (parentIndex == 4095 || !dictionary.ContainsKey(i))
                    continue;

                xf.ParentIndex = (int)(ushort)dictionary[parentIndex];
            }

            //Remove empty entries.
            for (int i = 0; i < count; i++)
            {
                if (this[i] != null)
                    continue;

                // Stepping i back after RemoveAt keeps the shifted next element from being
                // skipped.
                InnerList.RemoveAt(i);
                count--;
                i--;
            }

            return dictionary;
        }

        /// <summary>
        /// After the base copy, each cloned format's Index is set to its position in the clone's
        /// list.
        /// </summary>
        public override object Clone(object parent)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            ExtendedFormatsCollection clone = (ExtendedFormatsCollection)base.Clone(parent);
            List<ExtendedFormatImpl> innerList = clone.InnerList;
            int count = innerList.Count;

            for (int i = 0; i < count; i++)
            {
                ExtendedFormatImpl xf = innerList[i];

                if (!m_dicUsedXF.ContainsKey(xf))
                    m_dicUsedXF.Add(xf, xf);

                xf.Index = i;
            }

            return clone;
        }

        /// <summary>
        /// Trims the list for a new maximum format count and moves parent references that equal the
        /// old maximum onto the new one, then passes the new maximum to the workbook.
        /// </summary>
        public void UpdateXFIndexes(int newMaxCount)
        {
            if (Count <= 0)
                return;

            XlsWorkbook book = this[0].Workbook;
            int maxCount = book.MaxXFCount;

            List<ExtendedFormatImpl> innerList = InnerList;
            int count = innerList.Count;

            if (count >= newMaxCount)
                innerList.RemoveRange(newMaxCount - 1, count - newMaxCount);

            for (int i = 0, len = Count; i < len; i++)
            {
                ExtendedFormatImpl xf = innerList[i];

                if (xf.ParentIndex == maxCount)
                    xf.ParentIndex = newMaxCount;
            }

            book.UpdateXFIndexes(newMaxCount);

        }

        /// <summary>
        /// Swaps the entry in place and keeps the lookup in step; the record's Index is not
        /// changed, and Dictionary.Add throws if an equal format is already registered.
        /// </summary>
        internal void ReplaceAt(int index, ExtendedFormatImpl record)
        {
            if (index >= Count)
                throw new ArgumentOutOfRangeException("index");

            if (record == null)
                throw new ArgumentNullException("record");

            ExtendedFormatImpl currRecord = this[index];
            m_dicUsedXF.Remove(currRecord);
            InnerList[index] = record;
            m_dicUsedXF.Add(record, record);
        }

        /// <summary>
        /// Clones every listed format into this collection and returns a map from source index to
        /// new index; entries already mapped, for example as the parent of an earlier one, are
        /// skipped.
        /// </summary>
        private Dictionary<int, int> CloneExistentCollection(IList<ExtendedFormatImpl> list, Dictionary<int, int> fonts, Dictionary<int, int> formats)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            if (fonts == null)
                throw new ArgumentNullException("fonts");

            if (formats == null)
                throw new ArgumentNullException("formats");

            int count = list.Count;
            Dictionary<int, int> dictXFIndexes = new Dictionary<int, int>(count);

            for (int i = 0; i < count; i++)
            {
                ExtendedFormatImpl xf = list[i];
                int oldIndex = xf.Index;

                if(dictXFIndexes.ContainsKey(oldIndex))
                    continue;

                CloneRecord(xf, dictXFIndexes, fonts, formats);
            }

            return dictXFIndexes;
        }

        /// <summary>
        /// Clones format together with its parent.
        /// </summary>
        /// <param name="record">Format to clone.</param>
        /// <param name="dictUsedXFs">Dictionary of new format indexes.</param>
        /// <param name="dictFontIndex">Dictionary of font indexes.</param>
        /// <param name="dictFormatIndex">Dictionary of number format indexes. 
        /// Can be NULL.</param>
        private void CloneRecord(ExtendedFormatImpl record,
            Dictionary<int, int> dictUsedXFs,
            Dictionary<int, int> dictFontIndex,
            Dictionary<int, int> dictFormatIndex)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            if (dictUsedXFs == null)
                throw new ArgumentNullException("dictUsedXFs");

            // The parent is looked up in the record's own source collection, since its ParentIndex
            // refers to positions there.
            ExtendedFormatsCollection sourceCollection = record.ParentCollection;
            int parentIndex = record.ParentIndex;

            if (record.HasParent)
            {
                // The parent is cloned first, recursively, so its new index is in the map before
                // the child is added.
                if (!dictUsedXFs.ContainsKey(parentIndex))
                    CloneRecord(sourceCollection[parentIndex], dictUsedXFs, dictFontIndex, dictFormatIndex);

                parentIndex = dictUsedXFs[parentIndex];
            }

            int oldIndex = record.Index;
            ExtendedFormatImpl cloned = record.TypedClone(this);
            int formatIndex = record.Record.FormatIndex;
            int fontIndex = record.Record.FontIndex;

            if (record.HasParent)
                cloned.ParentIndex = parentIndex;

            // The source font index must be in the font map, otherwise the dictionary lookup
            // throws.
            cloned.Record.FontIndex = (ushort)dictFontIndex[fontIndex];

            // Number format indexes without a mapping keep their source value.
            if (dictFormatIndex != null && dictFormatIndex.ContainsKey(formatIndex))
                cloned.Record.FormatIndex = (ushort)dictFormatIndex[formatIndex];

            cloned = Add(cloned);
            // Records the source index against the index returned by Add, which may be an existing
            // equal format.
            dictUsedXFs.Add(oldIndex, cloned.Index);
        }

        private Dictionary<int, int> GetUsedFonts(IList<ExtendedFormatImpl> xfs)
        {
            if (xfs == null)
                throw new ArgumentNullException("list");

            Dictionary<int, object> hashFontIndexes = new Dictionary<int, object>();
            int count = xfs.Count;

            if (count == 0)
                return new Dictionary<int, int>();

            for (int i = 0; i < count; i++)
            {
                ExtendedFormatImpl xf = xfs[i];
                // Only the distinct font indexes matter; the dictionary serves as a set and its
                // values are not read.
                hashFontIndexes[xf.FontIndex] = (object)-1;
            }

            ExtendedFormatImpl xfCommon = xfs[0];
            XlsWorkbook tempBook = xfCommon.Workbook;
            XlsWorkbook parentBook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
            XlsFontsCollection parentFonts = parentBook.InnerFonts;

            // The owning workbook adds just these fonts from the source workbook's fonts and
            // returns the old-to-new font index map.
            return parentFonts.AddRange((ICollection<int>)hashFontIndexes.Keys, tempBook.InnerFonts);
        }

        private Dictionary<int, int> GetUsedFormats(IList<ExtendedFormatImpl> list)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            int count = list.Count;
            Dictionary<int, int> dicClearFormats = new Dictionary<int, int>();

            if (count == 0)
                return dicClearFormats;

            for (int i = 0; i < count; i++)
            {
                ExtendedFormatImpl xf = list[i];
                // Collects the distinct number format indexes in use, with -1 as a placeholder
                // value for each.
                dicClearFormats[xf.NumberFormatIndex] = -1;
            }

            ExtendedFormatImpl xfCommon = list[0];
            XlsWorkbook tempBook = xfCommon.Workbook;
            XlsWorkbook parentBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
            XlsFormatsManager formatManager = parentBook.InnerFormats;

            // The owning workbook's format manager merges these formats from the source workbook
            // and returns the index map used by CloneRecord.
            return formatManager.AddRange((IDictionary)dicClearFormats, tempBook.InnerFormats);
        }
        #endregion
        #region Overriden protected methods

        protected override void OnClearComplete()
        {
            // Clearing the lookup with the list stops Add from returning formats that are no
            // longer stored.
            m_dicUsedXF.Clear();
        }

        #endregion
    }

}
