using System;
using System.Collections;
using System.Drawing;

internal partial class ArrangeLayoutHelper
{
    /// <summary>
    /// Fills ticks with rounded positions spaced by step. Direction 1 walks down from upperBound.
    /// Direction 2 walks up from lowerBound and then reverses the list. Any other direction builds
    /// both sides out from zero. The trim flags decide whether the outermost tick is removed, or
    /// one more is added, by comparing a distance ratio against the fixed threshold constant.
    /// </summary>
    private static void ComputeTickLevels(AxisRange axis, int direction, double step, double lowerBound, double upperBound, ArrayList ticks, double startValue, double endValue, bool trimStart, bool trimEnd, bool alwaysTrim)
    {
        LayoutContext context = axis.GetContext();
        IsDelimiterToken(axis.GetContext());
        // ticks is supplied by the caller, so clearing it leaves only the values from this call.
        ticks.Clear();

        if (direction == 1)
        {
            double value = upperBound;
            // Each value is rounded to the precision of step, so repeated subtraction does not
            // build up floating-point drift in the stored ticks.
            int precision = MathHelper.GetPrecision(step);
            // The second condition lets the loop go one tick past lowerBound. Example: upperBound
            // 10, lowerBound 3, step 2 gives 10, 8, 6, 4, 2, then stops at 0 because 3 - 0 is not
            // below 2.
            while (value >= lowerBound || lowerBound - value < step)
            {
                value = MathHelper.Round(value, precision);
                // When trimEnd is off, a tick below the axis minimum is clamped to that minimum
                // instead of being stored as is.
                if (!trimEnd && value < axis.GetMinimum())
                    ticks.Add(axis.GetMinimum());
                else
                    ticks.Add(value);
                value -= step;
            }
            if (trimEnd)
            {
                double last = int.MaxValue;
                if (ticks.Count > 0)
                    last = (double)ticks[ticks.Count - 1];
                // If the lowest tick is more than a step below endValue, the tick one step inward
                // is tested. Example: upperBound 10, step 2, last tick 2, endValue 5: the ratio
                // (5-10)/(4-10) is about 0.83, at or below the threshold, so 2 is removed.
                // Otherwise a ratio above the threshold appends one more tick. A zero tick blocks
                // both branches.
                if (endValue - last > step && last != 0d)
                {
                    last += step;
                    if ((endValue - upperBound) / (last - upperBound) <= 0.9523809523809523)
                        ticks.RemoveAt(ticks.Count - 1);
                }
                else if ((endValue - upperBound) / (last - upperBound) > 0.9523809523809523 && last != 0d)
                {
                    value = MathHelper.Round(last - step, precision);
                    ticks.Add(value);
                }
            }
        }
        else if (direction == 2)
        {
            double value = lowerBound;
            int precision = MathHelper.GetPrecision(step);
            // Mirrors the downward walk: it goes up from lowerBound, stops one step past
            // upperBound, and clamps to the axis maximum unless trimStart is set.
            while (value <= upperBound || value < upperBound + step)
            {
                value = MathHelper.Round(value, precision);
                if (!trimStart && value > axis.GetMaximum())
                    ticks.Add(axis.GetMaximum());
                else
                    ticks.Add(value);
                value += step;
            }
            if (trimStart)
            {
                double last = int.MinValue;
                if (ticks.Count > 0)
                    last = (double)ticks[ticks.Count - 1];
                // Same trimming test as the downward case, measured against startValue and
                // lowerBound.
                if (last - startValue > step && last != 0d)
                {
                    last -= step;
                    if ((startValue - lowerBound) / (last - lowerBound) <= 0.9523809523809523)
                        ticks.RemoveAt(ticks.Count - 1);
                }
                else if ((startValue - lowerBound) / (last - lowerBound) > 0.9523809523809523 && last != 0d)
                {
                    value = MathHelper.Round(last + step, precision);
                    ticks.Add(value);
                }
            }
            // The reverse puts the highest value first, the same order that direction 1 produces.
            ticks.Reverse();
        }
        else
        {
            // This branch anchors ticks at zero: it builds non-negative values upward first, then
            // negative ones. Unlike the other branches, its trimming measures against startValue
            // and endValue rather than the bounds, and has no zero guard.
            double value = 0d;
            int precision = MathHelper.GetPrecision(step);
            while (value <= upperBound || value - upperBound < step)
            {
                value = MathHelper.Round(value, precision);
                ticks.Add(value);
                value += step;
            }
            if (trimStart)
            {
                double last = int.MinValue;
                if (ticks.Count > 0)
                    last = (double)ticks[ticks.Count - 1];
                if (last - startValue > step)
                {
                    last -= step;
                    if ((startValue - endValue) / (last - endValue) <= 0.9523809523809523)
                        ticks.RemoveAt(ticks.Count - 1);
                }
                else if ((startValue - endValue) / (last - endValue) > 0.9523809523809523)
                {
                    value = MathHelper.Round(last + step, precision);
                    ticks.Add(value);
                }
            }
            // After reversing, the list runs from the top value down to zero, so the negative
            // ticks appended next continue the descending order.
            ticks.Reverse();
            // Starting at -step rather than zero keeps zero from being added twice.
            value = -step;
            while (value >= lowerBound || lowerBound - value < step)
            {
                value = MathHelper.Round(value, precision);
                ticks.Add(value);
                value -= step;
            }
            if (trimEnd)
            {
                double last = int.MaxValue;
                if (ticks.Count > 0)
                    last = (double)ticks[ticks.Count - 1];
                if (endValue - last > step)
                {
                    last += step;
                    if ((endValue - startValue) / (last - startValue) <= 0.9523809523809523)
                        ticks.RemoveAt(ticks.Count - 1);
                }
                else if ((endValue - startValue) / (last - startValue) > 0.9523809523809523)
                {
                    value = MathHelper.Round(last - step, precision);
                    ticks.Add(value);
                }
            }
        }

        // With fewer than two ticks, the final pruning is skipped.
        if (ticks.Count < 2)
            return;
        // The first tick is dropped only when all of these hold: alwaysTrim or the context check
        // passes, trimStart is set, the tick is nonzero and at least one step beyond startValue,
        // and more than three ticks exist, so at least three remain.
        if ((alwaysTrim || IsDelimiterToken(context))
            && (double)ticks[0] >= startValue + step
            && (double)ticks[0] != 0d
            && trimStart
            && ticks.Count > 3)
        {
            ticks.RemoveAt(0);
        }
        // The same rule applies to the last tick, measured against endValue and trimEnd.
        if ((alwaysTrim || IsDelimiterToken(context))
            && (double)ticks[ticks.Count - 1] <= endValue - step
            && (double)ticks[ticks.Count - 1] != 0d
            && trimEnd
            && ticks.Count > 3)
        {
            ticks.RemoveAt(ticks.Count - 1);
        }
    }

