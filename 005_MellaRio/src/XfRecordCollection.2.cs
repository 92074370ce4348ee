/*
 * Keeps a workbook's list of XF records and a dictionary keyed by record equality, so adding a
 * record equal to a stored one can return the stored instance instead of growing the list. Each
 * record's Index is kept equal to its list position, and ParentIndex points at another record in
 * the same list. Copying from another workbook first merges fonts and number formats into the
 * target workbook, then clones each record after its parent so the parent's new index is known.
 * Font and format indexes are remapped through the maps that merge returns. Removal compacts the
 * list and returns an old-to-new index map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XfRecordCollection : CollectionExtended<HandleBase>, ICloneParent
{
	#region Constructors
	/// <summary>
	/// uniqueRecords is created here because every add path reads it.
	/// </summary>
	internal XfRecordCollection (ObjectImplementation application, object parent)
		:base (application, parent)
	{
		uniqueRecords = new Dictionary<HandleBase, HandleBase>();
	} 
	#endregion

	#region Public
	/// <summary>
	/// Reads InnerList directly; during RemoveRanges some slots are temporarily null and are
	/// returned as such.
	/// </summary>
	public new HandleBase this[int index]
	{
		get
		{
			if (index < 0 || index >= Count)
				throw new ArgumentOutOfRangeException ("index");

			return InnerList[index];
		}
	}

	internal XlsWorkbook SafeWorkbook
	{
		// Uses the first record, so on an empty collection the indexer throws
		// ArgumentOutOfRangeException.
		get { return this[0].Workbook; }
	}

	/// <summary>
	/// Returns the record that ends up representing the input: either the input, now appended with
	/// Index set to its position, or an equal record already stored.
	/// </summary>
	public HandleBase AddExistingRecord (HandleBase record)
	{
		bool needAdd = true;
		if (record != null)
		{
			if (!uniqueRecords.ContainsKey (record))
			{
				int count = Count;
				// SafeWorkbook would throw on an empty collection, so the first record supplies
				// its own workbook.
				XlsWorkbook workbook = count > 0 ? SafeWorkbook : record.Workbook;

				// The limit is checked only for records with no equal match; reusing a stored
				// record never grows the list.
				if (Count >= workbook.MaxXFCount)
					throw new ApplicationException("This Workbook already contains maximum number of XF records!");
				else
					uniqueRecords.Add (record, record);
			}
			else
			{
				HandleBase existed = record;
				// The lookup matches by equality, so record becomes the stored instance rather
				// than the argument.
				record = uniqueRecords[record];
				needAdd = false;

				// In 97-2003 books a match stored at index 1 to 14 is not reused; the new record
				// is appended as a separate entry, while the dictionary still maps to the stored
				// one.
				if (SafeWorkbook.Version == ExcelVersion.Version97to2003 && record.Index != 0 && record.Index < 15)
				{
					record = existed;
					needAdd = true;
				}
			}
		}
		else
			throw new ArgumentNullException("record");

		if (needAdd)
		{
			// Index is set before Add so it equals the record's position.
			record.Index = (ushort)List.Count;
			Add (record);
		}

		return record;
	}

	/// <summary>
	/// Always appends, even when an equal record exists, and skips the MaxXFCount check; only the
	/// first equal record is registered in the dictionary.
	/// </summary>
	public HandleBase AddDefaultRecord (HandleBase record)
	{
		if (record == null)
			throw new ArgumentNullException ("record");

		if (!uniqueRecords.ContainsKey (record))
			uniqueRecords.Add (record, record);

		record.Index = (ushort)List.Count;
		Add (record);

		return record;
	}

	/// <summary>
	/// Returns the record's own Index when that slot holds this exact instance. Otherwise it
	/// deep-clones the record into this collection and maps its ParentIndex through oldToNewIndex;
	/// a parent missing from the map keeps its index. The clone is then added with deduplication,
	/// so the result may be an existing record's index.
	/// </summary>
	public int FindIndex (HandleBase record, Dictionary<int /*old index*/, int /*new index*/> oldToNewIndex)
	{
		if (record == null)
			throw new ArgumentNullException ("record");
		if (oldToNewIndex == null)
			throw new ArgumentNullException ("oldToNewIndex");

		int index = record.Index;
		// ReferenceEquals checks identity, so an equal record from another collection still goes
		// through cloning.
		if (index < Count && ReferenceEquals(this[index], record))
			return index;

		HandleBase parentClone = record.DeepClone(this);
		int parentIndex = parentClone.ParentIndex;

		if (oldToNewIndex.ContainsKey(parentIndex))
			parentIndex = oldToNewIndex[parentIndex];
		
		parentClone.ParentIndex = parentIndex;

		HandleBase placeholder = AddExistingRecord(parentClone);
		return placeholder.Index;
	}

	/// <summary>
	/// Returns the old-to-new XF index map, and outputs the font map through oldToNew. Both results
	/// are null when records is this collection or is empty.
	/// </summary>
	public Dictionary<int, int> CopyTo(IList<HandleBase> records, out Dictionary<int, int> oldToNew)
	{
		if (records == null)
			throw new ArgumentNullException ("records");

		oldToNew = null;
		if (ReferenceEquals(records, this))
			return null;

		int count = records.Count;
		if (count == 0)
			return null;

		XlsWorkbook sourceBook = records[0].Workbook;
		XlsWorkbook targetBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (targetBook == null)
			throw new ArgumentNullException ("parent");

		// Every font and format of the source workbook is merged, not only those the records use.
		oldToNew = targetBook.InnerFonts.AddRange(sourceBook.InnerFonts);
		Dictionary<int, int> formats = targetBook.InnerFormats.AddRange(sourceBook.InnerFormats);

		return CopyRangeNoBindRecords(records, oldToNew, formats);
	}

	/// <summary>
	/// Unlike CopyTo, merges only the fonts and number formats referenced by the given records.
	/// </summary>
	public Dictionary<int, int> CopyRecords(IList<HandleBase> records)
	{
		if (records == null)
			throw new ArgumentNullException ("records");

		Dictionary<int,int> oldFonts = ColectFontIndexes(records);
		Dictionary<int,int> oldFormats = ColectDFormats(records);

		return CopyRangeNoBindRecords(records, oldFonts, oldFormats);
	}

	/// <summary>
	/// Appends the record at index and then its parent chain to records, using hashIndexes as a
	/// visited set. Example: index 20 with parent 5, which has no parent, appends 20 then 5; an
	/// index already visited stops the walk.
	/// </summary>
	public void InsertRecords(Dictionary<int, object> hashIndexes, IList<HandleBase> records, int index)
	{
		if (hashIndexes == null)
			throw new ArgumentNullException("hashIndexes");
		if (records == null)
			throw new ArgumentNullException("records");

		if (!hashIndexes.ContainsKey(index))
		{
			hashIndexes.Add(index, null);
			HandleBase record = this[index];
			records.Add(record);

			if (record.HasParent)
				InsertRecords(hashIndexes, records, record.ParentIndex);
		}
	}

	/// <summary>
	/// Returns a new clone of the source style whose right and bottom borders take colour and line
	/// style from the destination style. The clone is not added to the collection.
	/// </summary>
	public HandleBase CopyCellStyle(int source, int destination)
	{
		if (source >= Count || source < 0)
			throw new ArgumentOutOfRangeException("source");
		if (destination >= Count || destination < 0)
			throw new ArgumentOutOfRangeException("destination");

		if (source == destination)
			return (HandleBase)this[source].Clone();

		HandleBase src = this[source];
		HandleBase copy = this[destination];
		HandleBase res = (HandleBase)src.Clone();

		IBorder dstBorder;
		IBorder dstBorderBottom;
		if (copy.IncludeBorder)
		{
			dstBorder = copy.Borders[BordersLineType.EdgeRight];
			dstBorderBottom = copy.Borders[BordersLineType.EdgeBottom];
		}
		else
		{
			// When the destination does not include its own borders, they are read from its parent
			// style.
			HandleBase parent = this[copy.ParentIndex];
			dstBorder = parent.Borders[BordersLineType.EdgeRight];
			dstBorderBottom = parent.Borders[BordersLineType.EdgeBottom];
		}

		IBorder resBorder = res.Borders[BordersLineType.EdgeRight];
		resBorder.OColor.CopyFrom(dstBorder.OColor, true);
		resBorder.LineStyle = dstBorder.LineStyle;

		IBorder resBorderBottom = res.Borders[BordersLineType.EdgeBottom];
		resBorderBottom.OColor.CopyFrom(dstBorderBottom.OColor, true);
		resBorderBottom.LineStyle = dstBorderBottom.LineStyle;

		return res;
	} 

	// key - old index,
	// value - new index
	public Dictionary<int, int> RemoveRanges (int start)
	{
		// A start outside 0..Count-1 returns null and changes nothing.
		int count = Count;
		if (start < 0 || start >= count) return null;

		SortedList<int, HandleBase> sortedRemove = new SortedList<int, HandleBase>();
		IList<int> keys;
		int oldFirstCount = 0;
		int count2;
		
		HandleBase iwic = this[start];
		uniqueRecords.Remove(iwic);

		Dictionary<int, int> deletedIndexes = new Dictionary<int, int>();

		//set new parent and rebind
		InnerList[start] = null;
		// The removed record's old index maps to 0.
		deletedIndexes[start] = 0;
		for (int ind = 0; ind < count; ind++)
		{
			iwic = this[ind];
			if (iwic == null)
				continue;

			// Children of the removed record are reparented to 0 and unbound. They leave the
			// dictionary first because unbinding can change how they compare.
			if (iwic.ParentIndex == start)
			{
				uniqueRecords.Remove(iwic);
				iwic.ParentIndex = 0;
				iwic.UnbindParent();

				sortedRemove.Add(ind, null);
			}
		}

		count2 = sortedRemove.Count;
		keys = sortedRemove.Keys;
		for (int i = 0; i < count2; i++)
		{
			int pos = keys[i];
			
			iwic = this[pos];
			if (iwic == null)
				continue;

			HandleBase existed;
			// After unbinding, a child may equal another stored record; its slot is then nulled
			// and its old index later maps to that record.
			if (uniqueRecords.TryGetValue(iwic, out existed))
			{
				sortedRemove[pos] = existed;
				InnerList[pos] = null;
			}
			else
			{
				uniqueRecords.Add(iwic, iwic);
				sortedRemove[pos] = iwic;
			}
		}

		count = Count;

		// New index = position minus the null slots before it. Example: with slots 1 and 2 nulled,
		// the record at 4 becomes 2.
		for (int i = 0; i < count; i++)
		{
			iwic = this[i];
			if (iwic == null)
			{
				oldFirstCount++;
				continue;
			}
			int last = i - oldFirstCount;
			deletedIndexes.Add(i, last);
			iwic.Index = (ushort)last;
		}

		keys = sortedRemove.Keys;
		for (int i = 0; i < count2; i++)
		{
			int deletePosition = keys[i];
			iwic = sortedRemove[deletePosition];
			// Overwrites each child's entry with the new index of the record that represents it,
			// itself or the matching one.
			deletedIndexes[deletePosition] = iwic.Index;
		}

		for (int i = 0; i < count; i++)
		{
			iwic = this[i];
			if (iwic == null)
				continue;

			int parentIndex = iwic.ParentIndex;
			// A ParentIndex of 0xFFF is left unchanged.
			if (parentIndex == 0xFFF)
				continue;

			if (deletedIndexes.ContainsKey(i))
				iwic.ParentIndex = (ushort)deletedIndexes[parentIndex];
		}

		//resort table
		for (int ind = 0; ind < count; ind++)
		{
			if (this[ind] == null)
			{
				InnerList.RemoveAt(ind);
				count--;
				ind--;
			}
		}

		return deletedIndexes;
	} 

	public override object Clone(object parent)
	{
		if (parent == null)
			throw new ArgumentNullException("parent");

		// After the base clone, each cloned record's Index is reset to its position in the new
		// list.
		XfRecordCollection clone = (XfRecordCollection)base.Clone(parent);

		List<HandleBase> list = clone.InnerList;
		for (int i = 0, count = list.Count; i < count; i++)
		{
			HandleBase iwic = list[i];
			if (!uniqueRecords.ContainsKey(iwic))
				uniqueRecords.Add(iwic, iwic);
			iwic.Index = i;
		}

		return clone;
	}

	/// <summary>
	/// Trims the list when it holds at least start records and rewrites every ParentIndex equal to
	/// MaxXFCount to start. Finally it asks the workbook to update XF indexes from start.
	/// </summary>
	public void RemoveUnusedXFReccords(int start)
	{
		if (Count > 0)
		{
			XlsWorkbook book = this[0].Workbook;
			int maxXF = book.MaxXFCount;
			List<HandleBase> list = InnerList;
			int count = list.Count;

			if (count >= start)
				list.RemoveRange(start - 1, count - start);

			for (int i = 0, len = Count; i < len; i++)
			{
				HandleBase iwic = list[i];
				if (iwic.ParentIndex == maxXF)
					iwic.ParentIndex = start;
			}
			book.UpdateXFIndexes(start);
		}
	}


	/// <summary>
	/// Replaces the slot and swaps the dictionary entry without changing value.Index.
	/// Dictionary.Add throws if an equal record is already registered.
	/// </summary>
	internal void SetValue(int index, HandleBase value)
	{
		if (index >= Count)
			throw new ArgumentOutOfRangeException ("index");
		if (value == null)
			throw new ArgumentNullException ("value");

		HandleBase old = this[index];
		uniqueRecords.Remove (old);
		InnerList[index] = value;	
		uniqueRecords.Add (value, value);
	}
	#endregion

	#region Private
	/// <summary>
	/// Copies the records into this collection and returns the association of old and new indexes.
	/// </summary>
	private Dictionary<int, int> CopyRangeNoBindRecords(IList<HandleBase> range, Dictionary<int,int> fonts, Dictionary<int,int> formats)
	{
		if (range == null)
			throw new ArgumentNullException ("range");
		if (fonts == null)
			throw new ArgumentNullException ("fonts");
		if (formats == null)
			throw new ArgumentNullException ("formats");

		int count = range.Count;
		Dictionary<int, int> oldIndexes = new Dictionary<int, int>(count);
		
		HandleBase record;
		
		for (int i = 0; i < count; i++)
		{
			record = range[i];
			// A record already copied as an earlier record's parent is skipped.
			if (!oldIndexes.ContainsKey(record.Index))
				CopyRange (record, oldIndexes, fonts, formats);
		}

		return oldIndexes;
	}

	/// <summary>
	/// Copy one record between books and import parents records.
	/// </summary>
	/// <param name="record">Record to copy.</param>
	/// <param name="oldIndexes">Old indexes of records (as key) and new indexes (as value).</param>
	/// <param name="fonts">Old and new fonts.</param>
	/// <param name="formats">Old and new formats.</param>
	private void CopyRange (HandleBase record, Dictionary<int, int> oldIndexes,
		Dictionary<int, int> fonts, Dictionary<int, int> formats)
	{
		if (record == null)
			throw new ArgumentNullException ("record");
		if (oldIndexes == null)
			throw new ArgumentNullException ("oldIndexes");

		XfRecordCollection sourceRecords = record.ParentCollection;
		int parentIndex = record.ParentIndex;

		// The parent is copied first, recursively, so its new index is in oldIndexes before the
		// child is cloned.
		if (record.HasParent)
		{
			if (!oldIndexes.ContainsKey(parentIndex))
				CopyRange(sourceRecords[parentIndex], oldIndexes, fonts, formats);

			parentIndex = oldIndexes[parentIndex];
		}

		int oldIndex = record.Index;
		HandleBase clone = record.DeepClone(this);
		int format = record.Record.FormatIndex;
		int font = record.Record.FontIndex;

		if (record.HasParent)
			clone.ParentIndex = parentIndex;

		// Every record's font must be in the fonts map, or the lookup throws KeyNotFoundException;
		// a format missing from its map keeps its old index.
		clone.Record.FontIndex = (ushort)fonts[font];

		if (formats != null && formats.ContainsKey(format))
		{
			format = formats[format];
			clone.Record.FormatIndex = (ushort)format;
		}

		// The clone may be deduplicated into an existing record, so the mapping stores whichever
		// index was returned.
		clone = AddExistingRecord(clone);
		oldIndexes.Add(oldIndex, clone.Index);
	}
	#endregion

	#region Private Methods (Fonts)

	/// <summary>
	/// Collects the distinct number format indexes of range and has the target workbook add those
	/// from the first record's workbook, returning the old-to-new format map. An empty range
	/// returns an empty map.
	/// </summary>
	private Dictionary<int, int> ColectDFormats(IList<HandleBase> range)
	{
		if (range == null)
			throw new ArgumentNullException ("range");

		int count = range.Count;
		Dictionary<int, int> oldFormats = new Dictionary<int, int>();
		if (count == 0)
			return oldFormats;

		for (int i = 0; i < count; i++)
		{
			HandleBase iwic = range[i];
			oldFormats[iwic.NumberFormatIndex] = -1;
		}

		XlsWorkbook workBook = range[0].Workbook;
		XlsWorkbook targetBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		XFormatsCollection formats = targetBook.InnerFormats;

		return formats.AddRange((IDictionary)oldFormats, workBook.InnerFormats);
	}

	/// <summary>
	/// Colect indexes for fonts of the records.
	/// </summary>
	/// <param name="range">Range to copy.</param>
	/// <returns>Associations of these fonts.</returns>
	private Dictionary<int, int> ColectFontIndexes (IList<HandleBase> range)
	{
		// Collects distinct font indexes the same way and merges those fonts from the first
		// record's workbook into the target workbook.
		if (range == null)
			throw new ArgumentNullException ("range");

		Dictionary<int, object> oldFonts = new Dictionary<int, object>();
		for (int i = 0, count = range.Count; i < count; i++)
		{
			HandleBase record = range[i];
			oldFonts[record.FontIndex] = -1;
		}

		XlsWorkbook workBook = range[0].Workbook;
		XlsWorkbook targetBook = (XlsWorkbook)FindParent (typeof (XlsWorkbook));
		XlsFontsCollection fonts = targetBook.InnerFonts;
		
		return fonts.AddRange (oldFonts.Keys, workBook.InnerFonts);
	}

	/// <summary>
	/// Clears the dictionary so it matches the emptied list.
	/// </summary>
	protected override void OnClearComplete ()
	{
		uniqueRecords.Clear();
	}
	#endregion
}
