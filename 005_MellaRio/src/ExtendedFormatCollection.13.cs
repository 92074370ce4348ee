/*
 * Keeps a workbook's ordered list of extended-format (XF) records, where each record's stored
 * index is meant to match its list position. A dictionary keyed by the record itself, using
 * ChannelBase's equality, finds an already registered equal record so duplicates can be shared.
 * RegisterFormat is the deduplicating add; MapFormatIndex and the merge methods clone records from
 * another collection, rewrite their parent, font and number-format indexes through lookup maps,
 * and pass them through it. CompactFormats deletes one entry, reparents and refolds its children,
 * renumbers the survivors and returns the old-to-new index map.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Extended;
using MellaRio.Core.Spreadsheet.Silverlight;
using MellaRio.Core;

internal class ExtendedFormatCollection : CollectionExtended<ChannelBase>, ICloneParent
{
	#region Constructors
	internal ExtendedFormatCollection(ChannelHandle parent, object modelParent) : base(parent, modelParent)
	{
		clonedFormats = new Dictionary<ChannelBase, ChannelBase>();
	}
	#endregion

	#region Properties
	public ChannelBase this[int index]
	{
		get
		{
			// Checks the index against Count before reading InnerList, so out-of-range reads throw
			// here rather than from the list.
			if (index < 0 || index >= this.Count)
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("画琍琁琁獃獅獃猅猇猃獉猋猇猀", 7));

			return (ChannelBase)InnerList[index];
		}
	}

	#endregion

	#region Methods
	internal XlsWorkbook ParentWorkbook()
	{
		// Takes the workbook from entry 0, so on an empty collection the indexer throws.
		return this[0].Workbook();
	}
	/// <summary>
	/// Add XF to the collection.
	/// </summary>
	/// <param name="xf">XF.</param>
	/// <returns>XF in the collection.</returns>
	public ChannelBase RegisterFormat(ChannelBase xf)
	{
		if (xf == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("画琍琁琁獃獅獃猅猇猃獉猋猇猀", 12));

		bool add = true;

		// An equal record is already registered, so its instance is looked up to reuse.
		if (clonedFormats.ContainsKey(xf))
		{
			ChannelBase original = xf;
			xf = clonedFormats[xf];

			// In a 97-2003 workbook, a match at index 1 to 14 is not reused: the incoming record
			// is appended as a new entry instead. A match at index 3 therefore yields a fresh
			// entry, while a match at 0 or 20 is returned as is.
			if (ParentWorkbook().Version == ExcelVersion.Version97to2003 && xf.Index() != 0 && xf.Index() < 15)
				xf = original;
			else
				add = false;
		}
		else
		{
			XlsWorkbook workbook;
			// An empty collection has no entry 0 to ask, so the workbook comes from the incoming
			// record.
			if (Count > 0)
				workbook = ParentWorkbook();
			else
				workbook = xf.Workbook();

			// The limit is checked before the record enters the dictionary, so a rejected record
			// leaves no trace.
			if (Count >= workbook.MaxXFCount)
				throw new FormatLimitException(RecordTableEnumerator.b("晃摄畁潲础捥携瑡⁥湹散摥愠摤⁤敨景浲敹", 12));

			clonedFormats.Add(xf, xf);
		}

		if (add)
		{
			// The index is set to the current count before adding, so it equals the new position;
			// with 20 entries the record gets index 20.
			xf.SetIndex(List.Count);
			base.Add(xf);
		}

		return xf;
	}

	/// <summary>
	/// Appends without deduplication. An earlier equal record stays the dictionary value that
	/// RegisterFormat returns.
	/// </summary>
	public ChannelBase AppendFormat(ChannelBase xf)
	{
		if (xf == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("畁潲渠景⁴湵", 15));

		if (!clonedFormats.ContainsKey(xf))
		{
			clonedFormats.Add(xf, xf);
		}

		xf.SetIndex(List.Count);

		base.Add(xf);

		return xf;
	}
	
	public int MapFormatIndex(ChannelBase xf, Dictionary<int, int> dic)
	{
		if (xf == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("湡敭⁴塦", 7));

		if (dic == null)
			throw new ArgumentNullException("dic");

		int index = xf.Index();
		int count = Count;

		//the xf is already owned by this collection
		if (count > index && this[index] == xf)
			return index;

		// The clone's parent index is translated through dic; a parent missing from dic keeps its
		// source index. RegisterFormat may then hand back an existing equal record's index.
		ChannelBase clone = xf.Clone(this);
		int parentIndex = clone.ParentIndex();
		if (dic.ContainsKey(parentIndex))
			parentIndex = dic[parentIndex];

		clone.SetParentIndex(parentIndex);
		clone = RegisterFormat(clone);
		return clone.Index();
	}

	public Dictionary<int, int> MergeFormats(IList<ChannelBase> coll, out Dictionary<int, int> borderdic)
	{
		if (coll == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("晃湵氠", 1));

		// borderdic is set to null first so the early returns below leave it defined.
		borderdic = null;

		if (coll == this)
			return null;

		if (coll.Count == 0)
			return null;

		ChannelBase first = coll[0];
		XlsWorkbook sourceBook = first.Workbook();
		XlsWorkbook book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		if (book == null)
			throw new ArgumentNullException("workbook");

		// All source fonts are merged, and the resulting font index map is returned through
		// borderdic and used to remap each copied record.
		borderdic = book.InnerFonts.AddRange(sourceBook.InnerFonts);

		Dictionary<int, int> formatDic = book.InnerFormats.Merge(sourceBook.InnerFormats);

		return CopyFormats(coll, borderdic, formatDic);
	}

	/// <summary>
	/// Unlike MergeFormats, this merges only the fonts and number formats the given records use.
	/// MergeFonts reads coll[0], so an empty list throws.
	/// </summary>
	public Dictionary<int, int> MergeCollection(IList<ChannelBase> coll)
	{

		if (coll == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("晃湵氠", 3));

		Dictionary<int, int> fontDic = MergeFonts(coll);

		Dictionary<int, int> formatDic = MergeNumberFormats(coll);

		return CopyFormats(coll, fontDic, formatDic);
	}

	/// <summary>
	/// Follows the parent chain from index, adding each record once; dic marks visited indexes,
	/// which also stops at a repeat. For index 20 whose parent is 5, and 5 has no parent, the list
	/// gains 20 then 5.
	/// </summary>
	public void CollectDependentFormats(Dictionary<int, object> dic, IList<ChannelBase> list, int index)
	{
		if (dic == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("潦琠", 17));

		if (list == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("晃湵氠", 17));

		if (dic.ContainsKey(index))
			return;

		dic.Add(index, null);
		ChannelBase xf = this[index];
		list.Add(xf);

		if (xf.HasParent())
			CollectDependentFormats(dic, list, xf.ParentIndex());

	}

	/// <summary>
	/// Returns a new, unregistered clone of the first record whose right and bottom edges come from
	/// the last record, or from its parent when the last record does not include its own borders.
	/// </summary>
	public ChannelBase MergeBorders(int xfFirst, int xfLast)
	{
		if (xfFirst < 0 || xfFirst >= this.Count || xfLast < 0 || xfLast >= this.Count)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("栧横琍", 8));

		if (xfFirst == xfLast)
			return (ChannelBase)this[xfFirst].Clone();

		ChannelBase firstXf = this[xfFirst];
		ChannelBase lastXf = this[xfLast];
		ChannelBase result = (ChannelBase)firstXf.Clone();
		MellaRio.Core.IBorder rightSource;
		MellaRio.Core.IBorder bottomSource;
		if (lastXf.IncludesBorder() == false)
		{
			ChannelBase parentXf = this[lastXf.ParentIndex()];
			rightSource = parentXf.Borders()[BordersLineType.EdgeRight];
			bottomSource = parentXf.Borders()[BordersLineType.EdgeBottom];
		}
		else
		{
			rightSource = lastXf.Borders()[BordersLineType.EdgeRight];
			bottomSource = lastXf.Borders()[BordersLineType.EdgeBottom];
		}

		MellaRio.Core.IBorder right = result.Borders()[BordersLineType.EdgeRight];
		right.OColor.CopyFrom(rightSource.OColor, true);
		right.LineStyle = rightSource.LineStyle;

		MellaRio.Core.IBorder bottom = result.Borders()[BordersLineType.EdgeBottom];
		bottom.OColor.CopyFrom(bottomSource.OColor, true);
		bottom.LineStyle = bottomSource.LineStyle;

		return result;
	}

	public Dictionary<int, int> CompactFormats(int index)
	{
		int count = Count;

		if (index < 0)
			return null;

		if (index > count)
			return null;

		SortedList<int, ChannelBase> children =
		  new SortedList<int, ChannelBase>();

		ChannelBase removed = this[index];

		clonedFormats.Remove(removed);

		Dictionary<int, int> old2New = new Dictionary<int, int>();


		// The slot is nulled, not removed, so positions stay stable until renumbering; the removed
		// index maps to 0.
		InnerList[index] = null;
		old2New[index] = 0;

		// Each child of the removed record is reparented to 0 and refreshed. It leaves the
		// dictionary first because its contents change.
		for (int i = 0; i < count; i++)
		{
			ChannelBase xf = this[i];
			if (xf == null || xf.ParentIndex() != index)
				continue;
			clonedFormats.Remove(xf);
			xf.SetParentIndex(0);
			xf.UpdateFromParent();
			children.Add(i, null);
		}

		int childCount = children.Count;
		IList<int> childIndexes = children.Keys;

		// Children are visited in ascending index. A child now equal to a registered record is
		// dropped and mapped to that record; otherwise it is registered.
		for (int i = 0; i < childCount; i++)
		{
			int childIndex = childIndexes[i];
			ChannelBase xf = this[childIndex];
			if (xf == null)
				continue;

			ChannelBase existing;
			if (clonedFormats.TryGetValue(xf, out existing))
			{
				children[childIndex] = existing;
				InnerList[childIndex] = null;
			}
			else
			{
				clonedFormats.Add(xf, xf);
				children[childIndex] = xf;
			}
		}

		count = Count;
		int removeCount = 0;

		for (int i = 0; i < count; i++)
		{
			ChannelBase xf = this[i];
			if (xf == null)
			{
				removeCount++;
				continue;
			}
			// Survivors shift down by the number of nulls before them; with nulls at 2 and 5,
			// entry 7 becomes 5.
			int newIndex = i - removeCount;
			old2New.Add(i, newIndex);
			xf.SetIndex(newIndex);
		}

		childIndexes = children.Keys;

		// Dropped children take the new index of the record they were folded into.
		for (int i = 0; i < childCount; i++)
		{
			int childIndex = childIndexes[i];
			ChannelBase xf = children[childIndex];
			old2New[childIndex] = xf.Index();
		}

		for (int i = 0; i < count; i++)
		{
			ChannelBase xf = this[i];
			if (xf == null)
				continue;

			int parentIndex = xf.ParentIndex();
			// Parent index 4095 is left unchanged.
			if (parentIndex == 4095)
				continue;

			if (!old2New.ContainsKey(i))
				continue;

			xf.SetParentIndex(old2New[parentIndex]);
		}

		// Nulls are removed in place; i steps back so the shifted element is checked.
		for (int i = 0; i < count; i++)
		{
			if (this[i] == null)
			{
				InnerList.RemoveAt(i);
				count--;
				i--;
			}
		}

		return old2New;
	}

	public override object Clone(object parent)
	{
		if (parent == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("畁潲渠景⁴湵", 14));

		// Each record in the cloned list is entered into this instance's dictionary if absent, and
		// its index is reset to its position.
		ExtendedFormatCollection result = (ExtendedFormatCollection)base.Clone(parent);

		List<ChannelBase> list = result.InnerList;
		int count = list.Count;
		for (int i = 0; i < count; i++)
		{
			ChannelBase xf = list[i];

			if (!clonedFormats.ContainsKey(xf))
			{
				clonedFormats.Add(xf, xf);
			}

			xf.SetIndex(i);
		}

		return result;
	}

	public void ReindexFormats(int xfIndex)
	{
		if (Count > 0)
		{
			XlsWorkbook workbook = this[0].Workbook();
			int maxCount = workbook.MaxXFCount;
			List<ChannelBase> list = InnerList;

			int listCount = list.Count;
			// With 30 entries and xfIndex 20, this removes 10 entries starting at position 19.
			// Parents equal to MaxXFCount are then pointed at xfIndex.
			if (listCount >= xfIndex)
				list.RemoveRange(xfIndex - 1, listCount - xfIndex);

			int count = Count;
			for (int i = 0; i < count; i++)
			{
				ChannelBase xf = list[i];
				if (xf.ParentIndex() == maxCount)
					xf.SetParentIndex(xfIndex);
			}

			workbook.UpdateXFIndexes(xfIndex);
		}
	}

	/// <summary>
	/// Replaces an entry without resetting the new record's index. Dictionary.Add throws if an
	/// equal record is already registered.
	/// </summary>
	internal void SetFormat(int index, ChannelBase xf)
	{
		if (index >= this.Count)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("湡摙湥⁤睩汴⁬ne琠慨⁮獯敢⁴瑡愠攠湵敩", 12));

		if (xf == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("画琍祬", 12));

		ChannelBase oldXf = this[index];
		clonedFormats.Remove(oldXf);

		InnerList[index] = xf;

		clonedFormats.Add(xf, xf);
	}

	private Dictionary<int, int> CopyFormats(IList<ChannelBase> coll, Dictionary<int, int> fontDic, Dictionary<int, int> formatDic)
	{
		if (coll == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("晃湵氠", 0));

		if (fontDic == null)
			throw new ArgumentNullException("fontDic");

		if (formatDic == null)
			throw new ArgumentNullException("formatDic");

		int count = coll.Count;

		// The map is keyed by source index; records already copied as parents of earlier ones are
		// skipped.
		Dictionary<int, int> map = new Dictionary<int, int>(count);

		for (int i = 0; i < count; i++)
		{
			ChannelBase xf = coll[i];
			int oldIndex = xf.Index();
			if (map.ContainsKey(oldIndex))
				continue;

			CopyFormat(xf, map, fontDic, formatDic);
		}

		return map;
	}

	private void CopyFormat(ChannelBase xf, Dictionary<int, int> map, Dictionary<int, int> fontDic, Dictionary<int, int> formatDic)
	{
		if (xf == null)
			throw new ArgumentNullException("xf");

		if (map == null)
			throw new ArgumentNullException("map");

		ExtendedFormatCollection parentFormats = xf.ParentCollection();
		int parentIndex = xf.ParentIndex();
		// The parent is copied first, recursively, so its new index is known before the child is
		// cloned.
		if (xf.HasParent())
		{
			if (!map.ContainsKey(parentIndex))
				CopyFormat(parentFormats[parentIndex], map, fontDic, formatDic);
			parentIndex = map[parentIndex];
		}

		//获取复制进来的XF的旧的XFindex
		int oldIndex = xf.Index();
		ChannelBase newXf = xf.Clone(this);
		int formatIndex = xf.Record().FormatIndex();
		int fontIndex = xf.Record().FontIndex();

		if (xf.HasParent())
			newXf.SetParentIndex(parentIndex);

		// Every font index must be in fontDic or the lookup throws; number formats are remapped
		// only when present.
		newXf.Record().SetFontIndex((ushort)fontDic[fontIndex]);

		if (formatDic != null && formatDic.ContainsKey(formatIndex))
		{
			formatIndex = formatDic[formatIndex];
			newXf.Record().SetFormatIndex((ushort)formatIndex);
		}

		//生成新的XF
		newXf = RegisterFormat(newXf);

		//将旧的XF加入于map中
		map.Add(oldIndex, newXf.Index());
	}

	private Dictionary<int, int> MergeFonts(IList<ChannelBase> coll)
	{
		if (coll == null)
			throw new ArgumentNullException("coll");

		// The dictionary serves as a set of distinct font indexes.
		Dictionary<int, object> fonts = new Dictionary<int, object>();
		for (int i = 0; i < coll.Count; i++)
		{
			int font = coll[i].FontIndex();
			fonts[font] = -1;
		}
		ChannelBase first = coll[0];
		XlsWorkbook sourceBook = first.Workbook();
		XlsWorkbook book = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
		XlsFontsCollection bookFonts = book.InnerFonts;

		return bookFonts.AddRange(fonts.Keys, sourceBook.InnerFonts);
	}
	
	private Dictionary<int, int> MergeNumberFormats(IList<ChannelBase> coll)
	{
		if (coll == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("晃湵氠", 5));

		int len = coll.Count;
		Dictionary<int, int> formats = new Dictionary<int, int>(len);

		// An empty list yields an empty map without touching the workbook.
		if (len == 0)
			return formats;

		for (int i = 0; i < len; ++i)
		{
			ChannelBase xf = coll[i];
			formats[xf.NumberFormatIndex()] = -1;
		}

		ChannelBase first = coll[0];
		XlsWorkbook sourceBook = first.Workbook();
		XlsWorkbook book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		NumberFormatMerger bookFormats = book.InnerFormats;

		return bookFormats.Merge((IDictionary)formats, sourceBook.InnerFormats);
	}
	#endregion

	#region Event Handlers
	protected override void OnClearComplete()
	{
		// Clearing the list also clears the dictionary, so removed records cannot be matched
		// later.
		clonedFormats.Clear();
	}
	#endregion
	Dictionary<ChannelBase, ChannelBase> clonedFormats;
}