    /// <summary>
    /// Rebuilds labels for the axis and sets its minimum, maximum and units. Operator kinds on
    /// non-combined axes are handed to LayoutSeries. Value axes are handed to FillSeriesValues.
    /// Otherwise labels come from the category list, or are numbered 1..n when that list is empty.
    /// </summary>
    internal static void LayoutLabels(RenderContext renderContext,
        AxisRange axis,
        ArrayList labels,
        Rectangle bounds,
        TokenKind kind,
        SeriesCollection series,
        bool flag)
    {
        labels.Clear();
        LayoutContext context = axis.GetContext();
        // maxCount caps the category labels and becomes the axis maximum.
        int maxCount = GetMaxCount(series.GetItems());
        if (IsOperatorToken(kind) && !axis.IsCombined)
        {
            // The minimum and maximum are cleared first, so ComputeRange derives them from the
            // data rather than from earlier settings.
            axis.ClearMinimum();
            axis.ClearMaximum();
            double rangeStart;
            double rangeEnd;
            bool hasRange = ComputeRange(series.GetItems(), out rangeStart, out rangeEnd, axis);
            LayoutSeries(renderContext, axis, rangeEnd, rangeStart, hasRange, labels, kind, bounds, true, series.GetAt(0));
            return;
        }

        SeriesCollection rangeSeries = new SeriesCollection(context);
        SeriesCollection categorySeries = new SeriesCollection(context);
        double upperValue = 0d;
        // On a combined axis, Bubble series only feed upperValue, and all other series are laid
        // out as categories.
        if (axis.IsCombined)
        {
            foreach (ChartData item in series)
            {
                if (item.GetKind() == TokenKind.Bubble)
                    rangeSeries.Add(item);
                else
                    categorySeries.Add(item);
            }
            axis.ClearMinimum();
            axis.ClearMaximum();
            double lowerValue;
            ComputeRange(rangeSeries.GetItems(), out lowerValue, out upperValue, axis);
            // Rounding up lets integer labels cover the bubble range. For example, 7.2 becomes 8.
            upperValue = Math.Ceiling(upperValue);
        }
        else
        {
            categorySeries = series;
        }

        // PrepareValues can switch the axis type to Value, so the type check must come after it.
        PrepareValues(axis);
        if (axis.GetAxisType() == Alignment3.Value)
        {
            FillSeriesValues(renderContext, axis, bounds, kind, categorySeries, flag);
            return;
        }

        ArrayList categories;
        if (axis.GetAxisGroup() != 0)
            categories = context.GetSeriesData().GetSecondaryCategories();
        else
            categories = context.GetSeriesData().GetPrimaryCategories();

        if (categories.Count > 0)
        {
            // The labels stop at whichever is smaller, the number of categories or maxCount.
            for (int index = 0; index < categories.Count && index < maxCount; index++)
            {
                CellValue2 category = (CellValue2)categories[index];
                labels.Add(category.GetValue());
            }
            for (int seriesIndex = 0; seriesIndex < categorySeries.Count; seriesIndex++)
            {
                ChartData item = categorySeries.GetAt(seriesIndex);
                for (int pointIndex = 0; pointIndex < item.GetPoints().Count; pointIndex++)
                {
                    // Each point's X is set to its 1-based position, whatever the category value
                    // is.
                    item.GetPoints().GetAt(pointIndex).SetXValue(pointIndex + 1);
                }
            }
        }
        else if (kind == TokenKind.Scatter)
        {
            // For Scatter with no categories, the count comes from the first category series'
            // values. The generated entries are added to the list taken from the series data, so
            // they stay there for later use.
            for (int number = 1; number <= categorySeries.GetItem(0).GetValues().Count; number++)
            {
                labels.Add(number);
                CellValue2 category = new CellValue2(null, number);
                categories.Add(category);
            }
        }
        else
        {
            for (int number = 1; number <= maxCount; number++)
            {
                labels.Add(number);
                CellValue2 category = new CellValue2(null, number);
                categories.Add(category);
            }
            if (axis.IsCombined)
            {
                // Example: maxCount 5 and upperValue 8 extend the labels to 1..8, so bubbles
                // beyond the last category still have a slot.
                for (int number = maxCount + 1; number <= upperValue; number++)
                {
                    labels.Add(number);
                    CellValue2 category = new CellValue2(null, number);
                    categories.Add(category);
                }
            }
            for (int seriesIndex = 0; seriesIndex < categorySeries.Count; seriesIndex++)
            {
                ChartData item = categorySeries.GetAt(seriesIndex);
                for (int pointIndex = 0; pointIndex < item.GetPoints().Count; pointIndex++)
                {
                    item.GetPoints().GetAt(pointIndex).SetXValue(pointIndex + 1);
                }
            }
        }

        if (axis.IsCombined)
        {
            // The axis starts at 1 because categories are numbered from 1. The maximum is the
            // larger of maxCount and the bubble ceiling.
            axis.SetMinimum(1d);
            axis.SetMaximum(maxCount > upperValue ? maxCount : upperValue);
        }
        else
        {
            axis.SetMinimum(1d);
            axis.SetMaximum(maxCount);
        }
        // There is one major unit per category, and minor ticks fall halfway between.
        axis.SetMajorUnit(1d);
        axis.SetMinorUnit(axis.GetMajorUnit() / 2d);
    }

