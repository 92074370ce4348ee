/*
 * Moves the labels of a series' data points apart vertically so that they do not overlap. Pending
 * point indexes are used up in chains: the first pending index and every other pending index whose
 * label has the same placement value are pulled out together. Placements 1 and 4 stack a chain
 * toward smaller Y, and placements 2 and 3 stack it toward larger Y, with a fixed gap between
 * labels. If a chain's last label ends beyond the top edge or the page height, all of that chain's
 * indexes go into the overflow list. Both adjustment methods end in RelayoutColumn, which calls
 * itself until pending is empty.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ColumnLayout
{
    /// <summary>
    /// Lays out the chain that starts at the first pending index, then calls itself on whatever is
    /// left. Each call removes at least one index from pending, so the recursion ends and pending
    /// is empty on return. Labels are moved in place through their Bounds, and entries are only
    /// ever added to overflow, never removed.
    /// </summary>
    private static void RelayoutColumn(ChartSeries2 series, ArrayList pending, Rectangle plotBounds, Rectangle chartBounds, ArrayList overflow)
    {
        PrintLayout layout = series.GetLayout();
        // An empty pending list stops the recursion, and no label is moved.
        if (pending.Count < 1)
        {
            return;
        }
        // The same gap serves three purposes: the tolerance for the intersection test, the extra
        // separation when the first overlap is resolved, and the spacing between stacked labels.
        float gap = OffsetScale;
        PointCollection points = series.GetDataPoints();
        // The first pending index sets the placement that the whole chain shares. It is removed
        // before collection, so CollectChain cannot add it a second time.
        int firstIndex = (int) pending[0];
        SliceLabel2 firstLabel = points.GetEntry(firstIndex).GetLabel();
        pending.RemoveAt(0);
        ArrayList chain = new ArrayList();
        chain.Add(firstIndex);
        // After this call, pending holds only indexes whose placement differs from firstLabel's,
        // in their earlier order.
        CollectChain(series, chain, pending, firstLabel);
        SliceLabel2 current;
        SliceLabel2 neighbour;
        SliceLabel2 last;
        // A placement outside 1 to 4 matches no case, so the chain leaves pending without any
        // label moving and without any change to overflow.
        switch (firstLabel.GetPlacement())
        {
            // Placement 1 stacks the chain toward smaller Y and checks chain[0] against the point
            // after it.
            case 1:
                if (series.GetDataPoints().GetEntry((int) chain[0]).GetLabel().Direction >= 0d)
                {
                    CollectRanges(series, chain, 0, chain.Count - 1, true);
                }
                else
                {
                    CollectRanges(series, chain, 0, chain.Count - 1, true);
                }
                current = series.GetDataPoints().GetEntry((int) chain[0]).GetLabel();
                // The point list is treated as circular, so the neighbour of the last point is
                // point 0.
                if ((int) chain[0] == points.Count - 1)
                {
                    neighbour = points.GetEntry(0).GetLabel();
                }
                else
                {
                    neighbour = points.GetEntry((int) chain[0] + 1).GetLabel();
                }
                // When the labels come within the gap of each other, the total shift needed is
                // overlap plus gap. If the neighbour can move, each label takes half: an overlap
                // of 6 and a gap of 2 give half 4, current moves 4 toward smaller Y, the neighbour
                // moves 4 toward larger Y, and 8 opens between them. If the neighbour is fixed,
                // current moves the whole 8 alone.
                if (IntersectsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    float overlap = Math.Abs(neighbour.Bounds.Y - current.Bounds.Bottom);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.CanMove)
                    {
                        current.Bounds.Y -= half;
                        neighbour.Bounds.Y += half;
                    }
                    else
                    {
                        current.Bounds.Y -= overlap + gap;
                    }
                }
                // Each later label is placed relative to the one before it, so the order of the
                // chain sets the stacking order and the shifts add up. With gap 2, current.Y 100
                // and next.Bottom 110, distance is 10, next.Y drops by 12, and next.Bottom ends at
                // 98.
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel2 next = series.GetDataPoints().GetEntry((int) chain[i]).GetLabel();
                    // The label ends one gap above current, whichever side of current it starts
                    // on.
                    float distance = next.Bounds.Bottom - current.Bounds.Y;
                    next.Bounds.Y -= distance + gap;
                    current = next;
                }
                // Only the last label, which is stacked farthest up, is tested. A negative Y sends
                // every index in the chain to overflow, not only the indexes whose labels are out
                // of range.
                last = series.GetDataPoints().GetEntry((int) chain[chain.Count - 1]).GetLabel();
                if (last.Bounds.Y < 0f)
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int) chain[i]);
                    }
                }
                break;

            // Placement 2 mirrors placement 1: it stacks toward larger Y and compares chain[0]
            // with the point before it, wrapping from point 0 to the last point.
            case 2:
                CollectRanges(series, chain, 0, chain.Count - 1, false);
                current = series.GetDataPoints().GetEntry((int) chain[0]).GetLabel();
                if ((int) chain[0] == 0)
                {
                    neighbour = points.GetEntry(points.Count - 1).GetLabel();
                }
                else
                {
                    neighbour = points.GetEntry((int) chain[0] - 1).GetLabel();
                }
                // Here current sits below the neighbour, so the overlap runs from the neighbour's
                // bottom to current's top. Current is pushed toward larger Y, and the neighbour,
                // if it can move, is pushed toward smaller Y.
                if (IntersectsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    float overlap = Math.Abs(neighbour.Bounds.Bottom - current.Bounds.Y);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.CanMove)
                    {
                        current.Bounds.Y += half;
                        neighbour.Bounds.Y -= half;
                    }
                    else
                    {
                        current.Bounds.Y += overlap + gap;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel2 next = series.GetDataPoints().GetEntry((int) chain[i]).GetLabel();
                    // The signed distance puts next.Y at current.Bottom plus gap wherever next
                    // started: current.Bottom 40, next.Y 35 and gap 2 give distance 5 and next.Y
                    // 42.
                    float distance = current.Bounds.Bottom - next.Bounds.Y;
                    next.Bounds.Y += distance + gap;
                    current = next;
                }
                last = series.GetDataPoints().GetEntry((int) chain[chain.Count - 1]).GetLabel();
                // The page height comes from the series' print layout. If the last label starts
                // beyond it, the whole chain goes to overflow.
                if (last.Bounds.Y > layout.GetPageHeightValue())
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int) chain[i]);
                    }
                }
                break;

            // Placement 3 stacks toward larger Y like placement 2, but like placement 1 it takes
            // its first neighbour after chain[0], wrapping from the last point to point 0.
            case 3:
                CollectRanges(series, chain, 0, chain.Count - 1, true);
                current = series.GetDataPoints().GetEntry((int) chain[0]).GetLabel();
                if ((int) chain[0] == points.Count - 1)
                {
                    neighbour = points.GetEntry(0).GetLabel();
                }
                else
                {
                    neighbour = points.GetEntry((int) chain[0] + 1).GetLabel();
                }
                // The overlap is measured from the neighbour's bottom to current's top, so current
                // moves toward larger Y by half the overlap plus gap, or by the whole amount if
                // the neighbour is fixed.
                if (IntersectsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    float overlap = Math.Abs(neighbour.Bounds.Bottom - current.Bounds.Y);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.CanMove)
                    {
                        current.Bounds.Y += half;
                        neighbour.Bounds.Y -= half;
                    }
                    else
                    {
                        current.Bounds.Y += overlap + gap;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel2 next = series.GetDataPoints().GetEntry((int) chain[i]).GetLabel();
                    // When next starts above current.Bottom, the absolute distance equals the
                    // signed one: current.Bottom 50, next.Y 45 and gap 2 give distance 5 and
                    // next.Y 52.
                    float distance = Math.Abs(current.Bounds.Bottom - next.Bounds.Y);
                    next.Bounds.Y += distance + gap;
                    current = next;
                }
                last = series.GetDataPoints().GetEntry((int) chain[chain.Count - 1]).GetLabel();
                if (last.Bounds.Y > layout.GetPageHeightValue())
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int) chain[i]);
                    }
                }
                break;

            // Placement 4 stacks toward smaller Y like placement 1, but like placement 2 it takes
            // its first neighbour before chain[0].
            case 4:
                CollectRanges(series, chain, 0, chain.Count - 1, false);
                current = series.GetDataPoints().GetEntry((int) chain[0]).GetLabel();
                if ((int) chain[0] == 0)
                {
                    neighbour = points.GetEntry(points.Count - 1).GetLabel();
                }
                else
                {
                    neighbour = points.GetEntry((int) chain[0] - 1).GetLabel();
                }
                if (IntersectsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    float overlap = Math.Abs(neighbour.Bounds.Y - current.Bounds.Bottom);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.CanMove)
                    {
                        current.Bounds.Y -= half;
                        neighbour.Bounds.Y += half;
                    }
                    else
                    {
                        current.Bounds.Y -= overlap + gap;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel2 next = series.GetDataPoints().GetEntry((int) chain[i]).GetLabel();
                    // For a next label that overlaps current from below: current.Y 80, next.Bottom
                    // 85 and gap 2 give distance 5, so next.Y drops by 7 and next's bottom ends at
                    // 78.
                    float distance = Math.Abs(current.Bounds.Y - next.Bounds.Bottom);
                    next.Bounds.Y -= distance + gap;
                    current = next;
                }
                last = series.GetDataPoints().GetEntry((int) chain[chain.Count - 1]).GetLabel();
                // This is the same top-edge test as for placement 1: a last label whose Y is
                // negative sends the whole chain to overflow.
                if (last.Bounds.Y < 0f)
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int) chain[i]);
                    }
                }
                break;
        }
        // The whole chain has left pending by this point, so the next call starts a chain with a
        // different placement, or it returns if pending is empty.
        RelayoutColumn(series, pending, plotBounds, chartBounds, overflow);
    }

    /// <summary>
    /// Moves to the end of chain every index in remaining whose label has the same placement as
    /// first, in their relative order, and returns the same chain list. Matching uses only the
    /// placement value, so matching indexes are taken even when they are not next to each other.
    /// Both lists passed in are changed.
    /// </summary>
    private static ArrayList CollectChain(ChartSeries2 series, ArrayList chain, ArrayList remaining, SliceLabel2 first)
    {
        for (int i = 0; i < remaining.Count; i++)
        {
            SliceLabel2 label = series.GetDataPoints().GetEntry((int) remaining[i]).GetLabel();
            if (label.GetPlacement() == first.GetPlacement())
            {
                chain.Add(remaining[i]);
                remaining.RemoveAt(i);
                // Stepping back after RemoveAt keeps the element that moved into slot i from being
                // skipped. With remaining [4, 7, 9] and all three matching, each pass looks at
                // slot 0 again until the list is empty.
                i--;
            }
        }
        return chain;
    }

    /// <summary>
    /// Sorts point indexes into buckets by label placement: placement 1 goes to groups[0], and so
    /// on through placement 4 to groups[3], and each list keeps input order. Indexes with any other
    /// placement go into no group. The indexes list is only read and is not changed.
    /// </summary>
    private static object[] SplitByKind(ChartSeries2 series, ArrayList indexes)
    {
        // The groups are returned as object[], so each entry must be cast back to ArrayList before
        // use.
        object[] groups = new object[4];
        groups[0] = new ArrayList();
        groups[1] = new ArrayList();
        groups[2] = new ArrayList();
        groups[3] = new ArrayList();
        for (int i = 0; i < indexes.Count; i++)
        {
            SliceLabel2 label = series.GetDataPoints().GetEntry((int) indexes[i]).GetLabel();
            int kind = label.GetPlacement();
            switch (kind)
            {
                case 1:
                    ((ArrayList) groups[0]).Add(indexes[i]);
                    break;

                case 2:
                    ((ArrayList) groups[1]).Add(indexes[i]);
                    break;

                case 3:
                    ((ArrayList) groups[2]).Add(indexes[i]);
                    break;

                case 4:
                    ((ArrayList) groups[3]).Add(indexes[i]);
                    break;
            }
        }
        return groups;
    }

    /// <summary>
    /// Runs the same chain extraction and stacking as RelayoutColumn on the first pending chain. It
    /// then hands what is left of pending to RelayoutColumn rather than to itself, so only the
    /// first chain is laid out by this method.
    /// </summary>
    private static void AdjustChain(ChartSeries2 series, ArrayList pending, Rectangle plotBounds, Rectangle chartBounds, ArrayList overflow)
    {
        PrintLayout layout = series.GetLayout();
        if (pending.Count < 1)
        {
            return;
        }
        float gap = OffsetScale;
        PointCollection points = series.GetDataPoints();
        int firstIndex = (int) pending[0];
        SliceLabel2 firstLabel = points.GetEntry(firstIndex).GetLabel();
        pending.RemoveAt(0);
        ArrayList chain = new ArrayList();
        chain.Add(firstIndex);
        CollectChain(series, chain, pending, firstLabel);
        SliceLabel2 current;
        SliceLabel2 neighbour;
        SliceLabel2 last;
        // A placement outside 1 to 4 leaves the first chain unmoved, and control still passes to
        // RelayoutColumn.
        switch (firstLabel.GetPlacement())
        {
            case 1:
                if (series.GetDataPoints().GetEntry((int) chain[0]).GetLabel().Direction >= 0d)
                {
                    CollectRanges(series, chain, 0, chain.Count - 1, true);
                }
                else
                {
                    CollectRanges(series, chain, 0, chain.Count - 1, true);
                }
                current = series.GetDataPoints().GetEntry((int) chain[0]).GetLabel();
                // As in RelayoutColumn, the last point wraps to point 0 when its next neighbour is
                // chosen.
                if ((int) chain[0] == points.Count - 1)
                {
                    neighbour = points.GetEntry(0).GetLabel();
                }
                else
                {
                    neighbour = points.GetEntry((int) chain[0] + 1).GetLabel();
                }
                if (IntersectsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    // For example, an overlap of 3 and a gap of 1 give half 2: a movable neighbour
                    // goes 2 toward larger Y while current goes 2 toward smaller Y, and a fixed
                    // neighbour leaves current to move 4.
                    float overlap = Math.Abs(neighbour.Bounds.Y - current.Bounds.Bottom);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.CanMove)
                    {
                        current.Bounds.Y -= half;
                        neighbour.Bounds.Y += half;
                    }
                    else
                    {
                        current.Bounds.Y -= overlap + gap;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel2 next = series.GetDataPoints().GetEntry((int) chain[i]).GetLabel();
                    // Next's bottom always lands one gap above current's top: current.Y 60,
                    // next.Bottom 64 and gap 2 give distance 4 and a move of 6.
                    float distance = next.Bounds.Bottom - current.Bounds.Y;
                    next.Bounds.Y -= distance + gap;
                    current = next;
                }
                last = series.GetDataPoints().GetEntry((int) chain[chain.Count - 1]).GetLabel();
                if (last.Bounds.Y < 0f)
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int) chain[i]);
                    }
                }
                break;

            case 2:
                CollectRanges(series, chain, 0, chain.Count - 1, false);
                current = series.GetDataPoints().GetEntry((int) chain[0]).GetLabel();
                if ((int) chain[0] == 0)
                {
                    // Point 0's previous neighbour is the last point in the list.
                    neighbour = points.GetEntry(points.Count - 1).GetLabel();
                }
                else
                {
                    neighbour = points.GetEntry((int) chain[0] - 1).GetLabel();
                }
                if (IntersectsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    float overlap = Math.Abs(neighbour.Bounds.Bottom - current.Bounds.Y);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.CanMove)
                    {
                        current.Bounds.Y += half;
                        neighbour.Bounds.Y -= half;
                    }
                    else
                    {
                        current.Bounds.Y += overlap + gap;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel2 next = series.GetDataPoints().GetEntry((int) chain[i]).GetLabel();
                    // If next already starts below current.Bottom, the distance is negative and
                    // next moves up until it is exactly one gap below current.
                    float distance = current.Bounds.Bottom - next.Bounds.Y;
                    next.Bounds.Y += distance + gap;
                    current = next;
                }
                last = series.GetDataPoints().GetEntry((int) chain[chain.Count - 1]).GetLabel();
                if (last.Bounds.Y > layout.GetPageHeightValue())
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int) chain[i]);
                    }
                }
                break;

            case 3:
                CollectRanges(series, chain, 0, chain.Count - 1, true);
                current = series.GetDataPoints().GetEntry((int) chain[0]).GetLabel();
                if ((int) chain[0] == points.Count - 1)
                {
                    neighbour = points.GetEntry(0).GetLabel();
                }
                else
                {
                    neighbour = points.GetEntry((int) chain[0] + 1).GetLabel();
                }
                if (IntersectsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    float overlap = Math.Abs(neighbour.Bounds.Bottom - current.Bounds.Y);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.CanMove)
                    {
                        current.Bounds.Y += half;
                        neighbour.Bounds.Y -= half;
                    }
                    else
                    {
                        current.Bounds.Y += overlap + gap;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel2 next = series.GetDataPoints().GetEntry((int) chain[i]).GetLabel();
                    float distance = Math.Abs(current.Bounds.Bottom - next.Bounds.Y);
                    next.Bounds.Y += distance + gap;
                    current = next;
                }
                last = series.GetDataPoints().GetEntry((int) chain[chain.Count - 1]).GetLabel();
                // Only the last label is compared with the page height, but the whole chain is
                // added to overflow when it passes.
                if (last.Bounds.Y > layout.GetPageHeightValue())
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int) chain[i]);
                    }
                }
                break;

            case 4:
                CollectRanges(series, chain, 0, chain.Count - 1, false);
                current = series.GetDataPoints().GetEntry((int) chain[0]).GetLabel();
                if ((int) chain[0] == 0)
                {
                    neighbour = points.GetEntry(points.Count - 1).GetLabel();
                }
                else
                {
                    neighbour = points.GetEntry((int) chain[0] - 1).GetLabel();
                }
                if (IntersectsWithTolerance(current.Bounds, neighbour.Bounds, gap))
                {
                    float overlap = Math.Abs(neighbour.Bounds.Y - current.Bounds.Bottom);
                    float half = (overlap + gap) / 2f;
                    if (neighbour.CanMove)
                    {
                        current.Bounds.Y -= half;
                        neighbour.Bounds.Y += half;
                    }
                    else
                    {
                        current.Bounds.Y -= overlap + gap;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel2 next = series.GetDataPoints().GetEntry((int) chain[i]).GetLabel();
                    // When next overlaps current from below, the absolute distance matches the
                    // signed one, and next's bottom ends one gap above current's top.
                    float distance = Math.Abs(current.Bounds.Y - next.Bounds.Bottom);
                    next.Bounds.Y -= distance + gap;
                    current = next;
                }
                last = series.GetDataPoints().GetEntry((int) chain[chain.Count - 1]).GetLabel();
                if (last.Bounds.Y < 0f)
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int) chain[i]);
                    }
                }
                break;
        }
        // The remaining chains, if any, are laid out by RelayoutColumn, which recurses until
        // pending is empty.
        RelayoutColumn(series, pending, plotBounds, chartBounds, overflow);
    }
}
