using System;
using System.Collections;

internal partial struct AxisLayout
{
    #region Methods

    /// <summary>
    /// Builds the current layout items from the series and segments of the context,
    /// reusing the start and end of items already laid out.
    /// </summary>
    /// <param name="context">The layout context.</param>
    internal static void BuildLayout(LayoutContext context)
    {
        ArrayList seriesList = context.GetPlot().GetSeries();
        Cursor cursor = context.GetCursor();
        LayoutItemList previous = cursor.GetPrevious();
        LayoutItemList current = cursor.GetCurrent();
        bool useSegments = true;

        for (int i = 0; i < seriesList.Count; i++)
        {
            DataSeries series = (DataSeries)seriesList[i];
            // Only the first series decides whether grouped segments are used, so a grouped series
            // later in the list has no effect on this choice.
            if (i == 0 && series.IsGrouped())
            {
                useSegments = false;
            }

            int index = series.GetIndex();
            LayoutItem existing = previous.FindSegment(index);
            // An item hidden in the previous pass is left out of the current list entirely, not
            // carried over as hidden.
            if (existing != null && existing.IsHidden())
            {
                continue;
            }

            LayoutItem item = new LayoutItem(context, cursor, index);
            item.SetName(series.GetName());
            item.SetMarker(Markers.Series);
            item.SetSeries(series);
            // A new item keeps the start and end of its earlier counterpart, so positions survive
            // a rebuild.
            if (existing != null)
            {
                item.SetStart(existing.GetStart());
                item.SetEnd(existing.GetEnd());
            }
            current.AppendSegment(item);
        }

        ArrayList segments = useSegments
            ? context.GetPlot().GetSegments()
            : context.GetPlot().GetGroupedSegments();

        // The search begins at the last series item, so segments sort only among themselves and
        // that item. With 3 series appended, start is 2.
        int start = current.Count > 0 ? current.Count - 1 : 0;
        for (int i = 0; i < segments.Count; i++)
        {
            Segment segment = (Segment)segments[i];
            // Offsetting by the series count keeps segment indices apart from series indices when
            // looking up the previous pass. With 3 series, segment 0 gets index 3.
            int index = seriesList.Count + segment.GetIndex();
            LayoutItem existing = previous.FindSegment(index);
            if (existing != null && existing.IsHidden())
            {
                continue;
            }

            LayoutItem item = new LayoutItem(context, cursor, index);
            item.SetName(segment.GetName());
            item.SetMarker(Markers.Segment);
            item.SetSeries(segment.GetOwner().GetSeries());
            item.SetSegment(segment);
            if (existing != null)
            {
                item.SetStart(existing.GetStart());
                item.SetEnd(existing.GetEnd());
            }
            InsertSorted(item, current, start);
        }
    }

    /// <summary>
    /// Inserts the item before the first item, from the start position on, with a larger index.
    /// </summary>
    /// <param name="item">The item to insert.</param>
    /// <param name="items">The list to insert into.</param>
    /// <param name="start">The position to start searching from.</param>
    private static void InsertSorted(LayoutItem item, LayoutItemList items, int start)
    {
        // An empty list has nothing to compare against, so the item is simply appended.
        if (items.Count == 0)
        {
            items.AppendSegment(item);
            return;
        }

        bool inserted = false;
        for (int i = start; i < items.Count; i++)
        {
            if (items.Item(i).GetIndex() > item.GetIndex())
            {
                items.InsertSegment(i, item);
                inserted = true;
                break;
            }
        }

        // No item from start on has a larger index, so the item belongs at the end.
        if (!inserted)
        {
            items.AppendSegment(item);
        }
    }

    /// <summary>
    /// Gets the largest number of children of the series.
    /// </summary>
    /// <param name="seriesList">The series.</param>
    /// <returns>The largest child count, or 0 if there are no series.</returns>
    internal static int MaxChildCount(IList seriesList)
    {
        ArrayList counts = new ArrayList();
        for (int i = 0; i < seriesList.Count; i++)
        {
            counts.Add(((DataSeries)seriesList[i]).GetChildren().Count);
        }

        // After sorting, the last entry is the largest count.
        counts.Sort();

        if (counts.Count == 0)
            return 0;

        return (int)counts[counts.Count - 1];
    }

