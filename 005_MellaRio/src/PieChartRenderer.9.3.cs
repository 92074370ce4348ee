/*
 * Lays out best-fit pie-slice data labels and their leader lines by changing each label's Bounds,
 * LeaderStart, LeaderEnd and IsAdjusted in place through the series' points. A label whose
 * LeaderEnd is still empty counts as unplaced: it is set on a circle around its anchor, and a
 * short horizontal leader is drawn from the middle of its edge nearest the pie. Labels are grouped
 * by quadrant by point index, then each group is stacked vertically so no two labels overlap. Any
 * group whose last label ends up past the top or bottom of the chart goes back to its original
 * bounds and loses its leader line.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// For a left-side label the leader starts at the middle of the right edge and runs distance
    /// further right; right-side labels mirror this from the left edge. Example: Bounds X=10, Y=20,
    /// W=40, H=10 with distance 5 on the left gives start (50,25) and end (55,25).
    /// </summary>
    private static void InitializeLeaderLines(DataSeries series, double size)
    {
        NodeList points = series.GetPoints();
        double distance = size * PaddingFactor;
        // A series without data labels leaves every label untouched, even though points and
        // distance were already computed.
        if (!series.HasDataLabels())
        {
            return;
        }

        for (int index = 0; index < points.Count; index++)
        {
            if (points.GetItem(index).GetLabel().GetPosition() != LabelPosition.BestFit)
            {
                continue;
            }

            DataPoint3 point = points.GetItem(index);
            SliceLabel label = point.GetLabel();
            // IsAdjusted is set even when the leader already exists, so ResolveNextGroup treats
            // the label as movable when it is the overlapping neighbour.
            label.IsAdjusted = true;
            // A non-empty LeaderEnd means the label was placed earlier, so its position is kept.
            if (!label.LeaderEnd.IsEmpty)
            {
                continue;
            }

            if (label.IsLeftSide())
            {
                label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                label.LeaderEnd = new PointF(label.Bounds.Right + (float)distance, label.LeaderStart.Y);
            }
            else
            {
                label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                label.LeaderEnd = new PointF(label.Bounds.X - (float)distance, label.LeaderStart.Y);
            }
        }
    }

    /// <summary>
    /// groups holds ArrayLists of point indices. Because radius equals gap, the label's near edge
    /// sits gap plus gap scaled by |cos| of its angle away horizontally, and its centre sits gap
    /// scaled by |sin| away vertically. Example: gap 4 at angle 0 on the left gives X = Anchor.X -
    /// Width - 8 and a centre at Anchor.Y.
    /// </summary>
    private static void PositionLabelGroups(DataSeries series, double size, ArrayList groups)
    {
        double gap = size * PaddingFactor;
        double radius = gap;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            ArrayList group = (ArrayList)groups[groupIndex];
            for (int i = 0; i < group.Count; i++)
            {
                DataPoint3 point = series.GetPoints().GetItem((int)group[i]);
                SliceLabel label = point.GetLabel();
                label.IsAdjusted = true;
                if (!label.LeaderEnd.IsEmpty)
                {
                    continue;
                }

                // Left-side labels grow away from the anchor, so their width is subtracted as well
                // as the offsets.
                if (label.IsLeftSide())
                {
                    label.Bounds.X = (float)(label.Anchor.X - label.Bounds.Width - gap -
                                             radius * Math.Abs(Math.Cos(label.Angle)));
                }
                else
                {
                    label.Bounds.X = (float)(label.Anchor.X + gap + radius * Math.Abs(Math.Cos(label.Angle)));
                }

                // Screen Y grows downward, so lower-half labels add the vertical offset and
                // upper-half labels subtract it, each then centred by half the height.
                if (label.IsLowerHalf())
                {
                    label.Bounds.Y = (float)(label.Anchor.Y + radius * Math.Abs(Math.Sin(label.Angle)) -
                                             label.Bounds.Height / 2f);
                }
                else
                {
                    label.Bounds.Y = (float)(label.Anchor.Y - radius * Math.Abs(Math.Sin(label.Angle)) -
                                             label.Bounds.Height / 2f);
                }

                // The leader is rebuilt from the new bounds with the same geometry as
                // InitializeLeaderLines.
                if (label.IsLeftSide())
                {
                    label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                    label.LeaderEnd = new PointF(label.Bounds.Right + (float)gap, label.LeaderStart.Y);
                }
                else
                {
                    label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                    label.LeaderEnd = new PointF(label.Bounds.X - (float)gap, label.LeaderStart.Y);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds leaders for every grouped label not listed in skipped. Unlike the other passes it
    /// ignores LeaderEnd and overwrites existing leaders.
    /// </summary>
    private static void UpdateLeaderLines(DataSeries series, double size, ArrayList groups, ArrayList skipped)
    {
        double gap = size * PaddingFactor;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            ArrayList group = (ArrayList)groups[groupIndex];
            for (int i = 0; i < group.Count; i++)
            {
                // A linear search through skipped; found only equals skipped.Count when the index
                // is absent.
                int found = 0;
                while (found < skipped.Count && (int)group[i] != (int)skipped[found])
                {
                    found++;
                }

                if (found != skipped.Count)
                {
                    continue;
                }

                DataPoint3 point = series.GetPoints().GetItem((int)group[i]);
                SliceLabel label = point.GetLabel();
                if (label.IsLeftSide())
                {
                    label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2f);
                    label.LeaderEnd = new PointF(label.Bounds.Right + (float)gap, label.LeaderStart.Y);
                }
                else
                {
                    label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2f);
                    label.LeaderEnd = new PointF(label.Bounds.X - (float)gap, label.LeaderStart.Y);
                }
            }
        }
    }

    /// <summary>
    /// ResolveNextGroup removes indices from each list it is given, so the inner lists of groups
    /// are consumed by this call. Labels collected in outOfBounds are then restored, and their
    /// empty leader points leave them with no leader line.
    /// </summary>
    private static void ResolveOverlaps(DataSeries series, ArrayList groups, Rectangle plotArea, Rectangle chartArea, ArrayList outOfBounds)
    {
        for (int i = 0; i < groups.Count; i++)
        {
            ArrayList pending = (ArrayList)groups[i];
            ResolveNextGroup(series, pending, plotArea, chartArea, outOfBounds);
        }

        for (int i = 0; i < outOfBounds.Count; i++)
        {
            SliceLabel label = series.GetPoints().GetItem((int)outOfBounds[i]).GetLabel();
            label.Bounds = label.OriginalBounds;
            label.LeaderStart = PointF.Empty;
            label.LeaderEnd = PointF.Empty;
        }
    }

    /// <summary>
    /// Takes the first pending index and pulls every pending label in the same quadrant into one
    /// group. It reorders that group, pushes its first label off the adjacent slice's label, and
    /// stacks the rest. It then checks the last label against the chart edge and recurses on what
    /// remains. Each call shrinks pending, so the recursion ends after one call per quadrant run.
    /// </summary>
    private static void ResolveNextGroup(DataSeries series, ArrayList pending, Rectangle plotArea, Rectangle chartArea, ArrayList outOfBounds)
    {
        ChartModel model = series.GetModel();
        if (pending.Count < 1)
        {
            return;
        }

        // FontScale serves as the minimum vertical gap kept between stacked labels.
        float spacing = FontScale;
        NodeList points = series.GetPoints();
        int firstIndex = (int)pending[0];
        SliceLabel first = points.GetItem(firstIndex).GetLabel();
        // The first index is removed before the scan so it cannot be added to the group twice.
        pending.RemoveAt(0);
        ArrayList group = new ArrayList();
        group.Add(firstIndex);
        TakeSameQuadrant(series, group, pending, first);

        SliceLabel current;
        SliceLabel neighbor;
        SliceLabel last;
        // Quadrants 1 and 4 stack upward and flag groups whose last top is above 0. Quadrants 2
        // and 3 stack downward and compare the last top with the model height. Quadrants 1 and 3
        // reorder with true, 2 and 4 with false.
        switch (first.GetQuadrant())
        {
            case 1:
                ReorderRange(series, group, 0, group.Count - 1, true);
                current = series.GetPoints().GetItem((int)group[0]).GetLabel();
                // The neighbour is the next point's label, wrapping from the last index to 0.
                // Cases 2 and 4 use the previous point, wrapping from 0 to the last.
                neighbor = (int)group[0] != points.Count - 1
                    ? points.GetItem((int)group[0] + 1).GetLabel()
                    : points.GetItem(0).GetLabel();
                // Example: current bottom 50, neighbour top 46, spacing 2 gives overlap 4 and half
                // 3. If the neighbour was adjusted, both move 3 and end 2 apart; otherwise only
                // current moves up 6, to bottom 44.
                if (RectsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    float overlap = Math.Abs(neighbor.Bounds.Y - current.Bounds.Bottom);
                    float half = (overlap + spacing) / 2f;
                    if (neighbor.IsAdjusted)
                    {
                        current.Bounds.Y -= half;
                        neighbor.Bounds.Y += half;
                    }
                    else
                    {
                        current.Bounds.Y -= overlap + spacing;
                    }
                }

                // Each label is placed so its bottom sits spacing above the previous label's top.
                // Example: previous top 40, next bottom 45, spacing 2 moves next up 7, to bottom
                // 38. A label already higher is pulled down to the same spot.
                for (int i = 1; i < group.Count; i++)
                {
                    SliceLabel next = series.GetPoints().GetItem((int)group[i]).GetLabel();
                    float distance = next.Bounds.Bottom - current.Bounds.Y;
                    next.Bounds.Y -= distance + spacing;
                    current = next;
                }

                last = series.GetPoints().GetItem((int)group[group.Count - 1]).GetLabel();
                // Only the last, outermost label is checked, and the whole group is flagged when
                // its top leaves the chart.
                if (last.Bounds.Y < 0f)
                {
                    for (int i = 0; i < group.Count; i++)
                    {
                        outOfBounds.Add((int)group[i]);
                    }
                }

                break;
            case 2:
                ReorderRange(series, group, 0, group.Count - 1, false);
                current = series.GetPoints().GetItem((int)group[0]).GetLabel();
                neighbor = (int)group[0] != 0
                    ? points.GetItem((int)group[0] - 1).GetLabel()
                    : points.GetItem(points.Count - 1).GetLabel();
                if (RectsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    float overlap = Math.Abs(neighbor.Bounds.Bottom - current.Bounds.Y);
                    float half = (overlap + spacing) / 2f;
                    if (neighbor.IsAdjusted)
                    {
                        current.Bounds.Y += half;
                        neighbor.Bounds.Y -= half;
                    }
                    else
                    {
                        current.Bounds.Y += overlap + spacing;
                    }
                }

                for (int i = 1; i < group.Count; i++)
                {
                    SliceLabel next = series.GetPoints().GetItem((int)group[i]).GetLabel();
                    // This places each label's top at the previous label's bottom plus spacing,
                    // whichever side it started on.
                    float distance = current.Bounds.Bottom - next.Bounds.Y;
                    next.Bounds.Y += distance + spacing;
                    current = next;
                }

                last = series.GetPoints().GetItem((int)group[group.Count - 1]).GetLabel();
                // Only the top edge is compared, so a label whose bottom alone crosses the height
                // stays.
                if (last.Bounds.Y > model.GetHeight())
                {
                    for (int i = 0; i < group.Count; i++)
                    {
                        outOfBounds.Add((int)group[i]);
                    }
                }

                break;
            case 3:
                ReorderRange(series, group, 0, group.Count - 1, true);
                current = series.GetPoints().GetItem((int)group[0]).GetLabel();
                neighbor = (int)group[0] != points.Count - 1
                    ? points.GetItem((int)group[0] + 1).GetLabel()
                    : points.GetItem(0).GetLabel();
                if (RectsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    float overlap = Math.Abs(neighbor.Bounds.Bottom - current.Bounds.Y);
                    float half = (overlap + spacing) / 2f;
                    if (neighbor.IsAdjusted)
                    {
                        current.Bounds.Y += half;
                        neighbor.Bounds.Y -= half;
                    }
                    else
                    {
                        current.Bounds.Y += overlap + spacing;
                    }
                }

                for (int i = 1; i < group.Count; i++)
                {
                    SliceLabel next = series.GetPoints().GetItem((int)group[i]).GetLabel();
                    // Because of the absolute value, a label already below the previous bottom by
                    // d moves down a further d plus spacing rather than being pulled up.
                    float distance = Math.Abs(current.Bounds.Bottom - next.Bounds.Y);
                    next.Bounds.Y += distance + spacing;
                    current = next;
                }

                last = series.GetPoints().GetItem((int)group[group.Count - 1]).GetLabel();
                if (last.Bounds.Y > model.GetHeight())
                {
                    for (int i = 0; i < group.Count; i++)
                    {
                        outOfBounds.Add((int)group[i]);
                    }
                }

                break;
            case 4:
                ReorderRange(series, group, 0, group.Count - 1, false);
                current = series.GetPoints().GetItem((int)group[0]).GetLabel();
                neighbor = (int)group[0] != 0
                    ? points.GetItem((int)group[0] - 1).GetLabel()
                    : points.GetItem(points.Count - 1).GetLabel();
                if (RectsOverlap(current.Bounds, neighbor.Bounds, spacing))
                {
                    float overlap = Math.Abs(neighbor.Bounds.Y - current.Bounds.Bottom);
                    float half = (overlap + spacing) / 2f;
                    if (neighbor.IsAdjusted)
                    {
                        current.Bounds.Y -= half;
                        neighbor.Bounds.Y += half;
                    }
                    else
                    {
                        current.Bounds.Y -= overlap + spacing;
                    }
                }

                for (int i = 1; i < group.Count; i++)
                {
                    SliceLabel next = series.GetPoints().GetItem((int)group[i]).GetLabel();
                    // Same absolute distance as quadrant 3, mirrored upward.
                    float distance = Math.Abs(current.Bounds.Y - next.Bounds.Bottom);
                    next.Bounds.Y -= distance + spacing;
                    current = next;
                }

                last = series.GetPoints().GetItem((int)group[group.Count - 1]).GetLabel();
                if (last.Bounds.Y < 0f)
                {
                    for (int i = 0; i < group.Count; i++)
                    {
                        outOfBounds.Add((int)group[i]);
                    }
                }

                break;
        }

        // Recurses on the remaining indices; an empty list ends at the guard above.
        ResolveNextGroup(series, pending, plotArea, chartArea, outOfBounds);
    }

    /// <summary>
    /// Moves matching indices from pending into group, keeping their order. i is stepped back after
    /// each RemoveAt so the element shifted into slot i is still checked. It returns the same group
    /// list it was given.
    /// </summary>
    private static ArrayList TakeSameQuadrant(DataSeries series, ArrayList group, ArrayList pending, SliceLabel reference)
    {
        for (int i = 0; i < pending.Count; i++)
        {
            SliceLabel label = series.GetPoints().GetItem((int)pending[i]).GetLabel();
            if (label.GetQuadrant() == reference.GetQuadrant())
            {
                group.Add(pending[i]);
                pending.RemoveAt(i);
                i--;
            }
        }

        return group;
    }

    /// <summary>
    /// Returns four lists in quadrant order, slot 0 holding quadrant 1. Indices whose label reports
    /// a quadrant outside 1 to 4 match no case and are dropped.
    /// </summary>
    private static object[] GroupByQuadrant(DataSeries series, ArrayList indices)
    {
        object[] quadrants = new object[4];
        quadrants[0] = new ArrayList();
        quadrants[1] = new ArrayList();
        quadrants[2] = new ArrayList();
        quadrants[3] = new ArrayList();

        for (int i = 0; i < indices.Count; i++)
        {
            SliceLabel label = series.GetPoints().GetItem((int)indices[i]).GetLabel();

            switch (label.GetQuadrant())
            {
                case 1:
                    ((ArrayList)quadrants[0]).Add(indices[i]);
                    break;
                case 2:
                    ((ArrayList)quadrants[1]).Add(indices[i]);
                    break;
                case 3:
                    ((ArrayList)quadrants[2]).Add(indices[i]);
                    break;
                case 4:
                    ((ArrayList)quadrants[3]).Add(indices[i]);
                    break;
            }
        }

        return quadrants;
    }
}
