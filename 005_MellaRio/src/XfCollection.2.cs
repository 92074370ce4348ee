/*
 * Keeps a workbook's list of extended-format records and removes duplicates through a dictionary
 * that maps each record to the first stored instance equal to it. Intern and Register append
 * records and stamp each one with its list position. ResolveIndex, Merge and MergeStyles bring in
 * records from another workbook: they clone each record, remap its parent, font and number-format
 * indexes through dictionaries, and intern the result. CompactXfs removes one record, folds its
 * children into existing duplicates and returns a map from old to new indexes.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;

internal class XfCollection : CollectionExtended<XlsExtendedFormat>, ICloneParent
{
	/// <summary>
	/// Maps a record to the stored instance that equals it. Keys and values are the same object
	/// when added here, so a lookup with a fresh but equal record finds the existing one.
	/// </summary>
	private Dictionary<XlsExtendedFormat, XlsExtendedFormat> initialStyles;

	internal XfCollection(AppBase container, object key)
	: base(container, key)
	{
		initialStyles = new Dictionary<XlsExtendedFormat, XlsExtendedFormat>();
	}

	public XlsExtendedFormat this[int index]
	{
		get
		{
			if (index < 0 || index >= Count)
				throw new ArgumentOutOfRangeException("index");

			return InnerList[index];
		}
	}

	internal XlsWorkbook Workbook
	{
		get
		{
			// Reads the workbook from the first record, so the collection must not be empty;
			// Intern checks Count before using this.
			return this[0].Workbook;
		}
	}

	/// <summary>
	/// Returns the record the caller should use. When an equal record is already stored, that
	/// stored record is reused. The exception is a 97-2003 workbook whose stored match sits at
	/// index 1 to 14: there the passed record is appended as a new entry. For example, a match at
	/// index 3 appends the new record at Count, while a match at 20 returns the stored record.
	/// </summary>
	public XlsExtendedFormat Intern(XlsExtendedFormat value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		bool toAdd = true;

		if (initialStyles.ContainsKey(value))
		{
			XlsExtendedFormat original = value;
			value = initialStyles[value];

			if (Workbook.Version != ExcelVersion.Version97to2003 || value.GetExtFormatIndex() == 0 || value.GetExtFormatIndex() >= 15)
				toAdd = false;
			else
				value = original;
		}
		else
		{
			XlsWorkbook workbook = Count > 0 ? Workbook : value.Workbook;

			// Only records not yet known are checked against the workbook's XF limit.
			if (Count >= workbook.MaxXFCount)
				throw new ApplicationException("Cannot copy XF record");

			initialStyles.Add(value, value);
		}

		if (toAdd == true)
		{
			// Stamps the position before adding, so the stamped index equals the record's list
			// position.
			value.SetExtFormatIndex((ushort)List.Count);
			base.Add(value);
		}

		// Increments an existing usage count. A count of 1 is created only for a newly appended
		// record; a reused record whose index has no count gets none.
		var usage = value.Workbook.XfUsageCounts;
		int index = value.GetExtFormatIndex();
		int used;

		if (usage.TryGetValue(index, out used))
			usage[index] = used + 1;
		else if (toAdd)
			usage.Add(index, 1);

		return value;
	}

	/// <summary>
	/// Appends the record even when an equal one is stored; the dictionary keeps the earlier
	/// instance as the match.
	/// </summary>
	public XlsExtendedFormat Register(XlsExtendedFormat record)
	{
		if (record == null)
			throw new ArgumentNullException("record");

		if (!initialStyles.ContainsKey(record))
			initialStyles.Add(record, record);

		record.SetExtFormatIndex((ushort)List.Count);
		base.Add(record);

		return record;
	}

	/// <summary>
	/// Returns this collection's index for the record. If its stamped index already points at this
	/// very object, that index is returned. Otherwise a clone is made, its parent index is remapped
	/// through dict (unmapped parents stay as they are) and the clone is interned. For example,
	/// with parent 2 and dict {2→7}, the clone gets parent 7.
	/// </summary>
	public int ResolveIndex(XlsExtendedFormat xfRecord, Dictionary<int, int> dict)
	{
		if (xfRecord == null)
			throw new ArgumentNullException("entry");

		if (dict == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

		int index = xfRecord.GetExtFormatIndex();
		int realIndex = Count;

		// The bounds check comes first so the indexer cannot throw.
		if (realIndex > index && ReferenceEquals(this[index], xfRecord))
			return index;

		xfRecord = (XlsExtendedFormat)xfRecord.Clone(this);

		int parentIndex = xfRecord.GetXfIndex();

		if (dict.ContainsKey(parentIndex))
			parentIndex = dict[parentIndex];

		xfRecord.SetXfIndex(parentIndex);
		xfRecord = Intern(xfRecord);

		return xfRecord.GetExtFormatIndex();
	}

	/// <summary>
	/// Copies all fonts and number formats of the source workbook, found from the first record,
	/// before copying the records, so their index maps can be applied. Returns null and leaves
	/// fontIndexes null when the list is this collection or is empty.
	/// </summary>
	public Dictionary<int, int> MergeStyles(IList<XlsExtendedFormat> xfRecords, out Dictionary<int, int> fontIndexes)
	{
		if (xfRecords == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

		fontIndexes = null;

		if (ReferenceEquals(xfRecords, this))
			return null;

		int count = xfRecords.Count;

		if (count == 0)
			return null;

		XlsExtendedFormat entry = xfRecords[0];
		XlsWorkbook workbook = entry.Workbook;
		XlsWorkbook thisBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		if (thisBook == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

		fontIndexes = thisBook.InnerFonts.AddRange(workbook.InnerFonts);
		Dictionary<int, int> numDict = thisBook.InnerFormats.AddRange(workbook.InnerFormats);

		return Add(xfRecords, fontIndexes, numDict);
	}

	public Dictionary<int, int> Merge(IList<XlsExtendedFormat> xfRecords)
	{
		if (xfRecords == null)
			throw new ArgumentNullException("entries");

		// Copies only the fonts and number formats the records use. Arguments are evaluated left
		// to right, so fonts are added before number formats.
		return Add(xfRecords, Add(xfRecords), AddNumFormats(xfRecords));
	}

	/// <summary>
	/// Gathers the record at entry and, while each record is shared, its parent chain. dict marks
	/// visited indexes, so each index is added once and the walk ends at a repeat.
	/// </summary>
	public void CollectIndexes(Dictionary<int, object> dict, IList<XlsExtendedFormat> xfRecords, int entry)
	{
		if (dict == null)
			throw new ArgumentNullException("dict");

		if (xfRecords == null)
			throw new ArgumentNullException("entries");

		if (dict.ContainsKey(entry))
			return;

		dict.Add(entry, (object)null);

		XlsExtendedFormat record = this[entry];
		xfRecords.Add(record);

		if (record.IsSharedXf())
			CollectIndexes(dict, xfRecords, record.GetXfIndex());
	}

	/// <summary>
	/// Returns a copy of the target record whose right and bottom edges come from the source. If
	/// the source carries no borders of its own, they come from the source's parent. When both
	/// indexes are equal, the result is a plain copy.
	/// </summary>
	public XlsExtendedFormat MergeBorders(int targetIndex, int sourceIndex)
	{
		if (targetIndex < 0 || targetIndex >= Count)
			throw new ArgumentOutOfRangeException("targetIndex");

		if (sourceIndex < 0 || sourceIndex >= Count)
			throw new ArgumentOutOfRangeException("sourceIndex");

		if (sourceIndex == targetIndex)
			return (XlsExtendedFormat)this[targetIndex].CloneAsObject();

		XlsExtendedFormat tEntry = this[targetIndex];
		XlsExtendedFormat sEntry = this[sourceIndex];
		XlsExtendedFormat result = (XlsExtendedFormat)tEntry.CloneAsObject();
		IBorder rightBorder;
		IBorder bottomBorder;

		if (sEntry.IncludeBorder)
		{
			rightBorder = sEntry.Borders[BordersLineType.EdgeRight];
			bottomBorder = sEntry.Borders[BordersLineType.EdgeBottom];
		}
		else
		{
			XlsExtendedFormat parent = this[sEntry.GetXfIndex()];
			rightBorder = parent.Borders[BordersLineType.EdgeRight];
			bottomBorder = parent.Borders[BordersLineType.EdgeBottom];
		}

		IBorder border = result.Borders[BordersLineType.EdgeRight];
		border.OColor.CopyFrom(rightBorder.OColor, true);
		border.LineStyle = rightBorder.LineStyle;

		border = result.Borders[BordersLineType.EdgeBottom];
		border.OColor.CopyFrom(bottomBorder.OColor, true);
		border.LineStyle = bottomBorder.LineStyle;

		return result;
	}

	/// <summary>
	/// Removes the record at index and maps it to 0. Its children are re-parented to 0 and
	/// deduplicated again: a child equal to a stored record is dropped and mapped to that record.
	/// For example, removing 2 of five records, with child 4 equal to record 1, gives 0→0, 1→1,
	/// 2→0, 3→2, 4→1.
	/// </summary>
	public Dictionary<int, int> CompactXfs(int index)
	{
		int count = Count;

		if (index < 0 || index > count)
			return null;

		SortedList<int, XlsExtendedFormat> children = new SortedList<int, XlsExtendedFormat>();
		XlsExtendedFormat format = this[index];
		initialStyles.Remove(format);

		Dictionary<int, int> indexMap = new Dictionary<int, int>();
		InnerList[index] = null;
		indexMap[index] = 0;

		for (int i = 0; i < count; i++)
		{
			format = this[i];

			if (format == null || format.GetXfIndex() != index)
				continue;

			// Each child is taken out of the dictionary before its parent changes, so it can be
			// looked up again by its new value.
			initialStyles.Remove(format);
			format.SetXfIndex(0);
			format.SyncRecordFromFields();
			children.Add(i, null);
		}

		int childCount = children.Count;
		IList<int> keys = children.Keys;

		// SortedList yields children in ascending index order, so the earliest equal child becomes
		// the stored instance for later ones.
		for (int i = 0; i < childCount; i++)
		{
			int key = keys[i];
			format = this[key];

			if (format == null)
				continue;

			XlsExtendedFormat existing;

			if (initialStyles.TryGetValue(format, out existing))
			{
				children[key] = existing;
				InnerList[key] = null;
			}
			else
			{
				initialStyles.Add(format, format);
				children[key] = format;
			}
		}

		count = Count;
		int removed = 0;

		// Each new index is the old index minus the number of nulled entries before it.
		for (int i = 0; i < count; i++)
		{
			format = this[i];

			if (format == null)
			{
				removed++;
				continue;
			}

			int newIndex = i - removed;
			indexMap.Add(i, newIndex);
			format.SetExtFormatIndex((ushort)newIndex);
		}

		keys = children.Keys;

		// Each dropped child takes the index of the record it duplicates; surviving children keep
		// their own new index.
		for (int i = 0; i < childCount; i++)
		{
			int key = keys[i];
			format = children[key];
			indexMap[key] = format.GetExtFormatIndex();
		}

		for (int i = 0; i < count; i++)
		{
			format = this[i];

			if (format == null)
				continue;

			int parentIndex = format.GetXfIndex();

			// A parent value of 4095 is left unchanged.
			if (parentIndex != 4095 && indexMap.ContainsKey(i))
				format.SetXfIndex((ushort)indexMap[parentIndex]);
		}

		for (int i = 0; i < count; i++)
		{
			if (this[i] == null)
			{
				InnerList.RemoveAt(i);
				count--;
				// Steps back so the entry that shifted into position i is checked too.
				i--;
			}
		}

		return indexMap;
	}

	public override object Clone(object parent)
	{
		if (parent == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

		// Each record in the copy is renumbered to its position and registered in this instance's
		// dictionary.
		XfCollection copy = (XfCollection)base.Clone(parent);

		List<XlsExtendedFormat> copyList = copy.InnerList;

		for (int i = 0, len = copyList.Count; i < len; i++)
		{
			XlsExtendedFormat xfRecord = copyList[i];

			if (!initialStyles.ContainsKey(xfRecord))
				initialStyles.Add(xfRecord, xfRecord);

			xfRecord.SetExtFormatIndex(i);
		}

		return copy;
	}

	public void ShiftXfIndexes(int startIndex)
	{
		if (Count <= 0)
			return;

		XlsWorkbook workbook = this[0].Workbook;
		int maxIndex = workbook.MaxXFCount;

		List<XlsExtendedFormat> cellXFList = this.InnerList;
		int listCount = cellXFList.Count;

		// Cuts the list down from startIndex - 1, then points records whose parent equals the
		// workbook's XF limit at startIndex.
		if (listCount >= startIndex)
			cellXFList.RemoveRange(startIndex - 1, listCount - startIndex);

		for (int i = 0, length = Count; i < length; i++)
		{
			XlsExtendedFormat styleXFRecord = cellXFList[i];

			if (styleXFRecord.GetXfIndex() == maxIndex)
				styleXFRecord.SetXfIndex(startIndex);
		}

		workbook.UpdateXFIndexes(startIndex);
	}

	/// <summary>
	/// Replaces the entry and keeps the dictionary in step; the new record's stamped index is not
	/// changed.
	/// </summary>
	internal void SetAt(int index, XlsExtendedFormat record)
	{
		if (index >= Count)
			throw new ArgumentOutOfRangeException("index");

		if (record == null)
			throw new ArgumentNullException("record");

		XlsExtendedFormat oldRecord = this[index];
		initialStyles.Remove(oldRecord);
		InnerList[index] = record;

		if (!initialStyles.ContainsKey(record))
			initialStyles.Add(record, record);
	}

	/// <summary>
	/// Builds a map from source index to new index. Records already mapped are skipped, since
	/// adding a child also adds its parents.
	/// </summary>
	private Dictionary<int, int> Add(IList<XlsExtendedFormat> xfRecords, Dictionary<int, int> fontDict, Dictionary<int, int> numDict)
	{
		if (xfRecords == null)
			throw new ArgumentNullException("entries");

		if (fontDict == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

		if (numDict == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

		Dictionary<int, int> dictionary = new Dictionary<int, int>(xfRecords.Count);

		for (int i = 0, len = xfRecords.Count; i < len; i++)
		{
			XlsExtendedFormat entry = xfRecords[i];
			int xfIndex = entry.GetExtFormatIndex();

			if (dictionary.ContainsKey(xfIndex))
				continue;

			Add(entry, dictionary, fontDict, numDict);
		}

		return dictionary;
	}

	/// <summary>
	/// Adds parents first, recursively, so a shared record's new parent index is known before it is
	/// cloned. The font index must be in fontDict or the lookup throws; a number format is remapped
	/// only when numDict has it.
	/// </summary>
	private void Add(XlsExtendedFormat entry, Dictionary<int, int> dict, Dictionary<int, int> fontDict, Dictionary<int, int> numDict)
	{
		if (entry == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

		if (dict == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

		XfCollection parentFormats = entry.GetExtFormats();
		int parentIndex = entry.GetXfIndex();

		if (entry.IsSharedXf())
		{
			if (!dict.ContainsKey(parentIndex))
				Add(parentFormats[parentIndex], dict, fontDict, numDict);

			parentIndex = dict[parentIndex];
		}

		int xfIndex = entry.GetExtFormatIndex();
		XlsExtendedFormat newEntry = (XlsExtendedFormat)entry.Clone(this);
		int prop = entry.GetFormatRecord().FormatIndex;
		int fontIndex = entry.GetFormatRecord().FontIndex;

		if (entry.IsSharedXf())
			newEntry.SetXfIndex(parentIndex);

		newEntry.GetFormatRecord().FontIndex = (ushort)fontDict[fontIndex];

		if (numDict != null && numDict.ContainsKey(prop))
		{
			prop = numDict[prop];
			newEntry.GetFormatRecord().FormatIndex = (ushort)prop;
		}

		newEntry = Intern(newEntry);
		dict.Add(xfIndex, newEntry.GetExtFormatIndex());
	}

	private Dictionary<int, int> Add(IList<XlsExtendedFormat> xfRecords)
	{
		if (xfRecords == null)
			throw new ArgumentNullException("entries");

		int count = xfRecords.Count;
		Dictionary<int, object> dictionary = new Dictionary<int, object>();

		for (int i = 0; i < count; i++)
		{
			XlsExtendedFormat entry = xfRecords[i];
			// Only the keys matter: they collect the distinct font indexes the records use.
			dictionary[entry.GetFontIndex()] = -1;
		}

		XlsWorkbook workbook = xfRecords[0].Workbook;
		XlsWorkbook thisBook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
		XlsFontsCollection thisBookFonts = thisBook.InnerFonts;

		return thisBookFonts.AddRange(dictionary.Keys, workbook.InnerFonts);
	}

	private Dictionary<int, int> AddNumFormats(IList<XlsExtendedFormat> entries)
	{
		if (entries == null)
			throw new ArgumentNullException("entries");

		int count = entries.Count;
		Dictionary<int, int> dictionary = new Dictionary<int, int>();

		if (count == 0)
			return dictionary;

		for (int i = 0; i < count; i++)
		{
			XlsExtendedFormat entry = entries[i];
			// Collects distinct number-format indexes; the -1 values carry no meaning here.
			dictionary[entry.GetNumberFormatIndex()] = -1;
		}

		XlsWorkbook workbook = entries[0].Workbook;
		XlsWorkbook thisBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		NumberFormatCollection thisBookNumFormats = thisBook.InnerFormats;

		return thisBookNumFormats.AddRange(dictionary, workbook.InnerFormats);
	}

	protected override void OnClearComplete()
	{
		// The dictionary is cleared with the list, so later interning cannot match records that
		// were removed.
		this.initialStyles.Clear();
	}
}
