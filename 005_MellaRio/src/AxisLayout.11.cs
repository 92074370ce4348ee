/*
 * Computes the lowest and highest values a chart axis must cover for a list of data series, and
 * checks whether series hold any usable values. ComputeBounds sorts the list and then uses the
 * first series' kind to pick one of five ways to read the values: running totals for line-stacked
 * series, separate positive and negative sums for other stacked series, two percentage forms for
 * percent-stacked series, and single values for everything else. The stacked path calls
 * ClassifySeries to learn whether all values share one sign. IsValidRow and AllRowsInvalid are
 * separate checks over point kinds.
 */
using System;
using System.Collections;

internal partial struct AxisLayout
{
    /// <summary>
    /// Returns whether any value set the bounds; when nothing does, minimum and maximum stay 0. The
    /// caller's list is sorted in place. An empty list throws when element 0 is read, because the
    /// ArrayList indexer checks its range.
    /// </summary>
    private static bool ComputeBounds(ArrayList seriesList, out double minimum, out double maximum)
    {
        bool found = false;
        seriesList.Sort(new RowComparer());
        minimum = 0d;
        maximum = 0d;
        // Only this first series decides the branch, so the sort order chosen by RowComparer
        // decides which rules apply.
        DataSeries firstSeries = (DataSeries)seriesList[0];

        if (firstSeries.IsStacked())
        {
            if (firstSeries.IsLineStacked())
            {
                // Bounds over the running totals of each category.
                int groupCount = MaxGroupSize(seriesList);
                bool first = true;
                for (int group = 0; group < groupCount; group++)
                {
                    double total = 0d;
                    for (int index = 0; index < seriesList.Count; index++)
                    {
                        DataSeries series = (DataSeries)seriesList[index];
                        // A non-stacked series ends the scan for this group: every series after it
                        // is ignored, not just skipped.
                        if (!series.IsStacked())
                            break;

                        DataPoint point = series.GetPoints().TryGetPoint(group);
                        if (point == null || point.IsBlank())
                            continue;

                        // For group values 3, -5 and 4 the totals are 3, -2 and 2, which gives
                        // minimum -2 and maximum 3.
                        total += point.GetValue();
                        if (first)
                        {
                            first = false;
                            found = true;
                            minimum = total;
                            maximum = total;
                        }
                        else
                        {
                            if (total < minimum)
                                minimum = total;
                            if (total > maximum)
                                maximum = total;
                        }
                    }
                }
            }
            else
            {
                // Positive values stack upwards, negative values downwards.
                int signKind = ClassifySeries(seriesList);
                int groupCount = MaxGroupSize(seriesList);
                bool first = true;
                for (int group = 0; group < groupCount; group++)
                {
                    double positiveSum = 0d;
                    double negativeSum = 0d;
                    bool hasPositive = false;
                    bool hasNegative = false;
                    bool firstInGroup = true;
                    for (int index = 0; index < seriesList.Count; index++)
                    {
                        DataSeries series = (DataSeries)seriesList[index];
                        if (!series.IsStacked())
                            break;

                        DataPoint point = series.GetPoints().TryGetPoint(group);
                        if (point == null || point.IsBlank())
                            continue;

                        double value = point.GetValue();
                        // Only the first value of all seeds a bound, and only when every value
                        // shares one sign: the minimum when all are positive (1), the maximum when
                        // all are negative (2). With mixed signs (3) both bounds stay 0, so the
                        // axis includes zero.
                        if (first)
                        {
                            first = false;
                            firstInGroup = false;
                            found = true;
                            if (signKind == 1)
                                minimum = value;
                            else if (signKind == 2)
                                maximum = value;
                        }
                        else if (firstInGroup)
                        {
                            // The first value of each later group can still lower the minimum (all
                            // positive) or raise the maximum (all negative).
                            firstInGroup = false;
                            if (signKind == 1)
                            {
                                if (value < minimum)
                                    minimum = value;
                            }
                            else if (signKind == 2)
                            {
                                if (value > maximum)
                                    maximum = value;
                            }
                        }

                        // Zero values fall into neither sum.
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

                    // For group values 2, -3 and 5 with mixed signs, the negative sum -3 becomes
                    // the minimum and the positive sum 7 becomes the maximum. For all-positive
                    // groups [4, 6] and [3, 1], the minimum is 4, then 3, and the maximum is 10.
                    if (hasNegative && negativeSum < minimum)
                        minimum = negativeSum;
                    if (hasPositive && positiveSum > maximum)
                        maximum = positiveSum;
                }
            }
        }
        else if (firstSeries.IsPercentStacked())
        {
            // Percent-stacked input always reports found, even when no point exists; the bounds
            // then stay 0.
            found = true;
            int groupCount = MaxGroupSize(seriesList);
            if (firstSeries.IsLinePercentStacked())
            {
                // Percentages of the running totals of each category.
                for (int group = 0; group < groupCount; group++)
                {
                    double runningSum = 0d;
                    double absoluteTotal = 0d;
                    double lowest = 0d;
                    double highest = 0d;
                    for (int index = 0; index < seriesList.Count; index++)
                    {
                        DataSeries series = (DataSeries)seriesList[index];
                        if (!series.IsPercentStacked())
                            break;

                        DataPoint point = series.GetPoints().TryGetPoint(group);
                        // Only null points are skipped here; blank points are read through
                        // GetValue like any other point.
                        if (point == null)
                            continue;

                        double value = point.GetValue();
                        runningSum += value;
                        absoluteTotal += Math.Abs(value);
                        // lowest and highest start at 0, so each group's range always includes
                        // zero.
                        if (runningSum < lowest)
                            lowest = runningSum;
                        if (runningSum > highest)
                            highest = runningSum;
                    }

                    // A group whose values are all zero or missing would divide by zero, so it
                    // changes neither bound.
                    if (absoluteTotal != 0d)
                    {
                        // The cast truncates toward zero. For values 30, -10 and 20 the running
                        // sums are 30, 20 and 40 and the absolute total is 60, so lowest is 0 (0
                        // percent) and highest is 40 (66 percent).
                        int percent = (int)(100d * lowest / absoluteTotal);
                        if (percent < minimum)
                            minimum = percent;
                        percent = (int)(100d * highest / absoluteTotal);
                        if (percent > maximum)
                            maximum = percent;
                    }
                }
            }
            else
            {
                // Percentages of the positive and negative sums of each category.
                for (int group = 0; group < groupCount; group++)
                {
                    double absoluteTotal = 0d;
                    double positiveSum = 0d;
                    double negativeSum = 0d;
                    for (int index = 0; index < seriesList.Count; index++)
                    {
                        DataSeries series = (DataSeries)seriesList[index];
                        if (!series.IsPercentStacked())
                            break;

                        DataPoint point = series.GetPoints().TryGetPoint(group);
                        if (point == null)
                            continue;

                        double value = point.GetValue();
                        absoluteTotal += Math.Abs(value);
                        if (value < 0d)
                            negativeSum += value;
                        if (value > 0d)
                            positiveSum += value;
                    }

                    if (absoluteTotal != 0d)
                    {
                        // For values 30, -10 and 20 the absolute total is 60, so the negative
                        // share is -16 (from -16.67) and the positive share is 83.
                        if ((int)(100d * negativeSum / absoluteTotal) < minimum)
                            minimum = (int)(100d * negativeSum / absoluteTotal);
                        if ((int)(100d * positiveSum / absoluteTotal) > maximum)
                            maximum = (int)(100d * positiveSum / absoluteTotal);
                    }
                }
            }
        }
        else
        {
            // Plain series: bounds over every single value.
            bool first = true;
            for (int index = 0; index < seriesList.Count; index++)
            {
                CellList2 points = ((DataSeries)seriesList[index]).GetPoints();
                for (int position = 0; position < points.Count; position++)
                {
                    // Blank points are ignored entirely and do not count as found.
                    if (points.GetPoint(position) != null && points.GetPoint(position).IsBlank())
                        continue;

                    // A non-numeric point marks the result as found but adds no value, so a list
                    // holding only such points returns true with bounds 0 and 0.
                    if (points.GetPoint(position) != null && points.GetPoint(position).IsNonNumeric())
                    {
                        found = true;
                        continue;
                    }

                    // A null position counts as the value 0.
                    double value = points.GetPoint(position) == null ? 0d : points.GetPoint(position).GetValue();
                    if (first)
                    {
                        minimum = value;
                        maximum = value;
                        found = true;
                        first = false;
                    }
                    else
                    {
                        if (value < minimum)
                            minimum = value;
                        if (value > maximum)
                            maximum = value;
                    }
                }
            }
        }

        return found;
    }

    // Returns 1 when all values are positive, 2 when all are negative, otherwise 3.
    internal static int ClassifySeries(ArrayList seriesList)
    {
        // Every series in the list is read, including non-stacked ones. Null points are skipped,
        // but blank points are not. A zero value counts as neither sign, so an empty or all-zero
        // list returns 3.
        bool hasPositive = false;
        bool hasNegative = false;
        for (int index = 0; index < seriesList.Count; index++)
        {
            CellList2 points = ((DataSeries)seriesList[index]).GetPoints();
            for (int position = 0; position < points.Count; position++)
            {
                if (points.GetPoint(position) == null)
                    continue;

                double value = points.GetPoint(position).GetValue();
                if (value > 0d)
                    hasPositive = true;
                else if (value < 0d)
                    hasNegative = true;
            }
        }

        if (hasPositive && !hasNegative)
            return 1;
        if (!hasPositive && hasNegative)
            return 2;
        return 3;
    }

    public static bool IsValidRow(DataSeries series)
    {
        CellList2 points = series.GetPoints();
        for (int position = 0; position < points.Count; position++)
        {
            // A point counts as usable when it is not null and its kind is not Blank, Error or
            // Text; the first such point ends the scan with true.
            if (points.GetPoint(position) == null)
                continue;
            if (points.GetPoint(position).GetKind() == CellKind.Blank)
                continue;
            if (points.GetPoint(position).GetKind() == CellKind.Error)
                continue;
            if (points.GetPoint(position).GetKind() == CellKind.Text)
                continue;
            return true;
        }
        // A series with no points, or only unusable ones, is not valid.
        return false;
    }

    public static bool AllRowsInvalid(IList seriesList)
    {
        // Stops at the first valid series; an empty list returns true.
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries series = (DataSeries)seriesList[index];
            if (IsValidRow(series))
                return false;
        }
        return true;
    }
}
