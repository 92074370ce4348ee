/*
 * Lays out the rectangles of one bar series whose values run across the width and whose categories
 * run down the height, with each bar showing its point's percentage share of the category total,
 * stacked after earlier series in the same axis group. `ComputeSeriesRects` picks the axis pair
 * for the series' group and finds the pixel position where the value axis crosses. It then walks
 * the points, working out each bar's band in the category slot, its stacked extent and any error
 * bar, and clips the result to `bounds`. Time-scaled category axes are handed to `LayoutBarSeries`
 * instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Returns an `ArrayList` of `object[4]` entries (series id, point index, `RectangleF`, bool
    /// side flag) for points with a nonzero bar. It returns an empty list when the series is not
    /// found in its group.
    /// </summary>
    internal static ArrayList ComputeSeriesRects(RenderContext context, PlotArea2 plotArea, Series2 series, Rectangle bounds, int seriesCount)
    {
        AxisKind axisGroup = series.agxa();
        TokenKind barKind = TokenKind.Bar;
        SeriesCollection2 allSeries = plotArea.aleg();
        Canvas2 categoryAxis;
        Canvas2 valueAxis;
        int groupCount;
        // Any group other than `Primary` reads the secondary axes and counts the bar series on the
        // `Secondary` group.
        if (axisGroup != AxisKind.Primary)
        {
            categoryAxis = plotArea.alec();
            valueAxis = plotArea.alej();
            groupCount = allSeries.ovu(AxisKind.Secondary, barKind);
        }
        else
        {
            categoryAxis = plotArea.__n3fdba35f04dc8c462986c992();
            valueAxis = plotArea.alei();
            groupCount = allSeries.ovu(AxisKind.Primary, barKind);
        }
        float crossing = 0f;
        // `crossing` is the x pixel of the value axis crossing: the first axis bound over the span
        // (first bound minus second) times the width. The value-axis flag decides whether it is
        // measured from the left edge or back from the right edge.
        if (!valueAxis.__n73475cb40a568e8da8a045ce())
        {
            crossing = bounds.Right - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }
        else
        {
            crossing = bounds.X + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
        }
        // The early return skips all the percentage stacking below.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Time)
        {
            return LayoutBarSeries(context, plotArea, series, bounds, crossing);
        }
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        int slotCount = 0;
        // Without either flag, bars are centred on slot boundaries rather than inside slots, so
        // one fewer slot divides the height. `slotCount` is kept at least 1 so a single slot
        // cannot divide by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a())
        {
            slotCount = seriesCount;
        }
        else
        {
            slotCount = seriesCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        // `seriesIndex` must index `groupSeries` in the same order, because the stacking loops
        // below treat entries before it as the series underneath this one.
        double slotHeight = (double)bounds.Height / (double)slotCount;
        IList groupSeries = allSeries.ovs(axisGroup, new TokenKind[1] { barKind });
        int seriesIndex = allSeries.ovs(series, axisGroup, new TokenKind[1] { barKind });
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }
        int seriesId = series.agxc();
        DataPointList points = series.agwr();
        ArrayList clipped = new ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint2 point = points.hiz(pointIndex);
            // Worked example: with `slotHeight` 90, `groupCount` 3, overlap 1 and gap 1.5, the
            // divisor is 3 - 2 + 1.5 = 2.5, so `barHeight` = 36 and `offset` = 0, and all series
            // share one band.
            float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)slotHeight * pointIndex + gapHeight / 2f + offset;
            // In the boundary-centred layout the band moves up half a slot to sit over the slot
            // edge.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !plotArea.__ne29c9c180c6279b0b02abd6a())
            {
                top -= (float)(slotHeight / 2d);
            }
            // The category-axis flag chooses whether bands count down from `bounds.Y` or are
            // mirrored up from the bottom edge; the mirrored form also subtracts `barHeight` so
            // `top` stays the rectangle's upper edge.
            if (categoryAxis.__n73475cb40a568e8da8a045ce())
            {
                top = bounds.Y + top;
            }
            else
            {
                top = bounds.Y + bounds.Height - top - barHeight;
            }
            ArrayList labelBounds = new ArrayList();
            if (point != null)
            {
                double value = point.__n8527a891e224136950ff32ca();
                double stacked = value;
                double total = 0d;
                // Positive values stack only on earlier positive values and negative values only
                // on earlier zero or negative ones, so the two directions grow apart from the
                // crossing. `stacked` ends as the far end of this bar.
                if (value >= 0d)
                {
                    for (int index = 0; index < seriesIndex; index++)
                    {
                        DataPoint2 previous = ((Series2)groupSeries[index]).agwr().hiz(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue > 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int index = 0; index < seriesIndex; index++)
                    {
                        DataPoint2 previous = ((Series2)groupSeries[index]).agwr().hiz(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.__n8527a891e224136950ff32ca();
                            if (previousValue <= 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }
                // `total` is the sum of absolute values of every series in the group at this
                // point, so positive and negative bars together fill 100%.
                for (int index = 0; index < groupSeries.Count; index++)
                {
                    DataPoint2 other = ((Series2)groupSeries[index]).agwr().hiz(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.__n8527a891e224136950ff32ca();
                        total += Math.Abs(otherValue);
                    }
                }
                // When all values are zero there is nothing to size; `continue` also skips the
                // `ClipBounds` call at the end of the loop.
                if (total == 0d)
                {
                    continue;
                }
                // Example: values 30, 50 and 20 in series 0 to 2, span 100 and width 400. For
                // series 1, `width` = 50 * 400 / 100 = 200 and `start` = 80 * 400 / 100 = 320.
                float width = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                float start = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                bool isEmpty = false;
                if (width == 0f)
                {
                    isEmpty = true;
                }
                BarRenderer errorBars = series.agwl();
                PointF anchor = new PointF(crossing, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                // Error bars are placed while `start` still holds the stacked distance from the
                // crossing, because the code below overwrites it with the rectangle's left x.
                if (errorBars != null)
                {
                    // Custom amounts come from per-point lists and fall back to 0 when a list is
                    // shorter than the point index. Percentage amounts scale with `|value|`.
                    switch (errorBars.__ne7f6c011776e8db7cd330b54())
                    {
                        case LabelPosition.Custom:
                            plus = (errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex) ? errorBars.yby(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
                            minus = (errorBars.__nef2d127de37b942baad06145().Count > pointIndex) ? errorBars.yby(errorBars.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
                            break;
                        case LabelPosition.FixedValue:
                            plus = errorBars.__nd4735e3a265e16eee03f5971();
                            minus = plus;
                            break;
                        case LabelPosition.Percentage:
                            plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }
                    // Amounts are turned into percent of `total`, like the bars, and then into
                    // pixels along the span.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusLength = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    minusLength = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
                    // The anchor moves from the crossing to the far end of the stacked bar, in the
                    // direction set by the value-axis flag and the value's sign.
                    if (valueAxis.__n73475cb40a568e8da8a045ce())
                    {
                        if (value < 0d)
                        {
                            anchor.X += start;
                        }
                        else
                        {
                            anchor.X -= start;
                        }
                    }
                    else if (value < 0d)
                    {
                        anchor.X -= start;
                    }
                    else
                    {
                        anchor.X += start;
                    }
                    errorBars.yby(anchor, plusLength, minusLength);
                }
                // Converts the far-end distance into a left x. In the example above, a positive
                // value on an unflagged axis gives `crossing` + 320 - 200, a bar from `crossing` +
                // 120 to `crossing` + 320 that sits just past series 0's 120 pixels.
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    if (value >= 0d)
                    {
                        start = crossing - start;
                    }
                    else
                    {
                        start = crossing + start - width;
                    }
                }
                else if (value >= 0d)
                {
                    start = crossing + start - width;
                }
                else
                {
                    start = crossing - start;
                }
                RectangleF rect = new RectangleF(start, top, width, barHeight);
                // Horizontal clipping trims the left edge to `bounds.X`. The right edge is trimmed
                // only when it exceeds `bounds.Right` by more than one pixel, and then it is cut
                // exactly to `bounds.Right`.
                if (rect.X < bounds.X)
                {
                    rect.Width -= bounds.X - rect.X;
                    rect.X = bounds.X;
                }
                if (rect.Right > bounds.Right + 1)
                {
                    rect.Width -= rect.Right - bounds.Right;
                }
                // Bars entirely above or below `bounds` are dropped. Otherwise only one vertical
                // edge is trimmed, because of the `else if`.
                if (rect.Bottom >= bounds.Y && rect.Y <= bounds.Bottom)
                {
                    if (rect.Y < bounds.Y)
                    {
                        rect.Height -= bounds.Y - rect.Y;
                        rect.Y = bounds.Y;
                    }
                    else if (rect.Bottom > bounds.Bottom)
                    {
                        rect.Height -= rect.Bottom - bounds.Bottom;
                    }
                    // The bar is kept only if about a third of its height remains visible: with
                    // `barHeight` 36 the clipped height must be at least 35 / 3 - 1, about 10.67.
                    if (rect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            ClipLabelBounds(context, point, rect, crossing, valueAxis);
                        }
                        object[] entry = new object[4];
                        bool isRight;
                        // The side flag is false for a bar centred left of the crossing and true
                        // for any other nonzero value. A zero-valued bar takes its side from the
                        // value-axis flag.
                        if (rect.X + rect.Width / 2f < crossing)
                        {
                            isRight = false;
                        }
                        else if (value != 0d)
                        {
                            isRight = true;
                        }
                        else if (valueAxis.__n73475cb40a568e8da8a045ce())
                        {
                            isRight = false;
                        }
                        else
                        {
                            isRight = true;
                        }
                        entry[0] = seriesId;
                        entry[1] = pointIndex;
                        entry[2] = rect;
                        entry[3] = isRight;
                        // Zero-width bars produce no entry, but their rectangle still goes into
                        // `labelBounds` when the series flag is set.
                        if (!isEmpty)
                        {
                            result.Add(entry);
                        }
                        if (series.__nc6f3ac57944a531490cd3990())
                        {
                            labelBounds.Add(rect);
                            labelBounds.Add(isRight);
                        }
                    }
                }
            }
            // Runs for every point that was not skipped above, including null points, which pass
            // an empty `labelBounds`.
            ClipBounds(context, series, ref clipped, labelBounds);
        }
        return result;
    }
}
