using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Internal helper class, manages sets of rectangles
/// </summary>
internal class RectangleStore
{
	/// <summary>
	/// Be all set of this rectangle class
	/// </summary>
	List<Rectangle> _rectangles;

	/// <summary>
	/// Initializes a new instance of the <see cref="RectangleStore"/> class.
	/// </summary>
	public RectangleStore()
		:this(new List<Rectangle>())
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RectangleStore"/> class.
	/// </summary>
	/// <param name="items">The items.</param>
	public RectangleStore(List<Rectangle> items)
	{
	  _rectangles = items;
	}

	/// <summary>
	/// Gets or sets the <see cref="List&lt;Rectangle&gt;"/>.
	/// </summary>
	public virtual List<Rectangle> Rectangles
	{
	  get { return  _rectangles;}
	  set { _rectangles = value;}
	}

	/// <summary>
	/// Returns true if all given rectangles are covered by the items (starting at offset 0).
	/// A null or empty array counts as covered.
	/// </summary>
	/// <param name="rects">The rects.</param>
	/// <returns></returns>
	public bool ContainsAll(Rectangle[] rects)
	{
		return ContainsAll(rects, 0);
	}

	/// <summary>
	/// Returns true if all given rectangles are covered by the items (starting at given offset).
	/// A null or empty array counts as covered.
	/// </summary>
	/// <param name="rects">The rects.</param>
	/// <param name="offset">The offset.</param>
	/// <returns></returns>
	public bool ContainsAll(Rectangle[] rects, int offset)
	{
		if (rects==null) return true;
		int length = rects.Length;
		if (length == 0) return true;
		if (offset<0) offset = 0;
		for (int i = 0; i < length;i++ )
		{
			if (!Contains(rects[i], offset)) return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true if all given rectangles are covered by the items (starting at offset 0).
	/// A null or empty list counts as covered.
	/// </summary>
	/// <param name="rects">The rects.</param>
	/// <returns></returns>
	public bool ContainsAll(IList<Rectangle> rects)
	{
		return ContainsAll(rects, 0);
	}

	/// <summary>
	/// Returns true if all given rectangles are covered by the items (starting at given offset).
	/// A null or empty list counts as covered.
	/// </summary>
	/// <param name="rects">The rects.</param>
	/// <param name="offset">The offset.</param>
	/// <returns></returns>
	public bool ContainsAll(IList<Rectangle> rects, int offset)
	{
		if (rects == null) return true;
		int length = rects.Count;
		if (length == 0) return true;
		if (offset < 0) offset = 0;
		for (int i = 0; i < length; i++)
		{
			if (!Contains(rects[i], offset)) return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true if the given rectangle is covered by the items (starting at offset 0)
	/// </summary>
	/// <param name="rect">The rect.</param>
	/// <returns></returns>
	public bool Contains(Rectangle rect)
	{
		return Contains(rect, 0);
	}

	/// <summary>
	/// Returns true if the given rectangle is covered by the items (starting at given offset)
	/// </summary>
	/// <param name="rect">The rect.</param>
	/// <param name="offset">The offset.</param>
	/// <returns></returns>
	public bool Contains(Rectangle rect, int offset)
	{
		List<Rectangle> rects = this.Rectangles;
		int spos = offset;
		for (int i = spos, len = rects.Count; i < len; i++)
		{
			Rectangle testRect = rects[i];
			IList<Rectangle> segments = findMatchingSegments(rect, testRect);
			if (segments == null) continue;
			return ContainsAll(segments, i);
		}
		return false;
	}

	/// <summary>
	/// Returns the number of items that intersect the given rectangle.
	/// </summary>
	/// <param name="rect">The rect.</param>
	/// <returns></returns>
	public int IndexOfContaining(Rectangle rect)
	{
		List<Rectangle> rects = this.Rectangles;
		int count = 0;
		for (int i = 0, len = rects.Count; i < len; i++)
		{
			Rectangle testRect = rects[i];
			if (findMatchingSegments(rect, testRect) != null)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Addes the given items to the collection.
	/// </summary>
	/// <param name="rects">The rects.</param>
	public void AddItems(IList<Rectangle> rects)
	{
		if (rects == null) return;
		int count = rects.Count;
		for (int i = 0; i < count; i++)
		{
			this.Add(rects[i]);
		}
	}

	/// <summary>
	/// Addes the given items to the collection.
	/// </summary>
	/// <param name="rects">The rects.</param>
	public void AddRange(IList<Rectangle> rects)
	{
		if (rects == null) return;
		int count = rects.Count;
		for (int i = 0; i < count; i++)
		{
			this.Add(rects[i]);
		}
	}

	/// <summary>
	/// Adds the rectangles of the given combined range.
	/// </summary>
	/// <param name="range">The range.</param>
	public void AddRange(IXLSRange range)
	{
		if (range == null) throw new ArgumentNullException("range");
		ICombinedRange combinedRange = (ICombinedRange)range;
		Rectangle[] arrRectangles = combinedRange.GetRectangles();
		for (int i = 0; i < arrRectangles.Length; i++)
			Add(arrRectangles[i]);
	}

	/// <summary>
	/// Cuts the area of each given rectangle out of the items.
	/// </summary>
	/// <param name="rectangles">The rectangles.</param>
	public void AddRange(Rectangle[] rectangles)
	{
		if (rectangles == null) return;
		int length = rectangles.Length;
		for (int i = 0; i < length; i++)
		{
			Rectangle rect = rectangles[i];
			Exclude(rect);
		}
	}

	/// <summary>
	/// Adds the specified rectangle, merging it with an adjacent item where possible.
	/// </summary>
	/// <param name="rect">The rect.</param>
	public void Add(Rectangle rect)
	{
		List<Rectangle> rects = this.Rectangles;
		int count = rects.Count;
		for (int i = 0; i < count / 2; i += 2)
		{
			Rectangle newRect = rects[i];
			if (!merge_RectangleToBase(ref newRect, rects[i + 1])) continue;
			rects.RemoveAt(i);
			rects.RemoveAt(i);
			rects.Insert(i, newRect);
		}
		for (int i = 0, len = rects.Count; i < len; i++)
		{
			Rectangle testRect = rects[i];
			if (merge_RectangleToBase(ref testRect, rect))
			{
				rects[i] = testRect;
				return;
			}
			if (testRect.Contains(rect)) return;
		}
		rects.Add(rect);
	}

	/// <summary>
	/// Returns the parts of the items that intersect the given rectangle, shifted by the given offsets,
	/// or null if there are none.
	/// </summary>
	/// <param name="rect">The rect.</param>
	/// <param name="cut">If true, the area of the rectangle is cut out of the items.</param>
	/// <param name="delY">The row offset.</param>
	/// <param name="delX">The column offset.</param>
	/// <returns></returns>
	internal RectangleStore GetIntersections(Rectangle rect, bool cut, int delY, int delX)
	{
		RectangleStore result = new RectangleStore();
		for (int i = 0, len = _rectangles.Count; i < len; i++)
		{
			Rectangle testRect = _rectangles[i];
			if (!UtilityMethods.bur(testRect, rect)) continue;
			int left = Math.Max(testRect.X, rect.X);
			int top = Math.Max(testRect.Y, rect.Y);
			int right = Math.Min(testRect.Right, rect.Right);
			int bottom = Math.Min(testRect.Bottom, rect.Bottom);
			Rectangle part = Rectangle.FromLTRB(left, top, right, bottom);
			part.Offset(delX, delY);
			result.Add(part);
		}
		if (cut)
		{
			Exclude(rect);
		}
		if (result._rectangles.Count > 0) return result;
		return null;
	}

	/// <summary>
	/// Shifts all items and cuts them to the limits of the workbook.
	/// </summary>
	/// <param name="delY">The del Y.</param>
	/// <param name="delX">The del X.</param>
	/// <param name="book">The book.</param>
	internal void CutAfterShiftRange(int delY, int delX, XlsWorkbook book)
	{
		int len = _rectangles.Count;
		for (int i = 0; i < len; i++)
		{
			Rectangle rect = _rectangles[i];
			rect.Offset(delX, delY);
			if (rect.Y >= book.MaxRowCount)
			{
				rect.Y = book.MaxRowCount - 1;
			}
			if (rect.Bottom >= book.MaxRowCount)
			{
				rect.Height -= rect.Bottom - book.MaxRowCount + 1;
			}
			if (rect.X >= book.MaxColumnCount)
			{
				rect.X = book.MaxColumnCount - 1;
			}
			if (rect.Right >= book.MaxColumnCount) 
			{
				rect.Width -= rect.Right - book.MaxColumnCount + 1;
			}
			_rectangles[i] = rect;
		}
	}

	/// <summary>
	/// Removes all items from the given position on.
	/// </summary>
	/// <param name="rowIndex">Position of the first item to remove.</param>
	public void CutAfterLastRow(int rowIndex)
	{
		if (_rectangles.Count>rowIndex)
		{
			_rectangles.RemoveRange(rowIndex, _rectangles.Count- rowIndex);
		}
	}

	/// <summary>
	/// Clears all record of this instance
	/// </summary>
	public void Clear()
	{
	  _rectangles.Clear();
	}

	/// <summary>
	/// Returns a clone of this instance.
	/// </summary>
	/// <returns></returns>
	internal RectangleStore Clone()
	{
		RectangleStore newClone =(RectangleStore) this.MemberwiseClone();
		newClone._rectangles = new List<Rectangle>();
		int spos = 0;
		for (int i = spos, len = _rectangles.Count; i < len; i++)
		{
			newClone._rectangles.Add(this._rectangles[i]);
		}
		return newClone;
	}

	/// <summary>
	/// Removes all items that intersect the given rectangle and adds back their parts outside of it.
	/// </summary>
	/// <param name="rectangle">The rectangle.</param>
	/// <returns>The number of items that did not intersect the rectangle.</returns>
	private int Exclude(Rectangle rectangle)
	{
		List<Rectangle> rects = this.Rectangles;
		int removed = 0;
		int length = rects.Count;
		List<Rectangle> mlist = null;
		int mLength = length;
		int spos = 0;
		while (spos < mLength)
		{
			Rectangle testRect = rects[spos];
			if (!UtilityMethods.bur(testRect, rectangle))
			{
				spos++;
				continue;
			}

			int a = mLength - 1;
			Rectangle b = rects[a];
			rects[a] = rects[spos];
			rects[spos]=b;

			removed++;
			mLength--;

			IList<Rectangle> segments = findMatchingSegments(testRect, rectangle);
			if (segments == null)
			{
				continue;
			}
			if (mlist == null)
			{
				mlist = new List<Rectangle>(segments);
				continue;
			}
			mlist.AddRange(segments);
		}

		if (removed > 0)
		{
			rects.RemoveRange(length - removed, removed);
		}

		if (mlist==null)
		{
			return mLength;
		}
		AddRange(mlist);

		return mLength;
	}


	/// <summary>
	/// Returns list of segments (0, 1 or more) of the rectangle baseRect, that (logically) not intersect with RectSecond,
	/// or null if they don't intersect at all.
	/// </summary>
	/// <param name="baseRect"></param>
	/// <param name="rectSecond"></param>
	/// <returns></returns>
	private IList<Rectangle> findMatchingSegments(Rectangle baseRect, Rectangle rectSecond)
	{
		if (!UtilityMethods.bur(rectSecond, baseRect)) return null;

		rectSecond.Intersect(baseRect);
		List<Rectangle> arr = new List<Rectangle>(4);

		if (baseRect.Top < rectSecond.Top)
			arr.Add(Rectangle.FromLTRB(baseRect.Left, baseRect.Top, baseRect.Right, rectSecond.Top - 1));
		if (baseRect.Bottom > rectSecond.Bottom)
			arr.Add(Rectangle.FromLTRB(baseRect.Left, rectSecond.Bottom + 1, baseRect.Right, baseRect.Bottom));
		if (baseRect.Left < rectSecond.Left)
			arr.Add(Rectangle.FromLTRB(baseRect.Left, rectSecond.Top, rectSecond.Left - 1, rectSecond.Bottom));
		if (baseRect.Right > rectSecond.Right)
			arr.Add(Rectangle.FromLTRB(rectSecond.Right + 1, rectSecond.Top, baseRect.Right, rectSecond.Bottom));
		
		return arr;
	}

	private bool merge_RectangleToBase(ref Rectangle baseRect, Rectangle testRect)
	{
		bool sameColumns = baseRect.Left == testRect.Left && baseRect.Right == testRect.Right;
		bool isReferenceChanged = false;

		if (sameColumns)
		{
			if (baseRect.Bottom == testRect.Top - 1)
			{
				baseRect.Height = testRect.Bottom - baseRect.Top;
				isReferenceChanged = true;
			}
			else if (testRect.Bottom == baseRect.Top - 1)
			{
				baseRect.Height = baseRect.Top - testRect.Bottom + baseRect.Height + testRect.Height;
				baseRect.Y = testRect.Y;
				isReferenceChanged = true;
			}
		}
		if (isReferenceChanged) return isReferenceChanged;

		bool sameRows = baseRect.Top == testRect.Top && baseRect.Bottom == testRect.Bottom;
		if (!sameRows) return isReferenceChanged;

		if (baseRect.Right == testRect.Left - 1)
		{
			baseRect.Width = testRect.Right - baseRect.Left;
			isReferenceChanged = true;
		}
		else if (testRect.Right == baseRect.Left - 1)
		{
			baseRect.Width = baseRect.Left - testRect.Right + baseRect.Width + testRect.Width;
			baseRect.X = testRect.X;
			isReferenceChanged = true;
		}
		return isReferenceChanged;
	}

	/// <summary>
	/// Normalizes this instance: adjacent items of equal height or width are combined.
	/// </summary>
	public void Normalize()
	{
		normalize_CombineByColumns(normalizingByY, normalizingByX, combineRangesByY);
		normalize_CombineByColumns(normalizingByX, normalizingByY, combineRangesByX);
	}

	private void normalize_CombineByColumns(KeySelector columnFuncFirst, KeySelector columnFuncSecond, GroupTransform processing)
	{
		if (_rectangles.Count <= 1) return;
		int testResult = _rectangles.Count;
		int previousResult;
		do
		{
			previousResult = testResult;
			SortedDictionary<int, SortedList<int, Rectangle>> mergedDic = normalize_TryDivideItems(columnFuncFirst, columnFuncSecond);
			Clear();
			normalize_CalcRangesBySortedDic(mergedDic, processing);
			testResult = _rectangles.Count;

		} while (testResult != previousResult);
	}

	private void normalize_CalcRangesBySortedDic(SortedDictionary<int, SortedList<int, Rectangle>> preDividedList, GroupTransform capturedFUNC)
	{
		foreach (int ayxis in preDividedList.Keys)
		{
			IList<Rectangle> coll =preDividedList[ayxis].Values;
			coll = capturedFUNC(coll);
			int length = coll.Count;
			for (int i = 0; i < length; i++)
			{
				this.Add(coll[i]);
			}

		}
	}

	private int normalizingByY(Rectangle rect)
	{
		return rect.Top;
	}

	private int normalizingByX(Rectangle rect)
	{
		return rect.Left;
	}

	private SortedDictionary<int, SortedList<int, Rectangle>> normalize_TryDivideItems(KeySelector columnExtractor, KeySelector columnOpposite)
	{
		SortedDictionary<int, SortedList<int, Rectangle>> data = new SortedDictionary<int, SortedList<int, Rectangle>>();
		int offset = 0;
		for (int i = offset, len = _rectangles.Count; i < len; i++)
		{
			Rectangle item = _rectangles[i];
			int key = columnExtractor(item);
			SortedList<int, Rectangle> items;
			if (!data.TryGetValue(key, out items))
			{
				items = new SortedList<int, Rectangle>();
				data.Add(key, items);
			}
			items.Add(columnOpposite(item), item);
		}
		return data;
	}

	/// <summary>
	/// Merges ranges with same X and width (combines ranges; ranges should be sorted by Top)
	/// </summary>
	/// <param name="arrRanges"></param>
	/// <returns></returns>
	private IList<Rectangle> combineRangesByX(IList<Rectangle> arrRanges)
	{
		if (arrRanges == null) return arrRanges;
		List<Rectangle> newRanges = null;
		int length = 0;
		int i = 0;
		
		length = arrRanges.Count;
		if (length == 0)
		{
			return arrRanges;
		}
		newRanges = new List<Rectangle>();
		newRanges.Add(arrRanges[0]);
		for (i = 1, length = arrRanges.Count; i < length; i++)
		{
			int newRangePos = newRanges.Count - 1;
			Rectangle newRange = newRanges[newRangePos];
			Rectangle currentRange = arrRanges[i];
			
			if (newRange.Left != currentRange.Left) //X-s are not equal
			{
				newRanges.Add(currentRange);
				continue;
			}

			if (newRange.Right != currentRange.Right)
			{
				newRanges.Add(currentRange);
				continue;
			}

			if (newRange.Bottom + 1 != currentRange.Top)
			{
				newRanges.Add(currentRange);
				continue;
			}
			newRange = Rectangle.FromLTRB(newRange.Left, newRange.Top, currentRange.Right, currentRange.Bottom);
			newRanges[newRangePos] = newRange;
		}
		return newRanges;
	}

	/// <summary>
	/// Merges ranges with same Y and height (combines ranges; ranges should be sorted by Left)
	/// </summary>
	/// <param name="arrRanges"></param>
	/// <returns></returns>
	private IList<Rectangle> combineRangesByY(IList<Rectangle> arrRanges)
	{
		if (arrRanges == null) return arrRanges;
		List<Rectangle> newRanges = null;
		int length = 0;
		int i = 0;
		
		length = arrRanges.Count;
		if (length == 0)
		{
			return arrRanges;
		}
		newRanges = new List<Rectangle>();
		newRanges.Add(arrRanges[0]);
		for (i = 1, length = arrRanges.Count; i < length; i++)
		{
			int newRangePos = newRanges.Count - 1;
			Rectangle newRange = newRanges[newRangePos];
			Rectangle currentRange = arrRanges[i];
			if (newRange.Top != currentRange.Top) //Y's are not equal
			{
				newRanges.Add(currentRange);
				continue;
			}

			if (newRange.Bottom != currentRange.Bottom)
			{
				newRanges.Add(currentRange);
				continue;
			}

			if (newRange.Right + 1 != currentRange.Left)
			{
				newRanges.Add(currentRange);
				continue;
			}

			newRange = Rectangle.FromLTRB(newRange.Left, newRange.Top, currentRange.Right, newRange.Bottom);
			newRanges[newRangePos] = newRange;
		}
		return newRanges;
	}

	private delegate int KeySelector(Rectangle rect);

	private delegate IList<Rectangle> GroupTransform(IList<Rectangle> items);
}
