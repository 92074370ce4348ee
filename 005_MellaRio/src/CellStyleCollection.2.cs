/*
 * Keeps a workbook's list of cell styles, where each style's Index is set to its position when it
 * is appended, together with a dictionary that maps a style to a canonical equal instance so that
 * duplicates can be reused. New styles enter through GetOrAddStyle or RegisterStyle. The merge
 * methods copy styles from another collection parent-first and remap font, number format and
 * parent indexes through dictionaries from old index to new. RemoveUnusedStyles and
 * RemoveStylesFrom shrink the list and renumber what remains, and the dictionary is updated on
 * inserts, removals, replacements and clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellStyleCollection : CollectionExtended<CellStyle>, ICloneParent
{
	#region Fields
	/// <summary>
	/// Lookup table for deduplication, keyed by CellStyle's own equality and hash, with each key
	/// mapped to the canonical instance. It is updated whenever a style is added, replaced or
	/// dropped from the list.
	/// </summary>
	private Dictionary<CellStyle, CellStyle> canonicalStyles;
	#endregion

	#region Constructors

	internal CellStyleCollection(ApplicationImpl application, object parent)
		:base (application, parent)
	{
		canonicalStyles = new Dictionary<CellStyle, CellStyle>();
	}

	#endregion

	#region Indexers

	/// <summary>
	/// Hides the base indexer and returns the stored slot directly. During RemoveUnusedStyles that
	/// slot may hold null.
	/// </summary>
	public new CellStyle this[int index]
	{
		get
		{
			if ((index < 0) || (index >= Count))
				throw new ArgumentOutOfRangeException();

			return InnerList[index];
		}
	}

	/// <summary>
	/// Reads the workbook from the first style, so the collection must not be empty or the indexer
	/// throws.
	/// </summary>
	internal XlsWorkbook GetWorkbook()
	{
		return this[0].Workbook;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Returns an existing equal style when one can be reused. Otherwise it appends value with
	/// Index set to the next position. Any style that is actually appended also counts against the
	/// workbook's MaxXFCount.
	/// </summary>
	public CellStyle GetOrAddStyle(CellStyle value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		bool add = true;
		if (canonicalStyles.ContainsKey(value))
		{
			CellStyle original = value;
			value = canonicalStyles[value];
			// In the 97-2003 format, a canonical match at an index from 1 to 14 is not reused. The
			// original object is then appended as a separate entry, while the dictionary keeps
			// pointing at the earlier match.
			if (GetWorkbook().Version != ExcelVersion.Version97to2003 || value.Index == 0 || value.Index >= 15)
				add = false;
			else
				value = original;
		}
		else
		{
			// GetWorkbook needs at least one stored style, so an empty collection takes the
			// workbook from the incoming style.
			XlsWorkbook book = Count > 0 ? GetWorkbook() : value.Workbook;
			if (Count >= book.MaxXFCount)
				throw new ApplicationException("Too many unique XF records.");
			canonicalStyles.Add(value, value);
		}

		if (add)
		{
			value.Index = (ushort)List.Count;
			base.Add(value);
		}
		return value;
	}

	/// <summary>
	/// Always appends, even when an equal style exists. In that case the earlier instance stays
	/// canonical.
	/// </summary>
	public CellStyle RegisterStyle(CellStyle value)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		if (!canonicalStyles.ContainsKey(value))
			canonicalStyles.Add(value, value);
		value.Index = (ushort)List.Count;
		base.Add(value);
		return value;
	}

	/// <summary>
	/// Returns the style's own index when it already sits at that position in this collection.
	/// Otherwise it clones the style here, remaps its parent through parentIndexes (keeping the
	/// parent when there is no entry), and deduplicates through GetOrAddStyle.
	/// </summary>
	public int GetStyleIndex(CellStyle style, Dictionary<int, int> parentIndexes)
	{
		if (style == null)
			throw new ArgumentNullException("style");
		if (parentIndexes == null)
			throw new ArgumentNullException("parentIndexes");

		int index = style.Index;
		if (Count > index && this[index] == style)
			return index;

		CellStyle newStyle = style.Clone(this);
		int parentIndex = newStyle.ParentIndex;
		if (parentIndexes.ContainsKey(parentIndex))
			parentIndex = parentIndexes[parentIndex];
		newStyle.ParentIndex = parentIndex;
		newStyle = GetOrAddStyle(newStyle);
		return newStyle.Index;
	}

	/// <summary>
	/// Copies every font and number format from the source workbook, then merges the styles. It
	/// returns null, with fonts set to null, when the source is this collection or is empty.
	/// </summary>
	public Dictionary<int, int> MergeFrom(IList<CellStyle> collection, out Dictionary<int, int> fonts)
	{
		if (collection == null)
			throw new ArgumentNullException("collection");

		fonts = null;

		if (collection == (IList<CellStyle>)this)
			return null;

		if (collection.Count == 0)
			return null;

		CellStyle format1 = collection[0];
		XlsWorkbook book1 = format1.Workbook;
		XlsWorkbook book2 = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (book2 == null)
			throw new ArgumentNullException("collection");

		fonts = book2.InnerFonts.AddRange(book1.InnerFonts);
		Dictionary<int, int> formats = book2.InnerFormats.AddRange(book1.InnerFormats);

		return MergeStyles(collection, fonts, formats);
	}

	/// <summary>
	/// Unlike MergeFrom, this copies only the fonts and formats that the given styles refer to.
	/// </summary>
	public Dictionary<int, int> Merge(IList<CellStyle> collection)
	{
		if (collection == null)
			throw new ArgumentNullException("collection");

		Dictionary<int, int> fonts = MergeFonts(collection);
		Dictionary<int, int> formats = MergeFormats(collection);
		return MergeStyles(collection, fonts, formats);
	}

	/// <summary>
	/// Adds the style at index and then its chain of parents to styles. The collected keys act as a
	/// visited set, so each index is added once and a loop in the parent links stops.
	/// </summary>
	public void CollectLinkedStyles(Dictionary<int, object> collected, IList<CellStyle> styles, int index)
	{
		if (collected == null)
			throw new ArgumentNullException("collected");
		if (styles == null)
			throw new ArgumentNullException("styles");

		if (collected.ContainsKey(index))
			return;

		collected.Add(index, null);
		CellStyle style = this[index];
		styles.Add(style);
		if (style.HasParentStyle)
			CollectLinkedStyles(collected, styles, style.ParentIndex);
	}

	/// <summary>
	/// Returns a copy of the style at index whose right and bottom edges take their color and line
	/// style from the style at borderIndex. If that style does not include borders, the edges come
	/// from its parent. Neither stored style is changed.
	/// </summary>
	public CellStyle MergeBorders(int index, int borderIndex)
	{
		if (index >= Count || index < 0)
			throw new ArgumentOutOfRangeException("index");
		if (borderIndex >= Count || borderIndex < 0)
			throw new ArgumentOutOfRangeException("borderIndex");

		if (index == borderIndex)
			return (CellStyle)this[index].Clone();

		CellStyle style = this[index];
		CellStyle borderStyle = this[borderIndex];
		CellStyle result = (CellStyle)style.Clone();

		IBorder right;
		IBorder bottom;
		if (borderStyle.IncludeBorder)
		{
			right = borderStyle.Borders[BordersLineType.EdgeRight];
			bottom = borderStyle.Borders[BordersLineType.EdgeBottom];
		}
		else
		{
			CellStyle parentStyle = this[borderStyle.ParentIndex];
			right = parentStyle.Borders[BordersLineType.EdgeRight];
			bottom = parentStyle.Borders[BordersLineType.EdgeBottom];
		}

		IBorder border = result.Borders[BordersLineType.EdgeRight];
		border.OColor.CopyFrom(right.OColor, true);
		border.LineStyle = right.LineStyle;
		border = result.Borders[BordersLineType.EdgeBottom];
		border.OColor.CopyFrom(bottom.OColor, true);
		border.LineStyle = bottom.LineStyle;
		return result;
	}

	/// <summary>
	/// Deletes the style at index and returns a map from old index to new. Children of the deleted
	/// style are reparented to style 0, and any child that then equals a registered style is folded
	/// into it. Example: with five styles, removing 2 when style 4's parent is 2 and style 4 then
	/// equals style 1 gives 0→0, 1→1, 2→0, 3→2, 4→1.
	/// </summary>
	public Dictionary<int, int> RemoveUnusedStyles(int index)
	{
		int count = Count;
		if (index < 0 || index > count)
			return null;

		SortedList<int, CellStyle> sorted = new SortedList<int, CellStyle>();
		CellStyle currentStyle = this[index];
		// The removed style and each affected child leave the dictionary before their slot or
		// parent changes. The children are looked up again once they have been updated.
		canonicalStyles.Remove(currentStyle);
		Dictionary<int, int> replaceDic = new Dictionary<int, int>();
		InnerList[index] = null;
		replaceDic[index] = 0;

		for (int i = 0; i < count; i++)
		{
			currentStyle = this[i];
			if (currentStyle == null || currentStyle.ParentIndex != index)
				continue;

			canonicalStyles.Remove(currentStyle);
			currentStyle.ParentIndex = 0;
			currentStyle.UpdateFromParent();
			sorted.Add(i, null);
		}

		int sortedCount = sorted.Count;
		IList<int> keys = sorted.Keys;
		for (int i = 0; i < sortedCount; i++)
		{
			int key = keys[i];
			currentStyle = this[key];
			if (currentStyle == null)
				continue;

			CellStyle existing;
			if (canonicalStyles.TryGetValue(currentStyle, out existing))
			{
				sorted[key] = existing;
				InnerList[key] = null;
			}
			else
			{
				canonicalStyles.Add(currentStyle, currentStyle);
				sorted[key] = currentStyle;
			}
		}

		// Compaction pass: each non-null style's new index is its old index minus the number of
		// null slots before it.
		count = Count;
		int removed = 0;
		for (int i = 0; i < count; i++)
		{
			currentStyle = this[i];
			if (currentStyle == null)
			{
				removed++;
				continue;
			}

			int newIndex = i - removed;
			replaceDic.Add(i, newIndex);
			currentStyle.Index = (ushort)newIndex;
		}

		// Folded children map to the new index of the canonical style that replaced them, and
		// re-registered children map to their own new index.
		keys = sorted.Keys;
		for (int i = 0; i < sortedCount; i++)
		{
			int key = keys[i];
			currentStyle = sorted[key];
			replaceDic[key] = currentStyle.Index;
		}

		for (int i = 0; i < count; i++)
		{
			currentStyle = this[i];
			if (currentStyle == null)
				continue;

			int parentIndex = currentStyle.ParentIndex;
			if (parentIndex == 4095 || !replaceDic.ContainsKey(i))
				continue;

			currentStyle.ParentIndex = (ushort)replaceDic[parentIndex];
		}

		// Null slots are removed last, stepping i back after each removal so the entry that
		// shifted into place is checked too.
		for (int i = 0; i < count; i++)
		{
			if (this[i] == null)
			{
				InnerList.RemoveAt(i);
				count--;
				i--;
			}
		}

		return replaceDic;
	}

	/// <summary>
	/// Clears the dictionary after the list so that no stale canonical entries survive.
	/// </summary>
	protected override void OnClearComplete()
	{
		base.OnClearComplete();
		this.canonicalStyles.Clear();
	}

	/// <summary>
	/// After the base clone, each cloned style's Index is reset to its position in the new list.
	/// </summary>
	public override object Clone(object parent)
	{
		if (parent == null)
			throw new ArgumentNullException("parent");

		CellStyleCollection collection = (CellStyleCollection)base.Clone(parent);
		List<CellStyle> list = collection.InnerList;
		int count = 0;
		int listcount = list.Count;
		while (count < listcount)
		{
			CellStyle style = list[count];
			if (!canonicalStyles.ContainsKey(style))
				canonicalStyles.Add(style, style);
			style.Index = count;
			count++;
		}
		return collection;
	}

	/// <summary>
	/// When the list holds at least index entries, it removes a range starting at index - 1. It
	/// then points any parent link equal to MaxXFCount at index and lets the workbook update its XF
	/// indexes.
	/// </summary>
	public void RemoveStylesFrom(int index)
	{
		if (Count <= 0)
			return;

		XlsWorkbook book = this[0].Workbook;
		int maxCount = book.MaxXFCount;
		List<CellStyle> list = InnerList;
		int listCount = list.Count;
		if (listCount >= index)
			list.RemoveRange(index - 1, listCount - index);

		int count = Count;
		for (int i = 0; i < count; i++)
		{
			CellStyle style = list[i];
			if (style.ParentIndex == maxCount)
				style.ParentIndex = index;
		}

		book.UpdateXFIndexes(index);
	}

	/// <summary>
	/// Replaces a slot and swaps the dictionary entry. Dictionary.Add throws if an equal style is
	/// already registered.
	/// </summary>
	internal void SetStyleAt(int index, CellStyle record)
	{
		if (index >= Count)
			throw new ArgumentOutOfRangeException("index");
		if (record == null)
			throw new ArgumentNullException("record");

		CellStyle style = this[index];
		canonicalStyles.Remove(style);
		InnerList[index] = record;
		canonicalStyles.Add(record, record);
	}

	/// <summary>
	/// Returns a map from source index to new index. Styles whose index is already in the map are
	/// skipped because they were merged earlier as some style's parent.
	/// </summary>
	private Dictionary<int, int> MergeStyles(IList<CellStyle> collection, Dictionary<int, int> fonts, Dictionary<int, int> formats)
	{
		if (collection == null)
			throw new ArgumentNullException("collection");
		if (fonts == null)
			throw new ArgumentNullException("fonts");
		if (formats == null)
			throw new ArgumentNullException("formats");

		int count = collection.Count;
		Dictionary<int, int> indexes = new Dictionary<int, int>(count);
		for (int i = 0; i < count; i++)
		{
			CellStyle style = collection[i];
			int index = style.Index;
			if (!indexes.ContainsKey(index))
				MergeStyle(style, indexes, fonts, formats);
		}
		return indexes;
	}

	/// <summary>
	/// Recursion merges the parent first, so its new index is known before the child's ParentIndex
	/// is rewritten. The font index must be present in fonts, while a format index with no entry is
	/// left unchanged.
	/// </summary>
	private void MergeStyle(CellStyle style, Dictionary<int, int> indexes, Dictionary<int, int> fonts, Dictionary<int, int> formats)
	{
		if (style == null)
			throw new ArgumentNullException("style");
		if (indexes == null)
			throw new ArgumentNullException("indexes");

		CellStyleCollection sourceStyles = style.ParentCollection;
		int parentIndex = style.ParentIndex;
		if (style.HasParentStyle)
		{
			if (!indexes.ContainsKey(parentIndex))
				MergeStyle(sourceStyles[parentIndex], indexes, fonts, formats);
			parentIndex = indexes[parentIndex];
		}

		int oldIndex = style.Index;
		CellStyle newStyle = style.Clone(this);
		int formatIndex = style.Record.FormatIndex;
		int fontIndex = style.Record.FontIndex;

		if (style.HasParentStyle)
			newStyle.ParentIndex = parentIndex;

		newStyle.Record.FontIndex = (ushort)fonts[fontIndex];

		if (formats != null && formats.ContainsKey(formatIndex))
		{
			formatIndex = formats[formatIndex];
			newStyle.Record.FormatIndex = (ushort)formatIndex;
		}

		newStyle = GetOrAddStyle(newStyle);
		indexes.Add(oldIndex, newStyle.Index);
	}

	/// <summary>
	/// Builds the set of distinct font indexes the styles use (the -1 values are only placeholders)
	/// and copies those fonts from the source workbook. It returns the resulting old-to-new font
	/// map.
	/// </summary>
	private Dictionary<int, int> MergeFonts(IList<CellStyle> collection)
	{
		if (collection == null)
			throw new ArgumentNullException("collection");

		Dictionary<int, object> fonts = new Dictionary<int, object>();

		int recordCount = collection.Count;
		for (int i = 0; i < recordCount; i++)
		{
			CellStyle style = collection[i];
			fonts[style.FontIndex] = -1;
		}

		XlsWorkbook book1 = collection[0].Workbook;
		XlsWorkbook book2 = (XlsWorkbook) FindParent(typeof (XlsWorkbook));

		XlsFontsCollection fc2 = book2.InnerFonts;
		return fc2.AddRange(fonts.Keys, book1.InnerFonts);
	}

	/// <summary>
	/// Does the same for number formats, returning an empty map when there are no styles.
	/// </summary>
	private Dictionary<int, int> MergeFormats(IList<CellStyle> collection)
	{
		if (collection == null)
			throw new ArgumentNullException("collection");

		int recordCount = collection.Count;
		Dictionary<int, int> formats = new Dictionary<int, int>();
		if (recordCount == 0)
			return formats;

		for (int i = 0; i < recordCount; i++)
		{
			CellStyle style = collection[i];
			formats[style.FormatIndex] = -1;
		}

		XlsWorkbook book1 = collection[0].Workbook;
		XlsWorkbook book2 = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		NumberFormatCollection numberFormats = book2.InnerFormats;
		return numberFormats.AddRange((IDictionary)formats, book1.InnerFormats);
	}

	#endregion
}
