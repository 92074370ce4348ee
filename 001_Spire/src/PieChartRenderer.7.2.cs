internal partial struct PieChartRenderer
{
    /// <summary>
    /// Lays out each group in `groups` with `LayoutChain`, which adds to `resetIndices` every chain
    /// that ended up past an edge. Only after all groups are done does it restore those labels.
    /// `resetIndices` is caller-owned and is appended to, not cleared.
    /// </summary>
    private static void LayoutGroups(ChartSeries series, System.Collections.ArrayList groups,
        System.Drawing.Rectangle firstArea, System.Drawing.Rectangle secondArea,
        System.Collections.ArrayList resetIndices)
    {
        int i;
        // Each element of `groups` must be an `ArrayList` of boxed int indices. `LayoutChain`
        // consumes it by removing entries, so every group is empty afterwards.
        for (int j = 0; j < groups.Count; j++)
        {
            System.Collections.ArrayList group = (System.Collections.ArrayList)groups[j];
            LayoutChain(series, group, firstArea, secondArea, resetIndices);
        }
        // Every index listed here gets its `cjw` copied back from `cjx` and its `cka` and `cjz`
        // cleared to `PointF.Empty`. This undoes the moves made for chains that overflowed. A
        // duplicate index just repeats the same reset.
        for (i = 0; i < resetIndices.Count; i++)
        {
            SliceLabel label = series.Values2().hvu((int)resetIndices[i]).clw();
            label.cjw = label.cjx;
            label.cka = System.Drawing.PointF.Empty;
            label.cjz = System.Drawing.PointF.Empty;
        }
    }

    /// <summary>
    /// Takes the first pending index and pulls every pending index whose label has the same `cki()`
    /// into one chain. It then moves that chain's `cjw` boxes apart along Y and recurses on what is
    /// left. Each call removes at least one entry, so the recursion ends when `pending` is empty;
    /// an empty list returns at once.
    /// </summary>
    private static void LayoutChain(ChartSeries series, System.Collections.ArrayList pending, System.Drawing.Rectangle firstArea, System.Drawing.Rectangle secondArea, System.Collections.ArrayList resetIndices)
    {
        ChartData2 chartData = series.Presentation();
        if (pending.Count < 1)
        {
            return;
        }
        // `gap` is the spacing kept between neighbouring boxes, both against the outside neighbour
        // and between chain members.
        float gap = PieChartRenderer.LayoutGap;
        DataSeries values = series.Values2();
        int firstIndex = (int)pending[0];
        SliceLabel firstLabel = values.hvu(firstIndex).clw();
        pending.RemoveAt(0);
        System.Collections.ArrayList chain = new System.Collections.ArrayList();
        chain.Add(firstIndex);
        // After this call, `chain` holds the first index followed by the other same-state indices
        // in their pending order, and `pending` holds only indices with other states.
        PieChartRenderer.CollectConnected(series, chain, pending, firstLabel);
        // The state picks both the neighbour direction (next or previous index) and the push
        // direction (up or down). A state outside 1–4 matches no case, so that chain is dropped
        // with no moves and the recursion continues.
        int state = firstLabel.cki();
        switch (state)
        {
            case 1:
                {
                    // State 1 compares against the following slice and pushes labels upward;
                    // `SeparateRange` is called with `true` here.
                    PieChartRenderer.SeparateRange(series, chain, 0, chain.Count - 1, true);
                    SliceLabel current = series.Values2().hvu((int)chain[0]).clw();
                    SliceLabel neighbour;
                    // The neighbour wraps around the series: the last index pairs with index 0.
                    if ((int)chain[0] != values.Count - 1)
                    {
                        neighbour = values.hvu((int)chain[0] + 1).clw();
                    }
                    else
                    {
                        neighbour = values.hvu(0).clw();
                    }
                    // Sample numbers: `current.cjw.Y` = 50 with `Bottom` 70, neighbour Y = 65, gap
                    // = 4. Then distance = 5 and half = 4.5. If the neighbour's `ckc` is false,
                    // current moves up 9 to Y 41. If it is true, current goes to 45.5 (`Bottom`
                    // 65.5) and the neighbour to 69.5. Either way the gap between them becomes 4.
                    if (PieChartRenderer.OverlapsWithin(current.cjw, neighbour.cjw, gap))
                    {
                        float distance = System.Math.Abs(neighbour.cjw.Y - current.cjw.Bottom);
                        float half = (distance + gap) / 2f;
                        if (!neighbour.ckc)
                        {
                            current.cjw.Y -= distance + gap;
                        }
                        else
                        {
                            current.cjw.Y -= half;
                            neighbour.cjw.Y += half;
                        }
                    }
                    // Each following chain member is stacked above the one before. For an
                    // overlapping next box with Y 30 and `Bottom` 50 under current Y 41, shift = 9
                    // and next Y becomes 17. Its `Bottom` lands at 37, which is `current.Y - gap`.
                    int i = 1;
                    while (i < chain.Count)
                    {
                        SliceLabel next = series.Values2().hvu((int)chain[i]).clw();
                        float shift = System.Math.Abs(current.cjw.Y - next.cjw.Bottom);
                        next.cjw.Y -= shift + gap;
                        current = next;
                        i++;
                    }
                    // The last member is the one pushed furthest up. If its Y is negative, the
                    // whole chain is queued so that `LayoutGroups` restores every one of its
                    // labels.
                    SliceLabel last = series.Values2().hvu((int)chain[chain.Count - 1]).clw();
                    if (last.cjw.Y < 0f)
                    {
                        i = 0;
                        while (i < chain.Count)
                        {
                            resetIndices.Add((int)chain[i]);
                            i++;
                        }
                    }
                    break;
                }
            // State 2 mirrors state 1: it compares against the preceding slice and pushes labels
            // downward, with `SeparateRange` called with `false`.
            case 2:
                {
                    PieChartRenderer.SeparateRange(series, chain, 0, chain.Count - 1, false);
                    SliceLabel current = series.Values2().hvu((int)chain[0]).clw();
                    SliceLabel neighbour;
                    // Index 0 pairs with the last index of the series.
                    if ((int)chain[0] != 0)
                    {
                        neighbour = values.hvu((int)chain[0] - 1).clw();
                    }
                    else
                    {
                        neighbour = values.hvu(values.Count - 1).clw();
                    }
                    // Here distance is measured from the neighbour's `Bottom` to current's Y.
                    // Current moves down by distance + gap, or the two split that amount when the
                    // neighbour's `ckc` is set.
                    if (PieChartRenderer.OverlapsWithin(current.cjw, neighbour.cjw, gap))
                    {
                        float distance = System.Math.Abs(neighbour.cjw.Bottom - current.cjw.Y);
                        float half = (distance + gap) / 2f;
                        if (!neighbour.ckc)
                        {
                            current.cjw.Y += distance + gap;
                        }
                        else
                        {
                            current.cjw.Y += half;
                            neighbour.cjw.Y -= half;
                        }
                    }
                    // Each member is placed below the previous one. For an overlapping box, its Y
                    // ends at `current.Bottom + gap`.
                    int i = 1;
                    while (i < chain.Count)
                    {
                        SliceLabel next = series.Values2().hvu((int)chain[i]).clw();
                        float shift = System.Math.Abs(current.cjw.Bottom - next.cjw.Y);
                        next.cjw.Y += shift + gap;
                        current = next;
                        i++;
                    }
                    SliceLabel last = series.Values2().hvu((int)chain[chain.Count - 1]).clw();
                    // If the last, lowest label's Y exceeds the bound from
                    // `__n6b86b273ff34fce19d6b804e()`, the entire chain is queued for reset.
                    if (last.cjw.Y > chartData.__n6b86b273ff34fce19d6b804e())
                    {
                        i = 0;
                        while (i < chain.Count)
                        {
                            resetIndices.Add((int)chain[i]);
                            i++;
                        }
                    }
                    break;
                }
            // State 3 uses the following slice as neighbour and `true` for `SeparateRange`, like
            // state 1, but pushes downward, like state 2.
            case 3:
                {
                    PieChartRenderer.SeparateRange(series, chain, 0, chain.Count - 1, true);
                    SliceLabel current = series.Values2().hvu((int)chain[0]).clw();
                    SliceLabel neighbour;
                    if ((int)chain[0] != values.Count - 1)
                    {
                        neighbour = values.hvu((int)chain[0] + 1).clw();
                    }
                    else
                    {
                        neighbour = values.hvu(0).clw();
                    }
                    if (PieChartRenderer.OverlapsWithin(current.cjw, neighbour.cjw, gap))
                    {
                        float distance = System.Math.Abs(neighbour.cjw.Bottom - current.cjw.Y);
                        float half = (distance + gap) / 2f;
                        if (!neighbour.ckc)
                        {
                            current.cjw.Y += distance + gap;
                        }
                        else
                        {
                            current.cjw.Y += half;
                            neighbour.cjw.Y -= half;
                        }
                    }
                    int i = 1;
                    while (i < chain.Count)
                    {
                        SliceLabel next = series.Values2().hvu((int)chain[i]).clw();
                        float shift = System.Math.Abs(current.cjw.Bottom - next.cjw.Y);
                        next.cjw.Y += shift + gap;
                        current = next;
                        i++;
                    }
                    SliceLabel last = series.Values2().hvu((int)chain[chain.Count - 1]).clw();
                    if (last.cjw.Y > chartData.__n6b86b273ff34fce19d6b804e())
                    {
                        i = 0;
                        while (i < chain.Count)
                        {
                            resetIndices.Add((int)chain[i]);
                            i++;
                        }
                    }
                    break;
                }
            // State 4 uses the preceding slice as neighbour and `false` for `SeparateRange`, like
            // state 2, but pushes upward and checks the top edge, like state 1.
            case 4:
                {
                    PieChartRenderer.SeparateRange(series, chain, 0, chain.Count - 1, false);
                    SliceLabel current = series.Values2().hvu((int)chain[0]).clw();
                    SliceLabel neighbour;
                    if ((int)chain[0] != 0)
                    {
                        neighbour = values.hvu((int)chain[0] - 1).clw();
                    }
                    else
                    {
                        neighbour = values.hvu(values.Count - 1).clw();
                    }
                    if (PieChartRenderer.OverlapsWithin(current.cjw, neighbour.cjw, gap))
                    {
                        float distance = System.Math.Abs(neighbour.cjw.Y - current.cjw.Bottom);
                        float half = (distance + gap) / 2f;
                        if (!neighbour.ckc)
                        {
                            current.cjw.Y -= distance + gap;
                        }
                        else
                        {
                            current.cjw.Y -= half;
                            neighbour.cjw.Y += half;
                        }
                    }
                    int i = 1;
                    while (i < chain.Count)
                    {
                        SliceLabel next = series.Values2().hvu((int)chain[i]).clw();
                        float shift = System.Math.Abs(current.cjw.Y - next.cjw.Bottom);
                        next.cjw.Y -= shift + gap;
                        current = next;
                        i++;
                    }
                    SliceLabel last = series.Values2().hvu((int)chain[chain.Count - 1]).clw();
                    // For upward stacking the overflow test is against 0, the top edge.
                    if (last.cjw.Y < 0f)
                    {
                        i = 0;
                        while (i < chain.Count)
                        {
                            resetIndices.Add((int)chain[i]);
                            i++;
                        }
                    }
                    break;
                }
        }
        // This is the tail call that handles the remaining states; `pending` has already shrunk by
        // this chain's size.
        LayoutChain(series, pending, firstArea, secondArea, resetIndices);
    }

    /// <summary>
    /// Moves every pending index whose label shares `reference`'s `cki()` into `chain`, in order,
    /// and returns the same `chain` list.
    /// </summary>
    private static System.Collections.ArrayList CollectConnected(ChartSeries series, 
        System.Collections.ArrayList chain, System.Collections.ArrayList pending, 
        SliceLabel reference)
    {
        for (int i = 0; i < pending.Count; i++)
        {
            SliceLabel label = series.Values2().hvu((int)pending[i]).clw();
            if (label.cki() == reference.cki())
            {
                chain.Add(pending[i]);
                pending.RemoveAt(i);
                // `RemoveAt` shifts later items down one slot. Stepping `i` back means the item
                // that moved into slot `i` is examined rather than skipped.
                i--;
            }
        }
        return chain;
    }

    /// <summary>
    /// Splits indices into four lists by label state: state 1 goes to slot 0, up to state 4 in slot
    /// 3. Original order is kept within each list. Indices whose state is outside 1–4 appear in no
    /// list.
    /// </summary>
    private static object[] PartitionByState(ChartSeries series, System.Collections.ArrayList indices)
    {
        // The result is typed as `object[]`, so callers must cast each slot back to `ArrayList`.
        object[] groups = new object[]
        {
            new System.Collections.ArrayList(), new System.Collections.ArrayList(), 
            new System.Collections.ArrayList(), new System.Collections.ArrayList()
        };
        for (int i = 0; i < indices.Count; i++)
        {
            SliceLabel label = series.Values2().hvu((int)indices[i]).clw();
            switch (label.cki())
            {
                case 1:
                    {
                        ((System.Collections.ArrayList)groups[0]).Add(indices[i]);
                        break;
                    }
                case 2:
                    {
                        ((System.Collections.ArrayList)groups[1]).Add(indices[i]);
                        break;
                    }
                case 3:
                    {
                        ((System.Collections.ArrayList)groups[2]).Add(indices[i]);
                        break;
                    }
                case 4:
                    {
                        ((System.Collections.ArrayList)groups[3]).Add(indices[i]);
                        break;
                    }
            }
        }
        return groups;
    }
}
