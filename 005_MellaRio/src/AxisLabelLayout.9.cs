/*
 * Builds the column keys of a chart layout section from data series and cell borders, and works
 * out value bounds across groups of series. PackSpans adds one key per series in series order. It
 * then places border keys among them by order through InsertSorted. In both passes an index whose
 * existing key is fixed is skipped, and otherwise the old width and style are carried over.
 * TryGetBounds splits the series into at most three groups with PartitionGroups and merges each
 * group's bounds from GetBounds. Fixed ends of the scale then override the merged bounds.
 */
using System;
using System.Collections;

internal partial struct AxisLabelLayout
{
    internal static void PackSpans(ChartModel model)
    {
        ArrayList seriesList = model.GetSeriesSource().GetSeries();
        LayoutSection section = model.GetLayoutSection();
        EntryList4 existingKeys = section.GetExistingKeys();
        EntryList4 keys = section.GetKeys();
        // Only the first series decides which border list is used later; the secondary-border flag
        // of every later series is ignored.
        bool usePrimaryBorders = true;
        for (int i = 0; i < seriesList.Count; i++)
        {
            DataSeries series = (DataSeries)seriesList[i];
            if (i == 0 && series.UsesSecondaryBorders())
            {
                usePrimaryBorders = false;
            }
            int index = series.GetIndex();
            ColumnKey existing = existingKeys.FindByIndex(index);
            // A fixed key stays as it is and gets no replacement key.
            if (existing != null && existing.IsFixed())
            {
                continue;
            }
            ColumnKey key = new ColumnKey(model, section, index);
            key.Set(series.GetName());
            key.Set(ImportMode.Append);
            key.Set(series);
            // Copying width and style from the previous key at this index keeps them across the
            // rebuild.
            if (existing != null)
            {
                key.Set(existing.GetWidth());
                key.Set(existing.GetStyle());
            }
            keys.Add(key);
        }
        ArrayList borders = usePrimaryBorders
            ? model.GetSeriesSource().GetPrimaryBorders()
            : model.GetSeriesSource().GetSecondaryBorders();
        // The border search begins at the last series key. With 3 series keys, start is 2, so
        // positions 0 and 1 are never compared.
        int start = keys.Count > 0 ? keys.Count - 1 : 0;
        for (int i = 0; i < borders.Count; i++)
        {
            CellBorder border = (CellBorder)borders[i];
            // Border indices follow the series indices. With 4 series, border index 0 becomes 4.
            int index = seriesList.Count + border.GetIndex();
            ColumnKey existing = existingKeys.FindByIndex(index);
            if (existing != null && existing.IsFixed())
            {
                continue;
            }
            ColumnKey key = new ColumnKey(model, section, index);
            key.Set(border.GetName());
            key.Set(ImportMode.Insert);
            key.Set(border.GetFormat().GetNumberFormat());
            key.Set(border);
            if (existing != null)
            {
                key.Set(existing.GetWidth());
                key.Set(existing.GetStyle());
            }
            InsertSorted(key, keys, start);
        }
    }

    /// <summary>
    /// Inserts before the first entry from start whose order is strictly greater, else appends, so
    /// an equal order lands after existing ones. Orders [1,3,5] with start 0 and key order 3 put
    /// the key at index 2.
    /// </summary>
    private static void InsertSorted(ColumnKey key, EntryList4 list, int start)
    {
        if (list.Count == 0)
        {
            list.Add(key);
            return;
        }
        bool inserted = false;
        for (int i = start; i < list.Count; i++)
        {
            if (list.GetAt(i).GetOrder() > key.GetOrder())
            {
                list.Insert(i, key);
                inserted = true;
                break;
            }
        }
        if (!inserted)
        {
            list.Add(key);
        }
    }

    /// <summary>
    /// Sorts the value counts and takes the last one, which is the largest; an empty list gives 0.
    /// </summary>
    internal static int LargestGroupSize(System.Collections.IList seriesList)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < seriesList.Count; i++)
        {
            arrayList.Add(((DataSeries)seriesList[i]).GetValues().Count);
        }
        arrayList.Sort();
        if (arrayList.Count == 0)
        {
            return 0;
        }
        return (int)arrayList[arrayList.Count - 1];
    }

    /// <summary>
    /// The return value comes from AllValid, not from whether any bounds were found. Min and max
    /// stay 0 if no group has bounds.
    /// </summary>
    internal static bool TryGetBounds(System.Collections.IList seriesList, out double min, out double max, AxisScale scale)
    {
        IList groups = PartitionGroups(seriesList);
        min = 0.0;
        max = 0.0;
        int emptyCount = 0;
        for (int i = 0; i < groups.Count; i++)
        {
            double groupMin;
            double groupMax;
            bool found = GetBounds((System.Collections.ArrayList)groups[i], out groupMin, out groupMax);
            // emptyCount counts the leading groups without bounds, so the first group with bounds
            // seeds min and max. Later empty groups are skipped.
            if (i == emptyCount && !found)
            {
                emptyCount++;
                continue;
            }
            if (i == emptyCount)
            {
                min = groupMin;
                max = groupMax;
                continue;
            }
            if (!found)
            {
                continue;
            }
            if (groupMin < min)
            {
                min = groupMin;
            }
            if (groupMax > max)
            {
                max = groupMax;
            }
        }
        // When no group has bounds and exactly one end is fixed, the range becomes 0..1 and the
        // fixed end is reset to match it.
        if (emptyCount == groups.Count && scale.IsMinimumAuto() != scale.IsMaximumAuto())
        {
            min = 0.0;
            max = 1.0;
            if (!scale.IsMinimumAuto())
            {
                scale.SetMinimum(0.0);
            }
            if (!scale.IsMaximumAuto())
            {
                scale.SetMaximum(1.0);
            }
            return AllValid(seriesList);
        }
        if (!scale.IsMinimumAuto())
        {
            // On a log scale, a fixed end passes through ToLogValue before it replaces the data
            // bound.
            min = (scale.IsLogScale() ? scale.ToLogValue(scale.GetMinimum()) : scale.GetMinimum());
        }
        if (!scale.IsMaximumAuto())
        {
            max = (scale.IsLogScale() ? scale.ToLogValue(scale.GetMaximum()) : scale.GetMaximum());
        }
        return AllValid(seriesList);
    }

    /// <summary>
    /// Reads seriesList[0], so it needs at least one series. Token kinds A,B,A,C,B give [A,A],
    /// [B,B] and [C]; every kind after the second shares the last group.
    /// </summary>
    private static IList PartitionGroups(IList seriesList)
    {
        DataSeries first = (DataSeries)seriesList[0];
        ArrayList groups = new ArrayList();
        ArrayList rest = new ArrayList();
        ArrayList matching = new ArrayList();
        foreach (object item in seriesList)
        {
            DataSeries series = (DataSeries)item;
            if (series.MatchesAny(new TokenKind[] { first.GetTokenKind() }))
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
        ArrayList secondMatching = new ArrayList();
        if (rest.Count > 0)
        {
            first = (DataSeries)rest[0];
            ArrayList remaining = new ArrayList();
            remaining.AddRange(rest);
            rest.Clear();
            foreach (object item in remaining)
            {
                DataSeries series = (DataSeries)item;
                if (series.MatchesAny(new TokenKind[] { first.GetTokenKind() }))
                {
                    secondMatching.Add(series);
                }
                else
                {
                    rest.Add(series);
                }
            }
        }
        if (secondMatching.Count > 0)
        {
            groups.Add(secondMatching);
        }
        if (rest.Count > 0)
        {
            groups.Add(rest);
        }
        return groups;
    }
}
