/*
 * Works out the lowest and highest values a chart value axis must cover, from an ArrayList of
 * ChartSeries2 objects. ComputeAxisRange sorts the list in place with spr118, then lets the first
 * series choose among three ways of measuring: stacked sums, percentage stacks, or a plain scan of
 * every point. ResolveLayoutMode reports whether the values are only positive, only negative or
 * mixed, and that stacked branch uses it to decide how the range is seeded. ComputeValueBounds is
 * separate: it takes per-series extremes, widens them by element extents, and lets fixed axis
 * limits replace the result.
 */
using System;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Returns true when a range was found; min and max are always assigned and start at 0, so the
    /// stacked and percentage branches always include zero. The list must not be empty, or
    /// series[0] throws.
    /// </summary>
    private static bool ComputeAxisRange(System.Collections.ArrayList series, out double min, out double max, ValueAxis axis)
    {
        bool found = false;
        // The list is sorted in place, so the caller sees the new order, and series[0] afterwards
        // picks the branch.
        spr118 comparer = new spr118();
        series.Sort(comparer);
        min = 0;
        max = 0;
        ChartSeries2 first = ((ChartSeries2)series[0]);
        if (first.axvk())
        {
            found = true;
            if (first.axvl())
            {
                // MaxItemCount sets how many categories are visited. Series with fewer points
                // return null from ahyk for the missing categories, and those are skipped.
                int categoryCount = MaxItemCount(series);
                for (int category = 0; category < categoryCount; category++)
                {
                    double sum = 0;
                    for (int index = 0; index < series.Count; index++)
                    {
                        ChartSeries2 current = ((ChartSeries2)series[index]);
                        // The loop stops at the first series where axvk() is false, so only the
                        // leading run of the sorted list is stacked.
                        if (!current.axvk())
                            break;
                        DataPoint2 point = current.axuv().ahyk(category);
                        if (point == null)
                            continue;
                        // When the axis flag __ne7f6c011776e8db7cd330b54 is set, ajuh() is read
                        // instead of the usual value, and the range is passed through
                        // MathUtil.avmt at the end.
                        double value = axis.__ne7f6c011776e8db7cd330b54() ? point.ajuh() : point.__n3fdba35f04dc8c462986c992();
                        // For Area3DStacked, values are made positive, so each running sum only
                        // grows.
                        if (first.__n8527a891e224136950ff32ca() == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Area3DStacked)
                        {
                            value = Math.Abs(value);
                        }
                        sum += value;
                        // Every partial sum is compared, not just the category total. For example,
                        // values 3, -5 and 4 give sums 3, -2 and 2, so min is -2 and max is 3. The
                        // first sum seeds both bounds.
                        if (index == 0 && category == 0)
                        {
                            min = sum;
                            max = sum;
                            continue;
                        }
                        if (sum < min)
                            min = sum;
                        if (sum > max)
                            max = sum;
                    }
                }
            }
            else
            {
                // Mode 1 means only positive values, 2 only negative, and 3 mixed or all zero.
                // Modes 1 and 2 let the first series' values pull min or max away from zero.
                int mode = ResolveLayoutMode(series, axis);

                int categoryCount = MaxItemCount(series);

                for (int category = 0; category < categoryCount; category++)
                {
                    double positiveSum = 0;
                    double negativeSum = 0;
                    bool hasPositive = false;
                    bool hasNegative = false;
                    for (int index = 0; index < series.Count; index++)
                    {
                        ChartSeries2 current = ((ChartSeries2)series[index]);
                        if (!current.axvk())
                            break;
                        DataPoint2 point = current.axuv().ahyk(category);
                        if (point == null)
                            continue;
                        double value = axis.__ne7f6c011776e8db7cd330b54() ? point.ajuh() : point.__n3fdba35f04dc8c462986c992();
                        // Only the first series seeds the bound on the side the stacks do not
                        // reach. In mode 1, min follows the smallest first-series value; in mode
                        // 2, max follows the largest.
                        if (index == 0)
                        {
                            if (category == 0)
                            {
                                if (mode == 1)
                                    min = value;
                                else if (mode == 2)
                                    max = value;
                            }
                            else if (mode == 1)
                            {
                                if (value < min)
                                    min = value;
                            }
                            else if (mode == 2 && value > max)
                            {
                                max = value;
                            }
                        }
                        // Positive and negative values are stacked apart, and zeros are ignored.
                        // For example, 2, -3, 5 and -1 give positiveSum 7 and negativeSum -4.
                        if (value < 0)
                        {
                            hasNegative = true;
                            negativeSum += value;
                        }
                        else if (value > 0)
                        {
                            hasPositive = true;
                            positiveSum += value;
                        }
                    }
                    // A stack only counts when it had a member, so a category with no negatives
                    // cannot push min up to zero.
                    if (hasNegative && negativeSum < min)
                        min = negativeSum;

                    if (hasPositive && positiveSum > max)
                        max = positiveSum;
                }
            }

            // The transform is applied to both bounds after all categories are done, so the
            // comparisons above use untransformed values.
            if (axis.__ne7f6c011776e8db7cd330b54())
            {
                max = MathUtil.avmt(max);
                min = MathUtil.avmt(min);
            }
        }
        else if (first.axvm())
        {
            // Percentage branch: results are whole percentages of each category's absolute total,
            // cut toward zero by the int cast.
            found = true;
            if (first.axvn())
            {
                int categoryCount = MaxItemCount(series);
                for (int category = 0; category < categoryCount; category++)
                {
                    double running = 0;
                    double total = 0;
                    // lowest and highest start at 0, so each category's reach includes zero.
                    double lowest = 0;
                    double highest = 0;
                    for (int index = 0; index < series.Count; index++)
                    {
                        ChartSeries2 current = ((ChartSeries2)series[index]);
                        if (!current.axvm())
                            break;
                        DataPoint2 point = current.axuv().ahyk(category);
                        if (point == null)
                            continue;
                        double value = point.__n3fdba35f04dc8c462986c992();
                        if (first.__n8527a891e224136950ff32ca() == Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Area3D100PercentStacked)
                        {
                            value = Math.Abs(value);
                        }
                        running += value;
                        total += Math.Abs(value);
                        if (running < lowest)
                            lowest = running;
                        if (running > highest)
                            highest = running;
                    }
                    // A category whose values are all zero or missing is skipped, which avoids
                    // dividing by zero.
                    if (total == 0)
                        continue;
                    // Example: values 30, -10 and 20 give running sums 30, 20 and 40, with a total
                    // of 60. lowest stays 0, so the percents are 0 and 66 (66.67 truncated).
                    int percent = (int)(100 * lowest / total);
                    if (percent < min)
                        min = percent;
                    percent = (int)(100 * highest / total);
                    if (percent > max)
                        max = percent;
                }
            }
            else
            {
                int categoryCount = MaxItemCount(series);
                for (int category = 0; category < categoryCount; category++)
                {
                    double total = 0;
                    double positive = 0;
                    double negative = 0;
                    for (int index = 0; index < series.Count; index++)
                    {
                        ChartSeries2 current = (ChartSeries2)series[index];
                        if (!current.axvm())
                            break;
                        DataPoint2 point = current.axuv().ahyk(category);
                        if (point == null)
                            continue;
                        double value = point.__n3fdba35f04dc8c462986c992();
                        // Here the positive and negative parts are measured against the same
                        // absolute total. For 30, -10 and 20, the total is 60, negative gives -16
                        // and positive gives 83.
                        total += Math.Abs(value);
                        if (value < 0)
                        {
                            negative += value;
                        }
                        else if (value > 0)
                        {
                            positive += value;
                        }
                    }

                    if (total == 0)
                        continue;
                    if ((int)(100 * negative / total) < min)
                        min = (int)(100 * negative / total);
                    if ((int)(100 * positive / total) > max)
                        max = (int)(100 * positive / total);
                }
            }
        }
        else
        {
            // Fallback: every point of every series is scanned, with no early break. Found stays
            // false, and min and max stay 0, if no value is taken.
            bool firstValue = true;
            for (int index = 0; index < series.Count; index++)
            {
                PointCollection points = ((ChartSeries2)series[index]).axuv();
                for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
                {
                    // Non-null points for which __n5feceb66ffc86f38d952786c() returns true are
                    // left out. Null points are not skipped; they count as 0 below.
                    if (points.__n5feceb66ffc86f38d952786c(pointIndex) != null && points.__n5feceb66ffc86f38d952786c(pointIndex).__n5feceb66ffc86f38d952786c())
                        continue;
                    double value = points.__n5feceb66ffc86f38d952786c(pointIndex) == null ? 0 : points.__n5feceb66ffc86f38d952786c(pointIndex).__n3fdba35f04dc8c462986c992();
                    if (firstValue)
                    {
                        min = max = value;
                        found = true;
                        firstValue = false;
                        continue;
                    }
                    if (value < min)
                    {
                        min = value;
                    }
                    if (value > max)
                    {
                        max = value;
                    }
                }
            }
        }

        return found;
    }

    /// <summary>
    /// Looks at every point of every series, skipping nulls. It reads ajuh() or the default value
    /// by the same axis flag as ComputeAxisRange, so both methods classify the same numbers.
    /// </summary>
    internal static int ResolveLayoutMode(System.Collections.ArrayList series, ValueAxis axis)
    {
        PointCollection points;
        int pointIndex;
        DataPoint2 point;
        double value;
        bool hasPositive;
        bool hasNegative;
        int index;
        hasPositive = false;
        hasNegative = false;
        for (index = 0; index < series.Count; index++)
        {
            points = ((ChartSeries2)series[index]).axuv();
            for (pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                point = points.ahyk(pointIndex);
                if (point == null)
                    continue;
                if (axis.__ne7f6c011776e8db7cd330b54())
                {
                    value = point.ajuh();
                }
                else
                {
                    value = point.__n3fdba35f04dc8c462986c992();
                }
                // Zero values set neither flag, so data that is all zero, or has no points, gives
                // 3.
                if (value > 0)
                {
                    hasPositive = true;
                }
                else if (value < 0)
                {
                    hasNegative = true;
                }
            }
        }
        if (hasPositive && !hasNegative) return 1;
        if (!hasPositive && hasNegative) return 2;
        return 3;
    }

    /// <summary>
    /// min and max start at int.MaxValue and int.MinValue. With an empty list they keep those
    /// values unless the axis supplies fixed limits. Items that are not ChartSeries2 fail the cast.
    /// </summary>
    private static void ComputeValueBounds(System.Collections.IList
        series, out double min, out double max, ValueAxis axis)
    {
        min = 2147483647;
        max = -2147483648;
        ChartSeries2 current;
        PointCollection points;
        double seriesMin;
        double seriesMax;
        bool firstValue;
        int pointIndex;
        double value;
        double plusExtent;
        double minusExtent;
        int elementIndex;
        ChartElement element;
        for (int index = 0; index < series.Count; index++)
        {
            current = ((ChartSeries2)series[index]);
            points = current.axuv();
            // Each series gets its own extremes before they are widened by its element extents.
            seriesMin = 2147483647;
            seriesMax = -2147483648;
            firstValue = true;
            for (pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points.__n5feceb66ffc86f38d952786c(pointIndex) == null)
                    continue;
                // Points for which __n6b86b273ff34fce19d6b804e() is true are excluded from the
                // bounds.
                if (points.__n5feceb66ffc86f38d952786c(pointIndex).__n6b86b273ff34fce19d6b804e())
                    continue;
                value = points.__n5feceb66ffc86f38d952786c(pointIndex).__n19581e27de7ced00ff1ce50b();
                if (firstValue)
                {
                    seriesMin = value;
                    seriesMax = value;
                    firstValue = false;
                    continue;
                }
                if (value < seriesMin)
                {
                    seriesMin = value;
                }
                if (value > seriesMax)
                {
                    seriesMax = value;
                }
            }
            // A series with no usable point counts as 0 to 0, which pulls the overall range to
            // include zero.
            if (firstValue)
            {
                seriesMin = 0;
                seriesMax = 0;
            }
            plusExtent = 0;
            minusExtent = 0;
            // Only elements whose amjc().avpg() is true count. The largest plus and minus extents
            // are kept separately, and starting at 0 means negative extents are ignored.
            for (elementIndex = 0; elementIndex < current.axuw().Count; elementIndex++)
            {
                element = current.axuw().tfk(elementIndex);
                if (!element.amjc().avpg())
                    continue;
                if (element.__nef2d127de37b942baad06145() > plusExtent)
                {
                    plusExtent = element.__nef2d127de37b942baad06145();
                }
                if (element.__nd4735e3a265e16eee03f5971() > minusExtent)
                {
                    minusExtent = element.__nd4735e3a265e16eee03f5971();
                }
            }
            // Example: a series spanning 4 to 10, with extents plus 2 and minus 3, covers 1 to 12.
            seriesMin -= minusExtent;
            seriesMax += plusExtent;
            if (seriesMin < min)
            {
                min = seriesMin;
            }
            if (seriesMax > max)
            {
                max = seriesMax;
            }
        }
        // When __n670671cd97404156226e5079() is false, min is replaced outright by the axis value,
        // passed through MathUtil.avmt when the axis flag is set. The computed data min is
        // discarded.
        if (!axis.__n670671cd97404156226e5079())
        {
            min = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        }
        // max follows the same rule, using __n59e19706d51d39f66711c265() and the axis value
        // __nb17ef6d19c7a5b1ee83b907c().
        if (!axis.__n59e19706d51d39f66711c265())
        {
            max = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        }
    }
}
