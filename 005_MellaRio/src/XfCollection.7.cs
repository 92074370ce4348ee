using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XfCollection : CollectionExtended<ExtendedFormat>, ICloneParent
{
    /// <summary>
    /// Starts cke empty. cke maps each registered format to itself, so a lookup returns the stored
    /// instance that the dictionary's default comparer (ExtendedFormat's Equals and GetHashCode)
    /// treats as equal to a probe.
    /// </summary>
    internal XfCollection(ParentContainer container, object parent) : base(container, parent)
    {
        cke = new Dictionary<ExtendedFormat, ExtendedFormat>();
    }

    /// <summary>
    /// Gets the extended format at the specified index.
    /// </summary>
    public ExtendedFormat this[int index]
    {
        get
        {
            // Valid positions run from 0 to Count - 1. With three items, 0, 1 and 2 pass and 3 or
            // -1 throws.
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("");
            }

            return InnerList[index];
        }
    }

    internal XlsWorkbook GetWorkbook()
    {
        // Reads element 0 through the indexer, so on an empty collection this throws
        // ArgumentOutOfRangeException instead of returning a workbook.
        return this[0].ᜎ();
    }

    /// <summary>
    /// Returns an equal format that is already stored, or adds the given one.
    /// </summary>
    public ExtendedFormat Deduplicate(ExtendedFormat format)
    {
        if (format == null)
        {
            throw new ArgumentNullException("");
        }

        // Stays true unless an equal stored format is reused. When true, the format being returned
        // is appended at the end below.
        bool add = true;
        if (cke.ContainsKey(format))
        {
            ExtendedFormat original = format;
            format = cke[format];
            // Even when an equal format is stored, the incoming format is appended as a new entry
            // if the workbook is 97-2003 and the stored one's ᜠ() value is nonzero and under 15. A
            // stored value of 3 takes this path; a stored value of 0 or 20 returns the stored
            // instance.
            if (GetWorkbook().Version == ExcelVersion.Version97to2003 && format.ᜠ() != 0 && format.ᜠ() < 15)
            {
                format = original;
            }
            else
            {
                add = false;
            }
        }
        else
        {
            int count = Count;
            // GetWorkbook would throw on an empty collection, so the first format added supplies
            // the workbook itself.
            XlsWorkbook xlsWorkbook = count > 0 ? GetWorkbook() : format.ᜎ();
            // The MaxXFCount limit is checked only for formats with no equal key. The
            // version-specific re-add path above appends without this check.
            if (Count >= xlsWorkbook.MaxXFCount)
            {
                throw new ApplicationException("");
            }

            // Registers the new format as its own representative before it is appended.
            cke.Add(format, format);
        }

        if (add)
        {
            // Passes the current count, which is the position the format is about to take. With
            // five items, ᜃ gets 5 and the format lands at position 5.
            format.ᜃ((ushort)List.Count);
            base.Add(format);
        }

        return format;
    }

    /// <summary>
    /// Adds the format at the end of the collection, registering it when no equal format is known.
    /// </summary>
    public ExtendedFormat AddIfAbsent(ExtendedFormat format)
    {
        if (format == null)
        {
            throw new ArgumentNullException("");
        }

        // Unlike Deduplicate, this always appends, even when an equal format exists. cke keeps the
        // earlier instance, so later Deduplicate calls resolve to that one.
        if (!cke.ContainsKey(format))
        {
            cke.Add(format, format);
        }

        format.ᜃ((ushort)List.Count);
        base.Add(format);
        return format;
    }

    public int ResolveIndex(ExtendedFormat format, Dictionary<int, int> xfIndexes)
    {
        if (format == null)
        {
            throw new ArgumentNullException("");
        }

        if (xfIndexes == null)
        {
            throw new ArgumentNullException("");
        }

        int index = format.ᜠ();
        int count = Count;
        // Reference identity, not equality, is checked here. An equal but distinct instance, or
        // one whose ᜠ() value points past the end, takes the copy path below.
        if (index < count && ReferenceEquals(this[index], format))
        {
            return index;
        }

        // The copy is created with this collection as its argument. Its ᜯ() value is translated
        // through xfIndexes when a mapping exists and kept as is otherwise, then the copy is
        // deduplicated.
        ExtendedFormat copy = format.ᜀ((object)this);
        int num = copy.ᜯ();
        if (xfIndexes.ContainsKey(num))
        {
            num = xfIndexes[num];
        }

        copy.ᜄ(num);
        copy = Deduplicate(copy);
        return copy.ᜠ();
    }

    /// <summary>
    /// Update formats. return Dictionary{int,int} (old index = new index)
    /// </summary>
    /// <param name="formats"></param>
    /// <param name="fontIndexes"></param>
    /// <returns></returns>
    public Dictionary<int, int> MergeWith(IList<ExtendedFormat> formats, out Dictionary<int, int> fontIndexes)
    {
        if (formats == null)
        {
            throw new ArgumentNullException("");
        }

        // Set before the early returns, so callers get null for both the font table and the result
        // when nothing is merged.
        fontIndexes = null;
        if (formats == this)
        {
            // Merging a collection with itself does nothing and returns null.
            return null;
        }

        int count = formats.Count;
        if (count == 0)
        {
            return null;
        }

        XlsWorkbook xlsWorkbook = formats[0].ᜎ();
        // The target workbook comes from this collection's parent chain; the source workbook comes
        // from the first incoming format.
        XlsWorkbook xlsWorkbook2 = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (xlsWorkbook2 == null)
        {
            throw new ArgumentNullException("");
        }

        // Every font and number format of the source workbook is merged here, not only those the
        // incoming formats use. The two returned tables feed ImportXfs.
        fontIndexes = xlsWorkbook2.InnerFonts.AddRange(xlsWorkbook.InnerFonts);
        Dictionary<int, int> dictionary = xlsWorkbook2.InnerFormats.ᜀ(xlsWorkbook.InnerFormats);
        return ImportXfs(formats, fontIndexes, dictionary);
    }

    /// <summary>
    /// Update formats. return Dictionary{int,int} (old index = new index)
    /// </summary>
    /// <param name="formats"></param>
    /// <returns></returns>
    public Dictionary<int, int> MergeXfs(IList<ExtendedFormat> formats)
    {
        if (formats == null)
        {
            throw new ArgumentNullException("");
        }

        // MergeFonts reads formats[0] without an empty check, so this path needs at least one
        // format. MergeFormats returns an empty table for an empty list.
        Dictionary<int, int> dictionary = MergeFonts(formats);
        Dictionary<int, int> dictionary4 = MergeFormats(formats);
        return ImportXfs(formats, dictionary, dictionary4);
    }

    /// <summary>
    /// Collects the XF at <paramref name="index"/> and all of its parents.
    /// </summary>
    /// <param name="collected">Indexes that were already collected</param>
    /// <param name="result">List that receives the collected XF's</param>
    /// <param name="index">Index of the XF to collect</param>
    public void CollectXfs(Dictionary<int, object> collected, IList<ExtendedFormat> result, int index)
    {
        if (collected == null)
        {
            throw new ArgumentNullException("");
        }

        if (result == null)
        {
            throw new ArgumentNullException("");
        }

        // Already collected indexes end the walk. This also stops the recursion if a chain of ᜯ()
        // values leads back to a visited index.
        if (collected.ContainsKey(index))
        {
            return;
        }

        // The index is marked before recursing, so a later call with the same index adds nothing.
        // For example, if xf 7 has ᜯ() 2 and xf 2 has ᝇ() false, the result is [xf7, xf2].
        collected.Add(index, null);
        ExtendedFormat item = this[index];
        result.Add(item);
        if (item.ᝇ())
        {
            CollectXfs(collected, result, item.ᜯ());
        }
    }

    /// <summary>
    /// Returns a copy of one xf that takes its right and bottom borders from another xf.
    /// </summary>
    /// <param name="baseIndex">Index of the xf that is copied</param>
    /// <param name="borderIndex">Index of the xf that gives the borders</param>
    public ExtendedFormat GetMergedBorder(int baseIndex, int borderIndex)
    {
        if (baseIndex < 0 || baseIndex >= Count)
        {
            throw new ArgumentOutOfRangeException("");
        }

        if (borderIndex < 0 || borderIndex >= Count)
        {
            throw new ArgumentOutOfRangeException("");
        }

        if (baseIndex == borderIndex)
        {
            // Equal indexes need no merging and return a plain chw() copy of that format.
            return (ExtendedFormat)this[baseIndex].chw();
        }

        ExtendedFormat baseFormat = this[baseIndex];
        ExtendedFormat borderFormat = this[borderIndex];
        ExtendedFormat result = (ExtendedFormat)baseFormat.chw();
        // When the check is true, the border format's own right and bottom edges are used.
        // Otherwise the edges come from the format at the border format's ᜯ() position.
        if (borderFormat.__n72e339a6c48df2d7f70e5ceb())
        {
            IBorder obj = borderFormat.ᜪ()[BordersLineType.EdgeRight];
            IBorder obj2 = borderFormat.ᜪ()[BordersLineType.EdgeBottom];
            IBorder obj3 = result.ᜪ()[BordersLineType.EdgeRight];
            // Only color and line style of the right and bottom edges are copied into the result.
            // Every other edge and property stays as it was in the base copy.
            obj3.OColor.ᜀ(obj.OColor, true);
            obj3.LineStyle = obj.LineStyle;
            obj3 = result.ᜪ()[BordersLineType.EdgeBottom];
            obj3.OColor.ᜀ(obj2.OColor, true);
            obj3.LineStyle = obj2.LineStyle;
        }
        else
        {
            ExtendedFormat parentFormat = this[borderFormat.ᜯ()];
            IBorder obj4 = parentFormat.ᜪ()[BordersLineType.EdgeRight];
            IBorder obj5 = parentFormat.ᜪ()[BordersLineType.EdgeBottom];
            IBorder obj6 = result.ᜪ()[BordersLineType.EdgeRight];
            obj6.OColor.ᜀ(obj4.OColor, true);
            obj6.LineStyle = obj4.LineStyle;
            obj6 = result.ᜪ()[BordersLineType.EdgeBottom];
            obj6.OColor.ᜀ(obj5.OColor, true);
            obj6.LineStyle = obj5.LineStyle;
        }

        return result;
    }

    /// <summary>
    /// Removes the style at the specified index, merges the xf that depended on it with equal ones,
    /// and returns new indexes as table (old index = new index).
    /// </summary>
    /// <param name="removedIndex"></param>
    /// <returns></returns>
    public Dictionary<int, int> CompactIndexes(int removedIndex)
    {
        int count = Count;
        if (removedIndex < 0 || removedIndex > count)
        {
            return null;
        }

        // Keys are positions of formats whose ᜯ() equals removedIndex, kept in ascending order.
        // Each value is later set to the instance that stands for that position.
        SortedList<int, ExtendedFormat> sortedList = new SortedList<int, ExtendedFormat>();
        ExtendedFormat format = this[removedIndex];
        cke.Remove(format);
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        // The slot is nulled instead of removed, so every position stays stable until the last
        // loop. The removed style maps to 0.
        InnerList[removedIndex] = null;
        dictionary[removedIndex] = 0;
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format != null && format.ᜯ() == removedIndex)
            {
                // Each dependent is taken out of cke before ᜄ(0) and ᝂ() change it, because those
                // changes may alter its equality key. It is looked up again in the next loop.
                cke.Remove(format);
                format.ᜄ(0);
                format.ᝂ();
                sortedList.Add(i, null);
            }
        }

        int orphanCount = sortedList.Count;
        IList<int> list = sortedList.Keys;
        for (int i = 0; i < orphanCount; i++)
        {
            int index = list[i];
            format = this[index];
            if (format == null)
            {
                continue;
            }

            ExtendedFormat existing;
            // A dependent equal to an already registered format is dropped and mapped to that one.
            // For example, if dependents 5 and 8 become equal, 5 is registered and 8 is nulled
            // with 5's instance as its value.
            if (cke.TryGetValue(format, out existing))
            {
                sortedList[index] = existing;
                InnerList[index] = null;
            }
            else
            {
                cke.Add(format, format);
                sortedList[index] = format;
            }
        }

        count = Count;
        int removed = 0;
        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
            {
                removed++;
                continue;
            }

            // The new position is the old one minus the nulled slots before it. With slots 3 and 8
            // nulled, the item at 10 gets 10 - 2 = 8.
            int newIndex = i - removed;
            dictionary.Add(i, newIndex);
            format.ᜃ((ushort)newIndex);
        }

        // Nulled dependents were skipped above and have no entry yet. Each now gets its
        // representative's ᜠ() value, read after the renumbering loop.
        list = sortedList.Keys;
        for (int i = 0; i < orphanCount; i++)
        {
            int index = list[i];
            format = sortedList[index];
            dictionary[index] = format.ᜠ();
        }

        for (int i = 0; i < count; i++)
        {
            format = this[i];
            if (format == null)
            {
                continue;
            }

            int parentIndex = format.ᜯ();
            // A ᜯ() value of 4095 is left untouched. Other values are rewritten through the
            // old-to-new table.
            if (parentIndex != 4095 && dictionary.ContainsKey(i))
            {
                format.ᜄ((ushort)dictionary[parentIndex]);
            }
        }

        // Physical removal comes last. After RemoveAt shifts later items left, i and count are
        // decreased so the next item is not skipped.
        for (int i = 0; i < count; i++)
        {
            if (this[i] == null)
            {
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }

        return dictionary;
    }

    public override object Clone(object parent)
    {
        if (parent == null)
        {
            throw new ArgumentNullException("");
        }

        // Each item in the cloned list is passed its position through ᜃ and added to cke when no
        // equal key is present.
        XfCollection obj = (XfCollection)base.Clone(parent);
        List<ExtendedFormat> innerList = obj.InnerList;
        int num = 0;
        int count = innerList.Count;
        while (num < count)
        {
            ExtendedFormat format = innerList[num];
            if (!cke.ContainsKey(format))
            {
                cke.Add(format, format);
            }

            format.ᜃ(num);
            num++;
        }

        return obj;
    }

    /// <summary>
    /// Removes all XF which has index greater than specified index.      
    /// </summary>
    /// <param name="index">All XF that has greater index will be removed.</param>
    public void ShiftIndexes(int index)
    {
        if (Count <= 0)
        {
            return;
        }

        // Count was checked above, so element 0 exists here.
        XlsWorkbook xlsWorkbook = this[0].ᜎ();
        int maxXFCount = xlsWorkbook.MaxXFCount;
        List<ExtendedFormat> innerList = InnerList;
        int num = innerList.Count;
        if (num >= index)
        {
            // The range is removed only when the list holds at least index items.
            innerList.RemoveRange(index - 1, num - index);
        }

        int count = Count;
        for (int i = 0; i < count; i++)
        {
            ExtendedFormat format = innerList[i];
            // Items whose ᜯ() value equals the workbook's MaxXFCount get index through ᜄ before
            // the workbook updates its own indexes.
            if (format.ᜯ() == maxXFCount)
            {
                format.ᜄ(index);
            }
        }

        xlsWorkbook.UpdateXFIndexes(index);
    }

    /// <summary>
    /// Replaces the XF at the specified index.
    /// </summary>
    /// <param name="index">Item index in List to update</param>
    /// <param name="format">Item that replaces the item at <paramref name="index"/></param>
    internal void ReplaceAt(int index, ExtendedFormat format)
    {
        // Only the upper bound is checked here. A negative index throws from the indexer on the
        // next line.
        if (index >= Count)
        {
            throw new ArgumentOutOfRangeException("");
        }

        if (format == null)
        {
            throw new ArgumentNullException("");
        }

        ExtendedFormat key = this[index];
        // The old item is unregistered and the new one registered. Dictionary.Add throws
        // ArgumentException if an equal format is already a key, and ᜃ is not called on the
        // replacement.
        cke.Remove(key);
        InnerList[index] = format;
        cke.Add(format, format);
    }

    /// <summary>
    /// Update formats. return Dictionary{int,int} (old index = new index)
    /// </summary>
    /// <param name="formats"></param>
    /// <param name="fontIndexes"></param>
    /// <param name="formatIndexes"></param>
    private Dictionary<int, int> ImportXfs(IList<ExtendedFormat> formats, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (formats == null)
        {
            throw new ArgumentNullException("");
        }

        if (fontIndexes == null)
        {
            throw new ArgumentNullException("");
        }

        if (formatIndexes == null)
        {
            throw new ArgumentNullException("");
        }

        int count = formats.Count;
        Dictionary<int, int> dictionary = new Dictionary<int, int>(count);
        int i = 0;
        while (i < count)
        {
            ExtendedFormat format = formats[i];
            // The result is keyed by the source ᜠ() values. A format already present was imported
            // as a parent during an earlier ImportXf call and is skipped.
            int key = format.ᜠ();
            if (!dictionary.ContainsKey(key))
            {
                ImportXf(format, dictionary, fontIndexes, formatIndexes);
            }

            ++i;
        }

        return dictionary;
    }

    /// <summary>
    /// Updates formats of given XF and its parents according to dictionaries.
    /// </summary>
    /// <param name="format">XF</param>
    /// <param name="xfIndexes">Dictionary of XF indexes</param>
    /// <param name="fontIndexes">Dictionary of Font indexes</param>
    /// <param name="formatIndexes">Dictionary of Format indexes</param>
    private void ImportXf(ExtendedFormat format, Dictionary<int, int> xfIndexes, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (format == null)
        {
            throw new ArgumentNullException("");
        }

        if (xfIndexes == null)
        {
            throw new ArgumentNullException("");
        }

        XfCollection sourceXfs = format.chp();
        int parentIndex = format.ᜯ();
        // A parent is imported first, recursively, so that its new value is in xfIndexes before
        // the child's ᜯ() is translated.
        if (format.ᝇ())
        {
            if (!xfIndexes.ContainsKey(parentIndex))
            {
                ImportXf(sourceXfs[parentIndex], xfIndexes, fontIndexes, formatIndexes);
            }

            parentIndex = xfIndexes[parentIndex];
        }

        int num = format.ᜠ();
        ExtendedFormat copy = format.ᜀ((object)this);
        int num2 = format.ᜑ().ᜂ();
        int num3 = format.ᜑ().erg();
        if (format.ᝇ())
        {
            copy.ᜄ(parentIndex);
        }

        // The font table must contain the erg() value, or the indexer throws KeyNotFoundException.
        // The number format mapping is applied only when one exists.
        copy.ᜑ().ᜉ((ushort)fontIndexes[num3]);
        if (formatIndexes != null && formatIndexes.ContainsKey(num2))
        {
            num2 = formatIndexes[num2];
            copy.ᜑ().ᜈ((ushort)num2);
        }

        copy = Deduplicate(copy);
        // Records the old-to-new pair. A second import of the same ᜠ() value would make Add throw,
        // which the ContainsKey checks in callers avoid.
        xfIndexes.Add(num, copy.ᜠ());
    }

    /// <summary>
    /// Adds the fonts used by the given XF's to this workbook and returns the font index table (old index = new index).
    /// </summary>
    private Dictionary<int, int> MergeFonts(IList<ExtendedFormat> formats)
    {
        if (formats == null)
        {
            throw new ArgumentNullException("");
        }

        Dictionary<int, object> dictionary = new Dictionary<int, object>();
        int num = 0;
        int count = formats.Count;
        while (num < count)
        {
            ExtendedFormat format = formats[num];
            // The dictionary serves as a set of chk() values, and the -1 values are never read.
            // Only its keys are passed on.
            dictionary[format.chk()] = -1;
            ++num;
        }

        ExtendedFormat first = formats[0];
        XlsWorkbook xlsWorkbook = first.ᜎ();
        XlsWorkbook xlsWorkbook2 = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        XlsFontsCollection innerFonts = xlsWorkbook2.InnerFonts;
        return innerFonts.AddRange((ICollection<int>)dictionary.Keys, xlsWorkbook.InnerFonts);
    }

    /// <summary>
    /// Clears all the collection data.
    /// </summary>
    protected override void OnClearComplete()
    {
        // Emptying cke keeps it consistent with the cleared list, so later lookups find no stale
        // representatives.
        cke.Clear();
    }

    private Dictionary<int, int> MergeFormats(IList<ExtendedFormat> formats)
    {
        if (formats == null)
        {
            throw new ArgumentNullException("");
        }

        int total = formats.Count;
        Dictionary<int, int> dictionary = new Dictionary<int, int>();
        if (total == 0)
        {
            // An empty input yields an empty table instead of reading formats[0].
            return dictionary;
        }

        int num = 0;
        int count = formats.Count;
        while (num < count)
        {
            ExtendedFormat format = formats[num];
            // Collects each distinct ᝊ() value as a key. The target workbook's ᜀ receives this key
            // set together with the source workbook's formats.
            dictionary[format.ᝊ()] = -1;
            ++num;
        }

        ExtendedFormat first = formats[0];
        XlsWorkbook xlsWorkbook = first.ᜎ();
        XlsWorkbook xlsWorkbook2 = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        XlsFormatCollection innerFormats = xlsWorkbook2.InnerFormats;
        return innerFormats.ᜀ((IDictionary)dictionary, xlsWorkbook.InnerFormats);
    }
}
