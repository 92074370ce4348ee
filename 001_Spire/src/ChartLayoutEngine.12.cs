/*
 * Lays out one series of a 100%-stacked column chart: each point's share of the total across the
 * group's series at that point sets its bar height, and its stack position comes from the earlier
 * series' values of the same sign. It picks the axes for the series' axis group, finds the zero
 * line, and sizes bars from the slot width, overlap and gap settings. For each point it passes
 * error-bar offsets to the series' errorBar object, draws the clipped bar, and records label data.
 * Leader-line state in leaderLines is carried across all points of the series.
 */
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// Returns one object[5] per drawn, non-flagged bar: series order, point index, bar rectangle,
    /// category axis and whether the label goes above. The result is empty when the series is not
    /// found in its group.
    /// </summary>
    internal static ArrayList ArrangeBars(RenderContext3 context, ChartSeries2 series, Rectangle bounds, int pointCount)
    {
        ChartModel2 chart = series.axun();
        AxisGroup axisGroup = series.axvd();
        ChartType_Chart chartType = ChartType_Chart.Column100PercentStacked;
        ChartBuilder seriesCollection = chart.cxl();

        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        int groupSize;
        // Any group other than Primary uses the secondary axes and counts the series of the
        // Secondary group.
        if (axisGroup != AxisGroup.Primary)
        {
            categoryAxis = chart.cxg();
            valueAxis = chart.cxo();
            groupSize = seriesCollection.atjf(AxisGroup.Secondary, chartType);
        }
        else
        {
            categoryAxis = chart.cxf();
            valueAxis = chart.cxn();
            groupSize = seriesCollection.atjf(AxisGroup.Primary, chartType);
        }

        // With a Low label position the whole layout is handed to LayoutChartSeries, and its
        // result is returned unchanged.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Low)
            return LayoutChartSeries(context, series, bounds);

        // zeroY is the pixel line of the value axis zero. Example: with axis values 100 and -100
        // the ratio is 100/200 = 0.5, so zeroY is the vertical middle of bounds in either
        // direction.
        float zeroY;
        if (valueAxis.__n2c624232cdd221771294dfbb())
            zeroY = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        else
            zeroY = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;

        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();

        // With pointCount - 1 slots the bars sit on slot boundaries (see the half-slot shift
        // below). A single point still gets one slot, so the width never divides by zero there.
        int slotCount;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = pointCount;
        }
        else
        {
            slotCount = pointCount - 1;
            if (slotCount == 0)
                slotCount = 1;
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        IList groupSeries = seriesCollection.atjd(axisGroup, new ChartType_Chart[] { chartType });
        int seriesIndex = seriesCollection.atjd(series, axisGroup, new ChartType_Chart[] { chartType });
        // A series missing from its own group produces no bars.
        if (seriesIndex == -1)
            return result;

        int seriesOrder = series.axvf();
        PointCollection points = series.axuv();
        ArrayList leaderLines = new ArrayList();

        // Points that are null or flagged are left out of the sum, but the division uses the full
        // point count.
        double average = 0d;
        for (int k = 0; k < points.Count; k++)
        {
            DataPoint2 point = series.axuv().ahyk(k);
            if (point == null || point.__n5feceb66ffc86f38d952786c())
                continue;
            average += point.__n3fdba35f04dc8c462986c992();
        }
        average /= points.Count;

        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint2 current = points.ahyk(pointIndex);
            // The slot holds groupSize bars, less the overlapped parts, plus one gap. Example:
            // slot 100, groupSize 3, overlap 0, gap 1.5 gives 100 / 4.5 ≈ 22.2 wide bars. The
            // first bar then starts 16.7 in, after half of the 33.3 gap, and series index 1 adds
            // one more bar width.
            float barWidth = (float)slotWidth / (groupSize - overlap * (groupSize - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapOffset = barWidth * gapWidth;
            float seriesOffset = seriesIndex * (barWidth - overlapWidth);
            float barLeft = (float)slotWidth * pointIndex + gapOffset / 2f + seriesOffset;
            // Shifts the bar back half a slot so it centres on the category boundary rather than
            // inside the slot.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c())
                barLeft -= (float)(slotWidth / 2d);

            // When the category axis flag is set, the position is mirrored from the right edge, so
            // the bar's right side lands where its left side would have been.
            if (!categoryAxis.__n2c624232cdd221771294dfbb())
                barLeft = bounds.X + barLeft;
            else
                barLeft = bounds.X + bounds.Width - barLeft - barWidth;

            ArrayList barData = new ArrayList();
            double value = current.__n3fdba35f04dc8c462986c992();
            double stackedValue = value;
            double total = 0d;

            // Positive values stack on the positive values of earlier series, and negative values
            // on the zero-or-negative ones. stackedValue is therefore the far end of this segment.
            if (value >= 0d)
            {
                for (int j = 0; j < seriesIndex; j++)
                {
                    DataPoint2 other = ((ChartSeries2)groupSeries[j]).axuv().ahyk(pointIndex);
                    if (other == null)
                        continue;
                    double otherValue = other.__n3fdba35f04dc8c462986c992();
                    if (otherValue > 0d)
                        stackedValue += otherValue;
                }
            }
            else
            {
                for (int j = 0; j < seriesIndex; j++)
                {
                    DataPoint2 other = ((ChartSeries2)groupSeries[j]).axuv().ahyk(pointIndex);
                    if (other == null)
                        continue;
                    double otherValue = other.__n3fdba35f04dc8c462986c992();
                    if (otherValue <= 0d)
                        stackedValue += otherValue;
                }
            }

            // The total sums absolute values of every series at this point, later ones included,
            // so each point's segments add up to 100 percent.
            for (int j = 0; j < groupSeries.Count; j++)
            {
                DataPoint2 other = ((ChartSeries2)groupSeries[j]).axuv().ahyk(pointIndex);
                if (other == null)
                    continue;
                total += System.Math.Abs(other.__n3fdba35f04dc8c462986c992());
            }

            // A point where all series are zero gets no bar, no label entry and no leader-line
            // call.
            if (total == 0d)
                continue;

            // The value's percentage of the total is scaled by the axis span to pixels. Example:
            // values 30 and 70 with a 0 to 100 axis and 200 px height give the second series a
            // height of 140. Its stacked end is then at 100 percent, 200 px from zero.
            float barHeight = (float)System.Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
            float barTop = (float)System.Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
            bool isEmpty = barHeight == 0f;

            DataLabel2 errorBar = series.axup();
            PointF errorOrigin = new PointF(barLeft + barWidth / 2f, zeroY);
            float plusAmount = 0f;
            float minusAmount = 0f;
            if (errorBar != null)
            {
                TabStop valueType = errorBar.__n7902699be42c8a8e46fbbb45();
                double amount;
                // tickInterval is the pixel distance between axis ticks. Error amounts below are
                // expressed in ticks, and tickInterval is 0 when there is at most one tick.
                double tickInterval = valueAxis.pci.Count > 1 ? (double)bounds.Height / (valueAxis.pci.Count - 1) : 0d;
                switch (valueType)
                {
                    case TabStop.Custom:
                        {
                            double customValue = 0d;
                            try
                            {
                                // A missing entry gives 0. A failed conversion is logged and
                                // leaves customValue at its previous value.
                                customValue = errorBar.__nef2d127de37b942baad06145().Count <= pointIndex
                                    ? 0d
                                    : System.Convert.ToDouble(errorBar.__nef2d127de37b942baad06145()[pointIndex]);
                            }
                            catch (System.Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            amount = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            // The amount goes through its string form into a float. If parsing
                            // fails, TryParse leaves the output at 0.
                            float.TryParse(amount.ToString(), out plusAmount);

                            try
                            {
                                // If this conversion fails, customValue still holds the plus value
                                // read above.
                                customValue = errorBar.__ne7f6c011776e8db7cd330b54().Count <= pointIndex
                                    ? 0d
                                    : System.Convert.ToDouble(errorBar.__ne7f6c011776e8db7cd330b54()[pointIndex]);
                            }
                            catch (System.Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            amount = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(amount.ToString(), out minusAmount);
                            break;
                        }
                    case TabStop.Fixed:
                        amount = tickInterval * (errorBar.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                        float.TryParse(amount.ToString(), out plusAmount);
                        minusAmount = plusAmount;
                        break;
                    case TabStop.Percentage:
                        // The percentage case scales the point's own value, so a negative value
                        // yields a negative amount.
                        amount = tickInterval * (current.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBar.__n4e07408562bedb8b60ce05c1() / 100d));
                        float.TryParse(amount.ToString(), out plusAmount);
                        minusAmount = plusAmount;
                        break;
                    case TabStop.StandardDeviation:
                        {
                            // The standard-deviation case passes its own origin here and skips the
                            // stacked-end origin used by the other types.
                            amount = tickInterval * average * errorBar.__n4e07408562bedb8b60ce05c1();
                            float.TryParse(amount.ToString(), out plusAmount);
                            minusAmount = plusAmount;
                            float deviationY = (float)(average / (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height) - bounds.Y / points.Count;
                            errorBar.aeov(new PointF(errorOrigin.X, deviationY), plusAmount, minusAmount);
                            break;
                        }
                    // The standard-error case ignores the data and uses a fixed 1.2 ticks for
                    // wider-than-tall bounds, or 0.8 otherwise.
                    case TabStop.StandardError:
                        if (bounds.Height <= bounds.Width)
                            plusAmount = (float)(tickInterval * 1.2);
                        else
                            plusAmount = (float)(tickInterval * 0.8);
                        minusAmount = plusAmount;
                        break;
                }

                // The error origin moves from zeroY to the segment's stacked end, on the value's
                // side of zero, in the axis direction.
                if (valueType != TabStop.StandardDeviation)
                {
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        if (value < 0d)
                            errorOrigin.Y -= barTop;
                        else
                            errorOrigin.Y += barTop;
                    }
                    else
                    {
                        if (value < 0d)
                            errorOrigin.Y += barTop;
                        else
                            errorOrigin.Y -= barTop;
                    }
                    errorBar.aeov(errorOrigin, plusAmount, minusAmount);
                }
            }

            // barTop turns from a stacked offset into a pixel top. Example, flag clear: a positive
            // segment with stacked end 200 and height 140 gets top zeroY - 200 and reaches down to
            // zeroY - 60.
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                if (value < 0d)
                    barTop = zeroY - barTop;
                else
                    barTop = zeroY + barTop - barHeight;
            }
            else
            {
                if (value < 0d)
                    barTop = zeroY + barTop - barHeight;
                else
                    barTop = zeroY - barTop;
            }

            // The rectangle is normally one pixel taller than barHeight. This flag removes that
            // extra pixel.
            if (current.ajue().avpg())
                barHeight--;

            RectangleF barRect = new RectangleF(barLeft, barTop, barWidth, barHeight + 1f);
            // Clamps the top to bounds while keeping the bottom edge. The bottom is clipped only
            // when it overshoots by more than one pixel.
            if (barRect.Y < bounds.Y)
            {
                barRect.Height -= bounds.Y - barRect.Y;
                barRect.Y = bounds.Y;
            }
            if (barRect.Bottom > bounds.Bottom + 1)
                barRect.Height -= barRect.Bottom - bounds.Bottom;

            // Only bars that touch the plot horizontally are clipped and kept.
            if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
            {
                if (barRect.X < bounds.X)
                {
                    barRect.Width -= bounds.X - barRect.X;
                    barRect.X = bounds.X;
                }
                else if (barRect.Right > bounds.Right)
                {
                    barRect.Width -= barRect.Right - bounds.Right;
                }

                // A bar clipped to under about a third of its width is dropped. Example: barWidth
                // 22 needs at least 7 - 1 = 6 px of remaining width.
                if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
                {
                    // Zero-height bars are not drawn but still get a label entry.
                    if (!isEmpty)
                        DrawBarSegment(context, current, barRect, chart.__ne7f6c011776e8db7cd330b54(series.__n7a61b53701befdae0eeeffae()).pao(seriesOrder), zeroY, valueAxis);

                    object[] entry = new object[5];
                    bool labelAbove;
                    // The label goes above when the bar's centre is above zero, and below for
                    // other nonzero values. For a zero value the axis flag decides.
                    if (barRect.Y + barRect.Height / 2f < zeroY)
                        labelAbove = true;
                    else if (value != 0d)
                        labelAbove = false;
                    else
                        labelAbove = !valueAxis.__n2c624232cdd221771294dfbb();

                    entry[0] = seriesOrder;
                    entry[1] = pointIndex;
                    entry[2] = barRect;
                    entry[3] = categoryAxis;
                    entry[4] = labelAbove;
                    // Flagged points are drawn but return no entry.
                    if (!current.__n5feceb66ffc86f38d952786c())
                        result.Add(entry);

                    // barData stays empty unless the series flag is set. DrawLeaderLines is still
                    // called for the point either way.
                    if (series.__neb1e33e8a81b697b75855af6())
                    {
                        barData.Add(barRect);
                        barData.Add(labelAbove);
                    }
                }
            }

            DrawLeaderLines(context, series, ref leaderLines, barData);
        }

        return result;
    }
}
