/*
 * Lays out the bars of one series in a 100-percent stacked horizontal bar chart. It picks the
 * primary or secondary axis pair from the series' group, finds the x coordinate of the value
 * origin, and splits the plot height into category slots. Each data point's width and stacked
 * offset are its share of the absolute total across all stacked series at that category, mapped
 * through the value axis range. Along the way it places error bars, clips each bar to the plot
 * area, and calls AdjustLabelBounds and BuildConnectorPoints. Time-scale category axes are handed
 * to LayoutDataLabels instead.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries {order, point index, clipped RectangleF,
    /// extends-right flag}. The list is empty when the series is not among the stacked series of
    /// its group.
    /// </summary>
    internal static ArrayList LayoutBars(RenderContext3 context, ChartModel chart, ChartSeries2 series, Rectangle plotArea, int categoryCount)
    {
        AxisGroup group = series.avkr();
        // Fixing the type to Bar100PercentStacked limits both the series count and the stacking
        // list below to series of that type.
        ChartType_Chart chartType = ChartType_Chart.Bar100PercentStacked;
        ChartBuilder builder = chart.aggy();

        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        int seriesCount;
        if (group == AxisGroup.Primary)
        {
            categoryAxis = chart.__n6b51d431df5d7f141cbececc();
            valueAxis = chart.agha();
            seriesCount = builder.avlt(AxisGroup.Primary, chartType);
        }
        else
        {
            categoryAxis = chart.aggt();
            valueAxis = chart.aghb();
            seriesCount = builder.avlt(AxisGroup.Secondary, chartType);
        }

        float originX = 0f;
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            // Places zero on the plot: the fraction max/(max-min) of the width is measured from
            // the left edge when the value axis flag is true, else from the right edge. With min 0
            // and max 100 the fraction is 1, so the origin is X+Width in the first branch and X in
            // the second; with min -50 and max 50 it is the centre.
            originX = plotArea.X + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
        }
        else
        {
            originX = plotArea.Right - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.TimeScale)
        {
            // The origin computed above is the only layout value passed on; slot and bar sizing
            // below is skipped.
            return LayoutDataLabels(context, chart, series, plotArea, originX);
        }

        double minimum = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double maximum = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        // Overlap and gap width arrive as percentages, so 100 becomes 1.0 and 150 becomes 1.5.
        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();

        int slotCount;
        // With either flag set, each category owns a whole slot. Otherwise categories sit on slot
        // boundaries, so n categories span n-1 slots (at least 1), and each bar is later shifted
        // up half a slot.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)plotArea.Height / (double)slotCount;
        IList stackedSeries = builder.avlr(group, new ChartType_Chart[] { chartType });
        int seriesIndex = builder.avlr(series, group, new ChartType_Chart[] { chartType });
        // -1 means the series was not found among the stacked series, so it contributes nothing.
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }

        int order = series.avkt();
        DataPointCollection2 points = series.avkj();
        ArrayList connectors = new ArrayList();

        // Mean of the non-null points whose __n5feceb66ffc86f38d952786c flag is false, but divided
        // by the full point count. It is used only by the StandardDeviation error-bar case.
        double average = 0d;
        for (int k = 0; k < points.Count; k++)
        {
            DataPoint current = points.aeoa(k);
            if (current != null && !current.__n5feceb66ffc86f38d952786c())
            {
                average += current.__n3fdba35f04dc8c462986c992();
            }
        }
        average /= points.Count;

        for (int index = 0; index < points.Count; index++)
        {
            DataPoint point = points.aeoa(index);
            // Example: slotHeight 60, three series, overlap 1, gap 1.5 gives 60/(3-2+1.5) = 24.
            // The overlap height is then 24, so seriesOffset is 0 and all stacked series share one
            // band; the gap is 36, so the band starts 18 into its slot.
            float barHeight = (float)slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float seriesOffset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)slotHeight * index + gapHeight / 2f + seriesOffset;
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c())
            {
                top -= (float)(slotHeight / 2d);
            }
            // With the category flag true, slots run downward from the plot top. Otherwise they
            // are mirrored from the bottom, and barHeight is subtracted so that top is still the
            // upper edge of the rectangle.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top = plotArea.Y + top;
            }
            else
            {
                top = plotArea.Y + plotArea.Height - top - barHeight;
            }

            ArrayList labelBounds = new ArrayList();
            if (point != null)
            {
                double value = point.__n3fdba35f04dc8c462986c992();
                // stackStart begins with this point's own value and adds earlier series'
                // same-signed values at this index. It therefore measures the far end of this bar
                // from the origin. Example: earlier values 30 and 20 and this value 50 give 100.
                double stackStart = value;
                double total = 0d;

                if (value >= 0d)
                {
                    for (int row = 0; row < seriesIndex; row++)
                    {
                        DataPoint previous = ((ChartSeries2)stackedSeries[row]).avkj().aeoa(index);
                        if (previous != null)
                        {
                            double previousValue = previous.__n3fdba35f04dc8c462986c992();
                            if (previousValue > 0d)
                            {
                                stackStart += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int row = 0; row < seriesIndex; row++)
                    {
                        DataPoint previous = ((ChartSeries2)stackedSeries[row]).avkj().aeoa(index);
                        if (previous != null)
                        {
                            double previousValue = previous.__n3fdba35f04dc8c462986c992();
                            if (previousValue <= 0d)
                            {
                                stackStart += previousValue;
                            }
                        }
                    }
                }

                // The divisor is the sum of absolute values of every stacked series at this index,
                // this one included, so mixed signs still share 100 percent.
                for (int row = 0; row < stackedSeries.Count; row++)
                {
                    DataPoint other = ((ChartSeries2)stackedSeries[row]).avkj().aeoa(index);
                    if (other != null)
                    {
                        double otherValue = other.__n3fdba35f04dc8c462986c992();
                        total += Math.Abs(otherValue);
                    }
                }

                if (total == 0d)
                {
                    // A category whose stacked values are all zero or missing produces no entry.
                    // It also skips BuildConnectorPoints for that index.
                    continue;
                }

                // The value is turned into a percentage of total, then mapped through the axis
                // range to pixels. Example with values 30, 20, 50, total 100, axis 0..100: the
                // third bar is 0.5W wide with offset W. With the origin at X+W it is drawn from X,
                // while the first bar covers X+0.7W to X+W.
                float barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
                float stackOffset = (float)Math.Abs(stackStart) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
                bool hidden = false;
                // A zero-width bar is kept out of the result and gets no label adjustment, though
                // it can still add to labelBounds.
                if (barWidth == 0f)
                {
                    hidden = true;
                }

                SeriesFormat errorBars = series.avkd();
                PointF anchor = new PointF(originX, top + barHeight / 2f);
                float plus = 0f;
                float minus = 0f;
                // Error-bar lengths are pixels. Each is the plot height divided by the count of
                // valueAxis.ahxb minus one (at least 1), times the error amount over
                // __n8527a891e224136950ff32ca. Converting through float.TryParse on the string
                // leaves 0 if parsing fails.
                if (errorBars != null)
                {
                    double amount;
                    switch (errorBars.__n7902699be42c8a8e46fbbb45())
                    {
                        case TabStop.Custom:
                            double customValue = 0d;
                            // A missing index yields 0. A failing conversion is logged and leaves
                            // customValue at its previous value, which for the minus list is the
                            // plus amount.
                            try
                            {
                                customValue = errorBars.__nef2d127de37b942baad06145().Count <= index ? 0d : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            amount = (double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(amount.ToString(), out plus);
                            try
                            {
                                customValue = errorBars.__ne7f6c011776e8db7cd330b54().Count <= index ? 0d : Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.aepy(ex);
                            }
                            amount = (double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(amount.ToString(), out minus);
                            break;
                        case TabStop.FixedValue:
                            amount = (double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(amount.ToString(), out plus);
                            minus = plus;
                            break;
                        case TabStop.Percentage:
                            amount = (double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (point.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
                            float.TryParse(amount.ToString(), out plus);
                            minus = plus;
                            break;
                        case TabStop.StandardDeviation:
                            amount = (double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * (average * errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                            float.TryParse(amount.ToString(), out plus);
                            minus = plus;
                            // Only this case passes rcv a computed y instead of the bar's centre,
                            // and it calls rcv here rather than after the switch.
                            float deviationY = (float)(average / (maximum - minimum) * plotArea.Height) - plotArea.Y / points.Count;
                            if (valueAxis.__n2c624232cdd221771294dfbb())
                            {
                                if (value < 0d)
                                {
                                    anchor.X += stackOffset;
                                }
                                else
                                {
                                    anchor.X -= stackOffset;
                                }
                            }
                            else
                            {
                                if (value < 0d)
                                {
                                    anchor.X -= stackOffset;
                                }
                                else
                                {
                                    anchor.X += stackOffset;
                                }
                            }
                            errorBars.rcv(new PointF(anchor.X, deviationY), plus, minus);
                            break;
                        case TabStop.StandardError:
                            // Standard error uses a fixed multiple of the per-tick height: 1.2
                            // when the plot is at least as wide as tall, else 0.8.
                            if (plotArea.Height <= plotArea.Width)
                            {
                                plus = (float)((double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * 1.2);
                            }
                            else
                            {
                                plus = (float)((double)plotArea.Height / Math.Max(valueAxis.ahxb.Count - 1, 1) * 0.8);
                            }
                            minus = plus;
                            break;
                    }

                    // The anchor starts at the origin and moves by stackOffset to the bar's far
                    // end, mirroring the direction used for left below. A TabStop value not
                    // matched by the switch still reaches rcv with zero lengths.
                    if (errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
                    {
                        if (valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            if (value < 0d)
                            {
                                anchor.X += stackOffset;
                            }
                            else
                            {
                                anchor.X -= stackOffset;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                anchor.X -= stackOffset;
                            }
                            else
                            {
                                anchor.X += stackOffset;
                            }
                        }
                        errorBars.rcv(anchor, plus, minus);
                    }
                }

                float left;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    // stackOffset reaches the far end, so the bar's near edge lies barWidth back
                    // toward the origin. Which side is far depends on the axis flag and the sign
                    // of the value.
                    left = value >= 0d ? originX - stackOffset : originX + stackOffset - barWidth;
                }
                else
                {
                    left = value >= 0d ? originX + stackOffset - barWidth : originX - stackOffset;
                }

                RectangleF barBounds = new RectangleF(left, top, barWidth, barHeight);
                if (barBounds.X < plotArea.X)
                {
                    barBounds.Width -= plotArea.X - barBounds.X;
                    barBounds.X = plotArea.X;
                }
                // A 1-pixel overrun on the right is tolerated; beyond that the width is trimmed so
                // Right equals plotArea.Right.
                if (barBounds.Right > plotArea.Right + 1)
                {
                    barBounds.Width -= barBounds.Right - plotArea.Right;
                }

                // Bars wholly above or below the plot are dropped. Otherwise only one vertical
                // edge is clipped, the top taking precedence.
                if (barBounds.Bottom >= plotArea.Y && barBounds.Y <= plotArea.Bottom)
                {
                    if (barBounds.Y < plotArea.Y)
                    {
                        barBounds.Height -= plotArea.Y - barBounds.Y;
                        barBounds.Y = plotArea.Y;
                    }
                    else if (barBounds.Bottom > plotArea.Bottom)
                    {
                        barBounds.Height -= barBounds.Bottom - plotArea.Bottom;
                    }

                    // A clipped bar survives only if roughly a third of its height remains. For
                    // barHeight 24 the threshold is 23/3, about 7.67, so a clipped height of 6.67
                    // or more passes.
                    if (barBounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!hidden)
                        {
                            AdjustLabelBounds(context, point, barBounds, originX, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool extendsRight;
                        // A bar whose centre is left of the origin extends left. A zero-value bar
                        // takes the opposite of the value axis flag.
                        if (barBounds.X + barBounds.Width / 2f < originX)
                        {
                            extendsRight = false;
                        }
                        else if (value != 0d)
                        {
                            extendsRight = true;
                        }
                        else
                        {
                            extendsRight = !valueAxis.__n2c624232cdd221771294dfbb();
                        }

                        entry[0] = order;
                        entry[1] = index;
                        entry[2] = barBounds;
                        entry[3] = extendsRight;
                        if (!hidden)
                        {
                            result.Add(entry);
                        }

                        // Rectangle and direction are added as a pair for BuildConnectorPoints.
                        if (series.__neb1e33e8a81b697b75855af6())
                        {
                            labelBounds.Add(barBounds);
                            labelBounds.Add(extendsRight);
                        }
                    }
                }
            }

            // Runs for every index not skipped above, including null points, which pass an empty
            // labelBounds. connectors is shared by reference across all indices.
            BuildConnectorPoints(context, series, ref connectors, labelBounds);
        }

        // Contains only bars that are non-hidden and survived clipping and the height threshold,
        // in point order.
        return result;
    }
}
