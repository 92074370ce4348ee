/*
 * Takes pie label indices off a pending list one group at a time and stacks each group's label
 * rectangles apart, with aemt as the gap. A group is the first pending label plus every other
 * pending label with the same amgw value. Values 1 and 4 stack upward and values 2 and 3 stack
 * downward. First the group's first label is pushed clear of its neighbouring point's label, with
 * indices wrapping around the point collection. A group whose last label ends past the top or
 * bottom limit has all its indices appended to overflow, and pending is left empty when the work
 * ends.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieLabelLayout
{
    #region ArrangeLabelGroups

    /// <summary>
    /// Moves the labels of each group of pending labels apart so that neighbouring
    /// labels do not overlap. Groups pushed outside the chart are added to the overflow list.
    /// </summary>
    /// <param name="series">series holding the labels</param>
    /// <param name="pending">indices of the labels still to be arranged</param>
    /// <param name="area">first layout rectangle, passed on unchanged</param>
    /// <param name="bounds">second layout rectangle, passed on unchanged</param>
    /// <param name="overflow">receives the indices of the labels that left the chart</param>
    private static void ArrangeLabelGroups(ChartSeries2 series, ArrayList pending,
        Rectangle area, Rectangle bounds, ArrayList overflow)
    {
        ArrangeRemainingGroups(series, pending, area, bounds, overflow);
    }

    /// <summary>
    /// Handles one group per call and then recurses on what is left. Each call removes at least the
    /// first pending index, so the recursion ends after one level per group.
    /// </summary>
    private static void ArrangeRemainingGroups(ChartSeries2 series, ArrayList pending,
        Rectangle area, Rectangle bounds, ArrayList overflow)
    {
        ChartModel chart = series.avkb();
        if (pending.Count < 1)
            return;

        float spacing = aemt;
        DataPointCollection2 points = series.avkj();
        int firstIndex = (int)pending[0];
        DataLabel first = points.aeoa(firstIndex).amia();
        // The first index leaves pending here, so CollectLabelsAtSamePosition below compares only
        // the other labels against it.
        pending.RemoveAt(0);
        ArrayList group = new ArrayList();
        group.Add(firstIndex);
        CollectLabelsAtSamePosition(series, group, pending, first);

        DataLabel current;
        DataLabel neighbour;
        DataLabel last;
        // Values 1 and 4 stack upward and test against 0, while values 2 and 3 stack downward and
        // test against the chart limit. Any other value leaves the group's labels unmoved and
        // unreported, though they are still removed from pending.
        switch (first.amgw())
        {
            case 1:
                // aemu runs over the whole range 0 to Count-1 before the walk, with true here and
                // in case 3, and with false in cases 2 and 4. The group is then read in its
                // resulting order, so group[0] need not be the index first taken from pending.
                aemu(series, group, 0, group.Count - 1, true);
                current = series.avkj().aeoa((int)group[0]).amia();
                // The neighbour is the next point, and the last point wraps around to point 0.
                if ((int)group[0] != points.Count - 1)
                    neighbour = points.aeoa((int)group[0] + 1).amia();
                else
                    neighbour = points.aeoa(0).amia();

                if (aemu(current.amgk, neighbour.amgk, spacing))
                {
                    float gap = Math.Abs(neighbour.amgk.Y - current.amgk.Bottom);
                    // Splitting gap plus spacing in half widens the separation by gap + spacing in
                    // total. For example, gap 4 and spacing 2 move current up 3 and neighbour down
                    // 3.
                    float half = (gap + spacing) / 2f;
                    if (neighbour.amgr)
                    {
                        current.amgk.Y -= half;
                        neighbour.amgk.Y += half;
                    }
                    else
                    {
                        // When the neighbour's amgr flag is false, only the current label moves,
                        // by the full gap + spacing.
                        current.amgk.Y -= gap + spacing;
                    }
                }

                for (int index = 1; index < group.Count; index++)
                {
                    DataLabel next = series.avkj().aeoa((int)group[index]).amia();
                    // Shifting next up by this distance plus spacing puts its bottom exactly
                    // spacing above current's top. With current.Y 100, next.Y 95, height 10 and
                    // spacing 2, distance is 5, so next.Y becomes 88 and its bottom 98.
                    float distance = next.amgk.Bottom - current.amgk.Y;
                    next.amgk.Y -= distance + spacing;
                    current = next;
                }

                last = series.avkj().aeoa((int)group[group.Count - 1]).amia();
                // Only the last, outermost label is tested. If its top lies above 0, every index
                // of the group is reported, not just that one.
                if (last.amgk.Y < 0f)
                {
                    for (int index = 0; index < group.Count; index++)
                        overflow.Add((int)group[index]);
                }
                break;

            case 2:
                aemu(series, group, 0, group.Count - 1, false);
                current = series.avkj().aeoa((int)group[0]).amia();
                // Here the neighbour is the previous point, and point 0 wraps around to the last
                // point.
                if ((int)group[0] != 0)
                    neighbour = points.aeoa((int)group[0] - 1).amia();
                else
                    neighbour = points.aeoa(points.Count - 1).amia();

                if (aemu(current.amgk, neighbour.amgk, spacing))
                {
                    float gap = Math.Abs(neighbour.amgk.Bottom - current.amgk.Y);
                    float half = (gap + spacing) / 2f;
                    if (neighbour.amgr)
                    {
                        current.amgk.Y += half;
                        neighbour.amgk.Y -= half;
                    }
                    else
                    {
                        current.amgk.Y += gap + spacing;
                    }
                }

                for (int index = 1; index < group.Count; index++)
                {
                    DataLabel next = series.avkj().aeoa((int)group[index]).amia();
                    // This mirrors the upward walk: next.Y ends at current.Bottom + spacing, so
                    // each label sits just below the one before.
                    float distance = current.amgk.Bottom - next.amgk.Y;
                    next.amgk.Y += distance + spacing;
                    current = next;
                }

                last = series.avkj().aeoa((int)group[group.Count - 1]).amia();
                // The downward cases compare the last label's top with the value from
                // chart.__nc6f3ac57944a531490cd3990 instead of with 0.
                if (last.amgk.Y > chart.__nc6f3ac57944a531490cd3990())
                {
                    for (int index = 0; index < group.Count; index++)
                        overflow.Add((int)group[index]);
                }
                break;

            case 3:
                aemu(series, group, 0, group.Count - 1, true);
                current = series.avkj().aeoa((int)group[0]).amia();
                if ((int)group[0] != points.Count - 1)
                    neighbour = points.aeoa((int)group[0] + 1).amia();
                else
                    neighbour = points.aeoa(0).amia();

                if (aemu(current.amgk, neighbour.amgk, spacing))
                {
                    float gap = Math.Abs(neighbour.amgk.Bottom - current.amgk.Y);
                    float half = (gap + spacing) / 2f;
                    if (neighbour.amgr)
                    {
                        current.amgk.Y += half;
                        neighbour.amgk.Y -= half;
                    }
                    else
                    {
                        current.amgk.Y += gap + spacing;
                    }
                }

                for (int index = 1; index < group.Count; index++)
                {
                    DataLabel next = series.avkj().aeoa((int)group[index]).amia();
                    // Math.Abs keeps the shift non-negative, so next only moves down. When next.Y
                    // is above current.Bottom, it ends at current.Bottom + spacing.
                    float distance = Math.Abs(current.amgk.Bottom - next.amgk.Y);
                    next.amgk.Y += distance + spacing;
                    current = next;
                }

                last = series.avkj().aeoa((int)group[group.Count - 1]).amia();
                if (last.amgk.Y > chart.__nc6f3ac57944a531490cd3990())
                {
                    for (int index = 0; index < group.Count; index++)
                        overflow.Add((int)group[index]);
                }
                break;

            case 4:
                aemu(series, group, 0, group.Count - 1, false);
                current = series.avkj().aeoa((int)group[0]).amia();
                if ((int)group[0] != 0)
                    neighbour = points.aeoa((int)group[0] - 1).amia();
                else
                    neighbour = points.aeoa(points.Count - 1).amia();

                if (aemu(current.amgk, neighbour.amgk, spacing))
                {
                    float gap = Math.Abs(neighbour.amgk.Y - current.amgk.Bottom);
                    float half = (gap + spacing) / 2f;
                    if (neighbour.amgr)
                    {
                        current.amgk.Y -= half;
                        neighbour.amgk.Y += half;
                    }
                    else
                    {
                        current.amgk.Y -= gap + spacing;
                    }
                }

                for (int index = 1; index < group.Count; index++)
                {
                    DataLabel next = series.avkj().aeoa((int)group[index]).amia();
                    // Math.Abs likewise keeps this shift non-negative, so next only moves up. When
                    // next's bottom is below current.Y, it ends at current.Y - spacing.
                    float distance = Math.Abs(current.amgk.Y - next.amgk.Bottom);
                    next.amgk.Y -= distance + spacing;
                    current = next;
                }

                last = series.avkj().aeoa((int)group[group.Count - 1]).amia();
                if (last.amgk.Y < 0f)
                {
                    for (int index = 0; index < group.Count; index++)
                        overflow.Add((int)group[index]);
                }
                break;

            default:
                break;
        }

        // The tail call handles the next group on the shrunken pending list, and overflow keeps
        // collecting across calls.
        ArrangeRemainingGroups(series, pending, area, bounds, overflow);
    }

    #endregion

    #region Grouping

    /// <summary>
    /// Moves every label of <paramref name="remaining"/> that has the same position as
    /// <paramref name="reference"/> into <paramref name="group"/>.
    /// </summary>
    private static ArrayList CollectLabelsAtSamePosition(ChartSeries2 series, ArrayList group,
        ArrayList remaining, DataLabel reference)
    {
        // Collected indices are removed from remaining, so the caller's pending list shrinks by
        // the whole group.
        for (int index = 0; index < remaining.Count; index++)
        {
            DataLabel label = series.avkj().aeoa((int)remaining[index]).amia();
            if (label.amgw() == reference.amgw())
            {
                group.Add(remaining[index]);
                remaining.RemoveAt(index);
                // Stepping back after RemoveAt stops the element that shifted into this slot from
                // being skipped. With remaining [5, 7, 9] and 7 matching, 9 is checked next at the
                // same index.
                index--;
            }
        }
        return group;
    }

    /// <summary>
    /// Splits the given label indices into four lists by the position of their labels.
    /// </summary>
    private static object[] SplitByPosition(ChartSeries2 series, ArrayList labels)
    {
        // Slot k holds the labels whose amgw value is k + 1.
        object[] groups = new object[4];
        groups[0] = new ArrayList();
        groups[1] = new ArrayList();
        groups[2] = new ArrayList();
        groups[3] = new ArrayList();

        for (int index = 0; index < labels.Count; index++)
        {
            DataLabel label = series.avkj().aeoa((int)labels[index]).amia();
            int position = label.amgw();

            switch (position)
            {
                case 1:
                    ((ArrayList)groups[0]).Add(labels[index]);
                    break;
                case 2:
                    ((ArrayList)groups[1]).Add(labels[index]);
                    break;
                case 3:
                    ((ArrayList)groups[2]).Add(labels[index]);
                    break;
                case 4:
                    ((ArrayList)groups[3]).Add(labels[index]);
                    break;
                // Labels with any other value are left out of all four lists.
                default:
                    break;
            }
        }

        return groups;
    }

    #endregion
}
