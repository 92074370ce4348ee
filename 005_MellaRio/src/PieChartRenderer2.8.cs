/*
 * Positions the labels of a pie chart series and sets each label's two connector points, working
 * on sample indices stored in untyped ArrayLists and on the SliceLabel that each sample returns
 * through ydv(). PlaceRootConnectors and AlignChildrenVertically mark labels with abme and fill in
 * abmc (the midpoint of the rectangle's inner edge) and abmb (a point offset outward by spacing *
 * BorderRatio). AdjustGroupSpacing recomputes those points from the current rectangles.
 * LayoutGroups groups labels by their abmo() value and stacks each group with a gap of ayiz, then
 * resets any group that runs off the drawing area. SplitChildrenByKind sorts indices into four
 * lists by abmo().
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer2
{
    /// <summary>
    /// Adds connector points only to samples whose label position is BestFit, and only when the
    /// series check returns true. A label that already has a non-empty abmb keeps its points, but
    /// it is still flagged through abme.
    /// </summary>
    static private void PlaceRootConnectors(DataSeries series, double spacing)
    {
        int index;

        SliceLabel label;

        SampleCollection samples;

        double offset;

        DataPoint3 point;

        samples = series.mvd();
        // The horizontal length of every connector stub. The same product is used by the other
        // methods here, so stubs have the same length in each pass.
        offset = spacing * BorderRatio;
        if (!series.__nc2356069e9d1e79ca9243781())
        {
            return;
        }
        for (index = 0; index < samples.Count; index++)
        {
            // Labels with any position other than BestFit are left untouched, including their abme
            // flag.
            if
            (
              samples.GetSample(index).ydv().__n7902699be42c8a8e46fbbb45() != LabelPosition2.BestFit
            )
            {
                continue;
            }
            point = samples.GetSample(index);
            label = point.ydv();
            label.abme = true;
            // An already-set abmb marks a label as placed. LayoutGroups clears this point to
            // PointF.Empty for overflowed labels, which makes them eligible again.
            if (!label.abmb.IsEmpty)
            {
                continue;
            }
            // Example: with ably at X=100, Y=40, W=50, H=20 and offset 10, a true abmn() gives
            // abmc=(150,50) and abmb=(160,50). Otherwise the stub leaves the left edge:
            // abmc=(100,50) and abmb=(90,50).
            if (label.abmn())
            {
                label.abmc = new PointF(label.ably.Right, label.ably.Top + label.ably.Height / 2.0f);
                label.abmb = new PointF(label.ably.Right + (float)offset, label.abmc.Y);
            }
            else
            {
                label.abmc = new PointF(label.ably.X, label.ably.Y + label.ably.Height / 2.0f);
                label.abmb = new PointF(label.ably.X - (float)offset, label.abmc.Y);
            }
        }
    }

    /// <summary>
    /// Moves each label rectangle in the given index groups next to its abma point, then sets its
    /// connector points. Labels whose abmb is already set are flagged but not moved.
    /// </summary>
    static private void AlignChildrenVertically(DataSeries series, double spacing, ArrayList groups)
    {
        ArrayList group;

        int labelIndex,
            groupIndex;

        double offset,
               radialOffset;

        SliceLabel label;

        offset = spacing * BorderRatio;
        // radialOffset equals offset, so the horizontal gap between abma and the near edge of the
        // rectangle ranges from offset (|cos|=0) to 2*offset (|cos|=1).
        radialOffset = offset;
        for (groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            group = (ArrayList)groups[groupIndex];
            for (labelIndex = 0; labelIndex < group.Count; labelIndex++)
            {
                label = series.mvd().GetSample((int)group[labelIndex]).ydv();
                label.abme = true;
                if (!label.abmb.IsEmpty)
                {
                    continue;
                }
                if (label.abmn())
                {
                    // The rectangle sits to the left of abma with its right edge at the gap.
                    // Example: abma.X=200, width 50, offset 10, abmd=0 gives X=130 and Right=180,
                    // so the abmb set below lands at 190, 10 short of abma.
                    label.ably.X = (float)(label.abma.X - label.ably.Width - offset - radialOffset * Math.Abs(Math.Cos(label.abmd)));
                }
                else
                {
                    label.ably.X = (float)(label.abma.X + offset + radialOffset * Math.Abs(Math.Cos(label.abmd)));
                }
                // The result of this call chooses whether the rectangle is shifted down (+) or up
                // (-) by offset*|sin(abmd)|. When abmd is 0 the rectangle is centred vertically on
                // abma.Y either way.
                if (label.__nef2d127de37b942baad06145())
                {
                    label.ably.Y = (float)(label.abma.Y + radialOffset * Math.Abs(Math.Sin(label.abmd)) - label.ably.Height / 2f);
                }
                else
                {
                    label.ably.Y = (float)(label.abma.Y - radialOffset * Math.Abs(Math.Sin(label.abmd)) - label.ably.Height / 2f);
                }
                // Connector points are computed only after both X and Y are final, because they
                // are derived from the moved rectangle.
                if (label.abmn())
                {
                    label.abmc = new PointF(label.ably.Right, label.ably.Top + label.ably.Height / 2.0f);
                    label.abmb = new PointF(label.ably.Right + (float)offset, label.abmc.Y);
                }
                else
                {
                    label.abmc = new PointF(label.ably.X, label.ably.Y + label.ably.Height / 2.0f);
                    label.abmb = new PointF(label.ably.X - (float)offset, label.abmc.Y);
                }
            }
        }
    }

    /// <summary>
    /// Recomputes abmc and abmb from each label's current rectangle for every grouped index that
    /// does not appear in excluded. Unlike the passes above, it neither checks abmb nor sets abme.
    /// </summary>
    static private void AdjustGroupSpacing(DataSeries series, double spacing, ArrayList groups, ArrayList excluded)
    {
        ArrayList group;

        int labelIndex,
            groupIndex,
            excludedIndex;

        double offset;

        SliceLabel label;

        offset = spacing * BorderRatio;
        for (groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            group = (ArrayList)groups[groupIndex];
            for (labelIndex = 0; labelIndex < group.Count; labelIndex++)
            {
                // A linear search, so the cost is the size of the groups times the size of
                // excluded.
                for (excludedIndex = 0; excludedIndex < excluded.Count; excludedIndex++)
                {
                    if
                    (
                      (int)group[labelIndex] ==
                      (int)excluded[excludedIndex]
                    )
                    {
                        break;
                    }
                }
                // The loop ends early only on a match, so excludedIndex below excluded.Count means
                // the index is excluded.
                if (excludedIndex != excluded.Count)
                {
                    continue;
                }
                label = series.mvd().GetSample((int)group[labelIndex]).ydv();
                if (label.abmn())
                {
                    label.abmc = new PointF(label.ably.Right, label.ably.Top + label.ably.Height / 2.0f);
                    label.abmb = new PointF(label.ably.Right + (float)offset, label.abmc.Y);
                }
                else
                {
                    label.abmc = new PointF(label.ably.X, label.ably.Y + label.ably.Height / 2.0f);
                    label.abmb = new PointF(label.ably.X - (float)offset, label.abmc.Y);
                }
            }
        }
    }

    /// <summary>
    /// LayoutGroup removes items from each list it receives, so every list in groups is empty after
    /// this call. overflow collects the indices of whole groups that did not fit.
    /// </summary>
    static private void LayoutGroups(DataSeries series, ArrayList groups, Rectangle bounds, Rectangle innerBounds, ArrayList overflow)
    {
        int overflowIndex,
            groupIndex;

        ArrayList group;

        SliceLabel label;

        for (groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            group = (ArrayList)groups[groupIndex];
            LayoutGroup(series, group, bounds, innerBounds, overflow);
        }
        // Overflowed labels get back the rectangle held in ablz, and their connector points are
        // cleared to PointF.Empty. This also lets the connector passes above place them again.
        for (overflowIndex = 0; overflowIndex < overflow.Count; overflowIndex++)
        {
            label = series.mvd().GetSample((int)overflow[overflowIndex]).ydv();
            label.ably = label.ablz;
            label.abmc = PointF.Empty;
            label.abmb = PointF.Empty;
        }
    }

    /// <summary>
    /// Consumes pending recursively. Each call takes the first index, moves every pending index
    /// with the same abmo() value into one group, and stacks that group. The next call handles
    /// whatever remains. Every call removes at least one item, so the recursion ends when pending
    /// is empty. Indices whose abmo() is not 1 to 4 are removed without being moved.
    /// </summary>
    static private void LayoutGroup(DataSeries series, ArrayList pending, Rectangle bounds, Rectangle innerBounds, ArrayList overflow)
    {
        float gap,
              distance,
              half;

        int first,
            index;

        ArrayList group;

        SliceLabel seed,
                   current,
                   neighbour,
                   next,
                   last;

        SampleCollection samples;

        ChartModel2 chart;

        chart = series.muv();
        if (pending.Count < 1)
        {
            return;
        }
        // ayiz is the minimum vertical space left between neighbouring labels.
        gap = ayiz;
        samples = series.mvd();
        first = (int)pending[0];
        seed = samples.GetSample(first).ydv();
        pending.RemoveAt(0);
        group = new ArrayList();
        group.Add(first);
        CollectSameQuadrant(series, group, pending, seed);
        // Cases 1 and 4 stack upward (Y decreases) and overflow when the last label's Y goes below
        // 0. Cases 2 and 3 stack downward and overflow past the value returned by the chart model.
        switch (seed.abmo())
        {
            case 1:
                // The five-argument ayja is passed the whole group range before stacking, with
                // true in cases 1 and 3 and false in cases 2 and 4.
                ayja(series, group, 0, group.Count - 1, true);
                current = series.mvd().GetSample((int)group[0]).ydv();
                // The neighbour is the next sample by index, wrapping to sample 0. It does not
                // have to belong to the group.
                if ((int)group[0] != samples.Count - 1)
                {
                    neighbour = samples.GetSample((int)group[0] + 1).ydv();
                }
                else
                {
                    neighbour = samples.GetSample(0).ydv();
                }
                // Example: current at Y=100 with H=20 (bottom 120), neighbour at Y=110, gap 4, so
                // distance is 10. If the neighbour is unflagged, current moves to Y=86 (bottom
                // 106). If it is flagged, half=7, current moves to Y=93 (bottom 113) and the
                // neighbour moves to 117.
                if (ayja(current.ably, neighbour.ably, gap))
                {
                    distance = Math.Abs(neighbour.ably.Y - current.ably.Bottom);
                    half = (distance + gap) / 2f;
                    if (!neighbour.abme)
                    {
                        current.ably.Y -= distance + gap;
                    }
                    else
                    {
                        current.ably.Y -= half;
                        neighbour.ably.Y += half;
                    }
                }
                // Each label is packed so its bottom sits gap above the previous label's top.
                // Example: current.Y=100, next at Y=95, H=20, gap 4 gives distance 15, so next.Y
                // becomes 76 (bottom 96). A negative distance moves the label down.
                for (index = 1; index < group.Count; index++)
                {
                    next = series.mvd().GetSample((int)group[index]).ydv();
                    distance = next.ably.Bottom - current.ably.Y;
                    next.ably.Y -= distance + gap;
                    current = next;
                }
                last = series.mvd().GetSample((int)group[group.Count - 1]).ydv();
                // One label past the top edge sends the whole group to overflow.
                if (last.ably.Y < 0f)
                {
                    for (index = 0; index < group.Count; index++)
                    {
                        overflow.Add((int)group[index]);
                    }
                }
                break;

            case 2:
                ayja(series, group, 0, group.Count - 1, false);
                current = series.mvd().GetSample((int)group[0]).ydv();
                // In cases 2 and 4 the neighbour is the previous sample, wrapping to the last one.
                if ((int)group[0] != 0)
                {
                    neighbour = samples.GetSample((int)group[0] - 1).ydv();
                }
                else
                {
                    neighbour = samples.GetSample(samples.Count - 1).ydv();
                }
                if (ayja(current.ably, neighbour.ably, gap))
                {
                    distance = Math.Abs(neighbour.ably.Bottom - current.ably.Y);
                    half = (distance + gap) / 2f;
                    if (!neighbour.abme)
                    {
                        current.ably.Y += distance + gap;
                    }
                    else
                    {
                        current.ably.Y += half;
                        neighbour.ably.Y -= half;
                    }
                }
                // Each next label is placed with its top gap below the previous label's bottom, so
                // next.Y = current.Bottom + gap.
                for (index = 1; index < group.Count; index++)
                {
                    next = series.mvd().GetSample((int)group[index]).ydv();
                    distance = current.ably.Bottom - next.ably.Y;
                    next.ably.Y += distance + gap;
                    current = next;
                }
                last = series.mvd().GetSample((int)group[group.Count - 1]).ydv();
                if (last.ably.Y > chart.__nc6f3ac57944a531490cd3990())
                {
                    for (index = 0; index < group.Count; index++)
                    {
                        overflow.Add((int)group[index]);
                    }
                }
                break;

            case 3:
                ayja(series, group, 0, group.Count - 1, true);
                current = series.mvd().GetSample((int)group[0]).ydv();
                if ((int)group[0] != samples.Count - 1)
                {
                    neighbour = samples.GetSample((int)group[0] + 1).ydv();
                }
                else
                {
                    neighbour = samples.GetSample(0).ydv();
                }
                if (ayja(current.ably, neighbour.ably, gap))
                {
                    distance = Math.Abs(neighbour.ably.Bottom - current.ably.Y);
                    half = (distance + gap) / 2f;
                    if (!neighbour.abme)
                    {
                        current.ably.Y += distance + gap;
                    }
                    else
                    {
                        current.ably.Y += half;
                        neighbour.ably.Y -= half;
                    }
                }
                // Because of Math.Abs, the shift here is always downward by |distance| + gap,
                // whichever side of current.Bottom the label started on.
                for (index = 1; index < group.Count; index++)
                {
                    next = series.mvd().GetSample((int)group[index]).ydv();
                    distance = Math.Abs(current.ably.Bottom - next.ably.Y);
                    next.ably.Y += distance + gap;
                    current = next;
                }
                last = series.mvd().GetSample((int)group[group.Count - 1]).ydv();
                if (last.ably.Y > chart.__nc6f3ac57944a531490cd3990())
                {
                    for (index = 0; index < group.Count; index++)
                    {
                        overflow.Add((int)group[index]);
                    }
                }
                break;

            case 4:
                ayja(series, group, 0, group.Count - 1, false);
                current = series.mvd().GetSample((int)group[0]).ydv();
                if ((int)group[0] != 0)
                {
                    neighbour = samples.GetSample((int)group[0] - 1).ydv();
                }
                else
                {
                    neighbour = samples.GetSample(samples.Count - 1).ydv();
                }
                if (ayja(current.ably, neighbour.ably, gap))
                {
                    distance = Math.Abs(neighbour.ably.Y - current.ably.Bottom);
                    half = (distance + gap) / 2f;
                    if (!neighbour.abme)
                    {
                        current.ably.Y -= distance + gap;
                    }
                    else
                    {
                        current.ably.Y -= half;
                        neighbour.ably.Y += half;
                    }
                }
                // Because of Math.Abs, the shift here is always upward by |distance| + gap.
                for (index = 1; index < group.Count; index++)
                {
                    next = series.mvd().GetSample((int)group[index]).ydv();
                    distance = Math.Abs(current.ably.Y - next.ably.Bottom);
                    next.ably.Y -= distance + gap;
                    current = next;
                }
                last = series.mvd().GetSample((int)group[group.Count - 1]).ydv();
                if (last.ably.Y < 0f)
                {
                    for (index = 0; index < group.Count; index++)
                    {
                        overflow.Add((int)group[index]);
                    }
                }
                break;
        }

        // Recurses on the remaining pending indices with the same overflow list.
        LayoutGroup(series, pending, bounds, innerBounds, overflow);
    }

    /// <summary>
    /// Moves every pending index whose abmo() equals the seed's from pending into group, in their
    /// existing order. The returned list is the same group instance.
    /// </summary>
    static private ArrayList CollectSameQuadrant(DataSeries series, ArrayList group, ArrayList pending, SliceLabel seed)
    {
        for (int index = 0; index < pending.Count; index++)
        {
            if
            (
              series.mvd().GetSample((int)pending[index]).ydv().abmo() !=
              seed.abmo()
            )
            {
                continue;
            }
            else
            {
                group.Add(pending[index]);

                pending.RemoveAt(index);
                // Stepping back compensates for RemoveAt shifting the later items down one slot,
                // so no element is skipped.
                index--;
            }
        }

        return group;
    }

    /// <summary>
    /// Returns four ArrayLists, where slot k holds the indices whose label abmo() equals k+1, in
    /// the order given. Indices with any other abmo() value are dropped.
    /// </summary>
    static private object[] SplitChildrenByKind(DataSeries series, ArrayList indices)
    {
        int index;

        object[] lists;

        SliceLabel label;

        lists = new object[4];
        lists[0] = new ArrayList();
        lists[1] = new ArrayList();
        lists[2] = new ArrayList();
        lists[3] = new ArrayList();

        for (index = 0; index < indices.Count; index++)
        {
            label = series.mvd().GetSample((int)indices[index]).ydv();

            // The abmo() values 1 to 4 map to list slots 0 to 3.
            switch (label.abmo())
            {
                case 1:
                    ((ArrayList)lists[0]).Add(indices[index]);
                    break;

                case 2:
                    ((ArrayList)lists[1]).Add(indices[index]);
                    break;

                case 3:
                    ((ArrayList)lists[2]).Add(indices[index]);
                    break;

                case 4:
                    ((ArrayList)lists[3]).Add(indices[index]);
                    break;
            }
        }

        return lists;
    }
}
