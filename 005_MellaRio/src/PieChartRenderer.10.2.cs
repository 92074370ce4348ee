/*
 * Moves pie-slice labels so their rectangles stop overlapping. BuildGroups finds, for each label
 * whose __n7902699be42c8a8e46fbbb45 value is zero, the labels whose aapu rectangles come within
 * FontScale of it, then drops groups contained in others. ArrangeNodes takes the first index off
 * pending and lets axaa build a group around it. It sorts that group by aapz with ReorderRange,
 * stacks its members up or down from the first one, and records the group in placed when the last
 * member crosses a limit, before handing the shorter pending list to axae. RectsOverlap is the
 * collision test for both paths; the other helpers measure overhang, slice angles and pie
 * outlines.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

/// <summary>
/// Arranges labels.
/// </summary>
internal partial struct PieChartRenderer
{
    /// <summary>
    /// Consumes pending from the front: each call removes one index before axae receives the list,
    /// and an empty list returns at once with nothing changed. Labels are edited in place through
    /// their aapu rectangles; this method passes plotArea and bounds straight to axae without
    /// reading them.
    /// </summary>
    private static void ArrangeNodes(DataSeries series, ArrayList pending, Rectangle plotArea, Rectangle bounds, ArrayList placed)
    {
        ChartModel model = series.mmt();
        if (pending.Count < 1)
        {
            return;
        }

        // FontScale is the minimum gap kept between labels, both in the overlap test and when
        // stacking.
        float spacing = FontScale;
        NodeList labels = series.mnb();
        int first = (int)pending[0];
        SliceLabel firstLabel = labels.ong(first).xie();
        pending.RemoveAt(0);
        ArrayList group = new ArrayList();
        group.Add(first);
        // axaa receives the one-index group, the remaining pending list and the first label; the
        // switch below works on whatever group it leaves.
        axaa(series, group, pending, firstLabel);

        // The cases differ in sort direction, in which neighbour index is checked and in the
        // direction labels move: cases 1 and 4 push labels upward (Y decreasing), cases 2 and 3
        // push them downward.
        switch (firstLabel.__ne7f6c011776e8db7cd330b54())
        {
            case 1:
            {
                // Sorts the group ascending by aapz, so the loop below stacks labels in that
                // order.
                ReorderRange(series, group, 0, group.Count - 1, true);
                SliceLabel current = series.mnb().ong((int)group[0]).xie();
                // The neighbour is the next label by index, wrapping to label 0 after the last, so
                // the slices are treated as a closed ring.
                SliceLabel neighbour = (int)group[0] != labels.Count - 1
                    ? labels.ong((int)group[0] + 1).xie()
                    : labels.ong(0).xie();
                if (RectsOverlap(current.aapu, neighbour.aapu, spacing))
                {
                    // Example with spacing 4: current spans Y 100 to 120 and the neighbour starts
                    // at 110, so gap is 10 and half is 7. If the neighbour moves too, current goes
                    // to 93 (bottom 113) and the neighbour to 117, leaving exactly 4 between them;
                    // otherwise current alone moves up 14 to 86.
                    float gap = Math.Abs(neighbour.aapu.Y - current.aapu.Bottom);
                    float half = (gap + spacing) / 2f;
                    // aaqa decides whether the neighbour shares the move; when it is false, only
                    // the current label shifts.
                    if (neighbour.aaqa)
                    {
                        current.aapu.Y -= half;
                        neighbour.aapu.Y += half;
                    }
                    else
                    {
                        current.aapu.Y -= gap + spacing;
                    }
                }
                // Each later label is placed with its bottom at spacing above the previous label's
                // top. With current.Y 86 and spacing 4, a label at Y 90 with height 20 has
                // distance 24 and moves to Y 62, bottom 82.
                for (int k = 1; k < group.Count; k++)
                {
                    SliceLabel next = series.mnb().ong((int)group[k]).xie();
                    float distance = next.aapu.Bottom - current.aapu.Y;
                    next.aapu.Y -= distance + spacing;
                    current = next;
                }
                SliceLabel last = series.mnb().ong((int)group[group.Count - 1]).xie();
                // A negative Y on the last stacked label means the stack ran above zero; only then
                // are the group's indices recorded in placed.
                if (last.aapu.Y < 0f)
                {
                    for (int k = 0; k < group.Count; k++)
                    {
                        placed.Add((int)group[k]);
                    }
                }
                break;
            }
            case 2:
            {
                // Descending order by aapz here, and the neighbour checked is the previous index,
                // wrapping from 0 to the last label.
                ReorderRange(series, group, 0, group.Count - 1, false);
                SliceLabel current = series.mnb().ong((int)group[0]).xie();
                SliceLabel neighbour = (int)group[0] != 0
                    ? labels.ong((int)group[0] - 1).xie()
                    : labels.ong(labels.Count - 1).xie();
                if (RectsOverlap(current.aapu, neighbour.aapu, spacing))
                {
                    float gap = Math.Abs(neighbour.aapu.Bottom - current.aapu.Y);
                    float half = (gap + spacing) / 2f;
                    if (neighbour.aaqa)
                    {
                        current.aapu.Y += half;
                        neighbour.aapu.Y -= half;
                    }
                    else
                    {
                        current.aapu.Y += gap + spacing;
                    }
                }
                for (int k = 1; k < group.Count; k++)
                {
                    SliceLabel next = series.mnb().ong((int)group[k]).xie();
                    // Sets each label's top to the previous label's bottom plus spacing, stacking
                    // the group downward.
                    float distance = current.aapu.Bottom - next.aapu.Y;
                    next.aapu.Y += distance + spacing;
                    current = next;
                }
                SliceLabel last = series.mnb().ong((int)group[group.Count - 1]).xie();
                // The group is recorded only when its last label starts past the value returned by
                // model.__n4e07408562bedb8b60ce05c1.
                if (last.aapu.Y > model.__n4e07408562bedb8b60ce05c1())
                {
                    for (int k = 0; k < group.Count; k++)
                    {
                        placed.Add((int)group[k]);
                    }
                }
                break;
            }
            case 3:
            {
                // Uses the same ascending sort and next-index neighbour as case 1, but resolves
                // the first overlap by moving the current label down instead of up.
                ReorderRange(series, group, 0, group.Count - 1, true);
                SliceLabel current = series.mnb().ong((int)group[0]).xie();
                SliceLabel neighbour = (int)group[0] != labels.Count - 1
                    ? labels.ong((int)group[0] + 1).xie()
                    : labels.ong(0).xie();
                if (RectsOverlap(current.aapu, neighbour.aapu, spacing))
                {
                    float gap = Math.Abs(neighbour.aapu.Bottom - current.aapu.Y);
                    float half = (gap + spacing) / 2f;
                    if (neighbour.aaqa)
                    {
                        current.aapu.Y += half;
                        neighbour.aapu.Y -= half;
                    }
                    else
                    {
                        current.aapu.Y += gap + spacing;
                    }
                }
                for (int k = 1; k < group.Count; k++)
                {
                    SliceLabel next = series.mnb().ong((int)group[k]).xie();
                    float distance = Math.Abs(current.aapu.Bottom - next.aapu.Y);
                    next.aapu.Y += distance + spacing;
                    current = next;
                }
                SliceLabel last = series.mnb().ong((int)group[group.Count - 1]).xie();
                if (last.aapu.Y > model.__n4e07408562bedb8b60ce05c1())
                {
                    for (int k = 0; k < group.Count; k++)
                    {
                        placed.Add((int)group[k]);
                    }
                }
                break;
            }
            case 4:
            {
                // Uses the descending sort and previous-index neighbour of case 2, while labels
                // move upward as in case 1.
                ReorderRange(series, group, 0, group.Count - 1, false);
                SliceLabel current = series.mnb().ong((int)group[0]).xie();
                SliceLabel neighbour = (int)group[0] != 0
                    ? labels.ong((int)group[0] - 1).xie()
                    : labels.ong(labels.Count - 1).xie();
                if (RectsOverlap(current.aapu, neighbour.aapu, spacing))
                {
                    float gap = Math.Abs(neighbour.aapu.Y - current.aapu.Bottom);
                    float half = (gap + spacing) / 2f;
                    if (neighbour.aaqa)
                    {
                        current.aapu.Y -= half;
                        neighbour.aapu.Y += half;
                    }
                    else
                    {
                        current.aapu.Y -= gap + spacing;
                    }
                }
                for (int k = 1; k < group.Count; k++)
                {
                    SliceLabel next = series.mnb().ong((int)group[k]).xie();
                    float distance = Math.Abs(current.aapu.Y - next.aapu.Bottom);
                    next.aapu.Y -= distance + spacing;
                    current = next;
                }
                SliceLabel last = series.mnb().ong((int)group[group.Count - 1]).xie();
                if (last.aapu.Y < 0f)
                {
                    for (int k = 0; k < group.Count; k++)
                    {
                        placed.Add((int)group[k]);
                    }
                }
                break;
            }
        }

        // axae gets pending without this call's index, and placed possibly extended by this group.
        axae(series, pending, plotArea, bounds, placed);
    }

    /// <summary>
    /// Sorts indices[low..high] in place by their labels' aapz in quicksort style. indices[low] is
    /// the pivot, each later entry that belongs before it moves to the front, the pivot ends at low
    /// + moved, and both sides then recurse. Entries equal to the pivot stay after it; spans of one
    /// element or out of range return at once.
    /// </summary>
    private static void ReorderRange(DataSeries series, ArrayList indices, int low, int high, bool ascending)
    {
        if (high >= indices.Count || low >= indices.Count || high <= low)
        {
            return;
        }

        SliceLabel pivot = series.mnb().ong((int)indices[low]).xie();
        int moved = 0;
        for (int k = low + 1; k <= high; k++)
        {
            SliceLabel candidate = series.mnb().ong((int)indices[k]).xie();
            bool before = ascending ? candidate.aapz < pivot.aapz : candidate.aapz > pivot.aapz;
            if (before)
            {
                // Insert at low shifts the rest right by one, so the original entry now sits at k
                // + 1 and is removed there. Example ascending on aapz 5,3,8,1: after the loop the
                // order is 1,3,5,8 with the pivot 5 at index 2, which is low + moved.
                indices.Insert(low, indices[k]);
                indices.RemoveAt(k + 1);
                moved++;
            }
        }

        ReorderRange(series, indices, low, low + moved - 1, ascending);
        ReorderRange(series, indices, low + moved + 1, high, ascending);
    }

    /// <summary>
    /// Reports whether two rectangles come within margin of each other; touching edges count as
    /// overlap.
    /// </summary>
    private static bool RectsOverlap(RectangleF first, RectangleF second, float margin)
    {
        first = new RectangleF(first.X, first.Y, first.Width, first.Height);
        second = new RectangleF(second.X, second.Y, second.Width, second.Height);
        // A first rectangle with zero width or height never counts as overlapping; the second
        // rectangle gets no such check.
        if (first.Width == 0f || first.Height == 0f)
        {
            return false;
        }

        // Growing each side of both rectangles by margin / 2 makes any gap smaller than margin
        // read as overlap. With margin 4, (0,0,10,10) and (12,0,10,10) get right edge 12 and left
        // edge 10, which meet.
        first.Inflate(margin / 2f, margin / 2f);
        second.Inflate(margin / 2f, margin / 2f);

        // Each pass checks whether an edge of second falls inside first on both axes; the second
        // pass swaps them, so a second rectangle that encloses first is also caught.
        for (int pass = 0; pass < 2; pass++)
        {
            bool horizontal = (second.Left >= first.Left && second.Left <= first.Right)
                || (second.Right >= first.Left && second.Right <= first.Right);
            if (horizontal)
            {
                bool vertical = (second.Bottom >= first.Top && second.Bottom <= first.Bottom)
                    || (second.Top >= first.Top && second.Top <= first.Bottom);
                if (vertical)
                {
                    return true;
                }
            }
            RectangleF rectangleF = first;
            first = second;
            second = rectangleF;
        }
        return false;
    }

    private static ArrayList CollectGroups(DataSeries series, Rectangle area)
    {
        RectangleF areaF = new RectangleF(area.X, area.Y, area.Width, area.Height);
        return BuildGroups(series, areaF);
    }

    /// <summary>
    /// Each group lists, in ascending index order, a zero-valued label together with every other
    /// zero-valued label within FontScale of it. A label that touches only nonzero labels still
    /// yields a group holding just itself.
    /// </summary>
    private static ArrayList BuildGroups(DataSeries series, RectangleF area)
    {
        float spacing = FontScale;
        NodeList labels = series.mnb();
        ArrayList groups = new ArrayList();

        for (int k = 0; k < labels.Count; k++)
        {
            if ((int)labels.ong(k).xie().__n7902699be42c8a8e46fbbb45() != 0)
            {
                continue;
            }

            ArrayList group = new ArrayList();
            bool overlaps = false;
            for (int m = 0; m < labels.Count; m++)
            {
                if (k == m)
                {
                    continue;
                }
                if (RectsOverlap(labels.ong(k).xie().aapu, labels.ong(m).xie().aapu, spacing))
                {
                    overlaps = true;
                    if ((int)labels.ong(m).xie().__n7902699be42c8a8e46fbbb45() == 0)
                    {
                        group.Add(m);
                    }
                }
            }

            // Labels that overlap nothing form no group.
            if (overlaps)
            {
                group.Add(k);
                group.Sort();
                groups.Add(group);
            }
        }

        // Removes groups whose members all appear in another group. After a removal the inner index
        // steps back, so every later group is still compared.
        for (int outer = 0; outer < groups.Count; outer++)
        {
            ArrayList current = (ArrayList)groups[outer];
            for (int inner = outer + 1; inner < groups.Count; inner++)
            {
                ArrayList other = (ArrayList)groups[inner];
                if (current.Count > other.Count)
                {
                    if (ContainsAll(other, current))
                    {
                        groups.RemoveAt(inner);
                        inner--;
                    }
                }
                else if (ContainsAll(current, other))
                {
                    // When current is no larger than other and lies wholly inside it, current is
                    // dropped, so of two identical groups the later one stays. Stepping outer back
                    // and breaking makes the group that moves into this slot start its comparisons
                    // afresh.
                    groups.RemoveAt(outer);
                    outer--;
                    break;
                }
            }
        }

        return groups;
    }

    /// <summary>
    /// Boxed ints compare by value through Equals. An empty items list counts as contained.
    /// </summary>
    private static bool ContainsAll(ArrayList items, ArrayList container)
    {
        for (int k = 0; k < items.Count; k++)
        {
            if (!container.Contains(items[k]))
            {
                return false;
            }
        }
        return true;
    }

    private static void ComputeOffset(Rectangle outer, RectangleF inner, ref float offset)
    {
        RectangleF outerF = new RectangleF(outer.X, outer.Y, outer.Width, outer.Height);
        ComputeMinOffset(outerF, inner, ref offset);
    }

    /// <summary>
    /// Raises offset to the largest distance inner extends past outer on any single side. offset is
    /// never lowered and stays as passed when inner lies inside. Example: outer (0,0,100,100) and
    /// inner (-5,10,50,120) overhang 5 on the left and 30 at the bottom, so an offset of 0 becomes
    /// 30.
    /// </summary>
    private static void ComputeMinOffset(RectangleF outer, RectangleF inner, ref float offset)
    {
        if (inner.Left < outer.Left)
        {
            float left = outer.Left - inner.Left;
            if (left > offset)
            {
                offset = left;
            }
        }
        if (inner.Top < outer.Top)
        {
            float top = outer.Top - inner.Top;
            if (top > offset)
            {
                offset = top;
            }
        }
        if (inner.Right > outer.Right)
        {
            float right = inner.Right - outer.Right;
            if (right > offset)
            {
                offset = right;
            }
        }
        if (inner.Bottom > outer.Bottom)
        {
            float bottom = inner.Bottom - outer.Bottom;
            if (bottom > offset)
            {
                offset = bottom;
            }
        }
    }

    /// <summary>
    /// Turns value's share of total into degrees, ignoring value's sign: 25 of 100 gives 90. A zero
    /// total returns 0 instead of dividing.
    /// </summary>
    private static double AngleFraction(double value, double total)
    {
        if (total == 0.0)
        {
            return 0.0;
        }
        return Math.Abs(value) / total * 360.0;
    }

    internal static RectangleF GetPieBounds(Rectangle bounds, double startAngle, double sweepAngle)
    {
        RectangleF boundsF = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return GetPieOutline(boundsF, startAngle, sweepAngle);
    }

    /// <summary>
    /// Adds a pie wedge with GDI+ angles in degrees, then widens it with a 1-pixel pen so the path
    /// traces the stroke's outline. PathConverter.acrl's result for that path is returned, and the
    /// pen and path are disposed on the way out.
    /// </summary>
    internal static RectangleF GetPieOutline(RectangleF bounds, double startAngle, double sweepAngle)
    {
        using (Pen penp = new Pen(Color.Black, 1f))
        {
            using (GraphicsPath graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddPie(bounds.X, bounds.Y, bounds.Width, bounds.Height, (float)startAngle, (float)sweepAngle);
                graphicsPath.Widen(penp);
                return PathConverter.acrl(graphicsPath);
            }
        }
    }
}
