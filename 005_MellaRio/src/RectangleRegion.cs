/*
 * Keeps a list of System.Drawing rectangles as a region of sheet cells, with X and Width used for
 * columns and Y and Height for rows, and edits it by adding, removing, intersecting and
 * normalizing. Adding goes through AddMerged, which joins a new rectangle onto a neighbour of
 * matching span, drops it when an existing rectangle contains it, or else appends it. Containment
 * and removal both rest on Subtract, which cuts a rectangle into at most four leftover pieces;
 * Remove puts those pieces back through AddMerged. Normalize regroups the list by rows and then by
 * columns until the count stops changing. All methods share the one List object supplied by the
 * constructor or the Rectangles setter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

internal class RectangleRegion
{
    /// <summary>
    /// Initial capacity for the list built by Subtract, which adds at most four pieces: above,
    /// below, left and right of the removed part.
    /// </summary>
    private const int DEF_ARRAY_LENGTH = 4;

    /// <summary>
    /// Every method reads and rewrites this list in place. Rectangle is a struct, so an element
    /// read out of it is a copy and must be stored back to change the list.
    /// </summary>
    private List<Rectangle> m_arrRectangles;

    public RectangleRegion()
        : this(new List<Rectangle>())
    {
    }

    /// <summary>
    /// Stores the given list itself, not a copy, so later changes made through this region show in
    /// the caller's list and the other way round.
    /// </summary>
    public RectangleRegion(List<Rectangle> rect_list)
    {
        m_arrRectangles = rect_list;
    }

    public virtual List<Rectangle> Rectangles
    {
        get
        {
            return m_arrRectangles;
        }
        set
        {
            m_arrRectangles = value;
        }
    }

    public bool ContainsAny(Rectangle[] coll)
    {
        return ContainsAny(coll, 0);
    }

    /// <summary>
    /// Returns true only when every rectangle in coll passes ContainsRectangle, searching this
    /// region from index onward. A null or empty coll gives true, and a negative index is treated
    /// as 0.
    /// </summary>
    public bool ContainsAny(Rectangle[] coll, int index)
    {
        if (coll == null)
            return true;

        int count = coll.Length;
        if (index < 0)
            index = 0;
        for (int i = 0; i < count; i++)
        {
            if (!ContainsRectangle(coll[i], index))
                return false;
        }
        return true;
    }

    public bool ContainsAny(IList<Rectangle> coll)
    {
        return ContainsAny(coll, 0);
    }

    public bool ContainsAny(IList<Rectangle> coll, int index)
    {
        if (coll == null)
            return true;

        int count = coll.Count;
        if (index < 0)
            index = 0;
        for (int i = 0; i < count; i++)
        {
            if (!ContainsRectangle(coll[i], index))
                return false;
        }
        return true;
    }

    public bool ContainsRectangle(Rectangle item)
    {
        return ContainsRectangle(item, 0);
    }

    /// <summary>
    /// Takes the first rectangle at or after index for which Subtract does not return null, and
    /// lets it decide the result. The pieces of item left outside that rectangle are then checked
    /// recursively from the same position, so an empty leftover list gives true. When no rectangle
    /// yields a non-null Subtract result, the method returns false.
    /// </summary>
    public bool ContainsRectangle(Rectangle item, int index)
    {
        List<Rectangle> arrRects = Rectangles;
        int count = arrRects.Count;
        for (int i = index; i < count; i++)
        {
            Rectangle current = arrRects[i];

            IList<Rectangle> notCoveredPart = Subtract(item, current);
            if (notCoveredPart == null)
                continue;

            return ContainsAny(notCoveredPart, i);
        }
        return false;
    }

    /// <summary>
    /// Counts the rectangles for which Subtract(item, current) is not null. Whether the overlap
    /// covers item fully plays no part in the count.
    /// </summary>
    public int CountContaining(Rectangle item)
    {
        List<Rectangle> arrRects = Rectangles;
        int count = 0;
        int cnt = arrRects.Count;
        for (int i = 0; i < cnt; i++)
        {
            Rectangle current = arrRects[i];

            IList<Rectangle> notCoveredPart = Subtract(item, current);
            if (notCoveredPart == null)
                continue;

            count++;
        }
        return count;
    }

    public void AddRange(IList<Rectangle> items)
    {
        if (items != null)
        {
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                Rectangle item = items[i];
                AddMerged(item);
            }
        }
    }

    /// <summary>
    /// Feeds each item into AddMerged in list order, so each one may join a neighbour or be dropped
    /// when already contained. Remove uses this to put back the leftover pieces it cut off.
    /// </summary>
    public void AddEach(IList<Rectangle> items)
    {
        if (items != null)
        {
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                Rectangle item = items[i];
                AddMerged(item);
            }
        }
    }

    /// <summary>
    /// The cast throws InvalidCastException when item does not also implement ICombinedRange. Each
    /// rectangle of the range is then added through AddMerged.
    /// </summary>
    public void Add(IXLSRange item)
    {
        if (item == null)
            throw new ArgumentNullException("item");

        ICombinedRange crItem = (ICombinedRange)item;
        Rectangle[] rangeRects = crItem.GetRectangles();
        int count = rangeRects.Length;
        for (int i = 0; i < count; i++)
        {
            AddMerged(rangeRects[i]);
        }
    }

    /// <summary>
    /// The first loop tries to join the pairs at positions (i, i+1), stepping by two; a successful
    /// join replaces the pair with one rectangle. The second loop joins item onto the first
    /// rectangle TryMerge accepts, or stops when an existing rectangle already contains item. Only
    /// when neither happens is item appended.
    /// </summary>
    public void AddMerged(Rectangle item)
    {
        List<Rectangle> rects = Rectangles;
        int initialCount = rects.Count;
        for (int i = 0; i < initialCount / 2; i += 2)
        {
            Rectangle merged = rects[i];
            if (TryMerge(ref merged, rects[i + 1]))
            {
                rects.RemoveAt(i);
                rects.RemoveAt(i);
                rects.Insert(i, merged);
            }
        }

        int count = rects.Count;
        for (int i = 0; i < count; i++)
        {
            Rectangle current = rects[i];
            if (TryMerge(ref current, item))
            {
                rects[i] = current;
                return;
            }
            if (current.Contains(item))
                return;
        }
        rects.Add(item);
    }

    /// <summary>
    /// Builds a new region from the overlap of range with each rectangle passing
    /// UtilityMethods.bwe, shifted by colOffset on X and rowOffset on Y. For example, current X0 Y0
    /// W10 H10 and range X5 Y5 W10 H10 give a 5×5 overlap at (5,5); offsets col 2 and row 1 move it
    /// to X7 Y6.
    /// </summary>
    internal RectangleRegion GetIntersection(Rectangle range, bool remove, int rowOffset, int colOffset)
    {
        RectangleRegion result = new RectangleRegion();
        int count = m_arrRectangles.Count;
        for (int i = 0; i < count; i++)
        {
            Rectangle current = m_arrRectangles[i];
            if (!UtilityMethods.bwe(current, range))
                continue;

            int left = Math.Max(current.X, range.X);
            int top = Math.Max(current.Y, range.Y);
            int right = Math.Min(current.Right, range.Right);
            int bottom = Math.Min(current.Bottom, range.Bottom);
            Rectangle intersection = Rectangle.FromLTRB(left, top, right, bottom);
            intersection.Offset(colOffset, rowOffset);
            result.AddMerged(intersection);
        }
        // Removal runs only after the loop, so the loop reads the rectangles as they were before
        // range was cut out.
        if (remove)
            Remove(range);

        // Callers get null, not an empty region, when nothing overlapped.
        if (result.m_arrRectangles.Count > 0)
            return result;
        return null;
    }

    public void Clear()
    {
        m_arrRectangles.Clear();
    }

    /// <summary>
    /// Changes target in place and returns true when other lies directly above, below, left or
    /// right of it with the same span on the other axis. The vertical join is tried first, and the
    /// horizontal one only when the Top and Bottom values match. For example, target Y0 H5 and
    /// other Y6 H3 with equal Left and Right: 5 == 6 − 1, so Height becomes 9 − 0 = 9.
    /// </summary>
    private bool TryMerge(ref Rectangle target, Rectangle other)
    {
        bool merged = false;
        bool sameColumns = target.Left == other.Left && target.Right == other.Right;
        if (sameColumns)
        {
            if (target.Bottom == other.Top - 1)
            {
                target.Height = other.Bottom - target.Top;
                merged = true;
            }
            else if (other.Bottom == target.Top - 1)
            {
                // Reverse case: other Y0 H5 above target Y6 H3 gives Height = 6 − 5 + 3 + 5 = 9
                // and Y = 0, which matches the downward join.
                target.Height = target.Top - other.Bottom + target.Height + other.Height;
                target.Y = other.Y;
                merged = true;
            }
        }
        if (merged)
            return true;

        bool sameRows = target.Top == other.Top && target.Bottom == other.Bottom;
        if (!sameRows)
            return false;

        if (target.Right == other.Left - 1)
        {
            target.Width = other.Right - target.Left;
            merged = true;
        }
        else if (other.Right == target.Left - 1)
        {
            target.Width = target.Left - other.Right + target.Width + other.Width;
            target.X = other.X;
            merged = true;
        }
        return merged;
    }

    public void Remove(Rectangle[] items)
    {
        if (items == null)
            return;

        int count = items.Length;
        for (int i = 0; i < count; i++)
        {
            Remove(items[i]);
        }
    }

    /// <summary>
    /// MemberwiseClone copies the list reference, so a new list is built next. Because Rectangle is
    /// a struct, the clone's elements are copies and edits to either region leave the other
    /// unchanged.
    /// </summary>
    internal RectangleRegion Clone()
    {
        RectangleRegion returnValue = (RectangleRegion)this.MemberwiseClone();
        returnValue.m_arrRectangles = new List<Rectangle>();

        int count = m_arrRectangles.Count;
        for (int i = 0; i < count; i++)
        {
            returnValue.m_arrRectangles.Add(m_arrRectangles[i]);
        }
        return returnValue;
    }

    /// <summary>
    /// Each rectangle passing bwe against item is swapped to the tail, and i is stepped back so
    /// that the element swapped in is checked too. The tail block is cut off in one RemoveRange,
    /// and the pieces Subtract leaves outside item are added back through AddEach. Returns the
    /// number of rectangles that were not swapped out.
    /// </summary>
    private int Remove(Rectangle item)
    {
        List<Rectangle> rects = Rectangles;
        int pushDown = 0;
        int count = rects.Count;
        List<Rectangle> downRects = null;
        int remaining = count;
        for (int i = 0; i < remaining; i++)
        {
            Rectangle current = rects[i];
            if (!UtilityMethods.bwe(current, item))
                continue;

            int lastIndex = remaining - 1;
            Rectangle last = rects[lastIndex];
            rects[lastIndex] = rects[i];
            rects[i] = last;

            pushDown++;
            remaining--;
            i--;

            // current still holds the rectangle read before the swap, so the cut is taken from the
            // right rectangle.
            IList<Rectangle> newRects = Subtract(current, item);
            if (newRects == null)
                continue;

            if (downRects == null)
                downRects = new List<Rectangle>(newRects);
            else
                downRects.AddRange(newRects);
        }
        if (pushDown > 0)
        {
            rects.RemoveRange(count - pushDown, pushDown);
        }
        if (downRects != null)
            AddEach(downRects);

        return remaining;
    }

    /// <summary>
    /// Returns null when bwe fails, otherwise a list of zero to four pieces. removed is a by-value
    /// copy, so Intersect only narrows the local. For example, source L0 T0 R10 B10 and removed L2
    /// T3 R6 B7 give the pieces (0,0,10,2), (0,8,10,10), (0,3,1,7) and (7,3,10,7).
    /// </summary>
    private IList<Rectangle> Subtract(Rectangle source, Rectangle removed)
    {
        if (!UtilityMethods.bwe(removed, source))
            return null;

        removed.Intersect(source);
        List<Rectangle> list = new List<Rectangle>(DEF_ARRAY_LENGTH);
        if (source.Top < removed.Top)
            list.Add(Rectangle.FromLTRB(source.Left, source.Top, source.Right, removed.Top - 1));
        if (source.Bottom > removed.Bottom)
            list.Add(Rectangle.FromLTRB(source.Left, removed.Bottom + 1, source.Right, source.Bottom));
        if (source.Left < removed.Left)
            list.Add(Rectangle.FromLTRB(source.Left, removed.Top, removed.Left - 1, removed.Bottom));
        if (source.Right > removed.Right)
            list.Add(Rectangle.FromLTRB(removed.Right + 1, removed.Top, source.Right, removed.Bottom));
        return list;
    }

    /// <summary>
    /// The first pass groups rectangles by Top and joins horizontal runs. The second pass groups
    /// them by Left and joins vertical runs.
    /// </summary>
    public void Normalize()
    {
        MergeLayers(new RectangleKeySelector(RowLayer), new RectangleKeySelector(ColLayer), new RectangleListTransform(CombineRectangles));
        MergeLayers(new RectangleKeySelector(ColLayer), new RectangleKeySelector(RowLayer), new RectangleListTransform(CombinColRangesWithoutAdd));
    }

    /// <summary>
    /// Repeats the group, clear and re-add cycle until a pass leaves the count unchanged. A region
    /// with one rectangle or none is left as it is.
    /// </summary>
    private void MergeLayers(RectangleKeySelector layerKey, RectangleKeySelector itemKey, RectangleListTransform doLayerAdd)
    {
        if (m_arrRectangles.Count <= 1)
            return;

        int count = m_arrRectangles.Count;
        int last_count;
        do
        {
            last_count = count;
            SortedDictionary<int, SortedList<int, Rectangle>> layerRects = GroupLayers(layerKey, itemKey);
            Clear();
            AddLayers(layerRects, doLayerAdd);
            count = m_arrRectangles.Count;
        }
        while (last_count != count);
    }

    private void AddLayers(SortedDictionary<int, SortedList<int, Rectangle>> layers, RectangleListTransform doLayerAdd)
    {
        foreach (int key in layers.Keys)
        {
            IList<Rectangle> arrRect = layers[key].Values;
            arrRect = doLayerAdd(arrRect);
            int count = arrRect.Count;
            for (int j = 0; j < count; j++)
            {
                AddMerged(arrRect[j]);
            }
        }
    }

    private int RowLayer(Rectangle item)
    {
        return item.Top;
    }

    private int ColLayer(Rectangle item)
    {
        return item.Left;
    }

    /// <summary>
    /// Builds an outer map keyed by layer, holding inner lists keyed by item key, both sorted
    /// ascending. Two rectangles with the same layer key and item key make SortedList.Add throw
    /// ArgumentException.
    /// </summary>
    private SortedDictionary<int, SortedList<int, Rectangle>> GroupLayers(RectangleKeySelector layerKey, RectangleKeySelector itemKey)
    {
        SortedDictionary<int, SortedList<int, Rectangle>> sdictLayers =
            new SortedDictionary<int, SortedList<int, Rectangle>>();
        SortedList<int, Rectangle> groupRows;

        int count = m_arrRectangles.Count;
        for (int i = 0; i < count; i++)
        {
            Rectangle current = m_arrRectangles[i];
            int currentLayer = layerKey(current);

            if (!sdictLayers.TryGetValue(currentLayer, out groupRows))
            {
                groupRows = new SortedList<int, Rectangle>();
                sdictLayers.Add(currentLayer, groupRows);
            }
            groupRows.Add(itemKey(current), current);
        }
        return sdictLayers;
    }

    /// <summary>
    /// Relies on items being sorted by Left. A rectangle starting at the last kept Right + 1 with
    /// the same Top and Bottom widens that rectangle; for example, L0 R4 and L5 R9 become L0 R9.
    /// </summary>
    private IList<Rectangle> CombineRectangles(IList<Rectangle> items)
    {
        if (items == null)
            return items;
        if (items.Count == 0)
            return items;

        List<Rectangle> newCol = new List<Rectangle>();
        newCol.Add(items[0]);
        int count = items.Count;
        for (int i = 1; i < count; i++)
        {
            int lastIndex = newCol.Count - 1;
            Rectangle item1 = newCol[lastIndex];
            Rectangle item2 = items[i];
            if (item1.Top == item2.Top && item1.Bottom == item2.Bottom &&
                item1.Right + 1 == item2.Left)
            {
                item1 = Rectangle.FromLTRB(item1.Left, item1.Top, item2.Right, item1.Bottom);
                newCol[lastIndex] = item1;
            }
            else
            {
                newCol.Add(item2);
            }
        }
        return newCol;
    }

    /// <summary>
    /// Relies on items being sorted by Top within one Left value. A rectangle with the same Left
    /// and Right that starts at the last kept Bottom + 1 extends it down to its own Bottom.
    /// </summary>
    private IList<Rectangle> CombinColRangesWithoutAdd(IList<Rectangle> items)
    {
        if (items == null)
            return items;
        if (items.Count == 0)
            return items;

        List<Rectangle> newCol = new List<Rectangle>();
        newCol.Add(items[0]);
        int count = items.Count;
        for (int i = 1; i < count; i++)
        {
            int lastIndex = newCol.Count - 1;
            Rectangle item1 = newCol[lastIndex];
            Rectangle item2 = items[i];
            if (item1.Left == item2.Left &&
                item1.Right == item2.Right &&
                item1.Bottom + 1 == item2.Top)
            {
                item1 = Rectangle.FromLTRB(item1.Left, item1.Top, item2.Right, item2.Bottom);
                newCol[lastIndex] = item1;
            }
            else
            {
                newCol.Add(item2);
            }
        }
        return newCol;
    }

    /// <summary>
    /// Shifts each rectangle, then clamps it inside the sheet size. For example, with MaxRowCount
    /// 100, Y95 H10 has Bottom 105, so Height drops by 105 − 100 + 1 = 6 to 4. The write-back is
    /// needed because item is a copy.
    /// </summary>
    internal void ResetRangesInBound(int rowOffset, int colOffset, XlsWorkbook book)
    {
        int count = m_arrRectangles.Count;
        for (int i = 0; i < count; i++)
        {
            Rectangle item = m_arrRectangles[i];
            item.Offset(colOffset, rowOffset);

            if (item.Y >= book.MaxRowCount)
                item.Y = book.MaxRowCount - 1;
            if (item.Bottom >= book.MaxRowCount)
                item.Height -= item.Bottom - book.MaxRowCount + 1;
            if (item.X >= book.MaxColumnCount)
                item.X = book.MaxColumnCount - 1;
            if (item.Right >= book.MaxColumnCount)
                item.Width -= item.Right - book.MaxColumnCount + 1;

            m_arrRectangles[i] = item;
        }
    }

    /// <summary>
    /// Keeps the first rowOffset entries by list position and drops the rest. When rowOffset is at
    /// least the count, nothing changes, and a negative rowOffset makes RemoveRange throw.
    /// </summary>
    public void CutFromTop(int rowOffset)
    {
        if (m_arrRectangles.Count > rowOffset)
        {
            m_arrRectangles.RemoveRange(rowOffset, m_arrRectangles.Count - rowOffset);
        }
    }

    private delegate IList<Rectangle> RectangleListTransform(IList<Rectangle> items);

    private delegate int RectangleKeySelector(Rectangle item);
}
