/*
 * Keeps a workbook's list of DocumentElement records and a lookup of equal items, so that an equal
 * record can be reused instead of stored twice. Adding, interning, replacing, compacting and
 * cloning each pass every stored item its list position through d() and keep m_uniqueItems in step
 * with InnerList. Merging copies records from another collection, remaps their font and format
 * numbers through maps built by the destination workbook's collections, and interns each copy.
 * Each merge or compaction returns an old-to-new position map for callers to apply elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Silverlight;

internal class XfCollection : CollectionExtended<DocumentElement>, ICloneParent
{
	/// <summary>
	/// Maps each registered item to itself under the element's default equality comparer, so a
	/// lookup with an equal but separate object yields the stored instance.
	/// </summary>
	private Dictionary<DocumentElement, DocumentElement> m_uniqueItems;

	internal XfCollection(ApplicationHost parentRecord, object parentObject)
		: base(parentRecord, parentObject)
	{
		m_uniqueItems = new Dictionary<DocumentElement, DocumentElement>();
	}

	public DocumentElement this[int index]
	{
		get
		{
			if (index < 0 || index >= Count)
				throw new ArgumentOutOfRangeException("index");

			return InnerList[index];
		}
	}

	/// <summary>
	/// Needs at least one item; on an empty collection the indexer throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	internal XlsWorkbook ParentWorkbook
	{
		get
		{
			return this[0].o();
		}
	}

	/// <summary>
	/// Returns the instance the caller must use from now on, which may be an already stored equal
	/// item rather than xf.
	/// </summary>
	public DocumentElement InternItem(DocumentElement xf)
	{
		if (xf == null)
			throw new ArgumentNullException("xf");

		bool add = true;
		if (m_uniqueItems.ContainsKey(xf))
		{
			DocumentElement original = xf;
			xf = m_uniqueItems[xf];
			// The stored match is reused unless the workbook is Version97to2003 and the match's
			// ag() lies from 1 to 14. For example, a match with ag() 20 is returned as is, while
			// under 97-2003 a match with ag() 5 causes xf itself to be appended as a second equal
			// entry.
			if (ParentWorkbook.Version != ExcelVersion.Version97to2003 || xf.ag() == 0 || xf.ag() >= 15)
			{
				add = false;
			}
			else
			{
				xf = original;
			}
		}
		else
		{
			// With an empty list, ParentWorkbook would throw, so the workbook is taken from the
			// new item.
			XlsWorkbook book = Count > 0 ? ParentWorkbook : xf.o();
			if (Count >= book.MaxXFCount)
			{
				throw new RecordException("Too many extended format records.");
			}
			m_uniqueItems.Add(xf, xf);
		}

		if (add)
		{
			// The position goes through ushort, so it wraps above 65535, for example 70000 becomes
			// 4464.
			xf.d((int)(ushort)List.Count);
			base.Add(xf);
		}

		return xf;
	}

	/// <summary>
	/// Unlike InternItem, this always appends, even when an equal item is registered, and it skips
	/// the MaxXFCount check.
	/// </summary>
	public DocumentElement AppendItem(DocumentElement Item)
	{
		if (Item == null)
			throw new ArgumentNullException("Item");

		if (!m_uniqueItems.ContainsKey(Item))
			m_uniqueItems.Add(Item, Item);

		Item.d((int)(ushort)List.Count);
		base.Add(Item);

		return Item;
	}

	/// <summary>
	/// Returns value's ag() directly when that slot already holds this very object; otherwise
	/// copies value into this collection, rewrites its av() through dictionary when a mapping
	/// exists, and interns the copy.
	/// </summary>
	public int RemapIndex(DocumentElement value, Dictionary<int, int> dictionary)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		if (dictionary == null)
		{
			throw new ArgumentNullException("dictionary");
		}
		int index = value.ag();
		if (index < this.Count && this[index] == value)
		{
			return index;
		}
		DocumentElement copy = value.a(this);
		int key = copy.av();
		if (dictionary.ContainsKey(key))
		{
			key = dictionary[key];
		}
		copy.e(key);
		copy = this.InternItem(copy);
		return copy.ag();
	}

	public Dictionary<int, int> MergeWorkbook(IList<DocumentElement> values, out Dictionary<int, int> colCollection)
	{
		if ((object)values == null)
		{
			throw new ArgumentNullException("values");
		}
		colCollection = null;
		// Merging a list into itself, or an empty list, yields null and leaves colCollection null.
		if ((object)values == this)
		{
			return null;
		}
		int count = values.Count;
		if (count == 0)
		{
			return null;
		}
		DocumentElement val = values[0];
		XlsWorkbook xlsWorkbook = val.o();
		XlsWorkbook parent = this.FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (parent == null)
		{
			throw new ArgumentNullException("values");
		}
		XlsFontsCollection val2 = parent.InnerFonts;
		// The font map returned here doubles as the out value, so callers can remap fonts outside
		// this collection too.
		colCollection = val2.AddRange(xlsWorkbook.InnerFonts);
		Dictionary<int, int> formats = parent.InnerFormats.a(xlsWorkbook.InnerFormats);
		return this.MergeEntries(values, colCollection, formats);
	}

	public Dictionary<int, int> MergeCollection(IList<DocumentElement> xfs)
	{
		if (xfs == null)
			throw new ArgumentNullException("xfs");

		var colCollection = MergeFonts(xfs);
		var dictionary = MergeFormats(xfs);
		return MergeEntries(xfs, colCollection, dictionary);
	}

	/// <summary>
	/// Collects the item at key and, while bj() is true, the chain reached through av(). The
	/// dictionary works as a visited set, so each key is added once and a loop in the chain ends.
	/// </summary>
	public void LoadEntry(Dictionary<int, object> dictionary, IList<DocumentElement> collection, int key)
	{
		if (dictionary == null)
		{
			throw new ArgumentNullException("dictionary");
		}
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		if (dictionary.ContainsKey(key))
		{
			return;
		}
		dictionary.Add(key, null);
		DocumentElement value = this[key];
		collection.Add(value);
		if (value.bj())
		{
			this.LoadEntry(dictionary, collection, value.av());
		}
	}

	/// <summary>
	/// Returns a new clone of the item at top whose right and bottom edges take their line style
	/// and color from the item at left, or from the item at left's av() when z() is false.
	/// </summary>
	public DocumentElement CopyBorderRange(int top, int left)
	{
		if (top < 0 || top >= this.Count)
		{
			throw new ArgumentOutOfRangeException("top");
		}
		if (left < 0 || left >= this.Count)
		{
			throw new ArgumentOutOfRangeException("left");
		}
		if (top == left)
		{
			return (DocumentElement)this[top].b0();
		}

		DocumentElement xf = this[top];
		DocumentElement xf2 = this[left];

		DocumentElement newXf = (DocumentElement)xf.b0();

		IBorder cBorder;
		IBorder rBorder;

		if (xf2.z())
		{
			cBorder = xf2.aq()[BordersLineType.EdgeRight];
			rBorder = xf2.aq()[BordersLineType.EdgeBottom];
		}
		else
		{
			DocumentElement tmpXF = this[xf2.av()];
			cBorder = tmpXF.aq()[BordersLineType.EdgeRight];
			rBorder = tmpXF.aq()[BordersLineType.EdgeBottom];
		}

		IBorder right = newXf.aq()[BordersLineType.EdgeRight];
		right.OColor.a(cBorder.OColor, true);
		right.LineStyle = cBorder.LineStyle;

		IBorder bottom = newXf.aq()[BordersLineType.EdgeBottom];
		bottom.OColor.a(rBorder.OColor, true);
		bottom.LineStyle = rBorder.LineStyle;

		return newXf;
	}

	/// <summary>
	/// Drops the item at position fonts and renumbers the rest, returning a map from old positions
	/// to new ones; an out-of-range position returns null.
	/// </summary>
	public Dictionary<int, int> CompactUnused(int fonts)
	{
		int count = this.Count;
		if (fonts < 0 || fonts >= count)
		{
			return null;
		}

		SortedList<int, DocumentElement> list = new SortedList<int, DocumentElement>();
		DocumentElement removedXf = this[fonts];
		m_uniqueItems.Remove(removedXf);
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		InnerList[fonts] = null;
		// Anything that pointed at the dropped item is sent to position 0.
		dictionary[fonts] = 0;

		for (int i = 0; i < count; i++)
		{
			// Items whose av() pointed at the dropped item are reset with e(0) and be() and taken
			// out of the lookup, because their equality may now match another item.
			DocumentElement xf1 = this[i];
			if (xf1 == null || xf1.av() != fonts)
			{
				continue;
			}
			m_uniqueItems.Remove(xf1);
			xf1.e(0);
			xf1.be();
			list.Add(i, null);
		}

		int listCount = list.Count;
		IList<int> keys = list.Keys;
		for (int i = 0; i < listCount; i++)
		{
			int key = keys[i];
			DocumentElement xf = this[key];
			if (xf == null)
			{
				continue;
			}
			DocumentElement existing;
			// A reset item that now equals a registered one is dropped, and its position is later
			// mapped to the survivor.
			if (m_uniqueItems.TryGetValue(xf, out existing))
			{
				list[key] = existing;
				InnerList[key] = null;
			}
			else
			{
				m_uniqueItems.Add(xf, xf);
				list[key] = xf;
			}
		}

		count = this.Count;
		int removed = 0;
		// Nulled slots shift later items down, for example removing position 2 of 5 maps 0, 1, 3
		// and 4 to 0, 1, 2 and 3.
		for (int i = 0; i < count; i++)
		{
			DocumentElement xf3 = this[i];
			if (xf3 == null)
			{
				removed++;
				continue;
			}
			int newIndex = i - removed;
			dictionary.Add(i, newIndex);
			xf3.d((ushort)newIndex);
		}

		keys = list.Keys;
		// Runs after renumbering so that ag() of each kept or matched survivor is read in its
		// final form.
		for (int j = 0; j < listCount; j++)
		{
			int key = keys[j];
			DocumentElement src = list[key];
			dictionary[key] = src.ag();
		}

		for (int i = 0; i < count; i++)
		{
			DocumentElement xf2 = this[i];
			if (xf2 == null)
			{
				continue;
			}
			int parentIndex = xf2.av();
			// An av() of 0x0fff is left unchanged.
			if (parentIndex == 0x0fff || !dictionary.ContainsKey(parentIndex))
			{
				continue;
			}
			xf2.e((ushort)dictionary[parentIndex]);
		}

		// Slots are removed only now, since the loops above address items by their old positions.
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

	public override object Clone(object context)
	{
		if (context == null)
		{
			throw new ArgumentNullException("context");
		}
		XfCollection copy = (XfCollection)base.Clone(context);
		List<DocumentElement> list = copy.InnerList;
		int i = 0;
		int count = list.Count;
		while (i < count)
		{
			DocumentElement val = list[i];
			if (!m_uniqueItems.ContainsKey(val))
			{
				m_uniqueItems.Add(val, val);
			}
			// Each copied item gets its position in the copied list.
			val.d(i);
			++i;
		}
		return copy;
	}

	public void ShiftFrom(int rowIndex)
	{
		if (this.Count <= 0)
		{
			return;
		}
		XlsWorkbook xlsWorkbook = this[0].o();
		int maxXFCount = xlsWorkbook.MaxXFCount;
		List<DocumentElement> innerList = this.InnerList;
		int num = innerList.Count;
		if (num >= rowIndex)
		{
			// For example, 10 items and rowIndex 4 remove 6 items starting at position 3, leaving
			// 4.
			innerList.RemoveRange(rowIndex - 1, num - rowIndex);
		}
		int index = 0;
		int count = this.Count;
		while (index < count)
		{
			DocumentElement xf = innerList[index];
			// Items whose av() equals MaxXFCount are pointed at rowIndex before the workbook
			// updates its indexes.
			if (xf.av() == maxXFCount)
			{
				xf.e(rowIndex);
			}
			++index;
		}
		xlsWorkbook.UpdateXFIndexes(rowIndex);
	}

	internal void ReplaceAt(int index, DocumentElement xf)
	{
		if (index >= this.Count)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		if (xf == null)
		{
			throw new ArgumentNullException("xf");
		}
		DocumentElement xf2 = this[index];
		m_uniqueItems.Remove(xf2);
		this.InnerList[index] = xf;
		// Add throws ArgumentException if an equal item is already registered under another slot.
		this.m_uniqueItems.Add(xf, xf);
	}

	private Dictionary<int, int> MergeEntries(IList<DocumentElement> xfs, Dictionary<int, int> colCollection, Dictionary<int, int> xfCollection)
	{
		if ((object)xfs == null)
		{
			throw new ArgumentNullException("xfs");
		}
		if ((object)colCollection == null)
		{
			throw new ArgumentNullException("colCollection");
		}
		if ((object)xfCollection == null)
		{
			throw new ArgumentNullException("xfCollection");
		}
		int count = xfs.Count;
		Dictionary<int, int> dictionary = new Dictionary<int, int>(count);
		for (int num = 0; num < count; num++)
		{
			DocumentElement val = xfs[num];
			// Entries already mapped, which the recursion in MergeEntry can add, are skipped so
			// that each source record is copied once.
			int num2 = val.ag();
			if (!dictionary.ContainsKey(num2))
			{
				this.MergeEntry(val, dictionary, colCollection, xfCollection);
			}
		}
		return dictionary;
	}

	private void MergeEntry(DocumentElement xf, Dictionary<int, int> indxCollection, Dictionary<int, int> colCollection, Dictionary<int, int> fontCollection)
	{
		if (xf == null)
		{
			throw new ArgumentNullException("xf");
		}
		if (indxCollection == null)
		{
			throw new ArgumentNullException("xf");
		}
		XfCollection source = xf.u();
		int num2 = xf.av();
		// When bj() is true, the record reached through av() in the source collection is merged
		// first, so its new position is known before the copy refers to it.
		if (xf.bj())
		{
			if (!indxCollection.ContainsKey(num2))
			{
				this.MergeEntry(source[num2], indxCollection, colCollection, fontCollection);
			}
			num2 = indxCollection[num2];
		}

		int num = xf.ag();
		DocumentElement xf2 = xf.a(this);
		int format = xf.r().b();
		int font = xf.r().ab();
		if (xf.bj())
		{
			xf2.e(num2);
		}
		// The value from r().ab() must be a key of colCollection, otherwise KeyNotFoundException
		// is thrown; format values without a mapping are kept as they are.
		xf2.r().i((ushort)colCollection[font]);
		if (fontCollection != null && fontCollection.ContainsKey(format))
		{
			format = fontCollection[format];
			xf2.r().h((ushort)format);
		}
		xf2 = this.InternItem(xf2);
		// Maps the source record's ag() to the ag() of the interned instance, which can be an
		// existing equal record.
		indxCollection.Add(num, xf2.ag());
	}

	/// <summary>
	/// Passes only the distinct a7() values to AddRange. It needs a non-empty list, because xfs[0]
	/// supplies the source workbook.
	/// </summary>
	private Dictionary<int, int> MergeFonts(IList<DocumentElement> xfs)
	{
		if (xfs == null)
		{
			throw new ArgumentNullException("xfs");
		}
		Dictionary<int, object> dictionary = new Dictionary<int, object>();
		int count = xfs.Count;
		for (int index = 0; index < count; index++)
		{
			DocumentElement val = xfs[index];
			dictionary[val.a7()] = -1;
		}
		DocumentElement first = xfs[0];
		XlsWorkbook xlsWorkbook = first.o();
		XlsWorkbook xlsWorkbook2 = (XlsWorkbook)this.FindParent(typeof(XlsWorkbook));
		XlsFontsCollection xlsFontsCollection = xlsWorkbook2.InnerFonts;
		return xlsFontsCollection.AddRange((ICollection<int>)dictionary.Keys, xlsWorkbook.InnerFonts);
	}

	protected override void OnClearComplete()
	{
		// Clears the lookup together with the list so that later interning doesn't match items
		// that are no longer stored.
		m_uniqueItems.Clear();
	}

	private Dictionary<int, int> MergeFormats(IList<DocumentElement> xfs)
	{
		int count;
		if (xfs == null)
		{
			throw new ArgumentNullException("xfs");
		}
		count = xfs.Count;
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		if (count == 0)
		{
			return dictionary;
		}
		for (int i = 0; i < count; i++)
		{
			DocumentElement xf = xfs[i];
			// Like MergeFonts, it gathers the distinct bm() values as keys, and the -1 values are
			// placeholders.
			dictionary[xf.bm()] = -1;
		}
		DocumentElement xf2 = xfs[0];
		XlsWorkbook line = xf2.o();
		XlsWorkbook book2 = this.FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		FormatCollection formats = book2.InnerFormats;
		return formats.a((IDictionary)dictionary, line.InnerFormats);
	}
}
