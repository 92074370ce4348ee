/*
 * Lays out pie-slice labels and their connector points: each label's rectangle ablj gets an anchor
 * abln at the middle of its left or right edge and a point ablm pushed horizontally outward by
 * scale * ayig. AssignPortPoints and ArrangeSiblings derive those points from rectangles already
 * placed, while PlaceBranches first positions the rectangle around abll using the angle ablo.
 * ResetBounds drives ArrangeLevel, which stacks same-kind labels vertically so they stop
 * overlapping and records chains that leave the area. Those overflowing labels are then restored
 * to ablk with their points cleared, so later passes treat them as unplaced.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Runs only when chart.__nc2356069e9d1e79ca9243781() is true, and only for labels at
    /// LabelPosition.__nbeac3f119840f88a80e9f92a.
    /// </summary>
    private static void AssignPortPoints(ChartData chart, double scale)
    {
        SliceCollection slices = chart.muo();
        double offset = scale * ayig;
        if (!chart.__nc2356069e9d1e79ca9243781())
            return;
        for (int index = 0; index < slices.Count; index++)
        {
            if (slices.owb(index).ydg().__n7902699be42c8a8e46fbbb45() != LabelPosition.__nbeac3f119840f88a80e9f92a)
                continue;
            DataPoint2 point = slices.owb(index);
            LabelInfo label = point.ydg();
            // ablp is set before the ablm check, so already-placed labels are still marked.
            label.ablp = true;
            // PointF.IsEmpty is true only at (0,0), so ablm counts as unset until ResetBounds or
            // other code leaves it nonzero; points already computed are kept.
            if (!label.ablm.IsEmpty)
                continue;
            // Example with ablj at X=100, Y=40, width 60, height 20 and an offset of 10: when
            // ably() is true, abln=(160,50) and ablm=(170,50); otherwise abln=(100,50) and
            // ablm=(90,50).
            if (label.ably())
            {
                label.abln = new PointF(label.ablj.Right, label.ablj.Top + label.ablj.Height / 2f);
                label.ablm = new PointF(label.ablj.Right + (float)offset, label.abln.Y);
            }
            else
            {
                label.abln = new PointF(label.ablj.X, label.ablj.Y + label.ablj.Height / 2f);
                label.ablm = new PointF(label.ablj.X - (float)offset, label.abln.Y);
            }
        }
    }

    /// <summary>
    /// groups holds ArrayLists of boxed int slice indices; any other element type makes the cast
    /// throw.
    /// </summary>
    private static void PlaceBranches(ChartData chart, double scale, ArrayList groups)
    {
        double offset = scale * ayig;
        // The radial distance from abll equals the horizontal connector offset, so both scale with
        // scale * ayig.
        double radius = offset;
        for (int group = 0; group < groups.Count; group++)
        {
            ArrayList members = (ArrayList)groups[group];
            for (int index = 0; index < members.Count; index++)
            {
                DataPoint2 point = chart.muo().owb((int)members[index]);
                LabelInfo label = point.ydg();
                label.ablp = true;
                if (!label.ablm.IsEmpty)
                    continue;
                // Example with abll=(200,100), width 60, height 20, offset=radius=10 and ablo=0:
                // |cos|=1 and |sin|=0, so X=200-60-10-10=120 on the ably() side, and Y=100-0-10=90
                // either way. Math.Cos and Math.Sin read ablo in radians.
                if (label.ably())
                    label.ablj.X = (float)(label.abll.X - label.ablj.Width - offset - radius * Math.Abs(Math.Cos(label.ablo)));
                else
                    label.ablj.X = (float)(label.abll.X + offset + radius * Math.Abs(Math.Cos(label.ablo)));
                // The vertical branch uses |sin ablo| and picks the sign from
                // __nef2d127de37b942baad06145(): adding moves the label down in screen
                // coordinates, subtracting moves it up. Height/2 centres the label on that point.
                if (label.__nef2d127de37b942baad06145())
                    label.ablj.Y = (float)(label.abll.Y + radius * Math.Abs(Math.Sin(label.ablo)) - label.ablj.Height / 2f);
                else
                    label.ablj.Y = (float)(label.abll.Y - radius * Math.Abs(Math.Sin(label.ablo)) - label.ablj.Height / 2f);
                // The connector points are computed from the rectangle placed just above, so this
                // step must follow the X and Y assignments.
                if (label.ably())
                {
                    label.abln = new PointF(label.ablj.Right, label.ablj.Top + label.ablj.Height / 2f);
                    label.ablm = new PointF(label.ablj.Right + (float)offset, label.abln.Y);
                }
                else
                {
                    label.abln = new PointF(label.ablj.X, label.ablj.Y + label.ablj.Height / 2f);
                    label.ablm = new PointF(label.ablj.X - (float)offset, label.abln.Y);
                }
            }
        }
    }

    /// <summary>
    /// Recomputes points for every grouped label not in excluded. Unlike the other passes, it
    /// neither checks ablm nor sets ablp, so it overwrites existing points.
    /// </summary>
    private static void ArrangeSiblings(ChartData chart, double scale, ArrayList groups, ArrayList excluded)
    {
        double offset = scale * ayig;
        for (int group = 0; group < groups.Count; group++)
        {
            ArrayList members = (ArrayList)groups[group];
            for (int index = 0; index < members.Count; index++)
            {
                int found = 0;
                // Linear search: found reaches excluded.Count only when the index is absent, so
                // each member costs up to excluded.Count comparisons.
                while (found < excluded.Count && (int)members[index] != (int)excluded[found])
                    found++;
                if (found != excluded.Count)
                    continue;
                DataPoint2 point = chart.muo().owb((int)members[index]);
                LabelInfo label = point.ydg();
                if (label.ably())
                {
                    label.abln = new PointF(label.ablj.Right, label.ablj.Top + label.ablj.Height / 2f);
                    label.ablm = new PointF(label.ablj.Right + (float)offset, label.abln.Y);
                }
                else
                {
                    label.abln = new PointF(label.ablj.X, label.ablj.Y + label.ablj.Height / 2f);
                    label.ablm = new PointF(label.ablj.X - (float)offset, label.abln.Y);
                }
            }
        }
    }

    /// <summary>
    /// Each ArrangeLevel call empties its level list, because it removes entries as it chains them,
    /// so levels cannot be reused afterward.
    /// </summary>
    private static void ResetBounds(ChartData chart, ArrayList levels, Rectangle plotArea, Rectangle chartArea, ArrayList overflow)
    {
        for (int level = 0; level < levels.Count; level++)
        {
            ArrayList pending = (ArrayList)levels[level];
            ArrangeLevel(chart, pending, plotArea, chartArea, overflow);
        }
        // Overflowing labels go back to ablk. Clearing abln and ablm to PointF.Empty makes the
        // IsEmpty checks in AssignPortPoints and PlaceBranches treat them as unset again.
        for (int index = 0; index < overflow.Count; index++)
        {
            LabelInfo label = chart.muo().owb((int)overflow[index]).ydg();
            label.ablj = label.ablk;
            label.abln = PointF.Empty;
            label.ablm = PointF.Empty;
        }
    }

    /// <summary>
    /// Each call takes one chain of labels sharing the first pending label's ablz() kind and
    /// recurses on what is left. Every call removes at least one entry, so the depth is at most the
    /// number of distinct kinds plus one.
    /// </summary>
    private static void ArrangeLevel(ChartData chart, ArrayList pending, Rectangle plotArea, Rectangle chartArea, ArrayList overflow)
    {
        LayoutContext context = chart.mug();
        if (pending.Count < 1)
            return;
        float gap = GapSpacing;
        SliceCollection slices = chart.muo();
        int first = (int)pending[0];
        LabelInfo firstLabel = slices.owb(first).ydg();
        // The first entry is removed before CollectChain runs, so it is never matched against
        // itself.
        pending.RemoveAt(0);
        ArrayList chain = new ArrayList();
        chain.Add(first);
        CollectChain(chart, chain, pending, firstLabel);
        // Kinds 1 and 4 stack the chain upward and overflow when the last label's Y drops below 0.
        // Kinds 2 and 3 stack downward and overflow past context.__nc6f3ac57944a531490cd3990().
        // Other kinds move nothing.
        switch (firstLabel.ablz())
        {
            case 1:
            {
                ReorderRange(chart, chain, 0, chain.Count - 1, true);
                LabelInfo current = chart.muo().owb((int)chain[0]).ydg();
                // The neighbour is the next slice, wrapping from the last index to 0, and is
                // checked for overlap with the chain's first label.
                LabelInfo neighbor = (int)chain[0] != slices.Count - 1
                    ? slices.owb((int)chain[0] + 1).ydg()
                    : slices.owb(0).ydg();
                if (RectanglesOverlap(current.ablj, neighbor.ablj, gap))
                {
                    float distance = Math.Abs(neighbor.ablj.Y - current.ablj.Bottom);
                    float half = (distance + gap) / 2f;
                    // If the neighbour has no ablp mark, only the current label moves, by the full
                    // distance plus gap. Otherwise each moves half that distance in opposite
                    // directions.
                    if (!neighbor.ablp)
                    {
                        current.ablj.Y -= distance + gap;
                    }
                    else
                    {
                        current.ablj.Y -= half;
                        neighbor.ablj.Y += half;
                    }
                }
                // Each label is placed so its bottom sits gap above the previous top. Example:
                // current.Y=100, next Y=95 with height 20 (bottom 115) and gap 2 give distance 15,
                // so next.Y=78 and its bottom is 98.
                for (int index = 1; index < chain.Count; index++)
                {
                    LabelInfo next = chart.muo().owb((int)chain[index]).ydg();
                    float distance = next.ablj.Bottom - current.ablj.Y;
                    next.ablj.Y -= distance + gap;
                    current = next;
                }
                LabelInfo last = chart.muo().owb((int)chain[chain.Count - 1]).ydg();
                // Only the last label is tested because it is stacked farthest, and the whole
                // chain is then sent to overflow.
                if (last.ablj.Y < 0f)
                {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
            case 2:
            {
                ReorderRange(chart, chain, 0, chain.Count - 1, false);
                LabelInfo current = chart.muo().owb((int)chain[0]).ydg();
                // Kinds 2 and 4 check the previous slice instead, wrapping from 0 to the last
                // index.
                LabelInfo neighbor = (int)chain[0] != 0
                    ? slices.owb((int)chain[0] - 1).ydg()
                    : slices.owb(slices.Count - 1).ydg();
                if (RectanglesOverlap(current.ablj, neighbor.ablj, gap))
                {
                    float distance = Math.Abs(neighbor.ablj.Bottom - current.ablj.Y);
                    float half = (distance + gap) / 2f;
                    if (!neighbor.ablp)
                    {
                        current.ablj.Y += distance + gap;
                    }
                    else
                    {
                        current.ablj.Y += half;
                        neighbor.ablj.Y -= half;
                    }
                }
                // Downward stacking puts each label's top at the previous bottom plus gap.
                // Example: bottom 120 and next.Y 110 with gap 2 give next.Y=122.
                for (int index = 1; index < chain.Count; index++)
                {
                    LabelInfo next = chart.muo().owb((int)chain[index]).ydg();
                    float distance = current.ablj.Bottom - next.ablj.Y;
                    next.ablj.Y += distance + gap;
                    current = next;
                }
                LabelInfo last = chart.muo().owb((int)chain[chain.Count - 1]).ydg();
                if (last.ablj.Y > context.__nc6f3ac57944a531490cd3990())
                {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
            // Like kind 2 it pushes downward, but it reorders with true and compares against the
            // next slice, like kind 1.
            case 3:
            {
                ReorderRange(chart, chain, 0, chain.Count - 1, true);
                LabelInfo current = chart.muo().owb((int)chain[0]).ydg();
                LabelInfo neighbor = (int)chain[0] != slices.Count - 1
                    ? slices.owb((int)chain[0] + 1).ydg()
                    : slices.owb(0).ydg();
                if (RectanglesOverlap(current.ablj, neighbor.ablj, gap))
                {
                    float distance = Math.Abs(neighbor.ablj.Bottom - current.ablj.Y);
                    float half = (distance + gap) / 2f;
                    if (!neighbor.ablp)
                    {
                        current.ablj.Y += distance + gap;
                    }
                    else
                    {
                        current.ablj.Y += half;
                        neighbor.ablj.Y -= half;
                    }
                }
                for (int index = 1; index < chain.Count; index++)
                {
                    LabelInfo next = chart.muo().owb((int)chain[index]).ydg();
                    float distance = Math.Abs(current.ablj.Bottom - next.ablj.Y);
                    next.ablj.Y += distance + gap;
                    current = next;
                }
                LabelInfo last = chart.muo().owb((int)chain[chain.Count - 1]).ydg();
                if (last.ablj.Y > context.__nc6f3ac57944a531490cd3990())
                {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
            // Like kind 1 it pushes upward, but it reorders with false and compares against the
            // previous slice, like kind 2.
            case 4:
            {
                ReorderRange(chart, chain, 0, chain.Count - 1, false);
                LabelInfo current = chart.muo().owb((int)chain[0]).ydg();
                LabelInfo neighbor = (int)chain[0] != 0
                    ? slices.owb((int)chain[0] - 1).ydg()
                    : slices.owb(slices.Count - 1).ydg();
                if (RectanglesOverlap(current.ablj, neighbor.ablj, gap))
                {
                    float distance = Math.Abs(neighbor.ablj.Y - current.ablj.Bottom);
                    float half = (distance + gap) / 2f;
                    if (!neighbor.ablp)
                    {
                        current.ablj.Y -= distance + gap;
                    }
                    else
                    {
                        current.ablj.Y -= half;
                        neighbor.ablj.Y += half;
                    }
                }
                for (int index = 1; index < chain.Count; index++)
                {
                    LabelInfo next = chart.muo().owb((int)chain[index]).ydg();
                    float distance = Math.Abs(current.ablj.Y - next.ablj.Bottom);
                    next.ablj.Y -= distance + gap;
                    current = next;
                }
                LabelInfo last = chart.muo().owb((int)chain[chain.Count - 1]).ydg();
                if (last.ablj.Y < 0f)
                {
                    for (int index = 0; index < chain.Count; index++)
                        overflow.Add((int)chain[index]);
                }
                break;
            }
        }
        // Runs after the switch even when pending is now empty, where the Count check at the top
        // ends the recursion.
        ArrangeLevel(chart, pending, plotArea, chartArea, overflow);
    }

    /// <summary>
    /// Moves every pending entry whose ablz() matches the reference into chain, keeping pending's
    /// order. Example: pending [3,5,7] with kinds [1,2,1] and a kind-1 reference leaves chain
    /// ending in 3,7 and pending [5].
    /// </summary>
    private static ArrayList CollectChain(ChartData chart, ArrayList chain, ArrayList pending, LabelInfo reference)
    {
        for (int index = 0; index < pending.Count; index++)
        {
            LabelInfo label = chart.muo().owb((int)pending[index]).ydg();
            if (label.ablz() != reference.ablz())
                continue;
            chain.Add(pending[index]);
            pending.RemoveAt(index);
            // Stepping back after RemoveAt keeps the element that shifted into this slot from
            // being skipped.
            index--;
        }
        return chain;
    }

    /// <summary>
    /// Each list keeps the input order of its indices, and callers must cast each element of the
    /// returned array back to ArrayList.
    /// </summary>
    private static object[] GroupByKind(ChartData chart, ArrayList indices)
    {
        // Four lists are allocated, and kinds 1 to 4 go to lists 0 to 3. Other kinds are not added
        // to any list.
        object[] groups = new object[4];
        groups[0] = new ArrayList();
        groups[1] = new ArrayList();
        groups[2] = new ArrayList();
        groups[3] = new ArrayList();
        for (int index = 0; index < indices.Count; index++)
        {
            LabelInfo label = chart.muo().owb((int)indices[index]).ydg();
            int kind = label.ablz();
            switch (kind)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    ((ArrayList)groups[kind - 1]).Add(indices[index]);
                    break;
            }
        }
        return groups;
    }
}
