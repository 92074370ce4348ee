/*
 * Builds a chart's layout items from its series and data labels, and works out value bounds and
 * largest counts across a set of series. BuildLayout reads a model's series and one of two label
 * lists, checks each one's key against the frame's source list, and adds new LayoutItem objects to
 * the frame's target list. Series items are appended in order, and label items are placed by
 * AppendSorted. GetBounds uses SplitIntoGroups to form up to three groups, merges each group's
 * bounds from TryComputeBounds, then lets the series' own settings replace either end.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using SF=Spire.License;
using System.Web;
using Microsoft.Win32;
using System.Xml.XPath;
using System.Windows.Forms;


using System.Linq;
using LanvoDex.Graphics;

internal partial class AxisTickCalculator
{
    #region Methods

    /// <summary>
    /// Items go into targetItems in a fixed order. Series come first, in list order, then labels.
    /// Any key whose existing source item reports true from __ne7f6c011776e8db7cd330b54 gets no new
    /// item.
    /// </summary>
    internal static void BuildLayout(ChartModel4 model)
    {
        ArrayList seriesList = model.ahcs().aryt();
        LayoutFrame frame = model.ahcr();
        ItemList3 sourceItems = frame.avea();
        ItemList3 targetItems = frame.avdz();
        bool usePrimaryLabels = true;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartModel3 series = (ChartModel3) seriesList[seriesIndex];
            // Only the first series decides which label list is used. A true result there switches
            // the whole label pass to aryw instead of aryv.
            if (seriesIndex == 0 && series.__n76a50887d8f1c2e930175542())
            {
                usePrimaryLabels = false;
            }
            int seriesKey = series.__n6b86b273ff34fce19d6b804e();
            LayoutItem existingItem = sourceItems.oxh(seriesKey);
            if (existingItem == null)
            {
                LayoutItem newItem = new LayoutItem(model, frame, seriesKey);
                newItem.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                newItem.__n5feceb66ffc86f38d952786c(ImportMode.Text);
                newItem.__n5feceb66ffc86f38d952786c(series);
                targetItems.__n5feceb66ffc86f38d952786c(newItem);
            }
            else if (!existingItem.__ne7f6c011776e8db7cd330b54())
            {
                LayoutItem newItem = new LayoutItem(model, frame, seriesKey);
                newItem.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                newItem.__n5feceb66ffc86f38d952786c(ImportMode.Text);
                newItem.__n5feceb66ffc86f38d952786c(series);
                // The rebuilt item keeps the value that the existing source item exposes, so that
                // state carries over into the new one.
                newItem.__n5feceb66ffc86f38d952786c(existingItem.__n6b86b273ff34fce19d6b804e());
                targetItems.__n5feceb66ffc86f38d952786c(newItem);
            }
        }
        if (usePrimaryLabels)
        {
            ArrayList primaryLabels = model.ahcs().aryv();
            // This is computed once, before any label is added. The sorted search therefore starts
            // at the last series item and not at index 0. For example, three series items give
            // startIndex 2.
            int startIndex = targetItems.Count > 0 ? targetItems.Count - 1 : 0;
            for (int labelIndex = 0; labelIndex < primaryLabels.Count; labelIndex++)
            {
                DataLabel2 label = (DataLabel2)primaryLabels[labelIndex];
                // Label keys are offset by the series count so they sort after the series keys.
                // For example, 3 series and a label returning 1 give key 4.
                int labelKey = seriesList.Count + label.__n3fdba35f04dc8c462986c992();
                LayoutItem existingItem = sourceItems.oxh(labelKey);
                if (existingItem == null)
                {
                    LayoutItem labelItem = new LayoutItem(model, frame, labelKey);
                    labelItem.__n5feceb66ffc86f38d952786c(label.__n2c624232cdd221771294dfbb());
                    labelItem.__n5feceb66ffc86f38d952786c(ImportMode.Line);
                    labelItem.__n5feceb66ffc86f38d952786c(label.ablr().algc());
                    labelItem.__n5feceb66ffc86f38d952786c(label);
                    // Unlike series, labels are inserted by their sort value at or after
                    // startIndex, not simply appended.
                    AppendSorted(labelItem, targetItems, startIndex);
                }
                else if (!existingItem.__ne7f6c011776e8db7cd330b54())
                {
                    LayoutItem labelItem = new LayoutItem(model, frame, labelKey);
                    labelItem.__n5feceb66ffc86f38d952786c(label.__n2c624232cdd221771294dfbb());
                    labelItem.__n5feceb66ffc86f38d952786c(ImportMode.Line);
                    labelItem.__n5feceb66ffc86f38d952786c(label.ablr().algc());
                    labelItem.__n5feceb66ffc86f38d952786c(label);
                    labelItem.__n5feceb66ffc86f38d952786c(existingItem.__n6b86b273ff34fce19d6b804e());
                    AppendSorted(labelItem, targetItems, startIndex);
                }
            }
            // Returning here skips the secondary-label pass, so only one of the two label lists is
            // ever laid out per call.
            return;
        }
        ArrayList secondaryLabels = model.ahcs().aryw();
        // This mirrors the primary pass but reads aryw. The same key offset and sorted insertion
        // apply.
        int secondaryStartIndex = targetItems.Count > 0 ? targetItems.Count - 1 : 0;
        for (int labelIndex = 0; labelIndex < secondaryLabels.Count; labelIndex++)
        {
            DataLabel2 label = (DataLabel2) secondaryLabels[labelIndex];
            int labelKey = seriesList.Count + label.__n3fdba35f04dc8c462986c992();
            LayoutItem existingItem = sourceItems.oxh(labelKey);
            if (existingItem == null)
            {
                LayoutItem labelItem = new LayoutItem(model, frame, labelKey);
                labelItem.__n5feceb66ffc86f38d952786c(label.__n2c624232cdd221771294dfbb());
                labelItem.__n5feceb66ffc86f38d952786c(ImportMode.Line);
                labelItem.__n5feceb66ffc86f38d952786c(label.ablr().algc());
                labelItem.__n5feceb66ffc86f38d952786c(label);
                AppendSorted(labelItem, targetItems, secondaryStartIndex);
            }
            else if (!existingItem.__ne7f6c011776e8db7cd330b54())
            {
                LayoutItem labelItem = new LayoutItem(model, frame, labelKey);
                labelItem.__n5feceb66ffc86f38d952786c(label.__n2c624232cdd221771294dfbb());
                labelItem.__n5feceb66ffc86f38d952786c(ImportMode.Line);
                labelItem.__n5feceb66ffc86f38d952786c(label.ablr().algc());
                labelItem.__n5feceb66ffc86f38d952786c(label);
                labelItem.__n5feceb66ffc86f38d952786c(existingItem.__n6b86b273ff34fce19d6b804e());
                AppendSorted(labelItem, targetItems, secondaryStartIndex);
            }
        }
    }
    /// <summary>
    /// Returns the largest mvy() count among the entries by sorting all counts and taking the last.
    /// For example, counts [4, 9, 2] sort to [2, 4, 9] and give 9. An empty list gives 0.
    /// </summary>
    internal static int GetLargestCount(IList values)
    {
        ArrayList counts = new ArrayList();
        for (int index = 0; index < values.Count; index++)
        {
            counts.Add(((ChartModel3) values[index]).mvy().Count);
        }
        counts.Sort();
        if (counts.Count == 0)
        {
            return 0;
        }
        return (int) counts[counts.Count - 1];
    }
    /// <summary>
    /// If every group fails TryComputeBounds, both outputs stay 0.0 unless the series overrides
    /// replace them. The return value comes from AllValuesValid, not from whether any bounds were
    /// computed.
    /// </summary>
    internal static bool GetBounds(IList values, out double minimum, out double maximum, ChartSeries2 series)
    {
        ArrayList groups = SplitIntoGroups(values);
        minimum = 0.0;
        maximum = 0.0;
        int firstValidIndex = 0;
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            double groupMinimum;
            double groupMaximum;
            bool computed = TryComputeBounds((ArrayList) groups[groupIndex], out groupMinimum, out groupMaximum, series);
            // Leading groups that fail are skipped by moving firstValidIndex forward. The first
            // group that succeeds then seeds minimum and maximum instead of widening from 0.0.
            if (groupIndex == firstValidIndex && !computed)
            {
                firstValidIndex++;
                continue;
            }
            if (groupIndex == firstValidIndex)
            {
                minimum = groupMinimum;
                maximum = groupMaximum;
                continue;
            }
            // A failing group after the seed is ignored and does not reset the range.
            if (!computed)
            {
                continue;
            }
            if (groupMinimum < minimum)
            {
                minimum = groupMinimum;
            }
            if (groupMaximum > maximum)
            {
                maximum = groupMaximum;
            }
        }
        // When this flag is false, the series supplies the minimum and any computed value is
        // discarded. If __ne7f6c011776e8db7cd330b54 is true, the value first passes through
        // MathHelper.ayjq.
        if (!series.__n670671cd97404156226e5079())
        {
            minimum = series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(series.__nf5ca38f748a1d6eaf726b8a4()) : series.__nf5ca38f748a1d6eaf726b8a4();
        }
        // The same override rule applies to the maximum, using the series' other stored bound.
        if (!series.__n59e19706d51d39f66711c265())
        {
            maximum = series.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(series.__nb17ef6d19c7a5b1ee83b907c()) : series.__nb17ef6d19c7a5b1ee83b907c();
        }
        return AllValuesValid(values);
    }
    /// <summary>
    /// Requires at least one value, because values[0] is read without a check. Items matching the
    /// first entry's token kind form group one. Items matching the first leftover form group two.
    /// Everything else becomes a third group without further splitting, and the original order is
    /// kept within each group.
    /// </summary>
    private static ArrayList SplitIntoGroups(IList values)
    {
        ChartModel3 reference = (ChartModel3) values[0];
        ArrayList groups = new ArrayList();
        ArrayList remaining = new ArrayList();
        ArrayList firstGroup = new ArrayList();
        foreach (ChartModel3 value in values)
        {
            if (value.__n5feceb66ffc86f38d952786c(new TokenKind[] { reference.__n8527a891e224136950ff32ca() }))
            {
                firstGroup.Add(value);
            }
            else
            {
                remaining.Add(value);
            }
        }
        // Empty groups are never added, so the result holds between zero and three lists.
        if (firstGroup.Count > 0)
        {
            groups.Add(firstGroup);
        }
        ArrayList secondGroup = new ArrayList();
        if (remaining.Count > 0)
        {
            reference = (ChartModel3) remaining[0];
            // The leftovers are copied before remaining is cleared, so the loop walks a stable
            // list while remaining is refilled with the items that still do not match.
            ArrayList pending = new ArrayList();
            pending.AddRange(remaining);
            remaining.Clear();
            foreach (ChartModel3 value in pending)
            {
                if (value.__n5feceb66ffc86f38d952786c(new TokenKind[] { reference.__n8527a891e224136950ff32ca() }))
                {
                    secondGroup.Add(value);
                }
                else
                {
                    remaining.Add(value);
                }
            }
        }
        if (secondGroup.Count > 0)
        {
            groups.Add(secondGroup);
        }
        if (remaining.Count > 0)
        {
            groups.Add(remaining);
        }
        return groups;
    }
    /// <summary>
    /// Does a linear scan from startIndex for the first item whose sort value is strictly greater
    /// than the new item's, and inserts before it. For example, values [1, 3, 5] and a new item of
    /// 4 put it before 5. An equal value goes after existing equal items. Items before startIndex
    /// are never compared.
    /// </summary>
    private static void AppendSorted(LayoutItem item, ItemList3 items, int startIndex)
    {
        bool append = true;
        for (int index = startIndex; index < items.Count; index++)
        {
            if (items.oxg(index).__n4e07408562bedb8b60ce05c1() > item.__n4e07408562bedb8b60ce05c1())
            {
                append = false;
                items.__n5feceb66ffc86f38d952786c(index, item);
                break;
            }
        }
        // If no larger value was found, the item goes at the end of the list.
        if (!append)
        {
            return;
        }
        items.__n5feceb66ffc86f38d952786c(item);
    }
    #endregion
}
