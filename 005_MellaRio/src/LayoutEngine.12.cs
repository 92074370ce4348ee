/*
 * Computes lower and upper value bounds for a set of data series, using one of four ways to
 * combine points chosen by flags on the first series after sorting. The column branches walk each
 * column down the sorted series, summing values. They stop at the first series that lacks the flag
 * that chose the branch. One branch takes each point's own value, and the percentage branches
 * scale each column's sums by that column's absolute total. ClassifyGroups supplies the sign
 * pattern for one branch, and IsEligible and NoneEligible report whether series hold any point
 * that is not text, error or blank.
 */
using System;
using System.Collections;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Returns whether any value was taken into the bounds. The list must hold at least one series
    /// because element zero is read after sorting, and ArrayList.Sort reorders the caller's list in
    /// place.
    /// </summary>
    private static bool ComputeBounds(ArrayList seriesList, out double minimum, out double maximum)
    {
        bool found = false;
        RecordComparer comparer = new RecordComparer();
        // Sorting comes first because the first series after sorting picks the branch, and the
        // column loops break at the first series without the flag, so the order decides which
        // series are summed.
        seriesList.Sort((IComparer)comparer);
        minimum = 0d;
        maximum = 0d;
        Series2 firstSeries = (Series2)seriesList[0];

        if (firstSeries.agxg())
        {
            if (firstSeries.agxh())
            {
                // Every partial sum down a column feeds the bounds, not just the column total;
                // values 4, -6, 3 give partial sums 4, -2, 1, so this column yields minimum -2 and
                // maximum 4.
                int columnCount = MaxColumnCount((IList)seriesList);
                bool firstValue = true;
                for (int column = 0; column < columnCount; column++)
                {
                    double total = 0d;
                    for (int index = 0; index < seriesList.Count; index++)
                    {
                        Series2 series = (Series2)seriesList[index];
                        if (!series.agxg())
                        {
                            // The break ends this column at the first series without the flag, so
                            // later series are ignored even if they carry it.
                            break;
                        }
                        DataPoint2 point = series.agwr().hiz(column);
                        // Null points and points with this flag set are skipped without ending the
                        // column.
                        if (point == null || point.__n5feceb66ffc86f38d952786c())
                        {
                            continue;
                        }
                        total += point.__n8527a891e224136950ff32ca();
                        // The first counted sum overwrites the zero starting bounds, so in this
                        // branch the bounds need not include zero.
                        if (firstValue)
                        {
                            firstValue = false;
                            found = true;
                            minimum = total;
                            maximum = total;
                        }
                        else
                        {
                            if (total < minimum)
                            {
                                minimum = total;
                            }
                            if (total > maximum)
                            {
                                maximum = total;
                            }
                        }
                    }
                }
                return found;
            }

            // The pattern is 1 when values are only positive, 2 when only negative, and 3 when
            // they are mixed or there are no nonzero values.
            int signPattern = ClassifyGroups(seriesList);
            int columns = MaxColumnCount((IList)seriesList);
            bool isFirstValue = true;
            for (int column = 0; column < columns; column++)
            {
                double positiveSum = 0d;
                double negativeSum = 0d;
                bool hasPositive = false;
                bool hasNegative = false;
                bool firstInColumn = true;
                for (int index = 0; index < seriesList.Count; index++)
                {
                    Series2 series = (Series2)seriesList[index];
                    if (!series.agxg())
                    {
                        break;
                    }
                    DataPoint2 point = series.agwr().hiz(column);
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        continue;
                    }
                    double value = point.__n8527a891e224136950ff32ca();
                    // For pattern 1 the minimum follows the smallest first counted value of any
                    // column, and for pattern 2 the maximum follows the largest. Pattern 3 leaves
                    // both at zero so zero stays in range. For example, pattern 1 with columns
                    // [3,5] and [2,7] gives minimum 2 and, from the positive sums 8 and 9, maximum
                    // 9.
                    if (isFirstValue)
                    {
                        isFirstValue = false;
                        // Clearing firstInColumn here stops the next branch from handling the same
                        // point twice.
                        firstInColumn = false;
                        found = true;
                        if (signPattern == 1)
                        {
                            minimum = value;
                        }
                        else if (signPattern == 2)
                        {
                            maximum = value;
                        }
                    }
                    else if (firstInColumn)
                    {
                        firstInColumn = false;
                        if (signPattern == 1)
                        {
                            if (value < minimum)
                            {
                                minimum = value;
                            }
                        }
                        else if (signPattern == 2)
                        {
                            if (value > maximum)
                            {
                                maximum = value;
                            }
                        }
                    }
                    // Signs are summed apart, and zeros go in neither sum, so a column of 5, -2, 4
                    // gives a positiveSum of 9 and a negativeSum of -2.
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
                // The has-sign guards stop a column with no values of that sign from dragging a
                // bound to zero, as an empty negativeSum of 0 would otherwise lower a positive
                // minimum.
                if (hasNegative && negativeSum < minimum)
                {
                    minimum = negativeSum;
                }
                if (hasPositive && positiveSum > maximum)
                {
                    maximum = positiveSum;
                }
            }
            return found;
        }

        // This branch ignores columns and takes every point of every series by position.
        if (!firstSeries.agxi())
        {
            bool firstValue = true;
            for (int key = 0; key < seriesList.Count; key++)
            {
                DataPointList points = ((Series2)seriesList[key]).agwr();
                for (int index = 0; index < points.Count; index++)
                {
                    DataPoint2 point = points.__n5feceb66ffc86f38d952786c(index);
                    if (point != null && point.__n5feceb66ffc86f38d952786c())
                    {
                        continue;
                    }
                    // Points with this flag mark the result found but leave the bounds unchanged,
                    // so found can be true while both bounds are still zero.
                    if (point != null && point.__n4b227777d4dd1fc61c6f884f())
                    {
                        found = true;
                        continue;
                    }
                    // A null point counts as the value zero here, while the column branches skip
                    // null points.
                    double value = point == null ? 0d : point.__n8527a891e224136950ff32ca();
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
            return found;
        }

        // Both percentage branches report found even when every column is skipped, and their
        // bounds start at zero, so zero always lies in range.
        found = true;
        if (firstSeries.agxj())
        {
            int columnCount = MaxColumnCount((IList)seriesList);
            for (int column = 0; column < columnCount; column++)
            {
                // Zero is the starting value for lowest and highest, so each column's range always
                // includes zero.
                double running = 0d;
                double absoluteTotal = 0d;
                double lowest = 0d;
                double highest = 0d;
                for (int index = 0; index < seriesList.Count; index++)
                {
                    Series2 series = (Series2)seriesList[index];
                    if (!series.agxi())
                    {
                        break;
                    }
                    DataPoint2 point = series.agwr().hiz(column);
                    if (point == null)
                    {
                        continue;
                    }
                    double value = point.__n8527a891e224136950ff32ca();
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
                // Skipping columns with an absolute total of zero avoids dividing by zero.
                if (absoluteTotal == 0d)
                {
                    continue;
                }
                // For values 30, -50, 40, the running sums are 30, -20, 20 and the absolute total
                // is 120. The int cast truncates toward zero, so the low percent is (int)(-16.67)
                // = -16 and the high percent is 25.
                int percent = (int)(100d * lowest / absoluteTotal);
                if (percent < minimum)
                {
                    minimum = percent;
                }
                percent = (int)(100d * highest / absoluteTotal);
                if (percent > maximum)
                {
                    maximum = percent;
                }
            }
        }
        else
        {
            // This branch uses each column's negative and positive sums instead of running sums.
            int columnCount = MaxColumnCount((IList)seriesList);
            for (int column = 0; column < columnCount; column++)
            {
                double absoluteTotal = 0d;
                double positiveSum = 0d;
                double negativeSum = 0d;
                for (int index = 0; index < seriesList.Count; index++)
                {
                    Series2 series = (Series2)seriesList[index];
                    if (!series.agxi())
                    {
                        break;
                    }
                    DataPoint2 point = series.agwr().hiz(column);
                    if (point == null)
                    {
                        continue;
                    }
                    double value = point.__n8527a891e224136950ff32ca();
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
                // For values 30, -50, 40, the low percent is (int)(-5000/120) = -41 and the high
                // percent is (int)(7000/120) = 58.
                int lowPercent = (int)(100d * negativeSum / absoluteTotal);
                if (lowPercent < minimum)
                {
                    minimum = lowPercent;
                }
                int highPercent = (int)(100d * positiveSum / absoluteTotal);
                if (highPercent > maximum)
                {
                    maximum = highPercent;
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Scans every non-null point of every series and records only whether a positive and whether a
    /// negative value occurs.
    /// </summary>
    internal static int ClassifyGroups(ArrayList seriesList)
    {
        bool hasPositive = false;
        bool hasNegative = false;
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataPointList points = ((Series2)seriesList[index]).agwr();
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                if (points.__n5feceb66ffc86f38d952786c(pointIndex) == null)
                {
                    continue;
                }
                double value = points.__n5feceb66ffc86f38d952786c(pointIndex).__n8527a891e224136950ff32ca();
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
        // Zeros set neither flag, so a list with only zeros, or with no points, returns 3.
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
    /// Returns true at the first point whose kind is not Text, Error or Blank, and false for a
    /// series that has no such point, including an empty one.
    /// </summary>
    public static bool IsEligible(Series2 series)
    {
        DataPointList points = series.agwr();
        for (int index = 0; index < points.Count; index++)
        {
            ItemKind kind = points.__n5feceb66ffc86f38d952786c(index).__n4a44dc15364204a80fe80e90();
            if (kind == ItemKind.Text || kind == ItemKind.Error || kind == ItemKind.Blank)
            {
                continue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true when no series passes IsEligible, including when the list is empty, and stops
    /// at the first series that passes.
    /// </summary>
    public static bool NoneEligible(IList seriesList)
    {
        for (int index = 0; index < seriesList.Count; index++)
        {
            Series2 series = (Series2)seriesList[index];
            if (IsEligible(series))
            {
                return false;
            }
        }
        return true;
    }
}
