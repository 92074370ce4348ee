/*
 * Holds a workbook's cell formats in index order, plus a dictionary, clonedItems, that maps each
 * registered format to its stored instance so that an equal format can be reused instead of stored
 * twice. RegisterStyle is the main entry point: it reuses or appends a format, sets the format's
 * index from its list position and raises the workbook's usage count for that index;
 * FindMappedIndex and AddPatchedStyle both go through it. MergeStyles and MergeFrom import formats
 * from another workbook: they first build font and number-format index maps, then AddStyles and
 * AddPatchedStyle copy each format, parents before children, and return a map from old to new
 * index. CompactStyles deletes one format, re-points its children and renumbers the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class CellStyleCollection : CollectionExtended<CellFormat>, MellaRio.Core.ICloneParent
{
	internal CellStyleCollection(HostContext application, object parent)
		: base(application, parent)
	{
		// Created here because every registering, merging and compacting method reads or writes
		// this dictionary.
		this.clonedItems = new Dictionary<CellFormat, CellFormat>();
	}

	/// <summary>
	/// Replaces the base indexer with bounds checks; during CompactStyles, slots marked for
	/// deletion return null here.
	/// </summary>
	public CellFormat this[int index]
	{
		get
		{
			#region Sanity Checks
			if (index < 0)
				throw new System.ArgumentOutOfRangeException(
					MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14))
				;

			if (index >= Count)
				throw new System.ArgumentOutOfRangeException(
					MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 14));
			#endregion

			return InnerList[index];
		}
	}

	/// <summary>
	/// Read from the first stored format, so it needs Count &gt; 0; RegisterStyle falls back to the
	/// incoming format's workbook when the list is empty.
	/// </summary>
	internal XlsWorkbook Workbook
	{
		get
		{
			return (this[0].GetParentWorkbook());
		}
	}

	/// <summary>
	/// Lookup in clonedItems goes through CellFormat's own equality, so any equal format already
	/// stored is found, not only the same instance.
	/// </summary>
	public CellFormat RegisterStyle(CellFormat format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3));
		}

		bool isNew = true;

		if (clonedItems.ContainsKey(format))
		{
			CellFormat originalFormat = format;
			format = clonedItems[format];

			int index = format.GetIndex();
			// For Excel 97-2003 workbooks, a match at index 1 to 14 is not reused, and the
			// caller's format is appended as a new entry. For example, a match at index 5 gives a
			// new entry, while a match at index 0 or 20 is returned as is.
			if (this.Workbook.Version == ExcelVersion.Version97to2003 && index != 0 && index < 15)
			{
				format = originalFormat;
			}
			else
			{
				isNew = false;
			}
		}
		else
		{
			XlsWorkbook workbook = (this.Count > 0) ? this.Workbook : format.GetParentWorkbook();

			#region MaxXF count exceeded
			// The limit is checked only for keys not seen before; a reused match or the 97-2003
			// case above adds no check.
			if (this.Count >= workbook.MaxXFCount)
			{
				throw new System.ApplicationException(
					MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 3));
			}
			#endregion

			clonedItems.Add(format, format);
		}

		if (isNew)
		{
			// The index equals the position the format is about to take: with 20 stored formats it
			// becomes 20.
			format.SetIndex((ushort)List.Count);

			base.Add(format);
		}

		#region XFUsageCache
		// A reused format increments its existing count; a new format starts at 1; a reused format
		// with no count entry gets none.
		Dictionary<int, int> usageCache = format.GetParentWorkbook().XFUsageCache;
		int usageCount;
		if (usageCache.TryGetValue(format.GetIndex(), out usageCount))
		{
			usageCache[format.GetIndex()] = usageCount + 1;
		}
		else if (isNew)
		{
			usageCache.Add(format.GetIndex(), 1);
		}
		#endregion

		return format;
	}

	/// <summary>
	/// Always appends, even when an equal format is already registered, and skips the limit check
	/// and usage counting; clonedItems then keeps the first instance as the value for that key.
	/// </summary>
	public CellFormat AppendStyle(CellFormat format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
		}

		if (!clonedItems.ContainsKey(format))
		{
			clonedItems.Add(format, format);
		}

		format.SetIndex((ushort)List.Count);

		base.Add(format);

		return format;
	}

	public int FindMappedIndex(CellFormat format, Dictionary<int, int> parentIndexMap)
	{
		if (format == null)
		{
			throw new ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19));
		}

		if (parentIndexMap == null)
		{
			throw new ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19));
		}

		int ID = format.GetIndex();
		int Count = this.Count;

		// The reference comparison means only the very instance stored at its own index
		// short-circuits; an equal copy is cloned and registered.
		if (ID < Count && (object)this[ID] == (object)format)
		{
			return ID;
		}

		// The clone belongs to this collection, and its parent index is translated through
		// parentIndexMap; parents missing from the map keep their number.
		CellFormat xf = format.CloneFor(this);

		int parentIndex = xf.GetParentIndex();

		if (parentIndexMap.ContainsKey(parentIndex))
		{
			parentIndex = parentIndexMap[parentIndex];
		}

		xf.SetParentIndex(parentIndex);

		xf = this.RegisterStyle(xf);

		return xf.GetIndex();
	}

	/// <summary>
	/// Returns null, with fontsMap null, when given this same collection or an empty list;
	/// otherwise it merges every font of the source workbook, not only the ones used.
	/// </summary>
	public Dictionary<int, int> MergeStyles(IList<CellFormat> formats, out Dictionary<int, int> fontsMap)
	{
		if (formats == null)
		{
			throw new ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6));
		}

		// Assigned before the early returns, because an out parameter must be set on every path.
		fontsMap = null;

		// Check if we add the same list

		if ((object)formats == (object)this)
		{
			return null;
		}

		int formatsCount = formats.Count;

		if (formatsCount == 0)
		{
			return null;
		}

		// Setup workbooks

		CellFormat xfTemplateCollectionItem = formats[0];

		// The source workbook is taken from the first format, so all formats are expected to come
		// from it.
		XlsWorkbook sourceWorkbook = xfTemplateCollectionItem.GetParentWorkbook();

		XlsWorkbook workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		if (workbook == null)
		{
			throw new ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 6));
		}

		// Add fonts

		fontsMap = workbook.InnerFonts.AddRange(sourceWorkbook.InnerFonts);

		// Add formats

		Dictionary<int, int> formatsMap = workbook.InnerFormats.Merge(sourceWorkbook.InnerFormats);

		// The returned map translates each source format index to its index here.
		return this.AddStyles(formats, fontsMap, formatsMap);
	}

	/// <summary>
	/// Unlike MergeStyles, only the fonts and number formats referenced by the given formats are
	/// merged into this workbook.
	/// </summary>
	public Dictionary<int, int> MergeFrom(IList<CellFormat> formats)
	{
		#region Sanity Checks
		if (formats == null)
		{
			throw new System.ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19))
			;
		}
		#endregion

		Dictionary<int, int> fontsMap = this.CreateFontsMap(formats);
		Dictionary<int, int> formatsMap = this.CreateFormatsMap(formats);

		return this.AddStyles(formats, fontsMap, formatsMap);
	}

	/// <summary>
	/// Walks from index up the parent chain, adding each format once; the result lists the child
	/// first, then its ancestors. Sharing visited across calls stops repeats and cycles.
	/// </summary>
	public void CollectStyles(
		Dictionary<int, object> visited, System.Collections.Generic.IList<CellFormat> result, int index)
	{
		#region Sanity Checks
		if (visited == null)
			throw new System.ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5))
			;
		if (result == null)
			throw new System.ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 5))
			;
		#endregion

		if (visited.ContainsKey(index))
			return;

		visited.Add(index, null);
		CellFormat xf = this[index];
		result.Add(xf);

		if (xf.HasParentStyle())
		{
			this.CollectStyles(visited, result, xf.GetParentIndex());
		}
	}

	/// <summary>
	/// Returns a copy of the format at formatIndex whose right and bottom edges come from the
	/// format at borderIndex, or from that format's parent when it does not include borders itself.
	/// Every other edge is kept from the copy.
	/// </summary>
	public CellFormat MergeBorders(int formatIndex, int borderIndex)
	{
		#region Sanity Checks
		if (formatIndex < 0 || formatIndex >= this.Count)
			throw new System.ArgumentOutOfRangeException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
		if (borderIndex < 0 || borderIndex >= this.Count)
			throw new System.ArgumentOutOfRangeException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 18));
		#endregion

		// The same index on both sides needs no edge copying, so a plain clone is returned.
		if (formatIndex == borderIndex)
			return (CellFormat)this[formatIndex].Clone();

		CellFormat cell_xfTemplate = this[formatIndex];
		CellFormat destCell_xfTemplate = this[borderIndex];
		CellFormat patchedBorder = (CellFormat)cell_xfTemplate.Clone();

		IBorder source_rightBorder;
		IBorder source_bottomBorder;

		if (destCell_xfTemplate.GetIncludeBorder())
		{
			source_rightBorder = destCell_xfTemplate.GetBorders()
				[BordersLineType.EdgeRight];

			source_bottomBorder = destCell_xfTemplate.GetBorders()
				[BordersLineType.EdgeBottom];
		}
		else
		{
			CellFormat parentFormat = this[destCell_xfTemplate.GetParentIndex()];

			source_rightBorder = parentFormat.GetBorders()
				[BordersLineType.EdgeRight];

			source_bottomBorder = parentFormat.GetBorders()
				[BordersLineType.EdgeBottom];
		}

		IBorder target_rightBorder = patchedBorder.GetBorders()
			[BordersLineType.EdgeRight];

		target_rightBorder.OColor.CopyFrom(source_rightBorder.OColor, true);
		target_rightBorder.LineStyle = source_rightBorder.LineStyle;

		IBorder target_bottomBorder = patchedBorder.GetBorders()
			[BordersLineType.EdgeBottom];

		target_bottomBorder.OColor.CopyFrom(source_bottomBorder.OColor, true);
		target_bottomBorder.LineStyle = source_bottomBorder.LineStyle;

		return patchedBorder;
	}

	/// <summary>
	/// Deletes the format at index and returns a map from old to new index for every format that
	/// remains. Children of the deleted format are re-parented to index 0, and any child that then
	/// equals an existing format is merged into it.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, int> CompactStyles(int index)
	{
		int Count = this.Count;

		#region Sanity Checks
		if (index < 0)
			return null;

		if (index > Count)
			return null;
		#endregion

		SortedList<int, CellFormat> newIndexes = new SortedList<int, CellFormat>();

		CellFormat XFTemplateCollectionItem = this[index];
		// Taken out of clonedItems so later registrations cannot match the deleted format.
		clonedItems.Remove(XFTemplateCollectionItem);

		//deleted & map-save
		Dictionary<int, int> indexDeleted = new System.Collections.Generic.Dictionary<int, int>();
		// Slots are nulled first and removed only at the end, so positions stay stable while the
		// index map is built; the deleted index maps to 0.
		InnerList[index] = null;
		indexDeleted[index] = 0;

		for (int i = 0; i < Count; i++)
		{
			XFTemplateCollectionItem = this[i];

			if (XFTemplateCollectionItem == null || XFTemplateCollectionItem.GetParentIndex() != index)
				continue;

			// Each child is taken out of clonedItems before it is changed and re-added or merged
			// in the next loop.
			clonedItems.Remove(XFTemplateCollectionItem);

			XFTemplateCollectionItem.SetParentIndex(0);
			XFTemplateCollectionItem.UpdateFromParent();
			newIndexes.Add(i, null);
		}

		int changedCount = newIndexes.Count;

		IList<int> newIndexKeys = newIndexes.Keys;
		for (int i = 0; i < changedCount; i++)
		{
			int thisIndex = newIndexKeys[i];
			XFTemplateCollectionItem = this[thisIndex];

			if (XFTemplateCollectionItem == null)
				continue;

			CellFormat existingFormat;
			// A re-parented child equal to a stored format is dropped, and its old index will
			// point to that stored format.
			if (clonedItems.TryGetValue(XFTemplateCollectionItem, out existingFormat))
			{
				newIndexes[thisIndex] = existingFormat;
				InnerList[thisIndex] = null;
			}
			else
			{
				clonedItems.Add(XFTemplateCollectionItem, XFTemplateCollectionItem);
				newIndexes[thisIndex] = XFTemplateCollectionItem;
			}
		}

		Count = this.Count;
		int deletedXFCount = 0;
		for (int i = 0; i < Count; i++)
		{
			XFTemplateCollectionItem = this[i];

			if (XFTemplateCollectionItem == null)
			{
				deletedXFCount++;
				continue;
			}

			// The new index is the old one minus the nulled slots before it. With entries 0 to 4,
			// index 2 deleted and child 4 merged into 1: 3 becomes 2, and the next loop maps 4 to
			// 1.
			int newIndex = i - deletedXFCount;
			indexDeleted.Add(i, newIndex);
			XFTemplateCollectionItem.SetIndex((ushort)newIndex);
		}

		newIndexKeys = newIndexes.Keys;
		for (int i = 0; i < changedCount; i++)
		{
			int thisIndex = newIndexKeys[i];

			XFTemplateCollectionItem = newIndexes[thisIndex];
			// Merged children take the index of the format they matched; the others take their own
			// new index.
			indexDeleted[thisIndex] = XFTemplateCollectionItem.GetIndex();
		}

		for (int i = 0; i < Count; i++)
		{
			XFTemplateCollectionItem = this[i];

			if (XFTemplateCollectionItem == null)
				continue;

			int XFFormatID = XFTemplateCollectionItem.GetParentIndex();
			// Parent index 4095 is left untouched; other parent indexes are rewritten through the
			// map.
			if (XFFormatID == 4095 || !indexDeleted.ContainsKey(i))
				continue;

			XFTemplateCollectionItem.SetParentIndex((ushort)indexDeleted[XFFormatID]);
		}

		for (int i = 0; i < Count; i++)
		{
			if (this[i] != null)
				continue;

			// Nulled slots are removed in place, and i steps back so the next item is not skipped.
			InnerList.RemoveAt(i);
			Count--;
			i--;
		}

		return indexDeleted;
	}

	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 15));
		}

		// Each item of the new list has its index set to its position in that list.
		CellStyleCollection newCollection = (CellStyleCollection)base.Clone(parent);

		List<CellFormat> list = newCollection.InnerList;
		int i = 0;
		int count = list.Count;

		while (i < count)
		{
			CellFormat xfTemplateCollectionItem = list[i];
			if (!this.clonedItems.ContainsKey(xfTemplateCollectionItem))
			{
				this.clonedItems.Add(xfTemplateCollectionItem, xfTemplateCollectionItem);
			}

			xfTemplateCollectionItem.SetIndex(i);
			i++;
		}

		return newCollection;
	}

	/// <summary>
	/// Does nothing on an empty list. Otherwise it trims the list, sets the parent of items whose
	/// parent index equals the workbook's MaxXFCount to index, then has the workbook update its XF
	/// indexes.
	/// </summary>
	public void RemoveFromIndex(int index)
	{
		if (this.Count <= 0)
			return;

		XlsWorkbook workbook = this[0].GetParentWorkbook();
		int maxXfCount = workbook.MaxXFCount;

		List<CellFormat> innerList = this.InnerList;
		int countBeforeDeletetion = innerList.Count;

		if (countBeforeDeletetion >= index)
		{
			innerList.RemoveRange(index - 1, countBeforeDeletetion - index);
		}

		for (int i = 0, count = this.Count; i < count; i++)
		{
			CellFormat xf = innerList[i];
			if (xf.GetParentIndex() == maxXfCount)
				xf.SetParentIndex(index);
		}

		workbook.UpdateXFIndexes(index);
	}

	#region Internal

	/// <summary>
	/// Swaps the stored format without setting its index or touching usage counts. Dictionary.Add
	/// throws if an equal format is already a key.
	/// </summary>
	internal void ReplaceAt(int index, CellFormat format)
	{
		if (index >= this.Count)
			throw new System.ArgumentOutOfRangeException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12));

		if (format == null)
			throw new System.ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12))
			;

		CellFormat oldXF = this[index];

		this.clonedItems.Remove(oldXF);

		this.InnerList[index] = format;
		this.clonedItems.Add(format, format);
	}

	#endregion

	#region Private
	/// <summary>
	/// Skips formats whose old index is already mapped, for example a parent that was added earlier
	/// through AddPatchedStyle's recursion.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, int> AddStyles(
		System.Collections.Generic.IList<CellFormat> formats,
		System.Collections.Generic.Dictionary<int, int> fontsMap, System.Collections.Generic.Dictionary<int, int> formatsMap)
	{
		#region Sanity Checks
		if (formats == null)
			throw new System.ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8))
			;

		if (fontsMap == null)
			throw new System.ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8));

		if (formatsMap == null)
			throw new System.ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 8));
		#endregion

		int Count = formats.Count;

		System.Collections.Generic.Dictionary<int, int> indexMapping =
			new System.Collections.Generic.Dictionary<int, int>(Count);

		for (int i = 0; i < Count; i++)
		{
			CellFormat CellXF = formats[i];

			int oldXFID = CellXF.GetIndex();
			if (indexMapping.ContainsKey(oldXFID))
				continue;

			this.AddPatchedStyle(CellXF, indexMapping, fontsMap, formatsMap);
		}

		return indexMapping;
	}

	private void AddPatchedStyle(CellFormat format,
		System.Collections.Generic.Dictionary<int, int> xfMap, System.Collections.Generic.Dictionary<int, int> fontsMap,
		System.Collections.Generic.Dictionary<int, int> formatsMap)
	{
		if (format == null)
			throw new System.ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2))
			;

		if (xfMap == null)
			throw new System.ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 2));

		CellStyleCollection sourceCollection = format.GetParentCollection();
		int parentIndex = format.GetParentIndex();

		// The parent is added first, by recursing into the source collection, so that its new
		// index is known before this copy is built.
		if (format.HasParentStyle())
		{
			if (!xfMap.ContainsKey(parentIndex))
			{
				this.AddPatchedStyle(sourceCollection[parentIndex], xfMap, fontsMap, formatsMap);
			}

			parentIndex = xfMap[parentIndex];
		}

		int oldXFID = format.GetIndex();
		CellFormat newXF = format.CloneFor(this);

		// Font and number-format indexes are read from the source record. The font index must be
		// in fontsMap, or the indexer throws; a number format missing from formatsMap keeps its
		// index.
		int newFormatIndex = format.GetRecord().GetFormatIndex();
		int newFonthIndex = format.GetRecord().GetFontIndex();

		if (format.HasParentStyle())
			newXF.SetParentIndex(parentIndex);

		newXF.GetRecord().SetFontIndex((ushort)fontsMap[newFonthIndex]);

		if (formatsMap != null && formatsMap.ContainsKey(newFormatIndex))
		{
			newFormatIndex = formatsMap[newFormatIndex];
			newXF.GetRecord().SetFormatIndex((ushort)newFormatIndex);
		}

		// RegisterStyle may return an already stored equal format, so the mapped index is taken
		// from the format it returns.
		newXF = this.RegisterStyle(newXF);
		xfMap.Add(oldXFID, newXF.GetIndex());
	}

	private System.Collections.Generic.Dictionary<int, int> CreateFontsMap(IList<CellFormat> formats)
	{
		if (formats == null)
			throw new System.ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13))
			;

		// Used as a set of the distinct font indexes; the values are never read. Only these keys
		// are passed to AddRange, so only fonts in use are copied.
		Dictionary<int, object> fontsMap = new System.Collections.Generic.Dictionary<int, object>();
		int count = formats.Count;
		for (int i = 0; i < count; i++)
		{
			CellFormat sourceXF = formats[i];

			fontsMap[sourceXF.GetFontIndex()] = -1;
		} // for i

		CellFormat workbookXTemplate = formats[0];

		XlsWorkbook sourceWorkbook = workbookXTemplate.GetParentWorkbook();
		XlsWorkbook workbook =
			(XlsWorkbook)this.FindParent(typeof(XlsWorkbook));
		XlsFontsCollection array = workbook.InnerFonts;

		return array.AddRange((ICollection<int>)fontsMap.Keys, sourceWorkbook.InnerFonts);
	} // CreateFontsMap()

	private System.Collections.Generic.Dictionary<int, int> CreateFormatsMap(IList<CellFormat> formats)
	{
		if (formats == null)
			throw new System.ArgumentNullException(
				MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 4));

		int count = formats.Count;

		Dictionary<int, int> map = new Dictionary<int, int>();

		// An empty list returns an empty map before formats[0] is read.
		if (count == 0)
			return map;

		for (int i = 0; i < count; i++)
		{
			CellFormat xf = formats[i];

			// Collects each distinct number-format index in use; Merge receives them as the
			// dictionary's keys.
			map[xf.GetNumberFormatIndex()] = -1;
		}

		CellFormat xfTemplate = formats[0];

		XlsWorkbook sourceWorkbook = xfTemplate.GetParentWorkbook();
		XlsWorkbook workbook =
			this.FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		FormatCollection formatsCollection = workbook.InnerFormats;
		return formatsCollection.Merge((System.Collections.IDictionary)map, sourceWorkbook.InnerFormats);
	} // CreateFormatsMap

	protected override void OnClearComplete()
	{
		// Clearing the list also clears clonedItems, so no stale entry can match a later
		// registration.
		this.clonedItems.Clear();
	}
	#endregion

}
