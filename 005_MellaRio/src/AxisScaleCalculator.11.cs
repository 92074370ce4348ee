/*
 * Works out axis ranges and tick layouts for chart series. ContentsMatch, ChooseStart and
 * ChooseEnd compare or order the two LayoutNode values that a series returns from agbg and agbh.
 * CombineBounds and GetBounds merge per-group extents of item lists into one range, which node
 * settings can then replace. ApplyLayout takes such a range and repairs degenerate spans. It then
 * asks LayoutSegments for a step, collects ticks, and enlarges the step tenfold while the labels
 * do not fit. Last, it writes the first and last tick and the step back to the node.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisScaleCalculator
{
    /// <summary>
    /// Returns true only when both lists are non-empty, their first items' mnp kinds fall in the
    /// same group ({14,15,16,60}, {6,7,8} or {57}), and at least one of the series' two nodes
    /// reports false from __n19581e27de7ced00ff1ce50b. Kinds 15 and 60 match, while 15 and 7 do
    /// not. A first kind outside every group returns false at once.
    /// </summary>
    private static bool ContentsMatch(ChartSeries series, IList first, IList second)
    {
        // Only the first element of each list is inspected, so an empty list leaves nothing to
        // compare.
        if (second.Count <= 0 || first.Count <= 0)
        {
            return false;
        }

        LayoutNode start = series.agbg();
        LayoutNode end = series.agbh();
        CellItem firstItem = (CellItem)first[0];
        CellItem secondItem = (CellItem)second[0];
        CellKind4 firstKind = firstItem.mnp();
        CellKind4 secondKind = secondItem.mnp();

        bool sameGroup;
        if (firstKind == (CellKind4)14 || firstKind == (CellKind4)15 || firstKind == (CellKind4)16 || firstKind == (CellKind4)60)
        {
            sameGroup = secondKind == (CellKind4)14 || secondKind == (CellKind4)15 || secondKind == (CellKind4)16 || secondKind == (CellKind4)60;
        }
        else if (firstKind == (CellKind4)6 || firstKind == (CellKind4)7 || firstKind == (CellKind4)8)
        {
            sameGroup = secondKind == (CellKind4)6 || secondKind == (CellKind4)7 || secondKind == (CellKind4)8;
        }
        else if (firstKind == (CellKind4)57)
        {
            sameGroup = secondKind == (CellKind4)57;
        }
        else
        {
            return false;
        }

        if (!sameGroup)
        {
            return false;
        }

        return !start.__n19581e27de7ced00ff1ce50b() || !end.__n19581e27de7ced00ff1ce50b();
    }

    /// <summary>
    /// Returns agbg's node unless that node reports false and agbh's reports true. ChooseEnd
    /// applies the same test and returns the other node, so the two methods order the pair
    /// consistently.
    /// </summary>
    private static LayoutNode ChooseStart(ChartSeries series)
    {
        LayoutNode start = series.agbg();
        LayoutNode end = series.agbh();
        if (start.__n19581e27de7ced00ff1ce50b() || !end.__n19581e27de7ced00ff1ce50b())
        {
            return start;
        }

        return end;
    }

    private static LayoutNode ChooseEnd(ChartSeries series)
    {
        LayoutNode start = series.agbg();
        LayoutNode end = series.agbh();
        if (start.__n19581e27de7ced00ff1ce50b() || !end.__n19581e27de7ced00ff1ce50b())
        {
            return end;
        }

        return start;
    }

    /// <summary>
    /// Takes the smaller minimum and the larger maximum, so [2,5] and [-1,3] give [-1,5]. When
    /// __n670671cd97404156226e5079 or __n59e19706d51d39f66711c265 is false, the node's stored value
    /// replaces that bound, passed through MathHelper3.axad when __n3fdba35f04dc8c462986c992 is
    /// true. The bounds are assigned even when the method returns false, which it does if any item
    /// in either list fails mnn.
    /// </summary>
    internal static bool CombineBounds(ArrayList first, ArrayList second, out double minimum, out double maximum, LayoutNode node)
    {
        double firstMin, firstMax, secondMin, secondMax;
        GetBounds(first, out firstMin, out firstMax, node);
        GetBounds(second, out secondMin, out secondMax, node);

        minimum = firstMin < secondMin ? firstMin : secondMin;
        maximum = firstMax < secondMax ? secondMax : firstMax;

        if (!node.__n670671cd97404156226e5079())
        {
            minimum = node.__n3fdba35f04dc8c462986c992() ? MathHelper3.axad(node.__nf5ca38f748a1d6eaf726b8a4()) : node.__nf5ca38f748a1d6eaf726b8a4();
        }

        if (!node.__n59e19706d51d39f66711c265())
        {
            maximum = node.__n3fdba35f04dc8c462986c992() ? MathHelper3.axad(node.__nb17ef6d19c7a5b1ee83b907c()) : node.__nb17ef6d19c7a5b1ee83b907c();
        }

        if (!AllItemsValid(first))
        {
            return false;
        }

        return AllItemsValid(second);
    }

    /// <summary>
    /// The first group seeds the range instead of zero, so all-positive groups do not pull the
    /// minimum down to 0. Groups [1,4] and [3,9] give [1,9]. With no groups, both bounds stay 0.
    /// </summary>
    internal static void GetBounds(ArrayList items, out double minimum, out double maximum, LayoutNode node)
    {
        ArrayList groups = GroupConnected(items);
        minimum = 0d;
        maximum = 0d;
        for (int index = 0; index < groups.Count; index++)
        {
            double groupMin, groupMax;
            ComputeExtent((ArrayList)groups[index], out groupMin, out groupMax, node);
            if (index == 0)
            {
                minimum = groupMin;
                maximum = groupMax;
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
    }

    private static void CopyFrom(LayoutNode target, LayoutNode source)
    {
        target.ope = source.ope;
        target.opu(source.__nb17ef6d19c7a5b1ee83b907c());
        target.__n4e07408562bedb8b60ce05c1(source.__nf5ca38f748a1d6eaf726b8a4());
        target.__nd4735e3a265e16eee03f5971(source.__ne629fa6598d732768f7c726b());
        target.__n4b227777d4dd1fc61c6f884f(source.__n8527a891e224136950ff32ca());
        target.opu(source.__n9400f1b21cb527d7fa3d3eab());
        target.__ne7f6c011776e8db7cd330b54(source.__n4ec9599fc203d176a301536c());
    }

    /// <summary>
    /// Snapshots ope and four getter values into the fields oor to oov.
    /// </summary>
    private static void SyncBackup(LayoutNode node)
    {
        node.oor = node.ope;
        node.oos = node.__nb17ef6d19c7a5b1ee83b907c();
        node.oot = node.__nf5ca38f748a1d6eaf726b8a4();
        node.oou = node.__n8527a891e224136950ff32ca();
        node.oov = node.__n4ec9599fc203d176a301536c();
    }

    /// <summary>
    /// An empty list yields true. Every item is visited instead of stopping at the first failure,
    /// and foreach casts each element to CellItem, so any other element type throws
    /// InvalidCastException.
    /// </summary>
    private static bool AllItemsValid(IList items)
    {
        bool result = true;
        foreach (CellItem item in items)
        {
            if (!item.mnn())
            {
                result = false;
            }
        }

        return result;
    }

    private static bool HasMatchingItems(IList items)
    {
        bool result = true;
        foreach (CellItem item in items)
        {
            if (!item.mnm())
            {
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Nodes for which __n3fdba35f04dc8c462986c992 is true are handed entirely to LayoutItem. For
    /// all other nodes, maxValue and minValue keep the caller's range, and those values go to
    /// LayoutSegments and CollectTickValues.
    /// </summary>
    internal static void ApplyLayout(RenderContext context, LayoutNode node, double maximum, double minimum, bool keepDefault, ArrayList ticks, CellKind4 kind, Rectangle bounds, bool horizontal, CellItem label)
    {
        int textKey = 12;

        if (node.__n3fdba35f04dc8c462986c992())
        {
            LayoutItem(context, node, maximum, minimum, ticks, kind, bounds, horizontal, label);
            return;
        }

        double maxValue = maximum;
        double minValue = minimum;
        ChartSeries series = node.opz();
        bool isSeparator = IsSeparatorKind(kind);

        // An all-zero range gets the span 0 to 1.2, cut to 0 to 1 for punctuation, separator or
        // delimiter kinds, when agbl is true, or when keepDefault is false.
        if (maximum == minimum && maximum == 0d)
        {
            double defaultMax = 1.2;
            if (IsPunctuationKind(kind) || isSeparator || node.opz().agbl() || IsDelimiterKind(kind) || !keepDefault)
            {
                defaultMax = 1d;
            }

            node.opu(defaultMax);
            maximum = defaultMax;
            maxValue = defaultMax;
            node.__n4e07408562bedb8b60ce05c1(0d);

            if (isSeparator && node.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971() == "")
            {
                node.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
                node.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(false);
            }
        }
        else if (maximum <= minimum)
        {
            // A flat or reversed range is widened by one unit only when exactly one flag is true.
            // With maximum = minimum = 5 and only the minimum flag true, minimum becomes 4. When
            // both flags are equal, the range is left as it is.
            bool maxAuto = node.__n59e19706d51d39f66711c265();
            bool minAuto = node.__n670671cd97404156226e5079();
            if (!maxAuto && minAuto)
            {
                node.__n4e07408562bedb8b60ce05c1(maximum - 1d);
                minimum = node.__nf5ca38f748a1d6eaf726b8a4();
            }
            else if (maxAuto && !minAuto)
            {
                node.opu(minimum + 1d);
                maximum = node.__nb17ef6d19c7a5b1ee83b907c();
            }
        }

        bool maxFlag = node.__n59e19706d51d39f66711c265();
        bool minFlag = node.__n670671cd97404156226e5079();
        double step = 0d;
        int divisions = 1;

        if (isSeparator)
        {
            // For separator kinds, an exact ±100 bound is written to the node when its flag is
            // true.
            if (maximum == 100d && node.__n59e19706d51d39f66711c265())
            {
                node.opu(100d);
            }

            if (minimum == -100d && node.__n670671cd97404156226e5079())
            {
                node.__n4e07408562bedb8b60ce05c1(-100d);
            }
        }

        double segmentStart = 0d;
        double segmentEnd = 0d;
        LayoutSegments(ref segmentStart, ref segmentEnd, ref minimum, ref maximum, ref step, ref divisions, node, horizontal, maxValue, minValue, maxFlag, minFlag, isSeparator);

        // Raises the step to at least __n4ec9599fc203d176a301536c. Before that, it throws if
        // __n35135aaa6cc23891b40cb3f3 is false and __n8527a891e224136950ff32ca is below that
        // value.
        if (!node.__n624b60c58c9d8bfb6ff1886c())
        {
            if (!node.__n35135aaa6cc23891b40cb3f3() && node.__n8527a891e224136950ff32ca() < node.__n4ec9599fc203d176a301536c())
            {
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", textKey));
            }

            if (step < node.__n4ec9599fc203d176a301536c())
            {
                step = node.__n4ec9599fc203d176a301536c();
            }
        }

        CollectTickValues(node, divisions, step, segmentEnd, segmentStart, ticks, maxValue, minValue, maxFlag, minFlag, isSeparator);
        int labelSpace = MeasureLabelSpacing(context, node, horizontal, label, bounds);

        int available;
        // When agbl is true, the available length comes from agbk's hka or hkc, truncated to int,
        // instead of from bounds.
        if (node.opz().agbl())
        {
            available = horizontal ? (int)node.opz().agbk().hka() : (int)node.opz().agbk().hkc();
        }
        else
        {
            available = horizontal ? bounds.Width : bounds.Height;
        }

        // The axis is compact when bounds are at most 15 high or no higher than the Height
        // returned for agbg's node. A compact axis may thin to 2 ticks instead of 3.
        bool isCompact = false;
        if (bounds.Height <= 15 || !(bounds.Height > series.agbg().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height))
        {
            isCompact = true;
        }

        int minTickCount = 3;
        if (isCompact)
        {
            minTickCount = 2;
        }

        double exponent;
        // Each pass sets step to ten times the mantissa that NormalizeToMantissa returns and
        // recollects the ticks. It stops once labels fit or the tick count reaches the minimum. An
        // available length of 0 skips thinning entirely.
        while (node.__n35135aaa6cc23891b40cb3f3() && ticks.Count > minTickCount && labelSpace > available && available != 0)
        {
            NormalizeToMantissa(step, out step, out exponent);
            step *= 10d;
            CollectTickValues(node, divisions, step, segmentEnd, segmentStart, ticks, maxValue, minValue, maxFlag, minFlag, isSeparator);
            labelSpace = MeasureLabelSpacing(context, node, horizontal, label, bounds);
        }

        // Fewer than two ticks leave the node's range and step untouched.
        if (ticks.Count < 2)
        {
            return;
        }

        // The first tick goes to opu and the last to __n4e07408562bedb8b60ce05c1, the same setters
        // used for the default maximum and minimum above.
        node.opu((double)ticks[0]);
        node.__n4e07408562bedb8b60ce05c1((double)ticks[ticks.Count - 1]);

        if (node.__n35135aaa6cc23891b40cb3f3())
        {
            node.__n4b227777d4dd1fc61c6f884f(step);
        }

        // The second step value is set to one fifth of __n8527a891e224136950ff32ca, so 10 gives 2.
        if (node.__n624b60c58c9d8bfb6ff1886c())
        {
            node.__ne7f6c011776e8db7cd330b54(node.__n8527a891e224136950ff32ca() / 5d);
        }
    }
}