    /// <summary>
    /// Switches an Automatic axis to Value only when there are no groups, the category list is not
    /// empty, the first entry is valid and of a supported kind, and every later visible entry holds
    /// a value. Hidden entries are skipped.
    /// </summary>
    private static void PrepareValues(AxisRange axis)
    {
        if (axis.GetAxisType() != Alignment3.Automatic)
            return;

        LayoutContext context = axis.GetContext();
        ArrayList categories;
        ArrayList[] groups;
        if (axis.GetAxisGroup() != 0)
        {
            categories = context.GetSeriesData().GetSecondaryCategories();
            groups = context.GetSeriesData().GetSecondaryGroups();
        }
        else
        {
            categories = context.GetSeriesData().GetPrimaryCategories();
            groups = context.GetSeriesData().GetPrimaryGroups();
        }
        if (groups != null)
            return;
        if (categories.Count <= 0)
            return;

        CellValue2 first = (CellValue2)categories[0];
        if (!first.IsValid() || !IsSupportedType(first.GetKind()))
            return;

        bool allNumeric = true;
        for (int index = 1; index < categories.Count; index++)
        {
            CellValue2 entry = (CellValue2)categories[index];
            if (entry.IsHidden())
                continue;

            bool isEmpty = false;
            // A null or empty-string entry counts as missing and stops the conversion.
            if (entry.GetValue() == null || entry.GetValue().Equals(""))
                isEmpty = true;
            if (isEmpty)
            {
                allNumeric = false;
                break;
            }

            bool isNumeric = false;
            // Only Boolean, Int32, Double and DateTime count here. Other numeric types, such as
            // Int64 or Decimal, leave the axis unchanged.
            TypeCode typeCode = Type.GetTypeCode(entry.GetValue().GetType());
            switch (typeCode)
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    isNumeric = true;
                    break;
            }
            if (!isNumeric)
            {
                allNumeric = false;
                break;
            }
        }
        if (allNumeric)
            axis.SetAxisType(Alignment3.Value);
    }
}
