/*
 * Works out the value range an axis has to cover for a list of CellItem entries. ComputeExtent
 * sorts the caller's list in place. The first entry after sorting picks one of three paths:
 * stacked totals when mnw() is true, percent-of-total stacks when mny() is true, or else a plain
 * scan of every cell. ClassifySigns supports the stacked path by reporting whether the data is all
 * positive, all negative or mixed. GetBounds is a separate calculation: it widens each item's cell
 * range by its segment extents and then lets the node's settings replace either end.
 */
using System;
using System.Collections;

internal partial class AxisScaleCalculator
{
    /// <summary>
    /// Returns true when at least one value or flagged cell was seen. min and max come back as 0
    /// when nothing was counted. items must hold at least one entry, because items[0] is read
    /// without a check.
    /// </summary>
    private static bool ComputeExtent(ArrayList items, out double min, out double max, LayoutNode node)
    {
        bool result = false;
        RecordComparer comparer = new RecordComparer();
        // Sorting in place changes the caller's ArrayList. Which entry lands first decides the
        // branch below.
        items.Sort((IComparer)comparer);
        min = 0d;
        max = 0d;
        CellItem first = (CellItem)items[0];

        // In this stacked path each point's loop stops at the first item whose mnw() is false.
        // Only the leading run of such items after sorting contributes.
        if (first.mnw())
        {
            result = true;
            if (first.mnx())
            {
                // Iterates up to the largest child count among the items. Items with fewer points
                // return null from oni and are skipped rather than counted as zero.
                int pointCount = LargestChildCount((IList)items);
                for (int point = 0; point < pointCount; point++)
                {
                    double sum = 0d;
                    for (int index = 0; index < items.Count; index++)
                    {
                        CellItem item = (CellItem)items[index];
                        if (!item.mnw())
                        {
                            break;
                        }

                        DataPoint2 value = item.mnd().oni(point);
                        if (value == null)
                        {
                            continue;
                        }

                        // When the node's __n3fdba35f04dc8c462986c992() flag is set, the alternate
                        // value xij() is read. In that case the final min and max are also passed
                        // through MathHelper3.axad.
                        double amount = node.__n3fdba35f04dc8c462986c992()
                                            ? value.xij()
                                            : value.__n8527a891e224136950ff32ca();
                        if (first.__n8527a891e224136950ff32ca() == CellKind4.Absolute)
                        {
                            amount = Math.Abs(amount);
                        }

                        // sum is a running total along the series at one point, and each partial
                        // total is tested, not only the final one. For example, values 4, -6 give
                        // partial totals 4 then -2, so the range is -2 to 4.
                        sum += amount;
                        // Seeds min and max from the first value. If the first item's point 0 is
                        // null, this seed is skipped and the zero start values remain in play.
                        if (index == 0 && point == 0)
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
                // signs decides how the first series seeds the range. With 1 (all positive), min
                // follows the smallest first-series value rather than zero. With 2, max follows
                // the largest. With 3, both stay anchored at zero.
                int signs = ClassifySigns(items, node);
                int pointCount = LargestChildCount((IList)items);
                for (int point = 0; point < pointCount; point++)
                {
                    double positiveSum = 0d;
                    double negativeSum = 0d;
                    bool hasPositive = false;
                    bool hasNegative = false;
                    for (int index = 0; index < items.Count; index++)
                    {
                        CellItem item = (CellItem)items[index];
                        if (!item.mnw())
                        {
                            break;
                        }

                        DataPoint2 value = item.mnd().oni(point);
                        if (value == null)
                        {
                            continue;
                        }

                        double amount = node.__n3fdba35f04dc8c462986c992()
                                            ? value.xij()
                                            : value.__n8527a891e224136950ff32ca();
                        // Only the first item (index 0) feeds this seeding. For example, with
                        // signs 1 and first-series values 5 then 3, min becomes 5 at point 0 and
                        // then 3 at point 1.
                        if (index == 0)
                        {
                            if (point == 0)
                            {
                                if (signs == 1)
                                {
                                    min = amount;
                                }
                                else if (signs == 2)
                                {
                                    max = amount;
                                }
                            }
                            else if (signs == 1 && amount < min)
                            {
                                min = amount;
                            }
                            else if (signs == 2 && amount > max)
                            {
                                max = amount;
                            }
                        }

                        // Positives and negatives are stacked separately, so the range spans the
                        // tallest positive stack and the deepest negative stack at any point. Zero
                        // values join neither.
                        if (amount < 0d)
                        {
                            hasNegative = true;
                            negativeSum += amount;
                        }

                        if (amount > 0d)
                        {
                            hasPositive = true;
                            positiveSum += amount;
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

            if (node.__n3fdba35f04dc8c462986c992())
            {
                max = MathHelper3.axad(max);
                min = MathHelper3.axad(min);
            }

            return result;
        }

        if (first.mny())
        {
            result = true;
            // Percent stacks measure each running total against the sum of absolute values at that
            // point. min and max start at 0 here, so the result always includes zero.
            if (first.mnz())
            {
                int pointCount = LargestChildCount((IList)items);
                for (int point = 0; point < pointCount; point++)
                {
                    double running = 0d;
                    double total = 0d;
                    // lowest and highest restart at 0 for every point, so a stack that never drops
                    // below zero adds nothing to min.
                    double lowest = 0d;
                    double highest = 0d;
                    for (int index = 0; index < items.Count; index++)
                    {
                        CellItem item = (CellItem)items[index];
                        if (!item.mny())
                        {
                            break;
                        }

                        DataPoint2 value = item.mnd().oni(point);
                        if (value == null)
                        {
                            continue;
                        }

                        double amount = value.__n8527a891e224136950ff32ca();
                        if (first.__n8527a891e224136950ff32ca() == CellKind4.PercentAbsolute)
                        {
                            amount = Math.Abs(amount);
                        }

                        running += amount;
                        total += Math.Abs(amount);
                        if (running < lowest)
                        {
                            lowest = running;
                        }

                        if (running > highest)
                        {
                            highest = running;
                        }
                    }

                    if (total != 0d)
                    {
                        // The integer cast truncates toward zero. For example, values 30, -50 give
                        // running totals 30 and -20 with total 80, so lowest maps to -25 and
                        // highest maps to 37 (37.5 cut down).
                        int percent = (int)(100d * lowest / total);
                        if (percent < min)
                        {
                            min = percent;
                        }

                        percent = (int)(100d * highest / total);
                        if (percent > max)
                        {
                            max = percent;
                        }
                    }
                }
            }
            else
            {
                int pointCount = LargestChildCount((IList)items);
                for (int point = 0; point < pointCount; point++)
                {
                    double total = 0d;
                    double positiveSum = 0d;
                    double negativeSum = 0d;
                    for (int index = 0; index < items.Count; index++)
                    {
                        CellItem item = (CellItem)items[index];
                        if (!item.mny())
                        {
                            break;
                        }

                        DataPoint2 value = item.mnd().oni(point);
                        if (value == null)
                        {
                            continue;
                        }

                        double amount = value.__n8527a891e224136950ff32ca();
                        total += Math.Abs(amount);
                        if (amount < 0d)
                        {
                            negativeSum += amount;
                        }

                        if (amount > 0d)
                        {
                            positiveSum += amount;
                        }
                    }

                    // A point where all values are zero or missing would divide by zero, so it is
                    // skipped.
                    if (total == 0d)
                    {
                        continue;
                    }

                    // Unlike the running-total variant above, this uses the whole negative and
                    // positive sums. For example, 30 and -50 over a total of 80 give -62 and 37
                    // after truncation.
                    if ((int)(100d * negativeSum / total) < min)
                    {
                        min = (int)(100d * negativeSum / total);
                    }

                    if ((int)(100d * positiveSum / total) > max)
                    {
                        max = (int)(100d * positiveSum / total);
                    }
                }
            }

            return result;
        }

        // Fallback path: every position of every item is scanned, with no early stop and no
        // stacking. firstValue lets the first counted value seed both ends.
        bool firstValue = true;
        for (int index = 0; index < items.Count; index++)
        {
            ColumnInfo2 values = ((CellItem)items[index]).mnd();
            for (int position = 0; position < values.Count; position++)
            {
                var cell = values.__n5feceb66ffc86f38d952786c(position);
                // Cells whose __n5feceb66ffc86f38d952786c() is true are skipped entirely and do
                // not affect result.
                if (cell != null && cell.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                // Cells flagged by __n4b227777d4dd1fc61c6f884f() make the method report success
                // without moving the range.
                if (cell != null && cell.__n4b227777d4dd1fc61c6f884f())
                {
                    result = true;
                    continue;
                }

                // A null cell is counted as the value 0, so it can pull the range to include zero.
                double amount = cell == null ? 0d : cell.__n8527a891e224136950ff32ca();
                if (firstValue)
                {
                    min = amount;
                    max = amount;
                    result = true;
                    firstValue = false;
                    continue;
                }

                if (amount < min)
                {
                    min = amount;
                }

                if (amount > max)
                {
                    max = amount;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns 1 when only positive values appear and 2 when only negative ones do. It returns 3
    /// when both appear, and also when every value is zero or missing. Zeros mark neither sign.
    /// </summary>
    internal static int ClassifySigns(ArrayList items, LayoutNode node)
    {
        bool hasPositive = false;
        bool hasNegative = false;
        for (int index = 0; index < items.Count; index++)
        {
            ColumnInfo2 values = ((CellItem)items[index]).mnd();
            for (int position = 0; position < values.Count; position++)
            {
                DataPoint2 value = values.oni(position);
                if (value == null)
                {
                    continue;
                }

                double amount = node.__n3fdba35f04dc8c462986c992()
                                    ? value.xij()
                                    : value.__n8527a891e224136950ff32ca();
                if (amount > 0d)
                {
                    hasPositive = true;
                }
                else if (amount < 0d)
                {
                    hasNegative = true;
                }
            }
        }

        if (hasPositive && !hasNegative)
        {
            return 1;
        }

        if (hasNegative && !hasPositive)
        {
            return 2;
        }

        return 3;
    }

    /// <summary>
    /// min and max start at the int extremes. These survive only if there are no items and the node
    /// settings leave both ends unset.
    /// </summary>
    private static bool GetBounds(IList items, out double min, out double max, LayoutNode node)
    {
        min = 2147483647d;
        max = -2147483648d;
        for (int index = 0; index < items.Count; index++)
        {
            CellItem item = (CellItem)items[index];
            ColumnInfo2 values = item.mnd();
            // Each item gets its own low and high, found from cells that are present and not
            // excluded by __n6b86b273ff34fce19d6b804e(). An item with no such cells counts as 0 to
            // 0.
            double low = 2147483647d;
            double high = -2147483648d;
            bool empty = true;
            for (int position = 0; position < values.Count; position++)
            {
                var cell = values.__n5feceb66ffc86f38d952786c(position);
                if (cell == null || cell.__n6b86b273ff34fce19d6b804e())
                {
                    continue;
                }

                double amount = cell.__n19581e27de7ced00ff1ce50b();
                if (empty)
                {
                    low = amount;
                    high = amount;
                    empty = false;
                }

                if (amount < low)
                {
                    low = amount;
                }

                if (amount > high)
                {
                    high = amount;
                }
            }

            if (empty)
            {
                low = 0d;
                high = 0d;
            }

            // plus and minus take the largest extents among segments whose aaov().axbj() is true.
            // Because they start at 0, a negative extent never narrows the range.
            double plus = 0d;
            double minus = 0d;
            for (int segmentIndex = 0; segmentIndex < item.mne().Count; segmentIndex++)
            {
                ChildSegment segment = item.mne().akce(segmentIndex);
                if (!segment.aaov().axbj())
                {
                    continue;
                }

                if (segment.__nef2d127de37b942baad06145() > plus)
                {
                    plus = segment.__nef2d127de37b942baad06145();
                }

                if (segment.__nd4735e3a265e16eee03f5971() > minus)
                {
                    minus = segment.__nd4735e3a265e16eee03f5971();
                }
            }

            // Widens the item's range by those extents. For example, low 2 and high 10 with minus
            // 1 and plus 3 become 1 and 13.
            low -= minus;
            high += plus;
            if (low < min)
            {
                min = low;
            }

            if (high > max)
            {
                max = high;
            }
        }

        // When __n670671cd97404156226e5079() is false, the node's own value replaces the computed
        // min. It goes through MathHelper3.axad under the same flag that selects xij() elsewhere.
        // The max end below works the same way.
        if (!node.__n670671cd97404156226e5079())
        {
            min = node.__n3fdba35f04dc8c462986c992()
                      ? MathHelper3.axad(node.__nf5ca38f748a1d6eaf726b8a4())
                      : node.__nf5ca38f748a1d6eaf726b8a4();
        }

        if (!node.__n59e19706d51d39f66711c265())
        {
            max = node.__n3fdba35f04dc8c462986c992()
                      ? MathHelper3.axad(node.__nb17ef6d19c7a5b1ee83b907c())
                      : node.__nb17ef6d19c7a5b1ee83b907c();
        }

        // The return value comes from HasMatchingItems alone, whatever bounds were computed.
        return HasMatchingItems(items);
    }
}
