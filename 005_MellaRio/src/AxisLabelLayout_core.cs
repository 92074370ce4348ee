internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Finds the value range for an axis from a list of DataSeries and returns whether any value
    /// was found. It sorts the caller's ArrayList in place with ItemOrderComparer, so the caller
    /// sees the new order afterwards. The list must hold at least one series, because the first
    /// series after sorting picks the mode: line-stacked, column-stacked, line-percent-stacked,
    /// column-percent-stacked, or plain. Both bounds start at 0 in every mode.
    /// </summary>
    private static bool GetBounds(
        System.Collections.ArrayList list,
        out double min,
        out double max)
    {
        bool found = false;
        ItemOrderComparer comparer = new ItemOrderComparer();
        // The sort must come before reading list[0], since the first series after ordering decides
        // which branch runs.
        list.Sort(comparer);
        min = 0;
        max = 0;
        DataSeries firstSeries = (DataSeries)list[0];
        if (firstSeries.IsStacked())
        {
            if (firstSeries.IsLineStacked())
            {
                // Walks each point position up to the largest group size and adds values across
                // series, so the bounds come from running stack totals. Example: values 2, -5, 4
                // give totals 2, -3, 1, so min is -3 and max is 2.
                int groupCount = LargestGroupSize(list);
                bool first = true;
                for (int group = 0; group < groupCount; group++)
                {
                    double total = 0;
                    for (int index = 0; index < list.Count; index++)
                    {
                        DataSeries series = (DataSeries)list[index];
                        if (!series.IsStacked())
                        {
                            // Only the leading run of stacked series counts; the first series that
                            // is not stacked ends the walk for this position.
                            break;
                        }
                        DataPoint2 point = series.GetPoints().GetPoint(group);
                        if (point == null || point.IsEmpty())
                        {
                            continue;
                        }
                        total += point.GetValue();
                        // The first total seen replaces both zero defaults, so a stack that stays
                        // above zero does not get a lower bound of 0.
                        if (first)
                        {
                            first = false;
                            found = true;
                            min = total;
                            max = total;
                            continue;
                        }
                        if (total < min)
                        {
                            min = total;
                        }
                        if (total > max)
                        {
                            max = total;
                        }
                    }
                }
                return found;
            }

            // For stacked columns, 1 means every value is positive, 2 means every value is
            // negative, and 3 means mixed. With 3, neither bound is seeded from a value and both
            // start from 0.
            int sign = ClassifyColumn(list);
            int pointCount = LargestGroupSize(list);
            bool firstValue = true;
            for (int x = 0; x < pointCount; x++)
            {
                double positiveSum = 0;
                double negativeSum = 0;
                bool hasPositive = false;
                bool hasNegative = false;
                bool firstInGroup = true;
                for (int index = 0; index < list.Count; index++)
                {
                    DataSeries series = (DataSeries)list[index];
                    if (!series.IsStacked())
                    {
                        break;
                    }
                    DataPoint2 point = series.GetPoints().GetPoint(x);
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }
                    double value = point.GetValue();
                    // The first value overall seeds one bound, depending on the sign. In an
                    // all-positive chart min becomes the first segment, and in an all-negative
                    // chart max does.
                    if (firstValue)
                    {
                        firstValue = false;
                        firstInGroup = false;
                        found = true;
                        if (sign == 1)
                        {
                            min = value;
                        }
                        else if (sign == 2)
                        {
                            max = value;
                        }
                    }
                    else if (firstInGroup)
                    {
                        firstInGroup = false;
                        if (sign == 1 && value < min)
                        {
                            min = value;
                        }
                        else if (sign == 2 && value > max)
                        {
                            max = value;
                        }
                    }
                    if (value < 0)
                    {
                        hasNegative = true;
                        negativeSum += value;
                    }
                    if (value > 0)
                    {
                        hasPositive = true;
                        positiveSum += value;
                    }
                }
                // Negative and positive segments stack apart, so each sum is compared with the
                // bound on its own side. Example: values 3, -2, 4 at one position give a negative
                // sum of -2 and a positive sum of 7.
                if (hasNegative && negativeSum < min)
                {
                    min = negativeSum;
                }
                if (hasPositive && positiveSum > max)
                {
                    max = positiveSum;
                }
            }
            return found;
        }

        if (firstSeries.IsPercentStacked())
        {
            // Percent-stacked charts always report a range, even when every position is skipped
            // for having no magnitude.
            found = true;
            if (firstSeries.IsLinePercentStacked())
            {
                int groupCount = LargestGroupSize(list);
                for (int group = 0; group < groupCount; group++)
                {
                    double sum = 0;
                    double absoluteSum = 0;
                    // lowest and highest start at 0, so the baseline always lies inside the range.
                    double lowest = 0;
                    double highest = 0;
                    for (int index = 0; index < list.Count; index++)
                    {
                        DataSeries series = (DataSeries)list[index];
                        if (!series.IsPercentStacked())
                        {
                            break;
                        }
                        DataPoint2 point = series.GetPoints().GetPoint(group);
                        // Only null points are skipped here. Empty points still add their value.
                        if (point == null)
                        {
                            continue;
                        }
                        double value = point.GetValue();
                        sum += value;
                        absoluteSum += System.Math.Abs(value);
                        if (sum < lowest)
                        {
                            lowest = sum;
                        }
                        if (sum > highest)
                        {
                            highest = sum;
                        }
                    }
                    // A position whose values are all zero or null would divide by zero, so it is
                    // skipped.
                    if (absoluteSum == 0)
                    {
                        continue;
                    }
                    // The running extremes are turned into whole percentages of the total
                    // magnitude, with the int cast cutting toward zero. Example: 30, -10, 20 give
                    // running sums 30, 20, 40 and a magnitude of 60, so lowest 0 gives 0 and
                    // highest 40 gives 66.
                    int percent = (int)(100.0 * lowest / absoluteSum);
                    if (percent < min)
                    {
                        min = percent;
                    }
                    percent = (int)(100.0 * highest / absoluteSum);
                    if (percent > max)
                    {
                        max = percent;
                    }
                }
                return found;
            }

            // Percent columns split each position into a negative part and a positive part, each a
            // share of the total magnitude. Example: 30, -10, 20 give -16 and 83 after truncation.
            int columnCount = LargestGroupSize(list);
            for (int column = 0; column < columnCount; column++)
            {
                double total = 0;
                double positive = 0;
                double negative = 0;
                for (int index = 0; index < list.Count; index++)
                {
                    DataSeries series = (DataSeries)list[index];
                    if (!series.IsPercentStacked())
                    {
                        break;
                    }
                    DataPoint2 point = series.GetPoints().GetPoint(column);
                    if (point == null)
                    {
                        continue;
                    }
                    double value = point.GetValue();
                    total += System.Math.Abs(value);
                    if (value < 0)
                    {
                        negative += value;
                    }
                    if (value > 0)
                    {
                        positive += value;
                    }
                }
                if (total == 0)
                {
                    continue;
                }
                if ((int)(100.0 * negative / total) < min)
                {
                    min = (int)(100.0 * negative / total);
                }
                if ((int)(100.0 * positive / total) > max)
                {
                    max = (int)(100.0 * positive / total);
                }
            }
            return found;
        }

        // Plain charts take the least and greatest single value over all points of all series,
        // with no stacking.
        bool firstItem = true;
        for (int seriesIndex = 0; seriesIndex < list.Count; seriesIndex++)
        {
            DataPointCollection points = ((DataSeries)list[seriesIndex]).GetPoints();
            for (int index = 0; index < points.Count; index++)
            {
                // Empty points are ignored completely. Blank points make the result true but add
                // no value, so an all-blank list returns true with both bounds at 0.
                if (points.GetItem(index) != null && points.GetItem(index).IsEmpty())
                {
                    continue;
                }
                if (points.GetItem(index) != null && points.GetItem(index).IsBlank())
                {
                    found = true;
                    continue;
                }
                // A null point counts as the value 0.
                double value = points.GetItem(index) == null ? 0d : points.GetItem(index).GetValue();
                if (firstItem)
                {
                    min = value;
                    max = value;
                    found = true;
                    firstItem = false;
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
        return found;
    }

    /// <summary>
    /// Looks at every non-null point in every series in the list, not just the stacked ones. It
    /// returns 1 if the only nonzero values are positive, 2 if they are only negative, and 3 if
    /// both signs appear or no value is nonzero.
    /// </summary>
    internal static int ClassifyColumn(System.Collections.ArrayList list)
    {
        bool hasPositive = false;
        bool hasNegative = false;
        for (int seriesIndex = 0; seriesIndex < list.Count; seriesIndex++)
        {
            DataPointCollection points = ((DataSeries)list[seriesIndex]).GetPoints();
            for (int index = 0; index < points.Count; index++)
            {
                if (points.GetItem(index) == null)
                {
                    continue;
                }
                double value = points.GetItem(index).GetValue();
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
        return 3;
    }

    /// <summary>
    /// Returns true as soon as any point's result is something other than Empty, Error or Text, and
    /// returns false otherwise, including for a series with no points.
    /// </summary>
    public static bool HasScoredCells(DataSeries series)
    {
        DataPointCollection points = series.GetPoints();
        for (int i = 0; i < points.Count; i++)
        {
            var result = points.GetItem(i).GetResult();
            if (result != BlockResult.Empty
                && result != BlockResult.Error
                && result != BlockResult.Text)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false at the first series that has a scored point. An empty list returns true.
    /// </summary>
    public static bool AllRowsUnscored(System.Collections.IList list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (HasScoredCells((DataSeries)list[i]))
            {
                return false;
            }
        }
        return true;
    }
}
