/*
 * Keeps a workbook's list of cell-format records in order, with each record's stored index
 * matching its list position, plus a dictionary that finds an equal record already held, so an
 * equal format can be reused instead of stored twice. New formats go in through Register, which
 * also counts uses per index in the workbook. The merge methods copy records from another
 * workbook: its fonts and formats are merged first, then each parent is registered before its
 * child so that parent indexes can be remapped. CompactIndexes and ShiftXfIndexes renumber the
 * list and return or apply the old-to-new index map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class XfCollection : CollectionExtended<ContentNode>, ICloneParent
{
	/// <summary>
	/// Maps a record to the first equal record registered. Key equality comes from ContentNode's
	/// Equals and GetHashCode, so an equal but distinct record finds the stored one.
	/// </summary>
	private Dictionary<ContentNode, ContentNode> m_dicArrays;

	#region Constructors
	internal XfCollection(ImplementationHost application, object parent)
		:
		base(application, parent)
	{
		m_dicArrays = new Dictionary<ContentNode, ContentNode>();
	}
	#endregion

	#region Methods
	/// <summary>
	/// Hides the base indexer so that an out-of-range index, negative or not, throws before
	/// InnerList is read.
	/// </summary>
	public new ContentNode this[int index]
	{
		get
		{
			if (index < 0 || index >= Count)
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ൟܩ泳镐闲馴男╷㩹曻஽ྀ䕃", 17));
			return this.InnerList[index];
		}
	}

	/// <summary>
	/// Read from the first item, so on an empty collection it throws through the indexer's bounds
	/// check.
	/// </summary>
	internal XlsWorkbook Workbook
	{
		get
		{
			return this[0].__n8527a891e224136950ff32ca();
		}
	}

	/// <summary>
	/// Returns the record that ends up in the list, which may be an earlier equal record rather
	/// than the one passed in, so callers must use the returned value.
	/// </summary>
	public ContentNode Register(ContentNode record)
	{
		bool isNew = true;
		ContentNode origRec = null;

		if (record == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("ຟ㧩汫鸭硯籱缳䕵ಷ㩹曻஽ྀ䕃", 19));

		// return an existing format if there is one
		if (m_dicArrays.ContainsKey(record))
		{
			origRec = record;
			record = m_dicArrays[record];
			// An equal record is reused unless the workbook is 97-2003 and the match's index is
			// between 1 and 14. In that case the caller's own record is appended as a second
			// entry.
			if (this.Workbook.Version != ExcelVersion.Version97to2003 || record.jgs() == 0 || record.jgs() >= 15)
			{
				isNew = false;
			}
			else
			{
				record = origRec;
			}
		}
		else
		{
			// With an empty collection there is no first item to ask, so the workbook comes from
			// the record itself.
			XlsWorkbook workbook = Count > 0 ? this.Workbook : record.__n8527a891e224136950ff32ca();
			if (this.Count >= workbook.MaxXFCount)
				throw new ApplicationException(RecordTableEnumerator.b("", 19));
			m_dicArrays.Add(record, record);
		}

		if (isNew)
		{
			// The record is given the position it is about to take, before it is appended.
			record.jgl((ushort)List.Count);
			base.Add(record);
		}

		XlsWorkbook book = record.__n8527a891e224136950ff32ca();
		int useCount;
		// Use counts are kept per index. For example, registering an equal record twice in a
		// non-97-2003 workbook adds it with count 1, then returns the same record and raises the
		// count to 2. A reused record's index is not given a new count entry if none exists.
		if (book.baqg.TryGetValue(record.jgs(), out useCount))
		{
			book.baqg[record.jgs()] = useCount + 1;
		}
		else if (isNew)
		{
			book.baqg.Add(record.jgs(), 1);
		}
		return record;
	}

	/// <summary>
	/// Always appends, even when an equal record is already held. The dictionary keeps pointing at
	/// the first one.
	/// </summary>
	public ContentNode AddUnique(ContentNode record)
	{
		if (record == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("ຟ㧩汫鸭硯", 10));
		if (!m_dicArrays.ContainsKey(record))
			m_dicArrays.Add(record, record);
		record.jgl((ushort)List.Count);
		base.Add(record);
		return record;
	}

	public int ResolveIndex(ContentNode record, Dictionary<int, int> dicMovedRecords)
	{
		if (record == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		if (dicMovedRecords == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

		// When the record already sits at its stored index in this collection, by reference, that
		// index is returned without any copying.
		int num = record.jgs();
		if (num < this.Count && (object)this[num] == (object)record)
		{
			return num;
		}

		// Otherwise the record is copied into this collection, its parent index is moved through
		// the caller's map if listed, and the copy is registered. The result may be an existing
		// equal record's index.
		ContentNode clone = record.__n5feceb66ffc86f38d952786c(this);
		int parentIndex = clone.jgu();
		if (dicMovedRecords.ContainsKey(parentIndex))
			parentIndex = dicMovedRecords[parentIndex];
		clone.jgv(parentIndex);
		clone = this.Register(clone);
		return clone.jgs();
	}

	/// <summary>
	/// Merges the source workbook's full font and format sets, unlike MergeCollections, which takes
	/// only those the records use. Returns null when the list is this collection or is empty.
	/// </summary>
	public Dictionary<int, int> MergeStyles(IList<ContentNode> records, out Dictionary<int, int> dicFonts)
	{
		if (records == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		dicFonts = null;

		if ((object)records == (object)this)
			return null;
		if (records.Count == 0)
			return null;

		XlsWorkbook source = records[0].__n8527a891e224136950ff32ca();
		XlsWorkbook wb = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (wb == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

		dicFonts = wb.InnerFonts.AddRange(source.InnerFonts);
		Dictionary<int, int> dicFormats = wb.InnerFormats.aswq(source.InnerFormats);
		return this.MergeRecords(records, dicFonts, dicFormats);
	}

	public Dictionary<int, int> MergeCollections(IList<ContentNode> records)
	{
		if (records == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		Dictionary<int, int> dicFonts = this.MergeFonts(records);
		Dictionary<int, int> dicFormats = this.MergeFormats(records);
		return this.MergeRecords(records, dicFonts, dicFormats);
	}

	/// <summary>
	/// Walks depth-first from index up the parent chain while jgx() is true. The formats dictionary
	/// only marks indexes already visited (its values stay null), so a shared parent is collected
	/// once.
	/// </summary>
	public void CollectDependencies(Dictionary<int, object> formats, IList<ContentNode> records, int index)
	{
		if (formats == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("ๆऔɖઘଚǜ轞ᖠᚢᛤ๦ேనⱪ⵬Ɱ⵰⵲⵴⵶⵸⵺⵼", 13));
		if (records == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("ๆऔɖઘଚǜ轞ᖠᚢᛤ๦ேనⱪ⵬Ɱ⵰⵲⵴⵶⵸⵺⵼", 13));
		if (formats.ContainsKey(index))
			return;

		formats.Add(index, null);
		ContentNode record = this[index];
		records.Add(record);
		if (record.jgx())
			this.CollectDependencies(formats, records, record.jgu());
	}

	/// <summary>
	/// Returns a copy of the source record whose right and bottom edges (colour and line style)
	/// come from the border record. When jgu() points to a parent, for example because
	/// __nb7a56873cd771f2c446d369b() is false, they come from that parent instead.
	/// </summary>
	public ContentNode CopyBorderStyles(int sourceIndex, int borderIndex)
	{
		if (sourceIndex >= this.Count || sourceIndex < 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ຜऄɦઐ଄", 19));
		if (borderIndex >= this.Count || borderIndex < 0)
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ຜऄɦઐ଄", 19));
		if (sourceIndex == borderIndex)
			return (ContentNode)this[sourceIndex].jhm();

		ContentNode source = this[sourceIndex];
		ContentNode borderSource = this[borderIndex];
		ContentNode result = (ContentNode)source.jhm();
		IBorder right;
		IBorder bottom;
		if (borderSource.__nb7a56873cd771f2c446d369b())
		{
			right = borderSource.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
			bottom = borderSource.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
		}
		else
		{
			ContentNode parent = this[borderSource.jgu()];
			right = parent.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
			bottom = parent.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
		}

		IBorder border = result.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
		border.OColor.aqj(right.OColor, true);
		border.LineStyle = right.LineStyle;
		border = result.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
		border.OColor.aqj(bottom.OColor, true);
		border.LineStyle = bottom.LineStyle;
		return result;
	}

	/// <summary>
	/// Removes the record at index and returns a map from old to new positions. The removed index
	/// maps to 0.
	/// </summary>
	public Dictionary<int, int> CompactIndexes(int index)
	{
		int count = this.Count;
		if (index < 0 || index > count)
			return null;

		SortedList<int, ContentNode> removed = new SortedList<int, ContentNode>();
		ContentNode record = this[index];
		m_dicArrays.Remove(record);
		Dictionary<int, int> result = new Dictionary<int, int>();
		InnerList[index] = null;
		result[index] = 0;

		// Children of the removed record are pointed at 0 and reset with jhj(). They are taken out
		// of the dictionary because their content changed.
		for (int i = 0; i < count; i++)
		{
			record = this[i];
			if (record != null && record.jgu() == index)
			{
				m_dicArrays.Remove(record);
				record.jgv(0);
				record.jhj();
				removed.Add(i, null);
			}
		}

		int removedCount = removed.Count;
		IList<int> keys = removed.Keys;
		for (int i = 0; i < removedCount; i++)
		{
			int key = keys[i];
			record = this[key];
			if (record == null)
				continue;

			ContentNode existing;
			// A reset child that now equals an existing record is dropped, and its position is
			// redirected to that record. Otherwise it is stored again as itself.
			if (m_dicArrays.TryGetValue(record, out existing))
			{
				removed[key] = existing;
				InnerList[key] = null;
			}
			else
			{
				m_dicArrays.Add(record, record);
				removed[key] = record;
			}
		}

		count = this.Count;
		int nullCount = 0;
		// New position is the old one minus the null slots before it. For example, with five
		// records where slots 1 and 3 are null, record 2 becomes 1 and record 4 becomes 2.
		for (int i = 0; i < count; i++)
		{
			record = this[i];
			if (record == null)
			{
				nullCount++;
				continue;
			}
			int newIndex = i - nullCount;
			result.Add(i, newIndex);
			record.jgl((ushort)newIndex);
		}

		// Runs after renumbering, so a dropped child's entry picks up the final index of the
		// record that replaced it.
		keys = removed.Keys;
		for (int i = 0; i < removedCount; i++)
		{
			int key = keys[i];
			record = removed[key];
			result[key] = record.jgs();
		}

		for (int i = 0; i < count; i++)
		{
			record = this[i];
			if (record == null)
				continue;
			int parentIndex = record.jgu();
			if (parentIndex == 4095 || !result.ContainsKey(i))
				continue;
			record.jgv((ushort)result[parentIndex]);
		}

		// Nulls are removed only after every index and parent has been remapped. Removing them
		// earlier would shift positions that the map still relies on.
		for (int i = 0; i < count; i++)
		{
			record = this[i];
			if (record == null)
			{
				InnerList.RemoveAt(i);
				count--;
				i--;
			}
		}
		return result;
	}

	#region ICloneParent Members
	/// <summary>
	/// Each record in the copy gets its position in the copied list through jgl.
	/// </summary>
	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ๆऔɖઘଚǜ轞ᖠᚢᛤ๦ேనⱪ⵬Ɱ⵰⵲⵴", 0));
		}
		XfCollection collection = (XfCollection)base.Clone(parent);
		List<ContentNode> innerList = collection.InnerList;
		int count = innerList.Count;
		for (int i = 0; i < count; i++)
		{
			ContentNode record = innerList[i];
			if (!m_dicArrays.ContainsKey(record))
				m_dicArrays.Add(record, record);
			record.jgl(i);
		}
		return collection;
	}
	#endregion

	public void ShiftXfIndexes(int index)
	{
		if (Count <= 0)
		{
			return;
		}
		XlsWorkbook workbook = this[0].__n8527a891e224136950ff32ca();
		int maxXFCount = workbook.MaxXFCount;
		List<ContentNode> innerList = this.InnerList;
		int num = innerList.Count;
		if (num >= index)
		{
			// Removes num minus index entries, starting at position index minus 1.
			innerList.RemoveRange(index - 1, num - index);
		}
		int num2 = Count;
		for (int j = 0; j < num2; j++)
		{
			ContentNode record = innerList[j];
			// Records whose parent value equals MaxXFCount are re-pointed at index, before the
			// workbook updates its own references.
			if (record.jgu() == maxXFCount)
			{
				record.jgv(index);
			}
		}
		workbook.UpdateXFIndexes(index);
	}

	/// <summary>
	/// Sets one item with specified index.
	/// </summary>
	/// <param name="index">Index to change.</param>
	/// <param name="item"></param>
	internal void ReplaceAt(int index, ContentNode item)
	{
		if (index >= this.Count)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ເऀɂ઄ଆʈ轘ᖞᚠᛢ๤ದℨⱪ⵬Ɱ⵰⵲⵴⵶⵸⵺⵼", 6));
		}
		if (item == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		//remove old
		ContentNode recordAt = this[index];
		// Keeps the dictionary in step with the slot. Dictionary.Add throws if an equal record is
		// already a key.
		m_dicArrays.Remove(recordAt);
		// insert new
		InnerList[index] = item;
		m_dicArrays.Add(item, item);
	}

	private Dictionary<int, int> MergeRecords(IList<ContentNode> records, Dictionary<int, int> dicFonts, Dictionary<int, int> dicFormats)
	{
		if (records == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		if (dicFonts == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		if (dicFormats == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));

		int count = records.Count;
		Dictionary<int, int> result = new Dictionary<int, int>(count);
		for (int i = 0; i < count; i++)
		{
			ContentNode record = records[i];
			int index = record.jgs();
			// Skips records already added, for example as the parent of an earlier record in the
			// list.
			if (!result.ContainsKey(index))
				this.MergeRecord(record, result, dicFonts, dicFormats);
		}
		return result;
	}

	private void MergeRecord(ContentNode record, Dictionary<int, int> dicResult, Dictionary<int, int> dicFonts, Dictionary<int, int> dicFormats)
	{
		if (record == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		if (dicResult == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

		XfCollection source = record.jgw();
		int parentIndex = record.jgu();
		// The parent is merged first, recursively, so its new index is known before the child is
		// copied.
		if (record.jgx())
		{
			if (!dicResult.ContainsKey(parentIndex))
				this.MergeRecord(source[parentIndex], dicResult, dicFonts, dicFormats);
			parentIndex = dicResult[parentIndex];
		}

		int oldIndex = record.jgs();
		ContentNode clone = record.__n5feceb66ffc86f38d952786c(this);
		int formatIndex = record.jgt().acxu();
		int fontIndex = record.jgt().acxs();
		if (record.jgx())
			clone.jgv(parentIndex);
		// Every font index must be in dicFonts, or the lookup throws. Format indexes missing from
		// dicFormats are left unchanged.
		clone.jgt().acxt((ushort)dicFonts[fontIndex]);
		if (dicFormats != null && dicFormats.ContainsKey(formatIndex))
		{
			formatIndex = dicFormats[formatIndex];
			clone.jgt().acxv((ushort)formatIndex);
		}

		clone = this.Register(clone);
		dicResult.Add(oldIndex, clone.jgs());
	}

	private Dictionary<int, int> MergeFonts(IList<ContentNode> records)
	{
		if (records == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

		// Only the keys are used. They form the set of font indexes the records refer to.
		Dictionary<int, object> fonts = new Dictionary<int, object>();
		int count = records.Count;
		for (int i = 0; i < count; i++)
		{
			ContentNode record = records[i];
			fonts[record.jgg()] = -1;
		}

		XlsWorkbook source = records[0].__n8527a891e224136950ff32ca();
		XlsWorkbook workbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
		return workbook.InnerFonts.AddRange((ICollection<int>)fonts.Keys, source.InnerFonts);
	}

	protected override void OnClearComplete()
	{
		// Keeps lookups from finding records that are no longer in the list.
		this.m_dicArrays.Clear();
	}

	private Dictionary<int, int> MergeFormats(IList<ContentNode> records)
	{
		if (records == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

		int count = records.Count;
		Dictionary<int, int> formats = new Dictionary<int, int>();
		// An empty list gives an empty map, before records[0] would be read.
		if (count == 0)
			return formats;

		for (int i = 0; i < records.Count; i++)
		{
			ContentNode record = records[i];
			formats[record.__neb624dbe56eb6620ae62080c()] = -1;
		}

		XlsWorkbook source = records[0].__n8527a891e224136950ff32ca();
		XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		FormatsCollection innerFormats = workbook.InnerFormats;
		return innerFormats.aswq((IDictionary)formats, source.InnerFormats);
	}
	#endregion
}
