/*
 * Builds legend entries for a chart's series and for items tagged as trendlines, and works out
 * value-axis bounds across groups of series by chart type. WriteSeries first adds one entry per
 * series, then the primary or alternate item list. It copies formats from the legend's existing
 * entries and drops those marked deleted. AppendNode places item entries by index.
 * ComputeAxisRange merges the ranges of the groups from SplitIntoGroups, then applies the scale's
 * fixed bounds. GetMaxWidth reports the largest point count.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System.Collections;

internal partial struct AxisLabelLayout
{
    internal static void WriteSeries(ChartModel chart)
    {
        ArrayList series = chart.GetPlotArea().GetSeries();
        ChartView view = chart.GetLegend();
        ItemList existing = view.GetEntries();
        ItemList entries = view.GetItems();
        // Only the first series decides this: if it is alternate, the alternate item list is used
        // later instead of the primary one.
        bool usePrimaryItems = true;

        for (int i = 0; i < series.Count; i++)
        {
            ChartSeries2 current = (ChartSeries2)series[i];
            if (i == 0 && current.IsAlternate())
            {
                usePrimaryItems = false;
            }
            int index = current.GetIndex();
            ChartDataSeries previous = existing.FindByIndex(index);
            // An existing entry marked deleted leaves the series out of the new list; an existing
            // entry that is kept passes its format on.
            if (previous == null)
            {
                ChartDataSeries entry = new ChartDataSeries(view, index);
                entry.Set(current.GetLegendKey());
                entry.Set(TwoWay.Series);
                entry.Set(current);
                entries.Add(entry);
            }
            else if (!previous.IsDeleted())
            {
                ChartDataSeries entry = new ChartDataSeries(view, index);
                entry.Set(current.GetLegendKey());
                entry.Set(TwoWay.Series);
                entry.Set(current);
                entry.Set(previous.GetFormat());
                entries.Add(entry);
            }
        }

        ArrayList items = usePrimaryItems
            ? chart.GetPlotArea().GetPrimaryItems()
            : chart.GetPlotArea().GetAlternateItems();
        // Captured before any item is added, so the scan in AppendNode starts at the last series
        // entry, not at index 0.
        int start = entries.Count > 0 ? entries.Count - 1 : 0;
        for (int k = 0; k < items.Count; k++)
        {
            CellReference item = (CellReference)items[k];
            // Item indices are offset by the series count so they come after every series index;
            // with 3 series, item 1 gets index 4.
            int index = series.Count + item.GetIndex();
            ChartDataSeries previous = existing.FindByIndex(index);
            if (previous != null && previous.IsDeleted())
            {
                continue;
            }
            ChartDataSeries entry = new ChartDataSeries(view, index);
            entry.Set(item.GetLegendKey());
            entry.Set(TwoWay.Trendline);
            entry.Set(item.GetParent().GetOrder());
            entry.Set(item);
            if (previous != null)
            {
                entry.Set(previous.GetFormat());
            }
            AppendNode(entry, entries, start);
        }
    }

    /// <summary>
    /// Inserts before the first entry at or after start whose index is larger, otherwise appends.
    /// With indices [0,1,2,5] and start 2, an entry with index 4 goes before 5.
    /// </summary>
    private static void AppendNode(ChartDataSeries entry, ItemList entries, int start)
    {
        if (entries.Count == 0)
        {
            entries.Add(entry);
            return;
        }
        bool inserted = false;
        for (int i = start; i < entries.Count; i++)
        {
            if (entries.GetAt(i).GetIndex() > entry.GetIndex())
            {
                entries.Insert(i, entry);
                inserted = true;
                break;
            }
        }
        if (!inserted)
        {
            entries.Add(entry);
        }
    }

    /// <summary>
    /// Returns the largest point count over all series, or 0 for an empty list. Counts [3,5,2] sort
    /// to [2,3,5] and give 5.
    /// </summary>
    internal static int GetMaxWidth(IList series)
    {
        ArrayList counts = new ArrayList();
        for (int i = 0; i < series.Count; i++)
        {
            counts.Add(((ChartSeries2)series[i]).GetPoints().Count);
        }
        counts.Sort();
        if (counts.Count == 0)
        {
            return 0;
        }
        return (int)counts[counts.Count - 1];
    }

    /// <summary>
    /// SplitIntoGroups reads series[0], so the list must hold at least one series.
    /// </summary>
    internal static void ComputeAxisRange(IList series, out double min, out double max, AxisScale2 scale)
    {
        IList groups = SplitIntoGroups(series);
        min = 0d;
        max = 0d;
        int firstValid = 0;
        for (int i = 0; i < groups.Count; i++)
        {
            double groupMin, groupMax;
            bool valid = ComputeRange((ArrayList)groups[i], out groupMin, out groupMax);
            // Leading groups without a valid range are skipped. The first valid group sets min and
            // max, and later valid groups only widen them. Later invalid groups are ignored.
            if (i == firstValid && !valid)
            {
                firstValid++;
                continue;
            }
            if (i == firstValid)
            {
                min = groupMin;
                max = groupMax;
            }
            else if (valid)
            {
                if (groupMin < min)
                {
                    min = groupMin;
                }
                if (groupMax > max)
                {
                    max = groupMax;
                }
            }
        }

        // No group had a valid range, and only one bound is automatic: the range falls back to
        // 0..1 and the fixed bound is written back to the scale.
        if (firstValid == groups.Count && scale.IsAutoMinimum() != scale.IsAutoMaximum())
        {
            min = 0d;
            max = 1d;
            if (!scale.IsAutoMinimum())
            {
                scale.SetValue(0d);
            }
            if (!scale.IsAutoMaximum())
            {
                scale.SetMaximum(1d);
            }
            return;
        }

        // Fixed bounds override the computed ones; on a logarithmic scale they are first converted
        // with ToLogScale.
        if (!scale.IsAutoMinimum())
        {
            min = scale.IsLogarithmic() ? scale.ToLogScale(scale.GetMinimum()) : scale.GetMinimum();
        }
        if (!scale.IsAutoMaximum())
        {
            max = scale.IsLogarithmic() ? scale.ToLogScale(scale.GetMaximum()) : scale.GetMaximum();
        }
    }

    /// <summary>
    /// Makes at most three groups. The first holds series matching the first series' type, the
    /// second holds series matching the first leftover's type, and the third holds all the rest,
    /// mixed. Types [Bar, Line, Bar, Area, Pie] give [Bar, Bar], [Line], [Area, Pie].
    /// </summary>
    private static IList SplitIntoGroups(IList series)
    {
        ChartSeries2 first = (ChartSeries2)series[0];
        ArrayList groups = new ArrayList();
        ArrayList others = new ArrayList();
        ArrayList firstType = new ArrayList();
        foreach (ChartSeries2 item in series)
        {
            if (item.IsChartType(new ChartType_Chart[] { first.GetChartType() }))
            {
                firstType.Add(item);
            }
            else
            {
                others.Add(item);
            }
        }
        if (firstType.Count > 0)
        {
            groups.Add(firstType);
        }

        ArrayList secondType = new ArrayList();
        if (others.Count > 0)
        {
            first = (ChartSeries2)others[0];
            ArrayList remaining = new ArrayList();
            remaining.AddRange(others);
            // others is cleared and refilled, so after this pass it holds only series matching
            // neither of the first two types.
            others.Clear();
            foreach (ChartSeries2 item in remaining)
            {
                if (item.IsChartType(new ChartType_Chart[] { first.GetChartType() }))
                {
                    secondType.Add(item);
                }
                else
                {
                    others.Add(item);
                }
            }
            if (secondType.Count > 0)
            {
                groups.Add(secondType);
            }
        }
        if (others.Count > 0)
        {
            groups.Add(others);
        }
        return groups;
    }
}
