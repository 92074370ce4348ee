/*
 * Computes the value range a chart axis must cover from a list of series models. TryComputeBounds
 * sorts the list in place with RowComparer2, then lets the first model pick one strategy for the
 * whole list: stacked sums (running or split by sign), percent-stacked shares of each category's
 * absolute total (running or split by sign), or a plain min/max over every point. ClassifyRows
 * gives the sign class that the split-by-sign stacked case needs. ComputeLimits builds a separate
 * range from plot values widened by visible error bars, then lets manually set axis bounds replace
 * the automatic ones. Both bounds methods report through out parameters.
 */
using System;
using System.Collections;

internal partial class AxisTickCalculator
{
    /// <summary>
    /// Returns whether any data was found, with the range in min and max. Once the first model is
    /// stacked or percent-stacked, the result is true even if every point is null. The list must
    /// hold at least one model, because models[0] is read without a check.
    /// </summary>
    private static bool TryComputeBounds(ArrayList models, out double min, out double max, ChartSeries2 axis)
    {
        bool hasData = false;
        RowComparer2 comparer = new RowComparer2();
        // ArrayList.Sort reorders the caller's list in place. The model that lands first decides
        // which branch runs for every model.
        models.Sort(comparer);
        // The stacked branches with mixed signs and both percent branches never reset these zero
        // seeds, so those ranges always include 0.
        min = 0.0;
        max = 0.0;
        ChartModel3 first = (ChartModel3)models[0];
        if (first.IsStacked())
        {
            hasData = true;
            if (first.IsRunningSum())
            {
                int count = GetLargestCount(models);
                for (int index = 0; index < count; index++)
                {
                    double sum = 0.0;
                    for (int row = 0; row < models.Count; row++)
                    {
                        ChartModel3 model = (ChartModel3)models[row];
                        if (!model.IsStacked())
                        {
                            // Stops at the first model that is not stacked, so no later model adds
                            // to this category's sum.
                            break;
                        }
                        DataPoint3 point = model.GetDataPoints().GetAt(index);
                        if (point == null)
                        {
                            continue;
                        }
                        // In the running-sum case every partial sum is a candidate bound. For
                        // example, values 3, -5, 4 at one category give sums 3, -2, 2, so min is
                        // -2 and max is 3.
                        double value = axis.IsLogScale() ? point.GetLogValue() : point.GetValue();
                        if (first.GetKind() == TokenKind.Absolute)
                        {
                            value = Math.Abs(value);
                        }
                        sum += value;
                        // Only the first row's first point seeds the bounds. If that point is
                        // null, min and max keep their 0 seeds.
                        if (row == 0 && index == 0)
                        {
                            min = sum;
                            max = sum;
                        }
                        else
                        {
                            if (sum < min)
                            {
                                min = sum;
                            }
                            if (sum > max)
                            {
                                max = sum;
                            }
                        }
                    }
                }
            }
            else
            {
                // Sign code 1 means no negative values, 2 means no positive values, and 3 means
                // mixed values or no nonzero values.
                int sign = ClassifyRows(models, axis);
                int count = GetLargestCount(models);
                for (int index = 0; index < count; index++)
                {
                    double positiveSum = 0.0;
                    double negativeSum = 0.0;
                    bool hasPositive = false;
                    bool hasNegative = false;
                    for (int row = 0; row < models.Count; row++)
                    {
                        ChartModel3 model = (ChartModel3)models[row];
                        if (!model.IsStacked())
                        {
                            break;
                        }
                        DataPoint3 point = model.GetDataPoints().GetAt(index);
                        if (point == null)
                        {
                            continue;
                        }
                        double value = axis.IsLogScale() ? point.GetLogValue() : point.GetValue();
                        // Only the first row moves the far bound. Under code 1, min follows the
                        // smallest first-row value, so the lower bound need not be 0. Under code
                        // 2, max follows the largest first-row value. For example, rows [5,3] and
                        // [2,4] give min 3 and max 7.
                        if (row == 0)
                        {
                            if (index == 0)
                            {
                                if (sign == 1)
                                {
                                    min = value;
                                }
                                else if (sign == 2)
                                {
                                    max = value;
                                }
                            }
                            else if (sign == 1)
                            {
                                if (value < min)
                                {
                                    min = value;
                                }
                            }
                            else if (sign == 2 && value > max)
                            {
                                max = value;
                            }
                        }
                        // Positive and negative values stack separately, so each category reaches
                        // up to its positive total and down to its negative total.
                        if (value < 0.0)
                        {
                            hasNegative = true;
                            negativeSum += value;
                        }
                        if (value > 0.0)
                        {
                            hasPositive = true;
                            positiveSum += value;
                        }
                    }
                    if (hasNegative && negativeSum < min)
                    {
                        min = negativeSum;
                    }
                    if (hasPositive && positiveSum > max)
                    {
                        max = positiveSum;
                    }
                }
            }
            // Both finished bounds pass through MathHelper.Log10 on a log-scale axis.
            if (axis.IsLogScale())
            {
                max = MathHelper.Log10(max);
                min = MathHelper.Log10(min);
            }
        }
        else if (first.IsPercentStacked())
        {
            hasData = true;
            if (first.IsRunningPercent())
            {
                int count = GetLargestCount(models);
                for (int index = 0; index < count; index++)
                {
                    // low and high start at 0, so each category's extent includes 0 even when
                    // every running sum has the same sign.
                    double running = 0.0;
                    double total = 0.0;
                    double low = 0.0;
                    double high = 0.0;
                    for (int row = 0; row < models.Count; row++)
                    {
                        ChartModel3 model = (ChartModel3)models[row];
                        if (!model.IsPercentStacked())
                        {
                            break;
                        }
                        DataPoint3 point = model.GetDataPoints().GetAt(index);
                        if (point == null)
                        {
                            continue;
                        }
                        double value = point.GetValue();
                        if (first.GetKind() == TokenKind.AbsolutePercent)
                        {
                            value = Math.Abs(value);
                        }
                        // The running sum is signed, while the total uses absolute values. For
                        // example, 30, -50, 40 give running sums 30, -20, 20 and a total of 120.
                        running += value;
                        total += Math.Abs(value);
                        if (running < low)
                        {
                            low = running;
                        }
                        if (running > high)
                        {
                            high = running;
                        }
                    }
                    // The total is 0 when every point is zero or null. Skipping that category
                    // avoids dividing by zero.
                    if (total != 0.0)
                    {
                        // The int cast truncates toward zero. In the example above, low -20 gives
                        // -16.67, which becomes -16, and high 30 gives 25.
                        int percent = (int)(100.0 * low / total);
                        if (percent < min)
                        {
                            min = percent;
                        }
                        percent = (int)(100.0 * high / total);
                        if (percent > max)
                        {
                            max = percent;
                        }
                    }
                }
            }
            else
            {
                // Each category's negative and positive sums are measured as shares of its
                // absolute total. For example, 30, -50, 40 give -41 and 58, because -41.67 and
                // 58.33 truncate toward zero.
                int count = GetLargestCount(models);
                for (int index = 0; index < count; index++)
                {
                    double total = 0.0;
                    double positiveSum = 0.0;
                    double negativeSum = 0.0;
                    for (int row = 0; row < models.Count; row++)
                    {
                        ChartModel3 model = (ChartModel3)models[row];
                        if (!model.IsPercentStacked())
                        {
                            break;
                        }
                        DataPoint3 point = model.GetDataPoints().GetAt(index);
                        if (point == null)
                        {
                            continue;
                        }
                        double value = point.GetValue();
                        total += Math.Abs(value);
                        if (value < 0.0)
                        {
                            negativeSum += value;
                        }
                        if (value > 0.0)
                        {
                            positiveSum += value;
                        }
                    }
                    if (total != 0.0)
                    {
                        if ((int)(100.0 * negativeSum / total) < min)
                        {
                            min = (int)(100.0 * negativeSum / total);
                        }
                        if ((int)(100.0 * positiveSum / total) > max)
                        {
                            max = (int)(100.0 * positiveSum / total);
                        }
                    }
                }
            }
        }
        else
        {
            // The plain case scans every model, with no early break, and takes the min and max of
            // the raw values.
            bool isFirst = true;
            for (int row = 0; row < models.Count; row++)
            {
                DataPointCollection2 points = ((ChartModel3)models[row]).GetDataPoints();
                for (int index = 0; index < points.Count; index++)
                {
                    // Empty points are skipped and do not count as data.
                    if (points.GetPointAt(index) != null && points.GetPointAt(index).IsEmpty())
                    {
                        continue;
                    }
                    // Non-numeric points mark the data as present but leave the range unchanged.
                    if (points.GetPointAt(index) != null && points.GetPointAt(index).IsNonNumeric())
                    {
                        hasData = true;
                        continue;
                    }
                    // A null point counts as the value 0 and can seed or stretch the range.
                    double value = (points.GetPointAt(index) != null) ? points.GetPointAt(index).GetValue() : 0.0;
                    if (isFirst)
                    {
                        min = value;
                        max = value;
                        hasData = true;
                        isFirst = false;
                    }
                    else
                    {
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
        }
        return hasData;
    }

    /// <summary>
    /// Scans every point of every model, using log values on a log-scale axis, and classifies the
    /// overall sign. Zeros and null points do not affect the result.
    /// </summary>
    internal static int ClassifyRows(ArrayList models, ChartSeries2 axis)
    {
        bool hasPositive = false;
        bool hasNegative = false;
        for (int row = 0; row < models.Count; row++)
        {
            DataPointCollection2 points = ((ChartModel3)models[row]).GetDataPoints();
            for (int index = 0; index < points.Count; index++)
            {
                DataPoint3 point = points.GetAt(index);
                if (point == null)
                {
                    continue;
                }
                double value = axis.IsLogScale() ? point.GetLogValue() : point.GetValue();
                if (value > 0.0)
                {
                    hasPositive = true;
                }
                else if (value < 0.0)
                {
                    hasNegative = true;
                }
            }
        }
        if (hasPositive && !hasNegative)
        {
            return 1;
        }
        if (!hasPositive && hasNegative)
        {
            return 2;
        }
        // Code 3 also covers lists whose values are all zero or null.
        return 3;
    }

    /// <summary>
    /// Unlike TryComputeBounds, this method leaves the list order unchanged and always uses a plain
    /// per-model min/max, here of plot values.
    /// </summary>
    private static bool ComputeLimits(IList models, out double min, out double max, ChartSeries2 axis)
    {
        // The int range limits serve as starting sentinels. An empty list leaves min and max at
        // these values unless the axis has manual bounds.
        min = 2147483647.0;
        max = -2147483648.0;
        for (int row = 0; row < models.Count; row++)
        {
            ChartModel3 model = (ChartModel3)models[row];
            DataPointCollection2 points = model.GetDataPoints();
            double low = 2147483647.0;
            double high = -2147483648.0;
            bool isEmpty = true;
            for (int index = 0; index < points.Count; index++)
            {
                // Null and hidden points are skipped, so they do not shape the range.
                if (points.GetPointAt(index) == null || points.GetPointAt(index).IsHidden())
                {
                    continue;
                }
                double value = points.GetPointAt(index).GetPlotValue();
                if (isEmpty)
                {
                    low = value;
                    high = value;
                    isEmpty = false;
                }
                else
                {
                    if (value < low)
                    {
                        low = value;
                    }
                    if (value > high)
                    {
                        high = value;
                    }
                }
            }
            // A model with no visible points contributes the range 0 to 0, which pulls the overall
            // range to include 0.
            if (isEmpty)
            {
                low = 0.0;
                high = 0.0;
            }
            double plusExtent = 0.0;
            double minusExtent = 0.0;
            // Only the largest plus and minus extents among visible error bars are used, whichever
            // points they belong to. For example, points 2 to 10 with a plus extent of 3 and a
            // minus extent of 1 give the range 1 to 13.
            for (int i = 0; i < model.GetErrorBars().Count; i++)
            {
                DataLabel2 errorBar = model.GetErrorBars().GetItem(i);
                if (errorBar.GetFormat().IsVisible())
                {
                    if (errorBar.GetPlusValue() > plusExtent)
                    {
                        plusExtent = errorBar.GetPlusValue();
                    }
                    if (errorBar.GetMinusValue() > minusExtent)
                    {
                        minusExtent = errorBar.GetMinusValue();
                    }
                }
            }
            low -= minusExtent;
            high += plusExtent;
            if (low < min)
            {
                min = low;
            }
            if (high > max)
            {
                max = high;
            }
        }
        // A manual bound replaces the computed one. On a log-scale axis it passes through
        // MathHelper.Log10, while computed values use GetPlotValue unchanged.
        if (!axis.IsMinimumAuto())
        {
            min = axis.IsLogScale() ? MathHelper.Log10(axis.GetMinimum()) : axis.GetMinimum();
        }
        if (!axis.IsMaximumAuto())
        {
            max = axis.IsLogScale() ? MathHelper.Log10(axis.GetMaximum()) : axis.GetMaximum();
        }
        // The returned flag comes from IsSingleValueList, not from the limits computed above.
        return IsSingleValueList(models);
    }
}
