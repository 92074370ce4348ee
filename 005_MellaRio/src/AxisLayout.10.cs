/*
 * Builds the entry nodes for a sheet's layer from its data series and frame styles, and computes
 * axis bounds over groups of related series. EmitEntries adds one entry per series in list order,
 * then slots frame entries in by order value through AppendSorted, skipping any key whose existing
 * node reports the checked flag. ComputeBounds first splits the series with GroupConnected, merges
 * the bounds of each group, and then lets the scale's own settings override or fill in the result.
 */
using System;
using System.Collections;

internal partial struct AxisLayout
{
    internal static void EmitEntries(Worksheet3 sheet)
    {
        ArrayList seriesList = sheet.aldq().ovl();
        Layer2 layer = sheet.aldp();
        NodeList existing = layer.rwz();
        NodeList entries = layer.rwy();
        // Only the first series can clear this flag, and the flag decides which of the sheet's two
        // frame lists is read after the loop.
        bool useMainFrames = true;

        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries series = (DataSeries)seriesList[index];
            if (index == 0 && series.__n9f14025af0065b30e47e23eb())
            {
                useMainFrames = false;
            }

            int key = series.__n6b86b273ff34fce19d6b804e();
            Node found = existing.ovt(key);
            // An existing node with this key and its flag set keeps its place, so no new entry is
            // built for it.
            if (found != null && found.__n4a44dc15364204a80fe80e90())
            {
                continue;
            }

            Node entry = new Node(sheet, layer, key);
            entry.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
            entry.__n5feceb66ffc86f38d952786c(EntryMarker.Series);
            entry.__n5feceb66ffc86f38d952786c(series);
            if (found != null)
            {
                // A replaced node passes two of its values on to the new entry.
                entry.__n5feceb66ffc86f38d952786c(found.__n6b86b273ff34fce19d6b804e());
                entry.__n5feceb66ffc86f38d952786c(found.__nd4735e3a265e16eee03f5971());
            }
            entries.__n5feceb66ffc86f38d952786c(entry);
        }

        ArrayList frames = useMainFrames ? sheet.aldq().ovn() : sheet.aldq().ovo();
        // The search for frame entries starts at the last entry present after the series loop, so
        // earlier entries are never compared. With three entries, frames are compared from index 2
        // onward.
        int start = entries.Count > 0 ? entries.Count - 1 : 0;

