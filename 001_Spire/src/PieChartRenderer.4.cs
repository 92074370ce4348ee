/*
 * Spreads apart the vertical bounds (amla) of a series' points so that points sharing the same
 * amlm() value sit a fixed gap apart, then puts back any point pushed out of range. ResetGroups
 * hands each group list to ArrangeGroup. ArrangeGroup takes every index sharing the first index's
 * amlm() value through CollectRowMates, shifts those points up or down, and recurses on what is
 * left, so the group lists are emptied. Indexes whose last point lands above 0 or below the
 * model's limit go into a shared overflow list, and ResetGroups then restores amla from amlb for
 * them. PartitionByRow sorts indexes into four lists by the same amlm() values 1 to 4.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Each group list is emptied by ArrangeGroup. The overflow list is filled by every group and
    /// only read after all groups are arranged.
    /// </summary>
    private static void ResetGroups(ChartSeries2 series, ArrayList groups, Rectangle plotArea, Rectangle chartArea, ArrayList overflow)
    {
        for (int i = 0; i < groups.Count; i++)
        {
            ArrayList group = (ArrayList) groups[i];
            ArrangeGroup(series, group, plotArea, chartArea, overflow);
        }
        // An index added twice just repeats the same restore. Copying amlb over amla undoes every
        // shift ArrangeGroup made to that point.
        for (int j = 0; j < overflow.Count; j++)
        {
            BoundsHolder holder = series.axuv().ahyk((int) overflow[j]).ajuf();
            holder.amla = holder.amlb;
            holder.amlf = PointF.Empty;
            holder.amle = PointF.Empty;
        }
    }

    /// <summary>
    /// Handles one amlm() value per call, then calls itself on the indexes left over. The depth is
    /// at most one more than the number of distinct amlm() values in the list.
    /// </summary>
    private static void ArrangeGroup(ChartSeries2 series, ArrayList indexes, Rectangle plotArea, Rectangle chartArea, ArrayList overflow)
    {
        ChartModel2 model = series.axun();
        // An empty list ends the recursion.
        if (indexes.Count < 1)
        {
            return;
        }
        float gap = Gap;
        PointCollection points = series.axuv();
        int index = (int) indexes[0];
        BoundsHolder slide = points.ahyk(index).ajuf();
        // Removing the first index before CollectRowMates keeps it from being matched against
        // itself. Afterwards, indexes holds only other amlm() values.
        indexes.RemoveAt(0);
        ArrayList childSlideIndexes = new ArrayList();
        childSlideIndexes.Add(index);
        CollectRowMates(series, childSlideIndexes, indexes, slide);
        // Values 1 and 4 shift points upward and values 2 and 3 shift them downward. Any other
        // value changes nothing, but its indexes are still consumed.
        int slideType = slide.amlm();
        BoundsHolder slide1;
        BoundsHolder slide2;
        BoundsHolder last;
        float distance;
        float half;
        switch (slideType)
        {
            case 1:
                // Cases 1 and 3 pass true and check the point after the first index. Cases 2 and 4
                // pass false and check the point before it.
                fey(series, childSlideIndexes, 0, childSlideIndexes.Count - 1, true);
                slide1 = series.axuv().ahyk((int) childSlideIndexes[0]).ajuf();
                // The point list is treated as a ring, so the last point's neighbour is point 0.
                if (((int) childSlideIndexes[0]) != points.Count - 1)
                {
                    slide2 = points.ahyk((int) childSlideIndexes[0] + 1).ajuf();
                }
                else
                {
                    slide2 = points.ahyk(0).ajuf();
                }
                // Example with gap 4, slide1 Y 50 and height 20 (Bottom 70), and slide2 Y 60:
                // distance is 10 and half is 7. Split moves slide1 to 43 (Bottom 63) and slide2 to
                // 67, exactly 4 apart.
                if (fey(slide1.amla, slide2.amla, gap))
                {
                    distance = Math.Abs(slide2.amla.Y - slide1.amla.Bottom);
                    half = (distance + gap) / 2f;
                    // When amlh is false, slide2 stays fixed and slide1 takes the whole shift of
                    // 14, ending at Y 36 with Bottom 56.
                    if (!slide2.amlh)
                    {
                        slide1.amla.Y -= distance + gap;
                    }
                    else
                    {
                        slide1.amla.Y -= half;
                        slide2.amla.Y += half;
                    }
                }
                // Each point is stacked above the one before it. With slide1 Y 36 and next Y 30,
                // height 20: distance is 14 and next.Y becomes 12, Bottom 32, leaving a gap of 4.
                // Math.Abs keeps the shift upward whichever way the two edges compare.
                for (int n = 1; n < childSlideIndexes.Count; n++)
                {
                    BoundsHolder next = series.axuv().ahyk((int) childSlideIndexes[n]).ajuf();
                    distance = Math.Abs(slide1.amla.Y - next.amla.Bottom);
                    next.amla.Y -= distance + gap;
                    slide1 = next;
                }
                last = series.axuv().ahyk((int) childSlideIndexes[childSlideIndexes.Count - 1]).ajuf();
                // Only the last, highest point is checked, but if it is above 0 the whole set goes
                // into overflow.
                if (last.amla.Y < 0f)
                {
                    for (int n = 0; n < childSlideIndexes.Count; n++)
                    {
                        overflow.Add((int) childSlideIndexes[n]);
                    }
                }
                break;

            case 2:
                fey(series, childSlideIndexes, 0, childSlideIndexes.Count - 1, false);
                slide1 = series.axuv().ahyk((int) childSlideIndexes[0]).ajuf();
                // The mirror image of case 1: the neighbour is the previous point, wrapping to the
                // last point when the index is 0.
                if (((int) childSlideIndexes[0]) != 0)
                {
                    slide2 = points.ahyk((int) childSlideIndexes[0] - 1).ajuf();
                }
                else
                {
                    slide2 = points.ahyk(points.Count - 1).ajuf();
                }
                // Here slide1 moves down by distance plus gap, or by half of that when amlh splits
                // the shift with slide2 moving up.
                if (fey(slide1.amla, slide2.amla, gap))
                {
                    distance = Math.Abs(slide2.amla.Bottom - slide1.amla.Y);
                    half = (distance + gap) / 2f;
                    if (!slide2.amlh)
                    {
                        slide1.amla.Y += distance + gap;
                    }
                    else
                    {
                        slide1.amla.Y += half;
                        slide2.amla.Y -= half;
                    }
                }
                // Each following point is pushed below the one before, so its Y ends up at the
                // earlier point's Bottom plus gap when the two overlap.
                for (int n = 1; n < childSlideIndexes.Count; n++)
                {
                    BoundsHolder next = series.axuv().ahyk((int) childSlideIndexes[n]).ajuf();
                    distance = Math.Abs(slide1.amla.Bottom - next.amla.Y);
                    next.amla.Y += distance + gap;
                    slide1 = next;
                }
                last = series.axuv().ahyk((int) childSlideIndexes[childSlideIndexes.Count - 1]).ajuf();
                // A downward set overflows when its last point's Y passes the value the model
                // returns.
                if (last.amla.Y > model.__n6b86b273ff34fce19d6b804e())
                {
                    for (int n = 0; n < childSlideIndexes.Count; n++)
                    {
                        overflow.Add((int) childSlideIndexes[n]);
                    }
                }
                break;

            // Uses the same following neighbour as case 1 but pushes downward, with the same
            // overflow test as case 2.
            case 3:
                fey(series, childSlideIndexes, 0, childSlideIndexes.Count - 1, true);
                slide1 = series.axuv().ahyk((int) childSlideIndexes[0]).ajuf();
                if (((int) childSlideIndexes[0]) != points.Count - 1)
                {
                    slide2 = points.ahyk((int) childSlideIndexes[0] + 1).ajuf();
                }
                else
                {
                    slide2 = points.ahyk(0).ajuf();
                }
                if (fey(slide1.amla, slide2.amla, gap))
                {
                    distance = Math.Abs(slide2.amla.Bottom - slide1.amla.Y);
                    half = (distance + gap) / 2f;
                    if (!slide2.amlh)
                    {
                        slide1.amla.Y += distance + gap;
                    }
                    else
                    {
                        slide1.amla.Y += half;
                        slide2.amla.Y -= half;
                    }
                }
                for (int n = 1; n < childSlideIndexes.Count; n++)
                {
                    BoundsHolder next = series.axuv().ahyk((int) childSlideIndexes[n]).ajuf();
                    distance = Math.Abs(slide1.amla.Bottom - next.amla.Y);
                    next.amla.Y += distance + gap;
                    slide1 = next;
                }
                last = series.axuv().ahyk((int) childSlideIndexes[childSlideIndexes.Count - 1]).ajuf();
                if (last.amla.Y > model.__n6b86b273ff34fce19d6b804e())
                {
                    for (int n = 0; n < childSlideIndexes.Count; n++)
                    {
                        overflow.Add((int) childSlideIndexes[n]);
                    }
                }
                break;

            // Uses the same preceding neighbour as case 2 but pushes upward, with the same
            // overflow test as case 1.
            case 4:
                fey(series, childSlideIndexes, 0, childSlideIndexes.Count - 1, false);
                slide1 = series.axuv().ahyk((int) childSlideIndexes[0]).ajuf();
                if (((int) childSlideIndexes[0]) != 0)
                {
                    slide2 = points.ahyk((int) childSlideIndexes[0] - 1).ajuf();
                }
                else
                {
                    slide2 = points.ahyk(points.Count - 1).ajuf();
                }
                if (fey(slide1.amla, slide2.amla, gap))
                {
                    distance = Math.Abs(slide2.amla.Y - slide1.amla.Bottom);
                    half = (distance + gap) / 2f;
                    if (!slide2.amlh)
                    {
                        slide1.amla.Y -= distance + gap;
                    }
                    else
                    {
                        slide1.amla.Y -= half;
                        slide2.amla.Y += half;
                    }
                }
                for (int n = 1; n < childSlideIndexes.Count; n++)
                {
                    BoundsHolder next = series.axuv().ahyk((int) childSlideIndexes[n]).ajuf();
                    distance = Math.Abs(slide1.amla.Y - next.amla.Bottom);
                    next.amla.Y -= distance + gap;
                    slide1 = next;
                }
                last = series.axuv().ahyk((int) childSlideIndexes[childSlideIndexes.Count - 1]).ajuf();
                if (last.amla.Y < 0f)
                {
                    for (int n = 0; n < childSlideIndexes.Count; n++)
                    {
                        overflow.Add((int) childSlideIndexes[n]);
                    }
                }
                break;

            default:
                break;
        }
        // What remains in indexes holds only amlm() values not handled yet.
        ArrangeGroup(series, indexes, plotArea, chartArea, overflow);
    }

    /// <summary>
    /// Indexes keep their input order inside each of the four lists. Slot 0 holds value 1, slot 3
    /// holds value 4, and other values are dropped.
    /// </summary>
    private static object[] PartitionByRow(ChartSeries2 series, ArrayList indexes)
    {
        object[] objArray = new object[] { new ArrayList(), new ArrayList(), new ArrayList(), new ArrayList() };
        for (int i = 0; i < indexes.Count; i++)
        {
            BoundsHolder holder = series.axuv().ahyk((int) indexes[i]).ajuf();
            int row = holder.amlm();
            switch (row)
            {
                case 1:
                    ((ArrayList) objArray[0]).Add(indexes[i]);
                    break;

                case 2:
                    ((ArrayList) objArray[1]).Add(indexes[i]);
                    break;

                case 3:
                    ((ArrayList) objArray[2]).Add(indexes[i]);
                    break;

                case 4:
                    ((ArrayList) objArray[3]).Add(indexes[i]);
                    break;
            }
        }
        return objArray;
    }

    /// <summary>
    /// Moves matching indexes out of remaining and into rowMates, changing both lists. The returned
    /// list is rowMates itself.
    /// </summary>
    private static ArrayList CollectRowMates(ChartSeries2 series, ArrayList rowMates, ArrayList remaining, BoundsHolder first)
    {
        for (int i = 0; i < remaining.Count; i++)
        {
            BoundsHolder holder = series.axuv().ahyk((int) remaining[i]).ajuf();
            if (holder.amlm() == first.amlm())
            {
                rowMates.Add(remaining[i]);
                remaining.RemoveAt(i);
                // Stepping back re-reads the element that RemoveAt moved into slot i. For example,
                // with remaining [5,7,9] and 7 matching, 9 is still checked.
                i--;
            }
        }
        return rowMates;
    }
}
