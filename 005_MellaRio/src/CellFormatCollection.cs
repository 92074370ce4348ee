/*
 * Keeps a workbook's cell formats (XF entries) as an ordered list in which a format's position is
 * its XF index, plus formatSet, which maps each stored format to the equal instance already held.
 * RegisterFormat is the main entry point: it reuses an equal format when one exists, appends
 * otherwise, and bumps the per-index usage count in the workbook's XFRecords. The merge methods
 * copy formats from another workbook, remapping font and number-format indices, and return a map
 * from source XF index to new XF index. CompactUnused removes one format, re-deduplicates its
 * children and renumbers everything, returning an old-to-new index map.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellFormatCollection : CollectionExtended<CellFormat3>, ICloneParent
{
	internal CellFormatCollection(IWorkbookApplication appl, object parent) : base(appl, parent)
	{
		// formatSet must stay in step with the list: every method that adds, replaces or clears
		// entries also updates it.
		formatSet = new Dictionary<CellFormat3, CellFormat3>();
	}

	public CellFormat3 this[int index]
	{
		get
		{
			if (index >= Count || index < 0)
				throw new ArgumentOutOfRangeException();

			return InnerList[index];
		}
	}

	internal XlsWorkbook Workbook
	{
		get
		{
			// Taken from the first format, so reading this on an empty collection throws
			// ArgumentOutOfRangeException from the indexer.
			return this[0].Workbook;
		}
	}

	/// <summary>
	/// Returns the format that callers should use, which may be an existing equal instance rather
	/// than the argument. Example: with 20 entries, a new format gets XF index 20 and XFRecords[20]
	/// = 1; registering an equal format later returns that same instance and raises XFRecords[20]
	/// to 2.
	/// </summary>
	public CellFormat3 RegisterFormat(CellFormat3 format)
	{
		if (format == null)
			throw new ArgumentNullException();

		bool isNew = true;

		if (formatSet.ContainsKey(format))
		{
			CellFormat3 oldFormat = format;
			format = formatSet[format];

			int xfIndex = format.GetXFIndex();
			// In the 97-2003 format an equal match at XF index 1 to 14 is not reused; the incoming
			// format is appended as a separate entry instead.
			if (Workbook.Version == ExcelVersion.Version97to2003 && xfIndex != 0 && xfIndex < 15)
				format = oldFormat;
			else
				isNew = false;
		}
		else
		{
			// When the collection is empty the Workbook property would throw, so the limit comes
			// from the incoming format's workbook.
			XlsWorkbook book = Count > 0 ? Workbook : format.Workbook;

			if (Count >= book.MaxXFCount)
				throw new ApplicationException();

			formatSet.Add(format, format);
		}

		if (isNew)
		{
			format.UpdateXFIndex((ushort)this.List.Count);
			base.Add(format);
		}

		int usage;
		// A reused entry that has no XFRecords count gets none, because only new entries are added
		// to XFRecords.
		if (format.Workbook.XFRecords.TryGetValue(format.GetXFIndex(), out usage))
			format.Workbook.XFRecords[format.GetXFIndex()] = usage + 1;
		else if (isNew)
			format.Workbook.XFRecords.Add(format.GetXFIndex(), 1);

		return format;
	}

	/// <summary>
	/// Unlike RegisterFormat, this always appends, even when an equal format exists; formatSet then
	/// keeps pointing at the first instance.
	/// </summary>
	public CellFormat3 AddIfAbsent(CellFormat3 format)
	{
		if (format == null)
			throw new ArgumentNullException();

		if (!formatSet.ContainsKey(format))
			formatSet.Add(format, format);

		format.UpdateXFIndex((ushort)this.List.Count);
		base.Add(format);

		return format;
	}

	/// <summary>
	/// If the format already sits at its own XF index in this collection, that index is returned
	/// unchanged. Otherwise a clone has its parent index translated through dicExtFormat (unmapped
	/// parents are kept as they are) and is registered, so the result may be an existing equal
	/// entry.
	/// </summary>
	public int MapIndex(CellFormat3 format, Dictionary<int, int> dicExtFormat)
	{
		if (format == null)
			throw new ArgumentNullException();

		if (dicExtFormat == null)
			throw new ArgumentNullException();

		int xfIndex = format.GetXFIndex();
		if (xfIndex < Count && ReferenceEquals(this[xfIndex], format))
			return xfIndex;

		CellFormat3 formatToBeAdded = format.Clone(this);
		int parentIndex = formatToBeAdded.GetParentIndex();

		if (dicExtFormat.ContainsKey(parentIndex))
			parentIndex = dicExtFormat[parentIndex];

		formatToBeAdded.SetParentIndex(parentIndex);
		formatToBeAdded = RegisterFormat(formatToBeAdded);

		return formatToBeAdded.GetXFIndex();
	}

	/// <summary>
	/// Copies all fonts and number formats of the list's workbook into the owning workbook before
	/// adding the formats. When the list is this collection or is empty, it returns null and
	/// dicFont is null.
	/// </summary>
	public Dictionary<int, int> MergeFonts(IList<CellFormat3> iList, out Dictionary<int, int> dicFont)
	{
		if (iList == null)
			throw new ArgumentNullException();

		dicFont = null;

		if (ReferenceEquals(iList, this))
			return null;

		if (iList.Count == 0)
			return null;

		XlsWorkbook book = iList[0].Workbook;
		XlsWorkbook sourceBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		if (sourceBook == null)
			throw new ArgumentNullException();

		dicFont = sourceBook.InnerFonts.AddRange(book.InnerFonts);
		Dictionary<int, int> dicNumber = sourceBook.InnerFormats.AddRange(book.InnerFormats);

		return Add(iList, dicFont, dicNumber);
	}

	/// <summary>
	/// Unlike MergeFonts, only the fonts and number formats that the listed formats use are carried
	/// over.
	/// </summary>
	public Dictionary<int, int> MergeCellFormats(IList<CellFormat3> iList)
	{
		if (iList == null)
			throw new ArgumentNullException();

		Dictionary<int, int> result;

		Dictionary<int, int> dicFont = GetDictionaryFont(iList);
		Dictionary<int, int> dicNumber = GetDictionaryFormat(iList);

		result = Add(iList, dicFont, dicNumber);

		return result;
	}

	/// <summary>
	/// Depth-first collection of the format at key and its chain of parents; dic acts as a visited
	/// set, so a format reached twice is listed once.
	/// </summary>
	public void CollectCellFormats(Dictionary<int, object> dic, IList<CellFormat3> iList, int key)
	{
		if (dic == null) throw new ArgumentNullException();
		if (iList == null) throw new ArgumentNullException();

		if (!dic.ContainsKey(key))
		{
			dic.Add(key, null);
			CellFormat3 toAdd = this[key];

			iList.Add(toAdd);

			if (toAdd.HasParentCF())
				CollectCellFormats(dic, iList, toAdd.GetParentIndex());
		}
	}

	/// <summary>
	/// Returns a copy of the format at index whose right and bottom borders come from the format at
	/// index1, or from that format's parent when it does not include its own borders.
	/// </summary>
	public CellFormat3 ResolveBorders(int index, int index1)
	{
		if (index >= Count || index < 0)
			throw new ArgumentOutOfRangeException();

		if (index1 >= Count || index1 < 0)
			throw new ArgumentOutOfRangeException();

		if (index == index1)
			return (CellFormat3)this[index].CloneCommon();

		CellFormat3 format1 = this[index];
		CellFormat3 format = this[index1];
		CellFormat3 result = (CellFormat3)format1.CloneCommon();

		IBorder right;
		IBorder bottom;
		if (format.IncludeBorder)
		{
			right = format.Borders[BordersLineType.EdgeRight];
			bottom = format.Borders[BordersLineType.EdgeBottom];
		}
		else
		{
			CellFormat3 parentFormat = this[format.GetParentIndex()];
			right = parentFormat.Borders[BordersLineType.EdgeRight];
			bottom = parentFormat.Borders[BordersLineType.EdgeBottom];
		}

		IBorder bordTr = result.Borders[BordersLineType.EdgeRight];
		bordTr.OColor.CopyFrom(right.OColor, true);
		bordTr.LineStyle = right.LineStyle;
		IBorder bordBr = result.Borders[BordersLineType.EdgeBottom];
		bordBr.OColor.CopyFrom(bottom.OColor, true);
		bordBr.LineStyle = bottom.LineStyle;

		return result;
	}

	/// <summary>
	/// Returns null when startRow is out of range.
	/// </summary>
	public Dictionary<int, int> CompactUnused(int startRow)
	{
		int count = this.Count;

		if (startRow < 0 || startRow > count)
			return null;

		SortedList<int, CellFormat3> sorted = new SortedList<int, CellFormat3>();
		CellFormat3 formatOther = this[startRow];
		formatSet.Remove(formatOther);
		Dictionary<int, int> dic = new Dictionary<int, int>();

		// Slots are nulled rather than removed so that loop indices stay the original XF indices
		// until the final pass.
		InnerList[startRow] = null;
		dic[startRow] = 0;

		// Each child of the removed format is re-parented to 0, reset and queued in sorted for
		// re-deduplication.
		for (int i = 0; i < count; ++i)
		{
			CellFormat3 format = this[i];
			if (format == null || format.GetParentIndex() != startRow)
				continue;

			formatSet.Remove(format);
			format.SetParentIndex(0);
			format.Reset();
			sorted.Add(i, null);
		}

		int sortedCount = sorted.Count;
		IList<int> list = sorted.Keys;
		// A reset child equal to an existing entry is dropped and later mapped to that entry's
		// index. Example: with entries 0 to 4, removing 2 whose child 4 then equals entry 1 gives
		// the map {2:0, 0:0, 1:1, 3:2, 4:1}.
		for (int i = 0; i < sortedCount; ++i)
		{
			int key = list[i];
			CellFormat3 format = this[key];
			if (format == null)
				continue;

			CellFormat3 formatIn = formatSet[format];
			if (formatSet.TryGetValue(format, out formatIn))
			{
				sorted[key] = formatIn;
				InnerList[key] = null;
			}
			else
			{
				formatSet.Add(format, format);
				sorted[key] = format;
			}
		}

		count = this.Count;
		int removed = 0;
		// Survivors are renumbered consecutively, each index dropping by the number of nulled
		// slots before it.
		for (int i = 0; i < count; ++i)
		{
			CellFormat3 format = this[i];
			if (format == null)
			{
				++removed;
				continue;
			}

			int sub = i - removed;
			dic.Add(i, sub);
			format.UpdateXFIndex((ushort)sub);
		}

		list = sorted.Keys;
		for (int i = 0; i < sortedCount; ++i)
		{
			int key = list[i];
			CellFormat3 formatOld = sorted[key];
			dic[key] = formatOld.GetXFIndex();
		}

		// Rewrites surviving parent indices through the map; a parent of 4095 is left as it is.
		for (int i = 0; i < count; ++i)
		{
			CellFormat3 format = this[i];
			if (format == null)
				continue;

			int parentIndex = format.GetParentIndex();
			if (parentIndex == 4095 || !dic.ContainsKey(i))
				continue;

			format.SetParentIndex((ushort)dic[parentIndex]);
		}

		for (int i = 0; i < count; ++i)
		{
			if (this[i] != null)
				continue;

			InnerList.RemoveAt(i);
			count--;
			// Stepping back rechecks the element that RemoveAt shifted into slot i.
			i--;
		}

		return dic;
	}

	/// <summary>
	/// After the base clone, each cloned format is entered into formatSet if absent and given an XF
	/// index equal to its list position.
	/// </summary>
	public override object Clone(object parent)
	{
		if (parent == null)
			throw new ArgumentNullException();

		CellFormatCollection cfc = (CellFormatCollection)base.Clone(parent);

		List<CellFormat3> list = cfc.InnerList;
		for (int i = 0, count = list.Count; i < count; ++i)
		{
			CellFormat3 format = list[i];
			if (!formatSet.ContainsKey(format))
				formatSet.Add(format, format);

			format.UpdateXFIndex(i);
		}

		return cfc;
	}

	/// <summary>
	/// Cuts entries off the end, points formats whose parent equals the workbook's MaxXFCount at
	/// index, and then has the workbook update its XF indexes.
	/// </summary>
	public void TrimFrom(int index)
	{
		if (Count <= 0)
			return;

		XlsWorkbook book = this[0].Workbook;

		int maxXF = book.MaxXFCount;
		List<CellFormat3> list = InnerList;
		int count = list.Count;

		if (count >= index)
			list.RemoveRange(index - 1, count - index);

		CellFormat3 format;

		int len = Count;

		for (int i = 0; i < len; i++)
		{
			format = list[i];

			if (format.GetParentIndex() != maxXF)
				continue;

			format.SetParentIndex(index);
		}

		book.UpdateXFIndexes(index);
	}

	/// <summary>
	/// Replaces the entry and keeps formatSet in step; the new format's XF index is not changed. A
	/// negative index throws from the indexer.
	/// </summary>
	internal void SetAt(int index, CellFormat3 format)
	{
		if (index >= Count)
			throw new ArgumentOutOfRangeException();

		if (format == null)
			throw new ArgumentNullException();

		CellFormat3 oldFormat = this[index];

		formatSet.Remove(oldFormat);
		InnerList[index] = format;

		if (!formatSet.ContainsKey(format))
			formatSet.Add(format, format);
	}

	/// <summary>
	/// Formats whose source index is already mapped, for example because they were added earlier as
	/// another format's parent, are skipped.
	/// </summary>
	private Dictionary<int, int> Add(IList<CellFormat3> iList, Dictionary<int, int> fontUpdate, Dictionary<int, int> numberUpdate)
	{
		if (iList == null) throw new ArgumentNullException();
		if (fontUpdate == null) throw new ArgumentNullException();
		if (numberUpdate == null) throw new ArgumentNullException();

		int count = iList.Count;
		Dictionary<int, int> result = new Dictionary<int, int>(count);
		int i = 0;
		while (i < count)
		{
			CellFormat3 format = iList[i];
			int formatIndex = format.GetXFIndex();
			if (!result.ContainsKey(formatIndex))
			{
				Add(format, result, fontUpdate, numberUpdate);
			}

			++i;
		}

		return result;
	}

	/// <summary>
	/// Parents are added before children so that a child's parent index can be translated to its
	/// new value. fontUpdate must contain every font index in use or the lookup throws
	/// KeyNotFoundException; number formats missing from the map keep their index.
	/// </summary>
	private void Add(CellFormat3 format,
		Dictionary<int, int> dic,
		Dictionary<int, int> fonts,
		Dictionary<int, int> numbers)
	{
		if (format == null)
			throw new ArgumentNullException();

		if (dic == null)
			throw new ArgumentNullException();

		CellFormatCollection collection = format.GetParent();
		int cfIndex = format.GetParentIndex();

		if (format.HasParentCF())
		{
			if (!dic.ContainsKey(cfIndex))
				Add(collection[cfIndex], dic, fonts, numbers);

			cfIndex = dic[cfIndex];
		}

		int index = format.GetXFIndex();
		CellFormat3 formatUpdate = format.Clone(this);
		int numberIndex = format.GetRecord().GetNumberFormatIndex();
		int fontIndex = format.GetRecord().GetFontIndex();

		if (format.HasParentCF())
			formatUpdate.SetParentIndex(cfIndex);

		formatUpdate.GetRecord().SetFontIndex((ushort)fonts[fontIndex]);

		if (numbers != null && numbers.ContainsKey(numberIndex))
		{
			numberIndex = numbers[numberIndex];
			formatUpdate.GetRecord().SetNumberFormatIndex((ushort)numberIndex);
		}

		formatUpdate = RegisterFormat(formatUpdate);
		dic.Add(index, formatUpdate.GetXFIndex());
	}

	/// <summary>
	/// Gathers the distinct font indices that the list uses (the -1 values are placeholders) and
	/// returns the remap produced when the owning workbook adds those fonts.
	/// </summary>
	private Dictionary<int, int> GetDictionaryFont(IList<CellFormat3> iList)
	{
		if (iList == null) throw new ArgumentNullException();

		Dictionary<int, object> dic = new Dictionary<int, object>();
		int len = iList.Count;

		for (int i = 0; i < len; i++)
		{
			CellFormat3 format = iList[i];

			int fontIndex = format.FontIndex;

			dic[fontIndex] = -1;
		}

		XlsWorkbook book = iList[0].Workbook;
		XlsWorkbook sourceBook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
		XlsFontsCollection sourceFonts = sourceBook.InnerFonts;

		return sourceFonts.AddRange(dic.Keys, book.InnerFonts);
	}

	/// <summary>
	/// Same as GetDictionaryFont but for number formats; an empty list yields an empty map.
	/// </summary>
	private Dictionary<int, int> GetDictionaryFormat(IList<CellFormat3> iList)
	{
		if (iList == null) throw new ArgumentNullException();

		Dictionary<int, int> dic = new Dictionary<int, int>();

		int len = iList.Count;
		if (len == 0)
			return dic;

		for (int i = 0; i < len; i++)
		{
			CellFormat3 format = iList[i];
			dic[format.NumberFormatIndex] = -1;
		}

		XlsWorkbook book = iList[0].Workbook;
		XlsWorkbook sourceBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		FormatCollection sourceFormats = sourceBook.InnerFormats;

		return sourceFormats.AddRange(dic, book.InnerFormats);
	}

	/// <summary>
	/// Clearing the list also empties formatSet so that no stale entries remain.
	/// </summary>
	protected override void OnClearComplete()
	{
		formatSet.Clear();
	}

	/// <summary>
	/// Key and value are the stored instance, so looking up any equal format returns the instance
	/// that is already in the list.
	/// </summary>
	private Dictionary<CellFormat3, CellFormat3> formatSet;
}
