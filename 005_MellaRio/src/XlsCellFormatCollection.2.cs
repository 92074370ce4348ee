/*
 * Keeps a workbook's cell formats in index order, with a dictionary that maps each format to the
 * stored equal instance so that equal formats can be shared. AddUnique and AddNew give each
 * appended format its list position as its index, and ReplaceAt, CompactAt and OnClearComplete
 * keep the dictionary in step with the list. ImportRecords and MergeStyles copy formats from
 * another workbook. Fonts and number formats are merged first to get index maps, then AppendRange
 * and MarkXF copy each format after its parent, remapping the parent, font and number-format
 * indexes. Each returns an old-to-new index map that callers can use to rewrite references.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio;

internal partial class XlsCellFormatCollection : CollectionExtended<CellFormat>, ICloneParent
{
	/// <summary>
	/// Keyed by the format itself, so lookups use CellFormat's own equality; the value is the
	/// instance that an equal newcomer resolves to.
	/// </summary>
	private Dictionary<CellFormat, CellFormat> m_dicAllXF;

	internal XlsCellFormatCollection( Application parent, object owner )
		: base( parent, owner )
	{
		m_dicAllXF = new Dictionary<CellFormat, CellFormat>();
	}

	public CellFormat this[int index]
	{
		get
		{
			if ( index < 0 || index >= Count )
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return InnerList[index];
		}
	}

	internal XlsWorkbook Workbook
	{
		get
		{
			// Reads the workbook from the first format, so this throws on an empty collection;
			// AddUnique checks Count before using it.
			return this[0].GetWorkbook();
		}
	}

	/// <summary>
	/// Adds the format unless an equal one is already present; returns the stored format.
	/// </summary>
	public CellFormat AddUnique( CellFormat record )
	{
		if ( record == null )
		{
			throw new ArgumentNullException("record");
		}

		bool add = true;
		// On a hit, record is swapped for the stored equal instance, which is what the caller gets
		// back unless the exception below applies.
		if ( m_dicAllXF.ContainsKey( record ) )
		{
			CellFormat original = record;
			record = m_dicAllXF[record];

			// Built-in formats 1..14 of an Excel 97-2003 workbook are kept as separate entries.
			if ( Workbook.Version == ExcelVersion.Version97to2003 && record.GetIndex() != 0 && record.GetIndex() < 15 )
			{
				// Keeps the new record and leaves add true, so a second entry with equal content
				// is appended while the dictionary still points to the older one. For example, a
				// match at stored index 5 in a 97-2003 book appends a copy, but a match at index
				// 20 just returns index 20.
				record = original;
			}
			else
			{
				add = false;
			}
		}
		else
		{
			XlsWorkbook book = Count > 0 ? Workbook : record.GetWorkbook();
			// The style limit is only checked when the content is new, because shared formats take
			// no extra slot.
			if ( Count >= book.MaxXFCount )
			{
				throw new ApplicationException("Too many different styles!");
			}
			m_dicAllXF.Add(record, record);
		}

		if ( add )
		{
			// The index is set to the position the record is about to take, so GetIndex matches
			// its list slot.
			record.SetIndex((ushort)List.Count);
			base.Add( record );
		}

		return record;
	}

	public CellFormat AddNew( CellFormat record )
	{
		if ( record == null )
		{
			throw new ArgumentNullException("record");
		}

		// Unlike AddUnique, this always appends, even when an equal format exists; the dictionary
		// keeps the first instance it saw.
		if ( !m_dicAllXF.ContainsKey( record ) )
		{
			m_dicAllXF.Add(record, record);
		}
		record.SetIndex((ushort)List.Count);
		base.Add( record );

		return record;
	}

	public Dictionary<int, int> ImportRecords(IList<CellFormat> collection)
	{
		if ( collection == null )
		{
			throw new ArgumentNullException("collection");
		}

		Dictionary<int, int> dictFont = AddFont(collection);
		Dictionary<int, int> formatDict = AddFormat(collection);

		return AppendRange( collection, dictFont, formatDict );
	}

	/// <summary>
	/// Gets the index of the format in this collection, adding a copy with a remapped parent index when needed.
	/// </summary>
	public int GetMappedIndex( CellFormat old, Dictionary<int, int> dictFormat )
	{
		if ( old == null )
		{
			throw new ArgumentNullException("old");
		}
		if ( dictFormat == null )
		{
			throw new ArgumentNullException("dictFormat");
		}

		int value = old.GetIndex();
		// Compares by reference. If old already sits at its own index in this collection, no copy
		// is needed.
		if ( Count > value && (object)this[value] == (object)old )
		{
			return value;
		}

		CellFormat xf = old.Clone(this);
		int parentIndex = xf.GetParentIndex();
		// A parent index missing from the map keeps its old value.
		if ( dictFormat.ContainsKey(parentIndex) )
		{
			parentIndex = dictFormat[parentIndex];
		}
		xf.SetParentIndex(parentIndex);
		xf = AddUnique(xf);

		return xf.GetIndex();
	}

	public void CollectDependencies(Dictionary<int, object> prepareIndex, IList<CellFormat> rangeCollection, int xfIndex)
	{
		if (prepareIndex == null)
		{
			throw new ArgumentNullException("prepareIndex");
		}
		if (rangeCollection == null)
		{
			throw new ArgumentNullException("rangeCollection");
		}
		// prepareIndex acts as a visited set. The recursion climbs the parent chain, so each
		// format is added once and a child comes before its parent.
		if (!prepareIndex.ContainsKey(xfIndex))
		{
			prepareIndex.Add(xfIndex, null);
			CellFormat prepareRec = this[xfIndex];
			rangeCollection.Add(prepareRec);
			if (prepareRec.HasParent())
			{
				CollectDependencies(prepareIndex, rangeCollection, prepareRec.GetParentIndex());
			}
		}
	}

	public void TruncateTo(int ixfe)
	{
		if (Count > 0)
		{
			XlsWorkbook book = this[0].GetWorkbook();
			int maxXFCount = book.MaxXFCount;
			List<CellFormat> list = InnerList;
			int count = list.Count;
			if (ixfe <= count)
			{
				list.RemoveRange(ixfe - 1, count - ixfe);
			}
			int num = 0;
			int num2 = Count;
			while (num < num2)
			{
				CellFormat xf = list[num];
				// Any format whose parent index equals the workbook's MaxXFCount is given ixfe as
				// its parent instead.
				if (xf.GetParentIndex() == maxXFCount)
				{
					xf.SetParentIndex(ixfe);
				}
				num++;
			}
			book.UpdateXFIndexes(ixfe);
		}
	}

	internal void ReplaceAt(int index, CellFormat val)
	{
		if (index >= Count)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		if (val == null)
		{
			throw new ArgumentNullException("val");
		}

		CellFormat xf = this[index];
		// The old entry is removed before the new one is added. Dictionary.Add throws if an equal
		// format is already stored, and val's own index is not changed here.
		m_dicAllXF.Remove(xf);

		InnerList[index] = val;
		m_dicAllXF.Add(val, val);
	}

	public Dictionary<int, int> MergeStyles(IList<CellFormat> collection, out Dictionary<int, int> dictFont)
	{
		if(collection == null)
		{
			throw new ArgumentNullException("collection");
		}

		dictFont = null;
		// Merging a collection into itself, or merging an empty one, returns a null map and sets
		// dictFont to null.
		if((object)collection == (object)this)
		{
			return null;
		}

		if (collection.Count == 0)
		{
			return null;
		}

		CellFormat firstXF = collection[0];
		XlsWorkbook arg = firstXF.GetWorkbook();
		XlsWorkbook thisWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (thisWorkbook == null)
		{
			throw new ArgumentNullException("collection");
		}
		// Fonts and number formats are merged before AppendRange because MarkXF needs both maps to
		// remap each copy.
		dictFont = thisWorkbook.InnerFonts.AddRange(arg.InnerFonts);
		Dictionary<int, int> dictFormat = thisWorkbook.InnerFormats.AddRange(arg.InnerFormats);

		return AppendRange( collection, dictFont, dictFormat );
	}

	/// <summary>
	/// Returns a copy of the first format whose right and bottom borders are taken from the second format.
	/// </summary>
	public CellFormat MergeBorders(int sourceIndex, int destIndex)
	{
		if ( sourceIndex < 0 || sourceIndex >= Count )
		{
			throw new ArgumentOutOfRangeException("sourceIndex");
		}
		if ( destIndex < 0 || destIndex >= Count )
		{
			throw new ArgumentOutOfRangeException("destIndex");
		}

		if (sourceIndex == destIndex)
		{
			return (CellFormat) this[sourceIndex].Clone();
		}

		CellFormat source = this[sourceIndex];

		CellFormat dest = this[destIndex];

		CellFormat exFmt = (CellFormat) source.Clone();

		IBorder rightBorder;
		IBorder bottomBorder;
		// When dest has no border of its own, the borders come from its parent format. The result
		// is a detached copy and is not added to the collection.
		if(dest.IncludeBorder())
		{
			rightBorder = dest.GetBorders()[BordersLineType.EdgeRight];
			bottomBorder = dest.GetBorders()[BordersLineType.EdgeBottom];
		}
		else
		{
			CellFormat parentExFmt = this[dest.GetParentIndex()];
			rightBorder = parentExFmt.GetBorders()[BordersLineType.EdgeRight];
			bottomBorder = parentExFmt.GetBorders()[BordersLineType.EdgeBottom];
		}

		IBorder border = exFmt.GetBorders()[BordersLineType.EdgeRight];
		border.OColor.CopyFrom(rightBorder.OColor, true);
		border.LineStyle = rightBorder.LineStyle;

		border = exFmt.GetBorders()[BordersLineType.EdgeBottom];
		border.OColor.CopyFrom(bottomBorder.OColor, true);
		border.LineStyle = bottomBorder.LineStyle;

		return exFmt;
	}

	/// <summary>
	/// Removes the format at the index, detaches its children and renumbers the rest.
	/// Returns the old index to new index map.
	/// </summary>
	public Dictionary<int, int> CompactAt(int xfIndex)
	{
		int count = Count;
		if (xfIndex < 0 || xfIndex > count)
		{
			return null;
		}

		SortedList<int, CellFormat> xftable = new SortedList<int, CellFormat>();
		CellFormat exFmt = this[xfIndex];
		m_dicAllXF.Remove(exFmt);

		Dictionary<int, int> oldXFtoNewXFIndex = new Dictionary<int, int>();
		InnerList[xfIndex] = null;
		// Cells that used the removed format are mapped to index 0.
		oldXFtoNewXFIndex[xfIndex] = 0;

		int num3 = 0;
		while (num3 < count)
		{
			CellFormat item = this[num3];
			// Children of the removed format are reparented to 0. They leave the dictionary first
			// because their content changes, which would change their key.
			if (item != null && item.GetParentIndex() == xfIndex)
			{
				m_dicAllXF.Remove(item);
				item.SetParentIndex(0);
				item.UpdateParent();
				xftable.Add(num3, null);
			}
			num3++;
		}

		int tableCount = xftable.Count;
		IList<int> keys = xftable.Keys;
		int num4 = 0;
		while (num4 < tableCount)
		{
			int key = keys[num4];
			CellFormat item = this[key];
			if (item != null)
			{
				CellFormat existing;
				// After reparenting, a child can equal an existing format. In that case its slot
				// is nulled and it is mapped to that existing format.
				if (m_dicAllXF.TryGetValue(item, out existing))
				{
					xftable[key] = existing;
					InnerList[key] = null;
				}
				else
				{
					m_dicAllXF.Add(item, item);
					xftable[key] = item;
				}
			}
			num4++;
		}

		count = Count;
		int removed = 0;
		int num5 = 0;
		while (num5 < count)
		{
			CellFormat item = this[num5];
			if (item == null)
			{
				removed++;
			}
			else
			{
				// Example: removing index 3 of 6 with no merges keeps 0, 1 and 2, and maps 4 to 3
				// and 5 to 4.
				int newIndex = num5 - removed;
				oldXFtoNewXFIndex.Add(num5, newIndex);
				item.SetIndex((ushort)newIndex);
			}
			num5++;
		}

		// Merged children take the new index of the format they collapsed into; unmerged ones take
		// their own new index, both set in the renumbering loop.
		keys = xftable.Keys;
		int num6 = 0;
		while (num6 < tableCount)
		{
			int key = keys[num6];
			CellFormat re = xftable[key];
			oldXFtoNewXFIndex[key] = re.GetIndex();
			num6++;
		}

		int num7 = 0;
		while (num7 < count)
		{
			CellFormat item = this[num7];
			if (item != null)
			{
				int parentIndex = item.GetParentIndex();
				// A parent index of 4095 is left as is, and so is any index without a map entry.
				if (parentIndex != 4095 && oldXFtoNewXFIndex.ContainsKey(parentIndex))
				{
					item.SetParentIndex((ushort)oldXFtoNewXFIndex[parentIndex]);
				}
			}
			num7++;
		}

		int num8 = 0;
		while (num8 < count)
		{
			// Drops the nulled slots, stepping back one after each removal so that the element
			// shifted into place is also checked.
			if (this[num8] == null)
			{
				InnerList.RemoveAt(num8);
				count--;
				num8--;
			}
			num8++;
		}
		return oldXFtoNewXFIndex;
	}

	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException("parent");
		}

		XlsCellFormatCollection result = (XlsCellFormatCollection) base.Clone(parent);
		List<CellFormat> list = result.InnerList;
		int index = 0;
		int count = list.Count;
		while (index < count)
		{
			CellFormat xf = list[index];
			if (!m_dicAllXF.ContainsKey(xf))
			{
				m_dicAllXF.Add(xf, xf);
			}
			// Each cloned format's index is reset to its position in the cloned list.
			xf.SetIndex(index);
			index++;
		}
		return result;
	}

	private Dictionary<int, int> AddFormat(IList<CellFormat> collection)
	{
		if(collection == null)
		{
			throw new ArgumentNullException("collection");
		}

		int nColCount = collection.Count;
		Dictionary<int, int> dic = new Dictionary<int, int>();

		// An empty range returns an empty map, which also avoids reading collection[0] below.
		if(nColCount == 0)
		{
			return dic;
		}

		for(int i = 0; i < nColCount; i++)
		{
			CellFormat item = collection[i];
			// Collects the distinct number-format indexes of the range as keys, with -1 as a
			// placeholder value. The map that is returned comes from InnerFormats.AddRange.
			dic[item.GetFormatIndex()] = -1;
		}

		CellFormat xf = collection[0];
		XlsWorkbook secWorkbook = xf.GetWorkbook();
		XlsWorkbook firstWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		FormatRecordCollection firstFormat = firstWorkbook.InnerFormats;
		return firstFormat.AddRange(dic, secWorkbook.InnerFormats);
	}

	protected override void OnClearComplete()
	{
		m_dicAllXF.Clear();
	}

	private Dictionary<int, int> AddFont(IList<CellFormat> collection)
	{
		int nColCount;
		Dictionary<int, object> dicFonts;

		if(collection == null )
		{
			throw new ArgumentNullException("collection");
		}

		nColCount = collection.Count;
		dicFonts = new Dictionary<int, object>();

		for(int i = 0; i < nColCount; i++)
		{
			CellFormat xf = collection[i];
			int nFontIndex = xf.GetFontIndex();

			// The dictionary serves as a set of the distinct font indexes used by the range.
			dicFonts[nFontIndex] = -1;
		}

		CellFormat first = collection[0];
		XlsWorkbook sourceWorkbook = first.GetWorkbook();
		XlsWorkbook thisWorkbook = (XlsWorkbook) FindParent(typeof(XlsWorkbook));
		return thisWorkbook.InnerFonts.AddRange(dicFonts.Keys, sourceWorkbook.InnerFonts);
	}

	/// <summary>
	/// Copies the format (and, first, its parent) into this collection and records the old and new index.
	/// </summary>
	private void MarkXF(CellFormat xf, Dictionary<int, int> dictRetStyle, Dictionary<int, int> dictRetFont, Dictionary<int, int> formatDict)
	{
		if (xf == null)
		{
			throw new ArgumentNullException("xf");
		}
		if (dictRetStyle == null)
		{
			throw new ArgumentNullException("dictRetStyle");
		}

		XlsCellFormatCollection owner = xf.GetParentCollection();
		int ixfp = xf.GetParentIndex();

		if (xf.HasParent())
		{
			// The parent is copied first so that its new index is known. The recursion ends at a
			// format without a parent.
			if (!dictRetStyle.ContainsKey(ixfp))
			{
				MarkXF(owner[ixfp], dictRetStyle, dictRetFont, formatDict);
			}
			ixfp = dictRetStyle[ixfp];
		}

		int ixf = xf.GetIndex();
		CellFormat copy = xf.Clone(this);
		int nFormatIndex = xf.GetRecord().GetFormatIndex();
		int fontIndex = xf.GetRecord().GetFontIndex();

		if (xf.HasParent())
		{
			copy.SetParentIndex(ixfp);
		}

		// dictRetFont must hold every font index that is used; otherwise the indexer throws
		// KeyNotFoundException.
		copy.GetRecord().SetFontIndex((ushort)dictRetFont[fontIndex]);

		// A number-format index not in the map is left unchanged on the copy.
		if (formatDict != null && formatDict.ContainsKey(nFormatIndex))
		{
			copy.GetRecord().SetFormatIndex((ushort)formatDict[nFormatIndex]);
		}

		copy = AddUnique(copy);
		// Add throws if ixf is already mapped. Callers check dictRetStyle before recursing, so
		// each source index is copied once.
		dictRetStyle.Add(ixf, copy.GetIndex());
	}

	/// <summary>
	/// Copies the formats of the range into this collection.
	/// Returns the old index to new index map.
	/// </summary>
	private Dictionary<int, int> AppendRange( IList<CellFormat> range, Dictionary<int, int> dictFont, Dictionary<int, int> formatDict )
	{
		if ( range == null )
		{
			throw new ArgumentNullException("range");
		}
		if ( dictFont == null )
		{
			throw new ArgumentNullException("dictFont");
		}
		if ( formatDict == null )
		{
			throw new ArgumentNullException("formatDict");
		}

		int arg24 = range.Count;
		Dictionary<int, int> dictRetStyle = new Dictionary<int, int>(arg24);
		int num = 0;
		while (num < arg24)
		{
			CellFormat xf = range[num];
			int index = xf.GetIndex();
			// Skips formats already copied earlier as the parent of another format in the range.
			if (!dictRetStyle.ContainsKey(index))
			{
				MarkXF(xf, dictRetStyle, dictFont, formatDict);
			}

			num++;
		}

		return dictRetStyle;
	}
}
