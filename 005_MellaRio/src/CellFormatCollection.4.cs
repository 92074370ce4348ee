/*
 * Keeps a workbook's cell formats as an ordered list, and keeps the uniqueFormats dictionary,
 * which maps a format to an equal stored instance so AddFormat can reuse it instead of storing a
 * duplicate. AddFormat, ForceAdd, SetFormat, RemoveFormat and OnClearComplete also update that
 * dictionary whenever they change the list. Appended records are stamped through jed with their
 * position. Imports first merge fonts and number formats to get old-to-new index maps, then copy
 * each record after its parent style and return a map from old to new format positions.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;

internal partial class CellFormatCollection : 
	CollectionExtended<CellFormat>,
	ICloneParent
{
	/// <summary>
	/// Starts with an empty uniqueFormats; keys match by CellFormat's own Equals and GetHashCode.
	/// </summary>
	internal CellFormatCollection(WorkbookOwner application, object parent) : base(application, parent)
	{
uniqueFormats= new System.Collections.Generic.Dictionary<CellFormat, CellFormat>();
	}

	/// <summary>
	/// Read-only indexer hiding the base one; it rejects indexes below 0 or at or past Count. While
	/// RemoveFormat is running it can return null for slots marked for removal.
	/// </summary>
	public new CellFormat this[int index]
	{
		get
		{
			if(index < 0)
				throw new ArgumentOutOfRangeException("index");
			if(index >= Count )
				throw new ArgumentOutOfRangeException("index");

			return InnerList[index];
		}
	}
	
	/// <summary>
	/// Reads the workbook from the first record, so it needs Count &gt; 0; on an empty collection
	/// the indexer throws.
	/// </summary>
	internal XlsWorkbook OwnerBook
	{
		get
		{
			return this[0].__n8527a891e224136950ff32ca();
		}
	}

	/// <summary>
	/// Returns either the given record or an equal one already stored; callers must use the
	/// returned instance.
	/// </summary>
	public CellFormat AddFormat(CellFormat xfRecord)
	{	
		if (xfRecord == null)
			throw new ArgumentNullException("xfRecord");

		bool addRecord = true;
		if (uniqueFormats.ContainsKey(xfRecord))
		{
			CellFormat original = xfRecord;
			xfRecord = uniqueFormats[xfRecord];

			// An equal format is reused, except in a Version97to2003 workbook when the stored
			// one's jek() is 1 to 14. For example, a stored jek() of 3 keeps addRecord true, and
			// the caller's record is appended as a separate copy.
			if (OwnerBook.Version != ExcelVersion.Version97to2003 || xfRecord.jek() == 0 || xfRecord.jek() >= 15)
				addRecord = false;
			else
				xfRecord = original;
		}
		else
		{
			// OwnerBook would throw on an empty collection, so the first record takes its workbook
			// from the record itself.
			XlsWorkbook book = Count > 0 ? OwnerBook : xfRecord.__n8527a891e224136950ff32ca();
			if (Count >= book.MaxXFCount)
				throw new ApplicationException("Too many different cell formats.");

			uniqueFormats.Add(xfRecord, xfRecord);
		}

		if (addRecord)
		{
			// The record is stamped with its position before it is appended, so the fourth record
			// gets 3.
			xfRecord.jed((ushort)List.Count);
			base.Add(xfRecord);
		}

		// Count how often each format index is used.
		XlsWorkbook ownerBook = xfRecord.__n8527a891e224136950ff32ca();
		int usage;
		// An existing count is incremented even when a stored format was reused. A new entry is
		// created only when a record was actually appended.
		if (ownerBook.bamt.TryGetValue(xfRecord.jek(), out usage))
			ownerBook.bamt[xfRecord.jek()] = usage + 1;
		else if (addRecord)
			ownerBook.bamt.Add(xfRecord.jek(), 1);

		return xfRecord;
	}

	/// <summary>
	/// Appends even if an equal format exists; the dictionary keeps the earlier instance, so
	/// AddFormat keeps returning that one. No MaxXFCount check or usage counting is done.
	/// </summary>
	public CellFormat ForceAdd(CellFormat xfRecord)
	{	
		if (xfRecord == null)
			throw new ArgumentNullException("xfRecord");

		if (!uniqueFormats.ContainsKey(xfRecord))
			uniqueFormats.Add(xfRecord, xfRecord);

		xfRecord.jed((ushort)List.Count);
		base.Add(xfRecord);
		return xfRecord;
	}

	public int ImportFormat(CellFormat xfRecord, Dictionary<int, int> styleIndexes )
	{
		if (xfRecord == null)
            throw new ArgumentNullException("styleXF");


        if (styleIndexes == null)
            throw new ArgumentNullException("styleXF");

		Dictionary<int, int> dic = styleIndexes;
		int iIndex = xfRecord.jek();

		int nCount = Count;

        // Fast path: the record is already the one stored at its own jek() position.
        if (iIndex < nCount && ReferenceEquals(this[iIndex], xfRecord))
			return iIndex;


		// The copy gets this collection as parent. Its jem() value is remapped through
		// styleIndexes when a mapping exists and kept otherwise.
		xfRecord = xfRecord.__n5feceb66ffc86f38d952786c(this);
		int nStyleXF = xfRecord.jem();
		if (dic.ContainsKey(nStyleXF))
			nStyleXF = dic[nStyleXF];
		
		xfRecord.jen(nStyleXF);

		// AddFormat may hand back an existing equal format, so the returned position can differ
		// from the copy's.
		xfRecord = AddFormat(xfRecord);
		return xfRecord.jek();
	}

	/// <summary>
	/// Merges all fonts and number formats of the records' workbook, taken from the first record,
	/// into this collection's workbook before copying the records. Returns null, with fontIndexes
	/// null, for this same collection or an empty list.
	/// </summary>
	public Dictionary<int, int> ImportFormats(IList<CellFormat> xfRecords, out Dictionary<int, int> fontIndexes)
	{
		if (xfRecords == null)
			throw new ArgumentNullException("thatWorkbook");

		fontIndexes = null;

		if (xfRecords == this)
			return null;

		int nCount = xfRecords.Count;
		if (nCount == 0)
		{
			return null;
		}
		CellFormat xfRecord = xfRecords[0];
		XlsWorkbook thisWorkbook = xfRecord.__n8527a891e224136950ff32ca();
		XlsWorkbook thatWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		if (thatWorkbook == null)
			throw new ArgumentNullException("thatWorkbook");

		fontIndexes = thatWorkbook.InnerFonts.AddRange(thisWorkbook.InnerFonts);

		Dictionary<int, int> formats 
			= thatWorkbook.InnerFormats.assj(thisWorkbook.InnerFormats);

		return ImportRecords(xfRecords, fontIndexes, formats);
	}

	/// <summary>
	/// Unlike ImportFormats, merges only the fonts and number formats that the given records
	/// reference.
	/// </summary>
	public Dictionary<int, int> ImportUsedFormats(IList<CellFormat> xfRecords)
	{
		if(xfRecords == null)
			throw new ArgumentNullException("xfRecords");

		Dictionary<int, int> dicFonts = ImportFonts(xfRecords);
		Dictionary<int, int> dicFormats = ImportNumberFormats(xfRecords);
		return ImportRecords(xfRecords, dicFonts, dicFormats);
	}

	// Collects a format and the chain of its parent styles.
	public void CollectFormatChain(Dictionary<int, object> xfList, IList<CellFormat> lstStyle, int xfIndex)
	{
		if( xfList == null)
			throw new ArgumentNullException("xfList");
		if (lstStyle == null)
			throw new ArgumentNullException("lstStyle");
		

		// xfList acts as a visited set, so the walk stops at an index already seen, which also
		// ends a cycle of parents.
		if(xfList.ContainsKey(xfIndex))
			return;

		xfList.Add(xfIndex, null);
		CellFormat record = this[xfIndex];
		lstStyle.Add(record);
		
		if( record.jep())
			CollectFormatChain(xfList, lstStyle, record.jem());
	}
	
	/// <summary>
	/// Returns jfe() of format xfIndex with its right and bottom borders given the color and line
	/// style of format borderXfIndex. When __nb7a56873cd771f2c446d369b() is false, those borders
	/// come from borderXfIndex's jem() parent instead.
	/// </summary>
	public CellFormat CombineBorders(int xfIndex, int borderXfIndex)
	{
		if (xfIndex >= Count)
			throw new ArgumentOutOfRangeException("xfIndex");
		if (xfIndex < 0)
			throw new ArgumentOutOfRangeException("xfIndex");
		if (borderXfIndex >= Count)
			throw new ArgumentOutOfRangeException("xfIndex");
		if (borderXfIndex < 0)
			throw new ArgumentOutOfRangeException("xfIndex");

		if (xfIndex == borderXfIndex)
			return (CellFormat)this[xfIndex].jfe();

		CellFormat style1 = this[xfIndex];
		CellFormat style2 = this[borderXfIndex];

		CellFormat res = (CellFormat)style1.jfe();

		IBorder rightBorder;
		IBorder bottomBorder;

		if (style2.__nb7a56873cd771f2c446d369b())
		{
			rightBorder = style2.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
			bottomBorder = style2.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
		}
		else
		{
			CellFormat style2Parent = this[style2.jem()];
			
			rightBorder = style2Parent.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
			bottomBorder = style2Parent.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
		}

		IBorder border = res.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeRight];
		border.OColor.apy(rightBorder.OColor, true);
		border.LineStyle = rightBorder.LineStyle;

		border = res.__n73475cb40a568e8da8a045ce()[BordersLineType.EdgeBottom];
		border.OColor.apy(bottomBorder.OColor, true);
		border.LineStyle = bottomBorder.LineStyle;

		return res;
	}

	/// <summary>
	/// Returns a map from old to new positions, where the removed position maps to 0. For example,
	/// removing 2 of five formats maps 0,1,3,4 to 0,1,2,3. Returns null for a negative index.
	/// </summary>
	public Dictionary<int, int> RemoveFormat(int xfIndex)
	{
		int count = Count;

		if (xfIndex < 0)
		    return null;
		if (xfIndex > count)
			return null;

		SortedList<int, CellFormat> values = new SortedList<int, CellFormat>();

		CellFormat record = this[xfIndex];
		uniqueFormats.Remove(record);

		Dictionary<int, int> xfIndexes = new Dictionary<int, int>();
		// The slot is marked null rather than removed, so positions stay stable until the final
		// compaction; later loops skip nulls.
		InnerList[xfIndex] = null;
		xfIndexes[xfIndex] = 0;

		// Formats based on the removed style get the default style as parent.
		for (int nIndex = 0; nIndex < count; nIndex++)
		{
			record = this[nIndex];
			if (record == null)
				continue;
			if (record.jem() != xfIndex)
				continue;

			uniqueFormats.Remove(record);
			record.jen(0);
			record.jfb();
			values.Add(nIndex, null);
		}

		// Changed formats that now equal an existing one are dropped.
		int valuesCount = values.Count;
		IList<int> valuesKeys = values.Keys;
		for (int nIndex = 0; nIndex < valuesCount; nIndex++)
		{
			int id = valuesKeys[nIndex];
			record = this[id];
			if (record == null)
				continue;

			CellFormat existing;
			if (uniqueFormats.TryGetValue(record, out existing))
			{
				values[id] = existing;
				InnerList[id] = null;
			}
			else
			{
				uniqueFormats.Add(record, record);
				values[id] = record;
			}
		}

		// Renumber the remaining formats.
		count = Count;
		int removed = 0;
		for (int nIndex = 0; nIndex < count; nIndex++)
		{
			record = this[nIndex];
			if (record == null)
			{
				removed++;
				continue;
			}

			int newIndex = nIndex - removed;
			xfIndexes.Add(nIndex, newIndex);
			record.jed((ushort)newIndex);
		}

		// Overrides the renumbering for reparented positions. For example, a dropped slot 4 equal
		// to format 1 maps to 1.
		valuesKeys = values.Keys;
		for (int nIndex = 0; nIndex < valuesCount; nIndex++)
		{
			int id = valuesKeys[nIndex];
			record = values[id];
			xfIndexes[id] = record.jek();
		}

		// Update parent references.
		for (int nIndex = 0; nIndex < count; nIndex++)
		{
			record = this[nIndex];
			if (record == null)
				continue;

			int parentIndex = record.jem();
			// Parent value 4095 is left unchanged.
			if (parentIndex == 4095)
				continue;
			if (!xfIndexes.ContainsKey(nIndex))
				continue;

			record.jen((ushort)xfIndexes[parentIndex]);
		}

		// After RemoveAt, nIndex steps back so the element shifted into this slot is checked too.
		for (int nIndex = 0; nIndex < count; nIndex++)
		{
			record = this[nIndex];
			if (record != null)
				continue;

			InnerList.RemoveAt(nIndex);
			count--;
			nIndex--;
		}

		return xfIndexes;
	}

	public override object Clone(object parent)
	{
		if (parent == null)
			throw new ArgumentNullException("parent");

		// Each cloned record is restamped with its position in the new list.
		CellFormatCollection col = (CellFormatCollection)base.Clone(parent);
		List<CellFormat> recordsClone = col.InnerList;

		int icount = recordsClone.Count;
		CellFormat record;
		for (int jindex = 0; jindex < icount; jindex++)
		{
			record = recordsClone[jindex];

			if (!uniqueFormats.ContainsKey(record))
				uniqueFormats.Add(record, record);
			record.jed(jindex);
		}

		return col;
	}

	/// <summary>
	/// An empty collection is left as is. Records whose jem() equals the workbook's MaxXFCount get
	/// maxCount instead, and then the workbook's UpdateXFIndexes runs with maxCount.
	/// </summary>
	public void TruncateFormats(int maxCount)
	{
		if (Count <= 0)
			return;

		XlsWorkbook book = this[0].__n8527a891e224136950ff32ca();
		int nMaxXFCount = book.MaxXFCount;
		List<CellFormat> lstRecords = InnerList;
		int count = lstRecords.Count;

		if (count >= maxCount)
		{
			lstRecords.RemoveRange(maxCount - 1, count - maxCount);
		}

		int icount = Count;
		CellFormat record;
		for (int nIndex = 0; nIndex < icount; nIndex++)
		{
			record = lstRecords[nIndex];
			if (record.jem() != nMaxXFCount)
				continue;

			record.jen(maxCount);
		}

		book.UpdateXFIndexes(maxCount);
	}

	/// <summary>
	/// Swaps the record in place and in uniqueFormats, but doesn't restamp it. Dictionary.Add
	/// throws if an equal format is already a key.
	/// </summary>
	internal void SetFormat(int xfIndex, CellFormat newXf)
	{
		if (xfIndex >= Count)
			throw new ArgumentOutOfRangeException("Wrong XFCollection size");
		if (newXf == null)
			throw new ArgumentNullException("newXf");

		CellFormat oldValue = this[xfIndex];

		uniqueFormats.Remove(oldValue);

		InnerList[xfIndex] = newXf;
		uniqueFormats.Add(newXf, newXf);
	}
	
	/// <summary>
	/// dic maps source jek() positions to positions here. Records already mapped, for example
	/// because they were imported earlier as another record's parent, are skipped.
	/// </summary>
	private Dictionary<int, int> ImportRecords(IList<CellFormat> xfRecords, Dictionary<int, int> fonts, Dictionary<int, int> formats)
	{
		if (xfRecords == null)
			throw new ArgumentNullException("xfRecords");
		if (fonts == null)
			throw new ArgumentNullException("xfRecords");
		if (formats == null)
			throw new ArgumentNullException("xfRecords");

		int nCount = xfRecords.Count;
		
		Dictionary<int, int> dic = new Dictionary<int, int>(nCount);

		int xfIndex;
		CellFormat record;
		for (int i = 0; i < nCount; ++i)
		{
			record = xfRecords[i];
			xfIndex = record.jek();
			if( dic.ContainsKey(xfIndex))
				continue ;

			ImportRecord(record, dic,fonts , formats);
		}

		return dic;
	}

	// Doesn't check for infinite recursion!
	private void ImportRecord(CellFormat record, Dictionary<int, int> toType, Dictionary<int, int> fromFonts, Dictionary<int, int> fromFormats)
	{
		if (record == null)
			throw new ArgumentNullException("record");
		if (toType == null)
			throw new ArgumentNullException("toType");

		CellFormatCollection sourceFormats = record.jeo();
		int parentRef = record.jem();

		// The parent is imported first so that its new position is known.
		if (record.jep())
		{
			if (!toType.ContainsKey(parentRef))
				ImportRecord(sourceFormats[parentRef], toType, fromFonts, fromFormats);

			parentRef = toType[parentRef];
		}

		int oldXF = record.jek();
		CellFormat newRecord = record.__n5feceb66ffc86f38d952786c((object )this);
		int formatIndex = record.jel().acuf();
		int fontIndex = record.jel().acud();

		if (record.jep())
		{
			newRecord.jen(parentRef);
		}

		// The font index must be in fromFonts, or the dictionary indexer throws.
		newRecord.jel().acue((ushort)fromFonts[fontIndex]);

        // The number format is remapped only when the map has an entry; otherwise the copied value
        // stays.
        if (fromFormats != null && fromFormats.ContainsKey(formatIndex))
        {
            formatIndex = fromFormats[formatIndex];
            newRecord.jel().acug((ushort)formatIndex);
        }

		newRecord = AddFormat(newRecord);
		// Maps the old position to the one AddFormat ended up using, which may be an existing
		// equal format.
		toType.Add(oldXF, newRecord.jek());
	}

	protected override void OnClearComplete()
	{
		// Keeps cleared records from being returned by later AddFormat calls.
		uniqueFormats.Clear();
	}

	private Dictionary<int, int> ImportFonts(IList<CellFormat>  xfRecords)
	{
		if (xfRecords == null)
			throw new ArgumentNullException("xfRecords");

		// Distinct jdy() values of the records become keys, so each font is merged once. Empty
		// input gives an empty map.
		Dictionary<int, object> fontIDs = new Dictionary<int, object>();

		int count = xfRecords.Count;
		if (count == 0)
			return new Dictionary<int, int>();

		CellFormat record;

		for (int index = 0; index < count; index++)
		{
			record = xfRecords[index];
			fontIDs[record.jdy()] = -1;
		}

		XlsWorkbook thatBook = xfRecords[0].__n8527a891e224136950ff32ca();
		XlsWorkbook thisBook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));

	XlsFontsCollection fonts = thisBook.InnerFonts;
    return fonts.AddRange(fontIDs.Keys, thatBook.InnerFonts);
	}

	private Dictionary<int, int> ImportNumberFormats(IList<CellFormat>  xfRecords)
	{
		if (xfRecords == null)
			throw new ArgumentNullException("xfRecords");

		int count = xfRecords.Count;
		// Distinct __neb624dbe56eb6620ae62080c() values become keys, and only those formats are
		// merged from the records' workbook.
		Dictionary<int, int> formatIDs = new Dictionary<int, int>();

		if (count == 0)
			return formatIDs;

		for (int index = 0; index < count; index++)
		{
			CellFormat record = xfRecords[index];
			formatIDs[record.__neb624dbe56eb6620ae62080c()] = -1;
		}

		XlsWorkbook thatBook = xfRecords[0].__n8527a891e224136950ff32ca();
		XlsWorkbook thisBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

	NumberFormatCollection formats = thisBook.InnerFormats;
		return formats.assj(formatIDs, thatBook.InnerFormats);
	}
}
