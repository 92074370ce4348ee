/*
 * Keeps a workbook's list of BorderWriter cell formats (XF, per the capacity message) together
 * with the stylesToAdd dictionary, which maps each registered style to its stored instance so that
 * equal styles can be found and reused. AddFormat is the main entry point: it deduplicates through
 * the dictionary, enforces the workbook's MaxXFCount and bumps the usage count in the workbook's
 * byv table. GetMappedIndex, the private Clone pair and both Merge methods bring styles in from
 * elsewhere through AddFormat after remapping their parent, font and number-format indexes.
 * RemoveAndReindex and ShiftIndexes renumber entries and parent links after removals, and
 * ReplaceAt and RemoveAndReindex keep stylesToAdd in step with the list.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellFormatCollection : CollectionExtended<BorderWriter>, ICloneParent
{
    /// <summary>
    /// Marker value of kgc() that RemoveAndReindex skips when it rewrites parent links.
    /// </summary>
    private const int NoParentIndex = 4095;

    #region Constructor

    internal CellFormatCollection(SpreadsheetApplication mParent, object owner)
        : base(mParent, owner)
    {
        // Lookups return the stored instance that compares equal to the argument, so deduplication
        // depends on BorderWriter's Equals and GetHashCode, not on reference identity.
        stylesToAdd = new Dictionary<BorderWriter, BorderWriter>();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Read-only and hides the base indexer; both bounds are checked before InnerList is read, so
    /// negative and too-large indexes fail the same way.
    /// </summary>
    public new BorderWriter this[int index]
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

    internal XlsWorkbook Workbook
    {
        get
        {
            // Takes the workbook from the first style, so on an empty collection this throws
            // ArgumentOutOfRangeException through the indexer.
            return this[0].__nf369cb89fc627e668987007d();
        }
    }

    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// Returns the instance that ends up in the list, which may be an earlier equal style rather
    /// than the argument, so callers must use the return value and its kga().
    /// </summary>
    public BorderWriter AddFormat(BorderWriter style)
    {
        if (style == null)
            throw new ArgumentNullException("style");

        bool addToList = true;
        if (!stylesToAdd.ContainsKey(style))
        {
            int count = Count;
            // On an empty collection the Workbook property would throw, so the capacity limit
            // comes from the style's own workbook instead.
            XlsWorkbook book = count > 0 ? Workbook : style.__nf369cb89fc627e668987007d();
            // With N as MaxXFCount, styles are accepted while Count is at most N minus one, and
            // the next new one throws.
            if (Count < book.MaxXFCount)
            {
                stylesToAdd.Add(style, style);
            }
            else
                throw new ApplicationException(string.Concat("Too many different cell formattings (XF) in one workbook. Total available formatting's count in every workbook is ", book.MaxXFCount, "."));
        }
        else
        {
            BorderWriter tempStyle = style;
            style = stylesToAdd[style];
            // In 97-2003 workbooks an equal stored style whose kga() is from 1 to 14 is not
            // reused; the new instance is appended as a separate entry, while the dictionary keeps
            // pointing at the old one.
            if (Workbook.Version == MellaRio.ExcelVersion.Version97to2003 && style.kga() != 0 && style.kga() < 15)
                style = tempStyle;
            else
                addToList = false;
        }

        if (addToList)
        {
            // Numbers the appended style with its position, the list length before Add.
            style.__n5feceb66ffc86f38d952786c((int)(ushort)List.Count);
            base.Add(style);
        }

        // Usage is counted per kga() in the style's workbook: a reused style increments its
        // existing count, and a new key is created with 1 only when something was appended.
        var usage = style.__nf369cb89fc627e668987007d().byv;
        int usageCount;
        if (usage.TryGetValue(style.kga(), out usageCount))
            usage[style.kga()] = usageCount + 1;
        else if (addToList)
            usage.Add(style.kga(), 1);

        return style;
    }

    /// <summary>
    /// Unlike AddFormat, this always appends, even when an equal style is registered; only the
    /// dictionary entry is conditional, and there is no capacity check or usage counting.
    /// </summary>
    public BorderWriter AddIfAbsent(BorderWriter style)
    {
        if (style == null)
            throw new ArgumentNullException("style");

        if (!stylesToAdd.ContainsKey(style))
        {
            stylesToAdd.Add(style, style);
        }

        style.__n5feceb66ffc86f38d952786c((int)(ushort)List.Count);
        base.Add(style);
        return style;
    }

    public int GetMappedIndex(BorderWriter style, Dictionary<int, int> indexMap)
    {
        if (style == null)
            throw new ArgumentNullException("style");
        if (indexMap == null)
            throw new ArgumentNullException("indexMap");

        int index = style.kga();
        // A style that already sits at its own position in this collection is returned as is, with
        // no clone.
        if (index < Count && (object)this[index] == (object)style)
            return index;

        // Otherwise a copy bound to this collection is made, its parent index is translated
        // through indexMap (kept unchanged when not mapped), and AddFormat may fold it into an
        // equal existing style.
        style = style.kfq((object)this);
        int parentIndex = style.kgc();
        if (indexMap.ContainsKey(parentIndex))
            parentIndex = indexMap[parentIndex];

        style.__n4b227777d4dd1fc61c6f884f(parentIndex);
        style = AddFormat(style);
        return style.kga();
    }

    public Dictionary<int, int> MergeFormatsInto(IList<BorderWriter> styles, out Dictionary<int, int> fontIndexes)
    {
        if (styles == null)
            throw new ArgumentNullException("styles");

        fontIndexes = null;
        // Returns null with fontIndexes null when merging a collection into itself or merging
        // nothing.
        if ((object)styles == (object)this)
            return null;

        int count = styles.Count;
        if (count == 0)
            return null;

        XlsWorkbook target = styles[0].__nf369cb89fc627e668987007d();
        XlsWorkbook source = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (source == null)
            throw new ArgumentNullException("source");

        // Merges all fonts and number formats of the styles' workbook into the workbook that owns
        // this collection; the returned maps translate old indexes for Clone.
        fontIndexes = source.InnerFonts.AddRange(target.InnerFonts);
        Dictionary<int, int> formats = source.InnerFormats.atul(target.InnerFormats);
        return Clone(styles, fontIndexes, formats);
    }

    /// <summary>
    /// Unlike MergeFormatsInto, only the fonts and number formats actually used by the given styles
    /// are merged.
    /// </summary>
    public Dictionary<int, int> MergeFormats(IList<BorderWriter> styles)
    {
        if (styles == null)
            throw new ArgumentNullException("styles");

        Dictionary<int, int> fonts = GetFontIndexes(styles);
        Dictionary<int, int> formats = GetFormatIndexes(styles);
        return Clone(styles, fonts, formats);
    }

    /// <summary>
    /// Depth-first walk from index through parent links (followed while
    /// __n6b51d431df5d7f141cbececc() is true), adding each style before its parent; indexes works
    /// as a visited set, so repeats and cycles stop the walk.
    /// </summary>
    public void CollectDependencies(Dictionary<int, object> indexes, IList<BorderWriter> styles, int index)
    {
        if (indexes == null)
            throw new ArgumentNullException("indexes");
        if (styles == null)
            throw new ArgumentNullException("styles");

        if (indexes.ContainsKey(index))
            return;

        indexes.Add(index, null);
        BorderWriter style = this[index];
        styles.Add(style);
        if (style.__n6b51d431df5d7f141cbececc())
            CollectDependencies(indexes, styles, style.kgc());
    }

    /// <summary>
    /// Builds a new, unadded copy of the source style whose right and bottom edges take their color
    /// and line style from the destination style, or from the destination's parent when
    /// __n44cb730c420480a0477b505a() is false.
    /// </summary>
    public BorderWriter MergeBorders(int sourceIndex, int destIndex)
    {
        if (sourceIndex < 0 || sourceIndex >= Count)
            throw new ArgumentOutOfRangeException("sourceIndex");
        if (destIndex < 0 || destIndex >= Count)
            throw new ArgumentOutOfRangeException("destIndex");

        if (sourceIndex == destIndex)
            return (BorderWriter)this[sourceIndex].kgs();

        var sourceStyle = this[sourceIndex];
        var dest = this[destIndex];
        BorderWriter newStyle = (BorderWriter)sourceStyle.kgs();
        BorderWriter borderSource = dest.__n44cb730c420480a0477b505a() ? dest : this[dest.kgc()];
        var destBorders = borderSource.__n02d20bbd7e394ad5999a4ceb();
        var rightBorder = destBorders[MellaRio.BordersLineType.EdgeRight];
        var bottomBorder = destBorders[MellaRio.BordersLineType.EdgeBottom];
        var newBorders = newStyle.__n02d20bbd7e394ad5999a4ceb();
        var newRightBorder = newBorders[MellaRio.BordersLineType.EdgeRight];
        var newBottomBorder = newBorders[MellaRio.BordersLineType.EdgeBottom];
        newRightBorder.OColor.aho(rightBorder.OColor, true);
        newRightBorder.LineStyle = rightBorder.LineStyle;
        newBottomBorder.OColor.aho(bottomBorder.OColor, true);
        newBottomBorder.LineStyle = bottomBorder.LineStyle;
        return newStyle;
    }

    /// <summary>
    /// Removes one style and returns a map from old to new positions, with the removed index mapped
    /// to 0; out-of-range input returns null and changes nothing.
    /// </summary>
    public Dictionary<int, int> RemoveAndReindex(int index)
    {
        int count = this.Count;
        if (index < 0 || index >= count)
            return null;

        // Keys are positions of styles that pointed at the removed one; values become the instance
        // each finally resolves to.
        SortedList<int, BorderWriter> removedStyles = new SortedList<int, BorderWriter>();
        BorderWriter style = this[index];
        stylesToAdd.Remove(style);

        Dictionary<int, int> result = new Dictionary<int, int>();
        // Slots are nulled rather than removed so positions stay stable until the final compaction
        // loop.
        InnerList[index] = null;
        result[index] = 0;

        for (int i = 0; i < count; i++)
        {
            style = this[i];
            // Children of the removed style get parent 0 and kgp(), and leave the dictionary
            // because their equality may have changed.
            if (style == null || style.kgc() != index)
                continue;

            stylesToAdd.Remove(style);
            style.__n4b227777d4dd1fc61c6f884f(0);
            style.kgp();
            removedStyles.Add(i, null);
        }

        int removedCount = removedStyles.Count;
        IList<int> indexes = removedStyles.Keys;
        for (int i = 0; i < removedCount; i++)
        {
            int key = indexes[i];
            style = this[key];
            if (style == null)
                continue;

            BorderWriter existing;
            // A child that now equals a registered style is dropped, and its position will map to
            // that style's index; otherwise it is registered again.
            if (stylesToAdd.TryGetValue(style, out existing))
            {
                removedStyles[key] = existing;
                InnerList[key] = null;
            }
            else
            {
                stylesToAdd.Add(style, style);
                removedStyles[key] = style;
            }
        }

        // Count still includes the nulled slots. Example: with A, B, C, D, removing B (C's parent)
        // gives A to 0, C to 1, D to 2 and B to 0.
        count = Count;
        int skipped = 0;
        for (int i = 0; i < count; i++)
        {
            style = this[i];
            if (style == null)
            {
                skipped++;
                continue;
            }

            int newIndex = i - skipped;
            result.Add(i, newIndex);
            style.__n5feceb66ffc86f38d952786c((int)(ushort)newIndex);
        }

        indexes = removedStyles.Keys;
        for (int i = 0; i < removedCount; i++)
        {
            int key = indexes[i];
            style = removedStyles[key];
            // Overwrites entries for dropped children with the index of the style they merged
            // into.
            result[key] = style.kga();
        }

        for (int i = 0; i < count; i++)
        {
            style = this[i];
            if (style == null)
                continue;

            int parentIndex = style.kgc();
            if (parentIndex == NoParentIndex || !result.ContainsKey(i))
                continue;

            // Rewrites each parent link through the map; every surviving style's position was
            // added to result above.
            style.__n4b227777d4dd1fc61c6f884f((int)(ushort)result[parentIndex]);
        }

        // Compaction happens last so the positions used in all the earlier loops stay valid.
        for (int i = 0; i < count; i++)
        {
            if (this[i] == null)
            {
                InnerList.RemoveAt(i);
                count--;
                i--;
            }
        }

        return result;
    }

    /// <summary>
    /// After the base clone, each cloned style is registered in stylesToAdd when absent and
    /// renumbered to its position in the cloned list.
    /// </summary>
    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        CellFormatCollection styles = (CellFormatCollection)base.Clone(parent);
        IList<BorderWriter> list = styles.InnerList;
        int count = list.Count;
        for (int i = 0; i < count; ++i )
        {
            BorderWriter style = list[i];
            if (!stylesToAdd.ContainsKey(style))
                stylesToAdd.Add(style, style);
            style.__n5feceb66ffc86f38d952786c(i);
        }

        return styles;
    }

    public void ShiftIndexes(int styleIndex)
    {
        if (Count <= 0)
            return;

        XlsWorkbook book = this[0].__nf369cb89fc627e668987007d();
        int maxIndex = book.MaxXFCount;

        List<BorderWriter> list = InnerList;
        int count = list.Count;
        // Example: with 10 entries and styleIndex 4, six entries are removed starting at position
        // 3, leaving four. styleIndex must be at least 1 whenever this branch runs.
        if (count >= styleIndex)
            list.RemoveRange(styleIndex - 1, count - styleIndex);

        count = Count;
        for (int i = 0; i < count; ++i)
        {
            BorderWriter style = list[i];
            // Styles whose kgc() equals MaxXFCount are given styleIndex as their parent before the
            // workbook updates its XF references.
            if (style.kgc() == maxIndex)
                style.__n4b227777d4dd1fc61c6f884f(styleIndex);
        }

        book.UpdateXFIndexes(styleIndex);
    }

    internal void ReplaceAt(int index, BorderWriter newStyle)
    {
        // Negative indexes fail in the indexer below. Dictionary.Add throws if a style equal to
        // newStyle is already registered, and newStyle is not renumbered.
        if (index >= Count)
            throw new ArgumentOutOfRangeException("index");
        if (newStyle == null)
            throw new ArgumentNullException("newStyle");

        BorderWriter oldStyle = this[index];
        stylesToAdd.Remove(oldStyle);
        InnerList[index] = newStyle;
        stylesToAdd.Add(newStyle, newStyle);
    }

    #region Overrided

    protected override void OnClearComplete()
    {
        base.OnClearComplete();

        // Clearing the list also clears the dictionary so later lookups can't return styles that
        // are no longer in the list.
        stylesToAdd.Clear();
    }

    #endregion

    #endregion

    #region Private

    /// <summary>
    /// The result maps each source style's kga() to its index here; styles already mapped, for
    /// example as the parent of an earlier one, are skipped.
    /// </summary>
    private Dictionary<int, int> Clone(IList<BorderWriter> styles, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (styles == null)
            throw new ArgumentNullException("styles");
        if (fontIndexes == null)
            throw new ArgumentNullException("fontIndexes");
        if (formatIndexes == null)
            throw new ArgumentNullException("formatIndexes");

        int count = styles.Count;
        Dictionary<int, int> result = new Dictionary<int, int>(count);

        for (int i = 0; i < count; ++i)
        {
            BorderWriter style = styles[i];

            int oldIndex = style.kga();
            if (result.ContainsKey(oldIndex))
                continue;

            Clone(style, result, fontIndexes, formatIndexes);
        }
        return result;
    }

    private void Clone(BorderWriter style, Dictionary<int, int> result, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
    {
        if (style == null)
            throw new ArgumentNullException("style");
        if (result == null)
            throw new ArgumentNullException("result");

        CellFormatCollection sourceFormats = style.kgd();
        int parentIndex = style.kgc();
        // Parents are cloned first, from the style's own source collection kgd(), so the child's
        // parent link can be translated.
        if (style.__n6b51d431df5d7f141cbececc())
        {
            if (!result.ContainsKey(parentIndex))
                Clone(sourceFormats[parentIndex], result, fontIndexes, formatIndexes);
            parentIndex = result[parentIndex];
        }

        int oldIndex = style.kga();
        BorderWriter newStyle = style.kfq((object)this);
        int formatIndex = style.kgb().adwh();
        int fontIndex = style.kgb().adwf();
        if (style.__n6b51d431df5d7f141cbececc())
            newStyle.__n4b227777d4dd1fc61c6f884f(parentIndex);

        // Every font index used by the copied styles must be in fontIndexes, or the lookup throws;
        // number-format indexes with no entry keep their original value.
        newStyle.kgb().adwg((ushort)fontIndexes[fontIndex]);

        if (formatIndexes != null && formatIndexes.ContainsKey(formatIndex))
        {
            formatIndex = formatIndexes[formatIndex];
            newStyle.kgb().adwf((ushort)formatIndex);
        }

        // The recorded index comes from AddFormat, so a copy equal to an existing style maps to
        // that style's index.
        newStyle = AddFormat(newStyle);
        result.Add(oldIndex, newStyle.kga());
    }

    #region Duplicate style

    private Dictionary<int, int> GetFormatIndexes(IList<BorderWriter> styles)
    {
        if (styles == null)
            throw new ArgumentNullException("styles");

        int count = styles.Count;
        Dictionary<int, int> result = new Dictionary<int, int>(count);
        if (count == 0)
            return result;

        for (int i = 0; i < count; ++i)
        {
            BorderWriter current = styles[i];
            // Values of -1 are placeholders; only the distinct keys matter when they are passed to
            // atul.
            result[current.__nc837649cce43f2729138e72c()] = -1;
        }

        // Styles are taken from the first style's workbook and merged into the workbook that owns
        // this collection, so every style must share one workbook.
        XlsWorkbook source = styles[0].__nf369cb89fc627e668987007d();
        XlsWorkbook target = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        NumberFormatCollection formats = target.InnerFormats;
        return formats.atul((System.Collections.IDictionary)result, source.InnerFormats);
    }

    private Dictionary<int, int> GetFontIndexes(IList<BorderWriter> styles)
    {
        if (styles == null)
            throw new ArgumentNullException("styles");

        int count = styles.Count;
        Dictionary<int, object> dicTemp = new Dictionary<int, object>();
        for (int i = 0; i < count; ++i)
        {
            BorderWriter current = styles[i];
            int fontIndex = current.kfp();
            // Collects each distinct kfp() value once; the dictionary is used only for its keys.
            dicTemp[fontIndex] = -1;
        }

        XlsWorkbook source = styles[0].__nf369cb89fc627e668987007d();
        XlsWorkbook target = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
        return target.InnerFonts.AddRange(dicTemp.Keys, source.InnerFonts);
    }

    #endregion

    #endregion

    #endregion
}
