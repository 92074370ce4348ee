/*
 * Keeps an ordered list of sprul elements together with the bkh dictionary, which maps each
 * element to the stored element equal to it, so that adding an equal element can hand back the
 * stored one instead of appending a copy. b(sprul) is the deduplicating add, and the import paths
 * feed it: a(xf, parentMap), and AddXFs/AddXF, which copy elements from another collection after
 * remapping their font and number-format indexes and adding parents before children, then return
 * old-to-new index maps. a(int) removes one element, resets the elements whose av() pointed to it,
 * merges those that become duplicates, compacts the list and returns the position map. Each add
 * passes the element's future list position to d before appending it, and the replace, clone and
 * clear paths keep bkh in step with the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Spire.CompoundFile.XLS.Net;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

    internal partial class sprme : CollectionExtended<sprul>, ICloneParent
    {
	/// <summary>
	/// bkh starts empty and is filled by the add, replace and clone paths below; OnClearComplete
	/// empties it again.
	/// </summary>
	internal sprme(sprdq application, object parent) : base(application, parent)
	{
		bkh = new Dictionary<sprul, sprul>();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprul b(int index)
	{
		// Valid positions are 0 to Count - 1; a negative index and an index at or past Count both
		// throw ArgumentOutOfRangeException.
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("", 8));
		}

		if (index >= Count)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("", 8));
		}

		return InnerList[index];
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal XlsWorkbook a()
	{
		// The workbook is read from the first element, so this needs Count > 0; on an empty
		// collection b(0) throws.
		return b(0).o();
	}

	///<returns>
	///Returns existed duplicate Element(if it exists.);Else return the added Element.
	///</returns>
	public sprul b(sprul xf)
	{
		bool isNew = false;
		sprul original = null;
		XlsWorkbook book = null;
		int usage = 0;

		if (xf == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 3));
		}

		// isNew stays true unless an equal stored element is reused in the else branch.
		isNew = true;

		// For an element with no equal entry, the workbook comes from the first stored element, or
		// from xf itself when the list is empty. The add is refused once Count reaches MaxXFCount:
		// with MaxXFCount 10 and Count 10 it throws ApplicationException.
		if (!bkh.ContainsKey(xf))
		{
			if (Count > 0)
			{
				book = a();
			}
			else
			{
				book = xf.o();
			}

			if (Count >= book.MaxXFCount)
			{
				throw new ApplicationException(ClipboardData.b("", 3));
			}

			bkh.Add(xf, xf);
		}
		else
		{
			// An equal element is already stored, so xf is swapped for it. In Version97to2003,
			// when the stored element's ag() is between 1 and 14, the caller's object is kept and
			// appended as a new element. bkh still points at the earlier one. Example: stored ag()
			// 3 gives a new append, while stored ag() 0 or 20 returns the stored element.
			original = xf;
			xf = bkh[xf];

			if (a().Version == ExcelVersion.Version97to2003 && xf.ag() != 0 && xf.ag() < 15)
			{
				xf = original;
			}
			else
			{
				isNew = false;
			}
		}

		if (isNew)
		{
			// List.Count is read before base.Add, so d receives the position the element will
			// occupy.
			xf.d((ushort)List.Count);

			base.Add(xf);
		}

		// The counter in dp under ag() is incremented whenever an entry exists, for new and reused
		// elements alike, but it is created at 1 only for a new element.
		if (xf.o().dp.TryGetValue(xf.ag(), out usage))
		{
			xf.o().dp[xf.ag()] = usage + 1;
		}
		else if (isNew)
		{
			xf.o().dp.Add(xf.ag(), 1);
		}

		return xf;
	}

	///<returns>
	///Returns the added Element.
	///</returns>
	public sprul a(sprul xf)
	{
		// No MaxXFCount check and no deduplication: the element is always appended, and an
		// existing equal bkh entry keeps pointing at the earlier element.
		if (xf != null)
		{
			if (!bkh.ContainsKey(xf))
			{
				bkh.Add(xf, xf);
			}

			xf.d((ushort)List.Count);

			base.Add(xf);
            return xf;

		}
		else
		{
			throw new ArgumentNullException(ClipboardData.b("", 5));
		}
	}

	///<returns>
	///Returns index of added Element.
	///</returns>
	public int a(sprul xf, System.Collections.Generic.Dictionary<int, int> parentMap)
	{
		int num = 0;
		sprul sprulObj;
		int key;

		if (xf != null)
		{
			if (parentMap != null)
			{
				num = xf.ag();

				// An element whose ag() is a valid position here and that is the very object
				// stored there already belongs to this collection, so its position is returned
				// without copying.
				if (num < Count && ReferenceEquals(b(num), xf))
				{
					return num;
				}
			}
			else
			{
				throw new ArgumentNullException(ClipboardData.b("", 4));
			}
        }
        else
        {
            throw new ArgumentNullException(ClipboardData.b("", 4));
        }

		// Otherwise a copy is made for this collection and its av() value is translated through
		// parentMap. Example: av() 5 with parentMap {5→12} gives e(12), and av() 7 with no entry
		// stays 7.
		sprulObj = xf.a(this);
		key = sprulObj.av();

		if (parentMap.ContainsKey(key))
		{
			key = parentMap[key];
		}

		sprulObj.e(key);

		// b(sprul) may return an earlier equal element, so the returned position can be an
		// existing one rather than the end of the list.
		sprulObj = b(sprulObj);

		return sprulObj.ag();
	}

	/// <summary>
	/// Adds the XFs of another workbook together with their fonts and number formats.
	/// </summary>
	/// <returns>return<oldIndex,newIndex></returns>
	public Dictionary<int, int> a(IList<sprul> xfs, out Dictionary<int, int> fontMap)
	{
		if (xfs == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 12));
		}

		// fontMap is null on both early returns, which also return null rather than an empty map:
		// when xfs is this collection or is empty.
		fontMap = null;

		if (ReferenceEquals(xfs, this))
		{
			return null;
		}

		if (xfs.Count == 0)
		{
			return null;
		}

		XlsWorkbook sourceBook = xfs[0].o();
		XlsWorkbook targetBook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

		if (targetBook == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 12));
		}

		// All fonts and formats of the source workbook, taken from the first element, are merged
		// into the target before any element is copied, so the returned maps can rewrite each
		// copy's indexes.
		fontMap = targetBook.InnerFonts.AddRange(sourceBook.InnerFonts);
		Dictionary<int, int> formatMap = targetBook.InnerFormats.a(sourceBook.InnerFormats);

		return AddXFs(xfs, fontMap, formatMap);
	}

	/// <summary>
	/// 使用另外一个集合更新现有的集合
	/// </summary>
	/// <param name="xfs"></param>
	/// <returns></returns>
	public Dictionary<int, int> c(IList<sprul> xfs)
	{
		if (xfs == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 9));
		}



		// Unlike a(xfs, out fontMap), only the fonts and formats referenced by the given elements
		// are mapped. An empty list throws from xfs[0] in GetFontMapping.
		Dictionary<int, int> fontMapping = GetFontMapping(xfs);
		Dictionary<int, int> formatMap = GetFormatMapping(xfs);


		return AddXFs(xfs, fontMapping, formatMap);
	}

	/// <summary>
	/// Collects the XF at the specified index and all of its parent XFs.
	/// </summary>
	/// <param name="visited"></param>
	/// <param name="result"></param>
	/// <param name="index"></param>
	public void a(Dictionary<int, object> visited, IList<sprul> result, int index)
	{
		if (visited == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 19));
		}

		if (result == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 19));
		}

		// This is a depth-first walk along the av() chain while bj() is true, and visited stops
		// repeats and cycles. Example: if index 20 has av() 15 and the element at 15 has bj()
		// false, result receives the element at 20, then the element at 15.
		if (!visited.ContainsKey(index))
		{
			visited.Add(index, null);
			sprul pXFObj = b(index);
			result.Add(pXFObj);

			if (pXFObj.bj())
			{
				a(visited, result, pXFObj.av());
			}
		}
	}

	/// <summary>
	/// Returns a copy of the first XF with the right and bottom borders of the second XF.
	/// </summary>
	/// <param name="firstIndex"></param>
	/// <param name="secondIndex"></param>
	/// <returns></returns>
	public sprul a(int firstIndex, int secondIndex)
	{
		if (firstIndex >= Count || firstIndex < 0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("", 12));
		}
		if (secondIndex >= Count || secondIndex < 0)
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("", 12));
		}
		if (firstIndex == secondIndex)
		{
			return (sprul)b(firstIndex).b0();
		}
		// Only the clone b0 is modified, so neither stored element changes. Only the colour and
		// line style of the right and bottom edges are copied.
		sprul pXf = (sprul)b(firstIndex).b0();

		sprul xf2 = b(secondIndex);
		IBorder rightBorder;
		IBorder bottomBorder;

		// When z() is false, the borders come from the element at the second one's av() position
		// instead of the second element itself.
		if (xf2.z())
		{
			rightBorder = xf2.aq()[BordersLineType.EdgeRight];
			bottomBorder = xf2.aq()[BordersLineType.EdgeBottom];
		}
		else
		{
			sprul parentXf = b(xf2.av());
			rightBorder = parentXf.aq()[BordersLineType.EdgeRight];
			bottomBorder = parentXf.aq()[BordersLineType.EdgeBottom];
		}

		IBorder border = pXf.aq()[BordersLineType.EdgeRight];
		border.OColor.a(rightBorder.OColor, true);
		border.LineStyle = rightBorder.LineStyle;

		border = pXf.aq()[BordersLineType.EdgeBottom];
		border.OColor.a(bottomBorder.OColor, true);
		border.LineStyle = bottomBorder.LineStyle;

		return pXf;
	}

	/// <summary>
	/// Removes the XF at the specified index and renumbers the remaining XFs.
	/// </summary>
	/// <param name="index"></param>
	/// <returns>return<oldPos,newPos></returns>
	public Dictionary<int, int> a(int index)
	{
		int top = Count;
		if (index < 0)
		{
			return null;
		}

		if (index > top)
		{
			return null;
		}

		SortedList<int, sprul> keepXFs = new SortedList<int, sprul>();
		sprul prevElement = b(index);
		sprul existing;
		bkh.Remove(prevElement);

		Dictionary<int, int> fixList = new Dictionary<int, int>();
		// The slot is nulled rather than removed so that the other positions stay stable until the
		// final compaction. The removed index maps to 0.
		InnerList[index] = null;
		fixList[index] = 0;

		//-------------reset children of the removed XF--------------
		for (int i = 0; i < top; i++)
		{
			// Each element whose av() equals the removed index is taken out of bkh before e(0) and
			// be() change it. Its position goes into keepXFs, and the next loop registers it
			// again.
			prevElement = b(i);

			if (prevElement != null && prevElement.av() == index)
			{
				bkh.Remove(prevElement);
				prevElement.e(0);
				prevElement.be();
				keepXFs.Add(i, null);
			}
		}

		//-------------merge duplicates--------------
		int count = keepXFs.Count;
		IList<int> indexs = keepXFs.Keys;
		int oldPos;

		for (int j = 0; j < count; j++)
		{
			// keepXFs is sorted, so reset elements are visited in ascending position. Example: if
			// those at 8 and 11 end up equal, 8 is registered and 11's slot is nulled, with
			// keepXFs[11] holding the element at 8.
			oldPos = indexs[j];
			prevElement = b(oldPos);

			if (prevElement == null)
			{
				continue;
			}

			if (bkh.TryGetValue(prevElement, out existing))
			{
				keepXFs[oldPos] = existing;
				InnerList[oldPos] = null;
				continue;
			}

			bkh.Add(prevElement, prevElement);
			keepXFs[oldPos] = prevElement;
		}

		//-------------move next XF--------------
		top = Count;
		int preCount = 0;
		int newIndex = 0;
		for (int j = 0; j < top; j++)
		{
			prevElement = b(j);
			if (prevElement != null)
			{
				// The new position is j minus the null slots before it. Example: with nulls at 3
				// and 11, the element at 12 moves to 10.
				newIndex = j - preCount;
				fixList.Add(j, newIndex);
				prevElement.d((ushort)newIndex);
				continue;
			}

			preCount++;
		}

		//-------------move XFs' index--------------
		indexs = keepXFs.Keys;
		int localIndex;

		for (int j = 0; j < count; j++)
		{
			localIndex = indexs[j];
			prevElement = keepXFs[localIndex];
			// Each reset element maps to the new position of the element it was merged into, or of
			// itself if it was kept.
			fixList[localIndex] = prevElement.ag();
		}

		//-------------update parent index--------------
		int parentIndex;
		for (int j = 0; j < top; j++)
		{
			prevElement = b(j);

			if (prevElement == null)
			{
				continue;
			}

			// Every surviving element whose av() is not 4095 has av() rewritten through fixList.
			parentIndex = prevElement.av();

			if (parentIndex != 4095 && fixList.ContainsKey(j))
			{
				prevElement.e((ushort)fixList[parentIndex]);
			}
		}

		//-------------remove null XF--------------
		for (int j = 0; j < top; j++)
		{
			if (b(j) == null)
			{
				// After RemoveAt, j is decremented so the element shifted into this slot is
				// checked too.
				InnerList.RemoveAt(j);
				top--;
				j--;
			}
		}

		// fixList maps each surviving old position to its new one, each merged element to its kept
		// element's position, and the removed index to 0.
		return fixList;
	}

	public override object a(object parent)
	{
		sprme sprmeObj = null;
		List<sprul> sprulCollec;
		int num = 0;
		int num2 = 0;
		sprul sprulObj;
		
		if ((parent != null))
		{
			// A null parent throws. After base.Clone, each element of the cloned list is given its
			// position in that list through d.
			sprmeObj = (sprme)base.Clone(parent);
			sprulCollec = sprmeObj.InnerList;
			num = 0;
			num2 = sprulCollec.Count;

			for (; num < num2; num++)
			{
				sprulObj = sprulCollec[num];

				if (!bkh.ContainsKey(sprulObj))
				{
					bkh.Add(sprulObj, sprulObj);
				}

                sprulObj.d(num);

            }
			return sprmeObj;
		}
		throw new ArgumentNullException(ClipboardData.b("", 2));
	}

	/// <summary>
	/// Trims the collection to the specified count and updates the XF indexes of the workbook.
	/// </summary>
	/// <param name="newCount"></param>
	public void c(int newCount)
	{
		// An empty collection does nothing. Otherwise the list is shortened, elements whose av()
		// equals the workbook's MaxXFCount get e(newCount), and the workbook then updates its XF
		// indexes with newCount.
		if (Count <= 0)
		{
			return;
		}

		XlsWorkbook parent = b(0).o();
		int maxXFCount = parent.MaxXFCount;
		List<sprul> innerList = InnerList;
		int listCount = innerList.Count;
		sprul sprulObj;

		if (listCount >= newCount)
		{
			innerList.RemoveRange(newCount - 1, listCount - newCount);
		}

		for (int i = 0, n = Count; i < n; i++)
		{
			sprulObj = innerList[i];

			if (sprulObj.av() == maxXFCount)
			{
				sprulObj.e(newCount);
			}
		}

		parent.UpdateXFIndexes(newCount);
	}

	///<summary>
	///Replaces the XF at the specified index.
	///</summary>
	internal void a(int index, sprul xf)
	{
		sprul prevElement;
		// A negative index fails in b(index). The old element leaves bkh before the new one is
		// added, so a replacement equal to the old element works, but one equal to another stored
		// element makes bkh.Add throw ArgumentException. d is not called here.
		if (index < Count)
		{
			if (xf != null)
			{
				prevElement = b(index);
				bkh.Remove(prevElement);
				InnerList[index] = xf;
				bkh.Add(xf, xf);
			}
			else
			{
				throw new ArgumentNullException(ClipboardData.b("", 8));
			}
		}
		else
		{
			throw new ArgumentOutOfRangeException(ClipboardData.b("", 8));
		}
	}

	/// <summary>
	/// 将指定范围内的所有Xf全部添加到全局Xf集合里.返回<oldIndex,newIndex>对应关系.
	/// </summary>
	/// <param name="xfs"></param>
	/// <param name="fontMap"></param>
	/// <param name="formatMap"></param>
	/// <returns></returns>
	private Dictionary<int, int> AddXFs(IList<sprul> xfs, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
	{
		if (xfs == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 1));
		}

		if (fontMap == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 1));
		}

		if (formatMap == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 1));
		}

		int count = xfs.Count;
		Dictionary<int, int> temp = new Dictionary<int, int>(count);
		sprul item;
		int num3;

		for (int i = 0; i < count; i++)
		{
			item = xfs[i];
			num3 = item.ag();

			// Elements whose ag() is already in the map are skipped, including parents that AddXF
			// added earlier. Example: for [child ag() 20 with parent 15, parent ag() 15], the
			// parent is added while handling the child and is skipped later.
			if (!temp.ContainsKey(num3))
			{
				AddXF(item, temp, fontMap, formatMap);
			}
		}

		return temp;

	}

	/// <summary>
	/// Adds a copy of the XF, after its parent, and records its new index.
	/// </summary>
	/// <param name="xf"></param>
	/// <param name="xfMap"></param>
	/// <param name="fontMap"></param>
	/// <param name="formatMap"></param>
	private void AddXF(sprul xf, Dictionary<int, int> xfMap, Dictionary<int, int> fontMap, Dictionary<int, int> formatMap)
	{
		if (xf == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 16));
		}

		if (xfMap == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 16));
		}

		sprme sourceXFs = xf.u();
		int parentIndex = xf.av();
		int oldIndex;
		sprul pXfObj;
		int formatIndex;
		int fontIndex;

		// The parent is looked up in the source collection xf.u() and added first, so its new
		// position can be written into the copy.
		if (xf.bj())
		{
			if (!xfMap.ContainsKey(parentIndex))
			{
				AddXF(sourceXFs.b(parentIndex), xfMap, fontMap, formatMap);
			}

			parentIndex = xfMap[parentIndex];
		}

		oldIndex = xf.ag();
		pXfObj = xf.a(this);
		formatIndex = xf.r().c();
		fontIndex = xf.r().ad();

		if (xf.bj())
		{
			pXfObj.e(parentIndex);
		}

		// The font index must be in fontMap, or the lookup throws KeyNotFoundException, while a
		// format index missing from formatMap is left unchanged. Example: fontMap {2→7} with an
		// empty formatMap gives font 7 and keeps the format.
		pXfObj.r().j((ushort)fontMap[fontIndex]);

		if (formatMap != null && formatMap.ContainsKey(formatIndex))
		{
			formatIndex = formatMap[formatIndex];
			pXfObj.r().i((ushort)formatIndex);
		}

		pXfObj = b(pXfObj);
		// The recorded position is whatever b(sprul) settled on, which may be an existing equal
		// element.
		xfMap.Add(oldIndex, pXfObj.ag());

	}

	/// <summary>
	/// Gets the global mapping of font indice.
	/// </summary>
	/// <param name="xfs"></param>
	/// <returns></returns>
	private Dictionary<int, int> GetFontMapping(IList<sprul> xfs)
	{
		if (xfs == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 0));
		}

		// The dictionary only collects distinct a7() values; just its keys go to AddRange, so the
		// -1 values are never read.
		Dictionary<int, object> temp = new Dictionary<int, object>();

		sprul item;
		XlsWorkbook parent;
		XlsWorkbook targetbook;

		for (int i = 0, n = xfs.Count; i < n; i++)
		{
			item = xfs[i];
			temp[item.a7()] = -1;
		}

		item = xfs[0];
		parent = item.o();

		targetbook = (XlsWorkbook)FindParent(typeof(XlsWorkbook));
		XlsFontsCollection Fonts = targetbook.InnerFonts;
		return Fonts.AddRange(temp.Keys, parent.InnerFonts);
	}

	/// <summary>
	/// Gets the global mapping of number format indice
	/// </summary>
	/// <param name="xfs"></param>
	/// <returns></returns>
	private Dictionary<int, int> GetFormatMapping(IList<sprul> xfs)
	{
		if (xfs == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 17));
		}

		// Here the whole dictionary of distinct bm() values goes to InnerFormats.a. Both mappings
		// take the source workbook from the first element only.
		Dictionary<int, int> temp = new Dictionary<int, int>();
		int count = xfs.Count;

		if (count == 0)
		{
			return temp;
		}

		sprul item;

		for (int i = 0, n = xfs.Count; i < n; i++)
		{
			item = xfs[i];
			temp[item.bm()] = -1;
		}

		item = xfs[0];
		XlsWorkbook parent = item.o();
		XlsWorkbook size = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		sprjs formatCollection = size.InnerFormats;
		return formatCollection.a(temp, parent.InnerFormats);
	}

	/// <summary>
	/// Called when the OnClearComplete operation is completed.
	/// </summary>
	protected override void OnClearComplete()
	{
		// Clearing bkh with the list stops it from returning elements that are no longer stored.
		bkh.Clear();
	}
    }
