/*
 * Keeps a workbook's extended-format records in an indexed list, with a cache that maps each
 * record to the stored equal instance, so adding a record equal to one already held can reuse that
 * instance instead of appending a copy. AttachItem is the common entry point: MapIndex,
 * UpdateIndex and so ImportItems and BuildIndexMap all copy records into this collection and pass
 * the copies through it. Import first merges fonts and number formats from the source workbook,
 * then copies each record parent-first, building maps from old index to new. CompactIndexes
 * deletes one record, merges children that become equal, renumbers the rest and returns the
 * old-to-new index map.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;

internal class XlsFormatCollection : CollectionExtended<RecordBase2>, ICloneParent
{
	internal XlsFormatCollection(DataRecord data, object parent) : base(data, parent)
	{
		this.recordCache = new Dictionary<RecordBase2, RecordBase2>();
	}

	/// <summary>
	/// Range-checked read; a slot that CompactIndexes has set to null is returned as null while
	/// that method runs.
	/// </summary>
	public RecordBase2 this[int index]
	{
		get
		{
			bool flag = index < 0;
			if (flag)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			bool flag2 = index >= base.Count;
			if (flag2)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return (RecordBase2)base.InnerList[index];
		}
	}

	/// <summary>
	/// Read from the first record, so the collection must not be empty.
	/// </summary>
	internal XlsWorkbook Workbook
	{
		get
		{
			return this[0].__n8527a891e224136950ff32ca();
		}
	}

	/// <summary>
	/// Adds a record unless an equal one is cached, and returns the instance that is kept, which
	/// callers must use in place of the argument. Each call raises the count in the workbook's badr
	/// table for the kept record's jba() key. A new record is numbered by jat with the list length:
	/// with 20 records it is numbered 20, appended, and a missing badr[20] is set to 1.
	/// </summary>
	public RecordBase2 AttachItem(RecordBase2 record)
	{
		bool flag = record == null;
		if (flag)
		{
			throw new ArgumentNullException("record");
		}
		bool isNew = true;
		bool flag2 = !this.recordCache.ContainsKey(record);
		if (flag2)
		{
			// On an empty collection the workbook is taken from the record itself, since the
			// Workbook property needs a first record.
			XlsWorkbook workbook = (this.Count > 0) ? this.Workbook : record.__n8527a891e224136950ff32ca();
			bool flag3 = this.Count >= workbook.MaxXFCount;
			if (flag3)
			{
				throw new ApplicationException("Total Number of Extended Format Records > 4094!");
			}
			this.recordCache.Add(record, record);
		}
		else
		{
			RecordBase2 original = record;
			record = this.recordCache[record];
			// In the 97-2003 format, a cached match whose jba() is nonzero and below 15 is not
			// reused, and the argument is appended as a new record.
			bool flag4 = this.Workbook.Version == ExcelVersion.Version97to2003 && record.jba() != 0 && record.jba() < 15;
			if (flag4)
			{
				record = original;
			}
			else
			{
				isNew = false;
			}
		}
		int num;
		if (isNew)
		{
			record.jat((int)((ushort)this.List.Count));
			base.Add(record);
			int key = record.jba();
			bool flag5 = record.__n8527a891e224136950ff32ca().badr.TryGetValue(key, out num);
			if (flag5)
			{
				record.__n8527a891e224136950ff32ca().badr[key] = num + 1;
			}
			else
			{
				record.__n8527a891e224136950ff32ca().badr.Add(key, 1);
			}
		}
		else
		{
			// A reused record only raises an existing badr count and never creates one.
			int key2 = record.jba();
			bool flag6 = record.__n8527a891e224136950ff32ca().badr.TryGetValue(key2, out num);
			if (flag6)
			{
				record.__n8527a891e224136950ff32ca().badr[key2] = num + 1;
			}
		}
		return record;
	}

	/// <summary>
	/// Unlike AttachItem, this always appends, with no limit check and no reuse of an equal cached
	/// record; the cache entry is added only when none exists.
	/// </summary>
	public RecordBase2 AppendItem(RecordBase2 record)
	{
		bool flag = record == null;
		if (flag)
		{
			throw new ArgumentNullException("record");
		}
		bool flag2 = !this.recordCache.ContainsKey(record);
		if (flag2)
		{
			this.recordCache.Add(record, record);
		}
		record.jat((int)((ushort)this.List.Count));
		base.Add(record);
		return record;
	}

	/// <summary>
	/// Returns the record's index if it already sits at that index in this collection. Otherwise it
	/// copies the record into this collection, rewrites the copy's jbc through indices when a
	/// mapping exists, and attaches it, so the result may be the index of an existing equal record.
	/// </summary>
	public int MapIndex(RecordBase2 record, Dictionary<int, int> indices)
	{
		bool flag = record == null;
		if (flag)
		{
			throw new ArgumentNullException("record");
		}
		bool flag2 = indices == null;
		if (flag2)
		{
			throw new ArgumentNullException("indices");
		}
		int index = record.jba();
		int count = this.Count;
		bool flag3 = count > index && (object)this[index] == (object)record;
		if (flag3)
		{
			return index;
		}
		RecordBase2 copy = record.__n5feceb66ffc86f38d952786c(this);
		int parentIndex = copy.jbc();
		bool flag4 = indices.ContainsKey(parentIndex);
		if (flag4)
		{
			parentIndex = indices[parentIndex];
		}
		copy.jbd(parentIndex);
		copy = this.AttachItem(copy);
		return copy.jba();
	}

	/// <summary>
	/// Merges the source workbook's whole font and format tables, then copies the records. It
	/// returns null, with fontIndices null, when records is this collection or is empty. The source
	/// workbook is taken from the first record.
	/// </summary>
	public Dictionary<int, int> ImportItems(IList<RecordBase2> records, out Dictionary<int, int> fontIndices)
	{
		bool flag = records == null;
		if (flag)
		{
			throw new ArgumentNullException("records");
		}
		fontIndices = null;
		bool flag2 = (object)records == (object)this;
		if (flag2)
		{
			return null;
		}
		int count = records.Count;
		bool flag3 = count == 0;
		if (flag3)
		{
			return null;
		}
		XlsWorkbook sourceWorkbook = records[0].__n8527a891e224136950ff32ca();
		XlsWorkbook workbook = base.FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		bool flag4 = workbook == null;
		if (flag4)
		{
			// Thrown when no parent XlsWorkbook is found, although the parameter name does not
			// match any argument.
			throw new ArgumentNullException("workbook");
		}
		fontIndices = workbook.InnerFonts.AddRange(sourceWorkbook.InnerFonts);
		Dictionary<int, int> formatIndices = workbook.InnerFormats.asne(sourceWorkbook.InnerFormats);
		return this.UpdateIndices(records, fontIndices, formatIndices);
	}

	/// <summary>
	/// Like ImportItems, but only the fonts and formats that the records refer to are merged.
	/// Records must not be empty, because ImportFonts reads records[0].
	/// </summary>
	public Dictionary<int, int> BuildIndexMap(IList<RecordBase2> records)
	{
		bool flag = records == null;
		if (flag)
		{
			throw new ArgumentNullException("records");
		}
		Dictionary<int, int> fonts = this.ImportFonts(records);
		Dictionary<int, int> formats = this.ImportFormats(records);
		return this.UpdateIndices(records, fonts, formats);
	}

	/// <summary>
	/// Depth-first walk that adds the record at index, then follows jbc while jbf() is true. The
	/// visited map stops a repeated index. Example: record 30 with jbf() true and jbc() 5, and
	/// record 5 with jbf() false, adds records 30 and 5.
	/// </summary>
	public void CollectItems(Dictionary<int, object> visited, IList<RecordBase2> records, int index)
	{
		bool flag = visited == null;
		if (flag)
		{
			throw new ArgumentNullException("visited");
		}
		bool flag2 = records == null;
		if (flag2)
		{
			throw new ArgumentNullException("records");
		}
		bool flag3 = visited.ContainsKey(index);
		if (!flag3)
		{
			visited.Add(index, null);
			RecordBase2 record = this[index];
			records.Add(record);
			bool flag4 = record.jbf();
			if (flag4)
			{
				this.CollectItems(visited, records, record.jbc());
			}
		}
	}

	/// <summary>
	/// Returns a copy of the record at index, made by jbu, with the right and bottom edges taken
	/// from the record at exceptIndex. The source record's own borders are used when its
	/// __nb7a56873cd771f2c446d369b() is true, and its parent's borders otherwise. Only color and
	/// line style are copied.
	/// </summary>
	public RecordBase2 MergeBorders(int index, int exceptIndex)
	{
		bool flag = index >= this.Count || index < 0;
		if (flag)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		bool flag2 = exceptIndex >= this.Count || exceptIndex < 0;
		if (flag2)
		{
			throw new ArgumentOutOfRangeException("exceptIndex");
		}
		bool flag3 = index == exceptIndex;
		if (flag3)
		{
			return (RecordBase2)this[index].jbu();
		}
		RecordBase2 target = this[index];
		RecordBase2 source = this[exceptIndex];
		RecordBase2 result = (RecordBase2)target.jbu();
		IBorder rightBorder;
		IBorder bottomBorder;
		bool flag4 = source.__nb7a56873cd771f2c446d369b();
		if (flag4)
		{
			rightBorder = source.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
			bottomBorder = source.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
		}
		else
		{
			RecordBase2 parent = this[source.jbc()];
			rightBorder = parent.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
			bottomBorder = parent.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
		}
		IBorder border = result.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
		border.OColor.apc(rightBorder.OColor, true);
		border.LineStyle = rightBorder.LineStyle;
		border = result.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
		border.OColor.apc(bottomBorder.OColor, true);
		border.LineStyle = bottomBorder.LineStyle;
		return result;
	}

	/// <summary>
	/// Removes the record at index and returns a map from each old index to its new one, or null
	/// when index is out of range. The removed index maps to 0. Slots are set to null first and
	/// dropped only at the end, so positions stay stable during the renumbering passes.
	/// </summary>
	public Dictionary<int, int> CompactIndexes(int index)
	{
		int count = this.Count;
		bool flag = index < 0 || index >= count;
		if (flag)
		{
			return null;
		}
		SortedList<int, RecordBase2> pending = new SortedList<int, RecordBase2>();
		RecordBase2 record = this[index];
		this.recordCache.Remove(record);
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		base.InnerList[index] = null;
		dictionary[index] = 0;
		// Children of the removed record are given parent 0 and jbr() is called on them. They are
		// taken out of the cache because these changes can make them equal to other records.
		for (int i = 0; i < count; i++)
		{
			record = this[i];
			bool flag2 = record != null && record.jbc() == index;
			if (flag2)
			{
				this.recordCache.Remove(record);
				record.jbd(0);
				record.jbr();
				pending.Add(i, null);
			}
		}
		int pendingCount = pending.Count;
		IList<int> keys = pending.Keys;
		for (int j = 0; j < pendingCount; j++)
		{
			int position = keys[j];
			record = this[position];
			bool flag3 = record == null;
			if (flag3)
			{
				continue;
			}
			RecordBase2 existing;
			// A changed child that now equals a cached record is dropped and mapped to that
			// record.
			bool flag4 = this.recordCache.TryGetValue(record, out existing);
			if (flag4)
			{
				pending[position] = existing;
				base.InnerList[position] = null;
			}
			else
			{
				this.recordCache.Add(record, record);
				pending[position] = record;
			}
		}
		count = this.Count;
		int removed = 0;
		// New index is the old index minus the null slots before it. Example: with 5 records and
		// index 2 removed, 0→0, 1→1, 3→2, 4→3.
		for (int k = 0; k < count; k++)
		{
			record = this[k];
			bool flag5 = record == null;
			if (flag5)
			{
				removed++;
			}
			else
			{
				int newIndex = k - removed;
				dictionary.Add(k, newIndex);
				record.jat((int)((ushort)newIndex));
			}
		}
		// Children that were merged map to the index of the record they merged into, which was
		// renumbered above.
		keys = pending.Keys;
		for (int l = 0; l < pendingCount; l++)
		{
			int position2 = keys[l];
			record = pending[position2];
			dictionary[position2] = record.jba();
		}
		// Parents are rewritten through the map; a parent value of 4095 is left as is.
		for (int m = 0; m < count; m++)
		{
			record = this[m];
			bool flag6 = record == null;
			if (!flag6)
			{
				int parentIndex = record.jbc();
				bool flag7 = parentIndex != 4095 && dictionary.ContainsKey(m);
				if (flag7)
				{
					record.jbd((int)((ushort)dictionary[parentIndex]));
				}
			}
		}
		// Removing at n shifts later items down, so n and count are stepped back to revisit the
		// slot.
		for (int n = 0; n < count; n++)
		{
			record = this[n];
			bool flag8 = record == null;
			if (flag8)
			{
				base.InnerList.RemoveAt(n);
				count--;
				n--;
			}
		}
		return dictionary;
	}

	/// <summary>
	/// After the base clone, each record in the cloned list is renumbered by its position through
	/// jat.
	/// </summary>
	public override object Clone(object parent)
	{
		bool flag = parent == null;
		if (flag)
		{
			throw new ArgumentNullException("parent");
		}
		XlsFormatCollection collection = (XlsFormatCollection)base.Clone(parent);
		List<RecordBase2> innerList = collection.InnerList;
		int i = 0;
		int count = innerList.Count;
		while (i < count)
		{
			RecordBase2 record = innerList[i];
			bool flag2 = !this.recordCache.ContainsKey(record);
			if (flag2)
			{
				this.recordCache.Add(record, record);
			}
			record.jat(i);
			i++;
		}
		return collection;
	}

	/// <summary>
	/// Trims the list when it holds at least newCount records. It then moves records whose jbc
	/// equals MaxXFCount to newCount and has the workbook update XF indexes to match. It does
	/// nothing on an empty collection.
	/// </summary>
	public void ShiftXfIndexes(int newCount)
	{
		bool flag = this.Count <= 0;
		if (flag)
		{
			return;
		}
		XlsWorkbook xlsWorkbook = this[0].__n8527a891e224136950ff32ca();
		int maxXFCount = xlsWorkbook.MaxXFCount;
		List<RecordBase2> innerList = base.InnerList;
		int count = innerList.Count;
		bool flag2 = count >= newCount;
		if (flag2)
		{
			innerList.RemoveRange(newCount - 1, count - newCount);
		}
		int i = 0;
		int count2 = this.Count;
		while (i < count2)
		{
			RecordBase2 record = innerList[i];
			bool flag3 = record.jbc() == maxXFCount;
			if (flag3)
			{
				record.jbd(newCount);
			}
			i++;
		}
		xlsWorkbook.UpdateXFIndexes(newCount);
	}

	/// <summary>
	/// Keeps the cache in step with the list. Dictionary.Add throws if an equal item is already
	/// cached. A negative index is rejected by the indexer.
	/// </summary>
	internal void ReplaceAt(int index, RecordBase2 item)
	{
		bool flag = index >= base.Count;
		if (flag)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		bool flag2 = item == null;
		if (flag2)
		{
			throw new ArgumentNullException("item");
		}
		RecordBase2 record = this[index];
		this.recordCache.Remove(record);
		base.InnerList[index] = item;
		this.recordCache.Add(item, item);
	}

	/// <summary>
	/// Copies each record once, keyed by its jba(), and returns the map from old index to new.
	/// UpdateIndex may already have mapped a record while handling a child.
	/// </summary>
	private Dictionary<int, int> UpdateIndices(IList<RecordBase2> records, Dictionary<int, int> fontIndices, Dictionary<int, int> cellIndices)
	{
		bool flag = records == null;
		if (flag)
		{
			throw new ArgumentNullException("records");
		}
		bool flag2 = fontIndices == null;
		if (flag2)
		{
			throw new ArgumentNullException("fontIndices");
		}
		bool flag3 = cellIndices == null;
		if (flag3)
		{
			throw new ArgumentNullException("cellIndices");
		}
		int count = records.Count;
		Dictionary<int, int> dictionary = new Dictionary<int, int>(count);
		for (int i = 0; i < count; i++)
		{
			RecordBase2 record = records[i];
			int index = record.jba();
			bool flag4 = !dictionary.ContainsKey(index);
			if (flag4)
			{
				this.UpdateIndex(record, dictionary, fontIndices, cellIndices);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Copies the parent first, recursively through the record's own collection from jbe(), so that
	/// the parent's new index is known before the child is copied. The font index must be present
	/// in fontIndices, or the lookup throws. The format index is rewritten only when it is mapped.
	/// </summary>
	private void UpdateIndex(RecordBase2 record, Dictionary<int, int> indices, Dictionary<int, int> fontIndices, Dictionary<int, int> cellIndices)
	{
		bool flag = record == null;
		if (flag)
		{
			throw new ArgumentNullException("record");
		}
		bool flag2 = indices == null;
		if (flag2)
		{
			throw new ArgumentNullException("indices");
		}
		XlsFormatCollection sourceCollection = record.jbe();
		int parentIndex = record.jbc();
		bool flag3 = record.jbf();
		if (flag3)
		{
			bool flag4 = !indices.ContainsKey(parentIndex);
			if (flag4)
			{
				this.UpdateIndex(sourceCollection[parentIndex], indices, fontIndices, cellIndices);
			}
			parentIndex = indices[parentIndex];
		}
		int index = record.jba();
		RecordBase2 copy = record.__n5feceb66ffc86f38d952786c(this);
		int formatKey = record.jbb().acpt();
		int fontKey = record.jbb().acpr();
		bool flag5 = record.jbf();
		if (flag5)
		{
			copy.jbd(parentIndex);
		}
		copy.jbb().acps((ushort)fontIndices[fontKey]);
		bool flag6 = cellIndices != null && cellIndices.ContainsKey(formatKey);
		if (flag6)
		{
			formatKey = cellIndices[formatKey];
			copy.jbb().acpu((ushort)formatKey);
		}
		copy = this.AttachItem(copy);
		indices.Add(index, copy.jba());
	}

	/// <summary>
	/// Collects the distinct jao() values of the records and merges only those fonts from the
	/// source workbook. Records must not be empty, because records[0] is read.
	/// </summary>
	private Dictionary<int, int> ImportFonts(IList<RecordBase2> records)
	{
		bool flag = records == null;
		if (flag)
		{
			throw new ArgumentNullException("records");
		}
		Dictionary<int, object> dictionary = new Dictionary<int, object>();
		int i = 0;
		int count = records.Count;
		while (i < count)
		{
			RecordBase2 record = records[i];
			dictionary[record.jao()] = -1;
			i++;
		}
		XlsWorkbook sourceWorkbook = records[0].__n8527a891e224136950ff32ca();
		XlsWorkbook workbook = (XlsWorkbook)base.FindParent(typeof(XlsWorkbook));
		XlsFontsCollection fonts = workbook.InnerFonts;
		return fonts.AddRange((ICollection<int>)dictionary.Keys, sourceWorkbook.InnerFonts);
	}

	/// <summary>
	/// Clears the cache together with the list, so that stale entries cannot be reused by
	/// AttachItem.
	/// </summary>
	protected override void OnClearComplete()
	{
		this.recordCache.Clear();
	}

	/// <summary>
	/// Collects the distinct format keys of the records and merges only those formats. It returns
	/// an empty map for no records.
	/// </summary>
	private Dictionary<int, int> ImportFormats(IList<RecordBase2> records)
	{
		bool flag = records == null;
		if (flag)
		{
			throw new ArgumentNullException("records");
		}
		int count = records.Count;
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		bool flag2 = count == 0;
		if (flag2)
		{
			return dictionary;
		}
		for (int i = 0; i < records.Count; i++)
		{
			RecordBase2 record = records[i];
			dictionary[record.__neb624dbe56eb6620ae62080c()] = -1;
		}
		XlsWorkbook sourceWorkbook = records[0].__n8527a891e224136950ff32ca();
		XlsWorkbook workbook = base.FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		XlsFormatRegistry formats = workbook.InnerFormats;
		return formats.asne((IDictionary)dictionary, sourceWorkbook.InnerFormats);
	}

	/// <summary>
	/// Its lookups depend on RecordBase2's Equals and GetHashCode, and the value is the stored
	/// instance equal to the key.
	/// </summary>
	private Dictionary<RecordBase2, RecordBase2> recordCache;
}
