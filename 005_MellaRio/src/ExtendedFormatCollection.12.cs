/*
 * Keeps a workbook's cell format (XF) records in a list, paired with a dictionary that maps each
 * record to one stored instance equal to it, so equal formats can be shared. Intern reuses an
 * equal record or appends a new one, and Intern and Append give each appended record its list
 * position as its Index. MergeStyles and CreateRemapping bring in records from another workbook:
 * they first remap fonts and number formats, then Extend and ExtendOne clone each record after its
 * parent and intern it, building maps from old to new indexes. RemoveUnused and ReindexFrom delete
 * records and renumber indexes and parent indexes. The dictionary must change together with the
 * list whenever records are added, replaced, removed or cleared.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents collection of XF records
/// </summary>
internal class ExtendedFormatCollection : CollectionExtended<CellFormat3>, ICloneParent
{
	/// <summary>
	/// Key and value are the same instance, so looking up a new record returns the stored record
	/// that compares equal to it.
	/// </summary>
	private Dictionary<CellFormat3, CellFormat3> m_hashXF;

	#region Constructors
	internal ExtendedFormatCollection(ApplicationImplementation parent, object storage)
		: base(parent, storage)
	{
		m_hashXF = new Dictionary<CellFormat3, CellFormat3>();

	}

	#endregion
	#region PublicMethods
	/// <summary>
	/// Gets an <see cref="CellFormat3"/> object.
	/// </summary>
	public CellFormat3 this[int iIndex]
	{
		get
		{

			// Checks against Count and reads InnerList directly, so a negative or too large index
			// throws ArgumentOutOfRangeException.
			if ((iIndex < Count) && (0 <= iIndex))
				return InnerList[iIndex];
			else
				throw new ArgumentOutOfRangeException("iIndex");
		}
	}

	internal XlsWorkbook Workbook
	{
		get
		{
			// Reads the workbook from the first record, so an empty collection throws here through
			// the indexer.
			return this[0].ParentWorkbook;
		}
	}

	public CellFormat3 Intern(CellFormat3 xfRecord)
	{
		if (xfRecord == null)
			throw new ArgumentNullException("xfRecord");

		bool addToList = true;
		// When an equal record is already stored, that record is returned and nothing is appended.
		if (m_hashXF.ContainsKey(xfRecord))
		{
			CellFormat3 original = xfRecord;
			xfRecord = m_hashXF[xfRecord];
			addToList = false;

			// For the 97–2003 format, a match at indexes 1 to 14 is still appended as its own
			// entry. For example, a match at Index 3 leaves the new record in use and gives it the
			// next position.
			if (Workbook.Version == ExcelVersion.Version97to2003 && xfRecord.Index != 0 && xfRecord.Index < 15)
			{
				xfRecord = original;
				addToList = true;
			}
		}
		else
		{
			// On an empty collection the workbook comes from the candidate record, because the
			// Workbook property needs a first record.
			XlsWorkbook book = Count > 0 ? Workbook : xfRecord.ParentWorkbook;
			// Rejects a new distinct record once the list already holds MaxXFCount entries.
			if (Count >= book.MaxXFCount)
				throw new ApplicationException("Too big style index. XF amount should not be greater than maximum XF count.");
			m_hashXF.Add(xfRecord, xfRecord);
		}

		if (addToList)
		{
			// Index is set before the add, so it equals the position the record takes in the list.
			xfRecord.Index = (ushort)List.Count;
			base.Add(xfRecord);
		}
		return xfRecord;
	}

	public CellFormat3 Append(CellFormat3 xfRecord)
	{
		if (xfRecord == null)
			throw new ArgumentNullException("xfRecord");

		// Unlike Intern, always appends, even when an equal record exists. The dictionary keeps
		// the first instance it stored.
		if (!m_hashXF.ContainsKey(xfRecord))
		{
			m_hashXF.Add(xfRecord, xfRecord);
		}

		xfRecord.Index = (ushort)List.Count;
		base.Add(xfRecord);
		return xfRecord;
	}

	public int GetMappedIndex(CellFormat3 item, Dictionary<int, int> dicTemp)
	{
		if (item == null)
			throw new ArgumentNullException("item");
		if (dicTemp == null)
			throw new ArgumentNullException("dicTemp");

		int index = item.Index;
		// Reference equality: the record is returned as is only when it already sits at its own
		// Index in this collection.
		if (Count > index && (object)this[index] == (object)item)
			return index;

		// Otherwise a clone is owned by this collection, and its parent is moved through dicTemp
		// when that map has an entry for it. Interning then reuses or appends it.
		CellFormat3 record = (CellFormat3)item.Clone(this);
		int parentIndex = record.ParentIndex;

		if (dicTemp.ContainsKey(parentIndex))
		{
			parentIndex = dicTemp[parentIndex];
		}

		record.ParentIndex = parentIndex;
		record = Intern(record);
		return record.Index;
	}

	/// <summary>
	/// Extend fonts and formats and remove dubbled xf records.
	/// </summary>
	public Dictionary<int, int> MergeStyles(IList<CellFormat3> array, out Dictionary<int, int> keptXFRecords)
	{
		XlsWorkbook sourceBook;
		int count;
		XlsWorkbook targetBook;

		if (array == null)
		{
			throw new ArgumentNullException("array");
		}

		keptXFRecords = null;

		// Merging a collection into itself, or merging an empty list, returns null and leaves
		// keptXFRecords null.
		if (array == this)
		{
			return null;
		}

		count = array.Count;
		if (count == 0)
		{
			return null;
		}

		sourceBook = array[0].ParentWorkbook;
		targetBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		if (targetBook == null)
		{
			throw new ArgumentNullException("targetBook");
		}

		// Fonts and number formats of the source workbook are added to the target first, so Extend
		// can translate each record's font and format indexes through these maps.
		keptXFRecords = targetBook.InnerFonts.AddRange(sourceBook.InnerFonts);
		Dictionary<int, int> dFormats = targetBook.InnerFormats.AddRange(sourceBook.InnerFormats);

		return Extend(array, keptXFRecords, dFormats);
	}

	public Dictionary<int, int> CreateRemapping(IList<CellFormat3> records)
	{
		if (records == null)
			throw new ArgumentNullException("records");

		// Unlike MergeStyles, only the fonts and formats used by the given records are carried
		// over.
		Dictionary<int, int> alinksFonts = CreateFontsTransTable(records);
		Dictionary<int, int> hashFormats = CreateFormatTransTable(records);

		return Extend(records, alinksFonts, hashFormats);
	}

	/// <summary>
	/// Adds the XF record at the given index and all its parents to the list.
	/// </summary>
	public void CollectDependencies(Dictionary<int, object> visited, IList<CellFormat3> list, int index)
	{
		if (visited == null)
			throw new ArgumentNullException("visited");
		if (list == null)
			throw new ArgumentNullException("list");

		// The visited set stops repeat visits, so a parent shared by several records is listed
		// only once.
		if (visited.ContainsKey(index))
			return;

		visited.Add(index, null);
		CellFormat3 record = this[index];
		list.Add(record);

		if (record.HasParent)
			CollectDependencies(visited, list, record.ParentIndex);
	}

	public CellFormat3 MergeBorders(int topIndex, int bottomIndex)
	{
		if (topIndex < 0 || topIndex >= Count)
			throw new ArgumentOutOfRangeException("topIndex");
		if (bottomIndex < 0 || bottomIndex >= Count)
			throw new ArgumentOutOfRangeException("bottomIndex");

		CellFormat3 top, bottom, result;
		IBorder borderRight, borderBottom, border;

		// With equal indexes the result is a plain copy of that record.
		if (topIndex == bottomIndex)
			return (CellFormat3)this[topIndex].Clone();

		top = this[topIndex];
		bottom = this[bottomIndex];

		result = (CellFormat3)top.Clone();

		// When the bottom record carries no border of its own, the right and bottom edges come
		// from its parent record instead.
		if (bottom.IncludeBorder)
		{
			borderRight = bottom.Borders[BordersLineType.EdgeRight];
			borderBottom = bottom.Borders[BordersLineType.EdgeBottom];
		}
		else
		{
			CellFormat3 bottomParent = this[bottom.ParentIndex];
			borderRight = bottomParent.Borders[BordersLineType.EdgeRight];
			borderBottom = bottomParent.Borders[BordersLineType.EdgeBottom];
		}

		// The result keeps every setting of the top record except the right and bottom edges,
		// which take color and line style from the bottom record.
		border = result.Borders[BordersLineType.EdgeRight];
		border.OColor.AssignValue(borderRight.OColor, true);
		border.LineStyle = borderRight.LineStyle;

		border = result.Borders[BordersLineType.EdgeBottom];
		border.OColor.AssignValue(borderBottom.OColor, true);
		border.LineStyle = borderBottom.LineStyle;

		return result;
	}

	/// <summary>
	/// Remove the record at the given index and collection repetitions
	/// </summary>
	public Dictionary<int, int> RemoveUnused(int startIndex)
	{
		int count = Count;

		if (startIndex < 0)
			return null;
		if (startIndex > count)
			return null;

		SortedList<int, CellFormat3> alinkFormats = new SortedList<int, CellFormat3>();
		CellFormat3 xf = this[startIndex];

		// The removed record is dropped from the dictionary and its slot set to null. References
		// to it map to index 0.
		m_hashXF.Remove(xf);
		Dictionary<int, int> hashOld2New = new Dictionary<int, int>();
		InnerList[startIndex] = null;
		hashOld2New[startIndex] = 0;

		for (int i = 0; i < count; i++)
		{
			xf = this[i];
			// Children of the removed record are re-parented to record 0 and resynchronized. They
			// leave the dictionary because their contents, and so their equality, may change.
			if (xf != null && xf.ParentIndex == startIndex)
			{
				m_hashXF.Remove(xf);
				xf.ParentIndex = 0;
				xf.SynchronizeWithParent();
				alinkFormats.Add(i, null);
			}
		}

		int iChanged = alinkFormats.Count;
		IList<int> keys = alinkFormats.Keys;

		for (int i = 0; i < iChanged; i++)
		{
			int iIndex = keys[i];
			xf = this[iIndex];
			if (xf == null)
				continue;

			CellFormat3 tempXF;
			// A re-parented record that now equals a stored record is nulled and redirected to
			// that record. Otherwise it becomes the stored instance.
			if (m_hashXF.TryGetValue(xf, out tempXF))
			{
				alinkFormats[iIndex] = tempXF;
				InnerList[iIndex] = null;
			}
			else
			{
				m_hashXF.Add(xf, xf);
				alinkFormats[iIndex] = xf;
			}
		}

		count = Count;
		int iRemoved = 0;

		// Compacts indexes by counting nulls before each slot. For example, with 5 records and
		// startIndex 2, where record 4 came to equal record 1: indexes 0, 1 and 3 become 0, 1 and
		// 2, and old 2 maps to 0.
		for (int i = 0; i < count; i++)
		{
			xf = this[i];
			if (xf == null)
			{
				iRemoved++;
			}
			else
			{
				int iNew = i - iRemoved;
				hashOld2New.Add(i, iNew);
				xf.Index = (ushort)iNew;
			}
		}

		keys = alinkFormats.Keys;

		// Merged records map to the index of the record they now equal. In the example, old 4 maps
		// to 1.
		for (int i = 0; i < iChanged; i++)
		{
			int iOld = keys[i];
			xf = alinkFormats[iOld];
			hashOld2New[iOld] = xf.Index;
		}

		for (int i = 0; i < count; i++)
		{
			xf = this[i];
			if (xf == null)
				continue;

			int iParent = xf.ParentIndex;
			// A ParentIndex of 4095 is left unchanged.
			if (iParent == 4095)
				continue;

			if (hashOld2New.ContainsKey(i))
				xf.ParentIndex = (ushort)hashOld2New[iParent];
		}

		for (int i = 0; i < count; i++)
		{
			if (this[i] == null)
			{
				// Stepping i back after RemoveAt keeps the next element, which shifted down, from
				// being skipped.
				InnerList.RemoveAt(i);
				count--;
				i--;
			}
		}

		return hashOld2New;
	}

	public override object Clone(object parent)
	{
		ExtendedFormatCollection result;
		List<CellFormat3> newList;
		int i, count;
		CellFormat3 xfRecord;

		if (parent == null)
			throw new ArgumentNullException("parent");

		result = (ExtendedFormatCollection)base.Clone(parent);

		newList = result.InnerList;

		for (i = 0, count = newList.Count; i < count; i++)
		{
			xfRecord = newList[i];

			if (!m_hashXF.ContainsKey(xfRecord))
			{
				m_hashXF.Add(xfRecord, xfRecord);
			}

			// Gives each record in the cloned list its position as its Index.
			xfRecord.Index = i;
		}

		return result;
	}

	/// <summary>
	/// Cut records at the given index and redirect parents that point at the maximum XF count.
	/// </summary>
	public void ReindexFrom(int startIndex)
	{
		if (Count <= 0)
		{
			return;
		}

		XlsWorkbook book = this[0].ParentWorkbook;
		int enrtyCount = book.MaxXFCount;

		List<CellFormat3> records = InnerList;
		int count = records.Count;

		if (count >= startIndex)
		{
			// Removes count − startIndex entries starting at startIndex − 1. For example,
			// startIndex 10 and 20 records removes positions 9 to 18.
			records.RemoveRange(startIndex - 1, count - startIndex);
		}

		for (int iRecord = 0, iCount = Count; iRecord < iCount; iRecord++)
		{
			CellFormat3 xfRecord = records[iRecord];

			// Parents equal to the workbook's MaxXFCount are pointed at startIndex, and then the
			// workbook updates its own indexes from startIndex.
			if (xfRecord.ParentIndex == enrtyCount)
			{
				xfRecord.ParentIndex = startIndex;
			}
		}

		book.UpdateXFIndexes(startIndex);
	}

	/// <summary>
	/// Replaces item at the specified index
	/// </summary>
	internal void ReplaceAt(int index, CellFormat3 value)
	{
		if ((index < 0) || (index >= Count))
			throw new ArgumentOutOfRangeException("index");
		if (value == null)
			throw new ArgumentNullException("value");

		// The old record's entry is removed before the new one is added. Dictionary.Add throws if
		// another stored record already equals the new one.
		m_hashXF.Remove(this[index]);
		InnerList[index] = value;
		m_hashXF.Add(value, value);
	}

	#endregion PublicMethods

	private Dictionary<int, int> Extend(IList<CellFormat3> array, Dictionary<int, int> fontKept, Dictionary<int, int> keptFormatInd)
	{
		int i;
		Dictionary<int, int> keptXFInd;
		CellFormat3 parentRecord;
		int count;

		if (array == null)
		{
			throw new ArgumentNullException("array");
		}

		if (fontKept == null)
		{
			throw new ArgumentNullException("fontKept");
		}

		if (keptFormatInd == null)
		{
			throw new ArgumentNullException("keptFormatInd");
		}

		count = array.Count;
		keptXFInd = new Dictionary<int, int>(count);
		i = 0;

		while (i < count)
		{
			parentRecord = array[i];

			// Records already mapped, for example as the parent of an earlier record, are skipped.
			// This keeps each source index mapped exactly once.
			if (!keptXFInd.ContainsKey(parentRecord.Index))
			{
				ExtendOne(parentRecord, keptXFInd, fontKept, keptFormatInd);
			}

			i++;
		}

		return keptXFInd;
	}

	private void ExtendOne(CellFormat3 oXF, Dictionary<int, int> keptXFInd, Dictionary<int, int> fontKept, Dictionary<int, int> keptFormatInd)
	{
		if (oXF == null)
		{
			throw new ArgumentNullException("oXF");
		}
		if (keptXFInd == null)
		{
			throw new ArgumentNullException("keptXFInd");
		}

		ExtendedFormatCollection coll = oXF.ParentCollection;
		int parentIndex = oXF.ParentIndex;

		// Go deeper
		if (oXF.HasParent)
		{
			// Recursing into the parent first ensures its new index is in keptXFInd before the
			// child's ParentIndex is rewritten.
			if (!keptXFInd.ContainsKey(parentIndex))
			{
				ExtendOne(coll[parentIndex], keptXFInd, fontKept, keptFormatInd);
			}

			parentIndex = keptXFInd[parentIndex];
		}

		int oldIndex = oXF.Index;
		CellFormat3 newXF = (CellFormat3)oXF.Clone(this);
		int oldFormatInd = oXF.Record.FormatIndex;
		int oldFontInd = oXF.Record.FontIndex;

		if (oXF.HasParent)
		{
			newXF.ParentIndex = parentIndex;
		}

		// The font map must contain every font index the records use, or the lookup throws
		// KeyNotFoundException. Format indexes missing from their map stay unchanged.
		newXF.Record.FontIndex = (ushort)fontKept[oldFontInd];

		if (keptFormatInd != null && keptFormatInd.ContainsKey(oldFormatInd))
		{
			int newFormatInd = keptFormatInd[oldFormatInd];

			newXF.Record.FormatIndex = (ushort)newFormatInd;
		}

		//Add new xf
		newXF = Intern(newXF);
		// Records the source index against the index the interned record actually has, which may
		// be that of an equal record already stored.
		keptXFInd.Add(oldIndex, newXF.Index);
	}

	Dictionary<Int32, Int32> CreateFormatTransTable(IList<CellFormat3> records)
	{
		if (records == null)
		{
			throw new ArgumentNullException("records");
		}


		Dictionary<int, int> formats = new Dictionary<int, int>();
		if (records.Count == 0)
		{
			return formats;
		}

		for (int i = 0; i < records.Count; i++)
		{
			CellFormat3 record = records[i];
			// Each distinct format index is stored once with −1 as a placeholder. AddRange fills
			// in the target indexes from the first record's workbook.
			formats[record.FormatIndex] = (-1);
		}

		XlsWorkbook book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		XlsFormatsCollection coll = book.InnerFormats;


		return coll.AddRange(formats, records[0].ParentWorkbook.InnerFormats);
	}

	Dictionary<Int32, Int32> CreateFontsTransTable(IList<CellFormat3> records)
	{
		if (records == null)
		{
			throw new ArgumentNullException("records");
		}

		int count = records.Count;
		Dictionary<int, object> hashKept = new Dictionary<int, object>();

		int i = 0;
		//Handle to new fonts
		while (i < count)
		{
			CellFormat3 oRecord = records[i];
			// Only the distinct keys are used, and they tell AddRange which source fonts to bring
			// into this workbook.
			hashKept[oRecord.FontIndex] = -1;
			i++;
		}

		XlsWorkbook book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		XlsFontsCollection coll = book.InnerFonts;

		return coll.AddRange(hashKept.Keys, records[0].ParentWorkbook.InnerFonts);
	}

	#region Overriden methods

	protected override void OnClearComplete()
	{
		// Clears the dictionary together with the list, so Intern cannot return records that have
		// been cleared away.
		m_hashXF.Clear();
	}
	#endregion
}
