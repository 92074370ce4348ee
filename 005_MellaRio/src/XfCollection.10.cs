/*
 * Keeps an ordered list of ApplicationObject entries together with a dictionary that maps each
 * entry to itself, so that adding an object equal to one already stored can return the stored
 * instance instead of growing the list. AppendItem is the deduplicating entry point.
 * FindMappedIndex and MergeXf, and through MergeXf both MergeStyles and MergeRecords, send copies
 * through it after remapping parent, font and format values with maps built against the owning
 * workbook. RemoveAndShift and ReplaceAt edit the list in place and keep the dictionary in step.
 * The merge methods return dictionaries from old positions to new ones. Workbook reads entry 0, so
 * it needs a non-empty collection.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;

internal class XfCollection : CollectionExtended<ApplicationObject>, ICloneParent
{
	/// <summary>
	/// Lookups use ApplicationObject's own equality, so an equal but distinct object finds the
	/// stored instance. It must change whenever InnerList does, which is why OnClearComplete clears
	/// it.
	/// </summary>
	private Dictionary<ApplicationObject, ApplicationObject> lookup;

	/// <summary>
	/// Hides the base indexer to add an explicit bounds check and cast from InnerList; it has no
	/// setter.
	/// </summary>
	public new ApplicationObject this[int index]
	{
		get
		{
			if (index < 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ũăŝŚżŃŌŒŌł´Ń", 0));
			}
			return (ApplicationObject)InnerList[index];
		}
	}

	/// <summary>
	/// Comes from the first entry, so reading it on an empty collection throws in the indexer.
	/// </summary>
	internal XlsWorkbook Workbook
	{
		get
		{
			return this[0].o();
		}
	}

	internal XfCollection(ApplicationHost application, object parent)
		: base(application, parent)
	{
		lookup = new Dictionary<ApplicationObject, ApplicationObject>();
	}

	/// <summary>
	/// Returns either the incoming item, now appended, or the equal entry already stored, in which
	/// case nothing is appended.
	/// </summary>
	public ApplicationObject AppendItem(ApplicationObject item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ĞģƓœĆƅżœŐĈœƏŏƓœĝſĜƍœƥő­ŌőŖŏŋŋš", 4));
		}
		bool append = true;
		if (!lookup.ContainsKey(item))
		{
			// When the collection is empty, Workbook cannot be read, so the incoming item's
			// workbook supplies the limit.
			XlsWorkbook workbook = Count > 0 ? Workbook : item.o();
			// Only new distinct entries are checked against the limit; a match found in lookup
			// never reaches this check.
			if (Count >= workbook.MaxXFCount)
			{
				throw new ApplicationException(RecordTableEnumerator.b("ĞģƓœŌħƕŒŋŅĞģĥŌřƛ±ƓœŌħŋ", 4));
			}
			lookup.Add(item, item);
		}
		else
		{
			ApplicationObject original = item;
			item = lookup[item];
			// In Version97to2003 workbooks, a match whose ag() is nonzero and below 15 is not
			// reused, and the incoming object is appended as a separate entry.
			if (Workbook.Version == ExcelVersion.Version97to2003 && item.ag() != 0 && item.ag() < 15)
			{
				item = original;
			}
			else
			{
				append = false;
			}
		}
		if (append)
		{
			// d receives List.Count as it is before the add.
			item.d((ushort)List.Count);
			base.Add(item);
		}
		return item;
	}

	/// <summary>
	/// Unlike AppendItem, this always appends, even when an equal entry exists, and skips the limit
	/// check; lookup keeps the first instance, so later AppendItem calls resolve to that one.
	/// </summary>
	public ApplicationObject AddIfAbsent(ApplicationObject element)
	{
		if (element == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ĞģƓœŌħƕŒŋŅĞģĥŌřƛ±ƓœŌħŋ", 11));
		}
		if (!lookup.ContainsKey(element))
		{
			lookup.Add(element, element);
		}
		element.d((ushort)List.Count);
		base.Add(element);
		return element;
	}

	/// <summary>
	/// Fast path: when the slot at item.ag() holds this exact instance (reference comparison), that
	/// position is returned. Otherwise a copy made for this collection has its av() value
	/// translated through map when a key exists. For example, av() 3 with map {3→7} gives the copy
	/// 7. The copy then goes through AppendItem, so the result may be an existing equal entry.
	/// </summary>
	public int FindMappedIndex(ApplicationObject item, Dictionary<int, int> map)
	{
		if (item == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ľŰżœőțŃŌőŔşœƜƃőő", 2));
		}
		if (map == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ľŰżœőțŃŌőŔşœƜƃőő", 2));
		}
		int index = item.ag();
		int count = Count;
		if (count > index && (object)this[index] == (object)item)
		{
			return index;
		}
		ApplicationObject copy = item.a((object)this);
		int parentIndex = copy.av();
		if (map.ContainsKey(parentIndex))
		{
			parentIndex = map[parentIndex];
		}
		copy.e(parentIndex);
		copy = AppendItem(copy);
		return copy.ag();
	}

	/// <summary>
	/// The whole source font collection and format table are merged into the parent workbook first,
	/// producing the maps that MergeList applies to each copied entry.
	/// </summary>
	public Dictionary<int, int> MergeStyles(IList<ApplicationObject> items, out Dictionary<int, int> fontMap)
	{
		if (items == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ľŰżœőțŃŌőŔşœƜƃőő", 0));
		}
		fontMap = null;
		// Reference comparison: merging the collection into itself returns null and leaves fontMap
		// null, as does an empty list.
		if ((object)items == (object)this)
		{
			return null;
		}
		if (items.Count == 0)
		{
			return null;
		}
		ApplicationObject first = items[0];
		XlsWorkbook sourceWorkbook = first.o();
		XlsWorkbook xlsWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (xlsWorkbook == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ľŰżœőțŃŌőŔşœƜƃőő", 0));
		}
		fontMap = xlsWorkbook.InnerFonts.AddRange(sourceWorkbook.InnerFonts);
		Dictionary<int, int> result = xlsWorkbook.InnerFormats.a(sourceWorkbook.InnerFormats);
		return MergeList(items, fontMap, result);
	}

	/// <summary>
	/// Same flow as MergeStyles, but the font and format maps are built only from the values that
	/// items reference.
	/// </summary>
	public Dictionary<int, int> MergeRecords(IList<ApplicationObject> items)
	{
		if (items == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ľŰżœőțŃŌőŔşœƜƃőő", 16));
		}
		Dictionary<int, int> fontMap = MergeFonts(items);
		Dictionary<int, int> formatMap = MergeFormats(items);
		return MergeList(items, fontMap, formatMap);
	}

	/// <summary>
	/// A depth-first walk adds the entry at index, then follows av() while bj() is true. Because of
	/// visited, each index enters result at most once and a loop of references ends. Each entry is
	/// added before the one it points to.
	/// </summary>
	public void CollectMissing(Dictionary<int, object> visited, IList<ApplicationObject> result, int index)
	{
		if (visited == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ŗôŖœŊŏƕœƈśŃœŇƕł", 5));
		}
		if (result == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ŗôŖœŊŏƕœƈśŃœŇƕł", 5));
		}
		if (visited.ContainsKey(index))
		{
			return;
		}
		visited.Add(index, null);
		ApplicationObject item = this[index];
		result.Add(item);
		if (item.bj())
		{
			CollectMissing(visited, result, item.av());
		}
	}

	/// <summary>
	/// Starts from b0() of the target and copies the right and bottom edge colour and line style
	/// from the source. When source.z() is false, they come from the entry at source's av(). The
	/// result is not added to the collection.
	/// </summary>
	public ApplicationObject MergeBorders(int targetIndex, int sourceIndex)
	{
		if (targetIndex >= Count || targetIndex < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("łżƑƇƘœǟ«ƓœȚȳƆȹȗƑƎǑƆȹȗƑ±Řœ", 4));
		}
		if (sourceIndex >= Count || sourceIndex < 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("łżƑƇƘœǟ«ƓœȚȳƆȹȗƑƎǑƆȹȗƑ±Řœ", 4));
		}
		// Same index: the b0() result is returned with no border copy.
		if (targetIndex == sourceIndex)
		{
			return (ApplicationObject)this[targetIndex].b0();
		}
		ApplicationObject target = this[targetIndex];
		ApplicationObject source = this[sourceIndex];
		ApplicationObject result = (ApplicationObject)target.b0();
		IBorder rightBorder;
		IBorder bottomBorder;
		if (source.z())
		{
			rightBorder = source.aq()[BordersLineType.EdgeRight];
			bottomBorder = source.aq()[BordersLineType.EdgeBottom];
		}
		else
		{
			ApplicationObject parent = this[source.av()];
			rightBorder = parent.aq()[BordersLineType.EdgeRight];
			bottomBorder = parent.aq()[BordersLineType.EdgeBottom];
		}
		IBorder border = result.aq()[BordersLineType.EdgeRight];
		border.OColor.a(rightBorder.OColor, true);
		border.LineStyle = rightBorder.LineStyle;
		border = result.aq()[BordersLineType.EdgeBottom];
		border.OColor.a(bottomBorder.OColor, true);
		border.LineStyle = bottomBorder.LineStyle;
		return result;
	}

	/// <summary>
	/// Removes the entry at index, compacts the list and returns a map from old positions to new
	/// ones. Entries whose av() equals index get av() set to 0 and be() called. Any of them that
	/// then equals an existing stored entry is dropped and mapped to that entry. A negative index
	/// returns null.
	/// </summary>
	public Dictionary<int, int> RemoveAndShift(int index)
	{
		int count = Count;
		if (index < 0 || index > count)
		{
			return null;
		}
		SortedList<int, ApplicationObject> children = new SortedList<int, ApplicationObject>();
		ApplicationObject item = this[index];
		lookup.Remove(item);
		Dictionary<int, int> map = new Dictionary<int, int>();
		// The slot is nulled rather than removed so that positions stay stable until the final
		// compaction; the removed index maps to 0.
		InnerList[index] = null;
		map[index] = 0;
		for (int i = 0; i < count; i++)
		{
			item = this[i];
			if (item != null && item.av() == index)
			{
				lookup.Remove(item);
				item.e(0);
				item.be();
				children.Add(i, null);
			}
		}
		int childCount = children.Count;
		IList<int> keys = children.Keys;
		// SortedList yields keys in ascending order, so lower positions are processed first. A
		// child equal to an entry already in lookup is nulled, and its slot in children records
		// the entry it merges into.
		for (int i = 0; i < childCount; i++)
		{
			int key = keys[i];
			item = this[key];
			if (item == null)
			{
				continue;
			}
			ApplicationObject existing;
			if (lookup.TryGetValue(item, out existing))
			{
				children[key] = existing;
				InnerList[key] = null;
			}
			else
			{
				lookup.Add(item, item);
				children[key] = item;
			}
		}
		count = Count;
		int removed = 0;
		// For example, with 5 entries and position 1 nulled, positions 0, 2, 3 and 4 map to 0, 1,
		// 2 and 3, and each entry gets its new position through d.
		for (int i = 0; i < count; i++)
		{
			item = this[i];
			if (item == null)
			{
				removed++;
				continue;
			}
			int newIndex = i - removed;
			map.Add(i, newIndex);
			item.d((ushort)newIndex);
		}
		keys = children.Keys;
		// Each child's map entry is overwritten with the ag() of the entry it resolved to.
		for (int i = 0; i < childCount; i++)
		{
			int key = keys[i];
			item = children[key];
			map[key] = item.ag();
		}
		for (int i = 0; i < count; i++)
		{
			item = this[i];
			if (item == null)
			{
				continue;
			}
			int parentIndex = item.av();
			// An av() of 4095 is left untouched; other av() values are rewritten through map.
			if (parentIndex != 4095 && map.ContainsKey(i))
			{
				item.e((ushort)map[parentIndex]);
			}
		}
		// Decrementing i after RemoveAt rechecks the slot that shifted down, and count shrinks
		// with the list.
		for (int i = 0; i < count; i++)
		{
			if (this[i] == null)
			{
				InnerList.RemoveAt(i);
				count--;
				i--;
			}
		}
		return map;
	}

	/// <summary>
	/// Each entry of the clone is renumbered to its position through d and registered in lookup
	/// when no equal key is present.
	/// </summary>
	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ČŇĎňœőĞňœŔĎňœőĞ±ŝŉœœ", 13));
		}
		XfCollection obj = (XfCollection)base.Clone(parent);
		List<ApplicationObject> array = obj.InnerList;
		int count = array.Count;
		for (int num = 0; num < count; num++)
		{
			ApplicationObject item = array[num];
			if (!lookup.ContainsKey(item))
			{
				lookup.Add(item, item);
			}
			item.d(num);
		}
		return obj;
	}

	/// <summary>
	/// Returns without change when empty. Otherwise it trims InnerList, rewrites every av() equal
	/// to the workbook's MaxXFCount to xfIndex, and then calls UpdateXFIndexes.
	/// </summary>
	public void ApplyXfIndex(int xfIndex)
	{
		if (Count <= 0)
		{
			return;
		}
		XlsWorkbook xlsWorkbook = Workbook;
		int maxXFCount = xlsWorkbook.MaxXFCount;
		List<ApplicationObject> innerList = InnerList;
		int count = innerList.Count;
		// For example, with 10 entries and xfIndex 4, RemoveRange(3, 6) removes positions 3
		// through 8, leaving 4 entries.
		if (count >= xfIndex)
		{
			innerList.RemoveRange(xfIndex - 1, count - xfIndex);
		}
		int total = Count;
		for (int num = 0; num < total; num++)
		{
			ApplicationObject item = innerList[num];
			if (item.av() == maxXFCount)
			{
				item.e(xfIndex);
			}
		}
		xlsWorkbook.UpdateXFIndexes(xfIndex);
	}

	/// <summary>
	/// Only the slot and lookup change; neither d nor av() is touched. lookup.Add throws if an
	/// equal key is still stored.
	/// </summary>
	internal void ReplaceAt(int index, ApplicationObject item)
	{
		if (index >= Count)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ŐżŒŎœzœőŘğŌìœĂœŉœœ", 8));
		}
		if (item == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ľŰżœőțŃŌőŔşœƜƃőő", 8));
		}
		ApplicationObject oldItem = this[index];
		lookup.Remove(oldItem);
		InnerList[index] = item;
		lookup.Add(item, item);
	}

	/// <summary>
	/// Each item is keyed by ag(). MergeXf also fills entries for parents, so the ContainsKey check
	/// skips items already merged recursively.
	/// </summary>
	private Dictionary<int, int> MergeList(IList<ApplicationObject> items, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
	{
		if (items == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ľŰżœőțŃŌőŔşœƜƃőő", 18));
		}
		if (fontMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ĞģƓœŌħƕŒŋŅĞģĉŏœřŐƜœƥő­ŌőŖŏŋŋš", 18));
		}
		if (formatMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ĞģƓœŌħƕŒŋŅĞģĞūƓŔğƔœűāőœŐĈ­ĊŏŒ­ƘőŗŕơœÊÏœō", 18));
		}
		int count = items.Count;
		Dictionary<int, int> dictionary = new Dictionary<int, int>(count);
		for (int num = 0; num < count; num++)
		{
			ApplicationObject item = items[num];
			int index = item.ag();
			if (!dictionary.ContainsKey(index))
			{
				MergeXf(item, dictionary, fontMap, formatMap);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Parents are merged first, recursively, so that the copy's av() can be set to the parent's
	/// new position. The font value is always remapped through fontMap, and the format value only
	/// when formatMap has it.
	/// </summary>
	private void MergeXf(ApplicationObject item, Dictionary<int, int> indexMap, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
	{
		if (item == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ĞģƓœŌħƕŒŋŅĞģĞūƓŔğƔœűāőœŐĈ­ĊŏŒ­ƘőŗŕơœÊÏœō", 12));
		}
		if (indexMap == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ĞģƓœŌħƕŒŋŅĞģĊŰŃƕœƈśŃœŖőœűŨŔƤƧƕƓ", 12));
		}
		// The parent entry is read from the collection returned by item.u(), not from this one.
		XfCollection source = item.u();
		int parentIndex = item.av();
		if (item.bj())
		{
			if (!indexMap.ContainsKey(parentIndex))
			{
				MergeXf(source[parentIndex], indexMap, fontMap, formatMap);
			}
			parentIndex = indexMap[parentIndex];
		}
		int oldIndex = item.ag();
		ApplicationObject copy = item.a((object)this);
		int formatIndex = item.r().b();
		int fontIndex = item.r().ab();
		if (item.bj())
		{
			copy.e(parentIndex);
		}
		copy.r().i((ushort)fontMap[fontIndex]);
		if (formatMap != null && formatMap.ContainsKey(formatIndex))
		{
			formatIndex = formatMap[formatIndex];
			copy.r().h((ushort)formatIndex);
		}
		copy = AppendItem(copy);
		// Records where the source position landed, so later items referencing it as parent reuse
		// it.
		indexMap.Add(oldIndex, copy.ag());
	}

	private Dictionary<int, int> MergeFonts(IList<ApplicationObject> items)
	{
		if (items == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ĞģƓœŌħƕŒŋŅĞģĉŏœřŐƜœƥő­ŌőŖŏŋŋš", 2));
		}
		// Used as a set of distinct a7() values; the -1 values are never read.
		Dictionary<int, object> dictionary = new Dictionary<int, object>();
		int count = items.Count;
		for (int num = 0; num < count; num++)
		{
			ApplicationObject item = items[num];
			dictionary[item.a7()] = -1;
		}
		// The source workbook is taken from the first item only.
		ApplicationObject first = items[0];
		XlsWorkbook sourceWorkbook = first.o();
		XlsWorkbook xlsWorkbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
		XlsFontsCollection fonts = xlsWorkbook.InnerFonts;
		return fonts.AddRange((ICollection<int>)dictionary.Keys, sourceWorkbook.InnerFonts);
	}

	/// <summary>
	/// Keeps lookup empty whenever the list is cleared.
	/// </summary>
	protected override void OnClearComplete()
	{
		lookup.Clear();
	}

	private Dictionary<int, int> MergeFormats(IList<ApplicationObject> items)
	{
		if (items == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ľŰżœőțŃŌőŔşœƜƃőő", 19));
		}
		int count = items.Count;
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		// Empty input yields an empty map without touching either workbook.
		if (count == 0)
		{
			return dictionary;
		}
		int count2 = items.Count;
		for (int num = 0; num < count2; num++)
		{
			ApplicationObject item = items[num];
			// Used as a set of distinct bm() values passed to the format table merge.
			dictionary[item.bm()] = -1;
		}
		XlsWorkbook sourceWorkbook = items[0].o();
		XlsWorkbook xlsWorkbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		FormatTable formats = xlsWorkbook.InnerFormats;
		return formats.a((IDictionary)dictionary, sourceWorkbook.InnerFormats);
	}
}
