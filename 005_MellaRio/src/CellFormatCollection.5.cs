/*
 * Holds a workbook's cell format records in index order, with a dictionary of known formats so
 * that adding a format equal to a stored one can hand back the stored instance instead of a
 * duplicate. Each format's Index is kept equal to its list position: Add and ForceAdd assign the
 * next position, and RemoveFormat and Clone renumber. Formats copied from another workbook go
 * through Update and UpdateFormat, which clone each format after its parent so that parent, font
 * and number format indexes can be remapped into this workbook. AddRange, Add of a list and
 * RemoveFormat return a map from old index to new index for callers to apply to cell references.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio;


/// <summary>
///  Represents the collection of cell formatting records.
/// </summary>
internal class CellFormatCollection : CollectionExtended<CellFormat>, ICloneParent
{
	#region Fields

	/// <summary>
	/// Maps a format to the stored instance that is equal to it, using CellFormat's Equals and
	/// GetHashCode as the key comparison; Add uses it to detect duplicates.
	/// </summary>
	private Dictionary<CellFormat, CellFormat> knownItems;

	#endregion

	#region Constructors

	internal CellFormatCollection(TargetContext workbook, object parent)
		: base(workbook, parent)
	{
		knownItems = new Dictionary<CellFormat, CellFormat>();
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets CellFormat by index
	/// </summary>
	public CellFormat this[int iIndex]
	{
		get
		{
			// Negative indexes and indexes at or past Count both throw, so callers get an
			// exception rather than a null slot past the end.
			if (iIndex >= Count || iIndex < 0)
				throw new ArgumentOutOfRangeException(Error.GetString(3));
			return InnerList[iIndex];
		}
	}

	internal XlsWorkbook XlsWorkbook
	{
		get
		{
			// On an empty collection the indexer throws here, which is why Add uses the incoming
			// format's workbook when Count is 0.
			return this[0].Workbook;
		}
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// add new CellFormat
	/// </summary>
	/// <param name="format">format to add</param>
	public CellFormat Add(CellFormat format)
	{
		bool bCanAdd = true;

		if (format == null)
			throw new ArgumentNullException(Error.GetString(3));

		if (knownItems.ContainsKey(format))
		{
			CellFormat newFormat = format;
			// The stored equal format becomes the result; the incoming object is kept aside in
			// case a second copy is still appended.
			format = knownItems[format];

			// A second copy is appended only in a 97-2003 workbook when the existing equal format
			// sits at index 1 to 14; for example an equal format at index 5 is duplicated, while
			// one at index 0 or 20 is returned as is.
			if (XlsWorkbook.Version != ExcelVersion.Version97to2003 || format.Index == 0 || format.Index >= 15)
				bCanAdd = false;
			else
				format = newFormat;
		}
		else
		{
			// The capacity check applies only to formats with no equal entry; for example with
			// MaxXFCount formats already stored, the next new one throws.
			XlsWorkbook book = Count > 0 ? XlsWorkbook : format.Workbook;

			// can add new CellFormat
			if (Count >= book.MaxXFCount)
				throw new ApplicationException(Error.GetString(8));

			knownItems.Add(format, format);
		}

		if (bCanAdd)
		{
			// Index is set to the position the format is about to take, so it always equals its
			// slot after base.Add.
			format.Index = (ushort)List.Count;
			base.Add(format);
		}

		//update usage counters
		Dictionary<int, int> dictUsage = format.Workbook.XFIndexUsage;
		int iUsage;

		// The counter of the returned format's index is incremented; a new counter is created only
		// for an appended format, so returning an existing format that has no counter leaves the
		// usage dictionary unchanged.
		if (dictUsage.TryGetValue(format.Index, out iUsage))
			dictUsage[format.Index] = iUsage + 1;
		else if (bCanAdd)
			dictUsage.Add(format.Index, 1);

		return format;
	}

	/// <summary>
	/// Adds format to the end of collection without searching for an equal one.
	/// </summary>
	/// <param name="format">format to add</param>
	public CellFormat ForceAdd(CellFormat format)
	{
		if (format == null)
			throw new ArgumentNullException(Error.GetString(1));

		// An earlier equal format stays the lookup target; unlike Add there is no capacity check
		// and no usage counter update.
		if (!knownItems.ContainsKey(format))
			knownItems.Add(format, format);

		format.Index = (ushort)List.Count;
		base.Add(format);
		return format;
	}

	/// <summary>
	/// Imports format into the collection.
	/// </summary>
	/// <param name="format">format to import</param>
	/// <param name="dictXFIndexes">old parent indexes and their new values</param>
	/// <returns>index of imported format</returns>
	public int Import(CellFormat format, Dictionary<int, int> dictXFIndexes)
	{
		if (format == null)
			throw new ArgumentNullException(Error.GetString(1));

		if (dictXFIndexes == null)
			throw new ArgumentNullException(Error.GetString(1));

		int iIndex = format.Index;

		// A format that already occupies its own index here needs no import.
		if (Count > iIndex && this[iIndex] == format)
			return iIndex;

		// The clone keeps the source ParentIndex unless dictXFIndexes maps it to a new value.
		CellFormat newFormat = format.TypedClone(this);
		int iParentIndex = newFormat.ParentIndex;

		if (dictXFIndexes.ContainsKey(iParentIndex))
			iParentIndex = dictXFIndexes[iParentIndex];

		newFormat.ParentIndex = iParentIndex;
		// Add can return an existing equal format, so the returned index may differ from Count
		// before the call.
		newFormat = Add(newFormat);
		return newFormat.Index;
	}

	/// <summary>
	/// Replaces format
	/// </summary>
	/// <param name="index">format index</param>
	/// <param name="format">format to place</param>
	internal void Replace(int index, CellFormat format)
	{
		if (index >= Count)
			throw new ArgumentOutOfRangeException(Error.GetString(3));

		if (format == null)
			throw new ArgumentNullException(Error.GetString(1));

		CellFormat ixf = this[index];
		// The old format leaves the lookup and the new one enters it; Dictionary.Add throws
		// ArgumentException if an equal format is already registered. The new format's Index is
		// not set here.
		knownItems.Remove(ixf);

		InnerList[index] = format;
		knownItems.Add(format, format);
	}

	/// <summary>
	/// Adds all formats from the list together with fonts and number formats of their workbook.
	/// </summary>
	/// <param name="items">formats to add</param>
	/// <param name="dictFontIndexes">old font indexes and their new values</param>
	/// <returns>old format indexes and their new values</returns>
	public Dictionary<int, int> AddRange(IList<CellFormat> items, out Dictionary<int, int> dictFontIndexes)
	{
		if (items == null)
			throw new ArgumentNullException(Error.GetString(1));

		dictFontIndexes = null;

		// Adding the collection to itself or adding an empty list returns null with
		// dictFontIndexes left null.
		if (ReferenceEquals(items, this))
			return null;

		int iCount = items.Count;

		if (iCount == 0)
			return null;

		CellFormat item = items[0];
		XlsWorkbook sourceWorkbook = item.Workbook;
		XlsWorkbook parentWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		if (parentWorkbook == null)
			throw new ArgumentNullException(Error.GetString(1));

		// Every font and number format of the first item's workbook is merged, not just those the
		// items use; the returned maps feed the index remapping in Update.
		dictFontIndexes = parentWorkbook.InnerFonts.AddRange(sourceWorkbook.InnerFonts);
		Dictionary<int, int> dictFormats = parentWorkbook.InnerFormats.AddRange(sourceWorkbook.InnerFormats);

		return Update(items, dictFontIndexes, dictFormats);
	}

	/// <summary>
	/// Adds all formats contained in list.
	/// </summary>
	public Dictionary<int, int> Add(IList<CellFormat> lstNewFormats)
	{
		if (lstNewFormats == null)
			throw new ArgumentNullException(Error.GetString(1));

		// Unlike AddRange, only the fonts and number formats referenced by the listed formats are
		// merged.
		Dictionary<int, int> dictNewFonts = AddFonts(lstNewFormats);
		Dictionary<int, int> dictNewFormats = AddNumberFormats(lstNewFormats);

		return Update(lstNewFormats, dictNewFonts, dictNewFormats);
	}

	/// <summary>
	/// Adds format with all its parents into the list.
	/// </summary>
	/// <param name="dict">indexes of already added formats</param>
	/// <param name="items">list to fill</param>
	/// <param name="iIndex">index of format to add</param>
	public void AddFormatsInDict(Dictionary<int, object> dict, IList<CellFormat> items, int iIndex)
	{
		if (dict == null)
			throw new ArgumentNullException(Error.GetString(1));

		if (items == null)
			throw new ArgumentNullException(Error.GetString(1));

		// dict works as a visited set; because it is checked first, a parent chain that leads back
		// to a visited index also ends here.
		if (dict.ContainsKey(iIndex))
			return;

		dict.Add(iIndex, null);
		CellFormat format = this[iIndex];
		// The format is listed before its parent, so the list runs from child toward the root of
		// each chain.
		items.Add(format);

		if (format.HasParent)
			AddFormatsInDict(dict, items, format.ParentIndex);
	}

	/// <summary>
	/// Creates copy of the first format with right and bottom borders of the end format.
	/// </summary>
	/// <param name="iFirstIndex">index of the first format</param>
	/// <param name="iEndIndex">index of the end format</param>
	public CellFormat GatherTwoFormats(int iFirstIndex, int iEndIndex)
	{
		if (iFirstIndex >= Count || iFirstIndex < 0)
			throw new ArgumentOutOfRangeException(Error.GetString(3));

		if (iEndIndex >= Count || iEndIndex < 0)
			throw new ArgumentOutOfRangeException(Error.GetString(3));

		// Equal indexes give a plain copy with no border merging.
		if (iFirstIndex == iEndIndex)
			return (CellFormat)this[iFirstIndex].Clone();

		CellFormat first = this[iFirstIndex];
		CellFormat end = this[iEndIndex];
		CellFormat result = (CellFormat)first.Clone();
		IBorder borderRight;
		IBorder borderBottom;

		// When the end format does not carry its own borders, they are read from its parent
		// format.
		if (end.IncludeBorder)
		{
			borderRight = end.Borders[BordersLineType.EdgeRight];
			borderBottom = end.Borders[BordersLineType.EdgeBottom];
		}
		else
		{
			CellFormat parent = this[end.ParentIndex];
			borderRight = parent.Borders[BordersLineType.EdgeRight];
			borderBottom = parent.Borders[BordersLineType.EdgeBottom];
		}

		IBorder border = result.Borders[BordersLineType.EdgeRight];
		// Only color and line style of the right and bottom edges are copied; the other borders
		// stay those of the first format.
		border.OColor.CopyFrom(borderRight.OColor, true);
		border.LineStyle = borderRight.LineStyle;

		border = result.Borders[BordersLineType.EdgeBottom];
		border.OColor.CopyFrom(borderBottom.OColor, true);
		border.LineStyle = borderBottom.LineStyle;

		return result;
	}

	/// <summary>
	/// Removes format and updates indexes of the other formats.
	/// </summary>
	/// <param name="iIndex">index of format to remove</param>
	/// <returns>old format indexes and their new values</returns>
	public Dictionary<int, int> RemoveFormat(int iIndex)
	{
		int iCount = Count;

		if (iIndex < 0 || iIndex > iCount)
			return null;

		// Children are keyed by position and kept sorted so the key list can be walked in
		// ascending order; each value is later set to the format that child's slot finally maps
		// to.
		SortedList<int, CellFormat> lstChildren = new SortedList<int, CellFormat>();
		CellFormat format = this[iIndex];
		knownItems.Remove(format);
		Dictionary<int, int> htNewIndexes = new Dictionary<int, int>();
		InnerList[iIndex] = null;
		// The null slot marks the removal, and references to the removed index are redirected to
		// format 0.
		htNewIndexes[iIndex] = 0;

		//detach formats based on removed format
		for (int i = 0; i < iCount; i++)
		{
			format = this[i];

			if (format == null || format.ParentIndex != iIndex)
				continue;

			// The child leaves the lookup before reparenting and SynchronizeWithParent change its
			// content, and is re-registered below under the new content.
			knownItems.Remove(format);
			format.ParentIndex = 0;
			format.SynchronizeWithParent();
			lstChildren.Add(i, null);
		}

		IList<int> lstKeys = lstChildren.Keys;
		int iChildCount = lstChildren.Count;

		//replace detached formats by equal existing ones
		for (int i = 0; i < iChildCount; i++)
		{
			int iChild = lstKeys[i];
			format = this[iChild];

			if (format == null)
				continue;

			CellFormat existing;

			// If a detached child now equals a stored format, its slot is emptied and its position
			// redirected to that format; otherwise it stays and is registered.
			if (knownItems.TryGetValue(format, out existing))
			{
				lstChildren[iChild] = existing;
				InnerList[iChild] = null;
			}
			else
			{
				knownItems.Add(format, format);
				lstChildren[iChild] = format;
			}
		}

		iCount = Count;
		int shift = 0;

		//calculate new indexes
		for (int i = 0; i < iCount; i++)
		{
			format = this[i];

			if (format == null)
			{
				shift++;
				continue;
			}

			// New index is position minus empty slots before it; for example removing index 3 of 6
			// moves 4 and 5 to 3 and 4, giving {3:0, 4:3, 5:4}.
			int iNewIndex = i - shift;
			htNewIndexes.Add(i, iNewIndex);
			format.Index = (ushort)iNewIndex;
		}

		// This runs after renumbering, so an existing format's Index is already its final value.
		for (int i = 0; i < iChildCount; i++)
		{
			int iChild = lstKeys[i];
			format = lstChildren[iChild];
			htNewIndexes[iChild] = format.Index;
		}

		//update parent indexes
		for (int i = 0; i < iCount; i++)
		{
			format = this[i];

			if (format == null)
				continue;

			int iParentIndex = format.ParentIndex;

			// A parent index of 4095 is left untouched.
			if (iParentIndex == 4095)
				continue;

			if (htNewIndexes.ContainsKey(i))
				format.ParentIndex = (ushort)htNewIndexes[iParentIndex];
		}

		//Remove unasigned
		for (int i = 0; i < iCount; i++)
		{
			if (this[i] != null)
				continue;

			// RemoveAt shifts later items down, so i and iCount step back to examine the slot that
			// moved in; the remaining formats then sit at the Index values set above.
			InnerList.RemoveAt(i);
			iCount--;
			i--;
		}

		return htNewIndexes;
	}

	/// <summary>
	/// Reduces number of formats in the collection.
	/// </summary>
	/// <param name="iMaxCount">maximum number of formats</param>
	public void ReduceSize(int iMaxCount)
	{
		if (Count <= 0)
			return;

		XlsWorkbook book = this[0].Workbook;
		int iMaxXFCount = book.MaxXFCount;
		List<CellFormat> list = InnerList;
		int iCount = list.Count;

		// Trace: 10 formats with iMaxCount 8 remove 2 items starting at index 7, keeping indexes 0
		// to 6 plus the last format, which moves to index 7.
		if (iCount >= iMaxCount)
			list.RemoveRange(iMaxCount - 1, iCount - iMaxCount);

		for (int i = 0, iLength = Count; i < iLength; i++)
		{
			CellFormat format = list[i];

			// A parent index equal to MaxXFCount is rewritten to iMaxCount.
			if (format.ParentIndex == iMaxXFCount)
				format.ParentIndex = iMaxCount;
		}

		book.UpdateXFIndexes(iMaxCount);
	}

	#endregion Public Methods

	#region Methods

	private Dictionary<int, int> Update(IList<CellFormat> lstNewXF, Dictionary<int, int> dictFonts, Dictionary<int, int> dictFormats)
	{
		if (lstNewXF == null)
			throw new ArgumentNullException(Error.GetString(1));

		if (dictFonts == null)
			throw new ArgumentNullException(Error.GetString(1));

		if (dictFormats == null)
			throw new ArgumentNullException(Error.GetString(1));

		int iXFCount = lstNewXF.Count;
		Dictionary<int, int> dictUpdatedFormats = new Dictionary<int, int>(iXFCount);

		for (int iCounter = 0; iCounter < iXFCount; iCounter++)
		{
			CellFormat format = lstNewXF[iCounter];
			int iNewFormatIndex = format.Index;

			// Keys are source indexes; a format already handled as another format's parent during
			// recursion is skipped.
			if (dictUpdatedFormats.ContainsKey(iNewFormatIndex))
				continue;

			UpdateFormat(format, dictUpdatedFormats, dictFonts, dictFormats);
		}

		return dictUpdatedFormats;
	}

	private void UpdateFormat(CellFormat format, Dictionary<int, int> dictUpdatedFormats, Dictionary<int, int> dictFonts, Dictionary<int, int> dictFormats)
	{
		if (format == null)
			throw new ArgumentNullException(Error.GetString(1));

		if (dictUpdatedFormats == null)
			throw new ArgumentNullException(Error.GetString(1));

		CellFormatCollection parent = format.ParentCollection;
		int iPrevStyleIndex = format.ParentIndex;

		if (format.HasParent)
		{
			// The parent is taken from the format's own collection and processed first, so its new
			// index is in dictUpdatedFormats before the child uses it.
			if (!dictUpdatedFormats.ContainsKey(iPrevStyleIndex))
				UpdateFormat(parent[iPrevStyleIndex], dictUpdatedFormats, dictFonts, dictFormats);

			iPrevStyleIndex = dictUpdatedFormats[iPrevStyleIndex];
		}

		int iNewIndex = format.Index;
		CellFormat newFormat = format.TypedClone(this);
		int iNumberFormat = format.Record.FormatIndex;
		int iFont = format.Record.FontIndex;

		if (format.HasParent)
			newFormat.ParentIndex = iPrevStyleIndex;

		// The font index must be mapped, otherwise the Dictionary indexer throws
		// KeyNotFoundException; an unmapped number format index is kept as it is.
		newFormat.Record.FontIndex = (ushort)dictFonts[iFont];

		if (dictFormats != null && dictFormats.ContainsKey(iNumberFormat))
		{
			iNumberFormat = dictFormats[iNumberFormat];
			newFormat.Record.FormatIndex = (ushort)iNumberFormat;
		}

		newFormat = Add(newFormat);
		// Add can return an equal existing format, so several source indexes may map to the same
		// new index.
		dictUpdatedFormats.Add(iNewIndex, newFormat.Index);
	}

	#region Fonts

	private Dictionary<int, int> AddFonts(IList<CellFormat> lstNewFormats)
	{
		if (lstNewFormats == null)
			throw new ArgumentNullException(Error.GetString(1));

		Dictionary<int, object> dictFonts = new Dictionary<int, object>();

		for (int iCounter = 0, iCount = lstNewFormats.Count; iCounter < iCount; iCounter++)
		{
			CellFormat format = lstNewFormats[iCounter];
			// The dictionary acts as a set of distinct font indexes; the -1 values are not read.
			dictFonts[format.FontIndex] = -1;
		}

		CellFormat first = lstNewFormats[0];
		XlsWorkbook wbFirst = first.Workbook;
		XlsWorkbook parent = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
		XlsFontsCollection fonts = parent.InnerFonts;

		// The first format's workbook is taken as the source of fonts for every format in the
		// list.
		return fonts.AddRange(dictFonts.Keys, wbFirst.InnerFonts);
	}

	#endregion Fonts

	#region Formats

	private Dictionary<int, int> AddNumberFormats(IList<CellFormat> lstNewFormats)
	{
		if (lstNewFormats == null)
			throw new ArgumentNullException(Error.GetString(1));

		int iFormatCount = lstNewFormats.Count;
		Dictionary<int, int> dictFormats = new Dictionary<int, int>();

		if (iFormatCount == 0)
			return dictFormats;

		for (int iCounter = 0, iCount = lstNewFormats.Count; iCounter < iCount; iCounter++)
		{
			CellFormat format = lstNewFormats[iCounter];
			// Keys collect the distinct number format indexes used; the -1 values are placeholders
			// for the merge result.
			dictFormats[format.NumberFormatIndex] = -1;
		}

		CellFormat first = lstNewFormats[0];
		XlsWorkbook wbFirst = first.Workbook;
		XlsWorkbook parent = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		return parent.InnerFormats.AddRange(dictFormats, wbFirst.InnerFormats);
	}

	#endregion Formats

	#region Hash Adapters

	public override object Clone(object parent)
	{
		if (parent == null)
			throw new ArgumentNullException(Error.GetString(1));

		CellFormatCollection col = (CellFormatCollection)base.Clone(parent);
		List<CellFormat> items = col.InnerList;

		for (int i = 0, count = items.Count; i < count; i++)
		{
			CellFormat format = items[i];

			if (!knownItems.ContainsKey(format))
				knownItems.Add(format, format);

			// Each cloned format's Index is reset to its position in the cloned list.
			format.Index = i;
		}

		return col;
	}

	protected override void OnClearComplete()
	{
		// Emptying the lookup together with the list keeps Add from returning formats that are no
		// longer stored.
		knownItems.Clear();
	}

	#endregion Hash Adapters

	#endregion Methods
}
