/*
 * Keeps an ordered list of FormatRecord entries plus a dictionary for finding an equal record
 * already stored, so adding can reuse an existing entry instead of storing a duplicate. AddItem
 * and AddUnique append records and write each one's list position into it through d. The merge
 * methods bring in records from another workbook: they first remap fonts and number formats, then
 * clone each record (and, when bj is true, the record at its av position first) and return a map
 * from old to new positions. Compact removes one entry, merges the records that pointed at it and
 * closes the gaps. formatHash must stay in step with the list, which ReplaceAt, Compact and
 * OnClearComplete maintain.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal class FormatCollection : CollectionExtended<FormatRecord>, ICloneParent
{
	/// <summary>
	/// Keyed by FormatRecord's own equality through the default comparer, so records that compare
	/// equal share one entry, and the value is the first such record stored.
	/// </summary>
	private Dictionary<FormatRecord, FormatRecord> formatHash;

	internal FormatCollection(ApplicationImpl application, object parent) : base(application, parent)
	{
		formatHash = new Dictionary<FormatRecord, FormatRecord>();
	}

	public FormatRecord this[int index]
	{
		get
		{
			if (index < 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return InnerList[index];
		}
	}

	/// <summary>
	/// Reads through the first entry, so the collection must not be empty; AddItem avoids this
	/// property when Count is 0.
	/// </summary>
	internal MellaRio.Core.Spreadsheet.XlsWorkbook Workbook
	{
		get
		{
			return this[0].o();
		}
	}

	/// <summary>
	/// Callers must use the returned record, which may be an equal one already stored rather than
	/// the argument.
	/// </summary>
	public FormatRecord AddItem(FormatRecord record)
	{
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		bool add = true;
		if (!formatHash.ContainsKey(record))
		{
			// With no entries yet, the limit comes from the workbook reached through the new
			// record itself.
			MellaRio.Core.Spreadsheet.XlsWorkbook book = Count > 0 ? Workbook : record.o();
			// If MaxXFCount is 4000 and 4000 entries exist, this throws before anything changes.
			if (Count >= book.MaxXFCount)
			{
				throw new ApplicationException(RecordTableEnumerator.b("9\u007fCYW`.4\u0010a4q(#b\u0017\u00034\u0011;w\u0003\u0006<}+z\u000f$&.|\u000f1:", 6));
			}
			formatHash.Add(record, record);
		}
		else
		{
			FormatRecord original = record;
			record = formatHash[record];
			// In Version97to2003, when the stored match's ag value is between 1 and 14, the passed
			// record is appended as its own entry; formatHash still points at the older match.
			if (Workbook.Version == MellaRio.ExcelVersion.Version97to2003 && record.ag() != 0 && record.ag() < 15)
			{
				record = original;
			}
			else
			{
				add = false;
			}
		}
		if (add)
		{
			// The value given is the position the record is about to take; with 3 entries it gets
			// 3.
			record.d((ushort)List.Count);
			base.Add(record);
		}
		return record;
	}

	/// <summary>
	/// Unlike AddItem, this always appends, with no limit check; when an equal record is already
	/// stored, the hash keeps the earlier one, so later AddItem calls match that earlier entry.
	/// </summary>
	public FormatRecord AddUnique(FormatRecord record)
	{
		if (record == null)
		{
			throw new ArgumentNullException("record");
		}
		if (!formatHash.ContainsKey(record))
		{
			formatHash.Add(record, record);
		}
		record.d((ushort)List.Count);
		base.Add(record);
		return record;
	}

	public int FindMappedIndex(FormatRecord record, Dictionary<int, int> parentMap)
	{
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("'\u001b=*?\n", 19));
		}
		if (parentMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		int index = record.ag();
		// If the entry at the record's own ag position is this very object, it is already here and
		// nothing is added.
		if (index < Count && (object)this[index] == record)
		{
			return index;
		}
		// The clone's av value is passed through parentMap when mapped and kept as is otherwise.
		// AddItem may then return an equal stored record, whose position becomes the result.
		FormatRecord clone = record.a(this);
		int parentIndex = clone.av();
		if (parentMap.ContainsKey(parentIndex))
		{
			parentIndex = parentMap[parentIndex];
		}
		clone.e(parentIndex);
		clone = AddItem(clone);
		return clone.ag();
	}

	public Dictionary<int, int> MergeStyles(IList<FormatRecord> records, out Dictionary<int, int> fontMap)
	{
		if (records == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("?/11?zg5q2xwj1>", 17));
		}
		fontMap = null;
		// Merging a collection into itself, or merging an empty list, returns null and leaves
		// fontMap null.
		if ((object)records == this)
		{
			return null;
		}
		int count = records.Count;
		if (count == 0)
		{
			return null;
		}
		FormatRecord first = records[0];
		// The first record's workbook is taken as the source for every record in the list.
		MellaRio.Core.Spreadsheet.XlsWorkbook sourceBook = first.o();
		MellaRio.Core.Spreadsheet.XlsWorkbook book = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook)) as MellaRio.Core.Spreadsheet.XlsWorkbook;
		if (book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		// All fonts and number formats of the source workbook are merged before any record,
		// because AddRecord looks up every font and format in these maps.
		fontMap = book.InnerFonts.AddRange(sourceBook.InnerFonts);
		Dictionary<int, int> formatMap = book.InnerFormats.a(sourceBook.InnerFormats);
		return AddRecords(records, fontMap, formatMap);
	}

	public Dictionary<int, int> MergeCollection(IList<FormatRecord> records)
	{
		if (records == null)
		{
			throw new ArgumentNullException("collection");
		}
		// Unlike MergeStyles, only the fonts and number formats used by the given records are
		// merged.
		Dictionary<int, int> fontMap = MergeFonts(records);
		Dictionary<int, int> formatMap = MergeNumberFormats(records);
		return AddRecords(records, fontMap, formatMap);
	}

	/// <summary>
	/// Follows av from position index while bj is true, adding each visited record to newRecords
	/// once. Example: if position 20 has bj true and av 5, and position 5 has bj false, newRecords
	/// gets 20 and then 5.
	/// </summary>
	public void CollectDependencies(Dictionary<int, object> ids, IList<FormatRecord> newRecords, int index)
	{
		if (ids == null)
		{
			throw new ArgumentNullException("ids");
		}
		if (newRecords == null)
		{
			throw new ArgumentNullException("newRecords");
		}
		// Positions already in ids add nothing, so a chain that loops back stops.
		if (!ids.ContainsKey(index))
		{
			ids.Add(index, null);
			FormatRecord record = this[index];
			newRecords.Add(record);
			if (record.bj())
			{
				CollectDependencies(ids, newRecords, record.av());
			}
		}
	}

	public FormatRecord MergeBorders(int firstIndex, int secondIndex)
	{
		if (firstIndex >= Count || firstIndex < 0)
		{
			throw new ArgumentOutOfRangeException("firstRow");
		}
		if (secondIndex >= Count || secondIndex < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(":4\u007f*&<<\u0000zy5ns{oyu|\n\u007foq|", 12));
		}
		// Equal positions give just the result of b0 on that entry.
		if (firstIndex == secondIndex)
		{
			return (FormatRecord)this[firstIndex].b0();
		}
		FormatRecord first = this[firstIndex];
		FormatRecord second = this[secondIndex];
		FormatRecord result = (FormatRecord)first.b0();
		MellaRio.Core.IBorder rightBorder;
		MellaRio.Core.IBorder bottomBorder;
		// When z is false on the second record, its edges are read from the record at its av
		// position instead.
		if (second.z())
		{
			rightBorder = second.aq()[MellaRio.BordersLineType.EdgeRight];
			bottomBorder = second.aq()[MellaRio.BordersLineType.EdgeBottom];
		}
		else
		{
			FormatRecord parent = this[second.av()];
			rightBorder = parent.aq()[MellaRio.BordersLineType.EdgeRight];
			bottomBorder = parent.aq()[MellaRio.BordersLineType.EdgeBottom];
		}
		MellaRio.Core.IBorder border = result.aq()[MellaRio.BordersLineType.EdgeRight];
		border.OColor.a(rightBorder.OColor, true);
		border.LineStyle = rightBorder.LineStyle;
		border = result.aq()[MellaRio.BordersLineType.EdgeBottom];
		border.OColor.a(bottomBorder.OColor, true);
		border.LineStyle = bottomBorder.LineStyle;
		return result;
	}

	/// <summary>
	/// Returns null when index is negative or greater than Count. Example: removing 2 from five
	/// entries, where records 3 and 4 both have av 2 and compare equal after the reset, gives the
	/// map 0→0, 1→1, 2→0, 3→2, 4→2.
	/// </summary>
	public Dictionary<int, int> Compact(int index)
	{
		int count = Count;
		if (index < 0 || index > count)
		{
			return null;
		}
		SortedList<int, FormatRecord> children = new SortedList<int, FormatRecord>();
		FormatRecord record = this[index];
		formatHash.Remove(record);
		Dictionary<int, int> indexMap = new Dictionary<int, int>();
		// The slot is set to null here and removed only in the last loop, so every position keeps
		// its meaning while the map is built.
		InnerList[index] = null;
		// The removed position maps to 0, the same value written into its former children by e(0).
		indexMap[index] = 0;
		for (int i = 0; i < count; i++)
		{
			record = this[i];
			if (record != null && record.av() == index)
			{
				formatHash.Remove(record);
				record.e(0);
				record.be();
				children.Add(i, null);
			}
		}
		int childCount = children.Count;
		IList<int> keys = children.Keys;
		// Children are handled in ascending position order, so the first of an equal group
		// survives and later ones are nulled and mapped to it.
		for (int i = 0; i < childCount; i++)
		{
			int key = keys[i];
			record = this[key];
			if (record == null)
			{
				continue;
			}
			FormatRecord existing;
			if (!formatHash.TryGetValue(record, out existing))
			{
				formatHash.Add(record, record);
				children[key] = record;
			}
			else
			{
				children[key] = existing;
				InnerList[key] = null;
			}
		}
		count = Count;
		int removed = 0;
		for (int i = 0; i < count; i++)
		{
			record = this[i];
			if (record == null)
			{
				removed++;
			}
			else
			{
				// The new position is the old one minus the number of nulled slots before it.
				int newIndex = i - removed;
				indexMap.Add(i, newIndex);
				record.d((ushort)newIndex);
			}
		}
		keys = children.Keys;
		for (int i = 0; i < childCount; i++)
		{
			int key = keys[i];
			record = children[key];
			// Nulled children take the position of the record that replaced them.
			indexMap[key] = record.ag();
		}
		for (int i = 0; i < count; i++)
		{
			record = this[i];
			if (record == null)
			{
				continue;
			}
			int parentIndex = record.av();
			// An av value of 4095 is left unchanged.
			if (parentIndex != 4095 && indexMap.ContainsKey(i))
			{
				record.e((ushort)indexMap[parentIndex]);
			}
		}
		for (int i = 0; i < count; i++)
		{
			if (this[i] == null)
			{
				InnerList.RemoveAt(i);
				count--;
				// After RemoveAt the next entry shifts into slot i, so i is stepped back to
				// examine it.
				i--;
			}
		}
		return indexMap;
	}

	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("<7 4h!# ! ;s}yhx63007s}7?1k+\"$.%l%-&", 1));
		}
		FormatCollection result = (FormatCollection)base.Clone(parent);
		List<FormatRecord> innerList = result.InnerList;
		int i = 0;
		int count = innerList.Count;
		while (i < count)
		{
			FormatRecord record = innerList[i];
			if (!formatHash.ContainsKey(record))
			{
				formatHash.Add(record, record);
			}
			// Each entry of the cloned list gets d with its position in the copy.
			record.d(i);
			i++;
		}
		return result;
	}

	/// <summary>
	/// Example: with 10 entries and maxCount 8, RemoveRange(7, 2) drops positions 7 and 8, leaving
	/// 8 entries; records whose av equals the workbook's MaxXFCount then get e(8). An empty
	/// collection is left untouched.
	/// </summary>
	public void TruncateXf(int maxCount)
	{
		if (Count > 0)
		{
			MellaRio.Core.Spreadsheet.XlsWorkbook book = this[0].o();
			int maxXFCount = book.MaxXFCount;
			List<FormatRecord> list = InnerList;
			int count = list.Count;
			if (count >= maxCount)
			{
				list.RemoveRange(maxCount - 1, count - maxCount);
			}
			int i = 0;
			int count2 = Count;
			while (i < count2)
			{
				FormatRecord record = list[i];
				if (record.av() == maxXFCount)
				{
					record.e(maxCount);
				}
				i++;
			}
			book.UpdateXFIndexes(maxCount);
		}
	}

	internal void ReplaceAt(int index, FormatRecord record)
	{
		// Only the upper bound is checked here; a negative index throws from the indexer on the
		// old entry.
		if (index >= Count)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("4*0!vc,w<#<kq8&0s \0\"0i-\".", 7));
		}
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("0 >+33g#'& 4pm '&xh-,-/z\u007fr/*4b=\"=#2", 7));
		}
		FormatRecord old = this[index];
		formatHash.Remove(old);
		InnerList[index] = record;
		// Dictionary.Add throws ArgumentException when an equal record is already stored. The new
		// record's d is not called.
		formatHash.Add(record, record);
	}

	private Dictionary<int, int> AddRecords(IList<FormatRecord> records, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
	{
		if (records == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("(-$|~!n.=0\"|\u007f1\"p=cwxw`c`", 4));
		}
		if (fontMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("<38$</&l&>-)(\"+zg+),4}\u007ftwz}ilb", 4));
		}
		if (formatMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("5<0>5/!i%6\"!~('$ a}'\"0u8.6`%0+a", 4));
		}
		int count = records.Count;
		Dictionary<int, int> indexMap = new Dictionary<int, int>(count);
		int i = 0;
		while (i < count)
		{
			FormatRecord record = records[i];
			int index = record.ag();
			// A record already added as another record's parent during recursion is skipped.
			if (!indexMap.ContainsKey(index))
			{
				AddRecord(record, indexMap, fontMap, formatMap);
			}
			i++;
		}
		return indexMap;
	}

	/// <summary>
	/// Works depth first. Example: a record with ag 30, bj true and av 12 first adds record 12 (say
	/// it lands at 5), then gets e(5) on its clone (say landing at 40), giving 12→5 and 30→40.
	/// </summary>
	private void AddRecord(FormatRecord record, Dictionary<int, int> indexMap, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
	{
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (indexMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		FormatCollection sourceFormats = record.u();
		int parentIndex = record.av();
		if (record.bj())
		{
			if (!indexMap.ContainsKey(parentIndex))
			{
				AddRecord(sourceFormats[parentIndex], indexMap, fontMap, formatMap);
			}
			parentIndex = indexMap[parentIndex];
		}
		int oldIndex = record.ag();
		FormatRecord clone = record.a(this);
		int numberFormat = record.r().b();
		int fontIndex = record.r().ab();
		if (record.bj())
		{
			clone.e(parentIndex);
		}
		// Every font value must be in fontMap; a missing key throws KeyNotFoundException.
		clone.r().i((ushort)fontMap[fontIndex]);
		// Number formats not in formatMap keep their value on the clone.
		if (formatMap != null && formatMap.ContainsKey(numberFormat))
		{
			numberFormat = formatMap[numberFormat];
			clone.r().h((ushort)numberFormat);
		}
		clone = AddItem(clone);
		indexMap.Add(oldIndex, clone.ag());
	}

	private Dictionary<int, int> MergeFonts(IList<FormatRecord> records)
	{
		if (records == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("I'K.g", 16));
		}
		Dictionary<int, object> fontIndexes = new Dictionary<int, object>();
		int i = 0;
		int count = records.Count;
		while (i < count)
		{
			FormatRecord record = records[i];
			// Only the keys matter; using them as a set keeps each a7 value once.
			fontIndexes[record.a7()] = -1;
			i++;
		}
		FormatRecord first = records[0];
		MellaRio.Core.Spreadsheet.XlsWorkbook sourceBook = first.o();
		MellaRio.Core.Spreadsheet.XlsWorkbook book = (MellaRio.Core.Spreadsheet.XlsWorkbook)FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook));
		MellaRio.Core.Spreadsheet.Collections.XlsFontsCollection innerFonts = book.InnerFonts;
		return innerFonts.AddRange(fontIndexes.Keys, sourceBook.InnerFonts);
	}

	protected override void OnClearComplete()
	{
		// Clearing the list also clears formatHash, so later AddItem calls cannot match removed
		// records.
		formatHash.Clear();
	}

	private Dictionary<int, int> MergeNumberFormats(IList<FormatRecord> records)
	{
		if (records == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("D$ki\u001ac\"4\"9:&> o)jl;>`e.?+sot", 13));
		}
		int count = records.Count;
		Dictionary<int, int> formatIndexes = new Dictionary<int, int>();
		// An empty list returns an empty map without looking up either workbook.
		if (count == 0)
		{
			return formatIndexes;
		}
		for (int i = 0; i < records.Count; i++)
		{
			FormatRecord record = records[i];
			formatIndexes[record.bm()] = -1;
		}
		FormatRecord first = records[0];
		MellaRio.Core.Spreadsheet.XlsWorkbook sourceBook = first.o();
		MellaRio.Core.Spreadsheet.XlsWorkbook book = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook)) as MellaRio.Core.Spreadsheet.XlsWorkbook;
		StyleTable innerFormats = book.InnerFormats;
		return innerFormats.a((IDictionary)formatIndexes, sourceBook.InnerFormats);
	}
}
