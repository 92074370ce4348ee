/*
 * Works out the minimum and maximum values that chart series span, for use as axis bounds.
 * ComputeBounds sorts the series list in place with SeriesComparer2. It then takes one of four
 * paths, chosen by flags on the series that sorts first: running sums per point index, separate
 * positive and negative sums, percentages of each index's absolute total, or plain extremes over
 * every point. ClassifySeries tells the second path whether the values are all positive, all
 * negative, or neither. ComputeBoundsFiltered unions per-series ranges widened by interval
 * extents, then lets the axis replace either bound.
 */
using System;
using System.Collections;

internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Returns whether any value set the bounds; min and max start at 0. The list must hold at
    /// least one series, because seriesList[0] is read without a check.
    /// </summary>
    private static bool ComputeBounds(ArrayList seriesList, out double min, out double max)
    {
        bool found = false;
        SeriesComparer2 comparer = new SeriesComparer2();
        // The sort reorders the caller's list. Which path runs, and which series are counted
        // before a loop breaks, both depend on this order.
        seriesList.Sort((IComparer)comparer);
        min = 0d;
        max = 0d;
        ChartSeries3 firstSeries = (ChartSeries3)seriesList[0];

        if (firstSeries.avlc())
        {
            if (firstSeries.avld())
            {
                int pointCount = MaxItemWidth(seriesList);
                bool first = true;
                // Each index keeps a running sum across the series, and every partial sum is
                // compared, not just the total. For example, values 2, -5 and 4 give sums 2, -3
                // and 1, so this index alone yields min -3 and max 2.
                for (int index = 0; index < pointCount; index++)
                {
                    double sum = 0d;
                    for (int s = 0; s < seriesList.Count; s++)
                    {
                        ChartSeries3 series = (ChartSeries3)seriesList[s];
                        if (!series.avlc())
                        {
                            // This is a break, not a continue. The first series in sorted order
                            // whose avlc() is false ends the row, and later series are ignored
                            // even if they pass.
                            break;
                        }
                        DataPoint3 point = series.avko().aeog(index);
                        // Null points and points for which __n5feceb66ffc86f38d952786c() is true
                        // are skipped and leave the running sum unchanged.
                        if (point == null || point.__n5feceb66ffc86f38d952786c())
                        {
                            continue;
                        }
                        double value = point.__n3fdba35f04dc8c462986c992();
                        sum += value;
                        // The first counted partial sum seeds both bounds, so zero is not forced
                        // into the range on this path.
                        if (first)
                        {
                            first = false;
                            found = true;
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
                // The kind is 1 for only positive values, 2 for only negative values, and 3
                // otherwise. It is used only when seeding min or max.
                int kind = ClassifySeries(seriesList);
                int pointCount = MaxItemWidth(seriesList);
                bool first = true;
                for (int index = 0; index < pointCount; index++)
                {
                    double positiveSum = 0d;
                    double negativeSum = 0d;
                    bool hasPositive = false;
                    bool hasNegative = false;
                    bool firstInRow = true;
                    for (int s = 0; s < seriesList.Count; s++)
                    {
                        ChartSeries3 series = (ChartSeries3)seriesList[s];
                        if (!series.avlc())
                        {
                            break;
                        }
                        DataPoint3 point = series.avko().aeog(index);
                        if (point == null || point.__n5feceb66ffc86f38d952786c())
                        {
                            continue;
                        }
                        double value = point.__n3fdba35f04dc8c462986c992();
                        // The very first value seeds only min (kind 1) or only max (kind 2), and
                        // the other bound stays 0 so that the range reaches zero. For kind 3, both
                        // bounds stay 0.
                        if (first)
                        {
                            first = false;
                            firstInRow = false;
                            found = true;
                            if (kind == 1)
                            {
                                min = value;
                            }
                            else if (kind == 2)
                            {
                                max = value;
                            }
                        }
                        else if (firstInRow)
                        {
                            firstInRow = false;
                            if (kind == 1)
                            {
                                if (value < min)
                                {
                                    min = value;
                                }
                            }
                            else if (kind == 2)
                            {
                                if (value > max)
                                {
                                    max = value;
                                }
                            }
                        }
                        // Negative and positive values stack separately from zero. A zero value
                        // adds to neither sum.
                        if (value < 0d)
                        {
                            hasNegative = true;
                            negativeSum += value;
                        }
                        if (value > 0d)
                        {
                            hasPositive = true;
                            positiveSum += value;
                        }
                    }
                    // The guards keep an index with no values of a sign from pulling that bound to
                    // 0.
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
        }
        else if (firstSeries.avle())
        {
            // This is set before any row is checked, so the method returns true even when every
            // row is skipped and both bounds stay 0.
            found = true;
            if (firstSeries.avlf())
            {
                int pointCount = MaxItemWidth(seriesList);
                for (int index = 0; index < pointCount; index++)
                {
                    // lowest and highest start at 0, so each row's range always includes zero.
                    double running = 0d;
                    double absoluteTotal = 0d;
                    double lowest = 0d;
                    double highest = 0d;
                    for (int s = 0; s < seriesList.Count; s++)
                    {
                        ChartSeries3 series = (ChartSeries3)seriesList[s];
                        if (!series.avle())
                        {
                            break;
                        }
                        DataPoint3 point = series.avko().aeog(index);
                        // Only null points are skipped on these percentage paths. Points for which
                        // __n5feceb66ffc86f38d952786c() is true are still counted.
                        if (point == null)
                        {
                            continue;
                        }
                        double value = point.__n3fdba35f04dc8c462986c992();
                        running += value;
                        absoluteTotal += Math.Abs(value);
                        if (running < lowest)
                        {
                            lowest = running;
                        }
                        if (running > highest)
                        {
                            highest = running;
                        }
                    }
                    // If a row's values are all zero or absent, the row is skipped, which keeps
                    // the division below from dividing by zero.
                    if (absoluteTotal == 0d)
                    {
                        continue;
                    }
                    // The int cast truncates toward zero. For example, values 1 and -3 give
                    // running sums 1 and -2 and an absolute total of 4. That yields a percent of
                    // -50 for lowest and 25 for highest.
                    int percent = (int)(100d * lowest / absoluteTotal);
                    if (percent < min)
                    {
                        min = percent;
                    }
                    percent = (int)(100d * highest / absoluteTotal);
                    if (percent > max)
                    {
                        max = percent;
                    }
                }
            }
            else
            {
                int pointCount = MaxItemWidth(seriesList);
                for (int index = 0; index < pointCount; index++)
                {
                    double absoluteTotal = 0d;
                    double positiveSum = 0d;
                    double negativeSum = 0d;
                    for (int s = 0; s < seriesList.Count; s++)
                    {
                        ChartSeries3 series = (ChartSeries3)seriesList[s];
                        if (!series.avle())
                        {
                            break;
                        }
                        DataPoint3 point = series.avko().aeog(index);
                        if (point == null)
                        {
                            continue;
                        }
                        double value = point.__n3fdba35f04dc8c462986c992();
                        absoluteTotal += Math.Abs(value);
                        if (value < 0d)
                        {
                            negativeSum += value;
                        }
                        if (value > 0d)
                        {
                            positiveSum += value;
                        }
                    }
                    if (absoluteTotal == 0d)
                    {
                        continue;
                    }
                    // For example, values 3 and -1 give an absolute total of 4, so this row offers
                    // -25 for min and 75 for max.
                    if ((int)(100d * negativeSum / absoluteTotal) < min)
                    {
                        min = (int)(100d * negativeSum / absoluteTotal);
                    }
                    if ((int)(100d * positiveSum / absoluteTotal) > max)
                    {
                        max = (int)(100d * positiveSum / absoluteTotal);
                    }
                }
            }
        }
        else
        {
            // This fallback loops over every point of every series, bounded by each collection's
            // own Count, with no flag check on the series.
            bool first = true;
            for (int s = 0; s < seriesList.Count; s++)
            {
                PointCollection points = ((ChartSeries3)seriesList[s]).avko();
                for (int p = 0; p < points.Count; p++)
                {
                    var item = points.__n5feceb66ffc86f38d952786c(p);
                    if (item != null && item.__n5feceb66ffc86f38d952786c())
                    {
                        continue;
                    }
                    // A null item counts as 0 instead of being skipped, so a gap pulls the range
                    // toward zero.
                    double value = item != null ? item.__n3fdba35f04dc8c462986c992() : 0d;
                    if (first)
                    {
                        min = value;
                        max = value;
                        found = true;
                        first = false;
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
        return found;
    }

    /// <summary>
    /// Scans every point of every series, not just the leading run that ComputeBounds stops at.
    /// Flagged points are not skipped here. Zeros and nulls set neither flag, so an empty list, or
    /// one holding only zeros, returns 3.
    /// </summary>
    internal static int ClassifySeries(ArrayList seriesList)
    {
        bool hasPositive = false;
        bool hasNegative = false;
        for (int s = 0; s < seriesList.Count; s++)
        {
            PointCollection points = ((ChartSeries3)seriesList[s]).avko();
            for (int p = 0; p < points.Count; p++)
            {
                if (points.__n5feceb66ffc86f38d952786c(p) == null)
                {
                    continue;
                }
                double value = points.__n5feceb66ffc86f38d952786c(p).__n3fdba35f04dc8c462986c992();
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
    /// Bounds start at the Int32 limits held as doubles. With an empty list they stay there unless
    /// the axis overrides them.
    /// </summary>
    private static void ComputeBoundsFiltered(IList seriesList, out double min, out double max, AxisScale axis)
    {
        min = 2147483647d;
        max = -2147483648d;
        for (int s = 0; s < seriesList.Count; s++)
        {
            ChartSeries3 series = (ChartSeries3)seriesList[s];
            PointCollection points = series.avko();
            double low = 2147483647d;
            double high = -2147483648d;
            bool first = true;
            // allFlagged stays true when every non-null point has __n6b86b273ff34fce19d6b804e()
            // true, and also when the series has no non-null points. In that case flagged points
            // are counted instead of skipped, so a fully flagged series still has a range.
            bool allFlagged = true;
            for (int p = 0; p < points.Count; p++)
            {
                // Missing points are passed over here, as in the loop below.
                if (points.__n5feceb66ffc86f38d952786c(p) != null && !points.__n5feceb66ffc86f38d952786c(p).__n6b86b273ff34fce19d6b804e())
                {
                    allFlagged = false;
                }
            }
            for (int p = 0; p < points.Count; p++)
            {
                var item = points.__n5feceb66ffc86f38d952786c(p);
                if (item == null)
                {
                    continue;
                }
                if (item.__n6b86b273ff34fce19d6b804e() && !allFlagged)
                {
                    continue;
                }
                // The range here is read from __n19581e27de7ced00ff1ce50b(), not from the
                // __n3fdba35f04dc8c462986c992() value that ComputeBounds uses.
                double value = item.__n19581e27de7ced00ff1ce50b();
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
            // A series with no usable points contributes the range 0 to 0, which pulls zero into
            // the overall bounds.
            if (first)
            {
                low = 0d;
                high = 0d;
            }
            double plusExtent = 0d;
            double minusExtent = 0d;
            // Only intervals whose axrf().tde() is true are counted. Because both extents start at
            // 0, only positive extents can widen the range.
            for (int k = 0; k < series.avkp().Count; k++)
            {
                Interval bar = series.avkp().__n6b86b273ff34fce19d6b804e(k);
                if (!bar.axrf().tde())
                {
                    continue;
                }
                if (bar.__nef2d127de37b942baad06145() > plusExtent)
                {
                    plusExtent = bar.__nef2d127de37b942baad06145();
                }
                if (bar.__nd4735e3a265e16eee03f5971() > minusExtent)
                {
                    minusExtent = bar.__nd4735e3a265e16eee03f5971();
                }
            }
            // For example, a low of 10, a high of 20, a plus extent of 3 and a minus extent of 2
            // give a range of 8 to 23.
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
        // When __n670671cd97404156226e5079() is false, the computed min is replaced by the axis
        // value from __nf5ca38f748a1d6eaf726b8a4(). That value is passed through ahxv first when
        // __ne7f6c011776e8db7cd330b54() is true.
        if (!axis.__n670671cd97404156226e5079())
        {
            min = axis.__ne7f6c011776e8db7cd330b54()
                ? axis.ahxv(axis.__nf5ca38f748a1d6eaf726b8a4())
                : axis.__nf5ca38f748a1d6eaf726b8a4();
        }
        // Max is overridden the same way, using __n59e19706d51d39f66711c265() as the test and
        // __nb17ef6d19c7a5b1ee83b907c() as the source value.
        if (!axis.__n59e19706d51d39f66711c265())
        {
            max = axis.__ne7f6c011776e8db7cd330b54()
                ? axis.ahxv(axis.__nb17ef6d19c7a5b1ee83b907c())
                : axis.__nb17ef6d19c7a5b1ee83b907c();
        }
    }
}
