/*
 * Helpers that compare the series kinds on a chart's two value axes, merge value extents across
 * series lists and lay out one axis from a start and end value. TryGetExtent runs ComputeExtent on
 * each list, takes the outer bounds of the two, then lets the axis replace either bound with its
 * own stored value. ApplyCellLayout adjusts the two end values, passes them to ComputeLayout,
 * fills tickValues through BuildAxisTicks and widens the step until the estimated axis length
 * fits. It then writes the first and last tick and the step back into the axis. The axis object
 * and the caller's tickValues list are read and changed throughout.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LayoutEngine2
{
    /// <summary>
    /// Only the first series of each list decides. Each kind must fall in the same one of three
    /// groups ({14, 15, 16, 60}, {6, 7, 8} or {57}), and any other first kind gives false. A match
    /// still gives false when the __n19581e27de7ced00ff1ce50b flag is set on both axes.
    /// </summary>
    private static bool RangesMatch(ChartModel chart, IList firstSeries, IList secondSeries)
    {
        if (secondSeries.Count <= 0 || firstSeries.Count <= 0)
            return false;

        ValueAxis primaryAxis = chart.agbd();
        ValueAxis secondaryAxis = chart.agbe();
        DataSeries first = (DataSeries)firstSeries[0];
        DataSeries second = (DataSeries)secondSeries[0];
        ElementKind2 firstKind = first.mnn();

        bool matched;
        if (firstKind == (ElementKind2)14 || firstKind == (ElementKind2)15 || firstKind == (ElementKind2)16 || firstKind == (ElementKind2)60)
        {
            ElementKind2 secondKind = second.mnn();
            matched = secondKind == (ElementKind2)14 || secondKind == (ElementKind2)15 || secondKind == (ElementKind2)16 || secondKind == (ElementKind2)60;
        }
        else if (firstKind == (ElementKind2)6 || firstKind == (ElementKind2)7 || firstKind == (ElementKind2)8)
        {
            ElementKind2 secondKind = second.mnn();
            matched = secondKind == (ElementKind2)6 || secondKind == (ElementKind2)7 || secondKind == (ElementKind2)8;
        }
        else if (firstKind == (ElementKind2)57)
        {
            matched = second.mnn() == (ElementKind2)57;
        }
        else
        {
            return false;
        }

        if (!matched)
            return false;

        return !primaryAxis.__n19581e27de7ced00ff1ce50b() || !secondaryAxis.__n19581e27de7ced00ff1ce50b();
    }

    /// <summary>
    /// Returns the secondary axis only when the primary's __n19581e27de7ced00ff1ce50b flag is clear
    /// and the secondary's is set. SelectUpperBound makes the opposite choice in that case and in
    /// every other case.
    /// </summary>
    private static ValueAxis SelectLowerBound(ChartModel chart)
    {
        ValueAxis primaryAxis = chart.agbd();
        ValueAxis secondaryAxis = chart.agbe();
        if (!primaryAxis.__n19581e27de7ced00ff1ce50b() && secondaryAxis.__n19581e27de7ced00ff1ce50b())
            return secondaryAxis;
        return primaryAxis;
    }

    private static ValueAxis SelectUpperBound(ChartModel chart)
    {
        ValueAxis primaryAxis = chart.agbd();
        ValueAxis secondaryAxis = chart.agbe();
        if (!primaryAxis.__n19581e27de7ced00ff1ce50b() && secondaryAxis.__n19581e27de7ced00ff1ce50b())
            return primaryAxis;
        return secondaryAxis;
    }

    /// <summary>
    /// The out values are always assigned, even when false is returned. False means some series in
    /// either list fails mnl.
    /// </summary>
    internal static bool TryGetExtent(ArrayList firstValues, ArrayList secondValues, out double minimum, out double maximum, ValueAxis axis)
    {
        double firstMin, firstMax, secondMin, secondMax;
        ComputeExtent(firstValues, out firstMin, out firstMax, axis);
        ComputeExtent(secondValues, out secondMin, out secondMax, axis);

        // The result spans both lists: extents [2, 5] and [-1, 8] give minimum -1 and maximum 8.
        minimum = firstMin < secondMin ? firstMin : secondMin;
        maximum = firstMax < secondMax ? secondMax : firstMax;

        // A clear flag replaces the computed bound with the axis's stored one. The stored bound is
        // passed through MathUtil.awzv when __n3fdba35f04dc8c462986c992 is set, the same flag that
        // sends ApplyCellLayout to ArrangeElements.
        if (!axis.__n670671cd97404156226e5079())
            minimum = axis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();

        if (!axis.__n59e19706d51d39f66711c265())
            maximum = axis.__n3fdba35f04dc8c462986c992() ? MathUtil.awzv(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();

        if (!AllElementsValid(firstValues))
            return false;
        return AllElementsValid(secondValues);
    }

    /// <summary>
    /// With no groups, both bounds stay 0. Otherwise the first group seeds the bounds and later
    /// groups only widen them. Group ranges [2, 5] and [-1, 3] give -1 and 5.
    /// </summary>
    internal static void ComputeExtent(ArrayList values, out double minimum, out double maximum, ValueAxis axis)
    {
        ArrayList groups = SplitIntoGroups(values);
        minimum = 0d;
        maximum = 0d;

        for (int index = 0; index < groups.Count; index++)
        {
            double groupMin, groupMax;
            TryGetRange((ArrayList)groups[index], out groupMin, out groupMax, axis);

            if (index == 0)
            {
                minimum = groupMin;
                maximum = groupMax;
            }
            else
            {
                if (groupMin < minimum)
                    minimum = groupMin;
                if (groupMax > maximum)
                    maximum = groupMax;
            }
        }
    }

    /// <summary>
    /// Copies the opc field and several getter values from source into target's matching setters.
    /// This reuses the get/set pairs seen elsewhere, such as __nf5ca38f748a1d6eaf726b8a4 into
    /// __n4e07408562bedb8b60ce05c1.
    /// </summary>
    private static void CopyEndState(ValueAxis target, ValueAxis source)
    {
        target.opc = source.opc;
        target.opr(source.__nb17ef6d19c7a5b1ee83b907c());
        target.__n4e07408562bedb8b60ce05c1(source.__nf5ca38f748a1d6eaf726b8a4());
        target.__nd4735e3a265e16eee03f5971(source.__ne629fa6598d732768f7c726b());
        target.__n4b227777d4dd1fc61c6f884f(source.__n8527a891e224136950ff32ca());
        target.opr(source.__n9400f1b21cb527d7fa3d3eab());
        target.__ne7f6c011776e8db7cd330b54(source.__n4ec9599fc203d176a301536c());
    }

    /// <summary>
    /// Snapshots the axis's current opc and four getter values into the oop through oot fields.
    /// </summary>
    private static void CopyEndFields(ValueAxis axis)
    {
        axis.oop = axis.opc;
        axis.ooq = axis.__nb17ef6d19c7a5b1ee83b907c();
        axis.oor = axis.__nf5ca38f748a1d6eaf726b8a4();
        axis.oos = axis.__n8527a891e224136950ff32ca();
        axis.oot = axis.__n4ec9599fc203d176a301536c();
    }

    /// <summary>
    /// Checks every item without stopping early. An empty list gives true, and an item that is not
    /// a DataSeries throws InvalidCastException in the foreach cast.
    /// </summary>
    private static bool AllElementsValid(IList items)
    {
        bool allValid = true;
        foreach (DataSeries series in items)
        {
            if (!series.mnl())
                allValid = false;
        }
        return allValid;
    }

    /// <summary>
    /// Works like AllElementsValid but tests mnk. An empty list likewise gives true.
    /// </summary>
    private static bool AllElementsMatch(IList items)
    {
        bool allMatch = true;
        foreach (DataSeries series in items)
        {
            if (!series.mnk())
                allMatch = false;
        }
        return allMatch;
    }

    internal static void ApplyCellLayout(RenderContext context, ValueAxis axis, double startValue, double endValue, bool flag, ArrayList tickValues, ElementKind2 kind, Rectangle bounds, bool horizontal, DataSeries series)
    {
        int stringKey = 7;

        if (axis.__n3fdba35f04dc8c462986c992())
        {
            ArrangeElements(context, axis, startValue, endValue, tickValues, kind, bounds, horizontal, series);
            return;
        }

        // These keep the caller's original values for ComputeLayout and BuildAxisTicks, while
        // startValue and endValue may be shifted below.
        double baseStart = startValue;
        double baseEnd = endValue;
        ChartModel chart = axis.opx();
        bool delimiterKind = IsDelimiter(kind);

        // With both values at 0, start is set to 1.2, or 1 if any listed condition holds, and end
        // is set to 0. With flag false, for example, start becomes 1 and end stays 0, so the range
        // is no longer empty.
        if (startValue == endValue && startValue == 0d)
        {
            double unitValue = 1.2;
            if (IsKeywordToken(kind) || delimiterKind || axis.opx().agbi() || IsTrailingSymbol(kind) || !flag)
                unitValue = 1d;

            axis.opr(unitValue);
            startValue = unitValue;
            baseStart = unitValue;
            axis.__n4e07408562bedb8b60ce05c1(0d);

            if (delimiterKind && axis.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971() == "")
            {
                axis.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                axis.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(false);
            }
        }
        else if (startValue <= endValue)
        {
            // When exactly one of the two flags is set, the other end is moved one unit away.
            // Start 5 with only __n670671cd97404156226e5079 set makes end 4. End 5 with only
            // __n59e19706d51d39f66711c265 set makes start 6.
            if (!axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
            {
                axis.__n4e07408562bedb8b60ce05c1(startValue - 1d);
                endValue = axis.__nf5ca38f748a1d6eaf726b8a4();
            }
            else if (axis.__n59e19706d51d39f66711c265() && !axis.__n670671cd97404156226e5079())
            {
                axis.opr(endValue + 1d);
                startValue = axis.__nb17ef6d19c7a5b1ee83b907c();
            }
        }

        bool startLocked = axis.__n59e19706d51d39f66711c265();
        bool endLocked = axis.__n670671cd97404156226e5079();
        double step = 0d;
        int stepCount = 1;

        if (delimiterKind)
        {
            if (startValue == 100d && axis.__n59e19706d51d39f66711c265())
                axis.opr(100d);
            if (endValue == -100d && axis.__n670671cd97404156226e5079())
                axis.__n4e07408562bedb8b60ce05c1(-100d);
        }

        double layoutOffset = 0d;
        double layoutRange = 0d;
        // ComputeLayout may rewrite the offset, range, both end values, the step and the step
        // count through its ref parameters.
        ComputeLayout(ref layoutOffset, ref layoutRange, ref endValue, ref startValue, ref step, ref stepCount, axis, horizontal, baseStart, baseEnd, startLocked, endLocked, delimiterKind);

        if (!axis.__n624b60c58c9d8bfb6ff1886c())
        {
            // Throws when both flags are clear and __n8527a891e224136950ff32ca is below
            // __n4ec9599fc203d176a301536c. After that check, the step is raised to at least that
            // second value.
            if (!axis.__n35135aaa6cc23891b40cb3f3() && axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));

            if (step < axis.__n4ec9599fc203d176a301536c())
                step = axis.__n4ec9599fc203d176a301536c();
        }

        BuildAxisTicks(axis, stepCount, step, layoutRange, layoutOffset, tickValues, baseStart, baseEnd, startLocked, endLocked, delimiterKind);
        int requiredLength = EstimateAxisLength(context, axis, horizontal, series, bounds);

        int availableLength;
        // When agbi is set, the chart's agbh dimensions are truncated to int. Otherwise the
        // bounds' width or height is used, depending on orientation.
        if (axis.opx().agbi())
            availableLength = horizontal ? (int)axis.opx().agbh().hjv() : (int)axis.opx().agbh().hjx();
        else
            availableLength = horizontal ? bounds.Width : bounds.Height;

        // Short bounds, 15 pixels or less or no taller than the primary axis's text element, need
        // only two ticks before widening stops.
        bool compact = bounds.Height <= 15 || bounds.Height <= chart.agbd().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
        int minimumTickCount = compact ? 2 : 3;

        // Each pass normalizes the step and multiplies it by ten, then rebuilds the ticks and
        // re-estimates the length. A zero available length skips this loop entirely.
        while (axis.__n35135aaa6cc23891b40cb3f3() && tickValues.Count > minimumTickCount && requiredLength > availableLength && availableLength != 0)
        {
            double exponent;
            NormalizeRange(step, out step, out exponent);
            step *= 10d;
            BuildAxisTicks(axis, stepCount, step, layoutRange, layoutOffset, tickValues, baseStart, baseEnd, startLocked, endLocked, delimiterKind);
            requiredLength = EstimateAxisLength(context, axis, horizontal, series, bounds);
        }

        // With fewer than two ticks, the axis keeps the end values set earlier in this method.
        if (tickValues.Count < 2)
            return;

        axis.opr((double)tickValues[0]);
        axis.__n4e07408562bedb8b60ce05c1((double)tickValues[tickValues.Count - 1]);

        if (axis.__n35135aaa6cc23891b40cb3f3())
            axis.__n4b227777d4dd1fc61c6f884f(step);

        // The value set here is one fifth of the major value, so 10 gives 2.
        if (axis.__n624b60c58c9d8bfb6ff1886c())
            axis.__ne7f6c011776e8db7cd330b54(axis.__n8527a891e224136950ff32ca() / 5d);
    }
}
