/*
 * Moves pie chart slice labels so that they do not overlap, working on label rectangles reached
 * through chart.muo().owb(i).ydg(). BuildClusters finds groups of labels that lie within
 * GapSpacing of each other. ArrangeItems takes the first index from a pending list, sorts its
 * chain by ablo, and stacks the labels upward or downward depending on anchor.ablz(). Any chain
 * pushed past the top edge or past the layout context's lower limit goes to an overflow list, and
 * ArrangeLevel then continues with what is left in pending. The remaining helpers do rectangle
 * conversion, overlap testing, shift and angle arithmetic.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Handles a single chain per call. It takes the head of pending as the anchor, lets
    /// CollectChain extend items from pending, and positions that chain. It then hands the rest of
    /// pending to ArrangeLevel, so pending shrinks with every call.
    /// </summary>
    private static void ArrangeItems(ChartData chart, ArrayList pending, Rectangle plotArea, Rectangle chartArea, ArrayList overflow)
    {
        LayoutContext context = chart.mug();
        // An empty pending list returns before ArrangeLevel is called, which ends the sequence of
        // calls.
        if (pending.Count < 1)
        {
            return;
        }
        float distance = GapSpacing;
        SliceCollection slices = chart.muo();
        // pending holds boxed int slice indices. The head is removed here so the same index is
        // never arranged twice.
        int item_index = (int) pending[0];
        LabelInfo anchor = slices.owb(item_index).ydg();
        pending.RemoveAt(0);
        ArrayList items = new ArrayList();
        items.Add(item_index);
        CollectChain(chart, items, pending, anchor);
        // Cases 1 and 4 move labels up (Y decreases) and test overflow against 0. Cases 2 and 3
        // move labels down and test against the context limit. Cases 1 and 3 sort ascending and
        // compare with the following slice, while 2 and 4 sort descending and compare with the
        // preceding slice. Any other value moves nothing, but ArrangeLevel still runs.
        switch (anchor.ablz())
        {
            case 1:
            {
                ReorderRange(chart, items, 0, items.Count - 1, true);
                LabelInfo current = chart.muo().owb((int) items[0]).ydg();
                LabelInfo neighbour;
                // The last slice's following neighbour wraps around to slice 0.
                if ((int) items[0] != slices.Count - 1)
                {
                    neighbour = slices.owb((int) items[0] + 1).ydg();
                }
                else
                {
                    neighbour = slices.owb(0).ydg();
                }
                if (RectanglesOverlap(current.ablj, neighbour.ablj, distance))
                {
                    float gap = Math.Abs(neighbour.ablj.Y - current.ablj.Bottom);
                    // The neighbour and the current label split the needed opening. With gap 6 and
                    // distance 4, half is 5: current moves up 5 and neighbour down 5, opening 10,
                    // which is gap plus distance.
                    float half = (gap + distance) / 2f;
                    if (neighbour.ablp)
                    {
                        current.ablj.Y -= half;
                        neighbour.ablj.Y += half;
                    }
                    else
                    {
                        // When neighbour.ablp is false, the neighbour stays put and only the
                        // current label moves, by the whole gap plus distance.
                        current.ablj.Y -= gap + distance;
                    }
                }
                // Each label is placed above the previous one with its bottom at the previous top
                // minus distance, also when it already sits clear of the previous one.
                for (int k = 1; k < items.Count; k++)
                {
                    LabelInfo next = chart.muo().owb((int) items[k]).ydg();
                    float shift = next.ablj.Bottom - current.ablj.Y;
                    next.ablj.Y -= shift + distance;
                    current = next;
                }
                LabelInfo last = chart.muo().owb((int) items[items.Count - 1]).ydg();
                // If the topmost label ends above 0, every index of the chain is appended to
                // overflow. The labels keep their moved positions.
                if (last.ablj.Y < 0f)
                {
                    for (int k = 0; k < items.Count; k++)
                    {
                        overflow.Add(items[k]);
                    }
                }
                break;
            }
            case 2:
            {
                ReorderRange(chart, items, 0, items.Count - 1, false);
                LabelInfo current = chart.muo().owb((int) items[0]).ydg();
                LabelInfo neighbour;
                // Slice 0's preceding neighbour wraps around to the last slice.
                if ((int) items[0] != 0)
                {
                    neighbour = slices.owb((int) items[0] - 1).ydg();
                }
                else
                {
                    neighbour = slices.owb(slices.Count - 1).ydg();
                }
                if (RectanglesOverlap(current.ablj, neighbour.ablj, distance))
                {
                    float gap = Math.Abs(neighbour.ablj.Bottom - current.ablj.Y);
                    float half = (gap + distance) / 2f;
                    if (neighbour.ablp)
                    {
                        current.ablj.Y += half;
                        neighbour.ablj.Y -= half;
                    }
                    else
                    {
                        current.ablj.Y += gap + distance;
                    }
                }
                // Each next label gets its top at the previous bottom plus distance. For example,
                // with bottom 50, distance 4 and next Y 40, shift is 10 and Y becomes 54.
                for (int k = 1; k < items.Count; k++)
                {
                    LabelInfo next = chart.muo().owb((int) items[k]).ydg();
                    float shift = current.ablj.Bottom - next.ablj.Y;
                    next.ablj.Y += shift + distance;
                    current = next;
                }
                LabelInfo last = chart.muo().owb((int) items[items.Count - 1]).ydg();
                // The chain overflows when its last label's top lies below the lower limit
                // supplied by the layout context.
                if (last.ablj.Y > context.__nc6f3ac57944a531490cd3990())
                {
                    for (int k = 0; k < items.Count; k++)
                    {
                        overflow.Add(items[k]);
                    }
                }
                break;
            }
            case 3:
            {
                ReorderRange(chart, items, 0, items.Count - 1, true);
                LabelInfo current = chart.muo().owb((int) items[0]).ydg();
                LabelInfo neighbour;
                if ((int) items[0] != slices.Count - 1)
                {
                    neighbour = slices.owb((int) items[0] + 1).ydg();
                }
                else
                {
                    neighbour = slices.owb(0).ydg();
                }
                if (RectanglesOverlap(current.ablj, neighbour.ablj, distance))
                {
                    float gap = Math.Abs(neighbour.ablj.Bottom - current.ablj.Y);
                    float half = (gap + distance) / 2f;
                    if (neighbour.ablp)
                    {
                        current.ablj.Y += half;
                        neighbour.ablj.Y -= half;
                    }
                    else
                    {
                        current.ablj.Y += gap + distance;
                    }
                }
                for (int k = 1; k < items.Count; k++)
                {
                    LabelInfo next = chart.muo().owb((int) items[k]).ydg();
                    // Because of Math.Abs, a label whose top is at or above the current bottom
                    // ends up with its top at current bottom plus distance, as in case 2.
                    float shift = Math.Abs(current.ablj.Bottom - next.ablj.Y);
                    next.ablj.Y += shift + distance;
                    current = next;
                }
                LabelInfo last = chart.muo().owb((int) items[items.Count - 1]).ydg();
                if (last.ablj.Y > context.__nc6f3ac57944a531490cd3990())
                {
                    for (int k = 0; k < items.Count; k++)
                    {
                        overflow.Add(items[k]);
                    }
                }
                break;
            }
            case 4:
            {
                ReorderRange(chart, items, 0, items.Count - 1, false);
                LabelInfo current = chart.muo().owb((int) items[0]).ydg();
                LabelInfo neighbour;
                if ((int) items[0] != 0)
                {
                    neighbour = slices.owb((int) items[0] - 1).ydg();
                }
                else
                {
                    neighbour = slices.owb(slices.Count - 1).ydg();
                }
                if (RectanglesOverlap(current.ablj, neighbour.ablj, distance))
                {
                    float gap = Math.Abs(neighbour.ablj.Y - current.ablj.Bottom);
                    float half = (gap + distance) / 2f;
                    if (neighbour.ablp)
                    {
                        current.ablj.Y -= half;
                        neighbour.ablj.Y += half;
                    }
                    else
                    {
                        current.ablj.Y -= gap + distance;
                    }
                }
                for (int k = 1; k < items.Count; k++)
                {
                    LabelInfo next = chart.muo().owb((int) items[k]).ydg();
                    // When the next label's bottom is at or below the current top, this puts its
                    // bottom at current top minus distance.
                    float shift = Math.Abs(current.ablj.Y - next.ablj.Bottom);
                    next.ablj.Y -= shift + distance;
                    current = next;
                }
                LabelInfo last = chart.muo().owb((int) items[items.Count - 1]).ydg();
                if (last.ablj.Y < 0f)
                {
                    for (int k = 0; k < items.Count; k++)
                    {
                        overflow.Add(items[k]);
                    }
                }
                break;
            }
        }
        // Recursion continues through ArrangeLevel, which receives the already shortened pending
        // list.
        ArrangeLevel(chart, pending, plotArea, chartArea, overflow);
    }

    /// <summary>
    /// Sorts items[start..end] in place by each label's ablo, using a quicksort that partitions
    /// around the first element. Ranges with fewer than two elements, or bounds past the list,
    /// return unchanged.
    /// </summary>
    private static void ReorderRange(ChartData chart, ArrayList items, int start, int end, bool ascending)
    {
        if ((end >= items.Count) || (start >= items.Count) || (end <= start))
        {
            return;
        }
        // Every element that sorts before the pivot is moved to the front of the range, which
        // pushes the pivot one slot right each time. After the loop the pivot sits at start plus
        // moved. Equal values stay after the pivot.
        LabelInfo pivot = chart.muo().owb((int) items[start]).ydg();
        int moved = 0;
        for (int num2 = start + 1; num2 <= end; num2++)
        {
            LabelInfo candidate = chart.muo().owb((int) items[num2]).ydg();
            bool before = ascending ? (candidate.ablo < pivot.ablo) : (candidate.ablo > pivot.ablo);
            if (before)
            {
                // Inserting at start shifts the scanned element to num2 plus 1, so that slot is
                // removed. Positions after num2 are untouched, and the loop continues with the
                // next unscanned element. For example, ascending values 5,3,8,1 become 1,3,5,8
                // with moved equal to 2.
                items.Insert(start, items[num2]);
                items.RemoveAt(num2 + 1);
                moved++;
            }
        }
        // The left part holds the moved elements and the right part holds the rest. The pivot at
        // start plus moved is already in its final place.
        ReorderRange(chart, items, start, (start + moved) - 1, ascending);
        ReorderRange(chart, items, (start + moved) + 1, end, ascending);
    }

    /// <summary>
    /// Treats two labels as overlapping when their rectangles, each grown by spacing/2 on every
    /// side, share an edge or cross. Touching edges count because the comparisons are inclusive. A
    /// first rectangle with zero width or height never overlaps anything.
    /// </summary>
    private static bool RectanglesOverlap(RectangleF first, RectangleF second, float spacing)
    {
        if ((first.Width == 0f) || (first.Height == 0f))
        {
            return false;
        }
        // With spacing 4, rectangles at X 0 to 10 and X 12 to 22 become -2 to 12 and 10 to 24. A
        // gap of 2 is smaller than spacing, so they count as overlapping.
        first.Inflate(spacing / 2f, spacing / 2f);
        second.Inflate(spacing / 2f, spacing / 2f);
        // The second pass swaps the rectangles, so a first rectangle lying inside the second's
        // span is caught as well.
        for (int pass = 0; pass < 2; pass++)
        {
            bool horizontal = ((second.Left >= first.Left) && (second.Left <= first.Right))
                || ((second.Right >= first.Left) && (second.Right <= first.Right));
            if (horizontal && (((second.Bottom >= first.Top) && (second.Bottom <= first.Bottom))
                || ((second.Top >= first.Top) && (second.Top <= first.Bottom))))
            {
                return true;
            }
            RectangleF ef = first;
            first = second;
            second = ef;
        }
        return false;
    }

    /// <summary>
    /// Converts the integer rectangle to RectangleF and passes it on.
    /// </summary>
    private static ArrayList BuildClustersFromRect(ChartData chart, Rectangle bounds)
    {
        RectangleF ef = new RectangleF((float) bounds.X, (float) bounds.Y, (float) bounds.Width, (float) bounds.Height);
        return BuildClusters(chart, ef);
    }

    /// <summary>
    /// Builds one sorted list of slice indices for each label whose __n7902699be42c8a8e46fbbb45()
    /// value is 0 and that overlaps some other label. Each list holds the label itself plus the
    /// overlapping labels that also have value 0.
    /// </summary>
    private static ArrayList BuildClusters(ChartData chart, RectangleF bounds)
    {
        float distance = GapSpacing;
        SliceCollection slices = chart.muo();
        ArrayList list = new ArrayList();
        for (int item_index = 0; item_index < slices.Count; item_index++)
        {
            if (slices.owb(item_index).ydg().__n7902699be42c8a8e46fbbb45() != 0)
            {
                continue;
            }
            ArrayList items = new ArrayList();
            // flag is set even when the overlapping label is excluded, so a group may contain only
            // the label itself.
            bool flag = false;
            for (int k = 0; k < slices.Count; k++)
            {
                if (item_index == k)
                {
                    continue;
                }
                if (RectanglesOverlap(slices.owb(item_index).ydg().ablj, slices.owb(k).ydg().ablj, distance))
                {
                    flag = true;
                    if (slices.owb(k).ydg().__n7902699be42c8a8e46fbbb45() == 0)
                    {
                        items.Add(k);
                    }
                }
            }
            if (flag)
            {
                items.Add(item_index);
                items.Sort();
                list.Add(items);
            }
        }
        // Drops groups contained in another group. After a removal the inner index steps back, so
        // every later group is still compared.
        for (int index = 0; index < list.Count; index++)
        {
            ArrayList current = (ArrayList) list[index];
            for (int m = index + 1; m < list.Count; m++)
            {
                ArrayList collection = (ArrayList) list[m];
                if (current.Count > collection.Count)
                {
                    if (ContainsAllItems(collection, current))
                    {
                        list.RemoveAt(m);
                        m--;
                    }
                }
                else if (ContainsAllItems(current, collection))
                {
                    list.RemoveAt(index);
                    index--;
                    break;
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Uses ArrayList.Contains, which compares boxed ints by value. An empty subset returns true.
    /// </summary>
    private static bool ContainsAllItems(ArrayList subset, ArrayList superset)
    {
        for (int j = 0; j < subset.Count; j++)
        {
            if (!superset.Contains(subset[j]))
            {
                return false;
            }
        }
        return true;
    }

    private static void ComputeShiftFromRect(Rectangle inner, RectangleF outer, ref float shift)
    {
        RectangleF f = new RectangleF((float) inner.X, (float) inner.Y, (float) inner.Width, (float) inner.Height);
        ComputeShift(f, outer, ref shift);
    }

    /// <summary>
    /// Raises shift to the largest distance by which outer extends beyond inner on any side, and
    /// never lowers it. For example, inner (0,0,100,100) and outer (-5,10,100,100) stick out 5 on
    /// the left and 10 at the bottom, so shift becomes the larger of its previous value and 10.
    /// </summary>
    private static void ComputeShift(RectangleF inner, RectangleF outer, ref float shift)
    {
        if (outer.Left < inner.Left)
        {
            float num = inner.Left - outer.Left;
            if (num > shift)
            {
                shift = num;
            }
        }
        if (outer.Top < inner.Top)
        {
            float num2 = inner.Top - outer.Top;
            if (num2 > shift)
            {
                shift = num2;
            }
        }
        if (outer.Right > inner.Right)
        {
            float num3 = outer.Right - inner.Right;
            if (num3 > shift)
            {
                shift = num3;
            }
        }
        if (outer.Bottom > inner.Bottom)
        {
            float num4 = outer.Bottom - inner.Bottom;
            if (num4 > shift)
            {
                shift = num4;
            }
        }
    }

    /// <summary>
    /// Returns the slice's share of a full circle in degrees, using the absolute value. For
    /// example, value -25 with total 100 gives 90. A zero total returns 0 instead of dividing by
    /// zero.
    /// </summary>
    private static double ComputeAngle(double value, double total)
    {
        if (total == 0.0)
        {
            return 0.0;
        }
        return ((Math.Abs(value) / total) * 360.0);
    }

    /// <summary>
    /// Converts the integer rectangle to RectangleF and returns what PieOutlineBounds computes from
    /// it with the two scale factors.
    /// </summary>
    internal static RectangleF ScaleRectangle(Rectangle bounds, double scaleX, double scaleY)
    {
        RectangleF f = new RectangleF((float) bounds.X, (float) bounds.Y, (float) bounds.Width, (float) bounds.Height);
        return PieOutlineBounds(f, scaleX, scaleY);
    }
}
