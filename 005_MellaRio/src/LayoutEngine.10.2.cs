/*
 * Builds legend-style entries for a canvas and computes value extents over cell records.
 * BuildLayout adds one entry per record and one per color scheme, skipping any index whose entry
 * in the workbook list reports itself selected. Scheme entries are placed with InsertSorted so
 * that they stay ordered by a numeric key. TryGetExtent splits the records into value-kind groups
 * with SplitIntoGroups, merges each group's bounds, then lets the series override either end.
 */
using System;
using System.Collections;

internal partial struct LayoutEngine
{
    internal static void BuildLayout(LayoutContext context)
    {
        ArrayList records = context.aiko().mzj();
        Canvas canvas = context.aikn();
        EntryList workbook = canvas.pzm();
        EntryList entries = canvas.pzl();
        // The first record's flag alone decides which scheme list is read later. When it is true,
        // the mzm list is used instead of mzl.
        bool useSchemes = true;
        for (int i = 0; i < records.Count; i++)
        {
            CellRecord5 record = (CellRecord5)records[i];
            if (i == 0 && record.__n4a44dc15364204a80fe80e90())
            {
                useSchemes = false;
            }
            int index = record.__n6b86b273ff34fce19d6b804e();
            StyledText existing = workbook.mzr(index);
            // A selected existing entry is kept as it is, and no replacement is built for that
            // index.
            if (existing != null && existing.IsSelected())
            {
                continue;
            }
            StyledText entry = new StyledText(context, canvas, index);
            entry.__n5feceb66ffc86f38d952786c(record.__n19581e27de7ced00ff1ce50b());
            entry.__n5feceb66ffc86f38d952786c(EntryTag.Series);
            entry.__n5feceb66ffc86f38d952786c(record);
            // An unselected existing entry still passes its font and fore color on, so rebuilding
            // keeps its text styling.
            if (existing != null)
            {
                entry.__n5feceb66ffc86f38d952786c(existing.GetTextFont());
                entry.__n5feceb66ffc86f38d952786c(existing.GetForeColor());
            }
            entries.mzr(entry);
        }
        ArrayList schemes = useSchemes ? context.aiko().mzl() : context.aiko().mzm();
        // Sorted insertion begins at the last record entry. For example, with 3 record entries,
        // start is 2.
        int start = entries.Count > 0 ? entries.Count - 1 : 0;
        for (int j = 0; j < schemes.Count; j++)
        {
            ColorScheme scheme = (ColorScheme)schemes[j];
            // Scheme indexes come after the record indexes. For example, with 4 records and a
            // scheme value of 1, the index is 5.
            int index = records.Count + scheme.__n3fdba35f04dc8c462986c992();
            StyledText existing = workbook.mzr(index);
            if (existing != null && existing.IsSelected())
            {
                continue;
            }
            StyledText entry = new StyledText(context, canvas, index);
            entry.__n5feceb66ffc86f38d952786c(scheme.__n2c624232cdd221771294dfbb());
            entry.__n5feceb66ffc86f38d952786c(EntryTag.Scheme);
            entry.__n5feceb66ffc86f38d952786c(scheme.ywz().yxj());
            entry.__n5feceb66ffc86f38d952786c(scheme);
            if (existing != null)
            {
                entry.__n5feceb66ffc86f38d952786c(existing.GetTextFont());
                entry.__n5feceb66ffc86f38d952786c(existing.GetForeColor());
            }
            InsertSorted(entry, entries, start);
        }
    }
    
    /// <summary>
    /// Inserts before the first entry at or after start whose key is strictly greater, so entries
    /// with equal keys keep their arrival order. For example, keys from start of [2, 5] and an
    /// entry key of 3 place the entry where 5 was.
    /// </summary>
    private static void InsertSorted(StyledText entry, EntryList entries, int start)
    {
        if (entries.Count == 0)
        {
            entries.mzr(entry);
            return;
        }
        bool inserted = false;
        for (int i = start; i < entries.Count; i++)
        {
            if (entries.mzq(i).__n4e07408562bedb8b60ce05c1() > entry.__n4e07408562bedb8b60ce05c1())
            {
                entries.mzr(i, entry);
                inserted = true;
                break;
            }
        }
        // No greater key was found, so the entry goes at the end.
        if (!inserted)
        {
            entries.mzr(entry);
        }
    }
    
