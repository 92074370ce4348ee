/*
 * Pushes pie slice labels apart vertically so they stop overlapping. Pending point indices are
 * taken one label kind at a time: each same-kind chain is sorted and its first label is pushed
 * clear of the label of the adjacent slice. The rest of the chain is then stacked edge to edge
 * with a fixed spacing, upward (decreasing Y) for kinds 1 and 4 and downward for kinds 2 and 3. A
 * chain whose last label's top ends above zero or below the plot height has all its indices
 * appended to the caller's overflow list. The pending list is consumed as it goes.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieLabelLayout
{
    /// <summary>
    /// Handles one chain per call and then recurses on what is left of pending. Every call removes
    /// at least the first index, and CollectChain pulls out every other index of the same kind. So
    /// the depth is bounded by the number of distinct kinds in pending, and pending is empty when
    /// the outermost call returns.
    /// </summary>
    private static void ArrangeRange(DataSeries series, ArrayList pending, Rectangle innerBounds, Rectangle outerBounds, ArrayList overflow)
    {
        ChartModel chart = series.GetChart();
        // An empty pending list is the recursion's base case; nothing is moved or added to
        // overflow.
        if (pending.Count < 1)
        {
            return;
        }
        // Every gap the method creates, between the first label and its neighbor and between
        // stacked labels, uses this one static spacing.
        float spacing = PieLabelLayout.ayha;
        DataPointCollection points = series.GetDataPoints();
        int firstIndex = (int)pending[0];
        SliceLabel firstLabel = points.GetPoint(firstIndex).GetLabel();
        // The first index is removed before CollectChain runs, otherwise its own kind would match
        // and it would be added to the chain a second time.
        pending.RemoveAt(0);
        ArrayList chain = new ArrayList();
        chain.Add(firstIndex);
        // This moves every remaining index with the first label's kind from pending into chain,
        // keeping their pending order. The returned reference is the same chain list, so it is
        // ignored here.
        PieLabelLayout.CollectChain(series, chain, pending, firstLabel);
        // Kinds other than 1 to 4 fall to the default branch. Their chain is still removed from
        // pending, but none of its labels move and none go to overflow.
        switch (firstLabel.GetKind())
        {
            case 1:
            {
                // SortLabels orders the chain in place over its full range, 0 to Count-1, with its
                // flag true. Kind 3 uses the same flag and kinds 2 and 4 use false. Whatever label
                // sorts first becomes the anchor that the rest of the chain is stacked from.
                PieLabelLayout.SortLabels(series, chain, 0, chain.Count - 1, true);
                SliceLabel current = series.GetDataPoints().GetPoint((int)chain[0]).GetLabel();
                SliceLabel neighbor;
                // For kinds 1 and 3 the neighbor is the point after the anchor, wrapping to point
                // 0 when the anchor is the last point, as slices close the circle. Kinds 2 and 4
                // use the point before it, wrapping to the last point.
                if ((int)chain[0] != points.Count - 1)
                {
                    neighbor = points.GetPoint((int)chain[0] + 1).GetLabel();
                }
                else
                {
                    neighbor = points.GetPoint(0).GetLabel();
                }
                // Example with spacing 4: the anchor has Y 100 and height 20, so Bottom is 120,
                // and the neighbor has Y 110. Then gap = |110 - 120| = 10 and half = 7.
                if (PieLabelLayout.LabelsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    float gap = Math.Abs(neighbor.Bounds.Y - current.Bounds.Bottom);
                    float half = (gap + spacing) / 2f;
                    if (!neighbor.IsMovable)
                    {
                        // With a fixed neighbor the anchor alone moves up by gap plus spacing.
                        // Continuing the example, Y becomes 86, so its Bottom of 106 sits exactly
                        // spacing above the neighbor's top at 110.
                        current.Bounds.Y -= gap + spacing;
                    }
                    else
                    {
                        // With a movable neighbor each label moves half the distance in opposite
                        // directions. Continuing the example, the anchor's Y becomes 93 (Bottom
                        // 113) and the neighbor's Y becomes 117, again leaving exactly spacing
                        // between them.
                        current.Bounds.Y -= half;
                        neighbor.Bounds.Y += half;
                    }
                }
                // Each later label is snapped so its Bottom sits spacing above the previous
                // label's top, whether or not the two overlapped. Example: current Y 86, next Y 90
                // with height 20. Distance is 110 - 86 = 24, so next Y = 90 - 28 = 62 and its
                // Bottom of 82 is 4 above 86.
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel next = series.GetDataPoints().GetPoint((int)chain[i]).GetLabel();
                    float distance = next.Bounds.Bottom - current.Bounds.Y;
                    next.Bounds.Y -= distance + spacing;
                    current = next;
                }
                SliceLabel last = series.GetDataPoints().GetPoint((int)chain[chain.Count - 1]).GetLabel();
                // Only the top (Y) of the last stacked label is tested. If it went above zero, the
                // whole chain, not just the labels past the edge, is reported to overflow.
                if (last.Bounds.Y < 0f)
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int)chain[i]);
                    }
                }
                break;
            }
            case 2:
            {
                // Kind 2 mirrors kind 1: the anchor is pushed down, away from the previous slice's
                // label, and the chain is stacked downward.
                PieLabelLayout.SortLabels(series, chain, 0, chain.Count - 1, false);
                SliceLabel current = series.GetDataPoints().GetPoint((int)chain[0]).GetLabel();
                SliceLabel neighbor;
                if ((int)chain[0] != 0)
                {
                    neighbor = points.GetPoint((int)chain[0] - 1).GetLabel();
                }
                else
                {
                    neighbor = points.GetPoint(points.Count - 1).GetLabel();
                }
                if (PieLabelLayout.LabelsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    // Example with spacing 4: the neighbor has Y 80 and Bottom 100, and the anchor
                    // has Y 90. Then gap = 10, and a fixed neighbor moves the anchor's Y to 104,
                    // which is spacing below 100.
                    float gap = Math.Abs(neighbor.Bounds.Bottom - current.Bounds.Y);
                    float half = (gap + spacing) / 2f;
                    if (!neighbor.IsMovable)
                    {
                        current.Bounds.Y += gap + spacing;
                    }
                    else
                    {
                        current.Bounds.Y += half;
                        neighbor.Bounds.Y -= half;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel next = series.GetDataPoints().GetPoint((int)chain[i]).GetLabel();
                    // Snaps each next label's top to the previous label's Bottom plus spacing. A
                    // next label that already lay lower is pulled back up to that position.
                    float distance = current.Bounds.Bottom - next.Bounds.Y;
                    next.Bounds.Y += distance + spacing;
                    current = next;
                }
                SliceLabel last = series.GetDataPoints().GetPoint((int)chain[chain.Count - 1]).GetLabel();
                // Only the top of the last label is compared with the plot height. A label
                // starting just inside the plot but extending past it does not trigger overflow.
                if (last.Bounds.Y > chart.GetPlotHeight())
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int)chain[i]);
                    }
                }
                break;
            }
            case 3:
            {
                // Kind 3 sorts like kind 1 and uses the following slice as neighbor, but it
                // resolves the overlap downward like kind 2.
                PieLabelLayout.SortLabels(series, chain, 0, chain.Count - 1, true);
                SliceLabel current = series.GetDataPoints().GetPoint((int)chain[0]).GetLabel();
                SliceLabel neighbor;
                if ((int)chain[0] != points.Count - 1)
                {
                    neighbor = points.GetPoint((int)chain[0] + 1).GetLabel();
                }
                else
                {
                    neighbor = points.GetPoint(0).GetLabel();
                }
                if (PieLabelLayout.LabelsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    // Same gap formula as kind 2. The anchor moves below the neighbor's Bottom by
                    // spacing when the neighbor is fixed.
                    float gap = Math.Abs(neighbor.Bounds.Bottom - current.Bounds.Y);
                    float half = (gap + spacing) / 2f;
                    if (!neighbor.IsMovable)
                    {
                        current.Bounds.Y += gap + spacing;
                    }
                    else
                    {
                        current.Bounds.Y += half;
                        neighbor.Bounds.Y -= half;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel next = series.GetDataPoints().GetPoint((int)chain[i]).GetLabel();
                    // With Math.Abs, an overlapping next label ends up exactly spacing below
                    // current, as in kind 2. A next label whose top already lies below current's
                    // Bottom moves down by that existing gap plus spacing. Example: Bottom 100,
                    // next Y 110 gives next Y = 124.
                    float distance = Math.Abs(current.Bounds.Bottom - next.Bounds.Y);
                    next.Bounds.Y += distance + spacing;
                    current = next;
                }
                SliceLabel last = series.GetDataPoints().GetPoint((int)chain[chain.Count - 1]).GetLabel();
                if (last.Bounds.Y > chart.GetPlotHeight())
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int)chain[i]);
                    }
                }
                break;
            }
            case 4:
            {
                // Kind 4 sorts like kind 2 and uses the previous slice as neighbor, but it
                // resolves the overlap upward like kind 1.
                PieLabelLayout.SortLabels(series, chain, 0, chain.Count - 1, false);
                SliceLabel current = series.GetDataPoints().GetPoint((int)chain[0]).GetLabel();
                SliceLabel neighbor;
                if ((int)chain[0] != 0)
                {
                    neighbor = points.GetPoint((int)chain[0] - 1).GetLabel();
                }
                else
                {
                    neighbor = points.GetPoint(points.Count - 1).GetLabel();
                }
                if (PieLabelLayout.LabelsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    // Same gap formula as kind 1. A fixed neighbor leaves the anchor's Bottom
                    // exactly spacing above the neighbor's top.
                    float gap = Math.Abs(neighbor.Bounds.Y - current.Bounds.Bottom);
                    float half = (gap + spacing) / 2f;
                    if (!neighbor.IsMovable)
                    {
                        current.Bounds.Y -= gap + spacing;
                    }
                    else
                    {
                        current.Bounds.Y -= half;
                        neighbor.Bounds.Y += half;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel next = series.GetDataPoints().GetPoint((int)chain[i]).GetLabel();
                    // With Math.Abs, an overlapping next label ends up with its Bottom spacing
                    // above current's top. One already clear above moves up by its existing gap
                    // plus spacing. Example: current Y 50, next Bottom 40 gives next Y lowered by
                    // 14.
                    float distance = Math.Abs(current.Bounds.Y - next.Bounds.Bottom);
                    next.Bounds.Y -= distance + spacing;
                    current = next;
                }
                SliceLabel last = series.GetDataPoints().GetPoint((int)chain[chain.Count - 1]).GetLabel();
                // As with kind 1, the upward direction is checked against the top edge at zero,
                // and the whole chain goes to overflow.
                if (last.Bounds.Y < 0f)
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int)chain[i]);
                    }
                }
                break;
            }
            default:
                break;
        }
        // Recursion handles the next kind still in pending. The same overflow list accumulates
        // across all calls, so indices are appended, never cleared.
        PieLabelLayout.ArrangeRange(series, pending, innerBounds, outerBounds, overflow);
    }

    /// <summary>
    /// Moves matching entries out of pending into chain in a single forward pass. Example: pending
    /// [3, 5, 6] with kinds [1, 2, 1] and first of kind 1 leaves chain ending in 3, 6 and pending
    /// as [5]. Both lists are modified in place.
    /// </summary>
    private static ArrayList CollectChain(DataSeries series, ArrayList chain, ArrayList pending, SliceLabel first)
    {
        for (int index = 0; index < pending.Count; index++)
        {
            SliceLabel label = series.GetDataPoints().GetPoint((int)pending[index]).GetLabel();
            if (label.GetKind() == first.GetKind())
            {
                chain.Add(pending[index]);
                pending.RemoveAt(index);
                // RemoveAt shifts later entries down by one, so the index is stepped back to
                // examine the element that moved into this slot.
                index--;
            }
        }
        return chain;
    }

    /// <summary>
    /// Splits indices into four new lists by label kind, with kind k going to groups[k - 1].
    /// Indices of any other kind appear in no group. The input list is left unchanged, and callers
    /// must cast each slot back to ArrayList.
    /// </summary>
    private static object[] GroupIndicesByKind(DataSeries series, ArrayList indices)
    {
        object[] groups = new object[4];
        groups[0] = new ArrayList();
        groups[1] = new ArrayList();
        groups[2] = new ArrayList();
        groups[3] = new ArrayList();
        for (int i = 0; i < indices.Count; i++)
        {
            SliceLabel label = series.GetDataPoints().GetPoint((int)indices[i]).GetLabel();
            // There is no default case, so an unexpected kind is skipped without error.
            switch (label.GetKind())
            {
                case 1:
                    ((ArrayList)groups[0]).Add(indices[i]);
                    break;
                case 2:
                    ((ArrayList)groups[1]).Add(indices[i]);
                    break;
                case 3:
                    ((ArrayList)groups[2]).Add(indices[i]);
                    break;
                case 4:
                    ((ArrayList)groups[3]).Add(indices[i]);
                    break;
            }
        }
        return groups;
    }

    /// <summary>
    /// Processes the first chain in pending with exactly the steps ArrangeRange uses. The remaining
    /// indices are then handed to ArrangeRange rather than back to this method, so pending,
    /// overflow and the recursion bound behave as described there.
    /// </summary>
    private static void ArrangeSegments(DataSeries series, ArrayList pending, Rectangle innerBounds, Rectangle outerBounds, ArrayList overflow)
    {
        ChartModel chart = series.GetChart();
        if (pending.Count < 1)
        {
            return;
        }
        // Spacing here is the same static ayha, so both methods space labels identically.
        float spacing = PieLabelLayout.ayha;
        DataPointCollection points = series.GetDataPoints();
        int firstIndex = (int)pending[0];
        SliceLabel firstLabel = points.GetPoint(firstIndex).GetLabel();
        // As in ArrangeRange, the first index leaves pending before CollectChain so it is not
        // collected twice.
        pending.RemoveAt(0);
        ArrayList chain = new ArrayList();
        chain.Add(firstIndex);
        PieLabelLayout.CollectChain(series, chain, pending, firstLabel);
        switch (firstLabel.GetKind())
        {
            case 1:
            {
                PieLabelLayout.SortLabels(series, chain, 0, chain.Count - 1, true);
                SliceLabel current = series.GetDataPoints().GetPoint((int)chain[0]).GetLabel();
                SliceLabel neighbor;
                if ((int)chain[0] != points.Count - 1)
                {
                    neighbor = points.GetPoint((int)chain[0] + 1).GetLabel();
                }
                else
                {
                    neighbor = points.GetPoint(0).GetLabel();
                }
                if (PieLabelLayout.LabelsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    float gap = Math.Abs(neighbor.Bounds.Y - current.Bounds.Bottom);
                    float half = (gap + spacing) / 2f;
                    if (!neighbor.IsMovable)
                    {
                        current.Bounds.Y -= gap + spacing;
                    }
                    else
                    {
                        current.Bounds.Y -= half;
                        neighbor.Bounds.Y += half;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel next = series.GetDataPoints().GetPoint((int)chain[i]).GetLabel();
                    float distance = next.Bounds.Bottom - current.Bounds.Y;
                    next.Bounds.Y -= distance + spacing;
                    current = next;
                }
                SliceLabel last = series.GetDataPoints().GetPoint((int)chain[chain.Count - 1]).GetLabel();
                // The overflow tests match ArrangeRange: kinds 1 and 4 check the top edge at zero,
                // and kinds 2 and 3 check the plot height.
                if (last.Bounds.Y < 0f)
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int)chain[i]);
                    }
                }
                break;
            }
            case 2:
            {
                PieLabelLayout.SortLabels(series, chain, 0, chain.Count - 1, false);
                SliceLabel current = series.GetDataPoints().GetPoint((int)chain[0]).GetLabel();
                SliceLabel neighbor;
                if ((int)chain[0] != 0)
                {
                    neighbor = points.GetPoint((int)chain[0] - 1).GetLabel();
                }
                else
                {
                    neighbor = points.GetPoint(points.Count - 1).GetLabel();
                }
                if (PieLabelLayout.LabelsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    float gap = Math.Abs(neighbor.Bounds.Bottom - current.Bounds.Y);
                    float half = (gap + spacing) / 2f;
                    if (!neighbor.IsMovable)
                    {
                        current.Bounds.Y += gap + spacing;
                    }
                    else
                    {
                        current.Bounds.Y += half;
                        neighbor.Bounds.Y -= half;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel next = series.GetDataPoints().GetPoint((int)chain[i]).GetLabel();
                    float distance = current.Bounds.Bottom - next.Bounds.Y;
                    next.Bounds.Y += distance + spacing;
                    current = next;
                }
                SliceLabel last = series.GetDataPoints().GetPoint((int)chain[chain.Count - 1]).GetLabel();
                if (last.Bounds.Y > chart.GetPlotHeight())
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int)chain[i]);
                    }
                }
                break;
            }
            case 3:
            {
                PieLabelLayout.SortLabels(series, chain, 0, chain.Count - 1, true);
                SliceLabel current = series.GetDataPoints().GetPoint((int)chain[0]).GetLabel();
                SliceLabel neighbor;
                if ((int)chain[0] != points.Count - 1)
                {
                    neighbor = points.GetPoint((int)chain[0] + 1).GetLabel();
                }
                else
                {
                    neighbor = points.GetPoint(0).GetLabel();
                }
                if (PieLabelLayout.LabelsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    float gap = Math.Abs(neighbor.Bounds.Bottom - current.Bounds.Y);
                    float half = (gap + spacing) / 2f;
                    if (!neighbor.IsMovable)
                    {
                        current.Bounds.Y += gap + spacing;
                    }
                    else
                    {
                        current.Bounds.Y += half;
                        neighbor.Bounds.Y -= half;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel next = series.GetDataPoints().GetPoint((int)chain[i]).GetLabel();
                    float distance = Math.Abs(current.Bounds.Bottom - next.Bounds.Y);
                    next.Bounds.Y += distance + spacing;
                    current = next;
                }
                SliceLabel last = series.GetDataPoints().GetPoint((int)chain[chain.Count - 1]).GetLabel();
                if (last.Bounds.Y > chart.GetPlotHeight())
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int)chain[i]);
                    }
                }
                break;
            }
            case 4:
            {
                PieLabelLayout.SortLabels(series, chain, 0, chain.Count - 1, false);
                SliceLabel current = series.GetDataPoints().GetPoint((int)chain[0]).GetLabel();
                SliceLabel neighbor;
                if ((int)chain[0] != 0)
                {
                    neighbor = points.GetPoint((int)chain[0] - 1).GetLabel();
                }
                else
                {
                    neighbor = points.GetPoint(points.Count - 1).GetLabel();
                }
                if (PieLabelLayout.LabelsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    float gap = Math.Abs(neighbor.Bounds.Y - current.Bounds.Bottom);
                    float half = (gap + spacing) / 2f;
                    if (!neighbor.IsMovable)
                    {
                        current.Bounds.Y -= gap + spacing;
                    }
                    else
                    {
                        current.Bounds.Y -= half;
                        neighbor.Bounds.Y += half;
                    }
                }
                for (int i = 1; i < chain.Count; i++)
                {
                    SliceLabel next = series.GetDataPoints().GetPoint((int)chain[i]).GetLabel();
                    float distance = Math.Abs(current.Bounds.Y - next.Bounds.Bottom);
                    next.Bounds.Y -= distance + spacing;
                    current = next;
                }
                SliceLabel last = series.GetDataPoints().GetPoint((int)chain[chain.Count - 1]).GetLabel();
                if (last.Bounds.Y < 0f)
                {
                    for (int i = 0; i < chain.Count; i++)
                    {
                        overflow.Add((int)chain[i]);
                    }
                }
                break;
            }
            default:
                break;
        }
        // The remaining kinds continue in ArrangeRange with the same overflow list, so every
        // chain's overflow indices end up in one list.
        PieLabelLayout.ArrangeRange(series, pending, innerBounds, outerBounds, overflow);
    }
}
