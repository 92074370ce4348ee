/*
 * Builds page entries for a chart model and works out the value span its series cover. Arrange
 * first gives each series an EntryLink in the target page collection, then adds entries for a list
 * of Bounds, placing those by key through InsertSorted. Measure splits the series into at most
 * three groups with GroupConnected and merges each group's bounds from TryGetBounds. It then lets
 * the supplied range replace either end. FindMaxOffset reports the largest per-series item count.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal partial class ChartLayoutHelper
{
    internal static void Arrange(ChartModel2 model)
    {
        ArrayList seriesList = model.ahbx().arxy();
        ILayoutScope scope = model.ahbw();
        PageCollection sourcePages = scope.avdf();
        PageCollection targetPages = scope.avde();
        bool useFirstBounds = true;
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries series = (DataSeries)seriesList[index];
            if (index == 0 && series.__n76a50887d8f1c2e930175542())
            {
                useFirstBounds = false;
            }
            int pageIndex = series.__n6b86b273ff34fce19d6b804e();
            // A series gets a new entry when no page with its index exists in the source
            // collection, or when the existing page fails its check; a page that passes is left
            // alone.
            EntryLink existing = sourcePages.FindPage(pageIndex);
            if (existing == null)
            {
                EntryLink entry = new EntryLink(model, scope, pageIndex);
                entry.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                entry.__n5feceb66ffc86f38d952786c(ElementKind3.Series);
                entry.__n5feceb66ffc86f38d952786c(series);
                targetPages.__n5feceb66ffc86f38d952786c(entry);
            }
            else if (!existing.__ne7f6c011776e8db7cd330b54())
            {
                EntryLink entry = new EntryLink(model, scope, pageIndex);
                entry.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                entry.__n5feceb66ffc86f38d952786c(ElementKind3.Series);
                entry.__n5feceb66ffc86f38d952786c(series);
                // Unlike the branch above, this entry also carries the existing page's value so it
                // stays tied to that page.
                entry.__n5feceb66ffc86f38d952786c(existing.__n6b86b273ff34fce19d6b804e());
                targetPages.__n5feceb66ffc86f38d952786c(entry);
            }
        }

        ArrayList boundsList = useFirstBounds ? model.ahbx().arya() : model.ahbx().aryb();
        // The sorted pass scans from the last series entry onward, so bounds entries cannot be
        // placed ahead of earlier series entries. For example, three series entries give a start
        // of 2.
        int startIndex = targetPages.Count > 0 ? targetPages.Count - 1 : 0;
        for (int index = 0; index < boundsList.Count; index++)
        {
            Bounds bounds = (Bounds)boundsList[index];
            // Bounds pages are numbered after the series pages. With four series and a bounds
            // value of 1, the page index is 5.
            int pageIndex = seriesList.Count + bounds.__n3fdba35f04dc8c462986c992();
            EntryLink existing = sourcePages.FindPage(pageIndex);
            if (existing != null && existing.__ne7f6c011776e8db7cd330b54())
            {
                continue;
            }
            EntryLink entry = new EntryLink(model, scope, pageIndex);
            entry.__n5feceb66ffc86f38d952786c(bounds.__n2c624232cdd221771294dfbb());
            entry.__n5feceb66ffc86f38d952786c(ElementKind3.Range);
            entry.__n5feceb66ffc86f38d952786c(bounds.abkw().alfh());
            entry.__n5feceb66ffc86f38d952786c(bounds);
            if (existing != null)
            {
                entry.__n5feceb66ffc86f38d952786c(existing.__n6b86b273ff34fce19d6b804e());
            }
            // Bounds entries are placed by key, while series entries were appended in list order.
            InsertSorted(entry, targetPages, startIndex);
        }
    }

    /// <summary>
    /// Puts the entry before the first page, at or after startIndex, whose key is strictly larger,
    /// and appends it when there is none. Equal keys therefore keep arrival order. With keys [1, 4,
    /// 7], a start of 1 and a new key of 4, the entry lands at index 2.
    /// </summary>
    private static void InsertSorted(EntryLink entry, PageCollection pages, int startIndex)
    {
        if (pages.Count == 0)
        {
            pages.__n5feceb66ffc86f38d952786c(entry);
            return;
        }
        bool inserted = false;
        for (int index = startIndex; index < pages.Count; index++)
        {
            if (pages.owl(index).__n4e07408562bedb8b60ce05c1() > entry.__n4e07408562bedb8b60ce05c1())
            {
                pages.__n5feceb66ffc86f38d952786c(index, entry);
                inserted = true;
                break;
            }
        }
        if (!inserted)
        {
            pages.__n5feceb66ffc86f38d952786c(entry);
        }
    }

    /// <summary>
    /// Sorts the per-series counts and takes the last one, which is the largest. Counts 3, 8 and 5
    /// give 8, and an empty list gives 0.
    /// </summary>
    internal static int FindMaxOffset(IList seriesList)
    {
        ArrayList counts = new ArrayList();
        for (int index = 0; index < seriesList.Count; index++)
        {
            counts.Add(((DataSeries)seriesList[index]).mvd().Count);
        }
        counts.Sort();
        if (counts.Count == 0)
        {
            return 0;
        }
        return (int)counts[counts.Count - 1];
    }

    /// <summary>
    /// The first group that yields bounds sets minimum and maximum, and later groups can only widen
    /// them. The returned flag comes from AreItemsValid, not from whether any bounds were found.
    /// </summary>
    internal static bool Measure(IList seriesList, out double minimum, out double maximum, ValueRange range)
    {
        ArrayList groups = GroupConnected(seriesList);
        minimum = 0d;
        maximum = 0d;
        int firstIndex = 0;
        double groupMinimum = 0d;
        double groupMaximum = 0d;
        for (int index = 0; index < groups.Count; index++)
        {
            bool found = TryGetBounds((ArrayList)groups[index], out groupMinimum, out groupMaximum, range);
            // firstIndex moves past leading groups that yield no bounds. If no group yields any,
            // both outputs stay 0.
            if (index == firstIndex)
            {
                if (!found)
                {
                    firstIndex++;
                    continue;
                }
                minimum = groupMinimum;
                maximum = groupMaximum;
            }
            else
            {
                if (groupMinimum < minimum)
                {
                    minimum = groupMinimum;
                }
                if (groupMaximum > maximum)
                {
                    maximum = groupMaximum;
                }
            }
        }

        // Each end of the range, when its flag is not set, replaces the measured value. When the
        // range's other flag holds, that value is first passed through MathHelper2.ayiv.
        if (!range.__n670671cd97404156226e5079())
        {
            if (range.__ne7f6c011776e8db7cd330b54())
            {
                minimum = MathHelper2.ayiv(range.__nf5ca38f748a1d6eaf726b8a4());
            }
            else
            {
                minimum = range.__nf5ca38f748a1d6eaf726b8a4();
            }
        }
        if (!range.__n59e19706d51d39f66711c265())
        {
            if (range.__ne7f6c011776e8db7cd330b54())
            {
                maximum = MathHelper2.ayiv(range.__nb17ef6d19c7a5b1ee83b907c());
            }
            else
            {
                maximum = range.__nb17ef6d19c7a5b1ee83b907c();
            }
        }
        return AreItemsValid(seriesList);
    }

    /// <summary>
    /// The first element is read without a check, so the list must hold at least one series.
    /// </summary>
    private static ArrayList GroupConnected(IList seriesList)
    {
        DataSeries reference = (DataSeries)seriesList[0];
        ArrayList groups = new ArrayList();
        ArrayList others = new ArrayList();
        ArrayList matching = new ArrayList();
        foreach (DataSeries series in seriesList)
        {
            // Series that pass the check against the first series' token form the first group.
            if (series.__n5feceb66ffc86f38d952786c(new TokenKind[] { reference.__n8527a891e224136950ff32ca() }))
            {
                matching.Add(series);
            }
            else
            {
                others.Add(series);
            }
        }
        if (matching.Count > 0)
        {
            groups.Add(matching);
        }

        ArrayList secondMatching = new ArrayList();
        if (others.Count > 0)
        {
            // The first leftover series becomes the reference for a second pass.
            reference = (DataSeries)others[0];
            ArrayList remaining = new ArrayList();
            remaining.AddRange(others);
            // The list is cleared and refilled so it keeps only the second pass's leftovers. Those
            // become a single final group, which caps the result at three groups.
            others.Clear();
            foreach (DataSeries series in remaining)
            {
                if (series.__n5feceb66ffc86f38d952786c(new TokenKind[] { reference.__n8527a891e224136950ff32ca() }))
                {
                    secondMatching.Add(series);
                }
                else
                {
                    others.Add(series);
                }
            }
            if (secondMatching.Count > 0)
            {
                groups.Add(secondMatching);
            }
        }
        if (others.Count > 0)
        {
            groups.Add(others);
        }
        return groups;
    }
}