    /// <summary>
    /// Returns the largest aeft count after an ascending sort, or 0 for an empty list. For example,
    /// counts 4, 1, 7 sort to 1, 4, 7 and give 7.
    /// </summary>
    internal static int MaxSpanCount(IList records)
    {
        ArrayList counts = new ArrayList();
        for (int i = 0; i < records.Count; i++)
        {
            counts.Add(((CellRecord5)records[i]).aeft().Count);
        }
        counts.Sort();
        if (counts.Count != 0)
        {
            return (int)counts[counts.Count - 1];
        }
        return 0;
    }
    
    internal static bool TryGetExtent(IList records, out double min, out double max, DataSeries series)
    {
        IList groups = SplitIntoGroups(records);
        min = 0;
        max = 0;
        // Leading groups whose bounds cannot be found are skipped, and the first group that
        // succeeds seeds min and max.
        int first = 0;
        for (int i = 0; i < groups.Count; i++)
        {
            double groupMin;
            double groupMax;
            bool found = TryGetBounds((ArrayList)groups[i], out groupMin, out groupMax);
            if (i == first)
            {
                if (!found)
                {
                    first++;
                    continue;
                }
                min = groupMin;
                max = groupMax;
            }
            else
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
        // When no group gave bounds and exactly one of the two series flags is set, the range
        // falls back to 0 to 1, and the series receives whichever end it lacks.
        if (first == groups.Count && series.__n670671cd97404156226e5079() != series.__n59e19706d51d39f66711c265())
        {
            min = 0;
            max = 1;
            if (!series.__n670671cd97404156226e5079())
            {
                series.__nef2d127de37b942baad06145(0d);
            }
            if (!series.__n59e19706d51d39f66711c265())
            {
                series.__n6b86b273ff34fce19d6b804e(1d);
            }
        }
        else
        {
            // Each series end whose flag is clear replaces the computed bound. The value passes
            // through aowa when the __n3fdba35f04dc8c462986c992 flag is set.
            if (!series.__n670671cd97404156226e5079())
            {
                min = (series.__n3fdba35f04dc8c462986c992() ? series.aowa(series.__nf5ca38f748a1d6eaf726b8a4()) : series.__nf5ca38f748a1d6eaf726b8a4());
            }
            if (!series.__n59e19706d51d39f66711c265())
            {
                max = (series.__n3fdba35f04dc8c462986c992() ? series.aowa(series.__nb17ef6d19c7a5b1ee83b907c()) : series.__nb17ef6d19c7a5b1ee83b907c());
            }
        }
        return AllItemsVisible(records);
    }
    
    /// <summary>
    /// Splits records into at most three groups: records matching the first record's kind, then
    /// records matching the first remaining record's kind, then all the rest together. Empty groups
    /// are left out. For example, kinds A, B, A, C, B give [A, A], [B, B], [C]. The list needs at
    /// least one record, since records[0] is read first.
    /// </summary>
    private static IList SplitIntoGroups(IList records)
    {
        CellRecord5 first = (CellRecord5)records[0];
        ArrayList groups = new ArrayList();
        ArrayList rest = new ArrayList();
        ArrayList matching = new ArrayList();
        foreach (CellRecord5 record in records)
        {
            if (record.__n6b86b273ff34fce19d6b804e(new ValueKind[] { first.__n8527a891e224136950ff32ca() }))
            {
                matching.Add(record);
            }
            else
            {
                rest.Add(record);
            }
        }
        if (matching.Count > 0)
        {
            groups.Add(matching);
        }
        ArrayList second = new ArrayList();
        if (rest.Count > 0)
        {
            first = (CellRecord5)rest[0];
            ArrayList pending = new ArrayList();
            pending.AddRange(rest);
            rest.Clear();
            foreach (CellRecord5 record in pending)
            {
                if (record.__n6b86b273ff34fce19d6b804e(new ValueKind[] { first.__n8527a891e224136950ff32ca() }))
                {
                    second.Add(record);
                }
                else
                {
                    rest.Add(record);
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
