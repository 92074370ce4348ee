/*
 * Keeps an ordered list of extended-format records together with kxb, a dictionary that maps each
 * format to the stored instance equal to it, so that equal formats can be shared. AddReference is
 * the main entry point. It reuses an equal stored format when allowed, or else appends the format
 * and numbers it by its list position, and both paths bump a per-index usage count in the cdp
 * table of the format's workbook. ResolveXfIndex and the merge methods copy formats in from
 * another collection, remap their parent, font and number-format indexes, and pass every copy
 * through AddReference. CompactAt, ReplaceAt, Clone and OnClearComplete keep kxb and the stored
 * indexes in step with the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core;

internal partial class StyleCollection: MellaRio.Core.Spreadsheet.Collections.CollectionExtended<XlsExtendedFormat>, MellaRio.Core.ICloneParent
{
	#region Constructor
	
	internal StyleCollection(AppHost application, object parent): base(application, parent) 
	{
		// kxb uses the default equality of XlsExtendedFormat, so two distinct objects that compare
		// equal resolve to whichever one was stored first.
		kxb = new Dictionary<XlsExtendedFormat, XlsExtendedFormat>();
	}
	#endregion
	#region Methods
	
	public XlsExtendedFormat this[int index]
	{
		get
		{
			if (index < 0 || index >= this.Count)
			{
				throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("礛礒良礒郬礊郋社础础砆砘砋礋福确福社硑确需海", 13));
			}
			return this.InnerList[index];
		}
	}
	
	internal MellaRio.Core.Spreadsheet.XlsWorkbook Workbook
	{
		get
		{
			// Reads the workbook from the first stored format, so the collection must not be
			// empty; AddReference avoids this property when Count is zero.
			return this[0].__n8527a891e224136950ff32ca();
		}
	}

	#endregion
	#region Public methods
	
	public XlsExtendedFormat AddReference(XlsExtendedFormat format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("礛礒良礒郬礊郋社础础砆砘砋礋福确福社硑确需海", 9));
		}
		// isNew becomes false only when an equal stored format is found and may be reused.
		bool isNew = true;
		if (this.kxb.ContainsKey(format))
		{
			XlsExtendedFormat original = format;
			format = this.kxb[format];
			int formatIndex = format.GetExtendedFormatIndex();
			// In the 97–2003 version, a match at stored index 1 through 14 is not shared; the
			// caller's own object is appended instead. A match at index 0 or 15 is shared, and a
			// match at index 5 produces a fresh entry.
			if (this.Workbook.Version == MellaRio.ExcelVersion.Version97to2003 && formatIndex != 0 && formatIndex < 15)
			{
				format = original;
			}
			else
			{
				isNew = false;
			}
		}
		else
		{
			int count = Count;
			// With an empty list, reading Workbook would fail, so the workbook is taken from the
			// incoming format.
			MellaRio.Core.Spreadsheet.XlsWorkbook workbook = count > 0 ? this.Workbook : format.__n8527a891e224136950ff32ca();
			// This check runs before kxb or the list is touched, so a format over the limit leaves
			// the collection unchanged.
			if (Count >= workbook.MaxXFCount)
			{
				throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("礛礒良礒郬礊郋社础确秊确始需海确氓秆砂础砆砘确砐砞砸砅研秊氓海", 9));
			}
			kxb.Add(format, format);
		}
		// A reused format only has its usage count raised, and only if cdp already holds an entry
		// for its index. The stored instance is returned, not the argument.
		if (!isNew)
		{
			int usage = default(int);
			if (format.__n8527a891e224136950ff32ca().cdp.TryGetValue(format.GetExtendedFormatIndex(), out usage))
			{
				format.__n8527a891e224136950ff32ca().cdp[format.GetExtendedFormatIndex()] = usage + 1;
			}
			return format;
		}
		// The index is the list length before the append, so index always equals position;
		// appending to a list of 20 gives index 20.
		format.SetExtendedFormatIndex((ushort)List.Count);
		base.Add(format);
		int references = default(int);
		// The usage count for the new index starts at 1, or is incremented if the index already
		// has an entry.
		if (format.__n8527a891e224136950ff32ca().cdp.TryGetValue(format.GetExtendedFormatIndex(), out references))
		{
			format.__n8527a891e224136950ff32ca().cdp[format.GetExtendedFormatIndex()] = references + 1;
		}
		else
		{
			format.__n8527a891e224136950ff32ca().cdp.Add(format.GetExtendedFormatIndex(), 1);
		}
		return format;
	}
	
	/// <summary>
	/// Appends unconditionally, even when an equal format is already stored, and touches no usage
	/// count. kxb gains the format only if no equal key exists, so later AddReference calls still
	/// resolve to the earlier instance.
	/// </summary>
	public XlsExtendedFormat AddUnique(XlsExtendedFormat format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("礛礒良礒郬礊郋社础础砆砘砋礋福确福社硑确需海", 6));
		}
		if (!kxb.ContainsKey(format))
		{
			kxb.Add(format, format);
		}
		format.SetExtendedFormatIndex((ushort)List.Count);
		base.Add(format);
		return format;
	}
	
	/// <summary>
	/// Returns the index that format has in this collection. When the same object already sits at
	/// its own index here, that index is returned directly. Otherwise a copy is made for this
	/// collection and its parent index is translated through indexMap; an unmapped parent index
	/// passes through unchanged. The copy then goes through AddReference, so an equal stored format
	/// supplies its existing index.
	/// </summary>
	public int ResolveXfIndex(XlsExtendedFormat format, Dictionary<int, int> indexMap)
	{
		if (format == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("礛礒良礒郬礊郋社础础砆砘砋礋福确福社硑确需海", 3));
		}
		if (indexMap == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("礛礒良礒郬礊郋社础砐砆砞砀砅研秊氓海", 3));
		}
		int formatIndex = format.GetExtendedFormatIndex();
		int count = Count;
		if (count > formatIndex && object.ReferenceEquals(this[formatIndex], format))
		{
			return formatIndex;
		}
		XlsExtendedFormat copy = format.__n5feceb66ffc86f38d952786c(this);
		int recordIndex = copy.GetRecordIndex();
		if (indexMap.ContainsKey(recordIndex))
		{
			recordIndex = indexMap[recordIndex];
		}
		copy.SetRecordIndex(recordIndex);
		copy = this.AddReference(copy);
		return copy.GetExtendedFormatIndex();
	}
	
	/// <summary>
	/// Returns null, with fontIndexes also null, when formats is this very collection or is empty.
	/// Otherwise the whole InnerFonts and InnerFormats of the source workbook are brought into this
	/// collection's workbook first. The source workbook is the one reached from the first format.
	/// The resulting old-to-new maps drive the merge, and the font map is also handed back through
	/// fontIndexes.
	/// </summary>
	public Dictionary<int, int> MergeFromWorkbook(IList<XlsExtendedFormat> formats, out Dictionary<int, int> fontIndexes)
	{
		if (formats == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("礛礒良礒郬礊郋社础础砆砘砋礋福确福社硑确需海", 9));
		}
		fontIndexes = null;
		if (object.ReferenceEquals(formats, this))
		{
			return null;
		}
		int count = formats.Count;
		if (count == 0)
		{
			return null;
		}
		XlsExtendedFormat first = formats[0];
		MellaRio.Core.Spreadsheet.XlsWorkbook sourceBook = first.__n8527a891e224136950ff32ca();
		MellaRio.Core.Spreadsheet.XlsWorkbook book = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook)) as MellaRio.Core.Spreadsheet.XlsWorkbook;
		if (book == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		fontIndexes = book.InnerFonts.AddRange(sourceBook.InnerFonts);
		Dictionary<int, int> formatIndexes = book.InnerFormats.auib(sourceBook.InnerFormats);
		return MergeWithIndexes(formats, fontIndexes, formatIndexes);
	}
	
	/// <summary>
	/// Unlike MergeFromWorkbook, only the fonts and number formats that the given formats use are
	/// carried over, through MergeFonts and MergeNumberFormats.
	/// </summary>
	public Dictionary<int, int> MergeFrom(IList<XlsExtendedFormat> formats)
	{
		if (formats == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("礛礒良礒郬礊郋社础础砆砘砋礋福确福社硑确需海", 8));
		}
		Dictionary<int, int> fontIndexes = MergeFonts(formats);
		Dictionary<int, int> formatIndexes = MergeNumberFormats(formats);
		return MergeWithIndexes(formats, fontIndexes, formatIndexes);
	}
	
	/// <summary>
	/// Depth-first walk that adds the format at index and, for custom formats, follows its record
	/// index to the parent. visited is used as a set with null values, so repeated indexes and
	/// cycles stop the walk.
	/// </summary>
	public void CollectRecords(Dictionary<int, object> visited, IList<XlsExtendedFormat> records, int index)
	{
		if (visited == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("砄砋福砆砘砓砅砕研社硑青", 0));
		}
		if (records == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("礕礐礊碘碓确砘礛礋福", 0));
		}
		if (visited.ContainsKey(index))
		{
			return;
		}
		visited.Add(index, null);
		XlsExtendedFormat format = this[index];
		records.Add(format);
		if (format.IsCustomFormat())
		{
			CollectRecords(visited, records, format.GetRecordIndex());
		}
	}
	
	/// <summary>
	/// Returns a new clone of the format at formatIndex whose right and bottom edges copy colour
	/// and line style from the format at borderIndex. The clone is not added to the collection.
	/// Equal indexes simply return a plain clone.
	/// </summary>
	public XlsExtendedFormat CopyBorders(int formatIndex, int borderIndex)
	{
		if (formatIndex >= Count || formatIndex < 0)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("礛礒良礒郬礊郋社础确秊确始需海确始秊圊", 3));
		}
		if (borderIndex >= Count || borderIndex < 0)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("礛礒良礒郬礊郋社础确秊确始需海确始秊圊", 3));
		}
		if (formatIndex == borderIndex)
		{
			return (XlsExtendedFormat)this[formatIndex].CloneWithSelf();
		}
		XlsExtendedFormat source = this[formatIndex];
		XlsExtendedFormat borderSource = this[borderIndex];
		XlsExtendedFormat result = (XlsExtendedFormat)source.CloneWithSelf();
		MellaRio.Core.IBorder right;
		MellaRio.Core.IBorder bottom;
		// When this check fails for the border source, its edges are read from the format at its
		// record index instead of from itself.
		if (borderSource.__nb7a56873cd771f2c446d369b())
		{
			right = borderSource.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
			bottom = borderSource.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];
		}
		else
		{
			XlsExtendedFormat parent = this[borderSource.GetRecordIndex()];
			right = parent.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
			bottom = parent.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];
		}
		MellaRio.Core.IBorder border = result.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeRight];
		border.OColor.aqg(right.OColor, true);
		border.LineStyle = right.LineStyle;
		border = result.__n73475cb40a568e8da8a045ce()[MellaRio.BordersLineType.EdgeBottom];
		border.OColor.aqg(bottom.OColor, true);
		border.LineStyle = bottom.LineStyle;
		return result;
	}
	
	/// <summary>
	/// Removes the entry at index and returns a map from old positions to new positions, with the
	/// removed index mapped to 0. The removed entry's direct children are repointed to parent 0 and
	/// deduplicated against kxb. Each remaining entry's index is then shifted down by the number of
	/// emptied slots before it; for example, with slots 3 and 7 emptied, the entry at 9 becomes 7.
	/// </summary>
	public Dictionary<int, int> CompactAt(int index)
	{
		int count = Count;
		if (index < 0 || index > count)
		{
			return null;
		}
		SortedList<int, XlsExtendedFormat> children = new SortedList<int, XlsExtendedFormat>();
		XlsExtendedFormat format = this[index];
		kxb.Remove(format);
		Dictionary<int, int> indexMap = new Dictionary<int, int>();
		InnerList[index] = null;
		indexMap[index] = 0;
		for (int i = 0; i < count; i++)
		{
			format = this[i];
			if (format == null || format.GetRecordIndex() != index)
			{
				continue;
			}
			// Each child leaves kxb before its parent index changes and is entered again, or
			// merged, in the next loop.
			kxb.Remove(format);
			format.SetRecordIndex(0);
			format.SyncRecordFields();
			children.Add(i, null);
		}
		int childCount = children.Count;
		IList<int> keys = children.Keys;
		for (int i = 0; i < childCount; i++)
		{
			int key = keys[i];
			format = this[key];
			if (format == null)
			{
				continue;
			}
			XlsExtendedFormat existing = null;
			// A child that now equals a stored format gives up its slot and is mapped to that
			// format's index; otherwise it is registered as the stored instance.
			if (kxb.TryGetValue(format, out existing))
			{
				children[key] = existing;
				InnerList[key] = null;
			}
			else
			{
				kxb.Add(format, format);
				children[key] = format;
			}
		}
		count = Count;
		int removed = 0;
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
			format.SetExtendedFormatIndex((ushort)newIndex);
		}
		// Children are mapped after renumbering, so a child that merged into another format takes
		// that format's new index.
		keys = children.Keys;
		for (int i = 0; i < childCount; i++)
		{
			int key = keys[i];
			format = children[key];
			indexMap[key] = format.GetExtendedFormatIndex();
		}
		for (int i = 0; i < count; i++)
		{
			format = this[i];
			if (format == null)
			{
				continue;
			}
			int parentIndex = format.GetRecordIndex();
			if (parentIndex != 4095 && indexMap.ContainsKey(i))
			{
				format.SetRecordIndex((ushort)indexMap[parentIndex]);
			}
		}
		// After each RemoveAt the loop steps i back, so the element that shifted into the slot is
		// not skipped.
		for (int i = 0; i < count; i++)
		{
			format = this[i];
			if (format == null)
			{
				InnerList.RemoveAt(i);
				count--;
				i--;
			}
		}
		return indexMap;
	}
	
	/// <summary>
	/// After the base clone, each format in the new list is registered in kxb if no equal key
	/// exists and is renumbered to its list position.
	/// </summary>
	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("砄砘砓确砇福砘确社硑青", 9));
		}
		StyleCollection result = (StyleCollection)base.Clone(parent);
		List<XlsExtendedFormat> list = result.InnerList;
		int i = 0;
		int count = list.Count;
		while (i < count)
		{
			XlsExtendedFormat format = list[i];
			if (!kxb.ContainsKey(format))
			{
				kxb.Add(format, format);
			}
			format.SetExtendedFormatIndex(i);
			i++;
		}
		return result;
	}
	
	/// <summary>
	/// Does nothing on an empty collection. Otherwise it trims the list toward newCount and moves
	/// any parent index equal to MaxXFCount to newCount. The workbook is then told to update its XF
	/// indexes to newCount.
	/// </summary>
	public void RefreshXfIndexes(int newCount)
	{
		if (Count <= 0)
		{
			return;
		}
		MellaRio.Core.Spreadsheet.XlsWorkbook workbook = this[0].__n8527a891e224136950ff32ca();
		int maxXfCount = workbook.MaxXFCount;
		List<XlsExtendedFormat> list = InnerList;
		int count = list.Count;
		if (count >= newCount)
		{
			list.RemoveRange(newCount - 1, count - newCount);
		}
		int i = 0;
		int total = Count;
		while (i < total)
		{
			XlsExtendedFormat format = list[i];
			if (format.GetRecordIndex() == maxXfCount)
			{
				format.SetRecordIndex(newCount);
			}
			i++;
		}
		workbook.UpdateXFIndexes(newCount);
	}
	
	/// <summary>
	/// Swaps in format without renumbering it or touching usage counts. A negative index is
	/// rejected by the indexer read of the old entry.
	/// </summary>
	internal void ReplaceAt(int index, XlsExtendedFormat format)
	{
		if (index >= Count)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("硑秊秆础硐秊砆砆砒礆砞砂秆砆砂砛砞", 12));
		}
		if (format == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("硑秆砂礃砖秊砅砜硑秊砬碞砈砂砾砞秆", 12));
		}
		XlsExtendedFormat old = this[index];
		kxb.Remove(old);
		InnerList[index] = format;
		if (!kxb.ContainsKey(format))
		{
			kxb.Add(format, format);
		}
	}

	/// <summary>
	/// Builds a map from source index to the index in this collection, merging each format once. A
	/// format already in the map is skipped, because MergeFormat may have merged it earlier as a
	/// parent reached by recursion.
	/// </summary>
	private Dictionary<int, int> MergeWithIndexes(IList<XlsExtendedFormat> formats, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
	{
		if (formats == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("硉砂砙秊砅砜硑砜砂砛砞砈砗砆砄", 15));
		}
		if (fontIndexes == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("砘砜碘砜碔砆碅砐硐确砡砜砈砜砜砖碔砐碘确砗砦砨硑砒碗碆砗碆碘硑砝砖硐势", 15));
		}
		if (formatIndexes == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("砘砜碘砜碔砆碅砐硐确砡砜砈砜砜砖碔砐碘确砗砦砨硑砒碗碆砗碆碘硑础砛砆砒霠海干", 15));
		}
		int count = formats.Count;
		Dictionary<int, int> result = new Dictionary<int, int>(count);
		for (int i = 0; i < count; i++)
		{
			XlsExtendedFormat format = formats[i];
			int formatIndex = format.GetExtendedFormatIndex();
			if (result.ContainsKey(formatIndex))
			{
				continue;
			}
			MergeFormat(format, result, fontIndexes, formatIndexes);
		}
		return result;
	}
	
	/// <summary>
	/// Parents are merged before children. For a custom format, an unmapped parent is fetched from
	/// the format's own collection and merged recursively, so the copy can point at the parent's
	/// new index. For example, with parent 3 mapped to 21 and font 5 mapped to 9, the copy gets
	/// parent 21 and font 9. fontIndexes must contain the font, or the lookup throws
	/// KeyNotFoundException. The number format changes only when it is mapped.
	/// </summary>
	private void MergeFormat(XlsExtendedFormat format, Dictionary<int, int> indexMap, Dictionary<int, int> fontIndexes, Dictionary<int, int> formatIndexes)
	{
		if (format == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("硑秊秆础硐秊砆砆砒礄砬砓硐秆砆砘砓砅砕研", 18));
		}
		if (indexMap == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("砨砒碅砖碗碆砗碆碘碅砖碔砐砞硒确始傻缒氆傯埡", 18));
		}
		StyleCollection sourceList = format.GetExtFormatList();
		int parentIndex = format.GetRecordIndex();
		if (format.IsCustomFormat())
		{
			if (!indexMap.ContainsKey(parentIndex))
			{
				MergeFormat(sourceList[parentIndex], indexMap, fontIndexes, formatIndexes);
			}
			parentIndex = indexMap[parentIndex];
		}
		int oldIndex = format.GetExtendedFormatIndex();
		XlsExtendedFormat copy = format.__n5feceb66ffc86f38d952786c(this);
		int numberFormat = format.GetXfRecord().aeiv();
		int font = format.GetXfRecord().aeit();
		if (format.IsCustomFormat())
		{
			copy.SetRecordIndex(parentIndex);
		}
		copy.GetXfRecord().aeiu((ushort)fontIndexes[font]);
		if (formatIndexes != null && formatIndexes.ContainsKey(numberFormat))
		{
			numberFormat = formatIndexes[numberFormat];
			copy.GetXfRecord().aeiw((ushort)numberFormat);
		}
		copy = AddReference(copy);
		indexMap.Add(oldIndex, copy.GetExtendedFormatIndex());
	}
	
	/// <summary>
	/// Collects the distinct font indexes of the formats, using dictionary keys as a set. The
	/// workbook's font collection then adds only those fonts from the source workbook and returns
	/// the old-to-new map.
	/// </summary>
	private Dictionary<int, int> MergeFonts(IList<XlsExtendedFormat> formats)
	{
		if (formats == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("硑秊秆础硐秊砆砆砒礁碆砖砖碘砄砘", 19));
		}
		Dictionary<int, object> fonts = new Dictionary<int, object>();
		int i = 0;
		int count = formats.Count;
		while (i < count)
		{
			XlsExtendedFormat format = formats[i];
			fonts[format.FontIndex()] = -1;
			i++;
		}
		XlsExtendedFormat first = formats[0];
		MellaRio.Core.Spreadsheet.XlsWorkbook sourceBook = first.__n8527a891e224136950ff32ca();
		MellaRio.Core.Spreadsheet.XlsWorkbook book = (MellaRio.Core.Spreadsheet.XlsWorkbook)FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook));
		MellaRio.Core.Spreadsheet.Collections.XlsFontsCollection bookFonts = book.InnerFonts;
		return bookFonts.AddRange((ICollection<int>)fonts.Keys, sourceBook.InnerFonts);
	}
	
	/// <summary>
	/// Emptying kxb with the list stops AddReference from returning a format that was cleared away.
	/// </summary>
	protected override void OnClearComplete()
	{
		kxb.Clear();
	}
	
	/// <summary>
	/// Same approach as MergeFonts, applied to the number-format indexes of the formats. Empty
	/// input returns an empty map without reading either workbook.
	/// </summary>
	private Dictionary<int, int> MergeNumberFormats(IList<XlsExtendedFormat> formats)
	{
		if (formats == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("硑秊秆础硐秊砆砆砒礁碆砖砖碘砄砘", 12));
		}
		int count = formats.Count;
		Dictionary<int, int> numberFormats = new Dictionary<int, int>();
		if (count == 0)
		{
			return numberFormats;
		}
		int i = 0;
		int total = formats.Count;
		while (i < total)
		{
			XlsExtendedFormat format = formats[i];
			numberFormats[format.__neb624dbe56eb6620ae62080c()] = -1;
			i++;
		}
		XlsExtendedFormat first = formats[0];
		MellaRio.Core.Spreadsheet.XlsWorkbook sourceBook = first.__n8527a891e224136950ff32ca();
		MellaRio.Core.Spreadsheet.XlsWorkbook book = FindParent(typeof(MellaRio.Core.Spreadsheet.XlsWorkbook)) as MellaRio.Core.Spreadsheet.XlsWorkbook;
		FormatCollection bookFormats = book.InnerFormats;
		return bookFormats.auib((IDictionary)numberFormats, sourceBook.InnerFormats);
	}
	#endregion
}
