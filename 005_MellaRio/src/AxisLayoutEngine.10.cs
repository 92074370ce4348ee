/*
 * Works out the span of values that a set of chart series needs on a value axis.
 * TryGetSeriesBounds sorts the series and then takes one of five paths based on the first series:
 * line-stacked running sums, signed stacked sums, line percent-stacked, signed percent-stacked, or
 * plain per-cell values. The signed stacked path calls ClassifySeries first, and its answer
 * decides how the first series seeds the bounds. TryComputeValueRange works on its own: it scans
 * visible plot values, widens them by visible marker extents, and lets fixed axis limits replace
 * the computed ends.
 */
using System;
using System.Collections;

internal partial class AxisLayoutEngine
{
    /// <summary>
    /// Finds the lowest and highest value the series need, writing them to minimum and maximum. The
    /// result is true once a stacked or percent-stacked first series is seen, or once any plain
    /// cell holds a value or is non-numeric. The list must not be empty, because element 0 is read
    /// without a check.
    /// </summary>
    private static bool TryGetSeriesBounds(ArrayList seriesList, out double minimum, out double maximum, ValueAxis axis)
    {
        bool found = false;
        // This sorts the caller's list in place. Each stacked loop stops at the first series that
        // does not match the first series' stacking, so the order set by the comparer decides
        // which series join the sums.
        seriesList.Sort(new SeriesComparer());
        minimum = 0d;
        maximum = 0d;
        ChartSeries firstSeries = (ChartSeries)seriesList[0];
        if (firstSeries.IsStacked())
        {
            found = true;
            if (firstSeries.IsLineStacked())
            {
                // For each point index, the sum runs down the series, and every partial sum
                // counts, not just the total. For example, values 3, -5 and 4 at point 0 give sums
                // 3, -2 and 2, so the bounds become -2 and 3.
                int pointCount = GetMaxPointCount(seriesList);
                for (int p = 0; p < pointCount; p++)
                {
                    double sum = 0d;
                    for (int s = 0; s < seriesList.Count; s++)
                    {
                        ChartSeries series = (ChartSeries)seriesList[s];
                        if (!series.IsStacked())
                        {
                            break;
                        }
                        // Series shorter than the longest one have no element at this index, so
                        // they add nothing to the sum.
                        ChartElement2 point = series.GetPoints().GetElement(p);
                        if (point == null)
                        {
                            continue;
                        }
                        // On a logarithmic axis the sum uses GetOpacity instead of GetValue; the
                        // totals are converted with Log10Value after the loops.
                        double value = axis.IsLogarithmic() ? point.GetOpacity() : point.GetValue();
                        if (firstSeries.GetKind() == TokenKind.AbsoluteStack)
                        {
                            value = Math.Abs(value);
                        }
                        sum += value;
                        // The bounds are seeded from the very first sum only. If that point is
                        // missing, they stay at 0, so the range then always includes 0.
                        if (s == 0 && p == 0)
                        {
                            minimum = sum;
                            maximum = sum;
                        }
                        else
                        {
                            if (sum < minimum)
                            {
                                minimum = sum;
                            }
                            if (sum > maximum)
                            {
                                maximum = sum;
                            }
                        }
                    }
                }
            }
            else
            {
                // The sign class is 1 when values are only positive, 2 when only negative, and 3
                // otherwise. For class 1, the first series' values can pull minimum down; for
                // class 2, they can push maximum up. For class 3, both bounds start at 0.
                int sign = ClassifySeries(seriesList, axis);
                int pointCount = GetMaxPointCount(seriesList);
                for (int p = 0; p < pointCount; p++)
                {
                    double positiveSum = 0d;
                    double negativeSum = 0d;
                    bool hasPositive = false;
                    bool hasNegative = false;
                    for (int s = 0; s < seriesList.Count; s++)
                    {
                        ChartSeries series = (ChartSeries)seriesList[s];
                        if (!series.IsStacked())
                        {
                            break;
                        }
                        ChartElement2 point = series.GetPoints().GetElement(p);
                        if (point == null)
                        {
                            continue;
                        }
                        double value = axis.IsLogarithmic() ? point.GetOpacity() : point.GetValue();
                        if (s == 0)
                        {
                            if (p == 0)
                            {
                                if (sign == 1)
                                {
                                    minimum = value;
                                }
                                else if (sign == 2)
                                {
                                    maximum = value;
                                }
                            }
                            else if (sign == 1)
                            {
                                if (value < minimum)
                                {
                                    minimum = value;
                                }
                            }
                            else if (sign == 2 && value > maximum)
                            {
                                maximum = value;
                            }
                        }
                        // Positive and negative values are stacked apart, and zeros join neither.
                        // For example, 5, -2 and 3 give a top of 8 and a bottom of -2.
                        if (value < 0d)
                        {
                            hasNegative = true;
                            negativeSum += value;
                        }
                        else if (value > 0d)
                        {
                            hasPositive = true;
                            positiveSum += value;
                        }
                    }
                    if (hasNegative && negativeSum < minimum)
                    {
                        minimum = negativeSum;
                    }
                    if (hasPositive && positiveSum > maximum)
                    {
                        maximum = positiveSum;
                    }
                }
            }
            // This conversion applies to both stacked paths. The percent paths below work in plain
            // percentages and skip it.
            if (axis.IsLogarithmic())
            {
                maximum = ChartRenderer.Log10Value(maximum);
                minimum = ChartRenderer.Log10Value(minimum);
            }
        }
        else if (firstSeries.IsPercentStacked())
        {
            found = true;
            if (firstSeries.IsLinePercentStacked())
            {
                int pointCount = GetMaxPointCount(seriesList);
                for (int p = 0; p < pointCount; p++)
                {
                    // Here lowest and highest start at 0, so each point's span includes 0 even
                    // when every running sum has the same sign.
                    double running = 0d;
                    double total = 0d;
                    double lowest = 0d;
                    double highest = 0d;
                    for (int s = 0; s < seriesList.Count; s++)
                    {
                        ChartSeries series = (ChartSeries)seriesList[s];
                        if (!series.IsPercentStacked())
                        {
                            break;
                        }
                        ChartElement2 point = series.GetPoints().GetElement(p);
                        if (point == null)
                        {
                            continue;
                        }
                        double value = point.GetValue();
                        if (firstSeries.GetKind() == TokenKind.AbsolutePercentStack)
                        {
                            value = Math.Abs(value);
                        }
                        running += value;
                        // The running sum keeps signs unless the kind is AbsolutePercentStack, but
                        // total always adds magnitudes, so the percentages are relative to the
                        // combined size.
                        total += Math.Abs(value);
                        if (running < lowest)
                        {
                            lowest = running;
                        }
                        if (running > highest)
                        {
                            highest = running;
                        }
                    }
                    // A point where every value is zero or missing would divide by zero, so it is
                    // skipped.
                    if (total == 0d)
                    {
                        continue;
                    }
                    // The cast truncates toward zero. For example, values 30, -10 and 20 give
                    // running sums 30, 20 and 40 over a total of 60, so the point spans 0% to
                    // (int)66.67 = 66%.
                    int percent = (int)(100d * lowest / total);
                    if (percent < minimum)
                    {
                        minimum = percent;
                    }
                    percent = (int)(100d * highest / total);
                    if (percent > maximum)
                    {
                        maximum = percent;
                    }
                }
            }
            else
            {
                int pointCount = GetMaxPointCount(seriesList);
                for (int p = 0; p < pointCount; p++)
                {
                    double total = 0d;
                    double positiveSum = 0d;
                    double negativeSum = 0d;
                    for (int s = 0; s < seriesList.Count; s++)
                    {
                        ChartSeries series = (ChartSeries)seriesList[s];
                        if (!series.IsPercentStacked())
                        {
                            break;
                        }
                        ChartElement2 point = series.GetPoints().GetElement(p);
                        if (point == null)
                        {
                            continue;
                        }
                        // Unlike the line path, values here split by sign. For example, 30, -10
                        // and 20 with a total of 60 give (int)(-16.67) = -16 and (int)83.33 = 83.
                        double value = point.GetValue();
                        total += Math.Abs(value);
                        if (value < 0d)
                        {
                            negativeSum += value;
                        }
                        if (value > 0d)
                        {
                            positiveSum += value;
                        }
                    }
                    if (total == 0d)
                    {
                        continue;
                    }
                    if ((int)(100d * negativeSum / total) < minimum)
                    {
                        minimum = (int)(100d * negativeSum / total);
                    }
                    if ((int)(100d * positiveSum / total) > maximum)
                    {
                        maximum = (int)(100d * positiveSum / total);
                    }
                }
            }
        }
        else
        {
            // This path covers unstacked series. It reads every cell of every series and ignores
            // the axis scale.
            bool firstValue = true;
            for (int s = 0; s < seriesList.Count; s++)
            {
                DataPointCollection points = ((ChartSeries)seriesList[s]).GetPoints();
                for (int p = 0; p < points.Count; p++)
                {
                    double value;
                    if (points.GetCell(p) == null)
                    {
                        // A null cell is treated as the value 0, while an empty cell is skipped
                        // entirely.
                        value = 0d;
                    }
                    else
                    {
                        if (points.GetCell(p).IsEmpty())
                        {
                            continue;
                        }
                        if (points.GetCell(p).IsNonNumeric())
                        {
                            // A non-numeric cell marks the bounds as found but adds no value to
                            // them, so minimum and maximum can stay at 0.
                            found = true;
                            continue;
                        }
                        value = points.GetCell(p).GetNumericValue();
                    }
                    if (firstValue)
                    {
                        minimum = value;
                        maximum = value;
                        found = true;
                        firstValue = false;
                    }
                    else
                    {
                        if (value < minimum)
                        {
                            minimum = value;
                        }
                        if (value > maximum)
                        {
                            maximum = value;
                        }
                    }
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Returns 1 when every present point is positive or zero with at least one positive value, and
    /// 2 when every present point is negative or zero with at least one negative value. It returns
    /// 3 when both signs appear, or when there are no nonzero points at all.
    /// </summary>
    internal static int ClassifySeries(ArrayList seriesList, ValueAxis axis)
    {
        bool hasPositive = false;
        bool hasNegative = false;
        for (int s = 0; s < seriesList.Count; s++)
        {
            DataPointCollection points = ((ChartSeries)seriesList[s]).GetPoints();
            for (int p = 0; p < points.Count; p++)
            {
                ChartElement2 point = points.GetElement(p);
                if (point == null)
                {
                    continue;
                }
                // This uses the same value choice as the stacked bounds, so the class matches the
                // numbers being summed.
                double value = axis.IsLogarithmic() ? point.GetOpacity() : point.GetValue();
                if (value > 0d)
                {
                    hasPositive = true;
                }
                else if (value < 0d)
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
        return 3;
    }

    /// <summary>
    /// Works out the span from each cell's plot value, widened by marker extents, and then applies
    /// fixed axis limits. With no series and automatic limits, minimum stays at 2147483647 and
    /// maximum at -2147483648.
    /// </summary>
    private static bool TryComputeValueRange(IList seriesList, out double minimum, out double maximum, ValueAxis axis)
    {
        minimum = 2147483647.0;
        maximum = -2147483648.0;
        for (int s = 0; s < seriesList.Count; s++)
        {
            ChartSeries series = (ChartSeries)seriesList[s];
            DataPointCollection points = series.GetPoints();
            double low = 2147483647.0;
            double high = -2147483648.0;
            bool first = true;
            for (int p = 0; p < points.Count; p++)
            {
                // Null and hidden cells are left out; when a series has none left, its span falls
                // back to 0..0.
                if (points.GetCell(p) == null || points.GetCell(p).IsHidden())
                {
                    continue;
                }
                double value = points.GetCell(p).GetPlotValue();
                if (first)
                {
                    low = value;
                    high = value;
                    first = false;
                }
                if (value < low)
                {
                    low = value;
                }
                if (value > high)
                {
                    high = value;
                }
            }
            if (first)
            {
                low = 0d;
                high = 0d;
            }
            double plusExtent = 0d;
            double minusExtent = 0d;
            // Only the largest visible plus and minus values are used, and both start at 0, so
            // negative marker values never shrink the span. For example, values 2..8 with plus 1.5
            // and minus 0.5 give 1.5..9.5.
            for (int m = 0; m < series.GetMarkers().Count; m++)
            {
                Marker marker = series.GetMarkers().GetItem(m);
                if (!marker.GetFormat().IsVisible())
                {
                    continue;
                }
                if (marker.GetPlusValue() > plusExtent)
                {
                    plusExtent = marker.GetPlusValue();
                }
                if (marker.GetMinusValue() > minusExtent)
                {
                    minusExtent = marker.GetMinusValue();
                }
            }
            low -= minusExtent;
            high += plusExtent;
            if (low < minimum)
            {
                minimum = low;
            }
            if (high > maximum)
            {
                maximum = high;
            }
        }
        // A fixed limit replaces the computed end completely. On a logarithmic axis it is
        // converted with Log10Value first.
        if (!axis.IsAutoMinimum())
        {
            minimum = axis.IsLogarithmic() ? ChartRenderer.Log10Value(axis.GetMinimum()) : axis.GetMinimum();
        }
        if (!axis.IsAutoMaximum())
        {
            maximum = axis.IsLogarithmic() ? ChartRenderer.Log10Value(axis.GetMaximum()) : axis.GetMaximum();
        }
        // The flag comes from AllElementsBlank over the same list, not from whether any value was
        // found; minimum and maximum are written either way.
        return AllElementsBlank(seriesList);
    }
}