        for (int index = 0; index < frames.Count; index++)
        {
            FrameStyle frame = (FrameStyle)frames[index];
            // Frame keys are offset by the series count, which moves them past the range 0 to
            // count minus one.
            int key = seriesList.Count + frame.__n3fdba35f04dc8c462986c992();
            Node found = existing.ovt(key);
            if (found != null && found.__n4a44dc15364204a80fe80e90())
            {
                continue;
            }

            Node entry = new Node(sheet, layer, key);
            entry.__n5feceb66ffc86f38d952786c(frame.__n2c624232cdd221771294dfbb());
            entry.__n5feceb66ffc86f38d952786c(EntryMarker.Frame);
            entry.__n5feceb66ffc86f38d952786c(frame.abie().abio());
            entry.__n5feceb66ffc86f38d952786c(frame);
            if (found != null)
            {
                entry.__n5feceb66ffc86f38d952786c(found.__n6b86b273ff34fce19d6b804e());
                entry.__n5feceb66ffc86f38d952786c(found.__nd4735e3a265e16eee03f5971());
            }
            AppendSorted(entry, entries, start);
        }
    }

    /// <summary>
    /// Inserts the node before the first entry, at or after start, whose order value is greater
    /// than the node's. If there is none, it goes at the end. Entries with an equal value stay
    /// ahead of it, so equal values keep their arrival order. For example, with values [4, 7] from
    /// start on, a node with value 5 goes where 7 was.
    /// </summary>
    private static void AppendSorted(Node node, NodeList list, int start)
    {
        if (list.Count == 0)
        {
            list.__n5feceb66ffc86f38d952786c(node);
            return;
        }

        bool inserted = false;
        for (int index = start; index < list.Count; index++)
        {
            if (list.ovs(index).__n4e07408562bedb8b60ce05c1() > node.__n4e07408562bedb8b60ce05c1())
            {
                list.__n5feceb66ffc86f38d952786c(index, node);
                inserted = true;
                break;
            }
        }

        if (!inserted)
        {
            list.__n5feceb66ffc86f38d952786c(node);
        }
    }

    /// <summary>
    /// Returns the largest group count among the series, found by sorting the counts and taking the
    /// last one. Counts 3, 5 and 2 sort to 2, 3, 5 and give 5. An empty list gives 0.
    /// </summary>
    internal static int MaxGroupSize(IList series)
    {
        ArrayList sizes = new ArrayList();
        for (int index = 0; index < series.Count; index++)
        {
            sizes.Add(((DataSeries)series[index]).agwb().Count);
        }

        if (sizes.Count == 0)
        {
            return 0;
        }

        sizes.Sort();
        return (int)sizes[sizes.Count - 1];
    }

    internal static bool ComputeBounds(IList series, out double minimum, out double maximum, AxisScale scale)
    {
        IList groups = GroupConnected(series);
        minimum = 0.0;
        maximum = 0.0;
        int skipped = 0;
        for (int index = 0; index < groups.Count; index++)
        {
            double groupMin;
            double groupMax;
            // Example: if group 0 finds nothing, skipped becomes 1. Group 1 giving (2, 8) seeds
            // the range, and group 2 giving (1, 5) widens it to (1, 8).
            bool found = ComputeBounds((ArrayList)groups[index], out groupMin, out groupMax);
            // Leading groups with no bounds are skipped; the first group that yields bounds seeds
            // minimum and maximum, and later groups that yield bounds only widen them.
            if (index == skipped && !found)
            {
                skipped++;
                continue;
            }

            if (index == skipped)
            {
                minimum = groupMin;
                maximum = groupMax;
            }
            else if (found)
            {
                if (groupMin < minimum)
                {
                    minimum = groupMin;
                }

                if (groupMax > maximum)
                {
                    maximum = groupMax;
                }
            }
        }

        // When no group yields bounds and exactly one of the two scale flags is set, the range
        // falls back to 0 to 1, and the scale gets that default on the unset side.
        if (skipped == groups.Count && scale.__n670671cd97404156226e5079() != scale.__n59e19706d51d39f66711c265())
        {
            minimum = 0;
            maximum = 1;
            if (!scale.__n670671cd97404156226e5079())
            {
                scale.__nef2d127de37b942baad06145(0.0);
            }

            if (!scale.__n59e19706d51d39f66711c265())
            {
                scale.artt(1.0);
            }
        }
        else
        {
            // Each side whose flag is not set takes its value from the scale, passed through artr
            // when the other scale flag holds.
            if (!scale.__n670671cd97404156226e5079())
            {
                minimum = scale.__ne7f6c011776e8db7cd330b54() ? scale.artr(scale.__nf5ca38f748a1d6eaf726b8a4()) : scale.__nf5ca38f748a1d6eaf726b8a4();
            }

            if (!scale.__n59e19706d51d39f66711c265())
            {
                maximum = scale.__ne7f6c011776e8db7cd330b54() ? scale.artr(scale.__nb17ef6d19c7a5b1ee83b907c()) : scale.__nb17ef6d19c7a5b1ee83b907c();
            }
        }

        // The return value comes from AllItemsValid and does not say whether any bounds were
        // found.
        return AllItemsValid(series);
    }

    /// <summary>
    /// Splits the series into at most three groups, in list order. The first group holds those
    /// matching the first series' token kind. The second holds those among the rest that match the
    /// first leftover's kind. The third holds every series left over. Empty groups are left out.
    /// The list must hold at least one series, because series[0] is read.
    /// </summary>
    private static IList GroupConnected(IList series)
    {
        DataSeries first = (DataSeries)series[0];
        ArrayList groups = new ArrayList();
        ArrayList rest = new ArrayList();
        ArrayList linked = new ArrayList();
        IEnumerator enumerator = series.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DataSeries item = (DataSeries)enumerator.Current;
                if (item.agvs(new TokenKind[] { first.__n8527a891e224136950ff32ca() }))
                {
                    linked.Add(item);
                }
                else
                {
                    rest.Add(item);
                }
            }
        }
        finally
        {
            // The enumerator is disposed only if it implements IDisposable, the same as a foreach
            // loop does.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        if (linked.Count > 0)
        {
            groups.Add(linked);
        }

        ArrayList secondGroup = new ArrayList();
        if (rest.Count > 0)
        {
            // The second pass uses the first series that did not match as its reference.
            first = (DataSeries)rest[0];

            ArrayList pending = new ArrayList();
            pending.AddRange(rest);
            // The list is refilled by this pass, so afterwards it holds only the series that
            // matched neither reference.
            rest.Clear();

            enumerator = pending.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DataSeries item = (DataSeries)enumerator.Current;
                    if (item.agvs(new TokenKind[] { first.__n8527a891e224136950ff32ca() }))
                    {
                        secondGroup.Add(item);
                    }
                    else
                    {
                        rest.Add(item);
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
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
