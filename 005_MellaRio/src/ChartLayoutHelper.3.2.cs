/*
 * Builds a context's entry list from chart series and their extra items, and measures a value
 * range for an axis over groups of series. Wrap first appends one entry per series in series
 * order. It then inserts each extra item through FlushLine, ordered by Index(), among the later
 * entries. Both passes skip any index whose style reports Selected(). TryMeasure splits the series
 * into runs with GroupRuns, merges the bounds of those runs, and then lets the axis's own values
 * override either end. LargestGroupSize stands apart from the other methods.
 */
using System.Collections;

internal partial struct ChartLayoutHelper
{
    internal static void Wrap(DataSeriesSource source)
    {
        ArrayList seriesList = source.ᜪ().ᜆ();
        CellContext2 context = source.rbu();
        sprṏ styles = context.ᜇ();
        sprṏ entries = context.ᜃ();
        // Cleared only when the first series reports ᜥ(), which makes the second pass read the ᜌ()
        // list instead of the ᜈ() list.
        bool useDefaultItems = true;
        for (int index = 0; index < seriesList.Count; index++)
        {
            ChartData series = (ChartData)seriesList[index];
            if (index == 0 && series.ᜥ())
            {
                useDefaultItems = false;
            }
            int entryIndex = series.ᝎ();
            sprố style = styles.ᜀ(entryIndex);
            // A style whose Selected() is true suppresses the entry for that index entirely.
            if (style != null && style.Selected())
            {
                continue;
            }
            sprố entry = new sprố(source, context, entryIndex);
            entry.Text(series.ᝅ());
            entry.Border(BorderStyle5.ᜀ);
            entry.Padding(series);
            if (style != null)
            {
                entry.Font(style.Font());
                entry.Color(style.Color());
            }
            entries.ᜀ(entry);
        }
        ArrayList items = useDefaultItems ? source.ᜪ().ᜈ() : source.ᜪ().ᜌ();
        // Item insertion scans from the last series entry onward, so items never go ahead of
        // earlier series entries; with no entries yet it scans from 0.
        int start = entries.Count > 0 ? entries.Count - 1 : 0;
        for (int position = 0; position < items.Count; position++)
        {
            AlignmentMode item = (AlignmentMode)items[position];
            // Item indices are offset past the series, so with 3 series an item whose ᜉ() is 1
            // gets index 4 and looks up its style there.
            int entryIndex = seriesList.Count + item.ᜉ();
            sprố style = styles.ᜀ(entryIndex);
            if (style != null && style.Selected())
            {
                continue;
            }
            sprố entry = new sprố(source, context, entryIndex);
            entry.Text(item.__ndaa8f60f065c43639695d66b());
            entry.Border(BorderStyle5.ᜁ);
            entry.Padding(item.ᜁ().ᜀ());
            entry.Alignment(item);
            if (style != null)
            {
                entry.Font(style.Font());
                entry.Color(style.Color());
            }
            FlushLine(entry, entries, start);
        }
    }

    /// <summary>
    /// Inserts entry before the first entry at or after start whose Index() is greater, else
    /// appends; indices [0,1,4] with start 1 and new index 3 become [0,1,3,4], keeping that tail
    /// ordered if it already was.
    /// </summary>
    private static void FlushLine(sprố entry, sprṏ entries, int start)
    {
        if (entries.Count == 0)
        {
            entries.ᜀ(entry);
            return;
        }
        for (int position = start; position < entries.Count; position++)
        {
            if (entries.ᜁ(position).Index() > entry.Index())
            {
                entries.ᜀ(position, entry);
                return;
            }
        }
        entries.ᜀ(entry);
    }

    /// <summary>
    /// Returns the largest ᜏ() count over the items, or 0 for an empty list; counts 3, 7 and 2 sort
    /// to 2, 3, 7 and give 7.
    /// </summary>
    internal static int LargestGroupSize(IList items)
    {
        ArrayList sizes = new ArrayList();
        for (int index = 0; index < items.Count; index++)
        {
            sizes.Add(((ChartData)items[index]).ᜏ().Count);
        }
        sizes.Sort();
        if (sizes.Count == 0)
        {
            return 0;
        }
        return (int)sizes[sizes.Count - 1];
    }

    internal static bool TryMeasure(IList items, out double min, out double max, sprᤵ axis)
    {
        IList runs = GroupRuns(items);
        min = 0d;
        max = 0d;
        // Counts the leading runs with no bounds; the first run that has bounds seeds min and max,
        // and later runs with bounds only widen them, so runs of none, [2,5] and [1,4] give
        // skipped 1 and range 1 to 5.
        int skipped = 0;
        for (int index = 0; index < runs.Count; index++)
        {
            double low;
            double high;
            bool found = TryGetBounds((ArrayList)runs[index], out low, out high);
            if (index == skipped)
            {
                if (!found)
                {
                    skipped++;
                    continue;
                }
                min = low;
                max = high;
            }
            else if (found)
            {
                if (low < min)
                {
                    min = low;
                }
                if (high > max)
                {
                    max = high;
                }
            }
        }
        // When no run had bounds and exactly one of the two axis flags is set, the range falls
        // back to 0 to 1 and the unset end is also written to the axis.
        if (skipped == runs.Count && axis.__n31947bfb9e0da96472aaac41() != axis.__n844e20388dd97f9e974f1348())
        {
            min = 0d;
            max = 1d;
            if (!axis.__n31947bfb9e0da96472aaac41())
            {
                axis.ᜀ(0d);
            }
            if (!axis.__n844e20388dd97f9e974f1348())
            {
                axis.ᜁ(1d);
            }
            return AllCellsValid(items);
        }
        // Otherwise an unset flag replaces that measured end with the axis's own value, passed
        // through ᜅ when ᜍ() is true.
        if (!axis.__n31947bfb9e0da96472aaac41())
        {
            min = axis.ᜍ() ? axis.ᜅ(axis.__n9ba8e90e2376b82eff7294a5()) : axis.__n9ba8e90e2376b82eff7294a5();
        }
        if (!axis.__n844e20388dd97f9e974f1348())
        {
            max = axis.ᜍ() ? axis.ᜅ(axis.__n353581f5e56762bc03effb33()) : axis.__n353581f5e56762bc03effb33();
        }
        return AllCellsValid(items);
    }

    /// <summary>
    /// Splits items into at most three lists in input order: those matching the first item's ᝇ()
    /// kind, those matching the first leftover's kind, then all others together, leaving out empty
    /// lists; reads items[0], so items must not be empty.
    /// </summary>
    private static IList GroupRuns(IList items)
    {
        ChartData first = (ChartData)items[0];
        ArrayList groups = new ArrayList();
        ArrayList rest = new ArrayList();
        ArrayList matching = new ArrayList();
        foreach (ChartData item in items)
        {
            if (item.ᜁ(new TokenKind[] { first.ᝇ() }))
            {
                matching.Add(item);
            }
            else
            {
                rest.Add(item);
            }
        }
        if (matching.Count > 0)
        {
            groups.Add(matching);
        }
        ArrayList second = new ArrayList();
        if (rest.Count > 0)
        {
            first = (ChartData)rest[0];
            ArrayList remaining = new ArrayList();
            remaining.AddRange(rest);
            rest.Clear();
            foreach (ChartData item in remaining)
            {
                if (item.ᜁ(new TokenKind[] { first.ᝇ() }))
                {
                    second.Add(item);
                }
                else
                {
                    rest.Add(item);
                }
            }
        }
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
}