    /// <summary>
    /// Computes the value range of the series, taking fixed bounds of the scale into account.
    /// </summary>
    /// <param name="seriesList">The series.</param>
    /// <param name="minimum">The minimum value.</param>
    /// <param name="maximum">The maximum value.</param>
    /// <param name="scale">The axis scale.</param>
    internal static bool ComputeExtent(IList seriesList, out double minimum, out double maximum, AxisScale scale)
    {
        // Each group is measured separately and the results are merged.
        IList groups = GroupOverlapping(seriesList);
        minimum = 0d;
        maximum = 0d;
        int firstValid = 0;
        double groupMin = 0d, groupMax = 0d;

        for (int i = 0; i < groups.Count; i++)
        {
            bool found = ComputeThresholds((ArrayList)groups[i], out groupMin, out groupMax);
            // Leading groups with no thresholds are skipped by advancing firstValid. The first
            // group that has them seeds the range, so an unset 0 never widens it.
            if (i == firstValid)
            {
                if (!found)
                {
                    firstValid++;
                }
                else
                {
                    minimum = groupMin;
                    maximum = groupMax;
                }
                continue;
            }

            if (groupMin < minimum)
            {
                minimum = groupMin;
            }
            if (groupMax > maximum)
            {
                maximum = groupMax;
            }
        }

        // No group had thresholds and exactly one bound is fixed. The range falls back to 0 to 1,
        // and the fixed bound is overwritten to match, so the axis still gets a usable range.
        if (firstValid == groups.Count && scale.IsAutoMinimum() != scale.IsAutoMaximum())
        {
            minimum = 0d;
            maximum = 1d;
            if (!scale.IsAutoMinimum())
            {
                scale.SetMinimum(0d);
            }
            if (!scale.IsAutoMaximum())
            {
                scale.SetMaximum(1d);
            }
        }
        else
        {
            if (!scale.IsAutoMinimum())
            {
                // A fixed bound is stored in value units and is converted into scale units on a
                // logarithmic axis, to match the computed range.
                minimum = scale.IsLogarithmic() ? scale.ToScale(scale.GetMinimum()) : scale.GetMinimum();
            }
            if (!scale.IsAutoMaximum())
            {
                maximum = scale.IsLogarithmic() ? scale.ToScale(scale.GetMaximum()) : scale.GetMaximum();
            }
        }

        return IsExtentValid(seriesList);
    }

    /// <summary>
    /// Splits the series into the series of the first series' type, the series of the
    /// next type found, and all remaining series.
    /// </summary>
    /// <param name="seriesList">The series.</param>
    /// <returns>The non-empty groups.</returns>
    private static IList GroupOverlapping(IList seriesList)
    {
        // The list must hold at least one series, since its first entry sets the type of the first
        // group.
        DataSeries first = (DataSeries)seriesList[0];
        ArrayList groups = new ArrayList();
        ArrayList rest = new ArrayList();
        ArrayList matching = new ArrayList();

        foreach (DataSeries series in seriesList)
        {
            if (series.IsAnyType(new SeriesType[] { first.GetSeriesType() }))
            {
                matching.Add(series);
            }
            else
            {
                rest.Add(series);
            }
        }

        if (matching.Count > 0)
        {
            groups.Add(matching);
        }

        ArrayList second = new ArrayList();
        if (rest.Count > 0)
        {
            // The second group takes the type of the first remaining series. Whatever is left
            // after it forms one last group, whose series may be of several types.
            first = (DataSeries)rest[0];
            ArrayList pending = new ArrayList();
            pending.AddRange(rest);
            rest.Clear();

            foreach (DataSeries series in pending)
            {
                if (series.IsAnyType(new SeriesType[] { first.GetSeriesType() }))
                {
                    second.Add(series);
                }
                else
                {
                    rest.Add(series);
                }
            }
        }

        // Only non-empty groups are added, so the result has between one and three groups.
        if (second.Count > 0)
        {
            groups.Add(second);
        }

        if (rest.Count > 0)
        {
            groups.Add(rest);
        }

        return groups;
    }

    #endregion
}
