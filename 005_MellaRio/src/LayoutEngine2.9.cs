/*
 * Builds the ordered list of layout jobs for a chart and computes value ranges across data series.
 * Arrange2 first walks the model's series, then one of two axis item lists chosen by the first
 * series. For each key it either skips, rebuilds or creates a Job in the diagram's placement list.
 * Series jobs are appended in order, while axis item jobs go through InsertSorted. GetValueRange
 * uses SplitIntoGroups to form at most three series groups, merges each group's range, then lets
 * the axis override either end.
 */
using System.Collections;

internal partial class LayoutEngine2 {
    internal static void Arrange2(ChartModel model) {
        ArrayList seriesList;
        Diagram diagram;
        PlacementList existing, placements;
        bool useAxisItems;
        seriesList = model.agbb().aqqr();
        diagram = model.agba();
        existing = diagram.atvg();
        placements = diagram.atvf();
        // Stays true unless the first series (index 0 only) answers true, and that decides whether
        // aqqt or aqqu supplies the axis items below.
        useAxisItems = true;
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries series = (DataSeries)seriesList[index];
            if (index == 0 && series.__n4a44dc15364204a80fe80e90())
            {
                useAxisItems = false;
            }
            int key = series.__n6b86b273ff34fce19d6b804e();
            // A null result means no earlier job has this key, so a new one is created. When a job
            // exists and answers true, nothing is added for the key at all.
            Job job = existing.ond(key);
            if (job != null)
            {
                if (!job.__nef2d127de37b942baad06145())
                {
                    Job updated = new Job(model, diagram, key);
                    updated.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                    updated.__n5feceb66ffc86f38d952786c((ModeKind3)1);
                    updated.__n5feceb66ffc86f38d952786c(series);
                    // The rebuilt job carries over one value from the earlier job, which a freshly
                    // created job does not get.
                    updated.__n5feceb66ffc86f38d952786c(job.__ne7f6c011776e8db7cd330b54());
                    // Series jobs are appended, so they keep the order of the series list.
                    placements.ond(updated);
                }
            }
            else
            {
                Job created = new Job(model, diagram, key);
                created.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                created.__n5feceb66ffc86f38d952786c((ModeKind3)1);
                created.__n5feceb66ffc86f38d952786c(series);
                placements.ond(created);
            }
        }
        if (useAxisItems)
        {
            ArrayList axisItems = model.agbb().aqqt();
            // Computed once before the loop. For example, three series jobs give start 2, so the
            // sorted scan may place an axis job before the last series job but never before
            // earlier ones.
            int start = placements.Count > 0 ? placements.Count - 1 : 0;
            for (int index = 0; index < axisItems.Count; index++)
            {
                AxisItem item = (AxisItem)axisItems[index];
                // Offsetting by the series count puts axis keys after series keys; with 3 series
                // and an item value of 2, the key is 5.
                int key = seriesList.Count + item.__n3fdba35f04dc8c462986c992();
                Job job = existing.ond(key);
                if (job != null)
                {
                    if (!job.__nef2d127de37b942baad06145())
                    {
                        Job updated = new Job(model, diagram, key);
                        updated.__n5feceb66ffc86f38d952786c(item.__n2c624232cdd221771294dfbb());
                        updated.__n5feceb66ffc86f38d952786c((ModeKind3)2);
                        updated.__n5feceb66ffc86f38d952786c(item.aaot().akbz());
                        updated.__n5feceb66ffc86f38d952786c(item);
                        updated.__n5feceb66ffc86f38d952786c(job.__ne7f6c011776e8db7cd330b54());
                        InsertSorted(updated, placements, start);
                    }
                }
                else
                {
                    Job created = new Job(model, diagram, key);
                    created.__n5feceb66ffc86f38d952786c(item.__n2c624232cdd221771294dfbb());
                    created.__n5feceb66ffc86f38d952786c((ModeKind3)2);
                    created.__n5feceb66ffc86f38d952786c(item.aaot().akbz());
                    created.__n5feceb66ffc86f38d952786c(item);
                    InsertSorted(created, placements, start);
                }
            }
        }
        else
        {
            // Same steps as the branch above, but the items come from aqqu instead of aqqt.
            ArrayList axisItems = model.agbb().aqqu();
            int start = placements.Count > 0 ? placements.Count - 1 : 0;
            for (int index = 0; index < axisItems.Count; index++)
            {
                AxisItem item = (AxisItem)axisItems[index];
                int key = seriesList.Count + item.__n3fdba35f04dc8c462986c992();
                Job job = existing.ond(key);
                if (job != null)
                {
                    if (!job.__nef2d127de37b942baad06145())
                    {
                        Job updated = new Job(model, diagram, key);
                        updated.__n5feceb66ffc86f38d952786c(item.__n2c624232cdd221771294dfbb());
                        updated.__n5feceb66ffc86f38d952786c((ModeKind3)2);
                        updated.__n5feceb66ffc86f38d952786c(item.aaot().akbz());
                        updated.__n5feceb66ffc86f38d952786c(item);
                        updated.__n5feceb66ffc86f38d952786c(job.__ne7f6c011776e8db7cd330b54());
                        InsertSorted(updated, placements, start);
                    }
                }
                else
                {
                    Job created = new Job(model, diagram, key);
                    created.__n5feceb66ffc86f38d952786c(item.__n2c624232cdd221771294dfbb());
                    created.__n5feceb66ffc86f38d952786c((ModeKind3)2);
                    created.__n5feceb66ffc86f38d952786c(item.aaot().akbz());
                    created.__n5feceb66ffc86f38d952786c(item);
                    InsertSorted(created, placements, start);
                }
            }
        }
    }

    /// <summary>
    /// Inserts before the first placement, from start on, whose compared value is strictly greater,
    /// and otherwise appends. With values [1,4,7], start 0 and a job valued 4, the job lands at
    /// index 2, after the existing 4, so equal values keep arrival order.
    /// </summary>
    private static void InsertSorted(Job job, PlacementList placements, int start) {
        // An empty list has nothing to compare, so the job is appended and start is ignored.
        if (placements.Count == 0)
        {
            placements.ond(job);
            return;
        }
        bool inserted = false;
        for (int index = start; index < placements.Count; index++)
        {
            if (placements.onc(index).__n4e07408562bedb8b60ce05c1() > job.__n4e07408562bedb8b60ce05c1())
            {
                placements.ond(index, job);
                inserted = true;
                break;
            }
        }
        if (!inserted)
        {
            placements.ond(job);
        }
    }

    /// <summary>
    /// Returns the largest mnb() count among the series by sorting the counts ascending and taking
    /// the last one. For counts 3,5,2 the result is 5, and an empty list gives 0.
    /// </summary>
    internal static int GetMaxGroupSize(IList seriesList) {
        ArrayList counts = new ArrayList();
        for (int index = 0; index < seriesList.Count; index++)
        {
            counts.Add(((DataSeries)seriesList[index]).mnb().Count);
        }
        counts.Sort();
        if (counts.Count != 0)
        {
            return (int)counts[counts.Count - 1];
        }
        return 0;
    }

    /// <summary>
    /// Merges each group's range into min and max, which stay 0 when no group yields one. first
    /// tracks the index of the first group that found a range. For group results none, [2,8] and
    /// [-1,5], first becomes 1, giving 2..8 and then -1..8.
    /// </summary>
    internal static bool GetValueRange(IList seriesList, out double min, out double max, ValueAxis axis) {
        ArrayList groups = SplitIntoGroups(seriesList);
        min = 0d;
        max = 0d;
        int first = 0;
        for (int index = 0; index < groups.Count; index++)
        {
            double groupMin, groupMax;
            bool found = TryGetRange((ArrayList)groups[index], out groupMin, out groupMax, axis);
            // A leading group with no range is skipped by moving first forward, so the next group
            // seeds min and max instead of the zero defaults.
            if (index == first && !found)
            {
                first++;
                continue;
            }
            if (index == first)
            {
                min = groupMin;
                max = groupMax;
            }
            else if (found)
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
        // When this check is false the computed min is discarded for the axis value, which goes
        // through MathUtil.awzv only when __n3fdba35f04dc8c462986c992 is true; max below follows
        // the same rule.
        if (!axis.__n670671cd97404156226e5079())
        {
            min = axis.__n3fdba35f04dc8c462986c992()
                ? MathUtil.awzv(axis.__nf5ca38f748a1d6eaf726b8a4())
                : axis.__nf5ca38f748a1d6eaf726b8a4();
        }
        if (!axis.__n59e19706d51d39f66711c265())
        {
            max = axis.__n3fdba35f04dc8c462986c992()
                ? MathUtil.awzv(axis.__nb17ef6d19c7a5b1ee83b907c())
                : axis.__nb17ef6d19c7a5b1ee83b907c();
        }
        // The result comes from AllElementsValid, not from whether any group produced a range.
        return AllElementsValid(seriesList);
    }

    /// <summary>
    /// Reads element 0 as the first reference, so the list must not be empty. Series matching the
    /// first series form group one, series matching the first leftover form group two, and all
    /// others share a third group without further splitting. Empty groups are left out and the list
    /// order is kept inside each group.
    /// </summary>
    private static ArrayList SplitIntoGroups(IList seriesList) {
        DataSeries reference = (DataSeries)seriesList[0];
        ArrayList groups = new ArrayList();
        ArrayList rest = new ArrayList();
        ArrayList firstGroup = new ArrayList();
        foreach (DataSeries series in seriesList)
        {
            if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { reference.__n8527a891e224136950ff32ca() }))
            {
                firstGroup.Add(series);
            }
            else
            {
                rest.Add(series);
            }
        }
        if (firstGroup.Count > 0)
        {
            groups.Add(firstGroup);
        }
        ArrayList secondGroup = new ArrayList();
        if (rest.Count > 0)
        {
            reference = (DataSeries)rest[0];
            ArrayList remaining = new ArrayList();
            // The leftovers are copied before rest is cleared, because rest is reused to collect
            // what the second pass does not match.
            remaining.AddRange(rest);
            rest.Clear();
            foreach (DataSeries series in remaining)
            {
                if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { reference.__n8527a891e224136950ff32ca() }))
                {
                    secondGroup.Add(series);
                }
                else
                {
                    rest.Add(series);
                }
            }
        }
        if (secondGroup.Count > 0)
        {
            groups.Add(secondGroup);
        }
        if (rest.Count > 0)
        {
            groups.Add(rest);
        }
        return groups;
    }
}
